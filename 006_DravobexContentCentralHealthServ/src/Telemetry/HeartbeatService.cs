using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dravobex.ContentCentral.HealthService.Licensing;
using Dravobex.ContentCentral.HealthService.Monitoring;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

namespace Dravobex.ContentCentral.HealthService.Telemetry
{
    /// <summary>
    /// Collects metrics and POSTs a heartbeat JSON to the cloud.
    /// </summary>
    public class HeartbeatService : IDisposable
    {
        private readonly EtLicenseManager _licenseManager;
        private readonly ServiceHealthMonitor _serviceMonitor;
        private readonly DatabaseQueueMonitor _queueMonitor;
        private readonly SystemMetricsMonitor _metricsMonitor;
        private readonly ActivityDataCollector _activityCollector;
        private readonly ServerInfoCollector _serverInfoCollector;
        private readonly HttpClient _httpClient;
        private readonly string _baseUrl;

        private const int DefaultHeartbeatIntervalMinutes = 60; // Default to 60 mins
        private DateTime _lastHeartbeatTime;
        private readonly TimeSpan _heartbeatInterval;

        // Every collector is given a wall-clock deadline so a hanging collector
        // cannot hold the heartbeat open indefinitely.
        private static readonly TimeSpan CollectorTimeout = TimeSpan.FromSeconds(45);
        // Collector task registry. A timed-out collector keeps running on a thread-pool
        // thread, so its task is remembered until it finishes and can be waited out
        // by DrainCollectorsAfterAsync.
        private readonly object _collectorTasksLock = new object();
        /// <summary>
        /// Holds only tasks that have not yet finished; TrackCollector adds each one and its
        /// continuation removes it again, so the list stays bounded by the collectors still
        /// running.
        /// </summary>
        private readonly List<Task> _collectorTasks = new List<Task>();

        public HeartbeatService(
            EtLicenseManager licenseManager,
            ServiceHealthMonitor serviceMonitor,
            DatabaseQueueMonitor queueMonitor,
            SystemMetricsMonitor metricsMonitor)
        {
            _licenseManager = licenseManager;
            _serviceMonitor = serviceMonitor;
            _queueMonitor = queueMonitor;
            _metricsMonitor = metricsMonitor;
            _activityCollector = new ActivityDataCollector();
            _serverInfoCollector = new ServerInfoCollector();
            // This 30-second limit covers the whole request, separate from the 45-second budget of
            // each collector.
            _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            _baseUrl = PhoneHomeUrlResolver.GetBaseUrl();
            _heartbeatInterval = TimeSpan.FromMinutes(ReadHeartbeatIntervalMinutes());
            _lastHeartbeatTime = DateTime.MinValue; // Force first heartbeat
        }

        /// <summary>
        /// Reads HeartbeatIntervalMinutes from the application settings.
        /// Falls back to 60 if missing/invalid.
        /// </summary>
        private static int ReadHeartbeatIntervalMinutes()
        {
            try
            {
                string raw = System.Configuration.ConfigurationManager.AppSettings["HeartbeatIntervalMinutes"];
                // Zero, negative, blank or non-numeric values all fall back to 60 minutes.
                if (!string.IsNullOrWhiteSpace(raw) && int.TryParse(raw, out int value) && value > 0)
                    return value;
            }
            catch { /* fall through */ }
            return DefaultHeartbeatIntervalMinutes;
        }

        /// <summary>
        /// Sends a heartbeat if the configured interval has elapsed since the last one.
        /// Returns true if a heartbeat was actually sent.
        /// </summary>
        public async Task<bool> SendHeartbeatIfDueAsync(CancellationToken token)
        {
            if (!IsHeartbeatDue()) return false;

            // No token yet (first start, or still pending activation). Skip quietly.
            if (!_licenseManager.HasValidToken()) return false;

            try
            {
                await SendHeartbeatAsync(token);
                // The timestamp moves only after a successful send; a failure leaves the heartbeat
                // due, so the next cycle tries again.
                _lastHeartbeatTime = DateTime.UtcNow;
                return true;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown rather than counted as a failed send, so a stop request
                // ends the caller's loop.
                throw;
            }
            catch (Exception ex)
            {
                // Only the exception type is logged; ex is passed as null on purpose so no message
                // text from the failure reaches the event log.
                LogError("Heartbeat send failed; type " + ex.GetType().FullName + ".", ex: null);
                return false; // non-fatal; next cycle will retry
            }
        }

