using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using HealthMonitorStats = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.HealthMonitorStats;
using IndexFragmentationInfo = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.IndexFragmentationInfo;
using AppLogEntry = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.AppLogEntry;
using EventLogEntryInfo = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.EventLogEntryInfo;

namespace Dravobex.ContentCentral.WorkflowService
{
    /// <summary>
    /// Collects database statistics including index fragmentation, SQL version, and recent error logs
    /// for health monitoring. Designed to run in WorkflowService background processing.
    /// </summary>
    public static class DatabaseStatsCollector
    {
        /// <summary>
        /// Query timeout setting used for the SQL Server metadata query.
        /// </summary>
        private const int QueryTimeoutMinutes = 30;

        /// <summary>
        /// SQL Server deadlock error number. Deadlocks will reoccur naturally on sites with high document throughput,
        /// so we just record it and retry on next cycle.
        /// </summary>
        private const int SqlErrorDeadlock = 1205;

        /// <summary>
        /// SQL Server timeout error number.
        /// </summary>
        private const int SqlErrorTimeout = -2;

        /// <summary>
        /// Event source name for WorkflowService logging.
        /// </summary>
        private const string EventSource = "AdmCCWorkflowSvc";

        /// <summary>
        /// Maximum number of recent error log entries to collect from each source (Application log and Windows Event Log).
        /// </summary>
        private const int MaxErrorEntries = 50;

        /// <summary>
        /// Mapping of SQL Server major version numbers to human-readable version names.
        /// </summary>
        private static readonly Dictionary<int, string> SqlVersionNames = new Dictionary<int, string>
        {
            { 16, "SQL Server 2022" },
            { 15, "SQL Server 2019" },
            { 14, "SQL Server 2017" },
            { 13, "SQL Server 2016" },
            { 12, "SQL Server 2014" },
            { 11, "SQL Server 2012" },
            { 10, "SQL Server 2008" },
            { 9, "SQL Server 2005" }
        };

