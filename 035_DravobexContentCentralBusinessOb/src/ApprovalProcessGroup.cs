/*
 * Stores an approval process group row through EntitySpaces and keeps the auto-start workflow
 * records that belong to it in step with its flags. Save cascades a delete: it marks the group's
 * document and post-scan approval process rows deleted, removes its auto-start records and its
 * associated workflow records, and only then deletes the group. ManageWorkflowRecordsForAutoStart
 * builds or reuses a workflow action and capture, arrival and update triggers, creates a fresh OR
 * rule linking them, and writes their keys into the AutoStart*Id columns.
 * RemoveWorkflowRecordsForAutoStart clears those columns, saves, then deletes the referenced rows.
 * Lazy navigation properties load related rows on first read and register them for hierarchical
 * pre-save or post-save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Entity for one approval process group row; column properties such as Id, Name, DocTypeId and
	/// the AutoStart* keys come from esApprovalProcessGroup.
	/// </summary>
	[Serializable]
	public class ApprovalProcessGroup : esApprovalProcessGroup
	{
		/// <summary>
		/// Cache for the member rows of this group; null until the property getter first runs, and
		/// reset to null only by assigning null through the property setter.
		/// </summary>
		private ApprovalProcessGroupMemberCollection _ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId;
		private DocumentApprovalProcessCollection _DocumentApprovalProcessCollectionByApprovalProcessGroupId;
		private PostScanDocumentApprovalProcessCollection _PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId;
		private WorkflowActionCollection _WorkflowActionCollectionByApprovalProcessGroupId;
		private WorkflowTriggerCollection _WorkflowTriggerCollectionByApprovalProcessGroupId;
		/// <summary>
		/// Query object shared by GetDynamicQuery, Query and Load; null until first used or after
		/// QueryReset.
		/// </summary>
		private ApprovalProcessGroupQuery query;

		/// <summary>
		/// When the row is marked deleted, dependents are handled before the group row itself is
		/// deleted; any other row state goes straight to the base save. Because the collection
		/// getters register their collections for post-save, the deletions marked here are written
		/// by hierarchical saves of this entity.
		/// </summary>
		public override void Save()
		{
			// If deleting, mark all of the following records as deleted FIRST!
			// Mark DocumentApprovalProcesses, PostScanDocumentApprovalProcesses for this ApprovalProcessGroup as deleted
			if (base.es.RowState == System.Data.DataRowState.Deleted)
			{
				// Undoes the pending delete so the row can be read and saved as a normal row;
				// RemoveWorkflowRecordsForAutoStart below calls Save, which must write an update
				// clearing the AutoStart columns rather than the delete.
				RejectChanges();
                // Reading the property loads the rows whose ApprovalProcessGroupId equals this Id
                // and registers the collection for post-save, so marking them here is enough for
                // them to be deleted on save.
                DocumentApprovalProcessCollectionByApprovalProcessGroupId.MarkAllAsDeleted();
                PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId.MarkAllAsDeleted();

                // Clears and saves the AutoStart* keys on this row before the referenced workflow
                // rows are deleted; if no action key is stored it does nothing.
                RemoveWorkflowRecordsForAutoStart();

                // Mark all Workflows for this ApprovalProcessGroup as deleted
                WorkflowRule.RemoveAssociatedRecords(WorkflowTriggerCollectionByApprovalProcessGroupId,
                                                     WorkflowActionCollectionByApprovalProcessGroupId,
                                                     new WorkflowTriggerUserCollection(),
                                                     new WorkflowTriggerGroupCollection(),
                                                     new WorkflowActionUserCollection(),
                                                     new WorkflowActionGroupCollection());

				// The delete mark is reapplied last, so the base save at the end deletes the group
				// after its dependents were handled.
				MarkAsDeleted();
			}

			base.Save();
		}

        /// <summary>
        /// Rebuilds the auto-start records from EnableAutoStartOnCapture and
        /// EnableAutoStartOnUpdate; both must hold values, and DocTypeId must be set when either is
        /// true. Example, capture on and update off on a fresh group: a new action is saved and its
        /// key stored, capture and arrival triggers are saved and their keys stored, the unused
        /// update trigger is never saved, a new rule links both triggers and the action, and the
        /// rule key is stored and saved.
        /// </summary>
        public void ManageWorkflowRecordsForAutoStart()
        {
            // With both flags false, every auto-start record is removed instead of rebuilt.
            if (EnableAutoStartOnCapture.Value || EnableAutoStartOnUpdate.Value)
            {
                // Now create or update the auto start workflow rules (if enabled)
                WorkflowRule wrules_LocalWorkflowRule = new WorkflowRule();

                // Manage Workflow Rule
                if (AutoStartWorkflowRuleId != null)
                {
                    // Any previous rule is deleted on every run because a new rule is always built
                    // further down; the group's reference is nulled and saved first so the saved
                    // row stops pointing at the rule being deleted.
                    Guid oldAutoStartWorkflowRuleId = AutoStartWorkflowRuleId.Value;
                    AutoStartWorkflowRuleId = null;
                    Save();
                    // LoadByPrimaryKey returns false when no row matches, in which case nothing is
                    // deleted.
                    if (wrules_LocalWorkflowRule.LoadByPrimaryKey(oldAutoStartWorkflowRuleId))
                    {
                        wrules_LocalWorkflowRule.MarkAsDeleted();
                        wrules_LocalWorkflowRule.Save();
                    }
                }

                // The action row is reused when a key is stored, otherwise a new row is added;
                // workActionExists records which case applied.
                WorkflowAction work_LocalWorkflowAction = new WorkflowAction();

                bool workActionExists = false;
                if (AutoStartWorkflowActionId != null)
                {
                    workActionExists = true;
                    work_LocalWorkflowAction.LoadByPrimaryKey(AutoStartWorkflowActionId.Value);
                }
                else
                {
                    work_LocalWorkflowAction.AddNew();
                }

                // SetValuesForApprovalProcessGroupAutoStart
                string actionName = string.Format(LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_APStartByGroup, Name);
                string actionDescription = LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_AutoAssignContent;

                // Fills the action from the two texts and this group, the same way for a reused or
                // a new action.
                work_LocalWorkflowAction.SetValuesForApprovalProcessGroupAutoStart(actionName, actionDescription, this);
                work_LocalWorkflowAction.Save();

                // Add the WorkflowAction to the ApprovalProcessGroup
                if (!workActionExists)
                {
                    // Only a newly added action's key is stored here; the column is written by a
                    // later Save of this row.
                    AutoStartWorkflowActionId = work_LocalWorkflowAction.Id.Value;
                }

                // Create (optional) Triggers
                WorkflowTrigger trigger_LocalCaptureWorkflowTrigger = new WorkflowTrigger();
                WorkflowTrigger trigger_LocalArrivalWorkflowTrigger = new WorkflowTrigger();
                bool captureTriggerExists = false;
                if (AutoStartCaptureWorkflowTriggerId != null)
                {
                    captureTriggerExists = true;
                    trigger_LocalCaptureWorkflowTrigger.LoadByPrimaryKey(AutoStartCaptureWorkflowTriggerId.Value);
                    trigger_LocalArrivalWorkflowTrigger.LoadByPrimaryKey(AutoStartArrivalWorkflowTriggerId.Value);
                }
                else
                {
                    trigger_LocalCaptureWorkflowTrigger.AddNew();
                    trigger_LocalArrivalWorkflowTrigger.AddNew();
                }

                if (EnableAutoStartOnCapture.Value)
                {
                    // CONTENT CAPTURE
                    var trigger = new WorkflowTrigger.ContentCapture.DocType(trigger_LocalCaptureWorkflowTrigger, true);
                    string triggerName = LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_NewContent;
                    string triggerDescription = LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_TriggerNewContent;
                    // Both triggers receive the same catalog, read through UpToDocTypeByDocTypeId,
                    // and the same DocTypeId, differing only in their names and descriptions.
                    trigger_LocalCaptureWorkflowTrigger.SetValuesForContentCaptureAutoStart(triggerName, triggerDescription, UpToDocTypeByDocTypeId.CatalogId.Value, DocTypeId.Value);

                    trigger_LocalCaptureWorkflowTrigger.Save();

                    var trigger_AQ = new WorkflowTrigger.CodingQueueCommit.DocType(trigger_LocalArrivalWorkflowTrigger, true);
                    triggerName = LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_ArrivalFromCQ;
                    triggerDescription = LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_TriggerArrivalFromCQ;
                    trigger_LocalArrivalWorkflowTrigger.SetValuesForContentCaptureAutoStart(triggerName, triggerDescription, UpToDocTypeByDocTypeId.CatalogId.Value, DocTypeId.Value);
                    trigger_LocalArrivalWorkflowTrigger.Save();

                    // Add the WorkflowTriggers to the ApprovalProcessGroup
                    if (!captureTriggerExists)
                    {
                        // Keys are written only for triggers just added; reused triggers are
                        // already referenced.
                        AutoStartCaptureWorkflowTriggerId = trigger_LocalCaptureWorkflowTrigger.Id.Value;
                        AutoStartArrivalWorkflowTriggerId = trigger_LocalArrivalWorkflowTrigger.Id.Value;
                    }
                }
                else
                {
                    // The feature must have been disabled, so delete the associated workflow triggers
                    // if they exist
                    if (captureTriggerExists)
                    {
                        // When capture is turned off, both keys are nulled and saved before the
                        // two trigger rows are deleted, so the group never references a deleted
                        // trigger.
                        AutoStartCaptureWorkflowTriggerId = null;
                        AutoStartArrivalWorkflowTriggerId = null;
                        Save();
                        trigger_LocalCaptureWorkflowTrigger.MarkAsDeleted();
                        trigger_LocalCaptureWorkflowTrigger.Save();
                        trigger_LocalArrivalWorkflowTrigger.MarkAsDeleted();
                        trigger_LocalArrivalWorkflowTrigger.Save();
                    }
                }

                // The update trigger has its own key and is reused or added independently of the
                // capture pair.
                WorkflowTrigger trigger_LocalWorkflowTrigger = new WorkflowTrigger();
                bool updateTriggerExists = false;
                if (AutoStartUpdateWorkflowTriggerId != null)
                {
                    updateTriggerExists = true;
                    trigger_LocalWorkflowTrigger.LoadByPrimaryKey(AutoStartUpdateWorkflowTriggerId.Value);
                }
                else
                {
                    trigger_LocalWorkflowTrigger.AddNew();
                }

                if (EnableAutoStartOnUpdate.Value)
                {
                    // UPDATE CONTENT (APPROVAL PROCESS ASSIGNMENT CHANGE)
                    var trigger_AQ = new WorkflowTrigger.ApprovalProcessQuery.AssignmentUpdate(trigger_LocalWorkflowTrigger, true);
                    string triggerName = string.Format(LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_APAssignmentUpdate, Name);
                    string triggerDescription = LocalizedResources.SR_ApprovalProcessGroup_ManageWorkflowRecordsForAutoStart_TriggerContentAPAssigmentChange;
                    // Fills the trigger from its texts and this group; unlike the capture triggers
                    // it is not given a catalog or doc type.
                    trigger_LocalWorkflowTrigger.SetValuesForAPAssignmentUpdateAutoStart(triggerName, triggerDescription, this);
                    trigger_LocalWorkflowTrigger.Save();

                    // Add the WorkflowTrigger to the ApprovalProcessGroup
                    if (!updateTriggerExists)
                    {
                        // Only a newly added update trigger's key is stored.
                        AutoStartUpdateWorkflowTriggerId = trigger_LocalWorkflowTrigger.Id.Value;
                    }
                }
                else
                {
                    // The feature must have been disabled, so delete the associated workflow trigger
                    // if it exists
                    if (updateTriggerExists)
                    {
                        // Same order as the capture case: clear the key and save the group, then
                        // delete the trigger row.
                        AutoStartUpdateWorkflowTriggerId = null;
                        Save();
                        trigger_LocalWorkflowTrigger.MarkAsDeleted();
                        trigger_LocalWorkflowTrigger.Save();
                    }
                }

                // A new rule is always created; the previous one was deleted at the start of this
                // method.
                wrules_LocalWorkflowRule = new WorkflowRule();
                wrules_LocalWorkflowRule.AddNew();

                wrules_LocalWorkflowRule.SetValuesForDocTypeAuto(actionName, actionDescription, DocTypeId.Value);
                // Stores the enum name as text, e.g. "OR".
                wrules_LocalWorkflowRule.TriggerBoolean = WorkflowRule.BooleanType.OR.ToString();
                // Saved before the link rows are built so its Id is available for them.
                wrules_LocalWorkflowRule.Save();

                // Decides which link becomes PrimaryWorkflowRuleTriggerId. With both flags on, the
                // capture branch sets the capture link first, then the update branch still sees
                // false and overwrites it, so the update link ends as primary; with capture only,
                // the capture link stays primary.
                bool isStartTrigger = false;

                if (EnableAutoStartOnCapture.Value)
                {
                    // One link row joins the rule to the capture trigger and a second to the
                    // arrival trigger; only the capture link can become primary.
                    WorkflowRuleTrigger wrType_LocalWorkflowRuleTrigger = new WorkflowRuleTrigger();
                    wrType_LocalWorkflowRuleTrigger.WorkflowRuleId = wrules_LocalWorkflowRule.Id.Value;
                    wrType_LocalWorkflowRuleTrigger.WorkflowTriggerId = trigger_LocalCaptureWorkflowTrigger.Id.Value;
                    wrType_LocalWorkflowRuleTrigger.Save();

                    WorkflowRuleTrigger wrType_LocalWorkflowRuleTrigger2 = new WorkflowRuleTrigger();
                    wrType_LocalWorkflowRuleTrigger2.WorkflowRuleId = wrules_LocalWorkflowRule.Id.Value;
                    wrType_LocalWorkflowRuleTrigger2.WorkflowTriggerId = trigger_LocalArrivalWorkflowTrigger.Id.Value;
                    wrType_LocalWorkflowRuleTrigger2.Save();

                    if (!isStartTrigger)
                    {
                        wrules_LocalWorkflowRule.PrimaryWorkflowRuleTriggerId = wrType_LocalWorkflowRuleTrigger.Id.Value;
                        wrules_LocalWorkflowRule.Save();
                    }
                }

                if (EnableAutoStartOnUpdate.Value)
                {
                    WorkflowRuleTrigger wrType_LocalWorkflowRuleTrigger2 = new WorkflowRuleTrigger();
                    wrType_LocalWorkflowRuleTrigger2.WorkflowRuleId = wrules_LocalWorkflowRule.Id.Value;
                    wrType_LocalWorkflowRuleTrigger2.WorkflowTriggerId = trigger_LocalWorkflowTrigger.Id.Value;
                    wrType_LocalWorkflowRuleTrigger2.Save();

                    if (!isStartTrigger)
                    {
                        wrules_LocalWorkflowRule.PrimaryWorkflowRuleTriggerId = wrType_LocalWorkflowRuleTrigger2.Id.Value;
                        wrules_LocalWorkflowRule.Save();
                        isStartTrigger = true;
                    }
                }

                // The rule is linked to the single auto-start action in every case.
                WorkflowRuleAction wartype_LocalWorkflowRuleAction = new WorkflowRuleAction();
                wartype_LocalWorkflowRuleAction.WorkflowRuleId = wrules_LocalWorkflowRule.Id.Value;
                wartype_LocalWorkflowRuleAction.WorkflowActionId = work_LocalWorkflowAction.Id.Value;
                wartype_LocalWorkflowRuleAction.Save();

                // Stored last; this Save writes the rule key together with any action and trigger
                // keys set earlier in the run.
                AutoStartWorkflowRuleId = wrules_LocalWorkflowRule.Id.Value;
                Save();
            }
            else
            {
                RemoveWorkflowRecordsForAutoStart();
            }
        }

        /// <summary>
        /// Acts only when AutoStartWorkflowActionId is set; otherwise it leaves every AutoStart key
        /// and row untouched. It first copies and nulls all five keys, saves the group once, then
        /// deletes each referenced rule, trigger and action row that still loads.
        /// </summary>
        public void RemoveWorkflowRecordsForAutoStart()
        {
            // Remove the auto start workflow records
            if (AutoStartWorkflowActionId != null)
            {
                Guid oldAutoStartWorkflowActionId = AutoStartWorkflowActionId.Value;
                AutoStartWorkflowActionId = null;

                Guid? oldAutoStartWorkflowTriggerId = AutoStartCaptureWorkflowTriggerId;
                AutoStartCaptureWorkflowTriggerId = null;

                Guid? oldAutoStartArrivalWorkflowTriggerId = AutoStartArrivalWorkflowTriggerId;
                AutoStartArrivalWorkflowTriggerId = null;

                Guid? oldAutoStartUpdateWorkflowTriggerId = AutoStartUpdateWorkflowTriggerId;
                AutoStartUpdateWorkflowTriggerId = null;

                Guid? oldAutoStartWorkflowRuleId = AutoStartWorkflowRuleId;
                AutoStartWorkflowRuleId = null;

                // Persists the nulled keys before any deletion so the group row no longer
                // references the rows removed below; when called from Save during a delete, the
                // row is not in the deleted state here, so this is an ordinary update.
                Save();

                WorkflowRule wrules_LocalWorkflowRule = new WorkflowRule();

                // Each deletion runs only when its key had a value and LoadByPrimaryKey finds the
                // row; a key already null or a missing row is skipped.
                if ((oldAutoStartWorkflowRuleId != null) && wrules_LocalWorkflowRule.LoadByPrimaryKey(oldAutoStartWorkflowRuleId.Value))
                {
                    wrules_LocalWorkflowRule.MarkAsDeleted();
                    wrules_LocalWorkflowRule.Save();
                }

                WorkflowTrigger trig_LocalWorkflowTrigger = new WorkflowTrigger();
                if ((oldAutoStartWorkflowTriggerId != null) && trig_LocalWorkflowTrigger.LoadByPrimaryKey(oldAutoStartWorkflowTriggerId.Value))
                {
                    trig_LocalWorkflowTrigger.MarkAsDeleted();
                    trig_LocalWorkflowTrigger.Save();
                }

                WorkflowTrigger trig_LocalWorkflowTrigger2 = new WorkflowTrigger();
                if ((oldAutoStartArrivalWorkflowTriggerId != null) && trig_LocalWorkflowTrigger2.LoadByPrimaryKey(oldAutoStartArrivalWorkflowTriggerId.Value))
                {
                    trig_LocalWorkflowTrigger2.MarkAsDeleted();
                    trig_LocalWorkflowTrigger2.Save();
                }

                WorkflowTrigger trig_LocalWorkflowTrigger3 = new WorkflowTrigger();
                if ((oldAutoStartUpdateWorkflowTriggerId != null) && trig_LocalWorkflowTrigger3.LoadByPrimaryKey(oldAutoStartUpdateWorkflowTriggerId.Value))
                {
                    trig_LocalWorkflowTrigger3.MarkAsDeleted();
                    trig_LocalWorkflowTrigger3.Save();
                }

                WorkflowAction work_LocalWorkflowAction = new WorkflowAction();
                // The action key is known to have had a value, so no null check is needed before
                // loading it.
                if (work_LocalWorkflowAction.LoadByPrimaryKey(oldAutoStartWorkflowActionId))
                {
                    work_LocalWorkflowAction.MarkAsDeleted();
                    work_LocalWorkflowAction.Save();
                }
            }
        }

		/// <summary>
		/// Child collection of member rows, loaded on first read. The connection name is copied so
		/// the collection uses the group's connection, and post-save registration makes a save of
		/// the group save the collection and lets ApplyPostSaveKeys give added rows this Id. For an
		/// unsaved group (Id null) the collection stays empty and unloaded.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroupMemberCollection ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId
		{
			get
			{
				if(_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId == null)
				{
					_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId = new ApprovalProcessGroupMemberCollection();
					_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.es.Connection.Name = base.es.Connection.Name;
					this.SetPostSave("ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId", _ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId);
					
					if(this.Id != null)
					{
						// Filters on ApprovalProcessGroupId equal to this Id before loading.
						_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.Query.Where(_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.Query.ApprovalProcessGroupId == this.Id);
						_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.fks.Add("ApprovalProcessGroupId", this.Id);
					}
				}

				return _ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId;
			}
			
			set 
			{
				// Any non-null assignment throws; the setter only drops the cached collection.
				if(value != null)
					throw new Exception("'value' Must be null");
					
				// Removing the post-save registration keeps the dropped collection out of later
				// saves; the next read reloads it from the database.
				if (_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId"); 
					_ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId = null;
					
					this.OnPropertyChanged("ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId");
				} 
			} 			
		}

		/// <summary>
		/// Same lazy pattern for document approval process rows; Save marks all of them deleted
		/// when the group is deleted.
		/// </summary>
		[XmlIgnore]
		public DocumentApprovalProcessCollection DocumentApprovalProcessCollectionByApprovalProcessGroupId
		{
			get
			{
				if(_DocumentApprovalProcessCollectionByApprovalProcessGroupId == null)
				{
					_DocumentApprovalProcessCollectionByApprovalProcessGroupId = new DocumentApprovalProcessCollection();
					_DocumentApprovalProcessCollectionByApprovalProcessGroupId.es.Connection.Name = base.es.Connection.Name;
					this.SetPostSave("DocumentApprovalProcessCollectionByApprovalProcessGroupId", _DocumentApprovalProcessCollectionByApprovalProcessGroupId);
					
					if(this.Id != null)
					{
						_DocumentApprovalProcessCollectionByApprovalProcessGroupId.Query.Where(_DocumentApprovalProcessCollectionByApprovalProcessGroupId.Query.ApprovalProcessGroupId == this.Id);
						_DocumentApprovalProcessCollectionByApprovalProcessGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						_DocumentApprovalProcessCollectionByApprovalProcessGroupId.fks.Add("ApprovalProcessGroupId", this.Id);
					}
				}

				return _DocumentApprovalProcessCollectionByApprovalProcessGroupId;
			}
			
			set 
			{
				if(value != null)
					throw new Exception("'value' Must be null");
					
				if (_DocumentApprovalProcessCollectionByApprovalProcessGroupId != null) 
				{ 
					this.RemovePostSave("DocumentApprovalProcessCollectionByApprovalProcessGroupId"); 
					_DocumentApprovalProcessCollectionByApprovalProcessGroupId = null;
					
					this.OnPropertyChanged("DocumentApprovalProcessCollectionByApprovalProcessGroupId");
				} 
			} 			
		}

		/// <summary>
		/// Same lazy pattern for post-scan document approval process rows, which Save also marks
		/// deleted on a group delete.
		/// </summary>
		[XmlIgnore]
		public PostScanDocumentApprovalProcessCollection PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId
		{
			get
			{
				if(_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId == null)
				{
					_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId = new PostScanDocumentApprovalProcessCollection();
					_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId.es.Connection.Name = base.es.Connection.Name;
					this.SetPostSave("PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId", _PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId);
					
					if(this.Id != null)
					{
						_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId.Query.Where(_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId.Query.ApprovalProcessGroupId == this.Id);
						_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId.fks.Add("ApprovalProcessGroupId", this.Id);
					}
				}

				return _PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId;
			}
			
			set 
			{
				if(value != null)
					throw new Exception("'value' Must be null");
					
				if (_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId != null) 
				{ 
					this.RemovePostSave("PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId"); 
					_PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId = null;
					
					this.OnPropertyChanged("PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId");
				} 
			} 			
		}

		/// <summary>
		/// Same lazy pattern for workflow actions keyed to this group; Save hands this collection
		/// to WorkflowRule.RemoveAssociatedRecords on delete.
		/// </summary>
		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByApprovalProcessGroupId
		{
			get
			{
				if(_WorkflowActionCollectionByApprovalProcessGroupId == null)
				{
					_WorkflowActionCollectionByApprovalProcessGroupId = new WorkflowActionCollection();
					_WorkflowActionCollectionByApprovalProcessGroupId.es.Connection.Name = base.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByApprovalProcessGroupId", _WorkflowActionCollectionByApprovalProcessGroupId);
					
					if(this.Id != null)
					{
						_WorkflowActionCollectionByApprovalProcessGroupId.Query.Where(_WorkflowActionCollectionByApprovalProcessGroupId.Query.ApprovalProcessGroupId == this.Id);
						_WorkflowActionCollectionByApprovalProcessGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkflowActionCollectionByApprovalProcessGroupId.fks.Add("ApprovalProcessGroupId", this.Id);
					}
				}

				return _WorkflowActionCollectionByApprovalProcessGroupId;
			}
			
			set 
			{
				if(value != null)
					throw new Exception("'value' Must be null");
					
				if (_WorkflowActionCollectionByApprovalProcessGroupId != null) 
				{ 
					this.RemovePostSave("WorkflowActionCollectionByApprovalProcessGroupId"); 
					_WorkflowActionCollectionByApprovalProcessGroupId = null;
					
					this.OnPropertyChanged("WorkflowActionCollectionByApprovalProcessGroupId");
				} 
			} 			
		}

		/// <summary>
		/// Same lazy pattern for workflow triggers keyed to this group, also passed to
		/// WorkflowRule.RemoveAssociatedRecords on delete.
		/// </summary>
		[XmlIgnore]
		public WorkflowTriggerCollection WorkflowTriggerCollectionByApprovalProcessGroupId
		{
			get
			{
				if(_WorkflowTriggerCollectionByApprovalProcessGroupId == null)
				{
					_WorkflowTriggerCollectionByApprovalProcessGroupId = new WorkflowTriggerCollection();
					_WorkflowTriggerCollectionByApprovalProcessGroupId.es.Connection.Name = base.es.Connection.Name;
					this.SetPostSave("WorkflowTriggerCollectionByApprovalProcessGroupId", _WorkflowTriggerCollectionByApprovalProcessGroupId);
					
					if(this.Id != null)
					{
						_WorkflowTriggerCollectionByApprovalProcessGroupId.Query.Where(_WorkflowTriggerCollectionByApprovalProcessGroupId.Query.ApprovalProcessGroupId == this.Id);
						_WorkflowTriggerCollectionByApprovalProcessGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkflowTriggerCollectionByApprovalProcessGroupId.fks.Add("ApprovalProcessGroupId", this.Id);
					}
				}

				return _WorkflowTriggerCollectionByApprovalProcessGroupId;
			}
			
			set 
			{
				if(value != null)
					throw new Exception("'value' Must be null");
					
				if (_WorkflowTriggerCollectionByApprovalProcessGroupId != null) 
				{ 
					this.RemovePostSave("WorkflowTriggerCollectionByApprovalProcessGroupId"); 
					_WorkflowTriggerCollectionByApprovalProcessGroupId = null;
					
					this.OnPropertyChanged("WorkflowTriggerCollectionByApprovalProcessGroupId");
				} 
			} 			
		}

		/// <summary>
		/// Parent doc type, loaded on first read only when DocTypeId has a value, otherwise null.
		/// Pre-save registration makes the doc type save before this row so ApplyPreSaveKeys can
		/// copy its Id into DocTypeId; ManageWorkflowRecordsForAutoStart reads CatalogId through
		/// it.
		/// </summary>
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				if(_UpToDocTypeByDocTypeId == null && DocTypeId != null)
				{
					_UpToDocTypeByDocTypeId = new DocType();
					_UpToDocTypeByDocTypeId.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
					_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					_UpToDocTypeByDocTypeId.Query.Load();
				}
				return _UpToDocTypeByDocTypeId;
			}
			
			// Assigning a doc type sets DocTypeId from its Id and re-registers it for pre-save;
			// assigning null clears both the key and the cache.
			set
			{
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				// Compared by reference before the assignment, so the change event fires only when
				// a different object, or null in place of an object, is set.
				bool changed = _UpToDocTypeByDocTypeId != value;

				if(value == null)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if (changed) 
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Same parent-reference pattern for the auto-start action, keyed by
		/// AutoStartWorkflowActionId.
		/// </summary>
		[XmlIgnore]
		public WorkflowAction UpToWorkflowActionByAutoStartWorkflowActionId
		{
			get
			{
				if(_UpToWorkflowActionByAutoStartWorkflowActionId == null && AutoStartWorkflowActionId != null)
				{
					_UpToWorkflowActionByAutoStartWorkflowActionId = new WorkflowAction();
					_UpToWorkflowActionByAutoStartWorkflowActionId.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToWorkflowActionByAutoStartWorkflowActionId", _UpToWorkflowActionByAutoStartWorkflowActionId);
					_UpToWorkflowActionByAutoStartWorkflowActionId.Query.Where(_UpToWorkflowActionByAutoStartWorkflowActionId.Query.Id == this.AutoStartWorkflowActionId);
					_UpToWorkflowActionByAutoStartWorkflowActionId.Query.Load();
				}
				return _UpToWorkflowActionByAutoStartWorkflowActionId;
			}
			
			set
			{
				this.RemovePreSave("UpToWorkflowActionByAutoStartWorkflowActionId");
				bool changed = _UpToWorkflowActionByAutoStartWorkflowActionId != value;

				if(value == null)
				{
					this.AutoStartWorkflowActionId = null;
					this._UpToWorkflowActionByAutoStartWorkflowActionId = null;
				}
				else
				{
					this.AutoStartWorkflowActionId = value.Id;
					this._UpToWorkflowActionByAutoStartWorkflowActionId = value;
					this.SetPreSave("UpToWorkflowActionByAutoStartWorkflowActionId", _UpToWorkflowActionByAutoStartWorkflowActionId);
				}
				
				if (changed) 
				{
					this.OnPropertyChanged("UpToWorkflowActionByAutoStartWorkflowActionId");
				}
			}
		}
		
		/// <summary>
		/// Same parent-reference pattern for the auto-start rule, keyed by AutoStartWorkflowRuleId.
		/// </summary>
		[XmlIgnore]
		public WorkflowRule UpToWorkflowRuleByAutoStartWorkflowRuleId
		{
			get
			{
				if(_UpToWorkflowRuleByAutoStartWorkflowRuleId == null && AutoStartWorkflowRuleId != null)
				{
					_UpToWorkflowRuleByAutoStartWorkflowRuleId = new WorkflowRule();
					_UpToWorkflowRuleByAutoStartWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToWorkflowRuleByAutoStartWorkflowRuleId", _UpToWorkflowRuleByAutoStartWorkflowRuleId);
					_UpToWorkflowRuleByAutoStartWorkflowRuleId.Query.Where(_UpToWorkflowRuleByAutoStartWorkflowRuleId.Query.Id == this.AutoStartWorkflowRuleId);
					_UpToWorkflowRuleByAutoStartWorkflowRuleId.Query.Load();
				}
				return _UpToWorkflowRuleByAutoStartWorkflowRuleId;
			}
			
			set
			{
				this.RemovePreSave("UpToWorkflowRuleByAutoStartWorkflowRuleId");
				bool changed = _UpToWorkflowRuleByAutoStartWorkflowRuleId != value;

				if(value == null)
				{
					this.AutoStartWorkflowRuleId = null;
					this._UpToWorkflowRuleByAutoStartWorkflowRuleId = null;
				}
				else
				{
					this.AutoStartWorkflowRuleId = value.Id;
					this._UpToWorkflowRuleByAutoStartWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByAutoStartWorkflowRuleId", _UpToWorkflowRuleByAutoStartWorkflowRuleId);
				}
				
				if (changed) 
				{
					this.OnPropertyChanged("UpToWorkflowRuleByAutoStartWorkflowRuleId");
				}
			}
		}
		
		/// <summary>
		/// Same parent-reference pattern for the arrival trigger, keyed by
		/// AutoStartArrivalWorkflowTriggerId.
		/// </summary>
		[XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId == null && AutoStartArrivalWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Query.Id == this.AutoStartArrivalWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Query.Load();
				}
				return _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId;
			}
			
			set
			{
				this.RemovePreSave("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId");
				bool changed = _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId != value;

				if(value == null)
				{
					this.AutoStartArrivalWorkflowTriggerId = null;
					this._UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = null;
				}
				else
				{
					this.AutoStartArrivalWorkflowTriggerId = value.Id;
					this._UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId);
				}
				
				if (changed) 
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId");
				}
			}
		}
		
		/// <summary>
		/// Same parent-reference pattern for the capture trigger, keyed by
		/// AutoStartCaptureWorkflowTriggerId.
		/// </summary>
		[XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId == null && AutoStartCaptureWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Query.Id == this.AutoStartCaptureWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Query.Load();
				}
				return _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId;
			}
			
			set
			{
				this.RemovePreSave("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId");
				bool changed = _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId != value;

				if(value == null)
				{
					this.AutoStartCaptureWorkflowTriggerId = null;
					this._UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = null;
				}
				else
				{
					this.AutoStartCaptureWorkflowTriggerId = value.Id;
					this._UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId);
				}
				
				if (changed) 
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId");
				}
			}
		}
		
		/// <summary>
		/// Same parent-reference pattern for the update trigger, keyed by
		/// AutoStartUpdateWorkflowTriggerId.
		/// </summary>
		[XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId == null && AutoStartUpdateWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId.Query.Id == this.AutoStartUpdateWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId.Query.Load();
				}
				return _UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId;
			}
			
			set
			{
				this.RemovePreSave("UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId");
				bool changed = _UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId != value;

				if(value == null)
				{
					this.AutoStartUpdateWorkflowTriggerId = null;
					this._UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId = null;
				}
				else
				{
					this.AutoStartUpdateWorkflowTriggerId = value.Id;
					this._UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId);
				}
				
				if (changed) 
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId");
				}
			}
		}
		
		#region "BACKEND EXTENSIONS"

		/// <summary>
		/// Exposes the five child collections as hierarchical properties, each paired with a new
		/// empty instance of its element type; the parent references are not included.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId", typeof(ApprovalProcessGroupMemberCollection), new ApprovalProcessGroupMember()));
			props.Add(new esPropertyDescriptor(this, "DocumentApprovalProcessCollectionByApprovalProcessGroupId", typeof(DocumentApprovalProcessCollection), new DocumentApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId", typeof(PostScanDocumentApprovalProcessCollection), new PostScanDocumentApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByApprovalProcessGroupId", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowTriggerCollectionByApprovalProcessGroupId", typeof(WorkflowTriggerCollection), new WorkflowTrigger()));
			return props;
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Runs only for rows not being deleted and only for parents that were read or
			// assigned; each copies the parent's key after the parent has been saved, so a newly
			// added parent's generated key reaches this row's column.
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowActionByAutoStartWorkflowActionId != null)
			{
				this.AutoStartWorkflowActionId = this._UpToWorkflowActionByAutoStartWorkflowActionId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowRuleByAutoStartWorkflowRuleId != null)
			{
				this.AutoStartWorkflowRuleId = this._UpToWorkflowRuleByAutoStartWorkflowRuleId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId != null)
			{
				this.AutoStartArrivalWorkflowTriggerId = this._UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId != null)
			{
				this.AutoStartCaptureWorkflowTriggerId = this._UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId != null)
			{
				this.AutoStartUpdateWorkflowTriggerId = this._UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId.Id;
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// Only rows added to a cached collection get this Id; rows already stored keep their
			// key, and collections never read are skipped.
			if(this._ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId != null)
			{
				foreach(ApprovalProcessGroupMember obj in this._ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessGroupId = this.Id;
					}
				}
			}
			if(this._DocumentApprovalProcessCollectionByApprovalProcessGroupId != null)
			{
				foreach(DocumentApprovalProcess obj in this._DocumentApprovalProcessCollectionByApprovalProcessGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessGroupId = this.Id;
					}
				}
			}
			if(this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId != null)
			{
				foreach(PostScanDocumentApprovalProcess obj in this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessGroupId = this.Id;
					}
				}
			}
			if(this._WorkflowActionCollectionByApprovalProcessGroupId != null)
			{
				foreach(WorkflowAction obj in this._WorkflowActionCollectionByApprovalProcessGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessGroupId = this.Id;
					}
				}
			}
			if(this._WorkflowTriggerCollectionByApprovalProcessGroupId != null)
			{
				foreach(WorkflowTrigger obj in this._WorkflowTriggerCollectionByApprovalProcessGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessGroupId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}
		
		#endregion

		/// <summary>
		/// Creates an empty entity; rows are filled through the Load methods or by adding a new
		/// row.
		/// </summary>
		public ApprovalProcessGroup()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow through the base constructor.
		/// </summary>
		public ApprovalProcessGroup(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Supplies the column and table metadata that the base class uses for queries and saves.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return ApprovalProcessGroupMetadata.Meta();
			}
		}

		/// <summary>
		/// Returns the same instance as the Query property, creating and initializing it once if
		/// needed, so filters set through either are shared.
		/// </summary>
		protected override esApprovalProcessGroupQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new ApprovalProcessGroupQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[Browsable(false)]
		public ApprovalProcessGroupQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ApprovalProcessGroupQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Discards the current query so the next use builds a fresh one without earlier filters.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the stored query with the caller's, initializes it for this entity and runs it;
		/// the result is true when Load reports that data was loaded.
		/// </summary>
		public bool Load(ApprovalProcessGroupQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
