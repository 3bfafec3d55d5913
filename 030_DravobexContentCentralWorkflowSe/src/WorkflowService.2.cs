/*
 * Runs the workflow service's stop, shutdown and power handling, its scheduler callbacks, and two
 * long-lived polling loops. StopService admits one stop under GenerationAdmissionLock and clears
 * ServiceStarted. It then waits until every worker thread has ended and the in-flight counters and
 * the SchedulesBeingProcessed set shared with the callbacks are empty. CreateSchedules registers a
 * recurring check whose CheckSchedulesCallback keeps one scheduler entry per workflow rule trigger
 * in line with the database, rebuilding entries whose type, interval or start settings differ,
 * plus a daily database statistics job. Each scheduler callback carries the SchedulerGeneration
 * captured when it was registered and does work only after TryEnterSchedulerCallback admits it,
 * pairing each admission with ExitSchedulerCallback. LiveEventMethod and
 * RelayFaxResponseCaptureMethod loop until aborted, hold off on license and memory checks, and
 * restart the service after an OutOfMemoryException.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ServiceProcess;
using System.Collections.Generic;

using Dravobex.NetExt.EventScheduler;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WorkflowService
{
    public partial class WorkflowService : ServiceBase
	{
        #region StopService
        /// <summary>
        /// Runs at most once: the Interlocked.Exchange on _stopStarted lets only the first caller
        /// through, so a second stop or a shutdown after a stop returns at once.
        /// mayRequestAdditionalTime decides whether the service control manager is asked for more
        /// time while waiting.
        /// </summary>
        private void StopService(bool mayRequestAdditionalTime)
        {
            // Claiming the stop and clearing ServiceStarted happen together under
            // GenerationAdmissionLock, so any code taking this lock sees both changes or neither.
            lock (GenerationAdmissionLock)
            {
                if (Interlocked.Exchange(ref _stopStarted, 1) != 0)
                {
                    return;
                }
                // The callback cores read ServiceStarted under ServiceThreadLock and return when
                // it is false, so a pass that checks after this write starts no new statistics or
                // schedule-check work.
                Volatile.Write(ref ServiceStarted, false);
            }

            // Signalled ahead of the wait, because the wait below needs
            // ExternalChildOperationsInFlight to fall to zero.
            RequestExternalChildProcessStop();
            Dravobex.ContentCentral.Installation.ServiceStopCoordinator stopCoordinator = new Dravobex.ContentCentral.Installation.ServiceStopCoordinator();
            // Asked to stop here because the wait also requires CrashAnalysisThread to have ended.
            _crashDiagnostics.RequestAnalysisStop();

            stopCoordinator.QueueBestEffort(delegate
            {
                WriteLogEntry(Dravobex.ContentCentral.WorkflowService.ResourceFiles.LocalizedResources.SR_WorkflowService_OnStop_StopRequested, EventLogEntryType.Information);
            });

            if (mayRequestAdditionalTime)
            {
                stopCoordinator.QueueBestEffort(delegate
                {
                    // Converts the coordinator's DefaultBudget to whole milliseconds for the
                    // request; the cast drops any fractional millisecond. Example: a budget of 30
                    // seconds requests 30000.
                    RequestAdditionalTime((int) Dravobex.ContentCentral.Installation.ServiceStopCoordinator.DefaultBudget.TotalMilliseconds);
                });
            }

            ////  Wait for every worker thread, scheduler callback and external child operation to finish
            bool stoppedCleanly = stopCoordinator.WaitUntil(delegate
            {
                // Takes ScheduleThreadLock because the callback cores add to and remove from
                // SchedulesBeingProcessed under that lock. A null thread field counts as finished,
                // just like a thread that is no longer alive.
                lock (ScheduleThreadLock)
                {
                    return Volatile.Read(ref GenerationStartsInFlight) == 0
                        && (StartupThread == null || !StartupThread.IsAlive)
                        && (LiveEventThread == null || !LiveEventThread.IsAlive)
                        && (CreateSchedulesThread == null || !CreateSchedulesThread.IsAlive)
                        && (RelayFaxResponseThread == null || !RelayFaxResponseThread.IsAlive)
                        && (PacketCompletionThread == null || !PacketCompletionThread.IsAlive)
                        && (SignatureCompletionThread == null || !SignatureCompletionThread.IsAlive)
                        && (WorkflowTaskThread == null || !WorkflowTaskThread.IsAlive)
                        && (WorkQueueExpirationThread == null || !WorkQueueExpirationThread.IsAlive)
                        && (MemoryGuardThread == null || !MemoryGuardThread.IsAlive)
                        && (CrashAnalysisThread == null || !CrashAnalysisThread.IsAlive)
                        && Volatile.Read(ref SchedulerCallbacksInFlight) == 0
                        && Volatile.Read(ref ExternalChildOperationsInFlight) == 0
                        && (SchedulesBeingProcessed == null || SchedulesBeingProcessed.Count == 0);
                }
            });

            // stoppedCleanly, the result of WaitUntil, chooses between the Stopped information
            // entry and the ForciblyTerminated warning.
            stopCoordinator.QueueBestEffort(delegate
            {
                WriteLogEntry(stoppedCleanly ? Dravobex.ContentCentral.WorkflowService.ResourceFiles.LocalizedResources.SR_WorkflowService_OnStop_Stopped : Dravobex.ContentCentral.WorkflowService.ResourceFiles.LocalizedResources.SR_WorkflowService_OnStop_ForciblyTerminated, stoppedCleanly ? EventLogEntryType.Information : EventLogEntryType.Warning);
            });
        }
        #endregion

        #region OnPowerEvent
        /// <summary>
        /// Each status is logged as a warning before PowerPause changes. Returning true accepts the
        /// event; for QuerySuspend this grants the suspend request.
        /// </summary>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            WriteLogEntry("OnPowerEvent: PowerBroadcastStatus." + powerStatus.ToString(), EventLogEntryType.Warning);

            ////
            ////  Low battery, suspend query or suspend... pause; anything else... resume
            ////
            if (powerStatus == PowerBroadcastStatus.BatteryLow || powerStatus == PowerBroadcastStatus.QuerySuspend || powerStatus == PowerBroadcastStatus.Suspend)
            {
                // BatteryLow, QuerySuspend and Suspend set PowerPause. Every other status clears
                // it, including resume notifications and a failed suspend query. The callback
                // cores read PowerPause under this same lock and skip their work while it is set.
                lock (ServiceThreadLock)
                {
                    PowerPause = true;
                }
            }
            else
            {
                lock (ServiceThreadLock)
                {
                    PowerPause = false;
                }
            }

            return true;
        }
		#endregion

        #region OnShutdown
        /// <summary>
        /// Goes through the same single-run stop path but never asks for additional time.
        /// </summary>
        protected override void OnShutdown()
        {
            StopService(false);
        }
        #endregion

        #region CreateSchedules
        /// <summary>
        /// Registration is idempotent: the null check under ScheduleThreadLock leaves an existing
        /// scheduleCheckSchedules entry in place on a repeat call, while the statistics
        /// registration and the immediate check below still run.
        /// </summary>
        private void CreateSchedules()
        {
            lock (ScheduleThreadLock)
            {
                if (WorkflowScheduler.GetSchedule("scheduleCheckSchedules") == null)
                {
                    // The first firing is one minute from now. The 10 is the interval, in the same
                    // unit the trigger schedules below express as 60 times their minutes.
                    Dravobex.NetExt.EventScheduler.Schedule s = new IntervalSchedule("scheduleCheckSchedules", DateTime.Now.AddMinutes(1), 10, TimeSpan.Zero, TimeSpan.FromDays(1));
                    s.Active = true;
                    // Captured once at registration, so every later firing carries the generation
                    // that was current then; the callback hands this value to
                    // TryEnterSchedulerCallback, which decides whether the firing may run.
                    int generation = Volatile.Read(ref SchedulerGeneration);
                    s.OnTrigger += delegate(string name) { CheckSchedulesCallback(name, generation); };
                    WorkflowScheduler.AddSchedule(s);
                }
            }
            CreateDatabaseStatsSchedule();
            // Runs one check immediately, against the current generation, instead of waiting a
            // minute for the first timer firing.
            CheckSchedulesCallback("scheduleCheckSchedules");
        }
        #endregion

        #region CreateDatabaseStatsSchedule
        // Daily job that collects index fragmentation statistics and applies log retention.
        private void CreateDatabaseStatsSchedule()
        {
            lock (ScheduleThreadLock)
            {
                if (WorkflowScheduler.GetSchedule(DatabaseStatsScheduleName) == null)
                {
                    // Anchor at 02:00 today, rolled forward by a day when that moment is already
                    // past, so the first run is the next 02:00 and then repeats every 24 hours.
                    DateTime firstRunAt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 2, 0, 0);
                    // Example: at 09:30 the anchor of 02:00 today has passed, so the first run is
                    // 02:00 tomorrow; at 01:15 it stays at 02:00 today.
                    while (firstRunAt < DateTime.Now)
                    {
                        firstRunAt = firstRunAt.AddDays(1);
                    }
                    Dravobex.NetExt.EventScheduler.Schedule s = new DailySchedule(DatabaseStatsScheduleName, firstRunAt);
                    s.Active = true;
                    int generation = Volatile.Read(ref SchedulerGeneration);
                    s.OnTrigger += delegate(string name) { DatabaseStatsCollectionCallback(name, generation); };
                    // An AddSchedule failure is swallowed, leaving the job unregistered until
                    // CreateDatabaseStatsSchedule runs again and finds no schedule.
                    try { WorkflowScheduler.AddSchedule(s); } catch { }
                }
            }
        }

        /// <summary>
        /// Reads the generation current at call time rather than one captured at registration.
        /// </summary>
        private void DatabaseStatsCollectionCallback(string scheduleName)
        {
            DatabaseStatsCollectionCallback(scheduleName, Volatile.Read(ref SchedulerGeneration));
        }
        #endregion

        #region ExternalChildOperationGate
        /// <summary>
        /// Only sets ExternalChildStopRequested and returns without waiting.
        /// </summary>
        private void RequestExternalChildProcessStop()
        {
            ExternalChildStopRequested.Set();
        }
        #endregion

        #region DatabaseStatsCollectionCallback
        private void DatabaseStatsCollectionCallback(string scheduleName, int generation)
        {
            // A refused admission returns without calling ExitSchedulerCallback. Once entry
            // succeeds, the finally gives exactly one exit even when the core throws, which keeps
            // entry and exit balanced.
            if (!TryEnterSchedulerCallback(generation))
            {
                return;
            }

            try
            {
                DatabaseStatsCollectionCallbackCore(scheduleName);
            }
            finally
            {
                ExitSchedulerCallback();
            }
        }

        private void DatabaseStatsCollectionCallbackCore(string scheduleName)
        {
            // The run is skipped while the service is stopped or power-paused. Both flags are read
            // under ServiceThreadLock, the lock OnPowerEvent uses to change PowerPause.
            lock (ServiceThreadLock)
            {
                if (!ServiceStarted || PowerPause)
                {
                    return;
                }
            }

            // The memory gate is asked before the schedule name is claimed, so a refusal leaves
            // nothing to undo.
            if (!_memoryGate.ShouldTakeNewWork())
            {
                return;
            }

            // The schedule name works as a busy marker: if an earlier firing is still running,
            // this one returns instead of running the statistics work twice at the same time.
            // StopService also waits for this set to empty.
            lock (ScheduleThreadLock)
            {
                if (SchedulesBeingProcessed.Contains(scheduleName))
                {
                    return;
                }
                SchedulesBeingProcessed.Add(scheduleName);
            }

            try
            {
                // This early return still passes through the finally, so the name is released.
                if (!TestSqlSchema())
                {
                    return;
                }

                DatabaseStatsCollector.CollectIndexFragmentation();
                // LogRetention receives the memory gate's check as a delegate, and WriteLogEntry
                // for its own logging.
                LogRetention.Run(_memoryGate.ShouldTakeNewWork, WriteLogEntry);
            }
            finally
            {
                // Removed under the same lock used for the add. It runs on success, early return
                // or exception, so a failure never leaves the job marked busy.
                lock (ScheduleThreadLock)
                {
                    SchedulesBeingProcessed.Remove(scheduleName);
                }
            }
        }
        #endregion

        #region CheckSchedulesCallback
        /// <summary>
        /// Used for the immediate run in CreateSchedules; reads the current generation when called.
        /// </summary>
        private void CheckSchedulesCallback(string scheduleName)
        {
            CheckSchedulesCallback(scheduleName, Volatile.Read(ref SchedulerGeneration));
        }

        private void CheckSchedulesCallback(string scheduleName, int generation)
        {
            // Same admission pattern as the statistics callback: no exit after a refusal, exactly
            // one exit otherwise.
            if (!TryEnterSchedulerCallback(generation))
            {
                return;
            }

            try
            {
                CheckSchedulesCallbackCore(scheduleName);
            }
            finally
            {
                ExitSchedulerCallback();
            }
        }

        private void CheckSchedulesCallbackCore(string scheduleName)
        {
            // Each gate returns without logging: stopped or power-paused service, a license gate
            // refusal, an edition that may not process live workflow, or a failed schema test.
            lock (ServiceThreadLock)
            {
                if (!ServiceStarted || PowerPause)
                {
                    return;
                }
            }

            if (!_licenseGate.ShouldProcessWork())
            {
                return;
            }

            UserLicense loggingLicense = new UserLicense();
            if (!WorkflowEditionPolicy.MayProcessLiveWorkflow(loggingLicense.Edition))
            {
                return;
            }

            if (!TestSqlSchema())
            {
                return;
            }
            
            while (true)
            {
                try
                {
                    ////
                    ////  Removed scheduled triggers that have been deactivated or deleted
                    ////
                    lock (ScheduleThreadLock)
                    {                       
                        // Trigger ids queued on WorkflowScheduleRemoveList are removed from the
                        // scheduler when present. Names already gone are skipped, so duplicate
                        // entries in the list do no harm.
                        foreach (string name in WorkflowScheduleRemoveList)
                        {
                            if (WorkflowScheduler.GetSchedule(name) != null)
                            {
                                WorkflowScheduler.RemoveSchedule(name);
                            }
                        }

                        ////
                        ////  Jam away the "to remove" list
                        ////
                        WorkflowScheduleRemoveList.Clear();
                    }                    
                }
                catch
                {
                    // repeat until success
                    Thread.Sleep(5000);
                    continue;
                }
                // Reached only when every removal and the Clear succeed. Any exception leaves the
                // list as it is and retries the whole loop after 5 seconds, with no retry limit.
                break;
            }

            while (true)
            {
                try
                {
                    // Each pass reloads the triggers flagged for scheduled processing. If any step
                    // throws, the whole pass waits 5 seconds and starts again from the first
                    // trigger; entries already rebuilt then match and are left alone.
                    WorkflowRuleTriggerCollection triggers = new WorkflowRuleTriggerCollection();
                    triggers.LoadForScheduledProcessing();

                    foreach (WorkflowRuleTrigger trigger in triggers)
                    {
                        Dravobex.NetExt.EventScheduler.Schedule thisSchedule = null;
                        lock (ScheduleThreadLock)
                        {
                            // Scheduler entries are named by the string form of the trigger id;
                            // that name is how each trigger finds its entry here and how the entry
                            // is named when added below.
                            thisSchedule = WorkflowScheduler.GetSchedule(trigger.Id.Value.ToString());
                        }

                        ////  Workflow / WorkflowRule / WorkflowTrigger
                        WorkflowRule.ProcessIntervalType thisProcessIntervalType = (WorkflowRule.ProcessIntervalType) Enum.Parse(typeof(WorkflowRule.ProcessIntervalType), trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessInterval);

                        // The Enum.Parse above needs the stored ProcessInterval text to name a
                        // ProcessIntervalType member. Otherwise it throws and the pass is retried.
                        bool addSchedule = false;
                        if (thisSchedule == null)
                        {
                            ////  Schedule does not exist... we need to add it
                            addSchedule = true;
                        }
                        else
                        {
                            // These defaults stand for any type the switch does not list: Daily
                            // with interval 0.
                            ScheduleType thisScheduleType = ScheduleType.Daily;
                            long thisInterval = 0;

                            // The interval is in seconds. Example: QuarterHour maps to 15
                            // minutes, giving 900. Daily-family types leave the interval at 0 and
                            // compare by tag only.
                            switch (thisProcessIntervalType)
                            {
                                case WorkflowRule.ProcessIntervalType.Minute:
                                case WorkflowRule.ProcessIntervalType.FiveMinutes:
                                case WorkflowRule.ProcessIntervalType.QuarterHour:
                                case WorkflowRule.ProcessIntervalType.HalfHour:
                                case WorkflowRule.ProcessIntervalType.Hour:
                                    {
                                        // ProcessIntervalTypesInMinutes gives minutes, so Hour
                                        // becomes 60 * 60 = 3600.
                                        thisInterval = 60 * WorkflowRule.ProcessIntervalTypesInMinutes[thisProcessIntervalType];
                                        thisScheduleType = ScheduleType.Interval;
                                        break;
                                    }

                                case WorkflowRule.ProcessIntervalType.Day:
                                case WorkflowRule.ProcessIntervalType.Week:
                                case WorkflowRule.ProcessIntervalType.Quarter:
                                case WorkflowRule.ProcessIntervalType.Month:
                                case WorkflowRule.ProcessIntervalType.Year:
                                    {
                                        thisScheduleType = ScheduleType.Daily;
                                        break;
                                    }
                            }

                            ////  Check the Schedule settings, they will need to be removed and recreated if incorrect
                            bool removeSchedule = false;              
                            // Only daily entries are given a tag, when they are added below. An
                            // entry whose tag is missing, or is not an int?[], skips this check
                            // and is judged by type and interval alone.
                            int?[] tag = thisSchedule.Tag as int?[];
                            if (thisSchedule is DailySchedule && tag != null)
                            {
                                ////  Verify the settings
                                int?[] expectedTag = new int?[] {(int) thisProcessIntervalType, trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartDay, trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartHour, trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartMinute};
                                // A difference in interval type, start day, start hour or start
                                // minute forces a rebuild. Lifted nullable comparison treats two
                                // nulls as equal and a null against a value as different.
                                if (tag[0] != expectedTag[0] || tag[1] != expectedTag[1] || tag[2] != expectedTag[2] || tag[3] != expectedTag[3])
                                {
                                    removeSchedule = true;
                                }
                            }

                            // A type change, such as a rule moving from HalfHour to Day, forces a
                            // rebuild, and so does a changed interval on interval entries. Daily
                            // entries never have their interval compared.
                            if (thisSchedule.Type != thisScheduleType || 
                                (thisSchedule.Type == ScheduleType.Interval && thisSchedule.Interval != thisInterval))
                            {
                                removeSchedule = true;
                            }

                            // When nothing differs, the entry stays and only its Active flag is
                            // refreshed from the rule's Enabled value, so enabling or disabling a
                            // rule needs no rebuild.
                            if (removeSchedule)
                            {
                                ////  Remove the Schedule, will re-add it
                                lock (ScheduleThreadLock)
                                {
                                    // The old entry goes before the new one is added below under
                                    // the same name.
                                    WorkflowScheduler.RemoveSchedule(thisSchedule.Name);
                                }
                                addSchedule = true;
                            }
                            else
                            {
                                ////  Schedule is fine... verify that the active state is correct
                                thisSchedule.Active = trigger.UpToWorkflowRuleByWorkflowRuleId.Enabled.Value;
                            }
                        }

                        if (addSchedule)
                        {
                            ////  Add the schedule interval
                            int thisMinute = DateTime.Now.Minute;
                            // The start time defaults to the current hour and minute with seconds
                            // set to zero. Example: a QuarterHour rule added at 14:20:37 starts at
                            // 14:20:00 today and repeats every 900.
                            int thisHour = DateTime.Now.Hour;

                            // AddHours(1).Hour wraps at midnight: at 23:20 the hour becomes 0,
                            // which gives 00:20 on the current date.
                            if (thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Hour)
                            {
                                // Hour starts in the next hour at the current minute unless a
                                // start hour or start minute overrides it. Example: at 14:20 with
                                // no settings it starts at 15:20.
                                thisHour = DateTime.Now.AddHours(1).Hour;
                            }

                            // Start minute and start hour settings apply only to Hour and the
                            // daily family; Minute through HalfHour always start from the current
                            // time. For Hour, a set start hour replaces the next-hour default: at
                            // 14:20 with start hour 9 and start minute 5, the first time is 09:05
                            // today.
                            if (thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Hour || 
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Day || 
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Week || 
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Quarter || 
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Month || 
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Year)
                            {
                                ////  Optional settings
                                if (trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartMinute.HasValue)
                                {
                                    thisMinute = trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartMinute.Value;
                                }
                                if (trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartHour.HasValue)
                                {
                                    thisHour = trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartHour.Value;
                                }
                            }

                            // The date is always today's. ProcessStartDay plays no part in this
                            // time and is only stored in the tag.
                            DateTime thisDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, thisHour, thisMinute, 0);

                            if (thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Minute ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.FiveMinutes ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.QuarterHour ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.HalfHour ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Hour)
                            {
                                ////  Add it as an interval
                                Dravobex.NetExt.EventScheduler.Schedule s = new IntervalSchedule(trigger.Id.Value.ToString(), thisDateTime, 60 * WorkflowRule.ProcessIntervalTypesInMinutes[thisProcessIntervalType], TimeSpan.Zero, TimeSpan.FromDays(1));
                                // Captured at registration, as for the check schedule, and passed
                                // to ProcessWorkflowRuleTriggerFromSchedule on every firing.
                                int intervalGeneration = Volatile.Read(ref SchedulerGeneration);
                                s.OnTrigger += delegate(string name) { ProcessWorkflowRuleTriggerFromSchedule(name, intervalGeneration); };
                                s.Active = trigger.UpToWorkflowRuleByWorkflowRuleId.Enabled.Value;
                                Exception intervalScheduleFailure;
                                // A failed registration is logged and the pass moves on to the
                                // next trigger. With no entry in place, the next check pass finds
                                // a null schedule and tries to add it again. The log throttle is
                                // keyed per trigger id, and the surrounding try keeps a logging
                                // failure from restarting the pass.
                                if (!TryAddWorkflowSchedule(s, out intervalScheduleFailure))
                                {
                                    try { WriteThrottledLogEntry("AddSchedule:" + trigger.Id.ToString(), String.Format("Failed to add the interval schedule for workflow rule trigger {0} (workflow rule {1}); the rule will not run on its schedule until registration succeeds. Exception type: {2}", trigger.Id, trigger.WorkflowRuleId, intervalScheduleFailure.GetType().FullName), EventLogEntryType.Warning); } catch { }
                                }
                            }
                            else
                            {
                                ////  Move the day forward until it is no longer in the past, allows us to use the 
                                ////  settings "Run on the x day of the month" and properly schedule it
                                ////  No matter what day we are on
                                while (thisDateTime < DateTime.Now)
                                {
                                    // Example: a Day rule with a start of 06:30, registered at
                                    // 14:20, first runs at 06:30 tomorrow; registered at 05:00, it
                                    // runs at 06:30 today. Only this daily branch rolls the time
                                    // forward.
                                    thisDateTime = thisDateTime.AddDays(1);
                                }
                                ////  Add it as a daily schedule
                                Dravobex.NetExt.EventScheduler.Schedule s = new DailySchedule(trigger.Id.Value.ToString(), thisDateTime);
                                int dailyGeneration = Volatile.Read(ref SchedulerGeneration);
                                s.OnTrigger += delegate(string name) { ProcessWorkflowRuleTriggerFromSchedule(name, dailyGeneration); };
                                s.Active = trigger.UpToWorkflowRuleByWorkflowRuleId.Enabled.Value;
                                // Holds the settings that later passes compare to detect edits.
                                s.Tag = new int?[] {(int) thisProcessIntervalType, trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartDay, trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartHour, trigger.UpToWorkflowTriggerByWorkflowTriggerId.ProcessStartMinute};
                                Exception dailyScheduleFailure;
                                if (!TryAddWorkflowSchedule(s, out dailyScheduleFailure))
                                {
                                    try { WriteThrottledLogEntry("AddSchedule:" + trigger.Id.ToString(), String.Format("Failed to add the daily schedule for workflow rule trigger {0} (workflow rule {1}); the rule will not run on its schedule until registration succeeds. Exception type: {2}", trigger.Id, trigger.WorkflowRuleId, dailyScheduleFailure.GetType().FullName), EventLogEntryType.Warning); } catch { }
                                }
                            }

                            ////  Run now option
                            if (thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Hour ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Day ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Week ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Quarter ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Month ||
                                thisProcessIntervalType == WorkflowRule.ProcessIntervalType.Year)
                            {
                                // ServiceStartAndSchedule triggers also run once right away whenever their
                                // schedule is created or recreated, not just at the scheduled
                                // time.
                                if (trigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.ScheduleRun == WorkflowTrigger.TriggerType.ScheduleRunType.ServiceStartAndSchedule)
                                {
                                    // Uses the single-argument overload, so the run is evaluated
                                    // against the current generation. It only follows a fresh add
                                    // or rebuild, never an unchanged entry.
                                    ProcessWorkflowRuleTriggerFromSchedule(trigger.Id.Value.ToString());
                                }
                            }
                        }
                    }
                }
                catch
                {
                    ////  Repeat until success
                    Thread.Sleep(5000);
                    continue;
                }
                break;
            }
        }
        #endregion

        /// <summary>
        /// Returns false with the exception instead of throwing, so one rejected registration does
        /// not abort and restart the whole pass. The add is made under ScheduleThreadLock, like the
        /// other scheduler changes here.
        /// </summary>
        private bool TryAddWorkflowSchedule(Dravobex.NetExt.EventScheduler.Schedule schedule, out Exception failure)
        {
            failure = null;
            lock (ScheduleThreadLock)
            {
                try { WorkflowScheduler.AddSchedule(schedule); return true; }
                catch (Exception e) { failure = e; return false; }
            }
        }

        #region LiveEventMethod
        /// <summary>
        /// Polls for one live-event ServiceCommand at a time until IsAborted is set. The loop and
        /// the thread also end when the schema test fails or when the edition may not process live
        /// workflow.
        /// </summary>
        private void LiveEventMethod()
        {
            try
            {
                while (true)
                {
                    if (IsAborted)
                    {
                        break;
                    }

                    CheckForPauseEvent();
                    // A license refusal waits 60 seconds before checking again and skips the
                    // schema test and all database work.
                    if (!_licenseGate.ShouldProcessWork())
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(60));
                        continue;
                    }
                    ////  Yield (don't touch the database) while the workstation is low on memory.
                    if (PausedForMemoryPressure())
                    {
                        continue;
                    }

                    if (TestSqlSchema())
                    {
                        try
                        {
                            UserLicense loggingLicense = new UserLicense();
                            if (!WorkflowEditionPolicy.MayProcessLiveWorkflow(loggingLicense.Edition))
                            {
                                string entLicMsg = Dravobex.ContentCentral.WorkflowService.ResourceFiles.LocalizedResources.SR_WorkflowService_LiveEventMethod_EnterpriseEdition;
                                WriteLogEntry(entLicMsg, EventLogEntryType.Error);
                                break;
                            }

                            ////
                            ////  Grab a record
                            ////
                            ServiceCommand sc = CheckForLiveEvent();
                            // The command runs through the quarantine, keyed by its id, with a
                            // description naming the command and its documents. Success is
                            // recorded only when RunContained returns true.
                            if (sc != null)
                            {
                                Guid commandId = sc.Id.Value;
                                if (_liveEventQuarantine.RunContained(
                                    commandId,
                                    String.Format("workflow live-event ServiceCommand {0} (document {1}; post-scan document {2})",
                                        commandId, sc.DocumentId, sc.PostScanDocumentId),
                                    delegate
                                    {
                                        // DoLiveEvent runs inside the scope returned by
                                        // BeginDownstreamCommandConsumption for this command id,
                                        // and the using disposes that scope even if DoLiveEvent
                                        // throws.
                                        using (Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationDocumentExportService
                                            .BeginDownstreamCommandConsumption(commandId))
                                        {
                                            DoLiveEvent(sc);
                                        }
                                    }))
                                {
                                    _liveEventQuarantine.RecordSuccess(commandId);
                                }
                            }
                            else
                            {
                                ////  Nothing to take... wait a moment before polling again
                                Thread.Sleep(TimeSpan.FromSeconds(1));
                            }
                        }
                        catch (System.Data.SqlClient.SqlException)
                        {
                        }
                        catch (OutOfMemoryException)
                        {
                            // Rethrown so the outer handler can write diagnostics and restart. A
                            // SqlException caught above is dropped, and the loop polls again
                            // straight away without sleeping.
                            throw;
                        }
                        catch (Exception e)
                        {
                            // Non-SQL failure in the poll/setup path: log it (throttled), back off
                            // and keep polling.
                            WriteThrottledLogEntry("LiveEventPollWedge", "Live-event workflow poll/setup failed with a non-SQL error; live-event workflow processing is paused for this cycle and will retry. Exception: " + e, EventLogEntryType.Error);
                            // The 5 second back-off keeps a failure that keeps happening from
                            // spinning the loop, and the fixed throttle key groups the repeated
                            // log entries.
                            Thread.Sleep(TimeSpan.FromSeconds(5));
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (OutOfMemoryException m)
            {
                // The metrics dictionary is copied under _documentMetricsLock, so the crash report
                // gets a snapshot taken while no other holder of that lock can change the
                // original.
                Dictionary<Guid, DocumentProcessingMetrics> docMetrics;
                lock (_documentMetricsLock)
                {
                    docMetrics = new Dictionary<Guid, DocumentProcessingMetrics>(_documentMetrics);
                }
                _crashDiagnostics.SetDocumentMetrics(docMetrics, DocumentsBeingProcessed, PostScanDocumentsBeingProcessed);
                _crashDiagnostics.WriteCrashDiagnostics("OutOfMemoryException in LiveEventMethod - " + m.Message);
                // Diagnostics are written before the restart is requested, so the crash details
                // are recorded first.
                Dravobex.ContentCentral.BusinessObjects.ServiceRestartUtility.RestartService("Dravobex Content Central Workflow Service", "OutOfMemoryException in LiveEventMethod - " + m.Message + " - restarting service", WriteLogEntry); ////  Restart the service
            }
            catch (Exception ex)
            {
                // Any other exception that escapes the inner try, including one from the pause,
                // license or memory checks, ends the thread after one log entry. The message holds
                // the full text of the exception and then of each inner exception in turn.
                string exMsg = Dravobex.ContentCentral.WorkflowService.ResourceFiles.LocalizedResources.SR_WorkflowService_LiveEventMethod_Error;
                exMsg += System.Environment.NewLine + System.Environment.NewLine;
                exMsg += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    exMsg += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;
                }
                WriteLogEntry(exMsg, EventLogEntryType.Error);
            }
        }
		#endregion

        #region RelayFaxResponseCaptureMethod
        /// <summary>
        /// Same loop shape as LiveEventMethod, but polling for RelayFax confirmations instead of
        /// service commands.
        /// </summary>
        private void RelayFaxResponseCaptureMethod()
        {
            try
            {
                while (true)
                {
                    if (IsAborted)
                    {
                        break;
                    }

                    CheckForPauseEvent();
                    if (!_licenseGate.ShouldProcessWork())
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(60));
                        continue;
                    }
                    ////  Yield (don't touch the database) while the workstation is low on memory.
                    if (PausedForMemoryPressure())
                    {
                        continue;
                    }

                    if (TestSqlSchema())
                    {
                        try
                        {
                            Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FaxSettings faxSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FaxSettings();
                            // Capture runs only when RelayFax is the server type, a server address
                            // is set, confirmation is enabled, and a POP3 host and username are
                            // set. Otherwise the settings are read again every 5 seconds, so a
                            // configuration change is picked up without a restart.
                            if (faxSettings.ServerType != Dravobex.ContentCentral.BusinessObjects.FaxServerType.RelayFax || String.IsNullOrEmpty(faxSettings.ServerAddress) || !faxSettings.EnableConfirmation || String.IsNullOrEmpty(faxSettings.ConfirmationPop3Host) || String.IsNullOrEmpty(faxSettings.ConfirmationUsername))
                            {
                                Thread.Sleep(TimeSpan.FromSeconds(5));
                                continue;
                            }

                            // After a capture the loop waits 30 seconds in three 10 second steps,
                            // checking abort and pause between steps, so a stop is noticed within
                            // about 10 seconds rather than 30.
                            DoRelayFaxResponseCapture(faxSettings); Thread.Sleep(TimeSpan.FromSeconds(10));
                            if (IsAborted) break; CheckForPauseEvent(); Thread.Sleep(TimeSpan.FromSeconds(10));
                            if (IsAborted) break; CheckForPauseEvent(); Thread.Sleep(TimeSpan.FromSeconds(10));
                        }
                        catch (System.Data.SqlClient.SqlException)
                        {
                        }
                        catch (OutOfMemoryException)
                        {
                            // Passed on to the outer handler. A SqlException caught above is
                            // ignored, and polling resumes at once.
                            throw;
                        }
                        catch (Exception e)
                        {
                            // Non-SQL failure in the poll/setup path: log it (throttled), back off
                            // and keep polling.
                            WriteThrottledLogEntry("RelayFaxResponseCapturePollWedge", "RelayFax response-capture poll/setup failed with a non-SQL error; response capture is paused for this cycle and will retry. Exception: " + e, EventLogEntryType.Error);
                            // Same throttled log and 5 second back-off as the live-event loop,
                            // under this loop's own throttle key.
                            Thread.Sleep(TimeSpan.FromSeconds(5));
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (OutOfMemoryException m)
            {
                // Same snapshot-then-restart sequence as in LiveEventMethod, with this method's
                // name in the diagnostics and restart message.
                Dictionary<Guid, DocumentProcessingMetrics> docMetrics;
                lock (_documentMetricsLock)
                {
                    docMetrics = new Dictionary<Guid, DocumentProcessingMetrics>(_documentMetrics);
                }
                _crashDiagnostics.SetDocumentMetrics(docMetrics, DocumentsBeingProcessed, PostScanDocumentsBeingProcessed);
                _crashDiagnostics.WriteCrashDiagnostics("OutOfMemoryException in RelayFaxResponseCaptureMethod - " + m.Message);
                Dravobex.ContentCentral.BusinessObjects.ServiceRestartUtility.RestartService("Dravobex Content Central Workflow Service", "OutOfMemoryException in RelayFaxResponseCaptureMethod - " + m.Message + " - restarting service", WriteLogEntry); ////  Restart the service
            }
            catch (Exception ex)
            {
                // Logged once with every inner exception, after which the thread ends.
                string exMsg = Dravobex.ContentCentral.WorkflowService.ResourceFiles.LocalizedResources.SR_WorkflowService_RelayFaxResponseCapture_Error;
                exMsg += System.Environment.NewLine + System.Environment.NewLine;
                exMsg += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    exMsg += ex.ToString() + System.Environment.NewLine + System.Environment.NewLine;
                }
                WriteLogEntry(exMsg, EventLogEntryType.Error);
            }
        }
		#endregion
    }
}
