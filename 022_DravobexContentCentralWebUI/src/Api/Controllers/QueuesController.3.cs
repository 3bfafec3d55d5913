/*
 * Handles POST actions on queue items: approving or rejecting an approval step, completing a work
 * queue item, and submitting signatures. Every action first resolves the current user and parses
 * the route id as a Guid, then checks that the user may act before calling a business-object
 * method and wrapping the result in Success or Error. Approve and reject run the same gate in
 * order: the step must exist and still be current for its process and document, the user must be
 * allowed on it, the user must not have voted yet, and, when PIN approval is configured, the
 * hashed PIN must match. Unexpected exceptions are logged and answered with a generic coded
 * message, while the known submission exception types carry their own code back to the caller.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Signatures;
using Dravobex.NetExt.Security.Cryptography;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Approve an approval item
        /// </summary>
        [Route("approval/{itemId}/approve")]
        [HttpPost]
        public IHttpActionResult ApproveItem(string itemId, [FromBody] ApproveRejectRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                // A null user returns 401 before the id is parsed, so an unauthenticated caller
                // never gets an id-format or not-found response.
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Parse and validate itemId
                if (!Guid.TryParse(itemId, out var approvalProcessStepId))
                {
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);
                }

                var originalApprovalProcessStep = new ApprovalProcessStep();
                // A missing step is answered with the NOT_FOUND code but HTTP 400, not 404.
                if (!originalApprovalProcessStep.LoadByPrimaryKey(approvalProcessStepId))
                {
                    return Error("NOT_FOUND", "Approval item not found", HttpStatusCode.BadRequest);
                }

                var currentApprovalProcessStep = new ApprovalProcessStep();
                // Loads the step that is current for the same process and document. Comparing its
                // Id with the requested step rejects votes on a step the process has already moved
                // past.
                currentApprovalProcessStep.LoadCurrentStepInProcess(
                    originalApprovalProcessStep.ApprovalProcessId.Value,
                    originalApprovalProcessStep.DocumentId.Value);

                if (currentApprovalProcessStep.Id.Value != originalApprovalProcessStep.Id.Value)
                {
                    return Error("STEP_NOT_CURRENT", "This approval step is no longer current", HttpStatusCode.BadRequest);
                }

                // Authorization runs after the currency check, so a non-current step reports
                // STEP_NOT_CURRENT even to a user who could not act on it.
                if (!UserCanActOnApprovalStep(user, originalApprovalProcessStep))
                {
                    return ForbiddenError("You are not authorized to act on this approval step");
                }

                // Each user gets one vote per step. A repeat vote gets 409 Conflict rather than
                // 400.
                if (originalApprovalProcessStep.HasUserAlreadyVoted(user.Id.Value))
                {
                    return Error("ALREADY_VOTED",
                        "You have already voted on this item and your vote can't be changed.",
                        HttpStatusCode.Conflict);
                }

                // Check if PIN is required
                var settings = new ApprovalProcessSettings();
                // The PIN is enforced only when RequirePINForApproval is set and PINLength is
                // positive. A PINLength of 0 turns the check off even with the flag set.
                if (settings.RequirePINForApproval && settings.PINLength > 0)
                {
                    // The null-conditional handles a missing request body, which is reported as
                    // PIN_REQUIRED rather than throwing.
                    if (string.IsNullOrEmpty(request?.Pin))
                    {
                        return Error("PIN_REQUIRED", "PIN is required for approval", HttpStatusCode.BadRequest);
                    }

                    // The submitted PIN is hashed with SHA1.GetHash and compared with user.Pin by
                    // plain inequality. The stored value must therefore be in the same hashed form
                    // for any PIN to match.
                    var pinHash = SHA1.GetHash(request.Pin);
                    if (user.Pin != pinHash)
                    {
                        return Error("PIN_INVALID", "Incorrect PIN", HttpStatusCode.BadRequest);
                    }
                    // This security log entry is written once the PIN matches, before note
                    // validation and the Approve call. An entry can therefore exist for an
                    // approval that then fails validation.
                    LogHelper.Log("PIN Approval made by " + user.UserName + " for ApprovalProcessStep " + originalApprovalProcessStep.Id.Value.ToString(), System.Diagnostics.TraceEventType.Information, "Security");
                }

                // Process single user selection
                Guid? singleUserId = null;
                var nextApprovalProcessMember = new ApprovalProcessMember();
                // Looks up the process member after the position of this step's member. A user
                // choice is demanded only when that next member is a Group routed as Single. In
                // every other case, including no next member, singleUserId stays null.
                if (nextApprovalProcessMember.LoadNextMember(originalApprovalProcessStep.ApprovalProcessId.Value,
                    originalApprovalProcessStep.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value)
                    && nextApprovalProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group
                    && nextApprovalProcessMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                {
                    if (string.IsNullOrEmpty(request?.SingleUserId))
                    {
                        return Error("SINGLE_USER_REQUIRED",
                        "You must select a user for the next approval stage", HttpStatusCode.BadRequest);
                    }

                    // A present but malformed SingleUserId, for example "abc", stops here with
                    // INVALID_USER_ID before any user lookup.
                    if (!Guid.TryParse(request.SingleUserId, out var parsedUserId))
                    {
                        return Error("INVALID_USER_ID",
                        "Invalid user ID format", HttpStatusCode.BadRequest);
                    }

                    var selectedUser = new User();
                    // The chosen id must resolve to an existing User before it is passed to
                    // Approve as the next-stage recipient.
                    if (!selectedUser.LoadByPrimaryKey(parsedUserId))
                    {
                        return Error("USER_NOT_FOUND",
                        "Selected user cannot be loaded", HttpStatusCode.BadRequest);
                    }

                    singleUserId = parsedUserId;
                }

                // Validate comments
                var noteFromDropdown = request?.Comments ?? "";
                // The pattern accepts any character outside the Unicode Cc control category, plus
                // CR and LF explicitly, from 0 to 250 of them. "OK\r\nThanks" passes, a tab fails,
                // and a 251-character note fails. An empty note matches the {0} case.
                var rx = new Regex("^[\\P{Cc}\\n\\r]{0,250}$");
                if (!rx.Match(noteFromDropdown).Success)
                {
                    return Error("NOTE_INVALID",
                        "Note must contain only printable characters and be 250 characters or less",
                        HttpStatusCode.BadRequest);
                }

                // Check RequireNote setting
                if (originalApprovalProcessStep.UpToApprovalProcessByApprovalProcessId.RequireNote.Value &&
                    string.IsNullOrEmpty(noteFromDropdown))
                {
                    // RequireNote is read through the step's related process here, and
                    // IsNullOrEmpty lets a note of only spaces satisfy it.
                    return Error("NOTE_REQUIRED",
                        "A note is required for this approval process",
                        HttpStatusCode.BadRequest);
                }

                // Perform approval
                originalApprovalProcessStep.Approve(
                    noteFromDropdown,
                    singleUserId,
                    user,
                    false,
                    ContentCentralEdition.Standard,
                    false,
                    settings);

                // Reached only if Approve returns without throwing. Its errors go to the catch
                // blocks below.
                return Success(new { message = "Item approved successfully" });
            }
            catch (ApprovalSignatureOperationException ex)
            {
                // Approval signature failures return the exception's own code and message, with
                // false as the fourth Error argument, and are not logged.
                return Error(ex.Code, ex.Message, HttpStatusCode.BadRequest, false);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client sees only the generic text for APPROVE_ERROR. Exception detail goes
                // to LogException alone.
                return Error("APPROVE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("APPROVE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Reject an approval item
        /// </summary>
        [Route("approval/{itemId}/reject")]
        [HttpPost]
        public IHttpActionResult RejectItem(string itemId, [FromBody] ApproveRejectRequest request)
        {
            // Mirrors ApproveItem through the PIN check. Unlike approval, it has no next-user
            // selection, loads the process separately for note and first-stage rules, and has no
            // dedicated catch for ApprovalSignatureOperationException.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Parse and validate itemId
                if (!Guid.TryParse(itemId, out var approvalProcessStepId))
                {
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);
                }

                var originalApprovalProcessStep = new ApprovalProcessStep();
                if (!originalApprovalProcessStep.LoadByPrimaryKey(approvalProcessStepId))
                {
                    return Error("NOT_FOUND", "Approval item not found", HttpStatusCode.BadRequest);
                }

                var currentApprovalProcessStep = new ApprovalProcessStep();
                currentApprovalProcessStep.LoadCurrentStepInProcess(
                    originalApprovalProcessStep.ApprovalProcessId.Value,
                    originalApprovalProcessStep.DocumentId.Value);

                if (currentApprovalProcessStep.Id.Value != originalApprovalProcessStep.Id.Value)
                {
                    return Error("STEP_NOT_CURRENT", "This approval step is no longer current", HttpStatusCode.BadRequest);
                }

                if (!UserCanActOnApprovalStep(user, originalApprovalProcessStep))
                {
                    return ForbiddenError("You are not authorized to act on this approval step");
                }

                if (originalApprovalProcessStep.HasUserAlreadyVoted(user.Id.Value))
                {
                    return Error("ALREADY_VOTED", "You have already voted on this item and your vote can't be changed.", HttpStatusCode.Conflict);
                }

                // Load settings for PIN check
                var settings = new ApprovalProcessSettings();

                // Check if PIN is required
                if (settings.RequirePINForApproval && settings.PINLength > 0)
                {
                    if (string.IsNullOrEmpty(request?.Pin))
                    {
                        // Same PIN rule as approval, only the message names rejection.
                        return Error("PIN_REQUIRED", "PIN is required for rejection", HttpStatusCode.BadRequest);
                    }

                    var pinHash = SHA1.GetHash(request.Pin);
                    if (user.Pin != pinHash)
                    {
                        return Error("PIN_INVALID", "Incorrect PIN", HttpStatusCode.BadRequest);
                    }
                    // Logged under the Security category before the note and first-stage checks,
                    // so it can precede a rejection that is then refused.
                    LogHelper.Log("PIN Rejection made by " + user.UserName + " for ApprovalProcessStep " + originalApprovalProcessStep.Id.Value.ToString(), System.Diagnostics.TraceEventType.Information, "Security");
                }

                // Validate comments
                var notesFromUser = request?.Comments ?? "";
                // Same 250-character printable-text rule as ApproveItem.
                var rx = new Regex("^[\\P{Cc}\\n\\r]{0,250}$");
                if (!rx.Match(notesFromUser).Success)
                {
                    return Error("NOTE_INVALID", "Note must contain only printable characters and be 250 characters or less", HttpStatusCode.BadRequest);
                }

                // Check RequireNote setting
                var approvalProcess = new ApprovalProcess();
                approvalProcess.LoadByPrimaryKey(originalApprovalProcessStep.ApprovalProcessId.Value);
                // Uses IsNullOrWhiteSpace, so a note of "   " fails here with COMMENTS_REQUIRED
                // but would pass the approval check.
                if (approvalProcess.RequireNote.Value && string.IsNullOrWhiteSpace(notesFromUser))
                {
                    return Error("COMMENTS_REQUIRED", "Comments are required for rejection", HttpStatusCode.BadRequest);
                }

                // Check AllowFirstStepRejection setting
                if (!IsFirstStageRejectAllowed(user, originalApprovalProcessStep, approvalProcess))
                {
                    // IsFirstStageRejectAllowed decides from the user, step and process. It runs
                    // after the note checks, so a missing note is reported before a first-stage
                    // refusal.
                    return Error("FIRST_REJECTION_NOT_ALLOWED", "Rejection is not allowed at the first approval stage for this process", HttpStatusCode.BadRequest);
                }

                // Perform rejection
                originalApprovalProcessStep.Reject(
                    notesFromUser,
                    null,
                    user,
                    false,
                    ContentCentralEdition.Standard,
                    false,
                    settings,
                    null);

                // Reject was called with null for the next-user argument and the final argument,
                // so rejection never routes to a chosen user.
                return Success(new { message = "Item rejected successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REJECT_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("REJECT_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Mark work item as completed
        /// </summary>
        [Route("work/{itemId}/complete")]
        [HttpPost]
        public IHttpActionResult CompleteWorkItem(string itemId, [FromBody] CompleteWorkRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Parse and validate itemId
                if (!Guid.TryParse(itemId, out var workQueueDocumentId))
                {
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);
                }

                // The route id is a WorkQueueDocument primary key, not a document id.
                var wqDoc = new WorkQueueDocument();
                if (!wqDoc.LoadByPrimaryKey(workQueueDocumentId))
                {
                    return Error("NOT_FOUND", "Work queue item not found", HttpStatusCode.BadRequest);
                }

                // Verify user owns this work item
                if (!UserOwnsWorkQueueItem(user, wqDoc))
                {
                    // Ownership is checked through UserOwnsWorkQueueItem before anything is
                    // changed.
                    return ForbiddenError("You are not authorized to complete this work item");
                }

                // Remove from user's work queue
                WorkQueueDocument.RemoveFromUser(wqDoc.DocumentId.Value, user.Id.Value, user.Id.Value, false);

                // Completing consists only of the RemoveFromUser call above. That call takes the
                // record's DocumentId rather than the work queue id, and the current user's id for
                // both user arguments.
                return Success(new { message = "Work item completed successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("COMPLETE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("COMPLETE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Converts the posted signatures into submission changes, submits them with an
        /// authorization callback, then looks up the user's next pending signing session to return
        /// with the success response.
        /// </summary>
        [Route("signature/{itemId}/sign")]
        [HttpPost]
        public IHttpActionResult SignItem(string itemId, [FromBody] SignRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Parse and validate itemId
                if (!Guid.TryParse(itemId, out var documentSignatureAuditEventId))
                {
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);
                }
                // Checked after the id parse, so a body that fails model binding is reported as
                // INVALID_SIGNATURE rather than a server error.
                if (!ModelState.IsValid)
                {
                    return Error("INVALID_SIGNATURE", "The submitted signatures could not be read.", HttpStatusCode.BadRequest);
                }

                // Null entries map to null changes, and a missing Signatures list leaves changes
                // null. Several fields are renamed: LocationX/LocationY to X/Y, FontFamily to
                // FontName, Text to Value and DependsOnSignatureId to DependsOnId.
                SignatureSubmissionPolicy.Change[] changes = request?.Signatures?.Select(signature => signature == null ? null : new SignatureSubmissionPolicy.Change
                {
                    Id = signature.Id,
                    PageIndex = signature.PageIndex,
                    X = signature.LocationX,
                    Y = signature.LocationY,
                    SignatureType = signature.SignatureType,
                    FontSize = signature.FontSize,
                    FontName = signature.FontFamily,
                    Value = signature.Text,
                    Name = signature.Name,
                    DateFormat = signature.DateFormat,
                    DependsOnId = signature.DependsOnSignatureId
                }).ToArray();
                // A missing or unparseable DocumentVersionId becomes null instead of producing an
                // error.
                Guid? documentVersionId = Guid.TryParse(request?.DocumentVersionId, out var requestedDocumentVersionId) ? requestedDocumentVersionId : (Guid?)null;
                // Submit receives the route id, the optional version id, ContentRevision, the
                // changes and the user, plus a callback taking signatory, session and document. If
                // invoked, the callback can refuse by throwing.
                RegularSignatureSubmissionService.Submit(
                    documentSignatureAuditEventId, documentVersionId, request?.ContentRevision, changes, user,
                    (signatory, session, document) =>
                    {
                        // Both conditions must hold: the user owns the signatory, and the
                        // document-limiting field policy allows this document for its document
                        // type. Otherwise a Forbidden submission exception is thrown.
                        if (!UserOwnsSignatory(user, signatory) || !Dravobex.ContentCentral.BusinessObjects.DocumentLimitingFieldAccessPolicy.AllowsDocument(user, document.Id.Value, document.DocTypeId.Value))
                        {
                            throw new RegularSignatureSubmissionException("FORBIDDEN", "You are not authorized to sign this item", HttpStatusCode.Forbidden);
                        }
                    });
                // Stays null when no later session qualifies, and the response then carries a null
                // nextSignatorySignatureSessionId.
                string signatoryId = null;
                try
                {
                    SignatureSessionSignatoryCollection coll = new();
                    // Loads the user's signatories in unsubmitted sessions, sorted on CreatedUtc,
                    // with 1 and 1 as the paging arguments.
                    coll.LoadForUnsubmittedSessionsByUserPaged(user.Id.Value, null, 1, 1, DocTypeFieldDataType.Date, new SignatureSession().es.Source, "CreatedUtc", null, true, null, null);
                    for (int i = 0; i < coll.Count; i++)
                    {
                        var sig = coll[i];
                        // When the session has a non-zero PredefinedSignatureLocationsSource, the
                        // signatory is skipped unless its signature collection loads. Otherwise it
                        // is taken at once. The first qualifying signatory ends the loop.
                        if (sig.UpToSignatureSessionBySignatureSessionId.PredefinedSignatureLocationsSource != 0)
                        {
                            SignatureSessionSignatorySignatureCollection sigColl = new();
                            if (!sigColl.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(sig.Id.Value, out bool hasMore))
                            {
                                continue;
                            }
                        }
                        signatoryId = sig.Id.Value.ToString();
                        break;
                    }
                }
                catch
                {
                }
                // Any exception in the lookup above is swallowed, so a completed submission still
                // returns success with a null next id.
                return Success(new
                {
                    message = "Item signed successfully",
                    nextSignatorySignatureSessionId = signatoryId
                });
            }
            catch (RegularSignatureSubmissionException signatureSubmissionException)
            {
                // Returns the exception's own status, so a refusal from the callback reaches the
                // client as 403 and not 400.
                return Error(signatureSubmissionException.Code, signatureSubmissionException.Message, signatureSubmissionException.Status);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exceptions other than RegularSignatureSubmissionException are logged and return
                // only the generic SIGN_ERROR text.
                return Error("SIGN_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SIGN_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
