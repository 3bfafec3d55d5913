// Stand-in for Microsoft.Web.Administration.Site: a named site and its bindings.
namespace Microsoft.Web.Administration
{
    public sealed class Site
    {
        private readonly BindingCollection bindings = new BindingCollection();

        public string Name { get; set; }

        public BindingCollection Bindings
        {
            get { return bindings; }
        }
    }
}
