/*
 * Runs three background polling loops and the work they dispatch: packet-completion updates,
 * signature-session completions, and workflow service tasks, followed by document-transfer jobs.
 * Before each pass, every loop checks in order for abort, pause, the license gate, memory pressure
 * and the SQL schema. It then loads the next item and runs it through that kind's quarantine with
 * RunContained, and calls RecordSuccess only when RunContained returns true. SqlException is
 * absorbed inside each loop, while OutOfMemoryException is rethrown to an outer handler that
 * snapshots document metrics, writes crash diagnostics and restarts the service. Completed tasks
 * are saved with their XML result, and search exports are assembled into a DataSet in chunks of
 * 1000 document ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceProcess;
using System.Diagnostics;
using System.Threading;

using Dravobex.ContentCentral.WorkflowService.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WorkflowService
{
    public partial class WorkflowService : ServiceBase
    {
        /// <summary>
        /// Thread body for packet-completion updates, which processes one ServiceCommand per pass
        /// until abort, a failed schema test, or an edition that forbids the work ends the method.
        /// </summary>
        private void PacketCompletionUpdateEventMethod()
        {
            try
            {
                while (true)
                {
                    // An abort ends the thread by returning normally, so neither outer catch runs
                    // and nothing is logged.
                    if (this.IsAborted) return;
                    CheckForPauseEvent();
                    // While the license gate refuses work, the loop sleeps 60 seconds and then
                    // re-runs all of the checks from the top.
                    if (!_licenseGate.ShouldProcessWork()) { Thread.Sleep(TimeSpan.FromSeconds(60)); continue; }
                    // When paused for memory pressure, the loop restarts the pass without adding
                    // any delay of its own here.
                    if (PausedForMemoryPressure()) continue;

                    // A failed schema test returns from the method, so this thread stops for good
                    // instead of retrying.
                    if (!TestSqlSchema()) return;
                    try
                    {
                        // Packet and WorkQueue processing depends on the license edition.
                        var _u = new BusinessObjects.Licensing.UserLicense();
                        // A new UserLicense is read on every pass, and an edition that disallows
                        // packet work ends the thread instead of waiting.
                        if (!WorkflowEditionPolicy.MayProcessPacketAndWorkQueue(_u.Edition)) return;

                        ServiceCommand oSC = new ServiceCommand();

                        // A false load result or a command without an Id leads to a 5-second
                        // sleep. A processed command loops straight back for the next one without
                        // any pause. No IsSuspended filter is applied here, so whether a suspended
                        // id runs is left to RunContained.
                        if (oSC.LoadPacketCompletionUpdateTop())
                        {
                            if (oSC.Id != null)
                            {
                                // RunContained receives the command id, a description for its
                                // messages, and the work delegate. Only a true result records
                                // success for that id.
                                bool processed = _packetCompletionQuarantine.RunContained(
                                     oSC.Id.Value,
                                     string.Format("packet-completion update ServiceCommand {0}", oSC.Id),
                                     delegate
                                     {
                                         DoPacketCompletionUpdateEvent(oSC);
                                     });
                                if (processed)
                                {
                                    _packetCompletionQuarantine.RecordSuccess(oSC.Id.Value);
                                }
                                else
                                {
                                    // Backs off when RunContained reports the command as not
                                    // processed, so the loop does not spin on it.
                                    Thread.Sleep(TimeSpan.FromSeconds(5));
                                }
                            }
                            else
                            {
                                Thread.Sleep(TimeSpan.FromSeconds(5));
                            }
                        }
                        else
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(5));
                        }
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        // Transient database conditions must not abort the thread's loop.
                    }
                    catch (OutOfMemoryException)
                    {
                        // The outer handler restarts the service.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Logs under a fixed throttle key, so a failure that repeats every 5
                        // seconds does not write one log entry per pass.
                        WriteThrottledLogEntry("PacketCompletionPollWedge", "Packet-completion update poll/setup failed with a non-SQL error; packet-completion updates are paused for this cycle and will retry. Exception: " + ex, EventLogEntryType.Error);
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                }
            }
            catch (OutOfMemoryException oom)
            {
                // Snapshot document metrics under lock for crash diagnostics.
                Dictionary<Guid, DocumentProcessingMetrics> metricsSnapshot;
                // The metrics dictionary is copied inside _documentMetricsLock so no writer
                // holding that lock changes it mid-copy. The diagnostics then work from the copy
                // outside the lock.
                lock (this._documentMetricsLock)
                {
                    metricsSnapshot = new Dictionary<Guid, DocumentProcessingMetrics>(this._documentMetrics);
                }
                
                // Metrics are handed over before the crash report is written so the report can
                // include them, and the restart comes last.
                _crashDiagnostics.SetDocumentMetrics(metricsSnapshot, this.DocumentsBeingProcessed, this.PostScanDocumentsBeingProcessed);
                _crashDiagnostics.WriteCrashDiagnostics("OutOfMemoryException in PacketCompletionUpdateEventMethod - " + oom.Message);
                ServiceRestartUtility.RestartService("Dravobex Content Central Workflow Service", "OutOfMemoryException in PacketCompletionUpdateEventMethod - " + oom.Message + " - restarting service", this.WriteLogEntry);
            }
            catch (Exception ex)
            {
                // Reached only by exceptions raised outside the inner try, such as from the gate
                // checks or from the inner catch's own logging or sleep. After this entry is
                // logged, the thread has ended.
                string logEntryMessage = LocalizedResources.SR_WorkflowService_PacketCompletionUpdateEventMethod_Error;

                logEntryMessage += Environment.NewLine + Environment.NewLine;
                logEntryMessage += ex.ToString() + Environment.NewLine + Environment.NewLine;

                // Walks the InnerException chain and appends each exception's text, separated by
                // blank lines.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;

                    logEntryMessage += ex.ToString() + Environment.NewLine + Environment.NewLine;
                }

                this.WriteLogEntry(logEntryMessage, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Thread body for signature-session completions. It uses the same gates and recovery as
        /// the packet loop but has no edition check, and it picks work through
        /// CheckForSignatureSessionCompletion, which skips suspended ids.
        /// </summary>
        private void SignatureSessionCompletionEventMethod()
        {
            try
            {
                while (true)
                {
                    if (this.IsAborted) return;
                    CheckForPauseEvent();
                    if (!_licenseGate.ShouldProcessWork()) { Thread.Sleep(TimeSpan.FromSeconds(60)); continue; }
                    if (PausedForMemoryPressure()) continue;

                    if (!TestSqlSchema()) return;
                    try
                    {
                        // A null result means either that nothing is queued or that every
                        // candidate examined was suspended. Both cases take the 5-second sleep
                        // below.
                        ServiceCommand serviceCommand = this.CheckForSignatureSessionCompletion();

                        if (serviceCommand != null)
                        {
                            // The picker has already read Id.Value, so any command that reaches
                            // this point has an Id.
                            bool processed = _signatureCompletionQuarantine.RunContained(
                                 serviceCommand.Id.Value,
                                 string.Format("signature-session completion ServiceCommand {0}", serviceCommand.Id),
                                 delegate
                                 {
                                     this.DoSignatureSessionCompletionEvent(serviceCommand);
                                 });
                            if (processed)
                            {
                                _signatureCompletionQuarantine.RecordSuccess(serviceCommand.Id.Value);
                            }
                            else
                            {
                                Thread.Sleep(TimeSpan.FromSeconds(5));
                            }
                        }
                        else
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(5));
                        }
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        // Transient DB condition -> keep the loop alive.
                    }
                    catch (OutOfMemoryException)
                    {
                        // Outer handler restarts the service.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        WriteThrottledLogEntry("SignatureCompletionPollWedge", "Signature-session completion poll/setup failed with a non-SQL error; signature-completion processing is paused for this cycle and will retry. Exception: " + ex, EventLogEntryType.Error);
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                }
            }
            catch (OutOfMemoryException oom)
            {
                // Snapshot document metrics under lock for crash diagnostics.
                Dictionary<Guid, DocumentProcessingMetrics> metricsSnapshot;
                lock (this._documentMetricsLock)
                {
                    metricsSnapshot = new Dictionary<Guid, DocumentProcessingMetrics>(this._documentMetrics);
                }
                
                _crashDiagnostics.SetDocumentMetrics(metricsSnapshot, this.DocumentsBeingProcessed, this.PostScanDocumentsBeingProcessed);
                _crashDiagnostics.WriteCrashDiagnostics("OutOfMemoryException in SignatureSessionCompletionEventMethod - " + oom.Message);
                ServiceRestartUtility.RestartService("Dravobex Content Central Workflow Service", "OutOfMemoryException in SignatureSessionCompletionEventMethod - " + oom.Message + " - restarting service", this.WriteLogEntry);
            }
            catch (Exception ex)
            {
                // Uses the signature-specific resource text and otherwise builds the message the
                // same way as the packet loop.
                string logEntryMessage = LocalizedResources.SR_WorkflowService_SignatureCompletionUpdateEventMethod_Error;

                logEntryMessage += Environment.NewLine + Environment.NewLine;
                logEntryMessage += ex.ToString() + Environment.NewLine + Environment.NewLine;

                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;

                    logEntryMessage += ex.ToString() + Environment.NewLine + Environment.NewLine;
                }

                this.WriteLogEntry(logEntryMessage, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Picks the next signature-session-completion ServiceCommand to process,
        /// skipping any quarantined (suspended) ones. Bounded so a
        /// fully-quarantined backlog cannot spin.
        /// </summary>
        private ServiceCommand CheckForSignatureSessionCompletion()
        {
            // The exclusion list grows with each suspended id and is passed to the loader so that
            // the next query skips it. For example, if candidates A, B and C are suspended and D
            // is not, excludes becomes [A, B, C] and D is returned after four loads.
            List<Guid> excludes = new List<Guid>();
            while (true)
            {
                ServiceCommand oSC = new ServiceCommand();
                // The loader returning false means no candidate is left outside the exclusions.
                if (!oSC.LoadSignatureSessionCompletionTop(excludes)) return null;
                if (_signatureCompletionQuarantine.IsSuspended(oSC.Id.Value))
                {
                    // Once 1000 suspended ids have been collected, the method gives up and returns
                    // null, so the caller sleeps instead of looping indefinitely.
                    if (excludes.Count >= 1000) return null;
                    excludes.Add(oSC.Id.Value);
                    continue;
                }
                return oSC;
            }
        }

        /// <summary>
        /// Thread body for workflow service tasks. Each pass runs cleanup at most once per minute,
        /// then handles at most one task, then checks for one unit of document-transfer work.
        /// </summary>
        private void WorkflowServiceTaskEventMethod()
        {
            try
            {
                // The stopwatch starts at thread entry, so the first cleanup runs about a minute
                // after the thread starts rather than immediately.
                Stopwatch taskCleanupTimer = Stopwatch.StartNew();
                while (true)
                {
                    if (this.IsAborted) return;
                    CheckForPauseEvent();
                    if (!_licenseGate.ShouldProcessWork()) { Thread.Sleep(TimeSpan.FromSeconds(60)); continue; }
                    if (PausedForMemoryPressure()) continue;

                    if (!TestSqlSchema()) return;
                    try
                    {
                        if (taskCleanupTimer.Elapsed >= TimeSpan.FromMinutes(1))
                        {
                            // The timer is restarted before cleanup runs, so a slow or failing
                            // cleanup still waits a full minute from its start before the next
                            // attempt.
                            taskCleanupTimer.Restart();
                            try
                            {
                                // Completed tasks are deleted by CompleteTaskExpiration with no
                                // type argument. Incomplete tasks are deleted by
                                // IncompleteTaskExpiration with the ExportSearchResults type name
                                // passed as the third argument.
                                WorkflowServiceTaskCollection.DeleteExpired(true, WorkflowServiceTask.CompleteTaskExpiration, null);
                                WorkflowServiceTaskCollection.DeleteExpired(false, WorkflowServiceTask.IncompleteTaskExpiration, WorkflowServiceTask.TaskType.ExportSearchResults.ToString());
                                // Runs with the same expiration as the export deletion that
                                // follows, while those task rows still exist.
                                NotifyExpiredExportTasksBeforeReap(WorkflowServiceTask.IncompleteExportTaskExpiration);
                                WorkflowServiceTaskCollection.DeleteExpiredByTaskType(false, WorkflowServiceTask.IncompleteExportTaskExpiration, WorkflowServiceTask.TaskType.ExportSearchResults.ToString());
                                CleanupExpiredExports();
                                DocumentTransferJobs.DeleteExpiredReceipts();
                            }
                            catch (Exception cleanupException)
                            {
                                // A logging failure is swallowed here. Otherwise it would reach
                                // the inner catch, which would skip this pass's task and transfer
                                // work.
                                try
                                {
                                    WriteThrottledLogEntry(
                                        "StaleTaskCleanup",
                                        "Old/stale workflow task cleanup failed; expired WorkflowServiceTask rows and exports will accumulate until cleanup succeeds. Exception: " + cleanupException,
                                        EventLogEntryType.Error);
                                }
                                catch
                                {
                                }
                            }
                        }

                        // The picker can return a task without an Id. Such a task is skipped here
                        // and is never run or marked complete.
                        WorkflowServiceTask oWorkflowServiceTask = this.CheckForWorkflowServiceTask();

                        if (oWorkflowServiceTask != null)
                        {
                            if (oWorkflowServiceTask.Id != null)
                            {
                                // A false result only skips RecordSuccess. Unlike the other loops,
                                // there is no backoff here, and the pass moves on to the transfer
                                // check.
                                bool handled = _workflowServiceTaskQuarantine.RunContained(
                                     oWorkflowServiceTask.Id.Value,
                                     string.Format("workflow service task {0} ({1})", oWorkflowServiceTask.Id, oWorkflowServiceTask.Task),
                                     delegate
                                     {
                                         this.DoWorkflowServiceTask(oWorkflowServiceTask);
                                     });
                                if (handled)
                                {
                                    _workflowServiceTaskQuarantine.RecordSuccess(oWorkflowServiceTask.Id.Value);
                                }
                            }
                        }

                        // Check for any queued document transfer work...
                        if (DocumentTransferJobs.ProcessNext(delegate(Exception ex)
                        {
                            // Transfer errors are reported through this callback under the
                            // throttle key "DocumentTransfer".
                            WriteThrottledLogEntry("DocumentTransfer", "Document transfer work will be checked again. " + ex, EventLogEntryType.Error);
                        })) continue;

                        // When ProcessNext returns true, the continue above skips this sleep, so
                        // queued transfers are worked back to back. The 500 ms pause happens only
                        // when ProcessNext returns false.
                        Thread.Sleep(TimeSpan.FromMilliseconds(500));
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        // Transient database condition -> keep the loop alive.
                    }
                    catch (OutOfMemoryException)
                    {
                        // Rethrown to the outer handler, which records diagnostics and restarts
                        // the service.
                        throw; // serious -> restart instead of keep running
                    }
                    catch
                    {
                        // Don't spin the thread on the same error.
                        Thread.Sleep(TimeSpan.FromMilliseconds(500));
                    }
                }
            }
            catch (OutOfMemoryException oom)
            {
                // Snapshot document metrics under lock for crash diagnostics.
                Dictionary<Guid, DocumentProcessingMetrics> metricsSnapshot;
                lock (this._documentMetricsLock)
                {
                    metricsSnapshot = new Dictionary<Guid, DocumentProcessingMetrics>(this._documentMetrics);
                }
                
                _crashDiagnostics.SetDocumentMetrics(metricsSnapshot, this.DocumentsBeingProcessed, this.PostScanDocumentsBeingProcessed);
                _crashDiagnostics.WriteCrashDiagnostics("OutOfMemoryException in WorkflowServiceTaskEventMethod - " + oom.Message);
                ServiceRestartUtility.RestartService("Dravobex Content Central Workflow Service", "OutOfMemoryException in WorkflowServiceTaskEventMethod - " + oom.Message + " - restarting service", this.WriteLogEntry);
            }
            catch (Exception ex)
            {
                // Only exceptions raised outside the inner try reach this point, and the thread
                // ends after logging.
                WriteTaskMethodExceptionLogEntry(ex);
            }
        }

        /// <summary>
        /// Picks the next incomplete task, skipping suspended ids with the same exclusion list and
        /// 1000-id bound as the signature picker.
        /// </summary>
        private WorkflowServiceTask CheckForWorkflowServiceTask()
        {
            List<Guid> excludes = new List<Guid>();
            while (true)
            {
                WorkflowServiceTask t = new WorkflowServiceTask();
                if (!t.LoadTopNotComplete(excludes)) return null;
                if (!t.Id.HasValue) return t; // a row without a key can't be quarantined; the caller checks the key before processing.
                if (_workflowServiceTaskQuarantine.IsSuspended(t.Id.Value))
                {
                    if (excludes.Count >= 1000) return null; // defensive bound
                    excludes.Add(t.Id.Value);
                    continue;
                }
                return t;
            }
        }

        /// <summary>
        /// Dispatches one task by type, stores any response as XML in TaskResult, and marks the
        /// task complete only when no exception occurred.
        /// </summary>
        private void DoWorkflowServiceTask(WorkflowServiceTask task)
        {
            // This return is outside the try, so the finally block does not run. The task stays
            // incomplete with no result and can be picked up again on a later pass.
            if (!TestSqlSchema()) return;

            // Needed because the finally block runs on both normal and exceptional exit. The flag
            // limits the completion save to normal exit.
            bool failed = false;
            try
            {
                // A TaskEnum value that matches no branch falls through to the return, and the
                // task is still marked complete, with TaskResult left unassigned here.
                WorkflowServiceTask.TaskType _tt = task.TaskEnum;
                if (_tt == WorkflowServiceTask.TaskType.ProvisionSSLInIIS)
                {
                    // Each IIS branch follows the same pattern: deserialize the typed request from
                    // TaskRequest, run it, copy its out strings into the typed response, and
                    // serialize that response into TaskResult.
                    WorkflowServiceTask.ProvisionSSLInIISRequest wReq = WorkflowServiceTask.GetObjectFromXml<WorkflowServiceTask.ProvisionSSLInIISRequest>(task.TaskRequest);

                    string stdOut;
                    string stdError;
                    DoTask_ProvisionSSLInIIS(wReq, out stdOut, out stdError);

                    WorkflowServiceTask.ProvisionSSLInIISResponse wResponse = new WorkflowServiceTask.ProvisionSSLInIISResponse();
                    wResponse.StdOutput = stdOut;
                    wResponse.StdError = stdError;

                    task.TaskResult = WorkflowServiceTask.GetObjectAsXml(wResponse);
                }
                else if (_tt == WorkflowServiceTask.TaskType.RemoveIISSiteBindingByProtocolAndPort)
                {
                    WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortRequest wReq = WorkflowServiceTask.GetObjectFromXml<WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortRequest>(task.TaskRequest);

                    string errorMessage;
                    DoTask_RemoveIISSiteBindingByProtocolAndPort(wReq, out errorMessage);

                    WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortResponse wResponse = new WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortResponse();
                    wResponse.ErrorMessage = errorMessage;

                    task.TaskResult = WorkflowServiceTask.GetObjectAsXml(wResponse);
                }
                else if (_tt == WorkflowServiceTask.TaskType.SetIISSiteBindingHostname)
                {
                    WorkflowServiceTask.SetIISSiteBindingHostnameRequest wReq = WorkflowServiceTask.GetObjectFromXml<WorkflowServiceTask.SetIISSiteBindingHostnameRequest>(task.TaskRequest);

                    string errorMessage;
                    DoTask_SetIISSiteBindingHostname(wReq, out errorMessage);

                    WorkflowServiceTask.SetIISSiteBindingHostnameResponse wResponse = new WorkflowServiceTask.SetIISSiteBindingHostnameResponse();
                    wResponse.ErrorMessage = errorMessage;

                    task.TaskResult = WorkflowServiceTask.GetObjectAsXml(wResponse);
                }
                else if (_tt == WorkflowServiceTask.TaskType.ExportSearchResults)
                {
                    // This branch assigns no TaskResult itself and passes the whole task object to
                    // DoTask_ExportSearchResults.
                    DoTask_ExportSearchResults(task);
                }

                // Returning from inside the try still runs the finally block, which performs the
                // completion save.
                return;
            }
            catch
            {
                // The flag is set and the exception rethrown, so the caller of RunContained sees
                // the failure and no completion is saved.
                failed = true;
                throw;
            }
            finally
            {
                // A failure of the completion save is logged but not rethrown, so the task work
                // that already succeeded does not turn into an exception for the caller.
                if (!failed)
                {
                    try
                    {
                        task.TaskComplete = true;
                        task.Save();
                    }
                    catch (Exception ex)
                    {
                        // Without this save the service isn't aware of the completed task
                        // and will attempt to process it again.
                        try
                        {
                            this.WriteThrottledLogEntry(
                                "TaskCompleteSave",
                                string.Format("Failed to mark WorkflowServiceTask {0} ({1}) as complete; the service will keep re-running it until the save succeeds or the task expires. Exception: {2}", task.Id, task.Task, ex),
                                EventLogEntryType.Error);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an export DataSet with Name, Catalog and DocumentType columns plus one
        /// string column per requested export column.
        ///
        /// The master-grid catalog is fetched ONCE and reused for every id.
        ///
        /// Document rows and their fields are fetched in chunks of ids; the document
        /// and its current major version are loaded per id.
        /// </summary>
        private DataSet BuildExportDataSetWithSchema(List<Guid> documentIds, List<ExportColumnDescriptor> columns, string gridType)
        {
            // The DataSet takes EventLogName as its name, and the table takes gridType plus
            // "Item", so gridType "Search" gives "SearchItem". The three fixed columns use
            // localized header text as their names, while requested columns are named by their
            // Key.
            var ds = new DataSet(EventLogName);
            var dt = new DataTable(gridType + "Item");
            dt.Columns.Add(BusinessObjects.ResourceFiles.LocalizedResources.SR_ColumnHeader_Name, typeof(string));
            dt.Columns.Add(BusinessObjects.ResourceFiles.LocalizedResources.SR_ColumnHeader_Catalog, typeof(string));
            dt.Columns.Add(BusinessObjects.ResourceFiles.LocalizedResources.SR_ColumnHeader_DocumentType, typeof(string));

            foreach (var c in (columns ?? Enumerable.Empty<ExportColumnDescriptor>()))
            {
                // These three keys are skipped because the fixed columns already cover them, and
                // the Contains check prevents a duplicate key from adding a second column.
                if (c.Key == "Name" || c.Key == "Catalog" || c.Key == "DocumentType") continue;
                if (!dt.Columns.Contains(c.Key)) dt.Columns.Add(c.Key, typeof(string));
            }

            // With no ids, the method returns a table of headers only. The second-pass rename is
            // not reached on this path, so requested columns keep their keys as headers.
            if (documentIds == null || documentIds.Count == 0)
            {
                ds.Tables.Add(dt);
                return ds;
            }

            GridColumn.TypeOfGrid _gridType;
            // An unknown grid type name falls back to Search instead of failing.
            if (!Enum.TryParse(gridType, out _gridType)) _gridType = GridColumn.TypeOfGrid.Search;
            var masterColumnInfoCollection = GridColumn.GetMasterGridColumnInfoByGridType(_gridType);
            // Keys are matched ignoring case, and the first ColumnInfo listed for a key wins.
            var masterColumnsByKey = new Dictionary<string, GridColumn.ColumnInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (GridColumn.ColumnInfo ci in masterColumnInfoCollection.Items)
            {
                if (!masterColumnsByKey.ContainsKey(ci.Key)) masterColumnsByKey.Add(ci.Key, ci);
            }

            // Ids are processed in slices. For example, 2,500 ids give offsets 0, 1000 and 2000,
            // with slices of 1000, 1000 and 500.
            const int chunkSize = 1000;
            for (int offset = 0; offset < documentIds.Count; offset += chunkSize)
            {
                Guid[] chunk = documentIds.Skip(offset).Take(chunkSize).ToArray();

                // 1) Scalar DocumentS rows (name/catalog/doctype columns)
                var docSCollection = new DocumentSCollection();
                // One query per chunk loads the scalar rows. If two rows share a DocumentId, the
                // later one replaces the earlier in docSById.
                docSCollection.Query.Where(docSCollection.Query.DocumentId.In(chunk));
                docSCollection.Query.Load();
                var docSById = new Dictionary<Guid, DocumentS>();
                foreach (DocumentS row in docSCollection)
                {
                    if (row.DocumentId.HasValue) docSById[row.DocumentId.Value] = row;
                }

                // 2) Fields of each document's current doc type for the chunk, keyed by
                //    field name; only the first field per name is kept.
                var headerFields = new DocumentFieldCollection();
                // Fields for the whole chunk are loaded in one call and grouped by document, then
                // by field name ignoring case.
                headerFields.LoadByDocumentIdsWithOnlyDocumentsCurrentDocType(chunk);
                var fieldsByDocumentId = new Dictionary<Guid, Dictionary<string, DocumentField>>();
                foreach (DocumentField df in headerFields)
                {
                    if (!df.DocumentId.HasValue) continue;
                    Guid docId = df.DocumentId.Value;
                    // Fields with no related DocTypeField, or whose DocTypeField has an empty
                    // name, are skipped because they cannot be matched to any name.
                    DocTypeField dtf = df.UpToDocTypeFieldByDocTypeFieldId;
                    if (dtf == null || string.IsNullOrEmpty(dtf.Name)) continue;
                    Dictionary<string, DocumentField> byName;
                    if (!fieldsByDocumentId.TryGetValue(docId, out byName))
                    {
                        byName = new Dictionary<string, DocumentField>(StringComparer.OrdinalIgnoreCase);
                        fieldsByDocumentId[docId] = byName;
                    }
                    if (!byName.ContainsKey(dtf.Name)) byName[dtf.Name] = df;
                }

                // Rows follow the order of documentIds, and an id listed twice produces two rows.
                // An id missing from any of the three lookups produces no row at all.
                foreach (Guid id in chunk)
                {
                    DocumentS docS;
                    if (!docSById.TryGetValue(id, out docS)) continue; // no document attached (deleted/foreign id)

                    var document = new Document();
                    // Unlike the chunked loads above, the document and its current major version
                    // each take a separate load per id.
                    if (!document.LoadByPrimaryKey(id)) continue;

                    var docVer = new DocumentVersion();
                    if (!docVer.LoadCurrentMajor(id)) continue;

                    DataRow newRow = dt.NewRow();
                    newRow[BusinessObjects.ResourceFiles.LocalizedResources.SR_ColumnHeader_Name] = docS.CurrentDocName ?? string.Empty;
                    newRow[BusinessObjects.ResourceFiles.LocalizedResources.SR_ColumnHeader_Catalog] = docS.CatalogName ?? string.Empty;
                    newRow[BusinessObjects.ResourceFiles.LocalizedResources.SR_ColumnHeader_DocumentType] = docS.DocTypeName ?? string.Empty;

                    if (columns != null)
                    {
                        foreach (var c in columns)
                        {
                            if (c.Key == "Name" || c.Key == "Catalog" || c.Key == "DocumentType") continue;

                            // Resolve the value through the master-grid column definition.
                            GridColumn.ColumnInfo ci;
                            // A requested key that the master grid does not define leaves that
                            // cell empty.
                            if (!masterColumnsByKey.TryGetValue(c.Key, out ci)) continue; // master grid no longer defines this column

                            try
                            {
                                // The chunk's field map is passed in together with the loaded
                                // document and version, and the flag arguments are passed as they
                                // stand.
                                object v = ci.GetValueByDocumentAndDocumentVersionCached(fieldsByDocumentId, document, docVer, false, true, true, false, false, null);
                                // A null value leaves the cell as DBNull, and any other value is
                                // stored as its ToString text.
                                if (v != null && newRow.Table.Columns.Contains(c.Key))
                                    newRow[c.Key] = v.ToString();
                            }
                            catch { /* leave blank on resolve error to ensure robustness */ }
                        }
                    }

                    // The row is added only after every requested column has been attempted, and a
                    // resolve failure blanks only that one cell.
                    dt.Rows.Add(newRow);
                }
            }

            // Second pass: prefix system and doc-type field column headers with SR_SystemFieldColon / SR_FieldColon.
            if (columns != null)
            {
                // Renaming happens only after all rows are filled, because the rows are addressed
                // by c.Key and a renamed column can no longer be found under its key. For example,
                // key "Author" with FieldType "System" becomes SR_SystemFieldColon, a space, and
                // then its LocalizedHeader.
                foreach (var c in columns)
                {
                    if (!dt.Columns.Contains(c.Key)) continue;

                    if (string.Equals(c.FieldType, "System", StringComparison.OrdinalIgnoreCase))
                    {
                        string renamedSys = BusinessObjects.ResourceFiles.LocalizedResources.SR_SystemFieldColon + " " + c.LocalizedHeader;
                        // The rename is skipped when the target name already exists, because
                        // renaming into a name already in the collection throws. A FieldType other
                        // than System or DocType keeps its key as the header.
                        if (!dt.Columns.Contains(renamedSys))
                        {
                            dt.Columns[c.Key].ColumnName = renamedSys;
                        }
                    }
                    else if (string.Equals(c.FieldType, "DocType", StringComparison.OrdinalIgnoreCase))
                    {
                        string renamedCustom = BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldColon + " " + c.LocalizedHeader;
                        if (!dt.Columns.Contains(renamedCustom))
                        {
                            dt.Columns[c.Key].ColumnName = renamedCustom;
                        }
                    }
                }
            }

            // The table is attached only after both passes, so the returned DataSet holds exactly
            // this single table.
            ds.Tables.Add(dt);
            return ds;
        }
	}
}
