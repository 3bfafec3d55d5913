/*
 * Turns a capture job's queue of single-page images into stored documents, using descriptor pages
 * that carry a QCard to mark where each document starts and what happens to it. BuildDocuments
 * asks GetFirstValidQCardItem for the top usable descriptor, which discards bad items on the way.
 * It then decides from the queue and a 5-minute quiet timeout whether that descriptor's pages are
 * complete, and hands them to the base class's BuildPdfDocument. FinishPdfDocument, an override
 * taking the same pages, temp path and fields, sets doc type, fields and destination. In one
 * database transaction it then creates, appends to, prepends to, replaces or re-indexes a
 * document.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition;
using O2S.Components.PDF4NET;
using dtSearch.Engine;
using Dravobex.NetExt.IO;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System.Linq;
using System.Globalization;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders
{
    /// <summary>
    /// The fields below carry state between calls. BuildDocuments sets _documentQCard before each
    /// build, and FinishPdfDocument, GetNewDocumentFilePath and UpdateCatalog read it back, so
    /// those members depend on a descriptor having been chosen first.
    /// </summary>
    public class QCardDescriptorImageDocumentBuilder : ImageDocumentBuilderBase
    {
        /// <summary>
        /// Assigned to the SerialNumber of each PDF document this class merges, rewrites or reads
        /// form fields from, right after it is opened and before it is changed or saved.
        /// </summary>
        private const string Pdf4NetSerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";

        /// <summary>
        /// The descriptor page heading the document being built. It is set by the loop condition in
        /// BuildDocuments and read during FinishPdfDocument for the fixed page count, the catalog,
        /// the input item name and the final deletion of the descriptor.
        /// </summary>
        private CaptureJobSinglePageImageItem _documentQCard = null;
        /// <summary>
        /// Copied from the descriptor at the start of each loop pass, so the coding-operator log
        /// entry at the end of FinishPdfDocument records the QCard that drove the build. It stays
        /// null until a descriptor is found.
        /// </summary>
        private int? _qCardIdForLogEntry = null;
        /// <summary>
        /// Counts documents built from one fixed-page-count descriptor: 1 for the first, 2 for the
        /// second and so on. DeterminePreZonalDocumentFields auto-increments fields only when it is
        /// above 1. It goes back to null once the item after the descriptor carries its own QCard.
        /// </summary>
        private int? _fixedPageCountDocumentNumber = null;
        /// <summary>
        /// How long the newest queued page must have been quiet before an incomplete or open-ended
        /// document is built anyway.
        /// </summary>
        private readonly TimeSpan _noEodQCardTimeout = TimeSpan.FromMinutes(5);

        public QCardDescriptorImageDocumentBuilder(JobProcessor jobProcessor)
            : base(jobProcessor)
        {
        }

        /// <summary>
        /// Builds documents until no usable descriptor remains, a pass builds nothing, or the job
        /// is aborted. Every build gets the same working-folder temp.pdf path, and
        /// FinishPdfDocument deletes that file after each document.
        /// </summary>
        public override void BuildDocuments()
        {
            string tmpPdfFilePath = Path.Combine
            (
                _jobProcessor.WorkingFolder,
                "temp.pdf"
            );

            // Starts true so the first descriptor is tried. Each pass resets it and sets it again
            // only when a document was built, so a descriptor still waiting for pages ends the
            // loop instead of being retried at once. The assignment in the condition runs before
            // madeProgress is tested, so GetFirstValidQCardItem still runs, and may delete bad
            // items, on the pass that ends the loop.
            bool madeProgress = true;
            while
            (
                ((_documentQCard = GetFirstValidQCardItem()) != null)
                && madeProgress
            )
            {
                _qCardIdForLogEntry = _documentQCard.QCardId;

                // Email capture fields come from the descriptor's own input item. They travel
                // through BuildPdfDocument to FinishPdfDocument, where they fill only fields the
                // QCard left missing or empty.
                string emailFields = _documentQCard.UpToCaptureJobInputItemByCaptureJobInputItemId.EmailCaptureFieldsXml;
                Dictionary<Guid, string> qCardFields = Document.XmlToFieldsById(emailFields);
                madeProgress = false;

                // Document may span multiple pages. If so, retrieve all pages.
                CaptureJobSinglePageImageItem top = new CaptureJobSinglePageImageItem();
                // First case: another QCard descriptor is already queued after this one, so the
                // document's end is known. The pages between the two descriptors are loaded, with
                // the fixed page count passed through, and built without waiting for any timeout.
                if (top.LoadSecondQCard(_jobProcessor.CaptureJob.Id.Value))
                {
                    int fixedPageCount = _documentQCard.UpToQCardByQCardId.FixedPageCount.Value;

                    CaptureJobSinglePageImageItemCollection documentPages = new CaptureJobSinglePageImageItemCollection();
                    if (documentPages.LoadBetween(_documentQCard.CaptureJobId.Value, _documentQCard, top, fixedPageCount, false, false))
                    {
                        BuildPdfDocument(documentPages, tmpPdfFilePath, qCardFields);
                        madeProgress = true;
                    }
                }
                else
                {
                    // Second case: no later descriptor yet, but the QCard sets a positive fixed
                    // page count. The document is bounded by the job's last queued page and is
                    // built once enough pages are there or the queue has gone quiet.
                    if
                    (
                        (_documentQCard.UpToQCardByQCardId.FixedPageCount != null) &&
                        (_documentQCard.UpToQCardByQCardId.FixedPageCount > 0)
                    )
                    {
                        CaptureJobSinglePageImageItem bottom = new CaptureJobSinglePageImageItem();
                        if (bottom.LoadLast(_jobProcessor.CaptureJob.Id.Value))
                        {
                            int fixedPageCount = _documentQCard.UpToQCardByQCardId.FixedPageCount.Value;

                            CaptureJobSinglePageImageItemCollection documentPages = new CaptureJobSinglePageImageItemCollection();
                            if (documentPages.LoadBetween(_documentQCard.CaptureJobId.Value, _documentQCard, bottom, fixedPageCount, false, true))
                            {
                                // Fewer pages than the fixed count are queued. For example, with a
                                // fixed count of 3, two gathered pages wait, and the document is
                                // built short only if the capture job reports the 5-minute timeout
                                // elapsed since the last gathered page's input item was written.
                                // Otherwise nothing is built and the loop ends.
                                if (documentPages.Count < fixedPageCount)
                                {
                                    // See if timeout has elapsed since last page was received.
                                    DateTime quietForSince = new DateTime(((CaptureJobSinglePageImageItem)documentPages[documentPages.Count - 1]).UpToCaptureJobInputItemByCaptureJobInputItemId.LastWriteTimeUtcTicks.Value);
                                    // The quiet time is measured from the newest gathered page,
                                    // using the UTC ticks of its input item's last write, against
                                    // the current UTC time.
                                    if (_jobProcessor.CaptureJob.HasDocumentEndTimeoutElapsed
                                    (
                                        quietForSince,
                                        _noEodQCardTimeout,
                                        DateTime.UtcNow
                                    ))
                                    {
                                        // Passed timeout, so do not wait for another fixed page count of pages.
                                        BuildPdfDocument(documentPages, tmpPdfFilePath, qCardFields);
                                        madeProgress = true;
                                    }
                                }
                                else
                                {
                                    // At least the fixed number of pages is queued, so the
                                    // document is built straight away, e.g. 3 or more pages for a
                                    // fixed count of 3.
                                    BuildPdfDocument(documentPages, tmpPdfFilePath, qCardFields);
                                    madeProgress = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // See if timeout has elapsed since last page was received.
                        CaptureJobSinglePageImageItem item = new CaptureJobSinglePageImageItem();
                        // Third case: there is neither a following descriptor nor a fixed page
                        // count, so the document's end is known only once the job's last page has
                        // been quiet past the timeout. Then every page from this descriptor up to
                        // that last page becomes one document, with 0 passed as the page count.
                        if (item.LoadLast(_jobProcessor.CaptureJob.Id.Value))
                        {
                            DateTime quietForSince = new DateTime(item.UpToCaptureJobInputItemByCaptureJobInputItemId.LastWriteTimeUtcTicks.Value);
                            if (_jobProcessor.CaptureJob.HasDocumentEndTimeoutElapsed
                            (
                                quietForSince,
                                _noEodQCardTimeout,
                                DateTime.UtcNow
                            ))
                            {
                                // Passed timeout, so all pages that qualify to be in same document (all pages unassociated until this one) are used.
                                CaptureJobSinglePageImageItemCollection documentPages = new CaptureJobSinglePageImageItemCollection();
                                if (documentPages.LoadBetween(_documentQCard.CaptureJobId.Value, _documentQCard, item, 0, false, true))
                                {
                                    BuildPdfDocument(documentPages, tmpPdfFilePath, qCardFields);
                                    madeProgress = true;
                                }
                            }
                        }
                    }
                }

                // Abort is checked after each descriptor, whether or not a document was built, so
                // a long queue can be stopped between documents without leaving one half built.
                if (_jobProcessor.CheckForAbort())
                {
                    return;
                }

                // The loop condition assigns the next descriptor before this object is used again.
                _documentQCard = new CaptureJobSinglePageImageItem();
            }
        }

        /// <summary>
        /// Returns the first descriptor image for which a usable QCard exists. A descriptor image without a QCard is written
        /// to the unprocessable no QCard folder and administrators are notified once. A descriptor image with an invalid QCard
        /// is written to the invalid QCard folder as a tif with ccittg4 compression and administrators are notified. End of
        /// document descriptor images are dropped. A descriptor image directly followed by another descriptor image with a QCard
        /// is written to the invalid QCard folder and dropped.
        /// </summary>
        private CaptureJobSinglePageImageItem GetFirstValidQCardItem()
        {
            // Each rejected item is deleted and saved before a fresh object reloads the top. The
            // loop therefore walks down the queue one item at a time and returns null once LoadTop
            // finds nothing.
            CaptureJobSinglePageImageItem item = new CaptureJobSinglePageImageItem();
            while (item.LoadTop(_jobProcessor.CaptureJob.Id.Value))
            {
                if (item.QCardId == null)
                {
                    // The copy keeps the input item's name with the page's own extension.
                    // FilePath.ConstructFilePath runs last, and its result is the path written and
                    // reported.
                    string unprocessableFilePath = Path.Combine(_jobProcessor.UnprocessableFolderNoQCard, item.UpToCaptureJobInputItemByCaptureJobInputItemId.Name);
                    unprocessableFilePath = Path.ChangeExtension(unprocessableFilePath, item.Extension);
                    unprocessableFilePath = FilePath.ConstructFilePath(unprocessableFilePath);

                    item.ItemDataToFile(unprocessableFilePath, false);
                    // NoQCardMessageSent lives on the input item, so later pages from the same
                    // input item are still copied out but raise no further message. The flag is
                    // set and saved only after the first message goes out.
                    if (!item.UpToCaptureJobInputItemByCaptureJobInputItemId.NoQCardMessageSent.Value)
                    {
                        UnprocessedFileMessenger.SendMessage(UnprocessedType.NoQCard, unprocessableFilePath, null);
                    }
                    if (!item.UpToCaptureJobInputItemByCaptureJobInputItemId.NoQCardMessageSent.Value)
                    {
                        item.UpToCaptureJobInputItemByCaptureJobInputItemId.NoQCardMessageSent = true;
                        item.UpToCaptureJobInputItemByCaptureJobInputItemId.Save();
                    }
                    item.MarkAsDeleted();
                    item.Save();
                }
                else if (item.UpToQCardByQCardId.ActionEnum == QCardAction.ValidActionInvalidQCard)
                {
                    // A QCard whose action marks it invalid is written through
                    // ItemDataCcittGroup4ToFile to a .tif path in the invalid-QCard folder. Unlike
                    // the no-QCard branch, a message is sent for every such page.
                    string invalidQCardFilePath = Path.Combine(_jobProcessor.UnprocessableFolderInvalidQCard, item.UpToCaptureJobInputItemByCaptureJobInputItemId.Name);
                    invalidQCardFilePath = Path.ChangeExtension(invalidQCardFilePath, ".tif");
                    invalidQCardFilePath = FilePath.ConstructFilePath(invalidQCardFilePath);

                    item.ItemDataCcittGroup4ToFile(invalidQCardFilePath, false);

                    UnprocessedFileMessenger.SendMessage(UnprocessedType.InvalidQCard, invalidQCardFilePath, null);

                    item.MarkAsDeleted();
                    item.Save();
                }
                else if (item.UpToQCardByQCardId.ActionEnum == QCardAction.Stop)
                {
                    // Stop descriptors are dropped without writing a file or sending a message.
                    item.MarkAsDeleted();
                    item.Save();
                }
                else
                {
                    // If top item had a QCard lead document page, make sure second lead document page has a QCard. If the second
                    // lead document page has a QCard as well, the first lead document page is invalid and
                    // will be marked as deleted.
                    CaptureJobSinglePageImageItem second = new CaptureJobSinglePageImageItem();
                    // If only the descriptor is queued, LoadSecondItem fails and the descriptor is
                    // returned alone. BuildDocuments then decides whether its document is complete
                    // or must wait.
                    if (second.LoadSecondItem(_jobProcessor.CaptureJob.Id.Value))
                    {
                        // Two descriptors in a row: the first is written to the invalid-QCard
                        // folder as a .tif and deleted, with no message sent. The next loop pass
                        // then examines the second descriptor as the new top.
                        if (second.QCardId != null)
                        {
                            string invalidQCardFilePath = Path.Combine(_jobProcessor.UnprocessableFolderInvalidQCard, item.UpToCaptureJobInputItemByCaptureJobInputItemId.Name);
                            invalidQCardFilePath = Path.ChangeExtension(invalidQCardFilePath, ".tif");
                            invalidQCardFilePath = FilePath.ConstructFilePath(invalidQCardFilePath);

                            item.ItemDataCcittGroup4ToFile(invalidQCardFilePath, false);

                            item.MarkAsDeleted();
                            item.Save();
                        }
                        else
                        {
                            return item;
                        }
                    }
                    else
                    {
                        return item;
                    }
                }

                item = new CaptureJobSinglePageImageItem();
            }

            return null;
        }

        /// <summary>
        /// Builds the starting field values for a new document. QCard values come first, then
        /// automatic dates and fixed-page-count increments, then email values in the remaining
        /// gaps. Any action other than Create gets an empty dictionary, so email fields and QCard
        /// values are not used as pre-zonal values for those actions.
        /// </summary>
        private Dictionary<Guid, string> DeterminePreZonalDocumentFields(Guid docTypeId, QCard qcard, Dictionary<Guid, string> emailFields)
        {
            // if the qcard is not for a new document, we do not alter user data.
            if (qcard.ActionEnum != QCardAction.Create)
            {
                return new Dictionary<Guid, string>();
            }

            // GrabFieldData accepts QCard XML keyed either by field id or by field name and always
            // returns values keyed by id.
            Dictionary<Guid, string> documentFields = GrabFieldData(qcard.FieldsXml, docTypeId);

            DocTypeFieldCollection fieldCollection = new DocTypeFieldCollection();
            // Only search fields that are not line items take part in the automatic dates and
            // increments below.
            fieldCollection.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
            foreach (DocTypeField field in fieldCollection)
            {
                // Auto-capture dates use local DateTime.Now, formatted with the field's own Format
                // in the invariant culture. They fill a missing or empty value and never overwrite
                // a non-empty QCard value.
                if (field.AutoCaptureDate.Value)
                {
                    if (documentFields.ContainsKey(field.Id.Value))
                    {
                        if (String.IsNullOrEmpty(documentFields[field.Id.Value]))
                        {
                            documentFields[field.Id.Value] = DateTime.Now.ToString(field.Format, CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        documentFields.Add(field.Id.Value, DateTime.Now.ToString(field.Format, CultureInfo.InvariantCulture));
                    }
                }
                else if (this._fixedPageCountDocumentNumber.HasValue && this._fixedPageCountDocumentNumber.Value > 1) //increment field values if needed on fixed page count
                {
                    // Increments apply only to pre-capture QCards with a positive fixed page
                    // count, on fields marked AutoIncrement that are not date fields, and they
                    // replace any QCard value. FinishPdfDocument bumps the counter before calling
                    // here. So the first document from a descriptor sees 1 and keeps the QCard
                    // values, while the second sees 2 and gets IncrementedValue.
                    if ((qcard.FixedPageCount.HasValue) && (qcard.FixedPageCount.Value > 0) && (qcard.CodingTimeEnum.HasValue) && (qcard.CodingTimeEnum.Value == QCardCodingTime.PreCapture) && (field.AutoIncrement.HasValue) && field.AutoIncrement.Value)
                    {
                        if (documentFields.ContainsKey(field.Id.Value))
                        {
                            documentFields[field.Id.Value] = field.IncrementedValue.ToString();
                        }
                        else
                        {
                            documentFields.Add(field.Id.Value, field.IncrementedValue.ToString());
                        }
                    }
                }
            }

            // Email values fill only keys that are absent or empty, so QCard and automatic values
            // win. Example: QCard {A:x, B:empty} with email {A:y, B:z, C:w} gives {A:x, B:z, C:w}.
            foreach (KeyValuePair<Guid, string> kvp in emailFields)
            {
                if (!documentFields.ContainsKey(kvp.Key) || String.IsNullOrEmpty(documentFields[kvp.Key]))
                {
                    documentFields[kvp.Key] = kvp.Value;
                }
            }

            return documentFields;
        }

        /// <summary>
        /// Chooses where the captured PDF ends up for each QCard action. folderTracker is filled
        /// only when GetNewDocumentFilePath is used, and stays null for paths taken from an
        /// existing document.
        /// </summary>
        private string GetDestinationFilePath(Guid docTypeId, QCard qcard, Dictionary<Guid, string> dFields, out DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            folderTracker = null;
            string filePath = "";
            switch (qcard.ActionEnum)
            {
                // Use existing document's destination path as the destination path.
                // Path already has invalid characters failsafe replacement.
                case QCardAction.Append:
                case QCardAction.Prepend:
                case QCardAction.Replace:
                    // Reading qcard.DocumentId.Value requires a document id on the QCard. The
                    // existing path is reused unchanged, extension included.
                    filePath = Document.GetDocPathByDocId(qcard.DocumentId.Value);
                    break;
                case QCardAction.MakeSearchablePdf:
                    // Post-capture and versatile QCards send the searchable PDF to a new post-scan
                    // queue path. Otherwise the existing path is reused with its extension
                    // switched, e.g. report.tif becomes report.pdf.
                    if (qcard.CodingTimeEnum == QCardCodingTime.PostCapture || qcard.CodingTimeEnum == QCardCodingTime.Versatile)
                        filePath = GetNewDocumentFilePath(docTypeId, qcard, dFields, out folderTracker);
                    else
                        filePath = Path.ChangeExtension(Document.GetDocPathByDocId(qcard.DocumentId.Value), ".pdf");
                    break;
                case QCardAction.MakeSearchableAsIsStoreOcr:
                    // Same split as MakeSearchablePdf, except that the existing path keeps its own
                    // extension.
                    if (qcard.CodingTimeEnum == QCardCodingTime.PostCapture || qcard.CodingTimeEnum == QCardCodingTime.Versatile)
                        filePath = GetNewDocumentFilePath(docTypeId, qcard, dFields, out folderTracker);
                    else
                        filePath = Document.GetDocPathByDocId(qcard.DocumentId.Value);
                    break;

                // Calculate the path of a new document.
                case QCardAction.Create:
                default:
                    filePath = GetNewDocumentFilePath(docTypeId, qcard, dFields, out folderTracker);
                    break;
            }
            return filePath;
        }

        private string GetNewDocumentFilePath(Guid docTypeId, QCard qcard, Dictionary<Guid, string> dFields, out DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            folderTracker = null;
            // Post-capture and versatile QCards go into a per-user post-scan queue folder instead
            // of a catalog destination, and folderTracker stays null for them.
            if (qcard.CodingTimeEnum == QCardCodingTime.PostCapture || qcard.CodingTimeEnum == QCardCodingTime.Versatile)
            {
                // We need to make sure our queue has somewhere to save the document. If we don't remove invalid chars
                // we will throw an error while trying to move from work to here, then to where it belongs.
                SystemFolders systemFolder = new SystemFolders();
                string queuePath = systemFolder.PostScanQueue;
                // The subfolder name joins the sanitized domain user name, an underscore and the
                // user id. The folder is created on demand so the later copy has a target.
                queuePath = Path.Combine(queuePath, PathUtility.SubstituteInvalidPathChars(qcard.UpToUserByUserId.DomainUserName, "_") + "_" + qcard.UserId.Value.ToString());
                if (!Directory.Exists(queuePath))
                {
                    Directory.CreateDirectory(queuePath);
                }
                // Calculate a file path to where the post scan document will be placed.
                string tmpFileName = Path.ChangeExtension(this._documentQCard.UpToCaptureJobInputItemByCaptureJobInputItemId.Name, ".pdf");
                // The file name starts from the descriptor's input item name with a .pdf extension
                // and passes through the file build items with no base-name override.
                // ConstructFilePath then runs on the combined path, and its result is returned.
                tmpFileName = DocTypeFileBuildItemCollection.BuildFileName(docTypeId, dFields, tmpFileName, null);
                return FilePath.ConstructFilePath(Path.Combine(queuePath, tmpFileName));
            }

            DocType docType = new DocType();
            // Other coding times go to the catalog destination, so the doc type is loaded to reach
            // its catalog's capture base path.
            docType.LoadByPrimaryKey(docTypeId);

            string folderOverride = null;
            // A relative folder override is trimmed of spaces and of slashes at both ends, then
            // placed under the capture base path of the catalog reached through the descriptor's
            // QCard. For example, ' /Invoices/ ' becomes Invoices under that base. A rooted
            // override leaves folderOverride null here.
            if ((qcard.FolderOverride != null) && (!Path.IsPathRooted(qcard.FolderOverride)))
            {
                Catalog catalog = this._documentQCard.UpToQCardByQCardId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId;
                folderOverride = qcard.FolderOverride.Trim().Trim(new char[] { '/', '\\' }).Trim();//get rid of leading spaces and slashes
                folderOverride = Path.Combine(catalog.CaptureBaseDestinationPath, folderOverride);
            }
            // The base path here comes from the catalog of the docTypeId argument. folderTracker
            // is filled for AddDocToCatalog, which uses it in the OcrOnly and PreCapture branches.
            string folderPath = DocTypeFolderBuildItemCollection.BuildFolderPath(docTypeId, dFields, docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath, folderOverride, true, out folderTracker);
            string fileName = Path.ChangeExtension(this._documentQCard.UpToCaptureJobInputItemByCaptureJobInputItemId.Name, ".pdf");
            fileName = DocTypeFileBuildItemCollection.BuildFileName(docTypeId, dFields, fileName, qcard.BaseNameOverride);
            // Unlike the post-scan branch, this path is not passed through ConstructFilePath. The
            // OcrOnly and PreCapture branches of FinishPdfDocument do that before copying the
            // file.
            return Path.Combine(folderPath, fileName);
        }

        /// <summary>
        /// Completes one built document. It measures the temp PDF, resolves doc type and fields,
        /// and runs zonal recognition and external lookups for new documents. It then computes the
        /// destination and applies the QCard action in a transaction, undoes file changes if that
        /// throws, and finally logs the coding-operator action.
        /// </summary>
        protected override void FinishPdfDocument(CaptureJobSinglePageImageItemCollection documentPages, string tmpPdfFilePath, Dictionary<Guid, string> emailFields)
        {
            LogHelper.Log("FinishPdfDocument for " + ((CaptureJobSinglePageImageItem)documentPages[0]).CaptureJobInputItemId.Value.ToString(), TraceEventType.Verbose, "Capture Service");
            GC.Collect();
            GC.WaitForPendingFinalizers();

            QCard qcard = new QCard();
            // A fresh QCard is loaded by id rather than using the descriptor's navigation
            // property. Changes made below, such as SkipOdbcLookup or the switch to Versatile,
            // affect only this object, and no Save is called on it in this method.
            qcard.LoadByPrimaryKey(this._documentQCard.QCardId.Value);

            // Size and page count stay 0 when the temp file is missing, and a failure inside
            // Pages.Count also leaves the count at 0. A failure opening the file sets the count to
            // 1. Append and Prepend recompute both values from the merged file later.
            long tmpFileSize = 0;
            int pageCount = 0;
            PDFDocument tmpDocument = null;
            if (File.Exists(tmpPdfFilePath))
            {
                FileInfo tmpFileInfo = new FileInfo(tmpPdfFilePath);
                tmpFileSize = tmpFileInfo.Length;

                try
                {
                    LogHelper.Log("Attemping to read pages from " + tmpPdfFilePath, TraceEventType.Verbose, "PDF");
                    using (tmpDocument = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(tmpPdfFilePath))
                    {
                        if (tmpDocument != null)
                        {
                            try
                            {
                                pageCount = tmpDocument.Pages.Count;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                    LogHelper.Log("Failed to read pages from " + tmpPdfFilePath, TraceEventType.Error, "PDF");
                    if (tmpDocument != null)
                    {
                        tmpDocument.Dispose();
                    }
                    pageCount = 1;
                }
            }

            // Each document built from a positive fixed-page-count descriptor advances the counter
            // before the fields are determined below.
            if ((this._documentQCard.UpToQCardByQCardId.FixedPageCount != null) && (this._documentQCard.UpToQCardByQCardId.FixedPageCount > 0))
            {
                // Increment field auto increment values in the event that we are building another document, this information
                // will used in the next iteration of BuildPdfDocument()
                this._fixedPageCountDocumentNumber = this._fixedPageCountDocumentNumber.HasValue ? this._fixedPageCountDocumentNumber + 1 : 1;
            }


            string backupPath = Path.Combine(_jobProcessor.WorkingFolder, "backup.pdf"); // restored to the destination path if processing fails
            try
            {
                // Any backup left from an earlier document is removed first, and a failed delete
                // is ignored.
                File.Delete(backupPath);
            }
            catch
            {
            }
            backupPath = FilePath.ConstructFilePath(backupPath);

            Guid docTypeId;
            // Any coding time other than PostCapture uses the QCard's doc type. PostCapture uses
            // the job's doc type for folder input; otherwise it uses the QCard's if set and falls
            // back to the job's. Example: a non-folder PostCapture job whose QCard has no doc type
            // takes CaptureJob.DocTypeId.
            if (qcard.CodingTimeEnum != QCardCodingTime.PostCapture)
            {
                docTypeId = qcard.DocTypeId.Value;
            }
            else if (_jobProcessor.CaptureJob.InputSourceEnum == CaptureInputSource.Folder)
            {
                docTypeId = _jobProcessor.CaptureJob.DocTypeId.Value;
            }
            else
            {
                if (qcard.DocTypeId != null)
                {
                    docTypeId = qcard.DocTypeId.Value;
                }
                else
                {
                    docTypeId = _jobProcessor.CaptureJob.DocTypeId.Value;
                }
            }

            Dictionary<Guid, string> dFields = DeterminePreZonalDocumentFields(docTypeId, qcard, emailFields);

            // Set when zonal recognition fails for a stop-on-fail QCard. The document is then
            // redirected to a coding queue, and the QCard's user is notified once the destination
            // is known.
            bool wrackedByDocViewer = false;
            if (qcard.ActionEnum == QCardAction.Create) 
            {
                // True for every coding time except PostCapture and Versatile. It is passed to
                // PerformZonalRecognition and also decides whether a failed result redirects the
                // document.
                bool stopZonalProcessingOnFail = qcard.CodingTimeEnum.Value != QCardCodingTime.PostCapture && qcard.CodingTimeEnum.Value != QCardCodingTime.Versatile;
                RecognitionZoneCollection results = PerformZonalRecognition(docTypeId, documentPages, dFields, stopZonalProcessingOnFail); 
                // Any recognition result forces the external lookup below to run, even when the
                // QCard asked to skip it. The job-level DisableXmlOdbcLookup setting can still
                // turn it off.
                if(results.Count > 0)
                {
                    qcard.SkipOdbcLookup = false;
                }
                RemoveZonalPages(tmpPdfFilePath, results, ((CaptureJobSinglePageImageItem)documentPages[0]).UpToCaptureJobInputItemByCaptureJobInputItemId.Name);

                // On a failed result the QCard object is switched to Versatile with no queue type.
                // GetDestinationFilePath then picks the per-user post-scan queue path, and the
                // Create branch takes the Versatile case instead of storing the document directly.
                if (stopZonalProcessingOnFail && !results.AllResultsValid)
                {
                    qcard.CodingTimeEnum = QCardCodingTime.Versatile;
                    qcard.QueueTypeEnum = QCardQueueType.None;
                    wrackedByDocViewer = true;
                }
            }

            if (qcard.ActionEnum == QCardAction.Create)
            {
                try
                {
                    // Preform ODBC Lookup, return dictionary of ODBC lookup values.
                    if (!qcard.SkipOdbcLookup.Value && !_jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value)
                    {
                        DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
                        lookups.LoadNonWorkflowByDocTypeId(docTypeId, true);
                        dFields = lookups.PerformLookupsNoLineItems(dFields, false, false, true)[0];
                    }
                }
                catch (Exception ex)
                {
                    // Any lookup exception parks the temp PDF in the invalid-field-lookup folder
                    // under the first page's input item name and deletes the pages. It then
                    // returns before the transaction, temp-file cleanup and coding-operator log
                    // entry below. A failure while parking the file is only logged.
                    SafeLogException(ex, "External (ODBC) field lookup failed; the QCard document was routed to InvalidFieldLookup.");
                    try
                    {
                        // Failed only because of an ODBC problem (server down, bad query). Once the
                        // cause is fixed it can be retried.
                        string invalidFieldLookupFilePath = Path.Combine(_jobProcessor.UnprocessableFolderInvalidFieldLookup, ((CaptureJobSinglePageImageItem)documentPages[0]).UpToCaptureJobInputItemByCaptureJobInputItemId.Name);
                        invalidFieldLookupFilePath = FilePath.ConstructFilePath(invalidFieldLookupFilePath);
                        File.Copy(tmpPdfFilePath, invalidFieldLookupFilePath);

                        documentPages.MarkAllAsDeleted();
                        documentPages.Save();

                        UnprocessedFileMessenger.SendMessage(UnprocessedType.InvalidFieldLookup, invalidFieldLookupFilePath, ex.Message);
                    }
                    catch (Exception moveEx)
                    {
                        SafeLogException(moveEx, "Failed to move a QCard document to InvalidFieldLookup after an external-lookup failure.");
                    }

                    return;
                }
                // Add default values for fields that do not have a value yet.
                DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists(docTypeId, dFields, false);
            }

            // Retrieve the destination path for the document. This path will be determined based
            // upon the DocTypeFolderBuildItems and DocTypeFileBuildItems.
            Dictionary<Guid, FieldSelectionValue> qCardSelections = GetMatchingQCardSelections(qcard, docTypeId, dFields);
            DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker;
            string documentPath = GetDestinationFilePath(docTypeId, qcard, dFields, out folderTracker);
            // documentName and documentDirectory are split off here because the OcrOnly and
            // PreCapture branches rebuild documentPath from them through ConstructFilePath.
            string documentName = Path.GetFileName(documentPath);
            string documentDirectory = FilePath.GetDirectory(documentPath);
            
            if(wrackedByDocViewer)
            {
                ZonalRecognitionMessenger messenger = new ZonalRecognitionMessenger();
                // Only the destination's file name is sent, which after the switch to Versatile
                // lies in the user's post-scan queue folder.
                messenger.SendMessage(qcard.UserId.Value, Path.GetFileName(documentPath));//send message here
            }

            Dictionary<Guid, Guid> approvalProcessUserGroups = new Dictionary<Guid, Guid>();
            // approvalProcessUserGroups is filled as an out value alongside the approval
            // processes. The Versatile and PreCapture branches and the workflow commands use both
            // dictionaries.
            Dictionary<Guid, Guid> docTypeApprovalProcesses = Document.XmlToApprovalProcesses(qcard.ApprovalProcessesXml, out approvalProcessUserGroups);

            LogHelper.Log("QCard Action = " + qcard.ActionEnum.ToString(), TraceEventType.Verbose, "Capture Service");

            // success becomes true only after every step and dts.Complete() have run. Any
            // exception leaves it false, so the finally block undoes file changes.
            bool success = false;
            try
            {
                using (DatabaseTransactionScope dts = new DatabaseTransactionScope())
                {
                    // A break inside a case leaves only this switch. Checked-out, non-PDF,
                    // merge-failure and replace-failure paths therefore still reach page deletion,
                    // descriptor handling and dts.Complete(), and their copy in the unprocessable
                    // folder is the only output left.
                    switch (qcard.ActionEnum)
                    {
                        // The document may have been locked at the time that QCard was chosen and no other
                        // transaction could have taken place. However there are times such as email capture
                        // and API that another action could have taken place during the time of the coding
                        // operator. Check if the document has been checked out. If checked out by somebody
                        // else, send to the unprocessable folder. The captured pages are added to the end
                        // of the existing document, or to its beginning for CheckInIgnoreOK.
                        case QCardAction.Append:
                        case QCardAction.Prepend:
                        {
                            DocumentCheckedOut documentCheckedOut = new DocumentCheckedOut();
                            // Only a checkout by a different user blocks the check-in. A document
                            // checked out by the QCard's own user, or not checked out at all,
                            // continues.
                            if( documentCheckedOut.LoadCustom(qcard.DocumentId.Value))
                            {
                                // Do not check in the document if the document is being checked out by someone else.
                                if( documentCheckedOut.UserId != qcard.UserId.Value )
                                {
                                    string unprocessableFilePath = Path.Combine(_jobProcessor.UnprocessableFolderBase, Path.GetFileName(documentPath));
                                    unprocessableFilePath = Path.ChangeExtension(unprocessableFilePath, ".pdf");
                                    unprocessableFilePath = FilePath.ConstructFilePath(unprocessableFilePath);
                                    File.Copy(tmpPdfFilePath, unprocessableFilePath, true);

                                    UnprocessedFileMessenger.SendMessage(UnprocessedType.CheckedOut, unprocessableFilePath, null);
                                    break;
                                }
                            }

                            // Pages can only be added to a PDF document.
                            if (String.Compare(Path.GetExtension(documentName), ".pdf", true) != 0)
                            {
                                string notPdfFilePath = Path.Combine(_jobProcessor.UnprocessableFolderBase, Path.GetFileName(documentPath));
                                notPdfFilePath = Path.ChangeExtension(notPdfFilePath, ".pdf");
                                notPdfFilePath = FilePath.ConstructFilePath(notPdfFilePath);
                                File.Copy(tmpPdfFilePath, notPdfFilePath, true);

                                UnprocessedFileMessenger.SendMessage(UnprocessedType.NotPDF, notPdfFilePath, null);
                            }
                            else
                            {
                                Document postScanDocument = new Document();
                                if( postScanDocument.LoadByPrimaryKey(qcard.DocumentId.Value))
                                {
                                    string existingDocumentPath = postScanDocument.CurrentVersionMajor.GetDocPath();
                                    string existingThumbnailPath = postScanDocument.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;
                                    // The merge is written to a system temp file, which is copied
                                    // to the new version's path and then deleted.
                                    string mergedPdfFilePath = Path.GetTempFileName();
                                    bool insertAtBeginningOfDoc = qcard.ActionEnum == QCardAction.Prepend;

                                    // Merge the captured pages into the existing document.
                                    try
                                    {
                                        PDFDocument existingPdf = null;
                                        try
                                        {
                                            existingPdf = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(existingDocumentPath);
                                            using (PDFDocument capturedPdf = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(tmpPdfFilePath))
                                            {
                                                existingPdf.SerialNumber = Pdf4NetSerialNumber;
                                                AddPagesToPdf(existingPdf, capturedPdf, insertAtBeginningOfDoc);
                                                // PDF/A conversion is given existingPdf to dispose,
                                                // so the variable is cleared to stop the finally
                                                // block from disposing it again.
                                                if (_jobProcessor.GeneratePDFA)
                                                {
                                                    Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfGeneration.ConvertToPdfA_1b_DisposingInputPDF(existingPdf, mergedPdfFilePath);
                                                    existingPdf = null;
                                                }
                                                else
                                                {
                                                    existingPdf.Save(mergedPdfFilePath);
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            if (existingPdf != null)
                                            {
                                                existingPdf.Dispose();
                                            }
                                        }
                                    }
                                    catch (Exception mergeEx)
                                    {
                                        LogHelper.Log(mergeEx, TraceEventType.Error, "Capture Service");
                                        string message = existingDocumentPath + " and " + tmpPdfFilePath + " were unable to be merged into " + mergedPdfFilePath;
                                        LogHelper.Log(message, TraceEventType.Error, "Capture Service");
                                        _jobProcessor.WriteEvent(message, EventLogEntryType.Error);

                                        // The captured pages are copied to the unprocessable
                                        // folder as append_ plus the existing file name with .pdf.
                                        // A General message is sent even if that copy failed.
                                        string appendFilePath = Path.Combine(_jobProcessor.UnprocessableFolderBase, "append_" + Path.GetFileName(existingDocumentPath));
                                        appendFilePath = Path.ChangeExtension(appendFilePath, ".pdf");
                                        appendFilePath = FilePath.ConstructFilePath(appendFilePath);
                                        try
                                        {
                                            File.Copy(tmpPdfFilePath, appendFilePath, true);
                                        }
                                        catch (Exception copyEx)
                                        {
                                            LogHelper.Log(copyEx, TraceEventType.Error, "Capture Service");
                                        }
                                        UnprocessedFileMessenger.SendMessage(UnprocessedType.General, appendFilePath, null);
                                        break;
                                    }

                                    // Actually check in the document which will insert a new document version.
                                    postScanDocument.AddVersionMajor(qcard.UpToUserByUserId.DomainUserName, DocumentVersion.ActionEnum.CheckIn);
                                    ApplyQCardFieldValues(qcard, postScanDocument);

                                    // The new version's path comes from the version just added.
                                    // The merged file overwrites anything already at that path.
                                    string newDocumentName = postScanDocument.CurrentVersionMajor.GetDocPath();
                                    File.Copy(mergedPdfFilePath, newDocumentName, true);
                                    File.Delete(mergedPdfFilePath);

                                    // Size and page count are taken from the merged document.
                                    if (File.Exists(newDocumentName))
                                    {
                                        // For example, appending a 3-page capture to a 10-page
                                        // document records 13 pages and the merged file's size,
                                        // not the capture's.
                                        FileInfo newFileInfo = new FileInfo(newDocumentName);
                                        tmpFileSize = newFileInfo.Length;

                                        try
                                        {
                                            LogHelper.Log("Attemping to read pages from " + newDocumentName, TraceEventType.Verbose, "PDF");
                                            using (tmpDocument = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(newDocumentName))
                                            {
                                                if (tmpDocument != null)
                                                {
                                                    try
                                                    {
                                                        pageCount = tmpDocument.Pages.Count;
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            LogHelper.Log("Failed to read pages from " + newDocumentName, TraceEventType.Verbose, "PDF");
                                            if (tmpDocument != null)
                                            {
                                                tmpDocument.Dispose();
                                            }
                                            pageCount = 1;
                                        }
                                    }

                                    // Check for form processing.
                                    if (postScanDocument.CurrentVersionMajor.IsCaptureForm.Value)
                                    {   
                                        // Add form fields.
                                        try
                                        {
                                            using (PDFDocument tmpDocument1 = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(newDocumentName))
                                            {
                                                tmpDocument1.SerialNumber = Pdf4NetSerialNumber;
                                                Dictionary<string, string> formFields = DocTypeCaptureForm.GetFormFields(tmpDocument1, postScanDocument.DocTypeId.Value, postScanDocument.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                                                DocTypeFieldCollection nlffields = new DocTypeFieldCollection();
                                                nlffields.LoadByDocTypeIdAndFieldType(postScanDocument.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
                                                Dictionary<Guid, string> fieldValues = postScanDocument.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
                                                foreach (KeyValuePair<string, string> kvp in formFields)
                                                {
                                                    DocTypeField field = nlffields.FirstOrDefault(x=>string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
                                                    if (field != null)
                                                    {
                                                        fieldValues[field.Id.Value] = kvp.Value;
                                                    }
                                                }
                                                postScanDocument.SetFieldsAndValues(fieldValues);
                                                postScanDocument.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFields);
                                                postScanDocument.CurrentVersionMajor.DocumentVersionForm.Save();
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // The version row is saved with the size and page count
                                    // measured above before the document's modified time is
                                    // updated.
                                    postScanDocument.CurrentVersionMajor.DocumentVersionFile.FileSize = tmpFileSize;
                                    postScanDocument.CurrentVersionMajor.PagesCaptured = pageCount;
                                    postScanDocument.CurrentVersionMajor.Save();

                                    postScanDocument.ModifiedUtc = DateTime.UtcNow;
                                    postScanDocument.Save();

                                    UpdateCatalog(postScanDocument.CurrentVersionMajor.Id.Value);

                                    // The first page only changes when pages were inserted at the beginning.
                                    if (insertAtBeginningOfDoc)
                                    {
                                        postScanDocument.CreateThumbnail(newDocumentName);
                                    }
                                    else
                                    {
                                        postScanDocument.CopyThumbnail(existingThumbnailPath);
                                    }
                                    Document.CopyToDocumentSecondary(newDocumentName, postScanDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, postScanDocument.CurrentVersionMajor.DocumentVersionFile.BaseName, postScanDocument.Id.Value);
                                }
                            }
                            break;
                        }

                        // Replace the content of the existing document with the captured document, keeping the
                        // existing document information.
                        case QCardAction.Replace:
                        {
                            // Only a PDF destination gets its metadata carried over. The existing
                            // file's author, creator, keywords, subject, title and custom
                            // properties are copied onto the captured PDF, which is saved back
                            // over the temp file with a one-column layout.
                            if (String.Compare(Path.GetExtension(documentPath), ".pdf", true) == 0)
                            {
                                PDFDocument existingPdf = null;
                                PDFDocument capturedPdf = null;
                                try
                                {
                                    existingPdf = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(documentPath);
                                    existingPdf.SerialNumber = Pdf4NetSerialNumber;
                                    PDFDocumentInformation documentInformation = existingPdf.DocumentInformation;
                                    // The existing PDF is disposed right after its information
                                    // block is read, before the captured file is opened and
                                    // rewritten.
                                    existingPdf.Dispose();
                                    existingPdf = null;

                                    capturedPdf = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(tmpPdfFilePath);
                                    capturedPdf.SerialNumber = Pdf4NetSerialNumber;
                                    capturedPdf.PageLayout = PDFPageLayout.OneColumn;
                                    // If the existing PDF has no information block, the captured
                                    // PDF gets a new empty one instead of keeping its own.
                                    if (documentInformation == null)
                                    {
                                        capturedPdf.DocumentInformation = new PDFDocumentInformation();
                                    }
                                    else
                                    {
                                        capturedPdf.DocumentInformation.Author = documentInformation.Author;
                                        capturedPdf.DocumentInformation.Creator = documentInformation.Creator;
                                        capturedPdf.DocumentInformation.Keywords = documentInformation.Keywords;
                                        capturedPdf.DocumentInformation.Subject = documentInformation.Subject;
                                        capturedPdf.DocumentInformation.Title = documentInformation.Title;
                                        if (documentInformation.CustomProperties != null)
                                        {
                                            foreach (string propertyName in documentInformation.CustomProperties.Properties)
                                            {
                                                string propertyValue = documentInformation.CustomProperties[propertyName];
                                                capturedPdf.DocumentInformation.CustomProperties[propertyName] = propertyValue;
                                            }
                                        }
                                    }

                                    if (_jobProcessor.GeneratePDFA)
                                    {
                                        Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfGeneration.ConvertToPdfA_1b_DisposingInputPDF(capturedPdf, tmpPdfFilePath);
                                        capturedPdf = null;
                                    }
                                    else
                                    {
                                        capturedPdf.Save(tmpPdfFilePath);
                                        capturedPdf.Dispose();
                                        capturedPdf = null;
                                    }
                                }
                                catch (Exception replaceEx)
                                {
                                    // On failure the capture goes to the unprocessable folder as
                                    // replace_ plus the existing file name with .pdf. The break
                                    // then skips the checkout test and the new version, though
                                    // pages are still deleted after the switch.
                                    LogHelper.Log(replaceEx, TraceEventType.Error, "Capture Service");
                                    string message = documentPath + " was unable to be replaced.";
                                    LogHelper.Log(message, TraceEventType.Error, "Capture Service");
                                    _jobProcessor.WriteEvent(message, EventLogEntryType.Error);

                                    string replaceFilePath = Path.Combine(_jobProcessor.UnprocessableFolderBase, "replace_" + Path.GetFileName(documentPath));
                                    replaceFilePath = Path.ChangeExtension(replaceFilePath, ".pdf");
                                    replaceFilePath = FilePath.ConstructFilePath(replaceFilePath);
                                    try
                                    {
                                        File.Copy(tmpPdfFilePath, replaceFilePath, true);
                                    }
                                    catch (Exception copyEx)
                                    {
                                        LogHelper.Log(copyEx, TraceEventType.Error, "Capture Service");
                                    }
                                    UnprocessedFileMessenger.SendMessage(UnprocessedType.General, replaceFilePath, null);
                                    break;
                                }
                                finally
                                {
                                    if (existingPdf != null)
                                    {
                                        existingPdf.Dispose();
                                    }
                                    if (capturedPdf != null)
                                    {
                                        capturedPdf.Dispose();
                                    }
                                }
                            }

                            // The checkout test runs after the temp file has been rewritten with
                            // the existing metadata, and that rewrite touches only the temp file.
                            DocumentCheckedOut documentCheckedOut = new DocumentCheckedOut();
                            if( documentCheckedOut.LoadCustom(qcard.DocumentId.Value))
                            {
                                // Do not check in the document if the document is being checked out by someone else.
                                if( documentCheckedOut.UserId != qcard.UserId.Value )
                                {
                                    string unprocessableFilePath = Path.Combine(_jobProcessor.UnprocessableFolderBase, Path.GetFileName(documentPath));
                                    unprocessableFilePath = Path.ChangeExtension(unprocessableFilePath, ".pdf");
                                    unprocessableFilePath = FilePath.ConstructFilePath(unprocessableFilePath);
                                    File.Copy(tmpPdfFilePath, unprocessableFilePath, true);

                                    UnprocessedFileMessenger.SendMessage(UnprocessedType.CheckedOut, unprocessableFilePath, null);
                                    break;
                                }
                            }

                            Document redactedDocument = new Document();
                            if( redactedDocument.LoadByPrimaryKey(qcard.DocumentId.Value))
                            {

                                // Actually check in the document which will insert a new document version.
                                redactedDocument.AddVersionMajor(qcard.UpToUserByUserId.DomainUserName, DocumentVersion.ActionEnum.Replace);
                                ApplyQCardFieldValues(qcard, redactedDocument);

                                // The new version's file is forced to .pdf, so a non-PDF document
                                // becomes a PDF version. Size and page count still come from the
                                // measurements taken before the temp file was rewritten.
                                string newDocumentName = redactedDocument.CurrentVersionMajor.ChangeExtension(".pdf");
                                File.Copy(tmpPdfFilePath, newDocumentName, true);

                                // Check for form processing.
                                if (redactedDocument.CurrentVersionMajor.IsCaptureForm.Value)
                                {   
                                    // Add form fields.
                                    try
                                    {
                                        using (PDFDocument tmpDocument1 = Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(newDocumentName))
                                        {
                                            tmpDocument1.SerialNumber = Pdf4NetSerialNumber;
                                            Dictionary<string, string> formFields = DocTypeCaptureForm.GetFormFields(tmpDocument1, redactedDocument.DocTypeId.Value, redactedDocument.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                                            DocTypeFieldCollection nlffields = new DocTypeFieldCollection();
                                            nlffields.LoadByDocTypeIdAndFieldType(redactedDocument.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
                                            Dictionary<Guid, string> fieldValues = redactedDocument.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
                                            foreach (KeyValuePair<string, string> kvp in formFields)
                                            {
                                                DocTypeField field = nlffields.FirstOrDefault(x=>string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
                                                if (field != null)
                                                {
                                                    fieldValues[field.Id.Value] = kvp.Value;
                                                }
                                            }
                                            redactedDocument.SetFieldsAndValues(fieldValues);
                                            redactedDocument.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFields);
                                            redactedDocument.CurrentVersionMajor.DocumentVersionForm.Save();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                redactedDocument.CurrentVersionMajor.DocumentVersionFile.FileSize = tmpFileSize;
                                redactedDocument.CurrentVersionMajor.PagesCaptured = pageCount;
                                redactedDocument.CurrentVersionMajor.Save();

                                redactedDocument.ModifiedUtc = DateTime.UtcNow;
                                redactedDocument.Save();

                                UpdateCatalog(redactedDocument.CurrentVersionMajor.Id.Value);

                                // The thumbnail is always rebuilt here because the whole content
                                // changed, unlike the append case.
                                redactedDocument.CreateThumbnail(newDocumentName);
                                Document.CopyToDocumentSecondary(newDocumentName, redactedDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, redactedDocument.CurrentVersionMajor.DocumentVersionFile.BaseName, redactedDocument.Id.Value);
                            }
                            break;
                        }

                        // Store the captured document as a new PDF version of the existing document.
                        case QCardAction.MakeSearchablePdf:
                            // This action runs in its own nested transaction scope, completed only
                            // when the block finishes without an exception. A missing DocumentId,
                            // or a document that fails to load, skips the work but still completes
                            // the scope.
                            DatabaseTransactionScope cinewdts = new DatabaseTransactionScope();

                            try
                            {
                                Document convertedDocument = new Document();
                                if( qcard.DocumentId != null )
                                {
                                    if( convertedDocument.LoadByPrimaryKey(qcard.DocumentId.Value))
                                    {
                                        convertedDocument.AddVersionMajor(qcard.UpToUserByUserId.DomainUserName, DocumentVersion.ActionEnum.MakeSearchable);

                                        string extension = ".pdf";
                                        string convertedDocumentName = convertedDocument.CurrentVersionMajor.GetDocPath();
                                        // This comparison is case-sensitive, so a current path
                                        // ending .PDF also goes through ChangeExtension.
                                        if (Path.GetExtension(convertedDocumentName) != extension)
                                        {
                                            convertedDocumentName = convertedDocument.CurrentVersionMajor.ChangeExtension(extension);
                                        }

                                        convertedDocument.CurrentVersionMajor.DocumentVersionFile.FileSize = tmpFileSize;
                                        convertedDocument.CurrentVersionMajor.PagesCaptured = pageCount;
                                        convertedDocument.CurrentVersionMajor.Save();

                                        convertedDocument.ModifiedUtc = DateTime.UtcNow;
                                        convertedDocument.CurrentVersionMajor.Save();
                                        convertedDocument.Save();

                                        Dictionary<string, string> fieldsAndValuesByName = convertedDocument.GetFieldNamesAndValues(DocTypeFieldLineItemType.Both, null);
                                        // Current field names and values are stamped into the temp
                                        // PDF before it is copied to the new version path. The
                                        // path computed by GetDestinationFilePath is used here
                                        // only for the log entry.
                                        FieldDoc.SetDocTypeFieldNamesAndValues(fieldsAndValuesByName, tmpPdfFilePath, _jobProcessor.GeneratePDFA);
                                        File.Copy(tmpPdfFilePath, convertedDocumentName, true);

                                        UpdateCatalog(convertedDocument.CurrentVersionMajor.Id.Value);

                                        convertedDocument.CreateThumbnail(convertedDocumentName);
                                        Document.CopyToDocumentSecondary(convertedDocumentName, convertedDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, convertedDocument.CurrentVersionMajor.DocumentVersionFile.BaseName, convertedDocument.Id.Value);
                                    }
                                }

                                cinewdts.Complete();
                            }
                            finally
                            {
                                if (cinewdts != null)
                                {
                                    cinewdts.Dispose();
                                    cinewdts = null;
                                }
                            }
                            break;
                            
                        // Rebuild the stored search text of the current version from the captured document.
                        case QCardAction.MakeSearchableAsIsStoreOcr:
                            // This action keeps the current version and its file. Only the stored
                            // full text is rebuilt, by running the captured PDF and the
                            // tab-delimited field values through a dtSearch file converter.
                            DatabaseTransactionScope cinrewdts = new DatabaseTransactionScope();

                            try
                            {
                                Document restampedDocument = new Document();
                                if( qcard.DocumentId != null )
                                {
                                    if( restampedDocument.LoadByPrimaryKey(qcard.DocumentId.Value))
                                    {
                                        String fieldsAndValuesTabDelimited = restampedDocument.GetFieldsAndValuesTabDelimitedForDtSearch(qcard.DocTypeId.Value);
                                        // The version id is taken before conversion, so
                                        // CompleteStoredOcr can refuse to write if a new version
                                        // appeared meanwhile. Its exception propagates out of
                                        // FinishPdfDocument, and the failure handling in the
                                        // finally block has no case for this action.
                                        Guid docVersionId = restampedDocument.CurrentVersionMajor.Id.Value;

                                        SearchEngine.Engine restampEngine = new SearchEngine.Engine();
                                        FileConverter restampConverter = restampEngine.GetFileConverter(tmpPdfFilePath, fieldsAndValuesTabDelimited);

                                        restampConverter.Execute();

                                        string restampOutputString = restampConverter.OutputString;
                                        // Path information for the temp file is removed from the
                                        // converter output, using the catalog of the QCard's doc
                                        // type, before the text is stored.
                                        restampOutputString = restampEngine.RemoveServerPathInfoFromFileConverterOutput(qcard.UpToDocTypeByDocTypeId.CatalogId.Value, restampOutputString, tmpPdfFilePath, true);

                                        CompleteStoredOcr(restampedDocument.Id.Value, docVersionId, restampOutputString, DateTime.UtcNow);
                                    }
                                }

                                cinrewdts.Complete();
                            }
                            finally
                            {
                                if (cinrewdts != null)
                                {
                                    cinrewdts.Dispose();
                                    cinrewdts = null;
                                }
                            }
                            break;

                        case QCardAction.Create:
                        default:
                            // New documents branch on coding time. OcrOnly and PreCapture create
                            // the catalog document directly, while PostCapture and Versatile add
                            // it to a post-scan coding queue.
                            LogHelper.Log("QCard Coding Time = " + qcard.CodingTimeEnum.Value.ToString(), TraceEventType.Verbose, "Capture Service");
                            switch (qcard.CodingTimeEnum.Value)
                            {
                                // OcrOnly differs from PreCapture in that it sets no approval
                                // processes on the document and stamps no field values into the
                                // PDF. It still passes the approval data to the workflow command.
                                case QCardCodingTime.OcrOnly:
                                    // Store captured document into database, do not put in post scan queue.
                                    using( DatabaseTransactionScope bsdbts = new DatabaseTransactionScope() )
                                    {
                                        // Calculate all relavent details of the temporary file that will contain the PDF, then copy the file
                                        // into the newly created document path. Returned path is sanitized file path, so use it.
                                        documentPath = FilePath.ConstructFilePath(Path.Combine(documentDirectory, documentName),  qcard.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1);

                                        // Create document and version.
                                        Document document = Document.AddDocToCatalog(qcard.ReservedDocumentId, qcard.DocTypeId.Value, documentName, documentPath, false, qcard.UpToUserByUserId, folderTracker);

                                        // Write all fields that were not captured from coding operator. Include empty fields in the event that
                                        // the added document version becomes the default document version. The zero to null in field value dictionary signifies
                                        // that the field value was left blank by the coding operator.
                                        DocTypeFieldCollection.AddPlaceholdersForNonCaptureFields(ref dFields, document.DocTypeId.Value);
                                        // need both the user entered data (dFields) and what was sent by the QCard (qcard fields xml) to create the snapshot of approved selection values.
                                        // Because user data can potentially be different than what was sent on the qcard.
                                        foreach ( var dField in dFields )
                                        {
                                            // Fields that still match a QCard selection store the
                                            // snapshot instead of the raw text, including the
                                            // placeholders just added.
                                            SetQCardFieldData(document, dField.Key, dField.Value, qCardSelections);
                                        }
                                        Dictionary<string, string> newFieldsAndValuesByName = Document.ConvertFieldsByIdToName(dFields);
                                        // Add in the document type which is also needed to create the destination file path.
                                        if (!newFieldsAndValuesByName.ContainsKey("Document Type"))
                                        {
                                            newFieldsAndValuesByName.Add("Document Type", document.UpToDocTypeByDocTypeId.Name);
                                        }

                                        // The version's key/value XML combines the by-name field
                                        // values with the document's selection values.
                                        document.CurrentVersionMajor.XmlKeyValuePairs = FieldSelectionXml.AddByName(Document.FieldsByNameToXml(newFieldsAndValuesByName), document.GetFieldSelectionValuesByName());
                                        document.CurrentVersionMajor.NewVersionFile.FileSize = tmpFileSize;
                                        document.CurrentVersionMajor.PagesCaptured = pageCount;
                                        document.Save();

                                        UpdateCatalog(document.CurrentVersionMajor.Id.Value);

                                        // Move file to proper location and generate thumbnail.
                                        File.Copy(tmpPdfFilePath, documentPath, true);
                                        document.CreateThumbnail(documentPath);
                                        Document.CopyToDocumentSecondary(documentPath, document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, document.CurrentVersionMajor.DocumentVersionFile.BaseName, document.Id.Value);

                                        // Workflow is skipped when either the job disables XML
                                        // workflow processing or the QCard asks to skip it.
                                        WorkflowTrigger.CreateContentCaptureServiceCommand(document.Id.Value, document.UpToDocTypeByDocTypeId.CatalogId, document.DocTypeId, qcard.CaptureSourceEnum, documentName, dFields, docTypeApprovalProcesses, approvalProcessUserGroups, qcard.UserId, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value || qcard.SkipWorkflowProcessing.Value, _jobProcessor.Edition);
                                        bsdbts.Complete();
                                    }
                                    break;
                                // Store document in post scan queue.
                                case QCardCodingTime.PostCapture:
                                    using( DatabaseTransactionScope lcdbts = new DatabaseTransactionScope() )
                                    {
                                        // PostCapture queues under docTypeId, the resolved type
                                        // that may come from the job. The arrival command gets
                                        // empty approval dictionaries. The file is copied to
                                        // documentPath as computed, without the ConstructFilePath
                                        // step the direct branches apply.
                                        PostScanDocument postScanDocument = PostScanDocument.AddDocToPostScanQueue(qcard.ReservedDocumentId, docTypeId, qcard.QueueTypeEnum.Value, qcard.UserId.Value, qcard.UserId.Value, qcard.UpToUserByUserId.DomainUserName, documentPath, dFields, pageCount, qcard.CaptureSourceEnum, qCardSelections);
                                        postScanDocument.Save();
                                        File.Copy(tmpPdfFilePath, documentPath, true);
                                        postScanDocument.CreateThumbnail(documentPath);

                                        WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(postScanDocument.Id.Value, postScanDocument.UpToDocTypeByDocTypeId.CatalogId, postScanDocument.DocTypeId, qcard.CaptureSourceEnum, postScanDocument.DocumentPath, dFields, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), postScanDocument.UserId, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value || qcard.SkipWorkflowProcessing.Value, _jobProcessor.Edition);
                                        lcdbts.Complete();
                                    }
                                    break;
                                case QCardCodingTime.Versatile:
                                    using( DatabaseTransactionScope lcndbts = new DatabaseTransactionScope() )
                                    {
                                        // Versatile uses the QCard's own doc type rather than the
                                        // resolved docTypeId, and it attaches the QCard's approval
                                        // processes to the queued document.
                                        PostScanDocument postScanDocument = PostScanDocument.AddDocToPostScanQueue(qcard.ReservedDocumentId, qcard.DocTypeId.Value, qcard.QueueTypeEnum.Value, qcard.UserId.Value, qcard.UserId.Value, qcard.UpToUserByUserId.DomainUserName, documentPath, dFields, pageCount, qcard.CaptureSourceEnum, qCardSelections);
                                        // Each approval process is attached with the user group
                                        // parsed for the same key, or with null when none was
                                        // given.
                                        foreach(KeyValuePair<Guid, Guid> d in docTypeApprovalProcesses)
                                        {
                                            Guid? ugId = null;
                                            if (approvalProcessUserGroups.ContainsKey(d.Key))
                                            {
                                                ugId = approvalProcessUserGroups[d.Key];
                                            }
                                            postScanDocument.SetApprovalProcess(d.Key, d.Value, ugId);
                                        }
                                        postScanDocument.Save();

                                        // Unlike PostCapture, field values are stamped into the
                                        // temp PDF by name before it is copied to the queue path.
                                        FieldDoc.SetDocTypeFieldNamesAndValues(Document.ConvertFieldsByIdToName(dFields), tmpPdfFilePath, _jobProcessor.GeneratePDFA);
                                        File.Copy(tmpPdfFilePath, documentPath, true);
                                        postScanDocument.CreateThumbnail(documentPath);

                                        WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(postScanDocument.Id.Value, postScanDocument.UpToDocTypeByDocTypeId.CatalogId, postScanDocument.DocTypeId, qcard.CaptureSourceEnum, postScanDocument.DocumentPath, dFields, docTypeApprovalProcesses, approvalProcessUserGroups, postScanDocument.UserId, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value || qcard.SkipWorkflowProcessing.Value, _jobProcessor.Edition);
                                        lcndbts.Complete();
                                    }
                                    break;
                                case QCardCodingTime.PreCapture:
                                // Any coding time not listed above is handled the same way as
                                // PreCapture.
                                default:
                                    using( DatabaseTransactionScope lcfdbts = new DatabaseTransactionScope() )
                                    {
                                        // Calculate all relavent details of the temporary file that will contain the PDF, then copy the file
                                        // into the newly created document path. Returned path is sanitized file path, so use it.
                                        documentPath = FilePath.ConstructFilePath(Path.Combine(documentDirectory, documentName), qcard.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1);

                                        // Create document and version.
                                        Document document = Document.AddDocToCatalog(qcard.ReservedDocumentId, qcard.DocTypeId.Value, documentName, documentPath, false, qcard.UpToUserByUserId, folderTracker);

                                        // Write all fields that were not captured from coding operator. Include empty fields in the event that
                                        // the added document version becomes the default document version. The zero to null in field value dictionary signifies
                                        // that the field value was left blank by the coding operator.
                                        DocTypeFieldCollection.AddPlaceholdersForNonCaptureFields(ref dFields, document.DocTypeId.Value);
                                        // need both the user entered data (dFields) and what was sent by the QCard (qcard fields xml) to create the snapshot of approved selection values.
                                        // Because user data can potentially be different than what was sent on the qcard.
                                        foreach ( var dField in dFields )
                                        {
                                            SetQCardFieldData(document, dField.Key, dField.Value, qCardSelections);
                                        }
                                        Dictionary<string, string> newFieldsAndValuesByName = Document.ConvertFieldsByIdToName(dFields);
                                        // Add in the document type which is also needed to create the destination file path.
                                        if (!newFieldsAndValuesByName.ContainsKey("Document Type"))
                                        {
                                            newFieldsAndValuesByName.Add("Document Type", document.UpToDocTypeByDocTypeId.Name);
                                        }
                                        foreach(KeyValuePair<Guid, Guid> d in docTypeApprovalProcesses)
                                        {
                                            Guid? ugId = null;
                                            if (approvalProcessUserGroups.ContainsKey(d.Key))
                                            {
                                                ugId = approvalProcessUserGroups[d.Key];
                                            }
                                            document.SetApprovalProcess(d.Key, d.Value, ugId);
                                        }

                                        document.CurrentVersionMajor.XmlKeyValuePairs = FieldSelectionXml.AddByName(Document.FieldsByNameToXml(newFieldsAndValuesByName), document.GetFieldSelectionValuesByName());
                                        document.CurrentVersionMajor.NewVersionFile.FileSize = tmpFileSize;
                                        document.CurrentVersionMajor.PagesCaptured = pageCount;
                                        document.Save();

                                        UpdateCatalog(document.CurrentVersionMajor.Id.Value);

                                        // Move file to proper location and generate thumbnail.
                                        FieldDoc.SetDocTypeFieldNamesAndValues(newFieldsAndValuesByName, tmpPdfFilePath, _jobProcessor.GeneratePDFA);
                                        File.Copy(tmpPdfFilePath, documentPath, true);
                                        document.CreateThumbnail(documentPath);
                                        Document.CopyToDocumentSecondary(documentPath, document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, document.CurrentVersionMajor.DocumentVersionFile.BaseName, document.Id.Value);

                                        WorkflowTrigger.CreateContentCaptureServiceCommand(document.Id.Value, document.UpToDocTypeByDocTypeId.CatalogId, document.DocTypeId, qcard.CaptureSourceEnum, documentName, dFields, docTypeApprovalProcesses, approvalProcessUserGroups, qcard.UserId, _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value || qcard.SkipWorkflowProcessing.Value, _jobProcessor.Edition);
                                        lcfdbts.Complete();
                                    }
                                    break;
                            }
                            break;
                    }

                    // Clean up.
                    documentPages.MarkAllAsDeleted();
                    // Pages are removed from the queue for every action, including the break paths
                    // above, once the action's switch has finished.
                    documentPages.Save();

                    // A fixed page count of exactly 0 makes the descriptor single-use, so it is
                    // deleted. If the new top item is an invalid or Stop descriptor, it is deleted
                    // too. Null and positive counts take the else branch.
                    if ((_documentQCard.UpToQCardByQCardId.FixedPageCount != null) && (_documentQCard.UpToQCardByQCardId.FixedPageCount.Value == 0))
                    {
                        _documentQCard.MarkAsDeleted();
                        _documentQCard.Save();

                        CaptureJobSinglePageImageItem topItem = new CaptureJobSinglePageImageItem();
                        if( topItem.LoadTop(_jobProcessor.CaptureJob.Id.Value) )
                        {
                            if(topItem.QCardId != null )
                            {
                                if( topItem.UpToQCardByQCardId.ActionEnum == QCardAction.ValidActionInvalidQCard || 
                                    topItem.UpToQCardByQCardId.ActionEnum == QCardAction.Stop)
                                {
                                    topItem.MarkAsDeleted();
                                    topItem.Save();
                                }
                            }
                        }
                    }
                    else
                    {
                        // For null or positive counts the descriptor stays at the top while plain
                        // pages follow it, so the next pass of BuildDocuments builds another
                        // document from it. Once the following item carries a QCard, the
                        // descriptor is deleted, the counter resets, and a following invalid or
                        // Stop descriptor is removed. If nothing follows, the descriptor stays
                        // queued.
                        CaptureJobSinglePageImageItem secondItem = new CaptureJobSinglePageImageItem();
                        if (secondItem.LoadSecondItem(_jobProcessor.CaptureJob.Id.Value))
                        {
                            if (secondItem.QCardId != null)
                            {
                                _documentQCard.MarkAsDeleted();
                                _documentQCard.Save();
                                this._fixedPageCountDocumentNumber = null; //reset after all documents are built

                                if (secondItem.UpToQCardByQCardId.ActionEnum == QCardAction.ValidActionInvalidQCard ||
                                    secondItem.UpToQCardByQCardId.ActionEnum == QCardAction.Stop)
                                {
                                    secondItem.MarkAsDeleted();
                                    secondItem.Save();
                                }
                            }
                        }
                    }

                    dts.Complete();
                    success = true;
                }
            }
            finally
            {
                try
                {
                    if (!success)
                    {
                        // Append, Prepend and Replace copy a working-folder backup.pdf, if one
                        // exists, over documentPath. Create deletes documentPath for all four
                        // coding times. Other actions get no file undo, and errors here are
                        // swallowed so the original exception still propagates.
                        switch (qcard.ActionEnum)
                        {
                            case QCardAction.Append:
                            case QCardAction.Prepend:
                            case QCardAction.Replace:
                                if (File.Exists(backupPath))
                                {
                                    File.Copy(backupPath, documentPath, true);
                                }
                                break;
                            case QCardAction.Create:
                                switch (qcard.CodingTimeEnum.Value)
                                {
                                    case QCardCodingTime.PreCapture:
                                    case QCardCodingTime.PostCapture:
                                    case QCardCodingTime.Versatile:
                                    case QCardCodingTime.OcrOnly:
                                        File.Delete(documentPath);
                                        break;
                                }
                                break;
                        }
                    }
                }
                catch
                {
                }
            }

            try
            {
                // Temp and backup files are removed for every outcome that reaches this point,
                // including the break paths, and deletion errors are ignored.
                File.Delete(tmpPdfFilePath);
            }
            catch
            {
            }

            try
            {
                File.Delete(backupPath);
            }
            catch
            {
            }

            // Log coding operator action.
            LogEntry logEntryCO = new LogEntry();
            // The coding-operator log entry is written only when no exception escaped the
            // transaction, since an exception leaves the method through the finally block above.
            logEntryCO.AddNew();
            logEntryCO.UserId = qcard.UserId.Value;
            logEntryCO.DomainUserName = qcard.UpToUserByUserId.DomainUserName;
            logEntryCO.IPAddress = "CaptureService";
            logEntryCO.DocumentPath = documentPath;
            // Append and Prepend are logged as CheckIn and Replace as Replace. Every other action,
            // whatever its capture source, is logged as CaptureJobQCard.
            switch (qcard.ActionEnum)
            {
                case QCardAction.Append:
                case QCardAction.Prepend:
                    logEntryCO.Action = LogEntry.ActionType.CheckIn.ToString();
                    break;
                case QCardAction.Replace:
                    logEntryCO.Action = LogEntry.ActionType.Replace.ToString();
                    break;
                default:
                    switch (qcard.CaptureSourceEnum)
                    {
                        case WorkflowTrigger.TriggerType.CaptureSourceType.EmailImport:
                            logEntryCO.Action = LogEntry.CaptureActionType.CaptureJobQCard.ToString();
                            break;
                        case WorkflowTrigger.TriggerType.CaptureSourceType.FlatFile:
                            logEntryCO.Action = LogEntry.CaptureActionType.CaptureJobQCard.ToString();
                            break;
                        default:
                            logEntryCO.Action = LogEntry.CaptureActionType.CaptureJobQCard.ToString();
                            break;
                    }
                    break;
            }
            logEntryCO.CodingTimeEnum = qcard.CodingTimeEnum;
            if( _qCardIdForLogEntry != null )
            {
                logEntryCO.QCardId = _qCardIdForLogEntry;
            }
            try
            {
                // A failing log save is swallowed, so it cannot raise an error after the document
                // work has finished.
                logEntryCO.Save();
            }
            catch
            {
            }
        }
        //Function that adds the pages of pdfNew to pdfOriginal at a given index
        private void AddPagesToPdf(PDFDocument pdfOriginal, PDFDocument pdfNew, bool insertAtBeginningOfDoc)
        {
            if (insertAtBeginningOfDoc)//add pages to the beginning of the document and increment the index after every insert
            {
                // Inserting at 0, 1, 2 and so on keeps the captured order. Captured [c1, c2] into
                // existing [e1, e2] gives [c1, c2, e1, e2], while appending gives [e1, e2, c1,
                // c2].
                int index = 0;
                foreach (PDFPage page in pdfNew.Pages)
                {
                    pdfOriginal.Pages.Insert(index++, page);
                }
            }
            else
            {
                foreach (PDFPage page in pdfNew.Pages)
                {
                    pdfOriginal.Pages.Add(page);
                }
            }
        }

        private Dictionary<Guid, string> GrabFieldData(string XmlData, Guid docTypeId)
        {
            Dictionary<Guid, string> retVal = new Dictionary<Guid, string>();
            // Attempt to open the QCard field value data as IDs, else open it as names.
            try
            {
                // Any exception from id-keyed parsing triggers the by-name fallback, which
                // converts names to ids for the given doc type. A failure there propagates to the
                // caller.
                retVal = Document.XmlToFieldsById(XmlData);
            }
            catch
            {
                Dictionary<string, string> tmpData = Document.XmlToFieldsByName(XmlData);
                retVal = Document.ConvertFieldsByNameToId(docTypeId, tmpData);
            }

            return retVal;
        }

        /// <summary>
        /// Add non line item QCard field values to document fields
        /// </summary>
        private void ApplyQCardFieldValues(QCard qcard, Document doc)
        {
            // A null or empty FieldsXml leaves the document's fields and tracking untouched.
            // Values are applied as given on the QCard, without the dates, increments or email
            // values that DeterminePreZonalDocumentFields adds for new documents.
            if (!String.IsNullOrEmpty(qcard.FieldsXml))
            {  
                Dictionary<Guid, string> dFields = GrabFieldData(qcard.FieldsXml, doc.DocTypeId.Value);
                Dictionary<Guid, FieldSelectionValue> ex = GetMatchingQCardSelections(qcard, doc.DocTypeId.Value, dFields);

                foreach (KeyValuePair<Guid, string> kvp in dFields)
                {
                    SetQCardFieldData(doc, kvp.Key, kvp.Value, ex);
                }

                // After the update, the complete set of field values is stored on the version for
                // tracking.
                Dictionary<Guid, string> fieldValues = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
                Document.StoreFieldsInDocumentVersionForTracking(fieldValues, doc.UpToDocTypeByDocTypeId, doc);
            }
        }

        private static Dictionary<Guid, FieldSelectionValue> GetMatchingQCardSelections(QCard qcard, Guid docTypeId, IDictionary<Guid, string> effectiveValues)
        {
            // Starts from the QCard's selection snapshots for the doc type and drops any whose
            // field has no value or whose value differs from the projection. The comparison is
            // ordinal, so a Blue value keeps a Blue snapshot but blue drops it.
            Dictionary<Guid, FieldSelectionValue> selections = qcard.GetFieldSelectionSnapshots(docTypeId);
            // The keys are copied to a list first because entries are removed during the loop.
            foreach (Guid id in selections.Keys.ToList())
            {
                if (!effectiveValues.TryGetValue(id, out string raw)
                    || !String.Equals(raw, selections[id].Projection, StringComparison.Ordinal))
                {
                    selections.Remove(id);
                }
            }
            return selections;
        }

        private static void SetQCardFieldData(Document document, Guid id, string raw, IDictionary<Guid, FieldSelectionValue> selections)
        {
            // A matching snapshot replaces the raw value entirely. Fields without one get the raw
            // text.
            if (selections.TryGetValue(id, out FieldSelectionValue value))
            {
                document.SetFieldSelectionSnapshot(id, value);
                return;
            }

            document.SetFieldData(id, raw);
        }

        /// <summary>
        /// Writes the OCR text and its stored-text mark together, after proving that the expected
        /// current version is still current.
        /// </summary>
        internal static bool CompleteStoredOcr(Guid documentId, Guid expectedVersionId, string text, DateTime utcNow)
        {
            // Empty ids and non-UTC times are rejected before any database work. DateTime.UtcNow,
            // as passed by FinishPdfDocument, has Kind Utc and passes.
            if (documentId == Guid.Empty)
            {
                throw new ArgumentException("A document is required.", nameof(documentId));
            }
            if (expectedVersionId == Guid.Empty)
            {
                throw new ArgumentException("A document version is required.", nameof(expectedVersionId));
            }
            if (utcNow.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("A UTC time is required.", nameof(utcNow));
            }

            bool updated;
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                Document document = new Document();
                // A document that cannot be loaded for update completes the scope with nothing
                // written and returns false. FinishPdfDocument does not check the result.
                if (!document.LoadForPropertyUpdate(documentId))
                {
                    scope.Complete();
                    return false;
                }
                DocumentVersion version = document.CurrentVersionMajor;
                // The version check comes before any write, so a mismatch throws without touching
                // the text or the index flag.
                if (version.Id != expectedVersionId)
                {
                    throw new InvalidOperationException("The document version changed while OCR text was being prepared. Retry Make Searchable for the current document.");
                }

                // Null text is stored as an empty string. The version is marked so its full text
                // is used for indexing.
                version.DocumentVersionFile.DocumentVersionFullText.FullText = text ?? String.Empty;
                version.DocumentVersionFile.FullTextForIndex = true;
                version.Save();
                document.ModifiedUtc = utcNow;
                document.Save();

                // Queue the catalog update for the changed version.
                ServiceCommand command = new ServiceCommand();
                command.AddNew();
                // Unlike UpdateCatalog, this passes true as a third argument and uses the catalog
                // of the document's own doc type.
                command.SetCatalogCommandAddAndUpdateListedAtomic(
                    document.UpToDocTypeByDocTypeId.CatalogId.Value,
                    new System.Collections.Generic.List<Guid> { version.Id.Value },
                    true);
                command.Save();
                scope.Complete();
                updated = true;
            }
            return updated;
        }

        private void UpdateCatalog(Guid docVersionId)
        {
            // Queues a catalog add/update command for one version. The catalog comes from the
            // descriptor QCard's doc type rather than from the changed document, so it needs
            // _documentQCard to be set.
            ServiceCommand serviceCommand = new ServiceCommand();
            serviceCommand.AddNew();
            List<Guid> modifiedListed = new List<Guid>();
            modifiedListed.Add(docVersionId);
            serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(this._documentQCard.UpToQCardByQCardId.UpToDocTypeByDocTypeId.CatalogId.Value, modifiedListed);
            serviceCommand.Save();
        }

    }
}
