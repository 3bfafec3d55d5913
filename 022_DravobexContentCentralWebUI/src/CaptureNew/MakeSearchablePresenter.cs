/*
 * Drives the step where an uploaded electronic file, held in a temporary MakeSearchable record, is
 * captured as-is, made into a searchable PDF, or captured as-is with its OCR text kept in the
 * database. On a normal page load the constructor starts a background purge of stale records,
 * hides the actions that the PDF capture settings turn off, picks a default, and lets
 * ResolveSearchSafeAction adjust it for the stored file. Ajax_GetContent then reads the posted
 * action and the record id, loads the record, resolves the action again and runs one of the three
 * capture methods. Each capture method ends by deleting the MakeSearchable record, so a record id
 * serves for one successful capture. Failures reach the client as a wrapped exception carrying a
 * script that hides the message box.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using O2S.Components.PDF4NET;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    /// <summary>
    /// Presenter bound to MakeSearchableView_I, used both to build the action list on page load and
    /// to perform the capture on the AJAX postback.
    /// </summary>
    public class MakeSearchablePresenter : LocalUserControlMaterialDesignPresenter
    {
        #region PUBLIC METHODS

        /// <summary>
        /// With isAjax true the constructor only stores the view, because an AJAX call needs only
        /// Ajax_GetContent.
        /// </summary>
        public MakeSearchablePresenter(MakeSearchableView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            // Kept as the typed interface so the members specific to this view, such as
            // SetActionListDataSource and GetIdForActionList, can be called.
            _localView = view;

            try
            {
                if (!isAjax)
                {
                    //Delete any MS records older than 12 hours old.
                    CleanDatabase();

                    // Passes the raw msId form value to the view; it may be null, and nothing here
                    // checks it.
                    _localView.MakeSearchableId = _formData["msId"];

                    var pdfCaptureSettings = new XmlKeyedSection.PdfCaptureSettings();
                    // Capacity 3 matches the three settings checked below; each disabled setting
                    // adds the action it controls.
                    var unavailableValues = new List<MakeSearchableAction>(3);
                    if (!pdfCaptureSettings.PdfCaptureOriginal)
                        unavailableValues.Add(MakeSearchableAction.CaptureAsIs);
                    if (!pdfCaptureSettings.PdfCaptureMakeSearchable)
                        unavailableValues.Add(MakeSearchableAction.MakeSearchablePdf);
                    if (!pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm)
                        unavailableValues.Add(MakeSearchableAction.StoreOcrInDbCaptureAsIs);

                    // Null means no default is preselected, which is the result when every action
                    // is disabled.
                    MakeSearchableAction? selectedValue = null;

                    //If they're all available, nothing will be unavailable (we know in this situation there are three values), so we don't need to try and find one here, but if there is one, then we want to make sure it is available as a default.
                    if(unavailableValues.Count < Enum.GetValues(typeof(MakeSearchableAction)).Length)
                    {
                        // Enum.GetValues lists members by underlying value, so the default is the
                        // lowest-valued action that is still enabled; if only CaptureAsIs is
                        // disabled, whichever of the other two has the lower value is chosen.
                        foreach (MakeSearchableAction requestedAction in Enum.GetValues(typeof(MakeSearchableAction)))
                        {
                            if (!unavailableValues.Contains(requestedAction))
                            {
                                selectedValue = requestedAction;
                                break;
                            }
                        }
                    }

                    //resolve search-safe action based on available settings and file content:
                    if (selectedValue.HasValue &&
                        Guid.TryParse(_formData["msId"], out Guid msId))
                    {
                        // The default is refined only when one exists and msId is a valid Guid; if
                        // the record cannot be loaded, the first enabled action stays as the
                        // default.
                        var makeSearchable = new BusinessObjects.MakeSearchable();
                        if (makeSearchable.LoadByPrimaryKey(msId))
                            selectedValue = ResolveSearchSafeAction(selectedValue.Value, makeSearchable, pdfCaptureSettings);
                    }

                    // The combo box data source leaves out the unavailable actions; selectedValue
                    // may still be null here.
                    _localView.SetActionListDataSource(new Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBoxEnumDataSource<MakeSearchableAction>(unavailableValues.ToArray()), selectedValue);
                }
            }
            catch (Exception ex)
            {
                // Setup errors are logged and shown on the page instead of being rethrown.
                _localView.LogAndShowException(ex);
            }
        }

        /// <summary>
        /// Validates in order: posted action, msId present, msId a Guid, record exists. Each
        /// failure throws MissingFieldException, which the catch below wraps.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            try
            {
                string sResult = string.Empty;

                var actionValue = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.
                    OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, _localView.GetIdForActionList());

               
                  
                // A missing combo box value and an empty one are treated the same way.
                if (actionValue == null ||
                    string.IsNullOrEmpty(actionValue.Value))
                    throw new MissingFieldException(Properties.Resources.exception_CannotDetermineAction);

                // Enum.TryParse accepts the member name or a numeric string.
                if (!Enum.TryParse(actionValue.Value, out MakeSearchableAction stateAction))
                    throw new MissingFieldException(Properties.Resources.exception_CannotDetermineAction);

                // Null is checked separately from parsing, but both failures report the same
                // resource message.
                if (_formData["msId"] == null)
                    throw new MissingFieldException(Properties.Resources.exception_CannotDetermineMakeSearchableItem);
                if (!Guid.TryParse(_formData["msId"], out Guid msId))
                    throw new MissingFieldException(Properties.Resources.exception_CannotDetermineMakeSearchableItem);

                // The loaded record supplies the file name and bytes that ResolveSearchSafeAction
                // needs, so the posted action is resolved again against fresh settings and may be
                // replaced before dispatch.
                BusinessObjects.MakeSearchable ms = new BusinessObjects.MakeSearchable();
                if (!ms.LoadByPrimaryKey(msId))
                    throw new MissingFieldException(Properties.Resources.exception_CannotDetermineMakeSearchableItem);

                //safety-resolve the action:
                stateAction = ResolveSearchSafeAction(stateAction, ms, new XmlKeyedSection.PdfCaptureSettings());

                //Capture or OCR:
                if (stateAction == MakeSearchableAction.CaptureAsIs)
                    CaptureAsIs(ms);
                else if (stateAction == MakeSearchableAction.MakeSearchablePdf)
                    MakeSearchablePdf(ms);
                else if (stateAction == MakeSearchableAction.StoreOcrInDbCaptureAsIs)
                {
                    //Store OCR in DB & capture as-is:
                    StoreOcrInDbCaptureAsIs(ms);
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the validation ones above, is wrapped with a script
                // that hides the open message box on the client.
                throw new WrapperExceptionWithCloseFunctionException(ex, Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideMessageBoxString());
            }

            // Reached only when no exception was thrown; shows the upload-success box with the
            // capture page's shared close function.
            return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.
                Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(Properties.Resources.capture_FileUploadSuccessful, string.Empty, string.Empty, Properties.Resources.button_CLOSE, CapturePagePresenter.CaptureSuccessMessageBoxAndActionBoxCloseFunction);
        }

        #endregion PUBLIC METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Runs the purge on a separate thread so the page load does not wait on the delete.
        /// </summary>
        private void CleanDatabase()
        {
            //Delete any MS records older than 12 hours old on a background thread.
            Thread thread = new Thread(() =>
            {
                // The exception is caught and logged inside the thread, because an unhandled
                // exception on a worker thread would end the process instead of reaching the
                // constructor's catch.
                try
                {
                    DateTime timeCutoff = DateTime.UtcNow;
                    // The cutoff is twelve hours before now in UTC; at 15:00 UTC, records older
                    // than 03:00 UTC are removed.
                    timeCutoff = timeCutoff.Subtract(new TimeSpan(12, 0, 0));
                    MakeSearchableCollection.DeleteOlderThan(timeCutoff, true);
                }
                catch (Exception ex)
                {
                    Base.Utility.Utility.LogException(ex);
                }
            });

            // Below-normal priority keeps the purge from competing with request threads.
            thread.Priority = ThreadPriority.BelowNormal;
            thread.Start();
        }

        /// <summary>
        /// Captures with indexing enabled; the returned Document or PostScanDocument is not needed
        /// here.
        /// </summary>
        private void CaptureAsIs(BusinessObjects.MakeSearchable ms)
        {
            _CaptureAsIs(ms, true);

            //Delete the MS record from the database...now that the file is captured, it is no longer needed.
            ms.MarkAsDeleted();
            // Save after MarkAsDeleted is what removes the row, and it happens only if the capture
            // above did not throw.
            ms.Save();
        }

        /// <summary>
        /// Creates a QCard for the record's coding time, saves it, attaches the file to it, logs
        /// the upload and deletes the record.
        /// </summary>
        private void MakeSearchablePdf(BusinessObjects.MakeSearchable ms)
        {
            //-- Attempt to create the QCard
            // If all parameters are valid, then create the card...
            // We must do this in this order to make sure that if something goes wrong,
            //  we don't have orphaned records.

            QCard qCard = new QCard();
            qCard.AddNew();

            // Create a dictionary to hold the approval processes we're initiating
            Dictionary<Guid, Guid> approvalProcessTypeAudithItemIds = new Dictionary<Guid, Guid>();
            // The out parameter replaces the empty dictionary created on the line above; the
            // returned map and the audit item map are both passed to the card.
            Dictionary<Guid, Guid> preDocTypeApprovalProcesses = Dravobex.ContentCentral.BusinessObjects.Document.XmlToApprovalProcesses(ms.ApprovalProcessesXml, out approvalProcessTypeAudithItemIds);

            // A coding time outside these four cases leaves the card with only AddNew applied
            // before it is saved.
            switch (ms.CodingTimeEnum)
            {
                case QCardCodingTime.PreCapture:
                    qCard.SetCreatePreCaptureAtomic(null, ms.UserId.Value, ms.DocTypeId.Value, Dravobex.ContentCentral.BusinessObjects.Document.XmlToFieldsById(ms.FieldsXml), preDocTypeApprovalProcesses, approvalProcessTypeAudithItemIds, 0, true, false, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, null, null, false);
                    break;
                case QCardCodingTime.PostCapture:
                    qCard.SetCreatePostCaptureAtomic(null, ms.UserId.Value, 0, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false);
                    // The post-capture setup call takes no document type, so it is assigned
                    // afterwards.
                    qCard.DocTypeId = ms.DocTypeId;
                    break;
                case QCardCodingTime.Versatile:
                    qCard.SetCreateVersatileAtomic(null, ms.UserId.Value, ms.DocTypeId.Value, ms.QueueTypeEnum.Value, Dravobex.ContentCentral.BusinessObjects.Document.XmlToFieldsById(ms.FieldsXml), preDocTypeApprovalProcesses, approvalProcessTypeAudithItemIds, 0, true, false, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false);
                    break;
                case QCardCodingTime.OcrOnly:
                    qCard.SetCreateOcrOnlyAtomic(null, ms.UserId.Value, ms.DocTypeId.Value, 0, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false);
                    break;
            };

            // The card is saved before the file is attached, following the order described at the
            // top of this method.
            qCard.Save();

            // Attaches the file name and bytes from the MakeSearchable record to the saved card.
            BusinessObjects.MakeSearchable.SaveQCardAndDocumentForCapture(qCard, ms.ElectronicCaptureDocumentName, ms.ElectronicCaptureDocument);

            //Log this action
            LogEntry logEntry = new LogEntry();
            logEntry.AddNew();
            logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureElectronicUpload.ToString();
            logEntry.CodingTimeEnum = ms.CodingTimeEnum;
            logEntry.UserId = ms.UserId.Value;
            logEntry.DomainUserName = ms.UpToUserByUserId.DomainUserName;
            // Reads the caller's address from HttpContext.Current, so this method needs a live
            // request.
            logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            if (qCard != null) logEntry.QCardId = qCard.Id.Value;
            try
            {
                // A failed log save is ignored so that it does not stop the record from being
                // deleted below.
                logEntry.Save();
            }
            catch
            {
                // Do nothing
            }

            //Delete the MS record from the database...now that the file is captured, it is no longer needed.
            ms.MarkAsDeleted();
            ms.Save();
        }

        /// <summary>
        /// Captures as-is without indexing, then marks the result so the OCR text is stored
        /// separately. The type of the result depends on the coding time.
        /// </summary>
        private void StoreOcrInDbCaptureAsIs(BusinessObjects.MakeSearchable ms)
        {
            object captureResultObj = _CaptureAsIs(ms, false);

            QCard captureCard = null;
            if (captureResultObj != null)
            {
                // PreCapture and OcrOnly produce a Document. A card with action
                // MakeSearchableAsIsStoreOcr is created that points at the new document's id, and
                // the file is then attached to it.
                if (captureResultObj is Document)
                {
                    Document captureResultDoc = captureResultObj as Document;

                    captureCard = new QCard();
                    captureCard.AddNew();
                    captureCard.SetMakeSearchablePdfAtomic(ms.UserId.Value, ms.DocTypeId.Value, captureResultDoc.Id.Value, true, false);
                    captureCard.CodingTime = ms.CodingTime;
                    captureCard.ActionEnum = QCardAction.MakeSearchableAsIsStoreOcr;
                    captureCard.Save();

                    //Copy text from MS to the document.
                    BusinessObjects.MakeSearchable.SaveQCardAndDocumentForCapture(captureCard, ms.ElectronicCaptureDocumentName, ms.ElectronicCaptureDocument);
                }
                else if (captureResultObj is PostScanDocument)
                {
                    PostScanDocument captureResultDoc = captureResultObj as PostScanDocument;
                    // PostCapture and Versatile produce a queued PostScanDocument. No card is
                    // created; the flag is set on the queued item instead, and its thumbnail is
                    // built.
                    captureResultDoc.MakeSearchableAsIsStoreOcr = true;
                    captureResultDoc.Save();

                    // Create PostScan preview thumbnail
                    captureResultDoc.CreateThumbnail(captureResultDoc.DocumentPath);
                }
            }

            //Log this action
            LogEntry logEntry = new LogEntry();
            logEntry.AddNew();
            logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureElectronicUpload.ToString();
            logEntry.CodingTimeEnum = ms.CodingTimeEnum;
            logEntry.UserId = ms.UserId.Value;
            logEntry.DomainUserName = ms.UpToUserByUserId.DomainUserName;
            logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            // QCardId is set only in the Document branch; for a queued item or a null result the
            // entry has no card.
            if (captureCard != null) logEntry.QCardId = captureCard.Id.Value;
            try
            {
                logEntry.Save();
            }
            catch
            {
                // Do nothing
            }

            // The record is deleted whichever branch ran, including when the capture returned
            // null.
            ms.MarkAsDeleted();
            ms.Save();
        }

        /// <summary>
        /// Returns a Document for PreCapture and OcrOnly, a PostScanDocument for PostCapture and
        /// Versatile, and null for any other coding time. indexNow is passed through only on the
        /// Document path.
        /// </summary>
        private object _CaptureAsIs(BusinessObjects.MakeSearchable ms, bool indexNow)
        {
            object captureResultObj = null;

            //Build a Dictionary for the fields...
            Dictionary<Guid, string> dwFields = Dravobex.ContentCentral.BusinessObjects.Document.XmlToFieldsById(ms.FieldsXml);

            //Set all Auto Capture Date fields to now...
            DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
            // Only non-line-item search fields of the record's document type are checked for auto
            // capture dates.
            dtfc.LoadByDocTypeIdAndFieldType(ms.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);

            // Fields flagged AutoCaptureDate are overwritten, or added, with the current local
            // time in the field's own format and the invariant culture, whatever the user entered.
            foreach (DocTypeField dtf in dtfc)
                if (dtf.AutoCaptureDate.Value == true)
                    dwFields[dtf.Id.Value] = DateTime.Now.ToString(dtf.Format, System.Globalization.CultureInfo.InvariantCulture);

            switch (ms.CodingTimeEnum)
            {
                case QCardCodingTime.PreCapture:
                case QCardCodingTime.OcrOnly:
                    //Create a new Document...
                    using (MemoryStream ms2 = new MemoryStream(ms.ElectronicCaptureDocument, false))
                    {
                        // This instance is replaced by the return value of
                        // CaptureElectronicDocument below.
                        Dravobex.ContentCentral.BusinessObjects.Document newApprovedDocument = new Dravobex.ContentCentral.BusinessObjects.Document();

                        // Create a dictionary to hold the approval processes we're initiating
                        Dictionary<Guid, Guid> approvalProcessTypeAudithItemIds = new Dictionary<Guid, Guid>();
                        Dictionary<Guid, Guid> preDocTypeApprovalProcesses = Dravobex.ContentCentral.BusinessObjects.Document.XmlToApprovalProcesses(ms.ApprovalProcessesXml, out approvalProcessTypeAudithItemIds);

                        // Both PreCapture and OcrOnly records are captured with
                        // QCardCodingTime.PreCapture, and the byte length comes from the record's
                        // array.
                        newApprovedDocument = Dravobex.ContentCentral.BusinessObjects.Document.
                            CaptureElectronicDocument(null, ms.DocTypeId.Value, ms.ElectronicCaptureDocumentName, ms2,
                            dwFields, preDocTypeApprovalProcesses, approvalProcessTypeAudithItemIds,
                            _currentUser, HttpContext.Current.Request.UserHostAddress.ToString(),
                            null, null, ms.ElectronicCaptureDocument.Length,
                            WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false,
                            LogEntry.CaptureActionType.CaptureElectronicUpload, QCardCodingTime.PreCapture, 
                            BusinessObjects.Licensing.ContentCentralEdition.Professional, indexNow, null);

                        captureResultObj = newApprovedDocument;

                        //Record the page count on the current version...
                        try
                        {
                            DocumentVersion currentVersion = new DocumentVersion();
                            // The page count is recorded only when a current major version loads.
                            // Any failure while reading the PDF is swallowed, so the capture
                            // itself still stands.
                            if (currentVersion.LoadCurrentMajor(newApprovedDocument.Id.Value))
                            {
                                PDFDocumentLoadOptions pdfLoadOptions = new PDFDocumentLoadOptions(false);
                                using (PDFDocument capturedPdf = new PDFDocument(ms2, pdfLoadOptions))
                                {
                                    // PagesCaptured is set from the PDF's page collection, read
                                    // from the same in-memory stream that was used for capture.
                                    currentVersion.PagesCaptured = capturedPdf.Pages.Count;
                                    currentVersion.Save();
                                }
                            }
                        }
                        catch
                        {
                            //Do nothing
                        }
                    }

                    break;
                case QCardCodingTime.PostCapture:
                case QCardCodingTime.Versatile:
                    // Post-capture and versatile uploads go to a per-user folder under the
                    // post-scan queue instead of becoming documents immediately.
                    XmlKeyedSection.SystemFolders systemFoldersSect = new XmlKeyedSection.SystemFolders();
                    // Determine the absolute path...
                    string savePathA = systemFoldersSect.PostScanQueue;
                    // The folder name is the user's domain name with invalid path characters
                    // replaced by "_", followed by "_" and the user id.
                    savePathA = Path.Combine(savePathA, Dravobex.NetExt.IO.PathUtility.SubstituteInvalidPathChars(_currentUser.DomainUserName, "_") + "_" + _currentUser.Id.Value.ToString());

                    if (!Directory.Exists(savePathA))
                        Directory.CreateDirectory(savePathA);

                    //Get the file name...
                    string pspFileName = Path.GetFileName(Path.GetFileName(ms.ElectronicCaptureDocumentName));

                    //Format the Doc Type name according to the file naming policy from config file
                    pspFileName = DocTypeFileBuildItemCollection.BuildFileName(ms.DocTypeId.Value, dwFields, pspFileName, null);

                    //Construct the file path as needed...
                    string pspAbsoluteFilePath = FilePath.ConstructFilePath(Path.Combine(savePathA, pspFileName), true);

                    //Update the database...Also create the Workflow Trigger
                    using (DatabaseTransactionScope dts = new DatabaseTransactionScope())
                    {
                        // One page is the fallback for non-PDF files and for PDFs that cannot be
                        // read.
                        int pagesCaptured = 1;
                        //Try and get the number of pages...
                        if (Path.GetExtension(pspAbsoluteFilePath) == ".pdf")
                        {
                            try
                            {
                                PDFDocumentLoadOptions o = new PDFDocumentLoadOptions(false);
                                using (MemoryStream ms2 = new MemoryStream(ms.ElectronicCaptureDocument, false))
                                using (PDFDocument electronicCapturePdf = new PDFDocument(ms2, o))
                                    pagesCaptured = electronicCapturePdf.Pages.Count;
                            }
                            catch
                            {
                                //Do nothing
                            }
                        }

                        // The current user is passed both as the owner and as the capturing user,
                        // and the page count from above is passed with them.
                        PostScanDocument psd = PostScanDocument.AddDocToPostScanQueue(null, ms.DocTypeId.Value, ms.QueueTypeEnum.Value, _currentUser.Id.Value, _currentUser.Id.Value, _currentUser.DomainUserName, pspAbsoluteFilePath, dwFields, pagesCaptured, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, null);
                        
                        //Update the approval processes...
                        Dictionary<Guid, Guid> approvalProcessTypeAuditItemIds = new Dictionary<Guid, Guid>();
                        Dictionary<Guid, Guid> preDocTypeApprovalProcesses = Dravobex.ContentCentral.BusinessObjects.Document.XmlToApprovalProcesses(ms.ApprovalProcessesXml, out approvalProcessTypeAuditItemIds);
                        // Each approval process gets its audit item id when the XML supplied one,
                        // and null otherwise.
                        foreach (KeyValuePair<Guid, Guid> kvp in preDocTypeApprovalProcesses)
                        {
                            Guid? auditItemId = null;
                            if (approvalProcessTypeAuditItemIds.ContainsKey(kvp.Key))
                                auditItemId = approvalProcessTypeAuditItemIds[kvp.Key];
                            psd.SetApprovalProcess(kvp.Key, kvp.Value, auditItemId);
                        }
                        // Saved before the workflow trigger below, which reads the item's id, path
                        // and document type.
                        psd.Save();

                        captureResultObj = psd;

                        //Create the workflow trigger...
                        WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(psd.Id.Value, psd.UpToDocTypeByDocTypeId.CatalogId.Value, psd.DocTypeId.Value, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, psd.DocumentPath, dwFields, preDocTypeApprovalProcesses, approvalProcessTypeAuditItemIds, psd.UserId.Value, false, BusinessObjects.Licensing.ContentCentralEdition.Professional);

                        //Save the MS document to disk...
                        using (FileStream fs = new FileStream(pspAbsoluteFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                        using (BinaryWriter bw = new BinaryWriter(fs))
                        {
                            // The file is written to disk only after the queue row and workflow
                            // trigger have been created, and still inside the transaction scope.
                            bw.Write(ms.ElectronicCaptureDocument);
                            bw.Flush();
                            bw.Close();
                        }
                        
                        // The thumbnail is built from the file that was just written, so it must
                        // come after the write.
                        psd.CreateThumbnail(psd.DocumentPath);

                        // Reached only when every step inside the scope succeeded; any exception
                        // above skips it.
                        dts.Complete();
                    }

                    //DOCUMENT A LOG ENTRY...
                    LogEntry logEntry = new LogEntry();
                    logEntry.AddNew();
                    logEntry.Action = LogEntry.CaptureActionType.CaptureElectronicUpload.ToString();
                    logEntry.CodingTimeEnum = ms.CodingTimeEnum;
                    logEntry.UserId = _currentUser.Id.Value;
                    logEntry.DomainUserName = _currentUser.DomainUserName;
                    logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                    // This entry records the queued file path and carries no card id.
                    logEntry.DocumentPath = pspAbsoluteFilePath;
                    try
                    {
                        // A failed log save is ignored here too, so the queued capture is still
                        // returned.
                        logEntry.Save();
                    }
                    catch
                    {
                        //Don't make a fuss over not being able to save this log entry...
                    }
                    
                    break;
            }

            // Stays null when the coding time matched none of the four cases.
            return captureResultObj;
        }

        /// <summary>
        /// Combines the requested action with the stored file name and bytes, the semantic search
        /// setting and the original-form capture setting, and returns the action chosen by
        /// ElectronicPdfCaptureSearchabilityPolicy. It is used for both the default choice and the
        /// final dispatch.
        /// </summary>
        private static MakeSearchableAction ResolveSearchSafeAction(MakeSearchableAction requestedAction, BusinessObjects.MakeSearchable makeSearchable, XmlKeyedSection.PdfCaptureSettings pdfCaptureSettings)
        {
            var semanticSettings = new XmlKeyedSection.SearchSettings();
            return Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.ElectronicPdfCaptureSearchabilityPolicy.ResolveAction(requestedAction, makeSearchable.ElectronicCaptureDocumentName, semanticSettings.SemanticSearchEnabled, pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm, makeSearchable.ElectronicCaptureDocument);
        }

        #endregion PRIVATE METHODS

        #region PRIVATE PROPERTIES

        /// <summary>
        /// Holds the view passed to the constructor, so it is never reassigned after construction.
        /// </summary>
        private MakeSearchableView_I _localView { get; set; }

        #endregion PRIVATE PROPERTIES
    } //public class MakeSearchablePresenter
} //namespace Dravobex.ContentCentral.WebUI.CaptureNew
