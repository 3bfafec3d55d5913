/*
 * Logs an error and then restarts a Windows service by writing a batch script to the temp folder
 * and launching it. The script stops the service, tries to start it up to ten times with a
 * 15-second wait after each failed attempt, and then deletes itself.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class ServiceRestartUtility
    {
        // Characters the command interpreter would treat as syntax inside the restart script
        private static readonly char[] UnsafeBatchCharacters = { '"', '%', '&', '|', '<', '>', '^', '\r', '\n' };

        public static void RestartService(string serviceName, string logMessage, Action<string, EventLogEntryType> logMethod)
        {
            try
            {
                logMethod(logMessage, EventLogEntryType.Error);

                // A name holding a quote, percent, redirect, pipe, caret or line-break character
                // is refused once logged, because it would change the meaning of the script lines
                // it is written into; a null name throws here and the empty catch swallows it.
                if (serviceName.IndexOfAny(UnsafeBatchCharacters) >= 0) return;

                // Prepare service name with quotes
                string serviceWithQuotes = $"\"{serviceName}\"";

                // Extract service identifier
                string serviceIdentifier = serviceName.Replace("Dravobex Content Central ", "").Replace(" Service", "");

                // Get process ID
                string processId = Process.GetCurrentProcess().Id.ToString();

                // Define batch script
                string batchScriptPath = Path.Combine(Path.GetTempPath(), $"ContentCentral.{serviceIdentifier}.Restart.{processId}.bat");
                // The file name carries the shortened service name and the current process ID, so
                // scripts from different services or processes get distinct paths.
                using (var sw = new StreamWriter(batchScriptPath))
                {
                    sw.WriteLine($"net stop {serviceWithQuotes}");
                    sw.WriteLine($@"
@echo off
setlocal

set SERVICE_NAME={serviceWithQuotes}
set MAX_ATTEMPTS=10

for /L %%i in (1,1,%MAX_ATTEMPTS%) do (
    net start %SERVICE_NAME%
    if errorlevel 1 (
        echo Attempt %%i failed.  Waiting...
        timeout /t 15 /nobreak
    ) else (
        echo Service started successfully.
        goto :end
    )
)
echo Failed to start service after %MAX_ATTEMPTS% attempts.

:end
del ""%~f0""
endlocal
");
                }

                // Start batch script
                var psi = new ProcessStartInfo(batchScriptPath);
                psi.UseShellExecute = false;
                var process = Process.Start(psi);
            }
            catch
            {
            }
        }
    }
}
