/*
 * Defines the JSON-shaped data for approval processes as classes that hold only public get/set
 * auto-properties and contain no logic. The response types nest inside one another. The list
 * response holds process and group rows. The detail response holds member rows, user and group
 * candidates, a three-level tree of signature options and many EnumOptionResponse Value/Label
 * lists, a type the other files in this namespace reuse. Request types declare their numeric and
 * boolean fields nullable, so a null can stand for a value that was not sent, as distinct from 0
 * or false. No list property has an initializer, so each list is null until something assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Http;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Summary of one document type's approval setup: the owning doc type and catalog as id and
    /// name strings, the process and group lists, and the priority settings.
    /// </summary>
    public class ApprovalProcessesResponse
    {
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public List<ApprovalProcessListItemResponse> Processes { get; set; }
        public List<ApprovalProcessGroupListItemResponse> Groups { get; set; }
        /// <summary>
        /// The priority bounds and default are plain ints that travel beside the list; this class
        /// does not relate them to each other or to any row's Priority.
        /// </summary>
        public int PriorityMin { get; set; }
        public int PriorityMax { get; set; }
        public int PriorityDefault { get; set; }
    }
    /// <summary>
    /// One row per process. MemberCount is a precomputed count rather than the member list itself,
    /// so the list view carries no member details.
    /// </summary>
    public class ApprovalProcessListItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public bool Enabled { get; set; }
        public bool EnableDeadlines { get; set; }
        public int MemberCount { get; set; }
        /// <summary>
        /// CanDelete comes with a free-text CanDeleteReason; they are independent properties, so
        /// the reason's value is not tied to the flag by this type.
        /// </summary>
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
    }
    /// <summary>
    /// One row per approval group. ProcessCount is only a count, with nothing here linking the
    /// group to particular processes.
    /// </summary>
    public class ApprovalProcessGroupListItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool AssignToDocument { get; set; }
        public int ProcessCount { get; set; }
    }
    /// <summary>
    /// Full editable state of one process together with the choice lists used to edit it. Enum-like
    /// settings such as DeadlineType, ApprovalRequirement and the interval fields are held as
    /// strings rather than enums, beside EnumOptionResponse lists of Value/Label choices.
    /// </summary>
    public class ApprovalProcessDetailResponse
    {
        public string Id { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string CatalogDescription { get; set; }
        public string DocTypeDescription { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// StartPosition and DeadlineMultiplier are non-nullable ints here, so an unset value reads
        /// as 0, whereas UpdateApprovalProcessRequest uses int? for the same names.
        /// </summary>
        public int StartPosition { get; set; }
        public bool EnableDeadlines { get; set; }
        public string DeadlineType { get; set; }
        public int DeadlineMultiplier { get; set; }
        public string DeadlineInterval { get; set; }
        public bool MembersHaveEqualDeadlines { get; set; }
        public string DeadlineMessageType { get; set; }
        public string DeadlineMessageMessageType { get; set; }
        public int ScheduleResetMultiplier { get; set; }
        public string ScheduleResetInterval { get; set; }
        public string ApprovalRequirement { get; set; }
        public string RejectionRequirement { get; set; }
        public bool AllowFirstRejection { get; set; }
        public bool AllowCustomRejectToPositions { get; set; }
        public bool RequireNote { get; set; }
        public bool CombinePreviousAndCurrentNote { get; set; }
        public bool EnableArrivalMessaging { get; set; }
        public bool AttachDocumentToArrivalMessage { get; set; }
        public bool IncludeApproveRejectLinksInArrivalMessage { get; set; }
        public bool EnableAutoStart { get; set; }
        public bool RemoveOnOtherAssignment { get; set; }
        public bool AllowMemberNameOverride { get; set; }
        public bool AllowFieldEditLimiter { get; set; }
        public bool LimitAllFieldEditing { get; set; }
        public string SignatureDefinitionId { get; set; }
        public List<EnumOptionResponse> SignatureDefinitions { get; set; }
        public string SignaturePacketTemplateId { get; set; }
        public string SignatureDocTypeId { get; set; }
        /// <summary>
        /// Signature choices form a tree: SignaturePacketTemplates holds templates, each template
        /// holds DocTypes, and each doc type holds its own SignatureDefinitions, separate from the
        /// flat SignatureDefinitions list above.
        /// </summary>
        public List<SignaturePacketTemplateOptionResponse> SignaturePacketTemplates { get; set; }
        /// <summary>
        /// SignatureConfigurationToken is a string that the member requests and
        /// UpdateApprovalProcessRequest also carry under the same name; State and Message are free
        /// strings beside it.
        /// </summary>
        public string SignatureConfigurationToken { get; set; }
        public string SignatureConfigurationState { get; set; }
        public string SignatureConfigurationMessage { get; set; }
        public bool CanManageSignatureConfiguration { get; set; }
        public bool UseCustomMessageTemplates { get; set; }
        public string CustomArrivalMessageTemplateId { get; set; }
        public string CustomDeadlineMessageTemplateId { get; set; }
        public List<EnumOptionResponse> CustomMessageTemplates { get; set; }
        public string MessagingMessageType { get; set; }
        /// <summary>
        /// SystemFieldEnabled, SystemFieldName and SystemAllowFieldEditLimiter sit beside the
        /// process-level AllowFieldEditLimiter as separate flags. The update request carries
        /// SystemFieldEnabled and SystemFieldName but not SystemAllowFieldEditLimiter.
        /// </summary>
        public bool SystemFieldEnabled { get; set; }
        public string SystemFieldName { get; set; }
        public bool SystemAllowFieldEditLimiter { get; set; }
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
        /// <summary>
        /// Members, AvailableUsers and AvailableGroups arrive together, so one response holds both
        /// the current membership and the candidates.
        /// </summary>
        public List<ApprovalProcessMemberItemResponse> Members { get; set; }
        public List<AvailableUserItemResponse> AvailableUsers { get; set; }
        public List<AvailableGroupItemResponse> AvailableGroups { get; set; }
        /// <summary>
        /// Each option list is an independent list of Value/Label pairs. GroupRoutingTypes sits at
        /// process level, while each member's GroupRoutingType is a string on
        /// ApprovalProcessMemberItemResponse.
        /// </summary>
        public List<EnumOptionResponse> DeadlineTypes { get; set; }
        public List<EnumOptionResponse> DeadlineMessageTypes { get; set; }
        public List<EnumOptionResponse> MessageTypes { get; set; }
        public List<EnumOptionResponse> ApprovalRequirementTypes { get; set; }
        public List<EnumOptionResponse> RejectionRequirementTypes { get; set; }
        public List<EnumOptionResponse> IntervalTypes { get; set; }
        public List<EnumOptionResponse> GroupRoutingTypes { get; set; }
    }
    /// <summary>
    /// One member row. Id and MemberId are separate strings. AddApprovalProcessMemberRequest sends
    /// only MemberId and MemberType, so the client does not supply Id when adding.
    /// </summary>
    public class ApprovalProcessMemberItemResponse
    {
        public string Id { get; set; }
        public string MemberId { get; set; }
        public string MemberName { get; set; }
        public string MemberNameOverride { get; set; }
        public string MemberType { get; set; }
        public int Position { get; set; }
        public string GroupRoutingType { get; set; }
        public int DeadlineMultiplier { get; set; }
        public string DeadlineInterval { get; set; }
        /// <summary>
        /// These three are int?, so a response can show no value, which is distinct from 0; for
        /// example, a null RejectToPosition and a RejectToPosition of 0 are different states here.
        /// </summary>
        public int? ApprovalRequirementNumber { get; set; }
        public int? RejectionRequirementNumber { get; set; }
        public int? RejectToPosition { get; set; }
        public string ApprovalSignatureDefinitionSignatureId { get; set; }
        /// <summary>
        /// GroupMemberCount is a plain int, so it reads 0 when not set, the same as an empty group.
        /// </summary>
        public int GroupMemberCount { get; set; }
        public List<EnumOptionResponse> SignatureOptions { get; set; }
    }
    /// <summary>
    /// Template option with an IsEnabled flag; its DocTypes list holds the next level of the
    /// signature tree.
    /// </summary>
    public class SignaturePacketTemplateOptionResponse
    {
        public string Value { get; set; }
        public string Label { get; set; }
        public bool IsEnabled { get; set; }
        public List<SignatureDocTypeOptionResponse> DocTypes { get; set; }
    }
    /// <summary>
    /// Doc type option inside a template. IsCurrent is a per-entry flag, and the entry's own
    /// SignatureDefinitions list is separate from the flat list on the detail response.
    /// </summary>
    public class SignatureDocTypeOptionResponse
    {
        public string Value { get; set; }
        public string Label { get; set; }
        public bool IsCurrent { get; set; }
        public List<EnumOptionResponse> SignatureDefinitions { get; set; }
    }
    public class AvailableUserItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
    public class AvailableGroupItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
    /// <summary>
    /// Generic Value/Label pair used for the choice lists in these files, including capture form
    /// expiration intervals and the zonal recognition types, operators and barcode types.
    /// </summary>
    public class EnumOptionResponse
    {
        public string Value { get; set; }
        public string Label { get; set; }
    }
    /// <summary>
    /// Create takes only the name, priority, enabled flag, deadline settings and approval and
    /// rejection requirements; every other process setting appears only on the update request.
    /// </summary>
    public class CreateApprovalProcessRequest
    {
        public string Name { get; set; }
        public int? Priority { get; set; }
        public bool? Enabled { get; set; }
        public bool? EnableDeadlines { get; set; }
        public string DeadlineType { get; set; }
        public int? DeadlineMultiplier { get; set; }
        public string DeadlineInterval { get; set; }
        public string ApprovalRequirement { get; set; }
        public string RejectionRequirement { get; set; }
    }
    /// <summary>
    /// Every field is either nullable or a reference type, so a JSON body that omits a property
    /// leaves it null, which can be told apart from an explicit false or 0. The same body also
    /// carries the Members draft list and SignatureMappings, so one request can hold settings,
    /// membership and signature mapping together.
    /// </summary>
    public class UpdateApprovalProcessRequest
    {
        public string Name { get; set; }
        public int? Priority { get; set; }
        public bool? Enabled { get; set; }
        public int? StartPosition { get; set; }
        public bool? EnableDeadlines { get; set; }
        public string DeadlineType { get; set; }
        public int? DeadlineMultiplier { get; set; }
        public string DeadlineInterval { get; set; }
        public bool? MembersHaveEqualDeadlines { get; set; }
        public string DeadlineMessageType { get; set; }
        public string DeadlineMessageMessageType { get; set; }
        public int? ScheduleResetMultiplier { get; set; }
        public string ScheduleResetInterval { get; set; }
        public string ApprovalRequirement { get; set; }
        public string RejectionRequirement { get; set; }
        public bool? AllowFirstRejection { get; set; }
        public bool? AllowCustomRejectToPositions { get; set; }
        public bool? RequireNote { get; set; }
        public bool? CombinePreviousAndCurrentNote { get; set; }
        public bool? EnableArrivalMessaging { get; set; }
        public bool? AttachDocumentToArrivalMessage { get; set; }
        public bool? IncludeApproveRejectLinksInArrivalMessage { get; set; }
        public bool? EnableAutoStart { get; set; }
        public bool? RemoveOnOtherAssignment { get; set; }
        public bool? AllowMemberNameOverride { get; set; }
        public bool? AllowFieldEditLimiter { get; set; }
        public bool? LimitAllFieldEditing { get; set; }
        public string SignatureDefinitionId { get; set; }
        public string SignatureConfigurationToken { get; set; }
        /// <summary>
        /// AuthorizeSignatureConfiguration is a bool? beside the token; this request carries it and
        /// none of the member requests do.
        /// </summary>
        public bool? AuthorizeSignatureConfiguration { get; set; }
        /// <summary>
        /// SignatureMappings and Members are lists of their own request types defined below.
        /// </summary>
        public List<ApprovalSignatureMappingRequest> SignatureMappings { get; set; }
        public List<ApprovalProcessMemberDraftRequest> Members { get; set; }
        public string SignaturePacketTemplateId { get; set; }
        public string SignatureDocTypeId { get; set; }
        public bool? UseCustomMessageTemplates { get; set; }
        public string CustomArrivalMessageTemplateId { get; set; }
        public string CustomDeadlineMessageTemplateId { get; set; }
        public string MessagingMessageType { get; set; }
        public bool? SystemFieldEnabled { get; set; }
        public string SystemFieldName { get; set; }
    }
    /// <summary>
    /// Maps one member to a SignatureId. It carries both a MemberId and a ClientMemberKey, the same
    /// two kinds of identifier that a draft member has as Id and ClientKey.
    /// </summary>
    public class ApprovalSignatureMappingRequest
    {
        public string MemberId { get; set; }
        public string ClientMemberKey { get; set; }
        public string SignatureId { get; set; }
    }
    /// <summary>
    /// Draft of one member inside UpdateApprovalProcessRequest, with both an Id and a ClientKey
    /// string. The class holds no Position, so the only ordering among drafts is their sequence in
    /// the Members list.
    /// </summary>
    public class ApprovalProcessMemberDraftRequest
    {
        public string Id { get; set; }
        public string ClientKey { get; set; }
        public string MemberType { get; set; }
        public string MemberId { get; set; }
        public string GroupRoutingType { get; set; }
        public string MemberNameOverride { get; set; }
        public int? ApprovalRequirementNumber { get; set; }
        public int? RejectionRequirementNumber { get; set; }
        public int? RejectToPosition { get; set; }
        public int? DeadlineMultiplier { get; set; }
        public string DeadlineInterval { get; set; }
    }
    /// <summary>
    /// Adds a member by its MemberId and MemberType strings, together with the configuration token;
    /// the request holds no position or routing settings.
    /// </summary>
    public class AddApprovalProcessMemberRequest
    {
        public string SignatureConfigurationToken { get; set; }
        public string MemberId { get; set; }
        public string MemberType { get; set; }
    }
    /// <summary>
    /// The new member order is given only as the sequence of MemberIds; a null list and an empty
    /// list are different values here.
    /// </summary>
    public class ReorderMembersRequest
    {
        public string SignatureConfigurationToken { get; set; }
        public List<string> MemberIds { get; set; }
    }
    /// <summary>
    /// Edits one member's settings. The body carries no member identifier, and it includes
    /// ApprovalSignatureDefinitionSignatureId, which the draft request does not have.
    /// </summary>
    public class UpdateApprovalProcessMemberRequest
    {
        public string SignatureConfigurationToken { get; set; }
        public string GroupRoutingType { get; set; }
        public string MemberNameOverride { get; set; }
        public int? ApprovalRequirementNumber { get; set; }
        public int? RejectionRequirementNumber { get; set; }
        public int? RejectToPosition { get; set; }
        public int? DeadlineMultiplier { get; set; }
        public string DeadlineInterval { get; set; }
        public string ApprovalSignatureDefinitionSignatureId { get; set; }
    }
}
