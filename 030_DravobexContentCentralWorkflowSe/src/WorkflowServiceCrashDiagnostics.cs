using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WorkflowService
{
    /// <summary>
    /// WorkflowService-specific crash diagnostics.
    /// Tracks which documents are being processed and attempts to correlate
    /// crashes to specific workflow rules.
    /// </summary>
    public class WorkflowServiceCrashDiagnostics : ServiceCrashDiagnosticsBase
    {
        /// <summary>
        /// These stay null until SetDocumentMetrics is called, so every read below guards against
        /// null.
        /// </summary>
        private Dictionary<Guid, DocumentProcessingMetrics> _documentMetrics;
        private List<Guid> _documentsBeingProcessed;
        private List<Guid> _postScanDocumentsBeingProcessed;

        public WorkflowServiceCrashDiagnostics(Action<string, EventLogEntryType> logMethod)
            : base(logMethod) { }

        protected override string ServiceName => "WorkflowService";

        /// <summary>
        /// Updates the service with current document processing state.
        /// </summary>
        public void SetDocumentMetrics(
            Dictionary<Guid, DocumentProcessingMetrics> documentMetrics,
            List<Guid> documentsBeingProcessed,
            List<Guid> postScanDocumentsBeingProcessed)
        {
            // These are references to the caller's collections, not copies. The report shows
            // whatever those collections hold when diagnostics are generated.
            _documentMetrics = documentMetrics;
            _documentsBeingProcessed = documentsBeingProcessed;
            _postScanDocumentsBeingProcessed = postScanDocumentsBeingProcessed;
        }

        protected override void AppendServiceSpecificDiagnostics(StringBuilder diagnostics)
        {
            // Check queue depths
            int queueDepth = 0;
            // Any failure leaves the depth at 0, so an empty queue and an unreachable database
            // print the same figure.
            try
            {
                ServiceCommandQuery queueQuery = new ServiceCommand().Query;
                // CountAll turns the query into a row count, which ExecuteScalar returns as the
                // single value.
                queueQuery.es.CountAll = true;
                queueDepth = (int)queueQuery.ExecuteScalar();
            }
            catch
            {
                // Database not available
            }

            diagnostics.AppendLine("--- Queue Statistics ---");
            diagnostics.AppendLine($"ServiceCommand Queue Depth: {queueDepth} pending items");
            diagnostics.AppendLine();

            // Show document processing statistics
            diagnostics.AppendLine("--- Documents In-Flight ---");
            // A missing list is reported as 0 rather than omitted.
            diagnostics.AppendLine($"Total Documents Being Processed: {_documentsBeingProcessed?.Count ?? 0}");
            diagnostics.AppendLine($"Total Post-Scan Documents: {_postScanDocumentsBeingProcessed?.Count ?? 0}");
            diagnostics.AppendLine();

            // Show recently processed documents that might have caused the crash
            if (_documentMetrics != null && _documentMetrics.Count > 0)
            {
                diagnostics.AppendLine("--- Document Processing Details ---");
                // Sorting by time elapsed since start, descending, puts the longest-running
                // documents first. For example, one started 120 s ago ranks above one started 5 s
                // ago. Only ten are listed.
                var recentDocs = _documentMetrics.Values
                    .OrderByDescending(m => (DateTime.UtcNow - m.ProcessingStartedUtc).TotalSeconds)
                    .Take(10)
                    .ToList();

                foreach (var docMetric in recentDocs)
                {
                    var duration = DateTime.UtcNow - docMetric.ProcessingStartedUtc;
                    // This is the process-wide managed heap now minus the heap when the document
                    // started, so it also counts other work. It can be negative after a
                    // collection. For example, 50 MB now minus 30 MB at start prints 20.0 MB.
                    var memoryGrowth = (GC.GetTotalMemory(false) - docMetric.StartMemoryBytes) / (1024.0 * 1024.0);

                    diagnostics.AppendLine($"Document ID: {docMetric.DocumentId}");
                    diagnostics.AppendLine($"  Processing Duration: {duration.TotalSeconds:F1} seconds");

                    if (docMetric.WorkflowRuleId.HasValue)
                    {
                        string ruleName = GetWorkflowRuleName(docMetric.WorkflowRuleId.Value);
                        // The "Name (guid)" shape is what the regex in
                        // AnalyzeServiceSpecificPatterns parses from earlier reports. Changing it
                        // breaks rule correlation.
                        diagnostics.AppendLine($"  Workflow Rule: {ruleName} ({docMetric.WorkflowRuleId})");
                    }

                    if (docMetric.CatalogId.HasValue)
                    {
                        diagnostics.AppendLine($"  Catalog ID: {docMetric.CatalogId}");
                    }

                    if (docMetric.DocTypeId.HasValue)
                    {
                        diagnostics.AppendLine($"  DocType ID: {docMetric.DocTypeId}");
                    }

                    diagnostics.AppendLine($"  Estimated Memory Impact: {memoryGrowth:F1} MB");
                    diagnostics.AppendLine();
                }
            }
        }

        protected override void AnalyzeServiceSpecificPatterns(LogCollection logCollection, StringBuilder analysis)
        {
            // Look for workflow rule correlation patterns
            var timeout = TimeSpan.FromSeconds(10);
            // There is a 10-second budget for the whole analysis. On expiry the method returns,
            // and counts gathered so far are dropped without being reported.
            var timeoutStart = DateTime.UtcNow;
            var workflowRuleCrashes = new Dictionary<Guid, int>();

            foreach (var log in logCollection)
            {
                // Check timeout frequently (this is a loop over potentially hundreds of logs)
                if (DateTime.UtcNow - timeoutStart > timeout)
                    return; // Exit early if taking too long

                if (!string.IsNullOrEmpty(log.FormattedMessage))
                {
                    // Look for crash patterns that include workflow rule IDs
                    var matches = System.Text.RegularExpressions.Regex.Matches(
                        log.FormattedMessage,
                        @"Workflow Rule:.*?\(([0-9a-fA-F-]+)\)");

                    foreach (System.Text.RegularExpressions.Match match in matches)
                    {
                        // The capture accepts any run of hex digits and dashes, so TryParse is
                        // what rejects malformed IDs.
                        if (Guid.TryParse(match.Groups[1].Value, out Guid ruleId))
                        {
                            // Counting is per match, so a log that names the same rule twice adds
                            // 2.
                            if (!workflowRuleCrashes.ContainsKey(ruleId))
                                workflowRuleCrashes[ruleId] = 0;
                            workflowRuleCrashes[ruleId]++;
                        }
                    }
                }
            }

            // Report on workflow rules that consistently appear in crashes
            if (DateTime.UtcNow - timeoutStart > timeout)
                return;

            // Only rules seen at least 3 times are reported, highest count first.
            var problematicRules = workflowRuleCrashes
                .Where(kvp => kvp.Value >= 3) // Appears in at least 3 crashes
                .OrderByDescending(kvp => kvp.Value)
                .ToList();

            if (problematicRules.Count == 0)
                return;

            analysis.AppendLine("--- Problematic Workflow Rules ---");
            analysis.AppendLine("Rules appearing in 3+ crashes:");
            analysis.AppendLine();

            foreach (var ruleEntry in problematicRules)
            {
                // Exiting here can leave the header and some rules written but the list
                // incomplete.
                if (DateTime.UtcNow - timeoutStart > timeout)
                    return;

                string ruleName = GetWorkflowRuleName(ruleEntry.Key);
                // The denominator is the number of logs in the collection. For example, 4 matches
                // across 20 logs prints 20.0%. Count is nonzero here because at least one match
                // was found.
                double percentage = (ruleEntry.Value * 100.0) / logCollection.Count;

                analysis.AppendLine($"Workflow Rule: {ruleName}");
                analysis.AppendLine($"  Rule ID: {ruleEntry.Key}");
                analysis.AppendLine($"  Crash Count: {ruleEntry.Value} ({percentage:F1}% of all crashes)");
                analysis.AppendLine($"  Recommendation: Review this rule for memory-intensive operations");
                analysis.AppendLine();
            }
        }

        /// <summary>
        /// Returns "Unknown" when the rule is absent or the lookup throws.
        /// </summary>
        private string GetWorkflowRuleName(Guid workflowRuleId)
        {
            try
            {
                var rule = new WorkflowRule();
                if (rule.LoadByPrimaryKey(workflowRuleId))
                {
                    return rule.Name;
                }
            }
            catch
            {
                // Database not available
            }
            return "Unknown";
        }
    }

    /// <summary>
    /// Tracks processing metrics for a single document being processed by the WorkflowService.
    /// Used for crash diagnostics to correlate crashes with specific documents and workflow rules.
    /// </summary>
    public class DocumentProcessingMetrics
    {
        /// <summary>
        /// The document ID being processed
        /// </summary>
        public Guid DocumentId { get; set; }

        /// <summary>
        /// When processing started (UTC)
        /// </summary>
        public DateTime ProcessingStartedUtc { get; set; }

        /// <summary>
        /// Workflow rule ID if applicable
        /// </summary>
        public Guid? WorkflowRuleId { get; set; }

        /// <summary>
        /// Catalog ID for this document
        /// </summary>
        public Guid? CatalogId { get; set; }

        /// <summary>
        /// DocType ID for this document
        /// </summary>
        public Guid? DocTypeId { get; set; }

        /// <summary>
        /// Memory usage when this document was added to processing
        /// </summary>
        public long StartMemoryBytes { get; set; }
    }
}
