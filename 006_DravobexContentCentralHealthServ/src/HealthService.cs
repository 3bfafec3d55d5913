/*
 * Hosts a Windows service that runs one monitoring "generation" per start. OnStart refuses to
 * overlap a generation that is still running or quiescing, resets shared state, and schedules
 * InitializeAndRunAsync in the background. That method initializes the data runtime, starts syslog
 * forwarding, builds the monitors, and publishes them under _lifecycleLock only if no stop has
 * begun; it then either signals installer readiness or bootstraps licensing, and finally runs a
 * 60-second monitoring loop. StopService snapshots the published components under the same lock,
 * cancels and drains them through HealthServiceShutdownCoordinator, and records a quiescence task
 * that the next OnStart checks.
 */
namespace Dravobex.ContentCentral.HealthService
{
    using System;
    using System.ServiceProcess;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Diagnostics;
    using System.Globalization;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.Installation;
    using Dravobex.ContentCentral.HealthService.Licensing;
    using Dravobex.ContentCentral.HealthService.Monitoring;
    using Dravobex.ContentCentral.HealthService.Telemetry;

    /// <summary>
    /// EventSourceName serves as the ServiceName, the event log source and the telemetry source.
    /// Every component field belongs to the current generation and is replaced on the next start.
    /// </summary>
    public class HealthService : ServiceBase
    {
        /// <summary>
        /// Used only when LogInfo has to create the event source; the warning and error paths
        /// assume the source already exists.
        /// </summary>
        public const string EventLogName = "ContentCentral";
        public const string EventSourceName = "AdmCCHealthSvc";

        /// <summary>
        /// Null until InitializeAndRunAsync publishes the locally built instances under
        /// _lifecycleLock. OnStart clears them so a new generation never sees a previous
        /// generation's instances.
        /// </summary>
        private EtLicenseManager _licenseManager;
        /// <summary>
        /// Unlike the monitors, these two are created lazily by
        /// EnsureDatabaseBoundLicensingComponents once the device identity is persisted, so they
        /// stay null while the licensing database is unreachable.
        /// </summary>
        private InstallRegistration _installRegistration;
        private LegacyUpgradeDetector _legacyUpgradeDetector;
        private ServiceHealthMonitor _serviceMonitor;
        private DatabaseQueueMonitor _queueMonitor;
        private SystemMetricsMonitor _metricsMonitor;
        private HeartbeatService _heartbeatService;
        private EventReporter _eventReporter;

        /// <summary>
        /// A new source is created by each OnStart. StopService cancels it and disposes it last in
        /// its dispose chain.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// The task for the whole InitializeAndRunAsync run, covering both initialization and the
        /// loop. OnStart rejects a start while it is still incomplete.
        /// </summary>
        private Task _monitoringTask;
        /// <summary>
        /// Null means no cycle has run yet, so MonitoringCycle reports the first snapshot against a
        /// synthesized "ok" baseline instead of diffing.
        /// </summary>
        private System.Collections.Generic.List<ServiceStatus> _previousServiceStatuses;
        /// <summary>
        /// MinValue makes the first license token refresh due on the first eligible cycle.
        /// </summary>
        private DateTime _lastLicenseSyncUtc = DateTime.MinValue;
        /// <summary>
        /// Set once in the constructor to 60. MonitoringLoopCoreAsync waits this many seconds after
        /// each cycle finishes.
        /// </summary>
        private readonly int _monitoringIntervalSeconds;
        /// <summary>
        /// At most one installer-report retry runs at a time. The 15-minute throttle is measured
        /// from when a retry was scheduled, not from when it finished.
        /// </summary>
        private Task _installerReportRetryTask;
        private DateTime _lastInstallerReportRetryUtc = DateTime.MinValue;
        /// <summary>
        /// Both flags are reset by OnStart. They are written during startup and then by each
        /// monitoring cycle, so licensing can recover without a restart.
        /// </summary>
        private bool _deviceIdentityReady;
        private bool _licenseInitialized;
        /// <summary>
        /// 0 or 1, changed only through Interlocked, so service_up is sent at most once per
        /// generation unless a send fails and clears it.
        /// </summary>
        private int _serviceUpReported;
        /// <summary>
        /// Set to 1 by the first StopService inside _lifecycleLock. Publication checks it under the
        /// same lock, so exactly one side owns disposal of the new components.
        /// </summary>
        private int _stopStarted;
        /// <summary>
        /// Passed by reference to HealthServiceShutdownCoordinator.QueueStop. The reset callback
        /// clears it back to 0.
        /// </summary>
        private int _stopQueued;
        private readonly object _lifecycleLock = new object();
        /// <summary>
        /// Starts completed so the first OnStart passes the overlap check. StopService replaces it
        /// with a task that completes only after the drain.
        /// </summary>
        private Task _shutdownQuiescence = Task.CompletedTask;
        /// <summary>
        /// A non-blank value switches the start into installer-bootstrap mode: bounded
        /// initialization, a database readiness probe, and a readiness signal.
        /// </summary>
        private string _bootstrapReadyEventName;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent sets ServiceName, and it must run before the service is handed to
        /// the SCM.
        /// </summary>
        public HealthService()
        {
            InitializeComponent();
            _monitoringIntervalSeconds = 60;
        }

