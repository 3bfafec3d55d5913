/*
 * Decides before routing whether a body sent to the export queue routes is accepted. The caller
 * turns the result into an HTTP answer; this class only classifies.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// Screens the bodies of export queue mutations (api/react/admin/workflow/export-queue)
    /// before routing: a body must announce its length and may not exceed 64 KiB.
    /// </summary>
    public static class WorkflowExportQueueRequestBodyPolicy
    {
        /// <summary>
        /// 65536 bytes.
        /// </summary>
        public const long MaximumBytes = 64 * 1024;

        private const string RoutePrefix = "/api/react/admin/workflow/export-queue";

        public static WorkflowExportQueueRequestBodyDisposition Evaluate(string method, string path, bool hasContent, long? contentLength)
        {
            // The prefix may appear anywhere in the path, since IndexOf is used. GET, HEAD,
            // OPTIONS and requests without content are never screened.
            if (path == null || path.IndexOf(RoutePrefix, StringComparison.OrdinalIgnoreCase) < 0
                || string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase)
                || string.Equals(method, "HEAD", StringComparison.OrdinalIgnoreCase)
                || string.Equals(method, "OPTIONS", StringComparison.OrdinalIgnoreCase)
                || !hasContent)
            {
                return WorkflowExportQueueRequestBodyDisposition.Pass;
            }

            if (contentLength == null)
            {
                // A body that announces no length is refused rather than read to find its size.
                return WorkflowExportQueueRequestBodyDisposition.LengthRequired;
            }

            // The limit is inclusive. For example, 65536 bytes passes and 65537 is TooLarge. An
            // announced length of 0 passes.
            return contentLength.Value > MaximumBytes
                ? WorkflowExportQueueRequestBodyDisposition.TooLarge
                : WorkflowExportQueueRequestBodyDisposition.Pass;
        }
    }
}
