// Stand-in for Microsoft.Web.Administration.Site: a named site, its bindings and applications.
namespace Microsoft.Web.Administration
{
    public sealed class Site
    {
        private readonly BindingCollection bindings = new BindingCollection();
        private readonly ApplicationCollection applications = new ApplicationCollection();

        public string Name { get; set; }

        public BindingCollection Bindings
        {
            get { return bindings; }
        }

        public ApplicationCollection Applications
        {
            get { return applications; }
        }
    }
}
