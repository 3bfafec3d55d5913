/*
 * Coordinates a service stop under one time budget. Static helpers use caller-owned int flags and
 * a shared monitor so that only one stop is claimed, start commands and generation work are
 * refused once a stop is requested, and the SCM stop callback is queued only once, with a
 * fallback. Each instance starts a stopwatch when it is built, and every wait, join or background
 * start draws on what is left of that budget, which is capped at DefaultBudget. WaitUntil polls on
 * a bounded background thread through RunBounded, StartBackgroundWork and Join. StartBackground
 * and QueueBestEffort start work without waiting for it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.Installation
{
    public sealed class ServiceStopCoordinator
    {
        /// <summary>
        /// Serves as both the default budget and the upper cap: a requested budget of 60 seconds is
        /// stored as 26 seconds.
        /// </summary>
        public static readonly TimeSpan DefaultBudget = TimeSpan.FromSeconds(26);
        /// <summary>
        /// WaitUntil sleeps for this long between polls, or for less when the deadline is closer.
        /// </summary>
        private static readonly TimeSpan DefaultPollInterval = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Started in the constructor, so the budget counts from construction rather than from the
        /// first wait, and all phases share it.
        /// </summary>
        private readonly Stopwatch _clock;
        private readonly TimeSpan _budget;
        /// <summary>
        /// Creates the threads for StartBackgroundWork and StartBackground; the shorter
        /// constructors pass one that calls new Thread.
        /// </summary>
        private readonly Func<ThreadStart, Thread> _threadFactory;

        public ServiceStopCoordinator()
            : this(DefaultBudget)
        {
        }

        public ServiceStopCoordinator(TimeSpan budget)
            : this(budget, start => new Thread(start))
        {
        }

        public ServiceStopCoordinator(TimeSpan budget, Func<ThreadStart, Thread> threadFactory)
        {
            // Zero and negative budgets are rejected, while budgets above the cap are clamped
            // below rather than rejected.
            if (budget <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException("budget");
            if (threadFactory == null)
                throw new ArgumentNullException("threadFactory");

            _budget = budget > DefaultBudget ? DefaultBudget : budget;
            _threadFactory = threadFactory;
            _clock = Stopwatch.StartNew();
        }

        /// <summary>
        /// Exchange always writes 1, so only the first caller since the last Reset sees the old 0
        /// and gets true.
        /// </summary>
        public static bool TryBegin(ref int stopStarted)
        {
            return Interlocked.Exchange(ref stopStarted, 1) == 0;
        }

        public static bool TryClaimStopAndCloseAdmission(
            object admissionLock,
            ref int stopStarted,
            Action publishStopped)
        {
            if (admissionLock == null)
                throw new ArgumentNullException("admissionLock");
            if (publishStopped == null)
                throw new ArgumentNullException("publishStopped");

            // publishStopped runs inside the admission monitor. A TryRunProviderStartCommand on
            // the same lock therefore either finishes before the claim or runs after it, in which
            // case it refuses to start, provided stopRequested reads what publishStopped
            // publishes.
            lock (admissionLock)
            {
                // The flag is set before publishStopped runs, so if publishStopped throws, the
                // claim stays taken and the exception reaches the caller.
                if (Interlocked.Exchange(ref stopStarted, 1) != 0)
                    return false;

                publishStopped();
                return true;
            }
        }

        /// <summary>
        /// Runs a start command only while no stop has been requested, using
        /// the same monitor as stop admission.
        /// </summary>
        public static bool TryRunProviderStartCommand(
            object admissionLock,
            Func<bool> stopRequested,
            Action startCommand)
        {
            if (admissionLock == null)
                throw new ArgumentNullException("admissionLock");
            if (stopRequested == null)
                throw new ArgumentNullException("stopRequested");
            if (startCommand == null)
                throw new ArgumentNullException("startCommand");

            lock (admissionLock)
            {
                if (stopRequested())
                    return false;

                // The start command runs while the monitor is held, so a concurrent stop claim
                // blocks until the command returns.
                startCommand();
                return true;
            }
        }

        /// <summary>
        /// Re-arms the flag so TryBegin or TryClaimStopAndCloseAdmission can succeed again.
        /// </summary>
        public static void Reset(ref int stopStarted)
        {
            Interlocked.Exchange(ref stopStarted, 0);
        }

        /// <summary>
        /// Claims the stop queue once, then hands the stop callback to the
        /// ThreadPool, falling back to a dedicated background thread.
        /// A failed queue attempt releases the claim and fails closed.
        /// </summary>
        public static Task QueueScmStop(
            ref int queueStarted,
            Action stop,
            Action resetQueue,
            Action failClosed)
        {
            // The primary path reports the bool from QueueUserWorkItem. The fallback reports true
            // once Start returns, and an exception from Start reaches the fallback catch in the
            // overload below.
            return QueueScmStop(
                ref queueStarted,
                stop,
                resetQueue,
                failClosed,
                callback => ThreadPool.QueueUserWorkItem(ignored => callback()),
                callback =>
                {
                    var fallback = new Thread(() => callback())
                    {
                        IsBackground = true
                    };
                    fallback.Start();
                    return true;
                });
        }

        public static Task QueueScmStop(
            ref int queueStarted,
            Action stop,
            Action resetQueue,
            Action failClosed,
            Func<Action, bool> queuePrimary,
            Func<Action, bool> queueFallback)
        {
            if (stop == null)
                throw new ArgumentNullException("stop");
            if (resetQueue == null)
                throw new ArgumentNullException("resetQueue");
            if (failClosed == null)
                throw new ArgumentNullException("failClosed");
            if (queuePrimary == null)
                throw new ArgumentNullException("queuePrimary");
            if (queueFallback == null)
                throw new ArgumentNullException("queueFallback");

            // A second call while the claim is held returns null rather than a Task, so callers
            // must check for null.
            if (Interlocked.Exchange(ref queueStarted, 1) != 0)
                return null;

            // Asynchronous continuations keep awaiting code from running on the thread that
            // executes the stop callback.
            var completion = new TaskCompletionSource<bool>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            Action callback = () =>
            {
                try
                {
                    stop();
                    completion.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    // Releases the claim first, so a later QueueScmStop can try again, then faults
                    // the task and runs failClosed.
                    resetQueue();
                    completion.TrySetException(ex);
                    failClosed();
                }
            };

            try
            {
                // A false return and an exception from the primary queue both lead on to the
                // fallback.
                if (queuePrimary(callback))
                    return completion.Task;
            }
            catch
            {
                // Try the fallback below.
            }

            try
            {
                if (queueFallback(callback))
                    return completion.Task;
            }
            catch (Exception ex)
            {
                // The fallback threw, so the claim is released and the returned task is already
                // faulted.
                resetQueue();
                completion.TrySetException(ex);
                failClosed();
                return completion.Task;
            }

            // Reached only when both queues returned false without throwing.
            resetQueue();
            completion.TrySetException(new InvalidOperationException(
                "No SCM stop queue accepted the callback."));
            failClosed();
            return completion.Task;
        }

        public static bool TryStartGenerationThread(
            ref int startsInFlight,
            Func<bool> stopRequested,
            Thread worker)
        {
            // The default start calls Thread.Start and returns true, and any exception from Start
            // propagates after the counter is decremented.
            return TryStartGenerationThread(
                ref startsInFlight,
                stopRequested,
                worker,
                thread =>
                {
                    thread.Start();
                    return true;
                });
        }
        /// <summary>
        /// Runs the rollback if the BackgroundWorker cannot be started, then
        /// rethrows the start failure.
        /// </summary>
        public static void StartBackgroundWorkerOrRollback(
            System.ComponentModel.BackgroundWorker worker,
            object argument,
            Action rollback,
            Action<System.ComponentModel.BackgroundWorker, object> startWorker)
        {
            if (worker == null)
                throw new ArgumentNullException("worker");
            if (rollback == null)
                throw new ArgumentNullException("rollback");
            if (startWorker == null)
                throw new ArgumentNullException("startWorker");

            try
            {
                startWorker(worker, argument);
            }
            catch
            {
                // Exceptions from rollback are swallowed so that the bare throw rethrows the
                // original start failure with its stack.
                try { rollback(); } catch { }
                throw;
            }
        }

        public static void StartBackgroundWorkerOrRollback(
            System.ComponentModel.BackgroundWorker worker,
            object argument,
            Action rollback)
        {
            StartBackgroundWorkerOrRollback(
                worker,
                argument,
                rollback,
                (candidate, state) => candidate.RunWorkerAsync(state));
        }

        /// <summary>
        /// Admits generation callback work only while the captured generation
        /// is still current and no stop has been requested.
        /// </summary>
        public static bool TryEnterGenerationCallback(
            ref int callbacksInFlight,
            int capturedGeneration,
            Func<int> currentGeneration,
            Func<bool> stopRequested)
        {
            if (currentGeneration == null)
                throw new ArgumentNullException("currentGeneration");
            if (stopRequested == null)
                throw new ArgumentNullException("stopRequested");

            // The first check avoids touching the counter in the common refused case.
            if (capturedGeneration != currentGeneration() || stopRequested())
                return false;

            // Increment, then check again. A stopper that sets the stop and then waits for the
            // counter to reach zero either sees this increment, or this recheck sees the stop. If
            // the stop lands between the two checks, the counter is put back and the method
            // returns false.
            Interlocked.Increment(ref callbacksInFlight);
            if (capturedGeneration == currentGeneration() && !stopRequested())
                return true;

            Interlocked.Decrement(ref callbacksInFlight);
            return false;
        }

        /// <summary>
        /// Only for a call whose TryEnterGenerationCallback returned true, since only that call
        /// left the counter incremented.
        /// </summary>
        public static void ExitGenerationCallback(ref int callbacksInFlight)
        {
            Interlocked.Decrement(ref callbacksInFlight);
        }

        public static bool TryStartGenerationThread(
            ref int startsInFlight,
            Func<bool> stopRequested,
            Thread worker,
            Func<Thread, bool> startWorker)
        {
            if (stopRequested == null)
                throw new ArgumentNullException("stopRequested");
            // A null worker is refused rather than rejected, and this check runs before the
            // startWorker null check.
            if (worker == null)
                return false;
            if (startWorker == null)
                throw new ArgumentNullException("startWorker");

            if (stopRequested())
                return false;

            // Counts only the start attempt, not the life of the thread. The finally block
            // restores the counter even when startWorker throws or the recheck refuses.
            Interlocked.Increment(ref startsInFlight);
            try
            {
                if (stopRequested())
                    return false;
                return startWorker(worker);
            }
            finally
            {
                Interlocked.Decrement(ref startsInFlight);
            }
        }

        public TimeSpan Remaining
        {
            get
            {
                // Clamped at zero, so with a 26 second budget and 30 seconds elapsed the result is
                // zero, not a negative span.
                var remaining = _budget - _clock.Elapsed;
                return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
            }
        }

        public bool IsExpired
        {
            get { return Remaining <= TimeSpan.Zero; }
        }

        /// <summary>
        /// Uses all of the remaining budget as the phase limit.
        /// </summary>
        public bool WaitUntil(Func<bool> completed)
        {
            return WaitUntil(completed, Remaining);
        }

        public bool WaitUntil(Func<bool> completed, TimeSpan maximumWait)
        {
            if (completed == null)
                throw new ArgumentNullException("completed");
            if (maximumWait <= TimeSpan.Zero || Remaining <= TimeSpan.Zero)
                return false;
            // The phase ends at whichever limit comes first: with a maximumWait of 5 seconds and 2
            // seconds remaining, the phase gets 2 seconds.
            var phaseBudget = maximumWait < Remaining ? maximumWait : Remaining;
            var phase = Stopwatch.StartNew();

            bool result = false;
            // The polling runs on a bounded background thread, so a completed() that blocks cannot
            // hold the caller past the budget, because the join gives up at the deadline.
            bool finished = RunBounded(() =>
            {
                while (Remaining > TimeSpan.Zero && phase.Elapsed < phaseBudget)
                {
                    if (completed())
                    {
                        // result is written on the worker thread. It is only trusted when the join
                        // reports that the work finished successfully.
                        result = true;
                        break;
                    }

                    var overallRemaining = Remaining;
                    if (overallRemaining <= TimeSpan.Zero)
                        break;
                    var phaseRemaining = phaseBudget - phase.Elapsed;
                    if (phaseRemaining <= TimeSpan.Zero)
                        break;
                    var remaining = overallRemaining < phaseRemaining
                        ? overallRemaining
                        : phaseRemaining;
                    // Sleeps the smaller of the poll interval and the time left: with 40
                    // milliseconds remaining, it sleeps 40 milliseconds rather than 100.
                    Thread.Sleep(remaining < DefaultPollInterval
                        ? remaining
                        : DefaultPollInterval);
                }
            });

            return finished && result;
        }

        public bool Join(Thread worker)
        {
            // A null thread and the calling thread both count as finished, which avoids a
            // self-join that would spend the whole budget.
            if (worker == null || ReferenceEquals(worker, Thread.CurrentThread))
                return true;

            try
            {
                if (!worker.IsAlive)
                    return true;

                var remaining = Remaining;
                // Skips Join when no time is left. Any exception from IsAlive or Join is reported
                // as not finished.
                return remaining > TimeSpan.Zero && worker.Join(remaining);
            }
            catch
            {
                return false;
            }
        }

        public bool RunBounded(Action action)
        {
            var work = StartBackgroundWork(action);
            // True only if the work started, its thread ended before the deadline, and
            // work.CompletedSuccessfully is true.
            return work != null && Join(work) && work.CompletedSuccessfully;
        }

        public ServiceStopWork StartBackgroundWork(Action action)
        {
            if (action == null || Remaining <= TimeSpan.Zero)
                return null;

            // Created before the thread so the delegate can capture it; its Worker is filled in
            // once the factory returns.
            ServiceStopWork work = new ServiceStopWork(null);
            try
            {
                var worker = _threadFactory(delegate
                {
                    try
                    {
                        action();
                        // Succeeded is set only after action returns, while Completed is set in
                        // the finally block whatever the outcome.
                        Interlocked.Exchange(ref work.Succeeded, 1);
                    }
                    catch
                    {
                        // The failure is reported as an unsuccessful run.
                    }
                    finally
                    {
                        Interlocked.Exchange(ref work.Completed, 1);
                    }
                });

                // Assigned before Start so that Join(work) can find the thread even while the work
                // is running.
                work.Worker = worker;
                worker.IsBackground = true;
                worker.Start();
                return work;
            }
            catch
            {
                // Work did not start.
                return null;
            }
        }

        public bool Join(ServiceStopWork work)
        {
            // A null work item means nothing started, so it yields false, unlike Join(Thread),
            // where null counts as finished.
            return work != null && Join(work.Worker);
        }

        public Thread StartBackground(Action action)
        {
            if (action == null || Remaining <= TimeSpan.Zero)
                return null;

            try
            {
                var worker = _threadFactory(delegate
                {
                    // Exceptions are swallowed and nothing records success or failure.
                    try { action(); }
                    catch { }
                });

                worker.IsBackground = true;
                worker.Start();
                return worker;
            }
            catch
            {
                // Best effort. The caller ignores failures.
                return null;
            }
        }

        public bool QueueBestEffort(Action action)
        {
            // True only means a thread was started, not that the action ran or succeeded.
            return StartBackground(action) != null;
        }
    }
}
