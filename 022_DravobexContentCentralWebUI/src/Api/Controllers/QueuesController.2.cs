/*
 * Serves paged listings for the approval, work, coding and signature queues, plus a signer's
 * awaiting-signature sessions. The approval, work and coding queues each have a user view and an
 * admin view. QueryQueue validates a POST body and calls one of the GET handlers directly, so
 * callers of the GET routes reach the same handlers without those body checks. Each handler finds
 * the current user, checks access, and calls TryResolveQueueRequest to turn doc type, sort and
 * filter text into a query request, a scope and result fields. It then loads one page of items and
 * a total count and wraps them in a DTO. Exceptions inside a handler are logged and replaced by a
 * queue-specific error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using ColumnInfoCollection = Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfoCollection;
using TypeOfGrid = Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Takes the query as a JSON body so that limits and queue/flag combinations are checked
        /// once before dispatch. On success it returns whatever the chosen handler returns,
        /// including that handler's unauthorized, forbidden and error results.
        /// </summary>
        [HttpPost]
        [Route("query")]
        public IHttpActionResult QueryQueue([FromBody] QueueReadRequest request)
        {
            // Rejects a null body, model errors, page sizes outside 1 to 500, and any page whose
            // end would pass int.MaxValue. The 1L makes the product long, so the check itself
            // cannot overflow. With PageSize 500, PageIndex 4,294,966 gives 4,294,967 × 500 =
            // 2,147,483,500 and passes, while 4,294,967 gives 2,147,484,000 and is refused. This
            // keeps the later pageIndex * pageSize in Skip within int. The 36-character caps on
            // DocTypeId and DocumentId match the hyphenated Guid text form.
            if (request == null
                || !ModelState.IsValid
                || request.PageIndex < 0
                || request.PageSize < 1
                || request.PageSize > 500
                || (request.PageIndex + 1L) * request.PageSize > int.MaxValue
                || (request.Filters?.Length ?? 0) > 32 * 1024
                || (request.SortColumn?.Length ?? 0) > 256
                || (request.DocTypeId?.Length ?? 0) > 36
                || (request.DocumentId?.Length ?? 0) > 36
                || (request.DocumentId != null && (request.QueueType != "approval" || request.IsAdmin || request.IsAwaiting))
                || (request.IsAwaiting && (request.QueueType != "signature" || request.IsAdmin))
                || (request.IsAdmin && request.QueueType == "signature"))
                return Error("QUEUE_QUERY_INVALID",
                    "The queue query is incomplete or exceeds its supported limits.",
                    HttpStatusCode.BadRequest);

            // At this point the flags fit the queue: DocumentId can reach only the user approval
            // handler, IsAwaiting only the user signature handler, and IsAdmin never pairs with
            // signature. Matching is exact and case-sensitive, and a null or unknown QueueType
            // falls to default.
            switch (request.QueueType)
            {
                // Only the user view receives DocumentId; the admin approval handler has no such
                // parameter.
                case "approval":
                    return request.IsAdmin
                        ? GetAdminApprovalQueue(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues)
                        : GetApprovalQueue(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues,
                            request.DocumentId);
                // Work and coding dispatch the same way: IsAdmin picks the admin view. DocumentId
                // is not forwarded because validation already refused it for these queues.
                case "work":
                    return request.IsAdmin
                        ? GetAdminWorkQueue(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues)
                        : GetWorkQueue(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues);
                case "coding":
                    return request.IsAdmin
                        ? GetAdminCodingQueue(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues)
                        : GetCodingQueue(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues);
                // Signature has no admin view. IsAwaiting switches to the session-level awaiting
                // list, whose response uses DocsAwaitingSignaturesDto rather than QueueItemsDto.
                case "signature":
                    return request.IsAwaiting
                        ? GetDocsAwaitingSignatures(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues)
                        : GetSignatureQueue(request.PageIndex,
                            request.PageSize,
                            request.SortColumn,
                            request.SortDescending,
                            request.Filters,
                            request.DocTypeId,
                            request.IncludeFieldValues);
                // Reached for a null or unrecognised QueueType. It shares the QUEUE_QUERY_INVALID
                // code with the validation failure above but has its own message.
                default:
                    return Error("QUEUE_QUERY_INVALID",
                        "The requested queue is not available.",
                        HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets admin approval queue items (supervisor/admin view).
        /// Returns paginated list of documents that need attention in the admin approval queue.
        /// </summary>
        [HttpGet]
        [Route("admin/approval")]
        public IHttpActionResult GetAdminApprovalQueue(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false)
        {
            try
            {
                // A missing user ends the request as unauthorized before any access or scope work
                // is done.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Check if user has admin approval queue access
                if (!HasApprovalQueueAdminAccess(user))
                    return ForbiddenError("You do not have admin access to the approval queue");

                // A docTypeId that parses as a Guid gets a second, per-type access check. Text
                // that does not parse skips this check and is still handed to
                // TryResolveQueueRequest, which decides what to do with it.
                if (Guid.TryParse(docTypeId, out var requestedDocTypeId) && !HasApprovalQueueAdminAccess(user, requestedDocTypeId))
                    return ForbiddenError("That document type is not available in this queue");

                // Scope membership checking is deferred here; for non-administrators the step list
                // built below applies its own filtering. On failure, scopeError already holds the
                // response to return.
                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.AdminApprovalQueue,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError,
                        deferScopeMembershipValidation: true))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Stays null for administrators, so adminSteps below is also null and
                // LoadAdminApprovalQueueItems gets only the page numbers to work from.
                List<ApprovalProcessStep> filteredAdminSteps = null;
                int totalCount;
                // Administrators are counted in the database with the resolved filters and
                // columns, and no in-memory list is built.
                if (user.IsAdministrator())
                {
                    totalCount = ApprovalProcessStepCollection.GetCountByAdmin(
                        user.Id.Value, null,
                        queryRequest.Filters, queryRequest.Columns);
                }
                else
                {
                    // Other users get the whole list of steps allowed by limiting fields. The
                    // total is that list's length, so the count and the page come from the same
                    // filtered set.
                    filteredAdminSteps = LoadLimitingFieldAllowedAdminApprovalSteps(user, queryRequest);
                    totalCount = filteredAdminSteps.Count;
                }
                // Pages zero-based in memory: pageIndex 2 with pageSize 50 skips 100 steps and
                // takes up to 50, and a page past the end gives an empty list. The
                // null-conditional leaves adminSteps null on the administrator path.
                var adminSteps = filteredAdminSteps?
                    .Skip(pageIndex * pageSize)
                    .Take(pageSize)
                    .ToList();

                // Load items
                var items = LoadAdminApprovalQueueItems(
                    user, pageIndex, pageSize,
                    queryRequest,
                    adminSteps,
                    includeFieldValues);

                // PageIndex is echoed as the zero-based value the caller sent, whatever base the
                // loader was given.
                var response = Success(new QueueItemsDto
                {
                    Items = items.ToArray(),
                    TotalCount = totalCount,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                // Only the log sees the exception. The caller gets a fixed code and message, and
                // each handler uses its own code so the failing queue can be told apart.
                LogException(ex);
                return Error("ADMIN_APPROVAL_QUEUE_ERROR", "Failed to load admin approval queue");
            }
        }

        /// <summary>
        /// Gets admin work queue items (supervisor/admin view).
        /// Returns paginated list of documents in the admin work queue.
        /// </summary>
        [HttpGet]
        [Route("admin/work")]
        public IHttpActionResult GetAdminWorkQueue(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Check if user has admin work queue access
                var docTypeCollection = new DocTypeCollection();
                // Loading the admin work-queue doc types doubles as the access check: a false
                // result is answered as no admin access. The loaded collection is then handed to
                // TryResolveQueueRequest.
                if (!docTypeCollection.LoadByAdminWQDs(user.Id.Value, null, null))
                    return ForbiddenError("You do not have admin access to the work queue");

                // The positional false keeps scope membership checking immediate. Passing
                // docTypeCollection supplies the types just loaded rather than leaving the helper
                // without them.
                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.AdminWorkQueue,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError,
                        false,
                        docTypeCollection))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Load items
                var items = LoadAdminWorkQueueItems(
                    user, pageIndex + 1, pageSize,
                    queryRequest, includeFieldValues);

                // The count uses the same filters and columns as the items. Note that the loader
                // above received pageIndex + 1, so a caller's page 0 is page 1 to that loader.
                var totalCount = WorkQueueDocumentCollection.GetCountByAdmin(
                    user.Id.Value, null, null,
                    queryRequest.Filters, queryRequest.Columns);

                var response = Success(new QueueItemsDto
                {
                    Items = items.ToArray(),
                    TotalCount = totalCount,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADMIN_WORK_QUEUE_ERROR", "Failed to load admin work queue");
            }
        }

        /// <summary>
        /// Gets admin coding queue items (supervisor/admin view).
        /// Returns paginated list of documents in the admin coding queue.
        /// </summary>
        [HttpGet]
        [Route("admin/coding")]
        public IHttpActionResult GetAdminCodingQueue(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Check if user has admin coding queue access
                var docTypeCollection = new DocTypeCollection();
                // Follows the admin work-queue pattern using the post-scan doc types, but this
                // collection is not passed on and scope membership is checked immediately.
                if (!docTypeCollection.LoadByAdminPSDs(user.Id.Value, null))
                    return ForbiddenError("You do not have admin access to the coding queue");

                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.AdminCodingQueue,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Load items
                var items = LoadAdminCodingQueueItems(
                    user, pageIndex + 1, pageSize,
                    queryRequest, includeFieldValues);

                // As in the admin work queue, the items were requested with a one-based page
                // number, and the count uses the same filters and columns.
                var totalCount = PostScanDocumentCollection.GetCountByAdmin(
                    user.Id.Value, null,
                    queryRequest.Filters, queryRequest.Columns);

                var response = Success(new QueueItemsDto
                {
                    Items = items.ToArray(),
                    TotalCount = totalCount,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADMIN_CODING_QUEUE_ERROR", "Failed to load admin coding queue");
            }
        }

        /// <summary>
        /// Gets work queue items (regular user view).
        /// </summary>
        [HttpGet]
        [Route("work")]
        public IHttpActionResult GetWorkQueue(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Relies on the defaults: scope membership is checked immediately, and no doc type
                // collection or linked document is supplied.
                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.WorkQueue,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Load items
                var items = LoadWorkQueueItems(
                    user, pageIndex + 1, pageSize,
                    queryRequest, includeFieldValues);

                // TotalCount is computed inside the initializer, after the items were loaded with
                // the one-based pageIndex + 1.
                var response = Success(new QueueItemsDto
                {
                    Items = items.ToArray(),
                    TotalCount = GetWorkQueueCountForUser(user, queryRequest),
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORK_QUEUE_ERROR", "Failed to load work queue");
            }
        }

        /// <summary>
        /// Gets approval queue items (regular user view).
        /// </summary>
        [HttpGet]
        [Route("approval")]
        public IHttpActionResult GetApprovalQueue(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false,
            string documentId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Resolves the optional documentId before the scope, so a bad link returns its own
                // error first. linkedDocumentId then flows into scope resolution, item loading and
                // the count, so all three see the same link.
                if (!TryResolveLinkedApprovalDocument(
                        documentId,
                        TypeOfGrid.ApprovalQueue,
                        out var linkedDocumentId,
                        out var linkError))
                    return linkError;

                // Named arguments leave the deferral flag at its default and pass only the linked
                // document.
                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.ApprovalQueue,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError,
                        linkedDocumentId: linkedDocumentId))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Load items
                var items = LoadApprovalQueueItems(
                    user, pageIndex, pageSize,
                    queryRequest, includeFieldValues, linkedDocumentId);

                // Get total count
                var totalCount = GetApprovalQueueCountForUser(
                    user, queryRequest, linkedDocumentId);

                // The items here were loaded with the zero-based pageIndex, unlike the work, admin
                // work and admin coding handlers.
                var response = Success(new QueueItemsDto
                {
                    Items = items.ToArray(),
                    TotalCount = totalCount,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_QUEUE_ERROR", "Failed to load approval queue");
            }
        }

        /// <summary>
        /// Gets signature queue items (regular user view).
        /// </summary>
        [HttpGet]
        [Route("signature")]
        public IHttpActionResult GetSignatureQueue(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Scope membership is deferred, because an empty row list below is checked against
                // the scope separately.
                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.SignatureQueue,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError,
                        deferScopeMembershipValidation: true))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Loads every signature row the user may see after limiting-field checks. Both the
                // total count and the page slice come from this one list.
                var filteredSignatureRows = LoadLimitingFieldAllowedSignatureQueueRows(user, queryRequest);
                // An empty result with a requested scope is ambiguous: the scope may be allowed
                // but empty, or not allowed at all. DeferredQueueScopeIsAvailable settles this,
                // and only an unavailable scope returns forbidden. With no scope, or with any rows
                // found, the check is skipped.
                if (queueScope != null && filteredSignatureRows.Count == 0 &&
                    !DeferredQueueScopeIsAvailable(user, TypeOfGrid.SignatureQueue, queueScope))
                    return ForbiddenError("That document type is not available in this queue");
                var totalCount = filteredSignatureRows.Count;
                // Uses the same zero-based in-memory paging as the admin approval path. A page
                // beyond the last row gives an empty list, not an error.
                var pageRows = filteredSignatureRows.Skip(pageIndex * pageSize).Take(pageSize).ToList();
                // The loader receives the already-sliced rows along with the page numbers.
                var items = LoadSignatureQueueItems(
                    user, pageIndex, pageSize,
                    queryRequest, pageRows,
                    includeFieldValues);

                var response = Success(new QueueItemsDto
                {
                    Items = items.ToArray(),
                    TotalCount = totalCount,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SIGNATURE_QUEUE_ERROR", "Failed to load signature queue");
            }
        }

        /// <summary>
        /// Gets this signer's pending signature sessions, grouped at the session
        /// level (one item per session, regardless of pass state).
        /// </summary>
        [HttpGet]
        [Route("signature/awaiting")]
        public IHttpActionResult GetDocsAwaitingSignatures(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Deferred like the signature queue, because the session list built below decides
                // emptiness before the scope is judged.
                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.SignatureQueueDocsAwaitingSignatures,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError,
                        deferScopeMembershipValidation: true))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Holds one entry per signing session rather than per document row. The deferred
                // scope check and the in-memory paging that follow mirror the signature queue.
                var filteredSessions = LoadLimitingFieldAllowedAwaitingSignatureSessions(user, queryRequest);
                if (queueScope != null && filteredSessions.Count == 0 &&
                    !DeferredQueueScopeIsAvailable(user, TypeOfGrid.SignatureQueueDocsAwaitingSignatures, queueScope))
                    return ForbiddenError("That document type is not available in this queue");
                var totalCount = filteredSessions.Count;
                // Zero-based: pageIndex 1 with pageSize 20 skips 20 sessions and takes up to 20.
                var pageSessions = filteredSessions.Skip(pageIndex * pageSize).Take(pageSize).ToList();
                var items = LoadDocsAwaitingSignatures(
                    user, pageIndex, pageSize,
                    queryRequest, pageSessions,
                    includeFieldValues);

                // Uses DocsAwaitingSignaturesDto, which carries the same paging, scope and field
                // members as the other responses.
                var response = Success(new DocsAwaitingSignaturesDto
                {
                    Items = items.ToArray(),
                    TotalCount = totalCount,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("AWAITING_SIGNATURES_ERROR", "Failed to load documents awaiting signatures");
            }
        }

        /// <summary>
        /// Gets coding queue items (regular user view).
        /// </summary>
        [HttpGet]
        [Route("coding")]
        public IHttpActionResult GetCodingQueue(
            int pageIndex = 0,
            int pageSize = 50,
            string sortColumn = null,
            bool sortDescending = false,
            string filters = null,
            string docTypeId = null,
            bool includeFieldValues = false)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // No deferral or collection is passed, so the coding scope is validated during
                // resolution.
                if (!TryResolveQueueRequest(
                        user,
                        TypeOfGrid.CodingQueue,
                        docTypeId,
                        sortColumn,
                        sortDescending,
                        filters,
                        out var queryRequest,
                        out var queueScope,
                        out var resultFields,
                        out var scopeError))
                    return scopeError;

                // Cap page size
                pageSize = Math.Min(pageSize, 500);

                // Load items
                var items = LoadCodingQueueItems(
                    user, pageIndex, pageSize,
                    queryRequest, includeFieldValues);

                // Counted in a separate call after loading. The items were loaded with the
                // zero-based pageIndex, unlike the admin coding handler.
                var totalCount = GetCodingQueueCountForUser(user, queryRequest);

                var response = Success(new QueueItemsDto
                {
                    Items = items.ToArray(),
                    TotalCount = totalCount,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    Scope = queueScope,
                    Fields = resultFields.ToArray()
                });

                return response;
            }
            catch (Exception ex)
            {
                // Only the log keeps the exception detail; the response carries just
                // CODING_QUEUE_ERROR and a fixed message.
                LogException(ex);
                return Error("CODING_QUEUE_ERROR", "Failed to load coding queue");
            }
        }
    }
}
