/*
 * Creates make-searchable records for the documents of a catalog and reports progress to a
 * caller-supplied delegate. Process resets the shared counters, starts a one-shot 50 ms timer and
 * calls CreateItems. CreateItems counts the matching documents and loads their ids and document
 * type ids. It can drop the documents in the docIdsKnownToDtSearch set that are not also in the
 * no-content set, then adds one MakeSearchable per remaining document and saves them in chunks of
 * 100. Progress delivery is throttled: the timer only raises a due flag, and ReportProgress calls
 * the delegate when that flag is set or a report is forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Dravobex.ContentCentral.BusinessObjects.DatabaseExtensionMethods;

namespace Dravobex.ContentCentral.BusinessObjects.CatalogMakeSearchable
{
    /// <summary>
    /// Snapshot of two counts, with a percentage derived from them.
    /// </summary>
    public class ProgressInfo
    {
        public ProgressInfo(long itemsComplete, long totalItems)
        {
            this.ItemsComplete = itemsComplete;
            this.TotalItems = totalItems;
        }

        #region Public Properties

        public long ItemsComplete { get; set; }
        public long TotalItems { get; set; }

        /// <summary>
        /// Recomputed on every read from the current property values, because both setters are
        /// public.
        /// </summary>
        public int PercentComplete => CalcPercent();

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Clamps the inputs and rounds half up. For 1 of 3: 33.33 + 0.5 truncates to 33. For 2 of
        /// 3: 66.67 + 0.5 truncates to 67.
        /// </summary>
        private int CalcPercent()
        {
            long itemsComplete = ItemsComplete;
            long totalItems = TotalItems;

            // make sure neither value is negative
            if (itemsComplete < 0)
                itemsComplete = 0;
            // A total of zero or less reports 100%, not a division by zero. For 0 of 0, both
            // values become 1, which yields 100.
            if (totalItems < 1)
            {
                itemsComplete = 1;
                totalItems = 1;
            }

            // make sure that it never goes over 100%
            if (itemsComplete > totalItems)
                itemsComplete = totalItems;

            float percentComplete;

            // Equal counts take the fixed 100 so that float division cannot land just under it.
            if (itemsComplete < totalItems)
                percentComplete = (float)itemsComplete / totalItems * 100;
            else
                percentComplete = 100;

            // After clamping the value is never negative, so the cast truncates toward zero and
            // adding 0.5 rounds to the nearest whole percent.
            return (int)(percentComplete + 0.5F);
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Outcome handed back through Process's out parameter. The creator keeps updating the same
    /// instance while it works.
    /// </summary>
    public class Result
    {
        public Result()
        {
        }

        #region Public Properties

        /// <summary>
        /// Whether or not the process completed. If false, it was stopped
        /// because an error occurred.
        /// </summary>
        public bool DidProcessComplete { get; set; }

        /// <summary>
        /// Raised as each item is added in memory, so a chunk's items are counted before that
        /// chunk's Save runs.
        /// </summary>
        public long ItemsCreated { get; set; }

        #endregion Public Properties
    }

    public class CatalogMakeSearchableItemCreator
    {
        /// <summary>
        /// One-shot timer whose Elapsed handler only marks a report as due. ReportProgress restarts
        /// it, which spaces delegate calls at least 50 ms apart.
        /// </summary>
        private readonly System.Timers.Timer _reportProgressTimer = new System.Timers.Timer();
        /// <summary>
        /// Guards the due flag together with the timer's started state, which both the timer thread
        /// and the processing thread change.
        /// </summary>
        private readonly object _reportProgressTimerLockObj = new object();

        // used to throttle how often the parent's delegate is called to report progress
        private volatile bool _progressReportDue;

        /// <summary>
        /// May be null. ReportProgress then skips the call but still resets the throttle.
        /// </summary>
        private ReportProgressDelegate _reportProgressDelegate;

        // these variables are re-initialized at the start of each Process() call
        private long _itemsComplete;

        /// <summary>
        /// Replaced at the start of each Process call. The caller receives this same reference and
        /// can see ItemsCreated as it changes.
        /// </summary>
        private Result _processResult = new Result();

        /// <summary>
        /// Set from the count query before any filtering, so it can exceed the number of items
        /// actually created.
        /// </summary>
        private long _totalItems;

        #region Public Constructors

        public CatalogMakeSearchableItemCreator(ReportProgressDelegate reportProgressDelegate)
        {
            // With AutoReset off, each Start yields at most one Elapsed, so the due flag is raised
            // once per report cycle.
            _reportProgressTimer.AutoReset = false;
            _reportProgressTimer.Interval = 50;

            _reportProgressTimer.Elapsed += _reportProgressTimer_Elapsed;

            _reportProgressDelegate = reportProgressDelegate;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// DidProcessComplete becomes true only if CreateItems and the forced final report both
        /// return without throwing.
        /// </summary>
        public void Process(Guid catalogId, List<string> extensionsToProcess, MakeSearchableAction action, 
            bool onlyDocsIdentifiedAsNotSearchable, Guid[] docIdsKnownToDtSearch, 
            Guid[] docIdsWithNoContentInDtSearch, out Result processResult)
        {
            // create a new result instance for each process call in case multiple are called in parallel
            _processResult = new Result();
            processResult = _processResult;

            try
            {
                // The counters live in fields, so each run must reset them before the timer can
                // trigger a report.
                _progressReportDue = false;
                _itemsComplete = 0;
                _totalItems = 0;

                // The first throttled report can be delivered 50 ms after this call.
                _reportProgressTimer.Start();

                CreateItems(catalogId, extensionsToProcess, onlyDocsIdentifiedAsNotSearchable,
                    docIdsKnownToDtSearch, docIdsWithNoContentInDtSearch, action);

                // Forced so that the delegate always sees the final count, even if the timer has
                // not fired since the last delivery.
                ReportProgress(forceReport: true);

                _processResult.DidProcessComplete = true;
            }
            finally
            {
                // Must come after the last ReportProgress call, because ReportProgress restarts a
                // stopped timer in its finally block.
                _reportProgressTimer.Stop();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Runs on the calling thread. Only the counters and the due flag cross threads, through
        /// ReportProgress and the timer handler.
        /// </summary>
        private void CreateItems(Guid catalogId, List<string> extensions, bool onlyDocsIdentifiedAsNotSearchable, 
            Guid[] docIdsKnownToDtSearch, Guid[] docIdsWithNoContentInDtSearch, 
            MakeSearchableAction action)
        {
            try
            {
                // Counts every matching document. If 100 are counted and the filter later removes
                // 40, the last report shows 60 of 100, which is 60%.
                _totalItems = DocumentCollection.GetCountForCatalogMakeSearchable(catalogId, extensions);

                // prepare collections for fast lookup
                var docIdSetKnownToDtSearch = new HashSet<Guid>(
                    (docIdsKnownToDtSearch ?? Array.Empty<Guid>()).Distinct()
                );
                // A null id array is treated as empty. With both sets empty, the filter below
                // removes nothing.
                var docIdSetWithNoContentInDtSearch = new HashSet<Guid>(
                    (docIdsWithNoContentInDtSearch ?? Array.Empty<Guid>()).Distinct()
                );

                var documentCollection = new DocumentCollection();
                // A false load ends the run with no items created. The finally block still
                // attempts a throttled report.
                if (!documentCollection.LoadIdAndDocTypeIdForCatalogMakeSearchable(catalogId, extensions))
                    // cancel
                    return;

                // Removes each document that is in the known set but not in the no-content set. A
                // document in both sets stays, and so does one in neither.
                if (onlyDocsIdentifiedAsNotSearchable)
                {
                    // Detaching happens in a second loop, so the collection is not changed while
                    // it is being enumerated.
                    var docsToDelete = new List<Document>();

                    foreach (Document doc in documentCollection)
                    {
                        Guid docId = doc.Id.Value;
                        if (docIdSetKnownToDtSearch.Contains(docId) && 
                            !docIdSetWithNoContentInDtSearch.Contains(docId))
                        {
                            docsToDelete.Add(doc);
                        }
                    }

                    // detach the making searchable documents from the collection so that we 
                    // do not generate these items for them
                    foreach (var doc in docsToDelete)
                    {
                        documentCollection.DetachEntity(doc);
                    }
                }

                if (documentCollection.Count > 0)
                {
                    // Each chunk gets its own collection and Save, so no more than 100 new records
                    // wait in one save.
                    foreach (IEnumerable<Document> documentChunk in documentCollection.ToChunks(100))
                    {
                        var makeSearchableCollection = new MakeSearchableCollection();

                        foreach (Document doc in documentChunk)
                        {
                            MakeSearchable newMakeSearchable = makeSearchableCollection.AddNew();

                            newMakeSearchable.DocTypeId = doc.DocTypeId;
                            newMakeSearchable.ExistingDocumentId = doc.Id;
                            newMakeSearchable.MakeSearchableActionEnum = action;

                            // Per item: the counter and the result are advanced together, so
                            // ItemsCreated always equals _itemsComplete.
                            _itemsComplete++;
                            _processResult.ItemsCreated = _itemsComplete;

                            // A report is attempted at items 50, 100, 150 and so on. It is
                            // delivered only if the timer has marked one due.
                            if (_itemsComplete % 50 == 0)
                                ReportProgress(forceReport: false);
                        }

                        makeSearchableCollection.Save();
                    }
                }
            }
            finally
            {
                // Runs on the normal, cancelled and exception paths alike, but delivers only when
                // a report is due.
                ReportProgress(forceReport: false);
            }
        }

        // may be called from a worker thread
        private void ReportProgress(bool forceReport)
        {
            try
            {
                if (!forceReport && !_progressReportDue)
                    return;

                if (_reportProgressDelegate != null)
                {
                    // Copies the current counters, so the delegate receives values that later
                    // increments do not change.
                    var progressInfo = new ProgressInfo(_itemsComplete, _totalItems);
                    _reportProgressDelegate.Invoke(progressInfo);
                }
            }
            finally
            {
                // The lock keeps the elapsed handler from setting the flag and stopping the timer
                // between this reset and the restart.
                lock (_reportProgressTimerLockObj)
                {
                    _progressReportDue = false;

                    if (!_reportProgressTimer.Enabled)
                        _reportProgressTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread. It only marks a report as due and keeps the timer stopped until
        /// ReportProgress restarts it.
        /// </summary>
        private void _reportProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_reportProgressTimerLockObj)
            {
                _progressReportDue = true;
                _reportProgressTimer.Stop();
            }
        }

        #endregion Private Methods
    }
}
