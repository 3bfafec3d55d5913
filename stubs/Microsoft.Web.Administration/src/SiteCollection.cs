// Stand-in for Microsoft.Web.Administration.SiteCollection: the sites of a server manager, found by name.
using System;
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public sealed class SiteCollection : List<Site>
    {
        /// <summary>
        /// The site with this name, or null.
        /// </summary>
        public Site this[string name]
        {
            get { return Find(site => string.Equals(site.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
