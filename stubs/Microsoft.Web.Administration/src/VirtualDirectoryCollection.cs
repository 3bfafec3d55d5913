// Stand-in for Microsoft.Web.Administration.VirtualDirectoryCollection: an application's virtual directories, found by path.
using System;
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public sealed class VirtualDirectoryCollection : List<VirtualDirectory>
    {
        /// <summary>
        /// The virtual directory with this path, or null.
        /// </summary>
        public VirtualDirectory this[string path]
        {
            get { return Find(directory => string.Equals(directory.Path, path, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
