/*
 * Handles bulk document deletion, moving and copying a single document, and bulk move and copy for
 * the documents REST API. Every endpoint resolves the current user first, then validates the
 * request body, then checks permissions before changing anything. The bulk endpoints build one
 * result entry per submitted ID instead of stopping at the first failing document. Move and copy
 * run inside a DocumentMoveTransaction that is completed only after the success response has been
 * built. Exceptions are logged and turned into coded BadRequest errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// REST API Controller for Documents
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {

        #region Bulk Operations

        /// <summary>
        /// Bulk delete documents
        /// </summary>
        /// <param name="request">Array of document IDs</param>
        [HttpPost]
        [Route("bulk/delete")]
        public IHttpActionResult BulkDeleteDocuments([FromBody] BulkDocumentRequest request)
        {
            // The try covers the whole batch, so an exception from any single document discards
            // the results gathered so far and returns BULK_DELETE_ERROR.
            try
            {
                // Authentication is checked before the body, so an anonymous caller gets
                // Unauthorized even when the request is empty or malformed.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                // A null request, a null ID array or an empty ID array rejects the whole call
                // rather than returning an empty result list.
                if (request == null || request.DocumentIds == null || request.DocumentIds.Length == 0)
                    return Error("INVALID_REQUEST", "Document IDs are required", HttpStatusCode.BadRequest);

                // The host address is read once for the batch and falls back to "Unknown" when
                // there is no current HttpContext or request.
                var deletedByHostAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "Unknown";
                var results = new List<BulkOperationResult>();
                // One memo serves the whole loop, built from the caller's user ID and a predicate
                // that grants access only when AllowDocDelete is exactly true, so null counts as
                // denied.
                var deletePermissionMemo = new BulkDocTypePermissionMemo(((esUser)currentUser).Id.Value,
                    permission => ((esDocTypePermission)permission).AllowDocDelete == true);

                // Each submitted string gets exactly one result entry, in input order, and
                // duplicate IDs are processed separately with an entry each.
                foreach (var idStr in request.DocumentIds)
                {
                    // The entry's Id is the original string, so the client can match an unparsable
                    // value back to its input.
                    if (!Guid.TryParse(idStr, out var docId))
                    {
                        results.Add(new BulkOperationResult { Id = idStr, Success = false, Error = "Invalid ID" });
                        continue;
                    }

                    var doc = new Document();
                    if (!((esDocument)doc).LoadByPrimaryKey(docId))
                    {
                        results.Add(new BulkOperationResult { Id = idStr, Success = false, Error = "Not found" });
                        continue;
                    }

                    // The permission decision uses the document's type and its creator ID,
                    // together with the AllowDocDelete predicate passed to the memo.
                    if (!deletePermissionMemo.Allows(((esDocument)doc).DocTypeId.Value, ((esDocument)doc).CreatedByUserId))
                    {
                        results.Add(new BulkOperationResult { Id = idStr, Success = false, Error = "Permission denied" });
                        continue;
                    }

                    // A document with a checked-out record is refused instead of being deleted
                    // while someone holds it.
                    var checkedOut = new DocumentCheckedOut();
                    if (checkedOut.LoadCustom(docId))
                    {
                        results.Add(new BulkOperationResult { Id = idStr, Success = false, Error = "Document is checked out" });
                        continue;
                    }

                    // Any approval process step that references the document blocks deletion.
                    if (ApprovalProcessStepCollection.GetCountByDocument(docId) > 0)
                    {
                        results.Add(new BulkOperationResult { Id = idStr, Success = false, Error = "Document is on an approval process" });
                        continue;
                    }

                    // This is the only refusal that sets Code and Retryable, which marks it as a
                    // temporary condition that the client may try again.
                    if (DeletedContent.IsCapturePointExportProcessing(docId))
                    {
                        results.Add(new BulkOperationResult
                        {
                            Id = idStr,
                            Success = false,
                            Code = "DOCUMENT_EXPORT_PROCESSING",
                            Retryable = true,
                            Error = "Content Central is still finishing CapturePoint indexing or workflow processing for this document. Wait for processing to finish, then try again."
                        });
                        continue;
                    }

                    // Add to wastebasket and delete
                    var deleted = DeletedContent.AddAndDeleteOriginal(
                        docId,
                        DeletedContent.DocumentType.Document,
                        ((esUser)currentUser).Id.Value,
                        deletedByHostAddress);

                    // Success takes the return value of AddAndDeleteOriginal directly, and a false
                    // result is reported as "Delete failed".
                    results.Add(new BulkOperationResult
                    {
                        Id = idStr,
                        Success = deleted,
                        Error = deleted ? null : "Delete failed"
                    });
                }

                // The batch returns success even when every entry failed, so callers must check
                // the Success flag of each entry.
                return Success(results);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("BULK_DELETE_ERROR", "Failed to delete documents", HttpStatusCode.BadRequest);
            }
        }

        #endregion

        #region Document Move/Copy

        /// <summary>
        /// Move a document to a different folder within the same catalog
        /// </summary>
        /// <param name="id">Document ID to move</param>
        /// <param name="request">Move request with target folder ID</param>
        /// <remarks>
        /// Cross-catalog moves are not supported.
        /// </remarks>
        [HttpPost]
        [Route("{id}/move")]
        public IHttpActionResult MoveDocument(string id, [FromBody] MoveDocumentRequest request)
        {
            // Set only after the response has been built, so exceptions thrown earlier report the
            // specific move error and exceptions from Complete or from disposing the transaction
            // report an unknown outcome.
            var attemptStarted = false;
            try
            {
                // The transaction is passed into doc.Move and disposed on every return path, and
                // the early returns exit without calling Complete.
                using (var transaction = new DocumentMoveTransaction())
                {
                    var currentUser = GetCurrentUser();

                    if (currentUser == null)
                        return UnauthorizedError();

                    if (request == null || string.IsNullOrWhiteSpace(request.TargetFolderId))
                        return Error("INVALID_REQUEST", "Target folder ID is required", HttpStatusCode.BadRequest);

                    if (!Guid.TryParse(id, out var docGuid))
                        return Error("INVALID_DOCUMENT_ID", "Invalid document ID", HttpStatusCode.BadRequest);

                    var doc = new Document();
                    if (!doc.LoadForPropertyUpdate(docGuid))
                        return NotFoundError("Document not found");

                    // The limiting-field policy is checked before the doc type permission, and a
                    // denial from either produces the same Forbidden message.
                    if (!DocumentLimitingFieldAccessPolicy.AllowsDocument(currentUser, docGuid, doc.DocTypeId.Value))
                        return ForbiddenError("You do not have permission to move this document");

                    // Check if user has edit permission
                    var permission = DocTypePermission.GetUnifiedPermissions(
                        doc.DocTypeId.Value,
                        currentUser.Id.Value,
                        docId: docGuid,
                        postScanDocId: null,
                        preloadedCreatorPermission: null,
                        preloadedDocCreatedByUserId: null);

                    // Edit permission is required to move a document, and a null value counts as
                    // denied.
                    if (permission.AllowDocEdit != true)
                        return ForbiddenError("You do not have permission to move this document");

                    // Parse target folder ID
                    if (!DocumentMapper.ParseFolderId(request.TargetFolderId, out var targetCatalogId, out var targetFolderPath))
                        return Error("INVALID_TARGET_FOLDER", "Invalid target folder ID", HttpStatusCode.BadRequest);

                    // The catalog comes from the document's type, so a document with no type or a
                    // type without a catalog cannot be moved.
                    var sourceDocType = doc.UpToDocTypeByDocTypeId;
                    if (sourceDocType?.CatalogId == null)
                        return Error("INVALID_DOCUMENT", "Document has no associated catalog", HttpStatusCode.BadRequest);

                    var sourceCatalogId = sourceDocType.CatalogId.Value;

                    // The catalog parsed from the target folder ID must equal the source catalog,
                    // and this is checked before confirming that the catalog owns the path.
                    if (targetCatalogId != sourceCatalogId)
                        return Error("CROSS_CATALOG_MOVE", "Moving documents between catalogs is not supported. Documents can only be moved within the same catalog.", HttpStatusCode.BadRequest);

                    // Ensure the target folder belongs to the target catalog
                    if (!DocumentMapper.CatalogOwnsPath(targetCatalogId, targetFolderPath))
                        return Error("INVALID_TARGET_FOLDER", "Invalid target folder ID", HttpStatusCode.BadRequest);

                    // Get current file info
                    var currentFileName = doc.CurrentVersionMajor.DocumentVersionFile?.BaseName ?? "document";

                    // Ensure path ends with backslash
                    if (!targetFolderPath.EndsWith("\\"))
                        targetFolderPath += "\\";

                    // Get field values (including documents)
                    var fieldValues = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

                    // Build new file name using file building rules
                    if (sourceDocType.FileBuildingEnabled == true && sourceDocType.AllowUserToBypassFolderFileBuildingForClipboardCut != true)
                    {
                        // The file name is rebuilt from the document's field values only when file
                        // building is enabled and the type does not let users bypass it on cut;
                        // otherwise the current base name, or "document", is kept.
                        currentFileName = DocTypeFileBuildItemCollection.BuildFileName(doc.DocTypeId.Value, fieldValues, currentFileName, null);
                    }

                    // The same doc type ID is passed as both source and destination because a move
                    // never leaves the catalog, and the transaction is passed along so the move
                    // joins it.
                    doc.Move(
                        doc.DocTypeId.Value,
                        doc.DocTypeId.Value,
                        targetFolderPath,
                        currentFileName,
                        currentUser.Id.Value,
                        fieldValues,
                        currentUser.DomainUserName,
                        folderTracker: null,
                        incrementMinorVersion: true,
                        updateSearchIndex: true,
                        processSubfoldersWhenEmptyingDeletedFolders: true,
                        isWorkflowAction: false,
                        deferEmptyFolderCleanup: false,
                        moveTransaction: transaction);

                    // The action is logged with the normalised path, which ends in a backslash.
                    LogDocumentAction(currentUser, docGuid, "Move", $"Moved to {targetFolderPath}");

                    // Reload document to get updated information
                    doc = new Document();
                    // The document is reloaded into a fresh instance so the returned DTO reflects
                    // the new location and version, and the load result is not checked.
                    doc.LoadByPrimaryKey(docGuid);

                    // The response is built before attemptStarted and Complete, so a mapping
                    // failure still reports a normal move error rather than an unknown outcome.
                    var result = Success(DocumentMapper.MapToDto(doc, currentUser.Id.Value));
                    attemptStarted = true;
                    transaction.Complete();
                    return result;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (attemptStarted)
                {
                    // Once attemptStarted is set, the move itself has already run and only
                    // completing or disposing the transaction failed, so the client is told to
                    // check the destination rather than retry blindly.
                    return Error("TRANSFER_OUTCOME_UNKNOWN", "The result could not be confirmed. Check the destination before retrying.", HttpStatusCode.BadRequest);
                }
                return Error("MOVE_PERMISSION_ERROR", "The server does not have permission to access the target folder. Please contact your administrator.", HttpStatusCode.BadRequest);
            }
            catch (IOException ex)
            {
                LogException(ex);
                if (attemptStarted)
                {
                    return Error("TRANSFER_OUTCOME_UNKNOWN", "The result could not be confirmed. Check the destination before retrying.", HttpStatusCode.BadRequest);
                }
                // The client receives the generic message for this code, not the exception text,
                // which goes only to the log.
                return Error("MOVE_IO_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("MOVE_IO_ERROR"), HttpStatusCode.BadRequest);
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (attemptStarted)
                {
                    return Error("TRANSFER_OUTCOME_UNKNOWN", "The result could not be confirmed. Check the destination before retrying.", HttpStatusCode.BadRequest);
                }
                return Error("MOVE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("MOVE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Copy a document to a different folder (within same catalog or cross-catalog)
        /// </summary>
        /// <param name="id">Document ID to copy</param>
        /// <param name="request">Copy request with target folder ID</param>
        [HttpPost]
        [Route("{id}/copy")]
        public IHttpActionResult CopyDocument(string id, [FromBody] MoveDocumentRequest request)
        {
            // Works as in MoveDocument: failures after the response has been built are reported as
            // TRANSFER_OUTCOME_UNKNOWN.
            var attemptStarted = false;
            try
            {
                using (var transaction = new DocumentMoveTransaction())
                {
                    var currentUser = GetCurrentUser();

                    if (currentUser == null)
                        return UnauthorizedError();

                    if (request == null || string.IsNullOrWhiteSpace(request.TargetFolderId))
                        return Error("INVALID_REQUEST", "Target folder ID is required", HttpStatusCode.BadRequest);

                    if (!Guid.TryParse(id, out var docGuid))
                        return Error("INVALID_DOCUMENT_ID", "Invalid document ID", HttpStatusCode.BadRequest);

                    var doc = new Document();
                    if (!doc.LoadForPropertyUpdate(docGuid))
                        return NotFoundError("Document not found");

                    // Copy uses the read boundary check on the loaded document, not the
                    // limiting-field policy that move uses.
                    if (!PassesDocumentReadBoundary(currentUser, doc))
                        return ForbiddenError("You do not have permission to copy this document");

                    // Check if user has view permission (copy doesn't require edit on original)
                    var permission = DocTypePermission.GetUnifiedPermissions(
                        doc.DocTypeId.Value,
                        currentUser.Id.Value,
                        docId: docGuid,
                        postScanDocId: null,
                        preloadedCreatorPermission: null,
                        preloadedDocCreatedByUserId: null);

                    // Only view permission on the source is required, and a null value counts as
                    // denied.
                    if (permission.AllowDocView != true)
                        return ForbiddenError("You do not have permission to copy this document");

                    // Parse target folder ID
                    if (!DocumentMapper.ParseFolderId(request.TargetFolderId, out var targetCatalogId, out var targetFolderPath))
                        return Error("INVALID_TARGET_FOLDER", "Invalid target folder ID", HttpStatusCode.BadRequest);

                    // Ensure the target folder belongs to the target catalog
                    if (!DocumentMapper.CatalogOwnsPath(targetCatalogId, targetFolderPath))
                        return Error("INVALID_TARGET_FOLDER", "Invalid target folder ID", HttpStatusCode.BadRequest);

                    // Get source DocType and catalog info
                    var sourceDocType = doc.UpToDocTypeByDocTypeId;
                    // Unlike move, ownership of the target path is checked before the source
                    // catalog is looked up.
                    if (sourceDocType?.CatalogId == null)
                        return Error("INVALID_DOCUMENT", "Document has no associated catalog", HttpStatusCode.BadRequest);

                    // Planned destination DocType
                    var sourceCatalogId = sourceDocType.CatalogId.Value;
                    // For a copy within one catalog the destination type stays the source type,
                    // and it changes only when a cross-catalog type is resolved below.
                    var sourceDocTypeId = doc.DocTypeId.Value;
                    var destinationDocTypeId = sourceDocTypeId;

                    CrossCatalogTransfer.ResolvedType resolvedCopyType = null;
                    // The transfer session is created for every copy, but it is used only in the
                    // cross-catalog branches.
                    var transferSession = new CrossCatalogTransfer(currentUser.Id.Value, targetCatalogId);

                    // Cross-catalog copies need a destination DocType in the target catalog
                    if (targetCatalogId != sourceCatalogId)
                    {
                        // ResolveCopyType returns null on success and a refusal otherwise, and it
                        // outputs the matching type in the target catalog.
                        var resolutionRefusal = transferSession.ResolveCopyType(sourceDocType, out var resolvedType);
                        if (resolutionRefusal != null)
                        {
                            // The policy expectation starts as null and is passed by reference to
                            // the masking call.
                            bool? policyExpectation = null;
                            // The refusal is passed through MaskDestinationTypeRefusal before it
                            // is reported, and a NO_PERMISSION result maps to Forbidden while any
                            // other code goes back as BadRequest with its own message.
                            resolutionRefusal = DocumentTransferRules.MaskDestinationTypeRefusal(currentUser, targetCatalogId, resolutionRefusal, ref policyExpectation);
                            if (resolutionRefusal.Code == "NO_PERMISSION")
                                return ForbiddenError("You do not have permission to copy documents to this folder");
                            return Error(resolutionRefusal.Code, resolutionRefusal.Message, HttpStatusCode.BadRequest);
                        }
                        resolvedCopyType = resolvedType;
                        destinationDocTypeId = resolvedType.DocTypeId.Value;
                    }

                    // Check add permission on the destination document type
                    var docTypePermission = DocTypePermission.GetUnifiedPermissions(
                        destinationDocTypeId,
                        currentUser.Id.Value,
                        docId: docGuid,
                        postScanDocId: null,
                        preloadedCreatorPermission: null,
                        preloadedDocCreatedByUserId: null);

                    // Add permission is checked on the destination type, which is the resolved
                    // type for cross-catalog copies and the source type otherwise, while docId is
                    // still the source document.
                    if (docTypePermission.AllowDocAdd != true)
                        return ForbiddenError("You do not have permission to copy documents to this folder");

                    CrossCatalogTransfer.FieldRisk fieldRisk;
                    if (resolvedCopyType != null)
                    {
                        // Validate destination fields before the copy begins
                        var fieldRefusal = transferSession.CheckCopyAfterPermissions(doc, sourceDocType, resolvedCopyType, out fieldRisk);
                        // Destination field checks run only for cross-catalog copies, after
                        // permissions have passed and before any copy work starts.
                        if (fieldRefusal != null)
                            return Error(fieldRefusal.Code, fieldRefusal.Message, HttpStatusCode.BadRequest);
                    }

                    // Ensure path ends with backslash
                    if (!targetFolderPath.EndsWith("\\"))
                        targetFolderPath += "\\";

                    // Use Document.Copy for the copy operation
                    var newDoc = doc.Copy(
                        doc.DocTypeId.Value,
                        destinationDocTypeId,
                        targetFolderPath,
                        currentUser);

                    // A null copy or a copy without an ID returns COPY_FAILED without completing
                    // the transaction.
                    if (newDoc == null || newDoc.Id == null)
                        return Error("COPY_FAILED", "Failed to copy document", HttpStatusCode.BadRequest);

                    // The log entry is written against the new document's ID and records the
                    // source ID in its text.
                    LogDocumentAction(currentUser, newDoc.Id.Value, "Copy", $"Copied from {docGuid} to {targetFolderPath}");

                    // The DTO describes the new copy, not the source document.
                    var result = Success(DocumentMapper.MapToDto(newDoc, currentUser.Id.Value));
                    attemptStarted = true;
                    transaction.Complete();
                    return result;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (attemptStarted)
                {
                    return Error("TRANSFER_OUTCOME_UNKNOWN", "The result could not be confirmed. Check the destination before retrying.", HttpStatusCode.BadRequest);
                }
                // COPY_ERROR covers every failure before attemptStarted is set, including IO and
                // access errors, which move reports separately.
                return Error("COPY_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("COPY_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Parse document IDs using Guid.TryParse; invalid values are skipped.
        /// </summary>
        private static List<Guid> ParseDocumentIds(IEnumerable<string> ids)
        {
            // Keeps input order and duplicates and silently drops unparsable strings, so the list
            // can be shorter than the input.
            var guids = new List<Guid>();
            foreach (var idStr in ids)
            {
                if (Guid.TryParse(idStr, out var guid)) guids.Add(guid);
            }
            return guids;
        }

        /// <summary>
        /// Move multiple documents to a target folder.
        /// </summary>
        /// <param name="request">documentIds + targetFolderId</param>
        /// <returns>Per-document results array</returns>
        [HttpPost]
        [Route("bulk/move")]
        public IHttpActionResult BulkMoveDocuments([FromBody] BulkMoveRequest request)
        {
            // Move and copy share one bulk path, and the flag chooses the behaviour and the error
            // codes.
            return ExecuteLegacyBulkTransfer(request, copy: false);
        }

        /// <summary>
        /// Copy multiple documents to a target folder.
        /// </summary>
        [HttpPost]
        [Route("bulk/copy")]
        public IHttpActionResult BulkCopyDocuments([FromBody] BulkMoveRequest request)
        {
            // The copy flag also turns on the copy-review fields of the request.
            return ExecuteLegacyBulkTransfer(request, copy: true);
        }

        /// <summary>
        /// Checks the user, the IDs and the target once, then runs each document through
        /// DocumentTransferExecutor and collects one result per submitted string.
        /// </summary>
        private IHttpActionResult ExecuteLegacyBulkTransfer(BulkMoveRequest request, bool copy)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                if (request == null || request.DocumentIds == null || request.DocumentIds.Length == 0)
                    return Error("INVALID_REQUEST", "Document IDs are required", HttpStatusCode.BadRequest);

                if (string.IsNullOrWhiteSpace(request.TargetFolderId))
                    return Error("INVALID_REQUEST", "Target folder ID is required", HttpStatusCode.BadRequest);

                // A null return means the target resolved, and any other value is an error
                // response returned as is.
                var targetResolution = ResolveTransferTarget(request.TargetFolderId, out var targetCatalogId, out var targetFolderPath);
                if (targetResolution != null)
                    return targetResolution;

                // The rules are built once from every parsable ID in the request and passed to
                // each execution through cachedRules.
                var rules = new DocumentTransferRules(currentUser, targetCatalogId, ParseDocumentIds(request.DocumentIds), false);
                // The capacity matches the input, since every submitted string, valid or not, adds
                // one entry.
                var results = new List<BulkOperationResult>(request.DocumentIds.Length);
                // Unlike bulk delete, no "Unknown" fallback is used, so the executor can receive
                // null.
                var userHostAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress;

                foreach (var idStr in request.DocumentIds)
                {
                    if (!Guid.TryParse(idStr, out var docGuid))
                    {
                        // Invalid IDs are reported without calling the executor, and Success is
                        // not set on this entry.
                        results.Add(new BulkOperationResult { Id = idStr, Error = "Invalid ID" });
                        continue;
                    }

                    // Copy review is required only when copying and the request asks for it, and a
                    // review token is looked up per document only for copies, while errors inside
                    // the executor go to LogException through the callback.
                    var result = DocumentTransferExecutor.Execute(
                        currentUser,
                        docGuid,
                        targetCatalogId,
                        targetFolderPath,
                        copy,
                        copy && request.RequireCopyReview,
                        copy ? ReviewedCopyToken(request.CopyReviewTokens, docGuid) : null,
                        userHostAddress,
                        error => LogException(error),
                        cachedRules: rules);
                    // The executor's entry gets the original submitted string as its Id, so it
                    // matches the client's input exactly.
                    result.Id = idStr;
                    results.Add(result);
                }

                // Returns success with per-document entries even when every transfer failed.
                return Success(results);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exceptions outside the per-document executor abort the batch with a code chosen
                // by the copy flag.
                return Error(copy ? "BULK_COPY_ERROR" : "BULK_MOVE_ERROR",
                    copy ? "Failed to copy documents" : "Failed to move documents",
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
