/*
 * Serves a GET endpoint that returns one approval process with everything its editing screen
 * needs: the process settings with defaults filled in, its document type and catalog, its ordered
 * members, signature and message template choices, and pick lists of users, groups and enum
 * values. The action first checks the caller, loads the process, and stops if the process has no
 * document type or the caller lacks admin permission for that type. Related records come from
 * navigation properties when those are set and are loaded by key otherwise. Any exception thrown
 * along the way is logged and returned as a generic load error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class CatalogsController : ReactApiController
	{
		#region Approval Process Endpoints

		/// <summary>
		/// The guid route constraint means a path segment that is not a GUID never reaches this
		/// action.
		/// </summary>
		[HttpGet, Route("approval-processes/{processId:guid}")]
		public IHttpActionResult GetApprovalProcess(Guid processId)
		{
			try
			{
				var user = GetCurrentUser();
				// A missing user gets an unauthorized result before any data is read.
				if (user == null) return UnauthorizedError();
				var process = new ApprovalProcess();
				// LoadByPrimaryKey returning false means no row exists, which becomes a 404.
				if (!process.LoadByPrimaryKey(processId)) return NotFoundError("Approval process not found");
				if (!process.DocTypeId.HasValue) return Error("INVALID_APPROVAL_PROCESS", "Approval process is missing a document type", HttpStatusCode.BadRequest);
				// Permission is checked per document type, so this check needs the DocTypeId
				// confirmed on the line above.
				if (!HasApprovalProcessAdminPermission(user, process.DocTypeId.Value)) return ForbiddenError("You do not have permission to manage this approval process");

				// The navigation property may be null, so an empty DocType is used and filled by
				// key only when it has no Id yet.
				var docType = process.UpToDocTypeByDocTypeId ?? new DocType();
				if (!docType.Id.HasValue)
					docType.LoadByPrimaryKey(process.DocTypeId.Value);

				var catalog = docType.UpToCatalogByCatalogId ?? new Catalog();
				// The catalog is loaded only when the doc type points to one; otherwise it stays
				// empty and the response's CatalogId falls back to docType.CatalogId or null.
				if (!catalog.Id.HasValue && docType.CatalogId.HasValue)
				{
					catalog.LoadByPrimaryKey(docType.CatalogId.Value);
				}
				// Members are loaded once and reused for the signature snapshot, the signature
				// state and the member list.
				var members = new ApprovalProcessMemberCollection();
				members.LoadByApprovalProcess(processId);

				var docTypeId = docType.Id;
				var signatureDefinitions = new SignatureDefinitionCollection();
				if (docTypeId.HasValue)
				{
					signatureDefinitions.LoadByDocTypeIdOrdered(docTypeId.Value);
				}

				var packetTemplateOptions = BuildSignaturePacketTemplateOptions(docType);
				// Definitions without an Id are dropped, and a null name becomes an empty label.
				var signatureDefinitionOptions = signatureDefinitions
					.Where(sd => sd.Id.HasValue)
					.Select(sd => new EnumOptionResponse { Value = sd.Id.Value.ToString(), Label = sd.Name ?? "" })
					.ToList();

				// stampOptions stays null when the process has no approval signature definition,
				// so every member item then carries null SignatureOptions.
				List<EnumOptionResponse> stampOptions = null;
				if (process.ApprovalSignatureDefinitionId.HasValue)
				{
					var stampedSignatures = new SignatureDefinitionSignatureCollection();
					stampedSignatures.LoadBySignatureDefinitionId(process.ApprovalSignatureDefinitionId.Value);
					// When the process signs a different packet document, only signatures accepted
					// by IsCrossDocumentSigningLocation are offered; otherwise every signature
					// with an Id is.
					stampOptions = stampedSignatures
						.Where(s => s.Id.HasValue && (!process.SignsDifferentPacketDocument
							|| ApprovalProcessSignatureConfiguration.IsCrossDocumentSigningLocation(s)))
						.Select(s => new EnumOptionResponse { Value = s.Id.Value.ToString(), Label = s.Name ?? "" })
						.ToList();
				}

				var messageTemplates = new MessageTemplateCollection();
				if (docType.Id.HasValue)
				{
					messageTemplates.LoadEnabledForApprovalProcess(docType.Id.Value);
				}
				var enabledMessageTemplates = messageTemplates
					.Where(t => t.Id.HasValue)
					.Select(t => new EnumOptionResponse { Value = t.Id.Value.ToString(), Label = t.Name ?? "" })
					.ToList();
				// The system-wide AllowFieldEditLimiter is returned separately from the process's
				// own flag, so the client receives both values.
				var settings = new BusinessObjects.XmlKeyedSection.ApprovalProcessSettings();
				var systemAllowFieldEditLimiter = settings.AllowFieldEditLimiter;
				var systemFieldEnabled = false;
				var systemFieldName = "";
				// SystemFieldEnabled is true only when LoadByApprovalProcess finds a field for
				// this process; otherwise it is false with an empty name.
				if (process.Id.HasValue)
				{
					var systemField = new SystemField();
					if (systemField.LoadByApprovalProcess(process.Id.Value))
					{
						systemFieldEnabled = true;
						systemFieldName = systemField.Name ?? "";
					}
				}

				// Null columns get fixed defaults. For example, a null Priority gives 5, a null
				// StartPosition gives 1 and a null DeadlineMultiplier gives 1. Blank strings get
				// enum names such as Process, Day, None, Email or Single.
				var response = new ApprovalProcessDetailResponse
				{
					Id = process.Id.Value.ToString(),
					DocTypeId = docType.Id.Value.ToString(),
					DocTypeName = docType.Name,
					CatalogId = catalog.Id.HasValue
						? catalog.Id.Value.ToString()
						: (docType.CatalogId.HasValue ? docType.CatalogId.Value.ToString() : null),
					CatalogName = catalog.Name ?? "",
					CatalogDescription = catalog.Description ?? "",
					DocTypeDescription = docType.Description ?? "",
					Name = process.Name,
					Priority = process.Priority ?? 5,
					Enabled = process.Enabled ?? false,
					StartPosition = process.StartPosition ?? 1,
					EnableDeadlines = process.EnableDeadlines ?? false,
					DeadlineType = string.IsNullOrWhiteSpace(process.DeadlineType) ? ApprovalProcess.DeadlineTypeEnum.Process.ToString() : process.DeadlineType,
					DeadlineMultiplier = process.DeadlineMultiplier ?? 1,
					DeadlineInterval = string.IsNullOrWhiteSpace(process.DeadlineInterval) ? WorkflowRule.AgeIntervalType.Day.ToString() : process.DeadlineInterval,
					MembersHaveEqualDeadlines = process.MembersHaveEqualDeadlines ?? false,
					DeadlineMessageType = string.IsNullOrWhiteSpace(process.DeadlineMessageType) ? ApprovalProcess.DeadlineMessageTypeEnum.None.ToString() : process.DeadlineMessageType,
					DeadlineMessageMessageType = string.IsNullOrWhiteSpace(process.DeadlineMessageMessageType) ? MessageTemplate.MessageType.Email.ToString() : process.DeadlineMessageMessageType,
					ScheduleResetMultiplier = process.ScheduleResetMultiplier ?? 1,
					ScheduleResetInterval = string.IsNullOrWhiteSpace(process.ScheduleResetInterval) ? WorkflowRule.AgeIntervalType.Day.ToString() : process.ScheduleResetInterval,
					ApprovalRequirement = string.IsNullOrWhiteSpace(process.ApprovalRequirement) ? ApprovalProcess.ApprovalRequirementType.Single.ToString() : process.ApprovalRequirement,
					RejectionRequirement = string.IsNullOrWhiteSpace(process.RejectionRequirement) ? ApprovalProcess.RejectionRequirementType.Single.ToString() : process.RejectionRequirement,
					AllowFirstRejection = process.AllowFirstRejection ?? false,
					AllowCustomRejectToPositions = process.AllowCustomRejectToPositions ?? false,
					RequireNote = process.RequireNote ?? false,
					CombinePreviousAndCurrentNote = process.CombinePreviousAndCurrentNote ?? false,
					EnableArrivalMessaging = process.EnableArrivalMessaging ?? false,
					AttachDocumentToArrivalMessage = process.AttachDocumentToArrivalMessage ?? false,
					IncludeApproveRejectLinksInArrivalMessage = process.IncludeApproveRejectLinksInArrivalMessage ?? false,
					EnableAutoStart = process.EnableAutoStart ?? false,
					RemoveOnOtherAssignment = process.RemoveOnOtherAssignment ?? false,
					AllowMemberNameOverride = process.AllowMemberNameOverride ?? false,
					AllowFieldEditLimiter = process.AllowFieldEditLimiter ?? false,
					LimitAllFieldEditing = process.LimitAllFieldEditing ?? false,
					SignatureDefinitionId = process.ApprovalSignatureDefinitionId.HasValue ? process.ApprovalSignatureDefinitionId.Value.ToString() : "",
					SignatureDefinitions = signatureDefinitionOptions
				};

				// The snapshot's Token is sent to the client along with the state and message from
				// GetState, which returns the message through an out parameter.
				var signatureSnapshot = ApprovalProcessSignatureConfiguration.Capture(process, members);
				response.SignatureConfigurationToken = signatureSnapshot.Token;
				response.SignatureConfigurationState = ApprovalProcessSignatureConfiguration.GetState(process, members, out var signatureMessage);
				response.SignatureConfigurationMessage = signatureMessage;
				// Management rights are checked against ApprovalSignatureDocTypeId when signing a
				// different packet document, and against the process's own DocTypeId otherwise.
				response.CanManageSignatureConfiguration =
					ApprovalProcessSignatureConfiguration.CanManageReceiver(
						user,
						process.SignsDifferentPacketDocument
							? process.ApprovalSignatureDocTypeId
							: process.DocTypeId);
				// The packet template and doc type IDs are filled only when
				// SignsDifferentPacketDocument is set; otherwise both are empty strings.
				response.SignaturePacketTemplateId = !process.SignsDifferentPacketDocument
					? ""
					: process.ApprovalSignaturePacketTemplateId.Value.ToString();
				response.SignatureDocTypeId = !process.SignsDifferentPacketDocument
					? ""
					: process.ApprovalSignatureDocTypeId.Value.ToString();
				response.SignaturePacketTemplates = packetTemplateOptions;
				response.UseCustomMessageTemplates = process.UseCustomMessageTemplates ?? false;
				response.CustomArrivalMessageTemplateId = process.CustomArrivalMessageTemplateId.HasValue ? process.CustomArrivalMessageTemplateId.Value.ToString() : "";
				response.CustomDeadlineMessageTemplateId = process.CustomDeadlineMessageTemplateId.HasValue ? process.CustomDeadlineMessageTemplateId.Value.ToString() : "";
				response.CustomMessageTemplates = enabledMessageTemplates;
				// MessagingMessageType reads the same DeadlineMessageMessageType field with the
				// same Email default as the value set above.
				response.MessagingMessageType = string.IsNullOrWhiteSpace(process.DeadlineMessageMessageType)
					? MessageTemplate.MessageType.Email.ToString()
					: process.DeadlineMessageMessageType;
				response.SystemFieldEnabled = systemFieldEnabled;
				response.SystemFieldName = systemFieldName;
				response.SystemAllowFieldEditLimiter = systemAllowFieldEditLimiter;
				// CanDelete and its reason come from two separate helper calls on the same
				// process.
				response.CanDelete = CanDeleteApprovalProcess(process);
				response.CanDeleteReason = GetApprovalProcessCanDeleteReason(process);
				// Members without an Id are skipped. A null Position sorts as 1, so members at
				// positions null, 2 and 1 come out as null, 1, 2, because OrderBy keeps ties in
				// their original order.
				response.Members = members.Cast<ApprovalProcessMember>()
					.Where(m => m.Id.HasValue)
					.OrderBy(m => m.Position ?? 1)
					.Select(m =>
					{
						// Only Group members with a non-empty MemberId are counted; a null
						// membership collection counts as 0.
						int groupMemberCount = 0;
						if (m.TypeEnum == ApprovalProcessMember.MemberType.Group && m.MemberId != Guid.Empty)
						{
							var groupMembers = GroupMembershipCollection.LoadByGroupOrderedByName(m.MemberId);
							groupMemberCount = groupMembers != null ? groupMembers.Count : 0;
						}
						// A member's blank DeadlineInterval defaults to None, while the
						// process-level interval defaults to Day. GroupRoutingType is empty for
						// non-group members.
						return new ApprovalProcessMemberItemResponse
						{
							Id = m.Id.Value.ToString(),
							MemberId = m.MemberId.ToString(),
							MemberName = m.MemberName ?? "",
							MemberNameOverride = m.MemberNameOverride ?? "",
							MemberType = m.TypeEnum.ToString(),
							Position = m.Position ?? 1,
							GroupRoutingType = m.TypeEnum == ApprovalProcessMember.MemberType.Group ? m.GroupMemberRoutingTypeEnum.ToString() : "",
							DeadlineMultiplier = m.DeadlineMultiplier ?? 1,
							DeadlineInterval = string.IsNullOrWhiteSpace(m.DeadlineInterval) ? WorkflowRule.AgeIntervalType.None.ToString() : m.DeadlineInterval,
							ApprovalRequirementNumber = m.ApprovalRequirementNumber,
							RejectionRequirementNumber = m.RejectionRequirementNumber,
							RejectToPosition = m.RejectToPosition,
							ApprovalSignatureDefinitionSignatureId = m.ApprovalSignatureDefinitionSignatureId?.ToString() ?? "",
							GroupMemberCount = groupMemberCount,
							SignatureOptions = stampOptions
						};
					}).ToList();

				// Load available users for member picker
				var userCollection = new UserCollection();
				userCollection.LoadAll();
				// DisplayName joins the non-blank first and last names with a space. FirstName
				// "Ana" with a null LastName gives "Ana", and two blank names give "".
				response.AvailableUsers = userCollection.Cast<User>()
					.Where(u => u.Id.HasValue)
					.Select(u => new AvailableUserItemResponse
					{
						Id = u.Id.Value.ToString(),
						Name = u.DomainUserName,
						DisplayName = string.Join(" ", new[] { u.FirstName ?? "", u.LastName ?? "" }.Where(s => !string.IsNullOrWhiteSpace(s))).Trim()
					}).ToList();

				// Load available groups for member picker
				var groupCollection = new GroupCollection();
				// Every group with an Id is offered, with a null description sent as an empty
				// string.
				groupCollection.LoadAll();
				response.AvailableGroups = groupCollection.Cast<Group>()
					.Where(g => g.Id.HasValue)
					.Select(g => new AvailableGroupItemResponse
					{
						Id = g.Id.Value.ToString(),
						Name = g.Name,
						Description = g.Description ?? ""
					}).ToList();

				// Populate dropdown options
				response.DeadlineTypes = BuildDeadlineTypeOptions();
				response.DeadlineMessageTypes = BuildDeadlineMessageTypeOptions();
				response.MessageTypes = BuildMessageTypeOptions();
				response.ApprovalRequirementTypes = BuildApprovalRequirementOptions();
				response.RejectionRequirementTypes = BuildRejectionRequirementOptions();
				response.IntervalTypes = BuildWorkflowIntervalOptions();
				response.GroupRoutingTypes = BuildGroupRoutingTypeOptions();

				// Success is reached only after every lookup and projection above has finished
				// without throwing.
				return Success(response);
			}
			catch (Exception ex)
			{
				// Any exception, including one thrown inside the LINQ projections, is logged here,
				// and the client receives only the generic message for
				// APPROVAL_PROCESS_LOAD_ERROR.
				LogException(ex);
				return Error("APPROVAL_PROCESS_LOAD_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_LOAD_ERROR"));
			}
		}

		#endregion
	}
}