        /// <summary>
        /// Forces a heartbeat to be sent regardless of the interval.
        /// Useful for startup and diagnostics, where a full state snapshot is wanted
        /// even though the normal schedule has not yet elapsed.
        /// </summary>
        public async Task SendHeartbeatAsync(CancellationToken token)
        {
            // This is checked again here because this method is public and is also called
            // directly, bypassing SendHeartbeatIfDueAsync.
            if (!_licenseManager.HasValidToken())
            {
                LogInfo("Skipping heartbeat: no valid license token yet (pending activation).");
                return;
            }

            var heartbeat = await BuildHeartbeatAsync(token);
            LogInfo($"Sending heartbeat: services={heartbeat.services?.Count ?? 0}, queues={heartbeat.queues?.Count ?? 0}");
            
            await SendHeartbeatToServerAsync(heartbeat, token);
            LogInfo($"Heartbeat sent successfully. Services: {heartbeat.services?.Count ?? 0}, Queues: {heartbeat.queues?.Count ?? 0}");
        }

        public string GetHeartbeatPayloadJson(CancellationToken token)
        {
            // This blocks on the async build; any caller running on a synchronization context must
            // not depend on it returning to that context.
            return JsonConvert.SerializeObject(
                BuildHeartbeatAsync(token).GetAwaiter().GetResult(),
                Formatting.Indented);
        }

        private async Task<HeartbeatData> BuildHeartbeatAsync(CancellationToken token)
        {
            // Every collector is isolated with its own deadline, so a thrown exception or
            // a hang in one collector only omits that collector's section.
            List<ServiceStatus> serviceStatuses = await CollectIsolatedAsync(
                "services",
                () => _serviceMonitor.GetServiceStatuses(),
                fallback: null, token);

            // If ServiceHealthMonitor found nothing, fall back to a direct check of the
            // well-known core services.
            if (serviceStatuses == null || serviceStatuses.Count == 0)
            {
                serviceStatuses = ProbeCoreServices();
            }

            List<QueueStatus> queueDepths = await CollectIsolatedAsync(
                "queues",
                () => _queueMonitor.GetQueueDepths(token),
                fallback: new List<QueueStatus>(), token);

            SystemMetrics systemMetrics = await CollectIsolatedAsync(
                "system", () => _metricsMonitor.GetMetrics(), fallback: null, token);

            DatabaseStats databaseStats = await CollectIsolatedAsync(
                "database", () => GetDatabaseStats(), fallback: null, token);

            ActivityData activityData = await CollectIsolatedAsync(
                "activity", () => _activityCollector.GetActivityData(token), fallback: null, token);

            List<DriveData> drives = await CollectIsolatedAsync(
                "drives", () => _metricsMonitor.GetAllDrives(), fallback: new List<DriveData>(), token);

            ServerInfo serverInfo = await CollectIsolatedAsync(
                "serverInfo", () => _serverInfoCollector.GetServerInfo(), fallback: null, token);

            ConfigSummary configSummary = await CollectIsolatedAsync(
                "configSummary", () => _activityCollector.GetConfigSummary(token), fallback: null, token);

            // Each timestamp is an ISO 8601 round-trip string in UTC, for example
            // 2024-05-01T10:00:00.0000000Z in form.
            return new HeartbeatData
            {
                deviceId = _licenseManager.GetDeviceId(),
                appVersion = GetAppVersion(),
                ts = DateTime.UtcNow.ToString("o"),
                services = serviceStatuses,
                queues = queueDepths,
                system = systemMetrics,
                database = databaseStats,
                activity = activityData,
                drives = drives,
                serverInfo = serverInfo,
                configSummary = configSummary
            };
        }

