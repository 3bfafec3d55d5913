/*
 * Takes capture input items, copies each one's stored bytes to a temporary file, and splits it
 * into single-page image records, which it then passes to the OCR queue and, for QCard jobs, to
 * the QCard queue. AddImageToQueue puts an item into a FIFO queue and a notComplete list under
 * _locker. StartFromQueue starts one BackgroundWorker per call, up to splitThreadLimit. DoWork
 * performs the split. RunWorkerCompleted removes the worker, re-queues out-of-memory failures with
 * a higher attempt number and calls StartFromQueue again, so the queue keeps draining. PDFs are
 * split in a bitonal pass and then a color pass, either in-process or through one external
 * splitter process per page; other images are split with GdPicture. RequestStop sets a flag that
 * every entry point checks, and HasActiveWorkers reports whether workers, callbacks, delayed tasks
 * or external processes are still running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.IO;

using Dravobex.ContentCentral.BusinessObjects.Utility;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// Entries from several jobs can share the same queue and lists, which is why
	/// IsCompleteOrNotProcessing filters notComplete by job ID.
	/// </summary>
	public class ImageSplitProcessor
	{
        /// <summary>
        /// Static, so it is shared by every instance in the process. It is taken with Wait(0) so
        /// that only the first failure asking for a service restart launches one. A task scheduled
        /// 45 seconds later releases it.
        /// </summary>
        private static readonly SemaphoreSlim _sendToUnprocessedServiceRestartSemaphore = new SemaphoreSlim(1, 1);

		#region Data Members

        /// <summary>
        /// Every saved page record is queued to this processor for OCR.
        /// </summary>
        protected OcrProcessor _ocrProcessor;
        /// <summary>
        /// Saved page records go to this processor only when the job's descriptor type is QCard and
        /// the page is not yet marked QCard-checked.
        /// </summary>
        protected QCardProcessor _qcardProcessor;

        /// <summary>
        /// Copied into QCardCheckComplete on each new page record, so true keeps pages out of the
        /// QCard queue. A page that carries a QCardId is marked checked whatever this value is.
        /// </summary>
        private bool disableQCardDetectionGlobally = false;

        /// <summary>
        /// Stop flag, 0 or 1. It is set with Interlocked.Exchange and read with Volatile.Read, both
        /// before taking _locker (to return quickly) and again inside it (so nothing is queued or
        /// started after RequestStop has cleared the queue).
        /// </summary>
        private int _stopRequested;
        /// <summary>
        /// Number of RunWorkerCompleted callbacks running right now. RunWorkerCompleted removes its
        /// worker from workerList before it starts the next item, and this counter lets
        /// HasActiveWorkers see activity during that gap.
        /// </summary>
        private int _completionCallbacksInFlight;
        /// <summary>
        /// Attempt ceiling for out-of-memory failures. With 5, attempts 1 to 4 are re-queued by
        /// RunWorkerCompleted, and a failure on attempt 5 is sent to the unprocessable folder by
        /// DoWork instead.
        /// </summary>
        private int _maxProcessingAttempts = 5;
        /// <summary>
        /// Passed to PdfSplitter and to the external splitter command line. The value is not
        /// interpreted here.
        /// </summary>
        private int oneBitPDFSplitThreshold = 75;
        /// <summary>
        /// Used for the bitonal PDF split and, truncated to an int, for extracting digital PDF
        /// text.
        /// </summary>
        private float ccittGroup4PdfSplitDpi = 300;
        /// <summary>
        /// Read once when the instance is created and passed only on the external splitter command
        /// line, where it is formatted as True or False.
        /// </summary>
        private bool advancedImagePreparationEnabled = new OcrSettings().AdvancedImagePreparationEnabled;
        /// <summary>
        /// Maximum number of workers running at once. StartFromQueue also stamps it on each item as
        /// EffectiveSplitThreadLimit.
        /// </summary>
        private int splitThreadLimit = 1;
        /// <summary>
        /// When an item's effective limit is at or above this value, PDFs are split by the external
        /// process and failures never restart the service. With a limit of 2 the split runs
        /// in-process and a restart is allowed; with a limit of 3 the split runs externally.
        /// </summary>
        private int splitThreadMinimumForExternalSplitter = 3;

        /// <summary>
        /// Items waiting for a worker, in arrival order. Retries and rolled-back starts go to the
        /// back.
        /// </summary>
        private Queue<ImageItemInfo> queue = new Queue<ImageItemInfo>();
        /// <summary>
        /// Every item from the moment it is queued until its worker's completion callback removes
        /// it (matched by UniqueId). IsCompleteOrNotProcessing reads it per job.
        /// </summary>
        private List<ImageItemInfo> notComplete = new List<ImageItemInfo>();
        /// <summary>
        /// Workers that have been started and not yet completed. Its count is compared with
        /// splitThreadLimit.
        /// </summary>
        private List<BackgroundWorker> workerList = new List<BackgroundWorker>();

        /// <summary>
        /// Guards queue, notComplete, workerList, the split settings' writes and _delayedTasks.
        /// </summary>
        private object _locker = new object();
        /// <summary>
        /// Delayed semaphore-release tasks registered by TrackDelayed. Unfinished ones count as
        /// activity in HasActiveWorkers.
        /// </summary>
        private readonly List<Task> _delayedTasks = new List<Task>();
        private readonly object _externalProcessesLock = new object();
        /// <summary>
        /// External splitter processes that are in a job object and running, kept so RequestStop
        /// can terminate them from another thread. Guarded by _externalProcessesLock.
        /// </summary>
        private readonly List<ExternalProcessLease> _externalProcesses = new List<ExternalProcessLease>();

        /// <summary>
        /// Handles for one external splitter process and its job object. Cleanup in
        /// SplitImageByExternal closes and zeroes these handles while holding Sync, and RequestStop
        /// checks Handle while holding Sync, so RequestStop does not act on handles that cleanup
        /// has already closed.
        /// </summary>
        private sealed class ExternalProcessLease
        {
            internal IntPtr Handle;
            internal IntPtr JobHandle;
            /// <summary>
            /// Set only after AssignProcessToJobObject succeeds. Until then, termination and exit
            /// checks ignore JobHandle and work with the single process.
            /// </summary>
            internal bool AssignedToJob;
            internal readonly object Sync = new object();
        }

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Calls ResetAllQueuedForSplit on both the single-page and the input item collections
		/// before any work can be queued. The queue and notComplete are replaced with empty
		/// collections.
		/// </summary>
		public ImageSplitProcessor(int splitThreadLimit, int oneBitPDFSplitThreshold, int ccittGroup4PdfSplitDpi, bool disableQCardDetectionGlobally, OcrProcessor ocrProcessor, QCardProcessor qcardProcessor)
        {
            this.splitThreadLimit = splitThreadLimit;
            this.oneBitPDFSplitThreshold = oneBitPDFSplitThreshold;
            this.ccittGroup4PdfSplitDpi = ccittGroup4PdfSplitDpi;

            this.disableQCardDetectionGlobally = disableQCardDetectionGlobally;

            _ocrProcessor = ocrProcessor;
            _qcardProcessor = qcardProcessor;
            queue = new Queue<ImageItemInfo>();
            notComplete = new List<ImageItemInfo>();

            CaptureJobSinglePageImageItemCollection.ResetAllQueuedForSplit();
            CaptureJobInputItemCollection.ResetAllQueuedForSplit();
        }

		#endregion

		#region API Methods

        /// <summary>
        /// StartFromQueue starts at most one worker per call, so raising the limit here adds at
        /// most one running worker right away. Further workers start on later AddImageToQueue or
        /// completion calls. Lowering the limit stops no running worker; it only blocks new starts
        /// until workerList.Count falls below the new value.
        /// </summary>
        public void SetThreadLimit(int splitThreadLimit)
        {
            lock (_locker)
            {
                this.splitThreadLimit = splitThreadLimit;
            }

            StartFromQueue();
        }

        /// <summary>
        /// Workers read these fields each time they build a PdfSplitter or an external command
        /// line, and the external path builds one command line per page. A change can therefore
        /// reach a split that is already running, starting from its next page.
        /// </summary>
        public void SetPdfSplitParams(int oneBitPDFSplitThreshold, int ccittGroup4PdfSplitDpi)
        {
            lock (_locker)
            {
                this.oneBitPDFSplitThreshold = oneBitPDFSplitThreshold;
                this.ccittGroup4PdfSplitDpi = ccittGroup4PdfSplitDpi;
            }
        }

        /// <summary>
        /// Repeatedly looks up the top item group that is still unqueued and incomplete, loads the
        /// next item for splitting in that group and queues it. It stops when LoadNextForSplit
        /// finds nothing or the job reports an abort.
        /// </summary>
        public void SplitCaptureItemsToSinglePageImages(JobProcessor jobProcessor)
        {
            var captureJobInputItem = new CaptureJobInputItem();

	        captureJobInputItem.LoadItemGroupTopWhereNotQueuedAndSplitIncomplete(jobProcessor.CaptureJob.Id.Value);

            // Each pass uses a new entity, because the one just queued is now held by its
            // ImageItemInfo. Loading the next item into that same object would change the queued
            // item.
            var anotherCaptureJobInputItem = new CaptureJobInputItem();
            while (anotherCaptureJobInputItem.LoadNextForSplit(jobProcessor.CaptureJob.Id.Value, captureJobInputItem.ItemGroup.Value))
            {
                this.AddImageToQueue(anotherCaptureJobInputItem, jobProcessor);
                if (jobProcessor.CheckForAbort())
                {
                    return;
                }

                anotherCaptureJobInputItem = new CaptureJobInputItem();
                captureJobInputItem = new CaptureJobInputItem();

                // Looked up again after every enqueue, because AddImageToQueue has just saved
                // QueuedForSplit on the previous item, so the top group can change.
                captureJobInputItem.LoadItemGroupTopWhereNotQueuedAndSplitIncomplete(jobProcessor.CaptureJob.Id.Value);
            }
        }

        public void AddImageToQueue(CaptureJobInputItem cjii, JobProcessor jobProcessor)
        {
            // A null attempt number becomes attempt 1.
            AddImageToQueue(cjii, jobProcessor, null);
        }

        /// <summary>
        /// Checks the stop flag first without the lock and then again under it, so an item cannot
        /// slip into the queue after RequestStop has cleared it. Each call creates a new
        /// ImageItemInfo with a new UniqueId, even for a retry of the same input item.
        /// </summary>
        public void AddImageToQueue(CaptureJobInputItem cjii, JobProcessor jobProcessor, int? attemptNumber)
        {
            if (Volatile.Read(ref _stopRequested) != 0)
            {
                return;
            }

            lock (_locker)
            {
                if (Volatile.Read(ref _stopRequested) != 0)
                {
                    return;
                }

                var imageItemInfo = new ImageItemInfo(
                    cjii,
                    jobProcessor,
                    attemptNumber.HasValue ?
                        attemptNumber.Value :
                        1);

                // Added to both collections together, so the job counts as not complete from this
                // point on, whether the item is waiting or running.
                this.queue.Enqueue(imageItemInfo);
                this.notComplete.Add(imageItemInfo);
            }

            // The flag is saved outside _locker, so the database round trip does not block workers
            // or completions. Because the flag is set, the not-queued lookup in
            // SplitCaptureItemsToSinglePageImages moves on to other items.
            cjii.QueuedForSplit = true;
            cjii.Save();

            // Starts a worker for the queue head if the pool has room. Otherwise the item waits
            // for a completion to call StartFromQueue.
            StartFromQueue();
        }

        /// <summary>
        /// Returns true when no notComplete entry belongs to jobID, which includes the case where
        /// nothing is queued at all. The logged count is the total across all jobs. For example, 4
        /// entries for other jobs log a count of 4 and return true.
        /// </summary>
        public bool IsCompleteOrNotProcessing(Guid jobID)
        {
            int num;
            bool foundsinJobID = false;

            lock (_locker)
            {
                num = notComplete.Count;

                foreach (ImageItemInfo ii in notComplete)
                {
                    if (ii.JobProcessor.CaptureJob.Id.Value == jobID)
                    {
                        foundsinJobID = true;
                        break;
                    }
                }
            }

            LogHelper.Log(string.Format("ImageSplitProcessor.IsCompleteOrNotProcessing() END {0} - notComplete Count is {1} for JobID {2}",
                !foundsinJobID, num.ToString(), jobID.ToString()), TraceEventType.Verbose, "Capture Service");

            return !foundsinJobID;
        }

        /// <summary>
        /// Starts at most one worker. It returns without doing anything when a stop is requested,
        /// the queue is empty, or workerList already holds splitThreadLimit workers. Completions
        /// and new enqueues call it again to keep the pool full.
        /// </summary>
        public void StartFromQueue()
        {
            if (Volatile.Read(ref _stopRequested) != 0)
            {
                return;
            }

            LogHelper.Log("ImageSplitProcessor.StartFromQueue() BEGIN", TraceEventType.Verbose, "Capture Service");

            lock (_locker)
            {
                if (Volatile.Read(ref _stopRequested) != 0)
                {
                    return;
                }

                if (this.queue.Count == 0)
                {
                    return;
                }

                if (this.workerList.Count >= this.splitThreadLimit)
                {
                    return;
                }

                var imageItemInfo = queue.Dequeue();
                // Stamps the limit in force when the item starts. The PDF splitting path and the
                // restart decision use this stamped value, even if SetThreadLimit changes the
                // limit while the item runs.
                imageItemInfo.EffectiveSplitThreadLimit = this.splitThreadLimit;
                var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                worker.DoWork += new DoWorkEventHandler(this.DoWork);

                worker.RunWorkerCompleted += (s, completedArgs) =>
                {
                    // Counted before RunWorkerCompleted removes the worker from workerList and
                    // decremented only after that callback returns, so HasActiveWorkers never sees
                    // a moment with neither the worker nor the callback.
                    Interlocked.Increment(ref _completionCallbacksInFlight);
                    try
                    {
                        RunWorkerCompleted(s, completedArgs);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref _completionCallbacksInFlight);
                    }
                };

                // Added before the start call, so a concurrent StartFromQueue counts this worker
                // against the limit.
                workerList.Add(worker);

                // The rollback action removes the worker from workerList. It then returns the item
                // to the back of the queue, or, once a stop is requested, drops it from
                // notComplete so its job can report complete.
                Installation.ServiceStopCoordinator.StartBackgroundWorkerOrRollback(worker, imageItemInfo, () =>
                {
                    workerList.Remove(worker);
                    if (Volatile.Read(ref _stopRequested) == 0)
                    {
                        queue.Enqueue(imageItemInfo);
                    }
                    else
                    {
                        notComplete.Remove(imageItemInfo);
                    }
                });
            }


            LogHelper.Log("ImageSplitProcessor.StartFromQueue() END", TraceEventType.Verbose, "Capture Service");
        }

		#endregion

        #region RequestStop

        /// <summary>
        /// The flag is set first so every other entry point stops starting work. Cleared queue
        /// entries stay in notComplete. CancelAsync only sets CancellationPending, which DoWork
        /// checks once, before copying the file, so a split that is already running carries on.
        /// </summary>
        public void RequestStop()
        {
            Interlocked.Exchange(ref _stopRequested, 1);

            List<ExternalProcessLease> externalProcesses;
            lock (_locker)
            {
                this.queue.Clear();
                foreach (var worker in this.workerList)
                {
                    if (worker != null && worker.IsBusy && worker.WorkerSupportsCancellation)
                    {
                        worker.CancelAsync();
                    }
                }
            }

            lock (_externalProcessesLock)
            {
                // Copied so that no external-process termination runs while this lock is held.
                // Cleanup takes a lease's Sync and then this lock; holding this lock while waiting
                // for Sync would take the two locks in the opposite order.
                externalProcesses = new List<ExternalProcessLease>(_externalProcesses);
            }

            foreach (var process in externalProcesses)
            {
                lock (process.Sync)
                {
                    // A zero handle means cleanup has already closed this lease, so there is
                    // nothing to terminate.
                    if (process.Handle != IntPtr.Zero)
                    {
                        RequestExternalProcessTermination(process);
                    }
                }
            }
        }

        /// <summary>
        /// Terminates the whole job object first, which also ends any child processes the splitter
        /// started. It falls back to the single process handle when the process never joined a job
        /// or when job termination fails. Both calls use exit code 3.
        /// </summary>
        private static void RequestExternalProcessTermination(ExternalProcessLease process)
        {
            bool jobTerminated = process.AssignedToJob &&
                process.JobHandle != IntPtr.Zero &&
                NativeMethods.TerminateJobObject(process.JobHandle, 3);

            if (!jobTerminated && process.Handle != IntPtr.Zero)
            {
                NativeMethods.TerminateProcess(process.Handle, 3);
            }
        }

        /// <summary>
        /// Returns true only if the process and every process in its job have exited within the
        /// deadline.
        /// </summary>
        private static bool TerminateExternalProcessAndVerify(
            ExternalProcessLease process,
            WaitHandle processExited,
            TimeSpan deadline)
        {
            RequestExternalProcessTermination(process);
            return WaitForExternalProcessTreeExit(process, processExited, deadline);
        }

        /// <summary>
        /// Polls without blocking on the process wait handle and checks whether the job is empty. A
        /// process that never joined a job counts as a finished tree. Sleeps are capped at 25 ms
        /// and shortened near the end, and Max(1, ...) keeps a sub-millisecond remainder from
        /// becoming Sleep(0). Example: with a 5 s deadline and 4.99 s elapsed, the loop sleeps 10
        /// ms, then checks once more and returns false.
        /// </summary>
        private static bool WaitForExternalProcessTreeExit(
            ExternalProcessLease process,
            WaitHandle processExited,
            TimeSpan deadline)
        {
            var stopwatch = Stopwatch.StartNew();
            while (true)
            {
                bool processStopped = processExited.WaitOne(TimeSpan.Zero);
                bool treeStopped = !process.AssignedToJob || NativeMethods.IsJobEmpty(process.JobHandle);
                if (processStopped && treeStopped)
                {
                    return true;
                }

                TimeSpan remaining = deadline - stopwatch.Elapsed;
                if (remaining <= TimeSpan.Zero)
                {
                    return false;
                }

                Thread.Sleep(Math.Min(
                    25,
                    Math.Max(1, (int)remaining.TotalMilliseconds)));
            }
        }

        #endregion

        /// <summary>
        /// Reports busy if a completion callback is running, any worker is listed, any delayed task
        /// is unfinished, or any external process is tracked. The two locks are taken one after the
        /// other, never nested.
        /// </summary>
        public bool HasActiveWorkers()
        {
            bool hasInternalWork;
            lock (_locker)
            {
                hasInternalWork = Volatile.Read(ref _completionCallbacksInFlight) != 0 ||
                    workerList.Count != 0 ||
                    _delayedTasks.Exists(task => task != null && !task.IsCompleted);
            }

            lock (_externalProcessesLock)
            {
                return hasInternalWork || _externalProcesses.Count != 0;
            }
        }

        /// <summary>
        /// The task is added before the continuation is attached. If the task has already finished,
        /// the continuation runs at once, and the removal still finds the entry it should remove.
        /// </summary>
        private void TrackDelayed(Task task)
        {
            if (task == null)
            {
                return;
            }

            lock (_locker)
            {
                _delayedTasks.Add(task);
            }

            task.ContinueWith(
                completed =>
                {
                    lock (_locker)
                    {
                        _delayedTasks.Remove(completed);
                    }
                },
                CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }

        /// <summary>
        /// Puts the item order in front of the source name, so two input items with the same name
        /// get different files in the shared working folder. Example: order 12 and name a.pdf
        /// become 12a.pdf, with invariant digits, before characters are replaced with "_". DoWork
        /// treats a PathTooLongException from here as an unprocessable item.
        /// </summary>
        internal static string BuildTemporaryItemPath(
            string workingFolder,
            int itemOrder,
            string sourceName)
        {
            string fileName =
                PathUtility.SubstituteInvalidFileNameChars(
                    itemOrder.ToString(CultureInfo.InvariantCulture) +
                    sourceName,
                    "_");

            return Importers.ItemImporterBase.GetLengthCompliantPath(
                Path.Combine(workingFolder, fileName));
        }

        #region BackgroundWorker Events

        /// <summary>
        /// Runs on the worker thread. e.Result is set before any early return, so
        /// RunWorkerCompleted can clear the item from notComplete after a normal return, including
        /// returns after errors. The outer catch also covers exceptions thrown from
        /// SendToUnprocessed and reports the whole inner-exception chain as an event.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument == null)
            {
                e.Cancel = true;
                return;
            }

            var worker = sender as BackgroundWorker;
            ImageItemInfo imageItemInfo = (ImageItemInfo)e.Argument;
            e.Result = imageItemInfo;

            // This is the only place that honors CancelAsync. Once the copy has begun, the split
            // runs to the end.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            try
            {
                #region Write Image to File

                string tmpFilePath;
                try
                {
                    tmpFilePath = BuildTemporaryItemPath(
                        imageItemInfo.JobProcessor.WorkingFolder,
                        imageItemInfo.cjii.ItemOrder.Value,
                        imageItemInfo.cjii.Name);
                }
                catch (PathTooLongException ex)
                {
                    LogHelper.Log(ex, TraceEventType.Error, "Capture Service");
                    // A null path means there is no temporary file to copy, because
                    // File.Exists(null) returns false.
                    SendToUnprocessed(imageItemInfo, null);
                    return;
                }

                try
                {
                    // Reads the item's blob with SequentialAccess, in 256 KB blocks, so the whole
                    // column is never held in memory. If no row comes back, no file is written.
                    using (var sqlConnection = new SqlConnection(EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString))
                    {
                        sqlConnection.Open();

                        var sqlComm = sqlConnection.CreateCommand();

                        var cjiiData = new CaptureJobInputItemData();

                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("SELECT [{0}] FROM [{1}]", CaptureJobInputItemData.ColumnNames.ItemData, cjiiData.es.Source);
                        sb.AppendFormat(" WHERE [{0}] = @id", CaptureJobInputItemData.ColumnNames.CaptureJobInputItemId);

                        sqlComm.CommandText = sb.ToString();
                        sqlComm.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = imageItemInfo.cjii.Id.Value;

                        using (var dataReader = sqlComm.ExecuteReader(CommandBehavior.SequentialAccess))
                        {
                            if (dataReader.Read())
                            {
                                var startIndex = 0;

                                const int blockSize = 1024 * 256;

                                var outIndex = new byte[blockSize];

                                using (var fileStream = new FileStream(tmpFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                                {
                                    using (var binaryWriter = new BinaryWriter(fileStream))
                                    {
                                        // GetBytes returns how many bytes it copied. A full block
                                        // means more may follow, so the loop continues until a
                                        // short read. Example: 614400 bytes are read as 262144,
                                        // 262144 and 90112. A blob of exactly 524288 bytes ends
                                        // with a read of 0, and writing 0 bytes adds nothing.
                                        var retVal = dataReader.GetBytes(0, startIndex, outIndex, 0, blockSize);
                                        while (retVal == blockSize)
                                        {
                                            // The whole buffer can be written here because this
                                            // branch runs only when the block was completely
                                            // filled.
                                            binaryWriter.Write(outIndex);
                                            binaryWriter.Flush();

                                            startIndex += blockSize;
                                            retVal = dataReader.GetBytes(0, startIndex, outIndex, 0, blockSize);
                                        }

                                        binaryWriter.Write(outIndex, 0, (int)retVal);
                                        binaryWriter.Flush();

                                        binaryWriter.Close();
                                        fileStream.Close();                                        
                                    }
                                }
                            }

                            dataReader.Close();
                        }

                        sqlConnection.Close();
                    }
                }
                catch (SqlException ex)
                {
                    LogHelper.Log(ex, TraceEventType.Error, "Capture Service");
                    CaptureStatus.SetCaptureStatusFull(true);
                    return;
                }
                catch (IOException ex)
                {
                    LogHelper.Log(ex, TraceEventType.Error, "Capture Service");
                    CaptureStatus.SetCaptureStatusFull(true);
                    return;
                }

                #endregion

                // Forces a full collection before the split, so large buffers left over from the
                // copy are reclaimed before the imaging code allocates.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                try
                {
                    var numberOfImages = 0;

                    var simpleTimer = new BusinessObjects.Logging.SimpleTimer();

                    // The file extension alone decides between the PDF path and the image path,
                    // compared case-insensitively (.PDF counts).
                    if (imageItemInfo.cjii.Name.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
                    {
                        numberOfImages = SplitPdfToSinglePageImages(
                            imageItemInfo.JobProcessor.CaptureJob.Id.Value,
                            imageItemInfo.cjii.Id.Value,
                            tmpFilePath,
                            imageItemInfo.cjii.QCardId,
                            imageItemInfo.JobProcessor,
                            this._ocrProcessor,
                            this._qcardProcessor,
                            imageItemInfo.cjii.Priority.Value,
                            imageItemInfo.JobProcessor.CaptureJob.DescriptorTypeEnum,
                            imageItemInfo.EffectiveSplitThreadLimit);
                    }
                    else
                    {
                        numberOfImages = SplitImageToSinglePageImages(
                            imageItemInfo.JobProcessor.CaptureJob.Id.Value,
                            imageItemInfo.cjii.Id.Value,
                            tmpFilePath,
                            imageItemInfo.cjii.QCardId,
                            imageItemInfo.cjii.DirectScanLastPage.Value,
                            imageItemInfo.JobProcessor,
                            this._ocrProcessor,
                            this._qcardProcessor,
                            imageItemInfo.cjii.Priority.Value,
                            imageItemInfo.JobProcessor.CaptureJob.DescriptorTypeEnum);
                    }

                    LogHelper.Log("ImageSplitProcessor.DoWork() Splitting " + imageItemInfo.cjii.Name + " into " + numberOfImages.ToString() + " individual images took " + simpleTimer.GetElapsedSeconds().ToString() + " seconds to complete", TraceEventType.Verbose, "Capture Service");

                    // Set before both outcomes. With zero pages the item is marked deleted by
                    // SendToUnprocessed; otherwise it is saved with the flag.
                    imageItemInfo.cjii.SinglePageSplitComplete = true;

                    if (numberOfImages == 0)
                    {
                        this.SendToUnprocessed(imageItemInfo, tmpFilePath);
                    }
                    else
                    {
                        imageItemInfo.cjii.Save();    
                    }
                }
                catch (SqlException ex)
                {
                    LogHelper.Log(ex, TraceEventType.Error, "Capture Service");
                    CaptureStatus.SetCaptureStatusFull(true);
                    return;
                }
                catch (OutOfMemoryException ex)
                {
                    LogHelper.Log(string.Format("ImageSplitProcessor.DoWork() Out of Memory Exception in ImageSplitProcessor.DoWork() for CJII {0}. Attempt: {1} of {2}. {3}",
                        imageItemInfo.cjii.Id.ToString(), imageItemInfo.Attempt.ToString(), _maxProcessingAttempts.ToString(), ex.Message), TraceEventType.Error, "Imaging");
                    e.Result = new FailedImageItemInfo(imageItemInfo.cjii, imageItemInfo.JobProcessor, imageItemInfo.Attempt, imageItemInfo.UniqueId);

                    if (imageItemInfo.Attempt >= _maxProcessingAttempts)
                    {
                        this.SendToUnprocessed(imageItemInfo, tmpFilePath, true);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex, TraceEventType.Error, "Capture Service");
                    this.SendToUnprocessed(imageItemInfo, tmpFilePath, true);
                }
                finally
                {
                    try
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        // Runs after every outcome, including retries, so each attempt copies the
                        // blob to disk again. A failed delete is ignored.
                        File.Delete(tmpFilePath);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            catch (Exception ex)
            {
                // Builds one text block with the localized header, the outer exception and then
                // each inner exception in turn, and writes it to the job's event log.
                var exMessage = ResourceFiles.LocalizedResources.SR_CaptureService_UnexpectedError;
                exMessage += Environment.NewLine + Environment.NewLine;
                exMessage += "== " + ResourceFiles.LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
                exMessage += ex.ToString() + Environment.NewLine + Environment.NewLine;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    exMessage += "== " + ResourceFiles.LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
                    exMessage += ex.ToString() + Environment.NewLine + Environment.NewLine;
                }

                imageItemInfo.JobProcessor.WriteEvent(exMessage, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Copies the temporary file, if one exists, into the unprocessable folder under the item's
        /// original name. It then marks the input item deleted, saves it, and sends a
        /// SplitPageFailed message for the copied path. A restart is considered only when requested
        /// and only for items that ran with an effective limit below
        /// splitThreadMinimumForExternalSplitter, which is the in-process splitting path.
        /// </summary>
        private void SendToUnprocessed(ImageItemInfo imageItemInfo, string tmpFilePath, bool restartService = false)
        {
            var filename = imageItemInfo.cjii.Name;
            var unprocessedFile = Path.Combine(
                imageItemInfo.JobProcessor.UnprocessableFolderBase,
                filename);

            unprocessedFile = FilePath.ConstructFilePath(unprocessedFile, true);

            if (File.Exists(tmpFilePath))
            {
                File.Copy(
                    tmpFilePath,
                    unprocessedFile,
                    true);
            }

            imageItemInfo.cjii.MarkAsDeleted();
            imageItemInfo.cjii.Save();

            UnprocessedFileMessenger.SendMessage(
                UnprocessedType.SplitPageFailed,
                unprocessedFile, null);


            if (restartService && 
                imageItemInfo.EffectiveSplitThreadLimit < this.splitThreadMinimumForExternalSplitter)
            {
                bool restartLockAcquired = false;
                try
                {
                    // Wait(0) does not block. A second failure while a restart is pending logs
                    // that the restart was skipped and does not launch another.
                    restartLockAcquired = _sendToUnprocessedServiceRestartSemaphore.Wait(0);
                    if (restartLockAcquired)
                    {
                        imageItemInfo.JobProcessor.WriteEvent(
                            "Restarting Content Central Capture Service due to Image-Splitting Issue.",
                            EventLogEntryType.Information);

                        // Runs a shell command that stops and then starts the service by name,
                        // with no window. The "&" makes the start run whether or not the stop
                        // reports success.
                        ProcessStartInfo psi = new ProcessStartInfo("cmd", "/c net stop \"Dravobex Content Central Capture Service\" & net start \"Dravobex Content Central Capture Service\"");
                        psi.CreateNoWindow = true;
                        psi.UseShellExecute = false;
                        Process.Start(psi);
                    }
                    else
                    {
                        imageItemInfo.JobProcessor.WriteEvent(
                            "Skipped restarting Content Central Capture Service due to Image-Splitting Issue.  Service restart already in progress.",
                            EventLogEntryType.Information);
                    }
                }
                catch
                {
                    // ignore any and all errors...
                }
                finally
                {
                    // If the restart works, the process ends before this delay runs. If the
                    // process is still alive after 45 seconds, the task logs and releases the
                    // semaphore so a later failure can try again. The release is scheduled even
                    // when starting the command threw.
                    if (restartLockAcquired)
                    {
                        Task t = Dravobex.ContentCentral.BusinessObjects.Tasks.ExecuteAfterDelay(
                                () =>
                                {
                                    imageItemInfo.JobProcessor.WriteEvent(
                                        "Restarting of Content Central Capture Service due to Image-Splitting Issue *appears* to have failed.  Releasing restart lock, so that a subsequent restart attempt may be tried.",
                                        EventLogEntryType.Information);

                                    _sendToUnprocessedServiceRestartSemaphore.Release();
                                },
                                45000);
                        TrackDelayed(t);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the worker, then reads the result only when DoWork neither threw nor cancelled.
        /// A cancelled or faulted run leaves imageItemInfo null, so its notComplete entry is not
        /// removed here. The next queued item is started outside the lock.
        /// </summary>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LogHelper.Log("ImageSplitProcessor.RunWorkerCompleted() BEGIN", TraceEventType.Verbose, "Capture Service");

            BackgroundWorker bgw = (BackgroundWorker)sender;
            bgw.Dispose();

            ImageItemInfo imageItemInfo = null;
            try
            {
                if (e.Error == null && !e.Cancelled)
                {
                    imageItemInfo = e.Result as ImageItemInfo;
                }

                // Re-queues while Attempt is below the ceiling, passing Attempt + 1. The new entry
                // enters notComplete before the finally block removes the old one, so the job
                // never looks complete between attempts.
                if ((imageItemInfo is FailedImageItemInfo) && imageItemInfo.Attempt < _maxProcessingAttempts)
                {
                    LogHelper.Log(string.Format("ImageSplitProcessor.RunWorkerCompleted() ImageItemInfo is FailedImageItemInfo for CJII {0} Attempt {1}. Call to AddImageToQueue().", imageItemInfo.cjii.Id.Value.ToString(), imageItemInfo.Attempt.ToString()), TraceEventType.Verbose, "Capture Service");
                    AddImageToQueue(imageItemInfo.cjii, imageItemInfo.JobProcessor, 1 + imageItemInfo.Attempt);
                }
            }
            catch (Exception ex)
            {
                string cjiiId = imageItemInfo != null && imageItemInfo.cjii != null ? imageItemInfo.cjii.Id.ToString() : "(unknown)";
                string attempt = imageItemInfo != null ? imageItemInfo.Attempt.ToString() : "(unknown)";
                LogHelper.Log(string.Format("ImageSplitProcessor.RunWorkerCompleted() Failure for CJII {0} Attempt {1}. ", cjiiId, attempt) + ex.Message, TraceEventType.Verbose, "Capture Service");
            }
            finally
            {
                lock (_locker)
                {
                    try
                    {
                        this.workerList.Remove(bgw);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log("ImageSplitProcessor.RunWorkerCompleted() failure to remove background worker from workerList. " + ex.Message, TraceEventType.Verbose, "Capture Service");
                    }

                    if (imageItemInfo != null)
                    {
                        try
                        {
                            // Matches on UniqueId rather than on the input item, so only this
                            // queue entry is removed and a retry's newer entry stays.
                            this.notComplete.RemoveAll(nc => nc.UniqueId == imageItemInfo.UniqueId);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Log(string.Format("ImageSplitProcessor.RunWorkerCompleted() failure to remove ImageItemInfo {0} from notComplete. ", imageItemInfo.cjii.Id.ToString()) + ex.Message, TraceEventType.Verbose, "Capture Service");
                        }
                    }
                }
            }

            LogHelper.Log("ImageSplitProcessor.RunWorkerCompleted() call to StartFromQueue()", TraceEventType.Verbose, "Capture Service");
            StartFromQueue();

            LogHelper.Log("ImageSplitProcessor.RunWorkerCompleted() END", TraceEventType.Verbose, "Capture Service");
        }

        /// <summary>
        /// Identifies one queue entry. UniqueId is new for every AddImageToQueue call. cjii and
        /// JobProcessor are fixed at construction; EffectiveSplitThreadLimit is filled in by
        /// StartFromQueue.
        /// </summary>
        private class ImageItemInfo
        {
            public Guid UniqueId { get { return _uniqueId; } }
            private Guid _uniqueId = Guid.NewGuid();
            private CaptureJobInputItem _cjii;
            private JobProcessor _jobProcessor;
            private int _attempt;

            public CaptureJobInputItem cjii
            {
                get { return _cjii; }
            }

            public JobProcessor JobProcessor
            {
                get { return _jobProcessor; }
            }

            public int Attempt
            {
                get { return _attempt; }
            }

            public int EffectiveSplitThreadLimit { get; set; }

            public ImageItemInfo(CaptureJobInputItem cjii, JobProcessor jobProcessor, int attemptNumber)
                : this(cjii, jobProcessor, attemptNumber, null)
            {
            }

            /// <summary>
            /// A null uniqueId keeps the GUID generated by the field initializer; a value supplied
            /// by the caller replaces it.
            /// </summary>
            public ImageItemInfo(CaptureJobInputItem cjii, JobProcessor jobProcessor, int attemptNumber, Guid? uniqueId)
            {
                _cjii = cjii;
                _jobProcessor = jobProcessor;
                _attempt = attemptNumber;

                if (uniqueId != null)
                {
                    _uniqueId = uniqueId.Value;
                }
            }
        }

        /// <summary>
        /// Marker type. Finding it in e.Result tells RunWorkerCompleted that DoWork hit an
        /// out-of-memory error, and it carries the original UniqueId.
        /// </summary>
        private class FailedImageItemInfo : ImageItemInfo
        {
            public FailedImageItemInfo(CaptureJobInputItem cjii, JobProcessor jobProcessor, int attemptNumber, Guid uniqueId) : base(cjii, jobProcessor, attemptNumber, uniqueId) { }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The first pass saves one record per page with CCITT Group 4 bitonal data and any
        /// extracted OCR XML, and maps page index to record ID. The second pass loads those records
        /// by page index and adds color data and an extension. OCR queueing waits until both passes
        /// finish; QCard queueing happens during the first pass. Returns the number of records the
        /// first pass saved, and zero makes DoWork treat the item as unprocessable.
        /// </summary>
        private int SplitPdfToSinglePageImages(Guid captureJobId, Guid captureJobInputItemId, string filePath, int? qcardId, JobProcessor jobProcessor, OcrProcessor ocrProcessor, QCardProcessor qcardProcessor, int captureJobPriority, CaptureDescriptorType descriptorType, int effectiveSplitThreadLimit)
        {
            Dictionary<int, Guid> keyList = new Dictionary<int, Guid>();
            int savedPageCount = 0;
            List<Guid> ocrQueuePageIds = new List<Guid>();
            // Null when extraction is off, not applicable or failed. The page handlers then leave
            // ItemOcrXml empty.
            string[] itemOcrXmlsByPage = GetItemOcrXmlsByPageFromPdfDigitalContentSafe(filePath, captureJobInputItemId, qcardId);

            // Only page 0 carries the input item's QCardId. Example: with qcardId 7 and three
            // pages, page 0 gets 7 and QCardCheckComplete true, and pages 1 and 2 get null and the
            // global-disable value.
            Action<CaptureJobSinglePageImageItem, int> setCommon = (spi, pageIndex) =>
            {
                spi.CaptureJobId = captureJobId;
                spi.CaptureJobInputItemId = captureJobInputItemId;
                spi.DirectScanLastPage = false;
                spi.QCardCheckComplete = disableQCardDetectionGlobally;
                spi.OcrComplete = false;
                spi.Priority = captureJobPriority;
                spi.QCardId = pageIndex == 0 ? qcardId : null;

                if (spi.QCardId != null)
                {
                    spi.QCardCheckComplete = true;
                }
            };

            Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter.HandlePageDelegate pageHandlerBitonal = (imageCcitGroup4, pageIndex, isTiff) =>
            {
                // First pass: bitonal split - create item and save bitonal data
                CaptureJobSinglePageImageItem spi = new CaptureJobSinglePageImageItem();
                spi.AddNew();
                setCommon(spi, pageIndex);
                spi.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4 = imageCcitGroup4;

                // Bounds-checked, because the extracted array may be null or shorter than the
                // number of pages split.
                if (itemOcrXmlsByPage != null && pageIndex < itemOcrXmlsByPage.Length)
                {
                    spi.CaptureJobSinglePageImageItemData.ItemOcrXml = itemOcrXmlsByPage[pageIndex];
                }

                spi.Priority = captureJobPriority;
                spi.Save();

                // Used by the color pass to find this page's record. If a page index came twice,
                // the later record would win.
                keyList[pageIndex] = spi.Id.Value;
                savedPageCount++;


                if (spi.OcrComplete.Value == false)
                {
                    ocrQueuePageIds.Add(spi.Id.Value);
                }

                if (descriptorType == CaptureDescriptorType.QCard)
                {
                    if (spi.QCardCheckComplete.Value == false)
                    {
                        qcardProcessor.AddImageToQueue(spi.Id.Value, jobProcessor.CaptureJob.Id.Value);
                    }
                }
            };

            // Pages the bitonal pass did not save are skipped. The external splitter always passes
            // isTiff true, so its pages get .tif.
            Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter.HandlePageDelegate pageHandlerColor = (image, pageIndex, isTiff) =>
            {
                // Second pass: color split - update the existing item with color data
                if (keyList.ContainsKey(pageIndex))
                {
                    CaptureJobSinglePageImageItem spi = new CaptureJobSinglePageImageItem();
                    spi.LoadByPrimaryKey(keyList[pageIndex]);
                    spi.CaptureJobSinglePageImageItemData.ItemData = image;
                    spi.Extension = isTiff ? ".tif" : ".jpg";
                    spi.Save();
                }
            };

            // First pass: bitonal split
            if (effectiveSplitThreadLimit >= splitThreadMinimumForExternalSplitter)
            {
                SplitImageByExternal(filePath, pageHandlerBitonal, "bw");
            }
            else
            {
                using (Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter splitter = new Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter(filePath, oneBitPDFSplitThreshold, ccittGroup4PdfSplitDpi, jobProcessor.UnprocessableFolderBase))
                {
                    splitter.SplitToBlackWhiteTiff(pageHandlerBitonal);
                }
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Second pass: color split (overwrites image data for bitonal fallback pages)
            if (savedPageCount > 0)
            {
                if (effectiveSplitThreadLimit >= splitThreadMinimumForExternalSplitter)
                {
                    SplitImageByExternal(filePath, pageHandlerColor, "color");
                }
                else
                {
                    using (Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter splitter = new Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter(filePath, oneBitPDFSplitThreshold, ccittGroup4PdfSplitDpi, jobProcessor.UnprocessableFolderBase))
                    {
                        splitter.SplitToColorJpeg(pageHandlerColor);
                    }
                }
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Queued only after the color pass has saved each record's color data.
            foreach (Guid Id in ocrQueuePageIds)
            {
                ocrProcessor.AddImageToQueue(Id, jobProcessor.CaptureJob.Id.Value);
            }

            return savedPageCount;
        }

        /// <summary>
        /// Safely extracts per-page OCR XMLs from PDF digital content
        /// for PDFs with text. If anything fails, this method returns null.
        /// </summary>
        private string[] GetItemOcrXmlsByPageFromPdfDigitalContentSafe(string filePath, Guid captureJobInputItemId, int? qcardId)
        {
            try
            {
                // Extraction happens only when the item itself has no QCardId and the setting is
                // on. It is also skipped when the top item of the same group has a QCard whose
                // action is File or Replace.
                bool shouldExtractDigitalContent = !qcardId.HasValue && new PdfCaptureSettings().PdfUseExistingTextInPdf;
                if (shouldExtractDigitalContent)
                {
                    CaptureJobInputItem cjii = new CaptureJobInputItem();
                    if (cjii.LoadTopItemInSameItemGroupAsId(captureJobInputItemId))
                    {
                        if (cjii.QCardId != null)
                        {
                            QCard qcard = new QCard();
                            if (qcard.LoadByPrimaryKey(cjii.QCardId.Value))
                            {
                                shouldExtractDigitalContent = qcard.ActionEnum != QCardAction.File && qcard.ActionEnum != QCardAction.Replace;
                            }
                        }

                        if (shouldExtractDigitalContent)
                        {
                            // Uses the bitonal split DPI, truncated to an int: 300.5 becomes 300.
                            int dpi = (int)ccittGroup4PdfSplitDpi;
                            return Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter.GetItemOcrXmlsByPageFromPdfDigitalContent(filePath, dpi);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(string.Format("ImageSplitProcessor.SplitPdfToSinglePageImages, Error extracting digital data for CJII {0}. {1}.  Data will be extracted via OCR, instead.  {2}", captureJobInputItemId.ToString(), ex.Message), TraceEventType.Warning, "Capture Service", ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Opens the file with GdPicture and returns 0 for an unknown format. A multi-frame GIF or
        /// multi-page TIFF uses its frame or page count; everything else counts as one page, and a
        /// count of 0 also becomes 1. For every page it saves a bitonal CCITT Group 4 copy and a
        /// "digital" copy, queues the record, and returns the number saved. Handles are released in
        /// the finally block.
        /// </summary>
        private int SplitImageToSinglePageImages(Guid captureJobId, Guid captureJobInputItemId, string filePath, int? qcardId, bool directScanLastPage, JobProcessor jobProcessor, OcrProcessor ocrProcessor, QCardProcessor qcardProcessor, int captureJobPriority, CaptureDescriptorType descriptorType)
        {
            using (var GdImg = new GdPicture14.GdPictureImaging())
            {
                var license = new GdPicture14.LicenseManager();
                license.RegisterKEY("YOUR-GDPICTURE-LICENSE-KEY");

                var numberOfPages = 0;

                #region 1 Bit

                byte[] imageBitonalBytes = null;
                var bitonalByteCount = 0;

                #endregion

                #region Digital Data

                int originalImageHandle = 0;
                byte[] imageBytes = null;
                int numberOfBytes = 0;

                int bitonalImageHandle = 0;

                #endregion

                try
                {
                    #region Image Info

                    originalImageHandle = GdImg.CreateGdPictureImageFromFile(filePath);
                    GdPicture14.DocumentFormat documentFormat = GdImg.GetImageFormat(originalImageHandle);

                    if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatUNKNOWN)
                    {
                        return 0;
                    }

                    var totalPages = 1;
                    if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatGIF && GdImg.GifIsMultiFrame(originalImageHandle))
                    {
                        totalPages = GdImg.GifGetFrameCount(originalImageHandle);
                    }
                    if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatTIFF && GdImg.TiffIsMultiPage(originalImageHandle))
                    {
                        totalPages = GdImg.TiffGetPageCount(originalImageHandle);
                    }
                    if (totalPages == 0)
                    {
                        totalPages = 1;
                    }

                    #endregion

                    if (totalPages == 1)
                    {
                        #region Single Page

                        #region 1 Bit

                        // Only images deeper than 1 bit are converted. The conversion changes the
                        // loaded image, which is why the file is opened again below for an
                        // unconverted copy.
                        if (GdImg.GetBitDepth(originalImageHandle) > 1)
                        {
                            try
                            {
                                Dravobex.ContentCentral.BusinessObjects.Imaging.Utility.GdImage.ConvertImageToBitonalForOcr(GdImg, originalImageHandle);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Single Page, Bit Depth > 1: Failure in ConvertTo1Bpp() for CJII {0}. {1}", captureJobInputItemId.ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                throw;
                            }
                        }

                        try
                        {
                            GdImg.SaveAsByteArray(originalImageHandle, ref imageBitonalBytes, ref bitonalByteCount, GdPicture14.DocumentFormat.DocumentFormatTIFF, (int)GdPicture14.TiffCompression.TiffCompressionCCITT4);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Single Page, Bit Depth > 1: Failure in SaveAsByteArray() for CJII {0}. {1}", captureJobInputItemId.ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                            throw;
                        }

                        // Released before reopening, so only one decoded copy of the image is held
                        // at a time.
                        if (originalImageHandle != 0)
                        {
                            GdImg.ReleaseGdPictureImage(originalImageHandle);
                        }

                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        bitonalImageHandle = GdImg.CreateGdPictureImageFromFile(filePath);
                        // Picks the stored format: a 1-bit source becomes Group 4 TIFF, GIF stays
                        // GIF, TIFF becomes uncompressed TIFF, and any other format keeps its
                        // original file bytes unchanged.
                        if (GdImg.GetBitDepth(bitonalImageHandle) == 1)
                        {
                            try
                            {
                                GdImg.SaveAsByteArray(bitonalImageHandle, ref imageBytes, ref numberOfBytes, GdPicture14.DocumentFormat.DocumentFormatTIFF, (int)GdPicture14.TiffCompression.TiffCompressionCCITT4);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Single Page, Bit Depth = 1: Failure in SaveAsByteArray() for CJII {0}. {1}", captureJobInputItemId.ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                throw;
                            }
                        }
                        else if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatGIF)
                        {
                            try
                            {
                                GdImg.SaveAsByteArray(bitonalImageHandle, ref imageBytes, ref numberOfBytes, GdPicture14.DocumentFormat.DocumentFormatGIF, (int)GdPicture14.GifCompression.GifCompressionDefault);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Single Page, Bit Depth != 1, GIF: Failure in SaveAsByteArray() for CJII {0}. {1}", captureJobInputItemId.ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                throw;
                            }
                        }
                        else if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatTIFF)
                        {
                            try
                            {
                                GdImg.SaveAsByteArray(bitonalImageHandle, ref imageBytes, ref numberOfBytes, GdPicture14.DocumentFormat.DocumentFormatTIFF, (int)GdPicture14.TiffCompression.TiffCompressionNONE);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Single Page, Bit Depth != 1, TIFF: Failure in SaveAsByteArray() for CJII {0}. {1}", captureJobInputItemId.ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                throw;
                            }
                        }
                        else
                        {
                            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                using (var binaryReader = new BinaryReader(fileStream))
                                {
                                    try
                                    {
                                        imageBytes = Dravobex.ContentCentral.BusinessObjects.Utility.FileBytes.ReadAll(fileStream, null);
                                        numberOfBytes = imageBytes.Length;

                                        binaryReader.Close();
                                    }
                                    catch (Exception ex)
                                    {

                                        LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Single Page, Bit Depth != 1, Original Format: Failure to write bytes for CJII {0}. {1}", captureJobInputItemId.ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                        throw;
                                    }
                                }
                            }
                        }

                        #endregion

                        #region Save Image To Database

                        CaptureJobSinglePageImageItem spi = new CaptureJobSinglePageImageItem();

                        #region Save

                        spi.AddNew();
                        spi.CaptureJobId = captureJobId;
                        spi.CaptureJobInputItemId = captureJobInputItemId;
                        spi.CaptureJobSinglePageImageItemData.ItemData = imageBytes;
                        spi.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4 = imageBitonalBytes;
                        spi.DirectScanLastPage = directScanLastPage;
                        // The temporary path ends with the input item's name, so the extension
                        // stored here is the source file's extension, which matches the bytes
                        // chosen above.
                        spi.Extension = System.IO.Path.GetExtension(filePath);
                        spi.QCardCheckComplete = disableQCardDetectionGlobally;
                        spi.QCardId = qcardId;
                        if (spi.QCardId != null)
                        {
                            spi.QCardCheckComplete = true;
                        }
                        spi.Priority = captureJobPriority;

                        spi.Save();

                        #endregion

                        #region Add to Other Processing Queues

                        numberOfPages++;

                        if (spi.OcrComplete.Value == false)
                        {
                            ocrProcessor.AddImageToQueue(spi.Id.Value, jobProcessor.CaptureJob.Id.Value);
                        }

                        if (descriptorType == CaptureDescriptorType.QCard)
                        {
                            if (spi.QCardCheckComplete.Value == false)
                            {
                                qcardProcessor.AddImageToQueue(spi.Id.Value, jobProcessor.CaptureJob.Id.Value);
                            }
                        }

                        #endregion

                        #endregion 

                        #endregion
                    }
                    else
                    {
                        #region Multipage

                        #region Save Each Page as Digital Data

                        // For each page, the handles from the previous page are released, and the
                        // file is opened twice: once to convert to 1 bit for the bitonal copy, and
                        // once unconverted for the digital copy. GdPicture page and frame numbers
                        // start at 1, so page i is selected as i + 1.
                        for (var i = 0; i < totalPages; i++)
                        {
                            #region Select Page

                            if (originalImageHandle != 0)
                            {
                                GdImg.ReleaseGdPictureImage(originalImageHandle);
                            }

                            if (bitonalImageHandle != 0)
                            {
                                GdImg.ReleaseGdPictureImage(bitonalImageHandle);
                            }

                            GC.Collect();
                            GC.WaitForPendingFinalizers();

                            if (totalPages > 0)
                            {
                                originalImageHandle = GdImg.CreateGdPictureImageFromFile(filePath);
                            }

                            if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatGIF)
                            {
                                GdImg.GifSelectFrame(originalImageHandle, i + 1);
                            }
                            else if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatTIFF)
                            {
                                GdImg.TiffSelectPage(originalImageHandle, i + 1);
                            }

                            #endregion

                            #region Write Image Data to Temp File and Read Bytes into Database

                            #region 1 Bit

                            // The multi-page path calls ConvertTo1Bpp directly. The single-page
                            // path uses the OCR-specific bitonal helper instead.
                            if (GdImg.GetBitDepth(originalImageHandle) > 1)
                            {
                                try
                                {
                                    GdImg.ConvertTo1Bpp(originalImageHandle);
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Multi Page, Bit Depth > 1: Failure in ConvertTo1Bpp() for CJII {0} Page {1}. {2}", captureJobInputItemId.ToString(), (i + 1).ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                    throw;
                                }
                            }

                            try
                            {
                                // Saves only the currently selected page as its own TIFF, so each
                                // record holds one page rather than the whole multi-page file.
                                imageBitonalBytes = GetSelectedTiffPageAsByteArray(GdImg, originalImageHandle, GdPicture14.TiffCompression.TiffCompressionCCITT4, out bitonalByteCount);
                            }
                            catch (Exception ex)
                            {

                                LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Multi Page: Failure in SaveAsTIFF() for CJII {0} Page {1}. {2}", captureJobInputItemId.ToString(), (i + 1).ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                throw;
                            }

                            #endregion

                            if (originalImageHandle != 0)
                            {
                                GdImg.ReleaseGdPictureImage(originalImageHandle);
                            }

                            GC.Collect();
                            GC.WaitForPendingFinalizers();

                            bitonalImageHandle = GdImg.CreateGdPictureImageFromFile(filePath);

                            if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatGIF)
                            {
                                GdImg.GifSelectFrame(bitonalImageHandle, i + 1);
                            }
                            else if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatTIFF)
                            {
                                GdImg.TiffSelectPage(bitonalImageHandle, i + 1);
                            }

                            // Used only by the GIF branch. The page index in the name keeps pages
                            // apart, and the file is deleted after it is read back.
                            var tmpPageFilePath = Path.Combine(jobProcessor.WorkingFolder, captureJobInputItemId.ToString("N") + "_orig_" + i.ToString());

                            #region 1 Bit

                            if (GdImg.GetBitDepth(bitonalImageHandle) == 1)
                            {
                                try
                                {
                                    imageBytes = GetSelectedTiffPageAsByteArray(GdImg, bitonalImageHandle, GdPicture14.TiffCompression.TiffCompressionCCITT4, out numberOfBytes);
                                }
                                catch (Exception ex)
                                {

                                    LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Multi Page, Bit Depth = 1, Original Format: Failure in SaveAsTIFF() for CJII {0} Page {1}. {2}", captureJobInputItemId.ToString(), (i + 1).ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                    throw;
                                }
                            }
                            else if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatGIF)
                            {
                                try
                                {
                                    // GIF pages go through a temporary file on disk; TIFF pages
                                    // are written to memory by GetSelectedTiffPageAsByteArray.
                                    GdImg.SaveAsGIF(bitonalImageHandle, tmpPageFilePath);

                                    using (var fileStream = new FileStream(tmpPageFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                                    {
                                        using (var binaryReader = new BinaryReader(fileStream))
                                        {
                                            imageBytes = Dravobex.ContentCentral.BusinessObjects.Utility.FileBytes.ReadAll(fileStream, null);
                                            numberOfBytes = imageBytes.Length;
                                            binaryReader.Close();
                                        }
                                    }

                                    try
                                    {
                                        File.Delete(tmpPageFilePath);
                                    }
                                    catch
                                    {
                                        // ignored;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Multi Page, Bit Depth != 1, GIF: Failure in SaveAsGIF() for CJII {0} Page {1}. {2}", captureJobInputItemId.ToString(), (i + 1).ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                    throw;
                                }
                            }
                            else if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatTIFF)
                            {
                                try
                                {
                                    imageBytes = GetSelectedTiffPageAsByteArray(GdImg, bitonalImageHandle, GdPicture14.TiffCompression.TiffCompressionNONE, out numberOfBytes);
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Log(string.Format("ImageSplitProcessor.SplitImageToSinglePageImages, Multi Page, Bit Depth != 1, TIFF: Failure in SaveAsTIFF() for CJII {0} Page {1}. {2}", captureJobInputItemId.ToString(), (i + 1).ToString(), ex.Message), TraceEventType.Verbose, "Imaging");
                                    throw;
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException();
                            }

                            #endregion

                            #endregion

                            if (bitonalImageHandle != 0)
                            {
                                GdImg.ReleaseGdPictureImage(bitonalImageHandle);
                            }

                            GC.Collect();
                            GC.WaitForPendingFinalizers();

                            #region Save Image To Database

                            CaptureJobSinglePageImageItem spi = new CaptureJobSinglePageImageItem();

                            #region Save

                            spi.AddNew();
                            spi.CaptureJobId = captureJobId;
                            spi.CaptureJobInputItemId = captureJobInputItemId;
                            spi.CaptureJobSinglePageImageItemData.ItemData = imageBytes;
                            spi.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4 = imageBitonalBytes;
                            // Only the last page inherits the direct-scan last-page flag. With 4
                            // pages, i = 3 gets directScanLastPage and pages 0 to 2 get false.
                            spi.DirectScanLastPage = (i >= (totalPages - 1)) ? directScanLastPage : false;
                            spi.Extension = System.IO.Path.GetExtension(filePath);
                            spi.QCardCheckComplete = disableQCardDetectionGlobally;
                            // Only the first page carries the input item's QCardId, the same rule
                            // as in the PDF path.
                            spi.QCardId = (i > 0) ? null : qcardId;
                            if (spi.QCardId != null)
                            {
                                spi.QCardCheckComplete = true;
                            }
                            spi.Priority = captureJobPriority;

                            spi.Save();

                            #endregion

                            #region Add to Other Processing Queues

                            numberOfPages++;

                            if (spi.OcrComplete.Value == false)
                            {
                                ocrProcessor.AddImageToQueue(spi.Id.Value, jobProcessor.CaptureJob.Id.Value);
                            }

                            if (descriptorType == CaptureDescriptorType.QCard)
                            {
                                if (spi.QCardCheckComplete.Value == false)
                                {
                                    qcardProcessor.AddImageToQueue(spi.Id.Value, jobProcessor.CaptureJob.Id.Value);
                                }
                            }

                            #endregion

                            #endregion
                        }

                        #endregion

                        #endregion
                    }

                    // Handles that are still set are released in the finally block below, on
                    // success and on exception alike.
                    return numberOfPages;
                }
                finally
                {
                    if (bitonalImageHandle != 0)
                    {
                        GdImg.ReleaseGdPictureImage(bitonalImageHandle);
                    }

                    if (originalImageHandle != 0)
                    {
                        GdImg.ReleaseGdPictureImage(originalImageHandle);
                    }

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        /// <summary>
        /// Writes the handle's selected page to a memory stream as a single-page TIFF with the
        /// given compression, and returns the bytes together with their count. The quality argument
        /// is always 90.
        /// </summary>
        private static byte[] GetSelectedTiffPageAsByteArray(GdPicture14.GdPictureImaging GdImg, int imgHnd, GdPicture14.TiffCompression compression, out int bytesCount)
        {
            using (MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                int quality = 90;
                GdImg.SaveAsTIFF(imgHnd, memoryStream, false, compression, quality);

                byte[] fileBytes = memoryStream.ToArray();
                bytesCount = fileBytes.Length;

                return fileBytes;
            }
        }

        /// <summary>
        /// Runs the splitter executable from the application folder once per page, numbering pages
        /// from 1. Each run writes &lt;input stem&gt;_&lt;page&gt;.gdp next to the input, and its
        /// bytes go to handlePage with a zero-based index. Exit code 1 ends the loop after that
        /// page is handled; exit code 2 or a missing output file throws; any other exit code moves
        /// on to the next page. Example: for three pages, runs 1 and 2 return 0 and run 3 returns
        /// 1, so all three pages are handled.
        /// </summary>
        private void SplitImageByExternal(string filePath, Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfSplitter.HandlePageDelegate handlePage, string bitDepthType)
        {
            int i = 1;
            bool pagesRemain = true;
            while (pagesRemain)
            {
                string appLoc = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string ccSplitLoc = Path.Combine(appLoc, "CCImageSplitter.exe");

                string tmpImageFileName = System.IO.Path.GetFileNameWithoutExtension(filePath) + "_" + i.ToString() + ".gdp";
                string tmpImageFile = Path.Combine(System.IO.Path.GetDirectoryName(filePath), tmpImageFileName);
                // Arguments in order: input path, output path, page number, the bw or color mode,
                // threshold, DPI and the image-preparation flag.
                string commandLirArgs = $" \"{filePath}\" \"{tmpImageFile}\" {i.ToString()} {bitDepthType} {oneBitPDFSplitThreshold} {ccittGroup4PdfSplitDpi} {advancedImagePreparationEnabled}";

                var si = new NativeMethods.STARTUPINFO();
                si.cb = (uint)Marshal.SizeOf(si);
                si.wShowWindow = NativeMethods.SW_HIDE;
                var pi = new NativeMethods.PROCESS_INFORMATION();
                ExternalProcessLease externalProcess = null;
                NativeMethods.ProcessWaitHandle externalProcessExited = null;
                bool processTracked = false;

                try
                {
                    // Checked before any process exists, so a stop costs no process launch.
                    if (Volatile.Read(ref _stopRequested) != 0)
                    {
                        throw new OperationCanceledException(
                            "Image splitting was canceled before starting the external process.");
                    }

                    // Handles are not inherited. The suspended start is what lets the job
                    // assignment below happen before the splitter runs.
                    bool processCreated = NativeMethods.CreateProcess(
                        ccSplitLoc,
                        commandLirArgs,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        false,
                        NativeMethods.NORMAL_PRIORITY_CLASS |
                            NativeMethods.CREATE_SUSPENDED,
                        IntPtr.Zero,
                        null,
                        ref si,
                        out pi);

                    if (!processCreated)
                    {
                        throw new InvalidOperationException(
                            "The external image splitter could not be started.");
                    }

                    externalProcess = new ExternalProcessLease
                    {
                        Handle = pi.hProcess,
                        // The process is created suspended, so it enters the
                        // job object before it runs any code.
                        JobHandle = NativeMethods.CreateKillOnCloseJob()
                    };
                    // Wraps the process handle so that exit can be waited on with WaitOne. It is
                    // disposed in the finally block.
                    externalProcessExited = new NativeMethods.ProcessWaitHandle(pi.hProcess);

                    // If a job cannot be created or assigned, the process is killed and the page
                    // fails, rather than resuming a process that is outside a job.
                    if (externalProcess.JobHandle == IntPtr.Zero ||
                        !NativeMethods.AssignProcessToJobObject(externalProcess.JobHandle, pi.hProcess))
                    {
                        bool terminated = TerminateExternalProcessAndVerify(
                            externalProcess,
                            externalProcessExited,
                            TimeSpan.FromSeconds(5));
                        throw new InvalidOperationException(
                            terminated
                                ? "The external image splitter could not be contained safely."
                                : "The uncontained external image splitter did not terminate within five seconds.");
                    }

                    // Tracked only once it is in the job, so RequestStop terminates the job rather
                    // than the bare process.
                    externalProcess.AssignedToJob = true;
                    lock (_externalProcessesLock)
                    {
                        _externalProcesses.Add(externalProcess);
                        processTracked = true;
                    }

                    // RequestStop sets the flag before it copies the list. So either that copy
                    // already includes this process, or this check sees the flag, and a suspended
                    // process is never left behind untracked.
                    if (Volatile.Read(ref _stopRequested) != 0)
                    {
                        if (!TerminateExternalProcessAndVerify(
                            externalProcess,
                            externalProcessExited,
                            TimeSpan.FromSeconds(5)))
                        {
                            throw new InvalidOperationException(
                                "The canceled external image splitter did not terminate within five seconds.");
                        }

                        throw new OperationCanceledException(
                            "Image splitting was canceled during external process startup.");
                    }

                    // ResumeThread returns uint.MaxValue ((DWORD)-1) on failure.
                    if (NativeMethods.ResumeThread(pi.hThread) == uint.MaxValue)
                    {
                        bool terminated = TerminateExternalProcessAndVerify(
                            externalProcess,
                            externalProcessExited,
                            TimeSpan.FromSeconds(5));
                        throw new InvalidOperationException(
                            terminated
                                ? "The external image splitter could not be resumed."
                                : "The external image splitter failed to resume and did not terminate within five seconds.");
                    }

                    // Each page gets 91 seconds. After that the job is terminated and a
                    // TimeoutException is thrown whether or not termination is confirmed; only the
                    // message differs.
                    TimeSpan processTimeout = TimeSpan.FromSeconds(91);
                    bool exited = externalProcessExited.WaitOne(processTimeout);

                    if (!exited)
                    {
                        bool terminated = TerminateExternalProcessAndVerify(
                            externalProcess,
                            externalProcessExited,
                            TimeSpan.FromSeconds(5));
                        if (!terminated)
                        {
                            throw new TimeoutException(
                                "The external image splitter exceeded its execution limit and termination could not be verified within five seconds.");
                        }

                        throw new TimeoutException(
                            "The external image splitter exceeded its execution limit.");
                    }
                    else if (externalProcess.AssignedToJob &&
                        !NativeMethods.IsJobEmpty(externalProcess.JobHandle) &&
                        !TerminateExternalProcessAndVerify(
                            externalProcess,
                            externalProcessExited,
                            TimeSpan.FromSeconds(5)))
                    {
                        throw new InvalidOperationException(
                            "The external image splitter left a descendant process that did not terminate within five seconds.");
                    }

                    if (!NativeMethods.GetExitCodeProcess(pi.hProcess, out uint exitCode))
                    {
                        throw new InvalidOperationException(
                            "The external image splitter exit code could not be read.");
                    }

                    // Exit code 1 still has its output handled below before the loop ends.
                    if (exitCode == 1)
                    {
                        pagesRemain = false;
                    }
                    else if (exitCode == 2)
                    {
                        throw new Exception($"Page {i} could not be split. Exit Code: {exitCode}. Timeout Reached = {!exited}");
                    }

                    if (!File.Exists(tmpImageFile))
                    {
                        throw new Exception($"Page {i} could not be split. Reason: CCImageSplitter did not produce file. Exit Code: {exitCode}. Timeout Reached = {!exited}");
                    }

                    // Pass dummy value for parameter isTiff
                    handlePage(File.ReadAllBytes(tmpImageFile), i - 1, true);

                    try
                    {
                        File.Delete(tmpImageFile);
                    }
                    catch // If error from deletion, move along.
                    {
                        // ignored
                    }

                    i++;
                }
                finally
                {
                    // Runs for every page, on success, cancellation or failure.
                    if (externalProcessExited != null)
                    {
                        externalProcessExited.Dispose();
                    }

                    if (externalProcess != null)
                    {
                        // Removal, handle closing and zeroing all happen under Sync, so a
                        // RequestStop that takes Sync afterwards finds Handle zero and skips this
                        // lease.
                        lock (externalProcess.Sync)
                        {
                            if (processTracked)
                            {
                                lock (_externalProcessesLock)
                                {
                                    _externalProcesses.Remove(externalProcess);
                                }
                            }

                            if (externalProcess.JobHandle != IntPtr.Zero)
                            {
                                NativeMethods.CloseHandle(externalProcess.JobHandle);
                            }

                            if (pi.hThread != IntPtr.Zero)
                            {
                                NativeMethods.CloseHandle(pi.hThread);
                            }

                            if (pi.hProcess != IntPtr.Zero)
                            {
                                NativeMethods.CloseHandle(pi.hProcess);
                            }

                            // Zeroed after closing, so later checks in RequestStop and
                            // HasActiveWorkers cannot use closed handles.
                            externalProcess.JobHandle = IntPtr.Zero;
                            externalProcess.Handle = IntPtr.Zero;
                            externalProcess.AssignedToJob = false;
                        }
                    }
                    else
                    {
                        // Reached when no lease was created: process creation failed or a stop was
                        // seen first. Any handles CreateProcess returned are closed here.
                        if (pi.hThread != IntPtr.Zero)
                        {
                            NativeMethods.CloseHandle(pi.hThread);
                        }

                        if (pi.hProcess != IntPtr.Zero)
                        {
                            NativeMethods.CloseHandle(pi.hProcess);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
