using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.NetExt.EventScheduler;

namespace Dravobex.ContentCentral.WorkflowService {
    /// <summary>
    /// Service that polls for workflow rule schedules to go live and process thru
    /// the system.
    /// </summary>
    public partial class WorkflowService : ServiceBase {

        /// <summary>
        /// Returns true if the event matches at least one message related workflow rule anywhere
        /// in its trigger tree: first the rule triggers of the given trigger type, then the
        /// additional trigger types it chains into, with a visited-set guard so the chaining
        /// graph can't loop forever.
        /// </summary>
        private bool LiveEventHasMessageRelatedRuleInTriggerTree(
            string triggerType,
            string triggerSubType,
            string objectToProcess,
            Dictionary<string, string> parameters,
            DateTime processDateTime,
            HashSet<string> visitedTriggerScopes)
        {
            // Guard against cycles in the chaining-trigger graph.
            string scopeKey = triggerType + ":" + triggerSubType;
            // HashSet.Add returns false for a type:subtype pair already seen in this walk, so each
            // scope is loaded at most once and a cycle ends with false.
            if (!visitedTriggerScopes.Add(scopeKey))
                return false;

            WorkflowRuleTriggerCollection workflowRuleTriggerCollection = new WorkflowRuleTriggerCollection();
            if (workflowRuleTriggerCollection.LoadForLiveEventProcessing(triggerType, triggerSubType)) {
                foreach (WorkflowRuleTrigger workflowRuleTrigger in workflowRuleTriggerCollection) {
                    // The walk returns on the first match. Later triggers and chained scopes are
                    // not visited once one rule both passes and sends messages.
                    if (LiveEventRuleTriggerPasses(workflowRuleTrigger, objectToProcess, parameters, processDateTime)
                        && AreAnyOfTheRuleActionsMessageRelated(workflowRuleTrigger))
                        return true;
                }
            }

            // This trigger type may itself chain into further trigger types for live events.
            WorkflowTrigger trigger = new WorkflowTrigger();
            // This trigger is a throwaway probe, built only so ActiveTriggerType can list the
            // types this scope chains into. It is never saved.
            trigger.Type = triggerType;
            trigger.SubType = triggerSubType;

            foreach (WorkflowTrigger.TriggerType chainTriggerType in trigger.ActiveTriggerType.GetAdditionalTriggerTypesForLiveEvent()) {
                // The chained type's scope key comes from reflection: the declaring type's name is
                // the trigger Type and the nested type's name is the SubType. This matches how
                // Type and SubType are set on the probe trigger above.
                if (LiveEventHasMessageRelatedRuleInTriggerTree(
                        chainTriggerType.GetType().DeclaringType.Name,
                        chainTriggerType.GetType().Name,
                        objectToProcess,
                        parameters,
                        processDateTime,
                        visitedTriggerScopes))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Updates the packet completion table based on the document.
        /// </summary>
        /// <param name="ObjectToProcess">The event-specific object the rule triggered on: the document id,
        /// either as a Guid or as a string. A string that is not a valid Guid is logged and skipped.</param>
        /// <param name="Parameters">The parameters.</param>
        private void UpdatePacketCompletionTable(object ObjectToProcess, Dictionary<string, string> Parameters) {
            Guid docTypeId = Guid.Empty;
            Dictionary<Guid, string> currentValues = new Dictionary<Guid, string>();

            ///////////////////
            // DOCUMENT ID SETUP
            ///////////////////
            Guid documentId = Guid.Empty;
            // The id may arrive as a string or as a Guid. Any other type leaves documentId as
            // Guid.Empty, and the load below then just finds no document.
            if (ObjectToProcess is string) {
                try { documentId = new Guid((string)ObjectToProcess); }
                catch {
                    TryWriteLogEntry(string.Format("UpdatePacketCompletionTable: the workflow event's document id '{0}' is not a valid GUID; packet-completion status was not updated for this event.", (string)ObjectToProcess), EventLogEntryType.Warning);
                    return;
                }
            } else if (ObjectToProcess is Guid) {
                documentId = (Guid)ObjectToProcess;
            }
            Document doc = new Document();
            bool docFound = doc.LoadByPrimaryKey(documentId);

            //////////////////////
            // DOC TYPE ID SETUP
            //////////////////////
            if (Parameters.ContainsKey("DocTypeId")) {
                // An explicit DocTypeId parameter takes priority over the stored document. This
                // lets an event for a deleted or not-yet-saved document still be handled.
                try { docTypeId = new Guid(Parameters["DocTypeId"]); }
                catch {
                    TryWriteLogEntry(string.Format("UpdatePacketCompletionTable: the workflow event's document-type id '{0}' (document {1}) is not a valid GUID; packet-completion status was not updated for this event.", Parameters["DocTypeId"], documentId), EventLogEntryType.Warning);
                    return;
                }
            } else if (docFound) {
                docTypeId = (Guid)doc.DocTypeId;
            } else {
                // With no parameter and no document, there is no way to know the type, so the
                // event is dropped without logging.
                return;
            }

            //////////////////////////////
            // CTL TYPE ID AND VALUE SETUP
            //////////////////////////////
            if (Parameters.ContainsKey("DocTypeFieldValues")) {
                // Values carried by the event are preferred over stored values, because they show
                // the state at the moment of the event.
                currentValues = Document.XmlToFieldsById(Parameters["DocTypeFieldValues"]);
            } else if (docFound) {
                currentValues = doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
            } else {
                return;
            }

            ///////////////////
            // SANITY CHECK
            ///////////////////
            if (docTypeId == Guid.Empty || currentValues.Count == 0)
                return;

            //////////////////////////////////
            // ORIGINAL CTL TYPE VALUE SETUP
            //////////////////////////////////
            Dictionary<Guid, string> originalValues = null;
            // Original values are optional. A null is passed on when the event does not carry
            // them, for example when a document is created.
            if (Parameters.ContainsKey("OriginalDocTypeFieldValues")) {
                originalValues = Document.XmlToFieldsById(Parameters["OriginalDocTypeFieldValues"]);
            }

            //////////////////////////////////
            // Update the packet completion table
            //////////////////////////////////
            PacketCompletion.UpdateCompletionTypeForCurrentAndOriginalValues(docTypeId, currentValues, originalValues);

        } // UpdatePacketCompletionTable()


        /// <summary>
        /// Processes the workflow rule trigger from a schedule.
        /// </summary>
        /// <param name="ScheduleName">Name of the schedule.</param>
        private void ProcessWorkflowRuleTriggerFromSchedule(string ScheduleName) {
            // Adopts the Scheduler generation that currently exists as its baseline generation.
            ProcessWorkflowRuleTriggerFromSchedule(
                ScheduleName,
                Volatile.Read(ref SchedulerGeneration));
        }


        /// <summary>
        /// Processes the workflow rule trigger from a schedule, but only if the Scheduler
        /// generation still matches the one captured when the trigger's Scheduler was scheduled.
        /// A reload bumps the generation before replacing the Scheduler, so a Tick that fires for
        /// the OLD Scheduler object is discarded instead of processing the previous Schedules collection.
        /// </summary>
        /// <param name="ScheduleName">Name of the schedule.</param>
        /// <param name="generation">The Scheduler generation captured at ScheduleIn time.</param>
        private void ProcessWorkflowRuleTriggerFromSchedule(string ScheduleName, int generation) {
            // A Tick from a Scheduler that has since been replaced fails this check, and nothing
            // runs. The generation is read when ScheduleIn runs, not when the Tick fires.
            if (!TryEnterSchedulerCallback(generation))
                return;
            try
            {
                ProcessWorkflowRuleTriggerFromScheduleCore(ScheduleName);
            }
            finally
            {
                // ExitSchedulerCallback runs only after a successful enter, so enter and exit
                // always come in pairs.
                ExitSchedulerCallback();
            }
        }

        private void ProcessWorkflowRuleTriggerFromScheduleCore(string ScheduleName)
        {
            // Shared license cache and edition policy
            if (!_licenseGate.ShouldProcessWork()
                || !WorkflowEditionPolicy.MayProcessLiveWorkflow(new UserLicense().Edition)) {
                return;
            }

            // Memory ceiling. Nothing scheduled up to here is removed from the list or
            // marked in-progress, so deferral just means "take this trigger's next Tick".
            if (!_memoryGate.ShouldTakeNewWork()) {
                return;
            }

            // Lock before we touch the LIST of schedules currently being processed
            lock (ScheduleThreadLock) {
                // Only one thread at a time can process a given schedule name. A Tick that
                // overlaps a run still in progress is dropped, not queued.
                if (SchedulesBeingProcessed.Contains(ScheduleName)) {
                    // Already being processed by another thread
                    return;
                } else {
                    // Add to list of schedules being processed
                    SchedulesBeingProcessed.Add(ScheduleName);
                }
            }

            // The trigger is created outside the try so the catch block can still try to read the
            // rule name for its abort log entry.
            WorkflowRuleTrigger ruleTrigger = new WorkflowRuleTrigger();
            try {
            Guid schedName;
            try {
                schedName = new Guid(ScheduleName);
            } catch {
                // The schedule name is the ruleTrigger id; if it isn't a GUID the schedule can't map to a rule trigger.
                TryWriteLogEntry(string.Format("ProcessWorkflowRuleTriggerFromSchedule: schedule name '{0}' is not a valid workflow rule trigger id GUID; the schedule will be removed and its workflow rule will not run.", ScheduleName), EventLogEntryType.Warning);
                schedName = Guid.Empty;
            }
            // A name that is not a GUID, or a trigger that no longer exists, queues the schedule
            // for removal. Handling of that list happens elsewhere under the same lock.
            if (schedName == Guid.Empty || !ruleTrigger.LoadByPrimaryKey(schedName)) {
                lock (ScheduleThreadLock) {
                    WorkflowScheduleRemoveList.Add(ScheduleName);
                }
                return;
            }

            WorkflowTrigger workflowTrigger = ruleTrigger.UpToWorkflowTriggerByWorkflowTriggerId;

            // See if the rule it's linked to is enabled or not
            bool? enabled = ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.Enabled;
            // A null Enabled makes this cast throw. The catch below logs that as an abort.
            if (!(bool)enabled) {
                // Not enabled, no need to continue
                return;
            }

            // Pull the schedule
            Schedule sched = null;
            lock (ScheduleThreadLock) {
                sched = WorkflowScheduler.GetSchedule(ScheduleName);
            }

            // A schedule missing from the Scheduler still runs. Only one that exists and is
            // inactive is skipped.
            if (sched != null) {
                if (!sched.Active) {
                    return;
                }
            }

            DateTime localTimeNow = DateTime.Now;
            // Enum.Parse throws on an unknown interval string. That is logged as an abort, and the
            // schedule stays registered.
            WorkflowRule.ProcessIntervalType procIntervalType = (WorkflowRule.ProcessIntervalType)Enum.Parse(typeof(WorkflowRule.ProcessIntervalType), workflowTrigger.ProcessInterval);

            // now see if it's configured for a time interval we should run at
            switch (procIntervalType) {
                case WorkflowRule.ProcessIntervalType.Week:
                    // Interval cases not listed here, such as shorter intervals, fall through the
                    // switch with no day check.
                    if (GetDayOfWeek(localTimeNow) != (int)workflowTrigger.ProcessStartDay)
                        return;
                    break;
                case WorkflowRule.ProcessIntervalType.Month:
                    // A start day that does not exist this month still runs on the last day. For
                    // example, a start day of 31 in a 30-day month runs on the 30th, because 30 is
                    // below the configured monthly day count and today is the 30th.
                    if (localTimeNow.Day != (int)workflowTrigger.ProcessStartDay) {
                        // If the day we are set to run on this month is less than what
                        // the month allows or the current day is the last day of the month
                        // then let it go thru, it will run on the last day of the month.
                        if ((GetEndDayOfMonth(localTimeNow).Day < (int)WorkflowRule.ProcessIntervalTypesInDays[WorkflowRule.ProcessIntervalType.Month])
                            && ((localTimeNow.Day) == (GetEndDayOfMonth(localTimeNow).Day)))
                            break;
                        else
                            return;
                    }
                    break;
                case WorkflowRule.ProcessIntervalType.Quarter:
                    if (GetDayOfQuarter(localTimeNow) != (int)workflowTrigger.ProcessStartDay) {
                        // If the day we are set to run on this quarter is less than what
                        // the quarter allows or the current day is the last day of the quarter
                        // then let it go thru, it will run on the last day of the quarter.
                        if ((GetDayOfQuarter(GetEndDayOfQuarter(localTimeNow)) < (int)WorkflowRule.ProcessIntervalTypesInDays[WorkflowRule.ProcessIntervalType.Quarter])
                            && ((localTimeNow.Day) == (GetEndDayOfQuarter(localTimeNow).Day)))
                            break;
                        else
                            return;
                    }
                    break;
                case WorkflowRule.ProcessIntervalType.Year:
                    if (localTimeNow.DayOfYear != (int)workflowTrigger.ProcessStartDay)
                        return;
                    break;
            }
            // One UTC timestamp is taken here and used for the business-hours check, the queries
            // and the completion stamp, so all of them agree on the same moment.
            DateTime utcTimeNow = DateTime.UtcNow;

            if (AreAnyOfTheRuleActionsMessageRelated(ruleTrigger)) {
                // The rule sends Messages, Emails or Faxes, so check that the UTC time now is within the
                // configured Business Hours
                BusinessHoursCalculation bhCalc = new BusinessHoursCalculation(EventSourceName);
                // Business hours limit only rules that send Messages, Emails or Faxes. Other rules
                // run at any hour.
                if (!bhCalc.IsWithinBusinessHours(utcTimeNow))
                    return;
            }

            // Everything checks out, send the message
            WriteLogEntryForBeginProcess(ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.Name);

            int damagedDocCount;
            switch (workflowTrigger.ActiveTriggerType.ObjectType) {
                case WorkflowRule.ObjectType.Document:
                    // Process this trigger's documents
                    ProcessDocumentsForSchedule(ScheduleName, ruleTrigger, utcTimeNow);
                    break;
                case WorkflowRule.ObjectType.PostScanDocument:
                    // Process this trigger's PostScan load order docs
                    ProcessPostScanDocumentsForSchedule(ScheduleName, ruleTrigger, utcTimeNow);
                    break;
                case WorkflowRule.ObjectType.Packet:
                    // Process this trigger's packets
                    ProcessPacketsForSchedule(ScheduleName, ruleTrigger, utcTimeNow);
                    break;
                case WorkflowRule.ObjectType.Report:
                    // Run the rule's actions directly
                    ProcessWorkflowRuleActions(ruleTrigger, null, new Dictionary<string, string>());

                    // Work-rule completion tracking: get-or-create the rule's completion row
                    // and stamp it with this run's time.
                    WorkflowRuleCompletion comp1 = new WorkflowRuleCompletion();
                    // This gets or creates one completion row per rule, and each run overwrites
                    // ModifiedUtc. A Report rule stamps it unconditionally after its
                    // actions run.
                    if (!comp1.LoadByWorkflowRuleForSingleValueType(ruleTrigger.WorkflowRuleId.Value)) {
                        comp1.AddNew();
                        comp1.WorkflowRuleId = ruleTrigger.WorkflowRuleId.Value;
                    }
                    comp1.ModifiedUtc = utcTimeNow;
                    comp1.Save();
                    break;

                case WorkflowRule.ObjectType.Integer:
                    damagedDocCount =
                        (int)workflowTrigger.ActiveTriggerType.GetObjectForScheduledEvent(
                            ruleTrigger.WorkflowRuleId.Value, 0, 0, utcTimeNow);

                    // If we don't have any objects, don't bother checking to see if the rule should be executed
                    // Only bother evaluating secondary triggers if it is an AND situation, because all of them must pass
                    if (damagedDocCount > 0) {
                        // We got a count, now loop thru this rule's AND/OR triggers and see if the rule should really execute
                        bool allSecondaryTriggersEvaluateTrue = true;

                        // Under an OR rule the primary trigger alone is enough. Only AND rules
                        // require every other trigger of the rule to pass as well.
                        if (ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.TriggerBoolean == WorkflowRule.BooleanType.AND.ToString()) {
                            // We care about the secondary triggers, so evaluate them
                            foreach (WorkflowRuleTrigger secondaryWorkflowRuleTrigger in ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.WorkflowRuleTriggerCollectionByWorkflowRuleId) {
                                if (secondaryWorkflowRuleTrigger.Id != ruleTrigger.Id) {
                                    // Secondary triggers here are not tied to a document, so
                                    // Guid.Empty is passed as the object.
                                    if (!secondaryWorkflowRuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.SecondaryTriggerPasses(Guid.Empty, utcTimeNow)) {
                                        allSecondaryTriggersEvaluateTrue = false;
                                        break;
                                    }
                                }
                            }
                        }

                        if (allSecondaryTriggersEvaluateTrue) {
                            ProcessWorkflowRuleActions(ruleTrigger, damagedDocCount, new Dictionary<string, string>());

                            // Persist that this scheduled rule just processed, but only if it
                            // actually passed the final trigger evaluation and ran its actions.
                            WorkflowRuleCompletion comp2 = new WorkflowRuleCompletion();
                            if (!comp2.LoadByWorkflowRuleForSingleValueType(ruleTrigger.WorkflowRuleId.Value)) {
                                comp2.AddNew();
                                comp2.WorkflowRuleId = ruleTrigger.WorkflowRuleId.Value;
                            }
                            comp2.ModifiedUtc = utcTimeNow;
                            comp2.Save();
                        }
                    }
                    break;

                case WorkflowRule.ObjectType.Boolean:
                    // The primary Boolean trigger reports whether it fired
                    if ((bool)workflowTrigger.ActiveTriggerType.GetObjectForScheduledEvent(
                            ruleTrigger.WorkflowRuleId.Value, 0, 0, utcTimeNow)) {
                        // Now loop thru this rule's AND/OR triggers and see if the rule should really execute
                        bool allSecondaryTriggersEvaluateTrue = true;

                        if (ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.TriggerBoolean == WorkflowRule.BooleanType.AND.ToString()) {
                            // We care about the secondary triggers, so evaluate them
                            foreach (WorkflowRuleTrigger secondaryWorkflowRuleTrigger in ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.WorkflowRuleTriggerCollectionByWorkflowRuleId) {
                                if (secondaryWorkflowRuleTrigger.Id != ruleTrigger.Id) {
                                    if (!secondaryWorkflowRuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.SecondaryTriggerPasses(Guid.Empty, utcTimeNow)) {
                                        allSecondaryTriggersEvaluateTrue = false;
                                        break;
                                    }
                                }
                            }
                        }

                        if (allSecondaryTriggersEvaluateTrue) {
                            ProcessWorkflowRuleActions(ruleTrigger, null, new Dictionary<string, string>());

                            // Persist that this scheduled rule just processed, but only if it
                            // actually passed the final trigger evaluation and ran its actions.
                            WorkflowRuleCompletion comp3 = new WorkflowRuleCompletion();
                            if (!comp3.LoadByWorkflowRuleForSingleValueType(ruleTrigger.WorkflowRuleId.Value)) {
                                comp3.AddNew();
                                comp3.WorkflowRuleId = ruleTrigger.WorkflowRuleId.Value;
                            }
                            comp3.ModifiedUtc = utcTimeNow;
                            comp3.Save();
                        }
                    }
                    break;
            }

            // Done
            WriteLogEntryForEndProcess(ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.Name);
            } catch (Exception ex) {
                // Log the abort before the finally deregisters the schedule.
                try {
                    // Reading the rule name can itself fail, for example if the trigger never
                    // loaded. The inner catch still logs the original exception.
                    string ruleName = ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.Name;
                    WriteLogEntryForAbortProcess(ruleName, ex);
                } catch {
                    WriteLogEntryForAbortProcess("Workflow Rule name cannot be determined for this exception.", ex);
                }
            } finally {
                // Done, remove the schedule from the list that's being processed
                RemoveScheduleFromProcessingList(ScheduleName);
            }
        }

        /// <summary>
        /// Decides whether a rule trigger's conditions match a live (non-scheduled) workflow event:
        /// first the trigger on the changed object via LiveEventObjectPasses,
        /// then – for AND rules – every other rule trigger via SecondaryTriggerPasses.
        /// </summary>
        /// <param name="ruleTrigger">The rule trigger to evaluate.</param>
        /// <param name="objectToProcess">The event's object.</param>
        /// <param name="parameters">The event's channel parameters, passed through to the object check.</param>
        /// <param name="processDateTime">The UTC time used for the secondary-trigger evaluation.</param>
        /// <returns>True if the rule matches the event and should run its actions.</returns>
        private bool LiveEventRuleTriggerPasses(WorkflowRuleTrigger ruleTrigger, string objectToProcess, Dictionary<string, string> parameters, DateTime processDateTime) {
            // See if the object checks out
            if (!ruleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.LiveEventObjectPasses(objectToProcess, parameters)) {
                return false;
            }

            if (ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.TriggerBoolean == WorkflowRule.BooleanType.AND.ToString()) {
                // We care about the secondary triggers, so evaluate them
                foreach (WorkflowRuleTrigger secondaryWorkflowRuleTrigger in ruleTrigger.UpToWorkflowRuleByWorkflowRuleId.WorkflowRuleTriggerCollectionByWorkflowRuleId) {
                    // The trigger under test is skipped, because it has already passed as the
                    // primary trigger.
                    if (secondaryWorkflowRuleTrigger.Id != ruleTrigger.Id
                            && !secondaryWorkflowRuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.SecondaryTriggerPasses(objectToProcess, processDateTime)) {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Determines whether any of the rule trigger's enabled rule actions are message related (Message, Email or Fax).
        /// </summary>
        /// <param name="ruleTrigger">The rule trigger.</param>
        /// <returns>
        /// true if any of the rule actions for this rule trigger's message related
        /// </returns>
        private bool AreAnyOfTheRuleActionsMessageRelated(WorkflowRuleTrigger ruleTrigger) {
            WorkflowRule rule = ruleTrigger.UpToWorkflowRuleByWorkflowRuleId;
            Type actionType;
            // A disabled rule yields no actions, so it never counts as message related and is
            // never held back by business hours.
            foreach (WorkflowRuleAction workflowRuleAction in GetWorkflowRuleActionsOnlyIfWorkflowRuleIsEnabled(rule)) {
                actionType = workflowRuleAction.UpToWorkflowActionByWorkflowActionId.ActiveActionType?.GetType();
                // Only an exact type match counts. A subclass of these action types would not be
                // recognized.
                if (actionType == typeof(WorkflowAction.MessageSend)
                    || actionType == typeof(WorkflowAction.EmailSend)
                    || actionType == typeof(WorkflowAction.FaxSend))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Gets the workflow rule actions only if the workflow rule is enabled.
        /// </summary>
        /// <param name="rule">The workflow rule.</param>
        /// <returns>the workflow rule actions that belong to the given workflow rule only if the workflow rule is enabled</returns>
        private IEnumerable<WorkflowRuleAction> GetWorkflowRuleActionsOnlyIfWorkflowRuleIsEnabled(WorkflowRule rule) {
            if (rule.Enabled.HasValue) {
                if (rule.Enabled.Value) {
                    WorkflowRuleActionCollection actions = new WorkflowRuleActionCollection();
                    if (actions.LoadByWorkflowRuleInOrder((Guid)rule.Id)) {
                        return actions;
                    }
                }
            }
            // An empty array is returned, never null, so callers can iterate without a null check.
            return new WorkflowRuleAction[0];
        }


        /// <summary>
        /// Gets a value indicating whether this instance is aborted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is aborted; otherwise, <c>false</c>.
        /// </value>
        private bool IsAborted {
            get {
                lock (ServiceThreadLock) {
                    // A stopped service counts as aborted, so long loops can stop between items.
                    if (!ServiceStarted)
                        return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Checks for pause event.
        /// </summary>
        private void CheckForPauseEvent() {
            // This blocks the caller in 5-second sleeps while PowerPause is set. It returns early
            // if the service stops, so a pause never holds up shutdown.
            while (true) {
                if (IsAborted)
                    return;

                bool pauseMe = false;
                lock (ServiceThreadLock) {
                    if (PowerPause) {
                        pauseMe = true;
                    }
                }

                if (!pauseMe) {
                    break;
                }
                Thread.Sleep(TimeSpan.FromSeconds(5));
            }
        }


        /// <summary>
        /// Processes the documents for schedule.
        /// </summary>
        /// <param name="ScheduleName">Name of the schedule.</param>
        /// <param name="RuleTrigger">The rule trigger.</param>
        /// <param name="ProcessDateTime">The process date time.</param>
        private void ProcessDocumentsForSchedule(string ScheduleName, WorkflowRuleTrigger RuleTrigger, DateTime ProcessDateTime) {
            // Finite document-age triggers are handled separately.
            if (TryProcessFiniteDocumentAge(ScheduleName, RuleTrigger, ProcessDateTime))
                return;

            // Process up to MaxRecordsToProcessAtOnce docs at a time.
            int maxRecords = MaxRecordsToProcessAtOnce;
            int fromRow = 1;

            // If this is a Content Query on a modified date range, use the trigger's
            // configured maximum record count and run a single pass.
            bool iterativeSecondaryTriggersCached = false;
            if (RuleTrigger.WorkflowTriggerId != null) {
                WorkflowTrigger wfTrigger = RuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId;
                if (wfTrigger.Type == typeof(WorkflowTrigger.ContentQuery).Name) {
                    var cqType = wfTrigger.ActiveTriggerType.ContentQuery;
                    if (cqType == WorkflowTrigger.TriggerType.ContentQueryType.ModifiedDateRange
                        || cqType == WorkflowTrigger.TriggerType.ContentQueryType.ModifiedDateRangeForUniqueValues) {
                        // This replaces the service-wide page size with the trigger's own limit,
                        // but the loop condition still compares against MaxRecordsToProcessAtOnce.
                        maxRecords = wfTrigger.ActiveTriggerType.MaxRecordsToProcess;
                        // This flag turns the loop into a single pass, so a modified-date-range
                        // Content Query fetches one window of up to its own MaxRecordsToProcess
                        // rows.
                        iterativeSecondaryTriggersCached = true;
                    }
                }
            }

            int toRow;
            DocumentCollection scheduledDocs;
            do {
                // Stop taking new work once the memory ceiling is crossed.
                if (!_memoryGate.ShouldTakeNewWork()) {
                    break;
                }
                // Rows are 1-based and inclusive. With fromRow 1 and maxRecords 50, toRow is 50,
                // so each call asks for exactly maxRecords rows.
                toRow = fromRow + (maxRecords - 1);
                scheduledDocs = (DocumentCollection)RuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType
                    .GetObjectForScheduledEvent(RuleTrigger.WorkflowRuleId.Value, fromRow, toRow, ProcessDateTime);

                // A null or empty page means the query has run out of rows, so the loop ends here.
                if (scheduledDocs == null || scheduledDocs.Count == 0)
                    break; // while (...) - no more work to do

                // Each document is handled on its own. An Aborted outcome ends the whole method at
                // once, with no further pages fetched.
                foreach (Document doc in scheduledDocs) {
                    ScheduledDocumentOutcome outcome = ProcessScheduledDocument(ScheduleName, RuleTrigger,
                                                                                doc.Id.Value, ProcessDateTime, null);
                    if (outcome == ScheduledDocumentOutcome.Aborted)
                        return; // service is shutting down
                    // A document whose secondary triggers fail is left where it is, so it would
                    // come back in the same window on the next pass. Moving fromRow past it keeps
                    // the loop from fetching it again. Other outcomes leave fromRow unchanged,
                    // because those documents are expected to drop out of the query's results.
                    if (outcome == ScheduledDocumentOutcome.SecondaryRejected)
                        fromRow++; // skip past a doc whose secondary triggers didn't pass
                }
            } while ((scheduledDocs.Count >= MaxRecordsToProcessAtOnce) && !iterativeSecondaryTriggersCached);
        }
    }
}
