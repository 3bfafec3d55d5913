using System;
using System.Runtime.Remoting;

namespace Dravobex.ContentCentral.IntegrationService
{
    /// <summary>
    /// Decides how a QuickBooks Desktop fault is handled.
    /// </summary>
    internal static class QuickBooksDesktopFaultPolicy
    {
        /// <summary>
        /// Used when a lost connection leaves it unknown whether QuickBooks recorded the export, so
        /// retrying could record it twice.
        /// </summary>
        internal const string ConnectionLostMessage =
            "The connection to QuickBooks Desktop was lost while this export was being sent, so " +
            "QuickBooks may or may not have recorded it. The Integration Service did not retry " +
            "it. Check QuickBooks before exporting it again.";

        internal const string ServerErrorMessageFormat =
            "QuickBooks Desktop returned an error while this export was being sent ({0}), so it " +
            "may or may not have been recorded. The Integration Service did not retry it. Check " +
            "QuickBooks before exporting it again.";

        /// <summary>
        /// Whether the session a failure belongs to has answered, was created by this very
        /// attempt, or is simply failing again on its next use.
        /// </summary>
        internal static QuickBooksDesktopSessionState SessionState(bool createdForThisAttempt, bool answered)
        {
            // An answer wins over everything else: a session that answered counts as working even
            // if it was just created.
            if (answered)
                return QuickBooksDesktopSessionState.Working;

            if (!createdForThisAttempt)
                return QuickBooksDesktopSessionState.Failing;

            return QuickBooksDesktopSessionState.Fresh;
        }

        internal static QuickBooksDesktopFaultDecision Decide(Exception exception, bool reconnecting,
            bool exportMayHaveBeenSent, QuickBooksDesktopSessionState session)
        {
            // Retry is allowed by default, so an unclassified fault leaves the normal retry path
            // unchanged.
            QuickBooksDesktopFaultDecision decision = new QuickBooksDesktopFaultDecision {
                RetryAllowed = true
            };

            QuickBooksDesktopFaultKind kind = QuickBooksDesktopSessionFault.Classify(exception, reconnecting);

            if (kind == QuickBooksDesktopFaultKind.None)
                return decision;

            bool connectionOpeningFailure = QuickBooksDesktopSessionFault.FailedWhileOpeningSession(exception);
            // A session that failed while opening cannot have answered, so the chain is not
            // searched.
            bool serverAnswered = !connectionOpeningFailure &&
                QuickBooksDesktopSessionFault.ServerAnswered(exception);

            decision.IsSessionFault = true;

            if (kind == QuickBooksDesktopFaultKind.DeadComObject)
            {
                // The COM server is gone, so the session is worthless.
                decision.DiscardSession = true;
            }
            else
            {
                bool unknownSession = QuickBooksDesktopSessionFault.IsUnknownSessionAnywhere(exception);

                // A session that never opened, or that the server has forgotten, cannot be reused.
                decision.DiscardSession = connectionOpeningFailure || unknownSession;

                // Only an answered failure proves the server was heard from.  A working session's
                // failure, and an older session the server no longer knows, need no wait.
                decision.RecordOutage = !serverAnswered;
                bool workingSessionFailed = !connectionOpeningFailure && session == QuickBooksDesktopSessionState.Working;
                bool olderSessionForgotten = !connectionOpeningFailure && unknownSession &&
                                             session != QuickBooksDesktopSessionState.Fresh;
                // Only a fresh or failing session, one the server has not answered, moves the
                // backoff up a rung; see the comment above for the other cases.
                decision.AdvanceWait = decision.RecordOutage && !workingSessionFailed && !olderSessionForgotten;
                // A half-opened session is closed on the server unless the server has already
                // forgotten it.
                decision.CloseRemoteSession = connectionOpeningFailure && !unknownSession;
            }

            // An export is blocked from retry unless the fault proves it never reached QuickBooks,
            // which prevents a duplicate entry.
            if (exportMayHaveBeenSent && !QuickBooksDesktopSessionFault.ProvesNothingWasSent(exception))
            {
                decision.RetryAllowed = false;
                decision.OutcomeUnknownMessage = serverAnswered
                    ? string.Format(ServerErrorMessageFormat,
                        QuickBooksDesktopSessionFault.Describe(exception))
                    : ConnectionLostMessage;
            }

            return decision;
        }

