/*
 * Handles the POST that files a coding queue item. It checks the caller, the item and the chosen
 * document type, and builds an optional after-filing work queue plan. It then normalises and
 * validates the submitted values, clear intents and field selections. Inside one database
 * transaction it writes fields, line items and approval processes, builds the filing path, moves
 * the document and assigns work queues; if that block throws, it moves or deletes files on disk
 * and rethrows. After the transaction it sends notifications, updates version metadata, session
 * values, the OCR queue and the log, and finds the next queue item, each step guarded on its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Utility;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Errors leave by early returns with an error code. Exceptions are sorted by the outer
        /// catch blocks: field selection errors get their own status and body, and any other
        /// exception is logged and becomes COMMIT_CODING_ERROR with a generic message.
        /// </summary>
        [HttpPost, Route("coding/{itemId}/commit")]
        public IHttpActionResult CommitCodingItem(string itemId, [FromBody] SubmitCodingRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // The route value is a string, so a non-GUID ID is rejected here before any
                // database lookup.
                if (!Guid.TryParse(itemId, out Guid itemGuid))
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);

                var document = new PostScanDocument();
                if (!document.LoadByPrimaryKey(itemGuid))
                    return Error("NOT_FOUND", "Coding queue item not found", HttpStatusCode.BadRequest);

                // The caller must pass the same permission check that guards acting on coding
                // queue items, before any request content is examined.
                if (!UserCanDeleteCodingItem(user, document))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                // Both request IDs may be null, whether the body is missing or the fields are
                // absent; the resolver turns them into a catalog and doc type pair, or into an
                // error code and message for the reply.
                if (!TryResolveCodingDocTypeSelection(
                    user,
                    document,
                    request?.CatalogId,
                    request?.DocTypeId,
                    out Guid resolvedCatalogId,
                    out Guid resolvedDocTypeId,
                    out var selectionErrorCode,
                    out var selectionErrorMessage))
                {
                    return Error(selectionErrorCode, selectionErrorMessage, HttpStatusCode.BadRequest);
                }

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(resolvedDocTypeId))
                    return Error("DOCTYPE_NOT_FOUND", "Document type not found", HttpStatusCode.BadRequest);

                // The catalog is reached through the loaded doc type's parent link; its capture
                // base path is the default filing destination and the base for the final path.
                var catalog = docType.UpToCatalogByCatalogId;
                if (catalog == null)
                    return Error("CATALOG_NOT_FOUND", "Catalog not found", HttpStatusCode.BadRequest);

                // Starts as the disabled plan and is replaced only when the request asks for a
                // work queue and the policy accepts it; the success message at the end reads its
                // Enabled flag.
                CodingWorkQueueAssignmentPlan workQueueAssignment = CodingWorkQueueAssignmentPlan.Disabled;
                if (request?.AfterFilingWorkQueue?.Enabled == true)
                {
                    DocTypePermission unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
                        resolvedDocTypeId,
                        user.Id.Value,
                        null,
                        document.Id.Value);
                    // The comparison with true makes a null permission count as denied.
                    if (unifiedPermissions.AllowWorkQueueAssign != true)
                        return ForbiddenError("You don't have permission to assign this document to a work queue");

                    // Recipients the policy may accept are loaded for the target doc type and user
                    // and passed to TryCreatePlan, so the requested user and group IDs are checked
                    // against that snapshot.
                    var recipientSnapshot = LoadWorkQueueRecipientSnapshot(resolvedDocTypeId, user);
                    var assignmentInput = new CodingWorkQueueAssignmentInput
                    {
                        Enabled = request.AfterFilingWorkQueue.Enabled,
                        SendToMyQueue = request.AfterFilingWorkQueue.SendToMyQueue,
                        UserIds = request.AfterFilingWorkQueue.UserIds,
                        GroupIds = request.AfterFilingWorkQueue.GroupIds,
                        NeverExpires = request.AfterFilingWorkQueue.NeverExpires,
                        ExpirationMultiplier = request.AfterFilingWorkQueue.ExpirationMultiplier,
                        ExpirationInterval = request.AfterFilingWorkQueue.ExpirationInterval
                    };

                    if (!CodingWorkQueueAssignmentPolicy.TryCreatePlan(
                        assignmentInput,
                        user.Id.Value,
                        recipientSnapshot.UserIds,
                        recipientSnapshot.GroupIds,
                        out workQueueAssignment,
                        out var workQueueErrorCode,
                        out var workQueueErrorMessage))
                    {
                        return Error(workQueueErrorCode, workQueueErrorMessage, HttpStatusCode.BadRequest);
                    }
                }

                // The item's current values, projected onto the target doc type's fields, are the
                // baseline that clear intents, duplicate checks, effective values and the
                // selection-clear check below are measured against.
                Dictionary<Guid, string> originalFieldValues = ProjectCodingFieldValuesToTargetDocType(
                    resolvedCatalogId,
                    resolvedDocTypeId,
                    document.GetFieldsAndValues());

                var fieldValuesById = new Dictionary<Guid, string>();
                if (request?.FieldValues != null)
                {
                    foreach (var kvp in request.FieldValues)
                    {
                        if (Guid.TryParse(kvp.Key, out Guid fieldId))
                        {
                            // Keys that are not GUIDs are dropped without error, a null value
                            // becomes an empty string, and a later key that parses to the same
                            // GUID overwrites an earlier one.
                            fieldValuesById[fieldId] = kvp.Value?.ToString() ?? string.Empty;
                        }
                    }
                }

                // Load field metadata keyed by ID
                var fieldsById = LoadCodingSubmittedFieldDefinitions(
                    resolvedDocTypeId,
                    CodingSubmittedFieldScope.SubmittedFieldIds(
                        fieldValuesById.Keys,
                        request?.ClearedFieldIds,
                        request?.FieldSelections?.Keys),
                    resolvedDocTypeId != resolvedCatalogId);

                // Both outputs start empty and are filled by the normalisation call below; only
                // uppercaseErrors is used later.
                Dictionary<Guid, string> uppercaseErrors = null;
                Guid multiSelectFieldWithoutDocTypePermission = Guid.Empty;
                // The submitted values may be rewritten in place. Uppercase problems and a
                // multi-select field without doc type permission come back through the out
                // parameters, not as a failure. A false result means a field ID that does not
                // belong to the selected type.
                if (!fieldsById.TryNormalizeSubmittedNonLineItemFieldValues(fieldValuesById, out uppercaseErrors, out multiSelectFieldWithoutDocTypePermission))
                    return Error("INVALID_FIELD_ID", "A submitted field does not belong to the selected document type", HttpStatusCode.BadRequest);

                // The submitted values are replaced here by the scope helper's result from field
                // definitions, uppercase results and selection keys; every later step reads this
                // replacement, not the dictionary built above.
                fieldValuesById = CodingSubmittedFieldScope.WithoutHiddenBlanks(
                    fieldsById,
                    uppercaseErrors,
                    request?.FieldSelections?.Keys);

                // Cleared IDs that do not belong to the resolved type reject the whole request,
                // the same way a stray submitted field does.
                if (!TryNormalizeCodingClearedFieldIds(request?.ClearedFieldIds, fieldsById, out var clearFieldIds))
                    return Error("INVALID_FIELD_ID", "A cleared field does not belong to the selected document type", HttpStatusCode.BadRequest);

                // The clear set is recomputed against the original and submitted values, so the
                // final list can differ from what the client sent.
                clearFieldIds = CodingFieldClearIntentPolicy.ResolveClearFieldIds(
                    clearFieldIds,
                    originalFieldValues,
                    fieldValuesById);

                // Clearing is refused unless the AllowEmptyValues setting is on, and this check
                // runs only when at least one field is to be cleared.
                if (clearFieldIds.Count > 0)
                {
                    var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                    if (!docPropsSettings.AllowEmptyValues)
                        return Error("CLEAR_NOT_ALLOWED", "Field clearing is not enabled (AllowEmptyValues is off)", HttpStatusCode.BadRequest);
                }

                // Effective values are the originals with submitted values on top; the loop below
                // then forces every cleared field to an empty string. For example, original A=1
                // and B=2, submitted B=3, cleared A gives A empty and B=3.
                Dictionary<Guid, string> effectiveFieldValues = BuildEffectiveFieldValues(
                    originalFieldValues,
                    fieldValuesById);

                foreach (var clearFieldId in clearFieldIds)
                {
                    effectiveFieldValues[clearFieldId] = string.Empty;
                }

                // When the doc type changes, existing selections are re-keyed by field name onto
                // the target type's fields so they line up with fieldsById.
                var existingSelectionsById = document.GetFieldSelectionValues();
                if (resolvedDocTypeId != resolvedCatalogId)
                {
                    existingSelectionsById = FieldSelectionApi.ProjectByName(
                        resolvedCatalogId,
                        fieldsById,
                        existingSelectionsById);
                }

                // Selection writes are prepared from definitions, submitted values, requested
                // selections, existing selections and effective values; the snapshots it returns
                // decide which fields the ordinary write loop below skips.
                var selectionWrite = FieldSelectionApi.Prepare(
                    fieldsById,
                    fieldValuesById,
                    request?.FieldSelections,
                    existingSelectionsById,
                    effectiveFieldValues);

                // A selection whose projection comes out empty for a field that had a non-empty
                // original value clears that field in effect, so it is held to the same
                // AllowEmptyValues setting.
                if (selectionWrite.Snapshots.Any(pair =>
                    string.IsNullOrEmpty(pair.Value.Projection) &&
                    originalFieldValues.ContainsKey(pair.Key) &&
                    !string.IsNullOrEmpty(originalFieldValues[pair.Key])))
                {
                    var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                    if (!docPropsSettings.AllowEmptyValues)
                        return Error("CLEAR_NOT_ALLOWED", "Field clearing is not enabled", HttpStatusCode.BadRequest);
                }

                // Validate field values
                var validationErrors = CodingFieldValidator.ValidateFieldValues(
                    fieldValuesById.ToDictionary(k => k.Key.ToString(), v => (object)v.Value),
                    originalFieldValues,
                    fieldsById,
                    clearFieldIds,
                    request?.AcknowledgeDuplicateValues ?? false,
                    new HashSet<Guid>(selectionWrite.Snapshots.Keys));

                // Validation failures return the full error list with a 400 before any transaction
                // or file work starts.
                if (validationErrors.Count > 0)
                    return Content(HttpStatusCode.BadRequest, new
                    {
                        ErrorCode = "FIELD_VALIDATION_ERROR",
                        Message = "One or more field values failed validation",
                        ValidationErrors = validationErrors
                    });

                if (request?.FieldValues != null)
                {
                    // Checks the raw request values, including those whose keys were dropped as
                    // non-GUIDs; a non-null result is the ready error response and is returned as
                    // is.
                    var unsafe_ = RejectUnsafeFieldValues(request.FieldValues.Values.Select(v => v?.ToString()));
                    if (unsafe_ != null) return unsafe_;
                }

                if (request?.LineItemRows != null && request.LineItemRows.Count > 0)
                {
                    var unsafe_ = RejectUnsafeFieldValues(request.LineItemRows.SelectMany(r => r.Values));
                    if (unsafe_ != null) return unsafe_;
                }

                // Resolve the coding queue view before any transaction work.
                QueueQuery commitQueueQuery = ResolveCodingQueueBeforeCommit(user, request);

                // These variables are declared outside the transaction so the rollback catch can
                // use them and the post-commit steps can read them.
                Document committedDocument = null;
                string committedDocPath = null;
                string moveTarget = null;
                var workQueueNotificationTargets = new List<CodingWorkQueueNotificationTarget>();
                // The document and thumbnail paths are captured before any move so the catch block
                // can put files back there if the transaction fails.
                string documentPathBeforeCommit = document.DocumentPath;
                string thumbnailPathBeforeCommit = document.PostScanDocumentThumbnail.ThumbnailPath;
                Dictionary<Guid, string> fieldsAndValues = null;
                string destFilename1 = null;
                // Copied out of the transaction so the post-commit OCR step can decide whether to
                // queue a make-searchable card.
                bool? madeSearchableAsIsStoreOcr = null;
                try
                {
                    using (var txn = new DatabaseTransactionScope())
                    {
                        // Runs as the first step inside the transaction scope, before any field is
                        // written.
                        selectionWrite.ValidateForWrite();

                        if (resolvedDocTypeId != resolvedCatalogId)
                        {
                            // When the doc type differs from the catalog ID the document is
                            // reclassified; the returned object replaces the loaded one, and every
                            // later write and the move use it.
                            document = LockCodingReclassificationSource(
                                document,
                                resolvedCatalogId,
                                resolvedDocTypeId,
                                fieldsById,
                                originalFieldValues,
                                existingSelectionsById,
                                selectionWrite,
                                user);
                            document.ChangeDocType(resolvedDocTypeId);
                        }

                        // Apply ordinary values and clear intents before filing.
                        if (fieldValuesById.Count > 0 || clearFieldIds.Count > 0)
                        {
                            foreach (var kv in fieldValuesById)
                            {
                                // Fields with a selection snapshot are skipped here because
                                // selectionWrite.ApplyTo writes them; the rest are written only
                                // when the clear-intent policy says they persist as ordinary
                                // values.
                                if (!selectionWrite.Snapshots.ContainsKey(kv.Key) &&
                                    CodingFieldClearIntentPolicy.ShouldPersistAsOrdinaryValue(
                                        kv.Key,
                                        kv.Value,
                                        clearFieldIds))
                                {
                                    document.SetFieldData(kv.Key, kv.Value);
                                }
                            }

                            // Clears are written as empty strings except for selection fields,
                            // which ApplyTo handles.
                            foreach (var clearFieldId in clearFieldIds)
                            {
                                if (!selectionWrite.Snapshots.ContainsKey(clearFieldId))
                                {
                                    document.SetFieldData(clearFieldId, string.Empty);
                                }
                            }

                            selectionWrite.ApplyTo(document, resolvedDocTypeId != resolvedCatalogId);
                            // Saved only when at least one value or clear was applied.
                            document.Save();
                        }

                        // Apply line items from request
                        if (request?.LineItemRows != null && request.LineItemRows.Count > 0)
                        {
                            var docTypeFields = new DocTypeFieldCollection();
                            // Only the doc type's line-item fields are loaded, and row cells whose
                            // keys are not GUIDs of those fields are dropped.
                            docTypeFields.LoadByDocTypeIdAndFieldType(
                                resolvedDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);

                            var lineItemFieldIds = new HashSet<Guid>();
                            foreach (var field in docTypeFields)
                            {
                                if (field.Id.HasValue) lineItemFieldIds.Add(field.Id.Value);
                            }

                            var lineItemValues = new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();
                            for (int r = 0; r < request.LineItemRows.Count; r++)
                            {
                                var row = request.LineItemRows[r];
                                foreach (var kvp in row)
                                {
                                    if (Guid.TryParse(kvp.Key, out var fieldId) && lineItemFieldIds.Contains(fieldId))
                                    {
                                        if (!lineItemValues.ContainsKey(fieldId))
                                            lineItemValues[fieldId] = new DocumentPropertiesCommon.LineItemsFieldValues();
                                        // The row index is both the numeric position and its
                                        // string key, so two rows each setting field F give F the
                                        // entries 0/"0" and 1/"1"; a null cell is stored as an
                                        // empty string.
                                        lineItemValues[fieldId].SetValue(r, r.ToString(), kvp.Value ?? string.Empty);
                                    }
                                }
                            }

                            DocumentPropertiesCommon.StoreLineItemData(document, resolvedDocTypeId, lineItemValues);
                            document.Save();
                        }

                        // Apply approval processes
                        if (request?.ApprovalProcesses != null && request.ApprovalProcesses.Count > 0)
                        {
                            foreach (var kvp in request.ApprovalProcesses)
                            {
                                if (Guid.TryParse(kvp.Key, out var apId))
                                {
                                    Guid appointedUserId;
                                    // An empty user value appoints Guid.Empty, while a value that
                                    // is not a GUID skips that approval process entirely.
                                    if (string.IsNullOrEmpty(kvp.Value))
                                    {
                                        appointedUserId = Guid.Empty;
                                    }
                                    else if (!Guid.TryParse(kvp.Value, out appointedUserId))
                                    {
                                        continue;
                                    }

                                    Guid? delegateUserId = null;
                                    // The delegate comes from ApprovalProcessUsers under the same
                                    // key, and stays null if the key is absent or its value is not
                                    // a GUID.
                                    if (request.ApprovalProcessUsers != null &&
                                        request.ApprovalProcessUsers.TryGetValue(kvp.Key, out var userIdStr) &&
                                        Guid.TryParse(userIdStr, out var delegateGuid))
                                    {
                                        delegateUserId = delegateGuid;
                                    }

                                    document.SetApprovalProcess(apId, appointedUserId, delegateUserId);
                                }
                            }
                            document.Save();
                        }

                        // Read back after every save in the transaction so filing rules, version
                        // metadata and the session copy all use the final values.
                        fieldsAndValues = document.GetFieldsAndValues();

                        string destPath = catalog.CaptureBaseDestinationPath;
                        // Defaults to the catalog base path and the current file name when filing
                        // rules are skipped.
                        string destFilename = Path.GetFileName(document.DocumentPath);
                        DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker trackerToSave = null;

                        // Filing rules apply unless the request sets UseFilingRules to false; a
                        // missing request or a null flag both mean true.
                        bool applyFilingRules = request?.UseFilingRules ?? true;
                        if (applyFilingRules)
                        {
                            // The folder builder also returns a tracker object, which is passed to
                            // Move.
                            destPath = DocTypeFolderBuildItemCollection.BuildFolderPath(
                                docType.Id.Value, fieldsAndValues, destPath, null,
                                true, out trackerToSave);
                            destFilename = DocTypeFileBuildItemCollection.BuildFileName(
                                docType.Id.Value, fieldsAndValues, destFilename, null);
                        }

                        // Copied to a variable outside the using block because the make-searchable
                        // step after the commit needs the file name.
                        destFilename1 = destFilename;
                        // The final path joins the destination folder and file name and is built
                        // against the catalog base path; the rollback, metadata, log and response
                        // all use it.
                        committedDocPath = FilePath.ConstructFilePath(
                            Path.Combine(destPath, destFilename),
                            catalog.CaptureBaseDestinationPath);

                        madeSearchableAsIsStoreOcr = document.MakeSearchableAsIsStoreOcr;
                        // The original thumbnail is kept unless the flag is exactly true: null
                        // gives true, false gives true, and only true gives false.
                        bool keepOriginalThumbnail = !(madeSearchableAsIsStoreOcr.HasValue && madeSearchableAsIsStoreOcr.Value);

                        // Selection choices are updated from the final values before the move.
                        selectionWrite.UpdateChoices(fieldsById, fieldValuesById, effectiveFieldValues);

                        committedDocument = document.Move(
                            resolvedCatalogId,
                            resolvedDocTypeId,
                            user,
                            destFilename1, committedDocPath, trackerToSave,
                            new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense().Edition,
                            keepOriginalThumbnail,
                            out moveTarget);

                        // A null move result returns COMMIT_FAILED from inside the scope before
                        // Complete is called.
                        if (committedDocument == null)
                            return Error("COMMIT_FAILED", "Failed to file document", HttpStatusCode.BadRequest);

                        // Assign the filed document to the requested work queues.
                        workQueueNotificationTargets = ApplyCodingWorkQueueAssignment(
                            committedDocument.Id.Value,
                            workQueueAssignment,
                            user);
                        // Complete is reached only after both the move and the work queue
                        // assignment succeed.
                        txn.Complete();
                    }
                }
                catch
                {
                    try
                    {
                        // moveTarget is filled in by Move through an out parameter, so it is set
                        // only if the move got far enough to create a file there. Deleting it
                        // keeps the rolled-back row from leaving a stray file behind.
                        if (!string.IsNullOrEmpty(moveTarget) && File.Exists(moveTarget))
                            File.Delete(moveTarget);
                    }
                    catch (Exception deleteException)
                    {
                        LogException(deleteException);
                    }

                    try
                    {
                        // Null when the move never returned a document; each link in the chain may
                        // be null.
                        string committedThumbnailPath = committedDocument == null ? null : committedDocument.CurrentVersionMajor
                            ?.DocumentVersionFile?.DocumentVersionThumbnail?.ThumbnailPath;
                        // The thumbnail is moved back only when both paths are known, the
                        // committed file exists and the original place is empty, so no file is
                        // overwritten.
                        if (!string.IsNullOrEmpty(thumbnailPathBeforeCommit) &&
                            !string.IsNullOrEmpty(committedThumbnailPath) &&
                            File.Exists(committedThumbnailPath) &&
                            !File.Exists(thumbnailPathBeforeCommit))
                        {
                            File.Move(committedThumbnailPath, thumbnailPathBeforeCommit);
                        }
                    }
                    catch (Exception thumbnailException)
                    {
                        LogException(thumbnailException);
                    }

                    try
                    {
                        // The document is moved back only if the path actually changed, compared
                        // ignoring case, the filed copy exists and the old path is free.
                        if (!string.IsNullOrEmpty(committedDocPath) &&
                            !string.Equals(documentPathBeforeCommit, committedDocPath, StringComparison.InvariantCultureIgnoreCase) &&
                            File.Exists(committedDocPath) &&
                            !File.Exists(documentPathBeforeCommit))
                        {
                            File.Move(committedDocPath, documentPathBeforeCommit);
                        }
                    }
                    catch (Exception documentException)
                    {
                        LogException(documentException);
                    }
                    // Each cleanup step logs its own failure and does not stop the others; the
                    // original exception is then rethrown to the outer catch blocks.
                    throw;
                }

                // Send notifications after the commit transaction: filing and assignment
                // are committed, and a failed email no longer rolls them back.
                foreach (var target in workQueueNotificationTargets)
                {
                    try
                    {
                        // Each recipient's notification is tried on its own, so one failure is
                        // logged and the rest are still sent.
                        WorkQueueDocument.SendCommittedAssignmentNotification(
                            committedDocument.Id.Value,
                            target.RecipientId,
                            target.MemberType);
                    }
                    catch (Exception notificationException)
                    {
                        LogException(notificationException);
                    }
                }

                // Increment AutoIncrement fields after successful filing
                var filingContext = System.Web.HttpContext.Current;
                // This step has no try block of its own, so an exception here reaches the outer
                // handler after the document has already been filed.
                DocumentPropertiesHelper.IncrementAutoIncrementFieldsAndReturnValues(
                    docType,
                    filingContext?.Session);

                // Update document metadata
                try
                {
                    var fieldNamesDict = Document.ConvertFieldsByIdToName(fieldsAndValues);

                    // Adds the doc type name under "Document Type" only when the field values do
                    // not already have that key.
                    if (!fieldNamesDict.ContainsKey("Document Type"))
                    {
                        fieldNamesDict.Add("Document Type", docType.Name);
                    }

                    var fieldsValuesXml = Document.FieldsByNameToXml(fieldNamesDict);
                    // The version's key/value XML is the name-keyed field values with the
                    // document's selection values added by name.
                    committedDocument.CurrentVersionMajor.XmlKeyValuePairs = FieldSelectionXml.AddByName(
                        fieldsValuesXml,
                        committedDocument.GetFieldSelectionValuesByName());

                    // File size is read from the filed path only if the file is there; otherwise
                    // the stored size is left alone.
                    if (File.Exists(committedDocPath))
                    {
                        var fileInfo = new FileInfo(committedDocPath);
                        committedDocument.CurrentVersionMajor.DocumentVersionFile.FileSize = fileInfo.Length;
                    }

                    committedDocument.CurrentVersionMajor.Save();
                }
                catch
                {
                    // Best effort - don't fail the commit for metadata issues
                }

                try
                {
                    var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                    // When the setting is on, the committed values, keyed by field name, are kept
                    // in session for the next coding item; any failure here, a missing context
                    // included, is ignored.
                    if (docPropsSettings.HoldCommittedValuesInCodingQueue)
                    {
                        var fieldNamesDict = Document.ConvertFieldsByIdToName(fieldsAndValues);
                        System.Web.HttpContext.Current.Session["session_DocumentPropertiesLastCommitValues"] = fieldNamesDict;
                    }
                }
                catch
                {
                }

                // "Post-Scan Document" commit intent:
                // insert a QCard so the Make Searchable service OCRs the committed document.
                if (madeSearchableAsIsStoreOcr.HasValue && madeSearchableAsIsStoreOcr.Value)
                {
                    try
                    {
                        var makeSearchableQueueCard = new QCard();
                        makeSearchableQueueCard.AddNew();
                        // The card is set up for this user, doc type and filed document, marked as
                        // post-capture, and given the make-searchable PDF action before it is
                        // saved.
                        makeSearchableQueueCard.SetMakeSearchablePdfAtomic(user.Id.Value, docType.Id.Value, committedDocument.Id.Value, true, false);
                        makeSearchableQueueCard.CodingTimeEnum = QCardCodingTime.PostCapture;
                        makeSearchableQueueCard.ActionEnum = QCardAction.MakeSearchablePdf;
                        makeSearchableQueueCard.Save();
                        // The card is saved with the filed name and the bytes read from the
                        // document's stored path; any failure is dropped without logging.
                        MakeSearchable.SaveQCardAndDocumentForCapture(
                            makeSearchableQueueCard,
                            destFilename1,
                            FileBytes.ReadAll(Document.GetDocPathByDocId(committedDocument.Id.Value)));
                    }
                    catch
                    {
                        // Best effort
                    }
                }

                // Log the action
                try
                {
                    var logEntry = new LogEntry();
                    logEntry.AddNew();
                    logEntry.UserId = user.Id.Value;
                    logEntry.DomainUserName = user.DomainUserName;
                    // Falls back to "unknown" when there is no current request or address.
                    logEntry.IPAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "unknown";
                    logEntry.Action = LogEntry.ActionType.Capture.ToString();
                    logEntry.DocumentPath = committedDocPath;
                    logEntry.Save();
                }
                catch
                {
                    // Logging failure shouldn't fail the commit
                }

                // Get next item from the queue view resolved before the commit.
                string nextItemId = null;
                // Becomes true only when the lookup below completes without an exception, even if
                // no next item is found.
                bool hasMoreSeen = false;
                try
                {
                    var queueQuery = commitQueueQuery;
                    if (queueQuery == null)
                    {
                        // A missing queue view is thrown and caught just below, so it is only
                        // logged and hasMoreSeen stays false.
                        throw new QueueQueryException("The coding queue view is no longer available.");
                    }

                    // The client's current index is where the next item is expected, because the
                    // filed item has left the queue; a negative or missing index becomes 0.
                    int attemptIndex = request?.CurrentIndex ?? 0;
                    if (attemptIndex < 0)
                    {
                        attemptIndex = 0;
                    }

                    nextItemId = LoadCodingItemIdAtIndex(user, attemptIndex, queueQuery);

                    if (nextItemId == null)
                    {
                        // When nothing is at that index the last item is used instead: with index
                        // 5 and 3 items left, index 2 is loaded; with none left, nextItemId stays
                        // null.
                        int remainingCount = CountCodingItems(user, queueQuery);
                        if (remainingCount > 0)
                        {
                            nextItemId = LoadCodingItemIdAtIndex(user, remainingCount - 1, queueQuery);
                        }
                    }
                    hasMoreSeen = true;
                }
                catch (Exception nextItemException)
                {
                    LogException(nextItemException);
                }

                string filedMessage = workQueueAssignment.Enabled
                    ? "Document filed and sent to work queue successfully"
                    : "Document filed successfully";
                return Success(new
                {
                    Message = filedMessage,
                    DocumentId = committedDocument.Id.Value.ToString(),
                    FilePath = committedDocPath,
                    NextItemId = nextItemId,
                    HasMoreSeen = hasMoreSeen
                });
            }
            catch (FieldSelectionApiException fieldSelectionException)
            {
                // The exception carries its own HTTP status and response body, which are returned
                // as they are.
                return Content(fieldSelectionException.StatusCode, fieldSelectionException.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // Conflicts between stored selections and the edited ones are reported as 409 so
                // the client knows to reload the fields.
                return Error(
                    "FIELD_SELECTION_CONFLICT",
                    "These selections changed while you were editing. Reload the fields and try again.",
                    HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error(
                    "COMMIT_CODING_ERROR",
                    ErrorCodes.GenericMessageFor("COMMIT_CODING_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }
    }
}
