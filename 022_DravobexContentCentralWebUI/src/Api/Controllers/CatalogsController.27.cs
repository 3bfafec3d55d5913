/*
 * Part of the catalogs API controller that turns a client's edited approval-role list into
 * approval process member records, applies per-role vote, routing, deadline and signature
 * settings, refreshes arrival messaging and deletes whole approval processes.
 * BuildApprovalMemberDraft validates and orders the roles, calling ApplyApprovalMemberSettings for
 * each one, and returns a map from temporary client keys to newly minted ids.
 * ApplyApprovalSignatureMappings then needs that map, so it must run after the draft is built.
 * Validation failures surface as ApprovalSignatureConfigurationException with a code and a
 * user-facing message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Group = Dravobex.ContentCentral.BusinessObjects.Group;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
	        /// <summary>
	        /// Returns members in the order they will be stored; nothing is saved here. New roles
	        /// are identified by a client-chosen key, and clientIds maps each key to the Guid
	        /// generated for it so later mappings in the same request can refer to roles that have
	        /// no id yet.
	        /// </summary>
	        private static List<ApprovalProcessMember> BuildApprovalMemberDraft(ApprovalProcess process, ApprovalProcessMemberCollection original,
	            List<ApprovalProcessMemberDraftRequest> draft, out Dictionary<string, Guid> clientIds)
	        {
	            clientIds = new Dictionary<string, Guid>(StringComparer.Ordinal);
	            // Index of the stored roles by id, used to accept only existing ids that really
	            // belong to this process and to compare old and new assignments.
	            var byId = original.Where(m => m.Id.HasValue).ToDictionary(m => m.Id.Value);
	            var result = new List<ApprovalProcessMember>();
	            // A null draft means the role list is unchanged: each stored role is reloaded
	            // fresh by primary key, and a role that has since vanished aborts with a conflict
	            // rather than saving stale data.
	            if (draft == null)
	            {
	                foreach (var member in original)
	                {
	                    var loaded = new ApprovalProcessMember();
	                    if (!loaded.LoadByPrimaryKey(member.Id.Value))
	                    {
	                        throw new ApprovalSignatureConfigurationException(
	                            "CONFIGURATION_CONFLICT",
	                            "An approval role changed. Reload the process.");
	                    }
	                    result.Add(loaded);
	                }
	                return result;
	            }
	            if (draft.Count > 1000)
	                throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                    "An approval process supports at most 1,000 roles in one update.");
	            // seen rejects an existing id listed twice; previous holds the type:member key of
	            // the prior row for the consecutive-stage check.
	            var seen = new HashSet<Guid>();
	            string previous = null;
	            foreach (var row in draft)
	            {
	                if (row == null)
	                    throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                        "An approval role is missing.");
	                var member = new ApprovalProcessMember();
	                Guid existingId;
	                // A row with an id must name a stored role of this process, appear once, and
	                // carry no client key, since a row cannot be both existing and new.
	                if (!string.IsNullOrWhiteSpace(row.Id))
	                {
	                    if (!Guid.TryParse(row.Id, out existingId) || !byId.ContainsKey(existingId) ||
	                        !seen.Add(existingId) || !string.IsNullOrEmpty(row.ClientKey) ||
	                        !member.LoadByPrimaryKey(existingId))
	                    {
	                        throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                            "The role list contains an invalid or duplicate existing role.");
	                    }
	                }
	                else
	                {
	                    // New rows need a key of 1 to 80 characters that starts with a letter or
	                    // digit and then uses only letters, digits, underscore, dot, colon or
	                    // hyphen, and that is unique within this request.
	                    if (string.IsNullOrWhiteSpace(row.ClientKey) || row.ClientKey.Length > 80 ||
	                        !Regex.IsMatch(row.ClientKey, "^[A-Za-z0-9][A-Za-z0-9_.:-]*$") ||
	                        clientIds.ContainsKey(row.ClientKey))
	                    {
	                        throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                            "A new role needs a unique temporary key.");
	                    }
	                    member.AddNew();
	                    member.Id = Guid.NewGuid();
	                    member.ApprovalProcessId = process.Id;
	                    clientIds.Add(row.ClientKey, member.Id.Value);
	                }
	                ApprovalProcessMember.MemberType type;
	                // Enum.TryParse also accepts numeric strings such as "99", so IsDefined is
	                // what rejects values outside the named role types.
	                if (!Enum.TryParse(row.MemberType, out type) || !Enum.IsDefined(typeof(ApprovalProcessMember.MemberType), type))
	                {
	                    throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                        "Choose a valid role type.");
	                }
	                // Creator roles carry no user or group; every other type must resolve to a
	                // Guid.
	                var memberId = type != ApprovalProcessMember.MemberType.Creator ? ParseApprovalGuid(row.MemberId, "role user or group") : (Guid?)null;
	                if (type != ApprovalProcessMember.MemberType.Creator && !memberId.HasValue)
	                {
	                    throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                        "Choose the user or group for each role.");
	                }
	                // Creator rows produce "Creator:" because memberId is null, so two creator
	                // rows in a row are also rejected; the same user repeated with another role
	                // between them is allowed.
	                var key = type + ":" + memberId;
	                if (string.Equals(previous, key, StringComparison.Ordinal))
	                {
	                    throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                        "The same user, group or creator cannot occupy consecutive approval stages.");
	                }
	                previous = key;
	                // Reassigning an existing role is blocked only while it has active approval
	                // steps. A creator role compares against Guid.Empty because its memberId is
	                // null.
	                if (byId.ContainsKey(member.Id.Value) && (byId[member.Id.Value].TypeEnum != type ||
	                    byId[member.Id.Value].MemberId != memberId.GetValueOrDefault()) &&
	                    ApprovalProcessStepCollection.GetCountByApprovalProcessMember(member.Id.Value, false) > 0)
	                {
	                    throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                        "A role with active approvals cannot be assigned to a different user or group.");
	                }
	                // The display name is taken from the loaded user or group at save time, so a
	                // deleted user or group stops the update here.
	                if (type == ApprovalProcessMember.MemberType.User)
	                {
	                    var user = new User();
	                    if (!user.LoadByPrimaryKey(memberId.Value))
	                        throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                            "The selected role user no longer exists.");
	                    member.UserId = memberId;
	                    member.MemberName = user.DomainUserName;
	                }
	                else if (type == ApprovalProcessMember.MemberType.Group)
	                {
	                    var group = new Group();
	                    if (!group.LoadByPrimaryKey(memberId.Value))
	                        throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                            "The selected role group no longer exists.");
	                    member.GroupId = memberId;
	                    member.MemberName = group.Name;
	                }
	                else
	                {
	                    member.UserId = null;
	                    member.GroupId = null;
	                    member.TypeEnum = type;
	                    member.MemberName = "Creator";
	                }
	                // Positions are 1-based and follow the draft order, e.g. the third accepted
	                // row gets position 3.
	                member.Position = 1 + result.Count;
	                ApplyApprovalMemberSettings(process, member, row.GroupRoutingType, row.MemberNameOverride,
	                    row.ApprovalRequirementNumber, row.RejectionRequirementNumber, row.RejectToPosition,
	                    row.DeadlineMultiplier, row.DeadlineInterval);
	                result.Add(member);
	            }
	            // Stored roles missing from the draft are being removed; this loop only refuses
	            // removal when a role still has active approval steps and does not delete anything
	            // itself.
	            foreach (var member in original.Where(m => !result.Any(n => n.Id == m.Id)))
	            {
	                if (ApprovalProcessStepCollection.GetCountByApprovalProcessMember(member.Id.Value, false) > 0)
	                    throw new ApprovalSignatureConfigurationException(
	                        "VALIDATION_ERROR",
	                        "A role with active approval steps cannot be removed.");
	            }
	            return result;
	        }

	        /// <summary>
	        /// Each argument is optional: a null leaves the member's current value untouched, so a
	        /// partial draft row keeps stored settings. Invalid enum text is rejected instead of
	        /// being ignored.
	        /// </summary>
	        private static void ApplyApprovalMemberSettings(ApprovalProcess process, ApprovalProcessMember member,
	            string routing, string name, int? approve, int? reject, int? rejectTo, int? deadline, string interval)
	        {
	            if (!string.IsNullOrWhiteSpace(routing))
	            {
	                ApprovalProcessMember.GroupRoutingType type;
	                if (!Enum.TryParse(routing, out type) || !Enum.IsDefined(typeof(ApprovalProcessMember.GroupRoutingType), type))
	                    throw new ApprovalSignatureConfigurationException(
	                        "VALIDATION_ERROR",
	                        "Choose a valid group routing type.");
	                member.GroupMemberRoutingTypeEnum = type;
	            }
			            // Unlike the nullable numbers, an empty string is not null and is stored
			            // as the override.
			            if (name != null) member.MemberNameOverride = name;
			            if (approve.HasValue) member.ApprovalRequirementNumber = approve;
			            if (reject.HasValue) member.RejectionRequirementNumber = reject;
			            // Single-routed group roles under a fixed-count requirement default a
			            // missing count to 1 and must end with a count of at least 1, e.g. an
			            // explicit 0 approvals is rejected while no value becomes 1.
			            if (member.TypeEnum == ApprovalProcessMember.MemberType.Group &&
			                member.GroupMemberRoutingTypeEnum ==
			                ApprovalProcessMember.GroupRoutingType.Single)
			            {
			                if (process.ApprovalRequirement ==
			                    ApprovalProcess.ApprovalRequirementType.Number.ToString() &&
			                    !member.ApprovalRequirementNumber.HasValue)
			                {
			                    member.ApprovalRequirementNumber = 1;
			                }
			                if (process.RejectionRequirement ==
			                    ApprovalProcess.RejectionRequirementType.Number.ToString() &&
			                    !member.RejectionRequirementNumber.HasValue)
			                {
			                    member.RejectionRequirementNumber = 1;
			                }
			                if (process.ApprovalRequirement ==
			                    ApprovalProcess.ApprovalRequirementType.Number.ToString() &&
			                    member.ApprovalRequirementNumber.GetValueOrDefault() < 1)
			                {
			                    throw new ApprovalSignatureConfigurationException(
			                        "VALIDATION_ERROR",
			                        "Approval vote counts must be positive when a fixed vote count is required.");
			                }
			                if (process.RejectionRequirement ==
			                    ApprovalProcess.RejectionRequirementType.Number.ToString() &&
			                    member.RejectionRequirementNumber.GetValueOrDefault() < 1)
			                {
			                    throw new ApprovalSignatureConfigurationException(
			                        "VALIDATION_ERROR",
			                        "Rejection vote counts must be positive when a fixed vote count is required.");
			                }
			            }
		            if (rejectTo.HasValue) member.RejectToPosition = rejectTo;
		            // The multiplier is clamped to at least 1: 0 or -5 become 1, while 3 stays 3.
		            if (deadline.HasValue) member.DeadlineMultiplier = Math.Max(1, deadline.Value);
	            if (interval != null)
	            {
	                WorkflowRule.AgeIntervalType type;
	                // The interval is only validated against the enum; the original string is what
	                // gets stored.
	                if (!Enum.TryParse(interval, out type) || !Enum.IsDefined(typeof(WorkflowRule.AgeIntervalType), type))
	                    throw new ApprovalSignatureConfigurationException(
	                        "VALIDATION_ERROR",
	                        "Choose a valid deadline interval.");
	                member.DeadlineInterval = interval;
	            }
	        }

	        /// <summary>
	        /// A null list leaves every signature assignment as it was. Otherwise the list replaces
	        /// all assignments, so roles not mentioned end up with no signature location.
	        /// </summary>
	        private static void ApplyApprovalSignatureMappings(List<ApprovalProcessMember> members,
	            List<ApprovalSignatureMappingRequest> mappings, Dictionary<string, Guid> clientIds)
	        {
	            if (mappings == null) return;
	            // With unique member references, the list can never exceed the role count, so a
	            // longer list is rejected before any work.
	            if (mappings.Count > members.Count)
	                throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                    "The signing role list contains duplicates or unknown roles.");
	            var byId = members.ToDictionary(m => m.Id.Value);
	            var used = new HashSet<Guid>();
	            foreach (var member in members) member.ApprovalSignatureDefinitionSignatureId = null;
	            foreach (var mapping in mappings)
	            {
	                if (mapping == null)
	                    throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                        "A signing role mapping is missing.");
	                Guid memberId;
	                // A mapping points either at a new role through its client key or at a stored
	                // role through MemberId; supplying both is an error.
	                if (!string.IsNullOrEmpty(mapping.ClientMemberKey))
	                {
	                    if (!string.IsNullOrEmpty(mapping.MemberId) ||
	                        !clientIds.TryGetValue(mapping.ClientMemberKey, out memberId))
	                    {
	                        throw new ApprovalSignatureConfigurationException(
	                            "VALIDATION_ERROR",
	                            "A signing mapping references an unknown new role.");
	                    }
	                }
	                else if (!Guid.TryParse(mapping.MemberId, out memberId))
	                {
	                    throw new ApprovalSignatureConfigurationException(
	                        "VALIDATION_ERROR",
	                        "A signing mapping references an invalid role.");
	                }
	                // used ensures each role receives at most one signature location.
	                if (!byId.ContainsKey(memberId) || !used.Add(memberId))
	                    throw new ApprovalSignatureConfigurationException("VALIDATION_ERROR",
	                        "The signing role list contains duplicates or unknown roles.");
	                byId[memberId].ApprovalSignatureDefinitionSignatureId = ParseApprovalGuid(mapping.SignatureId, "signature location");
	            }
	        }

	        /// <summary>
	        /// Rebuilds arrival messaging for every stored role of the process, reloading each
	        /// member by id so the work sees current database state after earlier saves.
	        /// </summary>
	        private void ReconcileArrivalMessaging(ApprovalProcess process)
	        {
	            if (process == null || !process.Id.HasValue) return;
	            var members = new ApprovalProcessMemberCollection();
	            members.LoadByApprovalProcess(process.Id.Value);
	            var memberIds = members.Where(m => m.Id.HasValue).Select(m => m.Id.Value).ToList();
	            foreach (var memberId in memberIds)
	            {
	                var member = new ApprovalProcessMember();
	                if (member.LoadByPrimaryKey(memberId))
	                    ApplyArrivalMessagingToMember(member, process);
	            }
	        }

	        private void ApplyArrivalMessagingToMember(ApprovalProcessMember member, ApprovalProcess process)
	        {
	            if (member == null || process == null) return;
	            // A null setting counts as disabled and leads to removal of the arrival templates
	            // and workflow records.
	            if (process.EnableArrivalMessaging ?? false)
	            {
	                MessageTemplate.MessageType deadlineMessageType;
	                // Falls back to Email when the configured deadline message type cannot be
	                // parsed.
	                if (!Enum.TryParse(process.DeadlineMessageMessageType, out deadlineMessageType))
	                    deadlineMessageType = MessageTemplate.MessageType.Email;
	                var baseUrl = GetApprovalQueueBaseUrl();
	                // The placeholders inside braces are left in the URLs for the message
	                // templates to fill per document or approval step.
	                member.HandleMessageTemplateAndWorkflowRecordsForArrivals(deadlineMessageType,
	                    baseUrl + "?id={!DocId;}",
	                    process.UseCustomMessageTemplates ?? false,
	                    baseUrl + "?approveId={!APStepId;}",
	                    baseUrl + "?rejectId={!APStepId;}");
	            }
	            else
	            {
	                member.RemoveMessageTemplateAndWorkflowRecordsForArrivals();
	            }
	        }

	        private static string GetApprovalQueueBaseUrl()
	        {
	            var notificationSettings = new NotificationSettings();
	            // The override URL is used only when the flag is set and a value exists. It is run
	            // through Uri, so a malformed value throws here.
	            var serverUrl = notificationSettings.OverrideServerURL && !string.IsNullOrEmpty(notificationSettings.ServerURL) ?
	                new Uri(notificationSettings.ServerURL).AbsoluteUri : Utility.ServerUrl;
	            // Ensures exactly one separator before the page path, whether or not the
	            // configured URL ended with a slash.
	            if (!serverUrl.EndsWith("/")) serverUrl += "/";
	            return serverUrl + "ApprovalQueue/ApprovalQueue.aspx";
	        }

	        [HttpDelete]
	        [Route("approval-processes/{processId:guid}")]
	        public IHttpActionResult DeleteApprovalProcess(Guid processId)
	        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // The global mutation lock is taken before the transaction and row lock, which
                // keeps deletes ordered with other approval configuration changes.
                using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
                using (var transaction = new DatabaseTransactionScope())
                {
                    // A false result is treated the same as a missing process.
                    if (!ApprovalProcessSignatureConfiguration.LockProcess(processId))
                        return NotFoundError("Approval process not found");
                    var process = new ApprovalProcess();
                    if (!process.LoadByPrimaryKey(processId)) return NotFoundError("Approval process not found");
                    // Permission comes from the process's document type, so a process without one
                    // cannot be deleted by anyone.
                    if (!process.DocTypeId.HasValue || !HasApprovalProcessAdminPermission(user, process.DocTypeId.Value))
                        return ForbiddenError("You do not have permission to manage this approval process");
                    // CanDeleteApprovalProcess decides what counts as in use; returning here
                    // without Complete leaves the transaction uncommitted.
                    if (!CanDeleteApprovalProcess(process))
                        return Error("VALIDATION_ERROR", "Approval process cannot be deleted because it is in use", HttpStatusCode.BadRequest);

                    // Group member rows are marked and saved before the process itself, so
                    // dependent rows are removed ahead of their parent within the same
                    // transaction.
                    foreach (var groupMember in process.ApprovalProcessGroupMemberCollectionByApprovalProcessId)
                        groupMember.MarkAsDeleted();
                    process.ApprovalProcessGroupMemberCollectionByApprovalProcessId.Save();
                    process.MarkAsDeleted();
                    process.Save();
                    // Completing the scope only after both saves commits the group members and the
                    // process together.
                    transaction.Complete();
                    return Success(new MessageResponse<string>("Approval process deleted successfully"));
                }
            }
            catch (ApprovalSignatureConfigurationException exception) { return ApprovalConfigurationError(exception); }
            catch (Exception exception)
            {
                // Unexpected errors are logged, and the client receives only a generic message for
                // the delete error code.
                LogException(exception);
                return Error("APPROVAL_PROCESS_DELETE_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_DELETE_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
