// Stand-in for a TWAIN data source manager: lists the one stand-in scanner, an image folder named by an environment variable.
using System;
using System.IO;

namespace Twain
{
    /// <summary>
    /// There is a scanner while the folder named by TWAIN_STANDIN_PAGES exists; it is named after the folder,
    /// and its pages are the folder's image files. Without the folder, no scanner is connected.
    /// </summary>
    public static class DataSourceManager
    {
        public const string PagesFolderVariable = "TWAIN_STANDIN_PAGES";

        public static string[] GetSourceNames()
        {
            string folder = PagesFolder();
            return folder == null ? new string[0] : new[] { SourceName(folder) };
        }

        public static DataSource OpenSource(string name)
        {
            string folder = PagesFolder();
            if (folder == null || SourceName(folder) != name)
                throw new InvalidOperationException("The scanner \"" + name + "\" is not connected.");
            return new DataSource(name, folder);
        }

        private static string PagesFolder()
        {
            string folder = Environment.GetEnvironmentVariable(PagesFolderVariable);
            return string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? null : folder;
        }

        private static string SourceName(string folder)
        {
            return "Folder scanner (" + new DirectoryInfo(folder).Name + ")";
        }
    }
}
