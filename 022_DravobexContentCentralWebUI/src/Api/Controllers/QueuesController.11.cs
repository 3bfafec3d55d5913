/*
 * Exposes queue endpoints that remove documents from approval processes, offer and perform sends
 * to a work queue, and resolve which catalog and document-type scope a queue request may use.
 * Approval removal checks each item on its own and returns success and failure counts. Work-queue
 * sends and their options are handed to WorkQueueBatchService. The private helpers turn a
 * requested document type into a scope, then into a query pinned to that scope's catalog and
 * document-type names, collecting scopes from doc-type loads, approval steps, signature rows or
 * sessions, or a linked document.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Http;
using System.Web;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Api;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using DocTypeCollection = Dravobex.ContentCentral.BusinessObjects.DocTypeCollection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Controller for queue operations (work, reviews, approvals, signatures)
    /// </summary>
    public partial class QueuesController : ReactApiController
    {
        #region Approval Queue Management

        /// <summary>
        /// Remove approval items from the approval process (PIN required if configured)
        /// POST /api/react/queues/approval/remove
        /// </summary>
        [HttpPost]
        [Route("approval/remove")]
        public IHttpActionResult RemoveApprovalItems([FromBody] RemoveApprovalRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (request?.ItemIds == null || request.ItemIds.Length == 0)
                {
                    return Error("NO_ITEMS", "No items specified");
                }

                // Approval settings are loaded once per request and reused below, both for the PIN
                // check and when each step is removed.
                var approvalProcessSettings = new BusinessObjects.XmlKeyedSection.ApprovalProcessSettings();

                // Check if PIN is required and validate
                if (approvalProcessSettings.RequirePINForApproval && approvalProcessSettings.PINLength > 0)
                {
                    // The PIN is demanded only when the setting requires it and a positive PIN
                    // length is set; otherwise removal goes ahead without one.
                    if (string.IsNullOrEmpty(request.Pin))
                    {
                        return Error("PIN_REQUIRED", "PIN is required for removal");
                    }

                    // The stored user PIN is compared against this hash, so the raw PIN is never
                    // compared directly.
                    var hashedPin = NetExt.Security.Cryptography.SHA1.GetHash(request.Pin);

                    if (currentUser.Pin != hashedPin)
                    {
                        return Error("PIN_INVALID", "Incorrect PIN");
                    }

                    // Each PIN-confirmed removal is logged once for the whole batch, before any
                    // item is processed, with the item count.
                    BusinessObjects.LogHelper.Log(
                        $"PIN Remove made by {currentUser.UserName} for {request.ItemIds.Length} approval items",
                        System.Diagnostics.TraceEventType.Information,
                        "Security");
                }

                // Process removal for each approval item
                int successCount = 0;
                // Unparseable, missing, out-of-turn, out-of-scope or unpermitted items are all
                // collected here rather than stopping the batch.
                var failedItems = new List<string>();
                var isAdministrator = currentUser.IsAdministrator();
                // The predicate grants permission when the user has either doc-type admin or
                // approval-process admin rights on the document type; a null flag counts as false.
                var docTypePermissionMemo = new BulkDocTypePermissionMemo(
                    currentUser.Id!.Value,
                    p => p.AllowDocTypeAdmin.GetValueOrDefault() || p.AllowApprovalProcessAdmin.GetValueOrDefault());
                // Administrators get null here, which turns off the limiting-field check below;
                // other users get the set of document ids they may act on.
                var limitingAllowedIds = isAdministrator
                    ? null
                    : GetLimitingFieldAllowedApprovalDocumentIds(currentUser, request.ItemIds);

                // Duplicate ids in the request are processed again, so one item can count toward
                // both success and failure.
                foreach (var itemId in request.ItemIds)
                {
                    try
                    {
                        if (!Guid.TryParse(itemId, out var approvalProcessStepId))
                        {
                            failedItems.Add(itemId);
                            continue;
                        }

                        var approvalProcessStep = new BusinessObjects.ApprovalProcessStep();
                        if (!approvalProcessStep.LoadByPrimaryKey(approvalProcessStepId))
                        {
                            failedItems.Add(itemId);
                            continue;
                        }

                        // Verify this is the current step in the process
                        var currentStepInProcess = new BusinessObjects.ApprovalProcessStep();
                        // Only the step the process is currently waiting on may be removed; any
                        // earlier or later step of the same document is rejected below.
                        currentStepInProcess.LoadCurrentStepInProcess(
                            approvalProcessStep.ApprovalProcessId!.Value,
                            approvalProcessStep.DocumentId!.Value);

                        // Any exception raised while loading or comparing these steps falls to the
                        // per-item catch and marks only this item as failed.
                        if (currentStepInProcess.Id!.Value != approvalProcessStep.Id!.Value)
                        {
                            failedItems.Add(itemId);
                            continue;
                        }

                        var doc = approvalProcessStep.UpToDocumentByDocumentId;
                        if (doc == null)
                        {
                            failedItems.Add(itemId);
                            continue;
                        }

                        // A document without an id is rejected whenever limiting applies, since
                        // its membership cannot be checked.
                        if (limitingAllowedIds != null && (!doc.Id.HasValue || !limitingAllowedIds.Contains(doc.Id.Value)))
                        {
                            failedItems.Add(itemId);
                            continue;
                        }

                        // The creator id is passed along, so the permission result can depend on
                        // who created the document and not only on its type.
                        if (!isAdministrator &&
                            !docTypePermissionMemo.Allows(doc.DocTypeId!.Value, doc.CreatedByUserId))
                        {
                            failedItems.Add(itemId);
                            continue;
                        }

                        // Execute premature final step (removal)
                        approvalProcessStep.DoPrematureFinalStep(
                            BusinessObjects.ApprovalProcessStep.RemovalType.Administrator,
                            currentUser,
                            true,
                            BusinessObjects.Licensing.ContentCentralEdition.Workgroup,
                            string.Empty,
                            false,
                            approvalProcessSettings);

                        // The count goes up only after the removal call returns without throwing.
                        successCount++;
                    }
                    catch
                    {
                        // A failure on one item is recorded without logging, and the loop moves on
                        // to the next id.
                        failedItems.Add(itemId);
                    }
                }

                // With five ids of which three succeed, the result holds SuccessCount 3,
                // FailedCount 2 and the message "Removed 3 of 5 items".
                return Success(new BulkActionResult
                {
                    SuccessCount = successCount,
                    FailedCount = failedItems.Count,
                    FailedIds = failedItems.ToArray(),
                    Message = $"Removed {successCount} of {request.ItemIds.Length} items"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client gets only a generic message for this code, while the exception
                // details go to the log.
                return Error("REMOVE_APPROVAL_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("REMOVE_APPROVAL_ERROR"));
            }
        }

        #endregion

        #region Send to Queue

        /// <summary>
        /// Legacy single-document shortcut. Retain it as a thin wrapper over the
        /// same batch options used for multiple documents.
        /// </summary>
        [HttpGet]
        [Route("work/send-options/{documentId}")]
        public IHttpActionResult GetSendToWorkQueueOptions(string documentId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                // The id is validated and the document loaded here so that a bad or unknown id
                // gets a specific error before the batch service runs.
                if (!Guid.TryParse(documentId, out var docId))
                {
                    return Error("INVALID_ID", "Invalid document ID format");
                }

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(docId))
                {
                    return Error("NOT_FOUND", "Document not found");
                }

                // A single id is wrapped in a one-element array so that the single-document route
                // returns the same options as the batch route.
                return Success(WorkQueueBatchService.Options(currentUser, new[] { docId }));
            }
            catch (UnauthorizedAccessException)
            {
                // The batch service signals a permission failure by throwing, which is mapped to a
                // forbidden response.
                return ForbiddenError("You don't have permission to assign this document");
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEND_OPTIONS_ERROR", "Failed to load send-to-queue options");
            }
        }

        /// <summary>
        /// Send eligible selected documents to a work queue. Partial success is
        /// reported through the success and failure counts of the result.
        /// </summary>
        [HttpPost]
        [Route("work/send")]
        public IHttpActionResult SendToWorkQueue([FromBody] SendToWorkQueueRequest request)
        {
            // The user lookup sits outside the try, so any exception it throws is not turned into
            // one of the error codes below.
            var currentUser = GetCurrentUser();
            if (currentUser == null) return UnauthorizedError();

            try
            {
                // Exceptions raised inside the batch service reach the handler through the
                // callback, so they are logged here while the batch goes on.
                return Success(WorkQueueBatchService.Send(
                    currentUser, request, ex => LogException(ex)));
            }
            catch (ArgumentException ex)
            {
                // Argument errors are treated as bad input, and their message is returned to the
                // client as it is.
                return Error("INVALID_SEND_REQUEST", ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                // An invalid-operation failure is reported as an unknown outcome rather than a
                // plain failure, because documents may already have been sent.
                LogException(ex);
                return Error(
                    "SEND_RESULT_UNKNOWN",
                    "Unable to confirm the final result. Check the destination queue before sending again.");
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error(
                    "SEND_TO_QUEUE_ERROR",
                    "Unable to send the selected documents. Check their destination before retrying.");
            }
        }

        /// <summary>
        /// Batch form of the options endpoint: the selected ids are parsed by DocumentBatchPolicy,
        /// whose argument errors become INVALID_SELECTION and whose permission errors become
        /// forbidden.
        /// </summary>
        [HttpPost]
        [Route("work/send-options")]
        public IHttpActionResult GetBatchSendToWorkQueueOptions([FromBody] SendToWorkQueueRequest request)
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null) return UnauthorizedError();

            try
            {
                // A null request passes null ids to the parser, so rejecting an empty selection is
                // left to it.
                var ids = DocumentBatchPolicy.ParseDocumentIds(request?.DocumentIds);
                return Success(WorkQueueBatchService.Options(currentUser, ids));
            }
            catch (ArgumentException ex)
            {
                return Error("INVALID_SELECTION", ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                return ForbiddenError(ex.Message);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEND_OPTIONS_ERROR", "Unable to load recipients for the selected documents.");
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns false with error set and query left null when the document type is invalid or
        /// not in scope; on success, query carries the scope's required filters and fields holds
        /// that type's result columns.
        /// </summary>
        private bool TryResolveQueueRequest(
            BusinessObjects.User user,
            TypeOfGrid gridType,
            string? docTypeId,
            string? sortColumn,
            bool sortDescending,
            string? filters,
            out QueueQuery query,
            out QueueScopeDto? scope,
            out List<ResultFieldConfigDto> fields,
            out IHttpActionResult? error,
            bool deferScopeMembershipValidation = false,
            IEnumerable<DocType>? adminWorkDocTypes = null,
            Guid? linkedDocumentId = null)
        {
            // Since | binds tighter than && here, this throws when Admin Work types are given and
            // either the grid is not AdminWorkQueue or deferral was asked for.
            if (adminWorkDocTypes != null && gridType != TypeOfGrid.AdminWorkQueue | deferScopeMembershipValidation)
            {
                throw new ArgumentException("Admin Work document types require immediate Admin Work scope validation.");
            }

            scope = null;
            fields = new List<ResultFieldConfigDto>();
            var queryColumns = new List<ColumnInfo>();

            // With no document type the scope stays null and the field list stays empty, so the
            // query is resolved without any extra columns or scope filters.
            if (!string.IsNullOrWhiteSpace(docTypeId))
            {
                if (!Guid.TryParse(docTypeId, out var requestedDocTypeId))
                {
                    query = null!;
                    error = Error("INVALID_DOCTYPE_ID", "Invalid document type ID");
                    return false;
                }

                // FirstOrDefault applies only to the non-deferred branch; the deferred branch
                // loads the requested type directly and skips the membership check, leaving that
                // to DeferredQueueScopeIsAvailable.
                scope = deferScopeMembershipValidation
                    ? LoadQueueScopeMetadata(requestedDocTypeId)
                    : (adminWorkDocTypes != null
                        ? BuildQueueScopesFromDocTypes(adminWorkDocTypes)
                        : LoadQueueScopes(user, gridType, linkedDocumentId))
                    .FirstOrDefault(candidate =>
                        string.Equals(
                            candidate.DocTypeId,
                            requestedDocTypeId.ToString(),
                            StringComparison.OrdinalIgnoreCase));

                // A type that is not among the user's scopes for this grid gets a forbidden error
                // rather than an empty result.
                if (scope == null)
                {
                    query = null!;
                    error = ForbiddenError("That document type is not available in this queue");
                    return false;
                }

                // Field selection depends on both user and document type, and its columns let
                // filters and sorting refer to that type's fields.
                var fieldSelection = LoadQueueFieldSelection(user, requestedDocTypeId, scope.DocTypeName);
                fields = fieldSelection.Fields;
                queryColumns = fieldSelection.Columns;
            }

            // The user's email is passed through to query resolution along with the type-specific
            // columns.
            if (!TryResolveQueueQuery(
                    gridType,
                    sortColumn,
                    sortDescending,
                    filters,
                    out query,
                    out error,
                    queryColumns,
                    user.Email))
            {
                return false;
            }

            if (scope != null)
            {
                // Catalog and DocumentType filters are forced to the scope's names, so client
                // filters cannot widen the results past the validated scope.
                QueueQuery.ApplyRequiredTextFilters(
                    query,
                    new Dictionary<string, string>
                    {
                        ["Catalog"] = scope.CatalogName,
                        ["DocumentType"] = scope.DocTypeName
                    });
            }

            return true;
        }

        /// <summary>
        /// Builds a scope from stored metadata alone; it is null when the type is missing, has no
        /// catalog, or its catalog cannot be loaded.
        /// </summary>
        private static QueueScopeDto? LoadQueueScopeMetadata(Guid docTypeId)
        {
            var docType = new DocType();
            if (!docType.LoadByPrimaryKey(docTypeId) || docType.CatalogId == null)
            {
                return null;
            }

            var catalog = new Catalog();
            if (!catalog.LoadByPrimaryKey(docType.CatalogId.Value))
            {
                return null;
            }

            // Missing names fall back to "Unknown" so the DTO always carries text.
            return new QueueScopeDto
            {
                CatalogId = docType.CatalogId.Value.ToString(),
                CatalogName = catalog.Name ?? "Unknown",
                DocTypeId = docType.Id!.Value.ToString(),
                DocTypeName = docType.Name ?? "Unknown"
            };
        }

        /// <summary>
        /// Checks after the fact that a deferred scope really holds at least one row the user may
        /// see in this grid.
        /// </summary>
        private bool DeferredQueueScopeIsAvailable(
            BusinessObjects.User user,
            TypeOfGrid gridType,
            QueueScopeDto? scope)
        {
            if (scope == null) return false;

            // A default query pinned to the scope's names reproduces the filtering that
            // TryResolveQueueRequest applies.
            var query = QueueQuery.Default(gridType);
            QueueQuery.ApplyRequiredTextFilters(
                query,
                new Dictionary<string, string>
                {
                    ["Catalog"] = scope.CatalogName,
                    ["DocumentType"] = scope.DocTypeName
                });

            switch (gridType)
            {
                case TypeOfGrid.ReviewApprovalQueue:
                    return LoadLimitingFieldAllowedAdminApprovalSteps(user, query, true).Count > 0;
                case TypeOfGrid.SignatureQueue:
                    return LoadLimitingFieldAllowedSignatureQueueRows(user, query, true).Count > 0;
                case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return LoadLimitingFieldAllowedAwaitingSignatureSessions(user, query, true).Count > 0;
                // Grids other than these three never pass a deferred scope.
                default:
                    return false;
            }
        }

        /// <summary>
        /// List all catalog/document-type scopes available to the current queue.
        /// </summary>
        private List<QueueScopeDto> LoadQueueScopes(
            BusinessObjects.User user,
            TypeOfGrid gridType,
            Guid? linkedDocumentId = null)
        {
            // With a linked document, scopes come only from the approval-queue items loaded for
            // that document.
            if (linkedDocumentId != null)
            {
                return LoadApprovalQueueItems(
                        user,
                        0,
                        1,
                        null,
                        false,
                        linkedDocumentId)
                    .Select(item => new QueueScopeDto
                    {
                        CatalogId = item.CatalogId,
                        CatalogName = item.CatalogName,
                        DocTypeId = item.DocTypeId,
                        DocTypeName = item.DocTypeName
                    })
                    .ToList();
            }

            var docTypeCollection = new DocTypeCollection();
            var queueQuery = QueueQuery.Default(gridType);
            var docPropsSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();
            // The user's global limiting values are gathered once and used only by the personal
            // work-queue and approval-queue loads.
            var globalLimitingValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                .Select(value => value.FieldValue)
                .ToArray();

            switch (gridType)
            {
                case TypeOfGrid.WorkQueue:
                    // The limiting field id is passed only when field-based limiting is enabled;
                    // otherwise null is passed.
                    docTypeCollection.LoadPersonalWorkQueueScopes(
                        user.Id!.Value,
                        docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                        globalLimitingValues);
                    break;
                case TypeOfGrid.AdminWorkQueue:
                    docTypeCollection.LoadByAdminWQDs(user.Id!.Value, queueQuery.Filters, queueQuery.Columns);
                    break;
                case TypeOfGrid.ApprovalQueue:
                    docTypeCollection.LoadByApprovalProcessSteps(
                        user.Id!.Value,
                        docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                        globalLimitingValues,
                        queueQuery.Filters,
                        queueQuery.Columns);
                    break;
                case TypeOfGrid.ReviewApprovalQueue:
                    // Non-administrators get scopes drawn only from approval steps they are
                    // allowed to see, not from the wider admin load.
                    if (!user.IsAdministrator())
                    {
                        var authorizedSteps = LoadLimitingFieldAllowedAdminApprovalSteps(
                            user,
                            queueQuery,
                            false);

                        return BuildQueueScopesFromApprovalSteps(authorizedSteps);
                    }

                    docTypeCollection.LoadByAdminApprovalProcessSteps(user.Id!.Value, queueQuery.Filters, queueQuery.Columns);
                    break;
                case TypeOfGrid.CodingQueue:
                    docTypeCollection.LoadByPSDs(user.Id!.Value, queueQuery.Filters);
                    break;
                case TypeOfGrid.AdminCodingQueue:
                    docTypeCollection.LoadByAdminPSDs(user.Id!.Value, queueQuery.Filters);
                    break;
                case TypeOfGrid.SignatureQueue:
                    // Signature grids skip the doc-type collection and derive scopes from the
                    // documents behind the allowed rows or sessions.
                    return BuildQueueScopesFromSignatories(
                        LoadLimitingFieldAllowedSignatureQueueRows(user, queueQuery, false));
                case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return BuildQueueScopesFromSessions(
                        LoadLimitingFieldAllowedAwaitingSignatureSessions(user, queueQuery, false));
                default:
                    // An unhandled grid type yields no scopes, so any requested document type for
                    // it is refused.
                    return new List<QueueScopeDto>();
            }

            // Each element of the collection is cast to DocType before building the DTOs.
            return BuildQueueScopesFromDocTypes(docTypeCollection.Cast<DocType>());
        }

        private List<QueueScopeDto> BuildQueueScopesFromSignatories(
            IEnumerable<SignatureSessionSignatory> signatories)
        {
            // Null input is treated as empty; signatories without a session id are dropped, and
            // shared sessions are loaded once.
            var sessionIds = (signatories ?? Enumerable.Empty<SignatureSessionSignatory>())
                .Where(signatory => signatory.SignatureSessionId != null)
                .Select(signatory => signatory.SignatureSessionId!.Value)
                .Distinct()
                .ToList();

            return BuildQueueScopesFromSessions(LoadSessionsByIds(sessionIds).Values);
        }

        private List<QueueScopeDto> BuildQueueScopesFromSessions(
            IEnumerable<SignatureSession> sessions)
        {
            // Sessions without a document id are skipped, and each document is looked up only
            // once.
            var documentIds = (sessions ?? Enumerable.Empty<SignatureSession>())
                .Where(session => session.DocumentId != null)
                .Select(session => session.DocumentId!.Value)
                .Distinct()
                .ToList();

            return BuildQueueScopesFromDocumentIds(documentIds);
        }

        private List<QueueScopeDto> BuildQueueScopesFromApprovalSteps(IEnumerable<ApprovalProcessStep> steps)
        {
            // Several steps on one document collapse to a single id before the lookup.
            var documentIds = (steps ?? Enumerable.Empty<ApprovalProcessStep>())
                .Where(step => step.DocumentId != null)
                .Select(step => step.DocumentId!.Value)
                .Distinct()
                .ToList();

            return BuildQueueScopesFromDocumentIds(documentIds);
        }

        private List<QueueScopeDto> BuildQueueScopesFromDocumentIds(IEnumerable<Guid> documentIds)
        {
            // Resolve DocType ids from Document, then catalogs/names from DocType in
            // two more batched lookups.
            var documents = LoadDocumentsByIds((documentIds ?? Enumerable.Empty<Guid>()).ToList());
            // Documents without a doc type are dropped, and distinct types give one scope per doc
            // type.
            var docTypeIds = documents.Values
                .Where(document => document.DocTypeId != null)
                .Select(document => document.DocTypeId!.Value)
                .Distinct()
                .ToList();

            // Item1 of each entry is the catalog id and Item2 the doc-type name; types missing
            // from this lookup produce no scope.
            var docTypes = DocTypeCollection.GetCatalogAndNamesByIds(docTypeIds);
            var catalogIds = docTypes.Values.Select(info => info.Item1);
            var catalogNames = CatalogCollection.GetNamesByIds(catalogIds);

            // Sorting ignores case by current culture, so catalogs "beta" and "Alpha" come out as
            // Alpha then beta, with doc-type names ordered within each catalog.
            return docTypes
                .Select(item => new QueueScopeDto
                {
                    CatalogId = item.Value.Item1.ToString(),
                    CatalogName = catalogNames.TryGetValue(item.Value.Item1, out var catalogName) && catalogName != null
                        ? catalogName
                        : "Unknown",
                    DocTypeId = item.Key.ToString(),
                    DocTypeName = item.Value.Item2 ?? "Unknown"
                })
                .OrderBy(item => item.CatalogName, StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(item => item.DocTypeName, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        #endregion
    }
}
