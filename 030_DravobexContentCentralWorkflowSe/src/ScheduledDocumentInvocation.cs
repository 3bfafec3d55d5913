using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WorkflowService
{
    /// <summary>
    /// What became of one document offered to a scheduled rule.
    /// </summary>
    internal enum ScheduledDocumentOutcome
    {
        Completed,
        PrimaryRejected,
        SecondaryRejected,
        Yielded,
        Busy,
        Aborted
    }

    /// <summary>
    /// Counts of one scheduled occurrence over its discovered membership.
    /// </summary>
    internal sealed class ScheduledDocumentRunSummary
    {
        public int MembershipVisited { get; internal set; }
        public int UniqueAttempted { get; internal set; }
        public int SkippedDuplicates { get; internal set; }
        public int Busy { get; internal set; }
        public int Yielded { get; internal set; }
        public int Aborted { get; internal set; }
        /// <summary>Membership entries never reached because the run stopped early.</summary>
        public int Unvisited { get; internal set; }
        /// <summary>The rule or trigger changed since discovery, so the run stopped.</summary>
        public bool DefinitionChanged { get; internal set; }
    }

    /// <summary>
    /// Walks a discovered membership in batches, offering each document once to the rule.
    /// </summary>
    internal static class ScheduledDocumentInvocation
    {
        /// <summary>
        /// The most ids one batch is opened with.
        /// </summary>
        public const int BatchSize = 100;

        /// <summary>
        /// Opens one batch per BatchSize ids (in membership order) and disposes it after use. A
        /// batch whose definition is no longer current ends the run. Each id is offered once: a
        /// repeat is skipped, one that fails the batch preflight is passed over, the others are
        /// processed. The run stops before any id once mayContinue says no, and at once after an
        /// Aborted outcome; whatever was not reached is counted as unvisited.
        /// </summary>
        public static ScheduledDocumentRunSummary Run<TBatch>(
            IList<Guid> membership,
            Func<IList<Guid>, TBatch> openBatch,
            Func<TBatch, bool> definitionCurrent,
            Func<TBatch, Guid, bool> preflight,
            Func<TBatch, Guid, ScheduledDocumentOutcome> process,
            Func<bool> mayContinue)
            where TBatch : IDisposable
        {
            var summary = new ScheduledDocumentRunSummary();
            var attempted = new HashSet<Guid>();
            bool stopped = false;

            for (int start = 0; start < membership.Count && !stopped; start += BatchSize)
            {
                if (!mayContinue())
                    break;

                var ids = new List<Guid>();
                for (int i = start; i < membership.Count && ids.Count < BatchSize; i++)
                    ids.Add(membership[i]);

                using (TBatch batch = openBatch(ids))
                {
                    if (!definitionCurrent(batch))
                    {
                        summary.DefinitionChanged = true;
                        break;
                    }

                    foreach (Guid id in ids)
                    {
                        if (!mayContinue())
                        {
                            stopped = true;
                            break;
                        }
                        summary.MembershipVisited++;

                        if (!attempted.Add(id))
                        {
                            summary.SkippedDuplicates++;
                            continue;
                        }
                        if (!preflight(batch, id))
                            continue;

                        summary.UniqueAttempted++;
                        switch (process(batch, id))
                        {
                            case ScheduledDocumentOutcome.Busy:
                                summary.Busy++;
                                break;
                            case ScheduledDocumentOutcome.Yielded:
                                summary.Yielded++;
                                break;
                            case ScheduledDocumentOutcome.Aborted:
                                summary.Aborted++;
                                stopped = true;
                                break;
                        }
                        if (stopped)
                            break;
                    }
                }
            }

            summary.Unvisited = membership.Count - summary.MembershipVisited;
            return summary;
        }
    }
}
