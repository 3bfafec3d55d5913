/*
 * Deletes, on a best-effort basis, DLLs from a website's bin folder whose names contain a fixed
 * library name and one of several listed version strings.
 */
using System;
using System.IO;

namespace SetupHelper
{
	class FileDeletion
	{
        /// <summary>
        /// Scans only the top level of the bin folder under websiteRoot. A DLL is deleted when its
        /// name contains the library name in any letter case and one of the version substrings
        /// checked by ContainsOldVersion. Any error silently stops the scan, such as a missing
        /// folder or a locked file, so later files may stay in place.
        /// </summary>
        public static void DeleteOrphanWebsiteFiles(string websiteRoot)
        {
            try
            {
                var binFolder = new DirectoryInfo(Path.Combine(websiteRoot, "bin"));
                var dlls = binFolder.GetFiles("*.dll", SearchOption.TopDirectoryOnly);
                foreach (var file in dlls)
                {
                    if (file.Name.IndexOf("Infragistics", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        if (ContainsOldVersion(file.Name))
                        {
                            File.Delete(file.FullName);
                        }
                    }
                }
            }
            catch
            {
                // ignore any exceptions.
            }
        }

        /// <summary>
        /// Plain substring checks on the whole file name. For example, a name containing 'v10.3'
        /// matches '10.3', while a name that carries only '11.1' returns false.
        /// </summary>
        private static bool ContainsOldVersion(string filename)
        {
            if (filename.IndexOf("6.2", StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (filename.IndexOf("7.1", StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (filename.IndexOf("8.2", StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (filename.IndexOf("9.2", StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (filename.IndexOf("10.2", StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (filename.IndexOf("10.3", StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                return true;
            }
            return false;
        }
    }
}
