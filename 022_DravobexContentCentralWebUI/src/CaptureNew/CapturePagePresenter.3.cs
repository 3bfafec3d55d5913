/*
 * Two AJAX handlers of the capture page presenter, each returning client script as a string built
 * from shared presenter state (_formData, _session, _currentUser, _localView). The first takes the
 * first file of an electronic upload held in session and validates the posted field and
 * approval-group selections. It then routes the file: PDFs go into a make-searchable record stored
 * in the database, PreCapture and OcrOnly files are captured as documents at once, and PostCapture
 * and Versatile files are moved into a per-user post-scan queue folder inside a database
 * transaction. Once the upload is picked, its temporary file is removed in a finally block even
 * when later steps throw. The second handler finishes a direct-scan session by saving its images
 * to a capture job, logging, cleaning the session images and returning a success message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.SessionState;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// Throws before any cleanup when the doc type, coding time or upload can't be found. When
        /// a selection is invalid it returns the validation script plus a call that hides the
        /// upload display, and nothing is captured.
        /// </summary>
        private string Ajax_ProcessElectronicUploadAndReturnContent()
        {
            string script = string.Empty;
            NameValueCollection formData = _formData;
            string docTypeControlId = _localView.GetIdForDocTypeList();
            // The doc type id is read from the posted form under the id of the doc type list
            // control.
            Guid? currentDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(formData, docTypeControlId);
            if (!currentDocTypeId.HasValue)
            {
                throw new MissingFieldException(Properties.Resources.capture_CannotDetermineDocType);
            }
            // The loaded doc type is used only at the end, to bump its auto-increment fields.
            DocType currentDocType = new DocType();
            currentDocType.LoadByPrimaryKey(currentDocTypeId.Value);
            // Coding time decides the whole route below. PreCapture turns on field checks
            // during validation, while any other coding time turns on approval group checks.
            QCardCodingTime? codingTime = GetCodingTime(CaptureType.Electronic);
            if (!codingTime.HasValue)
            {
                throw new MissingFieldException(Properties.Resources.capture_CannotDetermineCodingTime);
            }
            // The upload id posted in the form is the key to the file metadata that the upload
            // step left in session.
            Guid? uploadId = KeyValueUtility.GetUploadIdFromCollection(_formData);
            if (!uploadId.HasValue)
            {
                throw new Exception(Properties.Resources.capture_NoFileChosenToUpload);
            }
            UploadHelper.UploadedFileMetadata[] uploads = UploadHelper.GetUploadedFileMetadataFromSession(_localView.GetSessionState(), uploadId.Value);
            if (uploads == null || uploads.Length == 0)
            {
                throw new Exception(Properties.Resources.capture_NoFileChosenToUpload);
            }
            // Only the first entry is processed; any further entries in the array are ignored
            // here.
            UploadHelper.UploadedFileMetadata fileMetadata = uploads[0];
            try
            {
                Dictionary<Guid, string> fieldsById;
                bool hasOcrField;
                Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemsByFieldId;
                Dictionary<Guid, Guid> approvalGroupIdsByFieldId;
                Dictionary<Guid, Guid> approvalProcessIdsByGroupId;
                bool isNewValidAP;
                // Fills fieldsById and lineItemsByFieldId and appends client messages to script by
                // ref; the boolean argument turns on field checks only for PreCapture.
                bool isValidFieldSelection =
                    AreAllFieldsValid(
                        CaptureType.Electronic,
                        AjaxEventType.submit,
                        out fieldsById, out lineItemsByFieldId,
                        out hasOcrField,
                        currentDocTypeId.Value,
                        codingTime == QCardCodingTime.PreCapture,
                        ref script);
                // Runs even when field validation failed, so script collects messages from both
                // checks; approval group checks apply to every coding time except PreCapture.
                isNewValidAP =
                    DocumentPropertiesHelper.AreAllAPGroupSelectionsValid(
                        out approvalGroupIdsByFieldId,
                        out approvalProcessIdsByGroupId,
                        codingTime != QCardCodingTime.PreCapture,
                        _formData, _session,
                        ref script);

                // The raw validation script is wrapped in a script element once here; every later
                // addition is wrapped on its own.
                script = HtmlHelper.GetScriptElementAsString(script);

                if (!isValidFieldSelection || !isNewValidAP)
                {
                    return script + HtmlHelper.GetScriptElementAsString("capture_electronic_toggleDisplayToUpload(false);");
                }

                // Search fields outside line items that are flagged AutoCaptureDate get the
                // current time, replacing any user value. It is formatted with the field's Format
                // in invariant culture, so a Format of "yyyy-MM-dd" gives a four-digit year, month
                // and day joined by hyphens.
                DocTypeFieldCollection docTypeFieldsForAutoCaptureDate = new DocTypeFieldCollection();
                docTypeFieldsForAutoCaptureDate.LoadByDocTypeIdAndFieldType(currentDocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
                foreach (DocTypeField docTypeField in docTypeFieldsForAutoCaptureDate)
                {
                    if (docTypeField.AutoCaptureDate.Value)
                    {
                        fieldsById[docTypeField.Id.Value] = DateTime.Now.ToString(docTypeField.Format, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                // Line items must be merged into fieldsById here, before any route below
                // serializes the fields or builds a file name from them.
                MergeLineItemsIntoFieldsCollection(fieldsById, hasOcrField, lineItemsByFieldId, currentDocTypeId.Value, false);

                // The queue type is used only by the make-searchable and post-scan routes.
                QCardQueueType queueType = GetCodingQueueDestination();
                bool queuedForMakeSearchable = false;

                // The extension comparison ignores case, so "Report.PDF" also takes this route,
                // and it wins over the coding time switch below.
                if (String.Compare(Path.GetExtension(fileMetadata.FileName), ".pdf", true) == 0)
                {
                    try
                    {
                        // PDF metadata fills matching doc type fields. Any failure is swallowed,
                        // so capture goes on with the values the user entered.
                        using (FileStream pdfStream = new FileStream(fileMetadata.Path, FileMode.Open, FileAccess.Read))
                        {
                            var pdfMetadata = PdfMetadataExtractor.ExtractMetadata(pdfStream, fileMetadata.FileName);
                            PdfMetadataExtractor.PopulateMatchingFields(currentDocTypeId.Value, fieldsById, pdfMetadata, fileMetadata.FileName);
                        }
                    }
                    catch { }

                    // queue for make searchable
                    BusinessObjects.MakeSearchable makeSearchable = new BusinessObjects.MakeSearchable();
                    // The record carries everything needed to capture later: fields and approval
                    // processes as XML, the CaptureAsIs action, the user, the coding time and the
                    // queue type.
                    makeSearchable.AddNew();
                    makeSearchable.DocTypeId = currentDocTypeId;

                    makeSearchable.ElectronicCaptureDocumentName = Path.GetFileName(fileMetadata.FileName);
                    makeSearchable.ExistingDocumentId = null;
                    makeSearchable.FieldsXml = Document.FieldsByIdToXml(fieldsById);
                    makeSearchable.ApprovalProcessesXml = Document.ApprovalProcessesToXml(approvalGroupIdsByFieldId, approvalProcessIdsByGroupId);
                    makeSearchable.MakeSearchableActionEnum = MakeSearchableAction.CaptureAsIs;
                    makeSearchable.UserId = _currentUser.Id.Value; // not null because they have to be a valid cc2 user to access this functionality, guaranteed by page access
                    makeSearchable.CodingTimeEnum = codingTime;
                    makeSearchable.QueueTypeEnum = queueType;

                    // 2147483647 equals int.MaxValue, so a file of 2,147,483,648 bytes or more is
                    // rejected before its bytes are read. The message shows the limit with N0
                    // grouping, such as "2,147,483,647" in an English culture.
                    if (fileMetadata.Length > (2147483647)) // max int value
                    {
                        throw new Exception(String.Format(Properties.Resources.capture_MaxSizeExceptionFormat, int.MaxValue.ToString("N0")));
                    }

                    // this writes the file to a byte field in the database; 
                    // it may not be the most space efficient, but it works
                    // and alleviates network share permission issues
                    makeSearchable.ElectronicCaptureDocument = File.ReadAllBytes(fileMetadata.Path);
                    // Must be saved before the next line reads its Id for the action box query
                    // string.
                    makeSearchable.Save();

                    // Instead of a success message, the client loads the MakeSearchable control
                    // for this record. The flag suppresses the success box and the dupe-check
                    // clearing further down.
                    script += Ajax_GetLoadActionBoxUserControlScript("~/Capture/MakeSearchable.ascx", "msId="+makeSearchable.Id.Value.ToString());
                    queuedForMakeSearchable = true;
                }
                else if (codingTime.HasValue)
                {
                    // A coding time outside the four listed cases matches nothing, so no capture
                    // runs, yet the success box below is still added.
                    switch (codingTime.Value)
                    {
                        case QCardCodingTime.PreCapture:
                        case QCardCodingTime.OcrOnly:
                            // The StreamReader is used only for its BaseStream. It is disposed
                            // when the capture call returns, before the finally block removes the
                            // file.
                            using (StreamReader reader = new StreamReader(fileMetadata.Path))
                            {
                                Document.CaptureElectronicDocument(
                                    null,
                                    currentDocTypeId.Value, Path.GetFileName(fileMetadata.FileName), reader.BaseStream,
                                    fieldsById, approvalGroupIdsByFieldId, approvalProcessIdsByGroupId,
                                    _currentUser, HttpContext.Current.Request.UserHostAddress.ToString(), null, null,
                                    fileMetadata.Length,
                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                    false,
                                    LogEntry.CaptureActionType.CaptureElectronicUpload,
                                    codingTime.Value,
                                    ContentCentralEdition.None,
                                    true,
                                    null,
                                    null,
                                    true,
                                    null);
                            }
                            break;
                        case QCardCodingTime.PostCapture:
                        case QCardCodingTime.Versatile:
                            #region handle DWG attribute extraction
                            // DWG attributes and Office metadata are extracted only on the
                            // post-capture routes. Each extraction swallows its errors and only
                            // fills matching fields, before the file name is built from them.
                            if (DwgAttributeExtractor.IsDwgFile(fileMetadata.FileName))
                            {
                                try
                                {
                                    using (FileStream dwgStream = new FileStream(fileMetadata.Path, FileMode.Open, FileAccess.Read))
                                    {
                                        var dwgAttributes = DwgAttributeExtractor.ExtractAttributes(dwgStream, fileMetadata.FileName);
                                        DwgAttributeExtractor.PopulateMatchingFields(currentDocTypeId.Value, fieldsById, dwgAttributes, fileMetadata.FileName);
                                    }
                                }
                                catch { }
                            }
                            #endregion

                            #region Handle Office (Word, Excel, PowerPoint) metadata extraction
                            if (OfficeMetadataExtractor.IsOfficeFile(fileMetadata.FileName))
                            {
                                try
                                {
                                    var officeMetadata = OfficeMetadataExtractor.ExtractMetadata(fileMetadata.Path);
                                    OfficeMetadataExtractor.PopulateMatchingFields(currentDocTypeId.Value, fieldsById, officeMetadata, fileMetadata.FileName);
                                }
                                catch { }
                            }
                            #endregion

                            // queue up file system items
                            XmlKeyedSection.SystemFolders systemFolders = new XmlKeyedSection.SystemFolders();
                            // The queue folder is per user: the post-scan queue root plus the
                            // domain user name with invalid path characters replaced by "_", then
                            // "_" and the user id. For user "jo" with id G, this gives the
                            // subfolder "jo_G".
                            string saveToPath = systemFolders.PostScanQueue;

                            saveToPath = Path.Combine(saveToPath,
                                PathUtility.SubstituteInvalidPathChars(_currentUser.DomainUserName, "_") + "_" + _currentUser.Id.Value.ToString());
                            if (!Directory.Exists(saveToPath))
                            {
                                Directory.CreateDirectory(saveToPath);
                            }

                            string filename = Path.GetFileName(Path.GetFileName(fileMetadata.FileName));
                            // The final file name comes from the doc type's file build items and
                            // the field values, starting from the uploaded name.
                            filename = DocTypeFileBuildItemCollection.BuildFileName(
                                currentDocTypeId.Value,
                                fieldsById,
                                filename,
                                null);

                            // This one path is used by the queue record, the workflow command, the
                            // file move, the thumbnail and the log entry.
                            var fullProposedPath = FilePath.ConstructFilePath(Path.Combine(saveToPath, filename), true);

                            // The queue record, its approval processes and the workflow command
                            // are kept only when Complete is reached. A failed move or thumbnail
                            // throws out of the scope without completing it.
                            using (DatabaseTransactionScope dbScope = new DatabaseTransactionScope())
                            {
                                // put the file itself in the queue/notify table
                                PostScanDocument postScan = PostScanDocument.AddDocToPostScanQueue(
                                    null,
                                    currentDocTypeId.Value, queueType,
                                    _currentUser.Id.Value, _currentUser.Id.Value, _currentUser.DomainUserName,
                                    fullProposedPath,
                                    fieldsById, 1,
                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                    null);

                                foreach (var item in approvalGroupIdsByFieldId)
                                {
                                    // An approval group with no entry in
                                    // approvalProcessIdsByGroupId is stored with a null process
                                    // id.
                                    Guid? approvalProcessId = null;
                                    if (approvalProcessIdsByGroupId.ContainsKey(item.Key))
                                    {
                                        approvalProcessId = approvalProcessIdsByGroupId[item.Key];
                                    }
                                    postScan.SetApprovalProcess(item.Key, item.Value, approvalProcessId);
                                }

                                // Saved before the workflow command, because that command reads
                                // postScan.Id and the doc type's catalog.
                                postScan.Save();

                                // queue the workflow service command
                                WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(
                                    postScan.Id.Value, postScan.UpToDocTypeByDocTypeId.CatalogId.Value,
                                    postScan.DocTypeId.Value,
                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                    postScan.DocumentPath,
                                    fieldsById, approvalGroupIdsByFieldId, approvalProcessIdsByGroupId,
                                    postScan.UserId.Value,
                                    false, ContentCentralEdition.None);

                                // now move file to actual PostScan queue location
                                try
                                {
                                    // If the move fails, any partial file at the target is
                                    // deleted, with errors there ignored, and the original
                                    // exception is rethrown.
                                    File.Move(fileMetadata.Path, fullProposedPath);
                                }
                                catch
                                {
                                    // delete the copy if it's there
                                    try
                                    {
                                        File.Delete(fullProposedPath);
                                    }
                                    catch { }

                                    throw;
                                }

                                // The thumbnail is made from the moved file while still inside the
                                // scope, so a failure here also keeps the transaction from
                                // completing.
                                postScan.CreateThumbnail(fullProposedPath);

                                dbScope.Complete();
                            }

                            // Logging happens after the commit; a failed save is ignored, so the
                            // upload still reports success.
                            LogEntry logEntry = new LogEntry();
                            logEntry.AddNew();
                            logEntry.Action = LogEntry.CaptureActionType.CaptureElectronicUpload.ToString();
                            logEntry.CodingTimeEnum = codingTime;
                            logEntry.UserId = _currentUser.Id.Value;
                            logEntry.DomainUserName = _currentUser.DomainUserName;
                            logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                            logEntry.DocumentPath = fullProposedPath;
                            try
                            {
                                logEntry.Save();
                            }
                            catch
                            {
                                // no big deal
                            }
                            break;
                    }
                }

                // Make-searchable uploads skip this step because they finish in the control loaded
                // above.
                if (!queuedForMakeSearchable)
                {
                    script += HtmlHelper.GetScriptElementAsString(Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(
                        Properties.Resources.capture_FileUploadSuccessful,
                        String.Empty,
                        String.Empty,
                        Properties.Resources.button_CLOSE,
                        CaptureSuccessMessageBoxCloseFunction));

                    // Clears the values saved in session for the duplicate check, so the next
                    // capture is not compared against this one.
                    DocumentPropertiesHelper.ClearPreviousValuesForDupeCheck(_localView.GetSessionState());
                }
            }
            finally
            {
                // Runs after success and after any exception raised inside the try.
                UploadHelper.RemoveUploadedFile(fileMetadata.Path);
            }

            // Reached only when nothing escaped the try. For PreCapture and Versatile, each
            // auto-increment field is pushed to the client with its returned value, so a field
            // returning 42 yields UpdateFieldValueById with that field's control id and '42'.
            if ((codingTime == QCardCodingTime.PreCapture) || (codingTime == QCardCodingTime.Versatile))
            {
                Dictionary<Guid, Int64> incrementedFieldValuesById = DocumentPropertiesHelper.IncrementAutoIncrementFieldsAndReturnValues(currentDocType, _session);
                foreach (KeyValuePair<Guid, Int64> kvp in incrementedFieldValuesById)
                {
                    script += HtmlHelper.GetScriptElementAsString(string.Format("UpdateFieldValueById('{0}','{1}');", DocumentPropertiesHelper.GetDocTypeFieldControlId(kvp.Key), kvp.Value.ToString()));
                }
            }

            return script;
        }

        /// <summary>
        /// Returns an early warning when no images were processed. Otherwise it returns device
        /// option setup, hiding of the action box and a success message, in that order.
        /// </summary>
        private string Ajax_FinishDirectScanSessionAndReturnScriptContent(Guid sessionId, CaptureType captureType)
        {
            string script = string.Empty;
            string finalizeScript;
            try
            {
                DirectScan directScan = new DirectScan();
                // An unknown session id throws here; the catch below logs it and replaces it with
                // the generic finalize error.
                if (!directScan.LoadByPrimaryKey(sessionId))
                {
                    throw new Exception(Properties.Resources.exception_DirectScanSessionCannotBeDetermined);
                }
                // The zonal flag is true only for DirectScanZonal. Returning from inside the try
                // on zero images skips the session image cleanup and the device setup below.
                int imagesCaptured = SaveImagesToDirectScanCaptureJobAndReturnImagesCaptured(directScan, (captureType == CaptureType.DirectScanZonal));
                if (imagesCaptured == 0)
                {
                    return Ajax_GetHideActionBoxString() + Ajax_GetShowInfoMessageBoxScriptContent(Properties.Resources.md_MessageBox_Title_Warning, Properties.Resources.NoImagesWereProcessed, String.Empty, Properties.Resources.button_CLOSE);
                }

                #region log entry
                // The log records the coding time, user and domain name of the session's QCard
                // rather than _currentUser; a failed save is ignored.
                LogEntry logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureDirectScan.ToString();
                logEntry.CodingTimeEnum = directScan.UpToQCardByQCardId.CodingTimeEnum;
                logEntry.UserId = directScan.UpToQCardByQCardId.UserId.Value;
                logEntry.DomainUserName = directScan.UpToQCardByQCardId.UpToUserByUserId.DomainUserName;
                logEntry.IPAddress = _localView.AuthenticatedUser_IpAddress;
                logEntry.QCardId = directScan.QCardId.Value;
                try
                {
                    logEntry.Save();
                }
                catch 
                {
                    // no biggie
                }
                #endregion
            }
            catch (System.Exception exp)
            {
                // Every failure in the try is logged and then replaced with a localized generic
                // message, so the original detail is not returned to the client.
                Base.Utility.Utility.LogException(exp);
                throw new Exception(Properties.Resources.exception_DirectScanFinalizeError);
            }

            // Reached only after images were saved, so session images are cleaned only for a
            // finished capture.
            Ajax_CleanImagesForSession(sessionId, true);

            // For append and replace scans, closing the message box redirects to the original URL
            // posted in the form; other capture types just close it.
            if (captureType == CaptureType.DirectScanAppend || captureType == CaptureType.DirectScanReplace)
            {
                finalizeScript = Ajax_GetShowInfoMessageBoxWithCloseRedirectScriptContent(
                    Properties.Resources.md_MessageBox_Title_Success,
                    Properties.Resources.CaptureSessionCompletedShouldBeAvailableMomentarily,
                    string.Empty,
                    Properties.Resources.button_CLOSE,
                    KeyValueUtility.GetOriginalUrlFromCollection(_formData));
            }
            else
            {
                finalizeScript = Ajax_GetShowInfoMessageBoxScriptContent(Properties.Resources.md_MessageBox_Title_Success, Properties.Resources.CaptureSessionCompletedShouldBeAvailableMomentarily, string.Empty, Properties.Resources.button_CLOSE);
            }

            script += SetupInitialDirectScanDeviceOptionsAndReturnScriptContent(captureType) + ( Ajax_GetHideActionBoxString() + finalizeScript );

            return script;
        }
    }
}