        /// <summary>
        /// Everything, including scheduling the background task, happens under _lifecycleLock, so a
        /// concurrent StopService sees either the old generation or the fully reset new one. The
        /// InvalidOperationException propagates to the caller, and the start fails.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            lock (_lifecycleLock)
            {
                // Read once so both the null check and the IsCompleted check test the same task
                // instance.
                var priorQuiescence = _shutdownQuiescence;
                if ((priorQuiescence != null && !priorQuiescence.IsCompleted)
                    || (_monitoringTask != null && !_monitoringTask.IsCompleted))
                {
                    throw new InvalidOperationException(
                        "The prior Health Service generation is still active or quiescing.");
                }
                // Clearing the flags re-arms stop handling, stop queuing and service_up reporting
                // for the new generation.
                Interlocked.Exchange(ref _stopStarted, 0);
                Interlocked.Exchange(ref _stopQueued, 0);
                Interlocked.Exchange(ref _serviceUpReported, 0);
                // args is null in console mode (StartInConsoleMode passes null). The captured name
                // then decides installer mode for InitializeRuntimeAsync and
                // EnsureInstallerDatabaseReady.
                _bootstrapReadyEventName = ServiceBootstrapReadiness.CaptureRequestedEventName(
                    args,
                    EventSourceName);
                // Clearing these lets MonitoringCycle and StopService tell "not yet published"
                // from "published" for this generation.
                _licenseManager = null;
                _installRegistration = null;
                _legacyUpgradeDetector = null;
                _serviceMonitor = null;
                _queueMonitor = null;
                _metricsMonitor = null;
                _heartbeatService = null;
                _eventReporter = null;
                _monitoringTask = null;
                _previousServiceStatuses = null;
                _lastLicenseSyncUtc = DateTime.MinValue;
                _deviceIdentityReady = false;
                _licenseInitialized = false;

            // Created before the task is scheduled so the token captured by the lambda belongs to
            // this generation.
            _cts = new CancellationTokenSource();

            // Task.Run returns at once, so OnStart does not block the SCM on database access or
            // licensing.
            _monitoringTask = Task.Run(() => InitializeAndRunAsync(_cts.Token));
        }
        }

