// Stand-in for Enterprise Library's LogEntry: one log message and the context it was written in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public LogEntry()
        {
            Message = string.Empty;
            Title = string.Empty;
            Severity = TraceEventType.Information;
            Priority = -1;
            Categories = new List<string>();
            TimeStamp = DateTime.UtcNow;
            MachineName = Environment.MachineName;
            AppDomainName = AppDomain.CurrentDomain.FriendlyName;
            using (Process process = Process.GetCurrentProcess())
            {
                ProcessId = process.Id.ToString();
                ProcessName = process.ProcessName;
            }
            // This stub uses the managed thread id. Enterprise Library's LogEntry records the
            // operating system's Win32 thread id instead.
            Win32ThreadId = Thread.CurrentThread.ManagedThreadId.ToString();
        }

        public string Message { get; set; }
        public string Title { get; set; }
        public TraceEventType Severity { get; set; }
        public int Priority { get; set; }
        public int EventId { get; set; }
        public ICollection<string> Categories { get; set; }
        public DateTime TimeStamp { get; set; }
        public string MachineName { get; set; }
        public string AppDomainName { get; set; }
        public string ProcessId { get; set; }
        public string ProcessName { get; set; }
        public string Win32ThreadId { get; set; }

        /// <summary>
        /// The text a plain trace listener (file, console, event log) writes for this entry.
        /// </summary>
        public override string ToString()
        {
            return new TextFormatter().Format(this);
        }
    }
}
