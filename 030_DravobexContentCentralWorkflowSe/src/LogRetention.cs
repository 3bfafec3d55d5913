using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WorkflowService
{
    /// <summary>
    /// Nightly retention job for the rapidly growing Log/CategoryLog tables.
    /// Deletes rows older than the configured retention window in small,
    /// isolated, heavily throttled SQL batches so the nightly run never
    /// contends with document processing for long periods. Failures are
    /// logged as warnings and retried on the next nightly run rather than
    /// treated as hard errors (installations that haven't grown into this
    /// yet should not see recurring errors).
    /// </summary>
    internal static class LogRetention
    {
        /// <summary>
        /// Both keys are read on every run, so a change in app.config takes effect on the next
        /// nightly run without a restart.
        /// </summary>
        public const string RetentionDaysAppSettingKey = "LogRetentionDays";
        public const string DeleteBatchSizeAppSettingKey = "LogRetentionDeleteBatchSize";

        private const int DefaultRetentionDays = 365;
        private const int DefaultDeleteBatchSize = 5000;
        /// <summary>
        /// Batch sizes above this are clamped down rather than rejected, so a typo in config cannot
        /// produce one huge, long-locking transaction.
        /// </summary>
        private const int MaxDeleteBatchSize = 50000;

        /// <summary>Safety cap per nightly run so a very large backlog can't monopolize the window.</summary>
        private const long MaxRowsPerRun = 200000;

        /// <summary>Pause between batches to throttle resource use; batching itself limits how long any one transaction holds locks.</summary>
        private const int BatchPauseMilliseconds = 250;

        private const int DeleteCommandTimeoutSeconds = 300;
        private const int SqlErrorDeadlock = 1205;
        private const int SqlErrorTimeout = -2;

        /// <summary>
        /// Child rows (CategoryLog) are deleted before their parent Log rows inside
        /// the same transaction, so the foreign key is never violated. Each batch is
        /// its own transaction so locks are held briefly and released between batches.
        /// Parameterized; no string concatenation of input.
        /// </summary>
        private const string DeleteBatchSql =
            @"
SET XACT_ABORT ON;
BEGIN TRANSACTION;
DECLARE @doomed TABLE ([LogID] int PRIMARY KEY);
INSERT INTO @doomed ([LogID])
    SELECT TOP (@BatchSize) [LogID] FROM [dbo].[Log] WHERE [Timestamp] < @Cutoff;
DELETE cl FROM [dbo].[CategoryLog] cl INNER JOIN @doomed d ON cl.[LogID] = d.[LogID];
DELETE l FROM [dbo].[Log] l INNER JOIN @doomed d ON l.[LogID] = d.[LogID];
SELECT @@ROWCOUNT;
COMMIT TRANSACTION;";

        /// <summary>
        /// Entry point for the nightly job. A null callback means no memory-pressure check, and a
        /// null log writer means the run is silent.
        /// </summary>
        public static void Run(Func<bool> shouldTakeNewWork,
            Action<string, EventLogEntryType> writeLogEntry)
        {
            try
            {
                RunCore(shouldTakeNewWork, writeLogEntry);
            }
            catch (Exception ex)
            {
                // Never let retention maintenance affect the main service schedule loop.
                TryLog(writeLogEntry,
                    "Log retention: run failed unexpectedly and will retry on the next nightly run. " + ex.Message,
                    EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Settings that are unset or unparsable fall back to the defaults. A retention of zero or
        /// less turns the job off for this run.
        /// </summary>
        private static void RunCore(Func<bool> shouldTakeNewWork,
            Action<string, EventLogEntryType> writeLogEntry)
        {
            int retentionDays = ReadAppSetting(RetentionDaysAppSettingKey, DefaultRetentionDays);
            if (retentionDays <= 0) return;

            int batchSize = ReadAppSetting(DeleteBatchSizeAppSettingKey, DefaultDeleteBatchSize);
            // Zero or a negative size falls back to 5000; anything above 50000 is clamped to
            // 50000.
            if (batchSize < 1) batchSize = DefaultDeleteBatchSize;
            if (batchSize > MaxDeleteBatchSize) batchSize = MaxDeleteBatchSize;

            // Uses local time. Example: with 365 days, a run at 02:00 removes rows stamped before
            // 02:00 on the same calendar date one year earlier.
            DateTime cutoff = DateTime.Now.AddDays(-retentionDays);

            long totalDeleted = 0;
            bool hitRunCap = false;
            bool stoppedByMemoryPressure = false;
            string stopReason = null;

            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                using (SqlConnection cn = new SqlConnection(DB.EsDefaultConnectionString))
                {
                    cn.Open();

                    while (true)
                    {
                        // This is checked before each batch, so a batch that has started always
                        // finishes, and the loop stops between transactions.
                        if (shouldTakeNewWork != null && !shouldTakeNewWork())
                        {
                            stoppedByMemoryPressure = true;
                            break;
                        }

                        long remaining = MaxRowsPerRun - totalDeleted;
                        if (remaining <= 0)
                        {
                            hitRunCap = true;
                            break;
                        }

                        // The last batch is shrunk to fit the cap. Example: with 198,000 rows
                        // already deleted and a batch size of 5000, only 2000 rows are requested.
                        int thisBatch = (int)Math.Min(batchSize, remaining);

                        int deletedThisBatch;
                        using (SqlCommand cmd = new SqlCommand(DeleteBatchSql, cn))
                        {
                            cmd.CommandTimeout = DeleteCommandTimeoutSeconds;
                            cmd.Parameters.Add("@BatchSize", System.Data.SqlDbType.Int).Value = thisBatch;
                            cmd.Parameters.Add("@Cutoff", System.Data.SqlDbType.DateTime).Value = cutoff;
                            // The scalar is the @@ROWCOUNT from deleting the Log rows, so
                            // CategoryLog rows are not counted in the total.
                            deletedThisBatch = Convert.ToInt32(cmd.ExecuteScalar());
                        }

                        // If a short final batch hit the run cap exactly, the loop exits through
                        // the drain check below, so hitRunCap stays false.
                        if (deletedThisBatch > 0) totalDeleted += deletedThisBatch;

                        // Fewer rows than requested means we drained the backlog.
                        if (deletedThisBatch < thisBatch) break;

                        // Throttles resource use between committed batches; no sleep follows the
                        // final, short batch.
                        Thread.Sleep(BatchPauseMilliseconds);
                    }
                }
            }
            catch (SqlException sqlEx) when (sqlEx.Number == SqlErrorDeadlock)
            {
                stopReason = "a delete batch was chosen as a deadlock victim";
            }
            catch (SqlException sqlEx) when (sqlEx.Number == SqlErrorTimeout)
            {
                stopReason = "a delete batch timed out after " + DeleteCommandTimeoutSeconds + " seconds";
            }
            catch (SqlException sqlEx)
            {
                stopReason = sqlEx.Message;
            }

            sw.Stop();

            // A run that deletes nothing and hits no SQL error logs nothing at all, which keeps
            // quiet installations free of noise.
            if (totalDeleted > 0)
            {
                string msg = string.Format(
                    "Log retention: deleted {0:N0} Log row(s) older than {1:yyyy-MM-dd HH:mm} ({2}-day retention) in {3:hh\\:mm\\:ss}.",
                    totalDeleted, cutoff, retentionDays, sw.Elapsed);

                // Only one reason is appended, and a SQL failure takes precedence. A run stopped
                // by the cap or by memory pressure still logs as Information.
                if (stopReason != null)
                {
                    msg += " The run then stopped because " + stopReason + "; remaining rows will be removed on the next nightly run.";
                }
                else if (hitRunCap)
                {
                    msg += string.Format(
                        " Per-run cap of {0:N0} rows reached; remaining rows older than the cutoff will be removed on the next nightly run.",
                        MaxRowsPerRun);
                }
                else if (stoppedByMemoryPressure)
                {
                    msg += " The run stopped early because the service is under memory pressure; remaining rows will be removed on the next nightly run.";
                }

                EventLogEntryType logType = (stopReason != null) ? EventLogEntryType.Warning : EventLogEntryType.Information;
                TryLog(writeLogEntry, msg, logType);
            }
            else if (stopReason != null)
            {
                // No rows deleted at all but something went wrong; record once per nightly run, not per attempt.
                TryLog(writeLogEntry,
                    "Log retention: no rows deleted; the run stopped because " + stopReason + ". Will retry on the next nightly run.",
                    EventLogEntryType.Warning);
            }
        }

        private static void TryLog(Action<string, EventLogEntryType> writeLogEntry, string message, EventLogEntryType logType)
        {
            if (writeLogEntry == null) return;
            try
            {
                writeLogEntry(message, logType);
            }
            catch
            {
                // Logging is best-effort; never let it propagate into the main service loop.
            }
        }

        /// <summary>
        /// Returns the default when the key is missing, empty or not an integer, or when reading
        /// configuration throws.
        /// </summary>
        private static int ReadAppSetting(string key, int defaultValue)
        {
            try
            {
                string raw = ConfigurationManager.AppSettings[key];
                if (!string.IsNullOrEmpty(raw))
                {
                    int parsed;
                    if (int.TryParse(raw, out parsed)) return parsed;
                }
            }
            catch
            {
            }

            return defaultValue;
        }
    }
}