        /// <summary>
        /// Owns the whole generation. It runs runtime initialization, forwarding, building and
        /// publishing the components, then the installer or licensing bootstrap, then the loop.
        /// OperationCanceledException is treated as a normal stop. Any other failure queues a
        /// service stop and is logged by type name only. The finally block always stops and awaits
        /// the syslog forwarder.
        /// </summary>
        private async Task InitializeAndRunAsync(CancellationToken token)
        {
            // A linked source cancels the forwarder both when the service token is cancelled and
            // when this method exits by any path.
            var forwardingLifetime = CancellationTokenSource
                .CreateLinkedTokenSource(token);
            // Starts completed so the finally block can await it even when initialization failed
            // before forwarding began.
            var forwardingTask = Task.CompletedTask;

            try
            {
                try
                {
                    // The publisher is disposed when the using block ends, whichever path is
                    // taken. A null publisher selects the ordinary start path at the null check
                    // below.
                    using (var publisher = ServiceBootstrapReadiness.OpenServicePublisher(_bootstrapReadyEventName))
                    {
                        // A false result means every attempt failed or an installer timeout
                        // occurred; InitializeRuntimeAsync has already queued a stop where needed
                        // and logged the failure.
                        if (!await InitializeRuntimeAsync(token)) return;

                        // Cancellation observed before creating external monitor handles
                        // leaves no WMI or SQL client to abandon.
                        token.ThrowIfCancellationRequested();
                        // Forwarding starts only after runtime initialization succeeds, and it
                        // runs on its own lifetime so the finally block can stop it independently
                        // of the loop.
                        forwardingTask = Task.Run(() =>
                            SyslogForwarder.RunAsync(forwardingLifetime.Token));
                        LogInfo("Health Service start requested");

                        // Built as locals, outside the lock, so nothing reaches the fields until
                        // the stop check below passes.
                        var localLicenseManager = new EtLicenseManager();
                        var localServiceMonitor = new ServiceHealthMonitor();
                        var localQueueMonitor = new DatabaseQueueMonitor();
                        var localMetricsMonitor = new SystemMetricsMonitor();
                        var localHeartbeatService = new HeartbeatService(
                            localLicenseManager,
                            localServiceMonitor,
                            localQueueMonitor,
                            localMetricsMonitor);
                        var localEventReporter = new EventReporter(localLicenseManager);
                        // Stays false if either cancellation check throws, so the finally block
                        // disposes the locals that were never published.
                        var publicationCommitted = false;
                        try
                        {
                            // Checked before taking the lock to skip lock contention, and again
                            // inside it because a stop may cancel in between.
                            token.ThrowIfCancellationRequested();
                            lock (_lifecycleLock)
                            {
                                token.ThrowIfCancellationRequested();
                                // StopService sets _stopStarted inside the same lock. A stop that
                                // began first would snapshot null fields, so this path must throw
                                // and let the finally block dispose the locals.
                                if (Volatile.Read(ref _stopStarted) != 0)
                                {
                                    throw new OperationCanceledException(token);
                                }
                                // From here StopService's snapshot owns these instances and
                                // disposes them.
                                _licenseManager = localLicenseManager;
                                _serviceMonitor = localServiceMonitor;
                                _queueMonitor = localQueueMonitor;
                                _metricsMonitor = localMetricsMonitor;
                                _heartbeatService = localHeartbeatService;
                                _eventReporter = localEventReporter;
                                publicationCommitted = true;
                            }
                        }
                        finally
                        {
                            // Disposal runs in the order heartbeat, reporter, license manager,
                            // metrics. The exception keeps propagating after this finally block.
                            if (!publicationCommitted)
                            {
                                // OperationCanceledException propagates through this
                                // owner without publication. A stop has already won.
                                localHeartbeatService.Dispose();
                                localEventReporter.Dispose();
                                localLicenseManager.Dispose();
                                localMetricsMonitor.Dispose();
                            }
                        }

                        // Do not let an installer proceed merely because StartService
                        // returned. First prove that the database probe can reach the
                        // database server within a bounded time.
                        EnsureInstallerDatabaseReady();
                        // Installer mode: after the database probe passes, the licensing bootstrap
                        // below is skipped. Device identity and license init are then retried each
                        // cycle by MonitoringCycle.
                        if (publisher != null)
                        {
                            Task monitoringTask;
                            // The loop is scheduled under the lock and only if cancellation was
                            // not yet observed there. Passing the token to Task.Run also cancels
                            // the task if the token fires before the loop starts.
                            lock (_lifecycleLock)
                            {
                                token.ThrowIfCancellationRequested();
                                monitoringTask = Task.Run(() => MonitoringLoopAsync(token), token);
                            }
                            token.ThrowIfCancellationRequested();
                            LogInfo("Health Service bootstrap ready");
                            token.ThrowIfCancellationRequested();
                            // Readiness is signalled only once the monitoring loop
                            // has been scheduled.
                            publisher.SignalReady();
                            // Awaiting keeps the publisher open for the life of the loop. A
                            // cancelled or faulted loop surfaces here and reaches the catch blocks
                            // below.
                            await monitoringTask;
                            return;
                        }

                        // Ordinary start: the licensing bootstrap below runs before the loop.
                        LogInfo("Health Service bootstrap ready");

                        // Persist the device identity over the bounded retry policy
                        // before any licensing work that depends on it.
                        _deviceIdentityReady = await StartupDatabaseRetryPolicy.ExecuteAsync(
                            _licenseManager.EnsureDeviceIdentityPersisted,
                            (delay, cancellationToken) => Task.Delay(delay, cancellationToken),
                            token);

                        // Reset explicitly because licensing is attempted only when the device
                        // identity was persisted within the retry policy.
                        _licenseInitialized = false;
                        if (_deviceIdentityReady)
                        {
                            // The license result does not gate
                            // EnsureDatabaseBoundLicensingComponents; a persisted identity alone
                            // is enough to create the registration sync and the legacy detector.
                            _licenseInitialized = await _licenseManager.InitializeAsync(token);
                            EnsureDatabaseBoundLicensingComponents();
                        }
                        else
                        {
                            LogWarning(
                                "Licensing database remained unavailable after the bounded clean-boot retry " +
                                "window. The service will keep retrying every monitoring cycle; no " +
                                "registration was sent with an unpersisted identity.");
                        }

                        // Degraded mode still runs the loop. Each cycle retries InitializeAsync
                        // while the identity is persisted and _licenseInitialized is false.
                        if (_licenseInitialized)
                        {
                            LogInfo("Licensing initialized successfully");
                        }
                        else
                        {
                            LogWarning(
                                "License init failed — continuing in degraded mode. Install-registration " +
                                "sync remains active so Register.aspx submissions still flow to " +
                                "licensing server; the monitoring loop will retry license init each cycle.");
                        }

                        // Install-registration sync bootstraps the install when license
                        // init failed and the service is running in degraded mode.
                        if (!_licenseInitialized && _installRegistration != null)
                        {
                            try
                            {
                                // _installRegistration is non-null only when the device identity
                                // was persisted, since EnsureDatabaseBoundLicensingComponents
                                // returns early otherwise.
                                await _installRegistration.RunAsync(token);

                                // Pick up a license_key that may have just been allocated
                                // by the register response; success here lifts the service
                                // out of degraded mode without a manual restart.
                                if (_licenseManager.HasValidToken())
                                {
                                    // Setting this lets the service_up report and the initial
                                    // heartbeat below run in this same startup pass.
                                    _licenseInitialized = true;
                                    LogInfo("Licensing recovered via install-register poll after init failure (new license_key picked up from licensing server)");
                                }
                            }
                            catch (OperationCanceledException) { throw; }
                            catch (Exception ex)
                            {
                                // A failed recovery is only a warning; the next cycle runs the
                                // registration sync again.
                                LogWarning("Post-init install-registration recovery failed; type " +
                                           ex.GetType().FullName + ".");
                            }
                        }

                        // Cancellation is rethrown so the outer catch treats it as a normal stop.
                        // Other failures are logged, and TryReportServiceUpAsync has already reset
                        // its flag for a later retry.
                        if (_licenseInitialized)
                        {
                            try
                            {
                                await TryReportServiceUpAsync(token);
                            }
                            catch (OperationCanceledException) { throw; }
                            catch (Exception ex)
                            {
                                LogError("Failed to emit service_up event; type " +
                                         ex.GetType().FullName + ".");
                            }
                        }

                        // The result is only logged. The loop still starts, and its cycles report
                        // on their own.
                        if (!_queueMonitor.TestConnection())
                        {
                            LogError("Database connection test failed. Service will continue but database monitoring may not work.");
                        }

                        // Only licensed starts send the early heartbeat. In degraded mode
                        // heartbeats start with the first cycle's SendHeartbeatIfDueAsync.
                        if (_licenseInitialized)
                        {
                            // Initial heartbeat waits behind license/client setup.
                            try
                            {
                                // The fixed 5-second delay is cancellable, so a stop during it
                                // ends startup through OperationCanceledException.
                                await Task.Delay(TimeSpan.FromSeconds(5), token);
                                await _heartbeatService.SendHeartbeatAsync(token);
                            }
                            catch (OperationCanceledException) { throw; }
                            catch (Exception ex)
                            {
                                LogError("Failed to send initial heartbeat; type " +
                                         ex.GetType().FullName + ".");
                            }
                        }

                        // Logged after the bootstrap steps whether or not licensing succeeded.
                        LogInfo(_licenseInitialized
                            ? "Health Service fully initialized"
                            : "Health Service initialized in degraded mode (no valid license)");

                        // Awaited inline, so the using block, and with it the publisher, stays
                        // open until the loop ends.
                        await MonitoringLoopAsync(token);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Normal stop while initialization was in progress.
                }
                catch (Exception ex)
                {
                    // The stop is queued before logging. Stop cannot be called synchronously from
                    // here, because that would wait on this very task.
                    QueueStop();
                    LogError("Service initialization failed; type " +
                             ex.GetType().FullName + ".");
                }
            }
            finally
            {
                // The using block disposes the linked source only after the forwarder has observed
                // cancellation and finished. A fault in the forwarder surfaces from this method.
                using (forwardingLifetime)
                {
                    forwardingLifetime.Cancel();
                    await forwardingTask;
                }
            }
        }

        /// <summary>
        /// Makes up to 3 attempts. Each attempt sets the EntitySpaces provider factory and calls
        /// TheSystem.SetupSqlConnection. It returns true on the first success and false once it
        /// gives up.
        /// </summary>
        private async Task<bool> InitializeRuntimeAsync(CancellationToken token)
        {
            // The same non-blank test as EnsureInstallerDatabaseReady, so both installer-only
            // steps switch on together.
            var installerBootstrap = !string.IsNullOrWhiteSpace(_bootstrapReadyEventName);
            for (var attempt = 1; attempt <= 3; attempt++)
            {
                token.ThrowIfCancellationRequested();
                string failureType = null;
                bool attemptReady;
                // A new closure is made for each attempt. In installer mode it runs under
                // TryRunBounded with InstallerRuntimeInitializationTimeout, which reports a
                // failure type through its out parameter.
                Action initialize = () =>
                {
                    EntitySpaces.Interfaces.esProviderFactory.Factory =
                        new EntitySpaces.LoaderMT.esDataProviderFactory();
                    TheSystem.SetupSqlConnection();
                };
                if (installerBootstrap)
                {
                    attemptReady = ServiceBootstrapReadiness.TryRunBounded(
                        initialize,
                        ServiceBootstrapReadiness.InstallerRuntimeInitializationTimeout,
                        out failureType);
                }
                else
                {
                    // Ordinary starts run the initializer directly and record only the exception's
                    // type name.
                    try
                    {
                        initialize();
                        attemptReady = true;
                    }
                    catch (Exception ex)
                    {
                        attemptReady = false;
                        failureType = ex.GetType().FullName;
                    }
                }

                if (attemptReady)
                {
                    return true;
                }

                // A bounded abandoned task cannot be aborted safely. For the
                // installer-owned attempt, terminate normally before SCM's 30s
                // start timeout; the installer owns the retry. Ordinary starts
                // may retry in-process and the lifecycle gate blocks overlap.
                var terminateNow = attempt == 3
                    || (installerBootstrap
                        && string.Equals(
                            failureType,
                            typeof(System.TimeoutException).FullName,
                            StringComparison.Ordinal));
                // Example: an ordinary start failing on attempt 1 logs "attempt 1 of 3", waits
                // RuntimeInitializationRetryDelay and retries. In installer mode a
                // TimeoutException failure on attempt 1 queues a stop and breaks immediately.
                // Attempt 3 always queues a stop.
                if (terminateNow) QueueStop();
                LogError(
                    string.Format(
                        "Health Service runtime initialization failed (attempt {0} of {1}; type {2}).",
                        attempt,
                        3,
                        failureType),
                    null);
                // Breaking out falls through to return false, and InitializeAndRunAsync then
                // returns without creating any monitors.
                if (terminateNow) break;

                if (attempt < 3)
                {
                    // A cancellable delay. A stop during it throws OperationCanceledException into
                    // InitializeAndRunAsync's normal-stop catch.
                    await Task.Delay(ServiceBootstrapReadiness.RuntimeInitializationRetryDelay, token);
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing outside installer mode. In installer mode it runs
        /// _queueMonitor.TestConnection bounded by InstallerDatabaseReadinessTimeout, and throws if
        /// the bounded run fails or the probe returns false. InitializeAndRunAsync's general catch
        /// then queues a stop before readiness is signalled.
        /// </summary>
        private void EnsureInstallerDatabaseReady()
        {
            if (string.IsNullOrWhiteSpace(_bootstrapReadyEventName)) return;

            var databaseReady = false;
            string failureType;
            if (!ServiceBootstrapReadiness.TryRunBounded(
                    () => databaseReady = _queueMonitor.TestConnection(),
                    ServiceBootstrapReadiness.InstallerDatabaseReadinessTimeout,
                    out failureType)
                || !databaseReady)
            {
                // Falls back to "DatabaseProbeFailed" when no failure type was reported.
                throw new InvalidOperationException(
                    "Installer database readiness was not proven; type " +
                    (failureType ?? "DatabaseProbeFailed") + ".");
            }
        }

        /// <summary>
        /// Both OnStop and OnShutdown go through StopService, whose _stopStarted exchange lets only
        /// the first call do the work.
        /// </summary>
        protected override void OnStop()
        {
            StopService(mayRequestAdditionalTime: true);
        }

        protected override void OnShutdown()
        {
            
            StopService(mayRequestAdditionalTime: false);
        }

        /// <summary>
        /// Passes _stopQueued, a callback that calls Stop, and a callback that clears _stopQueued
        /// to HealthServiceShutdownCoordinator.QueueStop. Only a Failed result ends the process,
        /// through Environment.FailFast.
        /// </summary>
        private void QueueStop()
        {
            if (HealthServiceShutdownCoordinator.QueueStop(
                    ref _stopQueued,
                    () => Stop(),
                    () => Interlocked.Exchange(ref _stopQueued, 0))
                == HealthServiceQueueStopResult.Failed)
            {
                // Fail fast rather than leaving SCM stranded in START_PENDING
                // when the stop cannot be scheduled.
                Environment.FailFast(
                    "Health Service could not schedule its failed-bootstrap stop.");
            }
        }

        /// <summary>
        /// Snapshots the generation's components under _lifecycleLock. It then hands cancellation,
        /// pending-work cancellation, an optional ServiceDown send, the task to wait on and
        /// disposal to HealthServiceShutdownCoordinator.RunOwned. If the result is not
        /// StoppedCleanly, the process exits through FailFast.
        /// </summary>
        private void StopService(bool mayRequestAdditionalTime)
        {
            CancellationTokenSource owned;
            Task monitoringTask;
            HeartbeatService heartbeatService;
            EventReporter eventReporter;
            EtLicenseManager licenseManager;
            SystemMetricsMonitor metricsMonitor;
            TaskCompletionSource<bool> shutdownDrained;

            lock (_lifecycleLock)
            {
                // The first caller sets the flag to 1. Later calls, such as OnShutdown after
                // OnStop or a queued stop racing OnStop, return immediately.
                if (Interlocked.Exchange(ref _stopStarted, 1) != 0) return;

                // Treat this generation as quiescing until the drain completes.
                shutdownDrained =
                    new TaskCompletionSource<bool>(
                        TaskCreationOptions.RunContinuationsAsynchronously);
                // Published inside the lock so any OnStart that acquires it afterwards sees an
                // incomplete quiescence task and refuses to start.
                _shutdownQuiescence = shutdownDrained.Task;
                // The locals are the only references used from here on. A component built but not
                // yet published stays null in the snapshot and is disposed by
                // InitializeAndRunAsync instead.
                owned = _cts;
                monitoringTask = _monitoringTask;
                heartbeatService = _heartbeatService;
                eventReporter = _eventReporter;
                licenseManager = _licenseManager;
                metricsMonitor = _metricsMonitor;
            }

            // Heartbeat collectors drain after the monitoring task completes.
            if (heartbeatService != null)
            {
                // Replaces the awaited task with one from DrainCollectorsAfterAsync, so the
                // coordinator also waits for the heartbeat collectors to drain.
                monitoringTask = heartbeatService.DrainCollectorsAfterAsync(monitoringTask);
            }

            try
            {
                // The ServiceDown sender is null when no event reporter was published, for example
                // when the stop comes before publication.
                var result = HealthServiceShutdownCoordinator.RunOwned(
                    () =>
                    {
                        // Each cancel call swallows its own exception so one failure cannot skip
                        // the others.
                        try { if (owned != null) owned.Cancel(); } catch { }
                    },
                    () =>
                    {
                        // Pending work in each component is cancelled separately, with exceptions
                        // swallowed, for the same reason.
                        try { if (heartbeatService != null) heartbeatService.CancelPending(); } catch { }
                        try { if (eventReporter != null) eventReporter.CancelPending(); } catch { }
                        try { if (licenseManager != null) licenseManager.CancelPending(); } catch { }
                    },
                    eventReporter == null
                        ? (Func<CancellationToken, Task>)null
                        : token => eventReporter.SendAsync(
                            TelemetryEventType.ServiceDown,
                            EventSourceName,
                            "high",
                            "AdmCCHealthSvc stopping",
                            new System.Collections.Generic.Dictionary<string, object>
                            {
                                { "reason", "service_stop" }
                            },
                            token),
                    monitoringTask,
                    () =>
                    {
                        // Nested finally blocks make sure each dispose is attempted even when an
                        // earlier one throws. The cancellation source is disposed last, after
                        // every component that may hold its token.
                        try
                        {
                            var collector = heartbeatService;
                            if (collector != null) collector.Dispose();
                        }
                        finally
                        {
                            try
                            {
                                var reporter = eventReporter;
                                if (reporter != null) reporter.Dispose();
                            }
                            finally
                            {
                                try
                                {
                                    var manager = licenseManager;
                                    if (manager != null) manager.Dispose();
                                }
                                finally
                                {
                                    try
                                    {
                                        var metrics = metricsMonitor;
                                        if (metrics != null) metrics.Dispose();
                                    }
                                    finally
                                    {
                                        if (owned != null) owned.Dispose();
                                    }
                                }
                            }
                        }
                    });

                // The quiescence task completes only when both this method's drain and the
                // coordinator's own quiescence finish. The next OnStart waits on this combined
                // task.
                Volatile.Write(
                    ref _shutdownQuiescence,
                    Task.WhenAll(shutdownDrained.Task, result.Quiescence));
                // Reached when the owned work did not finish within the stop budget.
                if (!result.StoppedCleanly)
                {
                    // Do not dispose monitor context an unfinished task may
                    // still use. Process exit is the only reclamation left.
                    Environment.FailFast(
                        "Health Service could not quiesce its shutdown generation within the SCM budget.");
                }
            }
            finally
            {
                // Runs on every path, even when RunOwned throws, so this half of the quiescence
                // task always completes.
                shutdownDrained.TrySetResult(true);
            }
        }


        /// <summary>
        /// Returns the service version from its own assembly metadata.
        /// </summary>
        private static string GetServiceVersion()
        {
            try { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
            catch { return "0.0.0.0"; }
        }

        /// <summary>
        /// Runs DiagnosticsServiceSettings beside the loop on a linked lifetime and reports its
        /// errors through LogError.
        /// </summary>
        private async Task MonitoringLoopAsync(CancellationToken token)
        {
            // Diagnostics settings run beside the monitoring loop on a linked
            // lifetime; cancel and await them before returning.
            using (var lifetime = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                // Started before the loop so both run at once. Its task is awaited only in the
                // finally block.
                var diagnostics = DiagnosticsServiceSettings.RunAsync(
                    lifetime.Token,
                    message => LogError(message, null));
                try
                {
                    await MonitoringLoopCoreAsync(token);
                }
                finally
                {
                    // Cancelled and awaited even when the loop throws, so the diagnostics work
                    // never outlives the loop.
                    lifetime.Cancel();
                    await diagnostics;
                }
            }
        }

        /// <summary>
        /// The delay counts from the end of each cycle. Example: a cycle that takes 10 seconds,
        /// followed by the 60-second wait, starts the next cycle about 70 seconds after the
        /// previous one began. Cancellation in a cycle or in the wait ends the loop; any other
        /// exception is logged and the loop continues.
        /// </summary>
        private async Task MonitoringLoopCoreAsync(CancellationToken token)
        {
            LogInfo("Monitoring loop started");

            // Checked before each cycle, so a stop requested during the wait is seen at once and
            // no further cycle runs.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await MonitoringCycle(token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Only the exception type is logged, and the next cycle still runs after the
                    // normal delay.
                    LogError("Monitoring cycle failed; type " +
                             ex.GetType().FullName + ".");
                }

                try
                {
                    // Cancellation ends the wait at once instead of after the full interval.
                    await Task.Delay(TimeSpan.FromSeconds(_monitoringIntervalSeconds), token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }

            LogInfo("Monitoring loop stopped");
        }

        /// <summary>
        /// Runs these steps in order: licensing recovery, a deferred service_up, service status
        /// change reporting, the heartbeat, a license refresh when due, installer-report retries,
        /// legacy detection, then the install-registration sync. An exception from the status
        /// reporting or the heartbeat skips the rest of the cycle and is logged by
        /// MonitoringLoopCoreAsync.
        /// </summary>
        private async Task MonitoringCycle(CancellationToken token)
        {
            // The licensing database may become available after startup;
            // retry the device identity and deferred license init each cycle.
            if (_licenseManager != null)
            {
                // Kept so the recovery message is logged only on the transition from not-persisted
                // to persisted.
                var wasReady = _deviceIdentityReady;
                // Re-evaluated every cycle, so a database that becomes unreachable again makes the
                // licensing-dependent steps below skip themselves.
                _deviceIdentityReady = _licenseManager.EnsureDeviceIdentityPersisted();
                if (_deviceIdentityReady)
                {
                    EnsureDatabaseBoundLicensingComponents();
                    if (!wasReady)
                    {
                        LogInfo("Licensing database recovered without restarting the Health Service. ProcessId=" +
                                Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture) + ".");
                    }

                    // Retries deferred init each cycle until it succeeds. Failures are logged and
                    // retried on the next cycle.
                    if (!_licenseInitialized)
                    {
                        try { _licenseInitialized = await _licenseManager.InitializeAsync(token); }
                        catch (OperationCanceledException) { throw; }
                        catch (Exception ex)
                        {
                            LogError("Deferred licensing initialization failed; type " +
                                     ex.GetType().FullName + ".");
                        }
                    }
                }
            }

            // TryReportServiceUpAsync returns at once once service_up has been sent, so calling it
            // every cycle does not send duplicates.
            if (_licenseInitialized)
            {
                try
                {
                    await TryReportServiceUpAsync(token);
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    LogError("Deferred service_up event failed; type " +
                             ex.GetType().FullName + ".");
                }
            }

            // Check service health
            var currentStatuses = _serviceMonitor.GetServiceStatuses();
            // Later cycles report only transitions into "down" or "degraded". Recoveries to "ok"
            // produce no event.
            if (_previousServiceStatuses != null)
            {
                var changes = _serviceMonitor.DetectChanges(
                    _previousServiceStatuses, currentStatuses);

                foreach (var change in changes)
                {
                    if (change.CurrentStatus == "down" || change.CurrentStatus == "degraded")
                    {
                        await _eventReporter.ReportServiceChangeAsync(change, token);
                    }
                }
            }
            else
            {
                // First monitoring run - report any down/degraded services
                foreach (var status in currentStatuses)
                {
                    // On the first cycle each down or degraded service is reported as a change
                    // from a synthesized "ok" status.
                    if (status.status == "down" || status.status == "degraded")
                    {
                        var change = new ServiceStatusChange
                        {
                            ServiceName = status.name,
                            PreviousStatus = "ok",
                            CurrentStatus = status.status,
                            Timestamp = DateTime.UtcNow
                        };
                        await _eventReporter.ReportServiceChangeAsync(change, token);
                    }
                }
            }

            // Stored even when reporting throws midway? No: an exception above skips this
            // assignment, so the next cycle diffs against the older snapshot again.
            _previousServiceStatuses = currentStatuses;

            // Send heartbeat
            await _heartbeatService.SendHeartbeatIfDueAsync(token);

            // Re-evaluate license maintenance and token freshness
            if (_licenseManager != null && _deviceIdentityReady)
            {
                // Checked only while the identity is persisted. An expired maintenance flag logs a
                // warning every cycle.
                var meta = _licenseManager.GetMetadata();
                if (meta != null && !meta.MaintenanceOk)
                {
                    LogWarning("License maintenance has expired. Some features may be limited.");
                }

                // Periodic license-token refresh. Non-fatal: failures leave the
                // existing token in place.
                int syncInterval = _licenseManager.LicenseSyncIntervalMinutes;
                // A sync interval of zero or less disables refresh. Example: with 60 minutes and a
                // MinValue timestamp, refresh is due on the first eligible cycle. A successful
                // refresh at t makes the next due once at least 60 minutes have passed since t,
                // while a failed refresh is retried on the next 60-second cycle.
                if (syncInterval > 0 &&
                    (DateTime.UtcNow - _lastLicenseSyncUtc) >=
                    TimeSpan.FromMinutes(syncInterval))
                {
                    bool refreshOk = false;
                    try
                    {
                        refreshOk = await _licenseManager.RefreshTokenAsync(token);
                    }
                    catch (Exception refreshEx)
                    {
                        LogError("Periodic license token refresh failed; type " +
                                 refreshEx.GetType().FullName + ".");
                    }
                    // Trial evaluation runs whenever a refresh was due, whether or not the refresh
                    // succeeded.
                    try
                    {
                        // Re-evaluate trial status once per refresh cycle.
                        _licenseManager.EvaluateTrial();
                    }
                    catch (Exception trialEx)
                    {
                        LogError("Periodic trial evaluation failed; type " +
                                 trialEx.GetType().FullName + ".");
                    }
                    // Only advance the timestamp on a clean refresh so transient
                    // failures get retried on the next monitoring tick rather than
                    // waiting another full sync interval.
                    if (refreshOk)
                    {
                        _lastLicenseSyncUtc = DateTime.UtcNow;
                    }
                }
            }

            // Runs at most every 15 minutes, and only while a valid token exists and no earlier
            // retry is still running. The task is started with the cycle's token and is not
            // awaited here.
            if (_licenseManager != null && _deviceIdentityReady &&
                _licenseManager.HasValidToken() &&
                (DateTime.UtcNow - _lastInstallerReportRetryUtc) >= TimeSpan.FromMinutes(15))
            {
                if (_installerReportRetryTask == null || _installerReportRetryTask.IsCompleted)
                {
                    _lastInstallerReportRetryUtc = DateTime.UtcNow;
                    _installerReportRetryTask = System.Threading.Tasks.Task.Run(
                        () => Telemetry.InstallerAttemptReporter.RetryAsync(_licenseManager, token));
                }
            }

            // Legacy install detection: run before install-registration poll so a
            // completed pass populates license_key/license_secret for the poll to
            // pick up on this same cycle.
            if (_legacyUpgradeDetector != null)
            {
                // Runs before the registration sync so credentials it saves can be used by that
                // sync in the same cycle.
                try { _legacyUpgradeDetector.Run(); }
                catch (Exception ex)
                {
                    LogError("Legacy upgrade detection failed; type " +
                             ex.GetType().FullName + ".");
                }
            }

            // Pick up server-allocated license creds once the installer's
            // register submission has been processed.
            if (_installRegistration != null)
            {
                try
                {
                    // Runs every cycle once created, whether licensed or not.
                    await _installRegistration.RunAsync(token);

                    // If this cycle's sync allocated and saved a fresh license,
                    // pick it up immediately and emit service_up now.
                    if (_licenseManager.HasValidToken())
                    {
                        // A valid token after the sync marks licensing initialized, and service_up
                        // is attempted right away instead of waiting for the next cycle.
                        _licenseInitialized = true;
                        await TryReportServiceUpAsync(token);
                    }
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    LogError("Periodic install-registration sync failed; type " +
                             ex.GetType().FullName + ".");
                }
            }
        }

        /// <summary>
        /// Sends service_up at most once per generation. CompareExchange claims the 0-to-1
        /// transition, so concurrent or repeated callers return early. A failed send restores 0 so
        /// the next caller retries.
        /// </summary>
        private async Task TryReportServiceUpAsync(CancellationToken token)
        {
            // Nothing is sent before licensing is initialized or before the event reporter is
            // published.
            if (!_licenseInitialized || _eventReporter == null) return;
            if (Interlocked.CompareExchange(ref _serviceUpReported, 1, 0) != 0) return;

            try
            {
                await _eventReporter.SendAsync(
                    TelemetryEventType.ServiceUp,
                    EventSourceName,
                    "low",
                    "AdmCCHealthSvc started (v" + GetServiceVersion() + ")",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "version", GetServiceVersion() }
                    },
                    token);
            }
            catch
            {
                // Cleared before rethrowing, so a cancelled or failed send can be retried, and
                // callers still see the exception.
                Interlocked.Exchange(ref _serviceUpReported, 0);
                throw;
            }
        }

        /// <summary>
        /// Idempotent: each component is created only if null, so calling this every cycle after
        /// the identity is persisted creates each one once per generation.
        /// </summary>
        private void EnsureDatabaseBoundLicensingComponents()
        {
            if (!_deviceIdentityReady || _licenseManager == null) return;

            if (_installRegistration == null)
            {
                _installRegistration = _licenseManager.CreateInstallRegistration(
                    new AdmInstallRegistrationDataSource());
            }
            if (_legacyUpgradeDetector == null)
            {
                _legacyUpgradeDetector = new LegacyUpgradeDetector(
                    new AdmLegacyUpgradeDataSource(), null);
            }
        }


        /// <summary>
        /// Passes null args, so no bootstrap event name is captured and the ordinary start path
        /// runs.
        /// </summary>
        public void StartInConsoleMode()
        {
            OnStart(null);
        }

        /// <summary>
        /// Goes through OnStop, so console stops get the same single-owner drain as SCM stops.
        /// </summary>
        public void StopInConsoleMode()
        {
            OnStop();
        }

        /// <summary>
        /// Only LogInfo creates the event source, under EventLogName. Every logging method swallows
        /// its own exceptions so event log failures never disturb startup, the loop or shutdown.
        /// </summary>
        private void LogInfo(string message)
        {
            try
            {
                if (!EventLog.SourceExists(EventSourceName))
                    EventLog.CreateEventSource(EventSourceName, EventLogName);
                EventLog.WriteEntry(EventSourceName, message, EventLogEntryType.Information);
            }
            catch { }
        }

        private void LogWarning(string message)
        {
            try { EventLog.WriteEntry(EventSourceName, message, EventLogEntryType.Warning); }
            catch { }
        }

        /// <summary>
        /// When an exception is given, only its type name is appended, never its message or stack
        /// trace.
        /// </summary>
        private void LogError(string message, Exception ex = null)
        {
            try
            {
                string full = ex != null
                    ? message + Environment.NewLine + "Exception type: " +
                                ex.GetType().FullName + "."
                    : message;
                EventLog.WriteEntry(EventSourceName, full, EventLogEntryType.Error);
            }
            catch { }
        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container; the generation's components are disposed by
            // StopService or by the failed-publication path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.ServiceName = EventSourceName;
        }

        #endregion
    }
}
