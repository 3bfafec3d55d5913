/*
 * Adds business rules to the EntitySpaces document type entity on top of esDocType: default values
 * for a new row, an ordered manual cascade run when a deleted doc type is saved, and a deep copy
 * of a doc type into a target catalog. The copy passes one Guid-to-Guid dictionary through every
 * step, CopyXml and CloneCopyMoveAction, so later steps can remap references to records copied
 * earlier; that makes the order of the copy steps binding. Related rows are reached through lazily
 * loaded properties. Each one queries by this row's Id on first read and registers itself so
 * base.Save writes it after the parent, and ApplyPostSaveKeys stamps newly added children with the
 * parent key. Static helpers count doc types that require a reason for access, and one method
 * deletes integration list rows referenced by fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Entity class for a document type row; marked Serializable, while every child-navigation
	/// property below carries XmlIgnore so XML serialization covers only the row's own columns.
	/// </summary>
	[Serializable]
	public class DocType : esDocType
	{
		/// <summary>
		/// Cache fields for the child collections; each stays null until its property getter first
		/// runs, which builds it, loads the rows for this Id and registers it for post-save.
		/// Assigning null through the property drops the cache so the next read queries again.
		/// </summary>
		private ApprovalProcessCollection _ApprovalProcessCollectionByDocTypeId;
		private ApprovalProcessCompletionCollection _ApprovalProcessCompletionCollectionByDocTypeId;
		private ApprovalProcessGroupCollection _ApprovalProcessGroupCollectionByDocTypeId;
		private CaptureJobCollection _CaptureJobCollectionByDocTypeId;
		private DocTypeCaptureFormCollection _DocTypeCaptureFormCollectionByDocTypeId;
		private DocTypeFieldCollection _DocTypeFieldCollectionByDocTypeId;
		private DocTypeFieldExternalLookupCollection _DocTypeFieldExternalLookupCollectionByDocTypeId;
		private DocTypeFileBuildItemCollection _DocTypeFileBuildItemCollectionByDocTypeId;
		private DocTypeFolderBuildItemCollection _DocTypeFolderBuildItemCollectionByDocTypeId;
		private DocTypePermissionCollection _DocTypePermissionCollectionByDocTypeId;
		private DocTypePermissionSCollection _DocTypePermissionSCollectionByDocTypeId;
		/// <summary>
		/// These two hold one-to-one children, registered with SetPostOneSave instead of
		/// SetPostSave, so their DocTypeId is filled by ApplyPostOneSaveKeys rather than
		/// ApplyPostSaveKeys.
		/// </summary>
		private DocTypeRetentionPolicy _DocTypeRetentionPolicy;
		private DocTypeShortLinkSharePermission _DocTypeShortLinkSharePermission;
		private DocumentCollection _DocumentCollectionByDocTypeId;
		private DocumentSCollection _DocumentSCollectionByDocTypeId;
		private DocumentFolderCollection _DocumentFolderCollectionByDocTypeId;
		private DocumentVersionFileCBCollection _DocumentVersionFileCBCollectionByDocTypeId;
		private ExportDataTemplateCollection _ExportDataTemplateCollectionByDocTypeId;
		private ExternalApplicationCollection _ExternalApplicationCollectionByDocTypeId;
		private MakeSearchableCollection _MakeSearchableCollectionByDocTypeId;
		private MessageTemplateCollection _MessageTemplateCollectionByDocTypeId;
		private PacketTemplateCollection _PacketTemplateCollectionByPrimaryDocTypeId;
		private PacketTemplateDocTypeCollection _PacketTemplateDocTypeCollectionByDocTypeId;
		private PostScanDocumentCollection _PostScanDocumentCollectionByDocTypeId;
		private QCardCollection _QCardCollectionByDocTypeId;
		private ReportFilterDocTypeCollection _ReportFilterDocTypeCollectionByDocTypeId;
		private UserDefaultDocTypeCollection _UserDefaultDocTypeCollectionByDocTypeId;
		/// <summary>
		/// Three WorkflowAction caches exist because actions point at a doc type through three
		/// different columns: CreatingDocTypeId, DocTypeId and NewDocTypeId; each property filters
		/// on its own column.
		/// </summary>
		private WorkflowActionCollection _WorkflowActionCollectionByCreatingDocTypeId;
		private WorkflowActionCollection _WorkflowActionCollectionByDocTypeId;
		private WorkflowActionCollection _WorkflowActionCollectionByNewDocTypeId;
		private WorkflowRuleCollection _WorkflowRuleCollectionByDocTypeId;
		private WorkflowTriggerCollection _WorkflowTriggerCollectionByDocTypeId;
		/// <summary>
		/// Shared by Query and GetDynamicQuery, so both return the same query object until
		/// QueryReset or Load replaces it.
		/// </summary>
		private DocTypeQuery query;

		#region AddNew
		/// <summary>
		/// Creates a new row with defaults, adds two capture jobs and picks a NonQCardUser. It runs
		/// database reads (the group and its memberships), so a connection is needed even though
		/// the new row itself is not saved here.
		/// </summary>
		public override void AddNew()
		{
			// base.AddNew must run first so the assignments below land on the freshly created row
			// instead of on whatever row the entity held before.
			base.AddNew();
			
			// These defaults are what a brand-new doc type gets; CreateNewFromExisting overwrites
			// most of them from the source doc type right after calling AddNew.
			this.Name = "Default";
			this.Description = "";
			this.FolderBuildingEnabled = false;
			this.FileBuildingEnabled = false;
			this.FolderEmptyFieldText = LocalizedResources.SR_DocType_Empty;
			this.FolderFileBuilderInvalidChar = "_";
			this.AllowUserToBypassFolderFileBuilding = false;
			this.EnableThumbnails = true;
			this.RequireReasonForAccessInSearchAndFolderBrowser = false;
			this.AllowUserToBypassFolderFileBuildingForClipboardCut = false;

			// If Id has no value yet, the getter skips its load and the collection starts empty;
			// ApplyPostSaveKeys sets DocTypeId on these added jobs once this row is saved, which
			// is when they are written.
			var captureJob = CaptureJobCollectionByDocTypeId.AddNew();
			// One job is added per descriptor type, QCard first and then Zonal, so every new doc
			// type starts with exactly these two capture jobs.
			captureJob.SetDatabaseAtomic(null, CaptureDescriptorType.QCard, true);

			captureJob = CaptureJobCollectionByDocTypeId.AddNew();
			captureJob.SetDatabaseAtomic(null, CaptureDescriptorType.Zonal, true);

			// The group is looked up by the name "Administrators"; the next call reads
			// administratorsGroup.Id.Value, so that lookup has to find a group.
			var administratorsGroup = new Group();
			administratorsGroup.LoadCustom("Administrators");

			var administrativeUsersCollection = new GroupMembershipCollection();
			// Loads the membership rows of that group; their order is whatever LoadByGroup
			// returns, and it decides which user is picked below.
			administrativeUsersCollection.LoadByGroup(administratorsGroup.Id.Value);

			// Takes only the first membership that enumerates and stops. If the group has no
			// members, NonQCardUser is left as AddNew set it.
			foreach (var administrativeUser in administrativeUsersCollection)
			{
				NonQCardUser = administrativeUser.UserId;
				break; //always only select the first one - don't think about which one
			}
		}
		#endregion

		#region Save
		/// <summary>
		/// For a row that is not deleted this only wraps base.Save in a transaction. For a deleted
		/// row it first removes or detaches every dependent record in a fixed order, then deletes
		/// the row, all inside one transaction.
		/// </summary>
		public override void Save()
		{
			// Every manual delete below and the final base.Save share this scope; Complete is
			// reached only when no step threw, so a failure part way leaves the scope uncommitted.
			using (var tsl = new DatabaseTransactionScope())
			{
				//Need to manually delete records pointing to workflow tables - even though
				// some of these are cascading, the DocType gets blocked from being deleted
				// because of the link from QCard
				if (this.es.RowState == DataRowState.Deleted)
				{
					// Reverts the Deleted row state so the lazy child getters and the saves below
					// work against a live row. Any other unsaved edits on this row are discarded
					// too. Deletion is applied again by MarkAsDeleted just before base.Save.
					this.RejectChanges();

					// Next, need to clear all references to workflow records that will be deleted.  They can't
					// be referenced anymore
					PacketTemplate.EnsureNoApprovalSignatureReference(this.Id.Value, true);

					//Delete the workflow and message templates before deleting the workflow rules - this way 
					// we can avoid deleting tables that are shared with other document types.
					DeleteWorkflowAndMessageTemplates();

					//delete associated users/groups/descendent records in ApprovalProcessGroup, this is
					// because some of these have cascading deletes, even though others don't...
					foreach (ApprovalProcessGroup approvalProcessGroup in this.ApprovalProcessGroupCollectionByDocTypeId)
					{
						// Only the members of each approval process group are deleted and saved
						// here; the group rows themselves are not marked in this loop.
						approvalProcessGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.MarkAllAsDeleted();
						approvalProcessGroup.Save();
					}

					//delete approval processes
					ApprovalProcessCollection.DeleteByDocType(this.Id.Value);

					//delete any recognition zone conditional records
					DocTypeFieldRecognitionZoneCondition.DeleteByDocType(this.Id.Value);

					//delete any signature definition records, have to do this manually
					// since we could not make the relationships cascade during import/export
					// testing...
					SignatureDefinitionCollection.DeleteByDocType(this.Id.Value);

					//delete any user signature definition records, have to do this manually
					// since we could not make the relationships cascade during import/export
					// testing...
					UserSignatureDefinitionCollection.DeleteByDocType(this.Id.Value);

					//Any folders that still reference this doctype need to have that
					// reference removed
					foreach (DocumentFolder df in DocumentFolderCollectionByDocTypeId)
					{
						// Folders are detached, not deleted: DocTypeId is cleared so the folder
						// rows survive the removal of their doc type.
						df.DocTypeId = null;
					}
					// Saved at once so the cleared references are written before the doc type row
					// is deleted later in the same transaction.
					DocumentFolderCollectionByDocTypeId.Save();

					//Workflow Rules also need manual deletion - but again, some need special delete code
					WorkflowRule.RemoveAssociatedRecords(
						this.WorkflowTriggerCollectionByDocTypeId,
						this.WorkflowActionCollectionByDocTypeId,
						new WorkflowTriggerUserCollection(),
						new WorkflowTriggerGroupCollection(),
						new WorkflowActionUserCollection(),
						new WorkflowActionGroupCollection());

					//This is the same as above, except the WorkflowActions that get linked from the
					// WorkflowTriggerCollectionByDocTypeId
					// which link the actions to the doc type in the CreatingDocTypeId field
					WorkflowRule.RemoveAssociatedRecords(
						new WorkflowTriggerCollection(),
						this.WorkflowActionCollectionByCreatingDocTypeId,
						new WorkflowTriggerUserCollection(),
						new WorkflowTriggerGroupCollection(),
						new WorkflowActionUserCollection(),
						new WorkflowActionGroupCollection());

					//This is the same as above, except the WorkflowActions that get linked from the
					// WorkflowActionCollectionByNewDocTypeId
					// which links the actions to the doc type in the NewDocTypeId field
					WorkflowRule.RemoveAssociatedRecords(
						new WorkflowTriggerCollection(),
						this.WorkflowActionCollectionByNewDocTypeId,
						new WorkflowTriggerUserCollection(),
						new WorkflowTriggerGroupCollection(),
						new WorkflowActionUserCollection(),
						new WorkflowActionGroupCollection());

					//THIS WORKFLOWTRIGGERCOLLECTION IS NOT SAVED, IT IS JUST CREATED
					//This is another way to attach workflow triggers - basically, you can
					// link a workflow trigger to a DocTypeField so that when the
					// DocTypeField changes the trigger will be fired.
					var attachedTriggersCollection = new WorkflowTriggerCollection();
					// Each field issues its own trigger query on DocTypeFieldId; fields with no
					// triggers contribute nothing because Load returns false for them.
					foreach (DocTypeField dtf in DocTypeFieldCollectionByDocTypeId)
					{
						var triggersByDocTypeField = new WorkflowTriggerCollection();
						triggersByDocTypeField.Query.Where(triggersByDocTypeField.Query.DocTypeFieldId == dtf.Id.Value);
						if(triggersByDocTypeField.Load(triggersByDocTypeField.Query))
						{
							foreach(WorkflowTrigger wf in triggersByDocTypeField)
							{
								// AttachEntity moves each loaded trigger into the single
								// collection handed to RemoveAssociatedRecords, so one call covers
								// triggers from every field.
								attachedTriggersCollection.AttachEntity(wf);
							}
						}
					}
					// Only triggers are passed this time; the action, user and group collections
					// are new and empty.
					WorkflowRule.RemoveAssociatedRecords(
						attachedTriggersCollection,
						new WorkflowActionCollection(),
						new WorkflowTriggerUserCollection(),
						new WorkflowTriggerGroupCollection(),
						new WorkflowActionUserCollection(),
						new WorkflowActionGroupCollection());

					//ExportDataElements are related to fields but must be deleted
					foreach (DocTypeField dtf in DocTypeFieldCollectionByDocTypeId)
					{
						// Ids are gathered first and deduplicated, so an element seen twice is
						// deleted once. Each is reloaded by key and deleted on its own; an id that
						// no longer loads is skipped.
						var deleteIds = new List<Guid>();
						foreach (var elem in dtf.ExportDataElementCollectionByDocTypeFieldId)
						{
							if (!deleteIds.Contains(elem.Id.Value))
							{
								deleteIds.Add(elem.Id.Value);
							}
						}
						foreach(var deleteId in deleteIds)
						{
							var deleteElem = new ExportDataElement();
							if(deleteElem.LoadByPrimaryKey(deleteId))
							{
								deleteElem.MarkAsDeleted();
								deleteElem.Save();
							}
						}
					}

					//export data templates are related via field but must be deleted
					ExportDataTemplateCollection.DeleteByDocType(this.Id.Value);

					//Need to mark these for delete since we don't make the relations cascade and
					// we use these rules to find records to mark for delete in the DocTypeCollection
					WorkflowRuleCollectionByDocTypeId.MarkAllAsDeleted();
					// Marked but not saved here; the collection was registered with SetPostSave by
					// its getter, so the hierarchical save inside base.Save writes these deletes.
					ExternalApplicationCollectionByDocTypeId.MarkAllAsDeleted();

					//Need to handle PacketTemplates (& related PacketTemplatesDocTypes)
					// in a special way
					//  1) If the PacketTemplate is primary for this DocType, then all of its
					//     PacketTemplateDocTypesByPacketTemplateId should be deleted
					//  2) If the PacketTemplate is not primary, then all of its
					//     PacketTemplateDocTypesByPacketTemplateId that correspond to this
					//     DocType should be deleted (but not the PacketTemplateDocType that
					//     is parented directly on the this DocType)
					var deletePacketTemplateIds = new List<Guid>();
					// Two id lists are filled first and deleted afterwards. Example: template A
					// has PrimaryDocTypeId equal to this doc type and is deleted whole; template B
					// has 3 linked doc types, so only this doc type's link row is deleted;
					// template C's only link is this doc type, so C is deleted whole.
					var deletePacketTemplateDocTypeIds = new List<Guid>();
					foreach (PacketTemplate pt in PacketTemplateCollectionByPrimaryDocTypeId)
					{
						deletePacketTemplateIds.Add(pt.Id.Value);
					}
					// The link's parent template is loaded through
					// UpToPacketTemplateByPacketTemplateId and its full link collection is
					// counted, one extra query per link row.
					foreach (PacketTemplateDocType ptdt in PacketTemplateDocTypeCollectionByDocTypeId)
					{
						//if the parent PacketTemplate has more than one DocType, then this is a
						// "secondary" PacketTemplateDocType, otherwise it is primary so we
						// don't need to explicitly select it for deletion
						if (ptdt.UpToPacketTemplateByPacketTemplateId.PacketTemplateDocTypeCollectionByPacketTemplateId.Count > 1)
						{
							deletePacketTemplateDocTypeIds.Add(ptdt.Id.Value);
						}
						else
						{
							// A template can be both primary for this doc type and reached through
							// a single link row; the Contains check keeps its id from being listed
							// twice.
							if (!deletePacketTemplateIds.Contains(ptdt.PacketTemplateId.Value))
							{
								deletePacketTemplateIds.Add(ptdt.PacketTemplateId.Value);
							}
						}
					}
					// Link rows are deleted before templates; each id is reloaded by key, deleted
					// and saved on its own, and an id that no longer loads is skipped.
					foreach (Guid deleteId in deletePacketTemplateDocTypeIds)
					{
						var delete = new PacketTemplateDocType();
						if (delete.LoadByPrimaryKey(deleteId))
						{
							delete.MarkAsDeleted();
							delete.Save();
						}
					}
					foreach (Guid deleteId in deletePacketTemplateIds)
					{
						var delete = new PacketTemplate();
						if (delete.LoadByPrimaryKey(deleteId))
						{
							delete.MarkAsDeleted();
							delete.Save();
						}
					}

					// Reapplies the deletion undone by RejectChanges, so base.Save deletes this
					// row and then processes the registered child collections.
					this.MarkAsDeleted();
				}

				// For a non-deleted row this is the only work done, inside the same transaction
				// scope.
				base.Save();
				tsl.Complete();
			}
		}
		#endregion

		#region LoadByCatalogAndName
		/// <summary>
		/// Uses the entity's cached Query; both conditions go in one Where, so a row must match the
		/// catalog and the exact name. Returns true when a row is loaded into this entity.
		/// </summary>
		public bool LoadByCatalogAndName(Guid catalogId, string docTypeName)
		{
			var q = Query;
			q.Where(q.CatalogId == catalogId,
				q.Name == docTypeName);
			return q.Load();
		}
		#endregion

		#region DeleteWorkflowAndMessageTemplates
		/// <summary>
		/// Removes workflow rules, triggers, actions and message templates owned by this doc type.
		/// References to them are first cleared on approval processes, members and groups so those
		/// rows are updated rather than cascade-deleted. Save calls it during deletion; it has no
		/// transaction scope of its own.
		/// </summary>
		public void DeleteWorkflowAndMessageTemplates()
		{
			var affectedWorkflowActionIds = new List<Guid>();

			//Do a faster job by updating bulk records that reference the doctype before
			// the deletion happens - for any table that has a workflow action reference,
			// null the reference to avoid cascade deleting the workflow table if
			// that table is still being referenced.  this should eliminate cascade
			// delete units that occur, saving us some time.
			foreach (ApprovalProcess ap in ApprovalProcessCollectionByDocTypeId)
			{
				// Every workflow, rule, trigger and message template reference on the approval
				// process is cleared, together with the same kinds on each of its members, before
				// any of those targets is deleted.
				ap.DeadlineMessageTemplateId = null;
				ap.DeadlineWorkflowActionId = null;
				ap.DeadlineWorkflowTriggerId = null;
				ap.DeadlineWorkflowRuleId = null;
				ap.AutoStartWorkflowActionId = null;
				ap.AutoStartCaptureWorkflowTriggerId = null;
				ap.AutoStartArrivalWorkflowTriggerId = null;
				ap.AutoStartWorkflowRuleId = null;
				ap.CustomArrivalMessageTemplateId = null;
				ap.CustomDeadlineMessageTemplateId = null;

				foreach (ApprovalProcessMember apm in ap.ApprovalProcessMemberCollectionByApprovalProcessId)
				{
					apm.DeadlineMessageTemplateId = null;
					apm.DeadlineWorkflowActionId = null;
					apm.DeadlineWorkflowTriggerId = null;
					apm.DeadlineWorkflowRuleId = null;
					apm.ArrivalMessageTemplateId = null;
					apm.ArrivalWorkflowActionId = null;
					apm.ArrivalWorkflowTriggerId = null;
					apm.ArrivalWorkflowRuleId = null;
				}
			}
			// One save writes all cleared approval processes; the member changes made in the inner
			// loop ride along as child collections of each process.
			ApprovalProcessCollectionByDocTypeId.Save();
			foreach (ApprovalProcessGroup apg in ApprovalProcessGroupCollectionByDocTypeId)
			{
				apg.AutoStartWorkflowActionId = null;
				apg.AutoStartCaptureWorkflowTriggerId = null;
				apg.AutoStartArrivalWorkflowTriggerId = null;
				apg.AutoStartUpdateWorkflowTriggerId = null;
				apg.AutoStartWorkflowRuleId = null;
			}
			ApprovalProcessGroupCollectionByDocTypeId.Save();
			// Deletion runs in this order, each collection saved right after marking: this doc
			// type's rules, global rules keyed by this doc type as primary trigger doc type, then
			// triggers, then actions.
			WorkflowRuleCollectionByDocTypeId.MarkAllAsDeleted();
			WorkflowRuleCollectionByDocTypeId.Save();
			WorkflowRuleCollection.DeleteGlobalByPrimaryWorkflowTriggerDocType(this.Id.Value);
			WorkflowTriggerCollectionByDocTypeId.MarkAllAsDeleted();
			WorkflowTriggerCollectionByDocTypeId.Save();
			WorkflowActionCollectionByDocTypeId.MarkAllAsDeleted();
			WorkflowActionCollectionByDocTypeId.Save();
			// Actions that only name this doc type as CreatingDocTypeId survive; their link is
			// cleared and saved instead.
			foreach (WorkflowAction wa in WorkflowActionCollectionByCreatingDocTypeId)
			{
				wa.CreatingDocTypeId = null;
			}
			WorkflowActionCollectionByCreatingDocTypeId.Save();

			// Collects rules to delete after their actions are gone. Example: rule R linked only
			// to action A1 has a count of 1 and is listed; rule S linked to A1 and A2 has a count
			// of 2 and is kept.
			var deleteWorkflowRules = new List<Guid>();
			foreach (WorkflowAction wa in WorkflowActionCollectionByNewDocTypeId)
			{
				foreach (WorkflowRuleAction wra in wa.WorkflowRuleActionCollectionByWorkflowActionId)
				{
					//if the workflow rule is only connected to 1 action, it is safe to delete
					// it since we know it is only connected to this action
					if (wra.UpToWorkflowRuleByWorkflowRuleId.WorkflowRuleActionCollectionByWorkflowRuleId.Count == 1)
					{
						deleteWorkflowRules.Add(wra.WorkflowRuleId.Value);
					}
				}

				//workflow actions aren't related to workflow records, so it's ok to
				// just delete them
				wa.MarkAsDeleted();
			}
			// Actions are written before the listed rules are reloaded and deleted below.
			WorkflowActionCollectionByNewDocTypeId.Save();

			//delete any safe WorkflowRules now
			foreach (Guid gid in deleteWorkflowRules)
			{
				// Each listed rule is reloaded by key and deleted on its own; if two actions
				// listed the same rule, the second load finds nothing and is skipped.
				var d = new WorkflowRule();
				if (d.LoadByPrimaryKey(gid))
				{
					d.MarkAsDeleted();
					d.Save();
				}
			}

			// Message templates go last, after the approval processes above no longer reference
			// them.
			MessageTemplateCollectionByDocTypeId.MarkAllAsDeleted();
			MessageTemplateCollectionByDocTypeId.Save();
		}
		#endregion

		#region CreateNewFromExisting
		/// <summary>
		/// Copies a doc type into a catalog under a new name and returns the new doc type. It saves
		/// the new row early to get its Id, then copies children in a fixed order, recording every
		/// old-to-new Guid pair so later children can point at the copies. No transaction scope is
		/// opened here, so rows saved before a failure remain unless a caller's scope rolls them
		/// back.
		/// </summary>
		public static DocType CreateNewFromExisting(Guid newCatalogId, Guid fromDocTypeId, string name, string description)
		{
			var existing = new DocType();
			// A missing source throws a plain Exception before the try block, so it is not wrapped
			// into the ApplicationException thrown below.
			if (!existing.LoadByPrimaryKey(fromDocTypeId))
			{
				throw new Exception(LocalizedResources.SR_DocType_CreateNewFromExisting_CannotCreate);
			}

			try
			{
				// Maps each source Guid to its copy. Example: after the field pass, the old field
				// id F1 maps to the new id F9, and later steps use objectMap[F1] to point at F9.
				// Dictionary.Add throws if an old id is mapped twice.
				var objectMap = new Dictionary<Guid, Guid>();
				// The catalog pair is added only when the target catalog differs; copying within
				// one catalog leaves catalog ids unmapped.
				if (existing.CatalogId.Value != newCatalogId)
				{
					objectMap.Add(existing.CatalogId.Value, newCatalogId);
				}

				//Create a new DocType in the target Catalog
				var dt = new DocType();
				// Runs the AddNew override above, so the new row also gets the two default capture
				// jobs and an administrator NonQCardUser before the source values are copied in.
				dt.AddNew();
				dt.CatalogId = newCatalogId;
				// Name and description are trimmed before being stored.
				dt.Name = name.Trim();
				dt.Description = description.Trim();
				dt.FileBuildingEnabled = existing.FileBuildingEnabled.Value;
				dt.FolderBuildingEnabled = existing.FolderBuildingEnabled.Value;
				dt.FolderEmptyFieldText = existing.FolderEmptyFieldText;
				dt.FolderFileBuilderInvalidChar = existing.FolderFileBuilderInvalidChar;
				dt.AllowUserToBypassFolderFileBuilding = existing.AllowUserToBypassFolderFileBuilding.Value;
				dt.EnableThumbnails = existing.EnableThumbnails.Value;
				dt.RequireReasonForAccessInSearchAndFolderBrowser = existing.RequireReasonForAccessInSearchAndFolderBrowser.Value;

				// NonQCardUser is copied only when the source has one; otherwise the value chosen
				// in AddNew stays.
				if (existing.NonQCardUser.HasValue)
				{
					dt.NonQCardUser = existing.NonQCardUser.Value;
				}

				dt.AllowUserToBypassFolderFileBuildingForClipboardCut = existing.AllowUserToBypassFolderFileBuildingForClipboardCut.Value;
				// This first save gives dt its Id, which every child below needs, and records the
				// doc type pair in objectMap.
				dt.Save();
				objectMap.Add(existing.Id.Value, dt.Id.Value);

				//Copy the doctype permissions from the existing doctype to the new one
				foreach (DocTypePermission dtp in existing.DocTypePermissionCollectionByDocTypeId)
				{
					// Permission rows are added to dt's collection but not saved here; the final
					// dt.Save writes them through the post-save registration.
					DocTypePermission dtp2 = dt.DocTypePermissionCollectionByDocTypeId.AddNew();

					dtp2.DocTypeId = dt.Id;
					if (dtp.UserId.HasValue) { dtp2.UserId = dtp.UserId; }
					if (dtp.GroupId.HasValue) { dtp2.GroupId = dtp.GroupId; }
					dtp2.AllowDocAdd = dtp.AllowDocAdd.Value;
					dtp2.AllowDocBrowse = dtp.AllowDocBrowse.Value;
					dtp2.AllowDocDelete = dtp.AllowDocDelete.Value;
					// AllowDocDownload is copied without .Value, so a null on the source stays
					// null on the copy.
					dtp2.AllowDocDownload = dtp.AllowDocDownload;
					dtp2.AllowDocEdit = dtp.AllowDocEdit.Value;
					dtp2.AllowDocMetaEdit = dtp.AllowDocMetaEdit.Value;
					dtp2.AllowDocSearch = dtp.AllowDocSearch.Value;
					dtp2.AllowDocTypeAdmin = dtp.AllowDocTypeAdmin.Value;
					dtp2.AllowDocView = dtp.AllowDocView.Value;
					dtp2.AllowDocViewInApprovalQueue = dtp.AllowDocViewInApprovalQueue.Value;
					dtp2.AllowDocEditInApprovalQueue = dtp.AllowDocEditInApprovalQueue.Value;
					dtp2.AllowFieldEditInApprovalQueue = dtp.AllowFieldEditInApprovalQueue.Value;
					dtp2.AllowDocShare = dtp.AllowDocShare.Value;
					dtp2.AllowRetentionOverride = dtp.AllowRetentionOverride.Value;
					dtp2.AllowApprovalProcessAssign = dtp.AllowApprovalProcessAssign.Value;
					dtp2.AllowWorkQueueAssign = dtp.AllowWorkQueueAssign.Value;
					dtp2.AllowApprovalProcessAdmin = dtp.AllowApprovalProcessAdmin.Value;
					dtp2.AllowWorkQueueAdmin = dtp.AllowWorkQueueAdmin.Value;
				}

				//Copy the doctype short link share permission from the existing doctype to the new one
				if (existing.DocTypeShortLinkSharePermission.es.HasData)
				{
					// The one-to-one permission row is created only when the source has one;
					// without it the new doc type gets none.
					dt.DocTypeShortLinkSharePermission.AddNew();
					dt.DocTypeShortLinkSharePermission.AllowShortLinkSharing = existing.DocTypeShortLinkSharePermission.AllowShortLinkSharing.Value;
				}

				//Copy the fields from the existing doctype to the new one
				foreach (DocTypeField dtf in existing.DocTypeFieldCollectionByDocTypeId)
				{
					var dtf2 = new DocTypeField();

					// Copies the field's columns into a fresh entity; the boolean flags select
					// what DocTypeField.Copy includes and are passed as they stand.
					DocTypeField.Copy(dtf, dtf2, false, true, false, true, true, true);

					//need to give this new DocTypeField a different DocTypeId - otherwise
					// it will try to save the DocTypeField back into the original DocTypeField
					dtf2.DocTypeId = dt.Id;

					// Each field is saved on its own and its old-to-new pair is recorded, so the
					// second and third passes can find every copied field.
					dtf2.Save();
					objectMap.Add(dtf.Id.Value, dtf2.Id.Value);
				}

				//Now copy the fields in a second step (otherwise some fields may refer
				// to others that are not inserted yet) - this is for ChoiceListCriteria
				foreach (DocTypeField dtf in existing.DocTypeFieldCollectionByDocTypeId)
				{
					// I think we only need choice lists if it is not using a global field id
					// since global field will be added on the global doctype
					if (dtf.GlobalDocTypeFieldId == null)
					{
						// Only fields that are not global and use Criteria mode get their
						// choice-list filters copied; CopyForOwner receives objectMap to remap
						// filters that refer to other fields.
						if (dtf.ChoiceListDependencyModeEnum == DocTypeField.ChoiceListDependencyModeType.Criteria)
						{
							DocTypeFieldChoiceListFilterCollection.CopyForOwner(dtf.Id.Value,
								objectMap[dtf.Id.Value], objectMap);
						}
					}
				}

				//Now copy the fields in a third step (otherwise some fields may refer
				// to others than are not inserted yet) - this is for RecognitionZones
				foreach (DocTypeField dtf in existing.DocTypeFieldCollectionByDocTypeId)
				{
					// The copy is reloaded by its mapped id so the zones attach to the saved new
					// field.
					var dtf2 = new DocTypeField();
					dtf2.LoadByPrimaryKey(objectMap[dtf.Id.Value]);

					foreach (DocTypeFieldRecognitionZone dtfrz in dtf.DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId)
					{
						// Zones are added to the new field's collection and written by dtf2.Save
						// at the end of this iteration.
						var dtfrz2 = dtf2.DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId.AddNew();

						dtfrz2.DocTypeId = dt.Id;
						dtfrz2.DocTypeFieldId = dtfrz.DocTypeFieldId.Value;
						dtfrz2.Enabled = dtfrz.Enabled.Value;
						dtfrz2.LeftPosition = dtfrz.LeftPosition.Value;
						dtfrz2.TopPosition = dtfrz.TopPosition.Value;
						dtfrz2.Width = dtfrz.Width.Value;
						dtfrz2.Height = dtfrz.Height.Value;
						dtfrz2.PageNumber = dtfrz.PageNumber.Value;
						dtfrz2.ItemOrder = dtfrz.ItemOrder.Value;
						dtfrz2.RecognitionTypeEnum = dtfrz.RecognitionTypeEnum;
						dtfrz2.DocBreakOnZonal = dtfrz.DocBreakOnZonal;
						dtfrz2.DocBreakOnZonalNewValue = dtfrz.DocBreakOnZonalNewValue;
						dtfrz2.CustomBarcodeType = dtfrz.CustomBarcodeType;
						dtfrz2.CustomBarcodeMinLength = dtfrz.CustomBarcodeMinLength.Value;
						dtfrz2.CustomBarcodeMaxLength = dtfrz.CustomBarcodeMaxLength.Value;
						dtfrz2.HorizontalTolerance = dtfrz.HorizontalTolerance.Value;
						dtfrz2.VerticalTolerance = dtfrz.VerticalTolerance.Value;
						dtfrz2.UseRegularExpression = dtfrz.UseRegularExpression;
						dtfrz2.RegularExpression = dtfrz.RegularExpression;
						dtfrz2.ZonalRemovePage = dtfrz.ZonalRemovePage;
						dtfrz2.RemoveSpaces = dtfrz.RemoveSpaces;

						//copy any zonal conditions
						if (dtfrz.DocTypeFieldRecognitionZoneCondition.es.HasData)
						{
							// A zone condition is copied only when the source zone has one; it is
							// pointed at the new doc type.
							dtfrz2.DocTypeFieldRecognitionZoneCondition.DocTypeId =
								dt.Id.Value;
							// The condition's field is remapped through objectMap, so a condition
							// on old field F1 now refers to its copy F9.
							dtfrz2.DocTypeFieldRecognitionZoneCondition.DocTypeFieldId =
								objectMap[dtfrz.DocTypeFieldRecognitionZoneCondition.DocTypeFieldId.Value];
							dtfrz2.DocTypeFieldRecognitionZoneCondition.DocTypeFieldValue =
								dtfrz.DocTypeFieldRecognitionZoneCondition.DocTypeFieldValue;
							dtfrz2.DocTypeFieldRecognitionZoneCondition.ConditionOperator =
								dtfrz.DocTypeFieldRecognitionZoneCondition.ConditionOperator;
						}
					}

					dtf2.Save();
				}

				//Copy the admin fields
				var dtdaf = new DocTypeDefaultAdminSearchFieldCollection();
				// Loads the source's default admin search fields through LoadCustom by the source
				// doc type id.
				dtdaf.LoadCustom(existing.Id.Value);

				var newDtdaf = new DocTypeDefaultAdminSearchFieldCollection();
				foreach (DocTypeDefaultAdminSearchField opdt in dtdaf)
				{
					// Each admin field is remapped through objectMap; a field that was not copied
					// would raise KeyNotFoundException.
					var dddsf = newDtdaf.AddNew();
					dddsf.DocTypeFieldId = objectMap[opdt.DocTypeFieldId.Value];
					dddsf.FieldOrder = opdt.FieldOrder.Value;

					//create default user fields for users that are directly on the
					// doc type too
					var users = new UserCollection();
					// Users are reloaded for every admin field. Example: 3 admin fields and 2
					// users yield 3 admin rows and 6 user rows, each user row marked FromAdmin.
					if (users.LoadByDocType(existing.Id.Value))
					{
						var ddusfColl = new DocTypeDefaultUserSearchFieldCollection();
						foreach (User u in users)
						{
							// Each user row takes the admin field's remapped field id and order; a
							// user row collection is saved once per admin field.
							var ddusf = ddusfColl.AddNew();
							ddusf.DocTypeFieldId = objectMap[opdt.DocTypeFieldId.Value];
							ddusf.UserId = u.Id.Value;
							ddusf.FieldOrder = opdt.FieldOrder.Value;
							ddusf.FromAdmin = true;
						}
						ddusfColl.Save();
					}
				}
				// The admin rows are written only after the loop, once every user row set has been
				// saved.
				newDtdaf.Save();

				//Copy the admin fields result
				var dtdafr = new DocTypeDefaultAdminSearchResultFieldCollection();
				// Same pattern as the search fields, for result columns: one admin row per source
				// row, plus a FromAdmin row per user loaded by doc type.
				dtdafr.LoadCustom(existing.Id.Value);

				var newDtdafr = new DocTypeDefaultAdminSearchResultFieldCollection();
				foreach (DocTypeDefaultAdminSearchResultField opdtr in dtdafr)
				{
					var dddsfr = newDtdafr.AddNew();
					dddsfr.DocTypeFieldId = objectMap[opdtr.DocTypeFieldId.Value];
					dddsfr.FieldOrder = opdtr.FieldOrder.Value;

					//create default user fields for users that are directly on the
					// doc type too
					var users = new UserCollection();
					if (users.LoadByDocType(existing.Id.Value))
					{
						var ddusfColl = new DocTypeDefaultUserSearchResultFieldCollection();
						foreach (User u in users)
						{
							var ddusf = ddusfColl.AddNew();
							ddusf.DocTypeFieldId = objectMap[opdtr.DocTypeFieldId.Value];
							ddusf.UserId = u.Id.Value;
							ddusf.FieldOrder = opdtr.FieldOrder.Value;
							ddusf.FromAdmin = true;
						}
						ddusfColl.Save();
					}
				}
				newDtdafr.Save();

				//Copy the Message Templates that are associated with this DocType
				foreach (MessageTemplate oldMessageTemplate in existing.MessageTemplateCollectionByDocTypeId)
				{
					// Message templates are copied first; the copy method takes objectMap by
					// reference and can record their new ids for the approval processes that
					// follow.
					MessageTemplate.CreateNewFromExisting(
						oldMessageTemplate, dt.Id, ref objectMap, false);
				}

				//Copy the ApprovalProcesses that are associated with this DocType
				foreach (ApprovalProcess oldApprovalProcess in existing.ApprovalProcessCollectionByDocTypeId)
				{
					// Approval processes come before groups because group members look up their
					// copied process in objectMap.
					ApprovalProcess.CreateNewFromExisting(
						oldApprovalProcess, dt.Id.Value, ref objectMap, false);
				}

				//Copy the ApprovalProcessGroups that are associated with this DocType
				foreach (ApprovalProcessGroup oldGroup in existing.ApprovalProcessGroupCollectionByDocTypeId)
				{
					// Groups are built column by column and saved one at a time so their new Id
					// exists before members are added.
					var newGroup = new ApprovalProcessGroup();
					newGroup.AddNew();
					newGroup.DocTypeId = dt.Id;
					newGroup.Name = oldGroup.Name;
					newGroup.Description = oldGroup.Description;
					newGroup.AssignToDocument = oldGroup.AssignToDocument.Value;
					newGroup.EnableAutoStartOnCapture = oldGroup.EnableAutoStartOnCapture.Value;
					newGroup.EnableAutoStartOnUpdate = oldGroup.EnableAutoStartOnUpdate.Value;
					newGroup.RequireAssignment = oldGroup.RequireAssignment.Value;
					newGroup.Save();
					// Recording the group pair lets later steps remap references to this group.
					objectMap.Add(oldGroup.Id.Value, newGroup.Id.Value);

					//Copy the ApprovalProcessGroupMembers referencing the newly copied
					// ApprovalProcessGroups
					foreach (ApprovalProcessGroupMember oldMember in oldGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId)
					{
						var newMember = new ApprovalProcessGroupMember();
						newMember.AddNew();
						newMember.ApprovalProcessGroupId = newGroup.Id;
						// Requires the member's approval process to have been copied and mapped in
						// the previous loop; otherwise the indexer throws.
						newMember.ApprovalProcessId = objectMap[oldMember.ApprovalProcessId.Value];
						newMember.Save();

						objectMap.Add(oldMember.Id.Value, newMember.Id.Value);
					}
				}

				//copy the DocTypeFieldExternalLookups that are associated with this DocType
				foreach (DocTypeFieldExternalLookup oldLookup in existing.DocTypeFieldExternalLookupCollectionByDocTypeId)
				{
					// Each external lookup is saved before its items so the items can reference
					// its new Id.
					var newLookup = new DocTypeFieldExternalLookup();
					newLookup.AddNew();
					newLookup.DocTypeId = dt.Id;
					newLookup.ExternalDataSourceId = oldLookup.ExternalDataSourceId.Value;
					newLookup.ExternalTableSchema = oldLookup.ExternalTableSchema;
					newLookup.ExternalTableName = oldLookup.ExternalTableName;
					newLookup.Enabled = oldLookup.Enabled.Value;
					newLookup.ItemOrder = oldLookup.ItemOrder.Value;
					newLookup.MaxResults = oldLookup.MaxResults.Value;
					newLookup.WorkflowOnly = oldLookup.WorkflowOnly.Value;
					newLookup.Save();
					// The lookup pair is recorded; both item kinds below use newLookup.Id directly
					// instead of this entry.
					objectMap.Add(oldLookup.Id.Value, newLookup.Id.Value);

					//copy the External Lookup item
					foreach (DocTypeFieldExternalLookupItem oldItem in oldLookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId)
					{
						var newItem = new DocTypeFieldExternalLookupItem();
						newItem.AddNew();
						newItem.DocTypeFieldExternalLookupId = newLookup.Id;
						newItem.ExternalColumn = oldItem.ExternalColumn;
						newItem.Type = oldItem.Type;
						// A field reference is remapped to the copied field; an item with no field
						// keeps null and relies on StaticValue.
						if (oldItem.DocTypeFieldId != null)
						{
							newItem.DocTypeFieldId = objectMap[oldItem.DocTypeFieldId.Value];
						}
						else
						{
							newItem.DocTypeFieldId = null;
						}
						newItem.StaticValue = oldItem.StaticValue;
						newItem.NewGroup = oldItem.NewGroup;
						newItem.Boolean = oldItem.Boolean;
						newItem.Operator = oldItem.Operator;
						newItem.Group = oldItem.Group.Value;
						newItem.ItemOrder = oldItem.ItemOrder.Value;
						newItem.Save();
					}

					//copy the external lookup select item user fields
					foreach (DocTypeFieldExternalLookupSelectItem oldItem in oldLookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId)
					{
						var newItem = new DocTypeFieldExternalLookupSelectItem();
						newItem.AddNew();
						// Select items always name a destination field, which is remapped through
						// objectMap.
						newItem.DestinationDocTypeFieldId = objectMap[oldItem.DestinationDocTypeFieldId.Value];
						newItem.DocTypeFieldExternalLookupId = newLookup.Id;
						newItem.ExternalValueColumn = oldItem.ExternalValueColumn;
						newItem.ItemOrder = oldItem.ItemOrder;
						newItem.Type = oldItem.Type;
						newItem.StaticValue = oldItem.StaticValue;
						newItem.Save();
					}
				}

				//copy the WorkflowTriggers that are associated with this DocType
				foreach (WorkflowTrigger oldItem in existing.WorkflowTriggerCollectionByDocTypeId)
				{
					// Triggers are copied with the target catalog and new doc type, and their
					// pairs go into objectMap for the rules copied later.
					WorkflowTrigger.CreateNewFromExisting(
						oldItem, newCatalogId, dt.Id, ref objectMap, false);
				}

				//Copy the WorkflowActions that are the simple emailer, clipboard,
				// and copy actions if points somewhere IN THIS
				// DOC TYPE SO IT WILL NEED TO BE UPDATED
				//Since these are doctype-independent they don't normally get copied, but we
				// need to if they point somewhere in the doc type
				if (existing.CatalogId.Value != newCatalogId)
				{
					//Content Copy
					var wac = new WorkflowActionCollection();
					// An instance is created only to read its class name, which LoadCustom
					// receives as the action type key.
					var wcopy = new WorkflowAction.ContentCopy(null, false);
					// Loads copy actions from the source catalog; the found set is cloned into the
					// target catalog by CloneCopyMoveAction.
					if (wac.LoadCustom(existing.CatalogId.Value, null, false, false, false, wcopy.GetType().Name, "", false))
					{
						// The clones are added to objectMap, so CopyXml in later steps rewrites
						// references to these actions.
						CloneCopyMoveAction(wac, newCatalogId, existing, dt, ref objectMap);
					}
					wac = new WorkflowActionCollection();
					var wmove = new WorkflowAction.ContentMove(null, false);
					if (wac.LoadCustom(existing.CatalogId.Value, null, false, false, false, wmove.GetType().Name, "", false))
					{
						CloneCopyMoveAction(wac, newCatalogId, existing, dt, ref objectMap);
					}
				}

				//Copy the WorkflowActions that are associated with this DocType
				foreach (WorkflowAction oldItem in existing.WorkflowActionCollectionByDocTypeId)
				{
					// Plain actions are copied after triggers and after the copy and move clones,
					// so objectMap already holds those ids when their XML is copied.
					WorkflowAction.CreateNewFromExisting(
						oldItem, newCatalogId, dt.Id, ref objectMap, false, false);
				}

				//copy the WorkflowRules that are now associated with this DocType (in the 
				// new doc type)
				foreach (WorkflowRule oldItem in existing.WorkflowRuleCollectionByDocTypeId)
				{
					// Rules come after triggers and actions so objectMap already holds their new
					// ids when each rule is copied.
					WorkflowRule.CreateNewFromExisting(
						oldItem, dt.Id, ref objectMap, false);
				}

				//Any WorkflowRules that were GLOBAL, we also need to copy
				// those again in the new doc type - so they still work like they
				// used to after the copy...
				var wrc = new WorkflowRuleCollection();
				// Global rules are loaded by the source doc type's id and copied again with no doc
				// type, so the new doc type gets its own set.
				if (wrc.LoadGlobalByPrimaryWorkflowTriggerDocType(fromDocTypeId))
				{
					foreach (WorkflowRule oldItem in wrc)
					{
						// A null doc type id is passed here, so each copy stays global like its
						// source.
						WorkflowRule.CreateNewFromExisting(
							oldItem, null, ref objectMap, false);
					}
				}

				//Copy all the DocTypeFolderBuildItems that are associated with this DocType
				foreach (DocTypeFolderBuildItem oldItem in existing.DocTypeFolderBuildItemCollectionByDocTypeId)
				{
					// Build items are added to dt's collection and written by the final dt.Save.
					DocTypeFolderBuildItem newItem = dt.DocTypeFolderBuildItemCollectionByDocTypeId.AddNew();

					newItem.ItemType = oldItem.ItemType;
					// Field items are matched by field name, not by objectMap; if no copied field
					// has the same name, DocTypeFieldId stays unset.
					if (newItem.ItemType == DocTypeFolderBuildItemType.Field.ToString())
					{
						//need to find the corresponding DocTypeField in the destination
						foreach (DocTypeField oldField in dt.DocTypeFieldCollectionByDocTypeId)
						{
							// The first read of dt's field collection loads the fields saved in
							// the first pass; the first name match wins.
							if (oldField.Name == oldItem.UpToDocTypeFieldByDocTypeFieldId.Name)
							{
								newItem.DocTypeFieldId = oldField.Id.Value;
								break;
							}
						}
					}
					newItem.ItemText = oldItem.ItemText;
					newItem.ItemOrder = oldItem.ItemOrder.Value;
					newItem.NumFieldSubfolderChars = oldItem.NumFieldSubfolderChars;
				}

				//Copy all the DocTypeFileBuildItems that are associated with this DocType
				foreach (DocTypeFileBuildItem oldItem in existing.DocTypeFileBuildItemCollectionByDocTypeId)
				{
					// Same name-based field matching as folder items; file items have no
					// NumFieldSubfolderChars to copy.
					DocTypeFileBuildItem newItem = dt.DocTypeFileBuildItemCollectionByDocTypeId.AddNew();

					newItem.ItemType = oldItem.ItemType;
					// ItemType is stored as the enum member's name, so the comparison uses
					// ToString.
					if (newItem.ItemType == DocTypeFileBuildItemType.Field.ToString())
					{
						//need to find the corresponding DocTypeField in the destination
						foreach (DocTypeField oldField in dt.DocTypeFieldCollectionByDocTypeId)
						{
							if (oldField.Name == oldItem.UpToDocTypeFieldByDocTypeFieldId.Name)
							{
								newItem.DocTypeFieldId = oldField.Id.Value;
								break;
							}
						}
					}					
					newItem.ItemText = oldItem.ItemText;
					newItem.ItemOrder = oldItem.ItemOrder.Value;
				}

				//Copy all the DocTypeCaptureForms that are associated with this DocType
				foreach (DocTypeCaptureForm oldItem in existing.DocTypeCaptureFormCollectionByDocTypeId)
				{
					// Capture forms are copied column by column into dt's collection and written
					// by the final dt.Save.
					var newItem = dt.DocTypeCaptureFormCollectionByDocTypeId.AddNew();

					newItem.AllowFieldUpdatesFromDocuments = oldItem.AllowFieldUpdatesFromDocuments.Value;
					newItem.AllowSubmitRevisions = oldItem.AllowSubmitRevisions.Value;
					newItem.AllowSubmissionByEmailRecipients = oldItem.AllowSubmissionByEmailRecipients.Value;
					newItem.IsLegacy = oldItem.IsLegacy.Value;
					newItem.UserJavascript = oldItem.UserJavascript;
					newItem.IsDynamicSubmitOnlyForm = oldItem.IsDynamicSubmitOnlyForm.Value;
					newItem.SubmitLeft = oldItem.SubmitLeft.Value;
					newItem.SubmitTop = oldItem.SubmitTop.Value;
					newItem.SubmitWidth = oldItem.SubmitWidth.Value;
					newItem.SubmitHeight = oldItem.SubmitHeight.Value;
					newItem.ExpirationInterval = oldItem.ExpirationInterval;
					newItem.ExpirationMultiplier = oldItem.ExpirationMultiplier.Value;
					newItem.Enabled = oldItem.Enabled.Value;
					newItem.Description = oldItem.Description;
					// The form's data row is copied through its one-to-one DocTypeCaptureFormData
					// child.
					newItem.DocTypeCaptureFormData.ItemData = oldItem.DocTypeCaptureFormData.ItemData;
					newItem.FormTypeEnum = oldItem.FormTypeEnum;
					newItem.Name = oldItem.Name;
					newItem.SubmitButtonName = oldItem.SubmitButtonName;
					newItem.SubmitButtonVisibility = oldItem.SubmitButtonVisibility;
					newItem.AllowRevisionsByAnnotationsOnly = oldItem.AllowRevisionsByAnnotationsOnly;
					newItem.MinimumAnnotations = oldItem.MinimumAnnotations;
					newItem.SupportAnnotationField = oldItem.SupportAnnotationField.Value;
					newItem.SupportSignatureField = oldItem.SupportSignatureField.Value;
					newItem.IgnoreSignatureFieldOnCreate = oldItem.IgnoreSignatureFieldOnCreate.Value;
					newItem.FlattenPDFAfterFirstSubmission = oldItem.FlattenPDFAfterFirstSubmission;
					newItem.RegenerateFromTemplateMode = oldItem.RegenerateFromTemplateMode;
				}

				//Copy the DocType Retention Policy
				dt.DocTypeRetentionPolicy.Enabled = existing.DocTypeRetentionPolicy.Enabled.Value;
				// The .Value reads need the source to have these policy columns set; a missing
				// value throws InvalidOperationException, which the catch below wraps.
				dt.DocTypeRetentionPolicy.PeriodBase = existing.DocTypeRetentionPolicy.PeriodBase.Value;
				dt.DocTypeRetentionPolicy.PeriodMultiplier = existing.DocTypeRetentionPolicy.PeriodMultiplier.Value;
				dt.DocTypeRetentionPolicy.PeriodDescription = existing.DocTypeRetentionPolicy.PeriodDescription;
				dt.DocTypeRetentionPolicy.ProcessInterval = existing.DocTypeRetentionPolicy.ProcessInterval;
				dt.DocTypeRetentionPolicy.ProcessStartDay = existing.DocTypeRetentionPolicy.ProcessStartDay.Value;
				dt.DocTypeRetentionPolicy.ProcessStartHour = existing.DocTypeRetentionPolicy.ProcessStartHour.Value;

				// This second save writes everything added to dt's registered collections and
				// one-to-one children since the first save.
				dt.Save();
                // Returns the saved doc type; its Id is the value recorded in objectMap for
                // fromDocTypeId.
                return dt;
			}
			catch (Exception ex)
			{
				// Only ex.Message is carried into the new exception, after the localized text and
				// two line breaks; the new doc type row stays saved.
				throw new ApplicationException(LocalizedResources.SR_DocType_CreateNewFromExisting_DocTypeCreatedButSomePropertiesFailedToCopy + System.Environment.NewLine +
					System.Environment.NewLine + ex.Message);
			}
		}

		//This function carries out the complicated job of making sure that a xml string with references
		// to essential system objects is copied over correctly when moving a doctype from one catalog
		// to another.
		public static string CopyXml(string fromXml,
		                             Dictionary<Guid, Guid> objectMap)
		{
			//Replace every old ID with the new ID in the XML

			string newXml = fromXml;
			// Each pair is applied in turn to the whole string. Example: with one pair mapping id
			// A to id B, every occurrence of A in hyphenated form and in the 32-digit form without
			// hyphens becomes B.
			foreach (KeyValuePair<Guid, Guid> kvp in objectMap)
			{
				// Guid.ToString gives lowercase digits and String.Replace is case-sensitive, so
				// uppercase occurrences of an old id are left as they are.
				newXml = newXml.Replace(kvp.Key.ToString(), kvp.Value.ToString());
				// The "N" form has no hyphens, which covers ids stored without separators.
				newXml = newXml.Replace(kvp.Key.ToString("N"), kvp.Value.ToString("N"));
			}

			// An empty map returns the input unchanged.
			return newXml;
		}

		// This function gets a WorkflowAction, and attempts to copy it as appropriate
		//  - for Content Move and Content Copy actions, copies them into the same location in the destination
		//  doctype (otherwise it would be pointing back at source doc type which is wrong)
		//  - for any other action it just shares it but that is NOT handled here
		// This function expects an inbound WorkflowActionCollection which it
		// iterates through - it ignores wac.Query on that action, so the collection has to be
		// preloaded with the right actions
		public static void CloneCopyMoveAction(WorkflowActionCollection wac,
		                                       Guid newCatalogId,
		                                       DocType fromDocType,
		                                       DocType newDocType,
		                                       ref Dictionary<Guid, Guid> objectMap)
		{
			// For each preloaded action, the target folder is rebuilt under the target catalog's
			// base path. An action of the same type already in that folder is reused; otherwise a
			// new action is created. Either way the old-to-new pair is added to objectMap, and
			// Dictionary.Add throws if the old id is already mapped.
			foreach (WorkflowAction wa in wac)
			{
				//calculate the new doc folder by taking the source folder, stripping off the
				// start of the path, and then tacking it onto the new path to get the
				// destination folder
				string sourceFolder = wa.UpToDocumentFolderByDocumentFolderId.DocFolder;
				// Both base paths come from each doc type's catalog, loaded through
				// UpToCatalogByCatalogId.
				string sourcePath = fromDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
				string destPath = newDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath;

				// Starts at the target base plus a separator; if the source folder is not under
				// the source base, this root is used as it stands.
				string newDocFolder = destPath + Path.DirectorySeparatorChar;
				// Example on Windows: base C:\Capture\A, folder C:\Capture\A\Invoices\Paid, target
				// base D:\Store\B; the remainder \Invoices\Paid loses its leading separator and
				// combines to D:\Store\B\Invoices\Paid.
				if (sourceFolder.StartsWith(sourcePath))
				{
					newDocFolder = Path.Combine(newDocFolder,
					                            sourceFolder.Substring(sourcePath.Length)
					                            	.TrimStart(Path.DirectorySeparatorChar));
				}

				//Find or create the new document folder
				var newDocumentFolder = DocumentFolder.AddFolderAndParents(
					newDocFolder,
					new DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker());

				//See if the new workflow action already exists
				var findWa = new WorkflowAction();
				// Looks for an existing action of the same type pointing at the target folder; if
				// found, it is mapped instead of duplicated.
				if (findWa.LoadByTypeAndFolder(wa.Type, newDocumentFolder.Id.Value))
				{
					//then the new one already exists, just map the new Id
					objectMap.Add(wa.Id.Value, findWa.Id.Value);
				}
				else
				{
					//Create a new content copy or move pointing to one of these
					var newAction = new WorkflowAction();
					// The new action is placed in the target catalog.
					newAction.AddNew();
					newAction.CatalogId = newCatalogId;

					// CreatingDocTypeId is carried over only when it named the source doc type;
					// any other value is left unset on the clone.
					if (wa.CreatingDocTypeId != null)
					{
						if (wa.CreatingDocTypeId.Value == fromDocType.Id.Value)
						{
							newAction.CreatingDocTypeId = newDocType.Id.Value;
						}
					}

					// The clone points at the target folder found or created above.
					newAction.DocumentFolderId = newDocumentFolder.Id.Value;
					newAction.Description = wa.Description;
					newAction.DisableUIEdit = wa.DisableUIEdit.Value;
					newAction.Global = wa.Global.Value;
					newAction.GlobalForCatalogDocTypes = wa.GlobalForCatalogDocTypes.Value;
					newAction.Name = wa.Name;
					newAction.Type = wa.Type;
					// XML is rewritten with the pairs mapped so far; ids mapped later in the copy
					// are not rewritten here.
					if(!String.IsNullOrEmpty(wa.Xml))
					{
						newAction.Xml = CopyXml(wa.Xml, objectMap);
					}
					newAction.Save();
					// The pair is recorded only after the save, once the new Id exists.
					objectMap.Add(wa.Id.Value, newAction.Id.Value);
				}
			}
		}

		/// <summary>
		/// Gets the number of documents that belong to this doc type.
		/// </summary>
		/// <returns>The count of documents in this doctype, or 0 if the doctype has no id</returns>
		public int GetDocumentCountForDocType()
		{
			// Returns 0 for a row without an Id and otherwise asks the document collection for a
			// count by this Id.
			var documentCollection = new DocumentCollection();

            // An unsaved or empty entity has no Id, so the count query is skipped.
            if (!Id.HasValue)
            {
                return 0;
            }

			return documentCollection.GetCountForDocType(Id.Value);
		}

		/// <summary>
		/// Get the number of DocTypes with the RequireReasonForAccessInSearchAndFolderBrowser setting enabled.
		/// </summary>
		/// <returns>The number of doc types.</returns>
		public static int GetTotalDocTypesRequiringReasonForAccess()
		{
			// Counts doc types with the flag set by asking the query for a single COUNT scalar
			// instead of loading rows.
			var q = new DocTypeQuery("dt");

			// The flag column is compared with 1.
			q.Where(q.RequireReasonForAccessInSearchAndFolderBrowser == 1);
			q.es.CountAll = true;

			// The scalar is unboxed straight to int.
			return (int)q.ExecuteScalar();
		}

		/// <summary>
		/// Given a list of DocumentIds, will return the count of DocTypes that require a reason for
		/// access with folder browser/document search (regardless of how many documents they have).
		/// In short, if any of the given documents are from a DocType that requires the reason for
		/// access, this method will return a value greater than 0. The ids are checked in batches
		/// of 1000.
		/// </summary>
		/// <param name="documentIds"></param>
		/// <returns>The number of DocTypes that require the reason for access.</returns>
		public static int GetRequireReasonForAccessInSearchAndFolderBrowserCountByDocumentIds(List<Guid> documentIds)
		{
			// Null or empty input returns 0 with no query.
			if (documentIds == null || documentIds.Count == 0)
				return 0;

			// Ids are checked 1000 at a time. Example: 2500 ids give batches covering 0 to 999,
			// 1000 to 1999 and 2000 to 2499.
			for (int i = 0; i < documentIds.Count; i+=1000)
			{
				// Skip and Take walk the list from the start for each batch.
				var batch = documentIds.Skip(i).Take(1000).ToArray();

				var q = new DocTypeQuery("dt");
				var qD = new DocumentQuery("d");

				// Joining documents to their doc type lets the flag filter apply per document.
				q.InnerJoin(qD).On(q.Id == qD.DocTypeId);
				q.Where(q.RequireReasonForAccessInSearchAndFolderBrowser == 1);
				// The batch goes into an IN list as strings.
				q.Where(qD.Id.In(batch.Select(x => x.ToString()).ToArray()));

				q.es.CountAll = true;

				// Returns 1 at the first batch with a match and does not count further; 0 means no
				// batch matched.
				if ((int)q.ExecuteScalar() > 0)
					return 1; //found at least one document that requires the reason for access
			}

			//if you get here, the documents do not require the reason for access
			return 0;
		}

		/// <summary>
		/// Deletes all records related to integration that are in the doctype fields.
		/// </summary>
		public void DeleteAllIntegrationRecordsRelatedToDocType()
		{
			// Loads every field of this doc type, of every field type and line-item kind; if none
			// load, there is nothing to delete.
			var fields = new DocTypeFieldCollection();
			// The cast needs Id to have a value.
			if (!fields.LoadByDocTypeIdAndFieldType((Guid)Id, DocTypeFieldType.All, DocTypeFieldLineItemType.Both))
			{
				//no fields to delete, just return
				return;
			}

			//We are going to insert the Integration records into the collections once we know the field is using the correct field type.
			//To avoid any entity spaces issues about attaching entities (the cannot attach another collections records to a different collection),
			//create new collections that we will insert the integration records into and save.
			var docTypeFieldListWorkdayQBO = new DocTypeFieldListWorkdayCollection();
			// Each integration kind has its own collection, so every loaded row is attached to a
			// collection of its own type.
			var docTypeFieldListQuickBooksOnline = new DocTypeFieldListQuickBooksOnlineCollection();

			//go through each field and if it is an integration field type, add that to the collection that is getting deleted
			foreach (DocTypeField docTypeField in fields)
			{
				//see if it is using an integration data source
				if (docTypeField.IntegrationDataSourceType != null)
				{
					//verify there is a integration datasource id
					if (docTypeField.IntegrationDataSource != null)
					{
						// Only QuickBooksOnline and Workday are handled; fields with any other
						// application type are left alone.
						switch (((IntegrationApplication.ApplicationType)docTypeField.IntegrationDataSourceType))
						{ 
							// The field's IntegrationDataSource is the key of the list row; a key
							// that does not load is skipped.
							case IntegrationApplication.ApplicationType.QuickBooksOnline:
								//create a DocTypeFieldListQuickBooksOnline object
								var tempDocTypeFieldListQuickBooksOnline = new DocTypeFieldListQuickBooksOnline();
								//see if the id is there
								if(tempDocTypeFieldListQuickBooksOnline.LoadByPrimaryKey((Guid)docTypeField.IntegrationDataSource))
								{
									//add it to the collection
									docTypeFieldListQuickBooksOnline.AttachEntity(tempDocTypeFieldListQuickBooksOnline);
								}
								break;
							// Loaded Workday rows go into docTypeFieldListWorkdayQBO, the
							// collection used for that kind.
							case IntegrationApplication.ApplicationType.Workday:
								//create a DocTypeFieldListWorkday object
								var tempDocTypeFieldListWorkday = new DocTypeFieldListWorkday();
								//see if the id is there
								if (tempDocTypeFieldListWorkday.LoadByPrimaryKey((Guid)docTypeField.IntegrationDataSource))
								{
									//add it to the collection
									docTypeFieldListWorkdayQBO.AttachEntity(tempDocTypeFieldListWorkday);
								}
								break;
						}						
					}
				}				
			}

			//mark each collection as deleted and save it
			docTypeFieldListWorkdayQBO.MarkAllAsDeleted();
			// Each collection is marked and saved separately, Workday rows first, then
			// QuickBooksOnline rows.
			docTypeFieldListWorkdayQBO.Save();

			docTypeFieldListQuickBooksOnline.MarkAllAsDeleted();
			docTypeFieldListQuickBooksOnline.Save();
		}
		#endregion

		/// <summary>
		/// Every collection property follows this pattern. On first read it builds the collection
		/// on this row's connection and registers it for post-save. If Id has a value it also loads
		/// rows whose DocTypeId equals Id and records the key in fks for rows added later. The
		/// setter only accepts null, which unregisters and drops the cache.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessCollection ApprovalProcessCollectionByDocTypeId
		{
			get
			{
				if (_ApprovalProcessCollectionByDocTypeId == null)
				{
					_ApprovalProcessCollectionByDocTypeId = new ApprovalProcessCollection();
					// The child uses the same connection name as this row, so it queries and saves
					// on the same connection.
					_ApprovalProcessCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					// Registration makes base.Save write this collection after the parent row.
					this.SetPostSave("ApprovalProcessCollectionByDocTypeId", _ApprovalProcessCollectionByDocTypeId);

					// Without an Id the collection stays empty and unfiltered; rows added to it
					// get DocTypeId from ApplyPostSaveKeys after this row is saved.
					if (this.Id.HasValue)
					{
						_ApprovalProcessCollectionByDocTypeId.Query.Where(_ApprovalProcessCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_ApprovalProcessCollectionByDocTypeId.Query.Load();
						// Records the parent key value for the collection.
						_ApprovalProcessCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _ApprovalProcessCollectionByDocTypeId;
			}
			set
			{
				// Any non-null value throws; the property can be reset but not replaced.
				if (value != null) throw new Exception("'value' Must be null");

				// Resetting an unread property does nothing and raises no PropertyChanged.
				if (_ApprovalProcessCollectionByDocTypeId != null)
				{
					this.RemovePostSave("ApprovalProcessCollectionByDocTypeId");
					_ApprovalProcessCollectionByDocTypeId = null;
					this.OnPropertyChanged("ApprovalProcessCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Completion rows for this doc type, loaded lazily by DocTypeId; nothing else in this
		/// class reads it.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessCompletionCollection ApprovalProcessCompletionCollectionByDocTypeId
		{
			get
			{
				if (_ApprovalProcessCompletionCollectionByDocTypeId == null)
				{
					_ApprovalProcessCompletionCollectionByDocTypeId = new ApprovalProcessCompletionCollection();
					_ApprovalProcessCompletionCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessCompletionCollectionByDocTypeId", _ApprovalProcessCompletionCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_ApprovalProcessCompletionCollectionByDocTypeId.Query.Where(_ApprovalProcessCompletionCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_ApprovalProcessCompletionCollectionByDocTypeId.Query.Load();
						_ApprovalProcessCompletionCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _ApprovalProcessCompletionCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_ApprovalProcessCompletionCollectionByDocTypeId != null)
				{
					this.RemovePostSave("ApprovalProcessCompletionCollectionByDocTypeId");
					_ApprovalProcessCompletionCollectionByDocTypeId = null;
					this.OnPropertyChanged("ApprovalProcessCompletionCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Read by Save to delete group members and by DeleteWorkflowAndMessageTemplates to clear
		/// group references.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroupCollection ApprovalProcessGroupCollectionByDocTypeId
		{
			get
			{
				if (_ApprovalProcessGroupCollectionByDocTypeId == null)
				{
					_ApprovalProcessGroupCollectionByDocTypeId = new ApprovalProcessGroupCollection();
					_ApprovalProcessGroupCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessGroupCollectionByDocTypeId", _ApprovalProcessGroupCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_ApprovalProcessGroupCollectionByDocTypeId.Query.Where(_ApprovalProcessGroupCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_ApprovalProcessGroupCollectionByDocTypeId.Query.Load();
						_ApprovalProcessGroupCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _ApprovalProcessGroupCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_ApprovalProcessGroupCollectionByDocTypeId != null)
				{
					this.RemovePostSave("ApprovalProcessGroupCollectionByDocTypeId");
					_ApprovalProcessGroupCollectionByDocTypeId = null;
					this.OnPropertyChanged("ApprovalProcessGroupCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Also written by AddNew, which adds the two default capture jobs to it.
		/// </summary>
		[XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByDocTypeId
		{
			get
			{
				if (_CaptureJobCollectionByDocTypeId == null)
				{
					_CaptureJobCollectionByDocTypeId = new CaptureJobCollection();
					_CaptureJobCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobCollectionByDocTypeId", _CaptureJobCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_CaptureJobCollectionByDocTypeId.Query.Where(_CaptureJobCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_CaptureJobCollectionByDocTypeId.Query.Load();
						_CaptureJobCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _CaptureJobCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_CaptureJobCollectionByDocTypeId != null)
				{
					this.RemovePostSave("CaptureJobCollectionByDocTypeId");
					_CaptureJobCollectionByDocTypeId = null;
					this.OnPropertyChanged("CaptureJobCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Filled by CreateNewFromExisting and written by its final dt.Save.
		/// </summary>
		[XmlIgnore]
		public DocTypeCaptureFormCollection DocTypeCaptureFormCollectionByDocTypeId
		{
			get
			{
				if (_DocTypeCaptureFormCollectionByDocTypeId == null)
				{
					_DocTypeCaptureFormCollectionByDocTypeId = new DocTypeCaptureFormCollection();
					_DocTypeCaptureFormCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeCaptureFormCollectionByDocTypeId", _DocTypeCaptureFormCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocTypeCaptureFormCollectionByDocTypeId.Query.Where(_DocTypeCaptureFormCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocTypeCaptureFormCollectionByDocTypeId.Query.Load();
						_DocTypeCaptureFormCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocTypeCaptureFormCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypeCaptureFormCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocTypeCaptureFormCollectionByDocTypeId");
					_DocTypeCaptureFormCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocTypeCaptureFormCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// The field list used by the deletion cascade and by the copy, where its first read on the
		/// new doc type loads the fields saved earlier.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldCollection DocTypeFieldCollectionByDocTypeId
		{
			get
			{
				if (_DocTypeFieldCollectionByDocTypeId == null)
				{
					_DocTypeFieldCollectionByDocTypeId = new DocTypeFieldCollection();
					_DocTypeFieldCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldCollectionByDocTypeId", _DocTypeFieldCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocTypeFieldCollectionByDocTypeId.Query.Where(_DocTypeFieldCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocTypeFieldCollectionByDocTypeId.Query.Load();
						_DocTypeFieldCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocTypeFieldCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypeFieldCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocTypeFieldCollectionByDocTypeId");
					_DocTypeFieldCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocTypeFieldCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// External lookups loaded by DocTypeId; CreateNewFromExisting reads it on the source doc
		/// type.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldExternalLookupCollection DocTypeFieldExternalLookupCollectionByDocTypeId
		{
			get
			{
				if (_DocTypeFieldExternalLookupCollectionByDocTypeId == null)
				{
					_DocTypeFieldExternalLookupCollectionByDocTypeId = new DocTypeFieldExternalLookupCollection();
					_DocTypeFieldExternalLookupCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldExternalLookupCollectionByDocTypeId", _DocTypeFieldExternalLookupCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocTypeFieldExternalLookupCollectionByDocTypeId.Query.Where(_DocTypeFieldExternalLookupCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocTypeFieldExternalLookupCollectionByDocTypeId.Query.Load();
						_DocTypeFieldExternalLookupCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocTypeFieldExternalLookupCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypeFieldExternalLookupCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocTypeFieldExternalLookupCollectionByDocTypeId");
					_DocTypeFieldExternalLookupCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocTypeFieldExternalLookupCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// File build items, filled by the copy and written by the final save.
		/// </summary>
		[XmlIgnore]
		public DocTypeFileBuildItemCollection DocTypeFileBuildItemCollectionByDocTypeId
		{
			get
			{
				if (_DocTypeFileBuildItemCollectionByDocTypeId == null)
				{
					_DocTypeFileBuildItemCollectionByDocTypeId = new DocTypeFileBuildItemCollection();
					_DocTypeFileBuildItemCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFileBuildItemCollectionByDocTypeId", _DocTypeFileBuildItemCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocTypeFileBuildItemCollectionByDocTypeId.Query.Where(_DocTypeFileBuildItemCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocTypeFileBuildItemCollectionByDocTypeId.Query.Load();
						_DocTypeFileBuildItemCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocTypeFileBuildItemCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypeFileBuildItemCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocTypeFileBuildItemCollectionByDocTypeId");
					_DocTypeFileBuildItemCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocTypeFileBuildItemCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Folder build items, filled by the copy and written by the final save.
		/// </summary>
		[XmlIgnore]
		public DocTypeFolderBuildItemCollection DocTypeFolderBuildItemCollectionByDocTypeId
		{
			get
			{
				if (_DocTypeFolderBuildItemCollectionByDocTypeId == null)
				{
					_DocTypeFolderBuildItemCollectionByDocTypeId = new DocTypeFolderBuildItemCollection();
					_DocTypeFolderBuildItemCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFolderBuildItemCollectionByDocTypeId", _DocTypeFolderBuildItemCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocTypeFolderBuildItemCollectionByDocTypeId.Query.Where(_DocTypeFolderBuildItemCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocTypeFolderBuildItemCollectionByDocTypeId.Query.Load();
						_DocTypeFolderBuildItemCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocTypeFolderBuildItemCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypeFolderBuildItemCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocTypeFolderBuildItemCollectionByDocTypeId");
					_DocTypeFolderBuildItemCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocTypeFolderBuildItemCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Permission rows loaded by DocTypeId; the copy adds rows here for the new doc type.
		/// </summary>
		[XmlIgnore]
		public DocTypePermissionCollection DocTypePermissionCollectionByDocTypeId
		{
			get
			{
				if (_DocTypePermissionCollectionByDocTypeId == null)
				{
					_DocTypePermissionCollectionByDocTypeId = new DocTypePermissionCollection();
					_DocTypePermissionCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypePermissionCollectionByDocTypeId", _DocTypePermissionCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocTypePermissionCollectionByDocTypeId.Query.Where(_DocTypePermissionCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocTypePermissionCollectionByDocTypeId.Query.Load();
						_DocTypePermissionCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocTypePermissionCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypePermissionCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocTypePermissionCollectionByDocTypeId");
					_DocTypePermissionCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocTypePermissionCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the DocTypePermissionS collection.
		/// </summary>
		[XmlIgnore]
		public DocTypePermissionSCollection DocTypePermissionSCollectionByDocTypeId
		{
			get
			{
				if (_DocTypePermissionSCollectionByDocTypeId == null)
				{
					_DocTypePermissionSCollectionByDocTypeId = new DocTypePermissionSCollection();
					_DocTypePermissionSCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypePermissionSCollectionByDocTypeId", _DocTypePermissionSCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocTypePermissionSCollectionByDocTypeId.Query.Where(_DocTypePermissionSCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocTypePermissionSCollectionByDocTypeId.Query.Load();
						_DocTypePermissionSCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocTypePermissionSCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypePermissionSCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocTypePermissionSCollectionByDocTypeId");
					_DocTypePermissionSCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocTypePermissionSCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// One-to-one child registered with SetPostOneSave; it loads by DocTypeId but records no
		/// fks, and ApplyPostOneSaveKeys sets its key once it is added.
		/// </summary>
		[XmlIgnore]
		public DocTypeRetentionPolicy DocTypeRetentionPolicy
		{
			get
			{
				if (_DocTypeRetentionPolicy == null)
				{
					_DocTypeRetentionPolicy = new DocTypeRetentionPolicy();
					_DocTypeRetentionPolicy.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocTypeRetentionPolicy", _DocTypeRetentionPolicy);

					// Without an Id nothing is loaded and the policy object stays empty.
					if (this.Id.HasValue)
					{
						_DocTypeRetentionPolicy.Query.Where(_DocTypeRetentionPolicy.Query.DocTypeId == this.Id);
						_DocTypeRetentionPolicy.Query.Load();
					}
				}
				return _DocTypeRetentionPolicy;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypeRetentionPolicy != null)
				{
					this.RemovePostOneSave("DocTypeRetentionPolicy");
					_DocTypeRetentionPolicy = null;
					this.OnPropertyChanged("DocTypeRetentionPolicy");
				}
			}
		}

		/// <summary>
		/// Same one-to-one pattern; the copy checks es.HasData to see whether the source has a row.
		/// </summary>
		[XmlIgnore]
		public DocTypeShortLinkSharePermission DocTypeShortLinkSharePermission
		{
			get
			{
				if (_DocTypeShortLinkSharePermission == null)
				{
					_DocTypeShortLinkSharePermission = new DocTypeShortLinkSharePermission();
					_DocTypeShortLinkSharePermission.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocTypeShortLinkSharePermission", _DocTypeShortLinkSharePermission);

					if (this.Id.HasValue)
					{
						_DocTypeShortLinkSharePermission.Query.Where(_DocTypeShortLinkSharePermission.Query.DocTypeId == this.Id);
						_DocTypeShortLinkSharePermission.Query.Load();
					}
				}
				return _DocTypeShortLinkSharePermission;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocTypeShortLinkSharePermission != null)
				{
					this.RemovePostOneSave("DocTypeShortLinkSharePermission");
					_DocTypeShortLinkSharePermission = null;
					this.OnPropertyChanged("DocTypeShortLinkSharePermission");
				}
			}
		}

		/// <summary>
		/// Documents of this doc type; reading it loads every matching document row.
		/// </summary>
		[XmlIgnore]
		public DocumentCollection DocumentCollectionByDocTypeId
		{
			get
			{
				if (_DocumentCollectionByDocTypeId == null)
				{
					_DocumentCollectionByDocTypeId = new DocumentCollection();
					_DocumentCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentCollectionByDocTypeId", _DocumentCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocumentCollectionByDocTypeId.Query.Where(_DocumentCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocumentCollectionByDocTypeId.Query.Load();
						_DocumentCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocumentCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocumentCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocumentCollectionByDocTypeId");
					_DocumentCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocumentCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the DocumentS collection.
		/// </summary>
		[XmlIgnore]
		public DocumentSCollection DocumentSCollectionByDocTypeId
		{
			get
			{
				if (_DocumentSCollectionByDocTypeId == null)
				{
					_DocumentSCollectionByDocTypeId = new DocumentSCollection();
					_DocumentSCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentSCollectionByDocTypeId", _DocumentSCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocumentSCollectionByDocTypeId.Query.Where(_DocumentSCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocumentSCollectionByDocTypeId.Query.Load();
						_DocumentSCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocumentSCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocumentSCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocumentSCollectionByDocTypeId");
					_DocumentSCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocumentSCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Folders referencing this doc type; Save clears their DocTypeId when the doc type is
		/// deleted.
		/// </summary>
		[XmlIgnore]
		public DocumentFolderCollection DocumentFolderCollectionByDocTypeId
		{
			get
			{
				if (_DocumentFolderCollectionByDocTypeId == null)
				{
					_DocumentFolderCollectionByDocTypeId = new DocumentFolderCollection();
					_DocumentFolderCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentFolderCollectionByDocTypeId", _DocumentFolderCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocumentFolderCollectionByDocTypeId.Query.Where(_DocumentFolderCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocumentFolderCollectionByDocTypeId.Query.Load();
						_DocumentFolderCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocumentFolderCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocumentFolderCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocumentFolderCollectionByDocTypeId");
					_DocumentFolderCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocumentFolderCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the DocumentVersionFileCB collection.
		/// </summary>
		[XmlIgnore]
		public DocumentVersionFileCBCollection DocumentVersionFileCBCollectionByDocTypeId
		{
			get
			{
				if (_DocumentVersionFileCBCollectionByDocTypeId == null)
				{
					_DocumentVersionFileCBCollectionByDocTypeId = new DocumentVersionFileCBCollection();
					_DocumentVersionFileCBCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentVersionFileCBCollectionByDocTypeId", _DocumentVersionFileCBCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_DocumentVersionFileCBCollectionByDocTypeId.Query.Where(_DocumentVersionFileCBCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_DocumentVersionFileCBCollectionByDocTypeId.Query.Load();
						_DocumentVersionFileCBCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _DocumentVersionFileCBCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_DocumentVersionFileCBCollectionByDocTypeId != null)
				{
					this.RemovePostSave("DocumentVersionFileCBCollectionByDocTypeId");
					_DocumentVersionFileCBCollectionByDocTypeId = null;
					this.OnPropertyChanged("DocumentVersionFileCBCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Export data templates loaded by DocTypeId.
		/// </summary>
		[XmlIgnore]
		public ExportDataTemplateCollection ExportDataTemplateCollectionByDocTypeId
		{
			get
			{
				if (_ExportDataTemplateCollectionByDocTypeId == null)
				{
					_ExportDataTemplateCollectionByDocTypeId = new ExportDataTemplateCollection();
					_ExportDataTemplateCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ExportDataTemplateCollectionByDocTypeId", _ExportDataTemplateCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_ExportDataTemplateCollectionByDocTypeId.Query.Where(_ExportDataTemplateCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_ExportDataTemplateCollectionByDocTypeId.Query.Load();
						_ExportDataTemplateCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _ExportDataTemplateCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_ExportDataTemplateCollectionByDocTypeId != null)
				{
					this.RemovePostSave("ExportDataTemplateCollectionByDocTypeId");
					_ExportDataTemplateCollectionByDocTypeId = null;
					this.OnPropertyChanged("ExportDataTemplateCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// External applications; Save marks them deleted and base.Save writes them.
		/// </summary>
		[XmlIgnore]
		public ExternalApplicationCollection ExternalApplicationCollectionByDocTypeId
		{
			get
			{
				if (_ExternalApplicationCollectionByDocTypeId == null)
				{
					_ExternalApplicationCollectionByDocTypeId = new ExternalApplicationCollection();
					_ExternalApplicationCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ExternalApplicationCollectionByDocTypeId", _ExternalApplicationCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_ExternalApplicationCollectionByDocTypeId.Query.Where(_ExternalApplicationCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_ExternalApplicationCollectionByDocTypeId.Query.Load();
						_ExternalApplicationCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _ExternalApplicationCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_ExternalApplicationCollectionByDocTypeId != null)
				{
					this.RemovePostSave("ExternalApplicationCollectionByDocTypeId");
					_ExternalApplicationCollectionByDocTypeId = null;
					this.OnPropertyChanged("ExternalApplicationCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the MakeSearchable collection.
		/// </summary>
		[XmlIgnore]
		public MakeSearchableCollection MakeSearchableCollectionByDocTypeId
		{
			get
			{
				if (_MakeSearchableCollectionByDocTypeId == null)
				{
					_MakeSearchableCollectionByDocTypeId = new MakeSearchableCollection();
					_MakeSearchableCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("MakeSearchableCollectionByDocTypeId", _MakeSearchableCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_MakeSearchableCollectionByDocTypeId.Query.Where(_MakeSearchableCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_MakeSearchableCollectionByDocTypeId.Query.Load();
						_MakeSearchableCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _MakeSearchableCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_MakeSearchableCollectionByDocTypeId != null)
				{
					this.RemovePostSave("MakeSearchableCollectionByDocTypeId");
					_MakeSearchableCollectionByDocTypeId = null;
					this.OnPropertyChanged("MakeSearchableCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Message templates deleted last by DeleteWorkflowAndMessageTemplates and copied first
		/// among workflow records by the copy.
		/// </summary>
		[XmlIgnore]
		public MessageTemplateCollection MessageTemplateCollectionByDocTypeId
		{
			get
			{
				if (_MessageTemplateCollectionByDocTypeId == null)
				{
					_MessageTemplateCollectionByDocTypeId = new MessageTemplateCollection();
					_MessageTemplateCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("MessageTemplateCollectionByDocTypeId", _MessageTemplateCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_MessageTemplateCollectionByDocTypeId.Query.Where(_MessageTemplateCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_MessageTemplateCollectionByDocTypeId.Query.Load();
						_MessageTemplateCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _MessageTemplateCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_MessageTemplateCollectionByDocTypeId != null)
				{
					this.RemovePostSave("MessageTemplateCollectionByDocTypeId");
					_MessageTemplateCollectionByDocTypeId = null;
					this.OnPropertyChanged("MessageTemplateCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Filters on PrimaryDocTypeId instead of DocTypeId, both in the query and in the fks
		/// entry.
		/// </summary>
		[XmlIgnore]
		public PacketTemplateCollection PacketTemplateCollectionByPrimaryDocTypeId
		{
			get
			{
				if (_PacketTemplateCollectionByPrimaryDocTypeId == null)
				{
					_PacketTemplateCollectionByPrimaryDocTypeId = new PacketTemplateCollection();
					_PacketTemplateCollectionByPrimaryDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PacketTemplateCollectionByPrimaryDocTypeId", _PacketTemplateCollectionByPrimaryDocTypeId);

					if (this.Id.HasValue)
					{
						// Only templates for which this doc type is primary are loaded; templates
						// reached through link rows come from the next property.
						_PacketTemplateCollectionByPrimaryDocTypeId.Query.Where(_PacketTemplateCollectionByPrimaryDocTypeId.Query.PrimaryDocTypeId == this.Id);
						_PacketTemplateCollectionByPrimaryDocTypeId.Query.Load();
						_PacketTemplateCollectionByPrimaryDocTypeId.fks.Add("PrimaryDocTypeId", this.Id);
					}
				}
				return _PacketTemplateCollectionByPrimaryDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_PacketTemplateCollectionByPrimaryDocTypeId != null)
				{
					this.RemovePostSave("PacketTemplateCollectionByPrimaryDocTypeId");
					_PacketTemplateCollectionByPrimaryDocTypeId = null;
					this.OnPropertyChanged("PacketTemplateCollectionByPrimaryDocTypeId");
				}
			}
		}

		/// <summary>
		/// Link rows for this doc type; Save counts each parent template's links to choose what to
		/// delete.
		/// </summary>
		[XmlIgnore]
		public PacketTemplateDocTypeCollection PacketTemplateDocTypeCollectionByDocTypeId
		{
			get
			{
				if (_PacketTemplateDocTypeCollectionByDocTypeId == null)
				{
					_PacketTemplateDocTypeCollectionByDocTypeId = new PacketTemplateDocTypeCollection();
					_PacketTemplateDocTypeCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PacketTemplateDocTypeCollectionByDocTypeId", _PacketTemplateDocTypeCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_PacketTemplateDocTypeCollectionByDocTypeId.Query.Where(_PacketTemplateDocTypeCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_PacketTemplateDocTypeCollectionByDocTypeId.Query.Load();
						_PacketTemplateDocTypeCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _PacketTemplateDocTypeCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_PacketTemplateDocTypeCollectionByDocTypeId != null)
				{
					this.RemovePostSave("PacketTemplateDocTypeCollectionByDocTypeId");
					_PacketTemplateDocTypeCollectionByDocTypeId = null;
					this.OnPropertyChanged("PacketTemplateDocTypeCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the PostScanDocument collection.
		/// </summary>
		[XmlIgnore]
		public PostScanDocumentCollection PostScanDocumentCollectionByDocTypeId
		{
			get
			{
				if (_PostScanDocumentCollectionByDocTypeId == null)
				{
					_PostScanDocumentCollectionByDocTypeId = new PostScanDocumentCollection();
					_PostScanDocumentCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PostScanDocumentCollectionByDocTypeId", _PostScanDocumentCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_PostScanDocumentCollectionByDocTypeId.Query.Where(_PostScanDocumentCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_PostScanDocumentCollectionByDocTypeId.Query.Load();
						_PostScanDocumentCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _PostScanDocumentCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_PostScanDocumentCollectionByDocTypeId != null)
				{
					this.RemovePostSave("PostScanDocumentCollectionByDocTypeId");
					_PostScanDocumentCollectionByDocTypeId = null;
					this.OnPropertyChanged("PostScanDocumentCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// QCard rows loaded by DocTypeId.
		/// </summary>
		[XmlIgnore]
		public QCardCollection QCardCollectionByDocTypeId
		{
			get
			{
				if (_QCardCollectionByDocTypeId == null)
				{
					_QCardCollectionByDocTypeId = new QCardCollection();
					_QCardCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("QCardCollectionByDocTypeId", _QCardCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_QCardCollectionByDocTypeId.Query.Where(_QCardCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_QCardCollectionByDocTypeId.Query.Load();
						_QCardCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _QCardCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_QCardCollectionByDocTypeId != null)
				{
					this.RemovePostSave("QCardCollectionByDocTypeId");
					_QCardCollectionByDocTypeId = null;
					this.OnPropertyChanged("QCardCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Same pattern for report filter rows.
		/// </summary>
		[XmlIgnore]
		public ReportFilterDocTypeCollection ReportFilterDocTypeCollectionByDocTypeId
		{
			get
			{
				if (_ReportFilterDocTypeCollectionByDocTypeId == null)
				{
					_ReportFilterDocTypeCollectionByDocTypeId = new ReportFilterDocTypeCollection();
					_ReportFilterDocTypeCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterDocTypeCollectionByDocTypeId", _ReportFilterDocTypeCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_ReportFilterDocTypeCollectionByDocTypeId.Query.Where(_ReportFilterDocTypeCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_ReportFilterDocTypeCollectionByDocTypeId.Query.Load();
						_ReportFilterDocTypeCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _ReportFilterDocTypeCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_ReportFilterDocTypeCollectionByDocTypeId != null)
				{
					this.RemovePostSave("ReportFilterDocTypeCollectionByDocTypeId");
					_ReportFilterDocTypeCollectionByDocTypeId = null;
					this.OnPropertyChanged("ReportFilterDocTypeCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Same pattern for user default doc type rows.
		/// </summary>
		[XmlIgnore]
		public UserDefaultDocTypeCollection UserDefaultDocTypeCollectionByDocTypeId
		{
			get
			{
				if (_UserDefaultDocTypeCollectionByDocTypeId == null)
				{
					_UserDefaultDocTypeCollectionByDocTypeId = new UserDefaultDocTypeCollection();
					_UserDefaultDocTypeCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("UserDefaultDocTypeCollectionByDocTypeId", _UserDefaultDocTypeCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_UserDefaultDocTypeCollectionByDocTypeId.Query.Where(_UserDefaultDocTypeCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_UserDefaultDocTypeCollectionByDocTypeId.Query.Load();
						_UserDefaultDocTypeCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _UserDefaultDocTypeCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_UserDefaultDocTypeCollectionByDocTypeId != null)
				{
					this.RemovePostSave("UserDefaultDocTypeCollectionByDocTypeId");
					_UserDefaultDocTypeCollectionByDocTypeId = null;
					this.OnPropertyChanged("UserDefaultDocTypeCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Filters on CreatingDocTypeId; deletion clears this column instead of deleting the
		/// actions.
		/// </summary>
		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByCreatingDocTypeId
		{
			get
			{
				if (_WorkflowActionCollectionByCreatingDocTypeId == null)
				{
					_WorkflowActionCollectionByCreatingDocTypeId = new WorkflowActionCollection();
					_WorkflowActionCollectionByCreatingDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByCreatingDocTypeId", _WorkflowActionCollectionByCreatingDocTypeId);

					if (this.Id.HasValue)
					{
						_WorkflowActionCollectionByCreatingDocTypeId.Query.Where(_WorkflowActionCollectionByCreatingDocTypeId.Query.CreatingDocTypeId == this.Id);
						_WorkflowActionCollectionByCreatingDocTypeId.Query.Load();
						_WorkflowActionCollectionByCreatingDocTypeId.fks.Add("CreatingDocTypeId", this.Id);
					}
				}
				return _WorkflowActionCollectionByCreatingDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_WorkflowActionCollectionByCreatingDocTypeId != null)
				{
					this.RemovePostSave("WorkflowActionCollectionByCreatingDocTypeId");
					_WorkflowActionCollectionByCreatingDocTypeId = null;
					this.OnPropertyChanged("WorkflowActionCollectionByCreatingDocTypeId");
				}
			}
		}

		/// <summary>
		/// Actions owned through DocTypeId; deleted outright by DeleteWorkflowAndMessageTemplates
		/// and copied by the copy.
		/// </summary>
		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByDocTypeId
		{
			get
			{
				if (_WorkflowActionCollectionByDocTypeId == null)
				{
					_WorkflowActionCollectionByDocTypeId = new WorkflowActionCollection();
					_WorkflowActionCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByDocTypeId", _WorkflowActionCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_WorkflowActionCollectionByDocTypeId.Query.Where(_WorkflowActionCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_WorkflowActionCollectionByDocTypeId.Query.Load();
						_WorkflowActionCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _WorkflowActionCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_WorkflowActionCollectionByDocTypeId != null)
				{
					this.RemovePostSave("WorkflowActionCollectionByDocTypeId");
					_WorkflowActionCollectionByDocTypeId = null;
					this.OnPropertyChanged("WorkflowActionCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Filters on NewDocTypeId; these actions are deleted along with rules that have no other
		/// action.
		/// </summary>
		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByNewDocTypeId
		{
			get
			{
				if (_WorkflowActionCollectionByNewDocTypeId == null)
				{
					_WorkflowActionCollectionByNewDocTypeId = new WorkflowActionCollection();
					_WorkflowActionCollectionByNewDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByNewDocTypeId", _WorkflowActionCollectionByNewDocTypeId);

					if (this.Id.HasValue)
					{
						_WorkflowActionCollectionByNewDocTypeId.Query.Where(_WorkflowActionCollectionByNewDocTypeId.Query.NewDocTypeId == this.Id);
						_WorkflowActionCollectionByNewDocTypeId.Query.Load();
						_WorkflowActionCollectionByNewDocTypeId.fks.Add("NewDocTypeId", this.Id);
					}
				}
				return _WorkflowActionCollectionByNewDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_WorkflowActionCollectionByNewDocTypeId != null)
				{
					this.RemovePostSave("WorkflowActionCollectionByNewDocTypeId");
					_WorkflowActionCollectionByNewDocTypeId = null;
					this.OnPropertyChanged("WorkflowActionCollectionByNewDocTypeId");
				}
			}
		}

		/// <summary>
		/// Rules owned by this doc type; the copy reads it on the source to copy each rule.
		/// </summary>
		[XmlIgnore]
		public WorkflowRuleCollection WorkflowRuleCollectionByDocTypeId
		{
			get
			{
				if (_WorkflowRuleCollectionByDocTypeId == null)
				{
					_WorkflowRuleCollectionByDocTypeId = new WorkflowRuleCollection();
					_WorkflowRuleCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowRuleCollectionByDocTypeId", _WorkflowRuleCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_WorkflowRuleCollectionByDocTypeId.Query.Where(_WorkflowRuleCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_WorkflowRuleCollectionByDocTypeId.Query.Load();
						_WorkflowRuleCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _WorkflowRuleCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_WorkflowRuleCollectionByDocTypeId != null)
				{
					this.RemovePostSave("WorkflowRuleCollectionByDocTypeId");
					_WorkflowRuleCollectionByDocTypeId = null;
					this.OnPropertyChanged("WorkflowRuleCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Triggers owned by this doc type, deleted after the rules during deletion.
		/// </summary>
		[XmlIgnore]
		public WorkflowTriggerCollection WorkflowTriggerCollectionByDocTypeId
		{
			get
			{
				if (_WorkflowTriggerCollectionByDocTypeId == null)
				{
					_WorkflowTriggerCollectionByDocTypeId = new WorkflowTriggerCollection();
					_WorkflowTriggerCollectionByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowTriggerCollectionByDocTypeId", _WorkflowTriggerCollectionByDocTypeId);

					if (this.Id.HasValue)
					{
						_WorkflowTriggerCollectionByDocTypeId.Query.Where(_WorkflowTriggerCollectionByDocTypeId.Query.DocTypeId == this.Id);
						_WorkflowTriggerCollectionByDocTypeId.Query.Load();
						_WorkflowTriggerCollectionByDocTypeId.fks.Add("DocTypeId", this.Id);
					}
				}
				return _WorkflowTriggerCollectionByDocTypeId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (_WorkflowTriggerCollectionByDocTypeId != null)
				{
					this.RemovePostSave("WorkflowTriggerCollectionByDocTypeId");
					_WorkflowTriggerCollectionByDocTypeId = null;
					this.OnPropertyChanged("WorkflowTriggerCollectionByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Parent catalog, used by CloneCopyMoveAction to read each catalog's base path.
		/// </summary>
		[XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				// Loads once and only when CatalogId has a value; with no CatalogId it returns
				// null and builds nothing.
				if (_UpToCatalogByCatalogId == null)
				{
					if (this.CatalogId.HasValue)
					{
						_UpToCatalogByCatalogId = new Catalog();
						_UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
						// Registered as pre-save, so a new catalog is saved before this row and
						// its Id flows in through ApplyPreSaveKeys.
						this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
						_UpToCatalogByCatalogId.Query.Where(_UpToCatalogByCatalogId.Query.Id == this.CatalogId);
						_UpToCatalogByCatalogId.Query.Load();
					}
				}
				return _UpToCatalogByCatalogId;
			}
			set
			{
				// The old registration is removed first so a replaced catalog is not saved along
				// with this row.
				this.RemovePreSave("UpToCatalogByCatalogId");

				// PropertyChanged fires only when a different object is assigned; assigning the
				// same instance again stays silent.
				bool changed = !object.ReferenceEquals(_UpToCatalogByCatalogId, value);

				// Null clears both the cached parent and CatalogId.
				if (value == null)
				{
					this.CatalogId = null;
					_UpToCatalogByCatalogId = null;
				}
				else
				{
					// CatalogId is taken from the assigned catalog at once and refreshed again
					// from it during pre-save.
					this.CatalogId = value.Id;
					_UpToCatalogByCatalogId = value;
					this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToCatalogByCatalogId");
				}
			}
		}

		/// <summary>
		/// Describes the 30 child collections for hierarchical binding; the two one-to-one children
		/// are not listed.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			var props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCollectionByDocTypeId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCompletionCollectionByDocTypeId", typeof(ApprovalProcessCompletionCollection), new ApprovalProcessCompletion()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessGroupCollectionByDocTypeId", typeof(ApprovalProcessGroupCollection), new ApprovalProcessGroup()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByDocTypeId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "DocTypeCaptureFormCollectionByDocTypeId", typeof(DocTypeCaptureFormCollection), new DocTypeCaptureForm()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldCollectionByDocTypeId", typeof(DocTypeFieldCollection), new DocTypeField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldExternalLookupCollectionByDocTypeId", typeof(DocTypeFieldExternalLookupCollection), new DocTypeFieldExternalLookup()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFileBuildItemCollectionByDocTypeId", typeof(DocTypeFileBuildItemCollection), new DocTypeFileBuildItem()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFolderBuildItemCollectionByDocTypeId", typeof(DocTypeFolderBuildItemCollection), new DocTypeFolderBuildItem()));
			props.Add(new esPropertyDescriptor(this, "DocTypePermissionCollectionByDocTypeId", typeof(DocTypePermissionCollection), new DocTypePermission()));
			props.Add(new esPropertyDescriptor(this, "DocTypePermissionSCollectionByDocTypeId", typeof(DocTypePermissionSCollection), new DocTypePermissionS()));
			props.Add(new esPropertyDescriptor(this, "DocumentCollectionByDocTypeId", typeof(DocumentCollection), new Document()));
			props.Add(new esPropertyDescriptor(this, "DocumentSCollectionByDocTypeId", typeof(DocumentSCollection), new DocumentS()));
			props.Add(new esPropertyDescriptor(this, "DocumentFolderCollectionByDocTypeId", typeof(DocumentFolderCollection), new DocumentFolder()));
			props.Add(new esPropertyDescriptor(this, "DocumentVersionFileCBCollectionByDocTypeId", typeof(DocumentVersionFileCBCollection), new DocumentVersionFileCB()));
			props.Add(new esPropertyDescriptor(this, "ExportDataTemplateCollectionByDocTypeId", typeof(ExportDataTemplateCollection), new ExportDataTemplate()));
			props.Add(new esPropertyDescriptor(this, "ExternalApplicationCollectionByDocTypeId", typeof(ExternalApplicationCollection), new ExternalApplication()));
			props.Add(new esPropertyDescriptor(this, "MakeSearchableCollectionByDocTypeId", typeof(MakeSearchableCollection), new MakeSearchable()));
			props.Add(new esPropertyDescriptor(this, "MessageTemplateCollectionByDocTypeId", typeof(MessageTemplateCollection), new MessageTemplate()));
			props.Add(new esPropertyDescriptor(this, "PacketTemplateCollectionByPrimaryDocTypeId", typeof(PacketTemplateCollection), new PacketTemplate()));
			props.Add(new esPropertyDescriptor(this, "PacketTemplateDocTypeCollectionByDocTypeId", typeof(PacketTemplateDocTypeCollection), new PacketTemplateDocType()));
			props.Add(new esPropertyDescriptor(this, "PostScanDocumentCollectionByDocTypeId", typeof(PostScanDocumentCollection), new PostScanDocument()));
			props.Add(new esPropertyDescriptor(this, "QCardCollectionByDocTypeId", typeof(QCardCollection), new QCard()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterDocTypeCollectionByDocTypeId", typeof(ReportFilterDocTypeCollection), new ReportFilterDocType()));
			props.Add(new esPropertyDescriptor(this, "UserDefaultDocTypeCollectionByDocTypeId", typeof(UserDefaultDocTypeCollection), new UserDefaultDocType()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByCreatingDocTypeId", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByDocTypeId", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByNewDocTypeId", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleCollectionByDocTypeId", typeof(WorkflowRuleCollection), new WorkflowRule()));
			props.Add(new esPropertyDescriptor(this, "WorkflowTriggerCollectionByDocTypeId", typeof(WorkflowTriggerCollection), new WorkflowTrigger()));
			return props;
		}

		/// <summary>
		/// A deleted row keeps its CatalogId; otherwise a cached parent catalog's Id overwrites it
		/// just before saving.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && _UpToCatalogByCatalogId != null)
			{
				this.CatalogId = _UpToCatalogByCatalogId.Id;
			}
		}

		/// <summary>
		/// After this row is saved, new children in every cached collection get this row's Id in
		/// their linking column; collections never read stay null and are skipped.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if (_ApprovalProcessCollectionByDocTypeId != null)
			{
				foreach (ApprovalProcess obj in _ApprovalProcessCollectionByDocTypeId)
				{
					// Only added rows are stamped; existing rows keep their value, such as the
					// folders whose DocTypeId Save cleared.
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_ApprovalProcessCompletionCollectionByDocTypeId != null)
			{
				foreach (ApprovalProcessCompletion obj in _ApprovalProcessCompletionCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_ApprovalProcessGroupCollectionByDocTypeId != null)
			{
				foreach (ApprovalProcessGroup obj in _ApprovalProcessGroupCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_CaptureJobCollectionByDocTypeId != null)
			{
				foreach (CaptureJob obj in _CaptureJobCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocTypeCaptureFormCollectionByDocTypeId != null)
			{
				foreach (DocTypeCaptureForm obj in _DocTypeCaptureFormCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocTypeFieldCollectionByDocTypeId != null)
			{
				foreach (DocTypeField obj in _DocTypeFieldCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocTypeFieldExternalLookupCollectionByDocTypeId != null)
			{
				foreach (DocTypeFieldExternalLookup obj in _DocTypeFieldExternalLookupCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocTypeFileBuildItemCollectionByDocTypeId != null)
			{
				foreach (DocTypeFileBuildItem obj in _DocTypeFileBuildItemCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocTypeFolderBuildItemCollectionByDocTypeId != null)
			{
				foreach (DocTypeFolderBuildItem obj in _DocTypeFolderBuildItemCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocTypePermissionCollectionByDocTypeId != null)
			{
				foreach (DocTypePermission obj in _DocTypePermissionCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocTypePermissionSCollectionByDocTypeId != null)
			{
				foreach (DocTypePermissionS obj in _DocTypePermissionSCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocumentCollectionByDocTypeId != null)
			{
				foreach (Document obj in _DocumentCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocumentSCollectionByDocTypeId != null)
			{
				foreach (DocumentS obj in _DocumentSCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocumentFolderCollectionByDocTypeId != null)
			{
				foreach (DocumentFolder obj in _DocumentFolderCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_DocumentVersionFileCBCollectionByDocTypeId != null)
			{
				foreach (DocumentVersionFileCB obj in _DocumentVersionFileCBCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_ExportDataTemplateCollectionByDocTypeId != null)
			{
				foreach (ExportDataTemplate obj in _ExportDataTemplateCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_ExternalApplicationCollectionByDocTypeId != null)
			{
				foreach (ExternalApplication obj in _ExternalApplicationCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_MakeSearchableCollectionByDocTypeId != null)
			{
				foreach (MakeSearchable obj in _MakeSearchableCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_MessageTemplateCollectionByDocTypeId != null)
			{
				foreach (MessageTemplate obj in _MessageTemplateCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			// Packet templates are stamped through PrimaryDocTypeId, matching the column their
			// property filters on.
			if (_PacketTemplateCollectionByPrimaryDocTypeId != null)
			{
				foreach (PacketTemplate obj in _PacketTemplateCollectionByPrimaryDocTypeId)
				{
					if (obj.es.IsAdded) obj.PrimaryDocTypeId = this.Id;
				}
			}
			if (_PacketTemplateDocTypeCollectionByDocTypeId != null)
			{
				foreach (PacketTemplateDocType obj in _PacketTemplateDocTypeCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_PostScanDocumentCollectionByDocTypeId != null)
			{
				foreach (PostScanDocument obj in _PostScanDocumentCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_QCardCollectionByDocTypeId != null)
			{
				foreach (QCard obj in _QCardCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_ReportFilterDocTypeCollectionByDocTypeId != null)
			{
				foreach (ReportFilterDocType obj in _ReportFilterDocTypeCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_UserDefaultDocTypeCollectionByDocTypeId != null)
			{
				foreach (UserDefaultDocType obj in _UserDefaultDocTypeCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_WorkflowActionCollectionByCreatingDocTypeId != null)
			{
				foreach (WorkflowAction obj in _WorkflowActionCollectionByCreatingDocTypeId)
				{
					if (obj.es.IsAdded) obj.CreatingDocTypeId = this.Id;
				}
			}
			if (_WorkflowActionCollectionByDocTypeId != null)
			{
				foreach (WorkflowAction obj in _WorkflowActionCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_WorkflowActionCollectionByNewDocTypeId != null)
			{
				foreach (WorkflowAction obj in _WorkflowActionCollectionByNewDocTypeId)
				{
					if (obj.es.IsAdded) obj.NewDocTypeId = this.Id;
				}
			}
			if (_WorkflowRuleCollectionByDocTypeId != null)
			{
				foreach (WorkflowRule obj in _WorkflowRuleCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
			if (_WorkflowTriggerCollectionByDocTypeId != null)
			{
				foreach (WorkflowTrigger obj in _WorkflowTriggerCollectionByDocTypeId)
				{
					if (obj.es.IsAdded) obj.DocTypeId = this.Id;
				}
			}
		}

		/// <summary>
		/// One-to-one children get the key only when newly added; loaded rows keep theirs.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
			if (_DocTypeRetentionPolicy != null && _DocTypeRetentionPolicy.es.IsAdded)
			{
				_DocTypeRetentionPolicy.DocTypeId = this.Id;
			}
			if (_DocTypeShortLinkSharePermission != null && _DocTypeShortLinkSharePermission.es.IsAdded)
			{
				_DocTypeShortLinkSharePermission.DocTypeId = this.Id;
			}
		}

		/// <summary>
		/// Empty entity; rows come from AddNew or one of the load methods.
		/// </summary>
		public DocType()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow through the base constructor.
		/// </summary>
		public DocType(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Column metadata comes from DocTypeMetadata.Meta.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return DocTypeMetadata.Meta(); }
		}

		/// <summary>
		/// Builds the cached query on first use and returns the same object as Query.
		/// </summary>
		protected override esDocTypeQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Hidden from designers; each read returns the cached query, so conditions added to it
		/// stay until QueryReset or Load replaces it.
		/// </summary>
		[Browsable(false)]
		public DocTypeQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// The next Query or GetDynamicQuery read builds a fresh query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's, initializes it for this entity and loads
		/// through it; later Query reads return this same query.
		/// </summary>
		public bool Load(DocTypeQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
