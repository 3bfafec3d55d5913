using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.IntegrationService
{
    /// <summary>
    /// The outage bookkeeping and pacing of QuickBooks Desktop reconnection attempts.  One
    /// outage is tracked per Integration Application.  All state is guarded by one lock because
    /// the import and export connections are serviced by different threads.
    /// </summary>
    internal sealed class QuickBooksDesktopReconnectPacer
    {
        // In order, quickest first.
        private static readonly TimeSpan[] Waits = {
            TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10) };

        /// <summary>
        /// Used as the cap in MustWait and derived from the wait ladder, so adding a longer rung
        /// raises the cap too.
        /// </summary>
        internal static readonly TimeSpan LongestWait = Waits[Waits.Length - 1];
        internal static readonly TimeSpan SummaryInterval = TimeSpan.FromMinutes(10);

        /// <summary>
        /// A quiet spell with no fault at all this long means the previous outage is over, and
        /// the next fault is news again — summarised and starting at the quickest rung.
        /// </summary>
        internal static readonly TimeSpan OutageQuietGap = TimeSpan.FromHours(2);

        /// <summary>
        /// One outage per Integration Application. NextAttemptUtc is not moved back by
        /// FollowClockBack, because MustWait caps it instead.
        /// </summary>
        private sealed class Outage
        {
            internal DateTime StartedUtc;
            internal DateTime LastSummaryUtc;
            internal DateTime NextAttemptUtc;
            internal int PacedFailures;
            internal int Failures;
            internal DateTime LastFaultUtc;

            /// <summary>
            /// A clock that steps backwards would otherwise strand the whole queue: no wait
            /// ever ends, and the outage never times out.
            /// </summary>
            internal void FollowClockBack(DateTime nowUtc)
            {
                if (nowUtc < StartedUtc) StartedUtc = nowUtc;
                if (nowUtc < LastSummaryUtc) LastSummaryUtc = nowUtc;
                if (nowUtc < LastFaultUtc) LastFaultUtc = nowUtc;
            }
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Guid, Outage> _outages = new Dictionary<Guid, Outage>();

        /// <summary>
        /// Whether this Integration's QuickBooks Desktop connection has faulted recently enough,
        /// within the outage quiet gap, to count as still reconnecting.
        /// </summary>
        internal bool IsReconnecting(Guid integrationApplicationId, DateTime nowUtc)
        {
            lock (_lock)
            {
                Outage outage;
                if (!_outages.TryGetValue(integrationApplicationId, out outage)) return false;
                // Timestamps are pulled back to the current time before the gap is measured, so a
                // backwards clock cannot make a fault seem older than it is.
                outage.FollowClockBack(nowUtc);
                // A fault older than the outage quiet gap no longer counts.
                return nowUtc - outage.LastFaultUtc <= OutageQuietGap;
            }
        }

        /// <summary>
        /// Which Integrations still owe QuickBooks a paced wait at this moment.
        /// </summary>
        internal IReadOnlyCollection<Guid> GetDeferredIntegrations(DateTime nowUtc)
        {
            lock (_lock)
            {
                List<Guid> deferred = null;

                foreach (KeyValuePair<Guid, Outage> pair in _outages)
                {
                    // Entries stay in the dictionary after their wait ends; only RecordSuccess or
                    // a quiet gap removes them.
                    if (pair.Value.NextAttemptUtc > nowUtc)
                    {
                        if (deferred == null) deferred = new List<Guid>();
                        deferred.Add(pair.Key);
                    }
                }

                return deferred ?? (IReadOnlyCollection<Guid>)Array.Empty<Guid>();
            }
        }

        /// <summary>
        /// Whether a caller must wait out this Integration's next pacing interval before
        /// another QuickBooks call, and how much of it is left.  The interval is clamped so a
        /// clock that has been pushed forwards cannot hold every call away until real time
        /// catches up with it.
        /// </summary>
        internal bool MustWait(Guid integrationApplicationId, DateTime nowUtc, out TimeSpan remaining)
        {
            lock (_lock)
            {
                Outage outage;
                if (_outages.TryGetValue(integrationApplicationId, out outage) &&
                    nowUtc < outage.NextAttemptUtc)
                {
                    TimeSpan cap = LongestWait;
                    // Example: a wait that ends 3 h away after a forward clock jump is cut to 10 s
                    // from now, and the cut is stored.
                    if (outage.NextAttemptUtc - nowUtc > cap)
                        outage.NextAttemptUtc = nowUtc + cap;

                    remaining = outage.NextAttemptUtc - nowUtc;
                    return true;
                }
            }

            remaining = TimeSpan.Zero;
            return false;
        }

        internal QuickBooksDesktopFaultOutcome RecordFault(Guid integrationApplicationId, bool advanceWait, DateTime nowUtc)
        {
            QuickBooksDesktopFaultOutcome outcome = new QuickBooksDesktopFaultOutcome();

            lock (_lock)
            {
                Outage outage;
                // After more than 2 h of quiet, the old outage is dropped, so this fault starts a
                // new one with FirstLoss set and the counters at zero.
                if (_outages.TryGetValue(integrationApplicationId, out outage) && nowUtc - outage.LastFaultUtc > OutageQuietGap)
                {
                    _outages.Remove(integrationApplicationId);
                    outage = null;
                }

                if (outage == null)
                {
                    // NextAttemptUtc starts at now, so a new outage imposes no wait until a fault
                    // that moves the backoff up.
                    outage = new Outage { StartedUtc = nowUtc, LastSummaryUtc = nowUtc, NextAttemptUtc = nowUtc };
                    _outages.Add(integrationApplicationId, outage);
                    outcome.FirstLoss = true;
                }

                outage.FollowClockBack(nowUtc);
                outage.LastFaultUtc = nowUtc;
                outage.Failures++;

                if (advanceWait)
                {
                    outage.PacedFailures++;

                    // Each paced failure moves one rung up, and stays on the last one.
                    TimeSpan wait = Waits[Math.Min(outage.PacedFailures, Waits.Length) - 1];
                    outage.NextAttemptUtc = nowUtc + wait;
                }

                // No summary is sent with the first loss because its own report covers it; later
                // faults send one at most every 10 minutes.
                if (!outcome.FirstLoss && nowUtc - outage.LastSummaryUtc >= SummaryInterval)
                {
                    outcome.SummaryDue = true;
                    outage.LastSummaryUtc = nowUtc;
                }

                outcome.PacedFailures = outage.PacedFailures;
                outcome.Failures = outage.Failures;
                outcome.Downtime = nowUtc - outage.StartedUtc;
            }

            return outcome;
        }

        internal QuickBooksDesktopRecovery RecordSuccess(Guid integrationApplicationId, DateTime nowUtc)
        {
            QuickBooksDesktopRecovery recovery = new QuickBooksDesktopRecovery();

            lock (_lock)
            {
                Outage outage;
                if (_outages.TryGetValue(integrationApplicationId, out outage))
                {
                    // Any success ends the outage, so the next fault starts over at the quickest
                    // rung.
                    _outages.Remove(integrationApplicationId);
                    outage.FollowClockBack(nowUtc);

                    recovery.Recovered = true;
                    recovery.TimeSinceLastFailure = nowUtc - outage.LastFaultUtc;

                    // Failure counts and downtime are reported only when the last fault was within
                    // the quiet gap; an older outage is only marked as recovered.
                    if (nowUtc - outage.LastFaultUtc <= OutageQuietGap)
                    {
                        recovery.EndKnown = true;
                        recovery.Failures = outage.Failures;
                        recovery.Downtime = nowUtc - outage.StartedUtc;
                    }
                }
            }

            return recovery;
        }
    }
}
