/*
 * Serves the queue endpoints under api/react/queues: personal and admin queue counts, which admin
 * tabs a user may open, and the document-type scopes for a queue. Each endpoint resolves the
 * current user, returns an unauthorized error when there is none, and turns any exception into a
 * logged error with its own code. Static helpers check approval-admin permissions and build the
 * users and groups that can receive work for a document type. They also apply a coding work-queue
 * assignment to a document, validate cleared field ids and submitted field definitions, and carry
 * captured values over to another document type by matching fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/queues")]
    public partial class QueuesController : ReactApiController
    {
        private const int MaxBulkActionRequirementItems = 1000;

        /// <summary>
        /// Administrators pass at once. Other users pass if they, directly or as a substitute for
        /// other users, hold AllowApprovalProcessAdmin or AllowDocTypeAdmin on the given document
        /// type, or on any document type when docTypeId is null. The doc-type-admin check runs only
        /// when the approval-admin check fails.
        /// </summary>
        private static bool HasApprovalQueueAdminAccess(User user, Guid? docTypeId = null)
        {
            if (user.IsAdministrator()) return true;

            // Computed once and shared by both permission checks; it reads user.Id.Value, so the
            // user must have an id.
            var substituteIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value);

            bool HasPermission(string permission)
            {
                // The boolean returned by the load call is the answer; the loaded collection
                // itself is discarded, and each check starts with a new collection.
                var docTypes = new DocTypeCollection();
                return docTypeId.HasValue
                    ? docTypes.LoadByIdsAndSpecifiedPermission(new[] { docTypeId.Value }, user, permission, false, substituteIds)
                    : docTypes.LoadBySpecifiedPermission(user, permission, false, substituteIds);
            }

            return HasPermission("AllowApprovalProcessAdmin")
                || HasPermission("AllowDocTypeAdmin");
        }

        /// <summary>
        /// Gathers the users and groups linked to the document type and returns them twice: as id
        /// sets for membership checks and as option lists sorted by name for display. Users without
        /// an id or marked disabled are dropped, and groups without an id are dropped.
        /// </summary>
        internal static WorkQueueRecipientSnapshot LoadWorkQueueRecipientSnapshot(Guid docTypeId, User currentUser)
        {
            var userCollection = new UserCollection();
            userCollection.LoadByDocType(docTypeId);

            var users = userCollection.Cast<User>()
                .Where(candidate => candidate.Id.HasValue && candidate.Disabled != true)
                .ToList();

            // The current user is added when enabled and not already listed, so that user appears
            // among the recipients even without a link to the document type.
            if (currentUser?.Id.HasValue == true
                && currentUser.Disabled != true
                && users.All(candidate => candidate.Id != currentUser.Id))
            {
                users.Add(currentUser);
            }

            var groupCollection = new GroupCollection();
            groupCollection.LoadByDocType(docTypeId);

            var groups = groupCollection.Cast<Group>()
                .Where(candidate => candidate.Id.HasValue)
                .ToList();

            // Display names join DomainUserName with the trimmed first and last names, then trim
            // again: "jdoe", "Jane", "" gives "jdoe Jane", and a null DomainUserName with "Jane",
            // "Doe" gives "Jane Doe", since string concatenation treats null as empty.
            return new WorkQueueRecipientSnapshot(
                new HashSet<Guid>(users.Select(candidate => candidate.Id.Value)),
                new HashSet<Guid>(groups.Select(candidate => candidate.Id.Value)),
                users
                    .Select(candidate => new SimpleOptionDto
                    {
                        Id = candidate.Id.Value.ToString(),
                        Name = ((candidate.DomainUserName + " " + (candidate.FirstName + " " + candidate.LastName).Trim()).Trim())
                    })
                    .OrderBy(candidate => candidate.Name)
                    .ToArray(),
                groups
                    .Select(candidate => new SimpleOptionDto
                    {
                        Id = candidate.Id.Value.ToString(),
                        Name = candidate.Name
                    })
                    .OrderBy(candidate => candidate.Name)
                    .ToArray());
        }

        /// <summary>
        /// Returns only recipients for whom a new queue row was created, which lets the caller
        /// notify just those. A null or disabled plan returns an empty list and changes nothing.
        /// </summary>
        private static List<CodingWorkQueueNotificationTarget> ApplyCodingWorkQueueAssignment(
            Guid documentId,
            CodingWorkQueueAssignmentPlan plan,
            User actingUser)
        {
            var addedDirectRecipients = new List<CodingWorkQueueNotificationTarget>();
            if (plan == null || !plan.Enabled) return addedDirectRecipients;

            WorkQueueIntervalType? expirationInterval = null;
            // A null or empty interval leaves expirationInterval null for every row created.
            // Parsing ignores case, and an unparsable value throws instead of being skipped.
            if (!string.IsNullOrEmpty(plan.ExpirationInterval))
            {
                if (!Enum.TryParse(plan.ExpirationInterval, true, out WorkQueueIntervalType parsedInterval))
                {
                    throw new InvalidOperationException("The validated work-queue interval is invalid.");
                }

                expirationInterval = parsedInterval;
            }

            foreach (var userId in plan.UserIds)
            {
                var existingQueueItem = new WorkQueueDocument();
                // A user who already holds this document in the queue is skipped entirely and is
                // not returned as a new recipient.
                if (existingQueueItem.LoadByDocumentAndUser(documentId, userId))
                {
                    continue;
                }

                WorkQueueDocument.CreateNew(
                    documentId,
                    null,
                    userId,
                    WorkQueueDocument.MemberType.User,
                    expirationInterval,
                    plan.ExpirationMultiplier,
                    actingUser,
                    false,
                    false,
                    false);
                // Recorded only after the row is created, so the returned list matches the rows
                // written in this call.
                addedDirectRecipients.Add(new CodingWorkQueueNotificationTarget
                {
                    RecipientId = userId,
                    MemberType = WorkQueueDocument.MemberType.User
                });
            }

            foreach (var groupId in plan.GroupIds)
            {
                var existingQueueItem = new WorkQueueDocument();
                if (existingQueueItem.LoadByDocumentAndGroup(documentId, groupId))
                {
                    // Clear the prior group completions so the group can receive this work again
                    // while its historical queue row remains intact.
                    existingQueueItem.WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.MarkAllAsDeleted();
                    existingQueueItem.Save();
                    // Needs actingUser.Id to have a value; the arrival event is logged against the
                    // acting user.
                    existingQueueItem.CreateArrivalWorkflowEvent(actingUser.Id.Value);
                    // A reused group row is not added to the returned list, so callers do not
                    // treat it as a new direct recipient.
                    continue;
                }

                WorkQueueDocument.CreateNew(
                    documentId,
                    null,
                    groupId,
                    WorkQueueDocument.MemberType.Group,
                    expirationInterval,
                    plan.ExpirationMultiplier,
                    actingUser,
                    false,
                    false,
                    false);
                addedDirectRecipients.Add(new CodingWorkQueueNotificationTarget
                {
                    RecipientId = groupId,
                    MemberType = WorkQueueDocument.MemberType.Group
                });
            }

            return addedDirectRecipients;
        }

        /// <summary>
        /// Delegates to the document-detail utility, passing null for its last two arguments.
        /// </summary>
        private static string BuildLegacyDocumentDetailUrl(GridColumn.TypeOfGrid contentLocation, Guid contentItemId, Guid documentId)
        {
            return Dravobex.ContentCentral.WebUI.DocumentDetail.Utility.GetDocumentDetailRedirectLocationAndQuery(contentLocation, contentItemId, documentId, null, null);
        }

        /// <summary>
        /// All or nothing: any value that fails to parse as a Guid, or that is missing from the
        /// allowed non-line-item field map, makes the method return false. The out set can then
        /// hold entries added before the failure. Null input counts as empty and returns true with
        /// an empty set. Duplicates collapse in the set.
        /// </summary>
        private static bool TryNormalizeCodingClearedFieldIds(
            IEnumerable<string> submittedClearedFieldIds,
            DocTypeFieldCollection allowedFields,
            out HashSet<Guid> normalizedClearedFieldIds)
        {
            normalizedClearedFieldIds = new HashSet<Guid>();
            var allowedFieldIds = allowedFields.BuildSubmittedNonLineItemFieldIdMap();

            foreach (var rawFieldId in submittedClearedFieldIds ?? Enumerable.Empty<string>())
            {
                if (!Guid.TryParse(rawFieldId, out var fieldId) || !allowedFieldIds.TryGetValue(fieldId, out var submittedDocTypeFieldId))
                {
                    return false;
                }

                // The value from the map is stored, not the parsed key, so callers get the id the
                // map assigns to the submitted one.
                normalizedClearedFieldIds.Add(submittedDocTypeFieldId);
            }

            return true;
        }

        /// <summary>
        /// Loads the document type's active capture fields in order and passes them, their
        /// submitted-id keys and a reclassification flag to CodingSubmittedFieldScope.Select, which
        /// returns the field definitions that apply.
        /// </summary>
        private static DocTypeFieldCollection LoadCodingSubmittedFieldDefinitions(
            Guid docTypeId,
            IEnumerable<Guid> submittedFieldIds,
            bool isReclassification)
        {
            var activeFieldDefinitions = new DocTypeFieldCollection();
            activeFieldDefinitions.LoadCaptureFieldsInOrder(docTypeId);
            return CodingSubmittedFieldScope.Select(
                submittedFieldIds,
                isReclassification,
                activeFieldDefinitions,
                activeFieldDefinitions.BuildSubmittedNonLineItemFieldIdMap().Keys,
                () =>
                {
                    var destinationFieldDefinitions = new DocTypeFieldCollection();
                    destinationFieldDefinitions.LoadByDocTypeIdAndFieldType(
                        docTypeId,
                        DocTypeFieldType.All,
                        DocTypeFieldLineItemType.NonLineItem);
                    return destinationFieldDefinitions;
                });
        }

        /// <summary>
        /// A null source gives an empty map, and the same document type gives a plain copy.
        /// Otherwise each source key must name a non-line-item capture field of the source type, or
        /// its value is dropped. Values can also be dropped when no target field matches.
        /// </summary>
        private static Dictionary<Guid, string> ProjectCodingFieldValuesToTargetDocType(
            Guid sourceDocTypeId,
            Guid targetDocTypeId,
            IDictionary<Guid, string> sourceValues)
        {
            var projectedValues = new Dictionary<Guid, string>();
            if (sourceValues == null)
            {
                return projectedValues;
            }

            if (sourceDocTypeId == targetDocTypeId)
            {
                return new Dictionary<Guid, string>(sourceValues);
            }

            var sourceFields = new DocTypeFieldCollection();
            sourceFields.LoadCaptureFieldsInOrder(sourceDocTypeId);

            var targetFields = new DocTypeFieldCollection();
            targetFields.LoadCaptureFieldsInOrder(targetDocTypeId);

            // Filtered once outside the loop; line-item and id-less target fields can never
            // receive a value.
            var targetNonLineItemFields = targetFields
                .Cast<DocTypeField>()
                .Where(field => field.Id.HasValue && field.IsLineItem != true)
                .ToList();

            foreach (var sourceValue in sourceValues)
            {
                var sourceField = sourceFields
                    .Cast<DocTypeField>()
                    .FirstOrDefault(field =>
                        field.Id.HasValue &&
                        field.Id.Value == sourceValue.Key &&
                        field.IsLineItem != true);

                if (sourceField == null)
                {
                    continue;
                }

                DocTypeField targetField = null;

                // A match on GlobalDocTypeFieldId comes first. When the source field has no global
                // id, or no target shares it, the field name is compared ignoring case, so
                // "Invoice Number" fills a target named "invoice number".
                if (sourceField.GlobalDocTypeFieldId.HasValue)
                {
                    targetField = targetNonLineItemFields.FirstOrDefault(field =>
                        field.GlobalDocTypeFieldId.HasValue &&
                        field.GlobalDocTypeFieldId.Value == sourceField.GlobalDocTypeFieldId.Value);
                }

                targetField ??= targetNonLineItemFields.FirstOrDefault(field =>
                    string.Equals(field.Name, sourceField.Name, StringComparison.OrdinalIgnoreCase));

                if (targetField?.Id.HasValue == true)
                {
                    // The indexer overwrites, so when two source fields resolve to the same
                    // target, the value processed later wins.
                    projectedValues[targetField.Id.Value] = sourceValue.Value;
                }
            }

            return projectedValues;
        }

        /// <summary>
        /// Builds the personal queue badge counts, including documents awaiting signatures, from
        /// five separate per-user count helpers.
        /// </summary>
        [HttpGet]
        [Route("stats")]
        public IHttpActionResult GetQueueStats()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var workCount = GetWorkQueueCountForUser(user);
                var approvalCount = GetApprovalQueueCountForUser(user);
                var signatureCount = GetSignatureQueueCountForUser(user);
                var codingCount = GetCodingQueueCountForUser(user);
                var awaitingSignaturesCount = GetDocsAwaitingSignaturesCount(user);

                var stats = new QueueStatsDto
                {
                    ApprovalCount = approvalCount,
                    WorkCount = workCount,
                    SignatureCount = signatureCount,
                    CodingCount = codingCount,
                    AwaitingSignaturesCount = awaitingSignaturesCount
                };

                return Success(stats);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("QUEUE_STATS_ERROR", "Failed to get queue stats");
            }
        }

        /// <summary>
        /// Counts for the admin views; each count stays 0 unless the user has admin rights for that
        /// queue.
        /// </summary>
        [HttpGet]
        [Route("admin-stats")]
        public IHttpActionResult GetAdminQueueStats()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var currentUserId = user.Id.Value;

                // Approval Admin count
                var approvalCount = 0;
                if (HasApprovalQueueAdminAccess(user))
                {
                    // Administrators get the unrestricted admin step count. Other approval admins
                    // get the number of steps left after limiting-field filtering for the history
                    // approval grid with default query settings.
                    approvalCount = user.IsAdministrator()
                        ? ApprovalProcessStepCollection.GetCountByAdmin(currentUserId, null, null, null)
                        : LoadLimitingFieldAllowedAdminApprovalSteps(user, QueueQuery.Default(GridColumn.TypeOfGrid.HistoryApprovalQueue)).Count;
                }

                // Work Queue Admin count
                var workCount = 0;
                var wqdDocTypes = new DocTypeCollection();
                // The load's boolean result gates the count: no work-queue admin document types
                // means the count stays 0.
                if (wqdDocTypes.LoadByAdminWQDs(currentUserId))
                {
                    workCount = WorkQueueDocumentCollection.GetCountByAdmin(currentUserId, null, null, null, null);
                }

                // Post Scan Admin count
                var postScanCount = 0;
                var psdDocTypes = new DocTypeCollection();
                if (psdDocTypes.LoadByAdminPSDs(currentUserId))
                {
                    postScanCount = PostScanDocumentCollection.GetCountByAdmin(currentUserId, null, null, null);
                }

                // The admin view has no signature counts, so those stay 0, and the post-scan admin
                // count is reported in CodingCount.
                var stats = new QueueStatsDto
                {
                    ApprovalCount = approvalCount,
                    WorkCount = workCount,
                    SignatureCount = 0,
                    CodingCount = postScanCount,
                    AwaitingSignaturesCount = 0
                };

                return Success(stats);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADMIN_QUEUE_STATS_ERROR", "Failed to get admin queue stats");
            }
        }

        /// <summary>
        /// Same per-user counts as the stats endpoint, minus the awaiting-signatures count,
        /// returned in a separate DTO shape.
        /// </summary>
        [HttpGet]
        [Route("counts")]
        public IHttpActionResult GetQueueCounts()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var workCount = GetWorkQueueCountForUser(user);
                var approvalCount = GetApprovalQueueCountForUser(user);
                var signatureCount = GetSignatureQueueCountForUser(user);
                var codingCount = GetCodingQueueCountForUser(user);

                var counts = new QueueCountsDto
                {
                    ApprovalQueue = approvalCount,
                    WorkQueue = workCount,
                    SignatureQueue = signatureCount,
                    CodingQueue = codingCount
                };

                return Success(counts);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("QUEUE_COUNTS_ERROR", "Failed to get queue counts");
            }
        }

        /// <summary>
        /// Check which admin queue tabs the current user has access to.
        /// Returns booleans for each admin tab.
        /// </summary>
        [HttpGet]
        [Route("admin-access")]
        public IHttpActionResult GetAdminQueueAccess()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var userId = user.Id.Value;
                var hasApprovalAdmin = HasApprovalQueueAdminAccess(user);
                // The review-approvals tab is offered only to users without approval-admin access,
                // so those two flags are never both true.
                var hasApprovalProcessing = !hasApprovalAdmin &&
                    new DocTypeCollection().LoadByReviewApprovalProcessSteps(userId);
                var hasArchived = new DocTypeCollection().LoadByCompletedApprovalProcesses(userId);
                var hasWorkAdmin = new DocTypeCollection().LoadByAdminWQDs(userId);
                var hasPostScanAdmin = new DocTypeCollection().LoadByAdminPSDs(userId);

                // approvalProcessing carries the approval-admin flag, and approvals carries the
                // review-step flag.
                return Success(new
                {
                    approvalProcessing = hasApprovalAdmin,
                    approvals = hasApprovalProcessing,
                    archived = hasArchived,
                    workAdmin = hasWorkAdmin,
                    postScanAdmin = hasPostScanAdmin
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADMIN_ACCESS_ERROR", "Failed to check admin queue access");
            }
        }

        /// <summary>
        /// Returns true with a null document id when no link is given. For GET requests every
        /// documentId query value is checked, with the key matched ignoring case; otherwise the
        /// passed value is used. On any rejected candidate it returns false with an
        /// INVALID_APPROVAL_LINK error in the out parameter.
        /// </summary>
        private bool TryResolveLinkedApprovalDocument(string value, GridColumn.TypeOfGrid gridType, out Guid? documentId, out IHttpActionResult error)
        {
            documentId = null;
            error = null;
            var candidateValues = Request?.Method == HttpMethod.Get && Request.RequestUri != null
                ? Request.GetQueryNameValuePairs()
                    .Where(pair => string.Equals(pair.Key, "documentId", StringComparison.OrdinalIgnoreCase))
                    .Select(pair => pair.Value)
                    .ToArray()
                : new string[0];
            // GET callers provide the identifier in the query string;
            // otherwise the passed value is used.
            if (candidateValues.Length == 0)
            {
                if (value == null)
                {
                    return true;
                }

                candidateValues = new[] { value };
            }

            foreach (var candidateValue in candidateValues)
            {
                // Each candidate must target the approval queue and be a non-empty Guid of at most
                // 36 characters, which rules out the braced and parenthesised forms. It must also
                // match every earlier candidate: "?documentId=A&documentId=A" resolves to A, while
                // A followed by B is rejected.
                if (gridType != GridColumn.TypeOfGrid.ApprovalQueue ||
                    candidateValue == null ||
                    candidateValue.Length > 36 ||
                    !Guid.TryParse(candidateValue, out var parsedDocumentId) ||
                    parsedDocumentId == Guid.Empty ||
                    (documentId.HasValue && documentId.Value != parsedDocumentId))
                {
                    documentId = null;
                    error = Error("INVALID_APPROVAL_LINK", "This approval link is invalid. Open your approval queue to continue.");
                    return false;
                }

                documentId = parsedDocumentId;
            }

            return true;
        }

        [HttpGet]
        [Route("scopes")]
        public IHttpActionResult GetQueueScopes(string queueType, bool isAdmin = false, bool isAwaiting = false, string documentId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                // Signature is rejected as an admin queue even when the grid type resolves, and it
                // gets the same unknown-type error.
                if (!ResolveQueueGridType(queueType, isAdmin, isAwaiting, out var gridType)
                    || (isAdmin && string.Equals(queueType, "signature", StringComparison.OrdinalIgnoreCase)))
                {
                    return Error("INVALID_QUEUE_TYPE", "Unknown queue type: " + queueType);
                }

                // An invalid link returns its own error directly rather than falling through to an
                // unfiltered scope list.
                if (!TryResolveLinkedApprovalDocument(documentId, gridType, out var linkedDocumentId, out var linkError))
                {
                    return linkError;
                }

                // Materialized here so any failure while loading scopes is raised inside the try
                // block and reported as QUEUE_SCOPES_ERROR.
                var scopes = LoadQueueScopes(user, gridType, linkedDocumentId)
                    .ToArray();

                return Success(new QueueScopesDto
                {
                    Scopes = scopes
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("QUEUE_SCOPES_ERROR", "Failed to load queue document types");
            }
        }
    }
}