        /// <summary>
        /// Runs a single monitoring collector on the thread pool with its own wall-clock
        /// deadline, returning the fallback if it throws or overruns.
        ///
        /// The underlying work cannot be killed; it is observed afterwards so any
        /// eventual fault is logged rather than surfacing as an unobserved task exception.
        /// </summary>
        private async Task<T> CollectIsolatedAsync<T>(string name, Func<T> collector, T fallback, CancellationToken token)
        {
            Task<T> work;
            try
            {
                // Passing the token to Task.Run only prevents the start; once the collector runs,
                // only collectors that take the token themselves can stop early.
                work = Task.Run(collector, token);
                TrackCollector(work);
                // Task.Delay shares the caller's token, so a cancellation ends the wait at once
                // and the check below turns it into OperationCanceledException instead of a
                // timeout.
                var completed = await Task.WhenAny(work, Task.Delay(CollectorTimeout, token));
                if (completed == work)
                    return await work;

                // Reaching here means either the 45-second delay won or the token fired; only the
                // first case should omit the section, so cancellation is rethrown before the
                // timeout is logged.
                token.ThrowIfCancellationRequested();
                // The overrun task is left running because it cannot be stopped; the attached
                // continuation logs any fault it raises later.
                ObserveInBackground(work, name);
                LogError("A health collector exceeded its time budget; its section was omitted.");
                return fallback;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogError("A health collector failed; type " + ex.GetType().FullName + ".");
                return fallback;
            }
        }

