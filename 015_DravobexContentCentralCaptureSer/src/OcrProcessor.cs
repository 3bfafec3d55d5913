/*
 * Runs page OCR for capture jobs on a bounded pool of BackgroundWorker threads. AddImageToQueue
 * puts an OcrInfo on the queue and in notComplete, and StartFromQueue starts at most one worker
 * per call, claiming the page id in the ActiveIds dictionary shared by reference with the caller
 * so an id already there is not started again. DoWork runs the plugin and stores the OCR XML and
 * the OcrComplete flag. RunWorkerCompleted frees the id, re-queues failed attempts that asked for
 * a retry, drops the entry from notComplete and starts the next item. RequestStop blocks new work
 * and cancels workers, while HasActiveWorkers and IsCompleteOrNotProcessing let callers wait for
 * the work to drain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using GdPicture14;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.Installation;
using Dravobex.ContentCentral.OcrPlugins;
using System.IO;
using System.Xml.Linq;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
    public class OcrProcessor
    {
        #region Member variables

        /// <summary>
        /// Queue entry for one page. ID is the key DoWork loads, JobID groups entries for
        /// IsCompleteOrNotProcessing, Attempt counts retries, and AbortAfterMaxAttempts selects
        /// retry-until-limit behaviour.
        /// </summary>
        private class OcrInfo
        {
            // Unique per queue entry; retries and parallel tasks must stay distinct.
            private Guid _uniqueId = Guid.NewGuid();
            private Guid id = Guid.Empty;
            private Guid jobID = Guid.Empty;
            private int _attempt = 0;
            private bool _abortAfterMaxAttempts = false;

            public Guid UniqueId
            {
                get { return _uniqueId; }
            }

            public Guid ID
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public Guid JobID
            {
                get { return this.jobID; }
                set { this.jobID = value; }
            }

            public int Attempt
            {
                get { return _attempt; }
            }

            public bool AbortAfterMaxAttempts
            {
                get { return _abortAfterMaxAttempts; }
            }

            /// <summary>
            /// Leaving uniqueId unset keeps the fresh Guid from the field initializer, so every
            /// entry built through this overload, retries included, gets its own UniqueId.
            /// </summary>
            public OcrInfo(Guid id, Guid jobID, int attemptNumber, bool abortAfterMaxAttempts)
                : this(id, jobID, attemptNumber, null, abortAfterMaxAttempts) { }

            public OcrInfo(Guid id, Guid jobID, int attemptNumber, Guid? uniqueId, bool abortAfterMaxAttempts)
            {
                this.id = id;
                this.jobID = jobID;
                _attempt = attemptNumber;
                if (uniqueId.HasValue)
                    _uniqueId = uniqueId.Value;
                _abortAfterMaxAttempts = abortAfterMaxAttempts;
            }
        }

        /// <summary>
        /// DoWork returns this as e.Result after a plugin failure. It reuses the spawning entry's
        /// UniqueId so completion removes the right notComplete entry, while its
        /// AbortAfterMaxAttempts reflects the type of the caught exception rather than the incoming
        /// flag.
        /// </summary>
        private class FailedOcrInfo : OcrInfo
        {
            public FailedOcrInfo(Guid id, Guid jobID, int attemptNumber, Guid uniqueId, bool abortAfterMaxAttempts)
                : base(id, jobID, attemptNumber, uniqueId, abortAfterMaxAttempts)
            {
            }
        }

        private OcrPlugin ocrPlugin;

        /// <summary>
        /// Attempt ceiling. A retrying entry that fails at this attempt number or above is
        /// finalized with empty OCR data and is not re-queued.
        /// </summary>
        int _maxProcessingAttempts = 10;
        /// <summary>
        /// Maximum number of workers this processor runs at once. totalProcessingThreads is only
        /// used as a queue-length threshold when rotating past busy ids.
        /// </summary>
        private int ocrThreadLimit = 1;
        private int totalProcessingThreads = 1;

        private int _stopRequested; // 0 = running, 1 = RequestStop (Volatile.Read/CompareExchange)
        private int _completionCallbacksInFlight; // RunWorkerCompleted handlers not yet returned
        /// <summary>
        /// Optional hook. When it returns true, AddImageToQueue discards the item without queuing
        /// it.
        /// </summary>
        private CheckForAbortDelegate CheckForAbort;

        /// <summary>
        /// Holds entries waiting for a worker. notComplete also keeps entries while they are queued
        /// or running, until completion or IsCompleteOrNotProcessing removes them. The queue and
        /// both lists are guarded by _locker.
        /// </summary>
        private Queue<OcrInfo> queue = new Queue<OcrInfo>();
        private List<OcrInfo> notComplete = new List<OcrInfo>();
        private List<BackgroundWorker> workerList = new List<BackgroundWorker>();

        private object _activeIdsLock = new object();
        /// <summary>
        /// Page ids currently being processed, shared with the owner through the constructor.
        /// Entries this class adds carry the tag "ocr".
        /// </summary>
        private Dictionary<Guid, string> ActiveIds = new Dictionary<Guid, string>();

        private object _locker = new object();

        #endregion

        #region Constructor

        /// <summary>
        /// activeIds and activeIdsLock are kept as references to the caller's objects, so the
        /// caller and this processor lock and read the same dictionary.
        /// </summary>
        public OcrProcessor(int ocrThreadLimit, int totalProcessingThreads, OcrPlugin ocrPlugin, ref Dictionary<Guid, string> activeIds, ref object activeIdsLock, CheckForAbortDelegate checkForAbort)
        {
            this.ocrThreadLimit = ocrThreadLimit;
            this.totalProcessingThreads = totalProcessingThreads;
            this.ocrPlugin = ocrPlugin;
            ActiveIds = activeIds;
            _activeIdsLock = activeIdsLock;

            this.queue = new Queue<OcrInfo>();
            this.notComplete = new List<OcrInfo>();
            CheckForAbort = checkForAbort;
            
        }

        #endregion

        /// <summary>
        /// Applies the new limits under the lock, then calls StartFromQueue, which starts at most
        /// one extra worker. If the limit rises by more than one, the pool fills in as later
        /// completions and additions each call StartFromQueue again.
        /// </summary>
        public void UpdateThreadLimits(int ocrThreadLimit, int totalProcessingThreads)
        {
            lock (_locker)
            {
                this.ocrThreadLimit = ocrThreadLimit;
                this.totalProcessingThreads = totalProcessingThreads;
            }

            StartFromQueue();
        }

        public void AddImageToQueue(Guid id, Guid jobID)
        {
            AddImageToQueue(id, jobID, null, false);
        }

        /// <summary>
        /// A null attemptNumber means attempt 1. The stop flag is checked before and again inside
        /// the lock, so an item racing with RequestStop is either cleared from the queue by it or
        /// not queued at all. Items rejected here never enter notComplete.
        /// </summary>
        public void AddImageToQueue(Guid id, Guid jobID, int? attemptNumber, bool abortAfterMaxAttempts)
        {
            if (Volatile.Read(ref _stopRequested) != 0)
                return;

            if (CheckForAbort != null && CheckForAbort())
                return;

            lock (_locker)
            {
                if (Volatile.Read(ref _stopRequested) != 0)
                    return;

                int attempt = attemptNumber.HasValue ? attemptNumber.Value : 1;
                // This constructor gives the entry a new UniqueId. A retry queued from
                // RunWorkerCompleted is therefore not removed when the failed entry's UniqueId is
                // dropped from notComplete.
                OcrInfo spawnInfo = new OcrInfo(id, jobID, attempt, abortAfterMaxAttempts);
                queue.Enqueue(spawnInfo);
                notComplete.Add(spawnInfo);
            }

            StartFromQueue();
        }

        // Completion can be observed while RunWorkerCompleted handlers have not returned yet;
        // callers must not assume _completionCallbacksInFlight has reached zero.
        public bool IsCompleteOrNotProcessing(Guid jobID)
        {
            // Kicks the queue first so waiting items are not stranded. Then, for each notComplete
            // entry of this job, it reloads the item from the database outside the lock and drops
            // the entry when the item is missing or already OcrComplete. The result is true once
            // no entry for the job remains, and true at once when notComplete is empty.
            StartFromQueue();

            List<OcrInfo> ourInfos = new List<OcrInfo>();

            lock (_locker)
            {
                if (notComplete.Count == 0)
                    return true;

                foreach (OcrInfo info in notComplete)
                    if (info != null && info.JobID == jobID)
                        ourInfos.Add(info);
            }

            foreach (OcrInfo info in ourInfos)
            {
                CaptureJobSinglePageImageItem item = new CaptureJobSinglePageImageItem();
                // A false return from LoadByPrimaryKey is taken as the item no longer existing, so
                // the entry is treated as finished.
                bool removeFromList = (!item.LoadByPrimaryKey(info.ID) || (item.OcrComplete == true));
                if (removeFromList)
                {
                    lock (_locker)
                        notComplete.Remove(info);
                }
            }

            lock (_locker)
                return !notComplete.Exists(item => item != null && item.JobID == jobID);
        }

        /// <summary>
        /// Starts at most one worker per call. It returns without starting anything when stopping,
        /// when the queue is empty, or when ocrThreadLimit workers are already listed.
        /// </summary>
        public void StartFromQueue()
        {
            if (Volatile.Read(ref _stopRequested) != 0)
                return;

            BackgroundWorker worker;
            OcrInfo ocrInfo;

            lock (_locker)
            {
                if (Volatile.Read(ref _stopRequested) != 0)
                    return;

                // If the queue is empty, do nothing
                if (queue.Count == 0)
                    return;

                // If we've hit our limit, do nothing
                if ((workerList.Count >= this.ocrThreadLimit))
                    return;

                ocrInfo = queue.Dequeue();

                // don't process the same file at the same time
                lock (_activeIdsLock)
                {
                    // Rotates through the queue looking for an entry whose id is not active,
                    // sending each busy entry to the back. thatMany caps the passes at the queue
                    // length, and the scan also stops when the queue holds fewer than
                    // totalProcessingThreads entries. Example: with 3 entries behind a busy one
                    // and totalProcessingThreads 8, the queue holds 4 after re-queuing, so the
                    // method returns with nothing started. On these returns the entry stays queued
                    // for the next call.
                    int thatMany = queue.Count;
                    while (ActiveIds.ContainsKey(ocrInfo.ID))
                    {
                        queue.Enqueue(ocrInfo);

                        if (thatMany-- <= 0)
                            return;

                        else if (queue.Count < this.totalProcessingThreads)
                            return;

                        ocrInfo = queue.Dequeue();
                    }
                    // Claiming the id while still holding both locks keeps a concurrent call from
                    // starting the same page.
                    ActiveIds.Add(ocrInfo.ID, "ocr");
                }

                // Create a background worker thread that performs OCR.
                worker = new BackgroundWorker();
                worker.WorkerSupportsCancellation = true;

                // Hook up the DoWork event to do the actual OCR processing.
                worker.DoWork += new DoWorkEventHandler(DoWork);

                // Hook up the RunWorkerCompleted event to clean up when OCR processing 
                // is completed, passing along the item this worker is processing.
                OcrInfo spawnInfo = ocrInfo;
                // The closure captures this worker's own entry, so RunWorkerCompleted can identify
                // the item even when e.Result is unavailable. The counter goes up before the
                // handler unlists the worker. HasActiveWorkers therefore sees either the listed
                // worker or the raised counter until the handler returns.
                worker.RunWorkerCompleted += (s, completedArgs) =>
                {
                    Interlocked.Increment(ref _completionCallbacksInFlight);
                    try
                    {
                        RunWorkerCompleted(s, completedArgs, spawnInfo);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref _completionCallbacksInFlight);
                    }
                };

                // Track the live worker before starting it.
                workerList.Add(worker);

                // If starting fails, the delegate undoes the bookkeeping above. It unlists the
                // worker, frees the id, and either re-queues the entry or, once a stop was
                // requested, drops it from notComplete instead.
                ServiceStopCoordinator.StartBackgroundWorkerOrRollback(worker, ocrInfo, () =>
                {
                    workerList.Remove(worker);
                    lock (_activeIdsLock)
                        ActiveIds.Remove(ocrInfo.ID);

                    if (Volatile.Read(ref _stopRequested) == 0)
                        queue.Enqueue(ocrInfo);
                    else
                        notComplete.RemoveAll(item => (item.UniqueId == ocrInfo.UniqueId));
                });
            }
        }

        /// <summary>
        /// Setting the flag first makes AddImageToQueue and StartFromQueue refuse new work. Queued
        /// entries are cleared but stay in notComplete. DoWork checks CancellationPending only
        /// before it starts, so an OCR call already running finishes normally.
        /// </summary>
        public void RequestStop()
        {
            Interlocked.Exchange(ref _stopRequested, 1);

            lock (_locker)
            {
                // Drop queued items.
                queue.Clear();

                foreach (BackgroundWorker worker in workerList)
                {
                    if (worker != null && worker.IsBusy && worker.WorkerSupportsCancellation)
                        worker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Callers can poll this after RequestStop. It stays true until no worker is listed and no
        /// completion handler is still running.
        /// </summary>
        public bool HasActiveWorkers()
        {
            lock (_locker)
                return (Volatile.Read(ref _completionCallbacksInFlight) != 0 || workerList.Count != 0);
        }


        #region Background Worker event handlers

        // This DoWork event handler performs the actual OCR processing.
        // This event handler is executed on a new background worker thread.
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // A null argument is reported as cancelled, so RunWorkerCompleted identifies the item
            // through its captured entry.
            if (e.Argument == null)
            {
                e.Cancel = true;
                return;
            }

            BackgroundWorker worker = sender as BackgroundWorker;
            OcrInfo ocrInfo = (OcrInfo)e.Argument;
            // Setting e.Result first means an early return still hands back the spawning entry.
            // RunWorkerCompleted reads it only when the run was neither cancelled nor faulted,
            // because reading Result in those cases throws.
            e.Result = ocrInfo;

            // If cancellation was signalled before this work item started, bail
            // out without touching anything.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            CaptureJobSinglePageImageItemData pageData = new CaptureJobSinglePageImageItemData();
            pageData.LoadByPrimaryKey(ocrInfo.ID);

            // OCR runs only when no XML is stored yet. A page that already has XML goes straight
            // to being marked OcrComplete.
            if (String.IsNullOrEmpty(pageData.ItemOcrXml))
            {
                // Becomes true when the chain from page data to page item to capture job to
                // document type reaches any recognition zone of type ReadColor. Any missing link
                // leaves it false.
                bool recognizeColors = false;
                // Determine if we should look for colors when doing ocr
                if (pageData.CaptureJobSinglePageImageItemId.HasValue)
                {
                    // Get the job from the job input item
                    CaptureJobSinglePageImageItem pii = new CaptureJobSinglePageImageItem();
                    pii.LoadByPrimaryKey(pageData.CaptureJobSinglePageImageItemId.Value);
                    if (pii.CaptureJobId.HasValue)
                    {
                        CaptureJob cj = new CaptureJob();
                        cj.LoadByPrimaryKey(pii.CaptureJobId.Value);
                        if (cj.DocTypeId.HasValue)
                        {
                            // Look at the doc type recognition zones to see if they
                            // require color in order to read successfully.
                            DocTypeFieldRecognitionZoneCollection zones = new DocTypeFieldRecognitionZoneCollection();
                            zones.LoadZonesByDocType(cj.DocTypeId.Value, true);
                            foreach (DocTypeFieldRecognitionZone zone in zones)
                            {
                                if (zone.RecognitionTypeEnum == ZonalRecognitionType.ReadColor)
                                {
                                    recognizeColors = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                XElement wordDataNode = null;

                MemoryStream ccittMemoryStream = null;
                MemoryStream tiffMemoryStream = null;
                try
                {
                    // Both byte arrays are wrapped in streams. An exception while building them is
                    // caught by the outer handler below.
                    ccittMemoryStream = new MemoryStream(pageData.ItemDataCcittGroup4);
                    tiffMemoryStream = new MemoryStream(pageData.ItemData);

                    try
                    {
                        wordDataNode = ocrPlugin.PerformPageOcr(ccittMemoryStream, tiffMemoryStream, recognizeColors);

                        if (wordDataNode == null)
                        {
                            throw new Exception("PerformPageOcr() result is null.");
                        }
                    }
                    catch (Exception pluginException)
                    {
                        // dispose olive
                        try
                        {
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        catch { }

                        // Attempt numbers appear in the log only from the second attempt on.
                        if (ocrInfo.Attempt > 1)
                            LogHelper.Log(String.Format("OCR Plugin PerformPageOcr() failure for CJSPII {0}. Attempt: {1} of {2}. {3}", ocrInfo.ID.ToString(), ocrInfo.Attempt.ToString(), _maxProcessingAttempts.ToString(), pluginException.Message), System.Diagnostics.TraceEventType.Error, "OCR");
                        else
                            LogHelper.Log(String.Format("OCR Plugin PerformPageOcr() failure for CJSPII {0}. {1}", ocrInfo.ID.ToString(), pluginException.Message), System.Diagnostics.TraceEventType.Error, "OCR");

                        // Finally
                        if ((!ocrInfo.AbortAfterMaxAttempts) || (ocrInfo.AbortAfterMaxAttempts && ocrInfo.Attempt >= _maxProcessingAttempts))
                        {
                            // This is here to overcome olives crash memory issue with files that
                            // hang up indefinitely and never return.
                            try
                            {
                                // Reached when the entry is not in retry mode or has used its last
                                // attempt. The page gets the plugin's empty OCR data and is marked
                                // OcrComplete, so waiting callers see it as finished. Example:
                                // with the ceiling of 10, a retrying entry on attempt 7 skips this
                                // block, while attempt 10 takes it.
                                LogHelper.Log(String.Format("OcrProcessor.DoWork() Catch Marking OcrComplete for CJSPII {0}", ocrInfo.ID.ToString()), System.Diagnostics.TraceEventType.Error, "OCR");

                                // Mark the data as complete, and set the OCR xml data to an
                                // empty OCR for that page.
                                pageData.ItemOcrXml = ocrPlugin.GetEmptyOcrData().ToString();
                                pageData.Save();

                                CaptureJobSinglePageImageItem pii = new CaptureJobSinglePageImageItem();
                                pii.LoadByPrimaryKey(pageData.CaptureJobSinglePageImageItemId.Value);
                                pii.OcrComplete = true;
                                pii.Save();
                            }
                            catch (Exception finallyEx)
                            {
                                LogHelper.Log(String.Format("OCrProcessor.DoWork() Catch Unable to mark CJSPII {0} OcrComplete during final attempt. {1}", ocrInfo.ID.ToString(), finallyEx.Message), System.Diagnostics.TraceEventType.Error, "OCR");
                            }
                        }

                        // The retry flag of the result depends on whether the plugin threw
                        // AbortAfterMaxAttemptsException, so RunWorkerCompleted re-queues only for
                        // that exception type. Returning here skips the OcrComplete update at the
                        // end of the method.
                        e.Result = new FailedOcrInfo(ocrInfo.ID, ocrInfo.JobID, ocrInfo.Attempt, ocrInfo.UniqueId, (pluginException is OcrPlugin.AbortAfterMaxAttemptsException));

                        return;
                    }
                }
                catch (Exception memOrCcitEx)
                {
                    // A failure outside the plugin call, such as building the streams, is absorbed
                    // after a collection pass. wordDataNode stays null, nothing is saved, and
                    // execution continues to the OcrComplete update below.
                    try
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    catch { }
                }
                finally
                {
                    // Runs on every path, including the early return after a plugin failure.
                    if (ccittMemoryStream != null)
                        ccittMemoryStream.Dispose();
                    if (tiffMemoryStream != null)
                        tiffMemoryStream.Dispose();
                }

                // update data worth commit depending upon OCR result
                if (wordDataNode != null)
                {
                    pageData.ItemOcrXml = wordDataNode.ToString();
                    pageData.Save();
                }
            }

            // .Value throws when the page data has no parent item id. The exception surfaces as
            // e.Error, and completion then falls back to the captured entry.
            Guid capturejobSinglePageImageItemId = pageData.CaptureJobSinglePageImageItemId.Value;

            pageData = null; // dispose olive

            // update our status if both data and OCR worked
            CaptureJobSinglePageImageItem item = new CaptureJobSinglePageImageItem();
            // The item is marked OcrComplete whatever LoadByPrimaryKey returned.
            item.LoadByPrimaryKey(capturejobSinglePageImageItemId);
            {
                item.OcrComplete = true;
                item.Save();
            }
        }

        // This event handler deals with the results of the background OCR operation.
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e, OcrInfo spawnInfo)
        {
            // The worker is disposed first. Later steps use only the entries and the sender
            // reference to unlist it.
            BackgroundWorker w = (BackgroundWorker)sender;
            w.Dispose();

            // Identify the item by the spawning queue entry, unless the worker
            // returned its own result (such as a failed attempt).
            OcrInfo ocrInfo = spawnInfo;
            try
            {
                if (e.Error == null && !e.Cancelled)
                {
                    OcrInfo result = e.Result as OcrInfo;
                    if (result != null)
                        ocrInfo = result;
                }
            }
            catch { }

            try
            {
                // remove id from the active list
                if (ocrInfo != null)
                {
                    // Removing the id lets a queued entry for the same page start on a later
                    // StartFromQueue.
                    lock (_activeIdsLock)
                    {
                        if (ActiveIds.ContainsKey(ocrInfo.ID))
                            ActiveIds.Remove(ocrInfo.ID);
                    }
                }

                // A FailedOcrInfo with the retry flag that is still below the ceiling is re-queued
                // with the next attempt number. The ternary always yields Attempt + 1 here,
                // because the condition already requires the flag. Example: a failure on attempt 4
                // queues attempt 5, while a failure on attempt 10 is not re-queued.
                // AddImageToQueue ignores the request while stopping.
                if ((ocrInfo is FailedOcrInfo) && (ocrInfo.AbortAfterMaxAttempts && ocrInfo.Attempt < _maxProcessingAttempts))
                {
                    int nextAttempt = (ocrInfo.AbortAfterMaxAttempts) ? (1 + ocrInfo.Attempt) : 1;
                    AddImageToQueue(ocrInfo.ID, ocrInfo.JobID, nextAttempt, ocrInfo.AbortAfterMaxAttempts);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Log("OcrProcessor.RunWorkerCompleted() Failure. " + ex.Message, System.Diagnostics.TraceEventType.Verbose, "OCR");
            }
            finally
            {
                // Unlisting the worker and dropping the entry by UniqueId happen after any retry
                // was queued. The retry carries a new UniqueId, so it survives this removal.
                lock (_locker)
                {
                    try
                    {
                        workerList.Remove(w);

                        if (ocrInfo != null)
                            notComplete.RemoveAll(oi => oi.UniqueId == ocrInfo.UniqueId);
                    }
                    catch { }
                }
            }

            // Each completion pulls in the next queued entry, which is how the pool refills up to
            // ocrThreadLimit.
            StartFromQueue();
        }
        #endregion
    }
}
