/*
 * Starts an approval process for a document or packet, and builds and saves the admin controls
 * that configure it. The target is stored in two places: the process or group id goes in the
 * action's own columns, and the evaluation type and optional priority go in the action's Xml
 * through SetStartOptions. RenderUIDetails preselects its drop-downs from those stored values.
 * SaveUIDetails reads the controls back and writes both places. GetAbstractDetails summarises
 * them, and PerformAction resolves the real process at run time and passes it to
 * ApprovalProcessStep.Assign.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		/// <summary>
		/// Starts an approval process on the document (or packet). IdAPGroupEvaluationType says
		/// which: Single starts the action's process (ApprovalProcessId); Group starts the process
		/// the document has been assigned within the action's approval process group
		/// (ApprovalProcessGroupId), for the user assigned with it. IdApprovalProcessPriority, when
		/// set, overrides the process's own priority.
		/// </summary>
		public class ApprovalProcessStart : ActionType
		{
			/// <summary>
			/// The base constructor gets the owning action and setActionToThisType. The settings
			/// below limit this type to documents in doc type scope, with packets allowed.
			/// </summary>
			public ApprovalProcessStart(WorkflowAction action, bool setActionToThisType)
				: base(action, setActionToThisType)
			{
				this.ActionDescription = LocalizedResources.SR_WorkflowAction_ApprovalProcessStart_ActionDescription;
				this.ObjectType = WorkflowRule.ObjectType.Document;
				this.ScopeType = WorkflowRule.ScopeType.DocType;
				this.AllowPacket = true;
				// An approval process belongs to one doc type, so this action can never be shared.
				this.Global = false;
				this.GlobalForCatalogDocTypes = false;
			}

			/// <summary>
			/// Reads the evaluation type from the Xml. If the value is missing or does not parse as
			/// the enum, it falls back on the id columns: an action with a group id counts as Group
			/// and any other as Single. This way an action whose Xml lacks the setting still
			/// resolves.
			/// </summary>
			private WorkflowTrigger.TriggerType.APGroupEvaluationType GroupEvaluation
			{
				get
				{
					WorkflowTrigger.TriggerType.APGroupEvaluationType groupEvaluation;
					if (!Enum.TryParse(LoadPropertyFromXml(IdAPGroupEvaluationType), out groupEvaluation))
					{
						groupEvaluation = Action.ApprovalProcessGroupId.HasValue
							? WorkflowTrigger.TriggerType.APGroupEvaluationType.Group
							: WorkflowTrigger.TriggerType.APGroupEvaluationType.Single;
					}
					return groupEvaluation;
				}
			}

			/// <summary>
			/// Null when the Xml holds no priority or its value is not an integer. PerformAction
			/// and the UI then fall back on the process's own priority.
			/// </summary>
			private int? Priority
			{
				get
				{
					int priority;
					if (int.TryParse(LoadPropertyFromXml(IdApprovalProcessPriority), out priority))
					{
						return priority;
					}
					return null;
				}
			}

			/// <summary>
			/// Writes the start settings; a null priority leaves the process's own priority in force.
			/// </summary>
			public void SetStartOptions(WorkflowTrigger.TriggerType.APGroupEvaluationType groupEvaluation, int? priority = null)
			{
				// Builds the Xml through GenerateXml, updates the evaluation key and, if given,
				// the priority key in it, then stores the whole text in Action.Xml.
				XmlDocument xmlDoc = this.GenerateXml();
				this.UpdateXml(xmlDoc, IdAPGroupEvaluationType, groupEvaluation.ToString());
				if (priority.HasValue)
				{
					this.UpdateXml(xmlDoc, IdApprovalProcessPriority, priority.Value.ToString());
				}
				this.Action.Xml = xmlDoc.OuterXml;
			}

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
				RenderScopeDropDowns(UI, postBackData, true);

				List<ListItem> evaluationItems = new List<ListItem>();
				evaluationItems.Add(new ListItem(LocalizedResources.SR_WorkflowAction_ActionType_RenderAPGroupEvaluationTypeDropDown_Single,
					WorkflowTrigger.TriggerType.APGroupEvaluationType.Single.ToString()));
				evaluationItems.Add(new ListItem(LocalizedResources.SR_WorkflowAction_ActionType_RenderAPGroupEvaluationTypeDropDown_Group,
					WorkflowTrigger.TriggerType.APGroupEvaluationType.Group.ToString()));
				// The SelectedValue of the list returned here decides whether the group list or
				// the process list is rendered next.
				DropDownList cbxEvaluation = RenderDropDown(UI, postBackData, IdAPGroupEvaluationType, LocalizedResources.SR_WorkflowAction_APGroupEvaluation,
					evaluationItems, GroupEvaluation.ToString(), true);

				List<ListItem> items = new List<ListItem>();
				if (cbxEvaluation.SelectedValue == WorkflowTrigger.TriggerType.APGroupEvaluationType.Group.ToString())
				{
					// Only groups of the action's doc type are offered. Each value is the id in
					// "N" format (32 hex digits, no hyphens), which SaveUIDetails hands to
					// ParseGuid.
					ApprovalProcessGroupCollection groups = new ApprovalProcessGroupCollection();
					if (groups.LoadByDocType(Action.DocTypeId.Value))
					{
						foreach (ApprovalProcessGroup group in groups)
						{
							items.Add(new ListItem(group.Name, group.Id.Value.ToString("N")));
						}
					}
					// With no group to offer, a message replaces the list. Because the method
					// returns here, the priority drop-down is not rendered either.
					if (items.Count == 0)
					{
						RenderNoDetailsMessage(UI, LocalizedResources.SR_WorkflowAction_NoAvailableAPGroupsInDocType);
						return;
					}
					RenderDropDown(UI, postBackData, IdApprovalProcessGroup, LocalizedResources.SR_WorkflowAction_APGroup,
						items, GuidToValue(Action.ApprovalProcessGroupId), false);
				}
				else
				{
					ApprovalProcessCollection processes = new ApprovalProcessCollection();
					// Only processes of the action's doc type are listed, with ids in the same "N"
					// format as the groups.
					if (processes.LoadByDocType(Action.DocTypeId.Value))
					{
						foreach (ApprovalProcess process in processes)
						{
							items.Add(new ListItem(process.Name, process.Id.Value.ToString("N")));
						}
					}
					// With no process to offer, the message is shown and the method returns before
					// the priority drop-down, as in the group branch.
					if (items.Count == 0)
					{
						RenderNoDetailsMessage(UI, LocalizedResources.SR_WorkflowAction_NoApprovalProcessInDocType);
						return;
					}
					RenderDropDown(UI, postBackData, IdApprovalProcess, LocalizedResources.SR_WorkflowAction_ApprovalProcess,
						items, GuidToValue(Action.ApprovalProcessId), false);
				}

				// 1 is the highest priority and 10 the lowest; the empty entry keeps the process's own.
				List<ListItem> priorityItems = new List<ListItem>();
				// The empty entry has an empty value. SaveUIDetails cannot parse it as an integer,
				// so it is saved as a null priority.
				priorityItems.Add(new ListItem("", ""));
				// Values run from 1 to 10, and only the two ends get a label. For example, 1 shows
				// as "1 - " plus the Highest text and has the value "1".
				for (int i = 1; i <= 10; i++)
				{
					string text = i.ToString();
					if (i == 1)
					{
						text += " - " + LocalizedResources.SR_WorkflowAction_ActionType_RenderApprovalProcessPrioritySelector_Highest;
					}
					else if (i == 10)
					{
						text += " - " + LocalizedResources.SR_WorkflowAction_ActionType_RenderApprovalProcessPrioritySelector_Lowest;
					}
					priorityItems.Add(new ListItem(text, i.ToString()));
				}
				// Preselects the stored priority, or the empty entry when none is stored.
				RenderDropDown(UI, postBackData, IdApprovalProcessPriority, LocalizedResources.SR_WorkflowAction_Priority,
					priorityItems, Priority.HasValue ? Priority.Value.ToString() : "", false);
			}

			public override void SaveUIDetails(Control UI)
			{
				// Scope is saved first. The evaluation type then decides which id column is set
				// and which is cleared, so after a save only one of ApprovalProcessId and
				// ApprovalProcessGroupId holds a value.
				SaveScopeFromUI(UI);

				DropDownList cbxEvaluation = UI.FindControl(IdAPGroupEvaluationType) as DropDownList;
				// Single is the starting value, used when no evaluation drop-down is found on the
				// page.
				WorkflowTrigger.TriggerType.APGroupEvaluationType groupEvaluation = WorkflowTrigger.TriggerType.APGroupEvaluationType.Single;
				if (cbxEvaluation != null)
				{
					Enum.TryParse(cbxEvaluation.SelectedValue, out groupEvaluation);
				}

				if (groupEvaluation == WorkflowTrigger.TriggerType.APGroupEvaluationType.Group)
				{
					DropDownList cbxGroup = UI.FindControl(IdApprovalProcessGroup) as DropDownList;
					// A missing list or an unparsable value gives a null id. That null is rejected
					// next with the same text the page shows when the doc type has no groups.
					Action.ApprovalProcessGroupId = cbxGroup == null ? null : ParseGuid(cbxGroup.SelectedValue);
					if (!Action.ApprovalProcessGroupId.HasValue)
					{
						throw new Exception(LocalizedResources.SR_WorkflowAction_NoAvailableAPGroupsInDocType);
					}
					// Clearing the process id leaves the group as the only stored target.
					Action.ApprovalProcessId = null;
				}
				else
				{
					DropDownList cbxProcess = UI.FindControl(IdApprovalProcess) as DropDownList;
					Action.ApprovalProcessId = cbxProcess == null ? null : ParseGuid(cbxProcess.SelectedValue);
					if (!Action.ApprovalProcessId.HasValue)
					{
						throw new Exception(LocalizedResources.SR_WorkflowAction_NoApprovalProcessInDocType);
					}
					// Clearing the group id leaves the process as the only stored target.
					Action.ApprovalProcessGroupId = null;
				}

				int priority;
				DropDownList cbxPriority = UI.FindControl(IdApprovalProcessPriority) as DropDownList;
				// The Xml is written last, after both id columns. An empty priority entry fails
				// int.TryParse and is passed on as null.
				SetStartOptions(groupEvaluation,
					(cbxPriority != null && int.TryParse(cbxPriority.SelectedValue, out priority)) ? priority : (int?)null);
			}

			/// <summary>
			/// Adds the group name or the process name, depending on the evaluation type; the entry
			/// is skipped when the id is unset or its record does not load. The priority is added
			/// when one is stored. Example: Single with process "Invoices" and priority 3 gives two
			/// entries, "Invoices" and "3".
			/// </summary>
			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details = new Dictionary<string, string>();
				if (GroupEvaluation == WorkflowTrigger.TriggerType.APGroupEvaluationType.Group)
				{
					if (Action.ApprovalProcessGroupId.HasValue && Action.UpToApprovalProcessGroupByApprovalProcessGroupId != null)
					{
						details.Add(LocalizedResources.SR_WorkflowAction_APGroup, Action.UpToApprovalProcessGroupByApprovalProcessGroupId.Name);
					}
				}
				else if (Action.ApprovalProcessId.HasValue && Action.UpToApprovalProcessByApprovalProcessId != null)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_ApprovalProcess, Action.UpToApprovalProcessByApprovalProcessId.Name);
				}
				if (Priority.HasValue)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_Priority, Priority.Value.ToString());
				}
				return details;
			}

			/// <summary>
			/// For Group, the assignment comes from the event's ApprovalProcesses parameter (the
			/// choices made at capture) and else from the document's stored assignments; a document
			/// with no assignment in the group is left alone. ApprovalProcessStep.Assign itself skips a
			/// disabled process or a document already on it.
			/// </summary>
			public override void PerformAction(ref object objectToProcess, WorkflowRule.ObjectType objectType, WorkflowRuleTrigger callingRuleTrigger, Dictionary<string, string> parameters)
			{
				// Null parameters are replaced by an empty dictionary so the ContainsKey lookups
				// below need no null checks.
				parameters = parameters ?? new Dictionary<string, string>();

				Document doc = WorkflowRule.GetDocumentFromObjectToProcess(objectToProcess, objectType);
				// Without a saved document there is nothing to start, so this is logged as a
				// warning and the action returns without an exception.
				if (doc == null || !doc.Id.HasValue)
				{
					LogHelper.Log(string.Format("Workflow - {0}: no document found for {1}", ActionDescription, objectToProcess), TraceEventType.Warning, "Workflow");
					return;
				}

				// For Single, the action's process is started and the action's UserId is passed as
				// the user. For Group, both values are replaced below.
				Guid? approvalProcessId = Action.ApprovalProcessId;
				Guid? userIdForSingleUserGroupMember = Action.UserId;
				if (GroupEvaluation == WorkflowTrigger.TriggerType.APGroupEvaluationType.Group)
				{
					// Cleared so a Group action never falls back on ApprovalProcessId; if no group
					// member resolves, nothing is started.
					approvalProcessId = null;
					Guid groupId = Action.ApprovalProcessGroupId.Value;
					Guid groupMemberId = Guid.Empty;

					Dictionary<Guid, Guid> approvalProcessUsers = new Dictionary<Guid, Guid>();
					Dictionary<Guid, Guid> approvalProcesses = new Dictionary<Guid, Guid>();
					// Example: if the event's ApprovalProcesses map links group G to member M and
					// user U, then M and U are used. Otherwise groupMemberId stays Guid.Empty and
					// the document's stored assignment is read instead.
					if (parameters.ContainsKey(WorkflowRule.paramApprovalProcesses))
					{
						approvalProcesses = Document.XmlToApprovalProcesses(parameters[WorkflowRule.paramApprovalProcesses], out approvalProcessUsers);
					}
					if (approvalProcesses.ContainsKey(groupId))
					{
						groupMemberId = approvalProcesses[groupId];
						// A group entry without a matching user gives a null user.
						userIdForSingleUserGroupMember = approvalProcessUsers.ContainsKey(groupId) ? approvalProcessUsers[groupId] : (Guid?)null;
					}
					// Guid.Empty means no assignment, both for the parameter map and for the
					// result of GetApprovalProcess.
					if (groupMemberId == Guid.Empty)
					{
						groupMemberId = doc.GetApprovalProcess(groupId, out userIdForSingleUserGroupMember);
					}

					ApprovalProcessGroupMember groupMember = new ApprovalProcessGroupMember();
					// The member record links the assignment to its process. An empty or unknown
					// member id leaves approvalProcessId null.
					if (groupMemberId != Guid.Empty && groupMember.LoadByPrimaryKey(groupMemberId))
					{
						approvalProcessId = groupMember.ApprovalProcessId;
					}
				}

				ApprovalProcess process = new ApprovalProcess();
				// Covers both a missing id and an id whose process does not load. It is logged at
				// Verbose level and the action returns quietly.
				if (!approvalProcessId.HasValue || !process.LoadByPrimaryKey(approvalProcessId.Value))
				{
					LogHelper.Log(string.Format("Workflow - {0}: no approval process to start for document {1}", ActionDescription, doc.Id.Value),
						TraceEventType.Verbose, "Workflow");
					return;
				}

				// GetActingUser takes the acting user from the parameters and the document. The
				// action's priority is used when set, and otherwise process.Priority.Value. The
				// packet argument is null unless the processed object is a Packet.
				User actingUser = GetActingUser(parameters, doc);
				ApprovalProcessStep.Assign(LocalizedResources.SR_WorkflowAction_ProcessStartedByWorkflowRule, userIdForSingleUserGroupMember,
					actingUser, doc, process, Priority ?? process.Priority.Value, objectToProcess as Packet,
					new UserLicense().Edition, true, new XmlKeyedSection.ApprovalProcessSettings());
			}
		}
	}
}
