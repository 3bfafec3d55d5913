/*
 * Picks the importer for a capture job and provides the shared steps that turn a file or stream
 * into queued capture items. The CreateInstance factory chooses a subclass from the job's input
 * source and descriptor type. Subclasses call AddFileCaptureItem or AddStreamCaptureItem, which
 * route zip archives through AddZipStreamCaptureItem and everything else straight to
 * AddNonZipStreamCaptureItem. Each stored item carries the job id, item group, priority and the
 * entire content as bytes. GetLengthCompliantPath shortens over-long target paths before files are
 * moved.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System.Collections.Generic;
using System.IO;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.Importers
{
    public abstract class ItemImporterBase
    {
        /// <summary>
        /// Owning processor, set once by the constructor; subclasses read its capture job, working
        /// folders and abort check.
        /// </summary>
        protected JobProcessor _jobProcessor;
        public abstract void ImportNewCaptureItems(bool captureThrottlingEnabled, int throttleSizeInMB);

        public ItemImporterBase(JobProcessor jobProcessor)
        {
            _jobProcessor = jobProcessor;
        }

        /// <summary>
        /// Email and Folder sources pick the XML-descriptor variant only for Xml descriptors,
        /// Database ignores the descriptor type, and any other combination returns null, so callers
        /// must check the result.
        /// </summary>
        public static ItemImporterBase CreateInstance(JobProcessor jobProcessor)
        {
            switch (jobProcessor.CaptureJob.InputSourceEnum)
            {
                case CaptureInputSource.Email:
                    switch (jobProcessor.CaptureJob.DescriptorTypeEnum)
                    {
                        case CaptureDescriptorType.None:
                        case CaptureDescriptorType.Zonal:
                        case CaptureDescriptorType.QCard:
                            return new EmailItemImporter(jobProcessor);
                        case CaptureDescriptorType.Xml:
                            return new XmlDescriptorEmailItemImporter(jobProcessor);
                    }
                    // An unmatched descriptor type breaks out to the null return below.
                    break;
                case CaptureInputSource.Folder:
                    switch (jobProcessor.CaptureJob.DescriptorTypeEnum)
                    {
                        case CaptureDescriptorType.None:
                        case CaptureDescriptorType.Zonal:
                        case CaptureDescriptorType.QCard:
                            return new FolderItemImporter(jobProcessor);
                        case CaptureDescriptorType.Xml:
                            return new XmlDescriptorFolderItemImporter(jobProcessor);
                    }
                    break;
                case CaptureInputSource.Database:
                    return new DatabaseItemImporter(jobProcessor);
            }

            return null;
        }

        /// <summary>
        /// Stops at the first value that Security.StringIsXssSafe rejects and throws; a null
        /// collection passes without checks.
        /// </summary>
        protected static void RejectUnsafeFieldValues(IEnumerable<string> values)
        {
            if (values == null) return;
            foreach (var value in values)
                if (!Security.StringIsXssSafe(value))
                    throw new System.Exception(
                        "One of more fields have potentially unsafe values. Please review.");
        }

        public static string GetLengthCompliantPath(string filepath)
        {
            int max = 259; //this implied max length was found through an empirical test. 260 (Windows MAX_PATH) + 1 is caused by the trailing NULL in native paths. the 2 additional buffer characters are for legacy software used by (primarily) Oracle Output Server, space consumed by the system and couldn't determine exactly what the other extra char(s) are outside of the NULL trailing char.

            // Only the file name is shortened; the directory and extension are kept whole.
            // Example: a 265-character path is 6 over, so a 15-character name "scan_2024_final" is
            // cut to "scan_2024" plus ".pdf", giving exactly 259 characters.
            if (filepath.Length > max)
            {
                string directory = filepath.Substring(0, filepath.LastIndexOf(Path.DirectorySeparatorChar));

                string filename = Path.GetFileNameWithoutExtension(filepath);
                string extension = Path.GetExtension(filepath);

                int lenFilename = filename.Length - (filepath.Length - max);

                // A negative length means the name cannot absorb the excess, which
                // FolderItemImporter catches to move the file to the unprocessable folder.
                if (lenFilename < 0)
                    throw new PathTooLongException($"Cannot shorten '{filepath}' to the {max}-character path limit; the directory portion alone exceeds the limit.");

                filename = filename.Substring(0, lenFilename) + extension;
                filepath = Path.Combine(directory, filename);
            }
            return filepath;
        }

        protected void AddFileCaptureItem(string filePath, System.DateTime lastWriteTimeUtc, System.Guid captureJobId, System.Guid itemGroup, bool lastItemInGroup, int? qcardId, bool extractZipFiles, Dictionary<System.Guid, string> emailCaptureFields, int priority)
        {
            LogHelper.Log("Attempting to pick up " + Path.GetFileName(filePath) + " for job processing", System.Diagnostics.TraceEventType.Verbose, "Capture Service");

            // Read access with FileShare.Read lets other readers open the same file while its
            // bytes are loaded.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                AddStreamCaptureItem(Path.GetFileName(filePath), lastWriteTimeUtc, captureJobId, itemGroup, lastItemInGroup, qcardId, extractZipFiles, fs, emailCaptureFields, priority);
                LogHelper.Log(Path.GetFileName(filePath) + " has been loaded into the database for processing", System.Diagnostics.TraceEventType.Verbose, "Capture Service");
            }
        }

        protected void AddStreamCaptureItem(string name, System.DateTime lastWriteTimeUtc, System.Guid captureJobId, System.Guid itemGroup, bool lastItemInGroup, int? qcardId, bool extractZipFiles, Stream data, Dictionary<System.Guid, string> emailCaptureFields, int priority)
        {
            // A .zip is expanded only when extractZipFiles is true (the name check is
            // case-insensitive); otherwise the archive is stored as a single item like any other
            // file.
            if (name.EndsWith(".zip", System.StringComparison.InvariantCultureIgnoreCase) & extractZipFiles)
            {
                AddZipStreamCaptureItem(name, lastWriteTimeUtc, captureJobId, itemGroup, lastItemInGroup, qcardId, data, emailCaptureFields, priority);
                return;
            }

            AddNonZipStreamCaptureItem(name, lastWriteTimeUtc, captureJobId, itemGroup, lastItemInGroup, qcardId, data, emailCaptureFields, priority);
        }

        private void AddNonZipStreamCaptureItem(string name, System.DateTime lastWriteTimeUtc, System.Guid captureJobId, System.Guid itemGroup, bool lastItemInGroup, int? qcardId, Stream data, Dictionary<System.Guid, string> emailCaptureFields, int priority)
        {
            CaptureJobInputItem item = new CaptureJobInputItem();

            item.AddNew();
            item.CaptureJobId = captureJobId;
            item.ItemGroup = itemGroup;
            item.LastItemInGroup = lastItemInGroup;
            // The write time is stored as UTC ticks.
            item.LastWriteTimeUtcTicks = lastWriteTimeUtc.Ticks;
            item.Name = name;
            item.QCardId = qcardId;
            item.SinglePageSplitComplete = false;
            // With no email fields the column gets an empty string, not null.
            item.EmailCaptureFieldsXml = emailCaptureFields != null ? Document.FieldsByIdToXml(emailCaptureFields) : "";
            item.DirectScanLastPage = false;
            item.Priority = priority;

            // Disposing the BinaryReader also closes the passed stream, so callers cannot reuse it
            // afterwards.
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(data))
            {
                // The whole stream is read in one call using its Length, so the stream must
                // support Length.
                item.CaptureJobInputItemData.ItemData = br.ReadBytes((int)data.Length);
            }

            item.Save();
        }

        private void AddZipStreamCaptureItem(string name, System.DateTime lastWriteTimeUtc, System.Guid captureJobId, System.Guid itemGroup, bool lastItemInGroup, int? qcardId, Stream data, Dictionary<System.Guid, string> emailCaptureFields, int priority)
        {
            Chilkat.Zip zip = new Chilkat.Zip();
            try
            {
                // Any string unlocks the component for the 1st 30-days.
                bool ret = zip.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");

                // The archive is copied fully into memory before the zip component opens it.
                byte[] inData;
                using (var br = new System.IO.BinaryReader(data))
                {
                    inData = br.ReadBytes((int)data.Length);
                }

                zip.OpenFromMemory(inData);

                // First pass only collects entry ids; inflating happens later inside one
                // transaction.
                Chilkat.ZipEntry entry = zip.FirstEntry();
                List<int> indices = new List<int>();
                while (entry != null)
                {
                    string filename = entry.FileName.Trim();

                    //some apps such as 7-zip add './' to the beginning of each file. trim it off
                    if (filename.StartsWith(@".\") || filename.StartsWith("./"))
                        filename = filename.Substring(2);

                    //trim off any directory separator chars as we don't need those at the beginning or the end
                    filename = filename.Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                    // Kept entries are root-level files. Example: "./a.pdf" becomes "a.pdf" and is
                    // kept, "docs/" is a directory, "docs/b.pdf" still contains a slash, and
                    // "c.tif" is kept, giving two ids.
                    if (!entry.IsDirectory && filename.IndexOfAny(new char[] { '\\', '/' }) == -1)
                    {
                        //only save entries that are files in the root and pass them on for importing
                        indices.Add(entry.EntryID);
                    }

                    entry = entry.NextEntry();
                }

                // All entries of one archive are saved within a single DatabaseTransactionScope.
                using (DatabaseTransactionScope trans = new DatabaseTransactionScope())
                {
                    for (int i = 0; i < indices.Count; i++)
                    {
                        entry = zip.GetEntryByID(indices[i]);

                        //decompress the zip file
                        byte[] unzipped = entry.Inflate();

                        using (MemoryStream ms = new MemoryStream(unzipped))
                        {
                            // Only the final kept entry inherits the caller's lastItemInGroup
                            // flag; in the example above, c.tif is marked last and a.pdf is not.
                            bool lastIndex = lastItemInGroup && i == indices.Count - 1;

                            // Only the first kept entry receives qcardId; the rest get null.
                            AddNonZipStreamCaptureItem(entry.FileName, lastWriteTimeUtc, captureJobId, itemGroup, lastIndex, (i == 0 ? qcardId : null), ms, emailCaptureFields, priority);
                        }
                    }

                    // Complete is reached only after every kept entry has been saved.
                    trans.Complete();
                }
            }
            finally
            {
                // The archive is closed in finally, so it is released even when inflating or
                // saving throws.
                zip.CloseZip();
            }
        }
    }
}
