/*
 * Stores Enterprise Library log entries in the database. Each TraceData call saves one Log row
 * copied from the entry, then adds a CategoryLog row linking it to each of the entry's category
 * names, creating any Category row not yet stored. Write and WriteLine ignore plain text, so only
 * structured entries are recorded.
 */
using System.Diagnostics;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace Dravobex.ContentCentral.BusinessObjects.Logging
{
	[ConfigurationElementType(typeof(CustomTraceListenerData))]
	class DravobexTraceListener: CustomTraceListener
	{
		public override void Write(string message)
		{
		}

		public override void WriteLine(string message)
		{
		}

		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
		{
			Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry logEntry = data as Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry;

			Log log = new Log();
			CategoryCollection categories = new CategoryCollection();
			// Every stored category is loaded once per call, and names are matched below by exact
			// string equality.
			categories.LoadAll();

			log.AppDomainName = logEntry.AppDomainName;
			log.EventID = logEntry.EventId;
			log.Message = logEntry.Message;
			log.MachineName = logEntry.MachineName;
			log.Priority = logEntry.Priority;
			log.ProcessID = logEntry.ProcessId;
			log.ProcessName = logEntry.ProcessName;
			log.Severity = logEntry.Severity.ToString();
			log.Timestamp = logEntry.TimeStamp;
			log.Title = logEntry.Title;
			log.Win32ThreadId = logEntry.Win32ThreadId;
			// The log is saved before the loop because each CategoryLog row takes log.LogID.
			log.Save();

			foreach (string category in logEntry.Categories)
			{
				Category currentCategory;

				Category Category = categories.Where(c => c.CategoryName == category).FirstOrDefault();
				
				if (Category != null)
				{
					currentCategory = Category;
				}
				else
				{
					currentCategory = new Category();
					currentCategory.CategoryName = category;
					currentCategory.Save();
				}

				// One link row is written per category name in the entry.
				CategoryLog cl = new CategoryLog();
				cl.LogID = log.LogID;
				cl.CategoryID = currentCategory.CategoryID;
				cl.Save();
			}
		}
	}
}
