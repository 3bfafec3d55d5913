// Stand-in for Enterprise Library's log filters: a listener's own configured TraceFilter decides whether it takes an entry.
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Filters
{
    internal static class LogFilter
    {
        internal static bool ShouldTrace(TraceListener listener, TraceEventCache cache, string source, LogEntry entry)
        {
            return listener.Filter == null
                || listener.Filter.ShouldTrace(cache, source, entry.Severity, entry.EventId, entry.Message, null, entry, null);
        }
    }
}
