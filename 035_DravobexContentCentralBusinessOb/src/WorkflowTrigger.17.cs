/*
 * Builds the ASP.NET controls that edit a workflow trigger's settings, and reads saved settings
 * back from the trigger's XML, as shared helpers of the abstract TriggerType. Each Render method
 * adds a label and an input to the given container and picks the selection in a fixed order: the
 * stored trigger value if it is among the items, then any posted value for the control's id, else
 * the first item. Several methods then write the shown choice back to Trigger. Auto-posting
 * drop-downs make the page rebuild, so later selectors such as the stage lists depend on values
 * written by earlier ones. The getters copy list box items into arrays and subtract selected items
 * from candidates, and the helper properties parse single values from Trigger.Xml with fallback
 * defaults.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Collections.Specialized;

using Infragistics.Web.UI.EditorControls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		#region TRIGGER TYPE ABSTRACT CLASS -----------------------------------
		public abstract partial class TriggerType
		{
			/// <summary>
			/// Builds the process-evaluation drop-down of stage change types and returns it so the
			/// caller can read the selection. The options depend on apEvalType. Group evaluation
			/// offers only the process-wide types. Single evaluation adds ArrivalToStage and
			/// AdminRemoval, and adds Approve, Reject and RejectSource as well when the trigger's
			/// approval process has more than one member.
			/// </summary>
			protected DropDownList RenderStageChangeTypeDropDown(
				NameValueCollection postBackData, Control UI, APGroupEvaluationType apEvalType)
			{
				Label labelStageChangeType = new Label();
				labelStageChangeType.ID = "labelIdApprovalProcessStageChangeType";
				labelStageChangeType.CssClass = "labelMedium";
				labelStageChangeType.Text = LocalizedResources.SR_WorkflowTrigger_ProcessEvaluationColon + "&nbsp;";
				UI.Controls.Add(labelStageChangeType);

				DropDownList dropDownStageChangeType = new DropDownList();
				dropDownStageChangeType.ID = IdApprovalProcessStageChangeType;
				dropDownStageChangeType.CssClass = "dropDownNoMargin";
				dropDownStageChangeType.AutoPostBack = true;
				dropDownStageChangeType.EnableViewState = false;

				// Determine if there are more then 1 process members.
				bool multiMembersExist = false;
				// Members are only counted for a single process. For a group the flag stays false,
				// and the approval process is not read through Trigger at all.
				if (apEvalType == APGroupEvaluationType.Single)
				{
					multiMembersExist =
						Trigger.UpToApprovalProcessByApprovalProcessId.ApprovalProcessMemberCollectionByApprovalProcessId.Count > 1;
				}

				// Enum order sets item order. Types whose case leaves the text empty, and any enum
				// value without a case, are left out. For example, with a single process of one
				// member, Approve, Reject and RejectSource drop out while ArrivalToStage stays.
				foreach (StageChangeEvaluationType changeType in Enum.GetValues(typeof(StageChangeEvaluationType)))
				{
					string text = "";
					switch (changeType)
					{
						case StageChangeEvaluationType.All:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_All;
							break;
						case StageChangeEvaluationType.NewArrivals:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_NewArrivals;
							break;
						case StageChangeEvaluationType.Completions:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_Completions;
							break;
						case StageChangeEvaluationType.RejectionCompletions:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectionCompletions;
							break;
						case StageChangeEvaluationType.AllApprovals:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllApprovals;
							break;
						case StageChangeEvaluationType.AllApprovalsExceptFinal:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllApprovalsExceptFinal;
							break;
						case StageChangeEvaluationType.AllRejections:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllRejections;
							break;
						case StageChangeEvaluationType.AllRejectionsExceptFirst:
							text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllRejectionsExceptFirst;
							break;
						case StageChangeEvaluationType.Approve:
							if (multiMembersExist && (apEvalType == APGroupEvaluationType.Single))
							{
								text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_Approve;
							}
							break;
						case StageChangeEvaluationType.Reject:
							if (multiMembersExist && (apEvalType == APGroupEvaluationType.Single))
							{
								text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectDestination;
							}
							break;
						case StageChangeEvaluationType.RejectSource:
							if (multiMembersExist && (apEvalType == APGroupEvaluationType.Single))
							{
								text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectSource;
							}
							break;
						case StageChangeEvaluationType.ArrivalToStage:
							if (apEvalType == APGroupEvaluationType.Single)
							{
								text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_ArrivalToStage;
							}
							break;
						case StageChangeEvaluationType.AdminRemoval:
							if (apEvalType == APGroupEvaluationType.Single)
							{
								text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AdminRemoval;
							}
							break;
					}

					if (!string.IsNullOrEmpty(text))
					{
						dropDownStageChangeType.Items.Add(new ListItem(text, changeType.ToString()));
					}
				}
				// The type stored in Trigger.Xml is preselected, falling back to All when missing
				// or unparsable. A posted value for this id then replaces it, so the latest choice
				// wins across postbacks.
				dropDownStageChangeType.SelectedValue = StageChangeType.ToString();
				if (postBackData[IdApprovalProcessStageChangeType] != null)
				{
					dropDownStageChangeType.SelectedValue = postBackData[IdApprovalProcessStageChangeType];
				}
				UI.Controls.Add(dropDownStageChangeType);

				return dropDownStageChangeType;
			}

			/// <summary>
			/// Lists the approval process members a stage-change trigger can point at and writes
			/// the chosen member id to Trigger.ApprovalProcessMemberId. The caption reads source
			/// for RejectSource and destination for every other type.
			/// </summary>
			protected void RenderApprovalProcessStageChangeSelector(
				NameValueCollection postBackData, Control UI, StageChangeEvaluationType stageChangeType)
			{
				Label labelStageChangeSelector = new Label();
				labelStageChangeSelector.ID = "labelIdApprovalProcessStageChange";
				labelStageChangeSelector.CssClass = "labelMedium";
				if (stageChangeType == StageChangeEvaluationType.RejectSource)
				{
					labelStageChangeSelector.Text = LocalizedResources.SR_WorkflowTrigger_StageSourceColon + "&nbsp;";
				}
				else
				{
					labelStageChangeSelector.Text = LocalizedResources.SR_WorkflowTrigger_StageDestinationColon + "&nbsp;";
				}
				UI.Controls.Add(labelStageChangeSelector);

				DropDownList dropDownStageChange = new DropDownList();
				dropDownStageChange.ID = IdApprovalProcessStageChange;
				dropDownStageChange.CssClass = "dropDownNoMargin";
				dropDownStageChange.EnableViewState = false;

				// Add order by to query.
				ApprovalProcessMemberCollection coll =
					Trigger.UpToApprovalProcessByApprovalProcessId.ApprovalProcessMemberCollectionByApprovalProcessId;
				// Approve lists members by rising position and every other type by falling
				// position. Together with the skip below, this drops the first member of that
				// order. For positions 1 to 4, Approve shows 2, 3, 4 and Reject shows 3, 2, 1.
				if (stageChangeType == StageChangeEvaluationType.Approve)
				{
					coll.Query.OrderBy(coll.Query.Position.Ascending);
				}
				else
				{
					coll.Query.OrderBy(coll.Query.Position.Descending);
				}
				coll.Query.Load();

				// The first member in query order is skipped except for RejectSource, which lists
				// all members, e.g. 4, 3, 2, 1.
				bool isFirstItem = true;
				foreach (ApprovalProcessMember approvalProcessMember in coll)
				{
					if (isFirstItem)
					{
						isFirstItem = false;
						if (stageChangeType != StageChangeEvaluationType.RejectSource)
						{
							continue;
						}
					}

					// Positions are zero-padded to the number of digits in the member count. With
					// 12 members, position 3 shows as "03: "; with 9 members it shows as "3: ".
					var position = approvalProcessMember.Position.Value.ToString();
					var text = position.PadLeft(coll.Count.ToString().Length, '0') + ": ";

					// The override name is used only when the member's process allows overrides
					// and the member has a non-empty override. Otherwise MemberName is shown.
					if (approvalProcessMember.UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value &&
						!string.IsNullOrEmpty(approvalProcessMember.MemberNameOverride))
					{
						text += approvalProcessMember.MemberNameOverride;
					}
					else
					{
						text += approvalProcessMember.MemberName;
					}
					// Group members get a localized group marker after the name so they can be
					// told apart from single users.
					if (approvalProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
					{
						text += " " + LocalizedResources.SR_WorkflowTrigger_GroupParens;
					}
					// Values are member ids in Guid "N" format, 32 hex digits without hyphens. The
					// same form is used to match the stored id and to parse the choice back below.
					dropDownStageChange.Items.Add(new ListItem(text, approvalProcessMember.Id.Value.ToString("N")));
				}

				// The stored member is preselected only when it is one of the listed items. A
				// posted value then replaces it.
				if (Trigger.ApprovalProcessMemberId != null)
				{
					ListItem apmItem = dropDownStageChange.Items.FindByValue(Trigger.ApprovalProcessMemberId.Value.ToString("N"));
					if (apmItem != null)
					{
						dropDownStageChange.SelectedValue = Trigger.ApprovalProcessMemberId.Value.ToString("N");
					}
				}

				if (postBackData[IdApprovalProcessStageChange] != null)
				{
					dropDownStageChange.SelectedValue = postBackData[IdApprovalProcessStageChange];
				}
				UI.Controls.Add(dropDownStageChange);

				// With nothing stored or posted, the first listed member is written back. new Guid
				// needs a non-empty value, so at least one member must be listed when this runs.
				Trigger.ApprovalProcessMemberId = new Guid(dropDownStageChange.SelectedValue);
			}

			/// <summary>
			/// Offers all packet templates and writes the choice to Trigger.PacketTemplateId. When
			/// LoadAll reports no templates, it shows a message and clears the stored id instead of
			/// adding a drop-down.
			/// </summary>
			protected void RenderPacketTemplateSelector(NameValueCollection postBackData, Control UI, bool autoPostBack)
			{
				PacketTemplateCollection packetTemplates = new PacketTemplateCollection();
				bool templatesExist = false;
				if (packetTemplates.LoadAll())
				{
					templatesExist = true;
				}

				Label labelPacketTemplate = new Label();
				labelPacketTemplate.ID = "labelIdPacketTemplate";
				labelPacketTemplate.CssClass = "labelMedium";
				if (templatesExist)
				{
					labelPacketTemplate.Text = LocalizedResources.SR_WorkflowTrigger_PacketTemplateColon + "&nbsp;";
				}
				else
				{
					labelPacketTemplate.Text = LocalizedResources.SR_WorkflowTrigger_NoPacketTemplatesExistInSystem;
					// The stored id is cleared because no drop-down is added from which one could
					// be chosen.
					Trigger.PacketTemplateId = null;
				}

				UI.Controls.Add(labelPacketTemplate);

				if (templatesExist)
				{
					DropDownList dropDownPacketTemplate = new DropDownList();
					dropDownPacketTemplate.ID = IdPacketTemplate;
					dropDownPacketTemplate.CssClass = "dropDownNoMargin";
					dropDownPacketTemplate.EnableViewState = false;
					// Auto-posting is left to the caller, unlike the evaluation drop-downs in this
					// class, which always post back.
					dropDownPacketTemplate.AutoPostBack = autoPostBack;

					foreach (PacketTemplate pt in packetTemplates)
					{
						dropDownPacketTemplate.Items.Add(new ListItem(pt.Name, pt.Id.Value.ToString("N")));
					}
					
					if (Trigger.PacketTemplateId != null)
					{
						// ListItem equality compares both text and value. The stored template is
						// therefore preselected only when its current name and its id both match a
						// listed item.
						ListItem li = new ListItem(
							Trigger.UpToPacketTemplateByPacketTemplateId.Name, Trigger.PacketTemplateId.Value.ToString("N"));
						if (dropDownPacketTemplate.Items.Contains(li))
						{
							dropDownPacketTemplate.SelectedValue = Trigger.PacketTemplateId.Value.ToString("N");
						}
					}

					if (postBackData[IdPacketTemplate] != null)
					{
						dropDownPacketTemplate.SelectedValue = postBackData[IdPacketTemplate];
					}
					UI.Controls.Add(dropDownPacketTemplate);

					// When nothing is stored or posted, the first loaded template becomes the
					// trigger's template.
					Trigger.PacketTemplateId = new Guid(dropDownPacketTemplate.SelectedValue);
				}
			}
			
			/// <summary>
			/// Builds the approval process evaluation drop-down, single process or group. It
			/// auto-posts so the dependent controls can be rebuilt.
			/// </summary>
			protected DropDownList RenderAPGroupEvaluationTypeDropDown(NameValueCollection postBackData, Control UI)
			{
				Label labelIdAPGroupEvaluationType = new Label();
				labelIdAPGroupEvaluationType.ID = "labelIdAPGroupEvaluationType";
				labelIdAPGroupEvaluationType.CssClass = "labelMedium";
				labelIdAPGroupEvaluationType.Text = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessEvaluationColon + "&nbsp;";
				UI.Controls.Add(labelIdAPGroupEvaluationType);

				DropDownList dropDownIdAPGroupEvaluationType = new DropDownList();
				dropDownIdAPGroupEvaluationType.ID = IdAPGroupEvaluationType;
				dropDownIdAPGroupEvaluationType.CssClass = "dropDownNoMargin";
				dropDownIdAPGroupEvaluationType.EnableViewState = false;
				dropDownIdAPGroupEvaluationType.AutoPostBack = true;
				foreach (APGroupEvaluationType evalType in Enum.GetValues(typeof(APGroupEvaluationType)))
				{
					string text;
					switch (evalType)
					{
						case APGroupEvaluationType.Single:
							text = LocalizedResources.SR_WorkflowTrigger_SingleApprovalProcess;
							break;
						case APGroupEvaluationType.Group:
							text = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessGroup;
							break;
						// Any enum value without its own case is shown with the single-process
						// text but keeps its own enum name as the item value.
						default:
							text = LocalizedResources.SR_WorkflowTrigger_SingleApprovalProcess;
							break;
					}

					if (!string.IsNullOrEmpty(text))
					{
						dropDownIdAPGroupEvaluationType.Items.Add(new ListItem(text, evalType.ToString()));
					}
				}
				// Starts from the trigger's stored APGroupEvaluation. A posted value for this id
				// then replaces it.
				dropDownIdAPGroupEvaluationType.SelectedValue = APGroupEvaluation.ToString();

				if (postBackData[IdAPGroupEvaluationType] != null)
				{
					dropDownIdAPGroupEvaluationType.SelectedValue = postBackData[IdAPGroupEvaluationType];
				}
				UI.Controls.Add(dropDownIdAPGroupEvaluationType);

				return dropDownIdAPGroupEvaluationType;
			}

			/// <summary>
			/// Builds the auto-posting drop-down that picks all approval processes or selected
			/// ones. Returns the drop-down so the caller can read its selection.
			/// </summary>
			protected DropDownList RenderApprovalProcessEvaluationTypeDropDown(NameValueCollection postBackData, Control UI)
			{
				Label labelApprovalProcessEvaluationType = new Label();
				labelApprovalProcessEvaluationType.ID = "labelIdApprovalProcessEvaluationType";
				labelApprovalProcessEvaluationType.CssClass = "labelMedium";
				labelApprovalProcessEvaluationType.Text = LocalizedResources.SR_WorkflowTrigger_ProcessEvaluationColon + "&nbsp;";
				UI.Controls.Add(labelApprovalProcessEvaluationType);

				DropDownList dropDownApprovalProcessEvaluationType = new DropDownList();
				dropDownApprovalProcessEvaluationType.ID = IdApprovalProcessEvaluationType;
				dropDownApprovalProcessEvaluationType.CssClass = "dropDownNoMargin";
				dropDownApprovalProcessEvaluationType.EnableViewState = false;
				dropDownApprovalProcessEvaluationType.AutoPostBack = true;
				// Only All and Selected are offered. Item values are the enum names, which the
				// stored ApprovalProcessEvaluation is matched against when preselecting.
				dropDownApprovalProcessEvaluationType.Items.Add(new ListItem(
					LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderApprovalProcessEvaluationTypeDropDown_All,
					ApprovalProcessEvaluationType.All.ToString()));
				dropDownApprovalProcessEvaluationType.Items.Add(new ListItem(
					LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderApprovalProcessEvaluationTypeDropDown_Selected,
					ApprovalProcessEvaluationType.Selected.ToString()));
				dropDownApprovalProcessEvaluationType.SelectedValue = ApprovalProcessEvaluation.ToString();

				if (postBackData[IdApprovalProcessEvaluationType] != null)
				{
					dropDownApprovalProcessEvaluationType.SelectedValue = postBackData[IdApprovalProcessEvaluationType];
				}
				UI.Controls.Add(dropDownApprovalProcessEvaluationType);

				return dropDownApprovalProcessEvaluationType;
			}

			/// <summary>
			/// Lists the approval processes of the trigger's document type and writes the chosen
			/// id back to Trigger.ApprovalProcessId. If none exist, it shows a message, clears the
			/// stored id and returns false.
			/// </summary>
			protected bool RenderApprovalProcessSelector(NameValueCollection postBackData, Control UI, bool autoPostBack)
			{
				ApprovalProcessCollection processes = new ApprovalProcessCollection();
				// Without a document type, LoadByDocType is not called, and the selector reports
				// that no processes exist.
				bool processesExist = Trigger.DocTypeId.HasValue && processes.LoadByDocType(Trigger.DocTypeId.Value);

				Label labelApprovalProcess = new Label();
				labelApprovalProcess.ID = "labelIdApprovalProcess";
				labelApprovalProcess.CssClass = "labelMedium";
				// The label is added before the check, so the no-process message appears where the
				// caption would otherwise be.
				UI.Controls.Add(labelApprovalProcess);

				if (!processesExist)
				{
					labelApprovalProcess.Text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderApprovalProcessSelector_NoAP;
					Trigger.ApprovalProcessId = null;
					return false;
				}
				labelApprovalProcess.Text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderApprovalProcessSelector_AP + ":&nbsp;";

				DropDownList dropDownApprovalProcess = new DropDownList();
				dropDownApprovalProcess.ID = IdApprovalProcess;
				dropDownApprovalProcess.CssClass = "dropDownNoMargin";
				dropDownApprovalProcess.EnableViewState = false;
				dropDownApprovalProcess.AutoPostBack = autoPostBack;

				foreach (ApprovalProcess process in processes)
				{
					dropDownApprovalProcess.Items.Add(new ListItem(process.Name, process.Id.Value.ToString("N")));
				}

				// A stored id is preselected only if the document type still has that process.
				// Posted data then takes precedence.
				if (Trigger.ApprovalProcessId != null &&
					dropDownApprovalProcess.Items.FindByValue(Trigger.ApprovalProcessId.Value.ToString("N")) != null)
				{
					dropDownApprovalProcess.SelectedValue = Trigger.ApprovalProcessId.Value.ToString("N");
				}

				if (postBackData[IdApprovalProcess] != null)
				{
					dropDownApprovalProcess.SelectedValue = postBackData[IdApprovalProcess];
				}
				UI.Controls.Add(dropDownApprovalProcess);

				// With nothing saved or posted, the first process in the list becomes the
				// trigger's process.
				Trigger.ApprovalProcessId = new Guid(dropDownApprovalProcess.SelectedValue);
				return true;
			}

			/// <summary>
			/// Lists the approval process groups of the trigger's document type and writes the
			/// chosen id back to Trigger.ApprovalProcessGroupId. If none exist, it shows a message,
			/// clears the stored id and returns false.
			/// </summary>
			protected bool RenderApprovalProcessGroupSelector(NameValueCollection postBackData, Control UI, bool autoPostBack)
			{
				ApprovalProcessGroupCollection groups = new ApprovalProcessGroupCollection();
				// Same flow as the approval process selector: no document type, or no loaded
				// groups, gives the message, a cleared id and false.
				bool groupsExist = Trigger.DocTypeId.HasValue && groups.LoadByDocType(Trigger.DocTypeId.Value);

				Label labelApprovalProcessGroup = new Label();
				labelApprovalProcessGroup.ID = "labelIdApprovalProcessGroup";
				labelApprovalProcessGroup.CssClass = "labelMedium";
				UI.Controls.Add(labelApprovalProcessGroup);

				if (!groupsExist)
				{
					labelApprovalProcessGroup.Text = LocalizedResources.SR_WorkflowTrigger_NoAvailableAPGroupsInDocType;
					Trigger.ApprovalProcessGroupId = null;
					return false;
				}
				labelApprovalProcessGroup.Text = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessGroupColon + "&nbsp;";

				DropDownList dropDownApprovalProcessGroup = new DropDownList();
				dropDownApprovalProcessGroup.ID = IdApprovalProcessGroup;
				dropDownApprovalProcessGroup.CssClass = "dropDownNoMargin";
				dropDownApprovalProcessGroup.EnableViewState = false;
				dropDownApprovalProcessGroup.AutoPostBack = autoPostBack;

				foreach (ApprovalProcessGroup group in groups)
				{
					dropDownApprovalProcessGroup.Items.Add(new ListItem(group.Name, group.Id.Value.ToString("N")));
				}

				if (Trigger.ApprovalProcessGroupId != null &&
					dropDownApprovalProcessGroup.Items.FindByValue(Trigger.ApprovalProcessGroupId.Value.ToString("N")) != null)
				{
					dropDownApprovalProcessGroup.SelectedValue = Trigger.ApprovalProcessGroupId.Value.ToString("N");
				}

				if (postBackData[IdApprovalProcessGroup] != null)
				{
					dropDownApprovalProcessGroup.SelectedValue = postBackData[IdApprovalProcessGroup];
				}
				UI.Controls.Add(dropDownApprovalProcessGroup);

				// When nothing is stored or posted, the first group of the document type becomes
				// the trigger's group.
				Trigger.ApprovalProcessGroupId = new Guid(dropDownApprovalProcessGroup.SelectedValue);
				return true;
			}

			/// <summary>
			/// Lists the stages (members) of the trigger's approval process in position order and
			/// writes the chosen member id back to Trigger.ApprovalProcessMemberId.
			/// </summary>
			protected void RenderApprovalProcessStageSelector(NameValueCollection postBackData, Control UI)
			{
				Label labelStage = new Label();
				labelStage.ID = "labelIdApprovalProcessStage";
				labelStage.CssClass = "labelMedium";
				labelStage.Text = LocalizedResources.SR_WorkflowTrigger_StageColon + "&nbsp;";
				UI.Controls.Add(labelStage);

				DropDownList dropDownStage = new DropDownList();
				dropDownStage.ID = IdApprovalProcessStage;
				dropDownStage.CssClass = "dropDownNoMargin";
				dropDownStage.EnableViewState = false;

				ApprovalProcessMemberCollection coll =
					Trigger.UpToApprovalProcessByApprovalProcessId.ApprovalProcessMemberCollectionByApprovalProcessId;
				// Unlike the stage-change selector, every member is listed, with no member
				// skipped.
				coll.Query.OrderBy(coll.Query.Position.Ascending);
				coll.Query.Load();

				foreach (ApprovalProcessMember approvalProcessMember in coll)
				{
					// Positions are padded to the digit count of the member total, as in the
					// stage-change selector.
					var text = approvalProcessMember.Position.Value.ToString().PadLeft(coll.Count.ToString().Length, '0') + ": ";
					if (approvalProcessMember.UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value &&
						!string.IsNullOrEmpty(approvalProcessMember.MemberNameOverride))
					{
						text += approvalProcessMember.MemberNameOverride;
					}
					else
					{
						text += approvalProcessMember.MemberName;
					}
					if (approvalProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
					{
						text += " " + LocalizedResources.SR_WorkflowTrigger_GroupParens;
					}
					dropDownStage.Items.Add(new ListItem(text, approvalProcessMember.Id.Value.ToString("N")));
				}

				// The stored member is kept only when it is still listed. A posted value overrides
				// it.
				if (Trigger.ApprovalProcessMemberId != null &&
					dropDownStage.Items.FindByValue(Trigger.ApprovalProcessMemberId.Value.ToString("N")) != null)
				{
					dropDownStage.SelectedValue = Trigger.ApprovalProcessMemberId.Value.ToString("N");
				}

				if (postBackData[IdApprovalProcessStage] != null)
				{
					dropDownStage.SelectedValue = postBackData[IdApprovalProcessStage];
				}
				UI.Controls.Add(dropDownStage);

				// A process without members leaves the list empty and the stored stage cleared.
				Trigger.ApprovalProcessMemberId = dropDownStage.Items.Count > 0
					? new Guid(dropDownStage.SelectedValue)
					: (Guid?)null;
			}

			/// <summary>
			/// Builds the schedule inputs: how often the rule is processed (with the day, hour and
			/// minute the interval allows), and whether it also runs when the workflow service
			/// starts. With includeAdvantageFields the window after which counted items reset is
			/// added. The interval and start values are written back to the trigger's columns;
			/// the run and reset choices are read by SaveScheduleOptionsToXml.
			/// </summary>
			protected void RenderScheduleSelector(NameValueCollection postBackData, Control UI, bool includeAdvantageFields)
			{
				Label labelProcessInterval = new Label();
				labelProcessInterval.ID = "labelIdProcessInterval";
				labelProcessInterval.CssClass = "labelMedium";
				labelProcessInterval.Text = LocalizedResources.SR_ProcessIntervalColon + "&nbsp;";
				UI.Controls.Add(labelProcessInterval);

				DropDownList dropDownProcessInterval = new DropDownList();
				dropDownProcessInterval.ID = IdProcessInterval;
				dropDownProcessInterval.CssClass = "dropDownNoMargin";
				dropDownProcessInterval.EnableViewState = false;
				dropDownProcessInterval.AutoPostBack = true;
				// One item per ProcessIntervalType, in enum order. Any value without its own case,
				// such as Year, is shown with the once-per-year text.
				foreach (WorkflowRule.ProcessIntervalType intervalType in Enum.GetValues(typeof(WorkflowRule.ProcessIntervalType)))
				{
					string text;
					switch (intervalType)
					{
						case WorkflowRule.ProcessIntervalType.Minute: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryMinute; break;
						case WorkflowRule.ProcessIntervalType.FiveMinutes: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every5Minutes; break;
						case WorkflowRule.ProcessIntervalType.QuarterHour: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every15Minutes; break;
						case WorkflowRule.ProcessIntervalType.HalfHour: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every30Minutes; break;
						case WorkflowRule.ProcessIntervalType.Hour: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryHour; break;
						case WorkflowRule.ProcessIntervalType.Day: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryDay; break;
						case WorkflowRule.ProcessIntervalType.Week: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerWeek; break;
						case WorkflowRule.ProcessIntervalType.Month: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerMonth; break;
						case WorkflowRule.ProcessIntervalType.Quarter: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerQuarter; break;
						default: text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerYear; break;
					}
					dropDownProcessInterval.Items.Add(new ListItem(text, intervalType.ToString()));
				}
				// A missing interval is looked up as an empty string, which matches no enum name.
				// The first interval in enum order then stays selected.
				if (dropDownProcessInterval.Items.FindByValue(Trigger.ProcessInterval ?? "") != null)
				{
					dropDownProcessInterval.SelectedValue = Trigger.ProcessInterval;
				}
				if (postBackData[IdProcessInterval] != null)
				{
					dropDownProcessInterval.SelectedValue = postBackData[IdProcessInterval];
				}
				UI.Controls.Add(dropDownProcessInterval);

				// The shown selection is parsed back and stored as the enum name, so after
				// rendering Trigger.ProcessInterval names a listed interval.
				WorkflowRule.ProcessIntervalType interval = (WorkflowRule.ProcessIntervalType)Enum.Parse(
					typeof(WorkflowRule.ProcessIntervalType), dropDownProcessInterval.SelectedValue);
				Trigger.ProcessInterval = interval.ToString();

				// Hour allows a minute; Day allows an hour and a minute; Week, Month, Quarter and
				// Year allow a day, an hour and a minute.
				int daysInInterval = 0;
				// Day counts bound the day list: Week 7, Month 31, Quarter 92, Year 366. Every
				// shorter interval leaves 0 and gets no day list.
				switch (interval)
				{
					case WorkflowRule.ProcessIntervalType.Week: daysInInterval = 7; break;
					case WorkflowRule.ProcessIntervalType.Month: daysInInterval = 31; break;
					case WorkflowRule.ProcessIntervalType.Quarter: daysInInterval = 92; break;
					case WorkflowRule.ProcessIntervalType.Year: daysInInterval = 366; break;
				}
				bool hasHour = daysInInterval > 0 || interval == WorkflowRule.ProcessIntervalType.Day;
				// hasMinute builds on hasHour, so every interval with an hour list also gets a
				// minute list.
				bool hasMinute = hasHour || interval == WorkflowRule.ProcessIntervalType.Hour;

				// Start values the interval does not use are set to null, so switching from Month
				// to Hour clears the stored day and hour. Week shows day names for 1 to 7. Other
				// day lists show numbers up to the day count, e.g. 1 to 92 for Quarter.
				Trigger.ProcessStartDay = daysInInterval > 0
					? RenderScheduleStartList(postBackData, UI, IdProcessDay,
						LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnDay, 1, daysInInterval,
						interval == WorkflowRule.ProcessIntervalType.Week, Trigger.ProcessStartDay)
					: null;
				Trigger.ProcessStartHour = hasHour
					? RenderScheduleStartList(postBackData, UI, IdProcessHour,
						LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnHour, 0, 23, false, Trigger.ProcessStartHour)
					: null;
				Trigger.ProcessStartMinute = hasMinute
					? RenderScheduleStartList(postBackData, UI, IdProcessMinute,
						LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnMinute, 0, 59, false, Trigger.ProcessStartMinute)
					: null;

				// Called after the interval and start values are written to Trigger, so it runs
				// with the schedule as just rendered.
				GenerateRule(UI);

				// This drop-down gets no label of its own. Its preselection comes from
				// ScheduleRun, which falls back to ScheduleOnly when Trigger.Xml has no parsable
				// value.
				DropDownList dropDownScheduleRun = new DropDownList();
				dropDownScheduleRun.ID = IdScheduleRun;
				dropDownScheduleRun.CssClass = "dropDownNoMargin";
				dropDownScheduleRun.EnableViewState = false;
				dropDownScheduleRun.Items.Add(new ListItem(
					LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnFirstInterval,
					ScheduleRunType.ScheduleOnly.ToString()));
				dropDownScheduleRun.Items.Add(new ListItem(
					LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnWorkflowServiceStart,
					ScheduleRunType.ServiceStartAndSchedule.ToString()));
				dropDownScheduleRun.SelectedValue = ScheduleRun.ToString();
				if (postBackData[IdScheduleRun] != null)
				{
					dropDownScheduleRun.SelectedValue = postBackData[IdScheduleRun];
				}
				UI.Controls.Add(dropDownScheduleRun);

				// Without the extra fields, the reset inputs are not added at all.
				if (!includeAdvantageFields)
				{
					return;
				}

				WebNumericEditor numericEditorResetMultiplier = new WebNumericEditor();
				// Static client id mode makes the rendered id equal IdScheduleResetMultiplier,
				// with no container prefix.
				numericEditorResetMultiplier.ClientIDMode = ClientIDMode.Static;
				numericEditorResetMultiplier.ID = IdScheduleResetMultiplier;
				numericEditorResetMultiplier.CssClass = "textBoxNoMargin";
				numericEditorResetMultiplier.EnableViewState = false;
				numericEditorResetMultiplier.DataMode = NumericDataMode.Int;
				// Accepts whole numbers from 1 to 999, typed in at most three characters. A
				// missing stored value shows 1.
				numericEditorResetMultiplier.MaxLength = 3;
				numericEditorResetMultiplier.MinValue = 1;
				numericEditorResetMultiplier.MaxValue = 999;
				numericEditorResetMultiplier.ValueInt = ScheduleResetMultiplier ?? 1;
				numericEditorResetMultiplier.Width = 25;
				numericEditorResetMultiplier.Height = 22;
				numericEditorResetMultiplier.Style.Add(HtmlTextWriterStyle.MarginLeft, "2px");
				if (postBackData[IdScheduleResetMultiplier] != null)
				{
					// A posted value must be an integer string, because int.Parse throws on
					// anything else.
					numericEditorResetMultiplier.ValueInt = int.Parse(postBackData[IdScheduleResetMultiplier]);
				}
				UI.Controls.Add(numericEditorResetMultiplier);

				DropDownList dropDownResetInterval = new DropDownList();
				dropDownResetInterval.ID = IdScheduleResetInterval;
				dropDownResetInterval.CssClass = "dropDownNoMargin";
				dropDownResetInterval.EnableViewState = false;
				dropDownResetInterval.Attributes.Add("style", "margin-left:2px");
				AddAgeIntervalTypesToList(dropDownResetInterval);
				// Falls back to Day when Trigger.Xml holds no parsable reset interval. The items
				// come from AddAgeIntervalTypesToList.
				dropDownResetInterval.SelectedValue = (ScheduleResetInterval ?? WorkflowRule.AgeIntervalType.Day).ToString();
				if (postBackData[IdScheduleResetInterval] != null)
				{
					dropDownResetInterval.SelectedValue = postBackData[IdScheduleResetInterval];
				}
				UI.Controls.Add(dropDownResetInterval);
			}

			/// <summary>
			/// One labelled drop-down of the numbers first..last (week days by name) for a schedule
			/// start value; returns the shown selection.
			/// </summary>
			private int RenderScheduleStartList(NameValueCollection postBackData, Control UI, string id, string labelText,
				int first, int last, bool weekDays, int? stored)
			{
				// The label id is "label" followed by the list id, so each start list gets its own
				// caption id.
				Label label = new Label();
				label.ID = "label" + id;
				label.CssClass = "labelMedium";
				// Non-breaking spaces on both sides keep the caption apart from the neighbouring
				// drop-downs.
				label.Text = "&nbsp;" + labelText + "&nbsp;";
				UI.Controls.Add(label);

				DropDownList list = new DropDownList();
				list.ID = id;
				list.CssClass = "dropDownNoMargin";
				list.EnableViewState = false;
				// Each item has the number as its value, whether its text is a number or a day
				// name.
				for (int value = first; value <= last; value++)
				{
					// Week days run 1..7 from Sunday, as the workflow service counts them.
					string text = weekDays
						? System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.DayNames[value - 1]
						: value.ToString();
					list.Items.Add(new ListItem(text, value.ToString()));
				}
				// A stored value outside first..last is ignored and the first item is shown. For
				// example, a stored day 31 under a Week interval (1..7) is dropped. Posted data
				// then overrides.
				if (stored.HasValue && stored.Value >= first && stored.Value <= last)
				{
					list.SelectedValue = stored.Value.ToString();
				}
				if (postBackData[id] != null)
				{
					list.SelectedValue = postBackData[id];
				}
				UI.Controls.Add(list);

				// With no stored or posted selection, a drop-down reports its first item. An hour
				// list then returns 0 and a day list returns 1.
				return int.Parse(list.SelectedValue);
			}

			/// <summary>
			/// Shows a message for a trigger with no fields to pick. Document type scope names the
			/// document type's fields; every other scope names the system's global fields.
			/// </summary>
			protected void RenderNoFieldsMessage(Control UI)
			{
				Label labelNoFields = new Label();
				labelNoFields.ID = "labelNoFields";
				labelNoFields.CssClass = "labelMedium";
				if (ScopeType == WorkflowRule.ScopeType.DocType)
				{
					labelNoFields.Text = LocalizedResources.SR_WorkflowTrigger_NoAvailableFieldsExistInDocType;
				}
				else
				{
					labelNoFields.Text = LocalizedResources.SR_WorkflowTrigger_NoAvailableGlobalFieldsExistInSystem;
				}
				UI.Controls.Add(labelNoFields);
			}

			protected void RenderNoUsersMessage(Control UI)
			{
				string scopeTypeStr = "";
				// The scope name fills the sentence only for Catalog and DocType. Any other scope
				// leaves it empty, so the text ends with a space before the period.
				switch (ScopeType)
				{
					case WorkflowRule.ScopeType.Catalog:
						scopeTypeStr = LocalizedResources.SR_Catalog;
						break;

					case WorkflowRule.ScopeType.DocType:
						scopeTypeStr = LocalizedResources.SR_DocumentType;
						break;
				}

				// Shares the id labelNoFields with the other two message methods in this class.
				Label labelNoFields = new Label();
				labelNoFields.ID = "labelNoFields";
				labelNoFields.CssClass = "labelMedium";
				labelNoFields.Text = LocalizedResources.SR_WorkflowTrigger_NoUsersExistsInThis + " " + scopeTypeStr + ".";
				UI.Controls.Add(labelNoFields);
			}

			/// <summary>
			/// Same text pattern as RenderNoUsersMessage, using the groups message instead.
			/// </summary>
			protected void RenderNoGroupsMessage(Control UI)
			{
				string scopeTypeStr = "";
				switch (ScopeType)
				{
					case WorkflowRule.ScopeType.Catalog:
						scopeTypeStr = LocalizedResources.SR_Catalog;
						break;

					case WorkflowRule.ScopeType.DocType:
						scopeTypeStr = LocalizedResources.SR_DocumentType;
						break;
				}

				Label labelNoFields = new Label();
				labelNoFields.ID = "labelNoFields";
				labelNoFields.CssClass = "labelMedium";
				labelNoFields.Text = LocalizedResources.SR_WorkflowTrigger_NoGroupsExistsInThis + " " + scopeTypeStr + ".";
				UI.Controls.Add(labelNoFields);
			}
			
			/// <summary>
			/// Fills a table cell with a short HTML summary of GetAbstractDetails and puts the full
			/// text from GetAbstractDetailsString in the tooltip. With no details it shows an en
			/// dash and sets no tooltip.
			/// </summary>
			public void RenderAbstractDetails(TableCell cell)
			{
				// Some triggers have no details.
				Dictionary<string, string> details = GetAbstractDetails();
				if (details.Count == 0)
				{
					cell.Text = "&ndash;";
					return;
				}

				// detailString is only measured. It concatenates every entry so far, as "[key] =
				// (value)" or the bare key, without separators. Once its length passes
				// AbstractMaxLength, the current entry is the last one shown.
				string detailString = "";
				string opLabel = "";
				bool inMiddle = false;
				
				// counter holds the 1-based position of the current entry, since it is advanced
				// only for entries shown in full before the limit.
				int counter = 1;
				foreach (KeyValuePair<string, string> kvp in details)
				{
					string opValueStr = kvp.Value;
					// An empty value shows only the key. Other values get a ": " prefix, which
					// counts toward the 10-character cut below.
					if (opValueStr.Length > 0)
					{
						opValueStr = ": " + opValueStr;
						detailString += "[" + kvp.Key + "] = (" + kvp.Value + ")";
					}
					else
					{
						detailString += kvp.Key;
					}

					if (detailString.Length > AbstractMaxLength)
					{
						inMiddle = true;
					}

					// Every entry after the first is preceded by "; ".
					if (!string.IsNullOrEmpty(opLabel))
					{
						opLabel += "; ";
					}
				
					if (inMiddle)
					{
						// Past the limit, a long value is cut to its first 10 characters: ":
						// Approved by finance" shows as ": Approved" followed by an ellipsis and a
						// hover hint. A short value shows in full, with the hint only when later
						// entries are left out.
						if (opValueStr.Length > 10)
						{
							opLabel += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(kvp.Key) + "</span>" +
								HttpUtility.HtmlEncode(opValueStr.Substring(0, 10)) +
								"...<span style=\"font-size:9px\">(hover for more)</span>";
							break;
						}

						if (counter < details.Count)
						{
							opLabel += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(kvp.Key) + "</span>" +
								HttpUtility.HtmlEncode(opValueStr) +
								"...<span style=\"font-size:9px\">(hover for more)</span>";
							break;
						}

						opLabel += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(kvp.Key) + "</span>" +
							HttpUtility.HtmlEncode(opValueStr);
						break;
					}
						
					// Keys and values are HTML-encoded, while the span markup around them is
					// written as is.
					opLabel += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(kvp.Key) + "</span>" +
						HttpUtility.HtmlEncode(opValueStr);
					++counter;
				}
				
				cell.Text = opLabel;
				cell.ToolTip = GetAbstractDetailsString(details);
			}

			#region CONTROL GETTERS -----------------------------------------
			/// <summary>
			/// Returns null when the list box is not found in UI. Otherwise it returns a copy of
			/// the items in order, which is an empty array for an empty list. The array grows by
			/// one element per item.
			/// </summary>
			protected ListItem[] GetDocTypeFieldChoicesSelectedFromControl(Control UI)
			{
				ListItem[] liDocTypeFieldChoicesSelected = new ListItem[0];
				ListBox lDocTypeFieldChoicesSelected = UI.FindControl(IdDocTypeFieldChoicesSelected) as ListBox;
				if (lDocTypeFieldChoicesSelected == null)
				{
					return null;
				}
				foreach (ListItem li in lDocTypeFieldChoicesSelected.Items)
				{
					// Copy list item to array.
					Array.Resize(ref liDocTypeFieldChoicesSelected, liDocTypeFieldChoicesSelected.Length + 1);
					liDocTypeFieldChoicesSelected[liDocTypeFieldChoicesSelected.Length - 1] = li;
				}
				return liDocTypeFieldChoicesSelected;
			}

			/// <summary>
			/// Returns the field's choices not yet selected, sorted case-insensitively in the
			/// current culture. Each choice becomes an item whose text, and so whose value, is the
			/// choice. Matching uses ListItem equality on text and value, so a selected item is
			/// excluded only if it has the choice as both. The selected array must not be null,
			/// because Array.IndexOf throws on a null array.
			/// </summary>
			protected ListItem[] GetDocTypeFieldChoicesAvailable(ListItem[] liDocTypeFieldChoicesSelected)
			{
				ListItem[] liDocTypeFieldChoicesAvailable = new ListItem[0];

				IEnumerable<KeyValuePair<string, string>> allFieldChoices =
					Trigger.UpToDocTypeFieldByDocTypeFieldId.GetFieldChoicesAsSortedList(
						Trigger.UpToDocTypeFieldByDocTypeFieldId.LocalOrSharedFieldChoices, StringComparer.CurrentCultureIgnoreCase);

				foreach (KeyValuePair<string, string> kvp in allFieldChoices)
				{
					// If this item is not selected, add it to the available choices.
					if (Array.IndexOf(liDocTypeFieldChoicesSelected, new ListItem(kvp.Value)) == -1)
					{
						// Copy list item to array.
						Array.Resize(ref liDocTypeFieldChoicesAvailable, liDocTypeFieldChoicesAvailable.Length + 1);
						liDocTypeFieldChoicesAvailable[liDocTypeFieldChoicesAvailable.Length - 1] = new ListItem(kvp.Value);
					}
				}
				return liDocTypeFieldChoicesAvailable;
			}

			#region USERS AND GROUPS GETTERS --------------------------------
			/// <summary>
			/// Reads the value stored under controlId in Trigger.Xml and returns it as an int.
			/// Returns null when the value is missing or not an integer.
			/// </summary>
			protected int? GetTotalItemsFromXml(string controlId)
			{
				string xmlValue = LoadPropertyFromXml(Trigger.Xml, controlId, out _);
				return int.TryParse(xmlValue, out var intValue) ? (int?)intValue : null;
			}

			/// <summary>
			/// Returns the users not in liUsersSelected, as items of domain user name and
			/// "N"-format id. A selected item matches only if both its text and its value match, so
			/// an item whose name differs keeps that user available. The selected array must not be
			/// null.
			/// </summary>
			protected ListItem[] GetUsersAvailable(UserCollection users, ListItem[] liUsersSelected)
			{
				ListItem[] usersAvailable = new ListItem[0];
				foreach (User user in users)
				{
					if (Array.IndexOf(liUsersSelected, new ListItem(user.DomainUserName, user.Id.Value.ToString("N"))) == -1)
					{
						// Copy list item to array.
						Array.Resize(ref usersAvailable, usersAvailable.Length + 1);
						usersAvailable[usersAvailable.Length - 1] = new ListItem(user.DomainUserName, user.Id.Value.ToString("N"));
					}
				}
				return usersAvailable;
			}

			/// <summary>
			/// Same pattern as the field-choice getter: null when IdUsersSelected is not found,
			/// otherwise a copy of the list box items.
			/// </summary>
			protected ListItem[] GetUsersSelectedFromControl(Control UI)
			{
				ListItem[] usersSelected = new ListItem[0];
				ListBox lbUsersSelected = UI.FindControl(IdUsersSelected) as ListBox;
				if (lbUsersSelected == null)
				{
					return null;
				}
				foreach (ListItem li in lbUsersSelected.Items)
				{
					// Copy list item to array.
					Array.Resize(ref usersSelected, usersSelected.Length + 1);
					usersSelected[usersSelected.Length - 1] = li;
				}
				return usersSelected;
			}

			/// <summary>
			/// Same matching as GetUsersAvailable, with items of group name and "N"-format id.
			/// </summary>
			protected ListItem[] GetGroupsAvailable(GroupCollection groups, ListItem[] liGroupsSelected)
			{
				ListItem[] groupsAvailable = new ListItem[0];
				foreach (Group group in groups)
				{
					if (Array.IndexOf(liGroupsSelected, new ListItem(group.Name, group.Id.Value.ToString("N"))) == -1)
					{
						// Copy list item to array.
						Array.Resize(ref groupsAvailable, groupsAvailable.Length + 1);
						groupsAvailable[groupsAvailable.Length - 1] = new ListItem(group.Name, group.Id.Value.ToString("N"));
					}
				}
				return groupsAvailable;
			}

			/// <summary>
			/// Null when IdGroupsSelected is not found, otherwise a copy of the selected groups
			/// list.
			/// </summary>
			protected ListItem[] GetGroupsSelectedFromControl(Control UI)
			{
				ListItem[] groupsSelected = new ListItem[0];
				ListBox lbGroupsSelected = UI.FindControl(IdGroupsSelected) as ListBox;
				if (lbGroupsSelected == null)
				{
					return null;
				}
				foreach (ListItem li in lbGroupsSelected.Items)
				{
					// Copy list item to array.
					Array.Resize(ref groupsSelected, groupsSelected.Length + 1);
					groupsSelected[groupsSelected.Length - 1] = li;
				}
				return groupsSelected;
			}
			#endregion USERS AND GROUPS GETTERS -----------------------------
			#endregion CONTROL GETTERS --------------------------------------
			
			#region HELPER METHODS ------------------------------------------
			/// <summary>
			/// Reads Trigger.DocTypeId.Value without a null check, so the trigger must have a
			/// document type before this is read. Nullable.Value throws InvalidOperationException
			/// when it is unset. DocTypeHasGlobalDocTypeFields returns false in that case instead.
			/// </summary>
			protected bool DocTypeHasDocTypeFields
			{
				get
				{
					if (DocTypeFieldCollection.GetCountByDocType(Trigger.DocTypeId.Value) > 0)
					{
						return true;
					}
					return false;
				}
			}

			protected bool DocTypeHasGlobalDocTypeFields
			{
				get
				{
					if (Trigger.DocTypeId == null)
					{
						return false;
					}
					if (DocTypeFieldCollection.GetGlobalCountByDocType(Trigger.DocTypeId.Value) > 0)
					{
						return true;
					}
					return false;
				}
			}

			/// <summary>
			/// Same precondition: Trigger.DocTypeId must be set before this is read.
			/// </summary>
			protected bool DocTypeHasAssignableAPGroups
			{
				get
				{
					if (ApprovalProcessGroupCollection.GetCountForAssignmentDocType(Trigger.DocTypeId.Value) > 0)
					{
						return true;
					}
					return false;
				}
			}

			/// <summary>
			/// Counts global fields across the system, without regard to the trigger's document
			/// type.
			/// </summary>
			protected bool SystemHasGlobalFields
			{
				get
				{
					if (DocTypeFieldCollection.GetGlobalFieldCount() > 0)
					{
						return true;
					}
					return false;
				}
			}

			/// <summary>
			/// Parses the age multiplier from Trigger.Xml. Returns null when it is missing or not
			/// an integer.
			/// </summary>
			protected int? AgeMultiplier
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdAgeMultiplier, out _);
					if (int.TryParse(xmlStr, out int intVal))
					{
						return intVal;
					}
					return null;
				}
			}

			/// <summary>
			/// Enum.Parse throws on a missing, empty or unknown name. Every such failure is caught
			/// and yields null.
			/// </summary>
			protected WorkflowRule.AgeIntervalType? AgeInterval
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdAgeInterval, out _);
					try
					{
						return (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), xmlStr);
					}
					catch
					{
						// nothing to do
					}

					return null;
				}
			}

			/// <summary>
			/// The stored reset multiplier. RenderScheduleSelector shows 1 when this is null.
			/// </summary>
			protected int? ScheduleResetMultiplier
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdScheduleResetMultiplier, out _);
					if (int.TryParse(xmlStr, out int intVal))
					{
						return intVal;
					}
					return null;
				}
			}

			/// <summary>
			/// Null on any parse failure, which RenderScheduleSelector turns into Day.
			/// </summary>
			protected WorkflowRule.AgeIntervalType? ScheduleResetInterval
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdScheduleResetInterval, out _);
					try
					{
						return (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), xmlStr);
					}
					catch
					{
						// nothing to do
					}

					return null;
				}
			}

			/// <summary>
			/// Public, unlike its neighbours. Any parse failure returns ScheduleOnly rather than
			/// null.
			/// </summary>
			public ScheduleRunType ScheduleRun
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdScheduleRun, out _);
					try
					{
						return (ScheduleRunType)Enum.Parse(typeof(ScheduleRunType), xmlStr);
					}
					catch
					{
						return ScheduleRunType.ScheduleOnly;
					}
				}
			}

			/// <summary>
			/// Falls back to All when the stored value is missing or unparsable.
			/// </summary>
			protected UserGroupEvaluationType UserGroupEvaluation
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdUserGroupEvaluationType, out _);
					try
					{
						return (UserGroupEvaluationType)Enum.Parse(typeof(UserGroupEvaluationType), xmlStr);
					}
					catch
					{
						return UserGroupEvaluationType.All;
					}
				}
			}

			/// <summary>
			/// Falls back to All, so a trigger without a stored type shows All preselected in
			/// RenderStageChangeTypeDropDown.
			/// </summary>
			protected StageChangeEvaluationType StageChangeType
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdApprovalProcessStageChangeType, out _);
					try
					{
						return (StageChangeEvaluationType)Enum.Parse(typeof(StageChangeEvaluationType), xmlStr);
					}
					catch
					{
						return StageChangeEvaluationType.All;
					}
				}
			}

			/// <summary>
			/// Falls back to Created when the stored value is missing or unparsable.
			/// </summary>
			protected ContentAgeType ContentAgeTypeEnum
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdContentAgeType, out _);
					try
					{
						return (ContentAgeType)Enum.Parse(typeof(ContentAgeType), xmlStr);
					}
					catch
					{
						return ContentAgeType.Created;
					}
				}
			}

			/// <summary>
			/// Falls back to All when the stored value is missing or unparsable.
			/// </summary>
			protected CaptureSourceType CaptureSource
			{
				get
				{
					string xmlStr = LoadPropertyFromXml(Trigger.Xml, IdCaptureSourceType, out _);
					try
					{
						return (CaptureSourceType)Enum.Parse(typeof(CaptureSourceType), xmlStr);
					}
					catch
					{
						return CaptureSourceType.All;
					}
				}
			}

			/// <summary>
			/// new Guid throws on a null or badly formatted string, and any such failure returns
			/// null.
			/// </summary>
			protected Guid? CatalogIdForSelection
			{
				get
				{
					string catalogId = LoadPropertyFromXml(Trigger.Xml, IdCatalogIdForSelection, out _);
					try
					{
						return new Guid(catalogId);
					}
					catch
					{
						return null;
					}
				}
			}

			/// <summary>
			/// Same parsing as CatalogIdForSelection: null when the stored document type id is
			/// missing or not a Guid.
			/// </summary>
			protected Guid? DocTypeIdForSelection
			{
				get
				{
					string docTypeId = LoadPropertyFromXml(Trigger.Xml, IdDocTypeIdForSelection, out _);
					try
					{
						return new Guid(docTypeId);
					}
					catch
					{
						return null;
					}
				}
			}
			#endregion HELPER METHODS ---------------------------------------
		}
		#endregion TRIGGER TYPE ABSTRACT CLASS --------------------------------
	}
}
