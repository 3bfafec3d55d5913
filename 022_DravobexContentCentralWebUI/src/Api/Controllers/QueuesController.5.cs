/*
 * Exposes HTTP endpoints for acting on approval, work-queue and coding-queue items, either in bulk
 * or one item at a time. Every endpoint first resolves the current user and stops with an
 * unauthorized result when there is none. The bulk endpoints then check each submitted ID on its
 * own: parse it, load the row, check the user's rights, and act. Per-item failures are collected
 * instead of aborting the batch, and the totals come back in a BulkActionResult. Unexpected errors
 * are logged and mapped to an error code, so the client sees a generic message rather than
 * exception details, except on rename.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.IO;
using Group = Dravobex.ContentCentral.BusinessObjects.Group;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// API Controller for Queue operations (approval bulk actions).
    /// </summary>
    public partial class QueuesController : ReactApiController
    {
        #region Bulk Actions

        /// <summary>
        /// Performs a bulk reject on multiple approval items.
        /// Processes items one at a time with proper validation.
        /// </summary>
        [HttpPost]
        [Route("approval/bulk/reject")]
        public IHttpActionResult BulkReject([FromBody] BulkActionRequest request)
        {
            // The outer try only catches errors outside the per-item loop, such as settings or
            // user lookup failures; item-level exceptions are absorbed inside the loop.
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // An empty or missing list is rejected before any PIN or comment validation runs,
                // so a PIN is never checked for an empty batch.
                if (request?.ItemIds == null || request.ItemIds.Length == 0)
                    return Error("NO_ITEMS", "No items specified", HttpStatusCode.BadRequest);

                // Check if PIN is required and validate
                var settings = new ApprovalProcessSettings();
                // The PIN is checked once for the whole batch, not per item. When the PIN
                // requirement is on but PINLength is zero, the whole block is skipped and no PIN
                // is asked for.
                if (settings.RequirePINForApproval && settings.PINLength > 0)
                {
                    if (string.IsNullOrEmpty(request?.Pin))
                        return Error("PIN_REQUIRED", "PIN is required for bulk rejection", HttpStatusCode.BadRequest);

                    // The submitted PIN is hashed and compared with the stored value on the user,
                    // so the plain PIN is never compared directly.
                    string hashedPin = SHA1.GetHash(request.Pin);
                    if (user.Pin != hashedPin)
                        return Error("PIN_INVALID", "Incorrect PIN", HttpStatusCode.BadRequest);

                    // Written only after the PIN has matched, so a failed PIN attempt produces an
                    // error response but no Security log entry.
                    LogHelper.Log("PIN Bulk Rejection made by " + user.UserName + " for " + request.ItemIds.Length + " items", System.Diagnostics.TraceEventType.Information, "Security");
                }

                // A missing Comments value becomes an empty string, so the regex below never sees
                // null.
                string comments = request?.Comments ?? "";

                // Validate comments if provided
                Regex notesRegEx = new Regex(@"^[\P{Cc}\n\r]{0,250}$");
                // The pattern accepts up to 250 characters that are not control characters, plus
                // CR and LF. For example, a note with a tab fails because a tab is a control
                // character, while a two-line note of 40 characters passes. The empty string
                // passes here, which is why the whitespace check follows as a separate step.
                if (!notesRegEx.Match(comments).Success)
                    return Error("NOTE_INVALID", "Note must contain only printable characters and be 250 characters or less", HttpStatusCode.BadRequest);

                // Runs after the format check, so a 300-character note reports NOTE_INVALID, not
                // COMMENTS_REQUIRED.
                if (string.IsNullOrWhiteSpace(comments))
                    return Error("COMMENTS_REQUIRED", "Comments are required for rejection", HttpStatusCode.BadRequest);

                // Each pass of the loop either adds exactly one entry to failedIds or increments
                // successCount. The two totals therefore always add up to ItemIds.Length.
                int successCount = 0;
                var failedIds = new List<string>();

                // Duplicate IDs in the request are not collapsed; each occurrence goes through
                // every check and counts separately.
                foreach (string itemIdStr in request.ItemIds)
                {
                    try
                    {
                        // Failures are recorded with the raw string as sent, so the client can
                        // match them against its own list even when the value is not a GUID.
                        if (!Guid.TryParse(itemIdStr, out Guid itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        ApprovalProcessStep step = new ApprovalProcessStep();
                        if (!step.LoadByPrimaryKey(itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // Verify this is the current step
                        ApprovalProcessStep currentCheck = new ApprovalProcessStep();
                        // The casts throw if the step has no process or document ID. That
                        // exception lands in the per-item catch and the item counts as failed.
                        currentCheck.LoadCurrentStepInProcess((Guid)step.ApprovalProcessId, (Guid)step.DocumentId);
                        // Only the step that is currently active for this process and document may
                        // be rejected; a stale or already-passed step fails here.
                        if (currentCheck.Id != step.Id)
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // Permission check: the user must hold a voting option on the current step.
                        if (!UserCanActOnApprovalStep(user, step))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // The user may vote only once on a step
                        if (step.HasUserAlreadyVoted(user.Id.Value))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // This check receives the step's parent approval process, so whether a
                        // reject is allowed can depend on the process as well as the step.
                        if (!IsFirstStageRejectAllowed(user, step, step.UpToApprovalProcessByApprovalProcessId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // Reject the item
                        step.Reject(comments, null, user, false, BusinessObjects.Licensing.ContentCentralEdition.Standard, false, settings);
                        successCount++;
                    }
                    catch
                    {
                        // The exception is swallowed without logging; the item only shows up in
                        // FailedIds.
                        failedIds.Add(itemIdStr);
                    }
                }

                // Example: 5 IDs with 3 rejected gives SuccessCount 3, FailedCount 2 and Message
                // "Rejected 3 of 5 items".
                var response = new BulkActionResult
                {
                    SuccessCount = successCount,
                    FailedCount = failedIds.Count,
                    FailedIds = failedIds.ToArray(),
                    Message = $"Rejected {successCount} of {request.ItemIds.Length} items"
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client receives only the generic message for this code; the exception detail
                // goes to the log.
                return Error("BULK_REJECT_ERROR", ErrorCodes.GenericMessageFor("BULK_REJECT_ERROR"));
            }
        }

        /// <summary>
        /// Performs a bulk complete (remove from work queue) on multiple work queue items.
        /// </summary>
        [HttpPost]
        [Route("work/bulk/complete")]
        public IHttpActionResult BulkCompleteWork([FromBody] BulkActionRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // No PIN or comment is required for completing work items, unlike the reject
                // endpoint.
                if (request?.ItemIds == null || request.ItemIds.Length == 0)
                    return Error("NO_ITEMS", "No items specified", HttpStatusCode.BadRequest);

                int successCount = 0;
                var failedIds = new List<string>();

                foreach (string itemIdStr in request.ItemIds)
                {
                    try
                    {
                        // The IDs here are work-queue row keys; a document ID would fail to load
                        // and be reported as failed.
                        if (!Guid.TryParse(itemIdStr, out Guid itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // This is a work queue item ID (not document ID)
                        WorkQueueDocument wqDoc = new WorkQueueDocument();
                        // A missing row is reported as failed rather than as an error for the
                        // whole request.
                        if (!wqDoc.LoadByPrimaryKey(itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // Permission check: the user must own this work queue item.
                        if (!UserOwnsWorkQueueItem(user, wqDoc))
                        {
                            // An item that fails the ownership check is skipped silently into
                            // FailedIds, with no separate permission message.
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // Remove from user's queue (complete)
                        WorkQueueDocument.RemoveFromUser(
                            (Guid)wqDoc.DocumentId,
                            (Guid)user.Id,
                            (Guid)user.Id,
                            false
                        );
                        // Removal is keyed by the row's document ID and the current user, who is
                        // passed as both of the first two GUID arguments.
                        successCount++;
                    }
                    catch
                    {
                        // Covers exceptions from loading, the ownership check and the removal,
                        // including a null DocumentId cast.
                        failedIds.Add(itemIdStr);
                    }
                }

                // Example: 4 IDs of which 1 does not parse gives "Completed 3 of 4 items" only if
                // the other three all succeed.
                var response = new BulkActionResult
                {
                    SuccessCount = successCount,
                    FailedCount = failedIds.Count,
                    FailedIds = failedIds.ToArray(),
                    Message = $"Completed {successCount} of {request.ItemIds.Length} items"
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The outer catch is reached only for failures outside the item loop.
                return Error("BULK_COMPLETE_ERROR", ErrorCodes.GenericMessageFor("BULK_COMPLETE_ERROR"));
            }
        }

        /// <summary>
        /// Removes multiple work queue items.
        /// Items assigned to the current user are removed from that user; any other item
        /// requires administrator rights or document type / work queue admin permission.
        /// </summary>
        [HttpPost]
        [Route("work/bulk/remove")]
        public IHttpActionResult BulkRemoveWorkItems([FromBody] BulkActionRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (request?.ItemIds == null || request.ItemIds.Length == 0)
                    return Error("NO_ITEMS", "No items specified", HttpStatusCode.BadRequest);

                int successCount = 0;
                var failedIds = new List<string>();
                // Administrator status is read once per request and reused for every item in the
                // loop.
                bool isAdmin = user.IsAdministrator();
                // The predicate grants removal when the permission allows either doc-type admin or
                // work-queue admin; GetValueOrDefault treats an unset flag as false. The memo is
                // built once, outside the loop, and consulted per item with the document's type
                // and creator.
                var permissionMemo = new BulkDocTypePermissionMemo(
                    user.Id.Value,
                    p => p.AllowDocTypeAdmin.GetValueOrDefault() || p.AllowWorkQueueAdmin.GetValueOrDefault());

                foreach (string itemIdStr in request.ItemIds)
                {
                    try
                    {
                        if (!Guid.TryParse(itemIdStr, out Guid itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        WorkQueueDocument wqDoc = new WorkQueueDocument();
                        if (!wqDoc.LoadByPrimaryKey(itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // Reading .Value throws when DocumentId is null; the per-item catch then
                        // records the item as failed.
                        Guid documentId = wqDoc.DocumentId.Value;
                        // Only rows assigned directly to this user count as owned. Rows assigned
                        // to a group have a null UserId and always take the administrative path.
                        bool ownsItem = wqDoc.UserId.HasValue && wqDoc.UserId.Value == user.Id.Value;
                        if (ownsItem)
                        {
                            // Owned rows are removed without any permission lookup and without the
                            // administrator version note.
                            WorkQueueDocument.RemoveFromUser(documentId, user.Id.Value, user.Id.Value, false);
                        }
                        else
                        {
                            Document document = wqDoc.UpToDocumentByDocumentId;
                            // Without a loaded document there is no doc type to check permissions
                            // against, so the item fails.
                            if (document == null)
                            {
                                failedIds.Add(itemIdStr);
                                continue;
                            }

                            // Because isAdmin short-circuits the condition, administrators never
                            // consult the permission memo.
                            if (!isAdmin && !permissionMemo.Allows(document.DocTypeId.Value, document.CreatedByUserId))
                            {
                                failedIds.Add(itemIdStr);
                                continue;
                            }

                            // Uses the helper below, which deletes the row directly and records
                            // who it was removed from.
                            RemoveAdminWorkQueueItem(wqDoc, document, user);
                        }
                        // Reached by both the owned path and the administrative path, so
                        // SuccessCount does not distinguish between them.
                        successCount++;
                    }
                    catch
                    {
                        failedIds.Add(itemIdStr);
                    }
                }

                var response = new BulkActionResult
                {
                    SuccessCount = successCount,
                    FailedCount = failedIds.Count,
                    FailedIds = failedIds.ToArray(),
                    Message = $"Removed {successCount} of {request.ItemIds.Length} items"
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Only errors outside the loop reach this generic response.
                return Error("BULK_REMOVE_WORK_ERROR", ErrorCodes.GenericMessageFor("BULK_REMOVE_WORK_ERROR"));
            }
        }

        /// <summary>
        /// Removes and deletes a WorkQueueDocument row on behalf of an administrator,
        /// adds a version event to the document and creates the departure workflow event.
        /// </summary>
        internal static void RemoveAdminWorkQueueItem(WorkQueueDocument item, Document document, User actingUser)
        {
            // The assignment fields are read before the row is deleted, so they stay available for
            // the version message and the departure event.
            Guid documentId = (Guid)item.DocumentId;
            Guid? originalUserId  = item.UserId;
            Guid? originalGroupId = item.GroupId;

            // The row is deleted and saved first; the version record and workflow event below
            // describe a removal that has already been persisted.
            item.MarkAsDeleted();
            item.Save();

            // The passed document is reloaded by ID before a version is added. If it cannot be
            // loaded, no version is written, but the departure event below is still created.
            if (document.LoadByPrimaryKey(documentId))
            {
                DocumentVersion removeVersion = document.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.WorkQueueRemove, false);
                string msg = "";
                // A user assignment takes precedence over a group assignment when composing the
                // message.
                if (originalUserId != null)
                {
                    User origUser = new User();
                    origUser.LoadByPrimaryKey(originalUserId.Value);
                    msg = String.Format(Resources.wq_DocumentRemovedFromUserFormat, origUser.DomainUserName);
                }
                else if (originalGroupId != null)
                {
                    Group origGroup = new Group();
                    origGroup.LoadByPrimaryKey(originalGroupId.Value);
                    msg = String.Format(Resources.wq_DocumentRemovedFromGroupFormat, origGroup.Name);
                }
                // When the row had neither a user nor a group, msg is still empty here, so the
                // stored text starts with a space followed by the administrator note.
                msg += " " + Resources.wq_ActionPerformedByAdministrator;
                // The message is stored as XML details on the new version, which must be saved
                // afterwards for the details to persist.
                removeVersion.XmlKeyValuePairs = WorkQueueDocument.DetailsToXml(msg);
                removeVersion.Save();
            }

            // Always runs after the row is deleted. It receives the original user and group so the
            // event records where the item departed from, plus the acting user's ID.
            WorkQueueDocument.CreateDepartureWorkflowEvent(documentId, originalUserId, originalGroupId, actingUser.Id.Value);
        }

        #endregion

        #region Coding Queue Actions

        /// <summary>
        /// Deletes multiple coding queue (PostScanDocument) items in one request,
        /// authorizing each row via UserCanDeleteCodingItem and the document type's
        /// delete permission.
        /// </summary>
        [HttpPost]
        [Route("coding/bulk/delete")]
        public IHttpActionResult BulkDeleteCodingItems([FromBody] BulkActionRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (request?.ItemIds == null || request.ItemIds.Length == 0)
                    return Error("NO_ITEMS", "No items specified", HttpStatusCode.BadRequest);

                int successCount = 0;
                var failedIds = new List<string>();
                // Permission failures are kept apart from other failures so the response message
                // can report how many items were skipped for lack of rights.
                var permErrorIds = new List<string>();
                // A cache shared by every item in the batch, keyed by GUID, is passed to the
                // authorization check so it can reuse results across items. The single-item
                // endpoints pass null instead.
                var docTypeLoginCache = new Dictionary<Guid, bool>();

                foreach (string itemIdStr in request.ItemIds)
                {
                    try
                    {
                        if (!Guid.TryParse(itemIdStr, out Guid itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        PostScanDocument pSDoc = new PostScanDocument();
                        if (!pSDoc.LoadByPrimaryKey(itemId))
                        {
                            failedIds.Add(itemIdStr);
                            continue;
                        }

                        // The first of two gates: general access to the coding item. The document
                        // type's delete flag is checked separately below.
                        if (!UserCanDeleteCodingItem(user, pSDoc, docTypeLoginCache))
                        {
                            permErrorIds.Add(itemIdStr);
                            continue;
                        }

                        // The item ID is passed along with the doc type and user, so the
                        // permission result can be specific to this item.
                        DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(
                            pSDoc.DocTypeId.Value,
                            user.Id.Value,
                            null,
                            itemId);
                        // A null AllowDocDelete counts as denied, because only an explicit true
                        // passes.
                        if (permission.AllowDocDelete != true)
                        {
                            permErrorIds.Add(itemIdStr);
                            continue;
                        }

                        // Marking the item deleted has no effect until Save runs.
                        pSDoc.MarkAsDeleted();
                        pSDoc.Save();
                        successCount++;
                    }
                    catch
                    {
                        failedIds.Add(itemIdStr);
                    }
                }

                // Parse, load and exception failures come first, then permission failures, so
                // FailedIds does not follow request order.
                var failedAll = failedIds.Concat(permErrorIds).ToList();
                // Example: 5 IDs with 2 deleted, 1 invalid and 2 denied gives FailedCount 3 and a
                // message saying 2 of 5 were deleted with 2 skipped.
                var response = new BulkActionResult
                {
                    SuccessCount = successCount,
                    FailedCount = failedAll.Count,
                    FailedIds = failedAll.ToArray(),
                    Message = permErrorIds.Count > 0
                        ? $"Deleted {successCount} of {request.ItemIds.Length} coding queue items ({permErrorIds.Count} skipped — you do not have permission to delete them)"
                        : $"Deleted {successCount} of {request.ItemIds.Length} coding queue items"
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("BULK_DELETE_CODING_ERROR", ErrorCodes.GenericMessageFor("BULK_DELETE_CODING_ERROR"));
            }
        }

        /// <summary>
        /// Gets a single coding queue item's details for the coding modal.
        /// The item must pass the same authorization check used for deletion.
        /// </summary>
        [HttpGet]
        [Route("coding/{itemId}")]
        public IHttpActionResult GetCodingQueueItem(string itemId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(itemId, out Guid itemGuid))
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);

                PostScanDocument pSDoc = new PostScanDocument();
                // A missing item returns HTTP 400 with code NOT_FOUND, not 404.
                if (!pSDoc.LoadByPrimaryKey(itemGuid))
                    return Error("NOT_FOUND", "Coding queue item not found", HttpStatusCode.BadRequest);

                // Viewing uses the same check as deletion, with no batch cache.
                if (!UserCanDeleteCodingItem(user, pSDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                // The detail payload is built only after authorization has passed.
                return Success(BuildCodingQueueItemDetail(pSDoc));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GET_CODING_ITEM_ERROR", ErrorCodes.GenericMessageFor("GET_CODING_ITEM_ERROR"));
            }
        }

        /// <summary>
        /// Renames a single coding queue item in place.
        /// The item must be visible to the user in the coding queue, or the user must
        /// administer coding queue document types. The new filename is built through
        /// PathUtility.SubstituteInvalidFileNameChars and keeps the original extension
        /// before handing off to PostScanDocument.Update.
        /// </summary>
        [HttpPost]
        [Route("coding/{itemId}/rename")]
        public IHttpActionResult RenameCodingQueueItem(string itemId, [FromBody] RenameCodingItemRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // A name of only whitespace is rejected here, before the ID is even parsed.
                if (request == null || string.IsNullOrWhiteSpace(request.NewName))
                    return Error("INVALID_REQUEST", "New name is required", HttpStatusCode.BadRequest);

                if (!Guid.TryParse(itemId, out Guid itemGuid))
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);

                PostScanDocument pSDoc = new PostScanDocument();
                if (!pSDoc.LoadByPrimaryKey(itemGuid))
                    return Error("NOT_FOUND", "Coding queue item not found", HttpStatusCode.BadRequest);

                PostScanDocumentCollection augmentedInfo = new PostScanDocumentCollection();
                // Runs the user's coding-queue query scoped to this single item. An empty result
                // means the item is not among those the user can see.
                augmentedInfo.LoadByUserPaged(
                    user.Id.Value,
                    itemGuid,
                    1, 1,
                    DocTypeFieldDataType.Text,
                    new PostScanDocument().es.Source,
                    "CreatedUtc",
                    null,
                    false,
                    null, null);

                if (augmentedInfo.Count == 0)
                {
                    // The fallback allows the rename when the user administers any doc types for
                    // coding-queue items. It is not tied to this item's doc type.
                    if (!new DocTypeCollection().LoadByAdminPSDs(user.Id.Value, null))
                        return Error("PERMISSION_DENIED", "You do not have permission to rename this item", HttpStatusCode.BadRequest);
                }

                string sanitized = request.NewName.Trim();
                // Invalid filename characters become underscores, so "a/b" becomes "a_b"; trimming
                // happens first so surrounding spaces never reach the filename.
                sanitized = PathUtility.SubstituteInvalidFileNameChars(sanitized, "_");

                // Guards against a name that ends up empty after trimming and substitution.
                if (string.IsNullOrEmpty(sanitized))
                    return Error("INVALID_REQUEST", "Please enter a valid name", HttpStatusCode.BadRequest);

                // GetExtension includes the dot, for example ".pdf". ChangeExtension then replaces
                // whatever extension the typed name had: "invoice.txt" becomes "invoice.pdf",
                // "report" becomes "report.pdf", and "my.report" becomes "my.pdf".
                string extension = Path.GetExtension(pSDoc.DocumentPath);
                // When the stored file has no extension, the typed name is kept as entered,
                // including any extension the user supplied.
                if (!string.IsNullOrEmpty(extension))
                    sanitized = Path.ChangeExtension(sanitized, extension);

                Guid docTypeId = pSDoc.DocTypeId.Value;
                // The same doc type ID is passed twice, so only the path changes. The new path
                // stays in the original directory.
                pSDoc.Update(docTypeId, docTypeId, Path.Combine(FilePath.GetDirectory(pSDoc.DocumentPath), sanitized));

                // The final name is returned so the client can show exactly what was stored,
                // including substitutions and the forced extension.
                return Success(new ApiResponse<string>(sanitized));
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Unlike the other endpoints, the exception message itself is returned to the
                // client with status 400.
                return Error("RENAME_CODING_ITEM_ERROR", ex.Message, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets a single coding queue item's thumbnail as a binary image response.
        /// Falls back to a generic thumbnail image when the PostScanDocumentThumbnail
        /// row or file is missing.
        /// </summary>
        [HttpGet]
        [Route("coding/{itemId}/thumbnail")]
        public HttpResponseMessage GetCodingQueueThumbnail(string itemId)
        {
            try
            {
                // This endpoint returns raw HttpResponseMessage objects, so every error is a bare
                // status code with no JSON error body.
                User user = GetCurrentUser();
                if (user == null)
                {
                    var unauthorized = new HttpResponseMessage(HttpStatusCode.Unauthorized);
                    return unauthorized;
                }

                if (!Guid.TryParse(itemId, out Guid itemGuid))
                {
                    var badRequest = new HttpResponseMessage(HttpStatusCode.BadRequest);
                    return badRequest;
                }

                PostScanDocument pSDoc = new PostScanDocument();
                if (!pSDoc.LoadByPrimaryKey(itemGuid))
                {
                    var notFound = new HttpResponseMessage(HttpStatusCode.NotFound);
                    return notFound;
                }

                // Thumbnail access uses the same authorization check as deletion.
                if (!UserCanDeleteCodingItem(user, pSDoc, null))
                {
                    var forbidden = new HttpResponseMessage(HttpStatusCode.Forbidden);
                    return forbidden;
                }

                string tnPath = null;
                // Any failure reading the thumbnail row is ignored, and the request falls through
                // to the generic image.
                try { tnPath = pSDoc.PostScanDocumentThumbnail?.ThumbnailPath; } catch { }

                var response = new HttpResponseMessage(HttpStatusCode.OK);
                // A thumbnail path that is recorded but whose file is missing on disk also leads
                // to the fallback.
                if (!string.IsNullOrEmpty(tnPath) && File.Exists(tnPath))
                {
                    byte[] data = File.ReadAllBytes(tnPath);
                    response.Content = new ByteArrayContent(data);
                    // The stored thumbnail is always labeled JPEG, whatever the file's actual
                    // format.
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                }
                else
                {
                    // The fallback path is resolved against the web application root.
                    string fallbackPath = HttpContext.Current.Server.MapPath("~/images/genericThumbnail.png");
                    // Only when both the item thumbnail and the generic image are missing does the
                    // client get 404.
                    if (!File.Exists(fallbackPath))
                    {
                        var notFound = new HttpResponseMessage(HttpStatusCode.NotFound);
                        return notFound;
                    }
                    byte[] data = File.ReadAllBytes(fallbackPath);
                    response.Content = new ByteArrayContent(data);
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/png");
                }

                // Private caching for one hour lets the browser reuse the image, while shared
                // caches must not store it, since access depends on the user.
                response.Headers.CacheControl = new CacheControlHeaderValue
                {
                    Private = true,
                    MaxAge = TimeSpan.FromHours(1)
                };
                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Errors are logged and returned as an empty 500 response.
                var error = new HttpResponseMessage(HttpStatusCode.InternalServerError);
                return error;
            }
        }

        /// <summary>
        /// Catalog and document type options used to populate the coding modal's
        /// Categorize dropdowns.
        /// </summary>
        [HttpGet]
        [Route("coding/{itemId}/metadata-options")]
        public IHttpActionResult GetCodingMetadataOptions(string itemId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(itemId, out Guid itemGuid))
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);

                PostScanDocument pSDoc = new PostScanDocument();
                if (!pSDoc.LoadByPrimaryKey(itemGuid))
                    return Error("NOT_FOUND", "Coding queue item not found", HttpStatusCode.BadRequest);

                // The options are only returned after the same authorization check used for
                // deletion.
                if (!UserCanDeleteCodingItem(user, pSDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                DocType selectedDocType = pSDoc.UpToDocTypeByDocTypeId;
                // Both the type's ID and its catalog ID must be set, because both are needed below
                // to select the current values in the dropdowns.
                if (selectedDocType == null || selectedDocType.Id == null || selectedDocType.CatalogId == null)
                    return Error("DOCTYPE_NOT_FOUND", "Document type not found", HttpStatusCode.BadRequest);

                // The catalog options take the nullable catalog ID, while the doc type options
                // take unwrapped values; the null check above makes the .Value calls safe.
                var catalogs = GetCodingCatalogOptions(user, selectedDocType.CatalogId);
                var docTypes = GetCodingDocTypeOptions(user, selectedDocType.CatalogId.Value, selectedDocType.Id.Value);

                // IDs are sent as strings in Guid's default hyphenated format, so the client can
                // compare them with the option values directly.
                return Success(new CodingMetadataOptionsDto
                {
                    SelectedCatalogId = selectedDocType.CatalogId.Value.ToString(),
                    SelectedDocTypeId = selectedDocType.Id.Value.ToString(),
                    Catalogs = catalogs.ToArray(),
                    DocTypes = docTypes.ToArray()
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GET_CODING_METADATA_OPTIONS_ERROR", ErrorCodes.GenericMessageFor("GET_CODING_METADATA_OPTIONS_ERROR"));
            }
        }

        #endregion
    }
}
