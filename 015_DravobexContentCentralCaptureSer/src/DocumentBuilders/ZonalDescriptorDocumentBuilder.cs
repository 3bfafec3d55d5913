/*
 * Splits a capture job's single-page images into PDF documents, starting each document at a page
 * carrying doc-break zonals and ending it at the next zonal page or, when none has arrived, at the
 * newest page once the job's end-of-document timeout has passed. BuildDocuments repeatedly takes
 * the top page with zonals, sends pages without zonals to the NoZonal unprocessable folder, and
 * hands each page range to the base class's BuildPdfDocument. FinishPdfDocument is this class's
 * override for a built temp PDF. It runs zonal recognition, fills automatic, looked-up and default
 * field values, and then either adds the PDF to the catalog or posts it to the coding queue. The
 * QCard fields are set per document in BuildDocuments and read back when FinishPdfDocument writes
 * its capture log entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using System.IO;
using O2S.Components.PDF4NET.Graphics;
using System.Security.Principal;
using System.Globalization;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders
{
    /// <summary>
    /// Builds zonal "descriptor" documents, in which the zonal pages bound a document and supply
    /// its field values.
    /// </summary>
    public class ZonalDescriptorDocumentBuilder : ImageDocumentBuilderBase
    {
        /// <summary>
        /// Doc-break page that opens the document being built. It is replaced on each pass of
        /// BuildDocuments.
        /// </summary>
        private CaptureJobSinglePageImageItem _firstPage;
        private CaptureJobInputItem _firstPageInputItem;
        /// <summary>
        /// QCard id and coding time taken from the doc-break page, kept so the log entry written in
        /// FinishPdfDocument can record them.
        /// </summary>
        private int? _qCardIdForLogEntry;
        private QCardCodingTime? _qCardCodingTimeForLogEntry;
        /// <summary>
        /// Idle window passed to HasDocumentEndTimeoutElapsed when no closing zonal page exists
        /// yet.
        /// </summary>
        private TimeSpan _noEodTimeout = TimeSpan.FromMinutes(5);

        public ZonalDescriptorDocumentBuilder(JobProcessor jobProcessor)
            : base(jobProcessor)
        {
        }

        /// <summary>
        /// Loops until no page with zonals remains, a pass builds nothing, or the job reports an
        /// abort.
        /// </summary>
        public override void BuildDocuments()
        {
            // Every document is assembled in the same temp.pdf in the working folder, so one
            // document must be finished before the next starts.
            string tmpPdfFilePath = Path.Combine(_jobProcessor.WorkingFolder, "temp.pdf");

            bool continueBuilding = true;

            // The condition fetches the next doc-break page before it checks continueBuilding. On
            // the pass after a round that built nothing, GetFirstValidDocBreakItem still runs, and
            // still moves any leading no-zonal pages to the unprocessable folder, before the loop
            // exits.
            while ((_firstPage = GetFirstValidDocBreakItem()) != null && continueBuilding == true)
            {
                _qCardIdForLogEntry = _firstPage.QCardId;
                if (_qCardIdForLogEntry != null)
                {
                    // Coding time is read through the QCard relation and is only assigned when the
                    // page has a QCard id.
                    _qCardCodingTimeForLogEntry = _firstPage.UpToQCardByQCardId.CodingTimeEnum;
                }
                _firstPageInputItem = _firstPage.UpToCaptureJobInputItemByCaptureJobInputItemId;
                // Fields captured with the input item (for example from an email) start the field
                // dictionary that zonal results are merged into later.
                Dictionary<Guid, string> emailFields = Document.XmlToFieldsById(_firstPageInputItem.EmailCaptureFieldsXml);

                CaptureJobSinglePageImageItemZonalCollection collectionPerImageZonal = this._firstPage.CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId;

                //
                //  Filter out zonals from doc break pages that are not zonals for getting date and new value fields, etc.
                //
                for (int i = collectionPerImageZonal.Count - 1; i >= 0; i--)
                {
                    // Walking from the end keeps the indexes still to be visited valid if
                    // detaching shrinks the collection.
                    CaptureJobSinglePageImageItemZonal psiZonal = collectionPerImageZonal[i];
                    DocTypeFieldRecognitionZone rz = psiZonal.UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId;

                    // A zone that no longer resolves, or that is not flagged to break on a new
                    // value, does not mark a document boundary, so it is dropped before the end
                    // page is searched for.
                    if (rz == null ||
                        rz.DocBreakOnZonalNewValue.GetValueOrDefault() == false)
                    {
                        collectionPerImageZonal.DetachEntity(collectionPerImageZonal[i]);
                    }
                }

                //
                //  To do the zonal "descriptor" doc type, we take a page that has zonals to get legit zonal
                //      field values and another item that will contain zero zonal values - the last page for
                //      the doc or a timeout based on no new activity in capture folder.  Then we basically build
                //      a multi-page document with the endpoints that are kept to determine descriptor field vlaues.
                //      We also try to remove any pages that contain zonals inside the document itself (since they are
                //      not actual data pages and have no place in the actual PDF).
                //  
                continueBuilding = false;  // set to true later in loop if we did anything

                // Pages between the two endpoints are loaded here and passed to BuildPdfDocument.
                CaptureJobSinglePageImageItemCollection pages = new CaptureJobSinglePageImageItemCollection();

                CaptureJobSinglePageImageItem zeroZonalItem = new CaptureJobSinglePageImageItem();
                // First choice for the end of the document is the next page whose zonals match the
                // remaining doc-break zonals.
                if (zeroZonalItem.LoadLastPageOfDocUsingZonal(this._jobProcessor.CaptureJob.Id.Value, collectionPerImageZonal))
                {
                    // Loads the inclusive range from the doc-break page to the closing zonal page.
                    // Only a successful load counts as progress and keeps the loop going.
                    if (pages.LoadBetween(this._firstPage.CaptureJobId.Value, (CaptureJobSinglePageImageItem)this._firstPage,
                        zeroZonalItem, 0, true, true))
                    {
                        this.BuildPdfDocument(pages, tmpPdfFilePath, emailFields);
                        continueBuilding = true;
                    }
                }
                else
                {
                    // With no closing zonal page, the newest page in the job becomes the end, but
                    // only after the input has been idle long enough.
                    CaptureJobSinglePageImageItem newestItem = new CaptureJobSinglePageImageItem();
                    if (newestItem.LoadLast(this._jobProcessor.CaptureJob.Id.Value))
                    {
                        // The input item stores its write time as raw ticks. new DateTime(ticks)
                        // rebuilds the value with an unspecified Kind, and it is compared against
                        // DateTime.UtcNow below.
                        DateTime lastWriteTimeUtc = new DateTime(newestItem.UpToCaptureJobInputItemByCaptureJobInputItemId.LastWriteTimeUtcTicks.Value);

                        // If the timeout has not elapsed, continueBuilding stays false and the
                        // outer loop stops, leaving these pages for a later run.
                        if (this._jobProcessor.CaptureJob.HasDocumentEndTimeoutElapsed(lastWriteTimeUtc, _noEodTimeout, DateTime.UtcNow))
                        {
                            if (pages.LoadBetween(this._firstPage.CaptureJobId.Value, (CaptureJobSinglePageImageItem)this._firstPage,
                                newestItem, 0, true, true))
                            {
                                this.BuildPdfDocument(pages, tmpPdfFilePath, emailFields);
                                continueBuilding = true;
                            }
                        }
                    }
                }
                // The abort check comes after the current document is finished, so a started
                // document is never left half-built by an abort.
                if (this._jobProcessor.CheckForAbort() == true)
                {
                    return;
                }

                _firstPage = new CaptureJobSinglePageImageItem();
            }
        }

        /// <summary>
        /// Returns the full path for the finished PDF. folderTracker is only set on the catalog
        /// route.
        /// </summary>
        private string GetDestinationFilePath(Dictionary<Guid, string> dFields, bool sendToCodingQueue, out DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            folderTracker = null;  //  will return for coding-bound docs

            DocType docType = new DocType();
            docType.LoadByPrimaryKey(this._jobProcessor.CaptureJob.DocTypeId.Value);

            // Base name follows the yyyy-MM-dd_HH-mm-ss pattern from the current clock. It has no
            // dot, so ChangeExtension below just appends ".pdf".
            string fileName = DateTime.Now.ToString("yyyy-MM-dd") + "_" + DateTime.Now.ToLocalTime().ToString("HH-mm-ss");

            if (sendToCodingQueue == false)
            {
                // Catalog route: the folder is built from the doc type's folder rules applied to
                // the field values, under the catalog's capture base destination path.
                string baseDestinationPath = DocTypeFolderBuildItemCollection.BuildFolderPath((Guid)docType.Id, dFields, docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath, null, true, out folderTracker);

                fileName = Path.ChangeExtension(fileName, ".pdf");
                // BuildFileName may replace the timestamp name using the doc type's file-name
                // rules and the field values.
                fileName = DocTypeFileBuildItemCollection.BuildFileName((Guid)(docType.Id), dFields, fileName, null);
                return Path.Combine(baseDestinationPath, fileName);
            }
            else
            {
                // Coding route: files go under the configured post-scan queue in a subfolder named
                // catalog_doctype_doctypeId, which is created on first use.
                BusinessObjects.XmlKeyedSection.SystemFolders systemFolders = new BusinessObjects.XmlKeyedSection.SystemFolders();
                string targetFolder = systemFolders.PostScanQueue;
                targetFolder = Path.Combine(targetFolder, docType.UpToCatalogByCatalogId.Name + "_" + docType.Name + "_" + this._jobProcessor.CaptureJob.DocTypeId.Value.ToString());

                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }

                fileName = Path.ChangeExtension(fileName, ".pdf");
                fileName = DocTypeFileBuildItemCollection.BuildFileName((Guid)(docType.Id), dFields, fileName, null);
                return Path.Combine(targetFolder, fileName);
            }

        }

        /// <summary>
        /// Decides where a built document goes and writes it there. The route starts from the job's
        /// NoDescriptorSkipCodingQueue setting and escalates to the coding queue when required
        /// fields are empty or zonal results are invalid. An external lookup failure ends the
        /// method early, after the PDF is moved to the InvalidFieldLookup folder.
        /// </summary>
        protected override void FinishPdfDocument(CaptureJobSinglePageImageItemCollection documentPages, string tmpPdfFilePath, Dictionary<Guid, string> emailFields)
        {
            bool sendToCodingQueue = false;

            User owningUser = new User();
            // Documents are owned by the doc type's NonQCard user. If that user cannot be loaded,
            // the first member of the Administrators group is used instead.
            if (owningUser.LoadByPrimaryKey(this._jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.NonQCardUser.Value) == false)
            {
                Group g = new Group();
                g.LoadCustom("Administrators");
                GroupMembershipCollection gmc = new GroupMembershipCollection();
                gmc.LoadByGroup(g.Id.Value);
                owningUser = new User();
                owningUser.LoadByPrimaryKey(gmc[0].UserId.Value);
            }

            // When the job skips the coding queue, documents go straight to the catalog unless a
            // later check escalates them.
            sendToCodingQueue = !this._jobProcessor.CaptureJob.NoDescriptorSkipCodingQueue.Value;

            // A copy, so the input item's own email field dictionary is not changed by the merge
            // below.
            Dictionary<Guid, string> emailFieldsPlusZonaldData = new Dictionary<Guid, string>(emailFields);

            // Recognized zonal values are added into the dictionary. The last argument tells
            // recognition whether the document is headed for the catalog.
            RecognitionZoneCollection zcResults = PerformZonalRecognition(this._jobProcessor.CaptureJob.DocTypeId.Value, documentPages, emailFieldsPlusZonaldData, !sendToCodingQueue);

            //  remove zonal pages
            RemoveZonalPages(tmpPdfFilePath, zcResults, documentPages[0].UpToCaptureJobInputItemByCaptureJobInputItemId.Name);

            DocTypeFieldCollection dSCF = new DocTypeFieldCollection();
            // Fields flagged AutoCaptureDate get the current time in their own format and
            // invariant culture, overwriting any recognized value.
            dSCF.LoadByDocTypeIdAndFieldType(this._jobProcessor.CaptureJob.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);

            foreach (DocTypeField scField in dSCF)
            {
                if (scField.AutoCaptureDate.Value == true)
                {
                    emailFieldsPlusZonaldData[scField.Id.Value] = DateTime.Now.ToString(scField.Format, CultureInfo.InvariantCulture);
                }
            }

            DocTypeFieldCollection dSCFC = new DocTypeFieldCollection();
            // Auto-increment fields always take IncrementedValue, whether or not a value was
            // already present.
            if (dSCFC.LoadByDocTypeIdAndFieldType(this._jobProcessor.CaptureJob.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem) == true)
            {
                foreach (DocTypeField scField in dSCFC)
                {
                    if (scField.AutoIncrement.Value == true)
                    {
                        if (emailFieldsPlusZonaldData.ContainsKey(scField.Id.Value))
                        {
                            emailFieldsPlusZonaldData[scField.Id.Value] = scField.IncrementedValue.ToString();
                        }
                        else
                        {
                            emailFieldsPlusZonaldData.Add(scField.Id.Value, scField.IncrementedValue.ToString());
                        }
                    }
                }
            }

            // External (ODBC) field lookup. Runs last before XML workflow so
            // formatting / capitalization / prefix / suffix See results are applied.
            try
            {
                if (this._jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value == false)
                {
                    DocTypeFieldExternalLookupCollection externalLookups = new DocTypeFieldExternalLookupCollection();
                    externalLookups.LoadNonWorkflowByDocTypeId(this._jobProcessor.CaptureJob.DocTypeId.Value, true);
                    // The lookup result's first dictionary replaces the field set, so looked-up
                    // values override earlier ones.
                    Dictionary<Guid, string>[] result = externalLookups.PerformLookupsNoLineItems(emailFieldsPlusZonaldData, false, false, true);
                    emailFieldsPlusZonaldData = result[0];
                }
            }
            catch (Exception exOdbc)
            {
                // On failure the document bypasses both routes: the temp PDF is copied to
                // InvalidFieldLookup under the input item's name, the pages are deleted and an
                // unprocessed-file message is sent.
                DocumentBuilderBase.SafeLogException(exOdbc, "External (ODBC) field lookup failed; the document was routed to InvalidFieldLookup.");
                try
                {
                    string odbcTarget = Path.Combine(this._jobProcessor.UnprocessableFolderInvalidFieldLookup, documentPages[0].UpToCaptureJobInputItemByCaptureJobInputItemId.Name);
                    odbcTarget = FilePath.ConstructFilePath(odbcTarget, true);
                    System.IO.File.Copy(tmpPdfFilePath, odbcTarget);

                    documentPages.MarkAllAsDeleted();
                    documentPages.Save();
                    UnprocessedFileMessenger.SendMessage(UnprocessedType.InvalidFieldLookup, odbcTarget, exOdbc.Message);
                }
                catch (Exception exCleanup)
                {
                    // A failure while moving the document is only logged. The method still
                    // returns, and the pages may then remain.
                    DocumentBuilderBase.SafeLogException(exCleanup, "Failed to move a document to InvalidFieldLookup after an external-lookup failure.");
                }
                return;
            }

            //
            //  make sure default field values are supplied for doc break
            //
            DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists(this._jobProcessor.CaptureJob.DocTypeId.Value, emailFieldsPlusZonaldData, false);

            //
            //  make sure required document non-line-item attribute fields have non-empty values, or abort non-coding send
            //
            DocTypeFieldCollection dCFC = new DocTypeFieldCollection();
            // A required field that is missing or set to an empty string sends the document to the
            // coding queue rather than the catalog. Whitespace counts as a value.
            if (dCFC.LoadByDocTypeIdAndFieldType(this._jobProcessor.CaptureJob.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem) == true)
            {
                foreach (DocTypeField scField in dCFC)
                {
                    if (scField.RequiredEntry.Value == true)
                    {
                        if (emailFieldsPlusZonaldData.ContainsKey(scField.Id.Value))
                        {
                            if (emailFieldsPlusZonaldData[scField.Id.Value].Length == 0)
                            {
                                //missing or empty required data in document attributes, escalate to coding queue
                                sendToCodingQueue = true;
                            }
                        }
                        else  //is a required field, but none supplied
                        {
                            sendToCodingQueue = true;
                        }
                    }
                }
            }

            if (sendToCodingQueue == false)
            {
                // Invalid zonal results escalate here, after the destination route was chosen, so
                // this block computes a coding-queue path, sends the owner a zonal-recognition
                // message with its file name, and then falls through to the coding-queue block
                // below.
                if (zcResults.AllResultsValid == false)
                {
                    //invalid zonal results, escalate to coding queue
                    sendToCodingQueue = true;
                }

                DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker;

                string destinationFilePath = this.GetDestinationFilePath(emailFieldsPlusZonaldData, sendToCodingQueue, out folderTracker);
                string destinationFileName = Path.GetFileName(destinationFilePath);
                string destinationFolder = FilePath.GetDirectory(destinationFilePath);

                if (sendToCodingQueue == true)
                {
                    ZonalRecognitionMessenger zrm = new ZonalRecognitionMessenger();
                    zrm.SendMessage(owningUser.Id.Value, Path.GetFileName(destinationFilePath));
                }
                else
                {
                    LogEntry logEntry;
                    // Catalog writes and the final file copy share one transaction scope. Complete
                    // is called only after the PDF is in place.
                    using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
                    {
                        // The destination path is rebuilt inside the scope, with the catalog base
                        // path, before the document record is created with it.
                        destinationFilePath = FilePath.ConstructFilePath(Path.Combine(destinationFolder, destinationFileName), this._jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1, true);

                        Document doc = Document.AddDocToCatalog(null, this._jobProcessor.CaptureJob.DocTypeId.Value, destinationFileName,
                                         destinationFilePath, false, null, folderTracker);

                        doc.CurrentVersionMajor.DomainUserName = owningUser.DomainUserName;

                        // Placeholders are added for doc type fields that capture did not supply,
                        // before every field value is written to the document.
                        DocTypeFieldCollection.AddPlaceholdersForNonCaptureFields(ref emailFieldsPlusZonaldData, doc.DocTypeId.Value);

                        foreach (KeyValuePair<Guid, string> kvp in emailFieldsPlusZonaldData)
                        {
                            doc.SetFieldData(kvp.Key, kvp.Value);
                        }

                        Dictionary<string, string> emailFieldsPlusZonaldDataFilenameKeyed = Document.ConvertFieldsByIdToName(emailFieldsPlusZonaldData);

                        // The name-keyed copy always carries "Document Type", taken from the doc
                        // type name when no field supplied it, and it becomes both the version's
                        // XML pairs and the text overlaid on the PDF.
                        if (emailFieldsPlusZonaldDataFilenameKeyed.ContainsKey("Document Type") == false)
                        {
                            emailFieldsPlusZonaldDataFilenameKeyed.Add("Document Type", doc.UpToDocTypeByDocTypeId.Name);
                        }
                        doc.CurrentVersionMajor.XmlKeyValuePairs = Document.FieldsByNameToXml(emailFieldsPlusZonaldDataFilenameKeyed);

                        if (System.IO.File.Exists(tmpPdfFilePath))
                        {
                            FileInfo fileInfo = new FileInfo(tmpPdfFilePath);
                            doc.CurrentVersionMajor.NewVersionFile.FileSize = fileInfo.Length;
                            // Page count comes from the repaired PDF. Any error reading it is
                            // swallowed and PagesCaptured is left unset.
                            using (O2S.Components.PDF4NET.PDFDocument newPdfDocument = FileConverter.OpenPdfDocumentWithRepair(tmpPdfFilePath))
                            {
                                if (newPdfDocument != null)
                                {
                                    try
                                    {
                                        doc.CurrentVersionMajor.PagesCaptured = newPdfDocument.Pages.Count;
                                    }
                                    catch { }
                                }
                            }
                        }

                        doc.Save();

                        // Queues a catalog update for the new version after the document is saved,
                        // so the version id exists.
                        UpdateCatalog(doc.CurrentVersionMajor.Id.Value);

                        // The thumbnail comes from the first page's image data, falling back to
                        // its CCITT Group 4 data. If both are empty, no thumbnail is made.
                        if (documentPages[0].CaptureJobSinglePageImageItemData.ItemData.Length > 0)
                        {
                            doc.CreateThumbnail(documentPages[0].CaptureJobSinglePageImageItemData.ItemData);
                        }
                        else if (documentPages[0].CaptureJobSinglePageImageItemData.ItemDataCcittGroup4.Length > 0)
                        {
                            doc.CreateThumbnail(documentPages[0].CaptureJobSinglePageImageItemData.ItemDataCcittGroup4);
                        }

                        Document.CopyToDocumentSecondary(destinationFilePath,
                                                         doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                                                         doc.CurrentVersionMajor.DocumentVersionFile.BaseName, doc.Id.Value);

                        // Starts capture workflow with the final field values. Both line-item maps
                        // are empty because this builder handles only non-line-item fields.
                        WorkflowTrigger.CreateContentCaptureServiceCommand(doc.Id.Value, doc.UpToDocTypeByDocTypeId.CatalogId.Value, 
                                                                doc.DocTypeId.Value, WorkflowTrigger.TriggerType.CaptureSourceType.Zonal,
                                                                destinationFilePath, emailFieldsPlusZonaldData,
                                                                new Dictionary<Guid, Guid>(),   // line item field ids/temp ids
                                                                new Dictionary<Guid, Guid>(), // line item temp id/line item ids
                                                                owningUser.Id.Value, this._jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value, this._jobProcessor.Edition);
                        try
                        {
                            Dictionary<string, string> emailFieldsForImageOverlay = emailFieldsPlusZonaldDataFilenameKeyed;
                            // Field names and values are written into the temp PDF before it is
                            // copied over the destination path.
                            FieldDoc.SetDocTypeFieldNamesAndValues(emailFieldsForImageOverlay, tmpPdfFilePath, this._jobProcessor.GeneratePDFA);
                            System.IO.File.Copy(tmpPdfFilePath, destinationFilePath, true);
                            scope.Complete();
                        }
                        catch
                        {
                            try
                            {
                                // On any failure the partly copied destination file is removed and
                                // the exception rethrown, so the scope ends without Complete.
                                System.IO.File.Delete(destinationFilePath);
                            }
                            catch { }
                            throw;
                        }
                        finally
                        {
                            try
                            {
                                // The temp PDF is deleted whether or not the copy succeeded, ready
                                // for the next document.
                                System.IO.File.Delete(tmpPdfFilePath);
                            }
                            catch { }
                        }
                    }
                    //****************    CAPTURE ACTION LOG ENTRY   ***************
                    logEntry = new LogEntry();
                    // The log entry is written after the scope closes. Its save errors are
                    // ignored, so a logging failure cannot undo a finished document.
                    logEntry.AddNew();
                    if (this._jobProcessor.CaptureJob.InputSourceEnum == CaptureInputSource.Email)
                    {
                        logEntry.Action = LogEntry.CaptureActionType.CaptureJobZonal.ToString();
                    }
                    else
                    {
                        logEntry.Action = LogEntry.CaptureActionType.CaptureJobZonal.ToString();
                    }
                    logEntry.CodingTimeEnum = _qCardCodingTimeForLogEntry;
                    logEntry.UserId = owningUser.Id.Value;
                    logEntry.DomainUserName = owningUser.DomainUserName;
                    logEntry.IPAddress = "CaptureService";
                    logEntry.DocumentPath = destinationFilePath;
                    if (_qCardIdForLogEntry != null)
                    {
                        logEntry.QCardId = _qCardIdForLogEntry.Value;
                    }
                    try
                    {
                        logEntry.Save();
                    }
                    catch
                    {
                    }
                    //****************    END LOG ENTRY   ***************
                }
            }

            if (sendToCodingQueue == true)
            {
                DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker;
                // A fresh coding-queue path is computed with the final field values and made
                // unique by ConstructFilePath.
                string destinationFilePath = this.GetDestinationFilePath(emailFieldsPlusZonaldData, true, out folderTracker);
                destinationFilePath = FilePath.ConstructFilePath(destinationFilePath, true);

                LogEntry logEntry;
                using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
                {
                    // Defaults to one page when the PDF cannot be opened or counted.
                    int pageCount = 1;
                    try
                    {
                        using (O2S.Components.PDF4NET.PDFDocument newPdfDocument = FileConverter.OpenPdfDocumentWithRepair(tmpPdfFilePath))
                        {
                            pageCount = newPdfDocument.Pages.Count;
                        }
                    }
                    catch { }

                    // The owner is passed as both the queue user and the submitting user.
                    PostScanDocument postScanDocument = PostScanDocument.AddDocToPostScanQueue(null, this._jobProcessor.CaptureJob.DocTypeId.Value,
                                QCardQueueType.User, owningUser.Id.Value,
                                owningUser.Id.Value, owningUser.DomainUserName, destinationFilePath, emailFieldsPlusZonaldData,
                                pageCount, WorkflowTrigger.TriggerType.CaptureSourceType.Zonal, null);
                    postScanDocument.Save();

                    // Signals coding-queue arrival with the queued document's path and field
                    // values.
                    WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(postScanDocument.Id.Value, postScanDocument.UpToDocTypeByDocTypeId.CatalogId.Value,
                                                                postScanDocument.DocTypeId.Value, WorkflowTrigger.TriggerType.CaptureSourceType.Zonal,
                                                                postScanDocument.DocumentPath, emailFieldsPlusZonaldData,
                                                                new Dictionary<Guid, Guid>(),   // line item field ids/temp ids
                                                                new Dictionary<Guid, Guid>(), // line item temp id/line item ids
                                                                postScanDocument.UserId.Value, this._jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value, this._jobProcessor.Edition);
                    try
                    {
                        Dictionary<string, string> emailFieldsForImageOverlay = Document.ConvertFieldsByIdToName(emailFieldsPlusZonaldData);
                        FieldDoc.SetDocTypeFieldNamesAndValues(emailFieldsForImageOverlay, tmpPdfFilePath, this._jobProcessor.GeneratePDFA);
                        // The overlaid temp PDF is copied into the queue folder before the
                        // thumbnail is created. A failure in either deletes the copied file and
                        // rethrows.
                        System.IO.File.Copy(tmpPdfFilePath, destinationFilePath, true);

                        if (documentPages[0].CaptureJobSinglePageImageItemData.ItemData.Length > 0)
                        {
                            postScanDocument.CreateThumbnail(documentPages[0].CaptureJobSinglePageImageItemData.ItemData);
                        }
                        else if (documentPages[0].CaptureJobSinglePageImageItemData.ItemDataCcittGroup4.Length > 0)
                        {
                            postScanDocument.CreateThumbnail(documentPages[0].CaptureJobSinglePageImageItemData.ItemDataCcittGroup4);
                        }

                        scope.Complete();
                    }
                    catch
                    {
                        try
                        {
                            System.IO.File.Delete(destinationFilePath);
                        }
                        catch { }
                        throw;
                    }
                    finally
                    {
                        try
                        {
                            System.IO.File.Delete(tmpPdfFilePath);
                        }
                        catch { }
                    }
                }
                //****************    CAPTURE ACTION LOG ENTRY   ***************
                logEntry = new LogEntry();
                // Same capture log entry as the catalog route, pointing at the queued file path.
                logEntry.AddNew();
                if (this._jobProcessor.CaptureJob.InputSourceEnum == CaptureInputSource.Email)
                {
                    logEntry.Action = LogEntry.CaptureActionType.CaptureJobZonal.ToString();
                }
                else
                {
                    logEntry.Action = LogEntry.CaptureActionType.CaptureJobZonal.ToString();
                }
                logEntry.CodingTimeEnum = _qCardCodingTimeForLogEntry;
                logEntry.UserId = owningUser.Id.Value;
                logEntry.DomainUserName = owningUser.DomainUserName;
                logEntry.IPAddress = "CaptureService";
                logEntry.DocumentPath = destinationFilePath;
                if (_qCardIdForLogEntry != null)
                {
                    logEntry.QCardId = _qCardIdForLogEntry.Value;
                }
                try
                {
                    logEntry.Save();
                }
                catch
                {
                }
                //****************    END LOG ENTRY   ***************
            }

            // Once either route finishes, the pages of this document are marked deleted and saved.
            documentPages.MarkAllAsDeleted();
            documentPages.Save();
        }

        //
        //  Queues a service command that adds this new version to the doc type's catalog.
        //
        private void UpdateCatalog(Guid docVersionId)
        {
            // Creates a single-item catalog command for the doc type's catalog and saves it for
            // the service to run.
            ServiceCommand serviceCommand = new ServiceCommand();
            serviceCommand.AddNew();

            List<Guid> lDocVersionId = new List<Guid>();
            lDocVersionId.Add(docVersionId);

            serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(_jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.CatalogId.Value, lDocVersionId);
            serviceCommand.Save();
        }

        /// <summary>
        /// Returns the first remaining page that has zonals, or null when the job has no pages
        /// left. Each page without zonals found on the way is removed from the job.
        /// </summary>
        private CaptureJobSinglePageImageItem GetFirstValidDocBreakItem()
        {
            CaptureJobSinglePageImageItem pageItem = new CaptureJobSinglePageImageItem();

            // LoadTop is called on a new object each time, so each call reads the current top page
            // after earlier pages are deleted.
            while (pageItem.LoadTop(this._jobProcessor.CaptureJob.Id.Value) == true)
            {
                if (pageItem.CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.Count > 0)
                {
                    return pageItem;
                }
                else
                {
                    // A page with no zonals cannot start a document. Its image is written under
                    // the input item's name, with the page's own extension, into the NoZonal
                    // folder, and an unprocessed-file message is sent.
                    string unprocessableFilePath = Path.Combine(this._jobProcessor.UnprocessableFolderNoZonal, pageItem.UpToCaptureJobInputItemByCaptureJobInputItemId.Name);
                    unprocessableFilePath = Path.ChangeExtension(unprocessableFilePath, pageItem.Extension);
                    unprocessableFilePath = FilePath.ConstructFilePath(unprocessableFilePath, true);

                    pageItem.ItemDataToFile(unprocessableFilePath, true);
                    UnprocessedFileMessenger.SendMessage(UnprocessedType.NoZonal, unprocessableFilePath, null);

                    // Deleting the page is what lets the next LoadTop move on; otherwise the same
                    // page would be loaded again.
                    pageItem.MarkAsDeleted();
                    pageItem.Save();

                    pageItem = new CaptureJobSinglePageImageItem();
                }
            }
            // Null tells BuildDocuments that no doc-break page remains.
            return null;
        }
    }
}
