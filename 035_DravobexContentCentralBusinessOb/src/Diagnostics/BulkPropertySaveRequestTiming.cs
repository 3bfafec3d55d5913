/*
 * Holds the milestones and counts of one bulk property save request and renders them as a single
 * log line. ToString writes every value as name=value, in a fixed order: status, then the counts,
 * then the milestones in request order, then the total.
 */
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// The timing of one bulk property save request, written by
    /// BulkPropertySaveTiming.TryWriteRequestTiming. Milestones are milliseconds since the request
    /// began; null means the milestone was not reached (or the count is not known).
    /// </summary>
    public class BulkPropertySaveRequestTiming
    {
        public string CorrelationId { get; set; }

        public long? PostMapRequestHandlerMs { get; set; }
        public long? PostAcquireRequestStateMs { get; set; }
        public long? ControllerEnteredMs { get; set; }
        public long? PreflightCompletedMs { get; set; }
        public long? LoopCompletedMs { get; set; }
        public long? ControllerExitedMs { get; set; }
        public long? ManagedRequestElapsedMs { get; set; }

        public int? RequestedCount { get; set; }
        public int? SuccessCount { get; set; }
        public int? FailedCount { get; set; }
        public int? MeasuredItemCount { get; set; }
        public int? DroppedItemCount { get; set; }

        public int? HttpStatus { get; set; }

        public override string ToString()
        {
            // A null CorrelationId concatenates as empty, which gives "Bulk property save request
            // :".
            StringBuilder sb = new StringBuilder("Bulk property save request " + CorrelationId + ":");
            Append(sb, "status", HttpStatus);
            Append(sb, "requested", RequestedCount);
            Append(sb, "succeeded", SuccessCount);
            Append(sb, "failed", FailedCount);
            Append(sb, "measured", MeasuredItemCount);
            // DroppedItemCount is labelled "not measured" in the output.
            Append(sb, "not measured", DroppedItemCount);
            Append(sb, "handler mapped ms", PostMapRequestHandlerMs);
            Append(sb, "session acquired ms", PostAcquireRequestStateMs);
            Append(sb, "controller entered ms", ControllerEnteredMs);
            Append(sb, "preflight completed ms", PreflightCompletedMs);
            Append(sb, "loop completed ms", LoopCompletedMs);
            Append(sb, "controller exited ms", ControllerExitedMs);
            Append(sb, "total ms", ManagedRequestElapsedMs);
            return sb.ToString();
        }

        /// <summary>
        /// The int? arguments also come through this long? overload by implicit nullable widening.
        /// An HttpStatus of 200 appends " status=200", and null appends " status=-".
        /// </summary>
        private static void Append(StringBuilder sb, string name, long? value)
        {
            sb.Append(' ').Append(name).Append('=').Append(value.HasValue ? value.Value.ToString() : "-");
        }
    }
}
