// Stand-in for Enterprise Library's static Logger: each category is a System.Diagnostics TraceSource, so the
// listeners and levels come from the host's <system.diagnostics> configuration.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging.Filters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public static class Logger
    {
        /// <summary>The category an entry without categories is written under.</summary>
        private const string DefaultCategory = "General";

        private static readonly ConcurrentDictionary<string, TraceSource> sources =
            new ConcurrentDictionary<string, TraceSource>();

        /// <summary>
        /// Hands the entry to every listener of its categories' sources whose level lets its
        /// severity through; a listener shared by several categories gets the entry once.
        /// </summary>
        public static void Write(LogEntry log)
        {
            ICollection<string> categories = log.Categories != null && log.Categories.Count > 0
                ? log.Categories
                : new List<string> { DefaultCategory };
            HashSet<TraceListener> written = new HashSet<TraceListener>();
            TraceEventCache cache = new TraceEventCache();
            foreach (string category in categories)
            {
                TraceSource source = sources.GetOrAdd(category, name => new TraceSource(name));
                if (!source.Switch.ShouldTrace(log.Severity))
                    continue;
                foreach (TraceListener listener in source.Listeners)
                {
                    if (!LogFilter.ShouldTrace(listener, cache, source.Name, log) || !written.Add(listener))
                        continue;
                    listener.TraceData(cache, source.Name, log.Severity, log.EventId, log);
                    listener.Flush();
                }
            }
        }
    }
}
