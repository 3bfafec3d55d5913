/*
 * Turns each pending input item of a capture job into one PDF and either files it straight into
 * the job's catalog or places it in a post-scan coding queue for manual indexing. BuildDocuments
 * walks the job's input items with LoadTop, loads each item's single-page images and passes them,
 * with a shared temp PDF path and the item's email fields, to BuildPdfDocument. FinishPdfDocument
 * takes those same three arguments; it gathers field values from email, zonal recognition,
 * auto-date, auto-increment and external lookups, then decides the route. The current input item
 * and its QCard id live in instance fields, so FinishPdfDocument and GetDestinationFilePath work
 * on whatever item the loop last loaded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders
{
    /// <summary>
    /// Document builder for capture jobs that have no descriptor, so all field data must come from
    /// email fields, recognition, automatic values and lookups rather than from an accompanying
    /// file.
    /// </summary>
    public class NoDescriptorImageDocumentBuilder : ImageDocumentBuilderBase
    {
        /// <summary>
        /// Input item currently being processed; GetDestinationFilePath reads its Name, and it is
        /// replaced by a fresh instance after each document and after a failed external lookup.
        /// </summary>
        private CaptureJobInputItem _documentInputItem = new CaptureJobInputItem();
        /// <summary>
        /// QCard id of the current input item, copied onto the log entry of either route; when null
        /// the log entry's QCardId is left unset.
        /// </summary>
        private int? _qCardIdForLogEntry = null;

        public NoDescriptorImageDocumentBuilder(JobProcessor jobProcessor)
            : base(jobProcessor)
        {
        }

        /// <summary>
        /// Processes input items one at a time until LoadTop reports none left, the job is aborted,
        /// or an item yields no page images; in that last case the whole run ends instead of moving
        /// on to the next item.
        /// </summary>
        public override void BuildDocuments()
        {
            // Every document in the run reuses this single temp path; FinishPdfDocument deletes
            // the file after copying it, so each new document starts without it.
            string tmpPdfFilePath = Path.Combine(_jobProcessor.WorkingFolder, "temp.pdf");

            _documentInputItem = new CaptureJobInputItem();

            while (_documentInputItem.LoadTop(_jobProcessor.CaptureJob.Id.Value))
            {
                _qCardIdForLogEntry = _documentInputItem.QCardId;

                // Field values from the item's email capture XML, keyed by field Guid, which seed
                // the field dictionary built in FinishPdfDocument.
                Dictionary<Guid, string> emailFields =
                    Document.XmlToFieldsById(_documentInputItem.EmailCaptureFieldsXml);

                CaptureJobSinglePageImageItemCollection documentPages = new CaptureJobSinglePageImageItemCollection();

                if (documentPages.LoadByCaptureJobInputItem(_documentInputItem.Id.Value))
                {
                    BuildPdfDocument(documentPages, tmpPdfFilePath, emailFields);
                }
                else
                {
                    return;
                }

                // The abort check sits between documents, so a document already started is
                // finished before the loop stops.
                if (_jobProcessor.CheckForAbort())
                {
                    return;
                }

                // A new instance is created so the next LoadTop fills a clean object instead of
                // one carrying the previous item's data.
                _documentInputItem = new CaptureJobInputItem();
            }
        }

        /// <summary>
        /// Computes the full output path for the current item. When not queued for coding, the
        /// DocType's folder builder produces the folder under the catalog's capture base path and
        /// sets folderTracker; when queued, the folder is a subfolder of the system post-scan queue
        /// folder and folderTracker stays null. In both cases the file name starts as the item name
        /// with a .pdf extension, for example scan001.tif becoming scan001.pdf, and is then passed
        /// through the DocType's file builder.
        /// </summary>
        private string GetDestinationFilePath(Dictionary<Guid, string> dFields,
            bool sendToCodingQueue, out DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            // The out parameter must be assigned on every path; only the folder-builder branch
            // replaces this null.
            folderTracker = null;

            DocType docType = new DocType();
            docType.LoadByPrimaryKey(_jobProcessor.CaptureJob.DocTypeId.Value);

            string destinationFolderPath;

            if (!sendToCodingQueue)
            {
                // Use the DocType's Folder Builder settings to determine the destination folder path.
                destinationFolderPath = DocTypeFolderBuildItemCollection.BuildFolderPath(docType.Id.Value, dFields,
                    docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath, null, true, out folderTracker);
            }
            else
            {
                // Use the post scan queue folder to determine the destination folder path.
                XmlKeyedSection.SystemFolders sysFolders = new XmlKeyedSection.SystemFolders();

                destinationFolderPath = sysFolders.PostScanQueue;

                // The subfolder name joins catalog name, DocType name and DocType id with
                // underscores, so a catalog Invoices and DocType Vendor give Invoices_Vendor_
                // followed by the DocType's Guid.
                destinationFolderPath = Path.Combine(
                    destinationFolderPath,
                    docType.UpToCatalogByCatalogId.Name + "_" + docType.Name + "_" + _jobProcessor.CaptureJob.DocTypeId.Value.ToString());

                // Created here because the later file copy into this folder needs it to exist.
                if (!Directory.Exists(destinationFolderPath))
                {
                    Directory.CreateDirectory(destinationFolderPath);
                }
            }

            // Use the DocType's File Builder settings to determine the destination file name.
            string destinationFileName = Path.ChangeExtension(_documentInputItem.Name, ".pdf");
            // The builder receives the .pdf name as its default and may replace it using field
            // values from dFields.
            destinationFileName = DocTypeFileBuildItemCollection.BuildFileName(docType.Id.Value, dFields,
                destinationFileName, null);

            return Path.Combine(destinationFolderPath, destinationFileName);
        }

        /// <summary>
        /// Completes one document after the temp PDF exists: chooses the acting user, builds the
        /// field dictionary, and routes the file to the catalog or the coding queue, each route
        /// inside a database transaction. A failed external lookup diverts the document to the
        /// InvalidFieldLookup folder and returns early.
        /// </summary>
        protected override void FinishPdfDocument(CaptureJobSinglePageImageItemCollection documentPages,
            string tmpPdfFilePath, Dictionary<Guid, string> emailFields)
        {
            User user = new User();

            // The DocType's NonQCardUser is the acting user; if it cannot be loaded, the first
            // member returned for the Administrators group is used, which requires that group to
            // have a member.
            if (!user.LoadByPrimaryKey(_jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.NonQCardUser.Value))
            {
                Group g = new Group();
                g.LoadCustom("Administrators");

                GroupMembershipCollection groupMemberships = new GroupMembershipCollection();
                groupMemberships.LoadByGroup(g.Id.Value);

                user = new User();
                user.LoadByPrimaryKey(groupMemberships[0].UserId.Value);
            }

            // Starting route from the job setting; later steps can only switch it from catalog to
            // coding queue, never back.
            bool sendToCodingQueue = (!_jobProcessor.CaptureJob.NoDescriptorSkipCodingQueue.Value);

            // A copy, so values added below do not change the caller's emailFields dictionary.
            Dictionary<Guid, string> dFields = new Dictionary<Guid, string>(emailFields);

            RecognitionZoneCollection zonalResults = PerformZonalRecognition(
                _jobProcessor.CaptureJob.DocTypeId, documentPages, dFields, !sendToCodingQueue);

            RemoveZonalPages(tmpPdfFilePath, zonalResults, documentPages[0].UpToCaptureJobInputItemByCaptureJobInputItemId.Name);

            // AutoCaptureDate fields are handled here instead of in the base class,
            // because this class doesn't have data for all the document fields until
            // zonal recognition is complete.
            DocTypeFieldCollection autoDateFields = new DocTypeFieldCollection();

            if (autoDateFields.LoadByDocTypeIdAndFieldType(_jobProcessor.CaptureJob.DocTypeId.Value,
                DocTypeFieldType.Search, DocTypeFieldLineItemType.Both))
            {
                foreach (DocTypeField field in autoDateFields)
                {
                    if (field.AutoCaptureDate.Value)
                    {
                        // Overwrites any value already present from email or recognition,
                        // formatted with the field's own Format string under the invariant
                        // culture.
                        dFields[field.Id.Value] = DateTime.Now.ToString(field.Format,
                            System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }

            // AutoIncrement fields are handled here instead of in the base class,
            // because this class doesn't have data for all the document fields until
            // zonal recognition is complete.
            DocTypeFieldCollection autoIncFields = new DocTypeFieldCollection();

            if (autoIncFields.LoadByDocTypeIdAndFieldType(_jobProcessor.CaptureJob.DocTypeId.Value,
                DocTypeFieldType.Search, DocTypeFieldLineItemType.Both))
            {
                foreach (DocTypeField field in autoIncFields)
                {
                    if (field.AutoIncrement.Value)
                    {
                        // Sets the field whether or not it already has a value, so an
                        // auto-increment value always replaces any captured one.
                        if (dFields.ContainsKey(field.Id.Value))
                        {
                            dFields[field.Id.Value] = field.IncrementedValue.ToString();
                        }
                        else
                        {
                            dFields.Add(field.Id.Value, field.IncrementedValue.ToString());
                        }
                    }
                }
            }

            try
            {
                // Lookups are skipped entirely when the job disables them, leaving dFields as
                // built so far.
                if (!_jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value)
                {
                    // Lookup external fields via XML / ODBC and populate dFields.
                    DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
                    lookups.LoadNonWorkflowByDocTypeId(_jobProcessor.CaptureJob.DocTypeId.Value, true);
                    // The lookup result replaces dFields entirely; only its first element is kept
                    // as the document's field set.
                    dFields = lookups.PerformLookupsNoLineItems(dFields, false, false, true)[0];
                }
            }
            catch (Exception xmlLookupEx)
            {
                // On a lookup failure the document is copied to the InvalidFieldLookup folder
                // under the input item's name, its pages are deleted, a notification is sent, and
                // the method returns without creating a catalog document or queue entry.
                DocumentBuilderBase.SafeLogException(xmlLookupEx,
                    "External (ODBC) field lookup failed; the document was routed to InvalidFieldLookup.");

                try
                {
                    try
                    {
                        string unprocessedFilePath = Path.Combine(
                            _jobProcessor.UnprocessableFolderInvalidFieldLookup,
                            documentPages[0].UpToCaptureJobInputItemByCaptureJobInputItemId.Name);

                        unprocessedFilePath = FilePath.ConstructFilePath(unprocessedFilePath, true);

                        File.Copy(tmpPdfFilePath, unprocessedFilePath);

                        // Delete the original image files and DB entities so the next
                        // capture cycle does not try to re-process this same document.
                        documentPages.MarkAllAsDeleted();
                        // Saving the deletion is what stops the same pages being processed again
                        // on the next capture cycle.
                        documentPages.Save();

                        UnprocessedFileMessenger.SendMessage(UnprocessedType.InvalidFieldLookup,
                            unprocessedFilePath, xmlLookupEx.Message);
                    }
                    catch (Exception cleanupEx)
                    {
                        // A failure while diverting the document is logged and swallowed, so its
                        // pages may remain and be picked up again.
                        DocumentBuilderBase.SafeLogException(cleanupEx,
                            "Failed to move a document to InvalidFieldLookup after an external-lookup failure; source pages may re-process next cycle.");
                    }
                }
                finally
                {
                    // Runs whether or not the diversion succeeded, so the loop's next LoadTop
                    // starts from a clean item.
                    _documentInputItem = new CaptureJobInputItem();
                }

                return;
            }

            // Add placeholder values for non-capture fields.
            DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists(_jobProcessor.CaptureJob.DocTypeId.Value, dFields, false);

            #region "Force manual coding if required fields are missing"

            // A required field that is absent from dFields, or present with an empty string,
            // forces the coding queue regardless of the job setting.
            DocTypeFieldCollection nonLineItemFields = new DocTypeFieldCollection();

            if (nonLineItemFields.LoadByDocTypeIdAndFieldType(_jobProcessor.CaptureJob.DocTypeId.Value,
                DocTypeFieldType.Search, DocTypeFieldLineItemType.Both))
            {
                foreach (DocTypeField nlif in nonLineItemFields)
                {
                    if (nlif.RequiredEntry.Value)
                    {
                        if (dFields.ContainsKey(nlif.Id.Value))
                        {
                            if (dFields[nlif.Id.Value].Length == 0)
                            {
                                sendToCodingQueue = true;
                            }
                        }
                        else
                        {
                            sendToCodingQueue = true;
                        }
                    }
                }
            }

            #endregion

            // Catalog route, entered only when nothing so far has forced manual coding.
            if (!sendToCodingQueue)
            {
                // If zonal recognition is performed, force validation.
                if (!(zonalResults.AllResultsValid))
                {
                    // Any invalid recognition result switches to the coding queue; because the
                    // flag now reads true, the queue block further down also runs for this
                    // document.
                    sendToCodingQueue = true;
                }

                DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker;
                // The path is computed with the possibly just-switched flag, so after a zonal
                // failure it points into the post-scan queue subfolder.
                string destinationPath = GetDestinationFilePath(dFields, sendToCodingQueue, out folderTracker);
                string destinationFileName = Path.GetFileName(destinationPath);
                string destinationFolderPath = FilePath.GetDirectory(destinationPath);

                if (sendToCodingQueue)
                {
                    // In the case of potential manual indexing, store the modified PDF file in a folder
                    // where it can be picked up so that automated zonal recognition can take place.
                    ZonalRecognitionMessenger zonalMessenger = new ZonalRecognitionMessenger();
                    // Only the user id and file name are sent here; the queue entry itself is
                    // created by the later coding-queue block.
                    zonalMessenger.SendMessage(user.Id.Value,
                        Path.GetFileName(destinationPath));
                }
                else
                {
                    LogEntry logEntry;

                    // Database changes commit only if Complete is reached after the file copy; any
                    // exception before that leaves the transaction uncompleted.
                    using (DatabaseTransactionScope dbTran = new DatabaseTransactionScope())
                    {
                        destinationPath = FilePath.ConstructFilePath(Path.Combine(destinationFolderPath,
                            destinationFileName), _jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1, true);

                        // The folderTracker from GetDestinationFilePath is passed on with the new
                        // catalog document.
                        Document d = Document.AddDocToCatalog(null, _jobProcessor.CaptureJob.DocTypeId.Value,
                            destinationFileName, destinationPath, false, null, folderTracker);

                        d.CurrentVersionMajor.DomainUserName = user.DomainUserName;

                        // Passed by ref, so the placeholders end up in dFields before every entry
                        // is written to the document.
                        DocTypeFieldCollection.AddPlaceholdersForNonCaptureFields(ref dFields, d.DocTypeId.Value);

                        foreach (KeyValuePair<Guid, string> pair in dFields)
                        {
                            d.SetFieldData(pair.Key, pair.Value);
                        }

                        Dictionary<string, string> dFieldsByName =
                            Document.ConvertFieldsByIdToName(dFields);

                        // The name-keyed copy always carries a Document Type entry, defaulting to
                        // the DocType name; it becomes the version's XML and the fields embedded
                        // into the PDF.
                        if (!dFieldsByName.ContainsKey("Document Type"))
                        {
                            dFieldsByName.Add("Document Type", d.UpToDocTypeByDocTypeId.Name);
                        }

                        d.CurrentVersionMajor.XmlKeyValuePairs =
                            Document.FieldsByNameToXml(dFieldsByName);

                        // File size and page count are recorded only when the temp PDF exists, and
                        // the page count only when it could be opened.
                        if (File.Exists(tmpPdfFilePath))
                        {
                            System.IO.FileInfo tmpPdfFile = new System.IO.FileInfo(tmpPdfFilePath);
                            d.CurrentVersionMajor.NewVersionFile.FileSize = tmpPdfFile.Length;

                            using (var pdfDocTemp = ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(tmpPdfFilePath))
                            {
                                if (pdfDocTemp != null)
                                    d.CurrentVersionMajor.PagesCaptured = pdfDocTemp.Pages.Count;
                            }
                        }

                        // Saved first so the version id passed to UpdateCatalog and the document
                        // id used by the workflow trigger are available.
                        d.Save();

                        UpdateCatalog(d.CurrentVersionMajor.Id.Value);

                        // Workflow trigger with empty Guid maps, recording the capture source as a
                        // no-descriptor capture job.
                        Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.CreateContentCaptureServiceCommand(
                            d.Id.Value,
                            d.UpToDocTypeByDocTypeId.CatalogId,
                            d.DocTypeId,
                            Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobNoDescriptor,
                            destinationPath,
                            dFields,
                            new Dictionary<Guid, Guid>(),
                            new Dictionary<Guid, Guid>(),
                            user.Id.Value,
                            _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value,
                            _jobProcessor.Edition);

                        // Field embedding, copy, thumbnail and secondary copy must all succeed
                        // before the transaction commits; on any failure the partly written
                        // destination file is deleted and the exception rethrown.
                        try
                        {
                            // Add the required fields to the document.
                            FieldDoc.SetDocTypeFieldNamesAndValues(dFieldsByName, tmpPdfFilePath,
                                _jobProcessor.GeneratePDFA);

                            // Overwrite is allowed, and the copy is made after the fields are
                            // embedded so the destination holds the updated PDF.
                            File.Copy(tmpPdfFilePath, destinationPath, true);

                            d.CreateThumbnail(destinationPath);

                            Document.CopyToDocumentSecondary(destinationPath, d.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                                d.CurrentVersionMajor.DocumentVersionFile.BaseName, d.Id.Value);

                            // Commit the database transaction once the file has been successfully moved to its destination.
                            dbTran.Complete();
                        }
                        catch
                        {
                            try
                            {
                                File.Delete(destinationPath);
                            }
                            catch
                            {
                                // we just want to delete the file, but we don't want an exception at this point
                            }

                            // Rethrowing leaves the transaction uncompleted so its database
                            // changes are not committed.
                            throw;
                        }
                        finally
                        {
                            try
                            {
                                // The temp file is removed whether the copy succeeded or failed,
                                // because every document reuses the same path.
                                File.Delete(tmpPdfFilePath);
                            }
                            catch
                            {
                                // we just want to delete the temp file, but we don't want an exception at this point
                            }
                        }
                    }

                    #region "Add Log Entry"

                    // The log entry is written after the transaction scope has closed, and a
                    // failure to save it is ignored so it cannot undo a stored document.
                    logEntry = new LogEntry();
                    logEntry.AddNew();
                    logEntry.Action = LogEntry.CaptureActionType.CaptureJobImage.ToString();
                    // Marked PreCapture because the document was indexed automatically, in
                    // contrast to PostCapture in the coding-queue route.
                    logEntry.CodingTimeEnum = QCardCodingTime.PreCapture;
                    logEntry.UserId = user.Id;
                    logEntry.DomainUserName = user.DomainUserName;
                    logEntry.IPAddress = "CaptureService";
                    logEntry.DocumentPath = destinationPath;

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
                        // no logging is possible, so give up
                    }
                    #endregion
                }
            }

            // Coding-queue route, reached when the job requested it, a required field was missing,
            // or zonal results were invalid.
            if (sendToCodingQueue)
            {
                DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker;
                // With the flag true this path always lies under the post-scan queue subfolder.
                string destinationPath = GetDestinationFilePath(dFields, sendToCodingQueue, out folderTracker);

                // Ensure that the destination directory exists.
                destinationPath = FilePath.ConstructFilePath(destinationPath, true);

                LogEntry logEntry;

                using (DatabaseTransactionScope dbTran = new DatabaseTransactionScope())
                {
                    // Defaults to one page so the queue row can still be written when the PDF
                    // cannot be read.
                    int totalPages = 1;

                    try
                    {
                        using (var pdfDocTemp = ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.OpenPdfDocumentWithRepair(tmpPdfFilePath))
                        {
                            if (pdfDocTemp != null)
                                totalPages = pdfDocTemp.Pages.Count;
                        }
                    }
                    catch
                    {
                        // If the temp PDF cannot be opened, fall back to 1 page so the
                        // queue row can still be written.
                    }

                    // The acting user fills both user id arguments and owns the queue entry.
                    PostScanDocument psd = PostScanDocument.AddDocToPostScanQueue(
                        null, _jobProcessor.CaptureJob.DocTypeId.Value,
                        QCardQueueType.User, user.Id.Value, user.Id.Value,
                        user.DomainUserName, destinationPath, dFields, totalPages,
                        Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobNoDescriptor,
                        null);

                    psd.Save();

                    // Uses the saved queue row's own id, DocType, path and user so the trigger
                    // describes what was actually stored.
                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(
                        psd.Id.Value,
                        psd.UpToDocTypeByDocTypeId.CatalogId,
                        psd.DocTypeId,
                        Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobNoDescriptor,
                        psd.DocumentPath,
                        dFields,
                        new Dictionary<Guid, Guid>(),
                        new Dictionary<Guid, Guid>(),
                        psd.UserId.Value,
                        _jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value,
                        _jobProcessor.Edition);

                    try
                    {
                        Dictionary<string, string> dFieldsByName =
                            Document.ConvertFieldsByIdToName(dFields);

                        // Add the required fields to the document.
                        FieldDoc.SetDocTypeFieldNamesAndValues(dFieldsByName, tmpPdfFilePath,
                            _jobProcessor.GeneratePDFA);

                        // Copies the PDF with embedded fields over any existing file at the queue
                        // destination before the thumbnail is made.
                        File.Copy(tmpPdfFilePath, destinationPath, true);

                        psd.CreateThumbnail(destinationPath);

                        // Commit the database transaction once the file has been successfully moved to its destination.
                        dbTran.Complete();
                    }
                    catch
                    {
                        try
                        {
                            // Deletes the partial destination file so no queue file is left
                            // without a committed row.
                            File.Delete(destinationPath);
                        }
                        catch
                        {
                            // we just want to delete the file, but we don't want an exception at this point
                        }

                        throw;
                    }
                    finally
                    {
                        try
                        {
                            File.Delete(tmpPdfFilePath);
                        }
                        catch
                        {
                            // we just want to delete the temp file, but we don't want an exception at this point
                        }
                    }
                }

                #region "Add Log Entry"

                logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.Action = LogEntry.CaptureActionType.CaptureJobImage.ToString();
                // PostCapture marks this document as waiting for manual coding rather than indexed
                // at capture time.
                logEntry.CodingTimeEnum = QCardCodingTime.PostCapture;
                logEntry.UserId = user.Id;
                logEntry.DomainUserName = user.DomainUserName;
                logEntry.IPAddress = "CaptureService";
                logEntry.DocumentPath = destinationPath;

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
                    // no logging is possible, so give up
                }
                #endregion
            }

            // Reached only when neither route threw; the page records and images of this input
            // item are then deleted and saved.
            documentPages.MarkAllAsDeleted();
            documentPages.Save();
        }

        /// <summary>
        /// Queues one catalog service command that adds and updates the given document version in
        /// the job's catalog; it is called inside the caller's transaction scope.
        /// </summary>
        private void UpdateCatalog(Guid docVersionId)
        {
            ServiceCommand sc = new ServiceCommand();

            sc.AddNew();

            List<Guid> docVersionIds = new List<Guid>();

            docVersionIds.Add(docVersionId);

            sc.SetCatalogCommandAddAndUpdateListedAtomic(
                _jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIds);

            sc.Save();
        }
    }
}