        /// <summary>
        /// Collects database statistics and saves them to HealthMonitorStats.
        ///
        /// Collects:
        /// - Top 10 most fragmented indexes (>30% fragmentation, >1000 pages, excluding heap tables)
        /// - SQL Server version and database compatibility level
        /// - Recent error-level log entries from Application Log and Windows Event Log
        ///
        /// Error handling:
        /// - Deadlock (1205): Records deadlock status and returns. Will retry next cycle.
        /// - Timeout (-2): Records timeout status and returns (does not throw).
        /// - Other exceptions: Logs to Event Log and returns (does not throw).
        /// </summary>
        /// <returns>True if collection was successful, false if deadlock/timeout/exception occurred</returns>
        public static bool CollectIndexFragmentation()
        {
            // Deadlock and timeout can only surface from the fragmentation query, which rethrows
            // them. The other three queries swallow their own errors and return empty or null
            // results.
            try
            {
                var topFragmentedIndexes = QueryTopFragmentedIndexes();
                var (sqlVersion, compatibilityLevel) = QuerySqlServerMetadata();
                var recentAppErrors = QueryApplicationLogErrors();
                var recentEventErrors = QueryWindowsEventLogErrors();

                var stats = new HealthMonitorStats
                {
                    LastCollectionDate = DateTime.UtcNow,
                    CollectionStatus = "success",
                    TopFragmentedIndexes = topFragmentedIndexes,
                    SqlVersion = sqlVersion,
                    CompatibilityLevel = compatibilityLevel,
                    RecentAppErrors = recentAppErrors,
                    RecentEventErrors = recentEventErrors
                };
                // Stats are saved here only on success. The deadlock and timeout paths save their
                // own status record instead.
                stats.SaveSettings();
                return true;
            }
            catch (SqlException sqlEx) when (sqlEx.Number == SqlErrorDeadlock)
            {
                RecordDeadlock();
                return false;
            }
            catch (SqlException sqlEx) when (sqlEx.Number == SqlErrorTimeout)
            {
                RecordTimeout();
                return false;
            }
            catch (Exception ex)
            {
                // Log but don't throw - this shouldn't crash WorkflowService
                LogError($"Database stats collection failed: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Queries the top 10 most fragmented indexes using sample mode.
        /// Only includes indexes with >30% fragmentation and >1000 pages (8MB minimum).
        /// Uses SAMPLED mode for better performance than DETAILED.
        /// </summary>
        private static List<IndexFragmentationInfo> QueryTopFragmentedIndexes()
        {
            // DEADLOCK_PRIORITY -10 makes this session the preferred deadlock victim, so error
            // 1205 lands on this query rather than on competing work. i.type > 0 excludes heaps,
            // and the name check drops unnamed entries.
            const string query = @"
                SET DEADLOCK_PRIORITY -10;

                SELECT TOP 10
                    i.name AS IndexName,
                    t.name AS TableName,
                    ips.avg_fragmentation_in_percent AS FragmentationPercent,
                    ips.page_count AS PageCount
                FROM sys.dm_db_index_physical_stats(DB_ID(), NULL, NULL, NULL, 'SAMPLED') ips
                JOIN sys.indexes i ON ips.object_id = i.object_id AND ips.index_id = i.index_id
                JOIN sys.tables t ON i.object_id = t.object_id
                WHERE ips.avg_fragmentation_in_percent > 30
                  AND ips.page_count > 1000
                  AND i.type > 0
                  AND i.name IS NOT NULL
                ORDER BY ips.avg_fragmentation_in_percent DESC
            ";

            var indexes = new List<IndexFragmentationInfo>();

            try
            {
                using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
                {
                    connection.Open();
                    using (var command = new SqlCommand(query, connection))
                    {
                        // This value is in seconds.
                        command.CommandTimeout = 1800; // 30 minutes

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var indexInfo = new IndexFragmentationInfo
                                {
                                    IndexName = reader.IsDBNull(0) ? "" : reader.GetString(0),
                                    TableName = reader.IsDBNull(1) ? "" : reader.GetString(1),
                                    FragmentationPercent = reader.IsDBNull(2) ? 0 : Math.Round(reader.GetDouble(2), 1),
                                    PageCount = reader.IsDBNull(3) ? 0 : reader.GetInt64(3)
                                };
                                indexes.Add(indexInfo);
                            }
                        }
                    }
                }
            }
            catch (SqlException sqlEx) when (sqlEx.Number == SqlErrorDeadlock || sqlEx.Number == SqlErrorTimeout)
            {
                // Re-throw deadlock and timeout - caller will handle these
                throw;
            }
            catch (Exception ex)
            {
                // For any other exception, log it but return empty list (don't fail entire collection)
                LogWarning($"Failed to query index fragmentation (continuing without it): {ex.Message}");
                // Any other error yields an empty list so the rest of the collection still runs.
                return new List<IndexFragmentationInfo>();
            }

            return indexes;
        }

        /// <summary>
        /// Queries SQL Server version and database compatibility level.
        /// Maps major version to human-readable version name.
        /// </summary>
        private static (string sqlVersion, int? compatibilityLevel) QuerySqlServerMetadata()
        {
            const string query = @"
                SELECT
                    SERVERPROPERTY('ProductVersion') AS ProductVersion,
                    SERVERPROPERTY('ProductMajorVersion') AS MajorVersion,
                    compatibility_level
                FROM sys.databases
                WHERE name = DB_NAME()
            ";

            try
            {
                using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
                {
                    connection.Open();
                    using (var command = new SqlCommand(query, connection))
                    {
                        // CommandTimeout is measured in seconds, so this command gets 30 seconds.
                        command.CommandTimeout = QueryTimeoutMinutes;

                        using (var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // SERVERPROPERTY('ProductMajorVersion') returns SQL_VARIANT, which ADO.NET
                                // does not map to GetInt32. Parse the string representation instead.
                                int? majorVersion = null;
                                if (!reader.IsDBNull(1) && int.TryParse(reader.GetValue(1)?.ToString(), out int majorValue))
                                {
                                    majorVersion = majorValue;
                                }

                                string sqlVersion = null;
                                // Major versions missing from the table get a generic label. An
                                // unparsable or null version leaves sqlVersion null.
                                if (majorVersion.HasValue && SqlVersionNames.TryGetValue(majorVersion.Value, out string versionName))
                                {
                                    sqlVersion = versionName;
                                }
                                else if (majorVersion.HasValue)
                                {
                                    sqlVersion = $"SQL Server (v{majorVersion})";
                                }

                                // compatibility_level is a tinyint, which maps to GetByte.
                                int? compatLevel = reader.IsDBNull(2) ? null : (int?)reader.GetByte(2);

                                return (sqlVersion, compatLevel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWarning($"Failed to query SQL Server metadata: {ex.Message}");
            }

            // Both "no matching row" and a failure end here with (null, null).
            return (null, null);
        }

        /// <summary>
        /// Queries Application Log for recent error and warning entries.
        /// Limits to the 50 most recent entries for payload size management.
        /// Only includes entries with Severity = 'Critical', 'Error', or 'Warning' from the past 30 days.
        /// </summary>
        private static List<AppLogEntry> QueryApplicationLogErrors()
        {
            var errors = new List<AppLogEntry>();

            // The 30-day window uses the server's local GETDATE, not UTC.
            const string query = @"
                SELECT TOP 50
                    Timestamp,
                    Severity,
                    ProcessName AS Source
                FROM Log
                WHERE Severity IN ('Critical', 'Error', 'Warning')
                  AND Timestamp >= DATEADD(day, -30, GETDATE())
                ORDER BY Timestamp DESC
            ";

            try
            {
                using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
                {
                    connection.Open();
                    using (var command = new SqlCommand(query, connection))
                    {
                        command.CommandTimeout = 60;

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var entry = new AppLogEntry
                                {
                                    Timestamp = reader.IsDBNull(0) ? DateTime.MinValue : reader.GetDateTime(0),
                                    Severity = PhoneHomeTelemetrySanitizer.NormalizeSeverity(reader.IsDBNull(1) ? "" : reader.GetString(1)),
                                    Message = "Error details withheld; inspect the local Content Central logs.",
                                    Source = PhoneHomeTelemetrySanitizer.CanonicalizeComponent(reader.IsDBNull(2) ? "" : reader.GetString(2)),
                                    StackTrace = "" // Application log doesn't have stack traces in this schema
                                };
                                errors.Add(entry);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWarning($"Failed to query application log errors: {ex.Message}");
            }

            return errors;
        }

        /// <summary>
        /// Queries Windows Event Log for recent error and warning entries from our sources.
        /// The "Application" log is filtered to sources containing "ContentCentral", "AdmCC", "SemanticSearch", or "Smart Search".
        /// Limits to most recent MaxErrorEntries per log.
        /// Only includes entries from the past 30 days.
        /// </summary>
        private static List<EventLogEntryInfo> QueryWindowsEventLogErrors()
        {
            var errors = new List<EventLogEntryInfo>();
            // Local time, because EventLogEntry.TimeGenerated is local. Timestamps are converted
            // to UTC only when stored.
            var cutoffTime = DateTime.Now.AddDays(-30);

            // Query "ContentCentral" event log
            // For this log, return all entries without source filtering since the log is dedicated to ContentCentral
            try
            {
                // Failures on this log are ignored silently, unlike the Application log below.
                errors.AddRange(QueryEventLog("ContentCentral", cutoffTime, null));
            }
            catch
            {
                // Log not accessible - continue
            }

            // Query "Application" event log
            // Filter to only include entries where source contains our product names
            try
            {
                string[] sourceFilters = { "ContentCentral", "AdmCC", "SemanticSearch", "Smart Search" };
                errors.AddRange(QueryEventLog("Application", cutoffTime, sourceFilters));
            }
            catch (Exception ex)
            {
                LogWarning($"Failed to query Windows Event Log: {ex.Message}");
            }

            // Deduplicate entries by matching LogName + Source + EventId + Timestamp
            // (keep most recent entries as they are the actual recent errors)
            var deduplicated = errors
                .GroupBy(entry => $"{entry.LogName}|{entry.Source}|{entry.EventId}|{entry.Timestamp.Ticks}")
                .Select(group => group.First())
                .OrderByDescending(entry => entry.Timestamp)
                .Take(MaxErrorEntries)
                .ToList();

            return deduplicated;
        }

        /// <summary>
        /// Queries a Windows Event Log for error/warning entries from specified sources.
        /// </summary>
        /// <param name="logName">Name of the event log to query (e.g., "ContentCentral" or "Application")</param>
        /// <param name="cutoffTime">Only include entries generated after this time</param>
        /// <param name="sourceFilters">Optional filters - only include entries where Source contains one of these strings.
        /// If null, includes all entries from the log.</param>
        private static List<EventLogEntryInfo> QueryEventLog(string logName, DateTime cutoffTime, string[] sourceFilters)
        {
            var errors = new List<EventLogEntryInfo>();

            using (var eventLog = new EventLog(logName))
            {
                var entries = eventLog.Entries;
                int count = entries.Count;

                // Iterate from newest to oldest
                for (int i = count - 1; i >= 0 && errors.Count < MaxErrorEntries; i--)
                {
                    try
                    {
                        var entry = entries[i];

                        // Skip entries older than cutoff
                        if (entry.TimeGenerated < cutoffTime)
                            break;

                        // Only include Error, Warning and FailureAudit entries
                        if (entry.EntryType != EventLogEntryType.Error &&
                            entry.EntryType != EventLogEntryType.Warning &&
                            entry.EntryType != EventLogEntryType.FailureAudit)
                            continue;

                        // Apply source filters if specified
                        if (sourceFilters != null && sourceFilters.Length > 0)
                        {
                            bool sourceMatches = false;
                            foreach (var filter in sourceFilters)
                            {
                                // Case-insensitive substring match against each filter. Null
                                // sources never match.
                                if (entry.Source != null && entry.Source.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    sourceMatches = true;
                                    break;
                                }
                            }
                            if (!sourceMatches)
                                continue;
                        }

                        var level = entry.EntryType switch
                        {
                            EventLogEntryType.Error => "Error",
                            EventLogEntryType.Warning => "Warning",
                            EventLogEntryType.FailureAudit => "Error",
                            _ => entry.EntryType.ToString()
                        };

                        var eventInfo = new EventLogEntryInfo
                        {
                            Timestamp = entry.TimeGenerated.ToUniversalTime(),
                            Level = level,
                            EventId = (int)entry.InstanceId,
                            Source = PhoneHomeTelemetrySanitizer.CanonicalizeComponent(entry.Source),
                            Message = "Error details withheld; inspect the local Content Central logs.",
                            LogName = PhoneHomeTelemetrySanitizer.NormalizeLogName(logName)
                        };
                        errors.Add(eventInfo);
                    }
                    catch
                    {
                        // Skip entries that fail to process
                        continue;
                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// Records a query timeout to HealthMonitorStats.
        /// </summary>
        private static void RecordTimeout()
        {
            try
            {
                // This overwrites the last saved stats with empty lists and a status marker.
                var stats = new HealthMonitorStats
                {
                    LastCollectionDate = DateTime.UtcNow,
                    CollectionStatus = "timeout",
                    TopFragmentedIndexes = new List<IndexFragmentationInfo>(),
                    SqlVersion = null,
                    CompatibilityLevel = null,
                    RecentAppErrors = new List<AppLogEntry>(),
                    RecentEventErrors = new List<EventLogEntryInfo>()
                };
                stats.SaveSettings();

                LogWarning("Index fragmentation query timed out after 30 minutes");
            }
            catch (Exception ex)
            {
                LogError($"Failed to record timeout: {ex.Message}");
            }
        }

        /// <summary>
        /// Records a deadlock to HealthMonitorStats.
        /// Deadlocks will reoccur naturally, so this is expected and can be retried on next cycle.
        /// </summary>
        private static void RecordDeadlock()
        {
            try
            {
                var stats = new HealthMonitorStats
                {
                    LastCollectionDate = DateTime.UtcNow,
                    CollectionStatus = "deadlock",
                    TopFragmentedIndexes = new List<IndexFragmentationInfo>(),
                    SqlVersion = null,
                    CompatibilityLevel = null,
                    RecentAppErrors = new List<AppLogEntry>(),
                    RecentEventErrors = new List<EventLogEntryInfo>()
                };
                stats.SaveSettings();

                LogWarning("Index fragmentation query was chosen as deadlock victim. Will retry in 24 hours.");
            }
            catch (Exception ex)
            {
                LogError($"Failed to record deadlock: {ex.Message}");
            }
        }

        /// <summary>
        /// Logs an error to the Windows Event Log.
        /// </summary>
        private static void LogError(string message)
        {
            try
            {
                // Writing requires the event source to be registered. Any failure is swallowed so
                // logging never throws.
                EventLog.WriteEntry(EventSource, message, EventLogEntryType.Error);
            }
            catch
            {
                // Event Log write failed - cannot do anything
            }
        }

        /// <summary>
        /// Logs a warning to the Windows Event Log.
        /// </summary>
        private static void LogWarning(string message)
        {
            try
            {
                EventLog.WriteEntry(EventSource, message, EventLogEntryType.Warning);
            }
            catch
            {
                // Event Log write failed - cannot do anything
            }
        }
    }
}
