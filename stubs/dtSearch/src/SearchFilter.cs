// Stand-in for dtSearch.Engine.SearchFilter: a set of documents a later search is limited to.
using System;
using System.Collections.Generic;

namespace dtSearch.Engine
{
    public class SearchFilter : IDisposable
    {
        private readonly HashSet<string> documents = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string indexPath, string name)
        {
            documents.Add(Key(indexPath, name));
        }

        internal bool Contains(string indexPath, string name)
        {
            return documents.Contains(Key(indexPath, name));
        }

        private static string Key(string indexPath, string name)
        {
            return (indexPath ?? string.Empty).TrimEnd('/', '\\') + "|" + name;
        }

        public void Dispose()
        {
            documents.Clear();
        }
    }
}
