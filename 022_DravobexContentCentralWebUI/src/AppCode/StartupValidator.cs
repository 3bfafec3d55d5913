/*
 * Runs four start-up checks: the database connection and schema version, the App_Data work
 * folders, the Themes folder and ~/index.html. The last report is kept in a static field guarded
 * by a lock. RunInBackgroundAndLog runs the checks on a worker thread and writes a summary to the
 * event log. GetCachedOrRun returns the kept report while it is young enough; otherwise it runs
 * the checks again while holding the lock, so callers arriving at the same time wait and share one
 * run. Each result starts as Ok, and an exception that escapes a check turns it into Fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Hosting;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    /// <summary>
    /// Checks what Application_Start relies on: the SQL Server database and its schema version,
    /// the App_Data work folders, the themes folder and the React shell (~/index.html). The last
    /// report is kept for the admin Health tab and the diagnostics bundle.
    /// </summary>
    public static class StartupValidator
    {
        /// <summary>
        /// The App_Data folders Global creates at start.
        /// </summary>
        private static readonly string[] TempFolders =
        {
            "CCTransferService_Temp",
            "MakeSearchable_Temp",
            "NeatUpload_Temp",
            "DirectScan_Temp",
            "UploadTemp",
            "Print_Temp",
            "Signature_Temp"
        };

        /// <summary>
        /// Guards _cached; both the age test and the rerun happen under it.
        /// </summary>
        private static readonly object CacheLock = new object();
        /// <summary>
        /// The last report; null until the first run.
        /// </summary>
        private static ValidationReport _cached;

        public sealed class ValidationReport
        {
            public DateTime TimestampUtc { get; set; }
            public long DurationMs { get; set; }
            public List<StartupCheckResult> Results { get; set; }

            /// <summary>
            /// The most severe status of the checks.
            /// </summary>
            public StartupCheckStatus OverallStatus
            {
                // A null or empty list counts as Ok; otherwise this is the highest
                // StartupCheckStatus value among the results.
                get { return Results == null || Results.Count == 0 ? StartupCheckStatus.Ok : Results.Max(r => r.Status); }
            }
        }

        /// <summary>
        /// Runs the checks on a worker thread and writes the outcome to the event log, so start-up
        /// does not wait for the database.
        /// </summary>
        public static void RunInBackgroundAndLog()
        {
            // The task is not awaited, and every exception is caught inside it, so nothing reaches
            // the caller.
            Task.Run(() =>
            {
                try
                {
                    // With a maximum age of 0, a kept report is reused only if no time has passed
                    // since it started, so in practice the checks run.
                    ValidationReport report = GetCachedOrRun(0);
                    Log(report);
                }
                catch (Exception ex)
                {
                    // ex is appended whole, so the entry holds the exception type, message and
                    // stack trace.
                    WriteEventLog("Startup validation could not run: " + ex, EventLogEntryType.Warning);
                }
            });
        }

        /// <summary>
        /// The last report when it is at most maxAgeSeconds old; otherwise the checks run again.
        /// </summary>
        public static ValidationReport GetCachedOrRun(int maxAgeSeconds)
        {
            lock (CacheLock)
            {
                // Age is measured from when the last run started. With maxAgeSeconds 30 and a run
                // that took 5 s, the report is reused for about 25 s after it was stored.
                if (_cached != null && (DateTime.UtcNow - _cached.TimestampUtc).TotalSeconds <= maxAgeSeconds)
                {
                    return _cached;
                }

                // The checks run while the lock is held, so a slow database check makes every
                // other caller of GetCachedOrRun wait.
                _cached = Run();
                return _cached;
            }
        }

        private static ValidationReport Run()
        {
            // TimestampUtc is the start time. DurationMs covers all four checks, which run one
            // after another in list order.
            DateTime started = DateTime.UtcNow;
            Stopwatch clock = Stopwatch.StartNew();
            List<StartupCheckResult> results = new List<StartupCheckResult>
            {
                Check("database", "Database connection and schema", CheckDatabase),
                Check("app-data", "App_Data work folders", CheckTempFolders),
                Check("themes", "Themes folder", CheckThemesFolder),
                Check("react-shell", "React UI shell", CheckReactShell)
            };

            return new ValidationReport
            {
                TimestampUtc = started,
                DurationMs = clock.ElapsedMilliseconds,
                Results = results
            };
        }

        /// <summary>
        /// The delegate may lower the status to Warn or Fail and set a detail and a remediation. An
        /// exception that escapes it becomes Fail with its message as the detail and no
        /// remediation.
        /// </summary>
        private static StartupCheckResult Check(string code, string name, Action<StartupCheckResult> check)
        {
            StartupCheckResult result = new StartupCheckResult { Code = code, Name = name, Status = StartupCheckStatus.Ok };
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                check(result);
            }
            catch (Exception ex)
            {
                result.Status = StartupCheckStatus.Fail;
                result.Detail = ex.Message;
            }
            // Set on both the success and the exception path.
            result.DurationMs = clock.ElapsedMilliseconds;
            return result;
        }

        private static void CheckDatabase(StartupCheckResult result)
        {
            try
            {
                // The schema version is read a second time, just for the detail text, once this
                // test has returned without throwing.
                new DB().TestSQLSchemaVersion(DB.EsDefaultConnectionString);
                result.Detail = "Connected; schema version " + DBDAL.ReadDBSchemaVersion(DB.EsDefaultConnectionString) + ".";
            }
            catch (DB.SqlSchemaVersionException ex)
            {
                // A schema-version exception gets a remediation about the schema. Any other
                // exception, such as a failed connection, falls to the handler below with a
                // connection remediation.
                result.Status = StartupCheckStatus.Fail;
                result.Detail = ex.Message;
                result.Remediation = "Update the database schema to the version this build expects.";
            }
            catch (Exception ex)
            {
                result.Status = StartupCheckStatus.Fail;
                result.Detail = ex.Message;
                result.Remediation = "Check the SQL Server connection settings (ConnectionInfo) and that the server is reachable.";
            }
        }

        private static void CheckTempFolders(StartupCheckResult result)
        {
            // If MapPath returns null, the paths below fall back to a relative App_Data folder.
            string appData = HostingEnvironment.MapPath("~/App_Data");
            List<string> problems = new List<string>();
            foreach (string folder in TempFolders)
            {
                string path = Path.Combine(appData ?? "App_Data", folder);
                try
                {
                    // A missing folder is reported and skipped without a write probe.
                    if (!Directory.Exists(path))
                    {
                        problems.Add(folder + " is missing");
                        continue;
                    }

                    // Writing and then deleting an empty file with a unique name proves write
                    // access. An exception from either step marks the folder not writable.
                    string probe = Path.Combine(path, "startup-check-" + Guid.NewGuid().ToString("N") + ".tmp");
                    File.WriteAllText(probe, string.Empty);
                    File.Delete(probe);
                }
                catch (Exception ex)
                {
                    problems.Add(folder + " is not writable (" + ex.Message + ")");
                }
            }

            // One problem is enough to fail the check. The detail joins all problems with "; " and
            // ends with a full stop.
            if (problems.Count > 0)
            {
                result.Status = StartupCheckStatus.Fail;
                result.Detail = string.Join("; ", problems) + ".";
                result.Remediation = "Give the application pool identity modify rights on App_Data and restart the site.";
            }
            else
            {
                // With the seven names listed above, this reads "All 7 work folders exist and are
                // writable."
                result.Detail = "All " + TempFolders.Length + " work folders exist and are writable.";
            }
        }

        private static void CheckThemesFolder(StartupCheckResult result)
        {
            string path = HostingEnvironment.MapPath("~/Themes");
            // A missing Themes folder is a Warn, not a Fail.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                result.Status = StartupCheckStatus.Warn;
                result.Detail = "The Themes folder is missing, so no theme files were written.";
                result.Remediation = "Check that the database is reachable at start-up and that the site may write to its folder.";
            }
            else
            {
                result.Detail = "Present.";
            }
        }

        private static void CheckReactShell(StartupCheckResult result)
        {
            string path = HostingEnvironment.MapPath("~/index.html");
            // A missing shell is also only a Warn.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                result.Status = StartupCheckStatus.Warn;
                result.Detail = "index.html was not found; the legacy UI is served.";
                result.Remediation = "Rebuild the React (Vite) output and redeploy it to the site root.";
            }
            else
            {
                result.Detail = "Present.";
            }
        }

        private static void Log(ValidationReport report)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Startup validation: {0} ({1} ms).", report.OverallStatus, report.DurationMs);
            // Only checks that are not Ok follow the header, one per line; a report where every
            // check is Ok logs just the header.
            foreach (StartupCheckResult r in report.Results.Where(r => r.Status != StartupCheckStatus.Ok))
            {
                sb.AppendLine();
                sb.AppendFormat("{0} [{1}]: {2}", r.Name, r.Status, r.Detail);
                if (!string.IsNullOrEmpty(r.Remediation))
                {
                    sb.Append(" " + r.Remediation);
                }
            }

            // Fail gives an Error entry, Warn a Warning, and any other status Information.
            EventLogEntryType entryType = report.OverallStatus == StartupCheckStatus.Fail ? EventLogEntryType.Error
                : report.OverallStatus == StartupCheckStatus.Warn ? EventLogEntryType.Warning
                : EventLogEntryType.Information;
            // Details can hold exception messages, such as connection failures, so the whole text
            // passes through Scrub before it is written.
            WriteEventLog(Diagnostics.SecretScrubber.Scrub(sb.ToString()), entryType);
        }

        private static void WriteEventLog(string message, EventLogEntryType entryType)
        {
            try
            {
                // Written under the source named by Global.EventLogSource.
                EventLog.WriteEntry(Global.EventLogSource, message, entryType);
            }
            catch
            {
                // The event log may be unavailable; validation never breaks start-up.
            }
        }
    }
}
