/*
 * Handles three bulk queue actions: assigning work queue items to users and groups by move or
 * copy, setting the expiration of work queue items, and setting the priority of approval steps.
 * Each action resolves the current user, validates the request, and then checks and applies every
 * item on its own, so one bad item only adds to the failures. All three return a BulkActionResult
 * with success and failure counts and failed ids. Assignment also registers the request with
 * WorkQueueOperationReceipts before it does any work. When Begin hands back a stored result, that
 * result is returned instead, and each finished assignment result is passed to the receipt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.WorkQueue;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Brettle.Web.NeatUpload;
using Infragistics.WebUI.UltraWebGrid;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Infragistics.WebUI.WebDataInput;


namespace Dravobex.ContentCentral.WebUI.Api.Controllers {
    public partial class QueuesController : ReactApiController {

        /// <summary>
        /// POST /api/react/queues/work/assign
        /// Assign work queue items.
        /// </summary>
        [HttpPost]
        [Route("work/assign")]
        public IHttpActionResult AssignWorkQueueItems([FromBody] WorkQueueAssignRequest request) {
            // The outer catch logs anything not handled below and answers with the generic message
            // for WORK_ASSIGN_ERROR instead of the exception text.
            try {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");
                Guid[] ids;
                try {
                    // ParseDocumentIds gets request?.ItemIds, so it sees a null request as null
                    // ids. Its ArgumentException message is returned to the caller as
                    // INVALID_ITEMS.
                    ids = DocumentBatchPolicy.ParseDocumentIds(request?.ItemIds);
                } catch (ArgumentException ex) {
                    return Error("INVALID_ITEMS", ex.Message);
                }
                // A missing assignment type means "move". Lowering the value makes the check
                // case-insensitive, so "Copy" is accepted as "copy".
                string assignmentType = (request.AssignmentType ?? "move").ToLowerInvariant();
                if (assignmentType != "move" && assignmentType != "copy") {
                    return Error("INVALID_ASSIGNMENT_TYPE", "Assignment type must be 'move' or 'copy'");
                }
                // The payload records the user, the parsed Guid ids and every request field that
                // shapes the assignment. It goes to Begin together with the OperationId.
                string operationPayload = JsonConvert.SerializeObject(new {
                    UserId = currentUser.Id,
                    ItemIds = ids,
                    Assignment = assignmentType,
                    SendToMyQueue = request.SendToMyQueue,
                    UserIds = request.UserIds,
                    GroupIds = request.GroupIds,
                    NeverExpires = request.NeverExpires,
                    ExpirationMultiplier = request.ExpirationMultiplier,
                    ExpirationInterval = request.ExpirationInterval
                });
                BulkActionResult replayResult;
                WorkQueueOperationReceipts receipt;
                try {
                    // Begin is keyed on the user id, the client OperationId and the action name
                    // "assign". An InvalidOperationException is logged and reported as
                    // ASSIGN_RESULT_UNKNOWN, which tells the user to check the destination queue
                    // before trying again.
                    receipt = WorkQueueOperationReceipts.Begin(currentUser.Id.Value, request.OperationId, "assign", operationPayload, out replayResult);
                } catch (ArgumentException ex) {
                    return Error("INVALID_ASSIGN_REQUEST", ex.Message);
                } catch (InvalidOperationException ex) {
                    LogException(ex);
                    return Error("ASSIGN_RESULT_UNKNOWN", "Unable to confirm the final result. Check the destination queue before trying again.");
                }
                // A non-null replayResult is returned as it is; no item is loaded or changed.
                if (replayResult != null) {
                    return Success(replayResult);
                }

                // Settings are read once and used for the expiration limit check of every document
                // group.
                var settings = new WorkQueueSettings();
                // A set keeps each failed id once, so FailedCount counts distinct ids even when
                // the same id appears twice in the request.
                var failedIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                var notFoundIds = new List<string>();
                var results = new List<BatchDocumentActionResult>();
                var documentsToAssign = new List<KeyValuePair<Guid, Guid>>();
                // This first pass only maps each queue item to its document. Items that don't
                // load, or that have no DocumentId, are recorded as both failed and not found and
                // never reach the permission checks.
                foreach (var id in ids) {
                    var item = new WorkQueueDocument();
                    if (!item.LoadByPrimaryKey(id) || item.DocumentId == null) {
                        failedIds.Add(id.ToString());
                        notFoundIds.Add(id.ToString());
                        continue;
                    }
                    documentsToAssign.Add(new KeyValuePair<Guid, Guid>(item.DocumentId.Value, id));
                }
                int assignedCount = 0;
                int safeSkippedCount = 0;
                int refusedCount = 0;
                int deliveryWarningCount = 0;
                bool isAdministrator = currentUser.IsAdministrator();
                // Items are grouped by document, so each document is checked, changed and notified
                // once even when several of its queue items were selected. The items of a group
                // succeed or fail together, and every counter grows by the group's item count.
                foreach (var documentGroup in documentsToAssign.GroupBy(row => row.Key)) {
                    Guid[] selectedItemIds = documentGroup.Select(row => row.Value).ToArray();
                    // Holds only the user and group rows newly created inside the transaction;
                    // notifications are sent from this list after commit.
                    var deliveries = new List<Tuple<Guid, WorkQueueDocument.MemberType>>();
                    try {
                        bool needsDeliveryWarning;
                        // Every refusal below throws before Complete is reached. The catch blocks
                        // therefore run after this scope is disposed without being completed.
                        using (var transactionScope = new DatabaseTransactionScope(esTransactionScopeOption.Required, IsolationLevel.Serializable)) {
                            var document = new Document();
                            // A document that doesn't load, has no doc type, or fails the
                            // limiting-field policy all throw the same exception. The caller gets
                            // one "not permitted" result and cannot tell a missing document from a
                            // forbidden one.
                            if (!document.LoadForPropertyUpdate(documentGroup.Key) || document.DocTypeId == null
                                || !DocumentLimitingFieldAccessPolicy.AllowsDocument(currentUser, documentGroup.Key, document.DocTypeId.Value)) {
                                throw new UnauthorizedAccessException();
                            }
                            Guid documentDocTypeId = document.DocTypeId.Value;
                            // Permissions are resolved for this doc type, user and document.
                            // AllowWorkQueueAssign must be exactly true, so null counts as denied.
                            var permission = DocTypePermission.GetUnifiedPermissions(documentDocTypeId, currentUser.Id.Value, documentGroup.Key);
                            if (permission.AllowWorkQueueAssign != true) {
                                throw new UnauthorizedAccessException();
                            }
                            // Administrative rights let a move take items out of queues the user
                            // does not own.
                            bool hasAdministrativeAssignRights = isAdministrator || permission.AllowDocTypeAdmin == true || permission.AllowWorkQueueAdmin == true;
                            bool ownsSelectedItem = false;
                            var pendingAdminMoves = new List<WorkQueueDocument>();
                            // Each selected item is loaded again inside the transaction and must
                            // still belong to this document. If it no longer does, the whole group
                            // is refused. Ownership matters only for a move; a copy takes nothing
                            // out.
                            foreach (var selectedItemId in selectedItemIds) {
                                var existing = new WorkQueueDocument();
                                if (!existing.LoadByPrimaryKey(selectedItemId) || existing.DocumentId != documentGroup.Key) {
                                    throw new UnauthorizedAccessException();
                                }
                                if (assignmentType == "move") {
                                    // An owned item only sets a flag and is removed later by one
                                    // call for the document. A non-owned item under admin rights
                                    // is queued for removal. Any other item refuses the group.
                                    if (UserOwnsWorkQueueItem(currentUser, existing)) {
                                        ownsSelectedItem = true;
                                    } else if (hasAdministrativeAssignRights) {
                                        pendingAdminMoves.Add(existing);
                                    } else {
                                        throw new UnauthorizedAccessException();
                                    }
                                }
                            }
                            // TryCreatePlan decides the recipients and expiration from the request
                            // and this recipient snapshot. A refusal code and message become
                            // WorkQueueAssignmentRefusedException, which the Refused catch
                            // reports.
                            var recipients = LoadWorkQueueRecipientSnapshot(document.DocTypeId.Value, currentUser);
                            var assignmentRequest = new CodingWorkQueueAssignmentInput {
                                Enabled = true,
                                SendToMyQueue = request.SendToMyQueue,
                                UserIds = request.UserIds,
                                GroupIds = request.GroupIds,
                                NeverExpires = request.NeverExpires,
                                ExpirationMultiplier = request.ExpirationMultiplier,
                                ExpirationInterval = request.ExpirationInterval
                            };
                            CodingWorkQueueAssignmentPlan assignmentPlan;
                            string refusalCode;
                            string refusalMessage;
                            if (!CodingWorkQueueAssignmentPolicy.TryCreatePlan(
                                assignmentRequest,
                                currentUser.Id.Value,
                                recipients.UserIds,
                                recipients.GroupIds,
                                out assignmentPlan,
                                out refusalCode,
                                out refusalMessage)) {
                                throw new WorkQueueAssignmentRefusedException(refusalCode, refusalMessage);
                            }
                            WorkQueueIntervalType intervalType;
                            // This parse is case-sensitive because no ignoreCase flag is passed. A
                            // null or unknown interval name gives a null interval.
                            WorkQueueIntervalType? expirationInterval =
                                assignmentPlan.ExpirationInterval != null
                                && Enum.TryParse(assignmentPlan.ExpirationInterval, out intervalType)
                                    ? intervalType
                                    : (WorkQueueIntervalType?)null;
                            // With LimitExpiration on, a plan lacking an interval or a multiplier
                            // is refused. A plan is also refused when its duration in minutes is
                            // over the maximum. Example: multiplier 3 on an interval worth 1440
                            // minutes gives 4320, which exceeds a maximum of 2 × 1440 = 2880. Both
                            // sides are computed as long so the product cannot overflow int.
                            if (settings.LimitExpiration
                                && (!expirationInterval.HasValue
                                    || !assignmentPlan.ExpirationMultiplier.HasValue
                                    || ((long)assignmentPlan.ExpirationMultiplier.Value
                                        * WorkQueueDocument.WorkQueueIntervalTypeInMinutes[expirationInterval.Value])
                                        > ((long)settings.MaxExpirationMultiplier
                                           * WorkQueueDocument.WorkQueueIntervalTypeInMinutes[settings.MaxExpirationInterval]))) {
                                throw new WorkQueueAssignmentRefusedException(
                                    "EXPIRATION_LIMIT_CHANGED",
                                    "This expiration exceeds the current work queue limit. Choose a shorter expiration and try again.");
                            }
                            // Source removals run only after every check for the group has passed,
                            // so a refused group reaches no removal.
                            if (assignmentType == "move") {
                                if (ownsSelectedItem) {
                                    WorkQueueDocument.RemoveFromUser(
                                        documentGroup.Key,
                                        currentUser.Id.Value,
                                        currentUser.Id.Value,
                                        false);
                                }
                                foreach (var adminMove in pendingAdminMoves) {
                                    RemoveAdminWorkQueueItem(adminMove, document, currentUser);
                                }
                            }
                            // A user who already has this document in a queue is skipped and gets
                            // no new row and no notification.
                            foreach (Guid targetUserId in assignmentPlan.UserIds) {
                                var existing = new WorkQueueDocument();
                                if (existing.LoadByDocumentAndUser(documentGroup.Key, targetUserId)) {
                                    continue;
                                }
                                WorkQueueDocument.CreateNew(
                                    documentGroup.Key,
                                    null,
                                    targetUserId,
                                    WorkQueueDocument.MemberType.User,
                                    expirationInterval,
                                    assignmentPlan.ExpirationMultiplier,
                                    currentUser,
                                    false,
                                    false,
                                    false);
                                deliveries.Add(Tuple.Create(targetUserId, WorkQueueDocument.MemberType.User));
                            }
                            // When a group already has the document, its completion records are
                            // deleted, the row is saved, and an arrival workflow event is raised
                            // for the current user. That row is not added to deliveries, so it
                            // gets no notification.
                            foreach (Guid targetGroupId in assignmentPlan.GroupIds) {
                                var existing = new WorkQueueDocument();
                                if (existing.LoadByDocumentAndGroup(documentGroup.Key, targetGroupId)) {
                                    existing.WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.MarkAllAsDeleted();
                                    existing.Save();
                                    existing.CreateArrivalWorkflowEvent(currentUser.Id.Value);
                                    continue;
                                }
                                WorkQueueDocument.CreateNew(
                                    documentGroup.Key,
                                    null,
                                    targetGroupId,
                                    WorkQueueDocument.MemberType.Group,
                                    expirationInterval,
                                    assignmentPlan.ExpirationMultiplier,
                                    currentUser,
                                    false,
                                    false,
                                    false);
                                deliveries.Add(Tuple.Create(targetGroupId, WorkQueueDocument.MemberType.Group));
                            }
                            // Complete is the last step in the scope, after every removal and
                            // every creation for this document.
                            transactionScope.Complete();
                        }
                        // Notifications go out after the scope has closed. A failed send is logged
                        // and only marks this document with a delivery warning, leaving the
                        // committed assignment in place.
                        needsDeliveryWarning = false;
                        foreach (var delivery in deliveries) {
                            try {
                                WorkQueueDocument.SendCommittedAssignmentNotification(
                                    documentGroup.Key,
                                    delivery.Item1,
                                    delivery.Item2);
                            } catch (Exception notificationEx) {
                                LogException(notificationEx);
                                needsDeliveryWarning = true;
                            }
                        }
                        if (needsDeliveryWarning) {
                            deliveryWarningCount++;
                        }
                        // The success count grows by the number of selected queue items, not by
                        // the number of recipients.
                        assignedCount += selectedItemIds.Length;
                        results.Add(WorkQueueAssignmentResults.Assigned(documentGroup.Key, needsDeliveryWarning));
                    } catch (UnauthorizedAccessException) {
                        // Permission and stale-source failures count as safe skips. The reason
                        // shown is the same fixed text for every cause.
                        safeSkippedCount += selectedItemIds.Length;
                        foreach (var selectedItemId in selectedItemIds) failedIds.Add(selectedItemId.ToString());
                        results.Add(WorkQueueAssignmentResults.NotPermitted(
                            documentGroup.Key,
                            "The source changed or you no longer have permission to assign it."));
                    } catch (WorkQueueAssignmentRefusedException ex) {
                        // A policy refusal is logged and counted separately. The exception is
                        // passed to Refused, which builds the result for this group.
                        LogException(ex);
                        refusedCount += selectedItemIds.Length;
                        foreach (var selectedItemId in selectedItemIds) failedIds.Add(selectedItemId.ToString());
                        results.Add(WorkQueueAssignmentResults.Refused(documentGroup.Key, ex));
                    } catch (Exception ex) {
                        // Any other exception is logged and marks the group's items as failed,
                        // without adding to the skipped or refused counts.
                        LogException(ex);
                        foreach (var selectedItemId in selectedItemIds) failedIds.Add(selectedItemId.ToString());
                        results.Add(WorkQueueAssignmentResults.Failed(documentGroup.Key));
                    }
                }
                // FailedIds walks the request ids in order and keeps those in the failed set, so
                // it follows the caller's order.
                var result = new BulkActionResult {
                    SuccessCount = assignedCount,
                    FailedCount = failedIds.Count,
                    FailedIds = ids.Where(id => failedIds.Contains(id.ToString())).Select(id => id.ToString()).ToArray(),
                    NotFoundIds = notFoundIds.ToArray(),
                    Results = results.ToArray(),
                    Message = WorkQueueAssignmentResults.MoveSummary(
                        ids.Length,
                        assignedCount,
                        failedIds.Count,
                        safeSkippedCount,
                        refusedCount,
                        deliveryWarningCount)
                };
                // The final result goes to the receipt only when Begin returned one; a null
                // receipt is skipped.
                if (receipt != null) receipt.Complete(result);
                return Success(result);
            } catch (Exception ex) {
                LogException(ex);
                return Error("WORK_ASSIGN_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("WORK_ASSIGN_ERROR"));
            }
        }

        /// <summary>
        /// POST /api/react/queues/work/expiration
        /// Set expiration for work queue items
        /// </summary>
        [HttpPost]
        [Route("work/expiration")]
        public IHttpActionResult SetWorkQueueExpiration([FromBody] SetExpirationRequest request) {
            // Unexpected exceptions are logged and answered with the generic SET_EXPIRATION_ERROR
            // message.
            try {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                // A null request or an empty id list is rejected before any parsing.
                if (request?.ItemIds == null || request.ItemIds.Length == 0) {
                    return Error("NO_ITEMS", "No items specified");
                }

                WorkQueueIntervalType? intervalType = null;
                // The interval is optional. Here it is parsed ignoring case, unlike the assignment
                // path, and an unknown name returns INVALID_INTERVAL.
                if (!string.IsNullOrWhiteSpace(request.ExpirationInterval)) {
                    WorkQueueIntervalType parsed;
                    if (!Enum.TryParse(request.ExpirationInterval, true, out parsed)) {
                        return Error("INVALID_INTERVAL", "Invalid expiration interval");
                    }
                    intervalType = parsed;
                }

                // Back the shared helper's validator with the values we already have.
                var view = new ExpirationViewShim {
                    NeverExpires = request.NeverExpires,
                    TimeMultiplier = request.ExpirationMultiplier?.ToString(),
                    TimeInterval = intervalType
                };
                // GetExpiration fills both values from the shim through ref parameters. Any
                // exception it throws is returned as EXPIRATION_INVALID with its message. The
                // resolved pair is then applied to every item.
                WorkQueueIntervalType? resolvedInterval = null;
                int? resolvedMultiplier = null;
                try {
                    ExpirationHelper.GetExpiration(view, ref resolvedInterval, ref resolvedMultiplier);
                } catch (Exception ex) {
                    return Error("EXPIRATION_INVALID", ex.Message);
                }

                int success = 0;
                var failedIds = new List<string>();
                bool isAdmin = currentUser.IsAdministrator();
                // Non-admin users need doc type admin or work queue admin on the document's type.
                // Allows receives the doc type and the document's creator id.
                var permissions = new BulkDocTypePermissionMemo(currentUser.Id.Value, p =>
                    p.AllowDocTypeAdmin.GetValueOrDefault() || p.AllowWorkQueueAdmin.GetValueOrDefault());

                // A bad GUID, a missing item, a missing document or doc type, a denied permission,
                // or any exception adds the raw id string to the failures, and the loop moves on.
                // Because this is a list, a repeated id is listed again.
                foreach (var itemIdStr in request.ItemIds) {
                    try {
                        Guid itemId;
                        if (!Guid.TryParse(itemIdStr, out itemId)) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        var wqDoc = new WorkQueueDocument();
                        if (!wqDoc.LoadByPrimaryKey(itemId)) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        Document document = wqDoc.UpToDocumentByDocumentId;
                        if (document == null || document.DocTypeId == null) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        // Administrators bypass the permission memo entirely on this endpoint.
                        bool allowed = isAdmin || permissions.Allows(document.DocTypeId.Value, document.CreatedByUserId);
                        if (!allowed) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        // An item counts as a success only after UpdateExpiration returns without
                        // throwing.
                        wqDoc.UpdateExpiration(resolvedInterval, resolvedMultiplier, currentUser, false);
                        success++;
                    } catch {
                        failedIds.Add(itemIdStr);
                    }
                }

                var result = new BulkActionResult {
                    SuccessCount = success,
                    FailedCount = failedIds.Count,
                    FailedIds = failedIds.ToArray(),
                    Message = $"Updated expiration for {success} of {request.ItemIds.Length} items"
                };
                return Success(result);
            } catch (Exception ex) {
                LogException(ex);
                return Error("SET_EXPIRATION_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SET_EXPIRATION_ERROR"));
            }
        }

        /// <summary>
        /// POST /api/react/queues/approval/priority
        /// Set priority for approval items
        /// </summary>
        [HttpPost]
        [Route("approval/priority")]
        public IHttpActionResult SetApprovalPriority([FromBody] SetPriorityRequest request) {
            // Unexpected exceptions are logged and answered with the generic SET_PRIORITY_ERROR
            // message.
            try {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                if (request?.ItemIds == null || request.ItemIds.Length == 0) {
                    return Error("NO_ITEMS", "No items specified");
                }
                // Priority must be between 1 and 10 inclusive, so 0 or 11 returns INVALID_PRIORITY
                // before any item is loaded.
                if (request.Priority < 1 || request.Priority > 10) {
                    return Error("INVALID_PRIORITY", "Priority out of range");
                }

                // Approval settings are read once and used for the check-out rule on every item.
                var settings = new ApprovalProcessSettings();
                int success = 0;
                var failedIds = new List<string>();
                bool isAdmin = currentUser.IsAdministrator();
                // The memo admits a document when the user's permissions for its doc type allow
                // approval process assignment.
                var permissions = new BulkDocTypePermissionMemo(currentUser.Id.Value, p => p.AllowApprovalProcessAssign.GetValueOrDefault());
                // Non-admins get the set of document ids that pass the limiting-field rules for
                // these items. Administrators get null, which turns that check off below.
                HashSet<Guid> allowedLimitingDocumentIds = isAdmin ? null : GetLimitingFieldAllowedApprovalDocumentIds(currentUser, request.ItemIds);

                foreach (var itemIdStr in request.ItemIds) {
                    try {
                        Guid itemId;
                        if (!Guid.TryParse(itemIdStr, out itemId)) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        var step = new ApprovalProcessStep();
                        if (!step.LoadByPrimaryKey(itemId)) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        // Bound at the step's OWN process so a foreign item id cannot resolve in
                        // the process whose current step this user legitimately holds.
                        var current = new ApprovalProcessStep();
                        // Only the step that is current in its process can be reprioritized.
                        // Earlier or later steps fail here.
                        current.LoadCurrentStepInProcess(step.ApprovalProcessId.Value, step.DocumentId.Value);
                        if (current.Id != step.Id) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        Document document = step.UpToDocumentByDocumentId;
                        if (document == null) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        // For non-admins, a document without an id or outside the allowed set
                        // fails.
                        if (allowedLimitingDocumentIds != null
                            && (!document.Id.HasValue || !allowedLimitingDocumentIds.Contains(document.Id.Value))) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        // Unlike the expiration endpoint, administrators are not exempt here;
                        // every user must pass the memo check.
                        if (!permissions.Allows(document.DocTypeId.Value, document.CreatedByUserId)) {
                            failedIds.Add(itemIdStr);
                            continue;
                        }
                        // When check-out is enabled and checked-out documents are hidden, the item
                        // fails if the first check-out entry belongs to another user.
                        if (settings.AllowCheckOut && settings.HideWhenCheckedOut) {
                            var checkedOut = document.DocumentCheckedOutCollectionByDocumentId;
                            if (checkedOut.Count > 0 && checkedOut[0].UserId != currentUser.Id.Value) {
                                failedIds.Add(itemIdStr);
                                continue;
                            }
                        }
                        // Priority is assigned only after every check above has passed. An
                        // exception here is caught and recorded as a failure.
                        ApprovalProcessStep.AssignPriority(currentUser, step, request.Priority, false);
                        success++;
                    } catch {
                        failedIds.Add(itemIdStr);
                    }
                }

                // The message counts successes against all submitted ids, parsed or not.
                var result = new BulkActionResult {
                    SuccessCount = success,
                    FailedCount = failedIds.Count,
                    FailedIds = failedIds.ToArray(),
                    Message = $"Updated priority for {success} of {request.ItemIds.Length} items"
                };
                return Success(result);
            } catch (Exception ex) {
                LogException(ex);
                return Error("SET_PRIORITY_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SET_PRIORITY_ERROR"));
            }
        }
    }
}
