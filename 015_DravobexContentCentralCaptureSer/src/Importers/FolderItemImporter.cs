using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.Importers
{
    /// <summary>
    /// Imports documents from a capture job's watched folder into the capture queue database,
    /// optionally walking into subfolders.
    /// </summary>
    public class FolderItemImporter : ItemImporterBase
    {
        TimeSpan _waitForTempRenameTimeout = TimeSpan.FromMinutes(5);

        public FolderItemImporter(JobProcessor jobProcessor)
            : base(jobProcessor)
        {

        }

        /// <summary>
        /// LastImportTimeUtc is saved even when the watched folder does not exist, so a missing
        /// folder still counts as an import attempt.
        /// </summary>
        public override void ImportNewCaptureItems(bool captureThrottlingEnabled, int throttleSizeInMB)
        {
            //import from the designated folder
            if(Directory.Exists(_jobProcessor.CaptureJob.Folder))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(_jobProcessor.CaptureJob.Folder);

                FileInfo[] files = dirInfo.GetFiles();
                DirectoryInfo[] dirs = dirInfo.GetDirectories();


                // With subfolders enabled, the walk is recursive and depth-first; otherwise only
                // files directly in the folder are read.
                if (_jobProcessor.CaptureJob.ProcessSubfolders.GetValueOrDefault())
                {
                    ImportFilesFromFolder(dirInfo, captureThrottlingEnabled, throttleSizeInMB);
                }
                else
                {
                    GetItemsFromFolder(dirInfo, captureThrottlingEnabled, throttleSizeInMB);
                }
            }

            //update this job's LastImportTime even if it failed (to prevent repeat import attempts)
            _jobProcessor.CaptureJob.LastImportTimeUtc = DateTime.UtcNow;
            _jobProcessor.CaptureJob.Save();
        }

        /// <summary>
        /// Moves 1 at a time items from the source dirInfo to the temp folder and then loads them into the database
        /// </summary>
        /// <returns>true if folder is empty, false otherwise</returns>
        public bool GetItemsFromFolder(DirectoryInfo dirInfo, bool captureThrottlingEnabled, int throttleSizeInMB)
        {
            LogHelper.Log(string.Format("FolderItemImporter.GetItemsFromFolder() BEGIN for {0}", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");

            // Oldest files first, so items are queued in the order they were written.
            FileInfo[] files = dirInfo.GetFiles();
            //sort by LastWriteTime, ascending
            Array.Sort(files, FileSystemInfoLastWriteTimeComparer.Default);

            foreach (FileInfo file in files)
            {
                // The queue size is checked before every file, so one pass can stop partway
                // through. A threshold of zero or less turns throttling off.
                if (captureThrottlingEnabled && throttleSizeInMB > 0)
                {
                    //Check the current MB usage of the queue, leave the thread when we go over the threshold
                    long currentSize = CaptureJobInputItemCollection.GetQueueSize();

                    // Integer division rounds down, so 1,572,864 bytes counts as 1 MB; the queue
                    // must pass the threshold by a whole MB before the pass stops.
                    int currentMB = (int)(currentSize / 1024 / 1024);

                    if (currentMB > throttleSizeInMB)
                    {
                        LogHelper.Log(string.Format("FolderItemImporter.GetItemsFromFolder() END for {0}. currentMB is larger than throttleSizeInMB.", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                        return false;
                    }
                }

                if (file.FullName.EndsWith(".tmp", StringComparison.InvariantCultureIgnoreCase)
                    || file.FullName.EndsWith(".temp", StringComparison.InvariantCultureIgnoreCase))
                {
                    //don't import anything marked temp unless it has been sitting around for some amount of time (so we don't pick up stuff being downloaded)
                    if (DateTime.UtcNow.Subtract(file.LastWriteTimeUtc) < _waitForTempRenameTimeout)
                    {
                        LogHelper.Log(string.Format("FolderItemImporter.GetItemsFromFolder() END for {0}. Timeout waiting for temp files", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                        return false;
                    }
                }

                //the capture service runs with higher permissions than the individual capture job folders used.
                //the capture job folder could be changed or denied access at different times so we're moving the files to a temporary directory
                //that we always have access to before attempting to load them into the database.

                string tempPath;
                try
                {
                    // The working-folder name may be shortened to fit the path limit; if it cannot
                    // be shortened, the source file is moved to the unprocessable folder instead.
                    tempPath = GetLengthCompliantPath(Path.Combine(_jobProcessor.WorkingFolder, file.Name));
                }
                catch (PathTooLongException ex)
                {
                    LogHelper.Log(ex, System.Diagnostics.TraceEventType.Error, "Capture Service");
                    //copy the file to the unprocessable folder and delete it
                    try
                    {
                        string newPath = Path.Combine(_jobProcessor.UnprocessableFolderBase, file.Name);
                        newPath = Dravobex.ContentCentral.BusinessObjects.FilePath.ConstructFilePath(newPath, true);

                        File.Copy(file.FullName, newPath, true);
                        UnprocessedFileMessenger.SendMessage(UnprocessedType.CaptureJob, newPath, ex.Message);

                        File.Delete(file.FullName);
                    }
                    catch (Exception subEx)
                    {
                        LogHelper.Log(subEx, System.Diagnostics.TraceEventType.Error, "Capture Service");
                    }
                    // Only this file is given up on; the rest of the folder is still imported.
                    continue;
                }

                //delete temp file if it exists already
                try { File.Delete(tempPath); }
                catch { }

                // Open the file with exclusive access to detect if the file is still being written by
                // another process (e.g. a Fax device). Once we detect that the file is no longer
                // locked, we will proceed with the copy. FileAccess.ReadWrite implies your program
                // will open the file with both Read and Write FileAccess. FileShare.None prevents the
                // file from being opened by other programs while our program has it open.
                try
                {
                    // If the exclusive open or the move fails, the file stays where it is and the
                    // pass ends, so it is retried on a later cycle.
                    using(new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        // nothing to do here, we're just trying to open and immediately close the file
                    }                    

                    LogHelper.Log("Moving " + file.Name + " to " + tempPath, System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                    File.Move(file.FullName, tempPath);

                }
                catch
                {
                    LogHelper.Log(string.Format("FolderItemImporter.GetItemsFromFolder() END for {0}. Issue moving {1} to temp path",
                        dirInfo.ToString(), file.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                    return false;
                }
                
                //at this point we've done everything we need to with the file. iff it fails it will be removed.

                //try to load it into the database
                try
                {
                    bool lastItemInGroup = true;
                    // Batch jobs queue each file with lastItemInGroup set to false.
                    if(_jobProcessor.CaptureJob.ProcessingTypeEnum == CaptureProcessingType.Batch)
                    {
                        lastItemInGroup = false;
                    }                    

                    AddFileCaptureItem(tempPath, file.LastWriteTimeUtc, _jobProcessor.CaptureJob.Id.Value, Guid.NewGuid(), true, null, lastItemInGroup, null, _jobProcessor.CaptureJob.Priority.Value);
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    LogHelper.Log(e, System.Diagnostics.TraceEventType.Error, "Capture Service");
                    // Marking capture status full makes ShouldStopImportCycle stop the recursive
                    // walk as well as this folder.
                    Dravobex.ContentCentral.BusinessObjects.CaptureStatus.SetCaptureStatusFull(true);
                    //trying to move this back isn't the most intelligent, we would really want the whole process to stop. but this is a safer route the move then to attempt to delete it
                    try
                    {
                        // The file is moved back only when no new file has taken its original
                        // name, so nothing in the source folder is overwritten.
                        if (File.Exists(tempPath) && !File.Exists(file.FullName))
                            File.Move(tempPath, file.FullName);
                    }
                    catch { }

                    LogHelper.Log(string.Format("FolderItemImporter.GetItemsFromFolder() END for {0}. SQL Exception", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                    return false;
                }
                catch (Exception e)
                {
                    LogHelper.Log(e, System.Diagnostics.TraceEventType.Error, "Capture Service");

                    // For errors other than SQL errors, the file is kept in the unprocessable
                    // folder and the loop moves on to the next file.
                    string newPath = Path.Combine(_jobProcessor.UnprocessableFolderBase, file.Name);
                    newPath = Dravobex.ContentCentral.BusinessObjects.FilePath.ConstructFilePath(newPath, true);

                    File.Copy(tempPath, newPath, true);

                    UnprocessedFileMessenger.SendMessage(UnprocessedType.CaptureJob, newPath, null);
                }

                //regardless of whether we moved it to the db or unprocessable folder, delete it from the temp folder.
                try { File.Delete(tempPath); }
                catch { }

                // Abort is checked only after a file is fully handled, so a file is never left
                // half moved.
                if (_jobProcessor.CheckForAbort())
                {
                    LogHelper.Log(string.Format("FolderItemImporter.GetItemsFromFolder() END for {0}. Check for abort is true.", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                    return false;
                }
            }

            LogHelper.Log(string.Format("FolderItemImporter.GetItemsFromFolder() END for {0}", dirInfo.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
            return true;
        }

        /// <summary>
        /// Returns false if any folder in the tree was not fully drained. It stops at once on abort
        /// or when capture status is full.
        /// </summary>
        public bool ImportFilesFromFolder(DirectoryInfo dirInfo, bool captureThrottlingEnabled, int throttleSizeInMB)
        {
            if (ShouldStopImportCycle()) return false;

            bool result = GetItemsFromFolder(dirInfo, captureThrottlingEnabled, throttleSizeInMB);

            if (ShouldStopImportCycle()) return false;

            DirectoryInfo[] subDirs = dirInfo.GetDirectories();

            foreach(var subDir in subDirs)
            {
                // Reparse points (junctions and symbolic links) are skipped, so a link cannot make
                // the walk loop back on itself or leave the watched tree.
                bool reparsePoint = ((subDir.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint);

                if (reparsePoint)
                {
                    LogHelper.Log(string.Format("FolderItemImporter.ImportFilesFromFolder() skipping reparse point {0}", subDir.ToString()), System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                    continue;
                }

                if (!ImportFilesFromFolder(subDir, captureThrottlingEnabled, throttleSizeInMB))
                {
                    result = false;
                }

                if (ShouldStopImportCycle()) return false;
            }

            return result;
        }

        bool ShouldStopImportCycle()
        {
            return _jobProcessor.CheckForAbort() || CaptureStatus.IsCaptureStatusFull();
        }
    }
}
