/*
 * Decides, per capture job, whether an email check may start now, based on a configured interval
 * and the time of the last attempt held in memory. Normalize and IsDue are static helpers.
 * TryBeginCheck reads and updates the per-job attempt record under one lock, so a single instance
 * can be shared across threads. Reset, RetainJobs and ResetAll drop records, which makes the
 * affected jobs due at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public sealed class EmailCheckSchedule
    {
        public static readonly IReadOnlyList<int> StandardIntervalsInSeconds = Array.AsReadOnly(
            new int[] {30, 60, 300, 900, 1800, 3600});

        public const int MaximumIntervalInSeconds = 86400;

        /// <summary>
        /// A missing, zero or negative interval becomes null, meaning no spacing between checks.
        /// Larger values are capped at one day, so 100000 becomes 86400.
        /// </summary>
        public static int? Normalize(int? intervalSeconds)
        {
            if (!intervalSeconds.HasValue || intervalSeconds.Value <= 0)
            {
                return null;
            }

            return Math.Min(intervalSeconds.Value, MaximumIntervalInSeconds);
        }

        /// <summary>
        /// Due when there is no usable interval, no previous attempt, or the clock has gone
        /// backwards. Otherwise it is due once the elapsed time reaches the interval; for example,
        /// with 300 seconds and the last attempt at 12:00:00, it becomes due at exactly 12:05:00.
        /// </summary>
        public static bool IsDue(DateTime? lastAttemptUtc, int? intervalSeconds, DateTime nowUtc)
        {
            int? normalizedSeconds = Normalize(intervalSeconds);
            if (!normalizedSeconds.HasValue || !lastAttemptUtc.HasValue)
            {
                return true;
            }

            TimeSpan elapsed = nowUtc - lastAttemptUtc.Value;
            if (elapsed < TimeSpan.Zero)
            {
                return true;
            }

            return elapsed >= TimeSpan.FromSeconds(normalizedSeconds.Value);
        }

        /// <summary>
        /// Records nowUtc and returns true when the job has no record, its configuration
        /// fingerprint differs by ordinal comparison (two nulls count as equal), or the interval
        /// has passed. Returning false leaves the old record untouched, and a changed fingerprint
        /// starts a check at once.
        /// </summary>
        public bool TryBeginCheck(Guid captureJobId, int? intervalSeconds, DateTime nowUtc,
            string configurationFingerprint = null)
        {
            lock (_sync)
            {
                if (_attempts.TryGetValue(captureJobId, out Attempt attempt))
                {
                    bool configurationUnchanged = string.Equals(
                        attempt.ConfigurationFingerprint,
                        configurationFingerprint,
                        StringComparison.Ordinal);
                    if (configurationUnchanged && !IsDue(attempt.TimeUtc, intervalSeconds, nowUtc))
                    {
                        return false;
                    }
                }

                _attempts[captureJobId] = new Attempt
                {
                    TimeUtc = nowUtc,
                    ConfigurationFingerprint = configurationFingerprint
                };
                return true;
            }
        }

        public void Reset(Guid captureJobId)
        {
            lock (_sync)
            {
                _attempts.Remove(captureJobId);
            }
        }

        public void RetainJobs(IEnumerable<Guid> enabledJobIds)
        {
            // The set is built outside the lock. The key list is copied with ToArray because
            // removing entries while enumerating Keys would throw.
            HashSet<Guid> enabled = new HashSet<Guid>(enabledJobIds);
            lock (_sync)
            {
                foreach (Guid id in _attempts.Keys.Where(id => !enabled.Contains(id)).ToArray())
                {
                    _attempts.Remove(id);
                }
            }
        }

        public void ResetAll()
        {
            lock (_sync)
            {
                _attempts.Clear();
            }
        }

        private sealed class Attempt
        {
            public DateTime TimeUtc;
            public string ConfigurationFingerprint;
        }

        private readonly object _sync = new object();
        private readonly Dictionary<Guid, Attempt> _attempts = new Dictionary<Guid, Attempt>();
    }
}
