/*
 * Times one bulk commit-properties POST from the start of the request to its end. Begin stores a
 * private State in HttpContext.Items, but only when the route matches and timing is enabled. Mark,
 * SetCounts, BeginBatch and End all look that State up, and each does nothing beyond its basic
 * work when it is absent. BeginBatch ties a measured batch to the request's correlation id, and
 * disposing the batch scope copies its item counts back into the State. End removes the State,
 * adds the total elapsed time and the HTTP status, and hands the record to the timing writer, so
 * Begin must run first and End last.
 */
using System;
using System.Diagnostics;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    /// <summary>
    /// Request lifecycle adapter for bulk property timing. It captures
    /// monotonic phase marks and counts in per-request state and hands them
    /// to the bulk property save timing writer when the request ends.
    /// </summary>
    internal static class BulkSaveRequestTiming
    {
        /// <summary>
        /// A private object instance serves as the Items key, so no other code can read, overwrite
        /// or collide with this entry.
        /// </summary>
        private static readonly object Key = new object();

        internal enum Milestone
        {
            PostMapRequestHandler,
            PostAcquireRequestState,
            ControllerEntered,
            PreflightCompleted,
            LoopCompleted,
            ControllerExited
        }

        internal static void Begin(HttpContext context)
        {
            try
            {
                // Every condition must hold before State is created. A GET request, another route,
                // or a request carrying extra PathInfo after the route leaves no State, so every
                // later call for that request is a no-op.
                if (context == null ||
                    !string.Equals(context.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase) ||
                    !string.Equals(context.Request.AppRelativeCurrentExecutionFilePath, "~/api/react/documents/bulk/commit-properties", StringComparison.OrdinalIgnoreCase) ||
                    !string.IsNullOrEmpty(context.Request.PathInfo) ||
                    !BulkPropertySaveTiming.IsEnabled)
                    return;
                // The State constructor starts the Stopwatch, so every later mark counts
                // milliseconds from this point.
                context.Items[Key] = new State();
            }
            catch
            {
                // Timing route matching is telemetry only.
            }
        }

        internal static void Mark(HttpContext context, Milestone milestone)
        {
            try
            {
                State state = context?.Items[Key] as State;
                if (state == null)
                    return;
                // Elapsed time is read once before the switch, and each milestone overwrites only
                // its own field. Marking the same milestone twice keeps the later time, and an
                // unlisted enum value records nothing.
                var value = state.Clock.ElapsedMilliseconds;
                switch (milestone)
                {
                    case Milestone.PostMapRequestHandler:
                        state.Value.PostMapRequestHandlerMs = value;
                        break;
                    case Milestone.PostAcquireRequestState:
                        state.Value.PostAcquireRequestStateMs = value;
                        break;
                    case Milestone.ControllerEntered:
                        state.Value.ControllerEnteredMs = value;
                        break;
                    case Milestone.PreflightCompleted:
                        state.Value.PreflightCompletedMs = value;
                        break;
                    case Milestone.LoopCompleted:
                        state.Value.LoopCompletedMs = value;
                        break;
                    case Milestone.ControllerExited:
                        state.Value.ControllerExitedMs = value;
                        break;
                }
            }
            catch
            {
                // Diagnostic markers never affect the request.
            }
        }

        internal static void SetCounts(
            HttpContext context,
            int? requested,
            int? succeeded,
            int? failed)
        {
            try
            {
                State state = context?.Items[Key] as State;
                if (state == null)
                    return;
                // The counts are nullable and assigned as given, so passing null clears a count
                // set by an earlier call.
                state.Value.RequestedCount = requested;
                state.Value.SuccessCount = succeeded;
                state.Value.FailedCount = failed;
            }
            catch
            {
                // Diagnostic counts never affect the request.
            }
        }

        /// <summary>
        /// Starts a measured batch linked to the request's correlation id when
        /// the request is being timed, otherwise an unlinked batch.
        /// </summary>
        internal static IDisposable BeginBatch(HttpContext context)
        {
            State state = null;
            // Only the lookup is guarded here; the BeginBatch calls below are not wrapped.
            try { state = context?.Items[Key] as State; }
            catch { /* lookup failure starts an unlinked batch */ }
            // With no State the batch is started without a correlation id, and the returned scope
            // then skips copying counts back.
            var batch = state == null
                ? BulkPropertySaveTiming.BeginBatch()
                : BulkPropertySaveTiming.BeginBatch(state.Value.CorrelationId);
            return new BatchScope(batch, state);
        }

        internal static void End(HttpContext context)
        {
            try
            {
                State state = context?.Items[Key] as State;
                if (state == null)
                    return;
                // Removing the State before writing means a second End call finds nothing and
                // cannot write the record twice.
                context.Items.Remove(Key);
                state.Value.ManagedRequestElapsedMs = state.Clock.ElapsedMilliseconds;
                // The status is read at End, so it reflects whatever the response holds at that
                // point.
                state.Value.HttpStatus = context.Response.StatusCode;
                BulkPropertySaveTiming.TryWriteRequestTiming(state.Value);
            }
            catch
            {
                // Timing must never affect the response already produced.
            }
        }

        private sealed class State
        {
            internal readonly Stopwatch Clock = Stopwatch.StartNew();
            /// <summary>
            /// Each request gets a fresh correlation id formatted with "N", which gives 32 hex
            /// digits and no hyphens.
            /// </summary>
            internal readonly BulkPropertySaveRequestTiming Value = new
                BulkPropertySaveRequestTiming { CorrelationId = Guid.NewGuid().ToString("N") };
        }

        private sealed class BatchScope : IDisposable
        {
            private readonly BulkPropertySaveTiming.Batch batch;
            private readonly State state;
            internal BatchScope(BulkPropertySaveTiming.Batch batch, State state)
            {
                this.batch = batch;
                this.state = state;
            }
            public void Dispose()
            {
                try
                {
                    // The batch is disposed before its admitted and dropped counts are read, so
                    // the copied values are the ones left after the batch closes.
                    batch.Dispose();
                    if (state != null)
                    {
                        state.Value.MeasuredItemCount = batch.AdmittedItemCount;
                        state.Value.DroppedItemCount = batch.DroppedItemCount;
                    }
                }
                catch
                {
                    // Timing must never affect an in-progress request.
                }
            }
        }
    }
}
