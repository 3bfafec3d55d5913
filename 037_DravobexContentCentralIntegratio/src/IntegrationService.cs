/*
 * Runs a Windows service whose background threads take integration work from the database and run
 * it against accounting applications. OnStart admits a start generation and launches a bootstrap
 * thread. That thread initializes the runtime, proves the database and starts three workers: a
 * task loop for QuickBooks Desktop and both Sage 50 variants, an export-queue loop that runs
 * workflow export actions under a timeout, and an API-document outbox loop. One QuickBooks Desktop
 * connection lives in a lock-guarded slot, closed by an idle timer, an integration switch or stop.
 * Stopping clears ServiceStarted, drains the timer, closes both accounting sessions and waits for
 * the workers, and a new start needs the old generation quiet.
 */
namespace Dravobex.ContentCentral.IntegrationService
{
	/// <summary>
	/// Derives from ServiceBase so the service control manager drives OnStart, OnStop, OnShutdown
	/// and OnPowerEvent. Each thread this class creates is marked IsBackground, so none of them
	/// holds the process open by itself.
	/// </summary>
	public class IntegrationService : System.ServiceProcess.ServiceBase
	{
		/// <summary>
		/// Also the folder name under the web root in ResolveApiDocumentUploadRoot, so renaming it
		/// moves the upload directory that the outbox cleans.
		/// </summary>
		public	const	string	EventLogName = "ContentCentral";
        /// <summary>
        /// Serves as the event source, as ServiceName in InitializeComponent, and as the name
        /// passed to CaptureRequestedEventName when reading the start arguments.
        /// </summary>
        public	const	string	EventSourceName = "AdmCCIntegrationSvc";
        private const int MaxRecordsToProcessAtOnce = 50;
        /// <summary>
        /// Attempt bound shared by TrySaveSucceededDurably and TryQuarantineOutcomeUnknownDurably.
        /// With SuccessSaveRetryDelay at 2 seconds, five failing attempts sleep four times, about 8
        /// seconds plus the save calls themselves.
        /// </summary>
        private const int SuccessSaveMaxAttempts = 5;

		/// <summary>
		/// Per-generation workers, created under ServiceThreadLock in StartBackgroundWorkersCore.
		/// StopService and EnsurePreviousStopQuiesced judge quiescence by their IsAlive state, and
		/// a null field counts as not running.
		/// </summary>
		private System.Threading.Thread TaskThread;
        private System.Threading.Thread ExportQueueThread;
        private System.Threading.Thread ApiDocumentOutboxThread;
        /// <summary>
        /// Close workers from the last StopService, this one and the Sage 50 one below. They are
        /// kept in fields so the next OnStart's EnsurePreviousStopQuiesced can refuse to start
        /// while either is still alive.
        /// </summary>
        private Dravobex.ContentCentral.Installation.ServiceStopWork _closeQbdStopWork;
        private Dravobex.ContentCentral.Installation.ServiceStopWork _closeSage50StopWork;

        /// <summary>
        /// Fresh Guid per generation, registered through ConfigureExportOwnerInstance. Task
        /// loading, the ownership check in DoTask and the recording of parked results all use this
        /// generation's id.
        /// </summary>
        private System.Guid _exportTaskOwnerInstanceId;
        /// <summary>
        /// Export task whose result was produced but could not be saved by DoTask. CheckForTask
        /// records it before loading any new task and then clears it, and only the task thread
        /// reads or writes it.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask _exportWithUnrecordedResult;
        // _stopStarted marks a stop in progress; _stopQueued guards a single
        // queued SCM stop request.
        private int _stopStarted;
        private int _stopQueued;
        /// <summary>
        /// Count of generation threads being started, kept by the stop coordinator through
        /// TryStartGenerationThread. Stop and restart both need it at zero before treating the
        /// generation as quiet.
        /// </summary>
        private int GenerationStartsInFlight;
        /// <summary>
        /// Starts as an already completed task so a never-stopped instance passes
        /// EnsurePreviousStopQuiesced. QueueScmStop replaces it with the coordinator's completion
        /// for a queued stop.
        /// </summary>
        private System.Threading.Tasks.Task QueuedStopCompletion = System.Threading.Tasks.Task.CompletedTask;
        /// <summary>
        /// Pairs each start with its stop. OnStart goes through AdmitStart, and StopService goes
        /// through TryBeginStop and CompleteStop, which receives whether the stop finished cleanly.
        /// </summary>
        private readonly Dravobex.ContentCentral.Installation.ServiceGenerationInterlock GenerationInterlock =
            new Dravobex.ContentCentral.Installation.ServiceGenerationInterlock();
        /// <summary>
        /// Runs StartBackgroundWorkers for the current generation. Both quiescence tests check
        /// whether it is alive, so a start that is still bootstrapping blocks the next one.
        /// </summary>
        private System.Threading.Thread StartupThread;
		/// <summary>
		/// True from an admitted start until stop begins; IsAborted is its negation. It is read
		/// under ServiceThreadLock or with Volatile.Read, and the worker loops check it to decide
		/// when to exit.
		/// </summary>
		private bool ServiceStarted;
        /// <summary>
        /// Begins true so the first failure in TestSqlSchema is logged. After that only a change
        /// between success and failure produces an entry, not every 5-second retry.
        /// </summary>
        private bool LastSqlTestSucceeded = true;
        /// <summary>
        /// Set by OnPowerEvent on low battery or suspend. While it stays true, CheckForPauseEvent
        /// and TestSqlSchema hold their callers in 5-second sleeps.
        /// </summary>
        private bool PowerPause;
        /// <summary>
        /// Guards ServiceStarted, PowerPause and the creation of the worker threads. StopService
        /// also holds it while it evaluates its quiescence condition.
        /// </summary>
        private object ServiceThreadLock = new object();
        /// <summary>
        /// Start-argument value captured in OnStart. Null or whitespace selects the interactive
        /// path, which waits indefinitely for SQL. Any other value selects the installer path, with
        /// bounded checks and a readiness signal.
        /// </summary>
        private string bootstrapReadyEventName;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// License check that every worker consults before doing work; its logging callback is
        /// built in the constructor.
        /// </summary>
        private readonly Dravobex.ContentCentral.BusinessObjects.Licensing.ServiceWorkGate _licenseGate;

		// The current QuickBooks Desktop connection is shared by the task thread, the
		// close timer and the stop path, so this slot is guarded by its lock object
		private Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop _currentQbd;
		/// <summary>
		/// One-shot idle timer that closes the shared connection. It is created disabled in OnStart
		/// and armed by ScheduleOrRestartQbwConnectionCloseTimer. BeginQbdTimerDrain swaps it to
		/// null so later reads see no timer.
		/// </summary>
		private System.Threading.Timer _QbdCloseTimer;
        /// <summary>
        /// Number of CloseQuickBooksDesktopViaTimer callbacks currently running; both quiescence
        /// checks require zero.
        /// </summary>
        private int _qbdTimerCallbacksInFlight;
        /// <summary>
        /// True while HandleQuickBooksDesktopTask is using the slot's connection, and written under
        /// _currentQbdLockObject. The explicit close waits for it to clear, and the timer path
        /// skips closing while it is set.
        /// </summary>
        private bool _qbdConnectionInUse;
		private object _currentQbdLockObject = new object();
		/// <summary>
		/// Whether the connection in the slot has completed a task successfully. It resets when the
		/// slot gets a new connection or when a close or session fault touches it, and the task
		/// reads it as its affinity snapshot.
		/// </summary>
		private bool _currentQbdHasSucceeded;
        /// <summary>
        /// Signaled when no timer disposal is outstanding. BeginQbdTimerDrain replaces it with an
        /// unsignaled event that Timer.Dispose signals once pending callbacks end. OnStart swaps in
        /// a fresh signaled one.
        /// </summary>
        private System.Threading.ManualResetEvent _qbdTimerDrain = new System.Threading.ManualResetEvent(true);

		// Whether the task currently being processed is a QuickBooks Desktop export or
		// another kind of task, so the close timer and the hung-open rescue can tell them
		// apart. Written only by the task thread
		private const int QbdNoTask = 0;
		private const int QbdExportTask = 1;
		private const int QbdOtherTask = 2;
		/// <summary>
		/// Read with Volatile by the close timer and by RescueHungQuickBooksDesktopOpen. It is set
		/// at the start of HandleQuickBooksDesktopTask and reset to QbdNoTask in its finally block.
		/// </summary>
		private int _qbdTaskInProgress = QbdNoTask;

		// Fallback for the close timer when a configured connection idle timeout cannot be
		// read (for example while the database is unreachable)
		private const int DefaultConnectionIdleTimeoutMs = 20000;

		/// <summary>
		/// Null until InitializeRuntimeCore runs. WriteLogEntry catches the exception a write then
		/// raises, so early log calls are dropped instead of failing.
		/// </summary>
		private System.Diagnostics.EventLog eventLog;
        /// <summary>
        /// Serializes event log writes from every worker, the timer, the rescue path and stop.
        /// </summary>
        private readonly object EventLogLock = new object();
        /// <summary>
        /// Per-integration reconnect pacer consulted by task selection, the close timer and fault
        /// decisions. RecordFault and RecordSuccess update it.
        /// </summary>
        private readonly QuickBooksDesktopReconnectPacer _qbdReconnectPacer = new QuickBooksDesktopReconnectPacer();
        private readonly object _exportProviderAttemptsLock = new object();
        /// <summary>
        /// Provider worker threads started by RunPerformActionWithTimeout that have not yet
        /// finished. Each thread removes itself when its action returns, so a timed-out attempt
        /// stays listed until it actually ends. Guarded by _exportProviderAttemptsLock.
        /// </summary>
        private readonly System.Collections.Generic.List<System.Threading.Thread> _exportProviderAttempts =
            new System.Collections.Generic.List<System.Threading.Thread>();
        /// <summary>
        /// MinValue means the first gate failure is logged at once. Later failures are suppressed
        /// until ExportGateWedgeLogInterval has passed.
        /// </summary>
        private System.DateTime _exportGateWedgeLastLogUtc = System.DateTime.MinValue;
        /// <summary>
        /// Wall-clock anchor captured together with QbdPacerClockStartTicks; QbdPacerNow adds the
        /// stopwatch time elapsed since then.
        /// </summary>
        private static readonly System.DateTime QbdPacerClockStartUtc = System.DateTime.UtcNow;
        // A stopwatch anchor keeps the pacer clock monotonic and independent of
        // UTC clock adjustments.
        private static readonly long QbdPacerClockStartTicks = System.Diagnostics.Stopwatch.GetTimestamp();
        /// <summary>
        /// Longest time RunPerformActionWithTimeout waits for one provider call before abandoning
        /// it, which halts the export queue for this generation.
        /// </summary>
        private static readonly System.TimeSpan ExportAttemptTimeout = System.TimeSpan.FromMinutes(5);
        private static readonly System.TimeSpan ExportGateWedgeLogInterval = System.TimeSpan.FromMinutes(5);
        private static readonly System.TimeSpan SuccessSaveRetryDelay = System.TimeSpan.FromSeconds(2);
        /// <summary>
        /// Sleep after an outbox pass that found nothing to do.
        /// </summary>
        private static readonly System.TimeSpan ApiDocumentOutboxIdleDelay = System.TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Sleep after an outbox pass that hit an error, a licensing refusal or a staging cleanup
        /// failure.
        /// </summary>
        private static readonly System.TimeSpan ApiDocumentOutboxFailureDelay = System.TimeSpan.FromSeconds(5);
        /// <summary>
        /// Set when a provider call timed out and may still be running. ExportQueueMethod returns
        /// as soon as it sees this, so no further export starts in this generation.
        /// </summary>
        private bool _exportQueueHaltedForUnknownOutcome;

