/*
 * Builds the document detail page and answers its AJAX calls. On a full page load, the constructor
 * saves the content list's page and scroll position in session. It then either sets up the
 * properties panel for a multi-document selection held in session, or resolves one content item to
 * a document and fills the viewer, prev/next navigation, PDF streaming buttons, packet tab and
 * approve/reject buttons. AJAX requests skip that work and go through Ajax_GetContent, which
 * reloads a document for pdfstream and docload events and returns rendered HTML plus script, or
 * passes other events to the DocumentProperties helper; Ajax_GetNextPage returns more packet
 * cards. Every document load goes through AddDocumentForViewingCommonAndReturnSuccess, which picks
 * the record type by content location, checks access, logs the view and registers a DocInfo in
 * session to build the viewer URL.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.CodingQueue;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.PacketList;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    #region DocumentDetailPresenter class

    /// <summary>
    /// A Presenter class for DocumentDetail.aspx
    /// </summary>
    public class DocumentDetailPresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// The view passed to the constructor, cast to the detail-page interface; every piece of
        /// page output (titles, scripts, controls, info bar state) is written through it.
        /// </summary>
        private DocumentDetailView_I _localView { get; set; }
        private HttpSessionState _session { get; set; }
        /// <summary>
        /// Handles the document properties panel; it is built from the same view cast to
        /// DocumentPropertiesView_I, so the view object is expected to implement both interfaces.
        /// </summary>
        private DocumentProperties _docProp { get; set; }

        /// <summary>
        /// Inline style given to object elements that embed PDF-style content, both on page load
        /// and in rendered AJAX responses.
        /// </summary>
        private static string _pdfObjectCss = "width:100%;";
        private static string _videoObjectCss = "width:100%;";

        private string _pdfStreamingAction = null;

        /// <summary>
        /// Supplies the ForceDownloadOfHtmlDocuments and EnablePDFStreaming switches read when
        /// choosing the display control and building streaming buttons.
        /// </summary>
        private readonly ViewerSettings _viewerSettings = new ViewerSettings();

        private const string _ajaxEventTypeKey = "__eventType";

        /// <summary>
        /// Form keys posted by the content list; StoreContentListScrollYPosition and
        /// StoreContentListPageNumber copy their values into session.
        /// </summary>
        private const string _contentListScrollYKey = "__scrollY";
        private const string _contentpager_pageKey = "__contentpager_page";

        public DocumentDetailPresenter(object view, NameValueCollection formData = null, bool isAjax = false)
            : base(view as DocumentDetailView_I, formData, isAjax)
        {
            // The session is taken from the view before _docProp is built, because
            // DocumentProperties receives _session in its constructor.
            _localView = view as DocumentDetailView_I;
            _session = _localView.GetSessionState();
            _docProp = new DocumentProperties((view as DocumentPropertiesView_I), _currentUser, _session, _formData, _isAjax);
            try
            {
                // Only full page loads build page content here; for AJAX requests the constructor
                // just sets up fields and the work happens in Ajax_GetContent or Ajax_GetNextPage.
                if (!isAjax)
                {
                    // These run first, so the list position is saved even if loading the document
                    // below throws into the catch block.
                    StoreContentListPageNumber();
                    StoreContentListScrollYPosition();

                    // Compared with true so a missing or null flag is treated as a single-document
                    // request.
                    if (KeyValueUtility.GetIsMultipleDocumentsFromCollection(formData) == true)
                    {
                        // The selection is read from the session list stored under
                        // WebSession_DocInfoList; if that entry is absent nothing is rendered, and
                        // the single-item branch is not tried either.
                        object sessionobj = _session[WebSessionKeys.WebSession_DocInfoList];
                        if (sessionobj != null)
                        {
                            List<DocInfo> docInfoList = sessionobj as List<DocInfo>;
                            bool containsLineItemFields = false;
                            // containsLineItemFields comes back from DocPropInit and decides
                            // whether the line-item note is appended to the message after a
                            // "<br>".
                            _docProp.DocPropInit(docInfoList, out containsLineItemFields);
                            _localView.Toolbar_Title = Properties.Resources.docdetail_MultipleDocuments;
                            string script = Properties.Resources.docdetail_MultipleValuesDescription + (containsLineItemFields ? "<br>" + Properties.Resources.docdetail_MultipleValuesLineItemsDescription : String.Empty);
                            var scriptContent = GetDetailLeftShowMessageScriptContent(script);
                            _localView.AddDetailLeftScriptContentToInitialScriptsContainer(scriptContent);
                        }
                    }
                    else if (KeyValueUtility.GetContentItemGuidFromCollection(formData).HasValue)
                    {
                        // Single-item path: content item id from the form drives navigation,
                        // viewer, properties panel, packet tab and approval buttons in that order.
                        _localView.ActionDrawer_ShowHandleOnLoad = true;
                        var contentItemId = KeyValueUtility.GetContentItemGuidFromCollection(formData).Value;
                        SetInfoBarDocumentNavigationContent(contentItemId);

                        // Streaming buttons are only offered when the item resolves to a document
                        // and the list is not the signature queue, whose documents are shown
                        // through Signatures.aspx rather than a PDF viewer URL.
                        var docId = GetDocumentIdForContentItem(contentItemId);
                        if (docId != null)
                        {
                            string pdfStreamingScript = String.Empty;
                            if (KeyValueUtility.GetContentLocationFromCollection(formData) != Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid.SignatureQueue)
                            {
                                pdfStreamingScript = GetInfoBarPdfStreamingScriptContent((Guid)docId);
                            }
                            if (!string.IsNullOrEmpty(pdfStreamingScript))
                            {
                                _localView.AddDetailLeftScriptContentToInitialScriptsContainer(pdfStreamingScript);
                            }
                        }

                        // Stays null if the document cannot be shown, in which case the toolbar
                        // keeps its existing title.
                        string title = null;
                        var docObj = AddDocumentForViewingAndReturnDocumentObject(contentItemId, out title);

                        if (!String.IsNullOrEmpty(title))
                        {
                            _localView.Toolbar_Title = title;
                        }
                        // GetDocInfoListForSingleContentItem returns null when no document id
                        // resolves, and that null is passed on to DocPropInit.
                        _docProp.DocPropInit(GetDocInfoListForSingleContentItem(contentItemId));

                        // docObj is null when access was refused or no content location is set, so
                        // no packet tab is built in those cases.
                        if (docObj != null)
                        {
                            AddPacketTabContentFromDocument(docObj, contentItemId, title);
                        }

                        // Approve and reject buttons appear only in the two approval queue
                        // locations; the content item id is used there as the ApprovalProcessStep
                        // key.
                        if (_localView.ContentLocation.HasValue &&
                            (_localView.ContentLocation.Value == GridColumn.TypeOfGrid.ApprovalQueue ||
                             _localView.ContentLocation.Value == GridColumn.TypeOfGrid.AdminApprovalQueue))
                        {
                            SetApproveRejectButtons(contentItemId);
                        }
                    }

                    // An action URL carried in the form is opened in the action box once the page
                    // has loaded; both arguments are JavaScript-string encoded because they sit
                    // inside single quotes in the generated call.
                    var queryAction = Utility.GetActionUrlToExecuteFromCollection(_formData);
                    if (!String.IsNullOrEmpty(queryAction))
                    {
                        _localView.AddPostScript(String.Format("md_ajax_actionbox_getContentForReplaceByUserControlPath('{0}','{1}',true);", HttpUtility.JavaScriptStringEncode(queryAction), HttpUtility.JavaScriptStringEncode(_formData.ToString())), null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the page is logged and shown by the view instead of
                // failing the request.
                _localView.LogAndShowException(ex);
            }
        }

        #region Supporting methods

        private Guid? GetDocumentIdForContentItem(Guid contentItemId)
        {
            // Each call goes back to ContentItemHelper; the constructor path calls this several
            // times for the same content item.
            return ContentItemHelper.GetDocumentIdForContentItem(contentItemId, _formData, _session, _localView.ContentLocation);
        }

        /// <summary>
        /// Builds a one-item DocInfo list for the properties panel, or returns null when the
        /// content item has no document id.
        /// </summary>
        private List<DocInfo> GetDocInfoListForSingleContentItem(Guid contentItemId)
        {
            var docId = GetDocumentIdForContentItem(contentItemId);
            if (!docId.HasValue)
            {
                return null;
            }

            List<DocInfo> docInfoList = new List<DocInfo>();
            // A copy is made so the extra key below does not alter the presenter's own _formData.
            NameValueCollection formData = new NameValueCollection(_formData);
            // The key is the helper's prefix followed by the content item id in "N" format (32 hex
            // digits, no hyphens); the document id is only filled in when the posted form did not
            // already supply one.
            string objectKeyPrefix = ContentItemHelper._objectKeyPrefix + contentItemId.ToString("N");
            if (formData[objectKeyPrefix] == null)
            {
                formData[objectKeyPrefix] = docId.Value.ToString("N");
            }
            ContentItemHelper.AddContentItemToDocInfoList(contentItemId, ref docInfoList, _localView.ContentLocation, formData);

            return docInfoList;
        }

        /// <summary>
        /// Chooses how a file is shown: an embedded object, a video element or a download link,
        /// based on its lower-cased extension (for example "Report.PDF" gives ".pdf") and its MIME
        /// type.
        /// </summary>
        private Control GetControlForDocumentDisplay(string filename, string mimeType, string viewDocumentBaseUrl, string docPath)
        {
            string extension = Path.GetExtension(filename).ToLowerInvariant();
            //This check will handle the scenario when mimeType is passed as empty or null, show download link to other file types
            if (!string.IsNullOrEmpty(mimeType) && (
                extension == Constants.FileType.emailMessage ||
                extension == Constants.FileType.emailEml ||
                extension == Constants.FileType.visio ||
                extension == Constants.FileType.msProject ||
                extension == Constants.FileType.autoCAD ||
                extension == FileConverter._AUTOCAD_DXF_FILE_TYPE ||
                extension == Constants.FileType.mp4 ||
                extension == Constants.FileType.webm ||
                mimeType != MimeType.DefaultMimeType))
            {
                switch (extension)
                {
                    case Constants.FileType.acrobat:
                    case Constants.FileType.textFile:
                        // PDF and text files are embedded with their own MIME type.
                        return Base.Utility.Utility.GetNewObjectControlForDocumentDisplay(viewDocumentBaseUrl, mimeType, _pdfObjectCss);
                    case Constants.FileType.autoCAD:
                    case Constants.FileType.msWord:
                    case Constants.FileType.msExcel:
                    case Constants.FileType.msPowerPoint:
                    case Constants.FileType.msProject:
                    case Constants.FileType.visio:
                    case Constants.FileType.dwg:
                    case Constants.FileType.tif:
                    case Constants.FileType.msWordXml:
                    case Constants.FileType.msExcelXml:
                    case Constants.FileType.msExcelXmlMacro:
                    case Constants.FileType.msPowerPointXml:
                    case Constants.FileType.tiff:
                    case FileConverter._AUTOCAD_DXF_FILE_TYPE:
                        // Office, Visio, Project, CAD and TIFF files are embedded with the MIME
                        // type of FileConverter.ConvertedPdfFileName instead of the file's own
                        // type.
                        return Base.Utility.Utility.GetNewObjectControlForDocumentDisplay(viewDocumentBaseUrl, MimeType.GetMIMEType(FileConverter.ConvertedPdfFileName), _pdfObjectCss);
                    case Constants.FileType.emailMessage:
                    case Constants.FileType.emailEml:
                        // Default email viewer size; when the message has attachments the height
                        // shrinks by a further 60px and the attachments download URL is set on the
                        // view.
                        string htmlStyle = "margin:16px 0px -8px 16px;width:calc(100% - 16px);height:calc(100% - 16px);";
                        if (!String.IsNullOrEmpty(docPath))
                        {
                            var fileConverter = new FileConverter(docPath, false, false, Base.Utility.Utility.LogException);
                            if (fileConverter.HasAttachments)
                            {
                                _localView.DownloadAttachmentsUrl = viewDocumentBaseUrl + KeyValueUtility.GetQueryStringForGetEmailAttachments();
                                htmlStyle = "margin:16px 0px -8px 16px;width:calc(100% - 16px);height:calc(100% - 76px);";
                            }
                            fileConverter.Dispose();
                        }
                        // Email is shown as converted HTML, so the same force-download switch used
                        // for HTML files applies here too.
                        if (_viewerSettings.ForceDownloadOfHtmlDocuments)
                        {
                            return Base.Utility.Utility.GetNewAnchorControlForDocumentDownload(viewDocumentBaseUrl + KeyValueUtility.GetQueryStringForForceDownload());
                        }
                        else
                        {
                            return Base.Utility.Utility.GetNewObjectControlForDocumentDisplay(viewDocumentBaseUrl, MimeType.GetMIMEType(FileConverter.ConvertedHtmlFileName), htmlStyle);
                        }
                    case Constants.FileType.mp4:
                    case Constants.FileType.webm:
                        return Base.Utility.Utility.GetNewVideoControlForDocumentDisplay(viewDocumentBaseUrl, mimeType, _videoObjectCss);
                    // HTML-family extensions are matched as literal strings; when downloads are
                    // not forced they fall into the default handling below.
                    case ".htm":
                    case ".html":
                    case ".mhtm":
                    case ".mhtml":
                        if(_viewerSettings.ForceDownloadOfHtmlDocuments)
                        {
                            return Base.Utility.Utility.GetNewAnchorControlForDocumentDownload(viewDocumentBaseUrl + KeyValueUtility.GetQueryStringForForceDownload());
                        }
                        else
                        {
                            goto default;
                        }
                    default:
                        if (mimeType.StartsWith("application"))
                        {
                            return Base.Utility.Utility.GetNewAnchorControlForDocumentDownload(viewDocumentBaseUrl);
                        }
                        else
                        {
                            return Base.Utility.Utility.GetNewObjectControlForDocumentDisplay(viewDocumentBaseUrl, mimeType, null);
                        }
                }
            }
            else
            {
                // No MIME type, or an unlisted extension with the default MIME type, always gives
                // a plain download link.
                return Base.Utility.Utility.GetNewAnchorControlForDocumentDownload(viewDocumentBaseUrl);
            }
        }

        /// <summary>
        /// Add content to view via AddControlToDetailLeftPrimaryContent.
        /// </summary>
        /// <param name="contentItemId"></param>
        /// <param name="toolbarTitle"></param>
        /// <returns>
        /// Returns document object.  May be of type PostScanDocument or Document.
        /// </returns>
        private object AddDocumentForViewingAndReturnDocumentObject(Guid contentItemId, out string toolbarTitle)
        {
            // Loads the document for a content item, puts its display control on the left pane and
            // returns the loaded record, or null on failure.
            object docObject;
            string filename, docPath, mimeType, viewDocumentBaseUrl, scriptContent;
            bool success = AddDocumentByContentItemForViewingCommonAndReturnSuccess(contentItemId, out docObject, out toolbarTitle, out filename, out docPath, out mimeType, out viewDocumentBaseUrl, out scriptContent);

            // Script content is added before the success check so that an access-denied message
            // still reaches the page when loading fails.
            if (!String.IsNullOrEmpty(scriptContent))
            {
                _localView.AddDetailLeftScriptContentToInitialScriptsContainer(scriptContent);
            }

            if (!success)
            {
                return null;
            }

            var control = GetControlForDocumentDisplay(filename, mimeType, viewDocumentBaseUrl, docPath);
            if (control != null)
            {
                _localView.AddControlToDetailLeftPrimaryContent(control);
            }

            return docObject;
        }

        /// <summary>
        /// Resolves a content item to its document id and delegates; every out value is set to null
        /// on early return because C# requires out parameters to be assigned.
        /// </summary>
        private bool AddDocumentByContentItemForViewingCommonAndReturnSuccess(Guid contentItemId, out object docObject, out string toolbarTitle, out string filename, out string docPath, out string mimeType, out string viewDocumentBaseUrl, out string scriptContent)
        {
            scriptContent = String.Empty;

            var docId = GetDocumentIdForContentItem(contentItemId);
            if (!docId.HasValue || !_localView.ContentLocation.HasValue)
            {
                docObject = null;
                toolbarTitle = null;
                filename = null;
                docPath = null;
                mimeType = null;
                viewDocumentBaseUrl = null;
                return false;
            }

            return AddDocumentForViewingCommonAndReturnSuccess(docId.Value, out docObject, out toolbarTitle, out filename, out docPath, out mimeType, out viewDocumentBaseUrl, out scriptContent);
        }

        /// <summary>
        /// Shared by the constructor path and both AJAX document events: loads the record, checks
        /// access, logs the view and produces the file name, MIME type and viewer URL the display
        /// code needs.
        /// </summary>
        private bool AddDocumentForViewingCommonAndReturnSuccess(Guid docId, out object docObject, out string toolbarTitle, out string filename, out string docPath, out string mimeType, out string viewDocumentBaseUrl, out string scriptContent)
        {
            scriptContent = String.Empty;

            if (!_localView.ContentLocation.HasValue)
            {
                docObject = null;
                toolbarTitle = null;
                filename = null;
                docPath = null;
                mimeType = null;
                viewDocumentBaseUrl = null;
                return false;
            }
            var contentLocation = _localView.ContentLocation.Value;

            Guid docTypeId;
            DocInfo docInfo;

            DocIdDocInfo docIdDocInfo;
            Guid viewDocumentFileId;
            // Coding-queue items are PostScanDocument records; every other location loads a
            // Document and uses its current major version.
            switch (contentLocation)
            {
                case GridColumn.TypeOfGrid.CodingQueue:
                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    var pds = new PostScanDocument();
                    if (!pds.LoadByPrimaryKey(docId))
                    {
                        // A document id that does not load is an error rather than a false return;
                        // in AJAX calls this exception propagates out of Ajax_GetContent.
                        throw new Exception(Properties.Resources.exception_CannotLoadDocument);
                    }
                    toolbarTitle = CodingQueueHelper.GetCodingQueueItemName(pds);
                    docPath = pds.DocumentPath;
                    docTypeId = pds.DocTypeId.Value;
                    docInfo = new PostScanDocInfo(docTypeId, docId, pds.QueueType);
                    docObject = pds;
                    // For coding-queue items the item name doubles as the file name, so the MIME
                    // type later comes from that name.
                    filename = toolbarTitle;
                    break;
                default:
                    var doc = new Document();
                    if (!doc.LoadByPrimaryKey(docId))
                    {
                        throw new Exception(Properties.Resources.exception_CannotLoadDocument);
                    }
                    var docVersion = doc.CurrentVersionMajor;
                    var docVersionFile = docVersion.DocumentVersionFile;

                    toolbarTitle = docVersionFile.BaseName;
                    docPath = Document.GetDocPathByDocId(docId);
                    docTypeId = doc.DocTypeId.Value;
                    docInfo = new DocIdDocInfo(docTypeId, docId, docVersion.Id.Value);
                    docObject = doc;
                    filename = docVersionFile.DocName;
                    // For capture-form versions the navigated-away script goes into scriptContent
                    // for the caller and, on full loads, is also queued as a post script.
                    if (docVersion.IsCaptureForm.Value)
                    {
                        string script = "setTimeout(function () { documentdetail_SetNavigatedAway(); }, 50);";
                        scriptContent += script;
                        if (!_isAjax)
                        {
                            _localView.AddPostScript(script);
                        }
                    }
                    break;
            }

            // Reset here so the access-denied returns below leave both values null.
            mimeType = null;
            viewDocumentBaseUrl = null;

            docIdDocInfo = docInfo as DocIdDocInfo;
            // The field-access policy check only runs when docInfo is a DocIdDocInfo.
            if (docIdDocInfo != null && !DocumentLimitingFieldAccessPolicy.AllowsDocument(_currentUser, docIdDocInfo.DocId))
            {
                scriptContent += GetDetailLeftShowMessageScriptContent(Properties.Resources.exception_CannotViewDocument);
                return false;
            }

            // The view is logged after the policy check but before the permission check below, so
            // a refusal by HasPermission still leaves a log entry.
            LogAction(_localView.AuthenticatedUser_Id.Value, _localView.AuthenticatedUser_DomainUserName, docPath);

            // The DocInfo is stored in session and the returned id becomes the page name in the
            // viewer URL, e.g. ~/ViewDocument/{id}.aspx.
            viewDocumentFileId = DocInfo.AddToSessionAndReturnIdForQuerystring(_localView.GetPage(), docInfo);

            // Coding-queue items skip both the signature-queue handling and the permission check.
            if (contentLocation != GridColumn.TypeOfGrid.CodingQueue &&
                contentLocation != GridColumn.TypeOfGrid.AdminCodingQueue)
            {
                // In the signature queue the viewer points at Signatures.aspx for the current
                // user's unsubmitted signing session; if there is none, loading fails with an
                // exception.
                if (contentLocation == GridColumn.TypeOfGrid.SignatureQueue)
                {
                    var signatureQueueDataSource = new ContentCardCollectionSignatureQueueDataSource(_localView.GetPage(), _currentUser, docId, _localView.GetSessionState() );
                    SignatureSessionSignatory signatorySigSession = signatureQueueDataSource.GetSingleSignatureSessionSignatoryForUnsubmittedSessions();

                    if (null == signatorySigSession)
                    {
                        throw new Exception(Properties.Resources.exception_SignatureDocumentNotCurrentSignatory);
                    }

                    viewDocumentBaseUrl = VirtualPathUtility.ToAbsolute("~/Signatures/Signatures.aspx" + KeyValueUtility.GetQueryStringForSignatureSessionSignatory((Guid)signatorySigSession.Id, true));
                    mimeType = "application/xhtml+xml";
                }
                else if (!HasPermission((DocIdDocInfo)docInfo, docId, docTypeId, _localView.AuthenticatedUser_Id.Value, _localView.ContentLocation))
                {
                    scriptContent += GetDetailLeftShowMessageScriptContent(Properties.Resources.exception_CannotViewDocument);
                    return false;
                }
            }

            // Any location that did not set a URL above gets the session-backed ViewDocument URL,
            // with the MIME type taken from the file name.
            if (String.IsNullOrEmpty(viewDocumentBaseUrl))
            {
                viewDocumentBaseUrl = VirtualPathUtility.ToAbsolute("~/ViewDocument/" + viewDocumentFileId.ToString() + ".aspx");
                mimeType = MimeType.GetMIMEType(filename);
            }
            return true;
        }

        /// <summary>
        /// Fills the right-hand packet tab when the document's type belongs to at least one packet
        /// template; coding-queue items never get a packet tab.
        /// </summary>
        private void AddPacketTabContentFromDocument(object docObject, Guid contentItemId, string itemName)
        {
            if (!_localView.ContentLocation.HasValue)
            {
                return;
            }
            var contentLocation = _localView.ContentLocation.Value;

            switch (contentLocation)
            {
                case GridColumn.TypeOfGrid.CodingQueue:
                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    break;
                default:
                    var document = docObject as Document;
                    var packetTemplateDocTypeCollection = document.UpToDocTypeByDocTypeId.PacketTemplateDocTypeCollectionByDocTypeId;
                    if (packetTemplateDocTypeCollection.Count > 0)
                    {
                        _localView.SetHiddenPacketDocumentId(document.Id.Value);
                        // The first template is the default; with more than one, a combo box lists
                        // every template by name and id with the first one preselected, otherwise
                        // the id goes into a hidden field.
                        var packettemplatedoctype = packetTemplateDocTypeCollection[0];
                        var packetTemplateId = packettemplatedoctype.PacketTemplateId.Value;
                        if (packetTemplateDocTypeCollection.Count > 1)
                        {
                            DataTable dataTable = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
                            foreach (PacketTemplateDocType p in packetTemplateDocTypeCollection)
                            {
                                DataRow row = dataTable.NewRow();
                                row[0] = p.UpToPacketTemplateByPacketTemplateId.Name;
                                row[1] = p.PacketTemplateId.Value.ToString();
                                dataTable.Rows.Add(row);
                            }
                            OnDemandComboBox2dDataTableDataSource dataSource = new OnDemandComboBox2dDataTableDataSource(dataTable);
                            var comboBoxValue = new OnDemandComboBoxValue(packetTemplateId.ToString(), false);
                            _localView.SetPacketTemplateDataSource(dataSource, comboBoxValue);
                        }
                        else
                        {
                            _localView.SetHiddenPacketTemplateId(packetTemplateId);
                        }

                        string keyDocTypeFieldValue = PacketHelper.GetKeyFieldValueForPacketKeyFieldAndDocument(
                            document.DocTypeId.Value,
                            packettemplatedoctype.UpToPacketTemplateByPacketTemplateId.KeyDocTypeFieldId.Value,
                            document);
                        // Without a value in the template's key field the packet cannot be
                        // identified, so the tab stays empty.
                        if (String.IsNullOrEmpty(keyDocTypeFieldValue))
                        {
                            return;
                        }

                        var packet = new Packet(packetTemplateId, keyDocTypeFieldValue);
                        var packetDataSource = GetPacketContentCardCollectionDataSource(packet, document, false, GetPacketDocumentContentCard_OnClickActionGenerator);
                        var packetCCC = GetContentCardCollection(packetDataSource);
                        // Cards start at page 0; further pages are fetched through
                        // Ajax_GetNextPage.
                        packetCCC.SetCurrentPage(0);
                        // The pager is shown only above 48 files, e.g. 49 files enable it and 48
                        // do not.
                        if (packetDataSource.GetTotalFiles() > 48)
                        {
                            _localView.EnablePacketTabContentPager();
                        }
                        _localView.AddContentToDetailRightPacketTab(packetCCC.GetContentCardHtmlForCurrentPage(), itemName);

                        // Clicking the properties tab shows the action drawer handle, hides the
                        // item name and reloads this document into the left pane.
                        var onMouseDownScriptContent = "actiondrawer_handle_show();infobar_hideItemName();" + GetPacketDocumentContentCard_OnClickActionGenerator(document.Id.Value);
                        _localView.AddDocPropTabMouseDownScriptContent(onMouseDownScriptContent);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the outline style that marks the current document's card, using the view's theme
        /// accent colour when its theme loads and the default accent colour otherwise.
        /// </summary>
        private string GetHighlightedPacketDocumentContentCardStyle()
        {
            string accentColor = new UIThemev7.classGeneral().AccentColor;
            if (_localView.ThemeId != null)
            {
                var uithemev7 = new UIThemev7();
                if (uithemev7.LoadByPrimaryKey(_localView.ThemeId.Value))
                {
                    accentColor = uithemev7.General.AccentColor;
                }
            }

            return string.Format("outline:2px solid {0}", accentColor);
        }

        /// <summary>
        /// returns onclickaction string
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        private string GetPacketDocumentContentCard_OnClickActionGenerator(Guid documentId)
        {
            // Builds the JavaScript that reloads a given document into the left pane with a
            // docload event. ContentLocation must have a value here. Any reason for access is
            // carried along as an extra form field, and the whole form string is
            // JavaScript-encoded because it sits in single quotes.
            var reasonForAccess = KeyValueUtility.GetReasonForAccessFromCollection(_formData);

            return string.Format("md_ajax_getContentForDetailLeftReplace('{0}');", HttpUtility.JavaScriptStringEncode(KeyValueUtility.GetFormDataForDocumentDetailDocumentLoad(_localView.ContentLocation.Value, documentId, AjaxEventType.docload.ToString()) + (!string.IsNullOrEmpty(reasonForAccess) ? "&" + KeyValueUtility.GetFormDataForReasonForAccess(reasonForAccess) : "")));
        }

        private string GetDetailLeftShowMessageScriptContent(string message)
        {
            // The message is inserted as is between single quotes, so it must already be valid
            // inside a JavaScript string literal.
            return string.Format("DetailLeft_ShowMessage('{0}');", message);
        }

        private string GetInfoBarPdfStreamingScriptContent(Guid documentId)
        {
            // Stays null unless streaming is enabled both in viewer settings and for the current
            // user; appending to null with += yields just the new script.
            string pdfStreamingScript = null;
            if (_viewerSettings.EnablePDFStreaming)
            {
                if (!_currentUser.UserOptions.DisablePDFStreaming.Value)
                {
                    GridColumn.TypeOfGrid? contentLocation = _localView.ContentLocation;
                    // Six button handlers: previous five pages, previous page, next page, next
                    // five pages, a page range chosen in the PdfStreamingPageRange control, and
                    // back to the original document; all but the range button reload the left pane
                    // with a pdfstream event.
                    pdfStreamingScript += InfoBar.GetScriptContentToSetPdfStreamingButtons
                        (
                            "md_ajax_getContentForDetailLeftReplace('" + KeyValueUtility.GetFormDataForDocumentAndPdfStreamingAction(contentLocation, documentId, AjaxEventType.pdfstream.ToString(), "prev5") + "');",
                            "md_ajax_getContentForDetailLeftReplace('" + KeyValueUtility.GetFormDataForDocumentAndPdfStreamingAction(contentLocation, documentId, AjaxEventType.pdfstream.ToString(), "prevPage") + "');",
                            "md_ajax_getContentForDetailLeftReplace('" + KeyValueUtility.GetFormDataForDocumentAndPdfStreamingAction(contentLocation, documentId, AjaxEventType.pdfstream.ToString(), "nextPage") + "');",
                            "md_ajax_getContentForDetailLeftReplace('" + KeyValueUtility.GetFormDataForDocumentAndPdfStreamingAction(contentLocation, documentId, AjaxEventType.pdfstream.ToString(), "next5") + "');",
                            "md_ajax_actionbox_getContentForReplaceByUserControlPath('~/DocumentDetail/PdfStreamingPageRange.ascx','" + KeyValueUtility.GetFormDataForDocumentAndPdfStreamingAction(contentLocation, documentId, AjaxEventType.pdfstream.ToString(), "range") + "',true);",
                            "md_ajax_getContentForDetailLeftReplace('" + KeyValueUtility.GetFormDataForDocumentAndPdfStreamingAction(contentLocation, documentId, AjaxEventType.pdfstream.ToString(), "original") + "');"
                        );
                }
            }
            return pdfStreamingScript;
        }

        private void SetInfoBarDocumentNavigationContent(Guid contentItemId)
        {
            // The item list comes from session when a navigation key is posted, otherwise from the
            // form data itself.
            var navKey = KeyValueUtility.GetStringFromCollectionByKey(_formData, "__navKey");
            List<Guid> contentItemIds;
            if (!String.IsNullOrEmpty(navKey))
            {
                contentItemIds = SessionNavigationContext.GetContentItemIds(_session, navKey);
            }
            else
            {
                contentItemIds = ContentItemHelper.GetContentItemIdsFromFormData(_formData);
            }

            if (contentItemIds == null || contentItemIds.Count == 0)
            {
                return;
            }

            // An item missing from the list leaves prev/next navigation disabled.
            var currentIndex = contentItemIds.IndexOf(contentItemId);
            if (currentIndex < 0)
            {
                return;
            }

            _localView.Infobar_EnablePrevNext = true;
            // Display position is one-based; for ids [A, B, C] with current B, currentIndex is 1
            // and the info bar shows 2 of 3 with both previous and next set.
            _localView.Infobar_PrevNextCurrent = 1 + currentIndex;
            _localView.Infobar_PrevNextTotal = contentItemIds.Count;

            if (currentIndex > 0)
            {
                var previousFunction = String.Empty;
                if (!String.IsNullOrEmpty(navKey))
                {
                    previousFunction = ContentItemHelper.GetPreviousContentItemFunctionStringWithNavKey(_localView.ContentLocation.Value, contentItemIds, currentIndex, navKey);
                }
                else
                {
                    previousFunction = ContentItemHelper.GetPreviousContentItemFunctionString(_localView.ContentLocation.Value, contentItemIds, currentIndex, _formData);
                }
                // A handler is only assigned when the helper returns a non-empty function string.
                if (!String.IsNullOrEmpty(previousFunction))
                {
                    _localView.Infobar_Previous_OnClick = previousFunction;
                }
            }
            if (currentIndex < contentItemIds.Count - 1)
            {
                var nextFunction = String.Empty;
                if (!String.IsNullOrEmpty(navKey))
                {
                    nextFunction = ContentItemHelper.GetNextContentItemFunctionStringWithNavKey(_localView.ContentLocation.Value, contentItemIds, currentIndex, navKey);
                }
                else
                {
                    nextFunction = ContentItemHelper.GetNextContentItemFunctionString(_localView.ContentLocation.Value, contentItemIds, currentIndex, _formData, false);
                }
                if (!String.IsNullOrEmpty(nextFunction))
                {
                    _localView.Infobar_Next_OnClick = nextFunction;
                }
            }
        }

        private void SetApproveRejectButtons(Guid contentItemId)
        {
            // Buttons and their click handlers are set before the lookup, so they stay enabled
            // even if loading the custom labels fails.
            _localView.Infobar_EnableApproveReject = true;
            _localView.Infobar_Approve_OnClick = "documentdetail_approve();";
            _localView.Infobar_Reject_OnClick = "documentdetail_reject();";

            try
            {
                ApprovalProcessStep aps = new ApprovalProcessStep();
                if (aps.LoadByPrimaryKey(contentItemId))
                {
                    var approvalProcessMember = aps.UpToApprovalProcessMemberByApprovalProcessMemberId;
                    // An approval counts as an e-signature when its member has a signature
                    // definition, which can change the approve label.
                    bool isESig = approvalProcessMember != null && approvalProcessMember.ApprovalSignatureDefinitionSignatureId.HasValue;

                    var processSettings = new ApprovalProcessSettings();
                    _localView.Infobar_Approve_Text = ApprovalLabelHelper.GetApproveLabel(aps, processSettings, isESig);
                    _localView.Infobar_Reject_Text = ApprovalLabelHelper.GetRejectLabel(aps, processSettings);
                    _localView.Infobar_Approve_Icon = ApprovalLabelHelper.GetApproveIcon(processSettings);
                    _localView.Infobar_Reject_Icon = ApprovalLabelHelper.GetRejectIcon(processSettings);
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool HasPermission(DocIdDocInfo docInfo, Guid docId, Guid docTypeId, Guid userId, GridColumn.TypeOfGrid? contentLocation)
        {
            User user = new User();
            user.LoadByPrimaryKey(userId);

            // Combined permissions for the document type, user and document, checked together with
            // the user, location and edition.
            var docTypePermission = DocTypePermission.GetUnifiedPermissions(docTypeId, userId, docId);

            if (!DocumentLookup.CanView(docInfo, docTypePermission, user, contentLocation, docTypePermission.Edition))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the posted list page only when the key is present, a content location is known
        /// and the value parses as an integer; the location is saved alongside it.
        /// </summary>
        private void StoreContentListPageNumber()
        {
            if (_formData[_contentpager_pageKey] != null)
            {
                GridColumn.TypeOfGrid? cl = _localView.ContentLocation;
                if (cl != null)
                {
                    int pageNumber;
                    if (Int32.TryParse(_formData[_contentpager_pageKey], out pageNumber))
                    {
                        // HttpSessionState.Add replaces an existing value under the same key.
                        _session.Add(_sessionContentListPageNumber, pageNumber);
                        _session.Add(_sessionContentListPageNumberContentLocation, _localView.ContentLocation.Value);
                    }
                }
            }
        }

        /// <summary>
        /// A non-integer value such as "120.5" fails TryParse and is ignored.
        /// </summary>
        private void StoreContentListScrollYPosition()
        {
            int scrollY;
            if (_formData[_contentListScrollYKey] != null)
            {
                if (Int32.TryParse(_formData[_contentListScrollYKey], out scrollY))
                {
                    _session.Add(_sessionContentListScrollY, scrollY);
                }
            }
        }

        /// <summary>
        /// Writes a View log entry with the user, client IP, document path and any reason for
        /// access given in the form.
        /// </summary>
        private void LogAction(Guid userId, string domainUsername, string docPath)
        {
            var log = new LogEntry();
            log.AddNew();
            log.UserId = userId;
            log.DomainUserName = domainUsername;
            log.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            log.Action = LogEntry.ActionType.View.ToString();
            log.DocumentPath = docPath;
            log.ReasonForAccess = KeyValueUtility.GetReasonForAccessFromCollection(_formData);
            // Save errors are swallowed so that a logging failure never stops the document from
            // being shown.
            try { log.Save(); } catch (Exception) { }
        }

        /// <summary>
        /// Creates the packet card source; the current document's id is passed so its card gets the
        /// highlighted style, and the optional generator supplies each card's click script.
        /// </summary>
        private ContentCardCollectionDataSource GetPacketContentCardCollectionDataSource(Packet packet, Document thisDocument, bool isPacketSearch = false, Func<Guid, string> customOnClickActionGeneratorForDocumentId = null)
        {
            var packetDocTabContentClickStyle = GetHighlightedPacketDocumentContentCardStyle();

            ContentCardCollectionDataSource packetDataSource = new ContentCardCollectionPacketDataSource(
                _localView.GetPage(),
                _currentUser,
                packet,
                _localView.GetSessionState(),
                isPacketSearch,
                true,
                thisDocument != null ? thisDocument.Id : null,
                packetDocTabContentClickStyle,
                customOnClickActionGeneratorForDocumentId);
            return packetDataSource;
        }

        #endregion Supporting methods

        #region IDocumentPropertiesPresenter Implementation

        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            // Combo box data for the properties panel is served by DocumentProperties.
            return _docProp.GetOnDemandComboBoxDataSource(id);
        }

        #endregion IDocumentPropertiesPresenter Implementation

        #region IMaterialDesignPresenter Overrides

        /// <summary>
        /// Returns another page of packet cards, or null when the posted packet document id is
        /// missing, unparsable or does not load.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            int pageNumber;
            bool isPacketSearch;
            var packet = PacketHelper.GetPacketFromFormData(_formData, out pageNumber, out isPacketSearch);

            Document document = new Document();
            Guid documentId;
            if (!Guid.TryParse(_formData["_packetDocumentId"], out documentId) || !document.LoadByPrimaryKey(documentId))
            {
                return null;
            }

            var packetDataSource = GetPacketContentCardCollectionDataSource(packet, document, isPacketSearch, GetPacketDocumentContentCard_OnClickActionGenerator);
            var packetCCC = GetContentCardCollection(packetDataSource);
            // The page comes from ContentPager's form value, not from the pageNumber returned by
            // PacketHelper.
            packetCCC.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
            return packetCCC.GetContentCardHtmlForCurrentPage();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Requests without a recognised event type get no content.
            AjaxEventType? eventType = Utility.GetAjaxEventType(_formData);
            if (eventType == null)
            {
                return null;
            }

            Guid? pdfDocumentId = KeyValueUtility.GetDocumentGuidFromCollection(_formData);

            object docObject;
            string toolbarTitle, docPath, filename, mimeType, viewDocumentBaseUrl, scriptContent;
            List<DocInfo> docInfoList;
            bool? areMultiple;

            switch ((AjaxEventType)eventType)
            {
                // pdfstream reloads the document through the full access and logging path, then
                // returns only the embedded object markup for the requested streaming action.
                case AjaxEventType.pdfstream:
                    if (!pdfDocumentId.HasValue)
                    {
                        return null;
                    }

                    if (!AddDocumentForViewingCommonAndReturnSuccess(pdfDocumentId.Value, out docObject, out toolbarTitle, out filename, out docPath, out mimeType, out viewDocumentBaseUrl, out scriptContent))
                    {
                        // On failure the accumulated script (such as an access-denied message) is
                        // returned instead of markup.
                        return scriptContent;
                    }

                    var viewDocumentUrl = viewDocumentBaseUrl + KeyValueUtility.GetQueryStringForPdfStreamingAction(KeyValueUtility.GetPdfStreamingActionFromCollection(_formData));
                    string streamingPageRangeString = KeyValueUtility.GetPdfStreamingPageRangeFromCollection(_formData);
                    if (!String.IsNullOrEmpty(streamingPageRangeString))
                    {
                        // A page range, when posted, is appended as an extra query string pair.
                        viewDocumentUrl += "&" + KeyValueUtility.GetFormDataForPdfStreamingPageRange(streamingPageRangeString);
                    }

                    using (TextWriter tw = new StringWriter())
                    {
                        using (HtmlTextWriter hw = new HtmlTextWriter(tw))
                        {
                            Base.Utility.Utility.GetNewObjectControlForDocumentDisplay(viewDocumentUrl, mimeType, _pdfObjectCss).RenderControl(hw);
                            return tw.ToString();
                        }
                    }
                // docload returns the rendered display control followed by script elements that
                // refresh the streaming buttons and set the toolbar title.
                case AjaxEventType.docload:
                    if (!pdfDocumentId.HasValue)
                    {
                        return null;
                    }

                    if (!AddDocumentForViewingCommonAndReturnSuccess(pdfDocumentId.Value, out docObject, out toolbarTitle, out filename, out docPath, out mimeType, out viewDocumentBaseUrl, out scriptContent))
                    {
                        return scriptContent;
                    }

                    var control = GetControlForDocumentDisplay(filename, mimeType, viewDocumentBaseUrl, docPath);
                    if (control != null)
                    {
                        using (TextWriter tw = new StringWriter())
                        {
                            using (HtmlTextWriter hw = new HtmlTextWriter(tw))
                            {
                                control.RenderControl(hw);
                                scriptContent +=  tw.ToString();
                            }
                        }
                    }

                    scriptContent += HtmlHelper.GetScriptElementAsString(GetInfoBarPdfStreamingScriptContent(pdfDocumentId.Value));
                    // The title is HTML-encoded before it goes into the script element.
                    scriptContent += HtmlHelper.GetScriptElementAsString(string.Format("toolbar_setTitle('{0}');", HttpUtility.HtmlEncode(toolbarTitle)));

                    return scriptContent;
            }

            // Every other event is a properties-panel event handled by DocumentProperties, with
            // either the session selection or the single item's DocInfo list.
            docInfoList = new List<DocInfo>();
            areMultiple = KeyValueUtility.GetIsMultipleDocumentsFromCollection(_formData);
            if (areMultiple == true)
            {
                object obj = _session[WebSessionKeys.WebSession_DocInfoList];
                // If the multi-document flag is set but the session list is gone, the call falls
                // through with an empty list.
                if (obj != null)
                {
                    docInfoList = obj as List<DocInfo>;
                    return _docProp.Ajax_GetDocPropContent((AjaxEventType)eventType, docInfoList);
                }
            }
            else
            {
                Guid? contentItemId = KeyValueUtility.GetContentItemGuidFromCollection(_formData);
                if (contentItemId.HasValue)
                {
                    // May become null when the content item resolves to no document.
                    docInfoList = GetDocInfoListForSingleContentItem(contentItemId.Value);
                }
            }

            return _docProp.Ajax_GetDocPropContent((AjaxEventType)eventType, docInfoList);
        }

        #endregion IMaterialDesignPresenter Overrides
    }

    #endregion DocumentDetailPresenter class
}
