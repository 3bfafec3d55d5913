/*
 * Gives a test a unique temporary root with a docs folder created at construction and an index
 * path beside it that is only computed, never created, and deletes the whole root on dispose.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace Dravobex.ContentCentral.SearchEngine.Tests
{
    /// <summary>A folder of documents and an index folder beside it, removed after the test.</summary>
    internal sealed class TempCatalog : IDisposable
    {
        /// <summary>
        /// A fresh GUID in "N" form, 32 hex digits without dashes, gives each instance its own
        /// root, so tests never share files.
        /// </summary>
        internal readonly string Root = Path.Combine(Path.GetTempPath(), "cc-search-" + Guid.NewGuid().ToString("N"));

        internal TempCatalog()
        {
            Directory.CreateDirectory(Documents);
        }

        internal string Documents { get { return Path.Combine(Root, "docs"); } }

        internal string Index { get { return Path.Combine(Root, "index"); } }

        internal string Write(string name, string text)
        {
            string path = Path.Combine(Documents, name);
            File.WriteAllText(path, text);
            return path;
        }

        internal static StringCollection List(params string[] items)
        {
            StringCollection list = new StringCollection();
            list.AddRange(items);
            return list;
        }

        public void Dispose()
        {
            // The delete is recursive, and any failure is swallowed, so Dispose never throws.
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