        /// <summary>
        /// InitializeComponent runs first so ServiceName and the handler flags are in place. The
        /// gate's log callback maps the level string "warn" to Warning and any other level to
        /// Information.
        /// </summary>
        public IntegrationService()
		{
			InitializeComponent();
            _licenseGate = new Dravobex.ContentCentral.BusinessObjects.Licensing.ServiceWorkGate(
                "IntegrationService",
                (level, message) => WriteLogEntry(message, level == "warn"
                    ? System.Diagnostics.EventLogEntryType.Warning
                    : System.Diagnostics.EventLogEntryType.Information));
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoLog false stops ServiceBase writing its own start and stop entries. The two Can
        /// flags enable OnPowerEvent and OnShutdown, and ServiceName must match the installed
        /// service.
        /// </summary>
        private void InitializeComponent()
        {
            AutoLog = false;
            CanHandlePowerEvent = true;
            CanShutdown = true;
            ServiceName = EventSourceName;
        }

		/// <summary>
		/// Entry for running the service outside the service control manager, passing an empty
		/// argument array to OnStart.
		/// </summary>
		internal void OnStart_StandaloneDebug()
		{
			OnStart(new string[]{});
		}

		/// <summary>
		/// Any exception clears ServiceStarted and propagates, so the service control manager sees
		/// the start fail. This covers EnsurePreviousStopQuiesced refusing a restart as well as a
		/// failure in the start body.
		/// </summary>
		protected override void OnStart(string[] args)
        {
            try
            {
                // Read before admission because both the start body and StartBackgroundWorkers
                // branch on whether an installer asked for a readiness signal.
                bootstrapReadyEventName = Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.CaptureRequestedEventName(args, EventSourceName);
                // EnsurePreviousStopQuiesced and the start body are both handed to the interlock.
                // The body resets per-generation state and launches the bootstrap thread.
                GenerationInterlock.AdmitStart(EnsurePreviousStopQuiesced, () =>
                {
                    // A new generation begins with a signaled drain event, meaning no timer
                    // disposal is pending; the previous event is disposed after the swap.
                    System.Threading.ManualResetEvent previousDrain = _qbdTimerDrain;
                    _qbdTimerDrain = new System.Threading.ManualResetEvent(true);
                    previousDrain?.Dispose();
                    // Created with due time and period -1, so it never fires until a task arms it.
                    _QbdCloseTimer = new System.Threading.Timer(CloseQuickBooksDesktopViaTimer, null, -1, -1);
                    // The stop flags are cleared only here, after EnsurePreviousStopQuiesced has
                    // accepted the previous generation as quiet.
                    System.Threading.Interlocked.Exchange(ref _stopStarted, 0);
                    System.Threading.Interlocked.Exchange(ref _stopQueued, 0);
                    lock (ServiceThreadLock)
                    {
                        // Set before the bootstrap thread starts, because the predicate built by
                        // TryStartGenerationThread treats ServiceStarted false as a canceled
                        // generation.
                        ServiceStarted = true;
                    }

                    StartupThread = new System.Threading.Thread(StartBackgroundWorkers) { IsBackground = true };
                    // The admission gate is checked atomically under the same
                    // lock Stop uses when invalidating this generation.
                    if (!TryStartGenerationThread(StartupThread))
                    {
                        // Reached when the generation was invalidated between setting
                        // ServiceStarted and starting the thread; the throw makes OnStart report
                        // failure.
                        throw new System.InvalidOperationException(
                            "Integration Service generation was canceled before bootstrap start.");
                    }
                });
            }
            catch
            {
                lock (ServiceThreadLock)
                {
                    ServiceStarted = false;
                }
                throw;
            }
        }

        /// <summary>
        /// Body of StartupThread. The readiness publisher is disposed whether or not the workers
        /// started. A false result from the core returns quietly, while any exception queues a stop
        /// with the service control manager and logs only the exception type.
        /// </summary>
        private void StartBackgroundWorkers()
        {
            try
            {
                using (Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness readiness =
                    Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.OpenServicePublisher(bootstrapReadyEventName))
                {
                    // False means the start was abandoned, because a stop intervened or
                    // initialization gave up; readiness is not signaled in that case.
                    if (!StartBackgroundWorkersCore(readiness))
                    {
                        return;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The stop is queued before logging, so a failing log write cannot keep the
                // service from leaving the running state.
                QueueScmStop();
                try
                {
                    WriteLogEntry(
                        "Integration Service background bootstrap failed; type " + ex.GetType().FullName + ".",
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The order matters. The runtime comes first (event log, providers, SQL connection), then
        /// database proof, then DAL warm-up, then thread creation and start. The readiness signal
        /// comes last, after all three workers have started, and false is returned whenever a stop
        /// intervenes.
        /// </summary>
        private bool StartBackgroundWorkersCore(Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness readiness)
        {
            if (!InitializeRuntime())
            {
                return false;
            }
            // InitializeRuntime may have slept between retries, so stop is checked again before
            // any database work.
            if (System.Threading.Volatile.Read(ref _stopStarted) != 0 || !System.Threading.Volatile.Read(ref ServiceStarted))
            {
                return false;
            }

            // Example: a manual start with the database offline blocks here in TestSqlSchema's
            // 5-second loop until the database answers or a stop begins.
            if (System.String.IsNullOrWhiteSpace(bootstrapReadyEventName))
            {
                // Interactive/manual starts wait for SQL connectivity; installer
                // starts use a bounded database readiness check instead.
                if (!TestSqlSchema())
                {
                    return false;
                }
            }
            else
            {
                // Throws when readiness is not proven in time. The exception reaches
                // StartBackgroundWorkers, which queues a stop.
                EnsureInstallerDatabaseReady();
            }

            // Force DAL initialization before accepting work.
            string startupDalFailure;
            // Given a one-second bound. Its result and failure name are not consulted, so the
            // start continues whether or not the warm-up finished.
            Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.TryRunBounded(() =>
            {
                new Dravobex.ContentCentral.BusinessObjects.ViewState().LoadByPrimaryKey(System.Guid.Empty);
            }, System.TimeSpan.FromSeconds(1), out startupDalFailure);

            WriteLogEntry(Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_OnStart_StartRequested, System.Diagnostics.EventLogEntryType.Information);

			// A stop may have run since the last check, so ServiceStarted is tested again under
			// the same lock StopService's wait uses before any new thread is created.
			lock(ServiceThreadLock)
			{
				if (!ServiceStarted)
				{
					return false;
				}

                // The new owner id is set before the threads exist, so the task thread never loads
                // work under a previous generation's id.
                _exportTaskOwnerInstanceId = System.Guid.NewGuid();
                Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.ConfigureExportOwnerInstance(_exportTaskOwnerInstanceId);
                TaskThread = new System.Threading.Thread(TaskMethod) { IsBackground = true };
                ExportQueueThread = new System.Threading.Thread(ExportQueueMethod) { IsBackground = true };
                ApiDocumentOutboxThread = new System.Threading.Thread(ApiDocumentOutboxMethod) { IsBackground = true };
            }

            // Checked between creating and starting the threads, so a stop arriving now prevents
            // them from starting.
            if (System.Threading.Volatile.Read(ref _stopStarted) != 0 || !System.Threading.Volatile.Read(ref ServiceStarted))
            {
                return false;
            }

            // Short-circuit order: if the task thread is refused, the export and outbox threads
            // are never started and readiness is not signaled.
            if (!TryStartGenerationThread(TaskThread) ||
                !TryStartGenerationThread(ExportQueueThread) ||
                !TryStartGenerationThread(ApiDocumentOutboxThread))
            {
                return false;
            }
            // Signaled only after all three workers started, so an installer waiting on it sees a
            // fully running service.
            if (readiness != null)
            {
                readiness.SignalReady();
            }


			// Logged after readiness is signaled; an installer may already be proceeding by then.
			WriteLogEntry(Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_OnStart_Started, System.Diagnostics.EventLogEntryType.Information);
            return true;
        }

        /// <summary>
        /// Tries InitializeRuntimeCore up to three times, checking ServiceStarted before each try.
        /// Installer starts run it under a bounded timeout, while manual starts run it directly and
        /// record the exception type. It returns true on the first success and false after a stop,
        /// exhausted attempts or an installer timeout.
        /// </summary>
        private bool InitializeRuntime()
        {
            const int maxAttempts = 3;
            bool installerStart = !System.String.IsNullOrWhiteSpace(bootstrapReadyEventName);
            for (int attempt = 1; attempt <= maxAttempts; attempt++)
            {
                lock (ServiceThreadLock)
                {
                    if (!ServiceStarted)
                    {
                        return false;
                    }
                }

                string failureName = null;
                bool initialized;
                if (installerStart)
                {
                    // The bounded run reports a failure through failureName. A TimeoutException
                    // name marks an initializer that outran InstallerRuntimeInitializationTimeout.
                    initialized = Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.TryRunBounded(
                        InitializeRuntimeCore,
                        Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.InstallerRuntimeInitializationTimeout,
                        out failureName);
                }
                else
                {
                    try
                    {
                        InitializeRuntimeCore();
                        initialized = true;
                    }
                    catch (System.Exception ex)
                    {
                        initialized = false;
                        failureName = ex.GetType().FullName;
                    }
                }

                if (initialized)
                {
                    return true;
                }

                // Example: a manual start that fails on attempts 1 and 2 sleeps and retries, and a
                // failure on attempt 3 queues a stop. An installer start whose attempt 1 times out
                // queues the stop at once and does not retry.
                bool stopForScm = attempt == maxAttempts ||
                                  (installerStart &&
                                   failureName == typeof(System.TimeoutException).FullName);
                if (stopForScm)
                {
                    // Queued before the log write, so a broken event log cannot leave the service
                    // half-started.
                    QueueScmStop();
                }
                try
                {
                    WriteLogEntry(
                        "Integration Service runtime initialization failed (attempt " +
                        attempt.ToString() + " of " +
                        maxAttempts.ToString() +
                        "; type " + failureName + ").",
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                }

                if (stopForScm)
                {
                    break;
                }
                // There is no sleep after the last attempt; the loop ends and false is returned.
                if (attempt < maxAttempts)
                {
                    System.Threading.Thread.Sleep(
                        Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.RuntimeInitializationRetryDelay);
                }
            }

            return false;
        }

        private void InitializeRuntimeCore()
        {
            // Assigned first so that every later step, and every WriteLogEntry call, writes
            // through this instance.
            eventLog = new System.Diagnostics.EventLog
            {
                Log = EventLogName,
                Source = EventSourceName
            };
            // Grow the event log to at least 5 MB so older events are not
            // evicted early.
            if (eventLog.MaximumKilobytes < 5120L)
            {
                // 5120 KB is 5 MB; a larger configured size is left unchanged.
                eventLog.MaximumKilobytes = 5120L;
            }

            // Routes business-object event writes into this service's log, through the same lock
            // and the same error swallowing.
            Dravobex.ContentCentral.BusinessObjects.TheSystem.WriteEventLogEntryHandler = WriteLogEntry;
            // Register assembly redirects before any dependent assembly loads.
            Dravobex.ContentCentral.BusinessObjects.MicrosoftGraphAssemblyRedirects.Initialize();
            Dravobex.ContentCentral.BusinessObjects.EnterpriseLibraryAssemblyRedirects.Initialize();
            // The provider factory must be set before SetupSqlConnection and before any business
            // object loads data.
            EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();
            Dravobex.ContentCentral.BusinessObjects.TheSystem.SetupSqlConnection();
        }

        /// <summary>
        /// Asks the service control manager to stop this service through the coordinator. It passes
        /// the _stopQueued flag and three callbacks: one calls Stop, one clears the flag, and one
        /// ends the process with FailFast. A returned completion is stored so the next start can
        /// wait for it.
        /// </summary>
        private void QueueScmStop()
        {
            System.Threading.Tasks.Task completion = Dravobex.ContentCentral.Installation.ServiceStopCoordinator.QueueScmStop(
                ref _stopQueued,
                () => Stop(),
                () => System.Threading.Interlocked.Exchange(ref _stopQueued, 0),
                () => System.Environment.FailFast(
                    "Integration Service could not queue its SCM stop control."));
            if (completion != null)
            {
                // Volatile write, so EnsurePreviousStopQuiesced on another thread sees the latest
                // completion.
                System.Threading.Volatile.Write(ref QueuedStopCompletion, completion);
            }
        }

        private bool TryStartGenerationThread(System.Threading.Thread worker)
        {
            // The predicate reports the generation as canceled once stop has begun or
            // ServiceStarted is false, so the coordinator can refuse the start.
            // GenerationStartsInFlight is passed by reference for its accounting.
            return Dravobex.ContentCentral.Installation.ServiceStopCoordinator.TryStartGenerationThread(
                ref GenerationStartsInFlight,
                () => System.Threading.Volatile.Read(ref _stopStarted) != 0 ||
                      !System.Threading.Volatile.Read(ref ServiceStarted),
                worker);
        }

        private void EnsurePreviousStopQuiesced()
        {
            // A normal one-shot start permits early worker exits. A
            // repeated start is accepted only after the previous stop
            // generation has positively quiesced; otherwise its start
            // slot, QBD slot/drain/timer, and queue-export provider
            // attempt would be alive concurrently.
            if (System.Threading.Volatile.Read(ref _stopStarted) == 0)
            {
                return;
            }
            // Checks more than StopService's wait does: the queued stop must have completed and
            // the outbox thread must have ended. A null field counts as finished, and WaitOne(0)
            // tests the drain event without blocking.
            bool quiesced = System.Threading.Volatile.Read(ref GenerationStartsInFlight) == 0 &&
                            (StartupThread == null || !StartupThread.IsAlive) &&
                            (QueuedStopCompletion == null || QueuedStopCompletion.IsCompleted) &&
                            (TaskThread == null || !TaskThread.IsAlive) &&
                            (ExportQueueThread == null || !ExportQueueThread.IsAlive) &&
                            (ApiDocumentOutboxThread == null || !ApiDocumentOutboxThread.IsAlive) &&
                            !HasLiveExportProviderAttempts() &&
                            System.Threading.Volatile.Read(ref _qbdTimerCallbacksInFlight) == 0 &&
                            (_qbdTimerDrain == null || _qbdTimerDrain.WaitOne(0)) &&
                            (_closeQbdStopWork == null || !_closeQbdStopWork.Worker.IsAlive) &&
                            (_closeSage50StopWork == null || !_closeSage50StopWork.Worker.IsAlive);
            if (!quiesced)
            {
                // Propagates through the interlock into OnStart's catch, so the start fails and
                // ServiceStarted stays false.
                throw new System.InvalidOperationException(
                    "Integration Service cannot start a new generation while the previous workers are still running.");
            }
        }

        /// <summary>
        /// Installer-only check that returns at once for manual starts. Otherwise it runs one
        /// schema-version test bounded by InstallerDatabaseReadinessTimeout and throws with the
        /// failure's type name if the test did not succeed.
        /// </summary>
        private void EnsureInstallerDatabaseReady()
        {
            if (System.String.IsNullOrWhiteSpace(bootstrapReadyEventName))
            {
                return;
            }
            string failureName;
            if (!Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.TryRunBounded(
                () =>
                {
                    new Dravobex.ContentCentral.BusinessObjects.DB()
                        .TestSQLSchemaVersion(Dravobex.ContentCentral.BusinessObjects.DB.EsDefaultConnectionString);
                },
                Dravobex.ContentCentral.Installation.ServiceBootstrapReadiness.InstallerDatabaseReadinessTimeout,
                out failureName))
            {
                throw new System.InvalidOperationException(
                    "Installer database readiness was not proven; type " + failureName + ".");
            }
        }

        protected override void OnStop()
        {
            // Service-control stop, which may ask the service control manager for more time,
            // unlike OnShutdown.
            StopService(true);
        }

        /// <summary>
        /// Runs one stop per generation. The interlock begins the stop and clears ServiceStarted,
        /// which makes the worker loops exit. Then the timer is drained, both accounting closes
        /// start in parallel, and the coordinator waits for the threads to finish. stoppedCleanly
        /// reaches CompleteStop in the finally block even if a step throws.
        /// </summary>
        private void StopService(bool mayRequestAdditionalTime)
        {
            // Returning here means the interlock did not admit this stop, so nothing below runs
            // and CompleteStop is not called.
            if (!GenerationInterlock.TryBeginStop(ref _stopStarted, () =>
                System.Threading.Volatile.Write(ref ServiceStarted, false)))
            {
                return;
            }
            bool stoppedCleanly = false;
            try
            {
                var stop = new Dravobex.ContentCentral.Installation.ServiceStopCoordinator();
                // Drained first, so no timer callback can start a timer-path close while the
                // explicit close runs.
                bool qbdTimerDrained = BeginQbdTimerDrain();

                // Log entries are queued best-effort so a slow event log cannot
                // hold up the stop sequence.
                stop.QueueBestEffort(() => WriteLogEntry(
                    Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_OnStop_StopRequested,
                    System.Diagnostics.EventLogEntryType.Information));
                if (mayRequestAdditionalTime)
                {
                    // Requests the coordinator's whole default budget as extra time. Skipped on
                    // shutdown, where StopService is called with false.
                    stop.QueueBestEffort(() => RequestAdditionalTime(
                        (int)Dravobex.ContentCentral.Installation.ServiceStopCoordinator.DefaultBudget.TotalMilliseconds));
                }

                // Start both ordered-close workers before waiting for any
                // thread, so neither close can consume the other's budget.
                Dravobex.ContentCentral.Installation.ServiceStopWork closeQbdWork =
                    stop.StartBackgroundWork(() =>
                        CloseQuickBooksDesktopInternal(false, stop, true));
                // The Sage 50 close runs beside the QuickBooks Desktop close. The latter passes
                // failOnError true, so an unsuccessful cleanup throws inside that work.
                Dravobex.ContentCentral.Installation.ServiceStopWork closeSage50Work =
                    stop.StartBackgroundWork(CloseSage50CleanlyAsync);
                // Stored for the next start's quiescence check, since these workers may outlive
                // this method.
                _closeQbdStopWork = closeQbdWork;
                _closeSage50StopWork = closeSage50Work;
                bool workStarted = closeQbdWork != null && closeSage50Work != null;

                // The coordinator polls this under ServiceThreadLock until every condition holds
                // or its budget ends.
                bool workersQuiesced = stop.WaitUntil(() =>
                {
                    lock (ServiceThreadLock)
                    {
                        if (System.Threading.Volatile.Read(ref GenerationStartsInFlight) == 0 &&
                            (StartupThread == null || !StartupThread.IsAlive) &&
                            (TaskThread == null || !TaskThread.IsAlive) &&
                            (ExportQueueThread == null || !ExportQueueThread.IsAlive) &&
                            !HasLiveExportProviderAttempts() &&
                            System.Threading.Volatile.Read(ref _qbdTimerCallbacksInFlight) == 0 &&
                            (_qbdTimerDrain == null || _qbdTimerDrain.WaitOne(0)) &&
                            (closeQbdWork == null || !closeQbdWork.Worker.IsAlive) &&
                            (closeSage50Work == null || !closeSage50Work.Worker.IsAlive))
                        {
                            return true;
                        }
                    }
                    return false;
                });

                // All five conditions must hold. Example: the timer drained and both works started
                // and finished, but the QuickBooks Desktop cleanup threw. Its
                // CompletedSuccessfully is then false, so the stop is logged as forcibly
                // terminated and CompleteStop receives false.
                bool stoppedCleanlyValue = qbdTimerDrained && workStarted && workersQuiesced &&
                    closeQbdWork.CompletedSuccessfully && closeSage50Work.CompletedSuccessfully;
                stoppedCleanly = stoppedCleanlyValue;

                stop.QueueBestEffort(() => WriteLogEntry(
                    stoppedCleanlyValue
                        ? Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_OnStop_Stopped
                        : Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_OnStop_ForciblyTerminated,
                    stoppedCleanlyValue
                        ? System.Diagnostics.EventLogEntryType.Information
                        : System.Diagnostics.EventLogEntryType.Warning));
            }
            finally
            {
                // Runs even when a step throws, so the interlock always learns how this stop
                // ended.
                GenerationInterlock.CompleteStop(stoppedCleanly);
            }
        }

        private void QueueStopLogEntry(string message, System.Diagnostics.EventLogEntryType entryType)
        {
            try
            {
                new System.Threading.Thread(() =>
                {
                    try { WriteLogEntry(message, entryType); } catch { }
                }) { IsBackground = true }.Start();
            }
            catch
            {
            }
        }

		#region QuickBooks Desktop

		/// <summary>
		/// Used when a task targets another integration. It runs the explicit close path with its
		/// own 25-second budget and does not throw on failure. Callers hold _currentQbdLockObject,
		/// which the lock inside re-enters since Monitor allows it.
		/// </summary>
		private void CloseQuickBooksDesktop()
		{
            CloseQuickBooksDesktopInternal(
                false,
                new Dravobex.ContentCentral.Installation.ServiceStopCoordinator(
                    System.TimeSpan.FromSeconds(25)),
                false);
		}

		/// <summary>
		/// Timer callback, counted in _qbdTimerCallbacksInFlight for the whole call so stop can
		/// wait for it. It does nothing once stop has begun.
		/// </summary>
		private void CloseQuickBooksDesktopViaTimer(object i)
		{
            System.Threading.Interlocked.Increment(ref _qbdTimerCallbacksInFlight);
            try
            {
                if (System.Threading.Volatile.Read(ref _stopStarted) != 0 ||
                    !System.Threading.Volatile.Read(ref ServiceStarted))
                {
                    return;
                }
                CloseQuickBooksDesktopInternal(true, null, false);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _qbdTimerCallbacksInFlight);
            }
        }

        /// <summary>
        /// Takes the timer out of its field atomically, so only one caller disposes it, and
        /// publishes an unsignaled drain event. Timer.Dispose(WaitHandle) signals that event after
        /// pending callbacks finish, and returns false if the timer was already disposed. Returns
        /// true when the drain is assured; otherwise it signals the event itself and returns false,
        /// which StopService counts as unclean.
        /// </summary>
        private bool BeginQbdTimerDrain()
        {
            System.Threading.Timer timer =
                System.Threading.Interlocked.Exchange(ref _QbdCloseTimer, null);
            var drain = new System.Threading.ManualResetEvent(false);
            System.Threading.Volatile.Write(ref _qbdTimerDrain, drain);
            if (timer == null)
            {
                // No timer means nothing to wait for.
                drain.Set();
                return true;
            }
            try
            {
                if (timer.Dispose(drain))
                {
                    return true;
                }
            }
            catch
            {
            }
            // Signaled here so waiters do not block on an event that Dispose will never signal.
            drain.Set();
            return false;
        }

		/// <summary>
		/// Closes the connection in the slot. fromTimer selects one quick attempt that yields to
		/// any task or pacer delay; otherwise the close waits for the slot to be free within stop's
		/// budget. failOnError turns any error into InvalidOperationException after logging.
		/// </summary>
		private void CloseQuickBooksDesktopInternal(bool fromTimer, Dravobex.ContentCentral.Installation.ServiceStopCoordinator stop, bool failOnError)
		{
			Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop closing = null;
			bool restoredAfterFailedClose = false;
			bool releaseAfterFailedClose = false;
            bool attemptedClose = false;

			try
			{
				if (!fromTimer)
				{
					// Explicit closes disarm the timer so it cannot fire a second close behind
					// this one.
					CancelQbwConnectionCloseTimer();
				}

                // The explicit stop sequence may wait for an in-progress task
                // to release the connection. The close timer path remains a
                // single quick attempt so timer callbacks do not accumulate.
                if (!fromTimer)
                {
                    // Example: with 250 ms of budget left and the connection busy, it sleeps 100,
                    // 100 and 50 ms, then goes on to close even if a task still holds the
                    // connection.
                    while (stop == null || !stop.IsExpired)
                    {
                        lock (_currentQbdLockObject)
                        {
                            if (!_qbdConnectionInUse)
                            {
                                break;
                            }
                        }
                        System.TimeSpan remaining = stop == null
                            ? System.TimeSpan.FromMilliseconds(100)
                            : stop.Remaining;
                        if (remaining <= System.TimeSpan.Zero)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(
                            remaining < System.TimeSpan.FromMilliseconds(100)
                                ? remaining
                                : System.TimeSpan.FromMilliseconds(100));
                    }
                }

				lock (_currentQbdLockObject)
				{
                    // The timer path backs off completely if a task holds the connection or has
                    // marked itself in progress. That task's finally block re-arms the timer
                    // afterwards.
                    if (fromTimer && (_qbdConnectionInUse ||
                        System.Threading.Volatile.Read(ref _qbdTaskInProgress) != QbdNoTask))
                    {
                        return;
                    }

                    if (fromTimer)
                    {
                        // When the pacer says this integration must still wait, the timer is
                        // re-armed for that delay and nothing is closed.
                        System.Guid? timedIntegrationId = _currentQbd?.IntegrationApp.Id;
                        if (timedIntegrationId.HasValue &&
                            _qbdReconnectPacer.MustWait(
                                timedIntegrationId.Value,
                                QbdPacerNow(),
                                out System.TimeSpan pacerDelay))
                        {
                            System.Threading.Timer timer =
                                System.Threading.Volatile.Read(ref _QbdCloseTimer);
                            try
                            {
                                timer?.Change(pacerDelay,
                                    System.Threading.Timeout.InfiniteTimeSpan);
                            }
                            catch (System.ObjectDisposedException)
                            {
                                // Stop owns the disposal; no traffic is attempted.
                            }
                            return;
                        }
                    }

					// From here on, the finally block may end the service user's session-0
					// QuickBooks processes.
					attemptedClose = true;
					_currentQbdHasSucceeded = false;
					closing = _currentQbd;
                    // Null on the explicit path, so the slot is cleared even after a failed close.
                    System.Func<System.Exception, bool> keepDefinitiveAnswer = null;
                    if (fromTimer)
                    {
                        // On the timer path, keep a connection that is still
                        // open after a definitive failed close.
                        keepDefinitiveAnswer = ex =>
                            QuickBooksDesktopFaultPolicy.KeepAfterFailedClose(ex) &&
                            closing.IsConnectionOpen;
                    }
                    try
                    {
                        // Passing the slot by reference lets it be cleared before disposal. After
                        // a failed close the predicate may leave the connection in place.
                        QuickBooksDesktopConnectionSlot.ClearThenDispose(ref _currentQbd, keepDefinitiveAnswer);
                    }
                    catch
                    {
                        // If the slot still holds the same connection after the throw, the close
                        // failed and the connection was kept. Otherwise the slot was cleared, and
                        // the session is released below.
                        restoredAfterFailedClose = ReferenceEquals(_currentQbd, closing);
                        releaseAfterFailedClose = !restoredAfterFailedClose;
                        throw;
                    }
				}

                // If a failed close restores the slot, keep it owned so a
                // second BeginSession cannot overlap.
			}
			catch (System.Exception ex)
			{
				// The release runs outside the slot lock, with the session marked as one the
				// server answered for this exception.
				if (releaseAfterFailedClose) ReleaseQuickBooksDesktopSession(closing, QuickBooksDesktopSessionFault.ServerAnswered(ex));
				// A kept connection is not logged as a close error.
				if (!restoredAfterFailedClose)
				{
					try
					{
						WriteLogEntry(Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_QuickBooksDesktop_ErrorWhileClosingApp +
							" Exception type: " + ex.GetType().FullName + ".",
							System.Diagnostics.EventLogEntryType.Warning);
					}
					catch
					{
					}
				}
                if (failOnError)
                {
                    throw new System.InvalidOperationException("QuickBooks Desktop cleanup did not complete successfully.");
                }
			}
			finally
			{
                // Explicit closes end the session-0 QuickBooks processes unconditionally. The
                // timer path does so only if no task took the slot meanwhile and the slot is empty
                // or still holds the connection just closed. Errors here are swallowed.
                if (attemptedClose)
                {
                    try
                    {
                        if (!fromTimer)
                        {
                            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop.KillServiceUserQuickBooksProcessesInSession0();
                        }
                        else
                        {
                            lock (_currentQbdLockObject)
                            {
                                if (!_qbdConnectionInUse &&
                                    (_currentQbd == null || ReferenceEquals(_currentQbd, closing)))
                                {
                                    Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop.KillServiceUserQuickBooksProcessesInSession0();
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

		/// <summary>
		/// Arms the one-shot close timer after a task, and does nothing once stop has begun.
		/// Example: a configured idle timeout of 30 seconds gives 30000 ms. A null, zero, negative
		/// or unreadable value gives DefaultConnectionIdleTimeoutMs, 20000 ms.
		/// </summary>
		private void ScheduleOrRestartQbwConnectionCloseTimer()
		{
            if (System.Threading.Volatile.Read(ref _stopStarted) != 0)
            {
                return;
            }
			// Close after the idle timeout configured for the QBD application. If the timeout
			// cannot be read, use the fallback
			int closeTimerMs = DefaultConnectionIdleTimeoutMs;
			try
			{
				// Read outside the slot lock; the try keeps a failing property read from skipping
				// the arm.
				int? idleTimeoutSeconds = _currentQbd?.ConnectionIdleTimeoutInSeconds;
				if (idleTimeoutSeconds.HasValue && idleTimeoutSeconds.Value > 0)
				{
					closeTimerMs = idleTimeoutSeconds.Value * 1000;
				}
			}
			catch
			{
				// Keep the fallback
			}
            try
            {
                // Period -1 makes it fire once, and a later call replaces the pending due time.
                // After BeginQbdTimerDrain the field is null and this does nothing.
                System.Threading.Volatile.Read(ref _QbdCloseTimer)?.Change(closeTimerMs, -1);
            }
            catch (System.ObjectDisposedException)
            {
                // Stop already accounted for this timer.
            }
		}

		private void CancelQbwConnectionCloseTimer()
		{
            try
            {
                // Disarms without disposing. A disposed timer is ignored, since stop owns its
                // disposal.
                System.Threading.Volatile.Read(ref _QbdCloseTimer)?.Change(-1, -1);
            }
            catch (System.ObjectDisposedException)
            {
            }
        }

		#endregion

		#region Sage 50

		/// <summary>
		/// Runs as stop background work. A 64-bit process returns after one informational log
		/// entry. A 32-bit process closes through the broker, whose exceptions propagate to the
		/// stop work.
		/// </summary>
		private void CloseSage50CleanlyAsync()
		{
            if (System.Environment.Is64BitProcess)
            {
                // Sage 50 US has no 64-bit SDK, so a 64-bit service never
                // holds an open Sage 50 session.
                WriteLogEntry(
                    @"Sage 50 clean-shutdown step skipped: this is the 64-bit Integration Service, which cannot load the 32-bit Sage 50 US SDK and so never holds an open Sage 50 session. Nothing to close.",
                    System.Diagnostics.EventLogEntryType.Information);
                return;
            }

            CloseSage50CleanlyViaBroker();
        }

        /// <summary>
        /// NoInlining keeps this method compiled on its own, so the Sage 50 types it references are
        /// loaded only when the 32-bit branch calls it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CloseSage50CleanlyViaBroker()
        {
            using (new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.UserInterfaceControl())
            {
                Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.UserInterfaceControl.CloseSage50Cleanly(System.Array.Empty<int>());
            }
        }

        #endregion

        #region OS events

        /// <summary>
        /// Every event is logged as a warning. Low battery, query-suspend and suspend set
        /// PowerPause, and any other status clears it. Returning true accepts the event, including
        /// a query-suspend.
        /// </summary>
        protected override bool OnPowerEvent(System.ServiceProcess.PowerBroadcastStatus powerStatus)
		{
			WriteLogEntry("OnPowerEvent: PowerBroadcastStatus." + powerStatus.ToString(), System.Diagnostics.EventLogEntryType.Warning);

			if (powerStatus == System.ServiceProcess.PowerBroadcastStatus.BatteryLow ||
				powerStatus == System.ServiceProcess.PowerBroadcastStatus.QuerySuspend ||
				powerStatus == System.ServiceProcess.PowerBroadcastStatus.Suspend)
			{
				lock(ServiceThreadLock)
				{
					PowerPause = true;
				}
			}
			else
			{
				lock (ServiceThreadLock)
				{
					PowerPause = false;		// Required for both SUSPEND (which does not send the resume event) and RESUMESUSPEND/RESUMEAUTOMATIC
				}
			}
            return true;
		}

        #endregion

        #region Threading

        protected override void OnShutdown()
		{
            // Shutdown offers no chance to request extra time, so false is passed.
            StopService(false);
		}

		/// <summary>
		/// True once stop has cleared ServiceStarted, or before a start has set it.
		/// </summary>
		private bool IsAborted
		{
			get
			{
				lock(ServiceThreadLock)
				{
					return !ServiceStarted;
				}
			}
		}

		/// <summary>
		/// Returns at once when not paused or when aborted. While paused it rechecks every 5
		/// seconds, so a paused worker resumes up to 5 seconds after the resume event.
		/// </summary>
		private void CheckForPauseEvent()
		{
            while (true)
			{
				if (IsAborted)
				{
					return;
				}

                bool cpause = false;

                lock (ServiceThreadLock)
				{
					if (PowerPause)
					{
						cpause = true;
					}
				}

                if (!cpause)
				{
                    return;		// Continue executing
				}

                System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(5));	// Loop back and check for pause events after a short delay
			}
		}

		/// <summary>
		/// Task thread loop. Each pass checks abort and pause, consults the license gate and proves
		/// the schema. It deletes expired completed tasks once a minute, then loads and runs at
		/// most one task. It sleeps 50 ms after a task and 500 ms when none was found or an error
		/// escaped. The outer catch logs anything that escapes the loop, which then ends.
		/// </summary>
		private void TaskMethod()
		{
			try
			{
                System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();

                while (true)
				{
					if (IsAborted)
					{
						return;
					}

					CheckForPauseEvent();

                    // Licensing: task processing is suspended while the license
                    // does not permit work.
                    try
                    {
                        // While the gate refuses, the thread rechecks every 60 seconds.
                        if (!_licenseGate.ShouldProcessWork())
                        {
                            System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(60));
                            continue;
                        }
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        // A database error from the gate waits in TestSqlSchema until the database
                        // answers; false there means a stop began.
                        if (!TestSqlSchema())
                        {
                            return;       // The service was stopped while connectivity was unavailable
                        }
                        continue;
                    }
                    catch (System.Exception ex)
                    {
                        // Other gate errors are logged and retried after 500 ms.
                        WriteTaskMethodExceptionLogEntry(ex);
                        System.Threading.Thread.Sleep(System.TimeSpan.FromMilliseconds(500));
                        continue;
                    }

					// Verify that the SQL schema is correct
					if (!TestSqlSchema())
					{
						return;				// The service was stopped
					}

					try
					{
						// Runs at most once a minute. A failed deletion is ignored and tried again
						// a minute later.
						if (timer.Elapsed >= System.TimeSpan.FromMinutes(1))
						{
							timer.Restart();
							// ignore errors here
							try
							{
								Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTaskCollection.DeleteExpired(true, BusinessObjects.IntegrationServiceTask.CompleteTaskExpiration);
							}
							catch
							{
							}
						}

						// Exceptions here, such as a failure to record a parked result, reach the
						// catches below, and the pass is retried.
						Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task = CheckForTask();
						if (task != null)
						{
							// Will throw an exception on error
							try
							{
								DoTask(task);
							}
							catch (System.Runtime.InteropServices.COMException qbdException)
							{
								// Errors that the session-fault handling marked as already
								// reported are not logged again.
								if (!QuickBooksDesktopSessionFault.IsAlreadyReported(qbdException))
                                {
                                    WriteTaskMethodExceptionLogEntry(qbdException);
                                }
								// A COM fault that the session-fault handling has not already
								// consumed can leave the QuickBooks Desktop connection unusable;
								// a fresh process is the only way to clear it
								if (!QuickBooksDesktopSessionFault.IsHandledSessionFault(qbdException))
								{
									// Runs only for a COM exception the session-fault handling has
									// not marked as handled. Restarts happen no more often than
									// RestartForQuickBooksDesktop's throttle allows.
									RestartThisServiceIfAppropriate(task);
								}
								// Rethrown to the outer catch of this pass, which sleeps 500 ms
								// before the next pass.
								throw;
							}
							catch (System.Exception ex)
							{
								// DoTask's finally block has already tried to save the task as
								// incomplete; this only logs.
								if (!QuickBooksDesktopSessionFault.IsAlreadyReported(ex))
								{
									WriteTaskMethodExceptionLogEntry(ex);
								}
								// Ignore this error since DoTask has its own error
								// logging mechanism
							}
						}

						// The 500 ms idle poll keeps an empty queue cheap, and the 50 ms pause
						// after a task lets a backlog drain quickly.
						if (task == null)
						{
							// If there was no task then wait longer before checking
							System.Threading.Thread.Sleep(System.TimeSpan.FromMilliseconds(500));
						}
						else
						{
							System.Threading.Thread.Sleep(System.TimeSpan.FromMilliseconds(50));
						}
					}
					catch (System.Data.SqlClient.SqlException)
					{
						// Ignore
					}
					catch
					{
						// Any other error from the pass waits 500 ms. A SqlException above loops
						// at once, and the next pass waits in TestSqlSchema.
						System.Threading.Thread.Sleep(System.TimeSpan.FromMilliseconds(500));
						// Ignore
					}
				}
			}
			catch (System.Exception ex)
			{
				WriteTaskMethodExceptionLogEntry(ex);
			}
		}

		private void RestartThisServiceIfAppropriate(Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task)
		{
			// Acts only for a QuickBooks Desktop task with a connection in the slot. It holds the
			// slot lock so the connection cannot change while its restart timestamp is checked.
			if (task != null &&
				task.UpToIntegrationApplicationByIntegrationApplicationId.ApplicationEnum ==
					BusinessObjects.IntegrationApplication.ApplicationType.QuickBooksDesktop)
			{
				lock(_currentQbdLockObject)
				{
					if (_currentQbd != null)
					{
						RestartForQuickBooksDesktop(_currentQbd);
					}
				}
			}
		}

		private void RestartForQuickBooksDesktop(Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop qbd)
		{
            // Guarded against stop both before and after the throttle check, because
            // RestartService is asked to restart this very service.
            // QuickBooksDesktopHungOpen.RestartAllowed limits how often a connection-related
            // restart can happen.
            if (IsAborted || System.Threading.Volatile.Read(ref _stopStarted) != 0)
            {
                return;
            }
			// Restart only if enough time has passed since the last restart for QBD. This is a safety measure to prevent an infinite restart loop
			if (QuickBooksDesktopHungOpen.RestartAllowed(
                qbd.LastConnectionRelatedServiceRestartTimeUtc, System.DateTime.UtcNow))
			{
				// The timestamp is recorded before the restart request, so the throttle sees it
				// even if the restart does not complete.
				qbd.LastConnectionRelatedServiceRestartTimeUtc = System.DateTime.UtcNow;
                if (IsAborted || System.Threading.Volatile.Read(ref _stopStarted) != 0)
                {
                    return;
                }
                Dravobex.ContentCentral.BusinessObjects.ServiceRestartUtility.RestartService("Dravobex Content Central Integration Service", "Restarting Content Central Integration Service to assist in QuickBooks Desktop connection.", WriteLogEntry);
			}
		}

		#endregion

		/// <summary>
		/// Records any parked export result first, then loads the top incomplete task for this
		/// owner. Null means there is nothing to do.
		/// </summary>
		private Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask CheckForTask()
		{
			// A completed export whose result could not be saved is recorded
            // first, so it is never picked up and sent again.
            Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask parkedResult = _exportWithUnrecordedResult;
            if (parkedResult != null)
            {
                new Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTaskCollection()
                    .RecordCompletedExport(parkedResult.Id.Value, _exportTaskOwnerInstanceId, parkedResult.TaskEnum, parkedResult.TaskResult);
                // Cleared only after RecordCompletedExport returned. A failed record leaves the
                // field set, no new task is loaded, and the next pass tries again.
                _exportWithUnrecordedResult = null;
            }

			var task = new Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask();
            // Passed to LoadTopNotComplete so it can leave out integrations the pacer is still
            // deferring.
            System.Collections.Generic.IReadOnlyCollection<System.Guid> deferredIntegrationIds =
                _qbdReconnectPacer.GetDeferredIntegrations(QbdPacerNow());
            if (!task.LoadTopNotComplete(_exportTaskOwnerInstanceId, deferredIntegrationIds))
            {
                task = null;
            }
            return task;
		}

		/// <summary>
		/// Runs one task and persists its outcome. It returns without saving when the task belongs
		/// to another owner or when TestSqlSchema reports a stop. Otherwise it dispatches by
		/// application type. The finally block sets TaskComplete (true on success, false on error,
		/// skipped for a deleted task) and saves, parking a produced export result in memory if the
		/// save fails.
		/// </summary>
		private void DoTask(Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task)
		{
            if (!Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.CanProcessForOwner(
                task.TaskEnum, task.OwnerInstanceId, _exportTaskOwnerInstanceId))
            {
                return;
            }

			// Verify that the SQL schema is correct
			if (!TestSqlSchema())
			{
				return;				// The service was stopped
			}

			bool WrapUpError = false;

			try
			{
				// Example: a task created earlier than now minus IncompleteTaskExpiration counts
				// as potentially expired, and each handler decides which of those it deletes.
				bool isPotentiallyExpired = task.CreatedUtc < System.DateTime.UtcNow.Subtract(BusinessObjects.IntegrationServiceTask.IncompleteTaskExpiration);

                // Any other application type matches no case, so the finally block marks the task
                // complete with its result unchanged.
                switch (task.UpToIntegrationApplicationByIntegrationApplicationId.ApplicationEnum)
				{
					case BusinessObjects.IntegrationApplication.ApplicationType.QuickBooksDesktop:
						HandleQuickBooksDesktopTask(task, isPotentiallyExpired);
						break;
					case BusinessObjects.IntegrationApplication.ApplicationType.Sage50:
						HandleSage50Task(task, isPotentiallyExpired);
						break;
					case BusinessObjects.IntegrationApplication.ApplicationType.Sage50Canada:
						HandleSage50CanadaTask(task, isPotentiallyExpired);
						break;
				}
			}
			catch
			{
				// The error is rethrown after the finally block saves the task as incomplete, so
				// TaskMethod can log it.
				WrapUpError = true;
				throw;
			}
			finally
			{
				// A task deleted by a handler is saved as a deletion, not marked complete.
				if (task.es.RowState != System.Data.DataRowState.Deleted)
				{
					// True whenever no exception escaped the handler, including when a handler
					// wrote no result.
					task.TaskComplete = !WrapUpError;
				}

				try
				{
					// A failed save is swallowed here; the block below only keeps export results.
					task.Save();
				}
				catch
				{
                    // Remember a completed export result in memory so that
                    // CheckForTask records it once the database is writable,
                    // rather than sending the export again.
					if (!WrapUpError && task.es.RowState != System.Data.DataRowState.Deleted &&
                        task.Id.HasValue &&
                        Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.IsExportTask(task.TaskEnum) &&
						!System.String.IsNullOrEmpty(task.TaskResult))
					{
						// Parked only for a successful export that has an id and a non-empty
						// result. CheckForTask then records it later, instead of the task being
						// picked up and exported again.
						_exportWithUnrecordedResult = task;
						WriteLogEntry("The Integration Service could not save a completed export result. It will retry saving the result without sending the export again.", System.Diagnostics.EventLogEntryType.Warning);
					}
				}
			}
		}

		/// <summary>
		/// Holds the slot while running one QuickBooks Desktop task. It reuses the connection if it
		/// belongs to this integration, otherwise closes the old one and creates a new one. It
		/// marks the connection in use, runs the task by type and records success with the pacer.
		/// Session faults are classified and may discard the connection, and the finally block
		/// releases the slot and re-arms the idle timer.
		/// </summary>
		private void HandleQuickBooksDesktopTask(Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task, bool isPotentiallyExpired)
		{
			System.Guid integrationApplicationId = task.IntegrationApplicationId.Value;
			Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop qbd = null;
            bool taskAffinitySucceeded = false;
			bool createdForTask = false;
			Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy proxy = null;
            // Published before any connection work, so the timer and the hung-open rescue can tell
            // an export from other work.
            System.Threading.Volatile.Write(ref _qbdTaskInProgress,
                Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.IsExportTask(task.TaskEnum) ? QbdExportTask : QbdOtherTask);
			try
			{
				// This application isn't supposed to see these
				if (isPotentiallyExpired &&
					System.Linq.Enumerable.Contains(
					BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop.DeletableExpiredTasks, task.TaskEnum))
				{
					// A deleted task returns early, and the finally block still clears the
					// in-progress state and re-arms the timer.
					task.MarkAsDeleted();
					return;
				}

				// Find or create a connection under the slot lock, so the close timer
				// cannot dispose a connection that a task is busy using
				lock(_currentQbdLockObject)
				{
					if (_currentQbd != null)
					{
						if (_currentQbd.IntegrationApp.Id == task.IntegrationApplicationId.Value)
						{
							// Disarmed under the slot lock so the timer cannot close a connection
							// the task is about to use.
							CancelQbwConnectionCloseTimer();
							qbd = _currentQbd;
						}
						else
						{
							// Different application, close before opening a new one
							CloseQuickBooksDesktop();
						}
					}

					if (qbd == null)
					{
						// The new connection carries the hung-open rescue for
						// this integration.
						qbd = CreateCurrentQuickBooksDesktop(task);
						createdForTask = true;
					}

                    // Snapshot this connection's state while still holding
                    // the lock.
                    taskAffinitySucceeded = _currentQbdHasSucceeded;
					// From here until the finally block, explicit closes wait and the timer path
					// does not close.
					_qbdConnectionInUse = true;
				}
				proxy = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy(task.IntegrationApplicationId.Value);

				bool taskSucceeded = false;

				switch(task.TaskEnum)
				{
					case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.TestConnection:
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ConnectionTestRequest connectionTestRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ConnectionTestRequest>(task.TaskRequest);
						if (connectionTestRequest != null)
						{
							if (!System.String.IsNullOrEmpty(connectionTestRequest.Token))
							{
								// Example: a request stamped 25 seconds ago is skipped with no
								// result, while one stamped 10 seconds ago runs.
								if (connectionTestRequest.RequestTimeUtc > System.DateTime.UtcNow.Subtract(System.TimeSpan.FromSeconds(20)))      // So that requests that sit for a very long time due to a blockage don't take place (the user may have given up by then)
								{
									Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ConnectionTestResponse response = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ConnectionTestResponse();
									try
									{
										try
										{
											qbd.TestConnection();
											response.TestSucceeded = true;
										}
										catch (System.Exception ex)
										{
											response.TestSucceeded = false;
											response.TestMessage = ex.Message;
                                            // A session fault that discards the connection gets
                                            // exactly one retry on a fresh connection.
											QuickBooksDesktopFaultDecision decision =
                                                DecideQuickBooksDesktopFault(task, ex, false,
                                                QuickBooksDesktopFaultPolicy.SessionState(createdForTask, taskAffinitySucceeded));
                                            if (decision.IsSessionFault)
                                            {
                                                // Retries only when the connection is being
                                                // discarded and either it had served a task before
                                                // or the fault indicates an unknown session. A
                                                // connection created for this task that hits an
                                                // ordinary session fault is not retried.
                                                bool retry = decision.DiscardSession &&
                                                    (taskAffinitySucceeded || QuickBooksDesktopSessionFault.IsUnknownSessionAnywhere(ex));
												HandleQuickBooksDesktopSessionFault(integrationApplicationId, qbd, ex, decision, true);
												taskAffinitySucceeded = false;
												if (decision.DiscardSession)
												{
													qbd = null;
												}
												if (retry)
												{
													lock(_currentQbdLockObject)
													{
														// The replacement goes into the slot under its lock;
														// creation throws if a stop has begun.
														qbd = CreateCurrentQuickBooksDesktop(task);
													}
													try
													{
														qbd.TestConnection();
														response.TestSucceeded = true;
														response.TestMessage = null;
													}
													catch (System.Exception ex2)
													{
														response.TestMessage = ex2.Message;
														// The retry is classified as a fresh session, and a
														// second session fault gets no further retry.
														QuickBooksDesktopFaultDecision retryDecision =
                                                            DecideQuickBooksDesktopFault(task, ex2, false,
                                                            QuickBooksDesktopSessionState.Fresh);
														if (retryDecision.IsSessionFault)
														{
															HandleQuickBooksDesktopSessionFault(integrationApplicationId, qbd, ex2, retryDecision, true);
															if (retryDecision.DiscardSession)
															{
																qbd = null;
															}
														}
													}
												}
											}
											else if (ex is System.Runtime.InteropServices.COMException)
											{
												// Handle this one in another location
												throw;                  // Must re-throw to handle this in another location
											}
										}
									}
									finally
									{
										// Continue processing even if request couldn't be answered
										response.Token = connectionTestRequest.Token;
										// The result is written even if the test threw, so a
										// waiting caller gets an answer carrying its token.
										task.TaskResult = proxy.GetObjectAsXml(response);
									}

									taskSucceeded = response.TestSucceeded;
								}
							}
						}
						break;
					}
					case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.RetrieveListData:
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.RetrieveListDataRequest retrieveListDataRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.RetrieveListDataRequest>(task.TaskRequest);
						if (retrieveListDataRequest != null)
						{
							// An exception from the connection propagates to the outer catch for
							// session-fault classification.
							string[] results = qbd.GetList(retrieveListDataRequest.ResourceName, retrieveListDataRequest.ResourceField, retrieveListDataRequest.MaxToReturn, retrieveListDataRequest.Filter, retrieveListDataRequest.UseContainsStyleMatching);

							task.TaskResult = proxy.GetObjectAsXml(
								new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.RetrieveListDataResponse
								{
									ListData = results
								}
							);
						}
						break;
					}
					case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.PerformLookup:
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.PerformLookupRequest performLookupRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.PerformLookupRequest>(task.TaskRequest);
						if (performLookupRequest != null)
						{
							System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> lookupResults = qbd.GetLookupResults(performLookupRequest.ResourceName, Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.Entry_String_String.ConvertListToDictionary(performLookupRequest.MatchPropertyNamesAndValues), Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.Entry_String_OperatorType.ConvertListToDictionary(performLookupRequest.ComparisonOperatorsByMatchPropertyName), performLookupRequest.ReturnPropertyNames, performLookupRequest.MaxToReturn);

							System.Collections.Generic.List<System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.Entry_String_String>> lookupResultsAsList = new System.Collections.Generic.List<System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.Entry_String_String>>();
							foreach(System.Collections.Generic.Dictionary<string, string> lookupResult in lookupResults)
							{
								lookupResultsAsList.Add(Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.Entry_String_String.GetListFromDictionary(lookupResult));
							}

							task.TaskResult = proxy.GetObjectAsXml(
								new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.PerformLookupResponse
								{
									LookupResults = lookupResultsAsList
								}
							);
						}
						break;
					}
					case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedBill:
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedBillRequest exportSingleExpenseAccountBasedBillRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedBillRequest>(task.TaskRequest);
						if (exportSingleExpenseAccountBasedBillRequest != null)
						{
							string statusMessage = null;
							int result = -1;

							// ExportTab chooses the line kind. Null, empty or "Expenses" exports
							// expense lines and "Items" exports item lines. Any other value leaves
							// status code -1 with no message, which is still serialized as the
							// result.
							if (System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ExportTab) ||
								exportSingleExpenseAccountBasedBillRequest.ExportTab == "Expenses")
							{
								// Each single value is wrapped in a one-element list, and an empty
								// optional string becomes a null list instead of a list holding an
								// empty string.
								result = qbd.ExportAccountBasedBillAndReturnStatusCode
								(
									out statusMessage,
									exportSingleExpenseAccountBasedBillRequest.VendorName,
									new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.Account },
									new System.Collections.Generic.List<double>() { exportSingleExpenseAccountBasedBillRequest.TotalAmount },
									exportSingleExpenseAccountBasedBillRequest.BillNumber,
									exportSingleExpenseAccountBasedBillRequest.BillDate,
									exportSingleExpenseAccountBasedBillRequest.DueDate,
									exportSingleExpenseAccountBasedBillRequest.Terms,
									exportSingleExpenseAccountBasedBillRequest.SalesTaxCodeReference,
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.Description) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.Description }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ClassReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.ClassReference }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.CustomerReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.CustomerReference }),
									(System.Collections.Generic.List<string>)null,
									exportSingleExpenseAccountBasedBillRequest.Memo
								);
							}
							else if (exportSingleExpenseAccountBasedBillRequest.ExportTab == "Items")
							{
								result = qbd.ExportItemLineAccountBasedBillAndReturnStatusCode
								(
									out statusMessage,
									exportSingleExpenseAccountBasedBillRequest.VendorName,
									new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.Account },
									new System.Collections.Generic.List<double>() { exportSingleExpenseAccountBasedBillRequest.TotalAmount },
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ItemRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.ItemRef }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.InventorySiteRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.InventorySiteRef }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.InventorySiteLocationRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.InventorySiteLocationRef }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.UnitOfMeasure) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.UnitOfMeasure }),
									new System.Collections.Generic.List<int>() { exportSingleExpenseAccountBasedBillRequest.Quantity },
									new System.Collections.Generic.List<double>() { exportSingleExpenseAccountBasedBillRequest.Cost },
									new System.Collections.Generic.List<double>() { exportSingleExpenseAccountBasedBillRequest.Amount },
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.Description) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.Description }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ClassReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.ClassReference }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.CustomerReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.CustomerReference }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.OverrideItemAccountRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.OverrideItemAccountRef }),
									exportSingleExpenseAccountBasedBillRequest.BillNumber,
									exportSingleExpenseAccountBasedBillRequest.BillDate,
									exportSingleExpenseAccountBasedBillRequest.DueDate,
									exportSingleExpenseAccountBasedBillRequest.Terms,
									exportSingleExpenseAccountBasedBillRequest.SalesTaxCodeReference,
									(System.Collections.Generic.List<string>)null,
									exportSingleExpenseAccountBasedBillRequest.Memo
								);
							}

							task.TaskResult = proxy.GetObjectAsXml(
								new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedBillResponse
								{
									StatusCode = result,
									StatusMessage = statusMessage
								}
							);
						}
						break;
					}
					case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedBill:
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedBillRequest exportMultiLineAccountBasedBillRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedBillRequest>(task.TaskRequest);
						if (exportMultiLineAccountBasedBillRequest != null)
						{
							string statusMessage = null;
							int result = -1;

							if (System.String.IsNullOrEmpty(exportMultiLineAccountBasedBillRequest.ExportTab) ||
								exportMultiLineAccountBasedBillRequest.ExportTab == "Expenses")
							{
								// Multi-line requests pass their lists directly, without the
								// wrapping the single-line case uses.
								result = qbd.ExportAccountBasedBillAndReturnStatusCode
								(
									out statusMessage,
									exportMultiLineAccountBasedBillRequest.VendorName,
									exportMultiLineAccountBasedBillRequest.Accounts,
									exportMultiLineAccountBasedBillRequest.Amounts,
									exportMultiLineAccountBasedBillRequest.BillNumber,
									exportMultiLineAccountBasedBillRequest.BillDate,
									exportMultiLineAccountBasedBillRequest.DueDate,
									exportMultiLineAccountBasedBillRequest.Terms,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReference,
									exportMultiLineAccountBasedBillRequest.Descriptions,
									exportMultiLineAccountBasedBillRequest.ClassReferences,
									exportMultiLineAccountBasedBillRequest.CustomerReferences,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReferences,
									exportMultiLineAccountBasedBillRequest.Memo
								);
							}
							else if (exportMultiLineAccountBasedBillRequest.ExportTab == "Items")
							{
								result = qbd.ExportItemLineAccountBasedBillAndReturnStatusCode
								(
									out statusMessage,
									exportMultiLineAccountBasedBillRequest.VendorName,
									exportMultiLineAccountBasedBillRequest.Accounts,
									exportMultiLineAccountBasedBillRequest.Amounts,
									exportMultiLineAccountBasedBillRequest.ItemRef,
									exportMultiLineAccountBasedBillRequest.InventorySiteRef,
									exportMultiLineAccountBasedBillRequest.InventorySiteLocationRef,
									exportMultiLineAccountBasedBillRequest.UnitOfMeasure,
									exportMultiLineAccountBasedBillRequest.Quantity,
									exportMultiLineAccountBasedBillRequest.Cost,
									exportMultiLineAccountBasedBillRequest.Amount,
									exportMultiLineAccountBasedBillRequest.Descriptions,
									exportMultiLineAccountBasedBillRequest.ClassReferences,
									exportMultiLineAccountBasedBillRequest.CustomerReferences,
									exportMultiLineAccountBasedBillRequest.OverrideItemAccountRef,
									exportMultiLineAccountBasedBillRequest.BillNumber,
									exportMultiLineAccountBasedBillRequest.BillDate,
									exportMultiLineAccountBasedBillRequest.DueDate,
									exportMultiLineAccountBasedBillRequest.Terms,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReference,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReferences,
									exportMultiLineAccountBasedBillRequest.Memo
								);
							}

							task.TaskResult = proxy.GetObjectAsXml(
								new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedBillResponse
								{
									StatusCode = result,
									StatusMessage = statusMessage
								}
							);
						}
						break;
					}
					case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedCheck:
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedCheckRequest exportSingleExpenseAccountBasedBillRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedCheckRequest>(task.TaskRequest);
						if (exportSingleExpenseAccountBasedBillRequest != null)
						{
							string statusMessage = null;
							int result = -1;

							if (System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ExportTab) ||
								exportSingleExpenseAccountBasedBillRequest.ExportTab == "Expenses")
							{
								result = qbd.ExportAccountBasedCheckAndReturnStatusCode
								(
									out statusMessage,
									exportSingleExpenseAccountBasedBillRequest.BankAccountName,
									new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.AccountName },
									exportSingleExpenseAccountBasedBillRequest.PayeeEntityName,
									new System.Collections.Generic.List<double>() { exportSingleExpenseAccountBasedBillRequest.Amount },
									exportSingleExpenseAccountBasedBillRequest.CheckNumber,
									exportSingleExpenseAccountBasedBillRequest.CheckDate,
									exportSingleExpenseAccountBasedBillRequest.SalesTaxCodeReference,
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.Description) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.Description }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ClassReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.ClassReference }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.CustomerReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.CustomerReference }),
									(System.Collections.Generic.List<string>)null,
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ExpenseMemo) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.ExpenseMemo }),
									exportSingleExpenseAccountBasedBillRequest.Memo
								);
							}
							else if (exportSingleExpenseAccountBasedBillRequest.ExportTab == "Items")
							{
								result = qbd.ExportItemLineAccountBasedCheckAndReturnStatusCode
								(
									out statusMessage,
									exportSingleExpenseAccountBasedBillRequest.BankAccountName,
									exportSingleExpenseAccountBasedBillRequest.PayeeEntityName,
									new System.Collections.Generic.List<double>() { exportSingleExpenseAccountBasedBillRequest.Amount },
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ItemRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.ItemRef }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.InventorySiteRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.InventorySiteRef }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.InventorySiteLocationRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.InventorySiteLocationRef }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.UnitOfMeasure) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.UnitOfMeasure }),
									new System.Collections.Generic.List<int>() { exportSingleExpenseAccountBasedBillRequest.Quantity },
									new System.Collections.Generic.List<double>() { exportSingleExpenseAccountBasedBillRequest.Cost },
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.Description) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.Description }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.ClassReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.ClassReference }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.CustomerReference) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.CustomerReference }),
									(System.String.IsNullOrEmpty(exportSingleExpenseAccountBasedBillRequest.OverrideItemAccountRef) ? (System.Collections.Generic.List<string>)null : new System.Collections.Generic.List<string>() { exportSingleExpenseAccountBasedBillRequest.OverrideItemAccountRef }),
									exportSingleExpenseAccountBasedBillRequest.CheckNumber,
									exportSingleExpenseAccountBasedBillRequest.CheckDate,
									exportSingleExpenseAccountBasedBillRequest.SalesTaxCodeReference,
									(System.Collections.Generic.List<string>)null,
									exportSingleExpenseAccountBasedBillRequest.Memo
								);
							}

							task.TaskResult = proxy.GetObjectAsXml(
								new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedCheckResponse
								{
									StatusCode = result,
									StatusMessage = statusMessage
								}
							);
						}
						break;
					}
					case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedCheck:
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedCheckRequest exportMultiLineAccountBasedBillRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedCheckRequest>(task.TaskRequest);
						if (exportMultiLineAccountBasedBillRequest != null)
						{
							string statusMessage = null;
							int result = -1;

							if (System.String.IsNullOrEmpty(exportMultiLineAccountBasedBillRequest.ExportTab) ||
								exportMultiLineAccountBasedBillRequest.ExportTab == "Expenses")
							{
								result = qbd.ExportAccountBasedCheckAndReturnStatusCode
								(
									out statusMessage,
									exportMultiLineAccountBasedBillRequest.BankAccountName,
									exportMultiLineAccountBasedBillRequest.AccountNames,
									exportMultiLineAccountBasedBillRequest.PayeeEntityName,
									exportMultiLineAccountBasedBillRequest.Amount,
									exportMultiLineAccountBasedBillRequest.CheckNumber,
									exportMultiLineAccountBasedBillRequest.CheckDate,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReference,
									exportMultiLineAccountBasedBillRequest.Descriptions,
									exportMultiLineAccountBasedBillRequest.ClassReferences,
									exportMultiLineAccountBasedBillRequest.CustomerReferences,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReferences,
									exportMultiLineAccountBasedBillRequest.ExpenseMemos,
									exportMultiLineAccountBasedBillRequest.Memo);
							}
							else if (exportMultiLineAccountBasedBillRequest.ExportTab == "Items")
							{
								result = qbd.ExportItemLineAccountBasedCheckAndReturnStatusCode
								(
									out statusMessage,
									exportMultiLineAccountBasedBillRequest.BankAccountName,
									exportMultiLineAccountBasedBillRequest.PayeeEntityName,
									exportMultiLineAccountBasedBillRequest.Amount,
									exportMultiLineAccountBasedBillRequest.ItemRef,
									exportMultiLineAccountBasedBillRequest.InventorySiteRef,
									exportMultiLineAccountBasedBillRequest.InventorySiteLocationRef,
									exportMultiLineAccountBasedBillRequest.UnitOfMeasure,
									exportMultiLineAccountBasedBillRequest.Quantity,
									exportMultiLineAccountBasedBillRequest.Cost,
									exportMultiLineAccountBasedBillRequest.Descriptions,
									exportMultiLineAccountBasedBillRequest.ClassReferences,
									exportMultiLineAccountBasedBillRequest.CustomerReferences,
									exportMultiLineAccountBasedBillRequest.OverrideItemAccountRef,
									exportMultiLineAccountBasedBillRequest.CheckNumber,
									exportMultiLineAccountBasedBillRequest.CheckDate,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReference,
									exportMultiLineAccountBasedBillRequest.SalesTaxCodeReferences,
									exportMultiLineAccountBasedBillRequest.Memo
								);
							}

							task.TaskResult = proxy.GetObjectAsXml(
								new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedCheckResponse
								{
									StatusCode = result,
									StatusMessage = statusMessage
								}
							);
						}
						break;
					}
				}

                // A connection test succeeds by its test flag; other types succeed when they
                // produced a non-empty result. Example: a request that deserializes to null writes
                // no result here, and with an empty TaskResult no success is recorded.
                bool succeeded = task.TaskEnum == Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.TestConnection
                    ? taskSucceeded
                    : !System.String.IsNullOrEmpty(task.TaskResult);
                if (qbd != null && succeeded)
                {
                    // Skipped when a session fault discarded the connection, leaving qbd null.
                    RecordQuickBooksDesktopSuccess(integrationApplicationId, qbd);
                }
			}
            catch (System.Exception ex)
            {
                // Without a connection there is no session fault to classify.
                QuickBooksDesktopFaultDecision decision = qbd != null
                    ? DecideQuickBooksDesktopFault(task, ex,
                        Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.IsExportTask(task.TaskEnum),
                        QuickBooksDesktopFaultPolicy.SessionState(createdForTask, taskAffinitySucceeded))
                    : default;
                // A non-session fault is rethrown, and DoTask saves the task as incomplete.
                if (!decision.IsSessionFault)
				{
					throw;
				}
				HandleQuickBooksDesktopSessionFault(integrationApplicationId, qbd, ex, decision, false);
                // A retryable fault leaves the task incomplete, so a later poll may run it again.
                if (decision.RetryAllowed)
                {
                    // Re-throw so the task is retried.
					throw;
                }
                // Finalize the export so no later poll of this task can replay it.
                try
                {
                    // Logs the task id and type with the fault description. The detailed exception
                    // is written only if nothing logged it yet.
                    WriteLogEntry(string.Format(
                        "QuickBooks Desktop export task {0} ({1}) may or may not have been recorded in QuickBooks and was not retried: {2}",
                        task.Id, task.TaskEnum, QuickBooksDesktopSessionFault.Describe(ex)),
                        System.Diagnostics.EventLogEntryType.Warning);
                    if (!QuickBooksDesktopSessionFault.IsAlreadyReported(ex))
                    {
                        WriteTaskMethodExceptionLogEntry(ex);
                    }
                }
                catch
                {
                    // Never let logging stop cleanup or the outage pacer.
                }
                // Writes status -1 with the outcome-unknown message, so the result is non-empty
                // and DoTask marks the task complete instead of running it again. A new proxy is
                // built if the fault came before one existed.
                CompleteExportWithResult(task, proxy ?? new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy(integrationApplicationId), decision.OutcomeUnknownMessage);
			}
			finally
			{
                // Runs on every exit: clears the task kind, releases the slot and arms the idle
                // timer, which does nothing once a stop has begun.
                System.Threading.Volatile.Write(ref _qbdTaskInProgress, QbdNoTask);

				lock(_currentQbdLockObject)
				{
					_qbdConnectionInUse = false;
				}
                ScheduleOrRestartQbwConnectionCloseTimer();
            }
		}

        /// <summary>
        /// Builds a failed response of the matching export type with status -1 and the given
        /// message. Task types other than these four exports leave TaskResult unchanged.
        /// </summary>
        private static void CompleteExportWithResult(
            Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task,
            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy proxy,
            string message)
        {
            switch (task.TaskEnum)
            {
                case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedBill:
                    task.TaskResult = proxy.GetObjectAsXml(
                        new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedBillResponse
                        {
                            StatusCode = -1,
                            StatusMessage = message
                        });
                    break;
                case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedBill:
                    task.TaskResult = proxy.GetObjectAsXml(
                        new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedBillResponse
                        {
                            StatusCode = -1,
                            StatusMessage = message
                        });
                    break;
                case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedCheck:
                    task.TaskResult = proxy.GetObjectAsXml(
                        new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportSingleExpenseAccountBasedCheckResponse
                        {
                            StatusCode = -1,
                            StatusMessage = message
                        });
                    break;
                case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedCheck:
                    task.TaskResult = proxy.GetObjectAsXml(
                        new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ExportMultiLineAccountBasedCheckResponse
                        {
                            StatusCode = -1,
                            StatusMessage = message
                        });
                    break;
            }
        }

        private Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop CreateCurrentQuickBooksDesktop(Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task)
		{
			// Callers hold _currentQbdLockObject. Refuses to open a connection once a stop has
			// begun, throwing an exception already marked reported so the task loop does not log
			// it again. The new connection replaces the slot's value and starts with no recorded
			// success.
			if (IsAborted || System.Threading.Volatile.Read(ref _stopStarted) != 0)
			{
                throw IntegrationServiceStopping();
			}

            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop created = null;
            // created is declared before the constructor call so the rescue callback captures the
            // variable. Had the callback run before the assignment it would see null, and the
            // rescue returns for a null connection.
            created = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop(
                task.IntegrationApplicationId.Value,
                openNumber => RescueHungQuickBooksDesktopOpen(created, openNumber));
            _currentQbd = created;
			_currentQbdHasSucceeded = false;
			return _currentQbd;
		}

        // Rescues a QuickBooks Desktop open that stops answering: after a bounded wait
        // that respects the restart throttle (and, for non-export tasks, the interval
        // since the last connection-related restart), this service is restarted.
        private void RescueHungQuickBooksDesktopOpen(
            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop opening,
            int openNumber)
        {
            try
            {
                System.DateTime? lastRestartUtc = null;
                try { lastRestartUtc = opening?.LastConnectionRelatedServiceRestartTimeUtc; } catch { }
                // Export and no-task opens get no safety delay; other tasks wait until a
                // connection-related restart is allowed again. The larger of that and the throttle
                // delay wins. Example: 3 minutes until allowed and 1 minute of throttle gives a
                // 3-minute wait.
                System.TimeSpan safetyDelay =
                    System.Threading.Volatile.Read(ref _qbdTaskInProgress) != QbdOtherTask
                        ? System.TimeSpan.Zero
                        : QuickBooksDesktopHungOpen.TimeUntilRestartAllowed(lastRestartUtc, System.DateTime.UtcNow);
                System.TimeSpan cadenceDelay = QuickBooksDesktopHungOpen.TimeUntilThrottleAllows(lastRestartUtc, System.DateTime.UtcNow);
                if (cadenceDelay > safetyDelay)
                {
                    safetyDelay = cadenceDelay;
                }
                if (safetyDelay > System.TimeSpan.Zero)
                {
                    bool loggedWait = false;
                    System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
                    // Wait in 1-second slices so a stop or a completed open is noticed promptly
                    while (stopWatch.Elapsed < safetyDelay)
                    {
                        if (IsAborted || System.Threading.Volatile.Read(ref _stopStarted) != 0) return;
                        // Ends the wait when the open completed or a newer open replaced it, since
                        // BeginSessionCount then differs from openNumber.
                        if (opening == null || !opening.IsBeginSessionPending || opening.BeginSessionCount != openNumber)
                        {
                            return;
                        }
                        // Logged once, about a second in, with the remaining seconds rounded up.
                        if (!loggedWait && stopWatch.Elapsed >= System.TimeSpan.FromSeconds(1))
                        {
                            loggedWait = true;
                            try
                            {
                                WriteLogEntry(string.Format(
                                    "A QuickBooks Desktop connection is not answering. A service restart for QuickBooks Desktop was recorded recently, so the service waits up to {0:N0} seconds before it restarts.",
                                    System.Math.Ceiling((safetyDelay - stopWatch.Elapsed).TotalSeconds)),
                                    System.Diagnostics.EventLogEntryType.Warning);
                            }
                            catch
                            {
                            }
                        }
                        System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(1));
                    }
                }
                // Checked again after the wait, because the open may have finished during the last
                // sleep.
                if (opening == null || !opening.IsBeginSessionPending || opening.BeginSessionCount != openNumber)
                {
                    return;
                }
                RestartForHungQuickBooksDesktopOpen(opening, openNumber);
            }
            catch (System.Exception ex)
            {
                try
                {
                    WriteLogEntry(
                        "Rescuing a hung QuickBooks Desktop open failed; type " +
                        ex.GetType().FullName + ".",
                        System.Diagnostics.EventLogEntryType.Warning);
                }
                catch
                {
                }
                // The restart must not depend on this diagnostic path.
                if (opening != null)
                {
                    // Any exception above still ends in a restart attempt, which rechecks the open
                    // and the stop state itself.
                    try { RestartForHungQuickBooksDesktopOpen(opening, openNumber); } catch { }
                }
            }
        }

        private void RestartForHungQuickBooksDesktopOpen(
            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop opening,
            int openNumber)
        {
            // Under the slot lock, rechecks that the same open is still pending and no stop has
            // begun. It then requests a service restart and records the time on the connection,
            // ignoring a failing timestamp write.
            lock (_currentQbdLockObject)
            {
                if (opening == null || !opening.IsBeginSessionPending || opening.BeginSessionCount != openNumber)
                {
                    return;
                }
                if (IsAborted || System.Threading.Volatile.Read(ref _stopStarted) != 0) return;
                Dravobex.ContentCentral.BusinessObjects.ServiceRestartUtility.RestartService(
                    "Dravobex Content Central Integration Service",
                    "Restarting Content Central Integration Service to end a hung QuickBooks Desktop connection.",
                    WriteLogEntry);
                try { opening.LastConnectionRelatedServiceRestartTimeUtc = System.DateTime.UtcNow; } catch { }
            }
        }

		#region QuickBooks Desktop outage pacing

        private QuickBooksDesktopFaultDecision DecideQuickBooksDesktopFault(
            Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task,
            System.Exception exception,
            bool exportMayHaveBeenSent,
            QuickBooksDesktopSessionState session)
        {
            // Combines four inputs into one decision: the exception, whether the pacer considers
            // this integration to be reconnecting now, whether an export may already have been
            // sent, and the session state.
            return QuickBooksDesktopFaultPolicy.Decide(
                exception,
                _qbdReconnectPacer.IsReconnecting(task.IntegrationApplicationId.Value, QbdPacerNow()),
                exportMayHaveBeenSent,
                session);
        }

        /// <summary>
        /// Applies a session-fault decision. It marks the exception handled, and clears success
        /// (and the slot if the decision discards the session) when the slot still holds this
        /// connection. A discarded session is released outside the lock. When the outage should be
        /// recorded, it updates the pacer and logs a first-loss entry or a periodic summary.
        /// </summary>
        private void HandleQuickBooksDesktopSessionFault(
            System.Guid integrationApplicationId,
            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop qbd,
            System.Exception fault,
            QuickBooksDesktopFaultDecision decision,
            bool isConnectionTest)
        {
            // Layers that see this fault later must not handle it a second time.
            QuickBooksDesktopSessionFault.MarkHandledSessionFault(fault);

            lock (_currentQbdLockObject)
            {
                if (ReferenceEquals(_currentQbd, qbd))
                {
                    _currentQbdHasSucceeded = false;
                    // Clear the slot before releasing the session, so the
                    // release runs outside the lock.
                    if (decision.DiscardSession)
                    {
                        _currentQbd = null;
                    }
                }
            }
            if (decision.DiscardSession)
            {
                ReleaseQuickBooksDesktopSession(qbd, decision.CloseRemoteSession);
            }
            if (!decision.RecordOutage)
            {
                return;
            }

            // Connection tests never advance the reconnect wait, even when the decision asks for
            // it.
            QuickBooksDesktopFaultOutcome outcome =
                _qbdReconnectPacer.RecordFault(integrationApplicationId,
                    decision.AdvanceWait && !isConnectionTest,
                    QbdPacerNow());
            // Marked reported so TaskMethod and the outer catches do not log it a second time.
            QuickBooksDesktopSessionFault.MarkAlreadyReported(fault);
            if (outcome.FirstLoss)
            {
                WriteLogEntry(
                    QuickBooksDesktopSessionFault.DescribeLoss(fault),
                    System.Diagnostics.EventLogEntryType.Warning);
            }
            else if (outcome.SummaryDue)
            {
                WriteLogEntry(
                    QuickBooksDesktopSessionFault.DescribeOngoingOutage(
                        outcome.Downtime,
                        outcome.Failures,
                        fault),
                    System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Abandons the session, optionally closing it remotely. An error is logged by type only
        /// and not rethrown, so the release cannot break the caller's cleanup.
        /// </summary>
        private void ReleaseQuickBooksDesktopSession(
            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop qbd,
            bool closeRemoteSession)
        {
            try
            {
                qbd.Abandon(closeRemoteSession);
            }
            catch (System.Exception ex)
            {
                try
                {
                    WriteLogEntry(
                        "Releasing a lost QuickBooks Desktop session failed; type " +
                        ex.GetType().FullName + ".",
                        System.Diagnostics.EventLogEntryType.Warning);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Thrown by CreateCurrentQuickBooksDesktop during a stop. Marking it reported keeps the
        /// task loop from logging it as an error.
        /// </summary>
        private static System.OperationCanceledException IntegrationServiceStopping()
        {
            var exception = new System.OperationCanceledException(
                "The Integration Service is stopping.");
            QuickBooksDesktopSessionFault.MarkAlreadyReported(exception);
            return exception;
        }

        private static System.DateTime QbdPacerNow()
        {
            // Converts stopwatch ticks to TimeSpan ticks of 100 ns. Example: with Frequency
            // 3,000,000 and 3,000,000 elapsed stopwatch ticks, the factor is 10,000,000 /
            // 3,000,000, giving 10,000,000 ticks, one second after the anchor.
            long elapsedTicks = System.Diagnostics.Stopwatch.GetTimestamp() - QbdPacerClockStartTicks;
            double ticksPerStopwatchTick = 10000000.0 / System.Diagnostics.Stopwatch.Frequency;
            return QbdPacerClockStartUtc +
                System.TimeSpan.FromTicks((long)(elapsedTicks * ticksPerStopwatchTick));
        }

        /// <summary>
        /// Marks the slot's connection as proven if it is still current, then reports success to
        /// the pacer. A recovery is logged with downtime and failure count when the outage start is
        /// known, and otherwise with the time since the last failure.
        /// </summary>
        private void RecordQuickBooksDesktopSuccess(
            System.Guid integrationApplicationId,
            Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktop qbd)
        {
            lock (_currentQbdLockObject)
            {
                if (ReferenceEquals(_currentQbd, qbd))
                {
                    _currentQbdHasSucceeded = true;
                }
            }

            QuickBooksDesktopRecovery recovery =
                _qbdReconnectPacer.RecordSuccess(integrationApplicationId, QbdPacerNow());
            if (recovery.Recovered && recovery.EndKnown)
            {
                WriteLogEntry(string.Format(
                    "QuickBooks Desktop connection re-established after {0:N1} minutes and {1} failed attempt(s).",
                    recovery.Downtime.TotalMinutes, recovery.Failures),
                    System.Diagnostics.EventLogEntryType.Information);
            }
            else if (recovery.Recovered)
            {
                WriteLogEntry(string.Format(
                    "QuickBooks Desktop connection is working again. The last failed attempt was {0:N0} minutes ago.",
                    recovery.TimeSinceLastFailure.TotalMinutes),
                    System.Diagnostics.EventLogEntryType.Information);
            }
        }

		#endregion

		#region Sage 50 US

		/// <summary>
		/// Unlike the QuickBooks Desktop handler, this deletes every potentially expired task,
		/// whatever its type. Settings are loaded for the integration before dispatch, and each
		/// request type reads its XML through the Sage 50 proxy.
		/// </summary>
		private void HandleSage50Task(Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task, bool isPotentiallyExpired)
		{
			if (isPotentiallyExpired)
			{
				task.MarkAsDeleted();
				return;
			}

			System.Guid integrationApplicationId = task.IntegrationApplicationId.Value;
			Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy proxy = new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy(integrationApplicationId);
            Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50.Settings settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50.Settings(integrationApplicationId);

			switch(task.TaskEnum)
			{
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.TestConnection:
				{
					Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.ConnectionTestRequest connectionTestRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.ConnectionTestRequest>(task.TaskRequest);
					if (connectionTestRequest != null)
					{
						if (!System.String.IsNullOrEmpty(connectionTestRequest.Token))
						{
							if (connectionTestRequest.RequestTimeUtc > System.DateTime.UtcNow.Subtract(System.TimeSpan.FromSeconds(20)))		// So that requests that sit for a very long time due to a blockage don't take place (the user may have given up by then)
							{
								Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.ConnectionTestResponse response = new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.ConnectionTestResponse();
								try
								{
                                    // Test both API paths (the .NET API, then the
                                    // interop API on an STA thread) and collect
                                    // every error message.
                                    System.Collections.Generic.HashSet<string> errorMessages = new System.Collections.Generic.HashSet<string>();
                                    // Both API paths are tried even if the first fails. The
                                    // HashSet drops a message that both produce, so an identical
                                    // error appears once.
                                    try
                                    {
                                        using (Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50DotNet sage50DotNet = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50DotNet.GetSingleInstance(integrationApplicationId, settings.CompanyName, true, false))
                                            if (sage50DotNet.CompanyAuthorizationPending)
                                            {
                                                errorMessages.Add(Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_Sage50_PleaseOpenSage50AndApproveAccessForContentCentral);
                                            }
                                            else if (!sage50DotNet.CompanyAuthorizationGranted)
                                            {
                                                errorMessages.Add(string.Format(
                                                    Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_Sage50_UnableToAccessSage50CompanyAuthorizationResultFormat,
                                                    sage50DotNet.CompanyAuthorizationResultName));
                                            }
                                    }
                                    catch (System.Exception ex) { errorMessages.Add(ex.Message); }

                                    try
                                    {
                                        // A single-thread STA scheduler hosts the interop call,
                                        // which needs an STA thread.
                                        using (var staScheduler = new Dravobex.ContentCentral.BusinessObjects.StaTaskScheduler(1))
                                        using (System.Threading.Tasks.Task task2 = System.Threading.Tasks.Task.Factory.StartNew(() => {
                                            using (Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50Interop sage50Interop = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50Interop.GetSingleInstance(integrationApplicationId, settings.CompanyName, settings.CompanyUserName, settings.CompanyPassword, true, false)) { }
                                        }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.DenyChildAttach, staScheduler))
                                        {
                                            // Wait rethrows a fault as AggregateException, and the
                                            // catch below records its message.
                                            task2.Wait();
                                            if (task2.IsFaulted) throw task2.Exception;
                                        }
                                    }
                                    catch (System.Exception ex) { errorMessages.Add(ex.Message); }

                                    // Example: one message is thrown as it is. Two messages become
                                    // entries numbered "1) " and "2) ", separated by a blank line.
                                    if (errorMessages.Count == 1) throw new System.Exception(System.String.Join("\r\n\r\n", errorMessages));
                                    if (errorMessages.Count > 1) throw new System.Exception(System.String.Join("\r\n\r\n", System.Linq.Enumerable.Select(errorMessages, (x, i) => (i + 1).ToString() + ") " + x)));

									response.TestSucceeded = true;
								}
								catch (System.Exception ex)
								{
									response.TestSucceeded = false;
									// The mapped-drive notice is appended to every failure
									// message.
									response.TestMessage = ex.Message + "\r\n\r\n" +
										Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_Sage50_Exception_MappedNetworkDrivesNotSupported;
                                    if (ex is System.Runtime.InteropServices.COMException) { throw; }
                                }
								finally
								{
									// Continue processing even if request couldn't be answered
									response.Token = connectionTestRequest.Token;
									task.TaskResult = proxy.GetObjectAsXml(response);
								}
							}
						}
					}
					break;
				}
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.RetrieveListData:
				{
					Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.RetrieveListDataRequest retrieveListDataRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.RetrieveListDataRequest>(task.TaskRequest);
					if (retrieveListDataRequest != null)
					{
						string[] results = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50.GetList(integrationApplicationId, settings, retrieveListDataRequest.ResourceName, retrieveListDataRequest.ResourceField, retrieveListDataRequest.MaxToReturn, retrieveListDataRequest.Filter, retrieveListDataRequest.UseContainsStyleMatching);

						task.TaskResult = proxy.GetObjectAsXml(
							new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.RetrieveListDataResponse
							{
								ListData = results
							}
						);
					}
					break;
				}
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.PerformLookup:
				{
					Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.PerformLookupRequest performLookupRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.PerformLookupRequest>(task.TaskRequest);
					if (performLookupRequest != null)
					{
						System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> lookupResults = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50.GetLookupResults(integrationApplicationId, settings, performLookupRequest.ResourceName, performLookupRequest.MatchEntries, performLookupRequest.ReturnPropertyNames, performLookupRequest.MaxToReturn);

						System.Collections.Generic.List<System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.Entry_String_String>> lookupResultsAsList = new System.Collections.Generic.List<System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.Entry_String_String>>();
						foreach(System.Collections.Generic.Dictionary<string, string> lookupResult in lookupResults)
						{
							lookupResultsAsList.Add(Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.Entry_String_String.GetListFromDictionary(lookupResult));
						}

						task.TaskResult = proxy.GetObjectAsXml(
							new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.PerformLookupResponse
							{
								LookupResults = lookupResultsAsList
							}
						);
					}
					break;
				}
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedBill:
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedBill:
				{
                    // Both bill export types share one path: the request is read inside the STA
                    // task and exported through interop. Any exception, including one from Wait,
                    // becomes Success false with the full exception text.
                    bool success = true;
                    string statusMessage = null;
					try
					{
                        using (var staScheduler = new Dravobex.ContentCentral.BusinessObjects.StaTaskScheduler(1))
                        using (System.Threading.Tasks.Task task2 = System.Threading.Tasks.Task.Factory.StartNew(() => {
                            using (Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50Interop sage50Interop = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50Interop.GetSingleInstance(integrationApplicationId, settings.CompanyName, settings.CompanyUserName, settings.CompanyPassword, true, false))
                            {
                                Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.ExportMultiLineAccountBasedBillRequest exportMultiLineAccountBasedBillRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.ExportMultiLineAccountBasedBillRequest>(task.TaskRequest);
                                if (exportMultiLineAccountBasedBillRequest != null)
                                {
                                    sage50Interop.ExportPurchaseInvoice(
                                        exportMultiLineAccountBasedBillRequest.FieldsAndValues,
                                        exportMultiLineAccountBasedBillRequest.LineItemFieldsAndValues);
                                }
                            }}, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.DenyChildAttach, staScheduler))
                        {
                            task2.Wait();
                        }
					}
					catch (System.Exception ex)
					{
                        success = false;
						// ToString keeps the exception type and stack trace in the stored status
						// message.
						statusMessage = ex.ToString();
					}

					task.TaskResult = proxy.GetObjectAsXml(
						new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.ExportMultiLineAccountBasedBillResponse
						{
							Success = success,
							StatusMessage = statusMessage
						}
					);
                    break;
				}
			}
		}

		#endregion

		#region Sage 50 Canada

		/// <summary>
		/// Like the Sage 50 handler, this deletes every potentially expired task. It then
		/// dispatches by type through the Sage 50 Canada broker, passing values from settings or
		/// the integration id.
		/// </summary>
		private void HandleSage50CanadaTask(Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask task, bool isPotentiallyExpired)
		{
			if (isPotentiallyExpired)
			{
				task.MarkAsDeleted();
				return;
			}

			System.Guid integrationApplicationId = task.IntegrationApplicationId.Value;
			Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy proxy = new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy(integrationApplicationId);
            Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50Canada.Settings settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50Canada.Settings(integrationApplicationId);

			switch(task.TaskEnum)
			{
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.TestConnection:
				{
					Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ConnectionTestRequest connectionTestRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ConnectionTestRequest>(task.TaskRequest);
					if (connectionTestRequest != null)
					{
						if (!System.String.IsNullOrEmpty(connectionTestRequest.Token))
						{
							if (connectionTestRequest.RequestTimeUtc > System.DateTime.UtcNow.Subtract(System.TimeSpan.FromSeconds(20)))		// So that requests that sit for a very long time due to a blockage don't take place (the user may have given up by then)
							{
								Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ConnectionTestResponse response = new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ConnectionTestResponse();
								try
								{
									string statusMessage;
									// The broker reports success and a status message itself; an
									// exception is turned into a failed response.
									response.TestSucceeded = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaBroker.TestConnection(settings.CompanySaiFilePath, settings.CompanyUserName, settings.CompanyPassword, out statusMessage);
									response.TestMessage = statusMessage;
								}
								catch (System.Exception ex)
								{
									response.TestSucceeded = false;
									response.TestMessage = ex.Message;
								}
								finally
								{
									// Continue processing even if request couldn't be answered
									response.Token = connectionTestRequest.Token;
									task.TaskResult = proxy.GetObjectAsXml(response);
								}
							}
						}
					}
					break;
				}
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.RetrieveListData:
				{
					Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.RetrieveListDataRequest retrieveListDataRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.RetrieveListDataRequest>(task.TaskRequest);
					if (retrieveListDataRequest != null)
					{
						string[] results = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaBroker.GetList(settings.CompanyPassword, settings.CompanyUserName, settings.CompanySaiFilePath, retrieveListDataRequest.ResourceName, retrieveListDataRequest.ResourceField, retrieveListDataRequest.MaxToReturn, retrieveListDataRequest.Filter);

						task.TaskResult = proxy.GetObjectAsXml(
							new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.RetrieveListDataResponse
							{
								ListData = results
							}
						);
					}
					break;
				}
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.PerformLookup:
				{
					Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.PerformLookupRequest performLookupRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.PerformLookupRequest>(task.TaskRequest);
					if (performLookupRequest != null)
					{
						System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> lookupResults = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaBroker.PerformLookup(integrationApplicationId, performLookupRequest.ResourceName, performLookupRequest.MatchEntries, performLookupRequest.ReturnPropertyNames, performLookupRequest.MaxToReturn);

						System.Collections.Generic.List<System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.Entry_String_String>> lookupResultsAsList = new System.Collections.Generic.List<System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.Entry_String_String>>();
						foreach(System.Collections.Generic.Dictionary<string, string> lookupResult in lookupResults)
						{
							lookupResultsAsList.Add(Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.Entry_String_String.GetListFromDictionary(lookupResult));
						}

						task.TaskResult = proxy.GetObjectAsXml(
							new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.PerformLookupResponse
							{
								LookupResults = lookupResultsAsList
							}
						);
					}
					break;
				}
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedBill:
				case Dravobex.ContentCentral.BusinessObjects.IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedBill:
				{
                    bool success = true;
                    string statusMessage = null;
					try
					{
						Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ExportAccountBasedBillRequest exportAccountBasedBillRequest = proxy.GetObjectFromXml<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ExportAccountBasedBillRequest>(task.TaskRequest);
						if (exportAccountBasedBillRequest != null)
						{
							// The broker's response supplies the success flag and message; an
							// exception instead stores the full exception text.
							Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ExportMultiLineAccountBasedBillResponse response = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaBroker.ExportAccountBasedBill(integrationApplicationId, exportAccountBasedBillRequest);
                            success = response.Success;
                            statusMessage = response.StatusMessage;
						}
					}
					catch (System.Exception ex)
					{
						success = false;
						statusMessage = ex.ToString();
					}

					task.TaskResult = proxy.GetObjectAsXml(
						new Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ExportMultiLineAccountBasedBillResponse
						{
							Success = success,
							StatusMessage = statusMessage
						}
					);
					break;
				}
			}
		}

		#endregion

		#region Logging

		private void WriteTaskMethodExceptionLogEntry(System.Exception ex)
		{
			// Builds one entry from the localized header, then the exception and each nested inner
			// exception in turn, separated by blank lines, and logs it as an error.
			string error = Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_TaskMethod_Error;
			error += System.Environment.NewLine + System.Environment.NewLine;
			error += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;

			while (ex.InnerException != null)
			{
				ex = ex.InnerException;
				error += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;
			}

			WriteLogEntry(error, System.Diagnostics.EventLogEntryType.Error);
		}

		private void WriteLogEntry(string Message, System.Diagnostics.EventLogEntryType LogType)
		{
            // Serialized by EventLogLock. Any write failure is swallowed, including writes made
            // before InitializeRuntimeCore creates the log.
            lock (EventLogLock)
            {
                try
                {
                    eventLog.WriteEntry(Message, LogType);
                }
                catch
                {
                    // Logging must have no effect on the work generation
                }
            }
		}

		private void WriteLogEntryFromException(System.Exception ex, string summary, System.Diagnostics.EventLogEntryType entryType)
		{
			// Appends the exception's full text after a blank line following the summary.
			summary = summary + System.Environment.NewLine + System.Environment.NewLine;
			summary += ex.ToString();
			WriteLogEntry(summary, entryType);
		}

        /// <summary>
        /// Loops until the schema check passes (true) or a stop begins (false). The first failure
        /// in a streak logs an error, and later ones stay silent. Between tries it sleeps 5
        /// seconds; while power-paused it keeps sleeping in 5-second steps until the pause ends.
        /// Example: a database down for 20 seconds gives one error entry, about four retries and
        /// one recovery entry.
        /// </summary>
        private bool TestSqlSchema()
        {
            while (true)
            {
                if (System.Threading.Volatile.Read(ref _stopStarted) != 0)
                {
                    return false;
                }
                string statusMessage = string.Empty;

                try
                {
                    new Dravobex.ContentCentral.BusinessObjects.DB().TestSQLSchemaVersion(Dravobex.ContentCentral.BusinessObjects.DB.EsDefaultConnectionString);

                    if (!LastSqlTestSucceeded)
                    {
                        // Logged only on the first success after a failure, with the process id.
                        WriteLogEntry(Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_TestSqlSchema_ConnectionEstablished + " ProcessId=" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString(System.Globalization.CultureInfo.InvariantCulture) + ".", System.Diagnostics.EventLogEntryType.Information);
                    }

                    LastSqlTestSucceeded = true;
                    
                    return true;
                }
                catch (Dravobex.ContentCentral.BusinessObjects.DB.SqlSchemaVersionException ssve)
                {
                    // A schema-version mismatch gets the contact-administrator hint, and other
                    // errors get the could-not-connect hint.
                    statusMessage = ssve.Message;
                    statusMessage += System.Environment.NewLine + System.Environment.NewLine;
                    statusMessage += Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_TestSqlSchema_ContactAdministrator;
                }
                catch (System.Exception ex)
                {
                    statusMessage = ex.Message;
                    statusMessage += System.Environment.NewLine + System.Environment.NewLine;
                    statusMessage += Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_TestSqlSchema_CouldNotConnect;
                }


                statusMessage += System.Environment.NewLine + System.Environment.NewLine;
                statusMessage += Dravobex.ContentCentral.IntegrationService.ResourceFiles.LocalizedResources.SR_IntegrationService_TestSqlSchema_PollForConnection;

                if (LastSqlTestSucceeded)
                {
                    WriteLogEntry(statusMessage, System.Diagnostics.EventLogEntryType.Error);
                }

                LastSqlTestSucceeded = false;

                bool cpause = false;

                object ts = ServiceThreadLock;
                lock (ts)
                {
                    // Stop is checked under the lock before sleeping, so a stop during an outage
                    // is noticed within one sleep.
                    if (System.Threading.Volatile.Read(ref _stopStarted) != 0 || !ServiceStarted)
                    {
                        return false;
                    }

                    cpause = PowerPause;
                }

                if (cpause)
                {
                    while (cpause)
                    {
                        System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(5));

                        // Check for pause again here
                        lock (ts)
                        {
                            if (System.Threading.Volatile.Read(ref _stopStarted) != 0 || !ServiceStarted)
                            {
                                return false;
                            }

                            cpause = PowerPause;
                        }
                    }
                }
                else
                {
                    System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(5));
                }
			}
		}

        #endregion

        #region Backlog Work

        /// <summary>
        /// Export-queue worker. It checks abort, the halt flag and pause, consults the license gate
        /// and proves the schema. It then processes at most one queued item per pass, sleeping 500
        /// ms when there was nothing to do. A SqlException from processing loops back to the schema
        /// wait, other errors are logged, and it returns once halted for an unknown outcome.
        /// </summary>
        private void ExportQueueMethod()
        {
            try
            {
                while (true)
                {
                    if (IsAborted)
                    {
                        return;
                    }

                    // Checked before any new work, so an abandoned provider call is never followed
                    // by another export in this generation.
                    if (_exportQueueHaltedForUnknownOutcome)
                    {
                        return;
                    }

                    CheckForPauseEvent();

                    bool licensingProhibitsWork;
                    try
                    {
                        licensingProhibitsWork = !_licenseGate.ShouldProcessWork();
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        if (!TestSqlSchema())
                        {
                            return;       // The service was stopped while connectivity was unavailable
                        }
                        continue;
                    }
                    catch (System.Exception ex)
                    {
                        // Rate-limited to one entry per ExportGateWedgeLogInterval; the check is
                        // retried after 5 seconds.
                        WriteExportGateWedgeLogEntry(ex);
                        System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(5));
                        continue;
                    }

                    if (licensingProhibitsWork)
                    {
                        System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(60));
                        continue;
                    }

                    // Waits here while the database is unreachable; false means a stop began.
                    if (!TestSqlSchema())
                    {
                        return;           // The service was stopped
                    }

                    bool didWork = false;
                    try
                    {
                        didWork = ProcessNextExportQueueItem();
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        // SQL went away between scheduling and execution. Loop back and
                        // re-enter the connectivity-wait path at the top.
                    }
                    catch (System.Exception ex)
                    {
                        WriteTaskMethodExceptionLogEntry(ex);
                    }

                    // ExecuteExportQueueItem sets this on a timeout during this pass, and
                    // returning ends the thread for this generation.
                    if (_exportQueueHaltedForUnknownOutcome)
                    {
                        return;
                    }

                    if (!didWork)
                    {
                        System.Threading.Thread.Sleep(System.TimeSpan.FromMilliseconds(500));
                    }
                }
            }
            catch (System.Exception ex)
            {
                WriteTaskMethodExceptionLogEntry(ex);
            }
        }

        // Writes the gate-wedge log entry, rate-limited so a sustained condition can't
        // flood the Event Log, and swallowing any logging failure.
        private void WriteExportGateWedgeLogEntry(System.Exception ex)
        {
            // Example: with the last entry at 10:00 and a 5-minute interval, failures before 10:05
            // write nothing, and the one at 10:05 logs and resets the clock. Only the export
            // thread calls this, so the field needs no lock.
            if (System.DateTime.UtcNow - _exportGateWedgeLastLogUtc < ExportGateWedgeLogInterval)
            {
                return;
            }
            _exportGateWedgeLastLogUtc = System.DateTime.UtcNow;

            try
            {
                WriteLogEntry(
                    "Export queue: the license-gate check failed with a non-SQL error; export-queue processing is paused for this cycle and will retry. Exception: " + ex?.ToString(),
                    System.Diagnostics.EventLogEntryType.Error);
            }
            catch
            {
            }
        }

        // Returns true if it performed any work (success, retry scheduling, or
        // permanent failure), false if there was no work to do.
        private bool ProcessNextExportQueueItem()
        {
            Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item;
            try
            {
                // A load failure is logged and treated as no work, so the loop sleeps 500 ms
                // before trying again.
                item = Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItemCollection.LoadNextDue();
            }
            catch (System.Exception ex)
            {
                WriteLogEntryFromException(ex, "Failed to load next export queue item.", System.Diagnostics.EventLogEntryType.Warning);
                return false;
            }

            if (item == null)
            {
                return false;
            }

            try
            {
                // Exceptions are logged here, and the item still counts as work done, so the loop
                // does not sleep.
                ExecuteExportQueueItem(item);
            }
            catch (System.Exception ex)
            {
                WriteLogEntryFromException(ex, "Unexpected error while processing an export queue item.", System.Diagnostics.EventLogEntryType.Error);
            }

            return true;
        }

        /// <summary>
        /// Validates the queue item's action and target, then runs the provider once. A validation
        /// error before the provider call goes to HandleExportFailure for bounded retry, and
        /// missing records become permanent failures. After the call, any exception or timeout
        /// becomes Outcome Unknown, and a success is persisted through HandleExportSuccess.
        /// </summary>
        private void ExecuteExportQueueItem(Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item)
        {
            // Reconstruct and validate the target first; the external provider
            // call then runs separately and only its outcome is persisted.
            Dravobex.ContentCentral.BusinessObjects.WorkflowAction.ActionType action;
            object objectToProcess;
            Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType objectType;
            try
            {
                var queuedAction = new Dravobex.ContentCentral.BusinessObjects.WorkflowAction();
                // A missing action or action type cannot be rebuilt later, so the item fails
                // permanently.
                if (!queuedAction.LoadByPrimaryKey(item.WorkflowActionId.Value))
                {
                    MarkPermanentlyFailed(item, "Workflow action no longer exists. The queue item cannot be retried.");
                    return;
                }

                action = queuedAction.ActiveActionType;
                if (action == null)
                {
                    MarkPermanentlyFailed(item, "Workflow action type could not be resolved. The queue item cannot be retried.");
                    return;
                }

                objectType = item.ObjectTypeEnum;
                switch (objectType)
                {
                    case Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Document:
                        if (!item.DocumentId.HasValue)
                        {
                            MarkPermanentlyFailed(item, "Queue item has ObjectType=Document but no DocumentId.");
                            return;
                        }
                        var queuedDocument = new Dravobex.ContentCentral.BusinessObjects.Document();
                        if (!queuedDocument.LoadByPrimaryKey(item.DocumentId.Value))
                        {
                            MarkPermanentlyFailed(item, "Document no longer exists. The queue item cannot be retried.");
                            return;
                        }
                        // Documents are passed to the provider as their id in string form; packets
                        // are passed as a Packet built from template id and key value.
                        objectToProcess = item.DocumentId.Value.ToString();
                        break;
                    case Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Packet:
                        if (!item.PacketTemplateId.HasValue || string.IsNullOrEmpty(item.PacketTemplateKeyFieldValue))
                        {
                            MarkPermanentlyFailed(item, "Queue item has ObjectType=Packet but is missing PacketTemplateId or KeyFieldValue.");
                            return;
                        }
                        var queuedPacketTemplate = new Dravobex.ContentCentral.BusinessObjects.PacketTemplate();
                        if (!queuedPacketTemplate.LoadByPrimaryKey(item.PacketTemplateId.Value))
                        {
                            MarkPermanentlyFailed(item, "Packet template no longer exists. The queue item cannot be retried.");
                            return;
                        }
                        objectToProcess = new Dravobex.ContentCentral.BusinessObjects.Packet(item.PacketTemplateId.Value, item.PacketTemplateKeyFieldValue);
                        break;
                    default:
                        // An object type this method does not handle fails permanently, with the
                        // type in the reason.
                        MarkPermanentlyFailed(item, "Unsupported queue item ObjectType: " + objectType + ".");
                        return;
                }
            }
            catch (System.Exception ex)
            {
                // The provider has not been called, so this is transient
                // (bounded retry), not Outcome Unknown.
                HandleExportFailure(item, ex);
                return;
            }

            // Marker telling the provider that the call comes from the export queue.
            var parameters = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "_FromExportQueue", "1" }
            };
            try
            {
                RunPerformActionWithTimeout(action, objectToProcess, objectType, parameters);
            }
            catch (System.TimeoutException tex)
            {
                // The worker is abandoned and may still be running, so no
                // further export is safe in this service generation.
                _exportQueueHaltedForUnknownOutcome = true;
                // The halt flag is set before quarantining, so the loop stops even if recording
                // the outcome fails.
                HandleOutcomeUnknown(item, new System.Exception(string.Format(
                    "Export attempt exceeded the {0:N0}-minute timeout and was abandoned. The provider call may still be running; reconcile the accounting target and restart the Integration Service before requesting a retry.",
                    ExportAttemptTimeout.TotalMinutes), tex));
                return;
            }
            catch (System.Exception ex)
            {
                // The provider may have acted before failing, so the item is quarantined instead
                // of retried.
                HandleOutcomeUnknown(item, ex);
                return;
            }

            try
            {
                HandleExportSuccess(item);
            }
            catch (System.Exception ex)
            {
                // The export ran, and a failure while recording its success must not lead to a
                // repeat, so it is quarantined too.
                HandleOutcomeUnknown(item, ex);
            }
        }

        /// <summary>
        /// Read by both quiescence checks; a timed-out attempt keeps this true until its thread
        /// ends.
        /// </summary>
        private bool HasLiveExportProviderAttempts()
        {
            lock (_exportProviderAttemptsLock)
            {
                return _exportProviderAttempts.Count != 0;
            }
        }

        // Runs the export on a dedicated worker thread and waits for it with a
        // timeout.
        private void RunPerformActionWithTimeout(
            Dravobex.ContentCentral.BusinessObjects.WorkflowAction.ActionType action,
        object objectToProcess,
        Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType objectType,
        System.Collections.Generic.Dictionary<string, string> parameters)
		{
			{
				// Runs one PerformAction on a new background thread registered as a generation
				// thread, and waits up to ExportAttemptTimeout. It throws TimeoutException when
				// the wait expires and InvalidOperationException when stop refused the thread.
				// Otherwise it rethrows the provider's exception on this thread.
				System.Exception caughtException = null;
                System.Threading.ManualResetEventSlim done
                    = new System.Threading.ManualResetEventSlim(false);
                try
                {
					System.Threading.Thread thread = null;
					// The thread removes itself from the tracking list when it ends, even if that
					// is long after the caller timed out.
					thread = new System.Threading.Thread(() => {
						try
						{
							action.PerformAction(ref objectToProcess, objectType, null, parameters);
						}
						catch (System.Exception ex)
						{
							caughtException = ex;
						}
						finally
						{
							// After a timeout the caller has disposed done, so the Set is allowed
							// to fail.
							try { done.Set(); } catch (System.ObjectDisposedException) { /* caller already timed out and returned; nothing is waiting on this anymore */ }
                            lock (_exportProviderAttemptsLock)
                            {
                                _exportProviderAttempts.Remove(thread);
                            }
						}
					});
					thread.IsBackground = true;
					// Tracked so Stop can see a provider attempt that outlives
					// the wait below.
                    lock (_exportProviderAttemptsLock)
                    {
                        // Added before the start, so stop never misses a thread that is starting.
                        _exportProviderAttempts.Add(thread);
                    }
                    bool started = false;
                    try
                    {
                        // If the start is refused or throws, the thread is removed again so it
                        // does not count as a live attempt.
                        started = TryStartGenerationThread(thread);
                    }
                    catch
                    {
                        lock (_exportProviderAttemptsLock)
                        {
                            _exportProviderAttempts.Remove(thread);
                        }
                        throw;
                    }
                    if (!started)
                    {
                        lock (_exportProviderAttemptsLock)
                        {
                            _exportProviderAttempts.Remove(thread);
                        }
                        throw new System.InvalidOperationException(
                            "The accounting provider attempt was rejected because this service generation is stopping.");
                    }

                    // Example: a provider call that takes 6 minutes exceeds the 5-minute timeout.
                    // This throws while the thread keeps running and stays in
                    // _exportProviderAttempts.
                    if (!done.Wait(ExportAttemptTimeout))
                    {
                        throw new System.TimeoutException();
                    }
                }
                finally
                {
                    // Disposed on every exit, including a timeout while the worker still runs.
                    done.Dispose();
                }

				if (caughtException != null)
				{
					// Reached only after done was set, so the worker has finished writing
					// caughtException.
					throw caughtException;
				}
			}
		}

        private void HandleExportSuccess(Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item)
		{
            // Record the Succeeded status on the existing queue row. If that
            // save cannot be confirmed, quarantine the row instead of retrying
            // the external action.
            item.RecordSuccess();

            string ruleName;
            string message;
            // Example: if all five saves fail, the row is quarantined as Outcome Unknown and an
            // error entry is written instead of the success entry.
            if (!TrySaveSucceededDurably(item))
            {
                TryQuarantineOutcomeUnknownDurably(item,
                    "The accounting export action completed, but Content Central could not durably confirm its Succeeded status. Reconcile the accounting target before retrying.");
                ruleName = BuildRuleNameForEvent(item);
                message = "Export Queue: action SUCCEEDED but its succeeded status could not be saved. Workflow Rule: "
                    + ruleName
                    + System.Environment.NewLine
                    + "(Document Id: "
                    + item.DocumentId
                    + "). Content Central attempted to quarantine the row as Outcome Unknown. Verify the target system before any retry.";
                WriteLogEntry(message, System.Diagnostics.EventLogEntryType.Error);
                return;
            }

            ruleName = BuildRuleNameForEvent(item);
            message = "Export Queue: Succeeded Workflow Rule: "
                + ruleName
                + System.Environment.NewLine
                + "(Document Id: "
                + item.DocumentId
                + ", attempts: "
                + item.AttemptCount
                + ")";
            WriteLogEntry(message, System.Diagnostics.EventLogEntryType.Information);
		}

        // Saves the succeeded status, retrying a bounded number of times.
        private bool TrySaveSucceededDurably(Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item)
        {
            // Stops at the first successful save. Example: failures on attempts 1 and 2 and a
            // success on 3 log two warnings and sleep twice, 2 seconds each. Sleeps are skipped
            // once the service is aborting.
            for (int attempt = 1; attempt <= SuccessSaveMaxAttempts; attempt++)
            {
                try
                {
                    item.Save();
                    return true;
                }
                catch (System.Exception ex)
                {
                    WriteLogEntryFromException(ex,
                        string.Format("Failed to mark export queue item as succeeded (attempt {0} of {1}).",
                        attempt, SuccessSaveMaxAttempts), System.Diagnostics.EventLogEntryType.Warning);
                    if (attempt < SuccessSaveMaxAttempts && !IsAborted)
                    {
                        System.Threading.Thread.Sleep(SuccessSaveRetryDelay);
                    }
                }
            }
            return false;
        }

        private void HandleOutcomeUnknown(
            Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item, System.Exception ex)
        {
            // errorText becomes both the stored quarantine text and part of the log entry.
            string errorText = ex == null ? "The external accounting outcome is unknown." : ex.ToString();
            // The message notes when quarantine could not be confirmed; the row then stays
            // InProgress.
            bool quarantined = TryQuarantineOutcomeUnknownDurably(item, errorText);
            string ruleName = BuildRuleNameForEvent(item);
            string message = "Export Queue: Outcome Unknown Workflow Rule: "
                + ruleName
                + System.Environment.NewLine
                + "(Document Id: "
                + item.DocumentId
                + ")"
                + System.Environment.NewLine
                + System.Environment.NewLine
                + errorText
                + System.Environment.NewLine
                + System.Environment.NewLine
                + "Automatic retry is disabled. Reconcile the accounting target before retrying."
                + (quarantined
                    ? string.Empty
                    : System.Environment.NewLine + "The quarantine update could not be confirmed; the durable InProgress row remains non-retryable.");
            try
            {
                WriteLogEntry(message, System.Diagnostics.EventLogEntryType.Error);
            }
            catch
            {
            }
        }

        // Turns only its own in-progress attempt into OutcomeUnknown. The
        // queue row is never reused, so the external operation cannot be
        // repeated and duplicated in the accounting target.
        private bool TryQuarantineOutcomeUnknownDurably(
            Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item, string fullError)
        {
            if (item == null || !item.Id.HasValue)
            {
                return false;
            }

            for (int attempt = 1; attempt <= SuccessSaveMaxAttempts; attempt++)
            {
                try
                {
                    // The update changes only a row that is still InProgress. A result of 1 means
                    // this attempt's row moved to OutcomeUnknown, and the in-memory item is
                    // updated to match.
                    if (Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItemCollection.MarkOutcomeUnknownIfInProgress(item.Id.Value, fullError, System.DateTime.UtcNow) == 1)
                    {
                        item.RecordOutcomeUnknown(fullError);
                        return true;
                    }

                    // No row changed. If it already has a terminal status,
                    // confirm that state.
                    var current = new Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem();
                    // When no row changed, a row already OutcomeUnknown or Succeeded counts as
                    // confirmed. Any other state is retried after the delay, up to the attempt
                    // bound.
                    if (current.LoadByPrimaryKey(item.Id.Value) &&
                        (current.StatusEnum == Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem.QueueStatus.OutcomeUnknown ||
                         current.StatusEnum == Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem.QueueStatus.Succeeded))
                    {
                        return true;
                    }
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        WriteLogEntryFromException(ex,
                            string.Format("Failed to quarantine export queue item with unknown outcome (attempt {0} of {1}).",
                                attempt, SuccessSaveMaxAttempts), System.Diagnostics.EventLogEntryType.Warning);
                    }
                    catch
                    {
                    }
                }
                if (attempt < SuccessSaveMaxAttempts && !IsAborted)
                {
                    System.Threading.Thread.Sleep(SuccessSaveRetryDelay);
                }
            }
            return false;
        }

        private void HandleExportFailure(Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item, System.Exception ex)
		{
            // Logs a throttled error, records the transient failure on the item and saves it; a
            // failed save is only logged.
            string ruleName = BuildRuleNameForEvent(item);
            string fullError = ex.ToString();

            // The number of this attempt, counting the failure being handled now.
            int attemptNumber = (item.AttemptCount ?? 0) + 1;
            // Example: AttemptCount null gives attempt 1, which logs. With attempt 1 as the last
            // logged, attempts 2 to 10 stay silent and attempt 11 logs, since 11 − 1 = 10.
            int lastEventLoggedAttempt = item.LastEventLoggedAttempt ?? 0;

            // Throttle repeated Application log entries: the first failure
            // always emits, then emit only every 10th failure.
            const int reportingIntervalInAttempts = 10;

            bool didRecordEvent = attemptNumber == 1
                || (attemptNumber - lastEventLoggedAttempt) >= reportingIntervalInAttempts;

            if (didRecordEvent)
            {
                string message = "Failed Workflow Rule: "
                    + ruleName
                    + System.Environment.NewLine
                    + "(Export queue attempt "
                    + attemptNumber
                    + ", Document Id: "
                    + item.DocumentId
                    + "){0}{0}"
                    + fullError;
                message = string.Format(message, System.Environment.NewLine);
                try
                {
                    WriteLogEntry(message, System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                    // Logging must have no effect on the work generation
                }
            }

            item.RecordTransientFailure(fullError, didRecordEvent);

            try
            {
                // A failed save is only logged as a warning and is not retried here.
                item.Save();
            }
            catch (System.Exception saveEx)
            {
                WriteLogEntryFromException(saveEx, "Failed to persist export queue item after a transient failure.", System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        private void MarkPermanentlyFailed(Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item, string reason)
        {
            // The failure is recorded and saved before logging. A failed save is logged as a
            // warning, and the event still names the reason.
            item.RecordPermanentFailure(reason);

            try
            {
                item.Save();
            }
            catch (System.Exception ex)
            {
                WriteLogEntryFromException(ex, "Failed to persist permanently-failed export queue item.", System.Diagnostics.EventLogEntryType.Warning);
            }

            string ruleName = BuildRuleNameForEvent(item);
            string message = "Failed Workflow Rule: "
                + ruleName
                + System.Environment.NewLine
                + "(Export queue, Document Id: "
                + item.DocumentId
                + "){0}{0}"
                + reason;
            message = string.Format(message, System.Environment.NewLine);
            try
            {
                WriteLogEntry(message, System.Diagnostics.EventLogEntryType.Error);
            }
            catch
            {
                // Logging must have no effect on the work generation
            }
        }

        private static string BuildRuleNameForEvent(Dravobex.ContentCentral.BusinessObjects.WorkflowExportQueueItem item)
        {
            // Fall back to the action name when no rule name was recorded
            string baseName = string.IsNullOrEmpty(item.WorkflowRuleName) ? item.WorkflowActionName : item.WorkflowRuleName;

            // Example: an empty rule name, action "Export bill" and trigger summary "Approved"
            // give "Export bill (Approved)". With no summary the result is just the base name.
            if (!string.IsNullOrEmpty(item.TriggerSummary))
            {
                return baseName + " (" + item.TriggerSummary + ")";
            }

            return baseName;
        }

        #endregion

        #region API document post-capture outbox

        // A transient failure uses the failure delay; an empty outbox sleeps
        // only briefly so it still stops within the service-stop timeout.
        private void ApiDocumentOutboxMethod()
        {
            // Each pass runs abort and pause checks, one staging-cleanup step, the license gate,
            // then at most one due outbox intent. Database errors and other failures wait
            // ApiDocumentOutboxFailureDelay, and a pass that did nothing waits
            // ApiDocumentOutboxIdleDelay. Every wait returns false on abort, which ends the
            // thread.
            while (true)
            {
                if (IsAborted)
                {
                    return;
                }
                CheckForPauseEvent();
                if (IsAborted)
                {
                    return;
                }

                bool stagingCleanupBusy = false;
                bool stagingCleanupDatabaseFailure = false;
                try
                {
                    // Cleanup runs before the license check and receives IsAborted so it can stop
                    // early; true means it found staging work.
                    stagingCleanupBusy = Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationDocumentExportService
                        .ProcessNextAbandonedStaging(ResolveApiDocumentUploadRoot(), System.DateTime.UtcNow, () => IsAborted);
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    // A database error here is not logged. The flag makes the pass end with a
                    // failure delay after outbox processing.
                    stagingCleanupDatabaseFailure = true;
                }
                catch (System.Exception ex)
                {
                    stagingCleanupDatabaseFailure = true;
                    WriteLogEntryFromException(
                        ex,
                        "API document staging cleanup failed for this cycle.",
                        System.Diagnostics.EventLogEntryType.Warning);
                }
                if (IsAborted)
                {
                    return;
                }

                bool licensingProhibitsWork;
                try
                {
                    licensingProhibitsWork = !_licenseGate.ShouldProcessWork();
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    if (!WaitForApiDocumentOutboxDelay(ApiDocumentOutboxFailureDelay))
                    {
                        return;
                    }
                    continue;
                }
                catch (System.Exception ex)
                {
                    WriteLogEntryFromException(
                        ex,
                        "API document post-capture processing is paused for this cycle.",
                        System.Diagnostics.EventLogEntryType.Warning);
                    if (!WaitForApiDocumentOutboxDelay(ApiDocumentOutboxFailureDelay))
                    {
                        return;
                    }
                    continue;
                }

                if (licensingProhibitsWork)
                {
                    if (!WaitForApiDocumentOutboxDelay(ApiDocumentOutboxFailureDelay))
                    {
                        return;
                    }
                    continue;
                }

                bool processedIntent;
                try
                {
                    // Also receives IsAborted. True means an intent was processed, so the next
                    // pass starts without idling.
                    processedIntent = Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationDocumentExportService
                        .ProcessNextDueOutbox(System.DateTime.UtcNow, () => IsAborted);
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    if (!WaitForApiDocumentOutboxDelay(ApiDocumentOutboxFailureDelay))
                    {
                        return;
                    }
                    continue;
                }
                catch (System.Exception ex)
                {
                    WriteLogEntryFromException(
                        ex,
                        "API document post-capture processing failed before an intent could be retried.",
                        System.Diagnostics.EventLogEntryType.Error);
                    if (!WaitForApiDocumentOutboxDelay(ApiDocumentOutboxFailureDelay))
                    {
                        return;
                    }
                    continue;
                }

                // A cleanup failure still lets one intent be processed in this pass, then waits 5
                // seconds.
                if (stagingCleanupDatabaseFailure)
                {
                    if (!WaitForApiDocumentOutboxDelay(ApiDocumentOutboxFailureDelay))
                    {
                        return;
                    }
                    continue;
                }

                // Idles only when neither cleanup nor the outbox had work.
                if (!processedIntent && !stagingCleanupBusy &&
                    !WaitForApiDocumentOutboxDelay(ApiDocumentOutboxIdleDelay))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Derives the API document upload directory below the IIS wwwroot path
        /// recorded in the registry, falling back to the default inetpub location.
        /// </summary>
        private static string ResolveApiDocumentUploadRoot()
        {
            string iisRoot = null;
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\InetStp"))
            {
                if (key != null)
                {
                    iisRoot = key.GetValue("PathWWWRoot") as string;
                }
            }
            if (string.IsNullOrWhiteSpace(iisRoot))
            {
                // Example: with no registry value and a system directory on C:, the root becomes
                // C:\inetpub\wwwroot.
                iisRoot = System.IO.Path.Combine(System.IO.Path.GetPathRoot(System.Environment.SystemDirectory), "inetpub", "wwwroot");
            }
            // Example: C:\inetpub\wwwroot gives
            // C:\inetpub\wwwroot\ContentCentral\App_Data\CapturePointIntegrationUploads.
            return System.IO.Path.Combine(iisRoot, EventLogName, "App_Data", "CapturePointIntegrationUploads");
        }

        private bool WaitForApiDocumentOutboxDelay(System.TimeSpan delay)
        {
            // Sleeps in slices of at most 100 ms, checking abort before each one. Example: a 500
            // ms delay gives about five 100 ms sleeps. Returns false as soon as the service is
            // aborting, and true when the delay ran out with the service still started.
            System.Diagnostics.Stopwatch elapsed = System.Diagnostics.Stopwatch.StartNew();
            while (elapsed.Elapsed < delay)
            {
                if (IsAborted)
                {
                    return false;
                }
                System.TimeSpan remaining = delay - elapsed.Elapsed;
                // Clamped to at least 1 ms, so a sub-millisecond remainder still sleeps instead of
                // spinning.
                System.Threading.Thread.Sleep((int)System.Math.Min(100, System.Math.Max(1, remaining.TotalMilliseconds)));
            }
            return !IsAborted;
        }

        #endregion
    }
}
