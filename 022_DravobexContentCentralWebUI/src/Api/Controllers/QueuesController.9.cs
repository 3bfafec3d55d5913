/*
 * Serves three queue endpoints of a partial API controller: one completes a post-scan coding item,
 * and two tell the client what a user must supply to act on an approval step. Each endpoint checks
 * in order the current user, the GUID form of the id and that the record loads. The approval
 * endpoints then confirm the step is still current, and every endpoint checks permission last,
 * returning a distinct error code at the first failure. Completing coding validates submitted
 * field values, then writes them and deletes the item inside one database transaction. Both
 * approval endpoints build the next group member's selectable users with the same filtering and
 * naming rules, and any exception is logged and turned into a generic error.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Finishes a coding item by optionally saving submitted field values and then marking the
        /// item deleted. With no body or no field values, it only deletes the item.
        /// </summary>
        [HttpPost]
        [Route("coding/{itemId}/complete")]
        public IHttpActionResult CompleteCoding(string itemId, [FromBody] SubmitCodingRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // The id must parse as a GUID; for example "abc" returns INVALID_ID before any
                // database read.
                if (!Guid.TryParse(itemId, out var itemGuid))
                    return Error("INVALID_ID", "Invalid item ID format");

                var ps = new PostScanDocument();
                if (!ps.LoadByPrimaryKey(itemGuid))
                    return Error("NOT_FOUND", "Coding queue item not found");

                // The permission check is the delete check, since completing the item ends with
                // MarkAsDeleted.
                if (!UserCanDeleteCodingItem(user, ps))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                // A non-empty FieldSelections rejects the whole request before anything is
                // written. A null request or null selections pass, because the lifted comparison
                // of null with 0 is false.
                if (request?.FieldSelections?.Count > 0)
                    return Error(
                        "UNSUPPORTED_SELECTION_ACTION",
                        "Use the coding update or commit action to save multiple selections. No changes were saved.");

                // These values are read before any SetFieldData call. They serve both as the
                // validation baseline and as the comparison base for computing changed values
                // after the save.
                var historicalValues =
                    ps.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
                // DocTypeId.Value throws if the document has no type; the outer catch turns that
                // into COMPLETE_CODING_ERROR.
                var schema = new DocTypeFieldCollection();
                schema.LoadCaptureFieldsInOrder(ps.DocTypeId.Value);
                // Only keys that parse as GUIDs are recorded, and null values become empty
                // strings. Two keys that differ only in letter case parse to the same Guid, so the
                // later one overwrites the earlier.
                var beforeValues = new Dictionary<Guid, string>();
                if (request?.FieldValues != null)
                {
                    foreach (var kvp in request.FieldValues)
                    {
                        if (Guid.TryParse(kvp.Key, out var fieldGuid))
                            beforeValues[fieldGuid] = kvp.Value?.ToString() ?? string.Empty;
                    }

                    // Validation runs against the stored values and the capture-field schema, with
                    // the request's duplicate-acknowledgement flag passed through.
                    var validationErrors =
                        CodingFieldValidator.ValidateFieldValues(
                            request.FieldValues,
                            historicalValues,
                            schema,
                            null,
                            request.AcknowledgeDuplicateValues
                        );
                    // Any validation error returns 400 with the per-field error list before the
                    // transaction opens, so nothing is saved.
                    if (validationErrors.Count > 0)
                        return Content(HttpStatusCode.BadRequest, new
                        {
                            error = new
                            {
                                code = "FIELD_VALIDATION_ERROR",
                                message = "One or more field values failed validation",
                                fields = validationErrors
                            }
                        });
                }

                // Field writes, the first save, choice updates, deletion and the final save all
                // run in this scope. An early return or exception leaves it without reaching
                // Complete.
                using (var transaction = new DatabaseTransactionScope())
                {
                    if (request?.FieldValues != null)
                    {
                        // The unsafe-value check runs before any field is written, so a rejection
                        // returns with no writes made. Null values are passed through as null.
                        var unsafeFieldValueError = RejectUnsafeFieldValues(
                            request.FieldValues.Values.Select(v => v == null ? null : v.ToString())
                        );
                        if (unsafeFieldValueError != null)
                            return unsafeFieldValueError;

                        // Non-GUID keys are skipped here as in the earlier loop; each value is
                        // stored as its string form, with null written as "".
                        foreach (var kvp in request.FieldValues)
                        {
                            if (Guid.TryParse(kvp.Key, out var fieldGuid))
                                ps.SetFieldData(fieldGuid, kvp.Value?.ToString() ?? "");
                        }
                        // This save persists the field data; the item is saved a second time after
                        // it is marked deleted.
                        ps.Save();
                        // Changed values come from comparing the submitted GUID-keyed values with
                        // the pre-save snapshot, using the schema.
                        var changedValues = Helpers.FieldSelectionApi.ChangedLegacyValues(
                            schema,
                            beforeValues,
                            historicalValues
                        );
                        // Field choices are updated from the changed values together with an
                        // effective set built from the historical and changed values.
                        schema.UpdateFieldChoicesForSubmittedValues(
                            changedValues,
                            BuildEffectiveFieldValues(historicalValues, changedValues)
                        );
                    }

                    // Deletion happens whether or not field values were sent.
                    ps.MarkAsDeleted();
                    ps.Save();

                    // Complete is the last step in the scope, so the success response is only
                    // returned after the whole transaction has finished.
                    transaction.Complete();
                }

                return Success(new { message = "Coding completed successfully" });
            }
            catch (Exception ex)
            {
                // Only a generic message for the code is returned; the exception itself goes to
                // the log.
                LogException(ex);
                return Error(
                    "COMPLETE_CODING_ERROR",
                    ErrorCodes.GenericMessageFor("COMPLETE_CODING_ERROR")
                );
            }
        }

        /// <summary>
        /// Lists the users a caller may pick when the next member of the approval process is a
        /// group with Single routing. In every other case it returns RequiresSelection false with
        /// an empty array.
        /// </summary>
        [HttpGet]
        [Route("approval/{itemId}/single-user-options")]
        public IHttpActionResult GetApprovalSingleUserOptions(string itemId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                if (!Guid.TryParse(itemId, out var itemGuid))
                    return Error("INVALID_ID", "Invalid item ID format");

                var step = new ApprovalProcessStep();
                if (!step.LoadByPrimaryKey(itemGuid))
                    return Error("NOT_FOUND", "Approval item not found");

                var currentStep = new ApprovalProcessStep();
                // The current step is looked up by process and document. An id naming an earlier,
                // already passed step returns STEP_NOT_CURRENT.
                currentStep.LoadCurrentStepInProcess(step.ApprovalProcessId.Value, step.DocumentId.Value);
                if (currentStep.Id.Value != step.Id.Value)
                    return Error("STEP_NOT_CURRENT", "This approval step is no longer current");

                if (!UserCanActOnApprovalStep(user, step))
                    return ForbiddenError("You are not authorized to act on this approval step");

                // Without a current member or its position there is no way to find a next member,
                // so no selection is needed.
                var currentMember = step.UpToApprovalProcessMemberByApprovalProcessMemberId;
                if (currentMember?.Position == null)
                {
                    return Success(new SingleUserOptionsResponse
                    {
                        RequiresSelection = false,
                        Options = new SingleUserOptionDto[] { }
                    });
                }

                var nextMember = new ApprovalProcessMember();
                // LoadNextMember searches from the current position; false means there is no later
                // member, for example when this is the last step.
                if (!nextMember.LoadNextMember(step.ApprovalProcessId.Value, currentMember.Position.Value))
                {
                    return Success(new SingleUserOptionsResponse
                    {
                        RequiresSelection = false,
                        Options = new SingleUserOptionDto[] { }
                    });
                }

                // All three conditions must hold: a group member, Single routing and a set group
                // id. Failing any one returns the empty response.
                if (nextMember.TypeEnum != ApprovalProcessMember.MemberType.Group
                    || nextMember.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single
                    || nextMember.GroupId == null)
                {
                    return Success(new SingleUserOptionsResponse
                    {
                        RequiresSelection = false,
                        Options = new SingleUserOptionDto[] { }
                    });
                }

                var options = new System.Collections.Generic.List<SingleUserOptionDto>();
                // Members arrive ordered by name, and that order is kept in the returned options.
                var members = GroupMembershipCollection.LoadByGroupOrderedByName(nextMember.GroupId.Value);
                foreach (GroupMembership member in members)
                {
                    // Memberships without a user id, without a loadable user, or whose user is
                    // disabled are skipped. A null Disabled counts as enabled.
                    if (member.UserId == null)
                        continue;

                    var memberUser = member.UpToUserByUserId;
                    if (memberUser == null)
                        continue;

                    if (memberUser.Disabled != null && memberUser.Disabled.Value)
                        continue;

                    string displayName;
                    // The name is first and last name joined and trimmed, so "Ana" with a null
                    // last name gives "Ana". When both are empty, the user name is used.
                    if (!string.IsNullOrEmpty(memberUser.FirstName) || !string.IsNullOrEmpty(memberUser.LastName))
                        displayName = (memberUser.FirstName + " " + memberUser.LastName).Trim();
                    else
                        displayName = memberUser.UserName;

                    options.Add(new SingleUserOptionDto
                    {
                        Id = member.UserId.Value.ToString(),
                        Name = displayName
                    });
                }

                // RequiresSelection is true even if filtering left the list empty, for example
                // when every group user is disabled.
                return Success(new SingleUserOptionsResponse
                {
                    RequiresSelection = true,
                    Options = options.ToArray()
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and the client gets a fixed message under
                // SINGLE_USER_OPTIONS_ERROR.
                LogException(ex);
                return Error("SINGLE_USER_OPTIONS_ERROR", "Failed to load single-user options");
            }
        }

        /// <summary>
        /// Gathers in one response every input the client must collect before approving or
        /// rejecting: PIN, note, single-user choice, signature, labels and label modes.
        /// </summary>
        [HttpGet]
        [Route("approval/{itemId}/action-requirements")]
        public IHttpActionResult GetApprovalActionRequirements(string itemId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                if (!Guid.TryParse(itemId, out Guid itemGuid))
                    return Error("INVALID_ID", "Invalid item ID format");

                var step = new ApprovalProcessStep();
                if (!step.LoadByPrimaryKey(itemGuid))
                    return Error("NOT_FOUND", "Approval item not found");

                var currentStep = new ApprovalProcessStep();
                currentStep.LoadCurrentStepInProcess(step.ApprovalProcessId.Value, step.DocumentId.Value);
                if (currentStep.Id.Value != step.Id.Value)
                    return Error("STEP_NOT_CURRENT", "This approval step is no longer current");

                if (!UserCanActOnApprovalStep(user, step))
                    return ForbiddenError("You are not authorized to act on this approval step");

                // Get settings to determine requirements
                var approvalSettings = new XmlKeyedSection.ApprovalProcessSettings();
                // RequireNote is read with .Value, so the process must have it set.
                var process = step.UpToApprovalProcessByApprovalProcessId;

                // PIN required: PINLength > 0 AND RequirePINForApproval is true
                bool pinRequired = approvalSettings.RequirePINForApproval && approvalSettings.PINLength > 0;

                // Note required: per-process RequireNote
                bool noteRequired = process.RequireNote.Value;

                // Single-user options: check if next step is GroupRoutingType.SingleUser
                bool singleUserRequired = false;
                var singleUserOptionsList = new System.Collections.Generic.List<SingleUserOptionDto>();
                var nextMemberForOptions = new ApprovalProcessMember();
                // The next member is found from the current member's position and filtered with
                // the same rules as the single-user options endpoint. When both endpoints succeed
                // for a step, they produce the same user list.
                if (nextMemberForOptions.LoadNextMember(step.ApprovalProcessId.Value, step.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value))
                {
                    if (nextMemberForOptions.TypeEnum == ApprovalProcessMember.MemberType.Group
                        && nextMemberForOptions.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single
                        && nextMemberForOptions.GroupId != null)
                    {
                        // The flag is set as soon as the next member qualifies, even if no enabled
                        // users remain. As an example, with no PIN or note required but
                        // single-user routing, fast approve is false while fast reject stays true.
                        singleUserRequired = true;
                        var members = GroupMembershipCollection.LoadByGroupOrderedByName(nextMemberForOptions.GroupId.Value);
                        foreach (GroupMembership member in members)
                        {
                            if (member.UserId == null)
                                continue;
                            var memberUser = member.UpToUserByUserId;
                            if (memberUser == null)
                                continue;
                            if (memberUser.Disabled != null && memberUser.Disabled.Value)
                                continue;
                            string displayName;
                            if (!string.IsNullOrEmpty(memberUser.FirstName) || !string.IsNullOrEmpty(memberUser.LastName))
                                displayName = (memberUser.FirstName + " " + memberUser.LastName).Trim();
                            else
                                displayName = memberUser.UserName;
                            singleUserOptionsList.Add(new SingleUserOptionDto { Id = member.UserId.Value.ToString(), Name = displayName });
                        }
                    }
                }

                // Can fast approve: no PIN, no note, no single user routing
                bool canFastApprove = !pinRequired && !noteRequired && !singleUserRequired;

                // Can fast reject: no PIN, no note
                bool canFastReject = !pinRequired && !noteRequired;

                // Signature requirement: member has a signature definition configured
                var member2 = step.UpToApprovalProcessMemberByApprovalProcessMemberId;
                // The signature requirement comes from the current step's member, the same member
                // whose position located the next member.
                bool signatureRequired = member2.ApprovalSignatureDefinitionSignatureId.HasValue;

                // Compute dynamic labels
                string approveLabel =
                    ApprovalLabelHelper.GetApproveLabel(step, approvalSettings, signatureRequired);
                // Unlike the approve label, the reject label does not depend on the signature
                // requirement.
                string rejectLabel =
                    ApprovalLabelHelper.GetRejectLabel(step, approvalSettings);

                // Compute configured label modes for each action
                var approveLabelMode = LabelModeToString(approvalSettings.ApproveLabelMode);
                // Both configured label modes are converted to strings for the response.
                var rejectLabelMode = LabelModeToString(approvalSettings.RejectLabelMode);

                // All computed requirements are returned together so the client can decide between
                // a fast action and a full form.
                return Success(new ApprovalActionRequirementsDto
                {
                    PinRequired = pinRequired,
                    NoteRequired = noteRequired,
                    ApproveSingleUserRequired = singleUserRequired,
                    SingleUserOptions = singleUserOptionsList.ToArray(),
                    CanFastApprove = canFastApprove,
                    CanFastReject = canFastReject,
                    ApproveLabel = approveLabel,
                    RejectLabel = rejectLabel,
                    SignatureRequired = signatureRequired,
                    ApproveLabelMode = approveLabelMode,
                    RejectLabelMode = rejectLabelMode
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and the client gets a fixed message under
                // ACTION_REQUIREMENTS_ERROR.
                LogException(ex);
                return Error("ACTION_REQUIREMENTS_ERROR", "Failed to load action requirements");
            }
        }
    }
}
