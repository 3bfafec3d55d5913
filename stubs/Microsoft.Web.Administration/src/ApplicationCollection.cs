// Stand-in for Microsoft.Web.Administration.ApplicationCollection: a site's applications, found by path.
using System;
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public sealed class ApplicationCollection : List<Application>
    {
        /// <summary>
        /// The application with this path ("/", "/ContentCentral"), or null.
        /// </summary>
        public Application this[string path]
        {
            get { return Find(application => string.Equals(application.Path, path, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
