using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    /// <summary>
    /// Client-side log of the Office Integration. Lines go to KoiLog.txt in the settings folder
    /// (see KoiSettings) when their event type is within the level set in the registry value
    /// HKCU\Software\Dravobex\Content Central\Office Integration\LogLevel (a RegistryLogLevel
    /// number; Warning when unset). Logging never throws to the caller.
    /// </summary>
    public static class LogHelper
    {
        public enum RegistryLogLevel
        {
            Off = 0,
            Critical = 1,
            Error = 2,
            Warning = 3,
            Information = 4,
            Verbose = 5,
            All = 6
        }

        private const string REGISTRYKEY = @"Software\Dravobex\Content Central\Office Integration";
        private const string LOGLEVELVALUE = "LogLevel";
        private const string LOGFILENAME = "KoiLog.txt";

        private static readonly object logLock = new object();
        private static RegistryLogLevel? logLevel;

        public static void Log(string message, TraceEventType eventType)
        {
            try
            {
                if (GetLevel(eventType) > LogLevel)
                    return;

                lock (logLock)
                {
                    File.AppendAllText(Path.Combine(KoiSettings.SettingsDirectory, LOGFILENAME),
                        string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, eventType, message, Environment.NewLine));
                }
            }
            catch
            {
                // A log that cannot be written is left out.
            }
        }

        public static void Log(Exception ex)
        {
            Log(ex.ToString(), TraceEventType.Error);
        }

        private static RegistryLogLevel LogLevel
        {
            get
            {
                if (!logLevel.HasValue)
                {
                    logLevel = RegistryLogLevel.Warning;
                    try
                    {
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRYKEY))
                        {
                            object value = key == null ? null : key.GetValue(LOGLEVELVALUE);
                            if (value != null)
                                logLevel = (RegistryLogLevel)Convert.ToInt32(value);
                        }
                    }
                    catch
                    {
                        // No readable registry value keeps the default level.
                    }
                }

                return logLevel.Value;
            }
        }

        /// <summary>
        /// Start, Stop and the other activity types are written only at level All.
        /// </summary>
        private static RegistryLogLevel GetLevel(TraceEventType eventType)
        {
            switch (eventType)
            {
                case TraceEventType.Critical:
                    return RegistryLogLevel.Critical;
                case TraceEventType.Error:
                    return RegistryLogLevel.Error;
                case TraceEventType.Warning:
                    return RegistryLogLevel.Warning;
                case TraceEventType.Information:
                    return RegistryLogLevel.Information;
                case TraceEventType.Verbose:
                    return RegistryLogLevel.Verbose;
                default:
                    return RegistryLogLevel.All;
            }
        }
    }
}
