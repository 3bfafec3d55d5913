using System;
using System.IO;

namespace Dravobex.ContentCentral.DirectScanAgent
{
    /// <summary>
    /// The agent's own log: one text file a day in LogDirectory. Writing never throws, so a read-only
    /// folder costs the log, not the call that was logging.
    /// </summary>
    internal static class AgentLog
    {
        private static readonly object _sync = new object();

        public static string LogDirectory
        {
            get { return Path.Combine(Program.UserAppDataPath, "Logs"); }
        }

        /// <summary>
        /// One line for a person: each exception's type and message, outermost first.
        /// </summary>
        public static string Describe(Exception ex)
        {
            string text = "";
            for (; ex != null; ex = ex.InnerException)
                text += (text.Length > 0 ? " -> " : "") + ex.GetType().Name + ": " + ex.Message;
            return text;
        }

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Warn(string message)
        {
            Write("WARN", message);
        }

        public static void Error(string message, Exception ex)
        {
            Write("ERROR", ex == null ? message : message + ": " + ex);
        }

        private static void Write(string level, string message)
        {
            try
            {
                lock (_sync)
                {
                    Directory.CreateDirectory(LogDirectory);
                    File.AppendAllText(
                        Path.Combine(LogDirectory, "DirectScanAgent-" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message + Environment.NewLine);
                }
            }
            catch { }
        }
    }
}
