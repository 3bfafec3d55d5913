/*
 * Adds business logic to the generated workflow-rule entity: name and description trimmed to
 * column length, deep copy of a rule with its trigger and action links, cascade removal of
 * triggers and actions along with the rules they leave incomplete, and helpers that read typed
 * values from the string parameter dictionary. A rule reaches triggers and actions only through
 * WorkflowRuleTrigger and WorkflowRuleAction link rows, and it names one trigger link as its
 * primary. Copy and delete code must therefore write or clear that reference in a set order. Child
 * collections and parent references load lazily into private fields, and the save hooks then copy
 * keys between this row and those objects.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
	using ResourceFiles;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Xml;
	using System.Xml.Serialization;
	using EntitySpaces.Core;
	using EntitySpaces.Interfaces;

	/// <summary>
	/// EntitySpaces entity for one workflow rule row. It inherits the column properties from
	/// esWorkflowRule and caches related rows in the private fields declared at the end of the
	/// class.
	/// </summary>
	[Serializable]
	public class WorkflowRule : esWorkflowRule
	{
        public const string IdGlobal = "IdGlobal";

        /// <summary>
        /// Parameters to tell a workflow rule which object is under evaluation for a trigger, and which object will be acted upon.
        /// </summary>
        public const string paramCatalogId = "CatalogId";
        /// <summary>
        /// These and the following param constants are the keys of the Dictionary&lt;string,
        /// string&gt; read by the Get...FromParameters helpers below. Some key strings carry a
        /// "param" prefix and others do not, so always look keys up through the constants and never
        /// retype the text.
        /// </summary>
        public const string paramDocTypeId = "DocTypeId";
        public const string paramApprovalProcessId = "ApprovalProcessId";
        public const string paramApprovalProcessStepId = "ApprovalProcessStepId";
        public const string paramApprovalProcessStageChangeType = "ApprovalProcessStageChangeType";
        public const string paramApprovalProcessSourceMemberId = "ApprovalProcessSourceMemberId";
        public const string paramApprovalProcessMemberId = "ApprovalProcessMemberId";
        /// <summary>
        /// From this key down to paramApprovalProcessStepUserId, the stored string is identical to
        /// the constant's own name.
        /// </summary>
        public const string paramApprovalProcessNote = "paramApprovalProcessNote";
        public const string paramApprovalProcessDate = "paramApprovalProcessDate";
        public const string paramApprovalProcessTime = "paramApprovalProcessTime";
        public const string paramApprovalProcessPriority = "paramApprovalProcessPriority";
        public const string paramApprovalProcessAssignerId = "paramApprovalProcessAssignerId";
        public const string paramApprovalProcessStepUserId = "paramApprovalProcessStepUserId";
        public const string paramWorkQueueDocumentUserId = "WorkQueueDocumentUserId";
        public const string paramWorkQueueDocumentGroupId = "WorkQueueDocumentGroupId";
        public const string paramCaptureSource = "CaptureSource";
        public const string paramCaptureFormat = "CaptureFormat";
        public const string paramDocTypeFieldsUpdated = "paramDocTypeFieldsUpdated";
        public const string paramApprovalProcesses = "ApprovalProcesses";
        public const string paramApprovalProcessesUpdated = "paramApprovalProcessesUpdated";
        public const string paramDocTypeFieldValues = "DocTypeFieldValues";
        public const string paramOriginalDocTypeFieldValues = "OriginalDocTypeFieldValues";
        public const string paramPacketTemplateId = "paramPacketTemplateId";
        public const string paramPacketTemplateKeyFieldValue = "paramPacketTemplateKeyFieldValue";

        /// <summary>
        /// Read by GetActingUserFromParameters; the value must be a Guid string for a user to be
        /// loaded.
        /// </summary>
        public const string paramUserId = "UserId";

        public const string paramFilePath = "FilePath";

        public const string paramClickId = "ClickId";

        /// <summary>
        /// Session params for tracking user context whilst managing workflow rules
        /// </summary>
        public const string SessionTriggerType = "SessionTriggerType";
        public const string SessionActionType = "SessionActionType";
        public const string SessionTriggerSubType = "SessionTriggerSubType";
        public const string SessionCatalog = "SessionCatalog";
        public const string SessionDocType = "SessionDocType";
        public const string SessionPrevType = "SessionPrevType";
        public const string SessionRulePageNo = "SessionRulePageNo";
        public const string SessionHidePreBuilt = "SessionHidePreBuilt";

        #region EntitySpaces Property Override

        /// <summary>
        /// Overrides the generated Name so that over-long input is cut to fit instead of being
        /// passed through whole. Reads go straight to the base value.
        /// </summary>
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // The limit is fetched on every assignment. The value must not be null, because
                // its Length is read before anything else.
                int nameLength = Common.GetColumnMaxLength(this, "Name");

                if (value.Length > nameLength)
                {
                    // Keeps the leading characters. With a column limit of 50, a 60-character name
                    // keeps characters 0 to 49.
                    value = value.Substring(0, nameLength);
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
                // Same trimming rule as Name, applied to the Description column's own limit; a
                // null value is not accepted here either.
                int descLength = Common.GetColumnMaxLength(this, "Description");

                if (value.Length > descLength)
                {
                    value = value.Substring(0, descLength);
                }

                base.Description = value;
            }
        }

        #endregion

        #region Business methods

        /// <summary>
        /// Copies a rule, its trigger links and its action links into a new rule under
        /// newDocTypeId. With isUICopy the copy reuses the source triggers and gets a localized
        /// prefix. Otherwise objectMap must already map source ids (doc-type triggers, approval
        /// processes, groups, members) to ids of copies made earlier, so that copied triggers and
        /// schedules point at the copies. Any id looked up with an indexer must be present, or
        /// KeyNotFoundException is thrown partway through, after earlier rows have already been
        /// saved.
        /// </summary>
        public static void CreateNewFromExisting(WorkflowRule fromWr, Guid? newDocTypeId, ref Dictionary<Guid, Guid> objectMap, bool isUICopy)
        {
            // Create the new workflow rule
            string newRuleName = fromWr.Name;

            if (isUICopy)
            {
                // The prefix is prepended before trimming, so on a long name the prefix survives
                // and the tail of the original name is what gets lost.
                newRuleName = LocalizedResources.SR_CopyOfSpace + newRuleName;
            }

            // Trimmed here to the same column limit that the Name setter also applies when the
            // value is assigned.
            long maxNameLength = Common.GetColumnMaxLength(fromWr, "Name");

            if (newRuleName.Length > maxNameLength)
            {
                newRuleName = newRuleName.Substring(0, (int)maxNameLength);
            }

            WorkflowRule newWr = new WorkflowRule();

            // AddNew puts the new object into the added state, so its first Save inserts a row.
            newWr.AddNew();
            newWr.Description = fromWr.Description;

            // Only a non-UI copy inherits the edit lock. A UI copy keeps a new row's default. The
            // source value must be non-null, because .Value is read.
            if (!isUICopy)
            {
                newWr.DisableUIEdit = fromWr.DisableUIEdit.Value;
            }

            // This may be null. The copy then has no doc type, whatever the source had.
            newWr.DocTypeId = newDocTypeId;
            // Enabled and HideFromDocTypeScope must be non-null on the source, because .Value
            // throws otherwise.
            newWr.Enabled = fromWr.Enabled.Value;
            newWr.HideFromDocTypeScope = fromWr.HideFromDocTypeScope.Value;
            newWr.Name = newRuleName;
            newWr.TriggerBoolean = fromWr.TriggerBoolean;
            // This first save must come before the trigger loop, which reads newWr.Id.Value to
            // link each new trigger row to the copy.
            newWr.Save();

            // Create triggers
            Dictionary<Guid, Guid> wrTriggerMap = new Dictionary<Guid, Guid>();

            // Builds one new link row per source trigger link and records in wrTriggerMap which
            // new link row stands for which old one.
            foreach (WorkflowRuleTrigger wrTrigger in fromWr.WorkflowRuleTriggerCollectionByWorkflowRuleId)
            {
                WorkflowRuleTrigger newWrTrigger = new WorkflowRuleTrigger();

                newWrTrigger.AddNew();
                newWrTrigger.WorkflowRuleId = newWr.Id.Value;

                if (isUICopy)
                {
                    // A UI copy links the very same WorkflowTrigger, so the original and the copy
                    // share trigger definitions.
                    newWrTrigger.WorkflowTriggerId = wrTrigger.WorkflowTriggerId;
                }
                else
                {
                    // A trigger bound to both a catalog and a doc type is treated as owned by the
                    // copied doc type, so its copy is looked up in objectMap. Catalog-only
                    // triggers and triggers with no catalog are shared unchanged.
                    if (wrTrigger.UpToWorkflowTriggerByWorkflowTriggerId.CatalogId.HasValue)
                    {
                        if (wrTrigger.UpToWorkflowTriggerByWorkflowTriggerId.DocTypeId.HasValue)
                        {
                            newWrTrigger.WorkflowTriggerId = objectMap[wrTrigger.WorkflowTriggerId.Value];
                        }
                        else
                        {
                            newWrTrigger.WorkflowTriggerId = wrTrigger.WorkflowTriggerId.Value;
                        }
                    }
                    else
                    {
                        newWrTrigger.WorkflowTriggerId = wrTrigger.WorkflowTriggerId.Value;
                    }
                }

                newWrTrigger.Save();

                // The map key is the old link row id and the value the new one. The new Id is read
                // after Save so that the stored key is recorded.
                wrTriggerMap.Add(wrTrigger.Id.Value, newWrTrigger.Id.Value);
            }

            // The source must have a primary trigger link, and that link must be one of its own
            // links. Otherwise .Value or the map lookup throws after the triggers are already
            // saved.
            newWr.PrimaryWorkflowRuleTriggerId = wrTriggerMap[fromWr.PrimaryWorkflowRuleTriggerId.Value];

            // Create actions
            foreach (WorkflowRuleAction wrAction in fromWr.WorkflowRuleActionCollectionByWorkflowRuleId)
            {
                // The action row is added through the copy's child collection. ApplyPostSaveKeys
                // fills in WorkflowRuleId on added rows, so the loop never sets it.
                WorkflowRuleAction newWrAction = newWr.WorkflowRuleActionCollectionByWorkflowRuleId.AddNew();

                // An action with a copy in objectMap is swapped for that copy. Any other action is
                // shared with the source rule.
                if (objectMap.ContainsKey(wrAction.WorkflowActionId.Value))
                {
                    newWrAction.WorkflowActionId = objectMap[wrAction.WorkflowActionId.Value];
                }
                else
                {
                    newWrAction.WorkflowActionId = wrAction.WorkflowActionId.Value;
                }

                // ItemOrder is copied as is, so the copy's actions run in the same relative order.
                newWrAction.ItemOrder = wrAction.ItemOrder;
            }

            // The second save stores PrimaryWorkflowRuleTriggerId and, through the action
            // collection registered with SetPostSave when it was first read, the new action rows.
            newWr.Save();

            // Copy any schedules or stage actions to point to the new rule
            // - Except for UI copy wich should maintain proper schedule references
            if (!isUICopy)
            {
                // Each approval process whose deadline rule is the source is found in objectMap,
                // and its copy is repointed to the new rule. The original process stays on the
                // source rule. A mapped copy that no longer loads is skipped silently.
                foreach (ApprovalProcess approvalProcess in fromWr.ApprovalProcessCollectionByDeadlineWorkflowRuleId)
                {
                    ApprovalProcess apvPrcs = new ApprovalProcess();

                    if (apvPrcs.LoadByPrimaryKey(objectMap[approvalProcess.Id.Value]))
                    {
                        apvPrcs.DeadlineWorkflowRuleId = newWr.Id.Value;
                        apvPrcs.Save();
                    }
                }

                // Same remapping for the auto-start rule of approval processes.
                foreach (ApprovalProcess approvalProcess in fromWr.ApprovalProcessCollectionByAutoStartWorkflowRuleId)
                {
                    ApprovalProcess apvPrcs = new ApprovalProcess();

                    if (apvPrcs.LoadByPrimaryKey(objectMap[approvalProcess.Id.Value]))
                    {
                        apvPrcs.AutoStartWorkflowRuleId = newWr.Id.Value;
                        apvPrcs.Save();
                    }
                }

                // Same remapping for approval process groups that auto-start from the source rule.
                foreach (ApprovalProcessGroup apvPrcsGrp in fromWr.ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId)
                {
                    ApprovalProcessGroup apvPrcsGrpSched = new ApprovalProcessGroup();

                    if (apvPrcsGrpSched.LoadByPrimaryKey(objectMap[apvPrcsGrp.Id.Value]))
                    {
                        apvPrcsGrpSched.AutoStartWorkflowRuleId = newWr.Id.Value;
                        apvPrcsGrpSched.Save();
                    }
                }

                // Same remapping for the deadline rule of approval process members.
                foreach (ApprovalProcessMember approvalProcessMember in fromWr.ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId)
                {
                    ApprovalProcessMember apvPrcsMbr = new ApprovalProcessMember();

                    if (apvPrcsMbr.LoadByPrimaryKey(objectMap[approvalProcessMember.Id.Value]))
                    {
                        apvPrcsMbr.DeadlineWorkflowRuleId = newWr.Id.Value;
                        apvPrcsMbr.Save();
                    }
                }

                // Same remapping for the arrival rule of approval process members.
                foreach (ApprovalProcessMember approvalProcessMember in fromWr.ApprovalProcessMemberCollectionByArrivalWorkflowRuleId)
                {
                    ApprovalProcessMember apvPrcsMbr = new ApprovalProcessMember();

                    if (apvPrcsMbr.LoadByPrimaryKey(objectMap[approvalProcessMember.Id.Value]))
                    {
                        apvPrcsMbr.ArrivalWorkflowRuleId = newWr.Id.Value;
                        apvPrcsMbr.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh dictionary on every read, so callers may change it freely. Month is
        /// 365.25 / 12 = 30.4375 days and Quarter is 365.25 / 4 = 91.3125 days. The minute-based
        /// types have no entry, so ProcessIntervalTypesInDays[ProcessIntervalType.Hour] throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<ProcessIntervalType, decimal> ProcessIntervalTypesInDays
        {
            get
            {
                Dictionary<ProcessIntervalType, decimal> days;

                days = new Dictionary<ProcessIntervalType, decimal>();
                days.Add(ProcessIntervalType.Day, 1);
                days.Add(ProcessIntervalType.Week, 7);
                days.Add(ProcessIntervalType.Month, (decimal)30.4375);
                days.Add(ProcessIntervalType.Quarter, (decimal)91.3125);
                days.Add(ProcessIntervalType.Year, (decimal)365.25);

                return days;
            }
        }

        /// <summary>
        /// Also rebuilt on each read. It covers only Minute through Hour, the complement of
        /// ProcessIntervalTypesInDays, so each ProcessIntervalType is in exactly one of the two
        /// tables.
        /// </summary>
        public static Dictionary<ProcessIntervalType, int> ProcessIntervalTypesInMinutes
        {
            get
            {
                Dictionary<ProcessIntervalType, int> minutes;

                minutes = new Dictionary<ProcessIntervalType, int>();
                minutes.Add(ProcessIntervalType.Minute, 1);
                minutes.Add(ProcessIntervalType.FiveMinutes, 5);
                minutes.Add(ProcessIntervalType.QuarterHour, 15);
                minutes.Add(ProcessIntervalType.HalfHour, 30);
                minutes.Add(ProcessIntervalType.Hour, 60);

                return minutes;
            }
        }

        /// <summary>
        /// Day-based lengths for age intervals, using the same 30.4375 and 91.3125 averages. None
        /// maps to 0. Minute and Hour are absent and throw KeyNotFoundException when indexed.
        /// </summary>
        public static Dictionary<AgeIntervalType, decimal> AgeIntervalTypeInDays
        {
            get
            {
                Dictionary<AgeIntervalType, decimal> days;

                days = new Dictionary<AgeIntervalType, decimal>();
                days.Add(AgeIntervalType.None, 0);
                days.Add(AgeIntervalType.Day, 1);
                days.Add(AgeIntervalType.Week, 7);
                days.Add(AgeIntervalType.Month, (decimal)30.4375);
                days.Add(AgeIntervalType.Quarter, (decimal)91.3125);
                days.Add(AgeIntervalType.Year, (decimal)365.25);

                return days;
            }
        }

        /// <summary>
        /// Minutes in each age interval type
        /// </summary>
        public static Dictionary<AgeIntervalType, int> AgeIntervalTypeInMinutes
        {
            get
            {
                Dictionary<AgeIntervalType, int> minutes;

                // Every value from Day up is the day table times 1440 minutes. Week is 7 × 1440 =
                // 10080, and Year is 365.25 × 1440 = 525960.
                minutes = new Dictionary<AgeIntervalType, int>();
                minutes.Add(AgeIntervalType.None, 0);
                minutes.Add(AgeIntervalType.Minute, 1);
                minutes.Add(AgeIntervalType.Hour, 60);
                minutes.Add(AgeIntervalType.Day, 1440);
                minutes.Add(AgeIntervalType.Week, 10080);
                // 30.4375 × 1440 = 43200 + 630 = 43830, and the Quarter value that follows is
                // 91.3125 × 1440 = 131040 + 450 = 131490.
                minutes.Add(AgeIntervalType.Month, 43830);
                minutes.Add(AgeIntervalType.Quarter, 131490);
                minutes.Add(AgeIntervalType.Year, 525960);

                return minutes;
            }
        }
        
        /// <summary>
        /// Deletes the given triggers and actions, plus the triggers and actions behind the given
        /// user and group rows. The work runs in four passes, in this order: collect ids, delete
        /// rule link rows, delete rules left incomplete, then delete the triggers and actions
        /// themselves. A later pass would hit foreign keys that an earlier pass removes. The user
        /// and group collections themselves are never deleted here. Each collection argument must
        /// be non-null, because its Count is read.
        /// </summary>
        public static void RemoveAssociatedRecords(WorkflowTriggerCollection triggers, WorkflowActionCollection actions, WorkflowTriggerUserCollection triggerUsers, WorkflowTriggerGroupCollection triggerGroups, WorkflowActionUserCollection actionUsers, WorkflowActionGroupCollection actionGroups)
        {
            List<Guid> wrTriggerIds = new List<Guid>();  // Need to make sure no primary-key dependencies prevent deletes, so we'll capture these before deleting the triggers
            List<Guid> wrIds = new List<Guid>(); // Triggers that need deleting
            List<Guid> wrActionIds = new List<Guid>(); // Need to make sure no primary-key dependencies prevent deletes, so we'll capture these before deleting the actions
            List<Guid> isWrIds = new List<Guid>(); // Actions that need deleting

            if (triggers.Count > 0)
            {
                foreach (WorkflowTrigger trigger in triggers)
                {
                    // Trigger ids are added here without a duplicate check. A repeated id loads
                    // nothing on its second pass through the delete loop and is skipped.
                    wrIds.Add(trigger.Id.Value);

                    // Collects every rule link row that uses this trigger, because those rows must
                    // be gone before the trigger row can be deleted.
                    if (trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0)
                    {
                        foreach (WorkflowRuleTrigger wrt in trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId)
                        {
                            if (!wrTriggerIds.Contains(wrt.Id.Value))
                            {
                                wrTriggerIds.Add(wrt.Id.Value);
                            }
                        }
                    }
                }
            }

            if (triggerUsers.Count > 0)
            {
                // A trigger user row pulls in its whole parent trigger, so passing only user rows
                // still deletes the trigger they belong to.
                foreach (WorkflowTriggerUser user in triggerUsers)
                {
                    if (!wrIds.Contains(user.WorkflowTriggerId.Value))
                    {
                        wrIds.Add(user.WorkflowTriggerId.Value);
                    }

                    if (user.UpToWorkflowTriggerByWorkflowTriggerId.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0)
                    {
                        foreach (WorkflowRuleTrigger wrt in user.UpToWorkflowTriggerByWorkflowTriggerId.WorkflowRuleTriggerCollectionByWorkflowTriggerId)
                        {
                            if (!wrTriggerIds.Contains(wrt.Id.Value))
                            {
                                wrTriggerIds.Add(wrt.Id.Value);
                            }
                        }
                    }
                }
            }

            if (triggerGroups.Count > 0)
            {
                // Same collection as for trigger users, starting from trigger group rows.
                foreach (WorkflowTriggerGroup group in triggerGroups)
                {
                    if (!wrIds.Contains(group.WorkflowTriggerId.Value))
                    {
                        wrIds.Add(group.WorkflowTriggerId.Value);
                    }

                    if (group.UpToWorkflowTriggerByWorkflowTriggerId.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0)
                    {
                        foreach (WorkflowRuleTrigger wrt in group.UpToWorkflowTriggerByWorkflowTriggerId.WorkflowRuleTriggerCollectionByWorkflowTriggerId)
                        {
                            if (!wrTriggerIds.Contains(wrt.Id.Value))
                            {
                                wrTriggerIds.Add(wrt.Id.Value);
                            }
                        }
                    }
                }
            }

            if (actions.Count > 0)
            {
                // Action side of the same collection: action ids go into isWrIds and their rule
                // link rows into wrActionIds.
                foreach (WorkflowAction action in actions)
                {
                    isWrIds.Add(action.Id.Value);

                    if (action.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0)
                    {
                        foreach (WorkflowRuleAction isWr in action.WorkflowRuleActionCollectionByWorkflowActionId)
                        {
                            if (!wrActionIds.Contains(isWr.Id.Value))
                            {
                                wrActionIds.Add(isWr.Id.Value);
                            }
                        }
                    }
                }
            }

            if (actionUsers.Count > 0)
            {
                // An action user row pulls in its parent action and that action's rule link rows.
                foreach (WorkflowActionUser user in actionUsers)
                {
                    if (!isWrIds.Contains(user.WorkflowActionId.Value))
                    {
                        isWrIds.Add(user.WorkflowActionId.Value);
                    }

                    if (user.UpToWorkflowActionByWorkflowActionId.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0)
                    {
                        foreach (WorkflowRuleAction isWr in user.UpToWorkflowActionByWorkflowActionId.WorkflowRuleActionCollectionByWorkflowActionId)
                        {
                            if (!wrActionIds.Contains(isWr.Id.Value))
                            {
                                wrActionIds.Add(isWr.Id.Value);
                            }
                        }
                    }
                }
            }

            if (actionGroups.Count > 0)
            {
                // Same for action group rows.
                foreach (WorkflowActionGroup group in actionGroups)
                {
                    if (!isWrIds.Contains(group.WorkflowActionId.Value))
                    {
                        isWrIds.Add(group.WorkflowActionId.Value);
                    }

                    if (group.UpToWorkflowActionByWorkflowActionId.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0)
                    {
                        foreach (WorkflowRuleAction isWr in group.UpToWorkflowActionByWorkflowActionId.WorkflowRuleActionCollectionByWorkflowActionId)
                        {
                            if (!wrActionIds.Contains(isWr.Id.Value))
                            {
                                wrActionIds.Add(isWr.Id.Value);
                            }
                        }
                    }
                }
            }

            // Delete workflow rule triggers and actions

            List<Guid> wrIdsForCheck = new List<Guid>();

            // wrIdsForCheck gathers every rule that loses a link row, so that the orphan pass
            // below can decide whether that rule survives.
            foreach (Guid wrTriggerId in wrTriggerIds)
            {
                WorkflowRuleTrigger wrTrigger = new WorkflowRuleTrigger();

                if (wrTrigger.LoadByPrimaryKey(wrTriggerId))
                {
                    // The primary-trigger check runs only for the first link row of each rule met
                    // in this loop, when the rule is added to wrIdsForCheck.
                    if (!wrIdsForCheck.Contains(wrTrigger.WorkflowRuleId.Value))
                    {
                        wrIdsForCheck.Add(wrTrigger.WorkflowRuleId.Value);

                        if (wrTrigger.UpToWorkflowRuleByWorkflowRuleId.PrimaryWorkflowRuleTriggerId.HasValue)
                        {
                            // If this link row is the rule's primary trigger, the reference is
                            // cleared and the rule saved first, because the rule row holds the
                            // link row's key.
                            if (wrTrigger.UpToWorkflowRuleByWorkflowRuleId.PrimaryWorkflowRuleTriggerId.Value == wrTrigger.Id.Value)
                            {
                                wrTrigger.UpToWorkflowRuleByWorkflowRuleId.PrimaryWorkflowRuleTriggerId = null;
                                wrTrigger.UpToWorkflowRuleByWorkflowRuleId.Save();
                            }
                        }
                    }

                    // The row is deleted only if it still loads, so an id already removed is
                    // passed over.
                    wrTrigger.MarkAsDeleted();
                    wrTrigger.Save();
                }
            }

            foreach (Guid wrActionId in wrActionIds)
            {
                WorkflowRuleAction wrAction = new WorkflowRuleAction();

                // Action link rows carry no primary reference, so each one only records its rule
                // for checking and is deleted.
                if (wrAction.LoadByPrimaryKey(wrActionId))
                {
                    if (!wrIdsForCheck.Contains(wrAction.WorkflowRuleId.Value))
                    {
                        wrIdsForCheck.Add(wrAction.WorkflowRuleId.Value);
                    }

                    wrAction.MarkAsDeleted();
                    wrAction.Save();
                }
            }

            // Delete orphaned rules
            foreach (Guid id in wrIdsForCheck)
            {
                WorkflowRule wr = new WorkflowRule();

                // The rule is reloaded fresh here, so its collection counts query the rows left
                // after the deletes above.
                if (wr.LoadByPrimaryKey(id))
                {
                    // A rule is removed once it lacks any of three things: a trigger link, an
                    // action link or a primary trigger. Example: a rule with two trigger links and
                    // one action link loses that action link, so its action count is 0 and the
                    // rule is deleted.
                    if (wr.WorkflowRuleTriggerCollectionByWorkflowRuleId.Count == 0 ||
                        wr.WorkflowRuleActionCollectionByWorkflowRuleId.Count == 0 ||
                        !wr.PrimaryWorkflowRuleTriggerId.HasValue)
                    {
                        wr.MarkAsDeleted();
                        wr.Save();
                    }
                }
            }

            // Delete triggers and actions

            foreach (Guid wrTriggerId in wrIds)
            {
                // Trigger rows are deleted only now, after the link rows that referenced them are
                // gone.
                WorkflowTrigger wrTrigger = new WorkflowTrigger();

                if (wrTrigger.LoadByPrimaryKey(wrTriggerId))
                {
                    wrTrigger.MarkAsDeleted();
                    wrTrigger.Save();
                }
            }

            foreach (Guid isWrId in isWrIds)
            {
                // Action rows are deleted last, after their link rows and any rules they left
                // empty.
                WorkflowAction wrAction = new WorkflowAction();

                if (wrAction.LoadByPrimaryKey(isWrId))
                {
                    wrAction.MarkAsDeleted();
                    wrAction.Save();
                }
            }
        }

        #region Extensions to POCO

        /// <summary>
        /// Marks the rule as system-made for a doc type: locked against UI editing and enabled.
        /// Name and Description go through the trimming setters. Nothing is saved here.
        /// </summary>
        public void SetValuesForDocTypeAuto(string name, string description, Guid docTypeId)
        {
            this.DisableUIEdit = true;
            this.Enabled = true;
            this.Name = name;
            this.Description = description;
            this.DocTypeId = docTypeId;
        }

        /// <summary>
        /// Links a saved rule to one trigger and one action, and makes that trigger link primary.
        /// this, trigger and action must already have Ids, because .Value is read on each.
        /// </summary>
        public void AutoGenerateRuleComponentsForSingleTriggerSingleActionRules(WorkflowTrigger trigger, WorkflowAction action)
        {
            // Create a new trigger and action for this rule

            WorkflowRuleTrigger wrt = new WorkflowRuleTrigger();
            wrt.WorkflowRuleId = this.Id.Value;
            wrt.WorkflowTriggerId = trigger.Id.Value;
            // The link row is saved before its Id is read for PrimaryWorkflowRuleTriggerId below.
            wrt.Save();

            WorkflowRuleAction wra = new WorkflowRuleAction();
            wra.WorkflowRuleId = this.Id.Value;
            wra.WorkflowActionId = action.Id.Value;
            wra.Save();

            this.PrimaryWorkflowRuleTriggerId = wrt.Id.Value;
            // Saving the rule here stores the primary link. The two link rows were already saved
            // above.
            this.Save();
        }

        
        /// <summary>
        /// Resolves the object under evaluation to a loaded Document, or returns null when it
        /// cannot. Only Document and Packet are resolved. For any other ObjectType the method
        /// returns a new Document that was never loaded, not null.
        /// </summary>
        public static Document GetDocumentFromObjectToProcess(object objectToProcess, ObjectType objectType)
        {
            Document doc = new Document();

            switch (objectType)
            {
                case ObjectType.Document:
                    Guid docId;

                    try
                    {
                        // For documents the object must be the document id as a string. A
                        // non-string object, a null or text that is not a Guid throws inside the
                        // try and produces null.
                        docId = new Guid((string)objectToProcess);
                    }
                    catch
                    {
                        return null;
                    }

                    if (!doc.LoadByPrimaryKey(docId))
                    {
                        return null;
                    }

                    break;
                case ObjectType.Packet:
                    Packet pkt = null;

                    // For packets the object must be the Packet instance itself. Anything else,
                    // including an id string, gives null.
                    if (objectToProcess is Packet)
                    {
                        pkt = objectToProcess as Packet;
                    }

                    if (pkt == null)
                    {
                        return null;
                    }

                    // The packet is turned into its primary document, and that document's current
                    // major version must also load for the result to be non-null.
                    if (!doc.LoadPrimaryByPacket(pkt))
                    {
                        return null;
                    }

                    if (!doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value))
                    {
                        return null;
                    }

                    break;
            }

            return doc;
        }

        /// <summary>
        /// Returns the step id, or Guid.Empty when the key is absent or its value is not a Guid
        /// string, so callers cannot tell a missing id from a malformed one. parameters must be
        /// non-null.
        /// </summary>
        public static Guid GetApprovalProcessStepIdFromParameters(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessStepId))
            {
                try
                {
                    // Any format the Guid(string) constructor accepts is taken, such as braces or
                    // plain hyphenated hex.
                    return new Guid(parameters[WorkflowRule.paramApprovalProcessStepId]);
                }
                catch { }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns the approval process name, or an empty string when the key is missing, the id
        /// does not parse or no process has that id. Every exception during lookup is swallowed.
        /// </summary>
        public static string GetApprovalProcessNameFromParameters(Dictionary<string, string> parameters)
        {
            string isName = "";

            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessId))
            {
                try
                {
                    Guid isId = new Guid((string)parameters[WorkflowRule.paramApprovalProcessId]);
                    ApprovalProcess isp = new ApprovalProcess();

                    if (isp.LoadByPrimaryKey(isId))
                    {
                        isName = isp.Name;
                    }
                }
                catch { }
            }

            return isName;
        }

        public static string GetApprovalProcessActionFromParameters(Dictionary<string, string> parameters)
        {
            string action = "";

            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessStageChangeType))
            {
                // The value is parsed as a StageChangeEvaluationType name. Enum.Parse here is
                // case-sensitive and also accepts numeric text.
                string val = (string)parameters[WorkflowRule.paramApprovalProcessStageChangeType];

                try
                {
                    // A number outside the six cases handled, or an unhandled member, matches no
                    // case and leaves the empty string. Example: "Approve" gives the localized
                    // approved text, and "approve" throws and also returns "".
                    switch ((WorkflowTrigger.TriggerType.StageChangeEvaluationType)Enum.Parse(typeof(WorkflowTrigger.TriggerType.StageChangeEvaluationType), val))
                    {
                        case WorkflowTrigger.TriggerType.StageChangeEvaluationType.NewArrivals:
                            action = LocalizedResources.SR_WorkflowRule_GetApprovalProcessActionFromParameters_AssignedToProcess;
                            break;
                        case WorkflowTrigger.TriggerType.StageChangeEvaluationType.Approve:
                            action = LocalizedResources.SR_WorkflowRule_GetApprovalProcessActionFromParameters_Approved;
                            break;
                        case WorkflowTrigger.TriggerType.StageChangeEvaluationType.Completions:
                            action = LocalizedResources.SR_WorkflowRule_GetApprovalProcessActionFromParameters_ProcessCompleted;
                            break;
                        case WorkflowTrigger.TriggerType.StageChangeEvaluationType.Reject:
                            action = LocalizedResources.SR_WorkflowRule_GetApprovalProcessActionFromParameters_Rejected;
                            break;
                        case WorkflowTrigger.TriggerType.StageChangeEvaluationType.RejectionCompletions:
                            action = LocalizedResources.SR_WorkflowRule_GetApprovalProcessActionFromParameters_RejectedFromProcess;
                            break;
                        case WorkflowTrigger.TriggerType.StageChangeEvaluationType.AdminRemoval:
                            action = LocalizedResources.SR_WorkflowRule_GetApprovalProcessActionFromParameters_RemovedFromProcess;
                            break;
                    }
                }
                catch { return action; }
            }

            return action;
        }

        /// <summary>
        /// Date, time, note and priority are passed through as raw strings with no parsing. A
        /// missing key gives "", and a key present with a null value gives null.
        /// </summary>
        public static string GetApprovalProcessDateFromParameters(Dictionary<string, string> parameters)
        {
            string isPrcsDate = "";

            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessDate))
            {
                isPrcsDate = (string)parameters[WorkflowRule.paramApprovalProcessDate];
            }

            return isPrcsDate;
        }

        /// <summary>
        /// Same raw pass-through for the time parameter.
        /// </summary>
        public static string GetApprovalProcessTimeFromParameters(Dictionary<string, string> parameters)
        {
            string isPrcsTime = "";

            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessTime))
            {
                isPrcsTime = (string)parameters[WorkflowRule.paramApprovalProcessTime];
            }

            return isPrcsTime;
        }

        /// <summary>
        /// Same raw pass-through for the note parameter.
        /// </summary>
        public static string GetApprovalProcessNoteFromParameters(Dictionary<string, string> parameters)
        {
            string isPrcsNote = "";

            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessNote))
            {
                isPrcsNote = (string)parameters[WorkflowRule.paramApprovalProcessNote];
            }

            return isPrcsNote;
        }

        /// <summary>
        /// Same raw pass-through for the priority parameter.
        /// </summary>
        public static string GetApprovalProcessPriorityFromParameters(Dictionary<string, string> parameters)
        {
            string isPrcsPriority = "";

            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessPriority))
            {
                isPrcsPriority = (string)parameters[WorkflowRule.paramApprovalProcessPriority];
            }

            return isPrcsPriority;
        }

        /// <summary>
        /// Always returns a User object, loaded only when an assigner is found, so a non-null
        /// result does not mean a user was found. The assigning user of the process's first step
        /// for docId wins. The assigner id parameter is tried only when no first step loads.
        /// </summary>
        public static User GetApprovalProcessAssignerFromParametersAndDocument(Dictionary<string, string> parameters, Guid docId)
        {
            User isAsgn = new User();

            if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessId))
            {
                try
                {
                    Guid isId = new Guid((string)parameters[WorkflowRule.paramApprovalProcessId]);
                    ApprovalProcessStep ips = new ApprovalProcessStep();

                    if (ips.LoadFirstStepInProcess(isId, docId))
                    {
                        // A first step that loads but has no AssigningUserId ends the search here,
                        // without falling back to the assigner parameter.
                        if (ips.AssigningUserId.HasValue)
                        {
                            isAsgn.LoadByPrimaryKey(ips.AssigningUserId.Value);
                        }
                    }
                    else if (parameters.ContainsKey(WorkflowRule.paramApprovalProcessAssignerId))
                    {
                        // The fallback id must be a Guid string. A bad value throws, the catch
                        // swallows it and the User is returned unloaded.
                        Guid asgnId = new Guid((string)parameters[WorkflowRule.paramApprovalProcessAssignerId]);
                        isAsgn.LoadByPrimaryKey(asgnId);
                    }
                }
                catch { }
            }

            return isAsgn;
        }

        /// <summary>
        /// Like the assigner helper, this returns a User object that is loaded only when UserId is
        /// present, parses as a Guid and matches a row. Otherwise it is returned unloaded.
        /// </summary>
        public static User GetActingUserFromParameters(Dictionary<string, string> parameters)
        {
            User user = new User();

            if (parameters.ContainsKey(WorkflowRule.paramUserId))
            {
                try
                {
                    Guid userId = new Guid((string)parameters[WorkflowRule.paramUserId]);

                    user.LoadByPrimaryKey(userId);
                }
                catch { }
            }

            return user;
        }
        #endregion

        /// <summary>
        /// Levels at which a rule can apply. Any comes first, so it is the default value of the
        /// type.
        /// </summary>
        public enum ScopeType
        {
            Any,
            Global,
            Catalog,
            DocType
        }

        /// <summary>
        /// Kinds of object a rule can evaluate. GetDocumentFromObjectToProcess resolves only
        /// Document and Packet.
        /// </summary>
        public enum ObjectType
        {
            Any,
            Document,
            PostScanDocument,
            Packet,
            Integer,
            Boolean,
            Report,
        }

        /// <summary>
        /// Ways a doc-type field value can be compared. The PlusOffset members pair a date
        /// comparison with an offset from the current date.
        /// </summary>
        public enum DocTypeFieldValueType
        {
            TextEquals,
            NumericRange,
            DateLessThanOrEqualToCurrent,
            DateLessThanOrEqualToCurrentPlusOffset,
            DateEqualToCurrent,
            DateGreaterThanOrEqualToCurrent,
            DateGreaterThanOrEqualToCurrentPlusOffset
        }

        /// <summary>
        /// Operators that join two conditions.
        /// </summary>
        public enum BooleanType
        {
            AND,
            OR
        }

        /// <summary>
        /// Scheduling step sizes. Minute to Hour are covered by ProcessIntervalTypesInMinutes, and
        /// Day to Year by ProcessIntervalTypesInDays.
        /// </summary>
        public enum ProcessIntervalType
        {
            Minute,
            FiveMinutes,
            QuarterHour,
            HalfHour,
            Hour,
            Day,
            Week,
            Month,
            Quarter,
            Year
        }

        /// <summary>
        /// Age units. Each member has a resource key pair, singular first and plural second, for
        /// its localized label.
        /// </summary>
        public enum AgeIntervalType
        {
            /// <summary>
            /// None uses the same resource key for singular and plural.
            /// </summary>
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_None", "SR_WorkflowRule_AgeIntervalType_None")]
            None,
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_Minute", "SR_WorkflowRule_AgeIntervalType_MinutePlural")]
            Minute,
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_Hour", "SR_WorkflowRule_AgeIntervalType_HourPlural")]
            Hour,
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_Day", "SR_WorkflowRule_AgeIntervalType_DayPlural")]
            Day,
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_Week", "SR_WorkflowRule_AgeIntervalType_WeekPlural")]
            Week,
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_Month", "SR_WorkflowRule_AgeIntervalType_MonthPlural")]
            Month,
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_Quarter", "SR_WorkflowRule_AgeIntervalType_QuarterPlural")]
            Quarter,
            [EnumLocalization("SR_WorkflowRule_AgeIntervalType_Year", "SR_WorkflowRule_AgeIntervalType_YearPlural")]
            Year,
        }

        /// <summary>
        /// Orders ListItems by their Text with String.CompareTo, which compares under the current
        /// culture. Both arguments must be ListItems with non-null Text, because the casts yield
        /// null otherwise and the call throws.
        /// </summary>
        protected class ListItemComparer : IComparer
        {
            int IComparer.Compare(object x, object y)
            {
                ListItem a = x as ListItem;
                ListItem b = y as ListItem;

                return a.Text.CompareTo(b.Text);
            }
        }

        /// <summary>
        /// Sorts a drop-down's items in place by their display text.
        /// </summary>
        public static void SortList(DropDownList list)
        {
            SortListItems(list.Items);
        }

        public static void SortListItems(ListItemCollection listItems)
        {
            // The items are copied to an array because the collection cannot be sorted directly.
            // Array.Sort is not stable, so items with equal Text may change their relative order.
            ListItem[] items = new ListItem[listItems.Count];
            listItems.CopyTo(items, 0);
            Array.Sort(items, new ListItemComparer());

            // The collection is cleared and refilled in sorted order. Values and selection flags
            // stay on the same ListItem objects.
            listItems.Clear();
            listItems.AddRange(items);
        }
        #endregion

        #region ES Property Keys

        #region Public properties

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of ApprovalProcessCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessCollection ApprovalProcessCollectionByAutoStartWorkflowRuleId
        {
            // Loaded on first read with the approval processes whose AutoStartWorkflowRuleId
            // equals this rule's Id, then cached in the backing field. It also runs on the same
            // named connection as this rule and is registered with SetPostSave.
            get
            {
                if(this._ApprovalProcessCollectionByAutoStartWorkflowRuleId == null)
                {
                    this._ApprovalProcessCollectionByAutoStartWorkflowRuleId = new ApprovalProcessCollection();
					this._ApprovalProcessCollectionByAutoStartWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("ApprovalProcessCollectionByAutoStartWorkflowRuleId", this._ApprovalProcessCollectionByAutoStartWorkflowRuleId);
	
					// If this rule has no Id yet, the collection stays empty, is not queried and
					// gets no foreign-key hookup.
					if(this.Id != null)
					{
						this._ApprovalProcessCollectionByAutoStartWorkflowRuleId.Query.Where(this._ApprovalProcessCollectionByAutoStartWorkflowRuleId.Query.AutoStartWorkflowRuleId == this.Id);
						this._ApprovalProcessCollectionByAutoStartWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._ApprovalProcessCollectionByAutoStartWorkflowRuleId.fks.Add(ApprovalProcessMetadata.ColumnNames.AutoStartWorkflowRuleId, this.Id);
					}
                }
                return this._ApprovalProcessCollectionByAutoStartWorkflowRuleId;
            }
            
            // Only null may be assigned. It drops the cached collection and its post-save
            // registration, so the next read queries again.
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._ApprovalProcessCollectionByAutoStartWorkflowRuleId != null)
                {
					base.RemovePostSave("ApprovalProcessCollectionByAutoStartWorkflowRuleId");
                    this._ApprovalProcessCollectionByAutoStartWorkflowRuleId = null;
					
					this.OnPropertyChanged("ApprovalProcessCollectionByAutoStartWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of ApprovalProcessCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessCollection ApprovalProcessCollectionByDeadlineWorkflowRuleId
        {
            // Lazily loaded approval processes whose DeadlineWorkflowRuleId equals this rule's Id.
            // It follows the same caching, connection and post-save pattern as the auto-start
            // collection.
            get
            {
                if(this._ApprovalProcessCollectionByDeadlineWorkflowRuleId == null)
                {
                    this._ApprovalProcessCollectionByDeadlineWorkflowRuleId = new ApprovalProcessCollection();
					this._ApprovalProcessCollectionByDeadlineWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("ApprovalProcessCollectionByDeadlineWorkflowRuleId", this._ApprovalProcessCollectionByDeadlineWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._ApprovalProcessCollectionByDeadlineWorkflowRuleId.Query.Where(this._ApprovalProcessCollectionByDeadlineWorkflowRuleId.Query.DeadlineWorkflowRuleId == this.Id);
						this._ApprovalProcessCollectionByDeadlineWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._ApprovalProcessCollectionByDeadlineWorkflowRuleId.fks.Add(ApprovalProcessMetadata.ColumnNames.DeadlineWorkflowRuleId, this.Id);
					}
                }
                return this._ApprovalProcessCollectionByDeadlineWorkflowRuleId;
            }
            
            // Assigning null discards the cache. Any other value throws.
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._ApprovalProcessCollectionByDeadlineWorkflowRuleId != null)
                {
					base.RemovePostSave("ApprovalProcessCollectionByDeadlineWorkflowRuleId");
                    this._ApprovalProcessCollectionByDeadlineWorkflowRuleId = null;
					
					this.OnPropertyChanged("ApprovalProcessCollectionByDeadlineWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of ApprovalProcessGroupCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessGroupCollection ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId
        {
            // Lazily loaded approval process groups whose AutoStartWorkflowRuleId equals this
            // rule's Id. CreateNewFromExisting walks this collection to repoint group copies.
            get
            {
                if(this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId == null)
                {
                    this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId = new ApprovalProcessGroupCollection();
					this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId", this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId.Query.Where(this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId.Query.AutoStartWorkflowRuleId == this.Id);
						this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId.fks.Add(ApprovalProcessGroupMetadata.ColumnNames.AutoStartWorkflowRuleId, this.Id);
					}
                }
                return this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId;
            }
            
            // Only null is allowed here, and it forces a reload on the next read.
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId != null)
                {
					base.RemovePostSave("ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId");
                    this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId = null;
					
					this.OnPropertyChanged("ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of ApprovalProcessMemberCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByArrivalWorkflowRuleId
        {
            // Lazily loaded approval process members whose ArrivalWorkflowRuleId equals this
            // rule's Id.
            get
            {
                if(this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId == null)
                {
                    this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId = new ApprovalProcessMemberCollection();
					this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("ApprovalProcessMemberCollectionByArrivalWorkflowRuleId", this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId.Query.Where(this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId.Query.ArrivalWorkflowRuleId == this.Id);
						this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId.fks.Add(ApprovalProcessMemberMetadata.ColumnNames.ArrivalWorkflowRuleId, this.Id);
					}
                }
                return this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId;
            }
            
            // Only null is allowed here; it clears the cache and the post-save registration.
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId != null)
                {
					base.RemovePostSave("ApprovalProcessMemberCollectionByArrivalWorkflowRuleId");
                    this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId = null;
					
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByArrivalWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of ApprovalProcessMemberCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId
        {
            // Lazily loaded approval process members whose DeadlineWorkflowRuleId equals this
            // rule's Id.
            get
            {
                if(this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId == null)
                {
                    this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId = new ApprovalProcessMemberCollection();
					this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId", this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId.Query.Where(this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId.Query.DeadlineWorkflowRuleId == this.Id);
						this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId.fks.Add(ApprovalProcessMemberMetadata.ColumnNames.DeadlineWorkflowRuleId, this.Id);
					}
                }
                return this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId;
            }
            
            // Only null is allowed here, with the same reset behaviour as the other collection
            // setters.
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId != null)
                {
					base.RemovePostSave("ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId");
                    this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId = null;
					
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of WorkflowRuleActionCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WorkflowRuleActionCollection WorkflowRuleActionCollectionByWorkflowRuleId
        {
            // This rule's action link rows. AddNew on this collection is how CreateNewFromExisting
            // attaches actions, and the registered post-save keys then give new rows this rule's
            // Id.
            get
            {
                if(this._WorkflowRuleActionCollectionByWorkflowRuleId == null)
                {
                    this._WorkflowRuleActionCollectionByWorkflowRuleId = new WorkflowRuleActionCollection();
					this._WorkflowRuleActionCollectionByWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("WorkflowRuleActionCollectionByWorkflowRuleId", this._WorkflowRuleActionCollectionByWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._WorkflowRuleActionCollectionByWorkflowRuleId.Query.Where(this._WorkflowRuleActionCollectionByWorkflowRuleId.Query.WorkflowRuleId == this.Id);
						this._WorkflowRuleActionCollectionByWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._WorkflowRuleActionCollectionByWorkflowRuleId.fks.Add(WorkflowRuleActionMetadata.ColumnNames.WorkflowRuleId, this.Id);
					}
                }
                return this._WorkflowRuleActionCollectionByWorkflowRuleId;
            }
            
            // Clearing this forces the next read to query the action links again.
            // RemoveAssociatedRecords avoids stale counts by loading a fresh rule instead.
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._WorkflowRuleActionCollectionByWorkflowRuleId != null)
                {
					base.RemovePostSave("WorkflowRuleActionCollectionByWorkflowRuleId");
                    this._WorkflowRuleActionCollectionByWorkflowRuleId = null;
					
					this.OnPropertyChanged("WorkflowRuleActionCollectionByWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of WorkflowRuleCompletionCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WorkflowRuleCompletionCollection WorkflowRuleCompletionCollectionByWorkflowRuleId
        {
            // Lazily loaded completion rows whose WorkflowRuleId equals this rule's Id.
            get
            {
                if(this._WorkflowRuleCompletionCollectionByWorkflowRuleId == null)
                {
                    this._WorkflowRuleCompletionCollectionByWorkflowRuleId = new WorkflowRuleCompletionCollection();
					this._WorkflowRuleCompletionCollectionByWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("WorkflowRuleCompletionCollectionByWorkflowRuleId", this._WorkflowRuleCompletionCollectionByWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._WorkflowRuleCompletionCollectionByWorkflowRuleId.Query.Where(this._WorkflowRuleCompletionCollectionByWorkflowRuleId.Query.WorkflowRuleId == this.Id);
						this._WorkflowRuleCompletionCollectionByWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._WorkflowRuleCompletionCollectionByWorkflowRuleId.fks.Add(WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, this.Id);
					}
                }
                return this._WorkflowRuleCompletionCollectionByWorkflowRuleId;
            }
            
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._WorkflowRuleCompletionCollectionByWorkflowRuleId != null)
                {
					base.RemovePostSave("WorkflowRuleCompletionCollectionByWorkflowRuleId");
                    this._WorkflowRuleCompletionCollectionByWorkflowRuleId = null;
					
					this.OnPropertyChanged("WorkflowRuleCompletionCollectionByWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of WorkflowRulePacketCompletionCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WorkflowRulePacketCompletionCollection WorkflowRulePacketCompletionCollectionByWorkflowRuleId
        {
            // Lazily loaded packet completion rows whose WorkflowRuleId equals this rule's Id.
            get
            {
                if(this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId == null)
                {
                    this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId = new WorkflowRulePacketCompletionCollection();
					this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("WorkflowRulePacketCompletionCollectionByWorkflowRuleId", this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId.Query.Where(this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId.Query.WorkflowRuleId == this.Id);
						this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId.fks.Add(WorkflowRulePacketCompletionMetadata.ColumnNames.WorkflowRuleId, this.Id);
					}
                }
                return this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId;
            }
            
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId != null)
                {
					base.RemovePostSave("WorkflowRulePacketCompletionCollectionByWorkflowRuleId");
                    this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId = null;
					
					this.OnPropertyChanged("WorkflowRulePacketCompletionCollectionByWorkflowRuleId");
                }
            }
        }
        #endregion

        #region Property included in ES one-to-many relationships. DOES NOT APPEAR IN SQL TABLE
        /// <summary>
        /// Represents the collection of WorkflowRuleTriggerCollection objects with which WorkflowRule has relationships.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WorkflowRuleTriggerCollection WorkflowRuleTriggerCollectionByWorkflowRuleId
        {
            // This rule's trigger link rows. The primary trigger named by
            // PrimaryWorkflowRuleTriggerId is expected to be one of them.
            get
            {
                if(this._WorkflowRuleTriggerCollectionByWorkflowRuleId == null)
                {
                    this._WorkflowRuleTriggerCollectionByWorkflowRuleId = new WorkflowRuleTriggerCollection();
					this._WorkflowRuleTriggerCollectionByWorkflowRuleId.es.Connection.Name = base.es.Connection.Name;
					base.SetPostSave("WorkflowRuleTriggerCollectionByWorkflowRuleId", this._WorkflowRuleTriggerCollectionByWorkflowRuleId);
	
					if(this.Id != null)
					{
						this._WorkflowRuleTriggerCollectionByWorkflowRuleId.Query.Where(this._WorkflowRuleTriggerCollectionByWorkflowRuleId.Query.WorkflowRuleId == this.Id);
						this._WorkflowRuleTriggerCollectionByWorkflowRuleId.Query.Load();
						// Auto-hookup Foreign Keys
						this._WorkflowRuleTriggerCollectionByWorkflowRuleId.fks.Add(WorkflowRuleTriggerMetadata.ColumnNames.WorkflowRuleId, this.Id);
					}
                }
                return this._WorkflowRuleTriggerCollectionByWorkflowRuleId;
            }
            
            set
            {
                if(value != null)
                    throw new Exception("'value' Must be null");
                    
                if(this._WorkflowRuleTriggerCollectionByWorkflowRuleId != null)
                {
					base.RemovePostSave("WorkflowRuleTriggerCollectionByWorkflowRuleId");
                    this._WorkflowRuleTriggerCollectionByWorkflowRuleId = null;
					
					this.OnPropertyChanged("WorkflowRuleTriggerCollectionByWorkflowRuleId");
                }
            }
        }
        #endregion
        
        #region Property included in ES many-to-one relationships. DOES NOT APPEAR IN SQL TABLES
        /// <summary>
        /// Represents the "UpToDocTypeByDocTypeId" association.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DocType UpToDocTypeByDocTypeId
        {
            // Loads the parent DocType on first read when DocTypeId is set, and returns null when
            // it is not. If no DocType row matches, the object is still cached and returned, just
            // unloaded.
            get
            {
                if(this._UpToDocTypeByDocTypeId == null && this.DocTypeId != null)
                {
                    this._UpToDocTypeByDocTypeId = new DocType();
					this._UpToDocTypeByDocTypeId.es.Connection.Name = base.es.Connection.Name;

                    // Auto-hookup Foreign Keys
                    base.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);

                    this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
                    this._UpToDocTypeByDocTypeId.Query.Load();
                }
                
                return this._UpToDocTypeByDocTypeId;
            }
            
            set
            {
                // The old pre-save registration is removed before either branch, so a null
                // assignment leaves nothing that could restore DocTypeId on save.
                base.RemovePreSave("UpToDocTypeByDocTypeId");
				// This is reference inequality: assigning a different object with the same Id
				// still counts as a change and raises the event.
				bool changed = this._UpToDocTypeByDocTypeId != value;

				if (value == null)
				{
				    this.DocTypeId = null;
				    this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
				    // The key is copied now and again at save time, which covers a parent whose Id
				    // is assigned only when it is saved.
				    this.DocTypeId = value.Id;
				    this._UpToDocTypeByDocTypeId = value;
				    base.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
            }
        }
        #endregion
        
        #region Property included in ES many-to-one relationships. DOES NOT APPEAR IN SQL TABLES
        /// <summary>
        /// Represents the "UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId" association.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WorkflowRuleTrigger UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId
        {
            // Lazily loaded link row named as this rule's primary trigger. It returns null when
            // PrimaryWorkflowRuleTriggerId is null, and an unloaded object when no row matches.
            get
            {
                if(this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId == null && this.PrimaryWorkflowRuleTriggerId != null)
                {
                    this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId = new WorkflowRuleTrigger();
					this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.es.Connection.Name = base.es.Connection.Name;

                    // Auto-hookup Foreign Keys
                    base.SetPreSave("UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId", this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId);

                    this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.Query.Where(this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.Query.Id == this.PrimaryWorkflowRuleTriggerId);
                    this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.Query.Load();
                }
                
                return this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId;
            }
            
            set
            {
                // Works like the DocType setter: a null clears PrimaryWorkflowRuleTriggerId, and
                // an object sets it from value.Id and re-registers for pre-save.
                base.RemovePreSave("UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId");
				bool changed = this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId != value;

				if (value == null)
				{
				    this.PrimaryWorkflowRuleTriggerId = null;
				    this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId = null;
				}
				else
				{
				    this.PrimaryWorkflowRuleTriggerId = value.Id;
				    this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId = value;
				    base.SetPreSave("UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId", this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId");
				}
            }
        }
        #endregion
        #endregion

        #region protected members

        /// <summary>
        /// Lists for the base class the nine child collections, each with a blank instance of its
        /// element type.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCollectionByAutoStartWorkflowRuleId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCollectionByDeadlineWorkflowRuleId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId", typeof(ApprovalProcessGroupCollection), new ApprovalProcessGroup()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByArrivalWorkflowRuleId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleActionCollectionByWorkflowRuleId", typeof(WorkflowRuleActionCollection), new WorkflowRuleAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleCompletionCollectionByWorkflowRuleId", typeof(WorkflowRuleCompletionCollection), new WorkflowRuleCompletion()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRulePacketCompletionCollectionByWorkflowRuleId", typeof(WorkflowRulePacketCompletionCollection), new WorkflowRulePacketCompletion()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleTriggerCollectionByWorkflowRuleId", typeof(WorkflowRuleTriggerCollection), new WorkflowRuleTrigger()));
		
			return props;
		}
		

		/// <summary>
		/// Called just before Saving this WorkflowRule
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows are skipped. For a live row, a cached parent object overrides any
			// foreign key set directly, so assigning DocTypeId while a different parent is cached
			// is undone here.
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			// Same override for the primary trigger link when its parent object is cached.
			if(!this.es.IsDeleted && this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId != null)
			{
				this.PrimaryWorkflowRuleTriggerId = this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.Id;
			}
		}
		
		/// <summary>
		/// Called after Saving this WorkflowRule
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// After this rule is saved, each cached child collection's newly added rows receive
			// this rule's Id. Rows already stored keep their key. Collections never read are null
			// and are skipped.
			if(this._ApprovalProcessCollectionByAutoStartWorkflowRuleId != null)
			{
				foreach(ApprovalProcess obj in this._ApprovalProcessCollectionByAutoStartWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.AutoStartWorkflowRuleId = this.Id;
				}
			}
			if(this._ApprovalProcessCollectionByDeadlineWorkflowRuleId != null)
			{
				foreach(ApprovalProcess obj in this._ApprovalProcessCollectionByDeadlineWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.DeadlineWorkflowRuleId = this.Id;
				}
			}
			if(this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId != null)
			{
				foreach(ApprovalProcessGroup obj in this._ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.AutoStartWorkflowRuleId = this.Id;
				}
			}
			if(this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId != null)
			{
				foreach(ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByArrivalWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.ArrivalWorkflowRuleId = this.Id;
				}
			}
			if(this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId != null)
			{
				foreach(ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.DeadlineWorkflowRuleId = this.Id;
				}
			}
			if(this._WorkflowRuleActionCollectionByWorkflowRuleId != null)
			{
				foreach(WorkflowRuleAction obj in this._WorkflowRuleActionCollectionByWorkflowRuleId)
				{
					// Newly added action links get this rule's Id here, which is why
					// CreateNewFromExisting never sets WorkflowRuleId on them.
					if(obj.es.IsAdded)
						obj.WorkflowRuleId = this.Id;
				}
			}
			if(this._WorkflowRuleCompletionCollectionByWorkflowRuleId != null)
			{
				foreach(WorkflowRuleCompletion obj in this._WorkflowRuleCompletionCollectionByWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.WorkflowRuleId = this.Id;
				}
			}
			if(this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId != null)
			{
				foreach(WorkflowRulePacketCompletion obj in this._WorkflowRulePacketCompletionCollectionByWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.WorkflowRuleId = this.Id;
				}
			}
			if(this._WorkflowRuleTriggerCollectionByWorkflowRuleId != null)
			{
				foreach(WorkflowRuleTrigger obj in this._WorkflowRuleTriggerCollectionByWorkflowRuleId)
				{
					if(obj.es.IsAdded)
						obj.WorkflowRuleId = this.Id;
				}
			}
		}
		
		/// <summary>
		/// Called after Saving this WorkflowRule
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion

    #region ES Query Delegates

    /// <summary>
    /// Shares the query field with the Query property, so both return the same query object until
    /// QueryReset.
    /// </summary>
    protected override esWorkflowRuleQuery GetDynamicQuery()
    {
      if (this.query == null)
      {
        this.query = new WorkflowRuleQuery();
        this.InitQuery(query);
      }

      return this.query;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Empty entity. Call AddNew or a Load method before using it.
    /// </summary>
    public WorkflowRule() : base() { }
    /// <summary>
    /// Wraps an existing DataRow.
    /// </summary>
    public WorkflowRule(DataRow row) : base(row) { }

    #endregion

    #region ES Metadata

    protected override IMetadata Meta
    {
      // Supplies the generated column metadata for this entity.
      get { return WorkflowRuleMetadata.Meta(); }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Creates and initializes the query on first access, then returns the same instance, so
    /// conditions added through it build up across calls until QueryReset.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public WorkflowRuleQuery Query
    {
      get
      {
          if (this.query == null)
          {
            this.query = new WorkflowRuleQuery();
            this.InitQuery(query);
          }

          return this.query;
      }
    }

    #endregion

    #region Misc Public Methods

    /// <summary>
    /// Drops the cached query so the next access to Query starts with no conditions.
    /// </summary>
    public void QueryReset()
    {
      query = null;   
    }

    /// <summary>
    /// Adopts a query built by the caller, initializes it against this entity and loads it. Because
    /// the field is now set, Query returns the same object, and its Load result is returned.
    /// </summary>
    public bool Load(WorkflowRuleQuery query)
    {
      this.query = query;
      this.InitQuery(this.query);

      return Query.Load();
    }
        #endregion

        /// <summary>
        /// Backing caches for the child collections. Each stays null until its property is first
        /// read, and ApplyPostSaveKeys skips the null ones.
        /// </summary>
        private ApprovalProcessCollection _ApprovalProcessCollectionByAutoStartWorkflowRuleId;
        private ApprovalProcessCollection _ApprovalProcessCollectionByDeadlineWorkflowRuleId;
        private ApprovalProcessGroupCollection _ApprovalProcessGroupCollectionByAutoStartWorkflowRuleId;
        private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByArrivalWorkflowRuleId;
        private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByDeadlineWorkflowRuleId;
        private WorkflowRuleActionCollection _WorkflowRuleActionCollectionByWorkflowRuleId;
        private WorkflowRuleCompletionCollection _WorkflowRuleCompletionCollectionByWorkflowRuleId;
        private WorkflowRulePacketCompletionCollection _WorkflowRulePacketCompletionCollectionByWorkflowRuleId;
        private WorkflowRuleTriggerCollection _WorkflowRuleTriggerCollectionByWorkflowRuleId;

        /// <summary>
        /// Cached query shared by Query, GetDynamicQuery and Load.
        /// </summary>
        private WorkflowRuleQuery query = null;
	
		#endregion
	}
	
}
