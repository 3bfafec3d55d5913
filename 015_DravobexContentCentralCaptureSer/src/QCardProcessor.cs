using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// Checks captured pages for a QCard barcode on a bounded pool of BackgroundWorkers. Failed
	/// checks are retried with a delay and, once attempts run out, the page is marked checked
	/// without a QCard.
	/// </summary>
	public class QCardProcessor
	{
		/// <summary>
		/// Set once a stop has been requested.
		/// Once requested, no new QCardInfo may enqueue or spawn workers.
		/// </summary>
		private int _stopRequested;
		/// <summary>
		/// Counts RunWorkerCompleted handlers still running, so HasActiveWorkers stays true after a
		/// worker has left workerList but its handler has not finished.
		/// </summary>
		private int _completionCallbacksInFlight;

		/// <summary>
		/// One detection request for a page. Retries create a new instance with a higher Attempt,
		/// so notComplete can hold several entries for the same page ID.
		/// </summary>
		private class QCardInfo
		{
			public Guid ID
			{
				get { return id; }
				set { id = value; }
			}

			public Guid JobID
			{
				get { return jobID; }
				set { jobID = value; }
			}

			/// <summary>
			/// Attempt number for this QCard detection request (1-based).
			/// Used to drive the backoff between re-queues after a failure.
			/// </summary>
			public int Attempt
			{
				get { return _attempt; }
			}

			public QCardInfo(Guid id, Guid jobID)
				: this(id, jobID, 1)
			{
			}

			private Guid id = Guid.Empty;
			private Guid jobID = Guid.Empty;
			private int _attempt = 1;

			public QCardInfo(Guid id, Guid jobID, int attemptNumber)
			{
				this.id = id;
				this.jobID = jobID;
				_attempt = attemptNumber;
			}
		}

		/// <summary>
		/// Marker subtype used to signal that a RunWorkerCompleted callback carries a
		/// QCard-detection failure. The completion handler checks
		/// <c>result is FailedQCardInfo</c> and either requeues or, when the attempts
		/// are exhausted, calls <see cref="RouteToUnprocessable"/>.
		/// </summary>
		private class FailedQCardInfo : QCardInfo
		{
			public FailedQCardInfo(Guid id, Guid jobID, int attemptNumber)
				: base(id, jobID, attemptNumber)
			{
			}
		}

		/// <summary>
		/// Maximum number of attempts for QCard detection of a single page. After this many
		/// attempts, the page is routed as if it does not contain a QCard so capture can
		/// keep progressing instead of stalling forever in the "QCard" phase.
		/// </summary>
		private int _maxProcessingAttempts = 10;

		// share these with the main processing thread to maintain global limit across locations
		private int qcardThreadLimit = 1;
		/// <summary>
		/// Minimum queue length below which the skip loop in StartFromQueue gives up instead of
		/// rotating further.
		/// </summary>
		private int totalProcessingThreads = 1;
		private Queue<QCardInfo> queue = new Queue<QCardInfo>();
		private List<QCardInfo> notComplete = new List<QCardInfo>();
		private List<BackgroundWorker> workerList = new List<BackgroundWorker>();
		private object _activeIdsLock = new object();
		/// <summary>
		/// Shared by reference with other processors so one page is never handled by two of them at
		/// once. Always lock _activeIdsLock before touching it.
		/// </summary>
		private Dictionary<Guid, string> ActiveIds = new Dictionary<Guid, string>();
		private object _locker = new object();

		// Tracks pending delayed retries
		private readonly List<System.Threading.Tasks.Task> _delayedTasks = new List<System.Threading.Tasks.Task>();

		/// <summary>Event called to write occurring events</summary>
		private WriteEventLogEntryDelegate _writeEvent;
		/// <summary>Get the event used to write events</summary>
		public WriteEventLogEntryDelegate WriteEvent
		{
			get { return _writeEvent; }
		}

		#region Constructor
		///<summary>Constructor</summary>
		public QCardProcessor(int qcardThreadLimit, int totalProcessingThreads, WriteEventLogEntryDelegate writeEvent, ref Dictionary<Guid, string> activeIds, ref object activeIdsLock)
		{
			// Fields are replaced wholesale here. The queue and lists below are recreated, so the
			// initialisers above only matter before this constructor body runs.
			this.qcardThreadLimit = qcardThreadLimit;
			this.totalProcessingThreads = totalProcessingThreads;

			_writeEvent = writeEvent;

			ActiveIds = activeIds;
			_activeIdsLock = activeIdsLock;

			queue = new Queue<QCardInfo>();
			notComplete = new List<QCardInfo>();
		}
		#endregion

		public void UpdateThreadLimits(int qcardThreadLimit, int totalProcessingThreads)
		{
			lock (_locker)
			{
				this.qcardThreadLimit = qcardThreadLimit;
				this.totalProcessingThreads = totalProcessingThreads;
			}

			// A raised limit may allow queued items to start right away.
			StartFromQueue();
		}

		#region AddImageToQueue
		/// <summary>
		/// Overload for first-time QCard detection requests. Attempt number 1.
		/// </summary>
		public void AddImageToQueue(Guid id, Guid jobID)
		{
			AddImageToQueue(id, jobID, 1);
		}

		/// <summary>
		/// Add an image/job to the queue to check for a QCard.
		/// The attempt number is carried along so retries can be counted.
		/// </summary>
		public void AddImageToQueue(Guid id, Guid jobID, int attemptNumber)
		{
			// reject new work once a stop has been requested
			if (System.Threading.Volatile.Read(ref _stopRequested) != 0)
			{
				return;
			}

			lock (_locker)
			{
				// re-check after acquiring the lock
				if (System.Threading.Volatile.Read(ref _stopRequested) != 0)
				{
					return;
				}
				var qcardInfo = new QCardInfo(id, jobID, attemptNumber);
				queue.Enqueue(qcardInfo);
				// Tracked in notComplete as well as the queue so IsCompleteOrNotProcessing reports
				// the job as pending until the completion handler removes this attempt.
				notComplete.Add(qcardInfo);
			}

			StartFromQueue();
		}
		#endregion

		#region Status
		/// <summary>
		/// Checks the database for whether it has been processed already. This is a different method than the Progress
		/// method because it needs to catch situations where it is processing now, but is done now as well. We want to 
		/// make sure captureThread knows it can process the images now.
		/// </summary>
		public bool IsCompleteOrNotProcessing(Guid jobID)
		{
			// try to clear out existing tasks so we can return proper status response
			StartFromQueue();

			// Collects candidates under the lock and checks the database outside it, so database
			// latency never blocks workers or enqueues.
			var completeList = new List<QCardInfo>();
			lock (_locker)
			{
				if (notComplete.Count == 0)
				{
					// With nothing tracked, every job counts as complete.
					return true;
				}
				foreach (var qcardInfo in notComplete)
				{
					if (qcardInfo != null && qcardInfo.JobID == jobID)
					{
						completeList.Add(qcardInfo);
					}
				}
			}

			foreach (var qcardInfo in completeList)
			{
				var spi = new CaptureJobSinglePageImageItem();
				// A page that no longer exists counts as complete, so a deleted page cannot hold
				// the job back forever.
				bool checkComplete = !spi.LoadByPrimaryKey(qcardInfo.ID) || spi.QCardCheckComplete.GetValueOrDefault();
				if (checkComplete)
				{
					lock (_locker)
					{
						notComplete.Remove(qcardInfo);
					}
				}
			}

			// also check if it's in queue
			lock (_locker)
			{
				return !notComplete.Exists(item => item != null && item.JobID == jobID);
			}
		}
		#endregion

		#region StartFromQueue
		/// <summary>
		/// Checks to see if anything can be started yet
		/// </summary>
		public void StartFromQueue()
		{
			// do not start workers once stop is pending
			if (System.Threading.Volatile.Read(ref _stopRequested) != 0)
			{
				return;
			}

			lock (_locker)
			{
				// re-check after acquiring the lock
				if (System.Threading.Volatile.Read(ref _stopRequested) != 0)
				{
					return;
				}

				// Starts at most one worker per call. Further starts come from each completion
				// handler and each later enqueue.
				if (queue.Count == 0)
				{
					return;
				}

				if (workerList.Count >= qcardThreadLimit)
				{
					return;
				}

				var qcardInfo = queue.Dequeue();

				// skip ids that are already being processed elsewhere; put them back in the queue
				lock (_activeIdsLock)
				{
					// Caps the rotation at one pass over the queue. For example, with 3 queued
					// items all busy elsewhere, the loop gives up after re-enqueueing them instead
					// of spinning.
					int count = queue.Count;
					while (ActiveIds.ContainsKey(qcardInfo.ID))
					{
						queue.Enqueue(qcardInfo);
						if (count-- <= 0)
						{
							// On these early returns the last dequeued item has already been put
							// back at the tail, so nothing is lost.
							return;
						}
						if (queue.Count < this.totalProcessingThreads)
						{
							return;
						}
						qcardInfo = queue.Dequeue();
					}
					// Claims the ID before the worker starts. The claim is released in the
					// completion handler or in the rollback below.
					ActiveIds.Add(qcardInfo.ID, "qcard");
				}

				// Build the worker, then start it. If starting fails, the rollback closure
				// undoes the bookkeeping and puts the item back in the queue (unless stopping).
				BackgroundWorker worker = new BackgroundWorker();
				worker.WorkerSupportsCancellation = true;
				worker.DoWork += new DoWorkEventHandler(DoWork);
				worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, e) =>
				{
					// Incremented before the handler removes the worker from workerList, so
					// HasActiveWorkers never sees a gap between the two.
					System.Threading.Interlocked.Increment(ref _completionCallbacksInFlight);
					try
					{
						RunWorkerCompleted(s, e);
					}
					finally
					{
						System.Threading.Interlocked.Decrement(ref _completionCallbacksInFlight);
					}
				});
				workerList.Add(worker);

				Dravobex.ContentCentral.Installation.ServiceStopCoordinator.StartBackgroundWorkerOrRollback(worker, qcardInfo, () =>
				{
					// Runs inside the enclosing _locker block, which is why the queue and lists
					// are touched here without another lock.
					workerList.Remove(worker);
					lock (_activeIdsLock)
					{
						ActiveIds.Remove(qcardInfo.ID);
					}
					// if a stop is pending, drop the item instead of requeueing it
					if (System.Threading.Volatile.Read(ref _stopRequested) == 0)
					{
						queue.Enqueue(qcardInfo);
					}
					else
					{
						notComplete.Remove(qcardInfo);
					}
				});
			}
		}
		#endregion

		/// <summary>
		/// Clears pending queue work and asks any in-flight workers to cancel.
		/// Also sets the _stopRequested flag so AddImageToQueue and StartFromQueue refuse new work.
		/// </summary>
		public void RequestStop()
		{
			// Set before the queue is cleared, so an AddImageToQueue racing with this call either
			// sees the flag or gets cleared.
			System.Threading.Interlocked.Exchange(ref _stopRequested, 1);

			lock (_locker)
			{
				// Cleared items stay in notComplete, so IsCompleteOrNotProcessing keeps reporting
				// their jobs as pending after a stop.
				queue.Clear();

				foreach (var worker in workerList)
				{
					if (worker != null && worker.IsBusy && worker.WorkerSupportsCancellation)
						worker.CancelAsync();
				}
			}
		}

		public bool HasActiveWorkers()
		{
			lock (_locker)
			{
				return System.Threading.Volatile.Read(ref _completionCallbacksInFlight) != 0
					|| workerList.Count != 0
					|| _delayedTasks.Exists(task => task != null && !task.IsCompleted);
			}
		}

		private void TrackDelayed(System.Threading.Tasks.Task task)
		{
			if (task == null)
			{
				return;
			}

			lock (_locker)
			{
				_delayedTasks.Add(task);
			}

			// ExecuteSynchronously removes the finished task as it completes, so _delayedTasks
			// does not grow with retries.
			task.ContinueWith(completed =>
			{
				lock (_locker)
				{
					_delayedTasks.Remove(completed);
				}
			}, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously, System.Threading.Tasks.TaskScheduler.Default);
		}

		#region DoWork
		private void DoWork(object sender, DoWorkEventArgs e)
		{
			if (e.Argument == null)
			{
				e.Cancel = true;
				return;
			}

			var worker = sender as BackgroundWorker;
			var qcardInfo = (QCardInfo)e.Argument;
			// Set before any work so every non-cancelled completion carries the request, even if
			// detection throws.
			e.Result = qcardInfo;

			if (worker.CancellationPending)
			{
				e.Cancel = true;
				return;
			}

			try
			{
				var spi = new CaptureJobSinglePageImageItem();
				// The return value is ignored. A missing page fails on the data access below and
				// goes down the retry path.
				spi.LoadByPrimaryKey(qcardInfo.ID);

				var qcard = new QCard();
				SimpleTimer qcardTimer = new SimpleTimer();
				QCardDetectBarcodeResult barcodeResult = qcard.LoadCustomDetectBarcode(new MemoryStream(spi.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4), this.WriteEvent);
				if (barcodeResult == QCardDetectBarcodeResult.IsQCard)
				{
					LogHelper.Log("It took a total of " + qcardTimer.GetElapsedSeconds().ToString() + " seconds to detect this QCard", System.Diagnostics.TraceEventType.Verbose, "QCard");
					spi.QCardId = qcard.Id;
				}
				else
				{
					spi.QCardId = null;
				}
				spi.QCardCheckComplete = true;
				// Records completion for any result other than Found too. Only an exception leads
				// to a retry.
				spi.Save();
			}
			catch (Exception ex)
			{
				// all failures go to the retry/backoff path; the completion handler
				// calls RouteToUnprocessable once the attempts are exhausted.
				e.Result = new FailedQCardInfo(qcardInfo.ID, qcardInfo.JobID, qcardInfo.Attempt);

				try
				{
					var despite = Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_UnexpectedError;

					despite += Environment.NewLine + Environment.NewLine;
					despite += "== " + Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
					despite += ex.ToString() + Environment.NewLine + Environment.NewLine;

					// add inner exceptions
					while (ex.InnerException != null)
					{
						ex = ex.InnerException;
						despite += "== " + Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
						despite += ex.ToString() + Environment.NewLine + Environment.NewLine;
					}

					WriteEvent(despite, System.Diagnostics.EventLogEntryType.Error);
				}
				catch
				{
					// If our own error reporting fails, swallow so the retry path still proceeds.
				}
			}
		}
		#endregion

		#region RunWorkerCompleted

		private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			var worker = (BackgroundWorker)sender;
			// The worker is disposed first but is still used below as the key to remove from
			// workerList.
			worker.Dispose();
			QCardInfo qcardInfo = null;

			try
			{
				// A cancelled or faulted run leaves qcardInfo null. Its ActiveIds claim and
				// notComplete entry are then left in place.
				if (e.Error == null && !e.Cancelled)
				{
					qcardInfo = e.Result as QCardInfo;
				}
			}
			catch (Exception)
			{
			}

			try
			{
				if (qcardInfo != null)
				{
					lock (_activeIdsLock)
					{
						if (ActiveIds.ContainsKey(qcardInfo.ID))
						{
							ActiveIds.Remove(qcardInfo.ID);
						}
					}

					// plain QCardInfo means success, FailedQCardInfo means DoWork caught an exception
					if (qcardInfo is FailedQCardInfo)
					{
						// requeue failed processing with backoff until it hits the attempt limit
						if (qcardInfo.Attempt < _maxProcessingAttempts)
						{
							RequeueWithBackoff(qcardInfo.ID, qcardInfo.JobID, qcardInfo.Attempt + 1);
						}
						else
						{
							RouteToUnprocessable(qcardInfo);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				lock (_locker)
				{
					try
					{
						workerList.Remove(worker);
						// remove this attempt from notComplete
						if (qcardInfo != null)
						{
							// Removes only this attempt. The retry entry added by
							// RequeueWithBackoff has the next Attempt number, so it survives.
							notComplete.RemoveAll(qi => qi.ID == qcardInfo.ID && qi.Attempt == qcardInfo.Attempt);
						}
					}
					catch
					{
					}
				}
			}

			// if there are more in the queue, start the next one now
			StartFromQueue();
		}

		/// <summary>
		/// Requeues a failed QCard processing attempt after a short delay.
		/// Re-adds the QCardInfo to notComplete BEFORE scheduling the delayed requeue, so
		/// IsCompleteOrNotProcessing keeps reporting this page as "pending" while the delay
		/// is in flight. The delayed callback then puts it back on the queue under _locker.
		/// </summary>
		private void RequeueWithBackoff(Guid id, Guid jobID, int attemptNumber)
		{
			var retryInfo = new QCardInfo(id, jobID, attemptNumber);

			// Re-add to notComplete synchronously so the page is seen as still pending
			// during the backoff delay.
			lock (_locker)
			{
				// Added before this attempt's entry is removed in the finally block, so there is
				// no moment when the page looks finished.
				notComplete.Add(retryInfo);
			}

			// Linear backoff, capped at 5s.
			int delayMs = Math.Min(500 * attemptNumber, 5000);

			var delayTask = Tasks.ExecuteAfterDelay(() =>
			{
				if (System.Threading.Volatile.Read(ref _stopRequested) != 0)
				{
					return;
				}

				try
				{
					lock (_locker)
					{
						// Stop can arrive between the outer early-return and this enqueue.
						if (System.Threading.Volatile.Read(ref _stopRequested) != 0)
						{
							return;
						}

						// Direct queue insert - retryInfo is already in notComplete,
						// so AddImageToQueue is not used here.
						queue.Enqueue(retryInfo);
					}
					// Called outside _locker, because StartFromQueue takes the lock itself.
					StartFromQueue();
				}
				catch (Exception ex)
				{
					try
					{
						WriteEvent("QCardProcessor.RequeueWithBackoff() failed to re-queue CJSPII " + id.ToString() + ". " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
					}
					catch
					{
					}
				}
			}, delayMs);
			TrackDelayed(delayTask);
		}

		/// <summary>
		/// Called when QCard detection for a page has failed <see cref="_maxProcessingAttempts"/>
		/// times. Short-circuits the retry loop by marking the page as processed-without-QCard
		/// and logs the condition so operators can investigate.
		/// </summary>
		private void RouteToUnprocessable(QCardInfo qcardInfo)
		{
			// Starts the persistence retry chain at attempt 1, independent of the detection
			// attempt count.
			TryMarkUnprocessable(qcardInfo, 1);
		}

		/// <summary>
		/// Persists QCardCheckComplete=true so page processing can advance.
		/// Failures are retried later via Tasks.ExecuteAfterDelay.
		/// </summary>
		private void TryMarkUnprocessable(QCardInfo qcardInfo, int attempt)
		{
			// Once stop is requested, the chain ends silently and the page is left unmarked.
			if (System.Threading.Volatile.Read(ref _stopRequested) != 0)
			{
				return;
			}

			bool shouldStopMarkingProcessable = false;
			try
			{
				var spi = new CaptureJobSinglePageImageItem();
				if (!spi.LoadByPrimaryKey(qcardInfo.ID))
				{
					// page no longer exists - nothing to mark
					shouldStopMarkingProcessable = true;
				}
				else
				{
					spi.QCardId = null;
					spi.QCardCheckComplete = true;
					spi.Save();
					// Either outcome ends the chain. Only an exception lets it continue.
					shouldStopMarkingProcessable = true;
				}
			}
			catch (Exception ex)
			{
				try
				{
					WriteEvent(
						string.Format(
							"QCardProcessor.RouteToUnprocessable() attempt {0} of {1} failed to persist QCardCheckComplete for CJSPII {2}. {3}",
							attempt, _maxProcessingAttempts, qcardInfo.ID, ex.Message),
						System.Diagnostics.EventLogEntryType.Error);
				}
				catch
				{
				}
			}

			// Reschedules itself with the same delay curve, up to _maxProcessingAttempts tries in
			// total.
			if (!shouldStopMarkingProcessable && attempt < _maxProcessingAttempts)
			{
				// Same backoff curve as RequeueWithBackoff, capped at 5s.
				int delayMs = Math.Min(500 * attempt, 5000);
				var delayTask = Tasks.ExecuteAfterDelay(
					() =>
					{
						TryMarkUnprocessable(qcardInfo, attempt + 1);
					},
					delayMs);
				TrackDelayed(delayTask);
				return;
			}

			try
			{
				if (shouldStopMarkingProcessable)
				{
					WriteEvent(
						string.Format(
							"QCardProcessor: QCard detection for CJSPII {0} failed {1} times; routing page as non-QCard (unprocessable QCard check) so capture can proceed.",
							qcardInfo.ID, _maxProcessingAttempts),
						System.Diagnostics.EventLogEntryType.Error);
				}
				else
				{
					WriteEvent(
						string.Format(
							"QCardProcessor: QCard detection for CJSPII {0} failed {1} times AND the terminal QCardCheckComplete mark could not be persisted after {1} attempts; the page will be retried on the next capture cycle.",
							qcardInfo.ID, _maxProcessingAttempts),
						System.Diagnostics.EventLogEntryType.Error);
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
