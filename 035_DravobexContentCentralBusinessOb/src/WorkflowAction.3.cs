using System;
using System.Collections.Generic;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		#region Private Members

		public bool IsNew;
		private string OriginalType;
		private Guid? OriginalCatalogId;
		private Guid? OriginalDocTypeId;
		private Guid? OriginalMessageTemplateId;

		//Exposing UI selections that are not columns of the table, so the
		//admin pages can carry them from one request to the next
		public string SessionFolderSourceString; //Catalog whose base path SessionFolderPath lies under
		public string SessionFolderPath; //Folder picked for ContentCopy / ContentMove
		public string SessionUserGroupSourceString;
		public Guid? SessionCatalogId;
		public Guid? SessionDocTypeId;

		#endregion

		#region Object Utility Methods

		/// <summary>
		/// A new action is local (not global) and editable until a type or caller says otherwise.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			this.Type = "";
			this.Global = false;
			this.GlobalForCatalogDocTypes = false;
			this.HideFromDocTypeScope = false;
			this.DisableUIEdit = false;
			this.IsNew = true;
		}

		public override bool LoadByPrimaryKey(Guid id)
		{
			bool loaded = base.LoadByPrimaryKey(id);

			if (loaded)
			{
				// These originals are the baseline that Save compares against to block edits to
				// actions used by rules.
				this.OriginalType = this.Type;
				this.OriginalCatalogId = this.CatalogId;
				this.OriginalDocTypeId = this.DocTypeId;
				this.OriginalMessageTemplateId = this.MessageTemplateId;
			}

			return loaded;
		}

		/// <summary>
		/// Keeps the catalog in step with the doc type, and refuses to change the type, the
		/// catalog/doc type or the message template of an action that a rule already uses.
		/// </summary>
		public override void Save()
		{
			if (this.es.RowState == DataRowState.Added ||
				this.es.RowState == DataRowState.Modified)
			{
				if (this.DocTypeId != null && this.CatalogId == null)
				{
					this.CatalogId = this.UpToDocTypeByDocTypeId.CatalogId.Value;
				}

				// The originals exist only for actions loaded by key, so the check is skipped for
				// objects filled any other way.
				if (!this.IsNew && this.OriginalType != null &&
					WorkflowRuleActionCollection.GetCountByWorkflowAction(this.Id.Value) > 0)
				{
					if (this.Type != this.OriginalType)
					{
						throw new Exception(LocalizedResources.SR_WorkflowAction_Save_CannotChangeType);
					}
					if (this.CatalogId != this.OriginalCatalogId ||
						this.DocTypeId != this.OriginalDocTypeId)
					{
						throw new Exception(LocalizedResources.SR_WorkflowAction_Save_CannotChangeCatalogDocType);
					}
					if (this.MessageTemplateId != this.OriginalMessageTemplateId)
					{
						throw new Exception(LocalizedResources.SR_WorkflowAction_Save_CannotChangeMessageTemplate);
					}
				}
			}

			base.Save();
		}

		#endregion

		#region Persisted Properties

		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// Longer text is cut to the column length rather than rejected; null is stored as is.
				int maxSize = Dravobex.ContentCentral.BusinessObjects.Common.GetColumnMaxLength(this, "Name");

				if (value != null && value.Length > maxSize)
				{
					value = value.Substring(0, maxSize);
				}

				base.Name = value;
			}
		}
		public override string Description
		{
			get
			{
				return base.Description;
			}
			set
			{
				int maxSize = Dravobex.ContentCentral.BusinessObjects.Common.GetColumnMaxLength(this, "Description");

				if (value != null && value.Length > maxSize)
				{
					value = value.Substring(0, maxSize);
				}

				base.Description = value;
			}
		}

		#endregion

		/// <summary>
		/// True when, in document type scope, this is a shared (global or catalog-wide) action
		/// that another document type created: such an action may be viewed but not edited or
		/// deleted from here.
		/// </summary>
		public bool HideFromDocType(Guid editDocTypeId, bool isDocType)
		{
			if (!isDocType)
			{
				return false;
			}

			if (this.Global != true && this.GlobalForCatalogDocTypes != true)
			{
				return false;
			}

			return this.CreatingDocTypeId != editDocTypeId;
		}

		/// <summary>
		/// Used as the default description of a new action: the type's description followed by
		/// "In catalog:doctype" when the action has a catalog or doc type.
		/// </summary>
		public string GetDefaultActionDescription()
		{
			string result = "";
			ActionType activeActionType = this.ActiveActionType;
			if (activeActionType != null)
			{
				result = activeActionType.ActionDescription;
			}

			string location = "";
			if (this.CatalogId.HasValue)
			{
				location = this.UpToCatalogByCatalogId.Name;
			}
			if (this.DocTypeId.HasValue)
			{
				if (!this.CatalogId.HasValue)
				{
					location = this.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
				}
				location = location + ":" + this.UpToDocTypeByDocTypeId.Name;
			}

			if (location.Length > 0)
			{
				result = (result + " " + LocalizedResources.SR_WorkflowAction_GetDefaultActionDescription_In + " " + location).Trim();
			}

			return result;
		}

		/// <summary>
		/// Loads the action of the given type that points at the given folder (the destination of
		/// a ContentCopy or ContentMove).
		/// </summary>
		public bool LoadByTypeAndFolder(string type, Guid documentFolderId)
		{
			this.Query.Where(this.Query.Type == type, this.Query.DocumentFolderId == documentFolderId);

			return this.Query.Load();
		}

		#region Copy

		/// <summary>
		/// Copies fromWa into newCatalogId/newDocTypeId. Every id the action refers to (columns and
		/// ids inside Xml) is replaced by its copy when objectMap holds one, and kept otherwise, so a
		/// shared template or folder stays shared. With isRuleCopy an action that belongs to no doc
		/// type is left shared (not copied), and an action already copied for another rule is not
		/// copied twice. The new action's id is added to objectMap. A non-UI copy also moves the
		/// approval process links that pointed at fromWa onto the copy.
		/// </summary>
		public static void CreateNewFromExisting(WorkflowAction fromWa, Guid? newCatalogId, Guid? newDocTypeId,
			ref Dictionary<Guid, Guid> objectMap, bool isUICopy, bool isRuleCopy)
		{
			if (isRuleCopy && (!fromWa.DocTypeId.HasValue || objectMap.ContainsKey(fromWa.Id.Value)))
			{
				return;
			}

			string copy_name = fromWa.Name;
			if (isUICopy)
			{
				copy_name = LocalizedResources.SR_CopyOfSpace + copy_name;
			}

			Dictionary<Guid, Guid> map = objectMap;
			Func<Guid?, Guid?> mapId = delegate(Guid? id)
			{
				return (id.HasValue && map.ContainsKey(id.Value)) ? map[id.Value] : id;
			};

			WorkflowAction b = new WorkflowAction();
			b.AddNew();

			b.Name = copy_name;
			b.Description = fromWa.Description;
			b.Type = fromWa.Type;
			b.CatalogId = newCatalogId;
			b.DocTypeId = newDocTypeId;
			b.CreatingDocTypeId = mapId(fromWa.CreatingDocTypeId);
			b.Global = fromWa.Global;
			b.GlobalForCatalogDocTypes = fromWa.GlobalForCatalogDocTypes;
			b.HideFromDocTypeScope = fromWa.HideFromDocTypeScope;
			if (!isUICopy)
			{
				b.DisableUIEdit = fromWa.DisableUIEdit;
			}

			b.DocumentFolderId = mapId(fromWa.DocumentFolderId);
			b.ApprovalProcessId = mapId(fromWa.ApprovalProcessId);
			b.ApprovalProcessMemberId = mapId(fromWa.ApprovalProcessMemberId);
			b.ApprovalProcessGroupId = mapId(fromWa.ApprovalProcessGroupId);
			b.DocTypeFieldId = mapId(fromWa.DocTypeFieldId);
			b.DocTypeFieldId2 = mapId(fromWa.DocTypeFieldId2);
			b.DocTypeFieldId3 = mapId(fromWa.DocTypeFieldId3);
			b.DocTypeFieldExternalLookupId = mapId(fromWa.DocTypeFieldExternalLookupId);
			b.UserId = fromWa.UserId;
			b.WorkflowRuleId = mapId(fromWa.WorkflowRuleId);
			b.MessageTemplateId = mapId(fromWa.MessageTemplateId);
			b.NewCatalogId = mapId(fromWa.NewCatalogId);
			b.NewDocTypeId = mapId(fromWa.NewDocTypeId);
			b.ExternalApplicationId = fromWa.ExternalApplicationId;
			b.PacketTemplateId = fromWa.PacketTemplateId;
			b.ExportDataTemplateId = fromWa.ExportDataTemplateId;
			b.ReportTemplateId = fromWa.ReportTemplateId;
			b.IntegrationApplicationId = fromWa.IntegrationApplicationId;

			if (!string.IsNullOrEmpty(fromWa.Xml))
			{
				// Ids embedded in the settings XML are remapped through the same objectMap.
				b.Xml = DocType.CopyXml(fromWa.Xml, objectMap);
			}

			// The first Save assigns b.Id, which objectMap and the child rows below need.
			b.Save();

			objectMap.Add(fromWa.Id.Value, b.Id.Value);

			foreach (WorkflowActionUser db_user in fromWa.WorkflowActionUserCollectionByWorkflowActionId)
			{
				WorkflowActionUser waUser = b.WorkflowActionUserCollectionByWorkflowActionId.AddNew();
				waUser.UserId = db_user.UserId.Value;
			}
			foreach (WorkflowActionGroup db_group in fromWa.WorkflowActionGroupCollectionByWorkflowActionId)
			{
				WorkflowActionGroup waGroup = b.WorkflowActionGroupCollectionByWorkflowActionId.AddNew();
				waGroup.GroupId = db_group.GroupId.Value;
			}
			b.Save();

			#region Set any Approval Process fields for the new process from the old process
			// Only a non-UI copy moves approval links to the new action. Each target must already
			// exist in objectMap; targets that fail to load by key are skipped.
			if (!isUICopy)
			{
				ApprovalProcessCollection processes = new ApprovalProcessCollection();
				processes.Query.Where(processes.Query.Or(
					processes.Query.DeadlineWorkflowActionId == fromWa.Id.Value,
					processes.Query.AutoStartWorkflowActionId == fromWa.Id.Value));
				processes.Query.Load();
				foreach (ApprovalProcess int_ap in processes)
				{
					ApprovalProcess copyTo = new ApprovalProcess();
					if (copyTo.LoadByPrimaryKey(objectMap[int_ap.Id.Value]))
					{
						if (int_ap.DeadlineWorkflowActionId == fromWa.Id)
						{
							copyTo.DeadlineWorkflowActionId = b.Id.Value;
						}
						if (int_ap.AutoStartWorkflowActionId == fromWa.Id)
						{
							copyTo.AutoStartWorkflowActionId = b.Id.Value;
						}
						copyTo.Save();
					}
				}

				ApprovalProcessMemberCollection members = new ApprovalProcessMemberCollection();
				members.Query.Where(members.Query.Or(
					members.Query.DeadlineWorkflowActionId == fromWa.Id.Value,
					members.Query.ArrivalWorkflowActionId == fromWa.Id.Value));
				members.Query.Load();
				foreach (ApprovalProcessMember int_apm in members)
				{
					ApprovalProcessMember copyTo = new ApprovalProcessMember();
					if (copyTo.LoadByPrimaryKey(objectMap[int_apm.Id.Value]))
					{
						if (int_apm.DeadlineWorkflowActionId == fromWa.Id)
						{
							copyTo.DeadlineWorkflowActionId = b.Id.Value;
						}
						if (int_apm.ArrivalWorkflowActionId == fromWa.Id)
						{
							copyTo.ArrivalWorkflowActionId = b.Id.Value;
						}
						copyTo.Save();
					}
				}

				ApprovalProcessGroupCollection groups = new ApprovalProcessGroupCollection();
				groups.Query.Where(groups.Query.AutoStartWorkflowActionId == fromWa.Id.Value);
				groups.Query.Load();
				foreach (ApprovalProcessGroup int_apg in groups)
				{
					ApprovalProcessGroup copyTo = new ApprovalProcessGroup();
					if (copyTo.LoadByPrimaryKey(objectMap[int_apg.Id.Value]))
					{
						copyTo.AutoStartWorkflowActionId = b.Id.Value;
						copyTo.Save();
					}
				}
			}
			#endregion
		}

		#endregion

		#region AutoCreate Possible Actions

		/// <summary>
		/// Makes this the action that sends an approval process's deadline or arrival message:
		/// an Email, Fax or internal Message action (by messageType) bound to the process's doc
		/// type and to messageTemplate. attachDocument attaches the document to the message.
		/// </summary>
		public void SetValuesForApprovalProcessMessaging(string name, string description,
							MessageTemplate.MessageType messageType, ApprovalProcess approvalProcess,
							MessageTemplate messageTemplate, bool attachDocument)
		{
			this.DisableUIEdit = true;

			this.Name = name;
			this.Description = description;

			// Value throws when the approval process has no doc type or that doc type has no
			// catalog.
			this.CatalogId = approvalProcess.UpToDocTypeByDocTypeId.CatalogId.Value;
			this.DocTypeId = approvalProcess.DocTypeId.Value;
			this.ApprovalProcessId = approvalProcess.Id.Value;
			this.MessageTemplateId = messageTemplate.Id.Value;
			this.Global = false;
			this.GlobalForCatalogDocTypes = false;

			ActionType actionType;
			switch (messageType)
			{
				case MessageTemplate.MessageType.Email:
					actionType = new EmailSend(this, true);
					break;
				case MessageTemplate.MessageType.Fax:
					actionType = new FaxSend(this, true);
					break;
				default:
					actionType = new MessageSend(this, true);
					break;
			}

			actionType.SetMessagingOptions(MessageTemplate.ScopeType.DocType,
				attachDocument ? ActionType.AttachmentType.Attach : ActionType.AttachmentType.NoAttach);
		}

		/// <summary>
		/// Makes this the action that starts approvalProcess on new content of its doc type.
		/// </summary>
		public void SetValuesForApprovalProcessAutoStart(string name, string description,
							ApprovalProcess approvalProcess)
		{
			this.DisableUIEdit = true;

			this.Name = name;
			this.Description = description;

			this.CatalogId = approvalProcess.UpToDocTypeByDocTypeId.CatalogId.Value;
			this.DocTypeId = approvalProcess.DocTypeId.Value;
			this.ApprovalProcessId = approvalProcess.Id.Value;
			this.ApprovalProcessGroupId = null;

			new ApprovalProcessStart(this, true).SetStartOptions(WorkflowTrigger.TriggerType.APGroupEvaluationType.Single);
		}

		/// <summary>
		/// Makes this the action that starts, on a document, the approval process the document
		/// has been assigned within approvalProcessGroup.
		/// </summary>
		public void SetValuesForApprovalProcessGroupAutoStart(string name, string description,
							ApprovalProcessGroup approvalProcessGroup)
		{
			this.DisableUIEdit = true;

			this.Name = name;
			this.Description = description;

			this.CatalogId = approvalProcessGroup.UpToDocTypeByDocTypeId.CatalogId.Value;
			this.DocTypeId = approvalProcessGroup.DocTypeId.Value;
			this.ApprovalProcessGroupId = approvalProcessGroup.Id.Value;
			this.ApprovalProcessId = null;

			new ApprovalProcessStart(this, true).SetStartOptions(WorkflowTrigger.TriggerType.APGroupEvaluationType.Group);
		}

		#endregion
	}
}
