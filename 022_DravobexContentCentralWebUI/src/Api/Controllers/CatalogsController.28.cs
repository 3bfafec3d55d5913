/*
 * Four HTTP endpoints add, remove, reorder and update the members of an approval process. Each one
 * follows the same sequence. It checks the caller, takes the shared mutation lock, opens a
 * database transaction scope and locks the process. It then checks admin permission on the
 * process's document type and captures a "before" snapshot of the process and its members. Next it
 * builds the proposed member list and has ApprovalProcessSignatureConfiguration validate and
 * authorize it. Only then does it save, append an audit entry and complete the scope.
 * Configuration exceptions are mapped by ApprovalConfigurationError, and any other exception is
 * logged and answered with a generic per-endpoint error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Appends a User, Group or Creator member at the end of the process order. The permission
        /// check runs before the request body is inspected, so a caller without rights gets
        /// forbidden even when the payload is also invalid.
        /// </summary>
        [HttpPost]
        [Route("approval-processes/{processId:guid}/members")]
        public IHttpActionResult AddApprovalProcessMember(
            Guid processId,
            [FromBody] AddApprovalProcessMemberRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                // A missing user is rejected before any lock or transaction is taken.
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // The lock order is the same in all four endpoints: mutation lock, then
                // transaction scope, then LockProcess on the process itself. Any early return
                // inside these blocks leaves without scope.Complete being called.
                using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
                using (var scope = new DatabaseTransactionScope())
                {
                    if (!ApprovalProcessSignatureConfiguration.LockProcess(processId))
                    {
                        return NotFoundError("Approval process not found");
                    }

                    // The process is loaded only after LockProcess succeeds, so the values checked
                    // and copied below are read under the lock.
                    var process = new ApprovalProcess();
                    if (!process.LoadByPrimaryKey(processId))
                    {
                        return NotFoundError("Approval process not found");
                    }

                    // A process with no DocTypeId cannot be checked against document-type
                    // permissions, so it is treated as forbidden.
                    if (!process.DocTypeId.HasValue ||
                        !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
                    {
                        return ForbiddenError("You do not have permission to manage this approval process");
                    }

                    if (request == null || string.IsNullOrWhiteSpace(request.MemberType))
                    {
                        return Error("VALIDATION_ERROR", "Member type is required");
                    }

                    ApprovalProcessMember.MemberType memberType;
                    // Enum.TryParse also accepts numeric strings, so "99" parses to an undefined
                    // value that IsDefined then rejects. Names are matched case-sensitively
                    // because no ignoreCase argument is passed.
                    if (!Enum.TryParse(request.MemberType, out memberType) ||
                        !Enum.IsDefined(typeof(ApprovalProcessMember.MemberType), memberType))
                    {
                        return Error("VALIDATION_ERROR", "Invalid member type");
                    }

                    var members = new ApprovalProcessMemberCollection();
                    members.LoadByApprovalProcess(processId);
                    // The snapshot is taken before anything changes. Its Token is the default for
                    // the configuration check when the request supplies none.
                    var before = ApprovalProcessSignatureConfiguration.Capture(process, members);
                    // Only one Creator member is allowed per process, and a Creator entry carries
                    // no member id.
                    if (memberType == ApprovalProcessMember.MemberType.Creator &&
                        members.Any(m => m.TypeEnum == ApprovalProcessMember.MemberType.Creator))
                    {
                        return Error("VALIDATION_ERROR", "Creator is already a member of this process");
                    }
                    if (memberType != ApprovalProcessMember.MemberType.Creator &&
                        string.IsNullOrWhiteSpace(request.MemberId))
                    {
                        return Error("VALIDATION_ERROR", "Member id is required");
                    }

                    // For Creator the guid stays Guid.Empty, and neither UserId nor GroupId is set
                    // below.
                    Guid memberGuid = Guid.Empty;
                    if (memberType != ApprovalProcessMember.MemberType.Creator)
                    {
                        if (!Guid.TryParse(request.MemberId, out memberGuid))
                        {
                            return Error("VALIDATION_ERROR", "Invalid member id");
                        }

                        // Duplicates are matched on both id and type, so the same guid is only
                        // rejected when it is already present with the requested type.
                        if (members.Any(m => m.MemberId == memberGuid && m.TypeEnum == memberType))
                        {
                            return Error("VALIDATION_ERROR", "Member is already assigned to this process");
                        }
                    }

                    // Creator keeps this fixed display name, while users take their DomainUserName
                    // and groups their Name. Either lookup fails validation if the id does not
                    // load.
                    string memberName = "Creator";
                    if (memberType == ApprovalProcessMember.MemberType.User)
                    {
                        var user = new User();
                        if (!user.LoadByPrimaryKey(memberGuid))
                        {
                            return Error("VALIDATION_ERROR", "User not found");
                        }

                        memberName = user.DomainUserName;
                    }
                    else if (memberType == ApprovalProcessMember.MemberType.Group)
                    {
                        var group = new Group();
                        if (!group.LoadByPrimaryKey(memberGuid))
                        {
                            return Error("VALIDATION_ERROR", "Group not found");
                        }

                        memberName = group.Name;
                    }

                    // The new member goes after the highest existing position, and null positions
                    // count as 1. Example: positions 1, 3 and null give a max of 3, so the new
                    // position is 4. An empty process gives position 1.
                    int position = 1;
                    if (members.Count > 0)
                    {
                        int maxPosition = members.Max(m => m.Position.GetValueOrDefault(1));
                        position = maxPosition + 1;
                    }

                    var member = new ApprovalProcessMember();
                    // AddNew is called before any field is assigned, so the assignments below
                    // belong to the new row.
                    member.AddNew();
                    member.ApprovalProcessId = processId;
                    member.TypeEnum = memberType;

                    if (memberType == ApprovalProcessMember.MemberType.User)
                    {
                        member.UserId = memberGuid;
                    }

                    if (memberType == ApprovalProcessMember.MemberType.Group)
                    {
                        member.GroupId = memberGuid;
                    }

                    member.MemberName = memberName;
                    // The override starts empty, so the looked-up member name applies until an
                    // update sets one.
                    member.MemberNameOverride = string.Empty;
                    if (memberType == ApprovalProcessMember.MemberType.Group)
                    {
                        // New group members default to Multi routing. Users and Creator get no
                        // routing value here.
                        member.GroupMemberRoutingTypeEnum = ApprovalProcessMember.GroupRoutingType.Multi;
                    }

                    member.Position = position;
                    // Deadline settings are inherited from the process. The multiplier defaults to
                    // 1, and a blank interval falls back to the name of the Minute interval type.
                    member.DeadlineMultiplier = process.DeadlineMultiplier.GetValueOrDefault(1);
                    member.DeadlineInterval = string.IsNullOrWhiteSpace(process.DeadlineInterval)
                        ? WorkflowRule.AgeIntervalType.Minute.ToString()
                        : process.DeadlineInterval;

                    // The proposed state is the loaded members plus the unsaved new member.
                    // Validation runs before Save, so a rejected change throws before anything is
                    // written.
                    var membersAfter = members.ToList();
                    membersAfter.Add(member);
                    // The client's token is used when present; otherwise the snapshot's own token
                    // is passed.
                    ApprovalProcessSignatureConfiguration.ValidateAndAuthorizeChange(
                        currentUser,
                        before,
                        process,
                        membersAfter,
                        request.SignatureConfigurationToken ?? before.Token);

                    // Save runs before the arrival-messaging step and before member.Id.Value is
                    // read in the response.
                    member.Save();
                    ApplyArrivalMessagingToMember(member, process);
                    // The audit entry records the before snapshot against the member list that
                    // includes the new member.
                    ApprovalProcessSignatureConfiguration.AppendAudit(
                        before,
                        process,
                        membersAfter,
                        currentUser);
                    // The scope is completed only after the save, messaging and audit steps have
                    // all finished without throwing.
                    scope.Complete();

                    // The response reports the saved position and falls back to the computed one
                    // if the saved value is null.
                    return Success(
                        new
                        {
                            memberId = member.Id.Value.ToString(),
                            position = member.Position.GetValueOrDefault(position),
                            message = "Member added successfully"
                        });
                }
            }
            catch (ApprovalSignatureConfigurationException ex)
            {
                // Signature-configuration failures get their own error mapping and are not logged
                // as generic failures.
                return ApprovalConfigurationError(ex);
            }
            catch (Exception ex)
            {
                // The exception is logged, but the response carries only the generic message for
                // the code, not exception details.
                LogException(ex);
                return Error(
                    "APPROVAL_PROCESS_MEMBER_ADD_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_MEMBER_ADD_ERROR"));
            }
        }

        /// <summary>
        /// Removes one member by id. The member is first loaded outside the lock only to find its
        /// process id, then loaded again once the process is locked.
        /// </summary>
        [HttpDelete]
        [Route("approval-process-members/{memberId:guid}")]
        public IHttpActionResult RemoveApprovalProcessMember(Guid memberId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var member = new ApprovalProcessMember();
                if (!member.LoadByPrimaryKey(memberId))
                {
                    return NotFoundError("Approval process member not found");
                }

                // Without a process id there is nothing to lock or check permissions against, so
                // the request stops here.
                if (!member.ApprovalProcessId.HasValue)
                {
                    return Error("INVALID_APPROVAL_PROCESS_MEMBER", "Approval process member is missing process");
                }

                using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
                using (var scope = new DatabaseTransactionScope())
                {
                    if (!ApprovalProcessSignatureConfiguration.LockProcess(
                        member.ApprovalProcessId.Value))
                    {
                        return NotFoundError("Approval process not found");
                    }

                    // The member is reloaded under the lock because it may have changed or been
                    // deleted since the first read.
                    if (!member.LoadByPrimaryKey(memberId))
                    {
                        return NotFoundError("Approval process member not found");
                    }

                    var process = new ApprovalProcess();
                    process.LoadByPrimaryKey(member.ApprovalProcessId.Value);

                    if (!process.DocTypeId.HasValue ||
                        !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
                    {
                        return ForbiddenError("You do not have permission to manage this approval process");
                    }

                    // A member still referenced by approval steps cannot be removed.
                    if (ApprovalProcessStepCollection.GetCountByApprovalProcessMember(memberId, false) > 0)
                    {
                        return Error("VALIDATION_ERROR", "Cannot remove a member that has active approval steps");
                    }

                    var members = new ApprovalProcessMemberCollection();
                    members.LoadByApprovalProcess(member.ApprovalProcessId.Value);
                    var before = ApprovalProcessSignatureConfiguration.Capture(process, members);
                    // The proposed state is every current member except the one being removed.
                    var membersAfter = members.Where(m => m.Id != memberId).ToList();
                    // This endpoint takes no client token and always passes the snapshot's own
                    // token.
                    ApprovalProcessSignatureConfiguration.ValidateAndAuthorizeChange(
                        currentUser,
                        before,
                        process,
                        membersAfter,
                        before.Token);

                    // Deletion goes through the collection: the matching item is marked and
                    // members.Save persists it. The loop stops at the first match because the id
                    // is a primary key.
                    foreach (var item in members)
                    {
                        if (item.Id == memberId)
                        {
                            item.MarkAsDeleted();
                            break;
                        }
                    }

                    members.Save();
                    // The audit entry compares the snapshot with the list that no longer holds the
                    // removed member.
                    ApprovalProcessSignatureConfiguration.AppendAudit(
                        before,
                        process,
                        membersAfter,
                        currentUser);
                    scope.Complete();

                    return Success(
                        new
                        {
                            message = "Member removed successfully"
                        });
                }
            }
            catch (ApprovalSignatureConfigurationException ex)
            {
                return ApprovalConfigurationError(ex);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error(
                    "APPROVAL_PROCESS_MEMBER_REMOVE_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_MEMBER_REMOVE_ERROR"));
            }
        }

        /// <summary>
        /// Replaces the whole member order. The request must list every current member id exactly
        /// once, and positions are reassigned 1..n in the listed order.
        /// </summary>
        [HttpPut]
        [Route("approval-processes/{processId:guid}/members/reorder")]
        public IHttpActionResult ReorderApprovalProcessMembers(
            Guid processId,
            [FromBody] ReorderMembersRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
                using (var scope = new DatabaseTransactionScope())
                {
                    if (!ApprovalProcessSignatureConfiguration.LockProcess(processId))
                    {
                        return NotFoundError("Approval process not found");
                    }

                    var process = new ApprovalProcess();
                    if (!process.LoadByPrimaryKey(processId))
                    {
                        return NotFoundError("Approval process not found");
                    }

                    if (!process.DocTypeId.HasValue ||
                        !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
                    {
                        return ForbiddenError("You do not have permission to manage this approval process");
                    }

                    // A null body, a null list or an empty list are all rejected before members
                    // are loaded.
                    if (request?.MemberIds == null || request.MemberIds.Count == 0)
                    {
                        return Error("VALIDATION_ERROR", "Member order is required");
                    }

                    var members = new ApprovalProcessMemberCollection();
                    members.LoadByApprovalProcess(processId);
                    var before = ApprovalProcessSignatureConfiguration.Capture(process, members);

                    // Members without an Id are left out, so they cannot be ordered and do not
                    // count toward the expected total.
                    var existingMembers = members
                        .Where(m => m.Id.HasValue)
                        .ToDictionary(m => m.Id.Value, m => m);
                    // The count check and the per-id checks together require an exact permutation.
                    // With members A, B and C, [A, B] fails the count, [A, A, B] fails on the
                    // second A at usedIds.Add, and [A, B, X] fails because X is unknown.
                    if (existingMembers.Count != request.MemberIds.Count)
                    {
                        return Error("VALIDATION_ERROR", "Member order does not match current members");
                    }

                    int position = 1;
                    var usedIds = new HashSet<Guid>();
                    foreach (string memberId in request.MemberIds)
                    {
                        Guid id;
                        if (!Guid.TryParse(memberId, out id) ||
                            !existingMembers.ContainsKey(id) ||
                            !usedIds.Add(id))
                        {
                            return Error("VALIDATION_ERROR", "Member order contains invalid member id");
                        }

                        var member = existingMembers[id];
                        // Positions change only in memory. If a later id fails, the method returns
                        // before any Save, so no new position is written.
                        member.Position = position++;
                    }

                    // The collection itself is the proposed state here, because its positions were
                    // changed in place.
                    ApprovalProcessSignatureConfiguration.ValidateAndAuthorizeChange(
                        currentUser,
                        before,
                        process,
                        members,
                        request.SignatureConfigurationToken ?? before.Token);

                    process.Save();
                    // Saving the collection writes the new positions of every member listed in the
                    // request.
                    members.Save();
                    ApprovalProcessSignatureConfiguration.AppendAudit(
                        before,
                        process,
                        members,
                        currentUser);
                    scope.Complete();

                    return Success(
                        new
                        {
                            message = "Member order updated successfully"
                        });
                }
            }
            catch (ApprovalSignatureConfigurationException ex)
            {
                // Signature-configuration failures get their own error mapping and are not logged
                // as generic failures.
                return ApprovalConfigurationError(ex);
            }
            catch (Exception ex)
            {
                // The exception is logged, but the response carries only the generic message for
                // the reorder error code.
                LogException(ex);
                return Error(
                    "APPROVAL_PROCESS_MEMBER_REORDER_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_MEMBER_REORDER_ERROR"));
            }
        }

        /// <summary>
        /// Updates one member's routing, name override, requirement counts, reject target, deadline
        /// and optional signature location, using the same load, lock and reload pattern as
        /// removal.
        /// </summary>
        [HttpPut]
        [Route("approval-process-members/{memberId:guid}")]
        public IHttpActionResult UpdateApprovalProcessMember(
            Guid memberId,
            [FromBody] UpdateApprovalProcessMemberRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var member = new ApprovalProcessMember();
                if (!member.LoadByPrimaryKey(memberId))
                {
                    return NotFoundError("Approval process member not found");
                }

                if (!member.ApprovalProcessId.HasValue)
                {
                    return Error("INVALID_MEMBER", "Member is missing process");
                }

                using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
                using (var scope = new DatabaseTransactionScope())
                {
                    if (!ApprovalProcessSignatureConfiguration.LockProcess(
                        member.ApprovalProcessId.Value))
                    {
                        return NotFoundError("Approval process not found");
                    }

                    // The member is reloaded under the process lock, so the settings below are
                    // applied to its current stored values.
                    if (!member.LoadByPrimaryKey(memberId))
                    {
                        return NotFoundError("Approval process member not found");
                    }

                    var process = new ApprovalProcess();
                    process.LoadByPrimaryKey(member.ApprovalProcessId.Value);

                    if (!process.DocTypeId.HasValue ||
                        !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
                    {
                        return ForbiddenError("You do not have permission to manage this approval process");
                    }

                    // A null body becomes an empty request, so reading its properties below cannot
                    // throw on null.
                    request = request ?? new UpdateApprovalProcessMemberRequest();
                    var members = new ApprovalProcessMemberCollection();
                    members.LoadByApprovalProcess(process.Id.Value);
                    var before = ApprovalProcessSignatureConfiguration.Capture(process, members);
                    // The settings are applied to the loaded member instance, not to its copy
                    // inside the members collection.
                    ApplyApprovalMemberSettings(
                        process,
                        member,
                        request.GroupRoutingType,
                        request.MemberNameOverride,
                        request.ApprovalRequirementNumber,
                        request.RejectionRequirementNumber,
                        request.RejectToPosition, request.DeadlineMultiplier, request.DeadlineInterval);
                    // The signature location changes only when the field is supplied, and the
                    // value is parsed under the "signature location" label.
                    if (request.ApprovalSignatureDefinitionSignatureId != null)
                    {
                        member.ApprovalSignatureDefinitionSignatureId = ParseApprovalGuid(request.ApprovalSignatureDefinitionSignatureId, "signature location");
                    }
                    // The proposed state swaps the collection's entry for this id with the edited
                    // member instance, so validation sees the new settings.
                    var membersAfter = members.Where(m => m.Id != memberId).ToList();
                    membersAfter.Add(member);
                    ApprovalProcessSignatureConfiguration.ValidateAndAuthorizeChange(
                        currentUser,
                        before,
                        process,
                        membersAfter,
                        request.SignatureConfigurationToken ?? before.Token);

                    // The process and the single member are saved, but the collection is not, so
                    // only the edited member row is written.
                    process.Save();
                    member.Save();
                    ApprovalProcessSignatureConfiguration.AppendAudit(
                        before,
                        process,
                        membersAfter,
                        currentUser);
                    // The scope is completed only after the saves and the audit append, matching
                    // the other three endpoints.
                    scope.Complete();

                    return Success(
                        new
                        {
                            message = "Member updated successfully"
                        });
                }
            }
            catch (ApprovalSignatureConfigurationException ex)
            {
                return ApprovalConfigurationError(ex);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error(
                    "APPROVAL_PROCESS_MEMBER_UPDATE_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_MEMBER_UPDATE_ERROR"));
            }
        }
    }
}
