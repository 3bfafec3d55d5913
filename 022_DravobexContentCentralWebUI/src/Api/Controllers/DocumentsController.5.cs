/*
 * Commits edited properties for one document. It checks the request, the caller's rights, the
 * check-out state and a client-supplied version string, then writes field values, field
 * selections, approval-process assignments and line-item rows, either in place or while
 * reclassifying the document into another document type. Reclassifications, and same-type saves
 * that need a file write-back, run inside a DocumentMoveTransaction: they re-load the document,
 * repeat the version check, save, add a minor version, refile or update the catalog, queue
 * workflow actions and call Complete last. Other same-type saves go through
 * DocumentMetadataUpdate.Execute. Known exception types become specific error responses, and the
 * optional response body is built from a fresh load.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Http;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Shared core for committing document properties; includeDocumentResponse decides whether
        /// a mapped DocumentDto or an empty success is returned, and its inverse is passed to each
        /// Move call.
        /// </summary>
        private IHttpActionResult CommitDocumentPropertiesCore(
            string id,
            CommitDocumentPropertiesRequest request,
            bool includeDocumentResponse)
        {
            // One try covers the whole method so the typed catch clauses at the end can turn
            // failures from the shared metadata update and the field-selection plan into their own
            // codes and statuses; any other exception is logged and reported as
            // COMMIT_PROPERTIES_ERROR.
            try
            {
                // The request shape is checked before the user is resolved, so a malformed body is
                // reported as INVALID_REQUEST even for an unauthenticated caller. ExpectedVersion
                // is mandatory because every write path compares it with the stored version.
                if (request == null || request.Fields == null || request.ExpectedVersion == null)
                {
                    return Error("INVALID_REQUEST", "Fields data and the document version are required");
                }

                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // A non-GUID id is rejected before any database load.
                if (!Guid.TryParse(id, out var documentId))
                {
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID");
                }

                var document = new Document();
                if (!document.LoadByPrimaryKey(documentId))
                {
                    return NotFoundError("Document not found");
                }

                // Rights are resolved for the document's current type, the user and this document;
                // GetValueOrDefault treats a null AllowDocMetaEdit as denied.
                var permissions = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    user.Id.Value,
                    documentId,
                    null,
                    null,
                    null);
                if (!permissions.AllowDocMetaEdit.GetValueOrDefault())
                {
                    return ForbiddenError("You do not have permission to edit document fields");
                }

                // DocPropsSettings supplies the modify rules used throughout the method:
                // check-out, type and catalog changes, empty values and field restrictions. A
                // document with at least one check-out row is refused unless
                // AllowUpdateDuringCheckOut is set.
                var modifyRules = new DocPropsSettings();
                if (!modifyRules.AllowUpdateDuringCheckOut &&
                    document.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                {
                    return Error("CHECKOUT_BLOCKED", "This document is checked out and cannot be modified.", HttpStatusCode.BadRequest);
                }

                // Optimistic concurrency: the client sends back the version string it read,
                // derived here from ModifiedUtc. If another save moved ModifiedUtc in between, the
                // ordinal comparison fails and the caller gets 409 FIELD_EDIT_CONFLICT before any
                // validation work. The same comparison is repeated after the reload inside each
                // transaction.
                var currentVersionHash =
                    DocumentMapper.FormatFieldsVersion(document.ModifiedUtc);
                if (!string.Equals(
                    request.ExpectedVersion,
                    currentVersionHash,
                    StringComparison.Ordinal))
                {
                    return Error(
                        "FIELD_EDIT_CONFLICT",
                        "This document was changed by someone else. Reload to see the latest, then re-enter your change.",
                        HttpStatusCode.Conflict);
                }

                // The current type is needed later for the catalog comparison, the filing rules
                // and the Document Type name written into the version XML.
                var currentDocType = document.UpToDocTypeByDocTypeId;
                if (currentDocType == null)
                {
                    return Error("DOCTYPE_NOT_FOUND", "Document type not found");
                }

                // Get existing fields and selection keys for comparison
                var existingFields = document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                var existingFieldSelections = document.GetFieldSelectionValues();
                // These snapshots of the document before the edit (fields, selections, approval
                // processes and their waiting users) are later passed to the workflow-action step
                // so it can compare old and new values; existingFields also feeds the effective
                // values, the duplicate check and the template-based form step.
                var approvalProcessesFromDoc = document.GetApprovalProcesses(out var approvalProcessUsersFromDoc);

                // Approval assignments from the request, keyed by process-group id. A Guid.Empty
                // value means the group is explicitly set to no process, and a waiting user is
                // recorded only for groups that appear in ApprovalProcesses.
                var approvalProcessesFromUi = new Dictionary<Guid, Guid>();
                var approvalProcessUsersFromUi = new Dictionary<Guid, Guid>();

                if (request?.ApprovalProcesses != null)
                {
                    foreach (var kvp in request.ApprovalProcesses)
                    {
                        // Each group key must be a GUID. An empty value becomes Guid.Empty, which
                        // is a clear; a non-empty value must parse to a non-empty GUID, so a value
                        // that parses to Guid.Empty is rejected and a clear has to be sent as an
                        // empty string.
                        if (!Guid.TryParse(kvp.Key, out Guid approvalProcessId))
                        {
                            return Error(
                                "INVALID_APPROVAL_ASSIGNMENT",
                                "An approval-process group ID is invalid");
                        }

                        if (string.IsNullOrEmpty(kvp.Value))
                        {
                            approvalProcessesFromUi[approvalProcessId] = Guid.Empty;
                        }
                        else if (Guid.TryParse(kvp.Value, out Guid uiValue) && uiValue != Guid.Empty)
                        {
                            approvalProcessesFromUi[approvalProcessId] = uiValue;
                        }
                        else
                        {
                            return Error(
                                "INVALID_APPROVAL_ASSIGNMENT",
                                "An approval-process selection ID is invalid");
                        }

                        // If the user has picked a Waiting-For user for this group, capture it.
                        if (request.ApprovalProcessUsers != null &&
                            request.ApprovalProcessUsers.ContainsKey(kvp.Key))
                        {
                            // A waiting-for user is read only alongside its group and must parse
                            // to a non-empty GUID, even when that group is being cleared. User
                            // entries for groups missing from ApprovalProcesses are not read here;
                            // the raw map is passed to ValidateApprovalProcessSelections later.
                            if (Guid.TryParse(request.ApprovalProcessUsers[kvp.Key], out Guid userGuid) &&
                                userGuid != Guid.Empty)
                            {
                                approvalProcessUsersFromUi[approvalProcessId] = userGuid;
                            }
                            else
                            {
                                return Error(
                                    "INVALID_APPROVAL_ASSIGNMENT",
                                    "An approval-process user ID is invalid");
                            }
                        }
                    }
                }

                // reclassificationTargetId stays null unless a different, existing and permitted
                // type is requested; every later choice between a same-type save and a
                // reclassification depends on it. Sending the document's current type id is
                // handled as a same-type save.
                Guid? reclassificationTargetId = null;
                Guid commitDocTypeId;

                // Handle doc type change if requested.
                if (!string.IsNullOrEmpty(request.NewDocTypeId))
                {
                    if (!Guid.TryParse(request.NewDocTypeId, out Guid newDocTypeId))
                    {
                        return Error("INVALID_DOCTYPE_ID", "Invalid target document type ID");
                    }

                    if (newDocTypeId != document.DocTypeId.Value)
                    {
                        // The target is loaded before the settings are read, so an unknown target
                        // reports DOCTYPE_NOT_FOUND even when type changes are disabled.
                        var reclassificationTarget = new DocType();
                        if (!reclassificationTarget.LoadByPrimaryKey(newDocTypeId))
                        {
                            return Error("DOCTYPE_NOT_FOUND", "Target document type not found");
                        }

                        if (!modifyRules.AllowDocTypeChangeAfterCapture)
                        {
                            return ForbiddenError("Document type changes after capture are not enabled");
                        }

                        // Moving into a type from another catalog also needs
                        // AllowCatalogChangeAfterCapture; a target in the same catalog needs only
                        // the type-change setting.
                        if (reclassificationTarget.CatalogId != currentDocType.CatalogId &&
                            !modifyRules.AllowCatalogChangeAfterCapture)
                        {
                            return ForbiddenError("Catalog changes after capture are not enabled");
                        }

                        // Reclassifying needs AllowDocAdd on the target type, resolved with no
                        // document id because the document does not belong to that type yet.
                        var reclassificationPermission = DocTypePermission.GetUnifiedPermissions(
                            newDocTypeId,
                            user.Id.Value,
                            null,
                            null,
                            null,
                            null);
                        if (!reclassificationPermission.AllowDocAdd.GetValueOrDefault())
                        {
                            return ForbiddenError("You do not have permission to reclassify this document into the selected document type");
                        }

                        reclassificationTargetId = newDocTypeId;
                    }
                }

                // From here all field checks use the destination type on reclassification and the
                // current type otherwise.
                commitDocTypeId = reclassificationTargetId ?? document.DocTypeId.Value;

                // Capture fields of the commit type in order; the non-line-item ones, where
                // IsLineItem is false or null, form the id map used by the completeness check and
                // by bulk validation.
                var commitFields = new DocTypeFieldCollection();
                commitFields.LoadCaptureFieldsInOrder(commitDocTypeId);
                var commitNonLineFieldIds = new Dictionary<Guid, DocTypeField>();
                foreach (DocTypeField field in commitFields)
                {
                    if (field.Id.HasValue && field.IsLineItem != true)
                    {
                        commitNonLineFieldIds[field.Id.Value] = field;
                    }
                }

                // TryValidate checks the submitted field ids and selection keys against the commit
                // type's fields, and the lambda lets it load the non-line fields only when it
                // needs them. On success it yields validatedRequestFields, a map from field id to
                // value, and selectionCommitFields, the fields that the selection plan and the
                // restriction checks work over.
                if (!DocumentPropertyCommitFieldPolicy.TryValidate(
                    request.Fields,
                    request.FieldSelections?.Keys,
                    commitFields,
                    reclassificationTargetId.HasValue,
                    () => LoadDocumentPropertyNonLineFields(commitDocTypeId),
                    out var validatedRequestFields,
                    out var selectionCommitFields))
                {
                    return Error(
                        "INVALID_FIELD_ID",
                        "A submitted field does not belong to the selected document type");
                }

                // A reclassification must send exactly the destination's non-line field set: equal
                // counts plus every destination id present means the key sets match. Example:
                // destination fields A, B and C with a request holding A and B gives 2 against 3
                // and is rejected.
                if (reclassificationTargetId.HasValue)
                {
                    if (validatedRequestFields.Count != commitNonLineFieldIds.Count ||
                        commitNonLineFieldIds.Keys.Any(fieldId => !validatedRequestFields.ContainsKey(fieldId)))
                    {
                        return Error("INCOMPLETE_RECLASSIFICATION_FIELDS", "Reclassification requires the complete destination field map");
                    }
                }

                // Returns a ready error response when any submitted value is refused, or null to
                // continue.
                var inputRejection = RejectUnsafeFieldValues(validatedRequestFields.Values);
                if (inputRejection != null)
                {
                    return inputRejection;
                }

                // Restriction checks cover the edited field ids plus the field ids named by
                // submitted selections, looked up in a map of the selection fields by id;
                // ToDictionary throws on a repeated id. The final flag is true only for a
                // same-type save.
                var restrictionRejection = ValidateDocumentPropertyFieldRestrictions(
                    documentId,
                    user.Id.Value,
                    modifyRules,
                    validatedRequestFields.Keys
                        .Concat(FieldSelectionApi.SubmittedFieldIds(
                            selectionCommitFields,
                            request.FieldSelections)),
                    selectionCommitFields
                        .Cast<DocTypeField>()
                        .Where(field => field.Id.HasValue)
                        .ToDictionary(field => field.Id.Value),
                    reclassificationTargetId == null);
                if (restrictionRejection != null)
                {
                    return restrictionRejection;
                }

                // BuildEffectiveFieldValues gets the current values only for a same-type save; a
                // reclassification passes null, so values keyed by the old type's field ids are
                // left out of the effective set.
                var submittedFields = BuildEffectiveFieldValues(
                    reclassificationTargetId == null ? existingFields : null,
                    validatedRequestFields);
                var existingSelectionFields = existingFieldSelections;
                // On reclassification the existing selections go through ProjectByName with the
                // source type id and the destination selection fields before the plan compares
                // against them.
                if (reclassificationTargetId.HasValue)
                {
                    existingSelectionFields = FieldSelectionApi.ProjectByName(
                        document.DocTypeId.Value,
                        selectionCommitFields,
                        existingSelectionFields);
                }

                // The plan built here is used again in whichever write path runs: ValidateForWrite
                // before writing, Snapshots to skip fields it owns, ApplyTo on the loaded document
                // and UpdateChoices after the save.
                var fieldSelectionWritePlan = FieldSelectionApi.Prepare(
                    selectionCommitFields,
                    validatedRequestFields,
                    request.FieldSelections,
                    existingSelectionFields,
                    submittedFields,
                    false);

                // Entry-list checks run on the values that the plan returns from
                // LegacyValuesToValidate, together with the effective values.
                var entryListRejection = ValidateEntryListFieldValues(
                    selectionCommitFields,
                    fieldSelectionWritePlan.LegacyValuesToValidate(validatedRequestFields),
                    submittedFields);
                if (entryListRejection != null)
                {
                    return entryListRejection;
                }

                // Flagged bulk callers send the complete foreground-edit
                // non-line-item map. The modern surface remains on its existing
                // semantics until it sends this opt-in request shape.
                if (request.EnforceBulkValidation)
                {
                    // In a same-type bulk save, clearing a field (a null or empty value) is
                    // refused unless AllowEmptyValues is true; a null setting counts as not
                    // allowed. Reclassification skips this check.
                    if (reclassificationTargetId == null &&
                        modifyRules.AllowEmptyValues != true &&
                        validatedRequestFields.Any(field => string.IsNullOrEmpty(field.Value)))
                    {
                        return Error("CLEAR_NOT_ALLOWED", "Field clearing is not enabled");
                    }

                    // Validation runs over the selection fields with the commit type's non-line
                    // ids as a set. Only a non-empty error list stops the save.
                    var validationErrors = DocumentPropertyFieldValidation.Validate(
                        selectionCommitFields,
                        validatedRequestFields,
                        submittedFields,
                        documentId,
                        new HashSet<Guid>(commitNonLineFieldIds.Keys));
                    if (validationErrors.Count > 0)
                    {
                        // The first error becomes the message, prefixed by its field name when one
                        // is set: FieldName "Amount" with Message "is required" gives "Amount: is
                        // required". The full list is returned as validationErrors.
                        var firstValidationError = validationErrors[0];
                        return Content(
                            HttpStatusCode.BadRequest,
                            new
                            {
                                error = new
                                {
                                    code = "FIELD_VALIDATION_ERROR",
                                    message = string.IsNullOrEmpty(firstValidationError.FieldName)
                                        ? firstValidationError.Message
                                        : $"{firstValidationError.FieldName}: {firstValidationError.Message}",
                                    validationErrors = validationErrors
                                }
                            });
                    }
                }

                string approvalKeyError;
                // Approval groups, processes and users are validated against the commit type, so a
                // reclassification is checked against the destination's approval setup.
                if (!ValidateApprovalProcessSelections(
                    commitDocTypeId,
                    approvalProcessesFromUi,
                    approvalProcessUsersFromUi,
                    request.ApprovalProcessUsers,
                    out approvalKeyError))
                {
                    return Error("INVALID_APPROVAL_ASSIGNMENT", approvalKeyError);
                }

                // Fail closed before any document version/file/catalog change: a
                // structurally wrong line-item payload is a request error, not a
                // cosmetic field validation message. Only the document type's current
                // line-item fields can be submitted.
                if (request.LineItemRows != null)
                {
                    // Allowed fields come from the document's current type, not the
                    // reclassification target; the reclassification path later maps them onto
                    // destination fields by name.
                    var allowedLineItemFields = new DocTypeFieldCollection();
                    allowedLineItemFields.LoadByDocTypeIdAndFieldType(
                        document.DocTypeId.Value,
                        DocTypeFieldType.All,
                        DocTypeFieldLineItemType.LineItem);

                    var allowedLineItemFieldsById = new Dictionary<Guid, DocTypeField>();
                    foreach (DocTypeField allowedField in allowedLineItemFields)
                    {
                        if (allowedField.Id.HasValue)
                        {
                            allowedLineItemFieldsById[allowedField.Id.Value] = allowedField;
                        }
                    }

                    var submittedScreenLineItemFields = new HashSet<Guid>();

                    // A null row stops the request, and every key in every row must parse to one
                    // of the allowed line-item field ids. The set collects each distinct submitted
                    // field once for the restriction check.
                    foreach (var row in request.LineItemRows)
                    {
                        if (row == null)
                        {
                            return Error("INVALID_LINE_ITEMS", "A submitted line-item row is invalid");
                        }

                        foreach (var field in row)
                        {
                            if (!Guid.TryParse(field.Key, out var submittedFieldId) ||
                                !allowedLineItemFieldsById.ContainsKey(submittedFieldId))
                            {
                                return Error(
                                    "INVALID_FIELD_ID",
                                    "A submitted line-item field does not belong to this document type");
                            }

                            submittedScreenLineItemFields.Add(submittedFieldId);
                        }
                    }

                    // The values of every row are screened together, and the first refusal is
                    // returned.
                    var lineItemInputRejection = RejectUnsafeFieldValues(
                        request.LineItemRows.SelectMany(row => row.Values));
                    if (lineItemInputRejection != null)
                    {
                        return lineItemInputRejection;
                    }

                    // Line-item restrictions are checked against the current type's line-item
                    // fields, with the final flag always true.
                    var lineItemRestrictionRejection = ValidateDocumentPropertyFieldRestrictions(
                        documentId,
                        user.Id.Value,
                        modifyRules,
                        submittedScreenLineItemFields,
                        allowedLineItemFieldsById,
                        true);
                    if (lineItemRestrictionRejection != null)
                    {
                        return lineItemRestrictionRejection;
                    }
                }

                if (reclassificationTargetId.HasValue)
                {
                    // Every write for a reclassification happens inside these three using blocks.
                    // A return or exception before the end leaves the block without calling
                    // moveTransaction.Complete.
                    using (BulkPropertySaveTiming.Measure(
                        BulkPropertySaveStage.CommitTotal))
                    using (var atomicCommitTiming = BulkPropertySaveTiming.Measure(
                        BulkPropertySaveStage.CommitAtomicOperation, true))
                    using (var moveTransaction = new DocumentMoveTransaction())
                    {
                        // The document is loaded again through LoadDocumentForPropertyUpdate
                        // rather than reusing the instance validated above.
                        var loadedDocument = new Document();
                        if (!LoadDocumentForPropertyUpdate(loadedDocument, documentId))
                        {
                            return NotFoundError("Document not found");
                        }

                        // Reject any concurrent save before the controller moves
                        // the current file path or transfers query/metadata rows.
                        var currentReclassificationVersion =
                            DocumentMapper.FormatFieldsVersion(loadedDocument.ModifiedUtc);
                        if (!string.Equals(
                            request.ExpectedVersion,
                            currentReclassificationVersion,
                            StringComparison.Ordinal))
                        {
                            return Error(
                                "FIELD_EDIT_CONFLICT",
                                "This document was changed by someone else. Reload to see the latest, then re-enter your change.",
                                HttpStatusCode.Conflict);
                        }

                        // From here the reloaded instance is the one written to, so writes start
                        // from the state that just passed the version check.
                        document = loadedDocument;
                        // A copy, so that adding line-item XML does not change
                        // validatedRequestFields, which UpdateChoices still uses after the move.
                        var allFieldsForReclassification =
                            new Dictionary<Guid, string>(validatedRequestFields);

                        if (request.LineItemRows != null)
                        {
                            // Destination line-item fields define the output, while
                            // document.DocTypeId still names the source type because Move has not
                            // run yet.
                            var destinationLineItemFields = new DocTypeFieldCollection();
                            destinationLineItemFields.LoadByDocTypeIdAndFieldType(
                                reclassificationTargetId.Value,
                                DocTypeFieldType.All,
                                DocTypeFieldLineItemType.LineItem);

                            var sourceLineItemFields = new DocTypeFieldCollection();
                            sourceLineItemFields.LoadByDocTypeIdAndFieldType(
                                document.DocTypeId.Value,
                                DocTypeFieldType.All,
                                DocTypeFieldLineItemType.LineItem);

                            var lineItemValuesByDestinationFieldId = new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();

                            foreach (DocTypeField destinationField in destinationLineItemFields)
                            {
                                if (!destinationField.Id.HasValue)
                                {
                                    continue;
                                }

                                var fieldValues = new DocumentPropertiesCommon.LineItemsFieldValues();
                                // A destination field takes its values from the first source
                                // line-item field with the same name, compared without case, and
                                // the same data type. Example: destination "Qty" (number) matches
                                // source "QTY" (number), but not a source "Qty" stored as text; an
                                // unmatched destination field gets an empty string in every row.
                                DocTypeField sourceField = sourceLineItemFields
                                    .Cast<DocTypeField>()
                                    .FirstOrDefault(candidate =>
                                        candidate.Id.HasValue &&
                                        string.Equals(
                                            candidate.Name,
                                            destinationField.Name,
                                            StringComparison.OrdinalIgnoreCase) &&
                                        candidate.DataTypeEnum == destinationField.DataTypeEnum);

                                for (int rowIndex = 0;
                                     rowIndex < request.LineItemRows.Count;
                                     rowIndex++)
                                {
                                    string rowValue = string.Empty;
                                    if (sourceField != null)
                                    {
                                        // FirstOrDefault over the row's pairs returns a default
                                        // pair with a null Key when no entry matches, and the
                                        // IsNullOrEmpty check uses that to tell a missing cell
                                        // from a present one. A missing cell and a null value both
                                        // become an empty string.
                                        var source = request.LineItemRows[rowIndex]
                                            .FirstOrDefault(entry =>
                                                Guid.TryParse(entry.Key, out var sourceId) &&
                                                sourceId == sourceField.Id.Value);
                                        if (!string.IsNullOrEmpty(source.Key))
                                        {
                                            rowValue = source.Value ?? string.Empty;
                                        }
                                    }

                                    // Each destination field gets one value per submitted row,
                                    // indexed and named by the row number, so row 2 becomes
                                    // SetValue(2, "2", value).
                                    fieldValues.SetValue(
                                        rowIndex,
                                        rowIndex.ToString(),
                                        rowValue);
                                }

                                lineItemValuesByDestinationFieldId[
                                    destinationField.Id.Value] = fieldValues;
                            }

                            // Each destination line-item field is turned into one XML string keyed
                            // by its id and merged into the field map, replacing any entry with
                            // the same id.
                            Dictionary<Guid, string> lineItemFieldXml =
                                DocumentPropertiesCommon.ConvertLineItemFieldsToXml(
                                    destinationLineItemFields,
                                    lineItemValuesByDestinationFieldId);
                            foreach (KeyValuePair<Guid, string> lineItemField in lineItemFieldXml)
                            {
                                allFieldsForReclassification[lineItemField.Key] = lineItemField.Value;
                            }
                        }

                        // The map is screened again because it now holds the generated line-item
                        // XML, which was not part of the first screening.
                        var lineItemOutputRejection = RejectUnsafeFieldValues(
                            allFieldsForReclassification.Values);
                        if (lineItemOutputRejection != null)
                        {
                            return lineItemOutputRejection;
                        }

                        // Approval assignment is per process group. Keep an explicit assigned
                        // value, including intentional none/null assignments, instead of
                        // treating an omitted/default group as an implicit clear.
                        foreach (var kvp in approvalProcessesFromUi)
                        {
                            // Each submitted group is written to the reloaded document before the
                            // move; a cleared group gets empty process and user ids, and an
                            // assigned group gets its waiting user or null.
                            Guid appGroupId = kvp.Key;
                            Guid appId = kvp.Value;
                            if (appId == Guid.Empty)
                            {
                                document.SetApprovalProcess(appGroupId, Guid.Empty, Guid.Empty);
                            }
                            else
                            {
                                Guid? waitingUserId = null;
                                if (approvalProcessUsersFromUi.ContainsKey(appGroupId))
                                {
                                    waitingUserId = approvalProcessUsersFromUi[appGroupId];
                                }
                                document.SetApprovalProcess(appGroupId, appId, waitingUserId);
                            }
                        }

                        // The selection plan is checked again just before the document's file and
                        // catalog are changed.
                        fieldSelectionWritePlan.ValidateForWrite();

                        // The destination type is loaded for its catalog, its name in the version
                        // XML and the filing rules.
                        var destinationForReclass = new DocType();
                        destinationForReclass.LoadByPrimaryKey(reclassificationTargetId.Value);
                        // By default the file keeps its current directory and base name.
                        var fromDirectory = FilePath.GetDirectory(document.CurrentVersionMajor.GetDocPath());
                        var fileNameForReclass = document.CurrentVersionMajor.DocumentVersionFile.BaseName;

                        // When the catalog changes and the destination catalog loads, the base
                        // directory switches to that catalog's CaptureBaseDestinationPath; if it
                        // does not load, the current directory is kept.
                        if (destinationForReclass.CatalogId.Value != currentDocType.CatalogId.Value)
                        {
                            var destinationCatalogForReclass = destinationForReclass.UpToCatalogByCatalogId;
                            if (destinationCatalogForReclass != null)
                            {
                                fromDirectory = destinationCatalogForReclass.CaptureBaseDestinationPath;
                            }
                        }

                        // Some clients bulk-update without recalculating file location rules.
                        // When the caller explicitly requests filing rules, we recalculate.
                        DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker = null;
                        // When filing rules apply, the folder and file name are rebuilt from the
                        // destination type and the full field map, line-item XML included;
                        // folderTracker is set only then and stays null otherwise.
                        bool useFilingRules = ResolveUseFilingRules(destinationForReclass, request?.UseFilingRules);
                        if (useFilingRules)
                        {
                            fromDirectory = DocTypeFolderBuildItemCollection.BuildFolderPath(
                                reclassificationTargetId.Value,
                                allFieldsForReclassification,
                                fromDirectory,
                                null,
                                true,
                                out folderTracker);
                            fileNameForReclass = DocTypeFileBuildItemCollection.BuildFileName(
                                reclassificationTargetId.Value,
                                allFieldsForReclassification,
                                fileNameForReclass,
                                null);
                        }

                        using (BulkPropertySaveTiming.Measure(
                            BulkPropertySaveStage.MoveDocument))
                        {
                            // A reclassification always calls Move, from the source to the
                            // destination type, with the full field map and the open
                            // moveTransaction; unlike a same-type save, it does not first compare
                            // old and new locations.
                            document.Move(
                                document.DocTypeId.Value,
                                reclassificationTargetId.Value,
                                fromDirectory,
                                fileNameForReclass,
                                user.Id.Value,
                                allFieldsForReclassification,
                                user.DomainUserName,
                                folderTracker,
                                true,
                                true,
                                true,
                                false,
                                !includeDocumentResponse,
                                moveTransaction);
                        }

                        // The instance loaded before the move is dropped and the document is
                        // loaded again, so the following writes start from its state after the
                        // move.
                        document = new Document();
                        if (!document.LoadByPrimaryKey(documentId))
                        {
                            return NotFoundError("Document not found after reclassification");
                        }

                        // Selections are applied with the reclassification flag set to true; the
                        // same-type path passes false.
                        fieldSelectionWritePlan.ApplyTo(document, true);
                        document.Save();

                        // Fields are read back after the save, so the minor version and the
                        // workflow comparison reflect the stored destination values.
                        var reclassifiedFields = document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                        var version = document.AddVersionMinor(
                            user.DomainUserName,
                            DocumentVersion.ActionEnum.Properties,
                            false);

                        var fieldNames = Document.ConvertFieldsByIdToName(reclassifiedFields);
                        if (!fieldNames.ContainsKey("Document Type"))
                        {
                            // A "Document Type" entry is added with the destination name only when
                            // no field already uses that name, since Add would throw on a
                            // duplicate key.
                            fieldNames.Add("Document Type", destinationForReclass.Name);
                        }

                        DocumentPropertyFieldValidation.AddApprovalProcessNames(
                            fieldNames,
                            approvalProcessesFromUi,
                            approvalProcessUsersFromUi);
                        // The version's key/value XML combines field values by name with the
                        // document's selection values by name.
                        version.XmlKeyValuePairs =
                            FieldSelectionXml.AddByName(
                                Document.FieldsByNameToXml(fieldNames),
                                document.GetFieldSelectionValuesByName());
                        version.Save();

                        // Workflow actions compare the fields before the edit with the
                        // reclassified ones, the approval processes before and after, and the
                        // selections before the edit.
                        Document.AddContentFieldAndApprovalProcessQueryWorkflowAction(
                            document,
                            user,
                            existingFields,
                            reclassifiedFields,
                            approvalProcessesFromDoc,
                            approvalProcessesFromUi,
                            approvalProcessUsersFromUi,
                            existingFieldSelections);

                        // Selection choices are updated only after the document and its version
                        // are saved.
                        fieldSelectionWritePlan.UpdateChoices(
                            selectionCommitFields,
                            validatedRequestFields,
                            submittedFields);

                        LogDocumentAction(user, documentId, "Edit", "Commit properties (reclassified)");

                        // The deferred timer is started right before Complete, and Complete is the
                        // last call in the block, so an exception in any earlier step leaves it
                        // uncalled.
                        atomicCommitTiming?.Start();
                        moveTransaction.Complete();
                    }
                }
                else
                {
                // QuickBooks duplicate check: resolve field ids to names for the detector.
                // Only run when the caller hasn't explicitly bypassed it.
                if (!request.QbDuplicateBypass)
                {
                    // Everything in this block, including the match lookups, sits under the catch
                    // below, which lets the save go on.
                    try
                    {
                        var checkFields = new DocTypeFieldCollection();
                        checkFields.LoadByDocTypeIdAndFieldType(document.DocTypeId.Value,
                                                        DocTypeFieldType.All,
                                                        DocTypeFieldLineItemType.NonLineItem);
                        // Only the first field flagged for the duplicate check is examined: the
                        // break after the detector call ends the loop whether or not a duplicate
                        // was found.
                        foreach (DocTypeField candidate in checkFields)
                        {
                            if (candidate.CheckForQuickBooksDuplicateValue.HasValue &&
                                candidate.CheckForQuickBooksDuplicateValue.Value)
                            {
                                var fieldsById = new Dictionary<Guid, DocTypeField>();
                                foreach (DocTypeField f in checkFields)
                                {
                                    if (f.Id.HasValue)
                                        fieldsById[f.Id.Value] = f;
                                }

                                // Values to check are the stored values overlaid by the submitted
                                // ones, with null becoming empty. Example: stored {A:"100", B:"x"}
                                // and submitted {B:null} give {A:"100", B:""}; ids not among the
                                // current type's non-line fields are then dropped by the lookup by
                                // name.
                                var fieldsTokens = new Dictionary<Guid, string>(existingFields);
                                foreach (var submitted in validatedRequestFields)
                                {
                                    fieldsTokens[submitted.Key] =
                                        submitted.Value ?? string.Empty;
                                }

                                var fieldsByName = new Dictionary<string, string>();
                                foreach (var kv in fieldsTokens)
                                {
                                    if (fieldsById.TryGetValue(kv.Key, out var f))
                                        fieldsByName[f.Name] = kv.Value ?? "";
                                }

                                // The detector gets the flagged field, the type, the name-to-value
                                // map and this document's id.
                                var dupResult = QuickBooksDuplicateDetector.CheckForDuplicates(
                                    candidate,
                                    document.DocTypeId.Value,
                                    fieldsByName,
                                    documentId);

                                // A match in either source stops the save and returns a success
                                // response carrying a warning flag instead of an error; nothing
                                // has been written at this point. Setting QbDuplicateBypass in the
                                // request skips this block.
                                if (dupResult != null && (dupResult.FoundInContentCentral || dupResult.FoundInQuickBooks))
                                {
                                    var ccMatchList = new List<QbDuplicateMatchDto>();
                                    if (dupResult.ContentCentralMatches != null)
                                    {
                                        foreach (var docMatch in dupResult.ContentCentralMatches)
                                        {
                                            string versionId = "";
                                            string baseName = "";

                                            // For each matching document, the id of version 1.0
                                            // and the base name of its first file are looked up;
                                            // both stay empty strings when no such version or file
                                            // exists.
                                            var versions = new DocumentVersionCollection();
                                            versions.Query
                                                .Where(versions.Query.DocumentId == docMatch.Id.Value)
                                                .Where(versions.Query.VersionMajor == 1)
                                                .Where(versions.Query.VersionMinor == 0)
                                                .Load();

                                            if (versions.Count > 0)
                                            {
                                                var docVersionObj = versions[0];
                                                versionId = docVersionObj.Id.Value.ToString();

                                                var files = new DocumentVersionFileCollection();
                                                files.Query
                                                    .Where(files.Query.DocumentVersionId == docVersionObj.Id.Value)
                                                    .Load();

                                                if (files.Count > 0)
                                                    baseName = files[0].BaseName ?? "";
                                            }

                                            ccMatchList.Add(new QbDuplicateMatchDto {
                                                Id = docMatch.Id.Value.ToString(),
                                                VersionId = versionId,
                                                Name = baseName
                                            });
                                        }
                                    }

                                    return Success(new QbDuplicateWarningResponse {
                                        QbDuplicateWarning = true,
                                        FoundInContentCentral = dupResult.FoundInContentCentral,
                                        FoundInQuickBooks = dupResult.FoundInQuickBooks,
                                        ContentCentralMatches = ccMatchList,
                                        QuickBooksMatches = dupResult.QuickBooksMatches
                                    });
                                }
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // If the QB check itself fails (QBO not connected, network down, etc.),
                        // do NOT block the save — preserve the existing behavior of letting
                        // the user through. The duplicate check is a warning, not a lock.
                    }
                }

                // Documents that need no file write-back go through the shared metadata update.
                if (!DocumentMetadataUpdate.RequiresDurableFileWriteback(document))
                {
                // Same-type saves without a file write-back hand the work to
                // DocumentMetadataUpdate.Execute with the expected version and a callback that
                // prepares the update from a fresh context. No move transaction, form update or
                // action log is run here for this path, and its failures come back through the
                // DocumentMetadataUpdate exception types handled at the end.
                DocumentMetadataUpdate.Execute(
                    user,
                    documentId,
                    request.ExpectedVersion,
                    freshContext =>
                        PrepareSameTypeMetadataUpdate(
                            freshContext,
                            request,
                            approvalProcessesFromUi,
                            approvalProcessUsersFromUi,
                            includeDocumentResponse));
                }
                else
                {
                // Declared outside the transaction because the form update after it checks the
                // final file extension.
                string finalFileName = null;
                using (BulkPropertySaveTiming.Measure(
                    BulkPropertySaveStage.CommitTotal))
                using (var atomicCommitTiming = BulkPropertySaveTiming.Measure(
                    BulkPropertySaveStage.CommitAtomicOperation, true))
                using (var moveTransaction = new DocumentMoveTransaction())
                {
                // The same-type write-back path reloads the document inside its transaction for
                // the same reason as the reclassification path.
                var loadedDocument = new Document();
                if (!LoadDocumentForPropertyUpdate(loadedDocument, documentId))
                {
                    return NotFoundError("Document not found");
                }

                // A save that landed after the first version check is caught here, before any
                // field is written.
                var currentSameTypeVersion =
                    DocumentMapper.FormatFieldsVersion(loadedDocument.ModifiedUtc);
                if (!string.Equals(
                    request.ExpectedVersion,
                    currentSameTypeVersion,
                    StringComparison.Ordinal))
                {
                    return Error(
                        "FIELD_EDIT_CONFLICT",
                        "This document was changed by someone else. Reload to see the latest, then re-enter your change.",
                        HttpStatusCode.Conflict);
                }

                document = loadedDocument;
                // The selection plan is checked again before the first field is written.
                fieldSelectionWritePlan.ValidateForWrite();

                // Write the submitted fields that the selection plan does not own.
                if (validatedRequestFields.Count > 0)
                {
                    // Fields listed in the plan's Snapshots are written by ApplyTo below, so
                    // SetFieldData is skipped for them to avoid writing the same field twice.
                    foreach (var submitted in validatedRequestFields)
                    {
                        if (!fieldSelectionWritePlan.Snapshots.ContainsKey(submitted.Key))
                        {
                            document.SetFieldData(submitted.Key, submitted.Value);
                        }
                    }
                }

                // Each submitted group is written: a cleared group gets empty process and user
                // ids, and an assigned group gets its waiting user or null.
                foreach (var approvalKeyWithValue in approvalProcessesFromUi)
                {
                    Guid appGroupId = approvalKeyWithValue.Key;
                    Guid appId = approvalKeyWithValue.Value;

                    if (appId == Guid.Empty)
                    {
                        document.SetApprovalProcess(appGroupId, Guid.Empty, Guid.Empty);
                    }
                    else
                    {
                        Guid? waitingUserId = null;
                        if (approvalProcessUsersFromUi.ContainsKey(appGroupId))
                        {
                            waitingUserId = approvalProcessUsersFromUi[appGroupId];
                        }
                        document.SetApprovalProcess(appGroupId, appId, waitingUserId);
                    }
                }

                if (request.LineItemRows != null)
                {
                    // Every line-item field of the current type gets a value set, and each row
                    // writes a value for every field, using an empty string where the row has no
                    // entry. Example: two rows, fields X and Y, and row 1 without Y give Y the
                    // value "" at row 1. A non-null empty list still calls StoreLineItemData, with
                    // an empty value set for each field.
                    var lineItemsXmlDict = new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();
                    var lineItemFields = new DocTypeFieldCollection();
                    lineItemFields.LoadByDocTypeIdAndFieldType(
                        document.DocTypeId.Value,
                        DocTypeFieldType.All,
                        DocTypeFieldLineItemType.LineItem);

                    var validLineItemFieldIds = new HashSet<Guid>();
                    foreach (DocTypeField field in lineItemFields)
                    {
                        if (field.Id.HasValue)
                        {
                            validLineItemFieldIds.Add(field.Id.Value);
                            lineItemsXmlDict[field.Id.Value] = new DocumentPropertiesCommon.LineItemsFieldValues();
                        }
                    }

                    for (int i = 0; i < request.LineItemRows.Count; i++)
                    {
                        var lineItemRow = request.LineItemRows[i];
                        foreach (Guid fieldId in validLineItemFieldIds)
                        {
                            var entry = lineItemRow.FirstOrDefault(kvp =>
                                Guid.TryParse(kvp.Key, out var entryId) && entryId == fieldId);

                            string rowValue = string.Empty;
                            if (!string.IsNullOrEmpty(entry.Key))
                            {
                                rowValue = entry.Value ?? string.Empty;
                            }

                            lineItemsXmlDict[fieldId].SetValue(i, i.ToString(), rowValue);
                        }
                    }

                    DocumentPropertiesCommon.StoreLineItemData(document, document.DocTypeId.Value, lineItemsXmlDict);
                }

                // Selections are applied after the plain fields and line items, just before the
                // single Save.
                fieldSelectionWritePlan.ApplyTo(document, false);

                document.Save();

                // Values are read back after the save, so the version XML, the filing rules and
                // the workflow comparison all use what was stored.
                var updatedExistingFields = document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                var lastVersionForCommit = document.AddVersionMinor(
                    user.DomainUserName,
                    DocumentVersion.ActionEnum.Properties,
                    false);

                // When writing file properties, we need field names, not IDs
                var commitFieldsAsNames = Document.ConvertFieldsByIdToName(updatedExistingFields);
                // The current type's name is added under "Document Type" only when no field
                // already uses that key.
                if (!commitFieldsAsNames.ContainsKey("Document Type"))
                {
                    commitFieldsAsNames.Add("Document Type", currentDocType.Name);
                }

                DocumentPropertyFieldValidation.AddApprovalProcessNames(
                    commitFieldsAsNames,
                    approvalProcessesFromUi,
                    approvalProcessUsersFromUi);
                lastVersionForCommit.XmlKeyValuePairs =
                    FieldSelectionXml.AddByName(
                        Document.FieldsByNameToXml(commitFieldsAsNames),
                        document.GetFieldSelectionValuesByName());
                lastVersionForCommit.Save();

                // Check if we need to update file name or location
                bool useFilingRules = ResolveUseFilingRules(currentDocType, request.UseFilingRules);
                // Directory and name start at the current location, so without filing rules they
                // match the current file and no move follows.
                var fromDirectory = FilePath.GetDirectory(document.CurrentVersionMajor.GetDocPath());
                finalFileName = document.CurrentVersionMajor.DocumentVersionFile.BaseName;
                DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker = null;

                // Filing rules are rebuilt from the values stored after the save, so a changed
                // field that feeds the folder or name rule changes the target location.
                if (useFilingRules)
                {
                    // Re-evaluate filing rules based on the updated metadata
                    fromDirectory = DocTypeFolderBuildItemCollection.BuildFolderPath(
                        currentDocType.Id.Value,
                        updatedExistingFields,
                        fromDirectory,
                        null,
                        true,
                        out folderTracker);
                    finalFileName = DocTypeFileBuildItemCollection.BuildFileName(
                        currentDocType.Id.Value,
                        updatedExistingFields,
                        finalFileName,
                        null);
                }

                // Only move if the destination is different
                if (string.Compare(fromDirectory, FilePath.GetDirectory(document.CurrentVersionMajor.GetDocPath()), StringComparison.CurrentCultureIgnoreCase) != 0 ||
                    string.Compare(document.CurrentVersionMajor.DocumentVersionFile.BaseName, finalFileName, StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    // Both comparisons ignore case under the current culture, so a directory that
                    // differs only in case, such as "Invoices" against "invoices", does not
                    // trigger a move.
                    using (BulkPropertySaveTiming.Measure(
                        BulkPropertySaveStage.MoveDocument))
                    {
                        document.Move(
                            document.DocTypeId.Value,
                            document.DocTypeId.Value,
                            fromDirectory,
                            finalFileName,
                            user.Id.Value,
                            updatedExistingFields,
                            user.DomainUserName,
                            folderTracker,
                            true,
                            true,
                            true,
                            false,
                            !includeDocumentResponse,
                            moveTransaction);
                    }
                }
                else
                {
                    // Already in the right place - still need to commit catalog changes
                    var cmd = new ServiceCommand();
                    // A ServiceCommand for the type's catalog and the current major version id is
                    // saved directly, without passing through moveTransaction.
                    cmd.SetCatalogCommandAddAndUpdateListedAtomic(
                        document.UpToDocTypeByDocTypeId.CatalogId.Value,
                        new List<Guid> { document.CurrentVersionMajor.Id.Value });
                    cmd.Save();
                }

                using (BulkPropertySaveTiming.Measure(
                    BulkPropertySaveStage.WorkflowActionPreparation))
                {
                    // Workflow actions compare the values before the edit with those after the
                    // save, along with the old and new approval assignments and the selections
                    // before the edit.
                    Document.AddContentFieldAndApprovalProcessQueryWorkflowAction(
                        document,
                        user,
                        existingFields,
                        updatedExistingFields,
                        approvalProcessesFromDoc,
                        approvalProcessesFromUi,
                        approvalProcessUsersFromUi,
                        existingFieldSelections);
                }

                using (BulkPropertySaveTiming.Measure(
                    BulkPropertySaveStage.ChoicesAndMetadata))
                {
                    // Selection choices are updated only after the document, its version and its
                    // location are settled.
                    fieldSelectionWritePlan.UpdateChoices(
                        selectionCommitFields,
                        validatedRequestFields,
                        submittedFields);
                }

                // The deferred timer is started right before Complete, the last call in the
                // transaction, so any earlier return or exception leaves it uncalled.
                atomicCommitTiming?.Start();
                moveTransaction.Complete();
                }

                // Update embedded form if PDF is part of a typed capture package.
                using (BulkPropertySaveTiming.Measure(
                    BulkPropertySaveStage.DeferredWorkflowClosureExecution))
                {
                    // The capture form instance is created up front but used only in the template
                    // branch; this step runs after the transaction block has closed.
                    var deferredClosureCaptureForm = new DocTypeCaptureForm();
                    // This is a typed document, check for allow fields update option
                    if (Path.GetExtension(finalFileName).ToLower() == ".pdf" &&
                        document.CurrentVersionMajor.DocumentVersionForm.DocumentVersionId != null &&
                        document.CurrentVersionMajor.DocumentVersionForm.AllowFieldUpdatesFromDocuments.Value)
                    {
                        // The first branch needs a .pdf extension on the final name, compared in
                        // lower case, a form row on the current major version and
                        // AllowFieldUpdatesFromDocuments set. It writes the current type's
                        // non-line values by name into the PDF and sets FormFieldsXml only when
                        // that update returns true.
                        var fieldsList = document.GetFieldNamesAndValues(
                            document.DocTypeId.Value,
                            DocTypeFieldLineItemType.NonLineItem,
                            null);

                        if (DocTypeCaptureForm.UpdateCaptureFormFields(
                            document.CurrentVersionMajor.GetDocPath(),
                            document.DocTypeId.Value,
                            fieldsList,
                            document.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum,
                            document.CurrentVersionMajor.DocumentVersionForm.SignatureCount.Value))
                        {
                            document.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml =
                                Document.FieldsByNameToXml(fieldsList);
                        }
                    }
                    else if (Path.GetExtension(finalFileName).ToLower() == ".pdf" &&
                        document.CreatedFromCaptureFormTemplateId != null)
                    {
                        // Otherwise check template-based forms
                        if (deferredClosureCaptureForm.LoadByPrimaryKey(document.CreatedFromCaptureFormTemplateId.Value))
                        {
                            // this is a newest type template-based form
                            if (!deferredClosureCaptureForm.IsLegacy.Value)
                            {
                                // Non-legacy template forms may get a new version built from the
                                // template; the values from before the edit are passed in.
                                document.CreateNewVersionFromCaptureFormTemplateIfNeeded(
                                    deferredClosureCaptureForm,
                                    user,
                                    GetAppDataDirectory(),
                                    existingFields);
                            }
                        }
                    }
                }

                // Log action
                using (BulkPropertySaveTiming.Measure(
                    BulkPropertySaveStage.CommitAuditLogging))
                {
                    // The action is logged only on the write-back path, after the transaction and
                    // the form step.
                    LogDocumentAction(user, documentId, "Edit", "Commit properties");
                }
                }
                }

                // Return updated document
                if (!includeDocumentResponse)
                {
                    // Callers that opted out of the body get an empty success without the extra
                    // load.
                    return Success<DocumentDto>(null);
                }

                using (BulkPropertySaveTiming.Measure(
                    BulkPropertySaveStage.ResponseConstruction))
                {
                    // The document is loaded again so the returned DTO reflects what was stored,
                    // including any new location or version.
                    document = new Document();
                    if (!document.LoadByPrimaryKey(documentId))
                    {
                        return NotFoundError("Document not found after commit");
                    }

                    return Success(DocumentMapper.MapToDto(document, user.Id.Value));
                }
            }
            catch (DocumentsController.DocumentMetadataCommitRefusalException commitRefusal)
            {
                // The refusal exception carries a ready response, which is returned as is.
                return commitRefusal.Result;
            }
            catch (DocumentMetadataUpdateException sharedCommitException)
            {
                // Only FIELD_EDIT_CONFLICT maps to 409; every other code from the shared update
                // maps to 400, and the exception's own message is passed through.
                return Error(
                    sharedCommitException.Code,
                    sharedCommitException.Message,
                    sharedCommitException.Code == "FIELD_EDIT_CONFLICT"
                        ? HttpStatusCode.Conflict
                        : HttpStatusCode.BadRequest);
            }
            catch (DocumentMetadataUpdateOutcomeUnknownException)
            {
                // When the save outcome is unknown, 409 tells the client to reload before editing
                // again rather than retry blindly.
                return Error(
                    "METADATA_UPDATE_OUTCOME_UNKNOWN",
                    "The save result could not be confirmed. Reload the document before making another change.",
                    HttpStatusCode.Conflict);
            }
            catch (FieldSelectionApiException selectionException)
            {
                // Selection API failures carry their own status code and response body.
                return Content(selectionException.StatusCode, selectionException.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // A selection conflict found while writing maps to 409 with a reload hint.
                return Error(
                    "FIELD_SELECTION_CONFLICT",
                    "These selections changed while you were editing. Reload the fields and try again.",
                    HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                // Any other failure is logged, and the client gets only a generic code and
                // message.
                LogException(ex);
                return Error("COMMIT_PROPERTIES_ERROR", "Failed to commit document properties");
            }
        }
    }
}
