// Stand-in for dtSearch.Engine.IndexCache: keeps up to a number of indexes open for the searches given it.
using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Index;

namespace dtSearch.Engine
{
    public class IndexCache : IDisposable
    {
        private readonly int capacity;
        private readonly Dictionary<string, Entry> open = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        public IndexCache(int capacity)
        {
            this.capacity = Math.Max(1, capacity);
        }

        /// <summary>Seconds between checks for updates of an open index; a negative value checks on every search.</summary>
        public int AutoReopenTime { get; set; }
        /// <summary>Seconds an unused index stays open.</summary>
        public int AutoCloseTime { get; set; }

        /// <summary>The index's reader with a reference held for the caller (release with DecRef), or null.</summary>
        internal DirectoryReader Acquire(string indexPath)
        {
            lock (open)
            {
                DateTime now = DateTime.UtcNow;
                foreach (string idle in open.Where(e => AutoCloseTime > 0 && (now - e.Value.LastUsed).TotalSeconds > AutoCloseTime).Select(e => e.Key).ToList())
                    Close(idle);
                Entry entry;
                if (open.TryGetValue(indexPath, out entry))
                {
                    if (AutoReopenTime < 0 || (now - entry.LastChecked).TotalSeconds >= AutoReopenTime)
                    {
                        DirectoryReader changed = DirectoryReader.OpenIfChanged(entry.Reader);
                        if (changed != null)
                        {
                            entry.Reader.DecRef();
                            entry.Reader = changed;
                        }
                        entry.LastChecked = now;
                    }
                }
                else
                {
                    DirectoryReader reader = LuceneIndex.Open(indexPath);
                    if (reader == null)
                        return null;
                    if (open.Count >= capacity)
                        Close(open.OrderBy(e => e.Value.LastUsed).First().Key);
                    entry = new Entry { Reader = reader, LastChecked = now };
                    open[indexPath] = entry;
                }
                entry.LastUsed = now;
                entry.Reader.IncRef();
                return entry.Reader;
            }
        }

        private void Close(string indexPath)
        {
            open[indexPath].Reader.DecRef();
            open.Remove(indexPath);
        }

        public void Dispose()
        {
            lock (open)
            {
                foreach (string indexPath in open.Keys.ToList())
                    Close(indexPath);
            }
        }

        private sealed class Entry
        {
            internal DirectoryReader Reader;
            internal DateTime LastUsed;
            internal DateTime LastChecked;
        }
    }
}
