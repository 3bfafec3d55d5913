/*
 * Serves the admin workflow export queue over HTTP: two GET routes page through active or
 * historical queue items, and POST routes retry, delete or reconcile items by id. Every endpoint
 * first resolves the current user and returns Unauthorized when there is none, then Forbidden
 * unless the user is an administrator or holds the Integrations admin permission. Listing goes
 * through GetPage, which narrows by integration via ResolveIntegrationFilter, clamps paging,
 * reloads the last page when the requested one is past the end, and maps rows through ToDto, which
 * hides document identities and error text. Mutations share NormalizeIds and one id cap, and all
 * exceptions are logged and returned as coded errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using BO = Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API for Admin → Workflow Export Queue: active queue and export
    /// history listing (with integration filter), retry, delete and
    /// outcome-unknown reconciliation.
    /// </summary>
    [RoutePrefix("api/react/admin/workflow/export-queue")]
    public class WorkflowExportQueueController : ReactApiController
    {
        /// <summary>
        /// Caps both the ids one mutation accepts and the page size of a listing; NormalizeIds
        /// takes one id past this so exceeding it can be detected.
        /// </summary>
        private const int MaximumMutationIds = 500;

        #region Models

        public class ExportQueuePageDto
        {
            public ExportQueueItemDto[] Items { get; set; }
            public int PageNumber { get; set; }
            public int PageSize { get; set; }
            public int TotalCount { get; set; }
            public int TotalPages { get; set; }
            public string FilterLabel { get; set; }
        }

        public class ExportQueueItemDto
        {
            public Guid Id { get; set; }
            public DateTime? CreatedUtc { get; set; }
            public DateTime? NextAttemptUtc { get; set; }
            public DateTime? LastAttemptUtc { get; set; }
            public int Status { get; set; }
            public string StatusName { get; set; }
            public int AttemptCount { get; set; }
            public string WorkflowActionName { get; set; }
            public string WorkflowRuleName { get; set; }
            public string TriggerSummary { get; set; }
            public Guid? DocumentId { get; set; }
            public string DocumentName { get; set; }
            public string DocumentTooltip { get; set; }
            public string LastError { get; set; }
            public string LastErrorShort { get; set; }
        }

        public class IdsRequest
        {
            public Guid[] Ids { get; set; }
        }

        public class ReconciliationRequest : IdsRequest
        {
            public bool AccountingTargetVerified { get; set; }
            public bool IntegrationServiceRestarted { get; set; }
        }

        public class RetryResultDto
        {
            public int RequeuedCount { get; set; }
            public int SkippedOutcomeUnknownCount { get; set; }
        }

        public class DeleteResultDto
        {
            public int DeletedCount { get; set; }
            public int SkippedInProgressCount { get; set; }
            public int SkippedOutcomeUnknownCount { get; set; }
            public int SkippedReconciledCount { get; set; }
        }

        public class ReconciliationResultDto
        {
            public int ReconciledCount { get; set; }
            public int SkippedNotOutcomeUnknownCount { get; set; }
        }

        #endregion

        #region Endpoints

        [HttpGet]
        [Route("active")]
        public IHttpActionResult GetActive(int pageNumber = 1, int pageSize = 0, Guid? integrationApplicationId = null, string integrationType = null)
        {
            // Passes false so GetPage calls LoadActive; GetHistory differs only by passing true.
            return GetPage(false, pageNumber, pageSize, integrationApplicationId, integrationType);
        }

        [HttpGet]
        [Route("history")]
        public IHttpActionResult GetHistory(int pageNumber = 1, int pageSize = 0, Guid? integrationApplicationId = null, string integrationType = null)
        {
            return GetPage(true, pageNumber, pageSize, integrationApplicationId, integrationType);
        }

        /// <summary>
        /// Shared by both listing routes; historyMode picks LoadHistory or LoadActive and the error
        /// message, and everything else runs identically.
        /// </summary>
        private IHttpActionResult GetPage(bool historyMode, int pageNumber, int pageSize, Guid? integrationApplicationId, string integrationType)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null || !user.Id.HasValue)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = user.IsAdministrator();
                if (!isAdmin && !BO.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        BO.AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                // Page number below 1 becomes 1, zero or negative page size becomes 50, and larger
                // sizes are capped at 500, e.g. pageSize=1000 becomes 500.
                if (pageNumber < 1) pageNumber = 1;
                if (pageSize <= 0) pageSize = 50;
                pageSize = Math.Min(pageSize, MaximumMutationIds);

                string filterLabel;
                // applicationIds is null for no filter, otherwise a list of application ids that
                // may be empty when an integration type matched nothing.
                var applicationIds = ResolveIntegrationFilter(integrationApplicationId, integrationType, out filterLabel);

                var collection = new BO.WorkflowExportQueueItemCollection();
                var loaded = historyMode
                    ? collection.LoadHistory(applicationIds, pageNumber, pageSize, out int qTotal)
                    : collection.LoadActive(applicationIds, pageNumber, pageSize, out qTotal);
                // Ceiling division: qTotal=101 with pageSize=50 gives (101+49)/50 = 3 pages; no
                // rows gives 0 pages.
                int qTotalPages = qTotal == 0 ? 0 : (qTotal + pageSize - 1) / pageSize;

                // A page past the end is clamped to the last page and reloaded, e.g. pageNumber=5
                // with 3 pages reloads page 3. With no rows the page becomes 1 and no reload
                // happens; a request for page 1 never enters here.
                if (pageNumber > 1 && pageNumber > qTotalPages)
                {
                    pageNumber = Math.Max(1, qTotalPages);
                    if (qTotal > 0)
                    {
                        // The reload uses a fresh collection rather than loading into the one
                        // already filled.
                        collection = new BO.WorkflowExportQueueItemCollection();
                        loaded = historyMode
                            ? collection.LoadHistory(applicationIds, pageNumber, pageSize, out qTotal)
                            : collection.LoadActive(applicationIds, pageNumber, pageSize, out qTotal);
                        qTotalPages = qTotal == 0 ? 0 : (qTotal + pageSize - 1) / pageSize;
                    }
                }

                var items = new List<ExportQueueItemDto>();
                // Rows are mapped only when the load reported success and counted rows; otherwise
                // Items is empty while TotalCount still carries qTotal.
                if (loaded && qTotal > 0)
                {
                    // Document ids are gathered first so one BuildLookup call, given the user,
                    // supplies labels and access for the whole page instead of a lookup per row.
                    var docIds = collection.Cast<BO.WorkflowExportQueueItem>()
                        .Where(i => i.DocumentId.HasValue)
                        .Select(i => i.DocumentId.Value);
                    var docInfo = Admin.ExportQueueDocumentInfo.BuildLookup(user, docIds);
                    foreach (BO.WorkflowExportQueueItem item in collection)
                        items.Add(ToDto(item, docInfo, isAdmin));
                }

                return Success(new ExportQueuePageDto
                {
                    Items = items.ToArray(),
                    PageNumber = pageNumber,
                    PageSize = pageSize,
                    TotalCount = qTotal,
                    TotalPages = qTotalPages,
                    FilterLabel = filterLabel
                });
            }
            catch (Exception ex)
            {
                // The error code is the same in both modes; only the message names active queue or
                // history.
                LogException(ex);
                return Error("EXPORT_QUEUE_LOAD_ERROR",
                    historyMode ? "Failed to load export history" : "Failed to load export queue");
            }
        }

        [HttpPost]
        [Route("retry")]
        public IHttpActionResult Retry([FromBody] IdsRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null || !user.Id.HasValue)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = user.IsAdministrator();
                if (!isAdmin && !BO.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        BO.AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                // Ids are cleaned before the cap is checked, so duplicates and empty Guids do not
                // count toward it.
                var ids = NormalizeIds(request);
                if (ids.Count > MaximumMutationIds)
                    return TooManyMutationIdsError();
                // A missing body or empty list returns zero counts without calling the business
                // layer.
                if (ids.Count == 0)
                    return Success(new RetryResultDto { RequeuedCount = 0, SkippedOutcomeUnknownCount = 0 });

                // Returns the number requeued and reports through skippedUnknown the items left
                // alone because their outcome is unknown; those are handled by the confirm routes
                // below.
                int requeued = BO.WorkflowExportQueueItemCollection.RetryByIds(ids, out int skippedUnknown);

                return Success(new RetryResultDto
                {
                    RequeuedCount = requeued,
                    SkippedOutcomeUnknownCount = skippedUnknown
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_QUEUE_RETRY_ERROR", "Failed to retry queue items");
            }
        }

        [HttpPost]
        [Route("delete")]
        public IHttpActionResult Delete([FromBody] IdsRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null || !user.Id.HasValue)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = user.IsAdministrator();
                if (!isAdmin && !BO.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        BO.AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                var ids = NormalizeIds(request);
                if (ids.Count > MaximumMutationIds)
                    return TooManyMutationIdsError();
                if (ids.Count == 0)
                    return Success(new DeleteResultDto { DeletedCount = 0, SkippedInProgressCount = 0, SkippedOutcomeUnknownCount = 0, SkippedReconciledCount = 0 });

                // Besides the deleted count, the skipped items are reported in three separate
                // groups: in progress, outcome unknown and already reconciled.
                int deleted = BO.WorkflowExportQueueItemCollection.DeleteByIds(ids,
                    out int skippedInProgress, out int skippedUnknown, out int skippedReconciled);

                return Success(new DeleteResultDto
                {
                    DeletedCount = deleted,
                    SkippedInProgressCount = skippedInProgress,
                    SkippedOutcomeUnknownCount = skippedUnknown,
                    SkippedReconciledCount = skippedReconciled
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_QUEUE_DELETE_ERROR", "Failed to delete queue items");
            }
        }

        [HttpPost]
        [Route("confirm-posted")]
        public IHttpActionResult ConfirmPosted([FromBody] ReconciliationRequest request)
        {
            // true records that the caller confirmed the export reached the accounting target.
            return ReconcileOutcomeUnknown(request, true);
        }

        [HttpPost]
        [Route("confirm-not-posted-retry")]
        public IHttpActionResult ConfirmNotPostedAndRetry([FromBody] ReconciliationRequest request)
        {
            // false records that the caller confirmed the export did not reach the target, so the
            // item is to be retried.
            return ReconcileOutcomeUnknown(request, false);
        }

        /// <summary>
        /// The two confirmation flags are checked before the ids are looked at, so a request
        /// lacking them fails whatever ids it carries.
        /// </summary>
        private IHttpActionResult ReconcileOutcomeUnknown(ReconciliationRequest request, bool posted)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null || !user.Id.HasValue)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = user.IsAdministrator();
                if (!isAdmin && !BO.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        BO.AdminPermission.PermissionType.Integrations))
                    return ForbiddenError("Access denied");

                // Both reconciliation routes require AccountingTargetVerified; a null body fails
                // here too, before NormalizeIds is reached.
                if (request == null || !request.AccountingTargetVerified)
                {
                    return Error(
                        "ACCOUNTING_TARGET_VERIFICATION_REQUIRED",
                        "Verify the selected exports in the accounting target before reconciling them.");
                }

                // Only the not-posted path also requires IntegrationServiceRestarted, matching the
                // message that every service instance that could own a selected export must be
                // restarted first.
                if (!posted && !request.IntegrationServiceRestarted)
                {
                    return Error(
                        "INTEGRATION_SERVICE_RESTART_REQUIRED",
                        "Restart every Content Central Integration Service instance that could own a selected export, " +
                        "and verify its prior process ended, before retrying an unknown outcome.");
                }

                // Unlike Retry and Delete, an empty list is not short-circuited here; it is passed
                // on to the business layer.
                var ids = NormalizeIds(request);
                if (ids.Count > MaximumMutationIds)
                    return TooManyMutationIdsError();

                // Both calls receive the acting user's id and the current UTC time and return how
                // many items were reconciled.
                int reconciled = posted
                    ? BO.WorkflowExportQueueItemCollection.ConfirmOutcomePostedByIds(ids, user.Id.Value, DateTime.UtcNow)
                    : BO.WorkflowExportQueueItemCollection.ConfirmOutcomeNotPostedAndRetryByIds(ids, user.Id.Value, DateTime.UtcNow);

                // Skipped is ids minus reconciled, e.g. 10 ids with 7 reconciled reports 3, so
                // every id not reconciled is counted as not outcome-unknown.
                return Success(new ReconciliationResultDto
                {
                    ReconciledCount = reconciled,
                    SkippedNotOutcomeUnknownCount = ids.Count - reconciled
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_QUEUE_RECONCILIATION_ERROR",
                    posted ? "Failed to confirm posted queue items" : "Failed to confirm queue items for retry");
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// An explicit non-empty application id takes precedence over integrationType; an empty
        /// Guid counts as no id. A type is resolved to the ids of IntegrationApplication rows whose
        /// Application equals it. No filter at all returns null, while a type whose query loads
        /// nothing returns an empty list, which the load calls then receive as a filter naming no
        /// applications.
        /// </summary>
        private static List<Guid> ResolveIntegrationFilter(Guid? integrationApplicationId, string integrationType, out string filterLabel)
        {
            filterLabel = null;
            if (integrationApplicationId.HasValue && integrationApplicationId.Value != Guid.Empty)
            {
                // The label shows the raw Guid, not an application name.
                filterLabel = "Filtered by Integration: " + integrationApplicationId.Value.ToString();
                return new List<Guid> { integrationApplicationId.Value };
            }
            if (!string.IsNullOrEmpty(integrationType))
            {
                var appCol = new BO.IntegrationApplicationCollection();
                appCol.Query.Where(appCol.Query.Application == integrationType);
                if (appCol.Query.Load())
                {
                    var ids = appCol.Cast<BO.IntegrationApplication>()
                                    .Where(a => a.Id.HasValue)
                                    .Select(a => a.Id.Value)
                                    .ToList();
                    filterLabel = "Filtered by Integration Type: " + integrationType;
                    return ids;
                }
                // No label is set on this path, so the response's FilterLabel is null even though
                // a type filter was applied.
                return new List<Guid>();
            }
            return null; // all
        }

        /// <summary>
        /// Drops empty Guids and duplicates and stops after MaximumMutationIds + 1 entries; e.g.
        /// 600 distinct ids yield 501, enough for callers to see the cap was exceeded without
        /// keeping the rest.
        /// </summary>
        private static List<Guid> NormalizeIds(IdsRequest request)
        {
            if (request == null || request.Ids == null)
                return new List<Guid>();
            return request.Ids
                          .Where(g => g != Guid.Empty)
                          .Distinct()
                          .Take(MaximumMutationIds + 1)
                          .ToList();
        }

        private IHttpActionResult TooManyMutationIdsError()
        {
            // The limit in the message is taken from MaximumMutationIds, so it follows any change
            // to the constant.
            return Error(
                "EXPORT_QUEUE_TOO_MANY_IDS",
                string.Format("A queue action accepts at most {0} distinct, non-empty item IDs.", MaximumMutationIds));
        }

        /// <summary>
        /// A row with no DocumentId is a packet export labelled "(packet export)". A document found
        /// in docInfo takes its name and tooltip; if restricted its id is cleared, otherwise its
        /// error becomes viewable under the policy. A document missing from docInfo is treated as
        /// restricted: id cleared and named "(restricted document)".
        /// </summary>
        private static ExportQueueItemDto ToDto(
            BO.WorkflowExportQueueItem item,
            Dictionary<Guid, Admin.ExportQueueDocumentInfo> docInfo,
            bool isSystemAdministrator)
        {
            Guid? documentId = item.DocumentId;
            string documentName = documentId.HasValue ? null : "(packet export)";
            string documentTooltip = null;
            // Starts true only for packet-export rows seen by a system administrator; document
            // rows start false and may be raised below.
            bool canViewDocumentRelatedError = !item.DocumentId.HasValue && isSystemAdministrator;
            if (documentId.HasValue)
            {
                if (docInfo != null && docInfo.TryGetValue(documentId.Value, out Admin.ExportQueueDocumentInfo labelInfo))
                {
                    documentName = labelInfo.Name;
                    documentTooltip = labelInfo.TooltipText;
                    if (labelInfo.IsRestricted)
                        documentId = null;
                    else
                        canViewDocumentRelatedError = true;
                }
                else
                {
                    documentId = null;
                    documentName = "(restricted document)";
                }
            }

            // The policy receives whether the item originally had a document, not the possibly
            // cleared documentId, so a restricted document row is still judged as a document row.
            bool canViewError = ExportQueueDocumentAccessPolicy.CanViewErrorDetails(
                isSystemAdministrator,
                item.DocumentId.HasValue,
                canViewDocumentRelatedError);
            // The hidden-error text is also chosen by the original DocumentId, so restricted
            // document rows and packet rows get different wording.
            string hiddenError = item.DocumentId.HasValue
                ? "Error details hidden because document access is restricted."
                : "Error details hidden for this packet export.";

            // A missing status becomes 0 before the cast; a code with no QueueStatus member shows
            // as its number in StatusName.
            int statusCode = item.Status ?? 0;
            var statusEnum = (BO.WorkflowExportQueueItem.QueueStatus)statusCode;
            // Null id becomes Guid.Empty and null names become empty strings, while viewable error
            // text is passed through and may stay null.
            return new ExportQueueItemDto
            {
                Id = item.Id ?? Guid.Empty,
                CreatedUtc = item.CreatedUtc,
                NextAttemptUtc = item.NextAttemptUtc,
                LastAttemptUtc = item.LastAttemptUtc,
                Status = statusCode,
                StatusName = statusEnum.ToString(),
                AttemptCount = item.AttemptCount ?? 0,
                WorkflowActionName = item.WorkflowActionName ?? string.Empty,
                WorkflowRuleName = item.WorkflowRuleName ?? string.Empty,
                TriggerSummary = item.TriggerSummary ?? string.Empty,
                DocumentId = documentId,
                DocumentName = documentName,
                DocumentTooltip = documentTooltip,
                LastError = canViewError ? item.LastError : hiddenError,
                LastErrorShort = canViewError ? item.LastErrorShort : hiddenError
            };
        }

        #endregion
    }
}
