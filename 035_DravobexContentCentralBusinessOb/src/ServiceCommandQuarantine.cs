using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Isolates a single queued service command, keyed by its database
    /// ID, so that one unprocessable entry cannot starve everything else
    /// in the queue.
    /// </summary>
    public sealed class ServiceCommandQuarantine
    {
        /// <summary>
        /// The first two failures of an item suspend it for a short delay
        /// apiece before it is tried again.
        /// </summary>
        private static readonly TimeSpan FirstRetryDelay = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Resulting timeline: first failure 30 s, second 2 min, third and every later one 30 min.
        /// </summary>
        private static readonly TimeSpan SecondRetryDelay = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Once an item has failed this many times in a row it is parked
        /// and no longer retried on every cycle.
        ///
        /// Parked is NOT deleted - the command row is left untouched so a
        /// service restart (or a later call of the same processor) can
        /// still pick it up.  What this buys is that one permanently
        /// unprocessable row costs one wasted attempt per <see cref="ParkDuration"/>
        /// instead of one per polling cycle.
        /// </summary>
        public const int MaxQuickRetries = 3;
        private static readonly TimeSpan ParkDuration = TimeSpan.FromMinutes(30);

        /// <summary>
        /// How long quarantine bookkeeping for an item that is never
        /// retried again (its row has since been processed, or the
        /// service restarted and it was abandoned for good) is kept
        /// around before being pruned.
        /// </summary>
        private static readonly TimeSpan EntryLifetime = TimeSpan.FromHours(24);

        /// <summary>
        /// Prune the dictionary once it grows past this many entries, so
        /// a queue that resolves quarantined items normally does not
        /// accumulate bookkeeping indefinitely.  Kept deliberately larger
        /// than any realistic number of poison rows on a single box.
        /// </summary>
        private const int PruneThreshold = 512;

        /// <summary>
        /// Every read or write of _entries happens under this lock, because Dictionary is not
        /// thread-safe.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Dictionary<Guid, Entry> _entries = new Dictionary<Guid, Entry>();
        private readonly string _queueName;

        /// <summary>
        /// May be null; RecordFailure then skips logging.
        /// </summary>
        private readonly Action<string, EventLogEntryType> _log;

        /// <summary>
        /// Test seam.  Production always reads the real clock; a test
        /// points this at a mutable instant so it can walk an entry out
        /// of its park window without sleeping for real time.
        /// </summary>
        internal Func<DateTime> UtcNowForTests;

        private DateTime UtcNow
        {
            get { return UtcNowForTests != null ? UtcNowForTests() : DateTime.UtcNow; }
        }

        /// <param name="queueName">Human-readable name used in event-log messages, e.g. "Command".</param>
        /// <param name="log">
        /// Writes an event-log entry of the given severity, so the caller
        /// decides where the entry goes rather than this type reaching for
        /// a static logger of its own.
        /// </param>
        public ServiceCommandQuarantine(string queueName, Action<string, EventLogEntryType> log)
        {
            // The queue name is required because it prefixes every event-log message. log may be
            // null.
            if (string.IsNullOrEmpty(queueName)) throw new ArgumentException("queueName is required", "queueName");
            _queueName = queueName;
            _log = log;
        }

        /// <summary>
        /// True while an item is parked and should be skipped this cycle.
        /// A suspended item is NOT for processing in this polling cycle
        /// but MUST remain in the queue for a later cycle.
        /// </summary>
        public bool IsSuspended(Guid key)
        {
            lock (_lock)
            {
                Entry entry;
                if (!_entries.TryGetValue(key, out entry)) return false;
                // A key never recorded is never suspended. An expired entry stays in the
                // dictionary with its failure count until RecordSuccess or pruning.
                return UtcNow < entry.SuspendedUntilUtc;
            }
        }

        /// <summary>
        /// Records a successful attempt at <paramref name="key"/>.  Forgets
        /// any failure history, so a transient failure earlier on the same
        /// item cannot count against a later, healthier attempt.
        /// </summary>
        public void RecordSuccess(Guid key)
        {
            lock (_lock)
            {
                // Removing an unknown key is a no-op.
                _entries.Remove(key);
            }
        }

        /// <summary>
        /// Runs <paramref name="work"/> inside a containment boundary for
        /// <paramref name="key"/>, recording the failure (and any event-log
        /// entry included in it) so the caller only has to choose what to
        /// do when it comes back false - typically to leave the row in the
        /// queue rather than deleting it.
        /// </summary>
        /// <remarks>
        /// The ONLY purpose of catching here is that one bad row must not
        /// be able to end a polling sweep and take every unrelated command
        /// queued behind it down with it.
        ///
        /// OutOfMemoryException is rethrown at once rather than treated as
        /// "just another failed item": by the time .NET raises it the
        /// process is already in a degraded state, so catching it here and
        /// recording a failure would either loop on the same poisoned row
        /// or keep the service limping along.  Restarting, which is what
        /// <see cref="ServiceRestartUtility.RestartService"/> does, is the
        /// correct response.
        ///
        /// SQL errors are not contained either: they propagate to the
        /// caller, which leaves the row untouched for the next cycle
        /// instead of it being recorded through <see cref="RecordFailure"/>.
        /// </remarks>
        public bool RunContained(Guid key, string itemDescription, Action work)
        {
            try
            {
                // A null work delegate throws NullReferenceException, which the general catch
                // records as a failure.
                work();
                return true;
            }
            catch (OutOfMemoryException)
            {
                // Never contain a failed allocation.  Processing resumed
                // after one cannot be trusted, and "contain it" would just
                // hide exactly the condition RestartService exists to fix.
                throw;
            }
            catch (SqlException)
            {
                // A SQL error such as a deadlock needs a retry on a later
                // cycle, not poison-row bookkeeping, so it is left to the
                // caller and the row stays in the queue.
                throw;
            }
            catch (Exception exception)
            {
                // The exception is not rethrown. It only reaches the event-log message.
                RecordFailure(key, itemDescription, exception);
                return false;
            }
        }

        /// <summary>
        /// Records one failed attempt at <paramref name="key"/>.
        ///
        /// The first two failures are retried after a short delay; the third
        /// parks the item for <see cref="ParkDuration"/>.
        ///
        /// No upper bound is applied to the number of failures - an item
        /// that keeps failing keeps being retried, it is just retried no
        /// more often than once per <see cref="ParkDuration"/> once
        /// parked.
        /// </summary>
        public void RecordFailure(Guid key, string itemDescription, Exception exception)
        {
            int attempts;
            TimeSpan delay;
            bool parked;
            lock (_lock)
            {
                // Pruning runs only on the failure path and before the new entry is added.
                PruneStaleEntries();

                Entry entry;
                if (!_entries.TryGetValue(key, out entry))
                {
                    entry = new Entry();
                    _entries[key] = entry;
                }

                // The count keeps rising past MaxQuickRetries, so the fourth and later failures
                // each park the item for another 30 min.
                entry.ConsecutiveFailures++;
                attempts = entry.ConsecutiveFailures;

                parked = attempts >= MaxQuickRetries;
                if (parked)
                {
                    delay = ParkDuration;
                }
                else
                {
                    delay = attempts == 1 ? FirstRetryDelay : SecondRetryDelay;
                }

                entry.LastFailureUtc = UtcNow;
                // For example, a first failure at 10:00:00 suspends the item until 10:00:30.
                entry.SuspendedUntilUtc = entry.LastFailureUtc.Add(delay);
            }

            // Outside the lock: writing the event log can block (it is a
            // cross-process call), and the whole point of this type is
            // that a slow or failing queue item must not hold up the rest.
            if (_log == null) return;
            try
            {
                // A null exception is accepted; the message then has no details.
                string details = exception == null
                    ? string.Empty
                    : Environment.NewLine + Environment.NewLine + exception.ToString();

                string message;
                if (parked)
                {
                    message = string.Format(
                        "{0}: {1} has failed {2} consecutive times and is parked for {3} minutes so the rest of the queue keeps draining. It has NOT been deleted; it will be retried after the park window (or after a service restart). If this entry repeats for the same item, that item needs attention.{4}",
                        _queueName,
                        itemDescription,
                        attempts,
                        (int)ParkDuration.TotalMinutes,
                        details);
                }
                else
                {
                    message = string.Format(
                        "{0}: {1} failed (attempt {2} of {3}); retrying in {4} seconds. Other queued items continue to process.{5}",
                        _queueName,
                        itemDescription,
                        attempts,
                        MaxQuickRetries,
                        (int)delay.TotalSeconds,
                        details);
                }

                // Parking is logged as Error and a quick retry as Warning.
                _log(message, parked ? EventLogEntryType.Error : EventLogEntryType.Warning);
            }
            catch
            {
                // The log writer is best effort by definition: if the
                // event log itself is what is failing there is nowhere
                // better to report that to.
            }
        }

        private void PruneStaleEntries()
        {
            // Below 512 entries nothing is pruned, however old.
            if (_entries.Count < PruneThreshold) return;

            DateTime cutoff = UtcNow.Subtract(EntryLifetime);
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            var stale = new List<Guid>();
            foreach (KeyValuePair<Guid, Entry> pair in _entries)
            {
                // Age is measured from the last failure, not from the end of the suspension.
                if (pair.Value.LastFailureUtc < cutoff) stale.Add(pair.Key);
            }
            foreach (Guid key in stale)
            {
                _entries.Remove(key);
            }
        }

        /// <summary>
        /// A class rather than a struct, so changes made through the reference from TryGetValue
        /// persist without writing the entry back.
        /// </summary>
        private sealed class Entry
        {
            public int ConsecutiveFailures;
            public DateTime LastFailureUtc;
            public DateTime SuspendedUntilUtc;
        }
    }
}
