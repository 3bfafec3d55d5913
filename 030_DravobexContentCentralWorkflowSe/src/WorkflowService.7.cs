/*
 * Runs scheduled workflow rules over batches of post-scan documents or packets, runs each rule's
 * ordered actions on every item that qualifies, and saves a completion row for it. The same
 * partial class also holds event-log helpers, a memory-guard monitor with a periodic status
 * report, and calendar helpers. The batch loops check _memoryGate before each batch;
 * MemoryGuardMonitorMethod refreshes that gate on its own thread. In-flight post-scan document
 * IDs, running schedule names and per-document metrics are shared across threads, each guarded by
 * its own lock object. Scheduled processing has to remove its schedule name through
 * RemoveScheduleFromProcessingList when it aborts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using Microsoft.Web.Administration;
using Dravobex.ContentCentral.WorkflowService.ResourceFiles;

namespace Dravobex.ContentCentral.WorkflowService
{
	public partial class WorkflowService : ServiceBase
	{
		/// <summary>
		/// Fetches the rule's matching post-scan documents in windows of 100 rows, Low through
		/// Low+99. Low moves up by one only for each document that an AND-rule secondary trigger
		/// rejects; processed documents leave it unchanged. For example, if the first window 1..100
		/// rejects three documents, the next request is 4..103. Paging continues while a batch
		/// returns at least MaxRecordsToProcessAtOnce rows.
		/// </summary>
		private void ProcessPostScanDocumentsForSchedule(string ScheduleName, WorkflowRuleTrigger RuleTrigger, DateTime ProcessDateTime)
		{
			int Low = 1;
			int High = 0;
			PostScanDocumentCollection offs;
			do
			{
				// Under memory pressure no further batch is fetched; documents already handled
				// stay done, and the rest wait for a later run.
				if (!_memoryGate.ShouldTakeNewWork())
				{
					break;
				}

				High = Low + 99;
				offs = (PostScanDocumentCollection)RuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.GetObjectForScheduledEvent(RuleTrigger.WorkflowRuleId.Value, Low, High, ProcessDateTime);
				if (offs == null || ((esEntityCollection)offs).Count == 0)
				{
					break;
				}
				foreach (PostScanDocument postScanDocument in offs)
				{
					// On abort the schedule name is released so the schedule can run again; a
					// failure while releasing it is swallowed, and the method still returns.
					if (IsAborted)
					{
						try
						{
							RemoveScheduleFromProcessingList(ScheduleName);
							return;
						}
						catch
						{
							return;
						}
					}
					CheckForPauseEvent();
					Boolean flag = false;
					// Claims the document ID so two schedules never run rules on the same document
					// at once; flag is true when another thread already holds it.
					lock (PostScanDocumentThreadLock)
					{
						if (PostScanDocumentsBeingProcessed.Contains(((esPostScanDocument)postScanDocument).Id.Value))
						{
							flag = true;
						}
						else
						{
							PostScanDocumentsBeingProcessed.Add(((esPostScanDocument)postScanDocument).Id.Value);
						}
					}
					if (flag)
					{
						// Polls every 250 ms for up to 30 seconds for the other holder to release
						// the ID. If it is never released, flag stays true and the document is
						// skipped for this pass without touching the other thread's claim.
						TimeSpan timeSpan = TimeSpan.FromSeconds(30);
						DateTime dateTime = DateTime.Now;
						while (DateTime.Now <= dateTime.Add(timeSpan))
						{
							if (IsAborted)
							{
								try
								{
									RemoveScheduleFromProcessingList(ScheduleName);
									return;
								}
								catch
								{
									return;
								}
							}
							CheckForPauseEvent();
							lock (PostScanDocumentThreadLock)
							{
								if (!PostScanDocumentsBeingProcessed.Contains(((esPostScanDocument)postScanDocument).Id.Value))
								{
									PostScanDocumentsBeingProcessed.Add(((esPostScanDocument)postScanDocument).Id.Value);
									flag = false;
									break;
								}
							}
							Thread.Sleep(TimeSpan.FromMilliseconds(250));
						}
					}
					if (!flag)
					{
						Boolean documentNeetsToBeProc = true;
						// For an AND rule, every other trigger of the same rule must also pass for
						// this document, given as its ID in "N" format (32 hex digits, no
						// hyphens). The Id comparison skips the trigger that fired.
						if (((esWorkflowRule)RuleTrigger.UpToWorkflowRuleByWorkflowRuleId).TriggerBoolean == WorkflowRule.BooleanType.AND.ToString())
						{
							foreach (WorkflowRuleTrigger workflowRuleTrigger in RuleTrigger.UpToWorkflowRuleByWorkflowRuleId.WorkflowRuleTriggerCollectionByWorkflowRuleId)
							{
								if (workflowRuleTrigger.Id != ((esWorkflowRuleTrigger)RuleTrigger).Id && !workflowRuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.SecondaryTriggerPasses(((esPostScanDocument)postScanDocument).Id.Value.ToString("N"), ProcessDateTime))
								{
									documentNeetsToBeProc = false;
									Low++;
									break;
								}
							}
						}
						if (documentNeetsToBeProc)
						{
							WorkflowRuleCompletion wrcpl;
							try
							{
								ProcessWorkflowRuleActions(RuleTrigger, ((esPostScanDocument)postScanDocument).Id.Value.ToString("N"), new Dictionary<string, string>());
							}
							catch (Exception ex)
							{
								// The claim is released before the exception is rethrown so the
								// document is not locked out. No completion row is saved, and the
								// wrapped message names the document ID.
								try
								{
									lock (PostScanDocumentThreadLock)
									{
										if (PostScanDocumentsBeingProcessed.Contains(((esPostScanDocument)postScanDocument).Id.Value))
										{
											PostScanDocumentsBeingProcessed.Remove(((esPostScanDocument)postScanDocument).Id.Value);
										}
									}
								}
								catch
								{
								}
								throw new Exception(ex.ToString() + Environment.NewLine + Environment.NewLine + string.Format(LocalizedResources.SR_WorkflowService_ProcessDocumentsForSchedule_NextRuleCycleFormat, ((esPostScanDocument)postScanDocument).Id.Value.ToString()));
							}
							wrcpl = new WorkflowRuleCompletion();
							// Trigger types that include the document ID keep one completion row
							// per document and rule; all others keep one row per rule. An existing
							// row is reused, otherwise a new one is added, and ModifiedUtc is set
							// to this run's time.
							if (RuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.IncludeDocumentIdInWorkflowRuleCompletion)
							{
								if (!wrcpl.LoadByPostScanDocumentAndWorkflowRule(((esPostScanDocument)postScanDocument).Id.Value, ((esWorkflowRuleTrigger)RuleTrigger).WorkflowRuleId.Value))
								{
									((esEntity)wrcpl).AddNew();
									((esWorkflowRuleCompletion)wrcpl).PostScanDocumentId = ((esPostScanDocument)postScanDocument).Id.Value;
									((esWorkflowRuleCompletion)wrcpl).WorkflowRuleId = ((esWorkflowRuleTrigger)RuleTrigger).WorkflowRuleId.Value;
								}
							}
							else if (!wrcpl.LoadByWorkflowRuleForSingleValueType(((esWorkflowRuleTrigger)RuleTrigger).WorkflowRuleId.Value))
							{
								((esEntity)wrcpl).AddNew();
								((esWorkflowRuleCompletion)wrcpl).WorkflowRuleId = ((esWorkflowRuleTrigger)RuleTrigger).WorkflowRuleId.Value;
							}
							((esWorkflowRuleCompletion)wrcpl).ModifiedUtc = ProcessDateTime;
							((esEntity)wrcpl).Save();
						}
						// Releases the claim whether the rule's actions ran or the AND check
						// rejected the document.
						lock (PostScanDocumentThreadLock)
						{
							if (PostScanDocumentsBeingProcessed.Contains(((esPostScanDocument)postScanDocument).Id.Value))
							{
								PostScanDocumentsBeingProcessed.Remove(((esPostScanDocument)postScanDocument).Id.Value);
							}
						}
					}
				}
			}
			while (((esEntityCollection)offs).Count >= MaxRecordsToProcessAtOnce);
		}

		/// <summary>
		/// Same paging as the post-scan loop, but each document's SpecialBinder text is the packet
		/// key, and work is identified by packet template plus key rather than by document ID. No
		/// in-flight set is kept for packets.
		/// </summary>
		private void ProcessPacketsForSchedule(string ScheduleName, WorkflowRuleTrigger RuleTrigger, DateTime ProcessDateTime)
		{
			Guid value = RuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.PacketTemplateId.Value;
			int Low = 1;
			int High = 0;
			DocumentCollection discDocuments;
			do
			{
				if (!_memoryGate.ShouldTakeNewWork())
				{
					break;
				}

				High = Low + 99;
				discDocuments = (DocumentCollection)RuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.GetObjectForScheduledEvent(RuleTrigger.WorkflowRuleId.Value, Low, High, ProcessDateTime);
				if (discDocuments == null || ((esEntityCollection)discDocuments).Count == 0)
				{
					break;
				}
				foreach (Document document in discDocuments)
				{
					// Documents with an empty key are skipped before the abort and pause checks
					// and do not advance Low.
					string keyValue = ((esEntity)document).SpecialBinder.ToString();
					if (string.IsNullOrEmpty(keyValue))
					{
						continue;
					}
					if (IsAborted)
					{
						try
						{
							RemoveScheduleFromProcessingList(ScheduleName);
							return;
						}
						catch
						{
							return;
						}
					}
					CheckForPauseEvent();
					Boolean flag = true;
					if (((esWorkflowRule)RuleTrigger.UpToWorkflowRuleByWorkflowRuleId).TriggerBoolean == WorkflowRule.BooleanType.AND.ToString())
					{
						foreach (WorkflowRuleTrigger workflowRuleTrigger in RuleTrigger.UpToWorkflowRuleByWorkflowRuleId.WorkflowRuleTriggerCollectionByWorkflowRuleId)
						{
							// AND rules check the other triggers against the packet key string
							// rather than a document ID.
							if (workflowRuleTrigger.Id != ((esWorkflowRuleTrigger)RuleTrigger).Id && !workflowRuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.SecondaryTriggerPasses(keyValue, ProcessDateTime))
							{
								flag = false;
								Low++;
								break;
							}
						}
					}
					if (flag)
					{
						Packet packet = null;
						try
						{
							// Any failure here is rethrown with a message that names the packet
							// template ID, not the key. The completion row is then not saved, and
							// the rest of the batch is abandoned.
							packet = new Packet(value, keyValue);
							ProcessWorkflowRuleActions(RuleTrigger, packet, new Dictionary<string, string>());
						}
						catch (Exception arg)
						{
							throw new Exception(arg.ToString() + Environment.NewLine + Environment.NewLine + string.Format(LocalizedResources.SR_WorkflowService_ProcessDocumentsForSchedule_NextRuleCycleFormat, value.ToString()));
						}
						if (!string.IsNullOrEmpty(keyValue))
						{
							WorkflowRulePacketCompletion workflowRulePacketCompletion = new WorkflowRulePacketCompletion();
							// One completion row per packet template, key and rule, created when
							// missing and stamped with this run's time.
							if (!workflowRulePacketCompletion.LoadByPacketAndWorkflowRule(packet, ((esWorkflowRuleTrigger)RuleTrigger).WorkflowRuleId.Value))
							{
								((esEntity)workflowRulePacketCompletion).AddNew();
								((esWorkflowRulePacketCompletion)workflowRulePacketCompletion).PacketTemplateId = value;
								((esWorkflowRulePacketCompletion)workflowRulePacketCompletion).PacketTemplateKeyFieldValue = keyValue;
								((esWorkflowRulePacketCompletion)workflowRulePacketCompletion).WorkflowRuleId = ((esWorkflowRuleTrigger)RuleTrigger).WorkflowRuleId.Value;
							}
							((esWorkflowRulePacketCompletion)workflowRulePacketCompletion).ModifiedUtc = ProcessDateTime;
							((esEntity)workflowRulePacketCompletion).Save();
						}
					}
				}
			}
			while (((esEntityCollection)discDocuments).Count >= MaxRecordsToProcessAtOnce);
		}

		/// <summary>
		/// Runs the enabled rule's actions in stored order on ObjectToProcess. Each action receives
		/// the object by ref, so an action can replace what later actions see. A disabled rule, a
		/// null Enabled flag or a load that returns false runs no actions.
		/// </summary>
		private void ProcessWorkflowRuleActions(WorkflowRuleTrigger RuleTrigger, object ObjectToProcess, Dictionary<string, string> Parameters)
		{
			Nullable<Guid> docIdForMetrics = null;
			// Metrics are kept only when the object is a string that parses as a Guid, such as the
			// "N" form passed by the post-scan loop; packets are not tracked.
			if (ObjectToProcess is string && Guid.TryParse(ObjectToProcess as string, out Guid docId))
			{
				docIdForMetrics = docId;
			}
			try
			{
				if (docIdForMetrics.HasValue)
				{
					StartTrackingDocumentMetrics(docIdForMetrics.Value, ((esWorkflowRuleTrigger)RuleTrigger).WorkflowRuleId);
				}

				WorkflowRule wfr = RuleTrigger.UpToWorkflowRuleByWorkflowRuleId;
				WorkflowRule.ObjectType wt = RuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.ObjectType;
				WorkflowRuleActionCollection wras = new WorkflowRuleActionCollection();
				if (wfr.Enabled.HasValue && wfr.Enabled.Value && wras.LoadByWorkflowRuleInOrder(wfr.Id.Value))
				{
					foreach (WorkflowRuleAction workflowRuleAction in wras)
					{
						workflowRuleAction.UpToWorkflowActionByWorkflowActionId.ActiveActionType.PerformAction(ref ObjectToProcess, wt, RuleTrigger, Parameters);
					}
				}
			}
			finally
			{
				// Tracking stops in finally, so an entry is removed even when an action throws.
				if (docIdForMetrics.HasValue)
				{
					StopTrackingDocumentMetrics(docIdForMetrics.Value);
				}
			}
		}

		/// <summary>
		/// Thread-safe method to start tracking processing metrics for a document
		/// </summary>
		private void StartTrackingDocumentMetrics(Guid documentId, Nullable<Guid> workflowRuleId)
		{
			// Extra safety guard: exceptions from this metrics mechanism should never
			// abort the service.
			try
			{
				lock (_documentMetricsLock)
				{
					// Only the first start for a document is recorded; a second start while it is
					// still tracked keeps the existing entry and its start time.
					if (!_documentMetrics.ContainsKey(documentId))
					{
						DocumentProcessingMetrics metrics = new DocumentProcessingMetrics
						{
							DocumentId = documentId,
							ProcessingStartedUtc = DateTime.UtcNow,
							WorkflowRuleId = workflowRuleId,
							StartMemoryBytes = GC.GetTotalMemory(false)
						};

						// Try to get the DocTypeId from the document
						try
						{
							// The document lookup runs while _documentMetricsLock is held, so
							// other threads starting or stopping metrics wait for this database
							// read.
							Document document = new Document();
							if (document.LoadByPrimaryKey(documentId))
							{
								metrics.DocTypeId = document.DocTypeId;
							}
						}
						catch
						{
							// Ignore errors getting doc type ID
						}

						_documentMetrics[documentId] = metrics;
					}
				}
			}
			catch
			{
				// Ignore any issues with metrics tracking - don't let it break the service
				return;
			}
		}

		/// <summary>
		/// Thread-safe method to stop tracking processing metrics for a document.
		/// (Metrics are currently not persisted anywhere; this only cleans up state.)
		/// </summary>
		private void StopTrackingDocumentMetrics(Guid documentId)
		{
			// Extra safety guard: exceptions from this metrics mechanism should never
			// abort the service.
			try
			{
				lock (_documentMetricsLock)
				{
					// Dictionary.Remove on an ID that is not tracked just returns false, so
					// stopping twice is harmless.
					_documentMetrics.Remove(documentId);
				}
			}
			catch
			{
				// Ignore any issues with metrics cleanup - don't let it break the service
				return;
			}
		}

		private void RemoveScheduleFromProcessingList(string ScheduleName)
		{
			// Removing a name that is not in the list is a no-op.
			lock (ScheduleThreadLock)
			{
				if (SchedulesBeingProcessed.Contains(ScheduleName))
				{
					SchedulesBeingProcessed.Remove(ScheduleName);
				}
			}
		}

		private void WriteLogEntry(string Message, EventLogEntryType LogType)
		{
			// EventLogLock serializes writes so concurrent threads do not interleave calls to
			// Messaging.WriteLogEntry.
			lock (EventLogLock)
			{
				Messaging.WriteLogEntry(eventLog, Message, LogType);
			}
		}

		/// <summary>
		/// Writes at most one event per throttle key per <see cref="ThrottledCatchLogInterval"/>; if the log API
		/// fails, swallows the error and continues.
		/// </summary>
		private void WriteThrottledLogEntry(string throttleKey, string message, EventLogEntryType logType)
		{
			try
			{
				// The dictionary itself serves as the lock. The timestamp is stored before
				// writing, so a failed write still suppresses that key for the interval. For
				// example, with a ten-minute interval, a second call for the same key four minutes
				// later returns without logging.
				lock (ThrottledCatchLogLastWriteUtc)
				{
					if (ThrottledCatchLogLastWriteUtc.TryGetValue(throttleKey, out DateTime lastUtc) &&
					    DateTime.UtcNow - lastUtc < ThrottledCatchLogInterval)
					{
						return;
					}
					ThrottledCatchLogLastWriteUtc[throttleKey] = DateTime.UtcNow;
				}
				WriteLogEntry(message, logType);
			}
			catch
			{
				// Ignore logging failures for throttled service issues.
			}
		}

		private void WriteLogEntryForBeginProcess(string name)
		{
			WriteLogEntry(string.Format(LocalizedResources.SR_WorkflowService_WriteLogEntryForBeginProcess_BeginWorkflowRule, name), EventLogEntryType.Information);
		}

		private void WriteLogEntryForEndProcess(string name)
		{
			WriteLogEntry(string.Format(LocalizedResources.SR_WorkflowService_WriteLogEntryForEndProcess_EndWorkflowRule, name), EventLogEntryType.Information);
		}

		private void WriteLogEntryForAbortProcess(string name, Exception ex)
		{
			WriteLogEntry(string.Format(LocalizedResources.SR_WorkflowService_WriteLogEntryForAbortProcess_FailedWorkflowRule, name) + Environment.NewLine + Environment.NewLine + ex.ToString(), EventLogEntryType.Error);
		}

		// ----- Memory guard -------------------------------------------------

		/// <summary>
		/// Cooperative pause check for the pump loops. Returns true while the service holds back new
		/// work for memory pressure, sleeping in-line so the thread waits at a controlled point.
		/// </summary>
		private bool PausedForMemoryPressure()
		{
			// The gate is re-read each call, so a loop calling this keeps sleeping in 10-second
			// steps until the monitor's samples let intake resume.
			if (_memoryGate.ShouldTakeNewWork())
			{
				return false;
			}
			Thread.Sleep(TimeSpan.FromSeconds(10));
			return true;
		}

		/// <summary>
		/// Samples memory on a fixed cadence so intake decisions are always based on a fresh reading.
		/// The first sample is taken immediately, before any gate check consults it.
		/// </summary>
		private void MemoryGuardMonitorMethod()
		{
			try
			{
				// The first status report is due one minute after start; after each report the
				// next is scheduled StatusLogIntervalMinutes later, and zero or negative turns
				// reports off.
				DateTime nextStatusLogUtc = DateTime.UtcNow.AddMinutes(1);
				while (true)
				{
					if (IsAborted)
					{
						return;
					}
					// Sampling comes before MaintainWhilePaused so the paused-state handling works
					// on a reading taken in this same pass.
					_memoryGate.Sample();
					_memoryGate.MaintainWhilePaused();

					if (_memoryGate.StatusLogIntervalMinutes > 0 && DateTime.UtcNow >= nextStatusLogUtc)
					{
						WriteMemoryAndQueueStatusLogEntry();
						nextStatusLogUtc = DateTime.UtcNow.AddMinutes(_memoryGate.StatusLogIntervalMinutes);
					}

					// The gate is refreshed every five seconds until IsAborted is seen; any
					// exception ends this thread after a warning is logged.
					Thread.Sleep(TimeSpan.FromSeconds(5));
				}
			}
			catch (Exception ex)
			{
				// Losing the monitor leaves the pause decision stale; make that visible, never fatal.
				TryWriteLogEntry("The Workflow Service memory-guard monitor thread stopped unexpectedly." + Environment.NewLine + Environment.NewLine + ex.ToString(), EventLogEntryType.Warning);
			}
		}

		/// <summary>
		/// One service-log row: memory, queue depths, and in-flight counts.
		/// Written on the periodic status interval.
		/// Read-only queries.
		/// </summary>
		private void WriteMemoryAndQueueStatusLogEntry()
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				TryAppendLine(sb, "Workflow Service memory and queue status:");
				TryAppendLine(sb, "");
				// The heading, intake state and thresholds come first, followed by the memory
				// section and then the queue section. Each section catches its own failures, so
				// one unavailable source does not drop the whole entry.
				sb.AppendFormat("New-work intake: {0}", _memoryGate.StateDescription);
				sb.AppendLine();
				sb.AppendFormat(
					"Thresholds: warn {0} MB; pause {1} MB; resume {2} MB (private bytes)",
					_memoryGate.WarnThresholdMB,
					_memoryGate.PauseThresholdMB,
					_memoryGate.ResumeThresholdMB);
				sb.AppendLine();
				TryAppendLine(sb, "");
				TryAppendMemorySnapshot(sb);
				TryAppendLine(sb, "");
				TryAppendQueueDepthSnapshot(sb);
				TryWriteLogEntry(sb.ToString(), EventLogEntryType.Information);
			}
			catch
			{
				// Never throw from the monitor.
			}
		}

		/// <summary>
		/// Snapshot of outstanding work the service is holding, so operators can see backlog while paused.
		/// All values are best-effort; a DB/query failure reports that section as unavailable.
		/// </summary>
		private void TryAppendQueueDepthSnapshot(StringBuilder sb)
		{
			if (sb == null)
			{
				return;
			}

			TryAppendLine(sb, "Queue depth:");

			try
			{
				// All three command counts share one try block, so a failure on a later count adds
				// the unavailable line after any counts already written.
				sb.AppendFormat(
					"ServiceCommand (workflow): {0} pending",
					CountPendingServiceCommands(ServiceEnum.Workflow));
				sb.AppendLine();
				sb.AppendFormat(
					"ServiceCommand (packet completion): {0} pending",
					CountPendingServiceCommands(ServiceEnum.PacketCompletionUpdate));
				sb.AppendLine();
				sb.AppendFormat(
					"ServiceCommand (signature session completion): {0} pending",
					CountPendingServiceCommands(ServiceEnum.SignatureSessionCompletion));
				sb.AppendLine();
			}
			catch
			{
				TryAppendLine(sb, "ServiceCommand: unavailable.");
			}

			try
			{
				int wfTasks = CountIncompleteWorkflowServiceTasks();
				sb.AppendFormat("WorkflowServiceTask: {0} incomplete", wfTasks);
				sb.AppendLine();
			}
			catch
			{
				TryAppendLine(sb, "WorkflowServiceTask: unavailable.");
			}

			// Reads field references only (brief lock hold).
			try
			{
				int inFlightDocs;
				// Each lock is taken and released in turn, never nested, so the three counts can
				// come from slightly different moments.
				lock (DocumentThreadLock)
				{
					inFlightDocs = DocumentsBeingProcessed != null ? DocumentsBeingProcessed.Count : 0;
				}

				int inFlightPostScan;
				lock (PostScanDocumentThreadLock)
				{
					inFlightPostScan = PostScanDocumentsBeingProcessed != null ? PostScanDocumentsBeingProcessed.Count : 0;
				}

				int inFlightSchedules;
				lock (ScheduleThreadLock)
				{
					inFlightSchedules = SchedulesBeingProcessed != null ? SchedulesBeingProcessed.Count : 0;
				}

				sb.AppendFormat(
					"In-flight: {0} documents; {1} post-scan documents; {2} scheduled rule runs",
					inFlightDocs,
					inFlightPostScan,
					inFlightSchedules);
				sb.AppendLine();
			}
			catch
			{
				TryAppendLine(sb, "In-flight: unavailable.");
			}
		}

		/// <summary>
		/// Counts every ServiceCommand row whose Service column equals the enum member's name.
		/// CountAll turns the query into a count, so ExecuteScalar returns one number.
		/// </summary>
		private static int CountPendingServiceCommands(ServiceEnum service)
		{
			ServiceCommand sc = new ServiceCommand();
			ServiceCommandQuery scq = sc.Query;
			scq.Where(scq.Service.Equal(service.ToString()));
			scq.es.CountAll = true;
			return (int)scq.ExecuteScalar();
		}

		private static int CountIncompleteWorkflowServiceTasks()
		{
			WorkflowServiceTask wft = new WorkflowServiceTask();
			WorkflowServiceTaskQuery wftq = wft.Query;
			// Rows are counted only when TaskComplete is false.
			wftq.Where(wftq.TaskComplete.Equal(false));
			wftq.es.CountAll = true;
			return (int)wftq.ExecuteScalar();
		}

		private static void TryAppendMemorySnapshot(StringBuilder sb)
		{
			if (sb == null)
			{
				return;
			}

			TryAppendLine(sb, "Memory snapshot:");

			try
			{
				// The Process object is disposed after reading. Sizes are divided by 1,048,576
				// with integer division, so 157,286,400 bytes shows as 150 MB and fractions are
				// dropped.
				using (Process p = Process.GetCurrentProcess())
				{
					sb.AppendFormat(
						"Process: {0} threads; {1} handles; working set {2} MB; private bytes {3} MB; virtual bytes {4} MB",
						p.Threads.Count,
						p.HandleCount,
						p.WorkingSet64 / (1024 * 1024),
						p.PrivateMemorySize64 / (1024 * 1024),
						p.VirtualMemorySize64 / (1024 * 1024));
					sb.AppendLine();
				}
			}
			catch
			{
				TryAppendLine(sb, "Process: unavailable.");
			}

			try
			{
				sb.AppendFormat("GC heap: {0} MB", GC.GetTotalMemory(false) / (1024 * 1024));
				sb.AppendLine();
			}
			catch
			{
				TryAppendLine(sb, "GC heap: unavailable.");
			}

			try
			{
				// Available MBytes is already in megabytes, while the committed and limit counters
				// are in bytes and are converted. All three counters are disposed after one read.
				using (PerformanceCounter availMB = new PerformanceCounter("Memory", "Available MBytes"))
				using (PerformanceCounter committed = new PerformanceCounter("Memory", "Committed Bytes"))
				using (PerformanceCounter commitLimit = new PerformanceCounter("Memory", "Commit Limit"))
				{
					sb.AppendFormat(
						"Machine: {0} MB available; {1} MB committed of {2} MB commit limit",
						(long)availMB.NextValue(),
						(long)(committed.NextValue() / (1024f * 1024f)),
						(long)(commitLimit.NextValue() / (1024f * 1024f)));
					sb.AppendLine();
				}
			}
			catch
			{
				TryAppendLine(sb, "Machine: memory counters unavailable.");
			}
		}

		/// <summary>
		/// Append failures are swallowed, so a caller building the report never sees an exception
		/// from adding a line.
		/// </summary>
		private static void TryAppendLine(StringBuilder sb, string value)
		{
			try
			{
				sb.AppendLine(value);
			}
			catch
			{
				// Never throw from memory snapshot code building a StringBuilder.
			}
		}

		/// <summary>
		/// Used from the monitor's catch and the status report, where a logging exception would
		/// otherwise escape.
		/// </summary>
		private void TryWriteLogEntry(string message, EventLogEntryType logType)
		{
			try
			{
				WriteLogEntry(message, logType);
			}
			catch
			{
				// Logging must never fail because the monitor is already in an error path.
			}
		}

		/// <summary>
		/// Returns the 1-based day within the calendar quarter by subtracting the quarter start's
		/// day of year in the same year, so leap days are handled. For example, 15 May in a
		/// non-leap year gives 1 + (135 - 91) = 45. January to March use DayOfYear directly.
		/// </summary>
		public int GetDayOfQuarter(DateTime day)
		{
			int i = 1;
			if (day.Month >= 1 && day.Month <= 3)
			{
				i = day.DayOfYear;
			}
			else if (day.Month >= 4 && day.Month <= 6)
			{
				i = 1 + (day.DayOfYear - new DateTime(day.Year, 4, 1, 0, 0, 0).DayOfYear);
			}
			else if (day.Month >= 7 && day.Month <= 9)
			{
				i = 1 + (day.DayOfYear - new DateTime(day.Year, 7, 1, 0, 0, 0).DayOfYear);
			}
			else if (day.Month >= 10 && day.Month <= 12)
			{
				i = 1 + (day.DayOfYear - new DateTime(day.Year, 10, 1, 0, 0, 0).DayOfYear);
			}
			return i;
		}

		/// <summary>
		/// Numbers days from Sunday = 1 through Saturday = 7; Sunday has no case and keeps the
		/// initial 1.
		/// </summary>
		public int GetDayOfWeek(DateTime day)
		{
			int res = 1;
			switch (day.DayOfWeek)
			{
				case DayOfWeek.Monday:
					res = 2; break;
				case DayOfWeek.Tuesday:
					res = 3; break;
				case DayOfWeek.Wednesday:
					res = 4; break;
				case DayOfWeek.Thursday:
					res = 5; break;
				case DayOfWeek.Friday:
					res = 6; break;
				case DayOfWeek.Saturday:
					res = 7; break;
			}
			return res;
		}
	}
}
