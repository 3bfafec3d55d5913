using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// The root folders a catalog is configured with.
    /// </summary>
    public static class ConfiguredFolderRoot
    {
        /// <summary>
        /// The configured root that names the same folder as path (letter case and trailing
        /// separators ignored), spelled as configured; null when path is no configured root.
        /// </summary>
        public static string Find(IEnumerable<string> configuredRoots, string path)
        {
            if (configuredRoots == null || string.IsNullOrEmpty(path))
            {
                return null;
            }
            string wanted = path.TrimEnd('\\', '/');
            return configuredRoots.FirstOrDefault(root => !string.IsNullOrEmpty(root)
                && string.Equals(root.TrimEnd('\\', '/'), wanted, StringComparison.OrdinalIgnoreCase));
        }
    }
}
