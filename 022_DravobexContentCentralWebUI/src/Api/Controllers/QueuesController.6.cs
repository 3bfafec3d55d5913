/*
 * Serves three POST endpoints for one coding queue item, named by its GUID: changing its catalog
 * and document type, saving field values without completing the item, and returning the stored
 * fields again. Each endpoint first runs the same checks in the same order: current user, id
 * parse, PostScanDocument load, then the UserCanDeleteCodingItem permission check. The field
 * update resolves the target document type and projects the stored values and selections onto it.
 * It validates the submitted data, then does all writes, the destination path, the workflow
 * command and doc.Update inside one DatabaseTransactionScope. On failure inside that scope it
 * tries to move the file back to its original path and rethrows, so the outer handlers turn the
 * exception into an error response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.CodingQueue;
using EntitySpaces.Core;
using WtWorkflowTrigger = Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Document = Dravobex.ContentCentral.BusinessObjects.Document;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Coding Queue API controller.
    /// Provides endpoints for managing pending documents, coding forms, and the coding viewer.
    /// </summary>
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Updates the category and document type of a coding queue item.
        /// </summary>
        /// <param name="itemId">The PostScanDocumentId GUID.</param>
        /// <param name="request">DocType change request.</param>
        /// <returns>Updated metadata and field data.</returns>
        [HttpPost]
        [Route("coding/{itemId}/metadata")]
        public IHttpActionResult UpdateCodingMetadata(string itemId, [FromBody] UpdateCodingMetadataRequest request)
        {
            // Any unexpected exception is logged and returned as UPDATE_CODING_METADATA_ERROR with
            // a generic message, so exception details never reach the client.
            try
            {
                // The user check comes before the id parse, so an unauthenticated caller gets 401
                // whether or not the id is well formed.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // A value that is not a GUID, such as "abc", returns INVALID_ID before any
                // database access.
                if (!Guid.TryParse(itemId, out Guid id))
                    return Error("INVALID_ID", "Invalid item ID format");

                var doc = new PostScanDocument();
                if (!doc.LoadByPrimaryKey(id))
                    return Error("NOT_FOUND", "Coding queue item not found");

                // All three endpoints use this permission check, so only users who pass
                // UserCanDeleteCodingItem can change or read the item here.
                if (!UserCanDeleteCodingItem(user, doc))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                // The request may be null, so both ids are then passed as null and the helper
                // alone decides whether that is valid. It returns the stored doc type id and the
                // id to use from now on.
                if (!TryResolveCodingDocTypeSelection(
                        user,
                        doc,
                        request?.CatalogId,
                        request?.DocTypeId,
                        out var currentDocTypeId,
                        out var resolvedDocTypeId,
                        out var errorCode,
                        out var errorMessage))
                {
                    // The error code and message from the resolver are passed to the client
                    // unchanged.
                    return Error(errorCode, errorMessage);
                }

                // Change the doc type if needed (child types allowed for direct selection)
                if (resolvedDocTypeId != currentDocTypeId)
                {
                    // Complete is reached only if ChangeDocType returns without throwing. An
                    // exception skips it and goes to the outer catch.
                    using (var scope = new DatabaseTransactionScope())
                    {
                        doc.ChangeDocType(resolvedDocTypeId);
                        scope.Complete();
                    }
                }

                // The document is reloaded so the response shows what is stored after the change.
                // The reload also runs when no change was needed, and its return value is ignored.
                doc.LoadByPrimaryKey(id);

                // The doc type may be null. catalogId then falls back to Guid.Empty, which gives
                // an empty SelectedCatalogId and an empty DocTypes array.
                var currentDocType = doc.UpToDocTypeByDocTypeId;
                Guid catalogId = currentDocType?.CatalogId ?? Guid.Empty;
                // approvalProcessUsers is filled through the out parameter and used together with
                // approvalProcesses only when the current doc type has an id.
                Dictionary<Guid, Guid> approvalProcesses = doc.GetApprovalProcesses(
                    out Dictionary<Guid, Guid> approvalProcessUsers);

                // For example, if the doc type has no catalog, SelectedCatalogId is "" and
                // DocTypes is empty, but Catalogs is still built, with Guid.Empty as the current
                // catalog.
                var dto = new CodingMetadataUpdateDto
                {
                    Item = BuildCodingQueueItemDetail(doc),
                    Fields = BuildCodingFields(doc),
                    ApprovalProcessGroups = currentDocType?.Id != null
                        ? BuildApprovalProcessGroups(currentDocType.Id.Value, approvalProcesses, approvalProcessUsers).ToArray()
                        : new CodingApprovalProcessGroupDto[0],
                    SelectedCatalogId = catalogId == Guid.Empty ? string.Empty : catalogId.ToString(),
                    SelectedDocTypeId = currentDocType?.Id?.ToString() ?? string.Empty,
                    Catalogs = GetCodingCatalogOptions(user, catalogId).ToArray(),
                    DocTypes = catalogId != Guid.Empty
                        ? GetCodingDocTypeOptions(user, catalogId, currentDocType?.Id).ToArray()
                        : new SimpleOptionDto[0]
                };

                return Success(dto);
            }
            catch (Exception e)
            {
                // The exception is logged on the server only. The client sees the generic message
                // for this code.
                LogException(e);
                return Error("UPDATE_CODING_METADATA_ERROR",
                    ErrorCodes.GenericMessageFor("UPDATE_CODING_METADATA_ERROR"));
            }
        }

        /// <summary>
        /// Updates the field values of a coding queue item without marking it complete.
        /// </summary>
        /// <param name="itemId">The PostScanDocumentId GUID.</param>
        /// <param name="request">Field value update request.</param>
        /// <returns>Updated metadata and field data.</returns>
        [HttpPost]
        [Route("coding/{itemId}/update")]
        public IHttpActionResult UpdateCodingFields(string itemId, [FromBody] SubmitCodingRequest request)
        {
            // FieldSelectionApiException keeps its own status code and body.
            // FieldSelectionConflictException becomes 409. Any other exception, including ones
            // rethrown from the transaction block, is logged and reported as UPDATE_CODING_ERROR.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(itemId, out Guid id))
                    return Error("INVALID_ID", "Invalid item ID format");

                var doc = new PostScanDocument();
                if (!doc.LoadByPrimaryKey(id))
                    return Error("NOT_FOUND", "Coding queue item not found");

                if (!UserCanDeleteCodingItem(user, doc))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                // From here on, currentDocTypeId and resolvedDocTypeId decide whether the item is
                // reclassified. Each later step checks whether they differ.
                if (!TryResolveCodingDocTypeSelection(
                        user,
                        doc,
                        request?.CatalogId,
                        request?.DocTypeId,
                        out var currentDocTypeId,
                        out var resolvedDocTypeId,
                        out var docTypeErrorCode,
                        out var docTypeErrorMessage))
                {
                    return Error(docTypeErrorCode, docTypeErrorMessage);
                }

                // dFieldsOriginal is the baseline: the stored values for non-line-item and
                // line-item fields, projected onto the target doc type. It is used later for the
                // clear check, for validation, for the effective values and to find changed fields
                // for the workflow.
                var dFieldsOriginal = ProjectCodingFieldValuesToTargetDocType(
                    currentDocTypeId,
                    resolvedDocTypeId,
                    doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both));
                // The stored field selections are kept as the "before" state. When the doc type
                // changes, they are matched by name to the target's capture fields, so later
                // comparisons use the target field ids.
                var existingFieldSelections = doc.GetFieldSelectionValues();
                if (currentDocTypeId != resolvedDocTypeId)
                {
                    var targetFields = new DocTypeFieldCollection();
                    targetFields.LoadCaptureFieldsInOrder(resolvedDocTypeId);
                    existingFieldSelections = FieldSelectionApi.ProjectByName(
                        currentDocTypeId,
                        targetFields,
                        existingFieldSelections);
                }

                // These stay null, or empty, when nothing is submitted. fieldValues being null
                // skips the write loop inside the transaction, and the empty plan still gives
                // Snapshots and ValidateForWrite something to work on.
                DocTypeFieldCollection submittedFields = null;
                Dictionary<Guid, string> fieldValues = null;
                Dictionary<Guid, string> effectiveFieldValues = null;
                var clearedFieldIds = new HashSet<Guid>();
                var fieldSelectionPlan = new FieldSelectionWritePlan();
                // && binds tighter than ||, so the block runs when any one of non-empty values,
                // non-empty clears or non-empty selections is present. A request carrying only
                // ClearedFieldIds enters it. A null request enters none.
                if (request?.FieldValues != null && request.FieldValues.Count > 0 ||
                    request?.ClearedFieldIds != null && request.ClearedFieldIds.Length > 0 ||
                    request?.FieldSelections?.Count > 0)
                {
                    // Convert string keys to GUIDs
                    fieldValues = new Dictionary<Guid, string>();
                    // FieldValues may be null when only clears or selections were sent, so an
                    // empty dictionary is used instead. Keys that are not GUIDs are dropped
                    // silently, and null values become "".
                    foreach (var kvp in request.FieldValues ?? new Dictionary<string, object>())
                    {
                        if (Guid.TryParse(kvp.Key, out Guid fieldId))
                        {
                            // Guid.TryParse ignores case, so two string keys that differ only in
                            // letter case map to the same field, and the later one wins.
                            fieldValues[fieldId] = kvp.Value?.ToString() ?? "";
                        }
                    }

                    // Field definitions are loaded only for the submitted ids from values, clears
                    // and selection keys. The last argument is true when the item is being
                    // reclassified.
                    submittedFields = LoadCodingSubmittedFieldDefinitions(
                        resolvedDocTypeId,
                        CodingSubmittedFieldScope.SubmittedFieldIds(
                            fieldValues.Keys,
                            request.ClearedFieldIds,
                            request.FieldSelections?.Keys),
                        resolvedDocTypeId != currentDocTypeId);

                    Dictionary<Guid, string> resolvedFieldValues = null;
                    Guid invalidFieldId = Guid.Empty;
                    // One submitted non-line-item id that does not belong to the selected doc type
                    // rejects the whole request. invalidFieldId is not included in the message.
                    if (!submittedFields.TryNormalizeSubmittedNonLineItemFieldValues(
                            fieldValues,
                            out resolvedFieldValues,
                            out invalidFieldId))
                    {
                        return Error("INVALID_FIELD_ID",
                            "A submitted field does not belong to the selected document type");
                    }

                    // The filtered result replaces fieldValues, so every later step, including the
                    // writes, uses this reduced set.
                    fieldValues = CodingSubmittedFieldScope.WithoutHiddenBlanks(
                        submittedFields,
                        resolvedFieldValues,
                        request.FieldSelections?.Keys);
                    // Cleared ids are checked against the same submitted definitions. One id
                    // outside them rejects the request.
                    if (!TryNormalizeCodingClearedFieldIds(
                            request.ClearedFieldIds,
                            submittedFields,
                            out clearedFieldIds))
                    {
                        return Error("INVALID_FIELD_ID",
                            "A cleared field does not belong to the selected document type");
                    }

                    // After the baseline and the submitted values are combined, each cleared id is
                    // forced to empty. For example, a cleared field B that was "2" ends up as ""
                    // here.
                    effectiveFieldValues = BuildEffectiveFieldValues(dFieldsOriginal, fieldValues);
                    foreach (var clearedFieldId in clearedFieldIds)
                        effectiveFieldValues[clearedFieldId] = string.Empty;
                    var fieldSelectionSettingsValues = existingFieldSelections;
                    // The selection plan sees the projected existing selections and the effective
                    // values, so it knows the final state of every field it touches.
                    fieldSelectionPlan = FieldSelectionApi.Prepare(
                        submittedFields,
                        fieldValues,
                        request.FieldSelections,
                        fieldSelectionSettingsValues,
                        effectiveFieldValues,
                        false);

                    // Rejects the request when a selection snapshot would project a field to empty
                    // while its stored value is non-empty, for example a snapshot for F with an
                    // empty projection while F is "ACME", unless AllowEmptyValues is on. Because
                    // of short-circuiting, the settings are read only when such a field exists.
                    if (fieldSelectionPlan.Snapshots.Any(pair =>
                        string.IsNullOrEmpty(pair.Value.Projection) &&
                        dFieldsOriginal.ContainsKey(pair.Key) &&
                        !string.IsNullOrEmpty(dFieldsOriginal[pair.Key])) &&
                        !new DocPropsSettings().AllowEmptyValues)
                    {
                        return Error("CLEAR_NOT_ALLOWED", "Field clearing is not enabled");
                    }

                    // Validate field values including lookup constraints, required fields, and format validation
                    var requestedFieldValues = fieldValues.ToDictionary(
                        pair => pair.Key.ToString(),
                        pair => (object)pair.Value);
                    // Fields covered by selection snapshots are passed to the validator
                    // separately, because the plan writes them instead of the plain value loop.
                    var responseFieldValues = new HashSet<Guid>(fieldSelectionPlan.Snapshots.Keys);
                    // The validator gets string keys and object values rebuilt from the normalized
                    // values, not from the raw request.
                    var validationErrors = CodingFieldValidator.ValidateFieldValues(
                        requestedFieldValues,
                        dFieldsOriginal,
                        submittedFields,
                        clearedFieldIds,
                        request.AcknowledgeDuplicateValues,
                        responseFieldValues);

                    if (validationErrors.Count > 0)
                    {
                        // Validation failures return 400 with the per-field error list. Nothing
                        // has been written at this point.
                        return Content(HttpStatusCode.BadRequest,
                            new
                            {
                                error = new
                                {
                                    code = "FIELD_VALIDATION_ERROR",
                                    message = "One or more field values failed validation",
                                    fieldErrors = validationErrors
                                }
                            });
                    }
                }

                // Reject unsafe field values before persistence.
                if (request?.FieldValues != null)
                {
                    // This runs on the raw request values, including keys dropped earlier, and
                    // also when the validation block was skipped. A null result means nothing was
                    // rejected.
                    var unsafe_line = RejectUnsafeFieldValues(request.FieldValues.Values.Select(v => v?.ToString()));
                    if (unsafe_line != null) return unsafe_line;
                }

                // Explicit clears are refused here whenever AllowEmptyValues is off. This is
                // separate from the snapshot-based check above.
                if (request?.ClearedFieldIds != null && request.ClearedFieldIds.Length > 0)
                {
                    var clearSettings = new DocPropsSettings();
                    if (!clearSettings.AllowEmptyValues)
                        return Error("CLEAR_NOT_ALLOWED", "Field clearing is not enabled (AllowEmptyValues is off)");
                }

                // Validate line item row values
                if (request?.LineItemRows != null && request.LineItemRows.Count > 0)
                {
                    // Every cell of every line item row is checked before any row is stored.
                    var unsafeRow = RejectUnsafeFieldValues(
                        request.LineItemRows.SelectMany(r => r.Values));
                    if (unsafeRow != null) return unsafeRow;
                }

                // The target doc type is loaded before the transaction opens. A failed load
                // throws, and the outer catch reports UPDATE_CODING_ERROR.
                var dt = new DocType();
                if (!dt.LoadByPrimaryKey(resolvedDocTypeId))
                    throw new Exception("Cannot load document type");

                // Capture the original path so the file can be moved back on any failure.
                string documentPath = doc.DocumentPath;
                // destDocPath stays null until it is computed inside the scope. If a failure
                // happens first, File.Exists(null) returns false, so the recovery code does not
                // move any file.
                string destDocPath = null;
                try
                {
                    // Every document write below happens inside this single scope, and Complete is
                    // called only as its last step.
                    using (var scope = new DatabaseTransactionScope())
                    {
                        // The selection plan is checked before any write in this scope.
                        fieldSelectionPlan.ValidateForWrite();

                        if (resolvedDocTypeId != currentDocTypeId)
                        {
                            // doc is replaced by the returned instance, so all later writes, saves
                            // and doc.Update use that instance and not the one loaded at the
                            // start.
                            doc = LockCodingReclassificationSource(
                                doc,
                                currentDocTypeId,
                                resolvedDocTypeId,
                                submittedFields,
                                dFieldsOriginal,
                                existingFieldSelections,
                                fieldSelectionPlan,
                                user);
                            doc.ChangeDocType(resolvedDocTypeId);
                        }

                        if (fieldValues != null)
                        {
                            foreach (var kvp in fieldValues)
                            {
                                // Empty submitted values are not written here, and fields covered
                                // by snapshots are left to the plan. For {A:"", B:"x"} with no
                                // snapshots, only B is set.
                                if (!string.IsNullOrEmpty(kvp.Value) &&
                                    !fieldSelectionPlan.Snapshots.ContainsKey(kvp.Key))
                                {
                                    doc.SetFieldData(kvp.Key, kvp.Value);
                                }
                            }
                            // The plan writes its fields, the document is saved, and only then are
                            // the selection choices updated, using the saved values.
                            fieldSelectionPlan.ApplyTo(doc, resolvedDocTypeId != currentDocTypeId);
                            doc.Save();
                            fieldSelectionPlan.UpdateChoices(
                                submittedFields,
                                fieldValues,
                                effectiveFieldValues);
                        }

                        // Also clear any fields in the clearedFieldIds set
                        if (clearedFieldIds.Count > 0)
                        {
                            foreach (var clearFieldId in clearedFieldIds)
                            {
                                // Cleared fields covered by a snapshot are skipped here, because
                                // the plan already set them.
                                if (!fieldSelectionPlan.Snapshots.ContainsKey(clearFieldId))
                                {
                                    doc.SetFieldData(clearFieldId, string.Empty);
                                }
                            }
                            doc.Save();
                        }

                        // Store line item data (multiple rows for the same field/desc)
                        Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemValues = null;
                        if (request?.LineItemRows != null && request.LineItemRows.Count > 0)
                        {
                            // Build set of valid line item field GUIDs for the doc type
                            var lineItemFields = new DocTypeFieldCollection();
                            // Only line item fields of the target doc type are accepted. Row keys
                            // that are not GUIDs, or that are unknown GUIDs, are ignored silently.
                            lineItemFields.LoadByDocTypeIdAndFieldType(resolvedDocTypeId,
                                DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);
                            var lineItemFieldGuids = new HashSet<Guid>();
                            foreach (var f in lineItemFields)
                            {
                                if (f.Id.HasValue) lineItemFieldGuids.Add(f.Id.Value);
                            }

                            lineItemValues = new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();
                            // The zero-based row position is both the row index and its string
                            // key. For example, the third row is stored with index 2 and key "2".
                            for (int rowIndex = 0; rowIndex < request.LineItemRows.Count; rowIndex++)
                            {
                                var row = request.LineItemRows[rowIndex];
                                foreach (var kvp in row)
                                {
                                    if (Guid.TryParse(kvp.Key, out Guid lineFieldId) &&
                                        lineItemFieldGuids.Contains(lineFieldId))
                                    {
                                        if (!lineItemValues.ContainsKey(lineFieldId))
                                            lineItemValues[lineFieldId] = new DocumentPropertiesCommon.LineItemsFieldValues();
                                        lineItemValues[lineFieldId].SetValue(rowIndex, rowIndex.ToString(), kvp.Value ?? "");
                                    }
                                }
                            }

                            // The collected rows for each field are stored through the shared
                            // helper, then saved.
                            DocumentPropertiesCommon.StoreLineItemData(doc, resolvedDocTypeId, lineItemValues);
                            doc.Save();
                        }

                        // Set approval process assignments (if provided)
                        if (request?.ApprovalProcesses != null && request.ApprovalProcesses.Count > 0)
                        {
                            // An unparseable key is skipped. An empty value maps to Guid.Empty. A
                            // non-empty value that is not a GUID skips that entry. The selected
                            // user is optional for each key.
                            foreach (var kvp in request.ApprovalProcesses)
                            {
                                if (!Guid.TryParse(kvp.Key, out Guid docTypeApprovalProcessId))
                                    continue;

                                Guid approvalProcessId;
                                if (string.IsNullOrEmpty(kvp.Value))
                                {
                                    approvalProcessId = Guid.Empty;
                                }
                                else if (!Guid.TryParse(kvp.Value, out approvalProcessId))
                                {
                                    continue;
                                }

                                Guid? selectedUserId = null;
                                if (request.ApprovalProcessUsers != null &&
                                    request.ApprovalProcessUsers.TryGetValue(kvp.Key, out string selectedUserIdString) &&
                                    Guid.TryParse(selectedUserIdString, out Guid parsedSelectedUserId))
                                {
                                    selectedUserId = parsedSelectedUserId;
                                }

                                doc.SetApprovalProcess(docTypeApprovalProcessId, approvalProcessId, selectedUserId);
                            }
                            doc.Save();
                        }

                        // Get all field values (after saving)
                        var dFieldsNew = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

                        // Build destination document path
                        destDocPath = doc.DocumentPath;

                        // Rename unless the user may bypass filing rules and chose to do so
                        bool bypassAllowed = (dt.FolderBuildingEnabled == true || dt.FileBuildingEnabled == true) &&
                            dt.AllowUserToBypassFolderFileBuilding == true;
                        // Renaming is skipped only when bypass is allowed and UseFilingRules is
                        // explicitly false. With folder building on, bypass allowed and
                        // UseFilingRules null, the file is still renamed.
                        if (!bypassAllowed || request?.UseFilingRules != false)
                        {
                            var folderPath = FilePath.GetDirectory(doc.DocumentPath);
                            var oldFileName = System.IO.Path.GetFileName(doc.DocumentPath);
                            var newFileName = DocTypeFileBuildItemCollection.BuildFileName(
                                resolvedDocTypeId, dFieldsNew, oldFileName, null);
                            var newPath = System.IO.Path.Combine(folderPath, newFileName);
                            // The destination changes only when the built path differs from the
                            // current one, ignoring case. ConstructFilePath then returns the final
                            // path to use.
                            if (string.Compare(destDocPath, newPath, StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                destDocPath = FilePath.ConstructFilePath(newPath, true);
                            }
                        }

                        // Create workflow commands
                        var cQueue = new WtWorkflowTrigger.CodingQueueField.Update(null, false);
                        var data = new Dictionary<string, string>();

                        var fullFieldValues = doc.GetFieldSelectionValues();
                        data.Add("DocTypeFieldValues",
                            FieldSelectionXml.AddById(Document.FieldsByIdToXml(dFieldsNew), fullFieldValues));
                        var dFieldsUpdated = new Dictionary<Guid, string>();
                        // A field counts as updated when it is new compared with the baseline or
                        // its text differs from the baseline.
                        foreach (var kvp in dFieldsNew)
                        {
                            if (!dFieldsOriginal.ContainsKey(kvp.Key) ||
                                dFieldsOriginal[kvp.Key] != kvp.Value)
                            {
                                dFieldsUpdated.Add(kvp.Key, kvp.Value);
                            }
                        }
                        // Fields whose selection changed are also marked as updated, even when
                        // their text is the same. They are added only if they are present in the
                        // new values.
                        foreach (var kvp in fullFieldValues)
                        {
                            Dravobex.ContentCentral.BusinessObjects.FieldSelectionValue previousSelection;
                            if (!existingFieldSelections.TryGetValue(kvp.Key, out previousSelection) ||
                                !FieldSelectionValue.ContentEquals(previousSelection, kvp.Value))
                            {
                                if (dFieldsNew.ContainsKey(kvp.Key))
                                    dFieldsUpdated[kvp.Key] = dFieldsNew[kvp.Key];
                            }
                        }
                        data.Add("paramDocTypeFieldsUpdated",
                            FieldSelectionXml.AddById(Document.FieldsByIdToXml(dFieldsUpdated), fullFieldValues));
                        // Format "N" gives 32 hex digits without hyphens.
                        data.Add("UserId", user.Id.Value.ToString("N"));

                        cQueue.CreateServiceCommand(doc.Id.Value, false, true, data);

                        // Record field value associations for prediction engine
                        try
                        {
                            // Recording associations for the prediction engine happens only when
                            // the doc type has a catalog. Any exception it throws is swallowed, so
                            // it cannot abort the save.
                            var codingCatalogId = dt.CatalogId;
                            if (codingCatalogId.HasValue)
                            {
                                var docTypeFields = new DocTypeFieldCollection();
                                docTypeFields.LoadCaptureFieldsInOrder(resolvedDocTypeId);
                                var capturedData = dFieldsNew;
                                FieldPredictionEngine.RecordAssociations(
                                    codingCatalogId.Value,
                                    resolvedDocTypeId,
                                    capturedData,
                                    lineItemValues,
                                    docTypeFields,
                                    user.Id);
                            }
                        }
                        catch { /* non-fatal */ }

                        // doc.Update receives the old and new doc type ids and the destination
                        // path. Complete follows only if it returns normally.
                        doc.Update(currentDocTypeId, resolvedDocTypeId, destDocPath);
                        scope.Complete();
                    }
                }
                catch
                {
                    // Check if the file was moved and move it back
                    try
                    {
                        // The file is moved back only when the paths differ, the destination
                        // exists and the original does not. A failed move-back is logged, and the
                        // first exception is then rethrown with its stack kept.
                        if (!string.Equals(documentPath, destDocPath, StringComparison.InvariantCultureIgnoreCase) &&
                            System.IO.File.Exists(destDocPath) &&
                            !System.IO.File.Exists(documentPath))
                            System.IO.File.Move(destDocPath, documentPath);
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                    throw;
                }

                // The response uses the document as it is after doc.Update.
                return Success(new
                {
                    message = "Fields updated successfully",
                    submittedDocName = CodingQueueHelper.GetCodingQueueItemName(doc),
                    path = doc.DocumentPath
                });
            }
            catch (FieldSelectionApiException e)
            {
                // The exception carries its own HTTP status code and response body, which are
                // returned as they are.
                return Content(e.StatusCode, e.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // A selection conflict returns 409 with a message asking the user to reload.
                return Error("FIELD_SELECTION_CONFLICT",
                    "These selections changed while you were editing. Reload the fields and try again.",
                    HttpStatusCode.Conflict);
            }
            catch (Exception e)
            {
                LogException(e);
                return Error("UPDATE_CODING_ERROR",
                    ErrorCodes.GenericMessageFor("UPDATE_CODING_ERROR"));
            }
        }

        /// <summary>
        /// Resets fields of a coding queue item to their original values.
        /// </summary>
        /// <param name="itemId">The PostScanDocumentId GUID.</param>
        /// <returns>Reset field data.</returns>
        [HttpPost]
        [Route("coding/{itemId}/reset")]
        public IHttpActionResult ResetCodingFields(string itemId)
        {
            // Nothing is written here. After the usual checks, the document is loaded again and
            // its stored fields are returned.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(itemId, out Guid id))
                    return Error("INVALID_ID", "Invalid item ID format");

                var doc = new PostScanDocument();
                if (!doc.LoadByPrimaryKey(id))
                    return Error("NOT_FOUND", "Coding queue item not found");

                if (!UserCanDeleteCodingItem(user, doc))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                // This second load repeats the one above, so the fields are rebuilt from the
                // stored state.
                doc.LoadByPrimaryKey(id);

                return Success(new
                {
                    fields = BuildCodingFields(doc),
                    message = "Fields reset successfully"
                });
            }
            catch (Exception e)
            {
                // Failures are logged and reported with the RESET_CODING_ERROR code and its
                // generic message.
                LogException(e);
                return Error("RESET_CODING_ERROR",
                    ErrorCodes.GenericMessageFor("RESET_CODING_ERROR"));
            }
        }

    }
}
