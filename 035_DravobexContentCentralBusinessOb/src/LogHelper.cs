using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Extension methods on string and Exception. The string overloads return the message, so
    /// logging and using it fit in one expression, for example throw new
    /// Exception(msg.Log(TraceEventType.Error)).
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Every overload funnels through here. A missing or broken logging configuration therefore
        /// never reaches the caller; the entry is simply lost.
        /// </summary>
        private static void SafeWrite(Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry entry)
        {
            try
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(entry);
            }
            catch
            {
                // do not log... this occurs potentially within an exception
                // handling routine... if logging is throwing exceptions that
                // should not have more weight than the original exception
                // which will get thrown or attempt to get logged in the
                // routine that calls this log... that log would fail as 
                // well
            }
        }

        /// <summary>
        /// Log this message.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static string Log(this string message, TraceEventType eventType, List<string> categories)
        {
            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
                {
                    Message = message,
                    Severity = eventType,
                    Categories = categories
                });
            // The same message is returned even when the write failed.
            return message;
        }

        /// <summary>
        /// Log this message.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static string Log(this string message, TraceEventType eventType, List<string> categories, string title)
        {
            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
                {
                    Message = message,
                    Severity = eventType,
                    Categories = categories,
                    Title = title
                });
            return message;
        }

        /// <summary>
        /// Log this message.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static string Log(this string message, TraceEventType eventType)
        {
            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
                {
                    Message = message,
                    Severity = eventType
                });
            return message;
        }

        /// <summary>
        /// Log this message.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static string Log(this string message, TraceEventType eventType, string category)
        {
            // A single category is wrapped in a new one-item list. A null category still gives a
            // list holding one null element.
            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
                {
                    Message = message,
                    Severity = eventType,
                    Categories = new List<string>() { category }
                });
            return message;
        }

        /// <summary>
        /// Log this message.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static string Log(this string message, TraceEventType eventType, string category, string title)
        {
            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
            {
                Message = message,
                Severity = eventType,
                Categories = new List<string>() { category },
                Title = title
            });
            return message;
        }

        /// <summary>
        /// Log this error.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static void Log(this Exception exception)
        {
            // ToString includes the type, message, inner exceptions and stack trace. A null
            // exception throws NullReferenceException here, outside SafeWrite, so the no-throw
            // promise does not cover it.
            StringBuilder sb = new StringBuilder();
            sb.Append(exception.ToString());

            // Severity is fixed at Error for this overload.
            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
                {
                    Message = sb.ToString(),
                    Severity = TraceEventType.Error
                });
        }

        /// <summary>
        /// Log this error.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static void Log(this Exception exception, TraceEventType eventType)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(exception.ToString());

            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
            {
                Message = sb.ToString(),
                Severity = eventType
            });
        }

        /// <summary>
        /// Log this error.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static void Log(this Exception exception, string category)
        {
            // Only the category is chosen here; severity stays Error.
            StringBuilder sb = new StringBuilder();
            sb.Append(exception.ToString());

            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
            {
                Message = sb.ToString(),
                Categories = new List<string>() { category },
                Severity = TraceEventType.Error
            });
        }

        /// <summary>
        /// Log this error.  This method does not throw exceptions if the logger fails.
        /// </summary>
        public static void Log(this Exception exception, TraceEventType eventType, string category)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(exception.ToString());

            SafeWrite(new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry()
                {
                    Message = sb.ToString(),
                    Categories = new List<string>() { category },
                    Severity = eventType
                });
        }

    }
}
