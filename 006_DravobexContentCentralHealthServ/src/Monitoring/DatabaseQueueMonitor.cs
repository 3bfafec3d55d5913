/*
 * Reports the row counts of six queue tables from SQL Server partition metadata instead of
 * scanning them with COUNT(*). One connection serves every table. The first table that fails is
 * logged, the error is rethrown, and the loop ends, so the caller gets the counts gathered before
 * that table. The constructor does not catch exceptions from the connection-string lookup, so
 * whoever constructs the monitor receives them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.HealthService.Licensing;

namespace Dravobex.ContentCentral.HealthService.Monitoring {
    public class DatabaseQueueMonitor {
        private readonly string _connectionString;

        public DatabaseQueueMonitor() {
            _connectionString = DB.EsDefaultConnectionString;
        }

        public List<QueueStatus> GetQueueDepths(CancellationToken token) {
            var results = new List<QueueStatus>();

            try {
                using (var conn = new SqlConnection(_connectionString)) {
                    conn.Open();

                    // Query each table individually for its queue depth
                    foreach (var (tableName, queueName) in new[] {
                        ("ServiceCommand", "ServiceCommand"),
                        ("CaptureJobInputItem", "CaptureJobInputItem"),
                        ("CaptureJobInputItemData", "CaptureJobInputItemData"),
                        ("CaptureJobSinglePageImageItem", "CaptureJobSinglePageImageItem"),
                        ("CaptureJobSinglePageImageItemData", "CaptureJobSinglePageImageItemData"),
                        ("CaptureJobSinglePageImageItemZonal", "CaptureJobSinglePageImageItemZonal"),
                    }) {
                        // Cancellation stops before the next table and returns the counts gathered
                        // so far.
                        if (token.IsCancellationRequested)
                            break;

                        var count = GetTableCount(conn, tableName, queueName);
                        if (count != null)
                            results.Add(count);
                    }
                }
            } catch (Exception ex) {
                LogError("Failed to get queue depths: " + ex.Message, ex);
            }

            return results;
        }

        /// <summary>
        /// Adds up rows for index_id 0 (heap) or 1 (clustered index) only, so each row is counted
        /// once and not again for every nonclustered index. If the table does not exist, OBJECT_ID
        /// gives NULL, SUM gives NULL, and the depth reads as 0.
        /// </summary>
        private QueueStatus GetTableCount(SqlConnection conn, string tableName, string queueName) {
            try {
                using (var cmd = new SqlCommand(
                    "SELECT SUM(p.rows) FROM sys.partitions p " +
                    "WHERE p.object_id = OBJECT_ID(@table) AND p.index_id IN (0, 1)", conn)) {
                    cmd.CommandTimeout = 10;
                    cmd.Parameters.AddWithValue("@table", tableName);

                    var result = cmd.ExecuteScalar();
                    long count = (result == null || result == DBNull.Value) ? 0L : Convert.ToInt64(result);
                    return new QueueStatus {
                        name = queueName,
                        depth = count > int.MaxValue ? int.MaxValue : (int)count
                    };
                }
            } catch (Exception ex) {
                LogError("Failed to get count for table " + tableName + ": " + ex.Message);
                // The rethrown error reaches GetQueueDepths, which logs it a second time with the
                // full exception and skips the remaining tables.
                throw;
            }
        }

        /// <summary>
        /// Only checks that a connection opens; no query runs.
        /// </summary>
        public bool TestConnection() {
            try {
                using (var conn = new SqlConnection(_connectionString)) {
                    conn.Open();
                    return true;
                }
            } catch (Exception ex) {
                LogError("Database connection test failed: " + ex.Message);
                return false;
            }
        }

        private void LogError(string message, Exception ex = null) {
            try {
                // When an exception is given, its full ToString text, including the stack trace,
                // is appended on a new line.
                var fullMessage = ex != null ? $"{message}\n{ex}" : message;
                EventLog.WriteEntry("AdmCCHealthSvc", fullMessage, EventLogEntryType.Error);
            } catch {
                // If we can't log, don't crash
            }
        }

    }
}
