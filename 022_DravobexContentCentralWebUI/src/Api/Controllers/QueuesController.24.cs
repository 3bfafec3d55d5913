/*
 * Holds the request and response shapes for the queue API: listing, approving, signing, coding,
 * bulk actions, work-queue assignment and export. It also holds a static validator that checks a
 * coding submission against the fields of a document type. The validator resolves each submitted
 * key to a field id, builds a merged view of existing and submitted values, and applies explicit
 * clears. It then checks, in order, required fields that were cleared, entry-list values that
 * changed, and duplicate values. The duplicate check can be scoped by another field's value, which
 * it resolves through a separate helper. Bulk operations report their outcome through a
 * serializable result that carries per-item approval failures.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using GdPicture14;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// One row of a queue listing, flattening the document, its catalog and doc type, and the
    /// current assignment into a single object.
    /// </summary>
    public class QueueItemDto
    {
        public string Id { get; set; }
        public string ContentItemId { get; set; }
        public string DocumentId { get; set; }
        public string LegacyDocumentDetailUrl { get; set; }
        public string DocumentName { get; set; }
        public string CatalogId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogName { get; set; }
        public string DocTypeId { get; set; }
        public string FolderId { get; set; }
        public string AssignedTo { get; set; }
        public string AssignedBy { get; set; }
        public string AssignmentType { get; set; }
        public DateTime AssignedDate { get; set; }
        /// <summary>
        /// Nullable, unlike AssignedDate, so an item without a due date serializes as null rather
        /// than as DateTime.MinValue.
        /// </summary>
        public DateTime? DueDate { get; set; }
        public int Priority { get; set; }
        public string Status { get; set; }
        public string Instructions { get; set; }
        public string Notes { get; set; }
        public Guid? ApprovalProcessId { get; set; }
        public string ApprovalProcessName { get; set; }
        public int? StagePosition { get; set; }
        public string PreviousMember { get; set; }
        public string NextMember { get; set; }
        public string Direction { get; set; }
        public DateTime? MemberDeadline { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public int? PagesCaptured { get; set; }
        public bool IsFavorite { get; set; }
        public bool HasPacket { get; set; }
        public bool IsCheckedOut { get; set; }
        public string CheckedOutBy { get; set; }
        public string ApproveLabel { get; set; }
        public string RejectLabel { get; set; }
        public string ApproveLabelMode { get; set; }
        public string RejectLabelMode { get; set; }
        public string ThumbnailUrl { get; set; }
        /// <summary>
        /// Left null unless the caller fills it; QueueReadRequest.IncludeFieldValues is the
        /// matching request switch.
        /// </summary>
        public List<FieldValueDto> FieldValues { get; set; }
    }

    public class QueueReadRequest
    {
        /// <summary>
        /// Cap on the length of Filters, in characters; this class only declares it and does not
        /// enforce it.
        /// </summary>
        public const int MaximumFilterCharacters = 32_768;

        public string QueueType { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsAwaiting { get; set; }
        public int PageIndex { get; set; }
        /// <summary>
        /// When a request body omits PageSize, the initializer leaves it at 50 instead of 0.
        /// </summary>
        public int PageSize { get; set; } = 50;
        public string SortColumn { get; set; }
        public bool SortDescending { get; set; }
        public string Filters { get; set; }
        public string DocTypeId { get; set; }
        public string DocumentId { get; set; }
        public bool IncludeFieldValues { get; set; }
    }

    public class ApproveRejectRequest
    {
        public string Comments { get; set; }
        public string Pin { get; set; }
        public string SingleUserId { get; set; }
    }

    public class CompleteWorkRequest
    {
        public string Notes { get; set; }
    }

    public class SignRequest
    {
        public string Comments { get; set; }
        public string DocumentVersionId { get; set; }
        public string ContentRevision { get; set; }
        /// <summary>
        /// Each entry is one signature placement on a page; DependsOnSignatureId refers to the Id
        /// of another entry.
        /// </summary>
        public SignRequestSignature[] Signatures { get; set; }
    }

    public class SignRequestSignature
    {
        public string Id { get; set; }
        public int PageIndex { get; set; }
        public string FontFamily { get; set; }
        public int FontSize { get; set; }
        public string Text { get; set; }
        public int LocationX { get; set; }
        public int LocationY { get; set; }
        public int SignatureType { get; set; }
        public string DateFormat { get; set; }
        public string Name { get; set; }
        public string DependsOnSignatureId { get; set; }
    }

    public class RenameCodingItemRequest
    {
        public string NewName { get; set; }
    }

    public class SubmitCodingRequest
    {
        public Dictionary<string, FieldSelectionMutationRequest> FieldSelections { get; set; }
        /// <summary>
        /// Values are typed object so JSON strings, numbers and booleans can all bind;
        /// CodingFieldValidator turns each one into text with ToString, and null becomes an empty
        /// string.
        /// </summary>
        public Dictionary<string, object> FieldValues { get; set; }
        /// <summary>
        /// Nullable, so a request that leaves the option out can be told apart from one that sets
        /// it to false.
        /// </summary>
        public bool? UseFilingRules { get; set; }
        public string CatalogId { get; set; }
        public string DocTypeId { get; set; }
        public string QueueDocTypeId { get; set; }
        /// <summary>
        /// The same ids, as Guids, are what ValidateFieldValues takes as explicitlyClearedFieldIds;
        /// a clear empties the field even where FieldValues holds a non-empty value for it.
        /// </summary>
        public string[] ClearedFieldIds { get; set; }
        public List<Dictionary<string, string>> LineItemRows { get; set; }
        public Dictionary<string, string> ApprovalProcesses { get; set; }
        public Dictionary<string, string> ApprovalProcessUsers { get; set; }
        public CodingWorkQueueAssignmentRequest AfterFilingWorkQueue { get; set; }
        public int? CurrentIndex { get; set; }
        public string SortColumn { get; set; }
        public bool SortDescending { get; set; }
        public string Filters { get; set; }
        public bool IsAdminQueue { get; set; }
        public bool AcknowledgeDuplicateValues { get; set; }
    }

    public class CodingWorkQueueAssignmentRequest
    {
        public bool Enabled { get; set; }
        public bool SendToMyQueue { get; set; }
        public string[] UserIds { get; set; }
        public string[] GroupIds { get; set; }
        public bool NeverExpires { get; set; }
        public int? ExpirationMultiplier { get; set; }
        /// <summary>
        /// With ExpirationMultiplier, describes how long the assignment lasts; NeverExpires is a
        /// separate flag.
        /// </summary>
        public string ExpirationInterval { get; set; }
    }

    public class UpdateCodingMetadataRequest
    {
        public string CatalogId { get; set; }
        public string DocTypeId { get; set; }
    }

    public class PredictCodingFieldsRequest
    {
        public Dictionary<string, string> FieldValues { get; set; }
        public List<Dictionary<string, string>> LineItemRows { get; set; }
    }

    public class PredictionResultDto
    {
        public string Value { get; set; }
        public float Confidence { get; set; }
        public string FieldName { get; set; }
    }

    public class CompleteQueueItemRequest
    {
        public string Action { get; set; }
        public string Comments { get; set; }
    }

    public class BulkActionRequest
    {
        public string[] ItemIds { get; set; }
        public string Comments { get; set; }
        public string Pin { get; set; }
    }

    public class WorkQueueAssignRequest
    {
        public string OperationId { get; set; }
        public string[] ItemIds { get; set; }
        public string[] UserIds { get; set; }
        public string[] GroupIds { get; set; }
        public string AssignmentType { get; set; }
        public bool SendToMyQueue { get; set; }
        public bool NeverExpires { get; set; }
        public int? ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
    }

    public class SendToWorkQueueRequest
    {
        public string OperationId { get; set; }
        public string[] DocumentIds { get; set; }
        public bool SendToMyQueue { get; set; }
        public string[] UserIds { get; set; }
        public string[] GroupIds { get; set; }
        public bool NeverExpires { get; set; }
        public int? ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
    }

    public class SetPriorityRequest
    {
        public string[] ItemIds { get; set; }
        public int Priority { get; set; }
    }

    public class SetExpirationRequest
    {
        public string[] ItemIds { get; set; }
        public bool NeverExpires { get; set; }
        public int? ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
    }

    public class RemoveApprovalRequest
    {
        public string[] ItemIds { get; set; }
        public string Pin { get; set; }
    }

    public class CodingFieldDto
    {
        public FieldSelectionValueDto SelectionValue { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string DataType { get; set; }
        public bool MultiLineText { get; set; }
        public int? MultiLineTextHeight { get; set; }
        public bool IsRequired { get; set; }
        public int? MaxLength { get; set; }
        public string DefaultValue { get; set; }
        public string CurrentValue { get; set; }
        public string[] ListItems { get; set; }
        public bool UseEntryList { get; set; }
        public bool AllowNewEntry { get; set; }
        public bool AddNewEntry { get; set; }
        public string Format { get; set; }
        public bool UseCustomMask { get; set; }
        public bool LeftPad { get; set; }
        public string LeftPadChar { get; set; }
        public bool RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool IsKeyField { get; set; }
        public bool IsContextField { get; set; }
        public bool IsHidden { get; set; }
        public string FieldChoicesDependOnDocTypeFieldId { get; set; }
        public bool HasDependentChoices { get; set; }
        public string BalanceCheckLineItemFieldId { get; set; }
    }

    public class CodingQueueItemDetailDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DocTypeName { get; set; }
        public string DocTypeId { get; set; }
        public string CatalogName { get; set; }
        public string CatalogId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ViewerUrl { get; set; }
        public string DocumentPath { get; set; }
        public int PageCount { get; set; }
        public bool ShowFilingRulesOption { get; set; }
    }

    public class CodingMetadataOptionsDto
    {
        public string SelectedCatalogId { get; set; }
        public string SelectedDocTypeId { get; set; }
        public SimpleOptionDto[] Catalogs { get; set; }
        public SimpleOptionDto[] DocTypes { get; set; }
    }

    /// <summary>
    /// Adds the reloaded item, its fields and approval-process groups to the catalog and doc-type
    /// choices inherited from CodingMetadataOptionsDto.
    /// </summary>
    public class CodingMetadataUpdateDto : CodingMetadataOptionsDto
    {
        public CodingQueueItemDetailDto Item { get; set; }
        public CodingFieldDto[] Fields { get; set; }
        public CodingApprovalProcessGroupDto[] ApprovalProcessGroups { get; set; }
    }

    public class SigningDetailsDto
    {
        public string SignatoryId { get; set; }
        public string DocumentName { get; set; }
        public string DocumentId { get; set; }
        public string DocumentVersionId { get; set; }
        public string ContentRevision { get; set; }
        public int PageCount { get; set; }
        public bool CanSign { get; set; }
        public string CannotSignReason { get; set; }
        public int? MinimumRequired { get; set; }
        public string ServerDate { get; set; }
        public IDictionary<string, string> DatePreviews { get; set; }
        public SigningSignatureDto[] Signatures { get; set; }
    }

    public class SigningSignatureDto
    {
        public string Id { get; set; }
        public int PageIndex { get; set; }
        public string FontFamily { get; set; }
        public int FontSize { get; set; }
        public string Text { get; set; }
        public int LocationX { get; set; }
        public int LocationY { get; set; }
        public bool LocationIsLocked { get; set; }
        public int SignatureType { get; set; }
        public string DateFormat { get; set; }
        public string Name { get; set; }
        public string DependsOnSignatureId { get; set; }
        public bool IsForThisUser { get; set; }
    }

    public class DocsAwaitingSignaturesDto
    {
        public AwaitingSignatureItemDto[] Items { get; set; }
        public int TotalCount { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public QueueScopeDto Scope { get; set; }
        /// <summary>
        /// Starts as an empty array, so the JSON carries [] rather than null when no field
        /// configuration is set.
        /// </summary>
        public ResultFieldConfigDto[] Fields { get; set; } = new ResultFieldConfigDto[0];
    }

    public class AwaitingSignatureItemDto
    {
        public string SessionId { get; set; }
        public string DocumentId { get; set; }
        public string DocumentName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public DateTime DateReceived { get; set; }
        public string[] CompletedSignatories { get; set; }
        public string[] PendingSignatories { get; set; }
        public List<FieldValueDto> FieldValues { get; set; }
    }

    public class QueueExportRequest
    {
        public string QueueType { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsAwaiting { get; set; }
        public string DocTypeId { get; set; }
        public string DocumentId { get; set; }
        public string Format { get; set; }
        public string SortColumn { get; set; }
        public bool SortDescending { get; set; }
        public string Filters { get; set; }
    }

    public class QueueExportResponseDto
    {
        public bool IsAsync { get; set; }
        public string Message { get; set; }
        public int ResultCount { get; set; }
    }

    public class BulkActionRequirementsRequest
    {
        public string[] ItemIds { get; set; }
    }

    public class BulkApprovalActionRequirementsDto
    {
        public bool PinRequired { get; set; }
        public bool NoteRequired { get; set; }
        public string ApproveLabel { get; set; }
        public string RejectLabel { get; set; }
        public bool SignatureRequired { get; set; }
        public string ApproveLabelMode { get; set; }
        public string RejectLabelMode { get; set; }
    }

    public class CodingApprovalProcessGroupDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool RequireAssignment { get; set; }
        public string SelectedMemberId { get; set; }
        public string SelectedUserId { get; set; }
        public List<ApprovalProcessOptionDto> Options { get; set; }
    }

    public class CodingFieldValidationError
    {
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public string Error { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Set true only for soft duplicates, meaning the client may resubmit with
        /// AcknowledgeDuplicateValues to get past it; it is false for every other error kind.
        /// </summary>
        public bool CanAcknowledge { get; set; }
    }

    public static class CodingFieldValidator
    {
        /// <summary>
        /// Returns every problem found rather than stopping at the first, so the client can flag
        /// all the bad fields at once; an empty list means the submission passed.
        /// </summary>
        public static List<CodingFieldValidationError> ValidateFieldValues(
            Dictionary<string, object> fieldValues,
            Dictionary<Guid, string> existingFieldValues,
            DocTypeFieldCollection docTypeFields,
            IEnumerable<Guid> explicitlyClearedFieldIds = null,
            bool acknowledgeDuplicateValues = false,
            ISet<Guid> validatedSelectionFieldIds = null)
        {
            var errors = new List<CodingFieldValidationError>();

            // Nothing submitted and nothing cleared means nothing to check; existingFieldValues
            // and docTypeFields are not read on this path.
            if ((fieldValues == null || fieldValues.Count == 0) &&
                (explicitlyClearedFieldIds == null || !explicitlyClearedFieldIds.Any()))
            {
                return errors;
            }

            // Null becomes an empty dictionary so the two loops over fieldValues below can run.
            fieldValues = fieldValues ?? new Dictionary<string, object>();
            // A copy, so the caller's dictionary is not changed; it starts as the stored values
            // and takes submitted and cleared values on top.
            var mergedValues = new Dictionary<Guid, string>(existingFieldValues);
            // Records exactly what the client sent, empty strings included, keyed by the resolved
            // field id; entry-list validation reads this map.
            var submittedValues = new Dictionary<Guid, string>();
            // Submitted keys are looked up here and the value stored under the mapped field id,
            // not under the parsed key, so every dictionary below is keyed by field id.
            var submittedFieldIds = docTypeFields.BuildSubmittedNonLineItemFieldIdMap();

            foreach (var state in fieldValues)
            {
                // A key that is not a Guid and a Guid the map does not know both give
                // INVALID_FIELD_ID with an empty FieldName, and the value is dropped from the
                // later checks.
                if (!Guid.TryParse(state.Key, out Guid stateKey) ||
                    !submittedFieldIds.TryGetValue(stateKey, out Guid fieldId))
                {
                    errors.Add(new CodingFieldValidationError
                    {
                        FieldId = state.Key,
                        FieldName = string.Empty,
                        Error = "INVALID_FIELD_ID",
                        Message = "The field does not belong to the selected document type"
                    });
                    continue;
                }

                string value = state.Value?.ToString() ?? "";
                submittedValues[fieldId] = value;

                // An empty submitted value does not overwrite a stored one. For example, with
                // stored A="100" and submitted A="", the merged A stays "100" while the submitted
                // A is "". Only an explicit clear empties the merged value.
                if (!string.IsNullOrEmpty(value))
                {
                    mergedValues[fieldId] = value;
                }
            }

            // Runs after the submissions, so a clear wins over a non-empty value sent for the same
            // field. Cleared ids are used as given, without passing through submittedFieldIds.
            foreach (var clearedFieldId in explicitlyClearedFieldIds ?? Enumerable.Empty<Guid>())
            {
                submittedValues[clearedFieldId] = string.Empty;
                mergedValues[clearedFieldId] = string.Empty;
            }

            // A separate pass, so that requiredness is judged against the merged values after
            // every clear has been applied. A cleared id that matches no doc type field yields no
            // error.
            foreach (var clearedFieldId in explicitlyClearedFieldIds ?? Enumerable.Empty<Guid>())
            {
                var dtf = docTypeFields.Cast<DocTypeField>().FirstOrDefault(field =>
                    field.Id.HasValue && field.Id.Value == clearedFieldId);
                if (dtf != null && DocumentPropertiesHelper.GetFieldIsRequired(dtf, mergedValues))
                {
                    errors.Add(new CodingFieldValidationError
                    {
                        FieldId = clearedFieldId.ToString(),
                        FieldName = dtf.Name,
                        Error = "REQUIRED_FIELD",
                        Message = "This required field cannot be cleared"
                    });
                }
            }

            // Only values that differ from the stored ones, compared ordinally with null read as
            // empty, are checked against entry lists. Ids listed in validatedSelectionFieldIds are
            // skipped. For example, with stored A="X", a submitted "X" is skipped but "x" is
            // checked. A field with no stored value is always checked. The returned errors are
            // copied into CodingFieldValidationError with CanAcknowledge left false.
            errors.AddRange(
                docTypeFields
                    .ValidateEntryListValues(
                        submittedValues
                            .Where(pair => (validatedSelectionFieldIds == null ||
                                           !validatedSelectionFieldIds.Contains(pair.Key)) &&
                                          (!existingFieldValues.ContainsKey(pair.Key) ||
                                           !string.Equals(existingFieldValues[pair.Key] ?? string.Empty,
                                                          pair.Value ?? string.Empty,
                                                          StringComparison.Ordinal)))
                            .ToDictionary(pair => pair.Key, pair => pair.Value),
                        mergedValues)
                    .Select(error => new CodingFieldValidationError
                    {
                        FieldId = error.FieldId,
                        FieldName = error.FieldName,
                        Error = error.Error,
                        Message = error.Message
                    }));

            // Second pass over the submission, in the same key order, for duplicates. Keys
            // rejected in the first loop are skipped silently here because they were already
            // reported.
            foreach (var state in fieldValues)
            {
                if (!Guid.TryParse(state.Key, out Guid stateKey) ||
                    !submittedFieldIds.TryGetValue(stateKey, out Guid fieldId))
                {
                    continue;
                }

                string value = state.Value?.ToString() ?? "";
                // Empty values are never duplicate-checked, so clearing a field cannot trigger
                // DUPLICATE_VALUE.
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }

                // Lookup by the mapped id; if the map yields an id that is not in the collection,
                // the value is skipped.
                var dtf = docTypeFields.Cast<DocTypeField>().FirstOrDefault(f =>
                    f.Id.HasValue && f.Id.Value == fieldId);
                if (dtf == null)
                {
                    continue;
                }

                // Runs for every non-empty submitted value, changed or not, and passes the merged
                // values so that a dependent field's value reflects this submission.
                ValidateDuplicateValue(dtf, value, mergedValues, errors, acknowledgeDuplicateValues);
            }

            return errors;
        }

        /// <summary>
        /// Adds at most one DUPLICATE_VALUE error for the field. It reads the field's duplicate
        /// settings, the dependent value and the existing-value count.
        /// </summary>
        internal static void ValidateDuplicateValue(
            DocTypeField dtf,
            string value,
            Dictionary<Guid, string> mergedValues,
            List<CodingFieldValidationError> errors,
            bool acknowledgeDuplicateValues = false)
        {
            // A null CheckForDuplicateValue is treated like false: no check.
            if (!dtf.CheckForDuplicateValue.HasValue || !dtf.CheckForDuplicateValue.Value)
            {
                return;
            }

            bool requireUniqueValue = dtf.RequireUniqueValue.GetValueOrDefault();
            // Acknowledgement silences only soft duplicates. With RequireUniqueValue true, the
            // error is still raised and cannot be acknowledged. With it false or null and
            // acknowledgeDuplicateValues true, the method returns before querying.
            if (acknowledgeDuplicateValues && !requireUniqueValue)
            {
                return;
            }

            // Null when the field has no dependency or the dependent value cannot be found;
            // otherwise the count is restricted by that value.
            string dependentOnValue = ResolveDependentDuplicateValue(dtf, mergedValues);
            var results = new List<Guid>();
            int dupeCount = DocumentFieldCollection.GetExistingValueCount(
                dtf,
                value,
                dependentOnValue,
                results);

            // Any positive count gives one error for the field, however many matches there are.
            if (dupeCount > 0)
            {
                // In ValidateFieldValues, dtf is only ever found by matching a present Id, so
                // Id.Value is set on that path.
                errors.Add(new CodingFieldValidationError
                {
                    FieldId = dtf.Id.Value.ToString(),
                    FieldName = dtf.Name,
                    Error = "DUPLICATE_VALUE",
                    Message = requireUniqueValue
                        ? "A document with this value already exists; this field does not allow duplicate values"
                        : "A document with this value already exists",
                    CanAcknowledge = !requireUniqueValue
                });
            }
        }

        /// <summary>
        /// Finds the value of the field that a duplicate check depends on, taken from the merged
        /// values; null means the field has no dependency or the value could not be resolved.
        /// </summary>
        internal static string ResolveDependentDuplicateValue(
            DocTypeField dtf,
            Dictionary<Guid, string> mergedValues)
        {
            if (!dtf.DuplicateValueDependsOnDocTypeFieldId.HasValue)
            {
                return null;
            }

            // The dependency is stored as a field id and loaded from storage; if the load fails,
            // the check runs without a dependency.
            var dependentOnDtf = new DocTypeField();
            if (!dependentOnDtf.LoadByPrimaryKey(dtf.DuplicateValueDependsOnDocTypeFieldId.Value))
            {
                return null;
            }

            // A loaded field without a DocTypeId is re-resolved through LoadByGlobalField to its
            // instance within dtf's doc type, so the lookup below uses that instance's id. Its id
            // is saved first because the object is replaced.
            if (!dependentOnDtf.DocTypeId.HasValue)
            {
                Guid globalFieldId = dependentOnDtf.Id.Value;
                dependentOnDtf = new DocTypeField();
                if (!dtf.DocTypeId.HasValue ||
                    !dependentOnDtf.LoadByGlobalField(dtf.DocTypeId.Value, globalFieldId))
                {
                    return null;
                }
            }

            // If the dependent field was explicitly cleared, mergedValues holds "" for it, and ""
            // is returned rather than null.
            if (dependentOnDtf.Id.HasValue && mergedValues.TryGetValue(dependentOnDtf.Id.Value, out string dependentValue))
            {
                return dependentValue;
            }

            return null;
        }
    }

    /// <summary>
    /// Outcome of a bulk request, giving per-document results and ids that were not found alongside
    /// summary counts and a message.
    /// </summary>
    [Serializable]
    public class BulkActionResult
    {
        public BatchDocumentActionResult[] Results { get; set; }
        public string[] NotFoundIds { get; set; }

        public int SuccessCount { get; set; }
        public int FailedCount { get; set; }
        public string[] FailedIds { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Per-item detail for approval actions that did not succeed; each entry names the item by
        /// ItemId.
        /// </summary>
        public ApprovalActionFailure[] ApprovalFailures { get; set; }
    }

    /// <summary>
    /// One failed approval action; OperationId is nullable, so a failure can be reported without
    /// one.
    /// </summary>
    [Serializable]
    public sealed class ApprovalActionFailure
    {
        public string ItemId { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
        public bool OutcomeUnknown { get; set; }
        public Guid? OperationId { get; set; }
    }
}
