/*
 * Runs as a Windows service that hosts workflow processing. OnStart holds a generation lock while
 * it confirms that any previous stop has fully settled, bumps the scheduler generation, clears the
 * stop flags and launches a startup thread. That thread initializes the runtime with retries,
 * proves installer database readiness when asked, builds the shared tracking lists, starts the
 * worker threads and only then signals readiness. Bootstrap failures queue a normal SCM stop
 * instead of throwing on the startup thread. Scheduled document-age work claims each document in
 * the shared DocumentsBeingProcessed list before it runs rule actions and records a rule
 * completion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.EventScheduler;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WorkflowService
{
    public partial class WorkflowService : ServiceBase
    {
        /// <summary>
        /// Starts as an already completed task, so the IsCompleted check in
        /// EnsurePreviousStopQuiesced passes when no stop was ever queued. QueueScmStop replaces it
        /// with the coordinator's task.
        /// </summary>
        private System.Threading.Tasks.Task QueuedStopCompletion = System.Threading.Tasks.Task.CompletedTask;
        /// <summary>
        /// OnStart holds this while it checks quiescence, bumps the generation and resets the stop
        /// flags, so two start attempts cannot interleave those steps.
        /// </summary>
        private readonly object GenerationAdmissionLock = new object();
        /// <summary>
        /// Reset to unsignaled at the start of every generation in OnStart.
        /// </summary>
        private readonly System.Threading.ManualResetEvent ExternalChildStopRequested = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Guards ServiceStarted and the creation of the worker Thread objects.
        /// </summary>
        private object ServiceThreadLock = new object();
        private object EventLogLock = new object();
        /// <summary>
        /// Guards WorkflowScheduler, WorkflowScheduleRemoveList and SchedulesBeingProcessed.
        /// EnsurePreviousStopQuiesced waits at most one second for it.
        /// </summary>
        private object ScheduleThreadLock = new object();
        /// <summary>
        /// Guards DocumentsBeingProcessed, which is the per-document claim list used by
        /// ProcessScheduledDocument.
        /// </summary>
        private object DocumentThreadLock = new object();
        private object PostScanDocumentThreadLock = new object();

        public const string EventLogName = "ContentCentral";
        public const string EventSourceName = "AdmCCWorkflowSvc";

        private const int MaxRecordsToProcessAtOnce = 100;
        private const string DatabaseStatsScheduleName = "scheduleDatabaseStats";

        private bool LastSqlTestSucceeded = true;
        /// <summary>
        /// Built fresh for each generation inside StartBackgroundWorkersCore, under
        /// ScheduleThreadLock.
        /// </summary>
        private Scheduler WorkflowScheduler;
        private List<String> WorkflowScheduleRemoveList;

        private Thread LiveEventThread;
        private Thread CreateSchedulesThread;
        private Thread RelayFaxResponseThread;
        private Thread PacketCompletionThread;
        private Thread SignatureCompletionThread;
        private Thread WorkflowTaskThread;
        private Thread WorkQueueExpirationThread;
        private Thread MemoryGuardThread;
        private Thread CrashAnalysisThread;
        private Thread StartupThread;

        /// <summary>
        /// Null until StartBackgroundWorkersCore creates it. After that, holding a Guid here means
        /// a thread has claimed that document.
        /// </summary>
        private List<Guid> DocumentsBeingProcessed;
        private List<Guid> PostScanDocumentsBeingProcessed;
        private List<string> SchedulesBeingProcessed;
        private Dictionary<Guid, DocumentProcessingMetrics> _documentMetrics = new Dictionary<Guid, DocumentProcessingMetrics>();
        private object _documentMetricsLock = new object();

        private bool ServiceStarted;
        /// <summary>
        /// Kept as ints rather than bools so Interlocked.Exchange can reset them, with 0 meaning
        /// clear. OnStart clears both for each new generation.
        /// </summary>
        private int _stopStarted;
        private int _stopQueued;
        /// <summary>
        /// Counter passed by reference to the stop coordinator while a generation thread is being
        /// started. EnsurePreviousStopQuiesced refuses a restart while it is non-zero.
        /// </summary>
        private int GenerationStartsInFlight;
        private int SchedulerCallbacksInFlight;
        /// <summary>
        /// Incremented on every OnStart, so a callback carrying an older generation number can be
        /// refused by TryEnterSchedulerCallback.
        /// </summary>
        private int SchedulerGeneration;
        private int ExternalChildOperationsInFlight;

        private bool PowerPause;
        private EventLog eventLog;
        private string bootstrapReadyEventName;

        private WorkflowServiceCrashDiagnostics _crashDiagnostics = null;
        private readonly BusinessObjects.Licensing.ServiceWorkGate _licenseGate;
        private ServiceMemoryGate _memoryGate; // initialised after the event log
        private readonly ServiceCommandQuarantine _liveEventQuarantine;
        private const int LiveEventPageSize = 500;
        private readonly ServiceCommandQuarantine _signatureCompletionQuarantine;
        private readonly ServiceCommandQuarantine _workflowServiceTaskQuarantine;
        private readonly ServiceCommandQuarantine _packetCompletionQuarantine;
        private readonly ServiceCommandQuarantine _workQueueExpirationQuarantine;
        private readonly object _liveEventBusinessHoursDeferralLock = new object();
        private readonly HashSet<Guid> _liveEventBusinessHoursDeferrals = new HashSet<Guid>();

        private IContainer components;

        /// <summary>
        /// The event log does not exist yet at this point; InitializeRuntime creates it. The crash
        /// diagnostics, license gate and each quarantine only receive WriteLogEntry as their sink
        /// here.
        /// </summary>
        public WorkflowService()
        {
            InitializeComponent();

            _crashDiagnostics = new WorkflowServiceCrashDiagnostics(WriteLogEntry);

            _licenseGate = new BusinessObjects.Licensing.ServiceWorkGate(
                "WorkflowService",
                (string level, string message) =>
                {
                    // Maps the gate's "warn" level to a Warning entry and any other level to an
                    // Error entry.
                    WriteLogEntry(
                        message,
                        level == "warn" ? EventLogEntryType.Warning : EventLogEntryType.Error);
                });
            // Each work queue gets its own quarantine, and its name string identifies that queue
            // in logged messages.
            _liveEventQuarantine = new ServiceCommandQuarantine(
                "WorkflowService live-event queue",
                WriteLogEntry);
            _signatureCompletionQuarantine = new ServiceCommandQuarantine(
                "WorkflowService signature-completion queue",
                WriteLogEntry);
            _workflowServiceTaskQuarantine = new ServiceCommandQuarantine(
                "WorkflowService task queue",
                WriteLogEntry);
            _packetCompletionQuarantine = new ServiceCommandQuarantine(
                "WorkflowService packet-completion queue",
                WriteLogEntry);
            _workQueueExpirationQuarantine = new ServiceCommandQuarantine(
                "WorkflowService work-queue expiration queue",
                WriteLogEntry);
        }

        /// <summary>
        /// Returns false when the trigger type offers no finite document-age invocation, or when
        /// candidate discovery overflows its memory bound; in both cases the warning text points
        /// the caller back to the paged selector. Returns true once the bounded run has happened,
        /// even when some documents were deferred.
        /// </summary>
        private bool TryProcessFiniteDocumentAge(string scheduleName, WorkflowRuleTrigger ruleTrigger, DateTime cutoff)
        {
            WorkflowTrigger trigger = ruleTrigger.UpToWorkflowTriggerByWorkflowTriggerId;
            DocumentCollection.WorkflowAgeInvocation invocation =
                trigger.ActiveTriggerType.CreateFiniteDocumentAgeInvocation(ruleTrigger, cutoff);
            // A null invocation means this trigger type has no finite document-age form for this
            // rule trigger and cutoff.
            if (invocation == null) return false;

            List<Guid> candidateIds;
            if (!invocation.TryDiscover(out candidateIds))
            {
                // The throttle key includes the rule trigger id, so repeated overflows of the same
                // trigger are rate-limited separately from other triggers.
                WriteThrottledLogEntry(
                    "AgeCandidateOverflow:" + ruleTrigger.Id.ToString(),
                    "Scheduled document-age candidate membership exceeded its memory bound. This occurrence is using the existing paged selector.",
                    EventLogEntryType.Warning);
                return false;
            }

            // The lambdas passed to Run, in order: open a batch for a set of ids, check that the
            // definition is still current, run the per-id preflight, process one document with a
            // fresh eligibility recheck, and decide whether to keep going. The last one stops
            // taking work once the service aborts or the memory gate refuses new work.
            ScheduledDocumentRunSummary summary = ScheduledDocumentInvocation.Run<DocumentCollection.WorkflowAgeInvocation.WorkflowAgeBatch>(
                candidateIds,
                ids => invocation.OpenBatch(ids),
                batch => batch.DefinitionCurrent,
                (batch, id) => batch.PassedPreflight(id),
                (batch, id) => ProcessScheduledDocument(scheduleName, ruleTrigger, id, cutoff, () => batch.IsCurrentlyEligible(id)),
                () => !IsAborted && _memoryGate.ShouldTakeNewWork());

            // Logs only when something was deferred or the definition changed. A run in which
            // every document completed or was rejected writes nothing here.
            if (summary.Busy != 0 || summary.Yielded != 0 || summary.Aborted != 0 || summary.Unvisited != 0 || summary.DefinitionChanged)
            {
                TryWriteLogEntry(
                    string.Format(
                        "Scheduled document-age occurrence deferred work to the next schedule: busy documents {0}, yielded documents {1}, unvisited membership entries {2}, definition changed {3}. Membership visited {4}, unique documents attempted {5}, duplicate entries skipped {6}, aborted attempts {7}. No completion was written for deferred work.",
                        summary.Busy, summary.Yielded, summary.Unvisited, summary.DefinitionChanged,
                        summary.MembershipVisited, summary.UniqueAttempted, summary.SkippedDuplicates, summary.Aborted),
                    EventLogEntryType.Information);
            }
            // True even when work was deferred, so the caller does not also fall back to the paged
            // selector for this occurrence.
            return true;
        }

        /// <summary>
        /// Claims the document, then checks primary and AND-secondary eligibility, runs the rule
        /// actions and saves a completion. Possible outcomes are Aborted, Busy, PrimaryRejected,
        /// SecondaryRejected, Yielded and Completed; any other action failure is rethrown. The
        /// claim is always released in the finally block.
        /// </summary>
        private ScheduledDocumentOutcome ProcessScheduledDocument(string scheduleName, WorkflowRuleTrigger ruleTrigger, Guid documentId, DateTime cutoff, Func<bool> freshPrimary)
        {
            if (IsAborted) return ScheduledDocumentOutcome.Aborted;
            CheckForPauseEvent();

            bool claimed = false;
            // A document held by another thread is polled every 250 ms for up to 30 seconds. For
            // example, if another schedule holds it for 40 seconds, about 120 polls fail and the
            // method returns Busy.
            DateTime claimDeadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                if (IsAborted) return ScheduledDocumentOutcome.Aborted;

                // Contains and Add run under one lock, so only one thread can claim a given
                // document at a time.
                lock (DocumentThreadLock)
                {
                    if (!DocumentsBeingProcessed.Contains(documentId))
                    {
                        DocumentsBeingProcessed.Add(documentId);
                        claimed = true;
                    }
                }
                if (claimed) break;

                // The deadline is checked after a failed claim attempt, so at least one attempt is
                // always made.
                if (DateTime.UtcNow >= claimDeadline) return ScheduledDocumentOutcome.Busy;

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
                CheckForPauseEvent();
            }

            try
            {
                // Rechecks primary eligibility after the claim, because the document may have
                // changed while this thread waited. A null delegate skips the check.
                if (freshPrimary != null && !freshPrimary()) return ScheduledDocumentOutcome.PrimaryRejected;

                // For an AND rule, every other trigger of the same rule must pass its secondary
                // test for this document. The first one that fails ends processing with no
                // completion written.
                if (ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.TriggerBoolean == WorkflowRule.BooleanType.AND.ToString())
                {
                    foreach (WorkflowRuleTrigger otherTrigger in ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.WorkflowRuleTriggerCollectionByWorkflowRuleId)
                    {
                        if (otherTrigger.Id != ruleTrigger.Id &&
                            !otherTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.SecondaryTriggerPasses(documentId.ToString("N"), cutoff))
                        {
                            return ScheduledDocumentOutcome.SecondaryRejected;
                        }
                    }
                }

                bool actionsCompleted = true;
                try
                {
                    ProcessWorkflowRuleActions(ruleTrigger, documentId.ToString("N"), new Dictionary<string, string>());
                }
                catch (Exception ex)
                {
                    WorkflowActionLongRunningOperationBreakException breakException = null;
                    // A long-running break, thrown directly or found inside an AggregateException,
                    // means the actions yielded part-way. The method then returns Yielded and
                    // saves no completion.
                    if (ex is WorkflowActionLongRunningOperationBreakException ||
                        (ex is AggregateException aggregateException &&
                         WorkflowAction.IsAggregateExceptionWorkflowActionLongRunningOperationBreakException(aggregateException, out breakException)))
                    {
                        actionsCompleted = false;
                    }
                    else
                    {
                        // Any other failure is rethrown with the full original text plus the
                        // localized next-rule-cycle message. The finally block still releases the
                        // claim.
                        throw new Exception(
                            ex.ToString() + Environment.NewLine + Environment.NewLine +
                            string.Format(ResourceFiles.LocalizedResources.SR_WorkflowService_ProcessDocumentsForSchedule_NextRuleCycleFormat, documentId.ToString()));
                    }
                }
                if (!actionsCompleted) return ScheduledDocumentOutcome.Yielded;

                WorkflowRuleCompletion completion = new WorkflowRuleCompletion();
                // When the trigger type includes the document id, there is one completion row per
                // document and rule. Otherwise a single row per rule is loaded and reused. In both
                // cases a missing row is added.
                if (ruleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.IncludeDocumentIdInWorkflowRuleCompletion)
                {
                    if (!completion.LoadByDocumentAndWorkflowRule(documentId, ruleTrigger.WorkflowRuleId.Value))
                    {
                        completion.AddNew();
                        completion.DocumentId = documentId;
                        completion.WorkflowRuleId = ruleTrigger.WorkflowRuleId.Value;
                    }
                }
                else
                {
                    if (!completion.LoadByWorkflowRuleForSingleValueType(ruleTrigger.WorkflowRuleId.Value))
                    {
                        completion.AddNew();
                        completion.WorkflowRuleId = ruleTrigger.WorkflowRuleId.Value;
                    }
                }
                // Records the occurrence's cutoff rather than the time of the save.
                completion.ModifiedUtc = cutoff;
                completion.Save();
                return ScheduledDocumentOutcome.Completed;
            }
            finally
            {
                // Runs on every exit after a successful claim, including early returns and
                // exceptions, so a document is never left claimed.
                lock (DocumentThreadLock)
                {
                    DocumentsBeingProcessed.Remove(documentId);
                }
            }
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                // Captures the bootstrap event name from the start arguments. It stays empty
                // outside the installer protocol, which turns off the bounded and installer-only
                // steps.
                bootstrapReadyEventName =
                    Installation.ServiceBootstrapReadiness.CaptureRequestedEventName(
                        args, EventSourceName);

                // Serialize generation administration.
                object generationGate = GenerationAdmissionLock;
                bool generationGateTaken = false;
                try
                {
                    // The ref overload sets generationGateTaken only once the lock is held, so the
                    // finally block exits the monitor only if it was actually entered.
                    System.Threading.Monitor.Enter(generationGate, ref generationGateTaken);
                    // Throws if the previous generation has not settled. The outer catch then
                    // clears ServiceStarted and rethrows to the SCM.
                    EnsurePreviousStopQuiesced();
                    ExternalChildStopRequested.Reset();
                    // The generation is bumped before the stop flags are cleared, so callbacks
                    // holding the old number are refused by the generation check.
                    System.Threading.Interlocked.Increment(ref SchedulerGeneration);
                    _ = System.Threading.Interlocked.Exchange(ref _stopStarted, 0);
                    _ = System.Threading.Interlocked.Exchange(ref _stopQueued, 0);
                    lock (ServiceThreadLock)
                    {
                        // Must be true before the startup thread is launched, because
                        // TryStartGenerationThread refuses whenever ServiceStarted is false.
                        ServiceStarted = true;
                    }
                    // Heavy initialization runs on this background thread, so OnStart returns
                    // without waiting for it.
                    StartupThread = new Thread(StartBackgroundWorkers) { IsBackground = true };
                    if (!TryStartGenerationThread(StartupThread))
                    {
                        throw new InvalidOperationException(
                            "Workflow Service generation was canceled before bootstrap start.");
                    }
                }
                finally
                {
                    if (generationGateTaken) System.Threading.Monitor.Exit(generationGate);
                }
            }
            catch
            {
                // Any start failure leaves ServiceStarted false, so later start checks in this
                // generation refuse to continue.
                lock (ServiceThreadLock)
                {
                    ServiceStarted = false;
                }
                throw;
            }
        }

        private void StartBackgroundWorkers()
        {
            try
            {
                // The readiness publisher is disposed whether the core returns true or false. A
                // false return queues no stop from here; InitializeRuntime may already have queued
                // one itself.
                using (var readiness = Installation.ServiceBootstrapReadiness
                    .OpenServicePublisher(bootstrapReadyEventName))
                {
                    if (!StartBackgroundWorkersCore(readiness)) return;
                }
            }
            catch (Exception runtimeStartException)
            {
                // Do not throw on the startup thread; queue the normal
                // service stop instead.
                QueueScmStop();
                // The stop is queued before logging, so a failing event log cannot prevent the
                // stop. Only the exception's type name is logged.
                try
                {
                    WriteLogEntry(
                        "Workflow Service background bootstrap failed; type " +
                        runtimeStartException.GetType().FullName + ".",
                        EventLogEntryType.Error);
                }
                catch
                {
                    // The event log may not be available yet.
                }
            }
        }

        /// <summary>
        /// Runs in order: runtime initialization, a bounded EntitySpaces warm-up, installer
        /// database readiness, then shared state creation, the stop re-checks, thread starts and
        /// finally the readiness signal. Returns false as soon as a stop is seen, and readiness is
        /// not signaled in that case.
        /// </summary>
        private bool StartBackgroundWorkersCore(
            Installation.ServiceBootstrapReadiness readiness)
        {
            if (!InitializeRuntime()) return false;

            // Warm the EntitySpaces type map with one bounded access.
            Installation.ServiceBootstrapReadiness.TryRunBounded(
                () => new ViewState().LoadByPrimaryKey(Guid.Empty), TimeSpan.FromSeconds(1), out _);

            // Throws when installer readiness is not proven. StartBackgroundWorkers catches that
            // and queues a stop.
            EnsureInstallerDatabaseReady();

            WriteLogEntry(ResourceFiles.LocalizedResources.SR_WorkflowService_OnStart_StartRequested, EventLogEntryType.Information);

            lock (ServiceThreadLock)
            {
                // A stop may have cleared ServiceStarted during initialization, so it is checked
                // again under the same lock that sets it.
                if (!ServiceStarted) return false;

                // ServiceThreadLock is held while each inner lock is taken, so the shared lists
                // are rebuilt as one step relative to the ServiceStarted check.
                lock (ScheduleThreadLock)
                {
                    WorkflowScheduler = new Scheduler(); // current schedule queue pending processing
                    WorkflowScheduleRemoveList = new List<String>(); // schedules to remove once processed
                    SchedulesBeingProcessed = new List<string>(); // schedules being used to process documents
                }

                lock (DocumentThreadLock)
                {
                    DocumentsBeingProcessed = new List<Guid>(); // when processing docs with a schedule, keep track which are being processed
                }
                lock (PostScanDocumentThreadLock)
                {
                    PostScanDocumentsBeingProcessed = new List<Guid>();
                }

                // The threads are only constructed under the lock; they are started after it is
                // released.
                CreateSchedulesThread = new Thread(CreateSchedules) { IsBackground = true };
                LiveEventThread = new Thread(LiveEventMethod) { IsBackground = true };
                RelayFaxResponseThread = new Thread(RelayFaxResponseCaptureMethod) { IsBackground = true };
                PacketCompletionThread = new Thread(PacketCompletionUpdateEventMethod) { IsBackground = true };
                SignatureCompletionThread = new Thread(SignatureSessionCompletionEventMethod) { IsBackground = true };
                WorkflowTaskThread = new Thread(WorkflowServiceTaskEventMethod) { IsBackground = true };
                WorkQueueExpirationThread = new Thread(WorkQueueExpirationEventMethod) { IsBackground = true };
                MemoryGuardThread = new Thread(MemoryGuardMonitorMethod) { IsBackground = true };
            }

            // Re-checked outside the lock, because a stop may have begun while the lists were
            // being built.
            if (System.Threading.Volatile.Read(ref _stopStarted) != 0 ||
                !System.Threading.Volatile.Read(ref ServiceStarted))
                return false;
            // The || chain stops at the first refusal, so later threads are not started; threads
            // already started keep running.
            if (!TryStartGenerationThread(CreateSchedulesThread) ||
                !TryStartGenerationThread(LiveEventThread) ||
                !TryStartGenerationThread(RelayFaxResponseThread) ||
                !TryStartGenerationThread(PacketCompletionThread) ||
                !TryStartGenerationThread(SignatureCompletionThread) ||
                !TryStartGenerationThread(WorkflowTaskThread) ||
                !TryStartGenerationThread(WorkQueueExpirationThread) ||
                !TryStartGenerationThread(MemoryGuardThread)) return false;

            CrashAnalysisThread = _crashDiagnostics.CreateCrashPatternAnalysisThread();
            if (!TryStartGenerationThread(CrashAnalysisThread)) return false;

            // Readiness is signaled only after every worker and the crash analysis thread have
            // started.
            if (readiness != null)
            {
                readiness.SignalReady();
            }

            WriteLogEntry(ResourceFiles.LocalizedResources.SR_WorkflowService_OnStart_Started, EventLogEntryType.Information);
            return true;
        }

        /// <summary>
        /// Tries up to three times and checks ServiceStarted before each attempt. With an installer
        /// event name, each attempt runs bounded by the installer timeout; otherwise it runs
        /// directly and any exception is reduced to its type name. For example, without the
        /// installer, two failures each log and sleep the retry delay, and a third failure queues
        /// an SCM stop, logs and returns false.
        /// </summary>
        private bool InitializeRuntime()
        {
            bool installerReadinessRequested =
                !string.IsNullOrWhiteSpace(bootstrapReadyEventName);
            const int runtimeInitializationAttempts = 3;

            for (int runtimeInitializationAttempt = 1;
                runtimeInitializationAttempt <= runtimeInitializationAttempts;
                runtimeInitializationAttempt++)
            {
                lock (ServiceThreadLock)
                {
                    if (!ServiceStarted) return false;
                }

                string runtimeInitializationError = null;
                bool initialized;
                // Each attempt rebuilds the event log and the memory gate and reassigns the global
                // log handlers, so a retry replaces whatever a failed attempt left behind.
                Action initialize = () =>
                {
                    eventLog = new EventLog
                    {
                        Log = EventLogName,
                        Source = EventSourceName
                    };

                    // Expand the log to 5 MB if it's still at the 512 KB default.
                    if (eventLog.MaximumKilobytes < 5120)
                    {
                        eventLog.MaximumKilobytes = 5120;
                    }

                    // Set the pluggable log writer so shared library classes
                    // route their diagnostics through our EventLog.
                    TheSystem.WriteEventLogEntryHandler = WriteLogEntry;

                    // Surface EventScheduler exceptions instead of
                    // silently swallowing them.
                    Scheduler.ErrorLogger = (message, ex) =>
                    {
                        WriteLogEntry(
                            "EventScheduler: " + message +
                                (ex != null
                                    ? Environment.NewLine + Environment.NewLine + ex.ToString()
                                    : string.Empty),
                            EventLogEntryType.Error);
                    };

                    // Memory guard. Built here because it needs
                    // WriteLogEntry and eventLog, which exist by now.
                    _memoryGate = new ServiceMemoryGate(
                        "WorkflowService",
                        (string level, string message) =>
                        {
                            WriteLogEntry(
                                message,
                                level == "warn"
                                    ? EventLogEntryType.Warning
                                    : EventLogEntryType.Error);
                        });

                    Dravobex.ContentCentral.BusinessObjects.MicrosoftGraphAssemblyRedirects.Initialize();
                    Dravobex.ContentCentral.BusinessObjects.EnterpriseLibraryAssemblyRedirects.Initialize();
                    esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();
                    TheSystem.SetupSqlConnection();
                };

                if (installerReadinessRequested)
                {
                    initialized = Installation.ServiceBootstrapReadiness.TryRunBounded(
                        initialize,
                        Installation.ServiceBootstrapReadiness.InstallerRuntimeInitializationTimeout,
                        out runtimeInitializationError);
                }
                else
                {
                    try
                    {
                        initialize();
                        initialized = true;
                    }
                    catch (Exception runtimeInitializationException)
                    {
                        initialized = false;
                        runtimeInitializationError =
                            runtimeInitializationException.GetType().FullName;
                    }
                }

                if (initialized) return true;

                // Retrying stops after the last attempt, or after an installer-bounded attempt
                // whose reported error equals TimeoutException's full name.
                bool deadlineTerminatedOwner = runtimeInitializationAttempt == runtimeInitializationAttempts ||
                    (installerReadinessRequested &&
                     runtimeInitializationError == typeof(System.TimeoutException).FullName);
                if (deadlineTerminatedOwner)
                {
                    QueueScmStop();
                }

                try
                {
                    WriteLogEntry(
                        "Workflow Service runtime initialization failed (attempt " +
                        runtimeInitializationAttempt + " of " +
                        runtimeInitializationAttempts + "; type " +
                        runtimeInitializationError + ").",
                        EventLogEntryType.Error);
                }
                catch
                {
                    // The diagnostic sink is the dependency that may have
                    // failed; do not fail the startup thread on it.
                }

                if (deadlineTerminatedOwner) break;

                // No sleep follows the final attempt.
                if (runtimeInitializationAttempt < runtimeInitializationAttempts)
                {
                    Thread.Sleep(
                        Installation.ServiceBootstrapReadiness.RuntimeInitializationRetryDelay);
                }
            }

            return false;
        }

        private void QueueScmStop()
        {
            // The coordinator is given _stopQueued by reference, the Stop call, a reset of the
            // flag and a FailFast fallback for when the stop cannot be queued.
            var queuedStopCompletion = Installation.ServiceStopCoordinator.QueueScmStop(
                ref _stopQueued,
                () => Stop(),
                () => System.Threading.Interlocked.Exchange(ref _stopQueued, 0),
                () => Environment.FailFast("Workflow Service could not queue its SCM stop control."));
            // A null result leaves the previously stored task in place. The volatile write
            // publishes a new task to EnsurePreviousStopQuiesced on other threads.
            if (queuedStopCompletion != null)
            {
                System.Threading.Volatile.Write(ref QueuedStopCompletion, queuedStopCompletion);
            }
        }

        private bool TryStartGenerationThread(Thread worker)
        {
            // A start is refused once a stop has begun or ServiceStarted is false.
            // GenerationStartsInFlight lets the quiescence check see starts still in progress.
            return Installation.ServiceStopCoordinator.TryStartGenerationThread(
                ref GenerationStartsInFlight,
                () => System.Threading.Volatile.Read(ref _stopStarted) != 0 ||
                    !System.Threading.Volatile.Read(ref ServiceStarted),
                worker);
        }

        private bool TryEnterSchedulerCallback(int generation)
        {
            // The caller passes the generation it captured earlier. Entry is refused when that
            // differs from the current SchedulerGeneration or a stop is under way, and every
            // successful entry must be paired with ExitSchedulerCallback.
            return Installation.ServiceStopCoordinator.TryEnterGenerationCallback(
                ref SchedulerCallbacksInFlight,
                generation,
                () => System.Threading.Volatile.Read(ref SchedulerGeneration),
                () => System.Threading.Volatile.Read(ref _stopStarted) != 0 ||
                    !System.Threading.Volatile.Read(ref ServiceStarted));
        }

        private void ExitSchedulerCallback()
        {
            Installation.ServiceStopCoordinator.ExitGenerationCallback(ref SchedulerCallbacksInFlight);
        }

        private void EnsurePreviousStopQuiesced()
        {
            // Returns at once when no stop has started, as on the first start.
            if (System.Threading.Volatile.Read(ref _stopStarted) == 0) return;
            bool gateTaken = false;
            try
            {
                // This check does not wait for workers to finish. It fails immediately if the
                // schedule lock is not free within one second, a counter is non-zero, any worker
                // or startup thread is alive, the queued stop is incomplete, or schedules are
                // still being processed.
                Monitor.TryEnter(ScheduleThreadLock, TimeSpan.FromSeconds(1), ref gateTaken);
                if (!gateTaken ||
                    System.Threading.Volatile.Read(ref GenerationStartsInFlight) != 0 ||
                    System.Threading.Volatile.Read(ref SchedulerCallbacksInFlight) != 0 ||
                    (StartupThread != null && StartupThread.IsAlive) ||
                    (QueuedStopCompletion != null && !QueuedStopCompletion.IsCompleted) ||
                    (LiveEventThread != null && LiveEventThread.IsAlive) ||
                    (CreateSchedulesThread != null && CreateSchedulesThread.IsAlive) ||
                    (RelayFaxResponseThread != null && RelayFaxResponseThread.IsAlive) ||
                    (PacketCompletionThread != null && PacketCompletionThread.IsAlive) ||
                    (SignatureCompletionThread != null && SignatureCompletionThread.IsAlive) ||
                    (WorkflowTaskThread != null && WorkflowTaskThread.IsAlive) ||
                    (WorkQueueExpirationThread != null && WorkQueueExpirationThread.IsAlive) ||
                    (MemoryGuardThread != null && MemoryGuardThread.IsAlive) ||
                    (CrashAnalysisThread != null && CrashAnalysisThread.IsAlive) ||
                    System.Threading.Volatile.Read(ref ExternalChildOperationsInFlight) != 0 ||
                    (SchedulesBeingProcessed != null && SchedulesBeingProcessed.Count != 0))
                {
                    throw new InvalidOperationException(
                        "Workflow Service cannot start a new generation while the previous workers are still running.");
                }
            }
            finally
            {
                if (gateTaken) Monitor.Exit(ScheduleThreadLock);
            }
        }

        // No-op outside the installer's named-event bootstrap protocol.
        private void EnsureInstallerDatabaseReady()
        {
            if (string.IsNullOrWhiteSpace(bootstrapReadyEventName)) return;
            if (!Installation.ServiceBootstrapReadiness.TryRunBounded(
                () =>
                {
                    // The schema version test runs bounded by the installer database timeout. On
                    // failure, lastError carries the type name used in the thrown message.
                    var database = new DB();
                    database.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
                },
                Installation.ServiceBootstrapReadiness.InstallerDatabaseReadinessTimeout,
                out string lastError))
            {
                throw new InvalidOperationException(
                    "Installer database readiness was not proven; type " + lastError + ".");
            }
        }

        protected override void OnStop()
        {
            // Passes true to StopService.
            StopService(true);
        }
    }
}
