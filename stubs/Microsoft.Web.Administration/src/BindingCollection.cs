// Stand-in for Microsoft.Web.Administration.BindingCollection: a site's bindings.
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public sealed class BindingCollection : List<Binding>
    {
        public Binding Add(string bindingInformation, string bindingProtocol)
        {
            Binding binding = new Binding { BindingInformation = bindingInformation, Protocol = bindingProtocol };
            Add(binding);
            return binding;
        }
    }
}