        /// <summary>
        /// Whether a session whose close failed is still worth keeping: a session fault that
        /// neither discards the session nor proves the server answered.
        /// </summary>
        internal static bool KeepAfterFailedClose(Exception closeFailure)
        {
            if (closeFailure == null)
                return false;

            // The failure is judged as if the session were working, with no export in flight.
            QuickBooksDesktopFaultDecision decision = Decide(closeFailure, false, false,
                QuickBooksDesktopSessionState.Working);

            // A fault that leaves the session open and had no answer from the server counts as a
            // passing outage, so the session is kept.
            return decision.IsSessionFault && !decision.DiscardSession && decision.RecordOutage;
        }
    }

    /// <summary>
    /// Clears a connection slot before disposing what it holds, so a reader never picks up a handle
    /// that is being disposed.
    /// </summary>
    internal static class QuickBooksDesktopConnectionSlot
    {
        /// <summary>
        /// Clears a handle slot before disposing what it holds, and puts the old value back only
        /// when the dispose throws and the caller judges the session worth keeping.  The error
        /// always propagates.
        /// </summary>
        internal static void ClearThenDispose<T>(ref T slot, Func<Exception, bool> keepAfterFailedClose)
            where T : class, IDisposable
        {
            T disposing = slot;
            // The slot is cleared before Dispose so a throwing Dispose cannot leave a disposed
            // handle in it unless the caller asks to keep it.
            slot = null;

            if (disposing == null)
                return;

            try
            {
                disposing.Dispose();
            }
            catch (Exception ex)
            {
                if (keepAfterFailedClose != null && keepAfterFailedClose(ex))
                    slot = disposing;

                throw;
            }
        }
    }

    /// <summary>
    /// Pacing of restarts of the QuickBooks Desktop connection helper.
    /// </summary>
    internal static class QuickBooksDesktopHungOpen
    {
        /// <summary>
        /// The least time between two restarts.
        /// </summary>
        internal static readonly TimeSpan MinimumRestartInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// A short throttle so that a handful of calls in quick succession restart nothing.
        /// </summary>
        internal static readonly TimeSpan RestartThrottle = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Any restart is allowed once more than 10 s have passed. Exactly 10 s is still blocked,
        /// and a clock moved back by more than 10 s also allows a restart.
        /// </summary>
        internal static bool RestartAllowed(DateTime? lastRestartUtc, DateTime nowUtc)
        {
            if (!lastRestartUtc.HasValue)
                return true;

            TimeSpan sinceLast = nowUtc - lastRestartUtc.Value;
            return sinceLast > RestartThrottle || sinceLast < -RestartThrottle;
        }

        /// <summary>
        /// How long until <see cref="RestartAllowed"/> allows a restart.
        /// </summary>
        internal static TimeSpan TimeUntilThrottleAllows(DateTime? lastRestartUtc, DateTime nowUtc)
        {
            // If a restart is already allowed, there is no wait.
            if (RestartAllowed(lastRestartUtc, nowUtc))
                return TimeSpan.Zero;

            // One tick past the throttle, since RestartAllowed needs strictly more than it.
            return lastRestartUtc.Value + RestartThrottle - nowUtc + TimeSpan.FromTicks(1);
        }

        internal static TimeSpan TimeUntilRestartAllowed(DateTime? lastRestartUtc, DateTime nowUtc)
        {
            if (!lastRestartUtc.HasValue)
                return TimeSpan.Zero;

            // The wait is limited to the range 0 to 1 minute, so a last-restart time in the future
            // never asks for more than a minute.
            TimeSpan wait = lastRestartUtc.Value + MinimumRestartInterval - nowUtc;

            if (wait <= TimeSpan.Zero)
                return TimeSpan.Zero;

            if (wait >= MinimumRestartInterval)
                return MinimumRestartInterval;

            return wait;
        }
    }
}
