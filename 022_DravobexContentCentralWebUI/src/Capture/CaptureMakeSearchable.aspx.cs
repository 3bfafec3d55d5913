/*
 * Loads a pending MakeSearchable record named by the msId query string, shows the PDF capture
 * options that configuration enables, and commits the stored electronic document by the chosen
 * action. OnLoad loads the record and builds the option list, and on a first request it starts a
 * background cleanup of stale records. If only one option is available it captures at once;
 * otherwise uxOk_Click does. CapturePdf passes the choice through ResolveSearchSafeAction and
 * calls one of three capture paths. CaptureAsIs and StoreOcrInDbCaptureAsIs share _CaptureAsIs,
 * MakeSearchablePdf builds a QCard instead, and each of the three deletes the MakeSearchable
 * record at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ASPNET.Controls;
using Dravobex.NetExt;
using Sustainsys.Saml2.HttpModule;
using Sustainsys.Saml2.Metadata;
using O2S.Components.PDF4NET;
using Dravobex.NetExt.IO;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Capture
{
    /// <summary>
    /// Page that finishes an electronic PDF upload held in a MakeSearchable record, letting the
    /// user pick how the PDF is captured before the record is committed and removed.
    /// </summary>
    public class CaptureMakeSearchable : CaptureBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Localize Localize1;
        protected System.Web.UI.WebControls.RadioButtonList uxMakeSearchableOptions;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxOk;
        protected System.Web.UI.UpdatePanel uxDocViewer;
        protected System.Web.UI.HtmlControls.HtmlContainerControl uxViewDocIFrame;
        protected System.Web.UI.WebControls.LinkButton uxViewDoc;

        /// <summary>
        /// The pending upload: its bytes, file name, doc type, fields XML, approval processes XML
        /// and coding time. OnLoad loads it, but only when uxDocViewer is not in partial rendering,
        /// and every capture path reads it and then deletes it.
        /// </summary>
        private MakeSearchable _makeSearchable = new MakeSearchable();
        /// <summary>
        /// Set in OnLoad to the MakeSearchable_Temp folder under App_Data, which OnLoad creates if
        /// it does not exist.
        /// </summary>
        private string _tempPath = "";

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Without an msId there is no record to work on, so the user goes back to the capture
            // intro. Response.Redirect(url) ends the response by default, so the code below does
            // not run.
            if (Request.QueryString["msId"] == null) Response.Redirect("~/Classic/Capture/CaptureIntro.aspx");

            //------------------------
            // apply UI theme
            //------------------------
            Guid _userId = myUtil.GetUserId(this);
            UITheme _uiTheme = new UITheme();
            // Stays Guid.Empty when the user has no theme membership row.
            Guid _uiThemeId = Guid.Empty;
            UIThemeMember _uiThemeMember = new UIThemeMember();
            // A theme stylesheet link is added only when the user has a UIThemeMember row;
            // otherwise the page keeps its default styling.
            if (_uiThemeMember.LoadByPrimaryKey(_userId))
            {
                _uiThemeId = (Guid)_uiThemeMember.UIThemeId;
                Header.Controls.Add(UITheme.CreateCssLink(_uiThemeId));
            }

            // The record load, the temp folder and the option list are handled only while
            // uxDocViewer is not in partial rendering.
            if (!uxDocViewer.IsInPartialRendering)
            {

                // new Guid throws a FormatException when msId is not a well-formed GUID.
                Guid msId = new Guid(Request.QueryString["msId"]);
                // An msId with no matching record redirects the same way as a missing msId.
                if (!_makeSearchable.LoadByPrimaryKey(msId))
                {
                    Response.Redirect("~/Classic/Capture/CaptureIntro.aspx");
                }

                _tempPath = Path.Combine(Server.MapPath("~/"), "App_Data");
                _tempPath = Path.Combine(_tempPath, "MakeSearchable_Temp");
                if (!Directory.Exists(_tempPath)) Directory.CreateDirectory(_tempPath);

                // Work that happens only on the first request: the stale-record cleanup and
                // building the option list, whose items then persist through view state on
                // postbacks.
                if (IsPostBack == false)
                {
                    // The cleanup runs on its own below-normal-priority thread that is never
                    // joined, so the page does not wait while old records are deleted.
                    ThreadStart _cleanUpMethod = new ThreadStart(this.CleanUpMakeSearchableInDB);
                    Thread _cleanUpThread = new Thread(_cleanUpMethod);
                    _cleanUpThread.Priority = ThreadPriority.BelowNormal;
                    _cleanUpThread.Start();

                    //---
                    // build option list
                    XmlKeyedSection.PdfCaptureSettings _pdfCaptureSettings = new XmlKeyedSection.PdfCaptureSettings();

                    // Counts the options actually added, so that a single available option can
                    // skip the choice further down.
                    int _iOptionCount = 0;

                    // Each option is listed only when its setting is on. Its value is the enum
                    // member name, which lets Enum.Parse here and in CapturePdf turn it back into
                    // a MakeSearchableAction.
                    if (_pdfCaptureSettings.PdfCaptureOriginal)
                    {
                        uxMakeSearchableOptions.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_Form").ToString(),
                                                                    MakeSearchableAction.CaptureAsIs.ToString()));
                        _iOptionCount++;
                    }

                    if (_pdfCaptureSettings.PdfCaptureMakeSearchable)
                    {
                        uxMakeSearchableOptions.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_MakeSearchablePdf").ToString(),
                                                                    MakeSearchableAction.MakeSearchablePdf.ToString()));
                        _iOptionCount++;
                    }

                    if (_pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm)
                    {
                        uxMakeSearchableOptions.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_StoreOcrInDbCaptureAsIs").ToString(),
                                                                    MakeSearchableAction.StoreOcrInDbCaptureAsIs.ToString()));
                        _iOptionCount++;
                    }

                    // The first listed option is the default selection before the policy check
                    // below.
                    uxMakeSearchableOptions.SelectedIndex = 0;
                    MakeSearchableAction _makeSearchableUserAction = (MakeSearchableAction)Enum.Parse(typeof(MakeSearchableAction), uxMakeSearchableOptions.SelectedValue);
                    // The default goes through the same policy that CapturePdf applies. For
                    // example, if the list starts with CaptureAsIs but the policy returns
                    // MakeSearchablePdf and that option is listed, MakeSearchablePdf becomes the
                    // preselected item. If the resolved action is not in the list, the first item
                    // stays selected.
                    MakeSearchableAction _resolvedAction = ResolveSearchSafeAction(_makeSearchableUserAction, _pdfCaptureSettings);
                    System.Web.UI.WebControls.ListItem _resolvedItem = uxMakeSearchableOptions.Items.FindByValue(_resolvedAction.ToString());
                    if (_resolvedItem != null) uxMakeSearchableOptions.SelectedValue = _resolvedItem.Value;

                    // With exactly one option there is nothing to choose, so the document is
                    // captured at once and CapturePdf redirects to the success page.
                    if (_iOptionCount == 1)
                    {
                        CapturePdf();
                        return;
                    }
                }
                else
                {
                    // On postbacks ScriptManager reports which control raised the async postback.
                    // Only uxViewDoc loads the viewer, and any error it raises is swallowed so the
                    // rest of the page still renders.
                    string _target = System.Web.UI.ScriptManager.GetCurrent(Page).AsyncPostBackSourceElementID;
                    if (_target == "uxViewDoc")
                    {
                        try
                        {
                            uxDocViewer_ContentRefresh();
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Points the viewer iframe at CaptureMakeSearchableIFrame.aspx with the same msId, then
        /// shows the iframe and hides the link that requested it.
        /// </summary>
        protected void uxDocViewer_ContentRefresh()
        {
            UrlParams _url = new UrlParams("~/Classic/Capture/CaptureMakeSearchableIFrame.aspx");
            _url["msId"] = Request.QueryString["msId"];
            uxViewDocIFrame.Attributes["src"] = _url.Url;
            uxViewDocIFrame.Attributes["style"] = "display:block";
            uxViewDoc.Attributes["style"] = "display:none";
        }

        protected void uxOk_Click(object sender, ButtonEventArgs e)
        {
            CapturePdf();
        }

        /// <summary>
        /// Reads the selected option, letting the policy have the final say, and runs the matching
        /// capture path. The success redirect is issued whatever the resolved action is.
        /// </summary>
        private void CapturePdf()
        {

            MakeSearchableAction _userAction = MakeSearchableAction.CaptureAsIs;                    
            try
            {
                // If the selected value is empty or not a member name, Enum.Parse throws, and the
                // action stays CaptureAsIs.
                _userAction = (MakeSearchableAction)Enum.Parse(typeof(MakeSearchableAction), uxMakeSearchableOptions.SelectedValue);
            }
            catch { }
            // A fresh settings object is read here, so the action is checked again at submit time
            // rather than trusting the option the user posted.
            MakeSearchableAction _resolvedAction = ResolveSearchSafeAction(_userAction, new XmlKeyedSection.PdfCaptureSettings());

            // An action other than these three runs no capture, but the success redirect below
            // still happens.
            switch (_resolvedAction)
            {
                case MakeSearchableAction.CaptureAsIs:
                    CaptureAsIs();
                    break;
                case MakeSearchableAction.MakeSearchablePdf:
                    MakeSearchablePdf();
                    break;
                case MakeSearchableAction.StoreOcrInDbCaptureAsIs:
                    StoreOcrInDbCaptureAsIs();
                    break;
            }
            Response.Redirect("~/Classic/Capture/UploadSuccessful.aspx?makeFrames=1");
        }

        /// <summary>
        /// Hands the requested action to ElectronicPdfCaptureSearchabilityPolicy together with the
        /// document name and bytes, the semantic search setting and the original-form capture
        /// setting, and returns the action the policy settles on.
        /// </summary>
        private MakeSearchableAction ResolveSearchSafeAction(
            MakeSearchableAction requestedAction,
            XmlKeyedSection.PdfCaptureSettings pdfCaptureSettings)
        {
            XmlKeyedSection.SearchSettings _searchSettings = new XmlKeyedSection.SearchSettings();

            return ElectronicPdfCaptureSearchabilityPolicy.ResolveAction(
                requestedAction,
                _makeSearchable.ElectronicCaptureDocumentName,
                _searchSettings.SemanticSearchEnabled,
                pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm,
                _makeSearchable.ElectronicCaptureDocument);
        }
        /// <summary>
        /// Stores the document with indexing requested at once, ignores the stored object, then
        /// removes the pending record.
        /// </summary>
        private void CaptureAsIs()
        {
            _CaptureAsIs(true);

            //---
            // delete MakeSearchable entry
            _makeSearchable.MarkAsDeleted();
            _makeSearchable.Save();
        }

        /// <summary>
        /// Queues the upload as a new QCard set up for its coding time, with the file attached
        /// through SaveQCardAndDocumentForCapture, then logs the action and removes the pending
        /// record.
        /// </summary>
        private void MakeSearchablePdf()
        {

            //---
            // generate qcard
            //---
            QCard _qCard = new QCard();
            _qCard.AddNew();

            Dictionary<Guid, Guid> _approvalProcessWorkflowTasks = new Dictionary<Guid, Guid>();
            // Fills two maps from the approval processes XML, one returned and one through out;
            // the workflow task map is keyed by approval process, as the lookup in _CaptureAsIs
            // shows.
            Dictionary<Guid, Guid> _approvalProcesses = Document.XmlToApprovalProcesses(_makeSearchable.ApprovalProcessesXml, out _approvalProcessWorkflowTasks);

            // The coding time chooses which atomic setup the QCard gets. A coding time outside
            // these four leaves the card with only AddNew applied before it is saved.
            switch (_makeSearchable.CodingTimeEnum)
            {
                case QCardCodingTime.PreCapture:
                    _qCard.SetCreatePreCaptureAtomic(null, (Guid)_makeSearchable.UserId, (Guid)_makeSearchable.DocTypeId, Document.XmlToFieldsById(_makeSearchable.FieldsXml),
                                    _approvalProcesses, _approvalProcessWorkflowTasks, 0,
                                    true, false, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, null, null, false);
                    break;
                case QCardCodingTime.PostCapture:
                    // The post-capture setup takes no doc type, so the doc type is copied onto the
                    // card afterwards.
                    _qCard.SetCreatePostCaptureAtomic(null, (Guid)_makeSearchable.UserId, 0, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false);
                    _qCard.DocTypeId = _makeSearchable.DocTypeId;
                    break;
                case QCardCodingTime.Versatile:
                    _qCard.SetCreateVersatileAtomic(null, (Guid)_makeSearchable.UserId, (Guid)_makeSearchable.DocTypeId, (QCardQueueType)_makeSearchable.QueueTypeEnum,
                                    Document.XmlToFieldsById(_makeSearchable.FieldsXml),
                                    _approvalProcesses, _approvalProcessWorkflowTasks, 0,
                                    true, false, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false);
                    break;
                case QCardCodingTime.OcrOnly:
                    _qCard.SetCreateOcrOnlyAtomic(null, (Guid)_makeSearchable.UserId, (Guid)_makeSearchable.DocTypeId, 0, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false);
                    break;
            }
            // The card is saved before the file is attached, and the log entry below reads its Id.
            _qCard.Save();


            //---
            MakeSearchable.SaveQCardAndDocumentForCapture(_qCard, _makeSearchable.ElectronicCaptureDocumentName, _makeSearchable.ElectronicCaptureDocument);

            //---
            // log entry
            LogEntry _clientLogEntry = new LogEntry();
            _clientLogEntry.AddNew();
            _clientLogEntry.Action = LogEntry.PreCaptureActionType.PreCaptureElectronicUpload.ToString();
            _clientLogEntry.CodingTimeEnum = _makeSearchable.CodingTimeEnum;
            _clientLogEntry.UserId = (Guid)_makeSearchable.UserId;
            _clientLogEntry.DomainUserName = _makeSearchable.UpToUserByUserId.DomainUserName;
            _clientLogEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
            if (_qCard != null) _clientLogEntry.QCardId = (int)_qCard.Id;
            // A failure to save the log entry is ignored, so it never stops the pending record
            // from being deleted.
            try { _clientLogEntry.Save(); }
            catch { }

            //---
            // delete MakeSearchable entry
            _makeSearchable.MarkAsDeleted();
            _makeSearchable.Save();
        }

        /// <summary>
        /// Stores the document without indexing right away and marks it so that OCR text is kept
        /// while the PDF stays as uploaded. What happens next depends on the type that _CaptureAsIs
        /// returned.
        /// </summary>
        private void StoreOcrInDbCaptureAsIs()
        {
            object _storedDoc = _CaptureAsIs(false);

            QCard _qCard = null;
            // A Document comes from the PreCapture and OcrOnly paths; it gets a
            // MakeSearchableAsIsStoreOcr QCard that refers to its Id, and the file is attached to
            // that card.
            if (_storedDoc != null && _storedDoc is Document)
            {
                Document _doc = _storedDoc as Document;

                _qCard = new QCard();
                _qCard.AddNew();
                _qCard.SetMakeSearchablePdfAtomic((Guid)_makeSearchable.UserId, (Guid)_makeSearchable.DocTypeId, (Guid)_doc.Id, true, false);
                // The coding time is copied from the pending record, because the atomic setup call
                // does not take one.
                _qCard.CodingTime = _makeSearchable.CodingTime;
                _qCard.ActionEnum = QCardAction.MakeSearchableAsIsStoreOcr;
                _qCard.Save();

                //---
                MakeSearchable.SaveQCardAndDocumentForCapture(_qCard, _makeSearchable.ElectronicCaptureDocumentName, _makeSearchable.ElectronicCaptureDocument);
            }
            else if (_storedDoc != null && _storedDoc is PostScanDocument)
            {
                // A PostScanDocument comes from the Versatile and PostCapture paths; it is only
                // flagged, and no QCard is created, so the log entry below has no QCardId.
                PostScanDocument _doc = _storedDoc as PostScanDocument;
                _doc.MakeSearchableAsIsStoreOcr = true;
                _doc.Save();

                // The thumbnail is rebuilt from the queued file once the flag has been saved.
                _doc.CreateThumbnail(_doc.DocumentPath);
            }

            //---
            // log entry
            LogEntry _clientLogEntry = new LogEntry();
            _clientLogEntry.AddNew();
            _clientLogEntry.Action = LogEntry.PreCaptureActionType.PreCaptureElectronicUpload.ToString();
            _clientLogEntry.CodingTimeEnum = _makeSearchable.CodingTimeEnum;
            _clientLogEntry.UserId = (Guid)_makeSearchable.UserId;
            _clientLogEntry.DomainUserName = _makeSearchable.UpToUserByUserId.DomainUserName;
            _clientLogEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
            if (_qCard != null) _clientLogEntry.QCardId = (int)_qCard.Id;
            try { _clientLogEntry.Save(); }
            catch { }

            //---
            // delete MakeSearchable entry
            _makeSearchable.MarkAsDeleted();
            _makeSearchable.Save();
        }

        ///--------------------------------------
        /// <summary>
        /// Commit the PDF as is
        /// </summary>
        ///--------------------------------------
        private object _CaptureAsIs(bool indexNow)
        {
            // Returns the stored Document for PreCapture and OcrOnly, the queued PostScanDocument
            // for Versatile and PostCapture, and null for any other coding time. indexNow is
            // passed straight on to CaptureElectronicDocument.
            object _storedDoc = null;

            //---
            User _user = myUtil.GetCurrentUser(this);

            //---
            Dictionary<Guid, string> _fields = Document.XmlToFieldsById(_makeSearchable.FieldsXml);

            //---
            // patch in the current time in any Date Stamp fields
            DocTypeFieldCollection _docTypeFields = new DocTypeFieldCollection();
            // Loads the doc type's non-line-item search fields so that their date-stamp settings
            // can be checked.
            _docTypeFields.LoadByDocTypeIdAndFieldType(_makeSearchable.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
            foreach (DocTypeField _dtField in _docTypeFields)
            {
                // A field flagged AutoCaptureDate gets the current local time in the field's
                // format and overwrites any value the user entered; for example, a format of
                // yyyy-MM-dd yields a four-digit year, two-digit month and two-digit day.
                if ((bool)_dtField.AutoCaptureDate)
                {
                    if (_fields.ContainsKey(_dtField.Id.Value)) _fields[_dtField.Id.Value] = System.DateTime.Now.ToString(_dtField.Format);
                    else _fields.Add(_dtField.Id.Value, System.DateTime.Now.ToString(_dtField.Format));
                }
            }

            //---
            // depending on the coding time and selected selection save the catpured pdf to the appropriate location
            switch (_makeSearchable.CodingTimeEnum)
            {
                // PreCapture and OcrOnly both store the document directly. The call below passes
                // QCardCodingTime.PreCapture as the coding time in both cases.
                case QCardCodingTime.PreCapture:
                case QCardCodingTime.OcrOnly:
                    {

                        // A read-only stream over the uploaded bytes, used first for storing and
                        // then again for counting pages.
                        using (MemoryStream _es = new MemoryStream(_makeSearchable.ElectronicCaptureDocument, false))
                        {

                            //---
                            // Store and index the doc
                            Document _doc = new Document();
                            Dictionary<Guid, Guid> _workflowTasks = new Dictionary<Guid, Guid>();
                            Dictionary<Guid, Guid> _approvalProcesses = Document.XmlToApprovalProcesses(_makeSearchable.ApprovalProcessesXml, out _workflowTasks);
                            // The size argument is the byte array's length, so a 2048-byte upload
                            // is recorded as 2048.
                            _doc = Document.CaptureElectronicDocument(
                                    null,
                                    (Guid)_makeSearchable.DocTypeId,
                                    _makeSearchable.ElectronicCaptureDocumentName,
                                    _es,
                                    _fields,
                                    _approvalProcesses,
                                    _workflowTasks,
                                    _user,
                                    System.Web.HttpContext.Current.Request.UserHostAddress.ToString(),
                                    null, //no session guid - web access
                                    null,
                                    _makeSearchable.ElectronicCaptureDocument.Length,
                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                    false,
                                    LogEntry.CaptureActionType.CaptureElectronicUpload,
                                    QCardCodingTime.PreCapture,
                                    _edition,
                                    indexNow,
                                    null,
                                    null,
                                    false,
                                    null);
                            _storedDoc = _doc;

                            //---
                            // Set document version document count property
                            //---------------------------------------
                            try
                            {
                                // Records the page count on the document's current major version.
                                // Any failure, such as bytes that do not parse as a PDF, is
                                // swallowed and leaves the stored document without a count.
                                PDFDocument _pDoc = new PDFDocument(_es);
                                DocumentVersion _docVersion = new DocumentVersion();
                                if (_docVersion.LoadCurrentMajor((Guid)_doc.Id))
                                {
                                    _docVersion.PagesCaptured = _pDoc.Pages.Count;
                                    _docVersion.Save();

                                    _pDoc.Dispose();
                                }
                            }
                            catch { }
                        }
                    }
                    break;
                // Versatile and PostCapture write the file into the post-scan queue on disk, where
                // it waits to be coded.
                case QCardCodingTime.Versatile:
                case QCardCodingTime.PostCapture:
                    {
                        //---
                        // get a save location for the received file
                        //---
                        XmlKeyedSection.SystemFolders _sysFolders = new XmlKeyedSection.SystemFolders();

                        //---
                        // save the posted file to the post scan instance folder
                        string _strFilePath = _sysFolders.PostScanQueue;

                        //---
                        _strFilePath = Path.Combine(_strFilePath, PathUtility.SubstituteInvalidPathChars(_user.DomainUserName, "_") + "_" + _user.Id.Value.ToString());
                        // Each user gets a folder named from the domain user name, with invalid
                        // path characters replaced, followed by an underscore and the user Id, and
                        // the folder is created on first use.
                        if (!Directory.Exists(_strFilePath)) Directory.CreateDirectory(_strFilePath);

                        //---
                        string _fileName = Path.GetFileName(Path.GetFileName(_makeSearchable.ElectronicCaptureDocumentName));

                        // The stored name comes from the doc type's file-name build rules applied
                        // to the fields, with the uploaded file name as the base.
                        _fileName = DocTypeFileBuildItemCollection.BuildFileName((Guid)_makeSearchable.DocTypeId, _fields, _fileName, null);

                        _strFilePath = FilePath.ConstructFilePath(Path.Combine(_strFilePath, _fileName), true);


                        // The queue row, the approval processes and the workflow command are
                        // created inside this scope, and Complete is reached only after the file
                        // write and the thumbnail have succeeded.
                        using (DatabaseTransactionScope _transScope = new DatabaseTransactionScope())
                        {

                            //---
                            // pdf pages
                            int _iPages = 1; //docs sent for coding and received on the postscan will be images filtered to tif later on...
                            // The extension check is case-sensitive, so a name ending in .PDF
                            // keeps the default of one page; a failed parse also leaves one page.
                            if (Path.GetExtension(_strFilePath) == ".pdf") //pdf submitted
                            {
                                try
                                {
                                    PDFDocument _pDoc = new PDFDocument(new MemoryStream(_makeSearchable.ElectronicCaptureDocument));
                                    _iPages = _pDoc.Pages.Count;
                                    _pDoc.Dispose();
                                }
                                catch { }
                            }

                            //---
                            // create the post scan doc and add to queue
                            PostScanDocument _postScanDoc = PostScanDocument.AddDocToPostScanQueue(
                                                                        null,
                                                                        (Guid)_makeSearchable.DocTypeId,
                                                                        (QCardQueueType)_makeSearchable.QueueTypeEnum,
                                                                        (Guid)_user.Id,
                                                                        (Guid)_user.Id, _user.DomainUserName,
                                                                        _strFilePath,
                                                                        _fields,
                                                                        _iPages, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                                                        null);

                            //---
                            // set the approval processes
                            Dictionary<Guid, Guid> _workflowTasks = new Dictionary<Guid, Guid>();
                            Dictionary<Guid, Guid> _approvalProcesses = Document.XmlToApprovalProcesses(_makeSearchable.ApprovalProcessesXml, out _workflowTasks);
                            // Each approval process is set with its workflow task when the task
                            // map holds one for it, and with null otherwise.
                            foreach (KeyValuePair<Guid, Guid> _approvalProcess in _approvalProcesses)
                            {
                                Guid? _workflowTaskId = null;
                                if (_workflowTasks.ContainsKey(_approvalProcess.Key))
                                    _workflowTaskId = _workflowTasks[_approvalProcess.Key];
                                _postScanDoc.SetApprovalProcess(_approvalProcess.Key, _approvalProcess.Value, _workflowTaskId);
                            }
                            //---
                            _postScanDoc.Save();

                            //---
                            _storedDoc = _postScanDoc;

                            //---
                            WorkflowTrigger.CreateCodingQueueArrivalServiceCommand((Guid)_postScanDoc.Id,
                                                                                    (Guid)_postScanDoc.UpToDocTypeByDocTypeId.CatalogId,
                                                                                    (Guid)_postScanDoc.DocTypeId,
                                                                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                                                                    _postScanDoc.DocumentPath,
                                                                                    _fields,
                                                                                    _approvalProcesses,
                                                                                    _workflowTasks,
                                                                                    (Guid)_postScanDoc.UserId,
                                                                                    false,
                                                                                    _edition);

                            //---
                            using (FileStream _fs = new FileStream(_strFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                            {
                                // The file is written only after the queue row and the workflow
                                // command exist. FileMode.Create overwrites any file already at
                                // that path.
                                using (BinaryWriter _bw = new BinaryWriter(_fs))
                                {
                                    // Writes the whole uploaded byte array unchanged.
                                    _bw.Write(_makeSearchable.ElectronicCaptureDocument);
                                    _bw.Flush();
                                    _bw.Close();
                                }
                            }

                            //---
                            //post scan doc thumbnail
                            _postScanDoc.CreateThumbnail(_postScanDoc.DocumentPath);

                            //---
                            // Completed work - close database transaction scope
                            _transScope.Complete();
                        }

                        //---
                        // log entry
                        LogEntry _clientLogEntry = new LogEntry();
                        _clientLogEntry.AddNew();
                        _clientLogEntry.Action = LogEntry.CaptureActionType.CaptureElectronicUpload.ToString();
                        _clientLogEntry.CodingTimeEnum = _makeSearchable.CodingTimeEnum;
                        _clientLogEntry.UserId = (Guid)_user.Id;
                        _clientLogEntry.DomainUserName = _user.DomainUserName;
                        _clientLogEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
                        // This entry is tied to the queued file's path rather than to a QCard,
                        // because this path creates none.
                        _clientLogEntry.DocumentPath = _strFilePath;
                        try { _clientLogEntry.Save(); }
                        catch { }
                    }
                    break;
            }

            return _storedDoc;
        }

        /// <summary>
        /// Runs on the thread started in OnLoad and removes MakeSearchable records older than
        /// twelve hours, so uploads the user abandoned do not pile up.
        /// </summary>
        private void CleanUpMakeSearchableInDB()
        {

            try
            {

                //---
                // Delete any items in the database that are more than 12 hours old
                //---
                System.DateTime _compareTime = DateTime.UtcNow;
                // The cutoff is twelve hours before the current UTC time; at 14:00 UTC the cutoff
                // is 02:00 UTC the same day.
                _compareTime = _compareTime.Subtract(new TimeSpan(12, 0, 0));
                // Any exception is caught and logged, because an exception left unhandled on a
                // thread started this way would end the process.
                MakeSearchableCollection.DeleteOlderThan(_compareTime, true);

            }
            catch (Exception _ex)
            {

                //---
                // An error at this stage is non-fatal so log 
                // it and return normal output
                Utility.LogException(_ex);
            }

        }
    }
}
