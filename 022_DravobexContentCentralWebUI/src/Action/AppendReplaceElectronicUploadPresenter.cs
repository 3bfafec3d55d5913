/*
 * Lets a user append an uploaded file to a document's current major version, or replace that
 * version, and then applies the upload. The constructor reads the append flag from the form data
 * and calls InitializeAndReturnDocName. That method fills _docInfo and throws if the document, its
 * file, its type, the user's permission or its check-out state blocks the action. On a non-Ajax
 * request the constructor also fills the action box. On the Ajax post, Ajax_GetContent checks the
 * posted action and upload id and calls ProcessUploadedFile. That method either queues the upload
 * into the QCard capture job, merges its PDF pages into a new version, or copies it in as a new
 * version.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using O2S.Components.PDF4NET;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Each request builds its own instance; _isAppend and _docInfo are set in the constructor, and
    /// every later step reads them.
    /// </summary>
    public class AppendReplaceElectronicUploadPresenter : LocalUserControlMaterialDesignPresenter
    {
        #region Constructors

        public AppendReplaceElectronicUploadPresenter(AppendReplaceElectronicUploadView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            bool? isAppend_nullable = KeyValueUtility.GetIsDocumentAppendFromCollection(_formData);
            // A missing key and an explicit false both give false, so any request without the flag
            // is handled as a replace.
            _isAppend = (isAppend_nullable != null && isAppend_nullable.Value);

            // Runs for Ajax and non-Ajax requests alike, so _docInfo is filled before
            // Ajax_GetContent reaches ProcessUploadedFile; any failed check throws out of the
            // constructor.
            string docName = InitializeAndReturnDocName();

            if (!isAjax)
            {
                // Sends the append flag back with the confirm click, so the Ajax post carries the
                // value that the constructor reads from _formData.
                _localView.AdditionalFormDataOnConfirmButtonClick = KeyValueUtility.GetFormDataForIsDocumentAppend(_isAppend);

                _localView.ItemName = docName;

                // CaptureAsIs is preselected; for an uploaded PDF in append mode, that choice
                // leads to the in-place page merge in ProcessUploadedFile.
                _localView.SetActionListDataSource(new OnDemandComboBoxEnumDataSource<MakeSearchableAction>(MakeSearchableAction.StoreOcrInDbCaptureAsIs), MakeSearchableAction.CaptureAsIs);

                // Shown only for appends when the capture settings allow inserting at the start;
                // ProcessUploadedFile checks the same setting again, so a posted Beginning value
                // has no effect when the setting is off.
                _localView.AppendPositionControlIsVisible = _isAppend && new PdfCaptureSettings().PdfAllowAppendingAtBeginningOfDoc;
                _localView.SetAppendPositionDataSource(new OnDemandComboBoxEnumDataSource<PdfAppendPosition>(), PdfAppendPosition.End);

                string actionName = _isAppend ? Resources.appendreplaceelectronicupload_title_AppendElectronicUpload :
                    Resources.appendreplaceelectronicupload_title_ReplaceElectronicUpload;
                _localView.ShowActionBox(actionName);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the document for the current action item and stores its type id, id and current
        /// major version id in _docInfo. Returns the file name of that version's stored file.
        /// Checks run in a fixed order and each throws a localized message: file type, then PDF
        /// extension and file existence (append only), then edit permission, then check-out by
        /// another user.
        /// </summary>
        private string InitializeAndReturnDocName()
        {
            Guid? currentActionItemId = GetCurrentActionItemId();
            if (currentActionItemId == null)
            {
                throw new Exception(Resources.exception_CannotLoadDocument);
            }

            Document doc = GetDocumentFromIdByContentLocation(currentActionItemId);

            // .Value throws if the loaded document has no Id.
            Guid docId = doc.Id.Value;

            Guid currentDocVersionMajorId = Document.GetDocCurrentVersionMajorId(docId).Value;

            _docInfo = new DocIdDocInfo(doc.DocTypeId.Value, docId, currentDocVersionMajorId);

            string docPath = DocumentVersion.GetDocPathByDocVersionId(currentDocVersionMajorId);
            string docName = Path.GetFileName(docPath);

            AppendReplaceHelper.EnsureFileTypeIsCompatibleWithAppendReplace(docName);

            // The extension comparison ignores case, so "report.PDF" passes; "report.tif" fails
            // here for an append but is allowed for a replace.
            if (_isAppend &&
                String.Compare(Path.GetExtension(docPath), ".pdf", true) != 0)
            {
                throw new Exception(Resources.appendreplaceelectronicupload_DocumentNotPDF);
            }

            if (_isAppend &&
                !File.Exists(docPath))
            {
                throw new Exception(Resources.exception_DocumentFileNotFound);
            }

            DocTypePermission unifiedPermissions = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, docId, null, null, null);
            // && binds tighter than ||, so this is true when the user may edit in general, or when
            // the view shows the approval queue and the user may edit there.
            bool isValid = unifiedPermissions.AllowDocEdit.Value ||
                _localView.ContentLocation.GetValueOrDefault() == GridColumn.TypeOfGrid.ApprovalQueue &&
                    unifiedPermissions.AllowDocEditInApprovalQueue.Value;
            if (!isValid)
            {
                throw new Exception(Resources.appendreplaceelectronicupload_NoPermissionToEdit);
            }

            // A check-out record for this file path blocks the action only when it belongs to
            // another user; a check-out by the current user passes.
            DocumentCheckedOut dcoVerify = new DocumentCheckedOut();
            if (dcoVerify.LoadCustom(docPath))
            {
                if (dcoVerify.UserId != _currentUser.Id)
                {
                    string foundUserName = dcoVerify.UpToUserByUserId.DomainUserName;

                    throw new Exception(string.Format(Resources.appendreplaceelectronicupload_DocumentCheckedOutByFormat, foundUserName));
                }
            }

            return docName;
        }

        /// <summary>
        /// Applies the upload stored in session under uploadId. It uses the form's action and
        /// append position and the mode and document set in the constructor. Throws when no file
        /// was uploaded or its type is not supported.
        /// </summary>
        private void ProcessUploadedFile(Guid uploadId)
        {
            UploadHelper.UploadedFileMetadata[] ufms = UploadHelper.GetUploadedFileMetadataFromSession(_localView.GetSessionState(), uploadId);

            if (ufms == null || ufms.Length == 0)
            {
                throw new Exception(Resources.exception_SelectAFileToUpload);
            }

            // Only the first uploaded file in the session entry is processed.
            UploadHelper.UploadedFileMetadata ufm = ufms[0];
            // The finally block removes the uploaded file whether processing succeeds or throws.
            try
            {
                // Lower-cased so that the ".pdf" suffix test below also matches "SCAN.PDF".
                string fileName = ufm.FileName.ToLowerInvariant();
                if (!AppendReplaceHelper.IsAppendOrReplaceSupportedForFileByFileName(fileName))
                {
                    throw new Exception(Resources.action_appendreplaceelectronicupload_InvalidFileTypeSelected);
                }

                // Enum.Parse throws ArgumentException if the posted value matches no member of
                // MakeSearchableAction.
                MakeSearchableAction action = (MakeSearchableAction)Enum.Parse(typeof(MakeSearchableAction), _localView.SelectedAction.Value);

                // Here true means "route through the capture job". Example: scan.tif with
                // CaptureAsIs gives true because it is not a PDF; a.pdf with MakeSearchablePdf
                // gives true; a.pdf with CaptureAsIs stays false.
                bool replace = false;
                if (action == MakeSearchableAction.MakeSearchablePdf) { replace = true; }
                if (!fileName.EndsWith(".pdf", StringComparison.InvariantCulture)) { replace = true; }

                // True only when the setting allows it, a position was posted, and that position
                // parses to Beginning; otherwise pages go at the end.
                bool insertAtBeginningOfDoc =
                    new PdfCaptureSettings().PdfAllowAppendingAtBeginningOfDoc &&
                    _localView.SelectedAppendPosition != null &&
                    (PdfAppendPosition)Enum.Parse(typeof(PdfAppendPosition), _localView.SelectedAppendPosition.Value) == PdfAppendPosition.Beginning;

                // The capture job does the rest later, so the direct version paths below are
                // skipped.
                if (replace)
                {
                    SaveImageToQCardCaptureJob(ufm, insertAtBeginningOfDoc);
                    return;
                }

                // The page merge runs only for an append with CaptureAsIs. Every other combination
                // that reaches this point takes the else branch, which copies the upload in
                // unchanged.
                if (_isAppend && action == MakeSearchableAction.CaptureAsIs)
                {
                    Guid docId = _docInfo.DocId;
                    Document doc = new Document();
                    // If the document no longer loads, no version is created; only the uploaded
                    // file is removed in finally.
                    if (doc.LoadByPrimaryKey(docId))
                    {
                        // Read before AddVersionMajor, because after that call CurrentVersionMajor
                        // refers to the new version.
                        string currentDocPath = doc.CurrentVersionMajor.GetDocPath();
                        string currentThumbnailPath = doc.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;

                        // The merged output is written to a temp file first, then copied to the
                        // new version's path once that path exists.
                        string tempPathForConvert = Path.GetTempFileName();

                        long documentFileSize = 0L;

                        // Get PDFs
                        PDFDocument pdfOriginal = FileConverter.OpenPdfDocumentWithRepair(currentDocPath);
                        pdfOriginal.SerialNumber = Pdf4NetSerialNumber;
                        PDFDocument pdfNew = FileConverter.OpenPdfDocumentWithRepair(ufm.Path);

                        // Merges in memory into pdfOriginal; the current version's file on disk is
                        // left untouched.
                        AddPagesToPdf(pdfOriginal, pdfNew, insertAtBeginningOfDoc);

                        // Convert to PDF/A
                        ImageCaptureSettings imageCaptureSettings = new ImageCaptureSettings();
                        // Either branch writes the merged document to the temp file. pdfNew is
                        // disposed only after that, since its pages were added to pdfOriginal.
                        if (imageCaptureSettings.GeneratePDFA)
                        {
                            PdfGeneration.ConvertToPdfA_1b_DisposingInputPDF(pdfOriginal, tempPathForConvert);
                        }
                        else
                        {
                            pdfOriginal.Save(tempPathForConvert);
                            pdfOriginal.Dispose();
                        }
                        pdfNew.Dispose();

                        // Creates the new major version tagged Append; from here on,
                        // CurrentVersionMajor and GetDocPath refer to it.
                        doc.AddVersionMajor(_currentUser.UserName, DocumentVersion.ActionEnum.Append);

                        string newDocPath = doc.CurrentVersionMajor.GetDocPath();

                        File.Copy(tempPathForConvert, newDocPath, true);
                        File.Delete(tempPathForConvert);

                        // The size stays 0 if the copy left no file at the new path.
                        if (File.Exists(newDocPath))
                        {
                            FileInfo fi = new FileInfo(newDocPath);
                            documentFileSize = fi.Length;
                        }

                        // Form processing is best effort: any exception inside is swallowed, and
                        // the version is still saved below without the form updates.
                        if (doc.CurrentVersionMajor.IsCaptureForm.Value)
                        {
                            try
                            {
                                using (PDFDocument formPdf = new PDFDocument(newDocPath))
                                {
                                    formPdf.SerialNumber = Pdf4NetSerialNumber;

                                    Dictionary<string, string> formFieldsByName = DocTypeCaptureForm.GetFormFields(
                                        formPdf,
                                        doc.DocTypeId.Value,
                                        doc.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                                    DocTypeCaptureForm.RejectUnsafeFormFieldValues(formFieldsByName);

                                    // The count read from the new file replaces whatever was
                                    // stored for this version.
                                    int numSignaturesInCaptureForm = DocTypeCaptureForm.GetSignatureCount(formPdf);
                                    // always overwrite saved values
                                    doc.CurrentVersionMajor.DocumentVersionForm.SignatureCount = numSignaturesInCaptureForm;

                                    // Insert form field contents into the header fields
                                    var lineItemVisibleHiddenFields = new DocTypeFieldCollection();
                                    lineItemVisibleHiddenFields.LoadByDocTypeIdAndFieldType(doc.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);

                                    var fieldsByIdToUpdateForHeader = doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

                                    // Each form field name is matched, ignoring case, against the
                                    // names in the loaded field collection. For example, form
                                    // field "invoiceno" matches a field named "InvoiceNo", and its
                                    // value overwrites the entry under that field's id. Names with
                                    // no match are skipped.
                                    foreach (var kvp in formFieldsByName)
                                    {
                                        var dtf = lineItemVisibleHiddenFields.FirstOrDefault(x => String.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);

                                        if (dtf != null)
                                        {
                                            fieldsByIdToUpdateForHeader[dtf.Id.Value] = kvp.Value;
                                        }
                                    }
                                    doc.SetFieldsAndValues(fieldsByIdToUpdateForHeader);

                                    // The full set of form fields is stored as XML on the
                                    // version's form record, including names that matched no
                                    // field.
                                    doc.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFieldsByName);

                                    doc.CurrentVersionMajor.DocumentVersionForm.Save();
                                }
                            }
                            catch
                            {
                                // couldn't extract form fields
                            }
                        }

                        // Saved after form processing, so the size and version record are written
                        // even when form extraction failed.
                        doc.CurrentVersionMajor.DocumentVersionFile.FileSize = documentFileSize;
                        doc.CurrentVersionMajor.Save();

                        doc.ModifiedUtc = DateTime.UtcNow;
                        doc.Save();

                        // Prepending changes the first page, so a thumbnail is rendered from the
                        // new file; appending keeps the first page, so the old version's thumbnail
                        // is copied.
                        if (insertAtBeginningOfDoc)
                        {
                            doc.CreateThumbnail(newDocPath);
                        }
                        else
                        {
                            doc.CopyThumbnail(currentThumbnailPath);
                        }

                        // Queues a service command naming the new version id for the catalog of
                        // the document's type.
                        if (doc.DocTypeId.HasValue)
                        {
                            var serviceCommand = new ServiceCommand();
                            serviceCommand.AddNew();
                            var docVersionIds = new List<Guid>();
                            docVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
                            var docType = new DocType();
                            docType.LoadByPrimaryKey(doc.DocTypeId.Value);
                            serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(docType.CatalogId.Value, docVersionIds);
                            serviceCommand.Save();
                        }

                        // Copy to secondary
                        Document.CopyToDocumentSecondary(newDocPath, doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, doc.CurrentVersionMajor.DocumentVersionFile.BaseName, doc.Id.Value);
                    }
                }
                else
                {
                    // Copies the uploaded file in as a new major version tagged Replace, with no
                    // PDF processing besides counting pages and reading form fields.
                    Guid docId = _docInfo.DocId;
                    Document doc = new Document();
                    if (doc.LoadByPrimaryKey(docId))
                    {
                        string ufmPath = ufm.Path;

                        string currentDocPath = doc.CurrentVersionMajor.GetDocPath();
                        string currentThumbnailPath = doc.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;

                        doc.AddVersionMajor(_currentUser.UserName, DocumentVersion.ActionEnum.Replace);

                        string newDocPath = doc.CurrentVersionMajor.GetDocPath();

                        File.Copy(ufmPath, newDocPath, true);

                        // Uses the size from the upload metadata rather than reading the copied
                        // file.
                        long documentFileSize = ufm.Length;

                        // Stays 1 for non-PDF files and for PDFs that fail to open.
                        int pagesCaptured = 1;


                        // Attempt to get PagesCaptured value if PDF document, defaults to 1
                        if (Path.GetExtension(newDocPath) == ".pdf")
                        {
                            try
                            {
                                var pdf = new PDFDocument(newDocPath);
                                pagesCaptured = pdf.Pages.Count;
                                pdf.Dispose();
                            }
                            catch
                            {
                                // couldn't load PDF to get pages captured
                            }
                        }
                        doc.CurrentVersionMajor.PagesCaptured = pagesCaptured;

                        if (doc.CurrentVersionMajor.IsCaptureForm.Value)
                        {
                            try
                            {
                                using (PDFDocument formPdf = new PDFDocument(newDocPath))
                                {
                                    formPdf.SerialNumber = Pdf4NetSerialNumber;

                                    Dictionary<string, string> formFieldsByName = DocTypeCaptureForm.GetFormFields(
                                        formPdf,
                                        doc.DocTypeId.Value,
                                        doc.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                                    DocTypeCaptureForm.RejectUnsafeFormFieldValues(formFieldsByName);

                                    int numSignaturesInCaptureForm = DocTypeCaptureForm.GetSignatureCount(formPdf);
                                    // always overwrite saved values
                                    doc.CurrentVersionMajor.DocumentVersionForm.SignatureCount = numSignaturesInCaptureForm;

                                    // Insert form field contents into the header fields
                                    var lineItemVisibleHiddenFields = new DocTypeFieldCollection();
                                    lineItemVisibleHiddenFields.LoadByDocTypeIdAndFieldType(doc.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);

                                    var fieldsByIdToUpdateForHeader = doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

                                    foreach (var kvp in formFieldsByName)
                                    {
                                        var dtf = lineItemVisibleHiddenFields.FirstOrDefault(x => String.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);

                                        if (dtf != null)
                                        {
                                            fieldsByIdToUpdateForHeader[dtf.Id.Value] = kvp.Value;
                                        }
                                    }
                                    doc.SetFieldsAndValues(fieldsByIdToUpdateForHeader);

                                    doc.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFieldsByName);

                                    doc.CurrentVersionMajor.DocumentVersionForm.Save();
                                }
                            }
                            catch
                            {
                                // couldn't extract form fields
                            }
                        }

                        doc.CurrentVersionMajor.DocumentVersionFile.FileSize = documentFileSize;
                        doc.CurrentVersionMajor.Save();

                        doc.ModifiedUtc = DateTime.UtcNow;
                        doc.Save();

                        // The content was replaced, so the thumbnail is always rendered again from
                        // the new file.
                        doc.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(newDocPath, false);

                        if (doc.DocTypeId.HasValue)
                        {
                            var serviceCommand = new ServiceCommand();
                            serviceCommand.AddNew();
                            var docVersionIds = new List<Guid>();
                            docVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
                            var docType = new DocType();
                            docType.LoadByPrimaryKey(doc.DocTypeId.Value);
                            serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(docType.CatalogId.Value, docVersionIds);
                            serviceCommand.Save();
                        }

                        // Copy to secondary
                        Document.CopyToDocumentSecondary(newDocPath, doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, doc.CurrentVersionMajor.DocumentVersionFile.BaseName, doc.Id.Value);
                    }
                }
            }
            finally
            {
                // Runs on success and on every exception thrown above.
                UploadHelper.RemoveUploadedFile(ufm.Path);
            }
        }

        /// <summary>
        /// Moves all pages of pdfNew into pdfOriginal. insertAt increases with each insert, so the
        /// new pages keep their order. Example: original A,B and new X,Y give X,Y,A,B at the
        /// beginning, or A,B,X,Y at the end.
        /// </summary>
        private void AddPagesToPdf(PDFDocument pdfOriginal, PDFDocument pdfNew, bool insertAtBeginningOfDoc)
        {
            if (insertAtBeginningOfDoc)
            {
                int insertAt = 0;
                foreach (var pageToInsert in pdfNew.Pages)
                {
                    pdfOriginal.Pages.Insert(insertAt++, pageToInsert);
                }
            }
            else
            {
                foreach (var pageToAppend in pdfNew.Pages)
                {
                    pdfOriginal.Pages.Add(pageToAppend);
                }
            }
        }

        /// <summary>
        /// Records the target document in a QCard, then stores three capture job input items under
        /// one shared group id. They are, in order: the QCard rendered as a PDF, the uploaded
        /// file's bytes, and the SystemStop QCard as a PDF. The capture job then applies the upload
        /// later.
        /// </summary>
        private void SaveImageToQCardCaptureJob(UploadHelper.UploadedFileMetadata ufm, bool insertAtBeginningOfDoc)
        {
            QCard qcard = new QCard();

            if (_isAppend)
            {
                qcard.SetAppendAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false, insertAtBeginningOfDoc);
            }
            else
            {
                qcard.SetReplaceAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false);
            }

            // Saved before the scope opens, so qcard.Id and qcard.DocTypeId are available to the
            // items below.
            qcard.Save();

            // do all in one transaction to avoid orphaned capture job input items
            Guid qCardItemGroupId = Guid.NewGuid();
            int countQCardItem = 0;

            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                CaptureJob cj = new CaptureJob();
                // The capture job is looked up by the QCard's document type.
                cj.LoadDatabaseQCardCaptureJob(qcard.DocTypeId.Value);

                // first - QCard
                CaptureJobInputItem cjii = new CaptureJobInputItem();
                cjii.AddNew();
                cjii.CaptureJobId = cj.Id;
                cjii.ItemGroup = qCardItemGroupId;
                cjii.LastItemInGroup = false;
                cjii.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                // The name uses local time in the form yyyy-MM-dd_HH-mm-ss followed by the
                // counter, "_0.pdf" for this first item, while LastWriteTimeUtcTicks uses UTC.
                cjii.Name = DateTime.Now.ToString("yyyy-MM-dd") + "_" + DateTime.Now.ToString("HH-mm-ss") + "_" + countQCardItem.ToString("D") + ".pdf";
                cjii.QCardId = qcard.Id;
                cjii.Priority = cj.Priority.Value;
                countQCardItem = countQCardItem + 1;

                using (MemoryStream memStream = new MemoryStream())
                {
                    // Create QCard as PDF
                    QCardPdf qcardPdf = new QCardPdf();
                    qcardPdf.CreateQCardPdf(qcard, memStream, null, AutoPrintQCardOnOpen.NoPrint);
                    // The stream is rewound after CreateQCardPdf writes to it, so ReadBytes starts
                    // from the first byte; the length is cast to int.
                    memStream.Position = 0;
                    using (BinaryReader reader = new BinaryReader(memStream))
                    {
                        cjii.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)memStream.Length);
                    }
                }
                cjii.Save();

                // second - our image
                string fileExtension = Path.GetExtension(ufm.FileName);
                // Example: a group id written as 32 hex digits without hyphens, then "_1", then
                // the upload's original extension such as ".tif".
                string imageName = qCardItemGroupId.ToString("N") + "_" + countQCardItem.ToString("D") + fileExtension;
                countQCardItem = countQCardItem + 1;

                cjii = new CaptureJobInputItem();
                cjii.AddNew();
                cjii.CaptureJobId = cj.Id;
                cjii.DirectScanLastPage = false;
                cjii.ItemGroup = qCardItemGroupId;
                cjii.LastItemInGroup = false;
                cjii.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                cjii.Name = imageName;
                cjii.Priority = cj.Priority.Value;
                cjii.CaptureJobInputItemData.ItemData = File.ReadAllBytes(ufm.Path);
                cjii.Save();

                // third - blank separator
                QCard qcardBlank = new QCard();
                qcardBlank.LoadCustom(QCardReserved.SystemStop);
                cjii = new CaptureJobInputItem();
                cjii.AddNew();
                cjii.CaptureJobId = cj.Id;
                // Only this third item has DirectScanLastPage and LastItemInGroup set to true,
                // which marks the end of the group.
                cjii.DirectScanLastPage = true;
                cjii.ItemGroup = qCardItemGroupId;
                cjii.LastItemInGroup = true;
                cjii.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                cjii.Name = DateTime.Now.ToString("yyyy-MM-dd") + "_" + DateTime.Now.ToString("HH-mm-ss") + "_" + countQCardItem.ToString("D") + ".pdf";
                cjii.QCardId = qcardBlank.Id;
                cjii.Priority = cj.Priority.Value;
                countQCardItem = countQCardItem + 1;

                using (MemoryStream memStream = new MemoryStream())
                {
                    // Create QCard as PDF
                    QCardPdf qcardPdf = new QCardPdf();
                    qcardPdf.CreateQCardPdf(qcardBlank, memStream, null, AutoPrintQCardOnOpen.NoPrint);
                    memStream.Position = 0;
                    using (BinaryReader reader = new BinaryReader(memStream))
                    {
                        cjii.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)memStream.Length);
                    }
                }
                cjii.Save();

                // If any Save above throws, the scope is disposed without Complete and the input
                // items are not committed.
                scope.Complete();
            }
        }

        #endregion

        #region Overriding Methods

        /// <summary>
        /// Handles the confirm post. It checks that an action was chosen and an upload id was
        /// posted, then applies the upload and returns a script that shows a success box. Closing
        /// that box hides the action box and reloads the page.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            try
            {
                // Only checks that an action is present here; ProcessUploadedFile parses it later
                // through the view's SelectedAction.
                var action = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, _localView.GetIdForActionList());
                if (action == null || String.IsNullOrEmpty(action.Value))
                {
                    throw new MissingFieldException(Resources.exception_CannotDetermineAction);
                }

                var uploadID = KeyValueUtility.GetUploadIdFromCollection(_formData);
                if (uploadID == null)
                {
                    throw new Exception(Resources.exception_SelectAFileToUpload);
                }

                ProcessUploadedFile(uploadID.Value);

                // Doubled braces are literal in string.Format, so the result is "function() {
                // messagebox_hide();" plus the hide and reload scripts plus " }".
                string functionToExecuteOnConfirm = string.Format(
                    "function() {{ {0} }}",
                    "messagebox_hide();" +
                    Core.Ajax_GetHideActionBoxString() +
                    Core.Ajax_GetReloadCurrentPageFunctionString());

                return Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(
                      _isAppend ? Resources.action_appendreplaceelectronicupload_AppendSuccessful : Resources.action_appendreplaceelectronicupload_ReplaceSuccessful,
                      Resources.action_appendreplaceelectronicupload_SuccessDetail,
                      String.Empty,
                      Resources.button_CLOSE,
                      functionToExecuteOnConfirm);
            }
            catch (Exception ex)
            {
                // Any failure, including the validation errors above, is wrapped with the name of
                // the client function to run when the error box closes.
                throw new WrapperExceptionWithCloseFunctionException(ex, "action_electronicupload_toggleDisplayToUpload");
            }
        }

        #endregion

        #region Local Members

        /// <summary>
        /// Assigned to the SerialNumber of the PDFDocument objects opened for merging and form
        /// reading.
        /// </summary>
        private const string Pdf4NetSerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";

        /// <summary>
        /// Set once in the constructor from the form data; it chooses append or replace in the
        /// title, the checks, the version paths and the QCard.
        /// </summary>
        private bool _isAppend;
        private AppendReplaceElectronicUploadView_I _localView { get; set; }
        /// <summary>
        /// Holds the document type id, document id and current major version id that
        /// InitializeAndReturnDocName captured.
        /// </summary>
        private DocIdDocInfo _docInfo;

        #endregion
    }
}
