/*
 * Turns the queued electronic input items of a capture job into documents, one item at a time,
 * either capturing each directly or placing it in the coding (post-scan) queue. BuildDocuments
 * picks an owner user, then repeatedly loads the job's top input item into the shared
 * _documentInputItem field and builds a field-id-to-value dictionary. That dictionary is filled
 * from auto dates, auto increments, email values, external lookups, defaults and file metadata
 * before the route is chosen. GetDestinationFilePath reads the same field for the file name, so it
 * only gives a correct result while the current item is loaded. After each item the field is
 * replaced with a fresh instance, and a SqlException while capturing or queuing ends the whole
 * run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.CaptureService.JobProcessors.Importers;

using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders
{
    /// <summary>
    /// Document builder for capture jobs whose input items arrive as electronic files without a
    /// descriptor; all the work happens in BuildDocuments.
    /// </summary>
    public class ElectronicDocumentBuilder : DocumentBuilderBase
    {

        #region Constructors

        public ElectronicDocumentBuilder(JobProcessor jobProcessor) : base(jobProcessor) { }

        #endregion

        #region Data Members

        /// <summary>
        /// The input item currently being processed, shared by BuildDocuments and
        /// GetDestinationFilePath; it is swapped for a new instance after every item, whether it
        /// succeeded or failed, so the next LoadTop fills a clean entity.
        /// </summary>
        CaptureJobInputItem _documentInputItem = new CaptureJobInputItem();

        #endregion

         #region Public Methods

        public override void BuildDocuments()
        {
            // Load the user that will be this documents owner
            var user = new User();
            // If the document type's NonQCardUser cannot be loaded, ownership falls back to the
            // first member of the Administrators group, which assumes that group has at least one
            // membership.
            if (!user.LoadByPrimaryKey((Guid)_jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.NonQCardUser))
            {
                var adminGroup = new Group();
                adminGroup.LoadCustom("Administrators");
                var groupMemberships = new GroupMembershipCollection();
                groupMemberships.LoadByGroup((Guid)adminGroup.Id);
                user = new User();
                user.LoadByPrimaryKey((Guid)groupMemberships[0].UserId);
            }

            Dictionary<Guid, string> dFields;
            // The loop runs until LoadTop reports no item for this job; the success and error
            // paths mark the handled item deleted and save it, which is what lets the next LoadTop
            // return a different item.
            while (_documentInputItem.LoadTop((Guid)_jobProcessor.CaptureJob.Id))
            {
                // Value for each date only field should be the current date
                dFields = new Dictionary<Guid, string>();

                // Get the date only doctype fields
                var dateFields = new DocTypeFieldCollection();
                // Loads the document type's search, non-line-item fields; only those flagged
                // AutoCaptureDate get a value here.
                dateFields.LoadByDocTypeIdAndFieldType((Guid)_jobProcessor.CaptureJob.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);

                // Set their values to the current date
                foreach (DocTypeField dateField in dateFields)
                {
                    if ((bool)dateField.AutoCaptureDate)
                    {
                        // The date uses the field's own Format with the invariant culture, so a
                        // Format of yyyyMMdd always yields eight digits regardless of the server's
                        // locale.
                        dFields[(Guid)dateField.Id] = DateTime.Now.ToString(dateField.Format, CultureInfo.InvariantCulture);
                    }
                }

                // Get the new increment fields
                var incFields = new DocTypeFieldCollection();

                // The same field set is loaded again for auto-increment fields; an increment value
                // replaces any date value already stored under the same field id.
                if (incFields.LoadByDocTypeIdAndFieldType((Guid)_jobProcessor.CaptureJob.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem))
                {
                    foreach (DocTypeField incField in incFields)
                    {
                        if ((bool)incField.AutoIncrement)
                        {
                            // Both branches end with the incremented value stored under the field
                            // id; the check only picks between overwrite and insert.
                            if (dFields.ContainsKey((Guid)incField.Id))
                            {
                                dFields[(Guid)incField.Id] = incField.IncrementedValue.ToString();
                            }
                            else
                            {
                                dFields.Add((Guid)incField.Id, incField.IncrementedValue.ToString());
                            }

                        }
                    }
                }

                // Check the email fields
                var emailFields = Document.XmlToFieldsById(_documentInputItem.EmailCaptureFieldsXml);
                // Email-supplied values only fill fields that have no value or an empty value at
                // this point, so they never override a non-empty date or increment value.
                foreach (var field in emailFields)
                {
                    if (!dFields.ContainsKey(field.Key) || string.IsNullOrEmpty(dFields[field.Key]))
                    {
                        dFields.Add(field.Key, field.Value);
                    }
                }

                try
                {
                    // External lookups run unless the capture job disables them; when they run,
                    // the first dictionary returned replaces dFields entirely, so later steps see
                    // only what the lookup returned.
                    if (!(bool)_jobProcessor.CaptureJob.DisableXmlOdbcLookup)
                    {
                        var fieldMaps = new DocTypeFieldExternalLookupCollection();
                        fieldMaps.LoadNonWorkflowByDocTypeId((Guid)_jobProcessor.CaptureJob.DocTypeId, true);
                        dFields = fieldMaps.PerformLookupsNoLineItems(dFields, false, false, true)[0];
                    }
                }
                catch (Exception ex)
                {
                    // Don't let one documents failure break the queue. Log it, move the document
                    // to InvalidFieldLookup for review, and keep processing the rest of the batch.
                    SafeLogException(ex, "External (ODBC) field lookup failed; the document was routed to InvalidFieldLookup.");
                    // A failed lookup sends the item to the InvalidFieldLookup folder instead of
                    // processing it with incomplete fields; if that move fails too, the error is
                    // only logged and the item is not deleted.
                    try
                    {
                        var invalidFieldLookupFilePath = Path.Combine(_jobProcessor.UnprocessableFolderInvalidFieldLookup,
                            _documentInputItem.Name);
                        // ConstructFilePath is given the combined folder and item name, so the
                        // copy keeps the input item's name inside the InvalidFieldLookup folder.
                        invalidFieldLookupFilePath = FilePath.ConstructFilePath(invalidFieldLookupFilePath, true);
                        _documentInputItem.ItemDataToFile(invalidFieldLookupFilePath, true);
                        _documentInputItem.MarkAsDeleted();
                        _documentInputItem.Save();
                        UnprocessedFileMessenger.SendMessage(UnprocessedType.InvalidFieldLookup,
                            invalidFieldLookupFilePath, ex.Message);
                    }
                    catch (Exception moveEx)
                    {
                        SafeLogException(moveEx, "Failed to move a document to InvalidFieldLookup after an external-lookup failure.");
                    }
                    finally
                    {
                        // Resetting here lets the next LoadTop start from a clean entity even
                        // after a failed move.
                        _documentInputItem = new CaptureJobInputItem();
                    }
                    // Continuing skips the abort check at the bottom of the loop and goes straight
                    // to the next item.
                    continue;
                }

                // Need to add fields that don't have values before we perform
                // build item replacements so we won't get errors
                DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists((Guid)_jobProcessor.CaptureJob.DocTypeId, dFields, false);

                // Extract file attributes with format-specific extractors. Extraction is
                // best-effort: a corrupt/unparseable file must never block electronic queueing,
                // so every call is guarded.
                if (_documentInputItem.CaptureJobInputItemData.ItemData != null)
                {
                    // At most one extractor runs per item, chosen by the file name in the order
                    // DWG, PDF, Office; each can add values to dFields for matching fields, and
                    // any exception it throws is swallowed.
                    if (DwgAttributeExtractor.IsDwgFile(_documentInputItem.Name))
                    {
                        try
                        {
                            using (var dwgStream = new MemoryStream(_documentInputItem.CaptureJobInputItemData.ItemData))
                            {
                                var canonicalAttributes = DwgAttributeExtractor.ExtractAttributes(dwgStream, _documentInputItem.Name);
                                DwgAttributeExtractor.PopulateMatchingFields(
                                    (Guid)_jobProcessor.CaptureJob.DocTypeId, dFields, canonicalAttributes, _documentInputItem.Name);
                            }
                        }
                        catch
                        {
                            // Never let DWG attribute extraction block electronic queueing.
                        }
                    }
                    else if (PdfMetadataExtractor.IsPdfFile(_documentInputItem.Name))
                    {
                        try
                        {
                            using (var pdfStream = new MemoryStream(_documentInputItem.CaptureJobInputItemData.ItemData))
                            {
                                var canonicalAttributes = PdfMetadataExtractor.ExtractMetadata(pdfStream, _documentInputItem.Name);
                                PdfMetadataExtractor.PopulateMatchingFields(
                                    (Guid)_jobProcessor.CaptureJob.DocTypeId, dFields, canonicalAttributes, _documentInputItem.Name);
                            }
                        }
                        catch
                        {
                            // Never let PDF metadata extraction block electronic queueing.
                        }
                    }
                    else if (OfficeMetadataExtractor.IsOfficeFile(_documentInputItem.Name))
                    {
                        try
                        {
                            using (var officeStream = new MemoryStream(_documentInputItem.CaptureJobInputItemData.ItemData))
                            {
                                var canonicalAttributes = OfficeMetadataExtractor.ExtractMetadata(officeStream, _documentInputItem.Name);
                                OfficeMetadataExtractor.PopulateMatchingFields(
                                    (Guid)_jobProcessor.CaptureJob.DocTypeId, dFields, canonicalAttributes, _documentInputItem.Name);
                            }
                        }
                        catch
                        {
                            // Never let document metadata extraction block electronic queueing.
                        }
                    }
                }

                // doSkipCoding false means the document is captured directly below; true means it
                // goes to the coding queue, so a job with NoDescriptorSkipCodingQueue unset always
                // queues for coding.
                bool doSkipCoding = !(bool)_jobProcessor.CaptureJob.NoDescriptorSkipCodingQueue;

                // If any fields on the document type still say they are required - go ahead and route to the
                // coding queue
                DocTypeFieldCollection requiredFields = new DocTypeFieldCollection();
                if (requiredFields.LoadByDocTypeIdAndFieldType((Guid)_jobProcessor.CaptureJob.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem))
                {
                    foreach (DocTypeField requiredField in requiredFields)
                    {
                        // A required field that is missing from dFields or has an empty value
                        // forces the coding-queue route even when the job would otherwise capture
                        // directly.
                        if ((bool)requiredField.RequiredEntry && (!dFields.ContainsKey((Guid)requiredField.Id) || dFields[(Guid)requiredField.Id].Length == 0))
                        {
                            doSkipCoding = true;
                        }
                    }
                }

                // Catch errors that we are generating. Errors hit certain counts and we need to close the application.
                try
                {
                    // Both routes run inside this try, so a SqlException from either one ends the
                    // run, and any other exception sends the item to the unprocessable folder.
                    if (!doSkipCoding)
                    {
                        // Capture the electronic document directly
                        using (var itemStream = new MemoryStream(_documentInputItem.CaptureJobInputItemData.ItemData))
                        {
                            // Direct capture hands the in-memory bytes, the field values, the
                            // resolved user and the byte length to
                            // Document.CaptureElectronicDocument, with empty dictionaries for its
                            // two Guid maps.
                            Document.CaptureElectronicDocument(null, (Guid)_jobProcessor.CaptureJob.DocTypeId, _documentInputItem.Name,
                                itemStream, dFields, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), user, "CaptureService",
                                null, null, _documentInputItem.CaptureJobInputItemData.ItemData.Length,
                                WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobNoDescriptor,
                                (bool)_jobProcessor.CaptureJob.DisableXmlWorkflowProcessing,
                                LogEntry.CaptureActionType.CaptureJobElectronic, QCardCodingTime.PreCapture, _jobProcessor.Edition,
                                true, null, null, true, null);
                        }
                    }
                    else
                    {
                        // Get the destination file path
                        string filePath = this.GetDestinationFilePath(dFields, true, out var folderTracker);

                        // Save the electronic to disk
                        filePath = FilePath.ConstructFilePath(filePath, _jobProcessor.CaptureJob.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1, true);
                        // The built path is shortened where needed by the importer's length rule
                        // before anything is written to it.
                        filePath = ItemImporterBase.GetLengthCompliantPath(filePath);

                        // The queue entry, the file write, the thumbnail and the workflow command
                        // all sit inside this scope, and Complete is reached only if every one of
                        // them succeeds.
                        using (var transaction = new DatabaseTransactionScope())
                        {
                            // Count the pages of a pdf
                            int pageCount = 1;
                            // Page count defaults to 1 and is only recounted for PDFs; a PDF that
                            // cannot be opened even with repair keeps the count at 1.
                            if (string.Equals(Path.GetExtension(filePath), ".pdf", StringComparison.OrdinalIgnoreCase))
                            {
                                // The PDF is opened from a fixed temporary file in the working
                                // folder, which is deleted afterwards even if counting failed; a
                                // delete failure is ignored.
                                string tempFilePath = Path.Combine(_jobProcessor.WorkingFolder, "electronic-temp.pdf");
                                try
                                {
                                    _documentInputItem.ItemDataToFile(tempFilePath, true);
                                    using (PDFDocument document = FileConverter.OpenPdfDocumentWithRepair(tempFilePath))
                                    {
                                        pageCount = document.Pages.Count;
                                    }
                                }
                                catch { }
                                finally
                                {
                                    try
                                    {
                                        File.Delete(tempFilePath);
                                    }
                                    catch { }
                                }
                            }

                            // Save a post scan queue entry for coding
                            var postScanDocument = PostScanDocument.AddDocToPostScanQueue(null, (Guid)_jobProcessor.CaptureJob.DocTypeId, QCardQueueType.User, (Guid)user.Id, (Guid)user.Id, user.DomainUserName, filePath, dFields, pageCount, WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobNoDescriptor, null);
                            // The queue entry is saved before the file is written, and its
                            // DocumentPath is later passed to the workflow trigger.
                            postScanDocument.Save();

                            // Write the file to the destination path
                            try
                            {
                                // If writing the destination file fails, any partial file is
                                // removed and the exception is rethrown, so Complete is skipped
                                // and the outer handlers deal with the item.
                                _documentInputItem.ItemDataToFile(filePath, true);
                            }
                            catch
                            {
                                try
                                {
                                    File.Delete(filePath);
                                }
                                catch { }
                                throw;
                            }
                            // The thumbnail is created only after the file exists at its
                            // destination path.
                            postScanDocument.CreateThumbnail(filePath);

                            // Record the document arrival in the coding queue for workflow triggers
                            WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(
                                (Guid)postScanDocument.Id,
                                postScanDocument.UpToDocTypeByDocTypeId.CatalogId,
                                postScanDocument.DocTypeId,
                                WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobNoDescriptor,
                                postScanDocument.DocumentPath,
                                dFields,
                                new Dictionary<Guid, Guid>(),
                                new Dictionary<Guid, Guid>(),
                                postScanDocument.UserId,
                                (bool)_jobProcessor.CaptureJob.DisableXmlWorkflowProcessing,
                                _jobProcessor.Edition);
                            // Marks the transaction as successful; without this call the post-scan
                            // entry and workflow command are not committed as a completed unit.
                            transaction.Complete();
                        }

                        // Log the capture event - Oddly, we don't have the file name here so we are making sure the path is here
                        var logEntry = new LogEntry();
                        // The log entry is saved outside the transaction, so a failed save here
                        // cannot undo the queued document; the error is swallowed.
                        logEntry.AddNew();
                        logEntry.Action = LogEntry.CaptureActionType.CaptureJobElectronic.ToString();
                        logEntry.CodingTimeEnum = QCardCodingTime.PreCapture;
                        logEntry.UserId = user.Id;
                        logEntry.DomainUserName = user.DomainUserName;
                        logEntry.IPAddress = "CaptureService";
                        logEntry.DocumentPath = filePath;
                        try
                        {
                            logEntry.Save();
                        }
                        catch
                        {
                            // Entity Spaces defines nchar as varchar, but the database says nchar
                            // so we will fail for ansi storage names like "&"
                        }
                    }

                    // Mark the input item as deleted
                    _documentInputItem.MarkAsDeleted();
                    // Reached after either route succeeds, removing the input item so LoadTop does
                    // not return it again.
                    _documentInputItem.Save();
                }
                catch (SqlException ex)
                {
                    // A SQL error stops the whole run rather than just this item; the capture
                    // status is set to full and the item is left in place, not deleted.
                    LogHelper.Log(ex, TraceEventType.Error, "Capture Service");
                    CaptureStatus.SetCaptureStatusFull(true);
                    return;
                }
                catch (Exception ex)
                {
                    // Any other failure copies the item's data to the base unprocessable folder,
                    // deletes the input item and sends a CaptureProcessingError message; if any of
                    // these steps fails, the error is swallowed.
                    try
                    {
                        var unprocessablePath = Path.Combine(_jobProcessor.UnprocessableFolderBase,
                            _documentInputItem.Name);
                        unprocessablePath = FilePath.ConstructFilePath(unprocessablePath, true);
                        _documentInputItem.ItemDataToFile(unprocessablePath, true);
                        _documentInputItem.MarkAsDeleted();
                        _documentInputItem.Save();
                        UnprocessedFileMessenger.SendMessage(UnprocessedType.CaptureProcessingError,
                            unprocessablePath, ex.Message);

                        // Don't delete from local folder since we may generate another error
                    }
                    catch { }
                    finally
                    {
                        // The reset happens even if the move failed, so the next LoadTop starts
                        // from a new entity.
                        _documentInputItem = new CaptureJobInputItem();
                    }

                    continue;
                }

                // The abort check runs only after an item has been processed without an exception;
                // the continue statements in the error paths bypass it.
                if (_jobProcessor.CheckForAbort())
                    return;

                // A fresh entity for the next LoadTop, matching the resets on the error paths.
                _documentInputItem = new CaptureJobInputItem();
            }
        }

        /// <summary>
        /// Builds the full destination path for the current item; with sendToCodingQueue true it
        /// places the file under the system post-scan queue, otherwise it uses the doc type's
        /// folder build items under the catalog's base destination path. BuildDocuments calls it
        /// with true.
        /// </summary>
        private string GetDestinationFilePath(Dictionary<Guid, string> dFields, bool sendToCodingQueue, out DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            // The out parameter must be assigned on every path; it stays null for the coding-queue
            // branch and is set only by BuildFolderPath in the other branch.
            folderTracker = null;
            var docType = new DocType();
            docType.LoadByPrimaryKey((Guid)_jobProcessor.CaptureJob.DocTypeId);

            if (sendToCodingQueue)
            {
                // For given doc type - Build default destination path - Use the Post Scan Queue Path
                var sf = new XmlKeyedSection.SystemFolders();

                // Make sure the folder exists
                string postScanQueuePath = Path.Combine(sf.PostScanQueue,
                    string.Concat(docType.UpToCatalogByCatalogId.Name, "_", docType.Name, "_",
                        _jobProcessor.CaptureJob.DocTypeId.ToString()));

                // The per-doc-type queue folder is named catalog_doctype_doctypeid, for example
                // Legal_Contracts_ followed by the doc type id, and is created on first use.
                if (!Directory.Exists(postScanQueuePath))
                    Directory.CreateDirectory(postScanQueuePath);

                // Now build the file name
                string fileName = DocTypeFileBuildItemCollection.BuildFileName((Guid)docType.Id,
                    dFields, this._documentInputItem.Name, null);
                // The file name comes from the doc type's file build items, the field values and
                // the input item's name, so this method depends on _documentInputItem being the
                // current item.
                return Path.Combine(postScanQueuePath, fileName);
            }
            else
            {
                // For given doc type - Build default destination path using the catalog's base destination path
                string filePath = DocTypeFolderBuildItemCollection.BuildFolderPath((Guid)docType.Id, dFields,
                    docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath, null, true, out folderTracker);

                // Now build the file name
                string fileName = DocTypeFileBuildItemCollection.BuildFileName((Guid)docType.Id,
                    dFields, this._documentInputItem.Name, null);
                // Combines the folder built from the field values with the same build-item file
                // name used by the coding-queue branch.
                return Path.Combine(filePath, fileName);
            }
        }



        #endregion
    }
}
