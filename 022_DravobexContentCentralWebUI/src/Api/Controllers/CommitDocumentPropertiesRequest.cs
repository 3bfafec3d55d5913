/*
 * Shapes for committing document properties in single and bulk edits, plus the response for a
 * duplicate warning. The single request carries field values and selections, an expected version
 * string, approval process choices, an optional filing-rule switch, line-item rows and an optional
 * new doc type. The bulk request moves the per-document pieces (id, expected version, fields,
 * selections) into Items. Its approval, filing-rule and doc-type settings sit once on the request
 * rather than on each item. The bulk response holds success and failure counts and a list of item
 * results.
 */
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CommitDocumentPropertiesRequest
    {
        public Dictionary<string, FieldSelectionMutationRequest> FieldSelections { get; set; }
        public Dictionary<string, string> Fields { get; set; }
        public string ExpectedVersion { get; set; }
        public Dictionary<string, string> ApprovalProcesses { get; set; }
        public Dictionary<string, string> ApprovalProcessUsers { get; set; }
        /// <summary>
        /// Nullable bool with three states: true, false, or null when the client left it out.
        /// </summary>
        public bool? UseFilingRules { get; set; }
        public List<Dictionary<string, string>> LineItemRows { get; set; }
        public string NewDocTypeId { get; set; }
        /// <summary>
        /// Defaults to false, so leaving it out of the body keeps the bypass off.
        /// </summary>
        public bool QbDuplicateBypass { get; set; }

        /// <summary>
        /// Newtonsoft's JsonIgnore keeps this property out of JSON reading and writing, and it is
        /// internal, so a request body cannot set it; only code in the same assembly can.
        /// </summary>
        [JsonIgnore]
        internal bool EnforceBulkValidation { get; set; }
    }

    public class BulkCommitDocumentPropertiesItemRequest
    {
        public Dictionary<string, FieldSelectionMutationRequest> FieldSelections { get; set; }
        public string DocumentId { get; set; }
        public string ExpectedVersion { get; set; }
        public Dictionary<string, string> Fields { get; set; }
    }

    public class BulkCommitDocumentPropertiesRequest
    {
        public List<BulkCommitDocumentPropertiesItemRequest> Items { get; set; }
        public Dictionary<string, string> ApprovalProcesses { get; set; }
        public Dictionary<string, string> ApprovalProcessUsers { get; set; }
        public bool? UseFilingRules { get; set; }
        public string NewDocTypeId { get; set; }
    }

    public class BulkCommitDocumentPropertiesItemResult
    {
        public string DocumentId { get; set; }
        public bool Success { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class BulkCommitDocumentPropertiesResponse
    {
        public int SuccessCount { get; set; }
        public int FailedCount { get; set; }
        public List<BulkCommitDocumentPropertiesItemResult> Results { get; set; }
    }

    public class QbDuplicateMatchDto
    {
        public string Id { get; set; }
        public string VersionId { get; set; }
        public string Name { get; set; }
    }

    public class QbDuplicateWarningResponse
    {
        public bool QbDuplicateWarning { get; set; }
        public bool FoundInContentCentral { get; set; }
        public bool FoundInQuickBooks { get; set; }
        public List<QbDuplicateMatchDto> ContentCentralMatches { get; set; }
        /// <summary>
        /// Each match is a free-form string-to-string map, unlike ContentCentralMatches, which uses
        /// the typed QbDuplicateMatchDto.
        /// </summary>
        public List<Dictionary<string, string>> QuickBooksMatches { get; set; }
    }
}
