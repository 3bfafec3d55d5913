/*
 * Persists one member of an approval process (a user, a group or the document creator) and keeps
 * the workflow records that send its stage-arrival and deadline messages in step with it. Save
 * fills in default deadline columns, or, when the row is being deleted, first removes the member's
 * message templates and workflow records. The two Handle methods build or rebuild, in order, a
 * message template, a workflow action, a workflow trigger and a workflow rule. Each step writes
 * the new record's id back onto this member and saves the member. Relation properties lazily load
 * parent and child entities and hand their keys across through ApplyPreSaveKeys and
 * ApplyPostSaveKeys. Every load method shares one lazily created Query object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Entity for a single approval process member, built on the base class
	/// esApprovalProcessMember. The Type column decides whether UserId, GroupId or neither names
	/// the recipient, and twelve nullable id columns point at the records that carry the member's
	/// arrival and deadline messages.
	/// </summary>
	[Serializable]
	public class ApprovalProcessMember : esApprovalProcessMember
	{
		/// <summary>
		/// Position of the first member. LoadNextMember and LoadPreviousMember treat positions as
		/// consecutive integers that step by one.
		/// </summary>
		public const int PositionStart = 1;

        #region Load Logic

        /// <summary>
        /// Loads the row by primary key through raw SQL with the SQL Server hints UPDLOCK and
        /// HOLDLOCK. The update lock on the row is held until the surrounding transaction ends, so
        /// two callers updating the same member's signature run one after the other rather than
        /// both reading stale data. Outside a transaction the lock is released when the statement
        /// finishes. Returns whatever Load reports about finding the row.
        /// </summary>
        internal bool LoadForApprovalSignatureUpdate(Guid id)
        {
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            // The parameter name "id" must match the @id placeholder in the statement below.
            parms.Add("id", id);

            // Only the table name from es.Source is concatenated into the text, inside brackets.
            // The id value travels as a bound parameter.
            bool success = Load(EntitySpaces.Interfaces.esQueryType.SQL,
                "SELECT * FROM [" + es.Source + "] WITH (UPDLOCK,HOLDLOCK) WHERE [Id]=@id",
                parms);

            return success;
        }

        #endregion

        #region Save Logic

        /// <summary>
        /// Runs on every save of a member, including the nested saves made by the Remove and Handle
        /// methods in this class. For a deleted row it tears down dependent records before
        /// base.Save issues the delete. For any other row it normalises the three deadline columns
        /// first, so the stored values always agree with each other.
        /// </summary>
        public override void Save()
        {
            // MarkAsDeleted puts the row in this state. The cleanup must happen before base.Save,
            // while the id columns still hold the keys of the records to remove.
            if (es.RowState == DataRowState.Deleted)
            {
                // Remove recipients, templates and workflow records
                RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                // Arrival records are removed the same way as deadline records. Each Remove method
                // does nothing when its message template id is null.
                RemoveMessageTemplateAndWorkflowRecordsForArrivals();
                // The member's own triggers and actions come from the lazy child collection
                // properties, which query the database by this member's Id on first access. The
                // four user and group collections are created empty here.
                WorkflowRule.RemoveAssociatedRecords(
                    WorkflowTriggerCollectionByApprovalProcessMemberId,
                    WorkflowActionCollectionByApprovalProcessMemberId,
                    new Dravobex.ContentCentral.BusinessObjects.WorkflowTriggerUserCollection(),
                    new Dravobex.ContentCentral.BusinessObjects.WorkflowTriggerGroupCollection(),
                    new Dravobex.ContentCentral.BusinessObjects.WorkflowActionUserCollection(),
                    new Dravobex.ContentCentral.BusinessObjects.WorkflowActionGroupCollection());
            }
            else
            {
                // Falls back to the maximum when the process has MemberDeadlinesEnabled false or
                // unset, when DeadlineInterval does not parse, or when it parses to None.
                // Otherwise the minutes value is looked up from
                // WorkflowRule.AgeIntervalTypeInMinutes for the parsed interval, and
                // DeadlineMultiplier is left as the caller set it.
                if (UpToApprovalProcessByApprovalProcessId.MemberDeadlinesEnabled != true || DeadlineIntervalAsEnum == null || DeadlineIntervalAsEnum == WorkflowRule.AgeIntervalType.None)
                {
                    // Always default to max
                    DeadlineMultiplier        = ApprovalProcess.MaxMultiplier;
                    // An empty string fails Enum.Parse, so DeadlineIntervalAsEnum returns null on
                    // later reads and later saves take this same branch again.
                    DeadlineInterval          = "";
                    // The multiplier and the minutes are both set to the ApprovalProcess maximums,
                    // so the stored pair stays consistent with the blank interval.
                    DeadlineIntervalInMinutes = ApprovalProcess.MaxIntervalInMinutes;
                }
                else if (DeadlineIntervalAsEnum.HasValue)
                {
                    // Populate value in minutes
                    DeadlineIntervalInMinutes = WorkflowRule.AgeIntervalTypeInMinutes[DeadlineIntervalAsEnum.Value];
                }
            }

            // Writes the row only after the deadline columns have been settled above, or after the
            // dependent records have been removed.
            base.Save();
        }

        /// <summary>
        /// Acts only when DeadlineMessageTemplateId is set. In that case it copies the four
        /// deadline ids into locals, nulls them on this member and saves the member, so the row no
        /// longer points at the records. It then deletes the rule, the trigger, the action and the
        /// template, which is the reverse of the order in which
        /// HandleMessageTemplateAndWorkflowRecordsForDeadlines creates them. A record is skipped
        /// when its id was null or when LoadByPrimaryKey finds no row, so a partly removed set can
        /// be cleaned up again.
        /// </summary>
        public void RemoveMessageTemplateAndWorkflowRecordsForDeadlines()
        {
            if (DeadlineMessageTemplateId != null)
            {
                // These locals keep the keys after the columns are nulled, because the deletions
                // below need them.
                Guid?
                    deadlineMessageTemplateId     = DeadlineMessageTemplateId,
                    deadlineWorkflowActionId      = DeadlineWorkflowActionId,
                    deadlineWorkflowTriggerId     = DeadlineWorkflowTriggerId,
                    deadlineWorkflowRuleId        = DeadlineWorkflowRuleId;

                DeadlineMessageTemplateId     = null;
				DeadlineWorkflowActionId      = null;
				DeadlineWorkflowTriggerId     = null;
				DeadlineWorkflowRuleId        = null;
                // This calls the Save override in this class, so deadline normalisation also runs
                // here.
                Save();
                
				WorkflowRule
                    workflowRule = new WorkflowRule();

                // The rule is removed first. The deadline rule was linked to this trigger and
                // action when it was created, so it goes before them.
                if (deadlineWorkflowRuleId != null && workflowRule.LoadByPrimaryKey(deadlineWorkflowRuleId.Value))
                {
                    workflowRule.MarkAsDeleted();
                    workflowRule.Save();
                }

				WorkflowTrigger
                    workflowTrigger = new WorkflowTrigger();

                if (deadlineWorkflowTriggerId != null && workflowTrigger.LoadByPrimaryKey(deadlineWorkflowTriggerId.Value))
                {
                    workflowTrigger.MarkAsDeleted();
                    workflowTrigger.Save();
                }

				WorkflowAction
                    workflowAction = new WorkflowAction();

                if (deadlineWorkflowActionId != null && workflowAction.LoadByPrimaryKey(deadlineWorkflowActionId.Value))
                {
                    workflowAction.MarkAsDeleted();
                    workflowAction.Save();
                }

				MessageTemplate
                    messageTemplate = new MessageTemplate();

                if (deadlineMessageTemplateId != null && messageTemplate.LoadByPrimaryKey(deadlineMessageTemplateId.Value))
                {
                    messageTemplate.MarkAsDeleted();
                    messageTemplate.Save();
                }
            }
        }

        /// <summary>
        /// Arrival counterpart of RemoveMessageTemplateAndWorkflowRecordsForDeadlines. It runs the
        /// same steps on the four Arrival id columns: it acts only when ArrivalMessageTemplateId is
        /// set, saves the member with the ids cleared, then deletes the rule, trigger, action and
        /// template that still exist.
        /// </summary>
        public void RemoveMessageTemplateAndWorkflowRecordsForArrivals()
        {
            if (ArrivalMessageTemplateId != null)
            {
                // These locals keep the arrival keys, because the columns are cleared before the
                // deletions.
                Guid?
                    arrivalMessageTemplateId      = ArrivalMessageTemplateId,
                    arrivalWorkflowActionId       = ArrivalWorkflowActionId,
                    arrivalWorkflowTriggerId      = ArrivalWorkflowTriggerId,
                    arrivalWorkflowRuleId         = ArrivalWorkflowRuleId;

                ArrivalMessageTemplateId      = null;
				ArrivalWorkflowActionId       = null;
				ArrivalWorkflowTriggerId      = null;
				ArrivalWorkflowRuleId         = null;
                // Persists the cleared columns before any referenced record is deleted.
                Save();
                
				WorkflowRule
                    workflowRule = new WorkflowRule();

                // Rule first, then trigger, action and template, matching the deadline cleanup.
                if (arrivalWorkflowRuleId != null && workflowRule.LoadByPrimaryKey(arrivalWorkflowRuleId.Value))
                {
                    workflowRule.MarkAsDeleted();
                    workflowRule.Save();
                }

				WorkflowTrigger
                    workflowTrigger = new WorkflowTrigger();

                if (arrivalWorkflowTriggerId != null && workflowTrigger.LoadByPrimaryKey(arrivalWorkflowTriggerId.Value))
                {
                    workflowTrigger.MarkAsDeleted();
                    workflowTrigger.Save();
                }

				WorkflowAction
                    workflowAction = new WorkflowAction();

                if (arrivalWorkflowActionId != null && workflowAction.LoadByPrimaryKey(arrivalWorkflowActionId.Value))
                {
                    workflowAction.MarkAsDeleted();
                    workflowAction.Save();
                }

				MessageTemplate
                    messageTemplate = new MessageTemplate();

                if (arrivalMessageTemplateId != null && messageTemplate.LoadByPrimaryKey(arrivalMessageTemplateId.Value))
                {
                    messageTemplate.MarkAsDeleted();
                    messageTemplate.Save();
                }
            }
        }

        /// <summary>
        /// Creates or updates the deadline message for this member. Each call deletes any old
        /// deadline rule. It then settles the message template by one of three routes (a copy of
        /// the process's custom template, the existing template reused, or a new template), reuses
        /// or creates the action and the trigger, creates a new rule linking them, and saves the
        /// member with the new ids. The member must already have an Id, and the parent process must
        /// have a DocTypeId, because both are read through .Value and would throw otherwise.
        /// </summary>
        public void HandleMessageTemplateAndWorkflowRecordsForDeadlines(
            int deadlineMultiplier,
            WorkflowRule.AgeIntervalType deadlineInterval,
            int scheduleResetMultiplier,
            WorkflowRule.AgeIntervalType scheduleResetInterval,
            MessageTemplate.MessageType messageType,
            string approvalQueueUrlForDocId,
            bool sendToAPAdmins,
            bool sendToDocTypeAdmins,
            bool sendToSystemAdmins,
            bool sendToAllAdmins,
            bool usesCustomMessageTemplate)
        {
            // None means the member has no deadline. The method returns before touching anything,
            // so deadline records that already exist stay as they are.
            if (deadlineInterval == WorkflowRule.AgeIntervalType.None)
            {
                return;
            }

            // The lazy parent property loads the process once and caches it. All of the process
            // settings below come from that one instance.
            ApprovalProcess
                approvalProcess = UpToApprovalProcessByApprovalProcessId;

            // Remove old rule if this is an edit
            //
            WorkflowRule
                workflowRule = new WorkflowRule();

            // The rule is always rebuilt. Its id is cleared and the member saved before the old
            // rule row is deleted, so the member never refers to a deleted rule.
            if (DeadlineWorkflowRuleId != null)
            {
                Guid
                    deadlineWorkflowRuleId = DeadlineWorkflowRuleId.Value;

                DeadlineWorkflowRuleId = null;
                Save();

                if (workflowRule.LoadByPrimaryKey(deadlineWorkflowRuleId))
                {
                    workflowRule.MarkAsDeleted();
                    workflowRule.Save();
                }
            }

            // Create Message Template
            //
            MessageTemplate
                messageTemplate = new MessageTemplate();

            bool
                usingExistingMessageTemplate = false;

            // The custom template route is taken only when the caller asks for it and the process
            // actually has a custom deadline template. Otherwise the flag has no effect on which
            // template is used, and only decides whether system values are applied further down.
            if (usesCustomMessageTemplate == true && approvalProcess.CustomDeadlineMessageTemplateId != null)
            {
                // remove any pre-existing template first
                if (DeadlineMessageTemplateId != null)
                {
                    // This clears the deadline template, action and trigger ids, so the action and
                    // trigger blocks below take their create branches.
                    RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                }

                // Create from custom template
                //
                MessageTemplate
                    customMessageTemplate = new MessageTemplate();

                // The result of this load is not checked. messageType is then replaced by the
                // custom template's stored Type, and Enum.Parse is case-sensitive and throws if
                // that string does not name a MessageType member.
                customMessageTemplate.LoadByPrimaryKey(approvalProcess.CustomDeadlineMessageTemplateId.Value);
                messageType = (MessageTemplate.MessageType) Enum.Parse(typeof(MessageTemplate.MessageType), customMessageTemplate.Type);

                // CreateNewFromExisting fills this map through its ref parameter. The map is not
                // read afterwards in this method.
                Dictionary<Guid, Guid>
                    cloneMessageTemplateMap = new Dictionary<Guid,Guid>();

                // The working template becomes the object returned for the process's document
                // type. The loaded custom template itself is neither changed nor saved here.
                messageTemplate = MessageTemplate.CreateNewFromExisting(
                    customMessageTemplate, approvalProcess.DocTypeId.Value, ref cloneMessageTemplateMap, false);
            }
            else if (DeadlineMessageTemplateId != null)
            {
                // Load for edit
                //
                messageTemplate.LoadByPrimaryKey(DeadlineMessageTemplateId.Value);

                // Remove existing template if it has a different message type
                if (messageTemplate.Type != messageType.ToString())
                {
                    // The stored Type string differs from messageType.ToString(). The whole
                    // deadline set is removed, which also clears the action and trigger ids, and a
                    // fresh template starts in its place.
                    RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                    messageTemplate = new MessageTemplate();
                    // AddNew puts the entity into the added state, so the Save below inserts a row
                    // and assigns the Id that is written back later.
                    messageTemplate.AddNew();
                }
                else
                {
                    // Reuse template
                    usingExistingMessageTemplate = true;
                }
            }
            else
            {
                // New template
                //
                messageTemplate.AddNew();
            }

            // Name
            string
                name = string.Format(
                    LocalizedResources.SR_ApprovalProcessMember_StageDeadline,
                    approvalProcess.Name, Position.ToString());

            // Body
            string
                bodyText =  string.Format(
                    LocalizedResources.SR_ApprovalProcessMember_DeadlineMessage,
                    approvalProcess.Name, MemberName);

            // These values should always be set, regardless of system value or custom message template
            messageTemplate.SetCommonValuesForApprovalProcess(name, bodyText,
                sendToAPAdmins, sendToDocTypeAdmins, sendToSystemAdmins, sendToAllAdmins);

            // Set System values
            if (usesCustomMessageTemplate == false)
            {
                // System values are applied only when no custom template is in use, so a copied
                // custom template keeps its own content. The name and body set just above are
                // applied in every case.
                messageTemplate.SetSystemValuesForApprovalProcess(messageType, approvalProcess.DocTypeId.Value,
                    approvalProcess.Name, name, approvalQueueUrlForDocId, false, false);
            }

            // Add recipients
            if (!usingExistingMessageTemplate)
            {
                // Recipients are added only to new templates and custom copies. A reused template
                // already holds its recipient rows, so calling this method again does not add
                // duplicates.
                AddMessageTemplateRecipients(messageTemplate);
            }

            // Save message template
            messageTemplate.Save();

            // Update deadline message template id
            if (!usingExistingMessageTemplate)
            {
                // Only a newly created template needs its id stored. A reused template's id is
                // already on this member.
                DeadlineMessageTemplateId = messageTemplate.Id.Value;
            }

            // Create Workflow Action
            //
            WorkflowAction
                workflowAction      = new WorkflowAction();

            // aggregate stays false for deadlines. The arrival method passes the process's
            // AttachDocumentToArrivalMessage setting in the same argument.
            bool
                aggregate           = false,
                usingExisting       = false;

            // A stored action id means this is an edit, so the existing action is reloaded and its
            // values are overwritten below.
            if (DeadlineWorkflowActionId != null)
            {
                usingExisting = true;
                workflowAction.LoadByPrimaryKey(DeadlineWorkflowActionId.Value);
            }
            else
            {
                workflowAction.AddNew();
            }
    
            // The current name, body, message type and template are written on every call, so
            // editing the deadline also updates an action that is being reused.
            workflowAction.SetValuesForApprovalProcessMessaging(name, bodyText, messageType, approvalProcess, messageTemplate, aggregate);
            workflowAction.Save();
            
            if (!usingExisting)
            {
                // A new action's Id exists only after the Save above has inserted it.
                DeadlineWorkflowActionId = workflowAction.Id.Value;
            }

            // Create Workflow Trigger
            //
            WorkflowTrigger
                workflowTrigger     = new WorkflowTrigger();

            bool
                usingExistingTrigger= false;

            // As with the action, a stored trigger id is reloaded and updated rather than
            // replaced.
            if (DeadlineWorkflowTriggerId != null)
            {
                usingExistingTrigger = true;
                workflowTrigger.LoadByPrimaryKey(DeadlineWorkflowTriggerId.Value);
            }
            else
            {
                workflowTrigger.AddNew();
            }

            WorkflowTrigger.ApprovalProcessQuery.StageAge
                stageAge = new WorkflowTrigger.ApprovalProcessQuery.StageAge(workflowTrigger, true);

            // Trigger name
            string
                triggerName = string.Format(
                    LocalizedResources.SR_ApprovalProcessMember_StageDeadline,
                    approvalProcess.Name, Position.ToString());

            // Trigger Description
            string
                triggerDescription  = string.Format(
                    LocalizedResources.SR_ApprovalProcessMember_DeadlineTrigger,
                    approvalProcess.Name, MemberName);
            
            // The trigger receives this member's Id together with the deadline and schedule-reset
            // multipliers and intervals. Id.Value throws if the member has never been saved.
            workflowTrigger.SetValuesForApprovalProcessDeadlineMessage(
                triggerName, triggerDescription, approvalProcess, Id.Value,
                deadlineMultiplier, deadlineInterval, scheduleResetMultiplier, scheduleResetInterval);
            workflowTrigger.Save();

            if (!usingExistingTrigger)
            {
                // The new trigger id is held in memory until the final Save of the member.
                DeadlineWorkflowTriggerId = workflowTrigger.Id.Value;
            }

            // Create Workflow Rule
            //
            workflowRule = new WorkflowRule();
            // The rule is always a new row, because any previous deadline rule was deleted at the
            // top of this method.
            workflowRule.AddNew();
            workflowRule.SetValuesForDocTypeAuto(name, bodyText, approvalProcess.DocTypeId.Value);
            workflowRule.Save();
            
            // The helper links the single trigger and the single action to the rule. The arrival
            // method builds the same links by hand from WorkflowRuleTrigger and WorkflowRuleAction
            // rows.
            workflowRule.AutoGenerateRuleComponentsForSingleTriggerSingleActionRules(workflowTrigger, workflowAction);
            DeadlineWorkflowRuleId = workflowRule.Id.Value;

            // This save persists the new rule id together with any template, action and trigger
            // ids assigned since the last save of the member.
            Save();
        }

        /// <summary>
        /// Arrival counterpart of the deadline method, with no early return, so arrival records are
        /// always built. It passes the optional approve and reject URLs into the system values. The
        /// process's IncludeApproveRejectLinksInArrivalMessage and AttachDocumentToArrivalMessage
        /// are read through .Value, so both must be set. The trigger is configured for a stage
        /// change rather than a stage age.
        /// </summary>
        public void HandleMessageTemplateAndWorkflowRecordsForArrivals(
            MessageTemplate.MessageType messageType,
            string approvalQueueUrlForDocId,
            bool usesCustomMessageTemplate,
            string approveUrl = null,
            string rejectUrl = null)
        {
            ApprovalProcess
                approvalProcess = UpToApprovalProcessByApprovalProcessId;

            // Remove old rule if this is an edit
            //
            WorkflowRule
                workflowRule = new WorkflowRule();

            // The old arrival rule is detached and saved away before it is deleted, in the same
            // way as the deadline rule.
            if (ArrivalWorkflowRuleId != null)
            {
                Guid
                    arrivalWorkflowRuleId = ArrivalWorkflowRuleId.Value;

                ArrivalWorkflowRuleId = null;
                Save();

                if (workflowRule.LoadByPrimaryKey(arrivalWorkflowRuleId))
                {
                    workflowRule.MarkAsDeleted();
                    workflowRule.Save();
                }
            }

            // Create Message Template
            //
            MessageTemplate
                messageTemplate = new MessageTemplate();

            bool
                usingExistingMessageTemplate = false;

            // The custom route requires both the caller's flag and a
            // CustomArrivalMessageTemplateId on the process.
            if (usesCustomMessageTemplate == true && approvalProcess.CustomArrivalMessageTemplateId != null)
            {
                // remove any pre-existing template first
                if (ArrivalMessageTemplateId != null)
                {
                    // This clears all four arrival ids, so a new action and a new trigger are
                    // created further down.
                    RemoveMessageTemplateAndWorkflowRecordsForArrivals();
                }

                // Create from custom template
                //
                MessageTemplate
                    customMessageTemplate = new MessageTemplate();

                customMessageTemplate.LoadByPrimaryKey(approvalProcess.CustomArrivalMessageTemplateId.Value);
                // The stored Type string must name a MessageType member exactly, because
                // Enum.Parse here is case-sensitive.
                messageType = (MessageTemplate.MessageType) Enum.Parse(typeof(MessageTemplate.MessageType), customMessageTemplate.Type);

                Dictionary<Guid, Guid>
                    cloneMessageTemplateMap = new Dictionary<Guid,Guid>();

                // Returns a new template tied to the process's document type. The clone map is
                // filled and then left unused.
                messageTemplate = MessageTemplate.CreateNewFromExisting(
                    customMessageTemplate, approvalProcess.DocTypeId.Value, ref cloneMessageTemplateMap, false);
            }
            else if (ArrivalMessageTemplateId != null)
            {
                // Load for edit
                //
                messageTemplate.LoadByPrimaryKey(ArrivalMessageTemplateId.Value);

                // Remove existing template if it has a different message type
                if (messageTemplate.Type != messageType.ToString())
                {
                    // The message type has changed, so every arrival record is removed and a new
                    // template is started.
                    RemoveMessageTemplateAndWorkflowRecordsForArrivals();
                    messageTemplate = new MessageTemplate();
                    messageTemplate.AddNew();
                }
                else
                {
                    // Reuse template
                    usingExistingMessageTemplate = true;
                }
            }
            else
            {
                // New template
                //
                messageTemplate.AddNew();
            }

            // Name
            string
                name = string.Format(
                    LocalizedResources.SR_ApprovalProcessMember_StageArrival,
                    approvalProcess.Name, Position.ToString());

            // Body
            string
                bodyText =  string.Format(LocalizedResources.SR_ApprovalProcessMember_ArrivalMessage,
                    approvalProcess.Name, MemberName);

            // These values should always be set, regardless of system value or custom message template
            messageTemplate.SetCommonValuesForApprovalProcess(name, bodyText, false, false, false, false);

            // Set System values
            if (usesCustomMessageTemplate == false)
            {
                // Arrival system values differ from the deadline ones by passing true in the first
                // flag, plus the process's approve/reject-link setting and the two optional URLs.
                messageTemplate.SetSystemValuesForApprovalProcess(messageType, approvalProcess.DocTypeId.Value,
                    approvalProcess.Name, name, approvalQueueUrlForDocId, true, 
                    approvalProcess.IncludeApproveRejectLinksInArrivalMessage.Value, approveUrl, rejectUrl);
            }

            // Add recipients
            if (!usingExistingMessageTemplate)
            {
                // As for deadlines, recipients are attached only when the template is not being
                // reused.
                AddMessageTemplateRecipients(messageTemplate);
            }

            // Save message template
            messageTemplate.Save();

            // Update arrival message template id
            if (!usingExistingMessageTemplate)
            {
                // Only a newly created template's id is written back to the member.
                ArrivalMessageTemplateId = messageTemplate.Id.Value;
            }

            // Create Workflow Action
            //
            WorkflowAction
                workflowAction      = new WorkflowAction();

            bool
                usingExisting       = false;

            // An existing arrival action is reloaded and updated in place.
            if (ArrivalWorkflowActionId != null)
            {
                usingExisting = true;
                workflowAction.LoadByPrimaryKey(ArrivalWorkflowActionId.Value);
            }
            else
            {
                workflowAction.AddNew();
            }

            // The last argument carries the process's setting for attaching the document to the
            // arrival message.
            workflowAction.SetValuesForApprovalProcessMessaging(name, bodyText, messageType, approvalProcess, messageTemplate,
                approvalProcess.AttachDocumentToArrivalMessage.Value);
            workflowAction.Save();
            
            if (!usingExisting)
            {
                ArrivalWorkflowActionId = workflowAction.Id.Value;
            }

            // Create Workflow Trigger
            //
            WorkflowTrigger
                workflowTrigger     = new WorkflowTrigger();

            bool
                usingExistingTrigger= false;

            // An existing arrival trigger is reloaded and updated in place.
            if (ArrivalWorkflowTriggerId != null)
            {
                usingExistingTrigger = true;
                workflowTrigger.LoadByPrimaryKey(ArrivalWorkflowTriggerId.Value);
            }
            else
            {
                workflowTrigger.AddNew();
            }

            WorkflowTrigger.ApprovalProcessQuery.StageChange
                stageChange = new WorkflowTrigger.ApprovalProcessQuery.StageChange(workflowTrigger, true);

            // Trigger name
            string
                triggerName = string.Format(
                    LocalizedResources.SR_ApprovalProcessMember_StageArrival,
                    approvalProcess.Name, Position.ToString());

            // Trigger Description
            string
                triggerDescription  = string.Format(
                    LocalizedResources.SR_ApprovalProcessMember_ArrivalTrigger,
                    approvalProcess.Name, MemberName);
            
            // Only the names, the process and this member's Id are passed. No timing values go to
            // an arrival trigger.
            workflowTrigger.SetValuesForApprovalProcessArrivalMessage(
                triggerName, triggerDescription, approvalProcess, Id.Value);
            workflowTrigger.Save();

            if (!usingExistingTrigger)
            {
                ArrivalWorkflowTriggerId = workflowTrigger.Id.Value;
            }

            // Create Workflow Rule
            //
            workflowRule = new WorkflowRule();
            // A new arrival rule is created on every call. It must be saved before the link rows
            // below, because they need its Id.
            workflowRule.AddNew();
            workflowRule.SetValuesForDocTypeAuto(name, bodyText, approvalProcess.DocTypeId.Value);
            workflowRule.Save();
            
            WorkflowRuleTrigger
                workflowRuleTrigger = new WorkflowRuleTrigger();

            // The link row joins the new rule to the trigger, which by this point has an Id
            // whether it was reused or newly inserted.
            workflowRuleTrigger.WorkflowRuleId = workflowRule.Id.Value;
            workflowRuleTrigger.WorkflowTriggerId = workflowTrigger.Id.Value;
            workflowRuleTrigger.Save();

            WorkflowRuleAction
                workflowRuleAction  = new WorkflowRuleAction();

            // A second link row joins the rule to the action in the same way.
            workflowRuleAction.WorkflowRuleId = workflowRule.Id.Value;
            workflowRuleAction.WorkflowActionId = workflowAction.Id.Value;
            workflowRuleAction.Save();

            // Set trigger on Rule
            workflowRule.PrimaryWorkflowRuleTriggerId = workflowRuleTrigger.Id.Value;
            workflowRule.Save();

            ArrivalWorkflowRuleId = workflowRule.Id.Value;

            // Persists ArrivalWorkflowRuleId and the other new arrival ids on the member.
            Save();
        }

        #endregion
        
        #region Other

        /// <summary>
        /// Adds this member as a recipient on a template that has not been saved yet. A User member
        /// adds one user row with its UserId, a Group member adds one group row, a Creator member
        /// sets the send-to-creator flag, and a Background member adds nothing. The rows reach the
        /// database when the caller saves the template, as both Handle methods do straight after
        /// calling this. UserId.Value or GroupId.Value throws if the id matching the type is null.
        /// </summary>
        public void AddMessageTemplateRecipients(MessageTemplate template)
        {
            if (TypeEnum == MemberType.User)
            {
                MessageTemplateUser
                    messageTemplateUser = template.MessageTemplateUserCollectionByMessageTemplateId.AddNew();
                messageTemplateUser.UserId = UserId.Value;
            }
            else if (TypeEnum == MemberType.Group)
            {
                MessageTemplateGroup
                    messageTemplateGroup = template.MessageTemplateGroupCollectionByMessageTemplateId.AddNew();
                messageTemplateGroup.GroupId = GroupId.Value;
            }
            else if (TypeEnum == MemberType.Creator)
            {
                // Creator
                //
                template.SendToDocumentCreatedByUser = true;
            }
        }

        /// <summary>
        /// Finds the member whose Position equals the parent process's StartPosition, by joining to
        /// the process table under the alias "apq" and filtering on the given process id. The
        /// conditions go onto this instance's shared Query. Returns what Query.Load reports.
        /// </summary>
        public bool LoadStartingMemberByApprovalProcess(Guid approvalProcessId)
        {
            ApprovalProcessMemberQuery
                apmQry  = Query;
            ApprovalProcessQuery
                apqQry  = new ApprovalProcessQuery("apq");

            apmQry.InnerJoin(apqQry).On(apmQry.ApprovalProcessId == apqQry.Id);
            apmQry.Where(
                apmQry.And(
                    apmQry.ApprovalProcessId.Equal(approvalProcessId),
                    apmQry.Position.Equal(apqQry.StartPosition)));

            return Query.Load();
        }
        
        /// <summary>
        /// Loads the member at positionToQuery, or at currentMemberPosition - 1 when
        /// positionToQuery is null. For example, current position 3 with null queries position 2,
        /// and current position 1 queries position 0, where there is normally no row, so false is
        /// returned.
        /// </summary>
        public bool LoadPreviousMember(Guid approvalProcessId, int currentMemberPosition, int? positionToQuery)
        {
            if (positionToQuery == null)
            {
                positionToQuery = currentMemberPosition - 1;
            }

            // The conditions are added to this instance's shared Query. QueryReset drops them.
            Query.Where(
                Query.And(
                    Query.ApprovalProcessId.Equal(approvalProcessId),
                    Query.Position.Equal(positionToQuery)));

            return Query.Load();
        }

        /// <summary>
        /// Loads the member at the next position. For example, current position 2 queries position
        /// 3, and false is returned when the current member is the last.
        /// </summary>
        public bool LoadNextMember(Guid approvalProcessId, int currentMemberPosition)
        {
            Query.Where(
                Query.And(
                    Query.ApprovalProcessId.Equal(approvalProcessId),
                    Query.Position.Equal(1 + currentMemberPosition)));

            return Query.Load();
        }
        
        /// <summary>
        /// Returns true only for Group members whose group contains the user, as found by
        /// GroupMembership.LoadCustom. A User-type member returns false here even if its UserId
        /// equals userId, and so do Creator and Background members.
        /// </summary>
        public bool UserIsMember(Guid userId)
        {
            if (TypeEnum == MemberType.Group)
            {
                GroupMembership
                    m       = new GroupMembership();

                if (GroupId != null && m.LoadCustom(GroupId.Value, userId))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasApprovalSignatureDefinitionSignature()
        {
            return ApprovalSignatureDefinitionSignatureId != null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gives the id of the recipient that the type points at: UserId for User, GroupId for
        /// Group, and Guid.Empty for Creator and Background. It throws when the type's id column is
        /// null.
        /// </summary>
        public Guid MemberId
        {
            get
            {
                switch (TypeEnum)
                {
                    case MemberType   .User:  return UserId.Value;
                    case MemberType  .Group: return GroupId.Value;
                    default:                  return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Setting UserId, even to null, also sets Type to User and clears GroupId. Every
        /// assignment made through this property, including those from UpToUserByUserId and
        /// ApplyPreSaveKeys, therefore changes the member's type.
        /// </summary>
        public override Guid? UserId
        {
            set
            {
                base.Type = MemberType.User.ToString();
                base.GroupId = null;
                base.UserId = value;
            }
            get { return base.UserId; }
        }

        /// <summary>
        /// Mirror of the UserId override: any assignment sets Type to Group and clears UserId.
        /// </summary>
        public override Guid? GroupId
        {
             set
             {
                 base.Type = MemberType.Group.ToString();
                 base.UserId = null;
                 base.GroupId = value;
             }
             get { return base.GroupId; }
        }

        /// <summary>
        /// Parses the stored Type string. When parsing fails, because the value is null, empty,
        /// unknown or in a different casing, the type is inferred from the ids: UserId wins, then
        /// GroupId, and otherwise Creator. For example, Type "group" with only GroupId set fails
        /// the parse and yields Group through the fallback.
        /// </summary>
        public MemberType TypeEnum
        {
            get
            {
                MemberType
                    typeAsEnum;

                try
                {
                    // Don't ignore case or we could break upgraders who have old data and need this upgrade to run
                    typeAsEnum = (MemberType) Enum.Parse(typeof(MemberType), Type);
                }
                catch
                {
                    // default
                    if (UserId != null) return MemberType.User;
                    // Reached only when UserId is null.
                    if (GroupId != null) return MemberType.Group;

                    return MemberType.Creator;
                }

                return typeAsEnum;
            }

            set
            {
                // Stores the enum member's name, which the getter parses back exactly.
                Type = value.ToString();
            }
        }

        /// <summary>
        /// Maps the stored routing string to GroupRoutingType. Any value that fails to parse,
        /// including null or empty, reads as Multi.
        /// </summary>
        public GroupRoutingType GroupMemberRoutingTypeEnum
        {
            get
            {
                try
                {
                    return (GroupRoutingType) Enum.Parse(typeof (GroupRoutingType), GroupMemberRoutingType);
                }
                catch
                {
                    return GroupRoutingType.Multi;
                }
            }
            set
            {
                GroupMemberRoutingType = value.ToString();
            }
        }

        /// <summary>
        /// Read-only view of DeadlineInterval. It returns null when the string does not parse, and
        /// Save relies on that null to switch to the maximum deadline.
        /// </summary>
        public WorkflowRule.AgeIntervalType? DeadlineIntervalAsEnum
        {
            get
            {
                try
                {
                    return (WorkflowRule.AgeIntervalType) Enum.Parse(typeof(WorkflowRule.AgeIntervalType), DeadlineInterval);
                }
                catch
                {
                    // default
                    return null;
                }
            }
        }

        /// <summary>
        /// Stored by name in GroupMemberRoutingType. Renaming a member would make existing rows
        /// parse as Multi.
        /// </summary>
        public enum GroupRoutingType
        {
            Multi,
            Single,
            Review
        }

        /// <summary>
        /// Stored by name in the Type column. Renaming a member would make TypeEnum fall back to
        /// inferring the type from the ids for existing rows. Background carries no localization
        /// attribute.
        /// </summary>
        public enum MemberType
        {
            [EnumLocalization("SR_ApprovalProcessMember_MemberType_User")]
            User,

            [EnumLocalization("SR_ApprovalProcessMember_MemberType_Group")]
            Group,

            [EnumLocalization("SR_ApprovalProcessMember_MemberType_Creator")]
            Creator,
            Background
        }

        #endregion

        #region Child Collections

        /// <summary>
        /// Backing fields for the lazy child collections. Each stays null until its property is
        /// first read, and goes back to null when that property is set to null.
        /// </summary>
        private ApprovalProcessMemberFieldPermissionCollection _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId;
        private ApprovalProcessStepCollection _ApprovalProcessStepCollectionByApprovalProcessMemberId;
        private WorkflowActionCollection _WorkflowActionCollectionByApprovalProcessMemberId;
        private WorkflowTriggerCollection _WorkflowTriggerCollectionByApprovalProcessMemberId;

        /// <summary>
        /// On first read, creates the collection, gives it this entity's connection name, and
        /// registers it with SetPostSave so that ApplyPostSaveKeys can key its new rows. When Id
        /// has a value it also loads the rows whose ApprovalProcessMemberId matches. For an unsaved
        /// member it returns an empty, unloaded collection. Later reads return the cached
        /// collection without querying again.
        /// </summary>
        [XmlIgnore]
        public ApprovalProcessMemberFieldPermissionCollection ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId
        {
            get
            {
                if (_ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId == null)
                {
                    _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId = new ApprovalProcessMemberFieldPermissionCollection();
                    _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId", _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId);
                    
                    if (this.Id.HasValue) // Only populate it if we have a key value on the foreign key's principal table
                    {
                        _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.Query.Where(_ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.Query.ApprovalProcessMemberId == this.Id);
                        _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.Query.Load();
                        // Auto-hookup Foreign Keys
                        _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.fks.Add(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.ApprovalProcessMemberId, this.Id);
                    }
                }
                return _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId;
            }
            
            set
            {
                // Only null is accepted. Assigning null drops the cache so that the next read
                // queries again.
                if (value != null) throw new Exception("'value' Must be null");
				
                if (_ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId != null) 
                {
                    this.RemovePostSave("ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId");
                    _ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId = null;
                    
                    // The change notification fires only when a cached collection was actually
                    // discarded.
                    this.OnPropertyChanged("ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId");
                }
            }
        }
        
        /// <summary>
        /// Same lazy-load pattern for the member's approval process steps, loaded by
        /// ApprovalProcessMemberId and keyed after save.
        /// </summary>
        [XmlIgnore]
        public ApprovalProcessStepCollection ApprovalProcessStepCollectionByApprovalProcessMemberId
        {
            get
            {
                if (_ApprovalProcessStepCollectionByApprovalProcessMemberId == null)
                {
                    _ApprovalProcessStepCollectionByApprovalProcessMemberId = new ApprovalProcessStepCollection();
                    _ApprovalProcessStepCollectionByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("ApprovalProcessStepCollectionByApprovalProcessMemberId", _ApprovalProcessStepCollectionByApprovalProcessMemberId);
                    
                    if (this.Id.HasValue) // Only populate it if we have a key value on the foreign key's principal table
                    {
                        _ApprovalProcessStepCollectionByApprovalProcessMemberId.Query.Where(_ApprovalProcessStepCollectionByApprovalProcessMemberId.Query.ApprovalProcessMemberId == this.Id);
                        _ApprovalProcessStepCollectionByApprovalProcessMemberId.Query.Load();
                        // Auto-hookup Foreign Keys
                        _ApprovalProcessStepCollectionByApprovalProcessMemberId.fks.Add(ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessMemberId, this.Id);
                    }
                }
                return _ApprovalProcessStepCollectionByApprovalProcessMemberId;
            }
            
            set
            {
                // Any non-null assignment throws. Null clears the cached steps and their post-save
                // registration.
                if (value != null) throw new Exception("'value' Must be null");
				
                if (_ApprovalProcessStepCollectionByApprovalProcessMemberId != null) 
                {
                    this.RemovePostSave("ApprovalProcessStepCollectionByApprovalProcessMemberId");
                    _ApprovalProcessStepCollectionByApprovalProcessMemberId = null;
                    
                    this.OnPropertyChanged("ApprovalProcessStepCollectionByApprovalProcessMemberId");
                }
            }
        }
        
        /// <summary>
        /// Lazily loaded workflow actions whose ApprovalProcessMemberId is this member. Save hands
        /// this collection to WorkflowRule.RemoveAssociatedRecords when the member is deleted.
        /// </summary>
        [XmlIgnore]
        public WorkflowActionCollection WorkflowActionCollectionByApprovalProcessMemberId
        {
            get
            {
                if (_WorkflowActionCollectionByApprovalProcessMemberId == null)
                {
                    _WorkflowActionCollectionByApprovalProcessMemberId = new WorkflowActionCollection();
                    _WorkflowActionCollectionByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowActionCollectionByApprovalProcessMemberId", _WorkflowActionCollectionByApprovalProcessMemberId);
                    
                    if (this.Id.HasValue) // Only populate it if we have a key value on the foreign key's principal table
                    {
                        _WorkflowActionCollectionByApprovalProcessMemberId.Query.Where(_WorkflowActionCollectionByApprovalProcessMemberId.Query.ApprovalProcessMemberId == this.Id);
                        _WorkflowActionCollectionByApprovalProcessMemberId.Query.Load();
                        // Auto-hookup Foreign Keys
                        _WorkflowActionCollectionByApprovalProcessMemberId.fks.Add(WorkflowActionMetadata.ColumnNames.ApprovalProcessMemberId, this.Id);
                    }
                }
                return _WorkflowActionCollectionByApprovalProcessMemberId;
            }
            
            set
            {
                // Only null may be assigned, which clears the cached actions.
                if (value != null) throw new Exception("'value' Must be null");
				
                if (_WorkflowActionCollectionByApprovalProcessMemberId != null) 
                {
                    this.RemovePostSave("WorkflowActionCollectionByApprovalProcessMemberId");
                    _WorkflowActionCollectionByApprovalProcessMemberId = null;
                    
                    this.OnPropertyChanged("WorkflowActionCollectionByApprovalProcessMemberId");
                }
            }
        }
        
        /// <summary>
        /// Lazily loaded workflow triggers owned by this member. These are also passed to
        /// RemoveAssociatedRecords when the member is deleted.
        /// </summary>
        [XmlIgnore]
        public WorkflowTriggerCollection WorkflowTriggerCollectionByApprovalProcessMemberId
        {
            get
            {
                if (_WorkflowTriggerCollectionByApprovalProcessMemberId == null)
                {
                    _WorkflowTriggerCollectionByApprovalProcessMemberId = new WorkflowTriggerCollection();
                    _WorkflowTriggerCollectionByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowTriggerCollectionByApprovalProcessMemberId", _WorkflowTriggerCollectionByApprovalProcessMemberId);
                    
                    if (this.Id.HasValue) // Only populate it if we have a key value on the foreign key's principal table
                    {
                        _WorkflowTriggerCollectionByApprovalProcessMemberId.Query.Where(_WorkflowTriggerCollectionByApprovalProcessMemberId.Query.ApprovalProcessMemberId == this.Id);
                        _WorkflowTriggerCollectionByApprovalProcessMemberId.Query.Load();
                        // Auto-hookup Foreign Keys
                        _WorkflowTriggerCollectionByApprovalProcessMemberId.fks.Add(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessMemberId, this.Id);
                    }
                }
                return _WorkflowTriggerCollectionByApprovalProcessMemberId;
            }
            
            set
            {
                // Only null may be assigned, which clears the cached triggers.
                if (value != null) throw new Exception("'value' Must be null");
				
                if (_WorkflowTriggerCollectionByApprovalProcessMemberId != null) 
                {
                    this.RemovePostSave("WorkflowTriggerCollectionByApprovalProcessMemberId");
                    _WorkflowTriggerCollectionByApprovalProcessMemberId = null;
                    
                    this.OnPropertyChanged("WorkflowTriggerCollectionByApprovalProcessMemberId");
                }
            }
        }
        #endregion

        #region Parent Properties

		/// <summary>
		/// Lazily loads the parent process by ApprovalProcessId and returns null while that id is
		/// null. The loaded entity is registered with SetPreSave, so ApplyPreSaveKeys copies its Id
		/// back into ApprovalProcessId before this member is saved.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId
		{
			get
			{
				if(_UpToApprovalProcessByApprovalProcessId == null && ApprovalProcessId != null)
				{
					_UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
					_UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", _UpToApprovalProcessByApprovalProcessId);
					_UpToApprovalProcessByApprovalProcessId.Query.Where(_UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
					_UpToApprovalProcessByApprovalProcessId.Query.Load();
				}
				return _UpToApprovalProcessByApprovalProcessId;
			}
			
            // Replaces the cached parent and moves the foreign key along with it. The old pre-save
            // registration is removed first, and the new entity is registered only when it is
            // non-null.
            set
            {
                this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");
				
				// Reference comparison, so assigning the same instance again raises no change
				// notification.
				bool changed = this._UpToApprovalProcessByApprovalProcessId != value;

				if(value == null)
				{
                    this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				}
				else
				{
                    // value.Id may still be null for an unsaved process. ApplyPreSaveKeys fills it
                    // in from the registered entity at save time.
                    this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", _UpToApprovalProcessByApprovalProcessId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the member's group by GroupId and returns null when GroupId is null.
		/// </summary>
		[XmlIgnore]
		public Group UpToGroupByGroupId
		{
			get
			{
				if(_UpToGroupByGroupId == null && GroupId != null)
				{
					_UpToGroupByGroupId = new Group();
					_UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToGroupByGroupId", _UpToGroupByGroupId);
					_UpToGroupByGroupId.Query.Where(_UpToGroupByGroupId.Query.Id == this.GroupId);
					_UpToGroupByGroupId.Query.Load();
				}
				return _UpToGroupByGroupId;
			}
			
            set
            {
                this.RemovePreSave("UpToGroupByGroupId");
				
				bool changed = this._UpToGroupByGroupId != value;

				if(value == null)
				{
                    // Assigning null here runs the GroupId override, which still sets Type to
                    // Group and clears UserId.
                    this.GroupId = null;
					this._UpToGroupByGroupId = null;
				}
				else
				{
                    // Going through the GroupId override also switches the member's type to Group.
                    this.GroupId = value.Id;
					this._UpToGroupByGroupId = value;
					this.SetPreSave("UpToGroupByGroupId", _UpToGroupByGroupId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToGroupByGroupId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the arrival message template by ArrivalMessageTemplateId.
		/// </summary>
		[XmlIgnore]
		public MessageTemplate UpToMessageTemplateByArrivalMessageTemplateId
		{
			get
			{
				if(_UpToMessageTemplateByArrivalMessageTemplateId == null && ArrivalMessageTemplateId != null)
				{
					_UpToMessageTemplateByArrivalMessageTemplateId = new MessageTemplate();
					_UpToMessageTemplateByArrivalMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToMessageTemplateByArrivalMessageTemplateId", _UpToMessageTemplateByArrivalMessageTemplateId);
					_UpToMessageTemplateByArrivalMessageTemplateId.Query.Where(_UpToMessageTemplateByArrivalMessageTemplateId.Query.Id == this.ArrivalMessageTemplateId);
					_UpToMessageTemplateByArrivalMessageTemplateId.Query.Load();
				}
				return _UpToMessageTemplateByArrivalMessageTemplateId;
			}
			
            set
            {
                this.RemovePreSave("UpToMessageTemplateByArrivalMessageTemplateId");
				
				bool changed = this._UpToMessageTemplateByArrivalMessageTemplateId != value;

				if(value == null)
				{
                    // Clears the arrival template id as well as the cached entity.
                    this.ArrivalMessageTemplateId = null;
					this._UpToMessageTemplateByArrivalMessageTemplateId = null;
				}
				else
				{
                    this.ArrivalMessageTemplateId = value.Id;
					this._UpToMessageTemplateByArrivalMessageTemplateId = value;
					this.SetPreSave("UpToMessageTemplateByArrivalMessageTemplateId", _UpToMessageTemplateByArrivalMessageTemplateId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToMessageTemplateByArrivalMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the deadline message template by DeadlineMessageTemplateId.
		/// </summary>
		[XmlIgnore]
		public MessageTemplate UpToMessageTemplateByDeadlineMessageTemplateId
		{
			get
			{
				if(_UpToMessageTemplateByDeadlineMessageTemplateId == null && DeadlineMessageTemplateId != null)
				{
					_UpToMessageTemplateByDeadlineMessageTemplateId = new MessageTemplate();
					_UpToMessageTemplateByDeadlineMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToMessageTemplateByDeadlineMessageTemplateId", _UpToMessageTemplateByDeadlineMessageTemplateId);
					_UpToMessageTemplateByDeadlineMessageTemplateId.Query.Where(_UpToMessageTemplateByDeadlineMessageTemplateId.Query.Id == this.DeadlineMessageTemplateId);
					_UpToMessageTemplateByDeadlineMessageTemplateId.Query.Load();
				}
				return _UpToMessageTemplateByDeadlineMessageTemplateId;
			}
			
            set
            {
                this.RemovePreSave("UpToMessageTemplateByDeadlineMessageTemplateId");
				
				bool changed = this._UpToMessageTemplateByDeadlineMessageTemplateId != value;

				if(value == null)
				{
                    // Clears the deadline template id as well as the cached entity.
                    this.DeadlineMessageTemplateId = null;
					this._UpToMessageTemplateByDeadlineMessageTemplateId = null;
				}
				else
				{
                    this.DeadlineMessageTemplateId = value.Id;
					this._UpToMessageTemplateByDeadlineMessageTemplateId = value;
					this.SetPreSave("UpToMessageTemplateByDeadlineMessageTemplateId", _UpToMessageTemplateByDeadlineMessageTemplateId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToMessageTemplateByDeadlineMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the signature definition entry named by
		/// ApprovalSignatureDefinitionSignatureId, which is the column
		/// HasApprovalSignatureDefinitionSignature tests.
		/// </summary>
		[XmlIgnore]
		public SignatureDefinitionSignature UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId
		{
			get
			{
				if(_UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId == null && ApprovalSignatureDefinitionSignatureId != null)
				{
					_UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId = new SignatureDefinitionSignature();
					_UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId", _UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId);
					_UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId.Query.Where(_UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId.Query.Id == this.ApprovalSignatureDefinitionSignatureId);
					_UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId.Query.Load();
				}
				return _UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId;
			}
			
            set
            {
                this.RemovePreSave("UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId");
				
				bool changed = this._UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId != value;

				if(value == null)
				{
                    this.ApprovalSignatureDefinitionSignatureId = null;
					this._UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId = null;
				}
				else
				{
                    this.ApprovalSignatureDefinitionSignatureId = value.Id;
					this._UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId = value;
					this.SetPreSave("UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId", _UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the member's user by UserId and returns null when UserId is null.
		/// </summary>
		[XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if(_UpToUserByUserId == null && UserId != null)
				{
					_UpToUserByUserId = new User();
					_UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
					_UpToUserByUserId.Query.Where(_UpToUserByUserId.Query.Id == this.UserId);
					_UpToUserByUserId.Query.Load();
				}
				return _UpToUserByUserId;
			}
			
            set
            {
                this.RemovePreSave("UpToUserByUserId");
				
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
                    // Assigning null runs the UserId override, which still sets Type to User and
                    // clears GroupId.
                    this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
                    // Going through the UserId override switches the member's type to User.
                    this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the deadline workflow action by DeadlineWorkflowActionId.
		/// </summary>
		[XmlIgnore]
		public WorkflowAction UpToWorkflowActionByDeadlineWorkflowActionId
		{
			get
			{
				if(_UpToWorkflowActionByDeadlineWorkflowActionId == null && DeadlineWorkflowActionId != null)
				{
					_UpToWorkflowActionByDeadlineWorkflowActionId = new WorkflowAction();
					_UpToWorkflowActionByDeadlineWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowActionByDeadlineWorkflowActionId", _UpToWorkflowActionByDeadlineWorkflowActionId);
					_UpToWorkflowActionByDeadlineWorkflowActionId.Query.Where(_UpToWorkflowActionByDeadlineWorkflowActionId.Query.Id == this.DeadlineWorkflowActionId);
					_UpToWorkflowActionByDeadlineWorkflowActionId.Query.Load();
				}
				return _UpToWorkflowActionByDeadlineWorkflowActionId;
			}
			
            set
            {
                this.RemovePreSave("UpToWorkflowActionByDeadlineWorkflowActionId");
				
				bool changed = this._UpToWorkflowActionByDeadlineWorkflowActionId != value;

				if(value == null)
				{
                    this.DeadlineWorkflowActionId = null;
					this._UpToWorkflowActionByDeadlineWorkflowActionId = null;
				}
				else
				{
                    this.DeadlineWorkflowActionId = value.Id;
					this._UpToWorkflowActionByDeadlineWorkflowActionId = value;
					this.SetPreSave("UpToWorkflowActionByDeadlineWorkflowActionId", _UpToWorkflowActionByDeadlineWorkflowActionId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowActionByDeadlineWorkflowActionId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the arrival workflow action by ArrivalWorkflowActionId.
		/// </summary>
		[XmlIgnore]
		public WorkflowAction UpToWorkflowActionByArrivalWorkflowActionId
		{
			get
			{
				if(_UpToWorkflowActionByArrivalWorkflowActionId == null && ArrivalWorkflowActionId != null)
				{
					_UpToWorkflowActionByArrivalWorkflowActionId = new WorkflowAction();
					_UpToWorkflowActionByArrivalWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowActionByArrivalWorkflowActionId", _UpToWorkflowActionByArrivalWorkflowActionId);
					_UpToWorkflowActionByArrivalWorkflowActionId.Query.Where(_UpToWorkflowActionByArrivalWorkflowActionId.Query.Id == this.ArrivalWorkflowActionId);
					_UpToWorkflowActionByArrivalWorkflowActionId.Query.Load();
				}
				return _UpToWorkflowActionByArrivalWorkflowActionId;
			}
			
            set
            {
                this.RemovePreSave("UpToWorkflowActionByArrivalWorkflowActionId");
				
				bool changed = this._UpToWorkflowActionByArrivalWorkflowActionId != value;

				if(value == null)
				{
                    this.ArrivalWorkflowActionId = null;
					this._UpToWorkflowActionByArrivalWorkflowActionId = null;
				}
				else
				{
                    this.ArrivalWorkflowActionId = value.Id;
					this._UpToWorkflowActionByArrivalWorkflowActionId = value;
					this.SetPreSave("UpToWorkflowActionByArrivalWorkflowActionId", _UpToWorkflowActionByArrivalWorkflowActionId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowActionByArrivalWorkflowActionId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the arrival workflow rule by ArrivalWorkflowRuleId.
		/// </summary>
		[XmlIgnore]
		public WorkflowRule UpToWorkflowRuleByArrivalWorkflowRuleId
		{
			get
			{
				if(_UpToWorkflowRuleByArrivalWorkflowRuleId == null && ArrivalWorkflowRuleId != null)
				{
					_UpToWorkflowRuleByArrivalWorkflowRuleId = new WorkflowRule();
					_UpToWorkflowRuleByArrivalWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowRuleByArrivalWorkflowRuleId", _UpToWorkflowRuleByArrivalWorkflowRuleId);
					_UpToWorkflowRuleByArrivalWorkflowRuleId.Query.Where(_UpToWorkflowRuleByArrivalWorkflowRuleId.Query.Id == this.ArrivalWorkflowRuleId);
					_UpToWorkflowRuleByArrivalWorkflowRuleId.Query.Load();
				}
				return _UpToWorkflowRuleByArrivalWorkflowRuleId;
			}
			
            set
            {
                this.RemovePreSave("UpToWorkflowRuleByArrivalWorkflowRuleId");
				
				bool changed = this._UpToWorkflowRuleByArrivalWorkflowRuleId != value;

				if(value == null)
				{
                    this.ArrivalWorkflowRuleId = null;
					this._UpToWorkflowRuleByArrivalWorkflowRuleId = null;
				}
				else
				{
                    this.ArrivalWorkflowRuleId = value.Id;
					this._UpToWorkflowRuleByArrivalWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByArrivalWorkflowRuleId", _UpToWorkflowRuleByArrivalWorkflowRuleId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleByArrivalWorkflowRuleId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the deadline workflow rule by DeadlineWorkflowRuleId.
		/// </summary>
		[XmlIgnore]
		public WorkflowRule UpToWorkflowRuleByDeadlineWorkflowRuleId
		{
			get
			{
				if(_UpToWorkflowRuleByDeadlineWorkflowRuleId == null && DeadlineWorkflowRuleId != null)
				{
					_UpToWorkflowRuleByDeadlineWorkflowRuleId = new WorkflowRule();
					_UpToWorkflowRuleByDeadlineWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowRuleByDeadlineWorkflowRuleId", _UpToWorkflowRuleByDeadlineWorkflowRuleId);
					_UpToWorkflowRuleByDeadlineWorkflowRuleId.Query.Where(_UpToWorkflowRuleByDeadlineWorkflowRuleId.Query.Id == this.DeadlineWorkflowRuleId);
					_UpToWorkflowRuleByDeadlineWorkflowRuleId.Query.Load();
				}
				return _UpToWorkflowRuleByDeadlineWorkflowRuleId;
			}
			
            set
            {
                this.RemovePreSave("UpToWorkflowRuleByDeadlineWorkflowRuleId");
				
				bool changed = this._UpToWorkflowRuleByDeadlineWorkflowRuleId != value;

				if(value == null)
				{
                    this.DeadlineWorkflowRuleId = null;
					this._UpToWorkflowRuleByDeadlineWorkflowRuleId = null;
				}
				else
				{
                    this.DeadlineWorkflowRuleId = value.Id;
					this._UpToWorkflowRuleByDeadlineWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByDeadlineWorkflowRuleId", _UpToWorkflowRuleByDeadlineWorkflowRuleId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleByDeadlineWorkflowRuleId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the deadline workflow trigger by DeadlineWorkflowTriggerId.
		/// </summary>
		[XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByDeadlineWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByDeadlineWorkflowTriggerId == null && DeadlineWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByDeadlineWorkflowTriggerId", _UpToWorkflowTriggerByDeadlineWorkflowTriggerId);
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Query.Id == this.DeadlineWorkflowTriggerId);
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Query.Load();
				}
				return _UpToWorkflowTriggerByDeadlineWorkflowTriggerId;
			}
			
            set
            {
                this.RemovePreSave("UpToWorkflowTriggerByDeadlineWorkflowTriggerId");
				
				bool changed = this._UpToWorkflowTriggerByDeadlineWorkflowTriggerId != value;

				if(value == null)
				{
                    this.DeadlineWorkflowTriggerId = null;
					this._UpToWorkflowTriggerByDeadlineWorkflowTriggerId = null;
				}
				else
				{
                    this.DeadlineWorkflowTriggerId = value.Id;
					this._UpToWorkflowTriggerByDeadlineWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByDeadlineWorkflowTriggerId", _UpToWorkflowTriggerByDeadlineWorkflowTriggerId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByDeadlineWorkflowTriggerId");
				}
			}
		}

		/// <summary>
		/// Lazily loads the arrival workflow trigger by ArrivalWorkflowTriggerId.
		/// </summary>
		[XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByArrivalWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByArrivalWorkflowTriggerId == null && ArrivalWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByArrivalWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByArrivalWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByArrivalWorkflowTriggerId", _UpToWorkflowTriggerByArrivalWorkflowTriggerId);
					_UpToWorkflowTriggerByArrivalWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByArrivalWorkflowTriggerId.Query.Id == this.ArrivalWorkflowTriggerId);
					_UpToWorkflowTriggerByArrivalWorkflowTriggerId.Query.Load();
				}
				return _UpToWorkflowTriggerByArrivalWorkflowTriggerId;
			}
			
            set
            {
                this.RemovePreSave("UpToWorkflowTriggerByArrivalWorkflowTriggerId");
				
				bool changed = this._UpToWorkflowTriggerByArrivalWorkflowTriggerId != value;

				if(value == null)
				{
                    this.ArrivalWorkflowTriggerId = null;
					this._UpToWorkflowTriggerByArrivalWorkflowTriggerId = null;
				}
				else
				{
                    this.ArrivalWorkflowTriggerId = value.Id;
					this._UpToWorkflowTriggerByArrivalWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByArrivalWorkflowTriggerId", _UpToWorkflowTriggerByArrivalWorkflowTriggerId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByArrivalWorkflowTriggerId");
				}
			}
		}
		#endregion
		
		#region Private Methods, Queries, Enums, and Collections

		/// <summary>
		/// Describes the four child collections for hierarchical binding, each with a blank
		/// prototype entity of its element type. The name strings must match the collection
		/// property names exactly.
		/// </summary>
		protected override List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<EntitySpaces.Core.esPropertyDescriptor> properties = new List<EntitySpaces.Core.esPropertyDescriptor>();

            properties.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId", typeof(ApprovalProcessMemberFieldPermissionCollection), new ApprovalProcessMemberFieldPermission()));
            properties.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessStepCollectionByApprovalProcessMemberId", typeof(ApprovalProcessStepCollection), new ApprovalProcessStep()));
            properties.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "WorkflowActionCollectionByApprovalProcessMemberId", typeof(WorkflowActionCollection), new WorkflowAction()));
            properties.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "WorkflowTriggerCollectionByApprovalProcessMemberId", typeof(WorkflowTriggerCollection), new WorkflowTrigger()));

			return properties;
		}

		/// <summary>
		/// Runs before a save. For a row that is not being deleted, it copies the Id of every
		/// cached parent into the matching foreign key column, so parents created in the same unit
		/// of work supply their generated keys. Parents that were never read or assigned are
		/// skipped.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null)
			{
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
			}
			if(!this.es.IsDeleted && this._UpToGroupByGroupId != null)
			{
				// This assignment runs the GroupId override and changes Type to Group.
				this.GroupId = this._UpToGroupByGroupId.Id;
			}
			if(!this.es.IsDeleted && this._UpToMessageTemplateByArrivalMessageTemplateId != null)
			{
				this.ArrivalMessageTemplateId = this._UpToMessageTemplateByArrivalMessageTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToMessageTemplateByDeadlineMessageTemplateId != null)
			{
				this.DeadlineMessageTemplateId = this._UpToMessageTemplateByDeadlineMessageTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId != null)
			{
				this.ApprovalSignatureDefinitionSignatureId = this._UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				// This runs the UserId override. When both a user and a group parent are cached,
				// it runs after the group step above, so the member ends up typed User with
				// GroupId cleared.
				this.UserId = this._UpToUserByUserId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowActionByDeadlineWorkflowActionId != null)
			{
				this.DeadlineWorkflowActionId = this._UpToWorkflowActionByDeadlineWorkflowActionId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowActionByArrivalWorkflowActionId != null)
			{
				this.ArrivalWorkflowActionId = this._UpToWorkflowActionByArrivalWorkflowActionId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowRuleByArrivalWorkflowRuleId != null)
			{
				this.ArrivalWorkflowRuleId = this._UpToWorkflowRuleByArrivalWorkflowRuleId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowRuleByDeadlineWorkflowRuleId != null)
			{
				this.DeadlineWorkflowRuleId = this._UpToWorkflowRuleByDeadlineWorkflowRuleId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowTriggerByDeadlineWorkflowTriggerId != null)
			{
				this.DeadlineWorkflowTriggerId = this._UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowTriggerByArrivalWorkflowTriggerId != null)
			{
				this.ArrivalWorkflowTriggerId = this._UpToWorkflowTriggerByArrivalWorkflowTriggerId.Id;
			}
		}
		
		/// <summary>
		/// Runs after a save. It writes this member's Id into every newly added row of each child
		/// collection that has been loaded, so children created alongside a new member get its key.
		/// Rows that already existed are left alone.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(this._ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId != null)
			{
				foreach(ApprovalProcessMemberFieldPermission obj in this._ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessMemberId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessStepCollectionByApprovalProcessMemberId != null)
			{
				foreach(ApprovalProcessStep obj in this._ApprovalProcessStepCollectionByApprovalProcessMemberId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessMemberId = this.Id;
					}
				}
			}
			if(this._WorkflowActionCollectionByApprovalProcessMemberId != null)
			{
				foreach(WorkflowAction obj in this._WorkflowActionCollectionByApprovalProcessMemberId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessMemberId = this.Id;
					}
				}
			}
			if(this._WorkflowTriggerCollectionByApprovalProcessMemberId != null)
			{
				foreach(WorkflowTrigger obj in this._WorkflowTriggerCollectionByApprovalProcessMemberId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessMemberId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// There are no one-to-one relations to key after save.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#region Protected Internals

		/// <summary>
		/// Creates an empty entity. Call AddNew before saving it as a new row, as the Handle
		/// methods do for the other entity types.
		/// </summary>
		public ApprovalProcessMember()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, so the entity reads its values from that row.
		/// </summary>
		public ApprovalProcessMember(DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Supplies the column and table metadata that the base class uses to build queries and the
		/// SQL source name.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return ApprovalProcessMemberMetadata.Meta();
			}
		}
		
		/// <summary>
		/// Shares the query field with the Query property, so both return the same lazily created
		/// and initialised object.
		/// </summary>
		override protected esApprovalProcessMemberQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ApprovalProcessMemberQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		#endregion
		
				
		/// <summary>
		/// Lazily created query shared by all the Load methods on this instance. Conditions added
		/// to it stay on it until QueryReset runs or Load(query) replaces it.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ApprovalProcessMemberQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ApprovalProcessMemberQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		
		
		/// <summary>
		/// The next access to Query builds a fresh query without the earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		
		/// <summary>
		/// Replaces the shared query with the caller's, initialises it for this entity and loads
		/// it. Later reads of Query return this same object.
		/// </summary>
		public bool Load(ApprovalProcessMemberQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
				
		/// <summary>
		/// Backing field for Query and GetDynamicQuery. Null means no query has been built yet.
		/// </summary>
		private ApprovalProcessMemberQuery query;

        #endregion
	}
}
