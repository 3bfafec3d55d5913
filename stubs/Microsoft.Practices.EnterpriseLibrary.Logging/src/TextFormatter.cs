// Stand-in for Enterprise Library's TextFormatter: one readable line per log entry.
using System.Globalization;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    internal class TextFormatter
    {
        internal string Format(LogEntry log)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:u} {1} [{2}] {3}{4}",
                log.TimeStamp,
                log.Severity,
                log.Categories == null ? string.Empty : string.Join(", ", log.Categories),
                string.IsNullOrEmpty(log.Title) ? string.Empty : log.Title + ": ",
                log.Message);
        }
    }
}
