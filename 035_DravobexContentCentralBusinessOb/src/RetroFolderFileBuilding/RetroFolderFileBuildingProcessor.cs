/*
 * Re-files the documents of a catalog into the folder and file name that their document type's
 * build rules now produce, and reports progress while it works. Process runs five steps in order.
 * It empties the retro work table, then fills it with one row per document holding the original,
 * temporary and new locations plus a serialized folder tracker. Next it renames each file to a
 * temporary id-based name, then moves each file to its final location, and last it queues catalog
 * update commands. Each table step reads 50 rows at a time and flags or deletes each row it
 * handles, so the batch query eventually returns nothing and the loop ends. Tab-separated temp,
 * final and error logs record every move, and a one-shot 50 ms timer sets a flag that lets the
 * next ReportProgress call reach the delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Timers;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;


namespace Dravobex.ContentCentral.BusinessObjects.RetroFolderFileBuilding
{
    /// <summary>
    /// One instance holds the state of a single run; its fields are shared between the thread
    /// calling Process and the timer's Elapsed thread, and Process resets them at each start.
    /// </summary>
    public class RetroFolderFileBuildingProcessor
    {
        /// <summary>
        /// Guards replacing, starting and disposing _reportProgressTimer, which happens both on the
        /// worker thread and inside the timer's own Elapsed callback.
        /// </summary>
        private object _locker = new object();
        /// <summary>
        /// Set by the timer callback on a thread-pool thread, then read and cleared by the worker
        /// in ReportProgress; volatile keeps the worker from using a cached value.
        /// </summary>
        private volatile bool _progressReportDue = false;
        /// <summary>
        /// The constructor's StopAndCreateTimer call disposes this initial instance and replaces it
        /// with one that has the Elapsed handler wired.
        /// </summary>
        private System.Timers.Timer _reportProgressTimer = new System.Timers.Timer();
        /// <summary>
        /// Replaced at the start of each Process call and handed to the caller; the steps increment
        /// its counters directly.
        /// </summary>
        private Result _processResult = new Result();
        private ReportProgressDelegate _reportProgressDelegate;

        private string _tempLogFilePath = "";
        private string _finalLogFilePath = "";
        private string _errorLogFilePath = "";

        // Verbose progress information
        private long _currentStepItemsComplete;
        /// <summary>
        /// Set at the start of each step and zeroed by StepFinished.
        /// </summary>
        private long _currentStepTotalItems;
        private int _stepsComplete;
        private int _totalSteps;
        private RetroFolderFileBuildingStep _currentStep;
        /// <summary>
        /// One timestamp shared by all three log file names, so the temp, final and error logs of
        /// one run can be matched.
        /// </summary>
        private string _logDateTime;


        /// <summary>
        /// The delegate may be null; ReportProgress then skips the callback. The timer is created
        /// here but not started; Process starts it.
        /// </summary>
        public RetroFolderFileBuildingProcessor(ReportProgressDelegate reportProgressDelegate)
        {
            StopAndCreateTimer();
            _reportProgressDelegate = reportProgressDelegate;
        }

        public void Process(Guid catalogId, out Result processResult)
        {
            // Initialize processResult
            _processResult = new Result();
            // Assigned before any work, so the caller's variable refers to the same object whose
            // counters and log paths the steps fill in.
            processResult = _processResult;

            try
            {
                // Initialize progress information
                _progressReportDue = false;
                _currentStepItemsComplete = 0;
                _currentStepTotalItems = 0;
                _stepsComplete = 0;
                // Matches the five step calls below; each StepFinished adds one to _stepsComplete.
                _totalSteps = 5;

                // Prepare the log files
                PrepareLogFiles(catalogId);
                
                // Start periodically reporting
                lock (_locker)
                {
                    // A fresh timer is made so nothing left over from an earlier run can fire
                    // during this one.
                    StopAndCreateTimer();
                    _reportProgressTimer.Start();
                }

                // Now do the retrofit
                ClearRetroTableStep();
                StepFinished();

                FillRetroTableStep(catalogId);
                StepFinished();

                RenameDocsToTempStep(catalogId);
                StepFinished();

                MoveDocsToNewDocPathStep(catalogId);
                StepFinished();

                UpdateCatalogStep(catalogId);
                StepFinished();

                // Forced so the caller always gets a final report, with all steps complete, even
                // if fewer than 50 ms have passed since the last one.
                ReportProgress(true);

                // Only reached when every step returned without an exception; otherwise the caller
                // sees false along with whatever counters were already set.
                _processResult.DidProcessComplete = true;
            }
            finally
            {
                // Leaves an unstarted timer behind, so no Elapsed event arrives after Process
                // returns.
                StopAndCreateTimer();
            }
        }

        /// <summary>
        /// Has no per-document loop: the document count only gives progress a total, and the step
        /// jumps straight to complete once the update commands are created.
        /// </summary>
        private void UpdateCatalogStep(Guid catalogId)
        {
            _currentStep = RetroFolderFileBuildingStep.UpdateCatalog;
            _currentStepTotalItems = DocumentCollection.GetCountByCatalog(catalogId);

            Catalog catalog = new Catalog();
            catalog.LoadByPrimaryKey(catalogId);

            ServiceCommand.CreateCatalogUpdateCommands(catalog, /*updateIndexes*/false, /*updateStates*/true, /*updateProperties*/false, /*updateWorkflow*/true);

            _currentStepItemsComplete = _currentStepTotalItems;
            ReportProgress(false);
        }

        /// <summary>
        /// Second move of each document: from its temporary name to the new folder and file name,
        /// passing along the tracker saved by FillRetroTableStep.
        /// </summary>
        private void MoveDocsToNewDocPathStep(Guid catalogId)
        {
            _currentStep = RetroFolderFileBuildingStep.FinalRename;
            _currentStepTotalItems = RetroFolderFileBuildItemCollection.GetCount();

            // Write header line to ERROR log
            using (FileStream fs = new FileStream(_errorLogFilePath, FileMode.Append, FileAccess.Write, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                // Two blank lines separate this section from what is already in the error log,
                // followed by a localized title and the column names.
                sw.WriteLine();
                sw.WriteLine();
                sw.WriteLine(LocalizedResources.SR_RetroFolderFileBuildingProcessor_MoveDocsToNewDocPathStep_TempToFinalFailed);
                sw.WriteLine("{0}\t{1}\t{2}\t{3}", DocumentId, OriginalPath, TempPath, FinalPath);
                sw.Flush();
            }

            // Write header line to FINAL log
            using (FileStream fs = new FileStream(_finalLogFilePath, FileMode.Append, FileAccess.Write, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                // This writer stays open for the whole loop, so success lines are appended to the
                // same stream one per moved document.
                sw.WriteLine("{0}\t{1}\t{2}", DocumentId, OriginalPath, FinalPath);
                sw.Flush();

                // Do renaming
                while (true)
                {
                    // Grab the next 50
                    RetroFolderFileBuildItemCollection rffbColl = new RetroFolderFileBuildItemCollection();
                    // LoadTop takes any 50 remaining rows; rows whose temp rename failed were
                    // already deleted. Each row handled below is marked deleted and saved on both
                    // the success and the failure path, which shrinks the table until this returns
                    // false.
                    if (!rffbColl.LoadTop(50))
                    {
                        break;
                    }

                    // DetachEntity removes the item from the collection, so taking index 0 each
                    // time walks the whole batch.
                    while (rffbColl.Count > 0)
                    {
                        // Detach the first item and remove it from the collection
                        RetroFolderFileBuildItem rffbi = rffbColl.DetachEntity(rffbColl[0]);

                        // Create the document tracker
                        DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker theTracker = null;
                        // Restores the tracker bytes written in FillRetroTableStep; the as cast
                        // leaves theTracker null if the bytes hold some other type.
                        using (MemoryStream ms = new MemoryStream(rffbi.FolderBuilderDocTypeTracker))
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            object o = bf.Deserialize(ms);
                            theTracker = o as DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker;
                        }

                        // Load the document
                        Document document = new Document();
                        // Loaded before the try, so an exception here leaves the step and Process
                        // instead of being logged as a failed move.
                        document.LoadByPrimaryKey((Guid)rffbi.DocumentId);

                        // Try to move it to the new path
                        try
                        {
                            // CreateDirectory also creates any missing parent folders of
                            // NewFolder.
                            if (!Directory.Exists(rffbi.NewFolder))
                            {
                                Directory.CreateDirectory(rffbi.NewFolder);
                            }

                            // Captured before the row is marked deleted and saved, so the success
                            // line below can still give the original path.
                            string originalFolder = rffbi.OriginalFolder;
                            string originalBaseName = rffbi.OriginalDocName;

                            using (DatabaseTransactionScope dbTrans = new DatabaseTransactionScope())
                            {
                                // Source and target doc type are the same, so only the location
                                // and file name change; unlike the temp step, the tracker is
                                // passed here.
                                document.Move(
                                    (Guid)document.DocTypeId,
                                    (Guid)document.DocTypeId,
                                    rffbi.NewFolder,
                                    rffbi.NewBaseName,
                                    null,
                                    new Dictionary<Guid, string>(),
                                    LocalizedResources.SR_RetroFolderFileBuildingProcessor_CatalogRefile,
                                    theTracker,
                                    true, false, false, false);

                                rffbi.MarkAsDeleted();
                                rffbi.Save();
                                
                                dbTrans.Complete();
                            }

                            // Counted only after the transaction scope closes with Complete having
                            // been called.
                            _processResult.SuccessfulMoves++;

                            // Write a line to the success log
                            sw.WriteLine(
                                "{0}\t{1}\t{2}",
                                document.Id.Value,
                                Path.Combine(originalFolder, originalBaseName),
                                document.CurrentVersionMajor.GetDocPath());
                            // Flushing after each line keeps every finished move in the log even
                            // if the run stops partway.
                            sw.Flush();
                        }
                        catch
                        {
                            // Logs from the row's stored paths, then deletes the row so the next
                            // LoadTop does not return it again; any error here is swallowed so one
                            // document cannot stop the batch.
                            try
                            {
                                LogMoveToFinalFailed(CreateRetroDocument(rffbi));
                                _processResult.RenameToFinalFailed++;

                                rffbi.MarkAsDeleted();
                                rffbi.Save();
                            }
                            catch
                            {
                                // Ignore this exception
                            }
                        }

                        // Counted whether the move succeeded or failed, so the progress total is
                        // reached either way.
                        _currentStepItemsComplete++;
                        ReportProgress(false);
                    }
                }
            }
        }

        /// <summary>
        /// First move of each document. TempFolder is the original folder and TempBaseName is built
        /// from the document id, so each file is renamed in place to a name tied to its own id.
        /// </summary>
        private void RenameDocsToTempStep(Guid catalogId)
        {
            _currentStep = RetroFolderFileBuildingStep.TempRename;
            _currentStepTotalItems = RetroFolderFileBuildItemCollection.GetCount();

            // Write header line to ERROR log
            using (FileStream fs = new FileStream(_errorLogFilePath, FileMode.Append, FileAccess.Write, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                sw.WriteLine();
                sw.WriteLine();
                sw.WriteLine(LocalizedResources.SR_RetroFolderFileBuildingProcessor_RenameDocsToTempStep_OriginalToTempFailed);
                sw.WriteLine("{0}\t{1}\t{2}\t{3}", DocumentId, OriginalPath, TempPath, FinalPath);
                sw.Flush();
            }

            // Write header line to TEMP log
            using (FileStream fs = new FileStream(_tempLogFilePath, FileMode.Append, FileAccess.Write, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                sw.WriteLine("{0}\t{1}\t{2}", DocumentId, OriginalPath, TempPath);
                sw.Flush();

                // Do renaming
                while (true)
                {
                    // Grab the next 50
                    RetroFolderFileBuildItemCollection rffbColl = new RetroFolderFileBuildItemCollection();
                    // Selects only rows not yet renamed. A success sets TempRenameComplete and a
                    // failure deletes the row, so each row leaves this query after one attempt and
                    // the loop ends when none remain.
                    if (!rffbColl.LoadTopWhereTempRenameNotComplete(50))
                    {
                        break;
                    }

                    while (rffbColl.Count > 0)
                    {
                        // Detach the first item and remove it from the collection
                        RetroFolderFileBuildItem rffbi = rffbColl.DetachEntity(rffbColl[0]);

                        // Load the document
                        Document document = new Document();
                        // Loaded outside the try, as in the final-move step, so a load failure
                        // ends Process rather than being logged.
                        document.LoadByPrimaryKey((Guid)rffbi.DocumentId);

                        // Try to move it to the temp path
                        try
                        {
                            using (DatabaseTransactionScope dbTrans = new DatabaseTransactionScope())
                            {
                                // No tracker is passed here; the saved folder tracker is only used
                                // for the final move.
                                document.Move(
                                    (Guid)document.DocTypeId,
                                    (Guid)document.DocTypeId,
                                    rffbi.TempFolder,
                                    rffbi.TempBaseName,
                                    null,
                                    new Dictionary<Guid,string>(),
                                    LocalizedResources.SR_RetroFolderFileBuildingProcessor_CatalogRefile,
                                    null, // don't create a tracker
                                    false, false, false, false);

                                // The flag takes the row out of this step's query while keeping it
                                // for MoveDocsToNewDocPathStep.
                                rffbi.TempRenameComplete = true;
                                rffbi.Save();

                                dbTrans.Complete();
                            }

                            // Write a line to the success log
                            sw.WriteLine(
                                "{0}\t{1}\t{2}",
                                document.Id.Value,
                                Path.Combine(rffbi.OriginalFolder, rffbi.OriginalDocName),
                                document.CurrentVersionMajor.GetDocPath());
                            // Each line gives the original path and the path the document reports
                            // after the move, written as soon as the move commits.
                            sw.Flush();
                        }
                        catch
                        {
                            // Deleting the row also drops this document from the final move step.
                            try
                            {
                                LogRenameToTempFailed(CreateRetroDocument(rffbi));
                                _processResult.RenameToTempFailed++;

                                rffbi.MarkAsDeleted();
                                rffbi.Save();
                            }
                            catch
                            {
                                // Ignore this exception
                            }
                        }

                        _currentStepItemsComplete++;
                        ReportProgress(false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one retro row per catalog document, computing its target folder and file name
        /// from its doc type's build rules and the document's current field values.
        /// </summary>
        private void FillRetroTableStep(Guid catalogId)
        {
            _currentStep = RetroFolderFileBuildingStep.FillRetroTable;
            _currentStepTotalItems = DocumentCollection.GetCountByCatalog(catalogId);

            Catalog catalog = new Catalog();
            catalog.LoadByPrimaryKey(catalogId);
            String basePath = catalog.CaptureBaseDestinationPath;

            while (true)
            {
                // Grab the next 50
                DocumentCollection docColl = new DocumentCollection();
                // Returns only documents that have no retro row yet; saving the batch below gives
                // them one, so the next query moves on. Because ClearRetroTableStep emptied the
                // table first, every document in the catalog passes through here.
                if (!docColl.LoadTopByCatalogIdWhereRetroFolderFileBuildItemIsNull(catalogId, 50))
                {
                    break;
                }

                RetroFolderFileBuildItemCollection rffbColl = new RetroFolderFileBuildItemCollection();
                foreach (Document document in docColl)
                {
                    // The current major version must be loaded before its file name and folder are
                    // read below.
                    document.CurrentVersionMajor.LoadCurrentMajor((Guid)document.Id);

                    // Get the doc fields first
                    Dictionary<Guid, string> docFields = document.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
                    DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker tracker = null;
                    // The tracker comes back through the out parameter and is serialized below, so
                    // the final move can hand it to Document.Move.
                    string newFolder = DocTypeFolderBuildItemCollection.BuildFolderPath((Guid)document.DocTypeId, docFields, basePath, null, true, out tracker);

                    string newBaseName = DocTypeFileBuildItemCollection.BuildFileName((Guid)document.DocTypeId, docFields, document.CurrentVersionMajor.DocumentVersionFile.BaseName, null);

                    // Save off the tracker for later
                    byte[] trackerBytes;
                    // Rewinding and then reading Length bytes copies the whole serialized tracker
                    // into trackerBytes.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Serialize(ms, tracker);
                        ms.Position = 0;

                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            trackerBytes = br.ReadBytes((int)ms.Length);
                        }
                    }

                    // Create the Retro item
                    RetroFolderFileBuildItem rffbi = rffbColl.AddNew();
                    rffbi.DocumentId = document.Id;
                    rffbi.CreatedUtc = document.CreatedUtc;
                    rffbi.ModifiedUtc = document.ModifiedUtc;
                    rffbi.OriginalFolder = document.CurrentVersionMajor.DocumentVersionFile.UpToDocumentFolderByDocumentFolderId.DocFolder;
                    rffbi.OriginalBaseName = document.CurrentVersionMajor.DocumentVersionFile.BaseName;
                    rffbi.OriginalDocName = document.CurrentVersionMajor.DocumentVersionFile.DocName;
                    // The temp folder is the original folder, so the temp step renames each file
                    // without moving it to another folder.
                    rffbi.TempFolder = document.CurrentVersionMajor.DocumentVersionFile.UpToDocumentFolderByDocumentFolderId.DocFolder;
                    // For a DocName ending in .pdf this gives the id as 36 hyphenated hex
                    // characters followed by .pdf.
                    rffbi.TempBaseName = document.Id.Value.ToString("D") + Path.GetExtension(document.CurrentVersionMajor.DocumentVersionFile.DocName);
                    rffbi.NewFolder = newFolder;
                    rffbi.NewBaseName = newBaseName;
                    rffbi.FolderBuilderDocTypeTracker = trackerBytes;

                    _currentStepItemsComplete++;
                    ReportProgress(false);
                }

                // Rows are written once per batch of up to 50; items were counted as each row was
                // built, before this save.
                rffbColl.Save();
                ReportProgress(false);
            }
        }

        /// <summary>
        /// Deletes every existing retro row in batches of 50, so leftovers from an earlier run
        /// cannot mix with this one.
        /// </summary>
        private void ClearRetroTableStep()
        {
            _currentStep = RetroFolderFileBuildingStep.ClearRetroTable;
            _currentStepTotalItems = RetroFolderFileBuildItemCollection.GetCount();

            while (true)
            {
                RetroFolderFileBuildItemCollection rffbColl = new RetroFolderFileBuildItemCollection();
                // Only DocumentId is selected because the rows are loaded just to be deleted.
                rffbColl.Query.Select(rffbColl.Query.DocumentId);
                if (!rffbColl.LoadTop(50))
                {
                    break;
                }

                // Taken before SaveAndDiscard, which may empty the collection.
                int countDeleted = rffbColl.Count;

                rffbColl.MarkAllAsDeleted();
                rffbColl.SaveAndDiscard();

                _currentStepItemsComplete += countDeleted;
                ReportProgress(false);
            }
        }

        /// <summary>
        /// Appends one tab-separated line of id, original path and new path. The file is opened per
        /// failure; FileShare.None does not conflict because the step's header writer on this file
        /// is already closed.
        /// </summary>
        private void LogRenameToTempFailed(RetroDocument rd)
        {
            // Write a line to the error log
            using (FileStream fs2 = new FileStream(_errorLogFilePath, FileMode.Append, FileAccess.Write, FileShare.None))
            using (StreamWriter sw2 = new StreamWriter(fs2, Encoding.UTF8))
            {
                sw2.WriteLine(
                    "{0}\t{1}\t{2}",
                    rd.DocumentId,
                    rd.OriginalFilePath,
                    rd.NewFilePath);
                sw2.Flush();
            }
        }

        /// <summary>
        /// Same line format as LogRenameToTempFailed, used by the final-move step.
        /// </summary>
        private void LogMoveToFinalFailed(RetroDocument rd)
        {
            // Write a line to the error log
            using (FileStream fs2 = new FileStream(_errorLogFilePath, FileMode.Append, FileAccess.Write, FileShare.None))
            using (StreamWriter sw2 = new StreamWriter(fs2, Encoding.UTF8))
            {
                sw2.WriteLine(
                    "{0}\t{1}\t{2}",
                    rd.DocumentId,
                    rd.OriginalFilePath,
                    rd.NewFilePath);
                sw2.Flush();
            }
        }

        /// <summary>
        /// Builds the three log paths under TheSystem.LogsPath, publishes them on the result, and
        /// starts each file with a catalog name line.
        /// </summary>
        private void PrepareLogFiles(Guid catalogId)
        {
            // Year, month, day, then hours, minutes, seconds, then seven fractional-second digits,
            // so runs started in the same second still get separate names.
            _logDateTime = DateTime.Now.ToString("yyyyMMdd_HHmmss_fffffff");

            // First create the full filenames we're using
            string fn = "CatalogRefile_" + _logDateTime + "_temp.log";
            _tempLogFilePath = Path.Combine(TheSystem.LogsPath, fn);

            fn = "CatalogRefile_" + _logDateTime + "_final.log";
            _finalLogFilePath = Path.Combine(TheSystem.LogsPath, fn);

            fn = "CatalogRefile_" + _logDateTime + "_error.log";
            _errorLogFilePath = Path.Combine(TheSystem.LogsPath, fn);

            // The caller can read the log locations from the result even if a later step throws.
            _processResult.RenameToTempLogFilePath = _tempLogFilePath;
            _processResult.RenameToFinalLogFilePath = _finalLogFilePath;
            _processResult.ErrorLogFilePath = _errorLogFilePath;

            Catalog catalog = new Catalog();
            catalog.LoadByPrimaryKey(catalogId);

            // Clear the LOG files
            using (FileStream fs = new FileStream(_tempLogFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                // FileMode.Create truncates a file that already has this name before the catalog
                // line is written.
                sw.WriteLine(LocalizedResources.SR_RetroFolderFileBuildingProcessor_Catalog, catalog.Name);
                sw.WriteLine();
                sw.Flush();
            }

            using (FileStream fs = new FileStream(_finalLogFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                sw.WriteLine(LocalizedResources.SR_RetroFolderFileBuildingProcessor_Catalog, catalog.Name);
                sw.WriteLine();
                sw.Flush();
            }

            using (FileStream fs = new FileStream(_errorLogFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                // No blank line is added here because each move step writes two blank lines before
                // its own section.
                sw.WriteLine(LocalizedResources.SR_RetroFolderFileBuildingProcessor_Catalog, catalog.Name);
                sw.Flush();
            }
        }

        /// <summary>
        /// Builds the paths written on a failure line. GetValueOrDefault turns a missing id into
        /// Guid.Empty instead of throwing.
        /// </summary>
        private RetroDocument CreateRetroDocument(RetroFolderFileBuildItem rffbi)
        {
            RetroDocument rd = new RetroDocument();

            rd.DocumentId = rffbi.DocumentId.GetValueOrDefault();
            rd.OriginalFilePath = Path.Combine(rffbi.OriginalFolder, rffbi.OriginalDocName);
            rd.TempFilePath = Path.Combine(rffbi.TempFolder, rffbi.TempBaseName);
            rd.NewFilePath = Path.Combine(rffbi.NewFolder, rffbi.NewBaseName);

            return rd;
        }

        /// <summary>
        /// Resets the per-step counters so the next step starts its progress from zero, then
        /// reports only if the timer has made a report due.
        /// </summary>
        private void StepFinished()
        {
            _currentStep = RetroFolderFileBuildingStep.None;
            _currentStepItemsComplete = 0;
            _currentStepTotalItems = 0;
            _stepsComplete++;
            ReportProgress(false);
        }

        /// <summary>
        /// Calls the delegate only when forced or when the timer has set the flag, so reports come
        /// at most about once per 50 ms interval plus the time until the worker's next call.
        /// </summary>
        private void ReportProgress(bool forceReport)
        {
            try
            {
                if (!forceReport && !_progressReportDue)
                {
                    return;
                }

                if (_reportProgressDelegate != null)
                {
                    ProgressInfo pi = new ProgressInfo(
                        _currentStep,
                        _currentStepItemsComplete,
                        _currentStepTotalItems,
                        _stepsComplete,
                        _totalSteps);

                    _reportProgressDelegate(pi);
                }
            }
            finally
            {
                // Runs on the early-return path too, so every call clears the flag and makes sure
                // a timer is counting toward the next report.
                _progressReportDue = false;

                lock (_locker)
                {
                    // Make sure the timer is enabled one more time in case we killed it
                    if (!_reportProgressTimer.Enabled)
                    {
                        StopAndCreateTimer();
                        _reportProgressTimer.Start();
                    }
                }
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread. It only raises the flag and swaps in an unstarted timer,
        /// so no further Elapsed arrives until the worker's next ReportProgress restarts it.
        /// </summary>
        private void _reportProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _progressReportDue = true;

            StopAndCreateTimer();
        }

        /// <summary>
        /// Replaces the timer with a new, stopped one. Unhooking Elapsed before Dispose keeps the
        /// old instance from setting the flag later.
        /// </summary>
        private void StopAndCreateTimer()
        {
            lock (_locker)
            {
                // Stop and dispose of the old timer if this isn't our first time
                if (_reportProgressTimer != null)
                {
                    _reportProgressTimer.Stop();
                    _reportProgressTimer.Elapsed -= _reportProgressTimer_Elapsed;
                    _reportProgressTimer.Dispose();
                    _reportProgressTimer = null;
                }

                // Create a new timer
                _reportProgressTimer = new System.Timers.Timer();
                // With AutoReset false, each Start produces one Elapsed, about 50 ms later.
                _reportProgressTimer.AutoReset = false;
                _reportProgressTimer.Interval = 50;
                _reportProgressTimer.Elapsed += new ElapsedEventHandler(_reportProgressTimer_Elapsed);
            }
        }


        /// <summary>
        /// Column names written in the header lines of the tab-separated logs.
        /// </summary>
        private const string DocumentId = "DocumentID";
        private const string OriginalPath = "OriginalPath";
        private const string TempPath = "TempPath";
        private const string FinalPath = "FinalPath";
    }
}
