/*
 * Request and response shapes for workflow rules, triggers and actions. The create requests carry
 * the Type and scope ids that the matching update requests lack, so those values can only be
 * supplied when the item is created. Rules are linked to triggers and actions by id through the
 * add, reorder and self-cycle requests. Detail responses add ids and a free-form Settings
 * dictionary to what list items carry. List responses pair an item list with a separate
 * TotalCount, and the type responses describe the trigger and action kinds that exist.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public class AddActionToRuleRequest
	{
		public string ActionId { get; set; }
		/// <summary>
		/// Nullable, so a request can add an action without naming a position; this type does not
		/// define what a null position means.
		/// </summary>
		public int? ItemOrder { get; set; }
	}

	public class AddTriggerToRuleRequest
	{
		public string TriggerId { get; set; }
	}

	/// <summary>
	/// Two id lists sent together. Either may be null or empty, and duplicates are not removed
	/// here.
	/// </summary>
	public class CheckWorkflowRuleSelfCycleRequest
	{
		public List<string> ActionIds { get; set; }
		public List<string> TriggerIds { get; set; }
	}

	public class CreateWorkflowActionRequest
	{
		public string ApprovalProcessId { get; set; }
		public string CatalogId { get; set; }
		public string Description { get; set; }
		public string DocTypeFieldId { get; set; }
		public string DocTypeId { get; set; }
		public string DocumentFolderId { get; set; }
		/// <summary>
		/// Global, GlobalForCatalogDocTypes and HideFromDocTypeScope are nullable, so each can be
		/// left out on its own.
		/// </summary>
		public bool? Global { get; set; }
		public bool? GlobalForCatalogDocTypes { get; set; }
		public bool? HideFromDocTypeScope { get; set; }
		public string MessageTemplateId { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Values are typed as object, so their runtime type after binding depends on the JSON
		/// serializer in use rather than on this class.
		/// </summary>
		public Dictionary<string, object> Settings { get; set; }
		public string Type { get; set; }
	}

	public class CreateWorkflowRuleRequest
	{
		public string Description { get; set; }
		public string DocTypeId { get; set; }
		/// <summary>
		/// An optional string next to the new rule's own fields; nothing here checks that it refers
		/// to an existing rule.
		/// </summary>
		public string DuplicateFromRuleId { get; set; }
		public bool? Enabled { get; set; }
		public bool? HideFromDocTypeScope { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// A free string that this type neither parses nor validates.
		/// </summary>
		public string TriggerBoolean { get; set; }
	}

	public class CreateWorkflowTriggerRequest
	{
		public string ApprovalProcessId { get; set; }
		public string ApprovalProcessMemberId { get; set; }
		public string CatalogId { get; set; }
		public string Description { get; set; }
		public string DocTypeFieldId { get; set; }
		public string DocTypeId { get; set; }
		/// <summary>
		/// Scheduling arrives as IsScheduled, ProcessInterval and three nullable start parts with
		/// no range checks. For example, a ProcessStartHour of 25 binds without error.
		/// </summary>
		public bool? IsScheduled { get; set; }
		public string Name { get; set; }
		public string ProcessInterval { get; set; }
		public int? ProcessStartDay { get; set; }
		public int? ProcessStartHour { get; set; }
		public int? ProcessStartMinute { get; set; }
		public Dictionary<string, object> Settings { get; set; }
		public string SubType { get; set; }
		public string Type { get; set; }
	}

	public class ReorderActionsRequest
	{
		/// <summary>
		/// Only ids; the order of ActionIds in the list is the only ordering information the
		/// request carries.
		/// </summary>
		public List<string> ActionIds { get; set; }
	}

	/// <summary>
	/// Unlike CreateWorkflowActionRequest, this type has no Type, scope or target ids, so an update
	/// through it cannot change them.
	/// </summary>
	public class UpdateWorkflowActionRequest
	{
		public string Description { get; set; }
		public bool? Global { get; set; }
		public bool? GlobalForCatalogDocTypes { get; set; }
		public bool? HideFromDocTypeScope { get; set; }
		public string Name { get; set; }
		public Dictionary<string, object> Settings { get; set; }
	}

	/// <summary>
	/// Adds PrimaryTriggerId, which CreateWorkflowRuleRequest lacks, and drops DocTypeId and
	/// DuplicateFromRuleId.
	/// </summary>
	public class UpdateWorkflowRuleRequest
	{
		public string Description { get; set; }
		public bool? Enabled { get; set; }
		public bool? HideFromDocTypeScope { get; set; }
		public string Name { get; set; }
		public string PrimaryTriggerId { get; set; }
		public string TriggerBoolean { get; set; }
	}

	/// <summary>
	/// Keeps the create request's scheduling fields and SubType but has no Type or scope ids.
	/// </summary>
	public class UpdateWorkflowTriggerRequest
	{
		public string Description { get; set; }
		public bool? IsScheduled { get; set; }
		public string Name { get; set; }
		public string ProcessInterval { get; set; }
		public int? ProcessStartDay { get; set; }
		public int? ProcessStartHour { get; set; }
		public int? ProcessStartMinute { get; set; }
		public Dictionary<string, object> Settings { get; set; }
		public string SubType { get; set; }
	}

	/// <summary>
	/// Holds every reference an action may use as separate strings. All of them are optional, and
	/// the type requires none.
	/// </summary>
	public class WorkflowActionDetailResponse
	{
		public string ApprovalProcessGroupId { get; set; }
		public string ApprovalProcessId { get; set; }
		public string ApprovalProcessMemberId { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string CreatingDocTypeId { get; set; }
		public string Description { get; set; }
		public bool DisableUIEdit { get; set; }
		public string DocTypeFieldExternalLookupId { get; set; }
		public string DocTypeFieldId { get; set; }
		/// <summary>
		/// DocTypeFieldId, DocTypeFieldId2 and DocTypeFieldId3 are three independent field slots.
		/// </summary>
		public string DocTypeFieldId2 { get; set; }
		public string DocTypeFieldId3 { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public string DocumentFolderBrowseId { get; set; }
		public string DocumentFolderId { get; set; }
		public string DocumentFolderPath { get; set; }
		public string ExportDataTemplateId { get; set; }
		public string ExternalApplicationId { get; set; }
		public bool GlobalForCatalogDocTypes { get; set; }
		public bool HideFromDocTypeScope { get; set; }
		public string Id { get; set; }
		public bool IsGlobal { get; set; }
		public string MessageTemplateId { get; set; }
		public string Name { get; set; }
		public string NewCatalogId { get; set; }
		public string NewDocTypeId { get; set; }
		public string PacketTemplateId { get; set; }
		public string ReportTemplateId { get; set; }
		public Dictionary<string, object> Settings { get; set; }
		public string Type { get; set; }
		/// <summary>
		/// A plain int that is 0 when unset.
		/// </summary>
		public int UsageCount { get; set; }
		public string UserId { get; set; }
	}

	public class WorkflowActionListItemResponse
	{
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public string DetailsHtml { get; set; }
		public string DetailsTooltip { get; set; }
		public bool DisableUIEdit { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public bool GlobalForCatalogDocTypes { get; set; }
		public string Id { get; set; }
		public bool IsGlobal { get; set; }
		public int ItemOrder { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public int UsageCount { get; set; }
	}

	/// <summary>
	/// TotalCount is set apart from Actions; this type does not derive it from Actions.Count.
	/// </summary>
	public class WorkflowActionListResponse
	{
		public List<WorkflowActionListItemResponse> Actions { get; set; }
		public int TotalCount { get; set; }
	}

	public class WorkflowActionTypeResponse
	{
		public bool AllowPacket { get; set; }
		public string Description { get; set; }
		public string DisplayName { get; set; }
		public bool GlobalForCatalogDocTypes { get; set; }
		public bool HideFromDocTypeScope { get; set; }
		public bool IsGlobal { get; set; }
		public string ObjectType { get; set; }
		public string ScopeType { get; set; }
		public string Type { get; set; }
	}

	public class WorkflowLookupItem
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// Uses the list item types for its Actions and Triggers, not the detail types.
	/// </summary>
	public class WorkflowRuleDetailResponse
	{
		public List<WorkflowActionListItemResponse> Actions { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public bool DisableUIEdit { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public bool Enabled { get; set; }
		public bool HideFromDocTypeScope { get; set; }
		public string Id { get; set; }
		public bool IsGlobal { get; set; }
		public string Name { get; set; }
		public string PrimaryTriggerId { get; set; }
		public string TriggerBoolean { get; set; }
		public List<WorkflowTriggerListItemResponse> Triggers { get; set; }
	}

	public class WorkflowRuleListItemResponse
	{
		/// <summary>
		/// ActionCount and TriggerCount are plain ints set independently of any list.
		/// </summary>
		public int ActionCount { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public string DetailsHtml { get; set; }
		public string DetailsTooltip { get; set; }
		public bool DisableUIEdit { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public bool Enabled { get; set; }
		public string Id { get; set; }
		public bool IsGlobal { get; set; }
		public string Name { get; set; }
		public string PrimaryTriggerName { get; set; }
		public int TriggerCount { get; set; }
	}

	/// <summary>
	/// Same count-plus-list pairing as WorkflowActionListResponse, with no link between the two.
	/// </summary>
	public class WorkflowRuleListResponse
	{
		public List<WorkflowRuleListItemResponse> Rules { get; set; }
		public int TotalCount { get; set; }
	}

	/// <summary>
	/// Seven independent counts. The type does not compute TotalRules from EnabledRules and
	/// DisabledRules, nor any other total from its parts.
	/// </summary>
	public class WorkflowSummaryResponse
	{
		public int DisabledRules { get; set; }
		public int DocTypeRules { get; set; }
		public int EnabledRules { get; set; }
		public int GlobalRules { get; set; }
		public int TotalActions { get; set; }
		public int TotalRules { get; set; }
		public int TotalTriggers { get; set; }
	}

	public class WorkflowTriggerDetailResponse
	{
		public string ApprovalProcessGroupId { get; set; }
		public string ApprovalProcessId { get; set; }
		public string ApprovalProcessMemberId { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public bool DisableUIEdit { get; set; }
		public string DocTypeFieldId { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public string Id { get; set; }
		public bool IsScheduled { get; set; }
		public string Name { get; set; }
		public string PacketTemplateId { get; set; }
		public string ProcessInterval { get; set; }
		public int? ProcessStartDay { get; set; }
		public int? ProcessStartHour { get; set; }
		public int? ProcessStartMinute { get; set; }
		public Dictionary<string, object> Settings { get; set; }
		public string SubType { get; set; }
		public string Type { get; set; }
		public int UsageCount { get; set; }
	}

	public class WorkflowTriggerListItemResponse
	{
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public string DetailsHtml { get; set; }
		public string DetailsTooltip { get; set; }
		public bool DisableUIEdit { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public string Id { get; set; }
		public bool IsScheduled { get; set; }
		public string Name { get; set; }
		public string SubType { get; set; }
		public string Type { get; set; }
		public int UsageCount { get; set; }
	}

	public class WorkflowTriggerListResponse
	{
		public int TotalCount { get; set; }
		public List<WorkflowTriggerListItemResponse> Triggers { get; set; }
	}

	/// <summary>
	/// One subtype within a trigger type; GlobalDisplayName is a second label kept beside
	/// DisplayName.
	/// </summary>
	public class WorkflowTriggerSubTypeResponse
	{
		public string DisplayName { get; set; }
		public string EventType { get; set; }
		public string GlobalDisplayName { get; set; }
		public string Name { get; set; }
		public string ObjectType { get; set; }
		public string ScopeType { get; set; }
	}

	/// <summary>
	/// Nests its subtypes as a list of WorkflowTriggerSubTypeResponse, which repeats EventType,
	/// ObjectType and ScopeType at the subtype level.
	/// </summary>
	public class WorkflowTriggerTypeResponse
	{
		public string Description { get; set; }
		public bool DisplayInGlobalAdminScopeOnly { get; set; }
		public string DisplayName { get; set; }
		public string EventType { get; set; }
		public string ObjectType { get; set; }
		public string ScopeType { get; set; }
		public List<WorkflowTriggerSubTypeResponse> SubTypes { get; set; }
		public string Type { get; set; }
	}
}