        /// <summary>
        /// Registers a collector's work task and deregisters it once it finishes.
        ///
        /// The continuation runs on every completion, not only on faults, so the
        /// list does not grow without bound.
        /// </summary>
        private void TrackCollector(Task work)
        {
            if (work == null)
                return;

            lock (_collectorTasksLock)
                _collectorTasks.Add(work);

            // ExecuteSynchronously keeps the removal cheap and immediate; CancellationToken.None
            // makes sure removal runs even after the heartbeat is cancelled.
            work.ContinueWith(
                completed =>
                {
                    lock (_collectorTasksLock)
                        _collectorTasks.Remove(completed);
                },
                CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }

        /// <summary>
        /// Waits for the monitoring task and every outstanding collector task before the
        /// caller runs shutdown work. Failures of either are ignored.
        /// </summary>
        public async Task DrainCollectorsAfterAsync(Task monitoringTask)
        {
            try
            {
                // The monitoring task is awaited first so that no new collector is started after
                // the snapshot below is taken.
                if (monitoringTask != null)
                    await monitoringTask.ConfigureAwait(false);
            }
            catch { }

            // A snapshot is taken under the lock so WhenAll never enumerates the list while
            // continuations are removing from it.
            Task[] outstanding;
            lock (_collectorTasksLock)
                outstanding = _collectorTasks.ToArray();

            try
            {
                // WhenAll of an empty array completes at once, so draining with nothing
                // outstanding returns immediately.
                await Task.WhenAll(outstanding).ConfigureAwait(false);
            }
            catch { }
        }

        /// <summary>
        /// Observes a collector task that finished after its deadline, so a later fault
        /// does not go unobserved.
        /// </summary>
        private void ObserveInBackground(Task task, string name)
        {
            if (task == null) return;
            task.ContinueWith(
                t =>
                {
                    if (t.Exception != null)
                    {
                        LogError("A health collector faulted after timeout; type " +
                                 t.Exception.GetBaseException().GetType().FullName + ".");
                    }
                },
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                TaskScheduler.Default);
        }

        /// <summary>
        /// Fallback presence probe: checks the well-known core services directly
        /// via ServiceController, reporting genuine Running/Stopped status.
        /// Used only when ServiceHealthMonitor returns nothing.
        /// Ignored-services configuration is still honoured.
        /// </summary>
        private List<ServiceStatus> ProbeCoreServices()
        {
            string[] coreServices =
            {
                "AdmCCWorkflowSvc",
                "AdmCCCaptureSvc",
                "AdmCCCatalogSvc",
                "AdmCCIntegrationSvc",
            };

            var results = new List<ServiceStatus>();
            // Any failure reading settings gives an empty list, so every core service is then
            // probed normally.
            var ignored = GetIgnoredServicesForFallback();

            foreach (var serviceName in coreServices)
            {
                if (ignored.Contains(serviceName, StringComparer.OrdinalIgnoreCase))
                {
                    results.Add(new ServiceStatus
                    {
                        name = serviceName,
                        status = "ignored",
                        uptimeSec = 0
                    });
                    continue;
                }

                try
                {
                    using (var sc = new ServiceController(serviceName))
                    {
                        // Refresh makes Status current at the time of the probe rather than when
                        // the controller was created.
                        sc.Refresh();
                        string status;
                        switch (sc.Status)
                        {
                            case ServiceControllerStatus.Running:
                                status = "ok";
                                break;
                            case ServiceControllerStatus.StartPending:
                            case ServiceControllerStatus.ContinuePending:
                            case ServiceControllerStatus.Paused:
                                status = "degraded";
                                break;
                            // Stopped, StopPending and PausePending all fall into this branch and
                            // report as down.
                            default:
                                status = "down";
                                break;
                        }
                        results.Add(new ServiceStatus
                        {
                            name = serviceName,
                            status = status,
                            uptimeSec = 0
                        });
                    }
                }
                catch
                {
                    // Service not installed or not queryable at all.
                    results.Add(new ServiceStatus
                    {
                        name = serviceName,
                        status = "down",
                        uptimeSec = 0
                    });
                }
            }

            return results;
        }

        /// <summary>
        /// Reads the configured ignore list for the fallback presence probe, so an
        /// explicitly ignored core service is reported as ignored rather than down.
        /// Returns an empty list if the settings cannot be read.
        /// </summary>
        private List<string> GetIgnoredServicesForFallback()
        {
            try
            {
                var settings = new BusinessObjects.XmlKeyedSection.HealthMonitorSettings();
                return settings.IgnoredServices;
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Collects database stats from the local HealthMonitorStats config section,
        /// the default connection string and recent Smart Search event-log errors.
        /// </summary>
        private DatabaseStats GetDatabaseStats()
        {
            try
            {
                var stats = new BusinessObjects.XmlKeyedSection.HealthMonitorStats();
                var eventErrors = ReadRecentSearchEventErrors().ToList();

                // Returns null only when there are neither stored stats nor matching event-log
                // entries; if either exists, a section is built.
                if (!stats.HasData && eventErrors.Count == 0)
                    return null;

                // Where the local DB lives, taken from the default connection string.
                string instanceName = null;
                string databaseName = null;
                try
                {
                    var connBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(
                        BusinessObjects.DB.EsDefaultConnectionString);
                    instanceName = connBuilder.DataSource;
                    databaseName = connBuilder.InitialCatalog;
                }
                catch { /* leave as null if the connection string is unreadable */ }

                var databaseStats = new DatabaseStats
                {
                    instanceName = instanceName,
                    databaseName = databaseName,
                    lastCollectionDate = stats.LastCollectionDate?.ToString("o"),
                    collectionStatus = stats.CollectionStatus,
                    sqlVersion = stats.SqlVersion,
                    compatibilityLevel = stats.CompatibilityLevel,
                    topFragmentedIndexes = stats.TopFragmentedIndexes?.Select(idx => new IndexFragmentation
                    {
                        indexName = idx.IndexName,
                        tableName = idx.TableName,
                        fragmentationPct = idx.FragmentationPercent,
                        pageCount = idx.PageCount
                    }).ToList() ?? new List<IndexFragmentation>(),
                    recentAppErrors = stats.RecentAppErrors?.Select(e => new AppLogError
                    {
                        ts = e.Timestamp.ToString("o"),
                        severity = PhoneHomeTelemetrySanitizer.NormalizeSeverity(e.Severity),
                        message = "Error details withheld; inspect the local Content Central logs.",
                        source = PhoneHomeTelemetrySanitizer.CanonicalizeComponent(e.Source),
                        stackTrace = null
                    }).ToList() ?? new List<AppLogError>(),
                    recentEventErrors = stats.RecentEventErrors?.Select(e => new EventLogError
                    {
                        ts = e.Timestamp.ToString("o"),
                        level = PhoneHomeTelemetrySanitizer.NormalizeSeverity(e.Level),
                        eventId = e.EventId,
                        source = PhoneHomeTelemetrySanitizer.CanonicalizeComponent(e.Source),
                        message = "Error details withheld; inspect the local Content Central logs.",
                        logName = PhoneHomeTelemetrySanitizer.NormalizeLogName(e.LogName),
                    }).ToList() ?? new List<EventLogError>(),
                };

                // Stored and live entries can describe the same event; the key
                // logName|source|eventId|ts keeps the first of each group, with stored entries
                // before live ones.
                databaseStats.recentEventErrors = databaseStats.recentEventErrors
                    .Concat(eventErrors)
                    .GroupBy(item => string.Join("|", item.logName, item.source, item.eventId, item.ts))
                    .Select(group => group.First())
                    .OrderByDescending(item => item.ts)
                    .Take(50)
                    .ToList();

                return databaseStats;
            }
            catch (Exception ex)
            {
                LogError("Failed to load database stats; type " + ex.GetType().FullName + ".");
                return null;
            }
        }

        /// <summary>
        /// Reads recent Smart Search errors and warnings from the "ContentCentral" and
        /// "Application" event logs (last two hours, at most 50 entries).
        /// </summary>
        private static IEnumerable<EventLogError> ReadRecentSearchEventErrors()
        {
            var results = new List<EventLogError>();
            // Local time is used because EventLogEntry.TimeGenerated is local; the value is
            // converted to UTC only when written out.
            var cutoff = DateTime.Now.AddHours(-2);

            foreach (var logName in new[] { "ContentCentral", "Application" })
            {
                try
                {
                    using (var log = new System.Diagnostics.EventLog(logName))
                    {
                        var entries = log.Entries;
                        // The loop walks from the newest entry backwards and stops at 50 matches
                        // across both logs, so the Application log can be left with fewer slots.
                        for (int i = entries.Count - 1; i >= 0 && results.Count < 50; i--)
                        {
                            System.Diagnostics.EventLogEntry e;
                            // An entry can disappear while being read, for example when the log
                            // wraps; that entry is skipped and the scan goes on.
                            try { e = entries[i]; } catch { continue; }

                            // The entries are in time order, so the first one older than two hours
                            // ends the scan of this log.
                            if (e.TimeGenerated < cutoff)
                                break;

                            if (e.EntryType != System.Diagnostics.EventLogEntryType.Error
                                && e.EntryType != System.Diagnostics.EventLogEntryType.Warning
                                && e.EntryType != System.Diagnostics.EventLogEntryType.FailureAudit)
                                continue;

                            var source = e.Source ?? string.Empty;
                            var message = e.Message ?? string.Empty;

                            if (!IsSmartSearchEvent(source, message))
                                continue;

                            results.Add(new EventLogError
                            {
                                ts = e.TimeGenerated.ToUniversalTime().ToString("o"),
                                level = e.EntryType == System.Diagnostics.EventLogEntryType.Warning
                                    ? "Warning"
                                    : "Error",
                                eventId = (int)e.InstanceId,
                                source = PhoneHomeTelemetrySanitizer.CanonicalizeComponent(source),
                                message = "Error details withheld; inspect the local Content Central logs.",
                                logName = PhoneHomeTelemetrySanitizer.NormalizeLogName(logName)
                            });
                        }
                    }
                }
                catch
                {
                    // Log doesn't exist on this machine, or access denied - not a real
                    // error worth failing the whole telemetry collection over.
                }
            }

            return results;
        }

        /// <summary>
        /// Whether an Event Log entry is actually about Smart Search / the
        /// Content Central Component Library, rather than some unrelated
        /// Application-log noise. Pure static on source+message strings so it is
        /// unit-testable with no Event Log access.
        /// </summary>
        public static bool IsSmartSearchEvent(string source, string message)
        {
            source = source ?? string.Empty;
            message = message ?? string.Empty;

            bool componentLibrarySource =
                source.IndexOf("SemanticSearch", StringComparison.OrdinalIgnoreCase) >= 0
                || source.IndexOf("Smart Search", StringComparison.OrdinalIgnoreCase) >= 0
                || source.IndexOf("Content Central Component Library", StringComparison.OrdinalIgnoreCase) >= 0
                || source.IndexOf("DravobexCCComponentSvc", StringComparison.OrdinalIgnoreCase) >= 0;

            // Catalog service entries count only when the message mentions Smart Search.
            bool catalogRaisedSmartSearchEvent =
                source.IndexOf("AdmCCCatalog", StringComparison.OrdinalIgnoreCase) >= 0
                && message.IndexOf("Smart Search", StringComparison.OrdinalIgnoreCase) >= 0;

            return componentLibrarySource || catalogRaisedSmartSearchEvent;
        }

        private bool IsHeartbeatDue()
        {
            // MinValue stands for no send so far, so the first call is always due whatever the
            // interval.
            if (_lastHeartbeatTime == DateTime.MinValue)
                return true; // First run

            var timeSinceLastHeartbeat = DateTime.UtcNow - _lastHeartbeatTime;
            return timeSinceLastHeartbeat >= _heartbeatInterval;
        }

        private async Task SendHeartbeatToServerAsync(HeartbeatData heartbeat, CancellationToken token)
        {
            var token_value = await _licenseManager.GetValidTokenAsync(token);

            string json = JsonConvert.SerializeObject(heartbeat);
            // Stored before sending, so it holds the body of the latest attempt even when the
            // request later fails.
            LastHeartbeatPayload = json;

            var request = new HttpRequestMessage(HttpMethod.Post, $"{_baseUrl}/api/telemetry/heartbeat")
            {
                Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json")
            };

            request.Headers.Add("Authorization", $"Bearer {token_value}");

            var response = await _httpClient.SendAsync(request, token);

            // Any status outside 2xx throws, so SendHeartbeatIfDueAsync logs it and leaves the
            // heartbeat still due.
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException(
                    "Heartbeat failed with HTTP status " + ((int)response.StatusCode) + ".");

            // These static fields are shared by every instance and change only after a successful
            // send.
            LastHeartbeatResponse = "HTTP " + ((int)response.StatusCode);
            LastHeartbeatStatusCode = (int)response.StatusCode;
        }

        /// <summary>Captured from last heartbeat (for test report diagnostics).</summary>
        public static string LastHeartbeatResponse { get; private set; }
        public static int LastHeartbeatStatusCode { get; private set; }
        /// <summary>The exact JSON body of the most recent heartbeat attempt (diagnostics).</summary>
        public static string LastHeartbeatPayload { get; private set; }

        /// <summary>
        /// Cancels any in-flight phone-home request. Used on service stop so a slow or
        /// unreachable endpoint cannot keep the process alive past the stop deadline.
        /// No-op safe to call multiple times or when nothing is pending.
        /// </summary>
        public void CancelPending()
        {
            try { _httpClient.CancelPendingRequests(); } catch { }
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }

        private string GetAppVersion()
        {
            try
            {
                // Any failure reading the version reports the fixed fallback string.
                return BusinessObjects.TheSystem.GetVersion(BusinessObjects.VersionPart.FullVersion);
            }
            catch
            {
                return "1.0.0.0";
            }
        }

        private void LogInfo(string message)
        {
            try
            {
                // Writing to the event log fails if the AdmCCHealthSvc source is not registered or
                // access is denied; such errors are swallowed so logging never breaks the
                // heartbeat.
                System.Diagnostics.EventLog.WriteEntry(
                    "AdmCCHealthSvc",
                    message,
                    System.Diagnostics.EventLogEntryType.Information);
            }
            catch { }
        }

        private void LogError(string message, Exception ex = null)
        {
            try
            {
                var fullMessage = ex != null ? message + Environment.NewLine + "Exception type: " + ex.GetType().FullName + "." : message;
                System.Diagnostics.EventLog.WriteEntry(
                    "AdmCCHealthSvc",
                    fullMessage,
                    System.Diagnostics.EventLogEntryType.Error);
            }
            catch { }
        }
    }
}
