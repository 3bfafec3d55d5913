/*
 * Collects usage counts and latest-activity strings from the content database for health
 * telemetry. The constructor resolves the connection string once and stores null if that fails.
 * Each public method checks for cancellation, opens its own connection, runs scalar queries with a
 * 30-second timeout, and returns null instead of throwing on any failure. The two last-activity
 * lookups catch their own errors, so the counts are still returned when only they fail. Every
 * failure is written as an Error entry to the application event log.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.HealthService.Licensing;

namespace Dravobex.ContentCentral.HealthService.Monitoring {
    public class ActivityDataCollector {
        private readonly string _connectionString;

        public ActivityDataCollector() {
            // DB.EsDefaultConnectionString can throw ConfigurationErrorsException
            // which would propagate and crash the service constructor
            try {
                _connectionString = DB.EsDefaultConnectionString;
            } catch (Exception ex) {
                LogError("Failed to get connection string in constructor: " + ex.Message);
                _connectionString = null;
            }
        }

        /// <summary>
        /// Cancellation is checked only before and after the connection opens; the queries
        /// themselves do not observe the token.
        /// </summary>
        public ActivityData GetActivityData(CancellationToken token) {
            if (token.IsCancellationRequested)
                return null;

            // Guard against null connection string (e.g. config lookup failed)
            if (string.IsNullOrEmpty(_connectionString)) {
                LogError("Cannot collect activity data: database connection string is not configured");
                return null;
            }

            try {
                using (var conn = new SqlConnection(_connectionString)) {
                    conn.Open();

                    if (token.IsCancellationRequested)
                        return null;

                    // If any count query throws, the whole payload becomes null. totalUsers comes
                    // from User.TotalLicensableUserCount, which is not passed this connection.
                    return new ActivityData {
                        totalUsers = User.TotalLicensableUserCount(),
                        enabledUsers = ExecuteScalarInt(conn, "SELECT COUNT(*) FROM [dbo].[User] WHERE [Disabled] = 0"),
                        lastUserActivity = GetLastUserActivity(conn),
                        lastDocumentActivity = GetLastDocumentActivity(conn),
                        totalDocuments = ExecuteScalarInt(conn,
                            "SELECT COUNT(*) FROM [dbo].[DocumentPath] WITH (NOEXPAND)")
                    };
                }
            } catch (OperationCanceledException) {
                return null;
            } catch (Exception ex) {
                LogError("Failed to collect activity data: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Follows the same null-on-failure rules as GetActivityData.
        /// </summary>
        public ConfigSummary GetConfigSummary(CancellationToken token) {
            if (token.IsCancellationRequested)
                return null;

            // Guard against null connection string (e.g. config lookup failed)
            if (string.IsNullOrEmpty(_connectionString)) {
                LogError("Cannot collect config summary: database connection string is not configured");
                return null;
            }

            try {
                using (var conn = new SqlConnection(_connectionString)) {
                    conn.Open();

                    if (token.IsCancellationRequested)
                        return null;

                    return new ConfigSummary {
                        catalogCount = ExecuteScalarInt(conn, "SELECT COUNT(*) FROM [dbo].[Catalog]"),
                        captureJobCount = ExecuteScalarInt(conn,
                            "SELECT COUNT(*) FROM [dbo].[CaptureJob] WHERE [InputSource] != 'Database'"),
                        externalDataSourceCount = ExecuteScalarInt(conn, "SELECT COUNT(*) FROM [dbo].[ExternalDataSource]")
                    };
                }
            } catch (OperationCanceledException) {
                return null;
            } catch (Exception ex) {
                LogError("Failed to collect config summary: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Produces the newest log action followed by its UTC time, as a three-letter month,
        /// two-digit day, four-digit year, unpadded hour, minutes and AM/PM. An empty table or a
        /// NULL Action yields null.
        /// </summary>
        private string GetLastUserActivity(SqlConnection conn) {
            try {
                return ExecuteScalarString(conn, @"
                    SELECT TOP 1
                        [Action] + ', ' + FORMAT([CreatedUtc], 'MMM dd yyyy h:mmtt')
                    FROM [dbo].[LogEntry]
                    ORDER BY [CreatedUtc] DESC");
            } catch {
                // Telemetry only: never let this lookup break the core
                // activity payload.
                return null;
            }
        }

        /// <summary>
        /// The subquery picks the Id of the newest version and the join reads that one row. When
        /// several versions share the newest CreatedUtc, TOP (1) picks one of them with no defined
        /// order.
        /// </summary>
        private string GetLastDocumentActivity(SqlConnection conn) {
            try {
                return ExecuteScalarString(conn, @"
                    SELECT version.[ActionType] + ', ' + FORMAT(version.[CreatedUtc], 'MMM dd yyyy h:mmtt')
                    FROM [dbo].[DocumentVersion] AS version
                    INNER JOIN (
                        SELECT TOP (1) candidate.[Id]
                        FROM [dbo].[DocumentVersion] AS candidate
                        ORDER BY candidate.[CreatedUtc] DESC
                    ) AS latest ON latest.[Id] = version.[Id]");
            } catch {
                // Telemetry only: never let this lookup break the core
                // activity payload.
                return null;
            }
        }

        private int ExecuteScalarInt(SqlConnection conn, string query) {
            using (var cmd = new SqlCommand(query, conn)) {
                cmd.CommandTimeout = 30;
                var result = cmd.ExecuteScalar();
                // No row or a NULL result reads as 0, so an empty table and a missing value look
                // the same.
                return (result == null || result == DBNull.Value) ? 0 : Convert.ToInt32(result);
            }
        }

        private string ExecuteScalarString(SqlConnection conn, string query) {
            using (var cmd = new SqlCommand(query, conn)) {
                cmd.CommandTimeout = 30;
                var result = cmd.ExecuteScalar();
                // No row or a NULL result gives null rather than an empty string.
                return (result == null || result == DBNull.Value) ? null : result.ToString();
            }
        }

        /// <summary>
        /// Every failure path above ends here at Error level, whereas the server-info and metrics
        /// collectors log Warnings.
        /// </summary>
        private void LogError(string message) {
            try {
                EventLog.WriteEntry("AdmCCHealthSvc", message, EventLogEntryType.Error);
            } catch {
                // If we can't log, don't crash
            }
        }
    }
}
