/*
 * Coordinates stopping the health service within one bounded time budget. QueueStop uses an
 * interlocked flag so the stop work is handed off at most once. It tries the thread pool first,
 * then a dedicated background thread, and fails closed when neither accepts the work. RunOwned
 * runs the stop itself: runtime and HTTP cancellations start in parallel, and a short service-down
 * report runs only if both finish in time. It then waits for the monitoring task and chains
 * resource disposal after all of that work ends. Every wait draws on the same stopwatch, and each
 * task's faults are marked observed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.HealthService
{
    /// <summary>
    /// Outcome of RunOwned: whether the monitoring task finished, whether all work including
    /// disposal succeeded within the budget, and a task that ends once every piece of shutdown work
    /// has ended.
    /// </summary>
    internal sealed class HealthServiceShutdownResult
    {
        internal HealthServiceShutdownResult(
            bool monitoringStopped,
            bool stoppedCleanly,
            Task quiescence)
        {
            this.MonitoringStopped = monitoringStopped;
            this.StoppedCleanly = stoppedCleanly;
            // A null task becomes a completed one, so callers can always wait on Quiescence.
            this.Quiescence = quiescence ?? Task.CompletedTask;
        }

        internal bool MonitoringStopped { get; private set; }
        internal bool StoppedCleanly { get; private set; }
        internal Task Quiescence { get; private set; }
    }

    /// <summary>
    /// Owns a single, total stop budget and queues the stop work at most once
    /// until a failed attempt resets it.
    /// </summary>
    internal static class HealthServiceShutdownCoordinator
    {
        internal static readonly TimeSpan MaximumBudget = TimeSpan.FromSeconds(26);
        /// <summary>
        /// How long RunOwned waits for both cancellations before it gives up on sending the report.
        /// </summary>
        private static readonly TimeSpan MaximumCancellationPhase =
            TimeSpan.FromSeconds(2);
        private static readonly TimeSpan MaximumReportPhase =
            TimeSpan.FromSeconds(2);

        /// <summary>
        /// Production overload: the thread pool is the primary scheduler, a new background thread
        /// is the fallback, and failing closed ends the process through Environment.FailFast.
        /// </summary>
        internal static HealthServiceQueueStopResult QueueStop(
            ref int stopQueued,
            Action stop,
            Action resetQueued)
        {
            return QueueStop(
                ref stopQueued,
                stop,
                resetQueued,
                callback => ThreadPool.QueueUserWorkItem(_ => callback()),
                callback =>
                {
                    try
                    {
                        Thread thread = new Thread(() => callback())
                        {
                            IsBackground = true
                        };
                        thread.Start();
                        return true;
                    }
                    catch
                    {
                        // Any failure to create or start the thread counts as not queued, so the
                        // caller fails closed.
                        return false;
                    }
                },
                () => Environment.FailFast(
                    "Health Service could not schedule its failed-bootstrap stop."));
        }

        internal static HealthServiceQueueStopResult QueueStop(
            ref int stopQueued,
            Action stop,
            Action resetQueued,
            Func<Action, bool> queuePrimary,
            Func<Action, bool> queueFallback,
            Action failClosed)
        {
            if (stop == null) throw new ArgumentNullException("stop");
            if (resetQueued == null) throw new ArgumentNullException("resetQueued");
            if (queuePrimary == null) throw new ArgumentNullException("queuePrimary");
            if (queueFallback == null) throw new ArgumentNullException("queueFallback");
            if (failClosed == null) throw new ArgumentNullException("failClosed");
            // Exchange sets the flag and returns its old value atomically, so only the first
            // caller to see 0 goes on; the others get AlreadyQueued and schedule nothing.
            if (Interlocked.Exchange(ref stopQueued, 1) != 0)
            {
                return HealthServiceQueueStopResult.AlreadyQueued;
            }

            // If stop throws, the flag is cleared before failing closed, so a later QueueStop can
            // schedule the stop again if failClosed returns.
            Action queuedWork = () =>
            {
                try
                {
                    stop();
                }
                catch
                {
                    resetQueued();
                    failClosed();
                }
            };

            bool queued;
            try
            {
                queued = queuePrimary(queuedWork);
            }
            catch
            {
                queued = false;
            }

            if (!queued)
            {
                try
                {
                    queued = queueFallback(queuedWork);
                }
                catch
                {
                    queued = false;
                }
            }

            if (queued)
            {
                return HealthServiceQueueStopResult.Queued;
            }

            // Neither scheduler took the work. The finally clears the flag even if failClosed
            // throws; with the default FailFast the process ends here instead.
            try
            {
                failClosed();
            }
            finally
            {
                Interlocked.Exchange(ref stopQueued, 0);
            }

            return HealthServiceQueueStopResult.Failed;
        }

        internal static HealthServiceShutdownResult RunOwned(
            Action cancelRuntime,
            Action cancelPendingHttp,
            Func<CancellationToken, Task> reportServiceDownAsync,
            Task monitoringTask,
            Action disposeMonitoringResources)
        {
            return RunOwned(
                MaximumBudget,
                cancelRuntime,
                cancelPendingHttp,
                reportServiceDownAsync,
                monitoringTask,
                disposeMonitoringResources);
        }

        /// <summary>
        /// Each wait is limited by what remains of totalBudget. Example with 26 s: the
        /// cancellations finish at 0.5 s, the report gets min(25.5, 2) = 2 s, and monitoring may
        /// use the rest. If the cancellations are still running at 2 s, no report is sent.
        /// </summary>
        internal static HealthServiceShutdownResult RunOwned(
            TimeSpan totalBudget,
            Action cancelRuntime,
            Action cancelPendingHttp,
            Func<CancellationToken, Task> reportServiceDownAsync,
            Task monitoringTask,
            Action disposeMonitoringResources)
        {
            if (totalBudget <= TimeSpan.Zero || totalBudget > MaximumBudget)
            {
                throw new ArgumentOutOfRangeException("totalBudget");
            }

            Stopwatch elapsed = Stopwatch.StartNew();
            // StartIsolated never throws, so an action that is missing or can't be scheduled
            // becomes a completed or faulted task instead of aborting the shutdown.
            Task cancellationTask = StartIsolated(cancelRuntime);
            Task httpCancellationTask = StartIsolated(cancelPendingHttp);

            Task cancellations = Task.WhenAll(
                cancellationTask,
                httpCancellationTask);
            bool cancellationsReady = WaitWithinBudget(
                cancellations,
                elapsed,
                totalBudget,
                MaximumCancellationPhase);

            // When the report is skipped, a completed task stands in, so the later WhenAll calls
            // still get a task.
            Task reportTask = cancellationsReady
                ? StartBestEffortReport(reportServiceDownAsync, elapsed, totalBudget)
                : Task.CompletedTask;

            // The phase budget equals the total budget, so this waits for whatever time remains.
            WaitWithinBudget(
                monitoringTask,
                elapsed,
                totalBudget,
                totalBudget);
            bool monitoringStopped =
                monitoringTask == null || monitoringTask.IsCompleted;

            ObserveFault(cancellationTask);
            ObserveFault(httpCancellationTask);
            ObserveFault(reportTask);
            ObserveFault(monitoringTask);

            Task coordinatedQuiescence = Task.WhenAll(
                cancellationTask,
                httpCancellationTask,
                reportTask,
                monitoringTask ?? Task.CompletedTask);

            // Disposal runs after coordinatedQuiescence ends in any state. Resources are therefore
            // not released while cancellation, report or monitoring work may still be using them.
            Task disposalTask = DisposeAfterQuiescence(
                coordinatedQuiescence,
                disposeMonitoringResources);

            // Keep the monitoring resources alive until the already-canceled run
            // quiesces; do not spend a second grace period after that fact. If
            // monitoring reaches its deadline while disposal was merely
            // scheduled, wait for that already-canceled, bounded quiescence.
            WaitWithinBudget(
                coordinatedQuiescence,
                elapsed,
                totalBudget,
                totalBudget);

            // If quiescence faulted or is still running, the disposal wait is skipped and disposal
            // runs on its own.
            if (coordinatedQuiescence.Status == TaskStatus.RanToCompletion)
            {
                WaitWithinBudget(
                    disposalTask,
                    elapsed,
                    totalBudget,
                    totalBudget);
            }

            // Once ownership has been handed to the resource task, failure to
            // observe it in time must not synchronously reclaim those resources.
            ObserveFault(disposalTask);

            Task quiescence = Task.WhenAll(
                coordinatedQuiescence,
                disposalTask);
            ObserveFault(quiescence);

            // A fault, a cancellation or any task still running when the budget ends makes this
            // false.
            bool stoppedCleanly = monitoringStopped
                && coordinatedQuiescence.Status == TaskStatus.RanToCompletion
                && disposalTask.Status == TaskStatus.RanToCompletion;

            return new HealthServiceShutdownResult(
                monitoringStopped,
                stoppedCleanly,
                quiescence);
        }

        /// <summary>
        /// Runs the report on the thread pool with a token that cancels after the smaller of the
        /// remaining budget and MaximumReportPhase. For example, 1.2 s left gives a 1.2 s limit.
        /// The method returns a completed task when there is no delegate or no time left.
        /// </summary>
        private static Task StartBestEffortReport(
            Func<CancellationToken, Task> reportServiceDownAsync,
            Stopwatch elapsed,
            TimeSpan totalBudget)
        {
            if (reportServiceDownAsync == null)
            {
                return Task.CompletedTask;
            }

            TimeSpan remaining = GetRemaining(elapsed, totalBudget);
            if (remaining <= TimeSpan.Zero)
            {
                return Task.CompletedTask;
            }

            CancellationTokenSource reportCancellation =
                new CancellationTokenSource();
            TimeSpan reportBudget = remaining < MaximumReportPhase
                ? remaining
                : MaximumReportPhase;
            reportCancellation.CancelAfter(reportBudget);

            try
            {
                return Task.Run(async () =>
                {
                    try
                    {
                        // Every exception is swallowed, so a failed report never faults the
                        // shutdown.
                        await reportServiceDownAsync(
                            reportCancellation.Token)
                            .ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // The token is cancelled before the source is disposed; a failing Cancel
                        // is ignored so Dispose still runs.
                        try { reportCancellation.Cancel(); } catch { }
                        reportCancellation.Dispose();
                    }
                });
            }
            catch
            {
                try
                {
                    reportCancellation.Cancel();
                    reportCancellation.Dispose();
                }
                catch
                {
                }

                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Returns true at once for a null or completed task and false when the budget is spent.
        /// Otherwise it waits up to min(remaining, phaseBudget) and reports whether the task
        /// finished. Example: with 26 s total, 25 s elapsed and a 2 s phase, it waits 1 s.
        /// </summary>
        private static bool WaitWithinBudget(
            Task task,
            Stopwatch elapsed,
            TimeSpan totalBudget,
            TimeSpan phaseBudget)
        {
            if (task == null || task.IsCompleted)
            {
                return true;
            }

            TimeSpan remaining = GetRemaining(elapsed, totalBudget);
            if (remaining <= TimeSpan.Zero)
            {
                return false;
            }

            if (remaining > phaseBudget)
            {
                remaining = phaseBudget;
            }

            try
            {
                // Racing a delay bounds the wait without throwing on timeout. The result is read
                // from IsCompleted, so errors from waiting are ignored.
                Task.WaitAny(task, Task.Delay(remaining));
            }
            catch
            {
            }

            return task.IsCompleted;
        }

        private static TimeSpan GetRemaining(
            Stopwatch elapsed,
            TimeSpan totalBudget)
        {
            TimeSpan remaining = totalBudget - elapsed.Elapsed;
            return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
        }

        private static Task StartIsolated(Action action)
        {
            return StartIsolated(
                action,
                callback => Task.Run(callback));
        }

        /// <summary>
        /// A null action gives a completed task, and a scheduler that throws or returns null gives
        /// a faulted task, so scheduling never throws to the caller.
        /// </summary>
        internal static Task StartIsolated(
            Action action,
            Func<Action, Task> scheduler)
        {
            if (action == null) return Task.CompletedTask;
            if (scheduler == null) throw new ArgumentNullException("scheduler");

            try
            {
                return scheduler(action)
                    ?? Task.FromException(new InvalidOperationException(
                        "Shutdown scheduler returned no task."));
            }
            catch
            {
                return Task.FromException(new InvalidOperationException(
                    "Shutdown work could not be scheduled."));
            }
        }

        private static Task DisposeAfterQuiescence(
            Task prerequisite,
            Action action)
        {
            return DisposeAfterQuiescence(
                prerequisite,
                action,
                callback => Task.Run(callback));
        }

        /// <summary>
        /// Without an action, the prerequisite itself is returned, so quiescence still tracks it.
        /// Otherwise the action starts once the prerequisite ends in any state. Unwrap makes the
        /// result reflect the action's own completion, not just its scheduling.
        /// </summary>
        internal static Task DisposeAfterQuiescence(
            Task prerequisite,
            Action action,
            Func<Action, Task> scheduler)
        {
            if (action == null)
            {
                return prerequisite ?? Task.CompletedTask;
            }

            if (scheduler == null) throw new ArgumentNullException("scheduler");
            Task wait = prerequisite ?? Task.CompletedTask;
            try
            {
                return wait.ContinueWith(
                    _ => StartIsolated(action, scheduler),
                    CancellationToken.None,
                    TaskContinuationOptions.None,
                    TaskScheduler.Default).Unwrap();
            }
            catch
            {
                return Task.FromException(new InvalidOperationException(
                    "Deferred shutdown disposal could not be scheduled."));
            }
        }

        /// <summary>
        /// Reading Exception marks a faulted task's error as observed. For a task still running, a
        /// continuation does the same read only if that task ends faulted.
        /// </summary>
        private static void ObserveFault(Task task)
        {
            if (task == null)
            {
                return;
            }

            if (task.IsFaulted)
            {
                GC.KeepAlive(task.Exception);
                return;
            }

            if (!task.IsCompleted)
            {
                task.ContinueWith(
                    completed => GC.KeepAlive(completed.Exception),
                    CancellationToken.None,
                    TaskContinuationOptions.NotOnRanToCompletion
                        | TaskContinuationOptions.NotOnCanceled
                        | TaskContinuationOptions.ExecuteSynchronously,
                    TaskScheduler.Default);
            }
        }
    }
}
