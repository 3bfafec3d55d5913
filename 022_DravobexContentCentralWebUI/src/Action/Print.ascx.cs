/*
 * Builds a print-ready PDF from one or more selected content items and gives the browser a script
 * that shows it or, on mobile, downloads it. On load the Print control creates a PrintPresenter
 * from the query string, and the presenter does all of its work in the constructor. It resolves
 * the item ids, checks access for each document, logs each print, and writes the output to a
 * GUID-named temp file under the view's AppDataPath. A single PDF is copied as is; otherwise pages
 * are appended one item at a time, and non-PDF files are included only when conversion yields a
 * PDF. At the end the presenter calls DelayPrint if there is a notice to show, or AddPdfObject if
 * not, passing a ViewDocument URL built from the same GUID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using System.IO;
using System.Web.SessionState;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using System.Linq;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System.Collections.Specialized;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Actions;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// For options
    /// </summary>
    public class Print : UserControlViewBase, PrintView_I
    {
        protected HtmlInputHidden actionbox_title;
        protected HtmlGenericControl div_objectContainer;
        protected HtmlGenericControl div_message;
        protected HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        protected HtmlGenericControl __initialScriptContainer;

        #region Protected Properties

        /// <summary>
        /// The presenter is built after the base load, and its constructor does the whole print. So
        /// by the time OnLoad returns, the PDF script or the delayed continue button is already in
        /// place.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new PrintPresenter(this, Request.QueryString);
        }

        #endregion

        #region PrintView_I Members

        /// <summary>
        /// The script goes into the initial script container, so the PDF is shown or downloaded as
        /// soon as the action box loads, with no user step.
        /// </summary>
        public void AddPdfObject(string pdfUrl)
        {
            // Add object control
            this.__initialScriptContainer.Controls.Add(HtmlHelper.GetScriptAsControl(GetPdfObjectScript(pdfUrl)));
        }

        /// <summary>
        /// Shows the notice and binds the same script that AddPdfObject would run to the continue
        /// button, so the PDF appears only after the user reads the notice and clicks. If no
        /// button_continue control is found, only the message is shown.
        /// </summary>
        public void DelayPrint(string message, string pdfUrl)
        {
            this.div_message.InnerText = message;

            Control continueButtonControl = Utility.FindControlRecursive(this, "button_continue");

            if (continueButtonControl != null)
            {
                continueButtonControl.Visible = true;
                ((Button)continueButtonControl).ClientEvents_OnClick = GetPdfObjectScript(pdfUrl);
            }

        }

        /// <summary>
        /// The mobile branch does not embed the PDF. It chains three client calls: hide the action
        /// box, load ActionRouter with the download action, then show a success message box.
        /// Desktop browsers get an object element placed through setPdfObject.
        /// </summary>
        private string GetPdfObjectScript(string pdfUrl)
        {
            string returnScript;

            if (PageHelper.IsMobileBrowser())
            {
                // Since most mobile browsers won't directly load an embedded PDF in an iframe, we'll just
                // trigger a download instead
                returnScript = ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() +
                    ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetLoadActionBoxUserControlString
                        ("~/Action/ActionRouter.ascx?__actionRouterAction=download", string.Empty) +
                    ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScriptContent(WebUI.Properties.Resources.md_MessageBox_Title_Success,
                        WebUI.Properties.Resources.msg_MobilePrintPdfDocDownloaded, string.Empty, WebUI.Properties.Resources.button_CLOSE);
            }
            else
            {
                // The markup is passed inside a double-quoted JavaScript string, so its double
                // quotes are turned into single quotes. For example, data="x" becomes data='x'.
                // Without this the generated script would break at the first attribute.
                returnScript = "setPdfObject(\"" +
                               Utility.GetNewObjectControlForDocumentDisplayAsString(pdfUrl, "application/pdf", "width:100%;height:100%;")
                                   .Replace("\"", "'") + "\"); hideContinueButton();";
            }
            return returnScript;
        }

        /// <summary>
        /// Physical folder App_Data/Print_Temp under the application root; the presenter writes its
        /// temp PDFs here.
        /// </summary>
        public string AppDataPath
        {
            get
            {
                return Path.Combine(this.Context.Server.MapPath("~/"), "App_Data/Print_Temp");
            }
        }
        #endregion

    }

    /// <summary>
    /// Presenter whose constructor carries out the print and then tells the view how to present the
    /// result; Ajax_GetContent returns null.
    /// </summary>
    public class PrintPresenter : LocalUserControlMaterialDesignPresenter
    {
        public PrintPresenter(PrintView_I view,
            NameValueCollection formData = null,
            bool isAjax = false
            )
            : base(view,formData,isAjax)
        {
            _localView = view;

            // With no content location in the form data the constructor stops here, and neither
            // view method is called.
            var contentItemAttributes = KeyValueUtility.GetContentLocationFromCollection(formData);

            if (contentItemAttributes == null)
            {
                return;
            }

            HttpSessionState state = _localView.GetSessionState();

            List<Guid> currentPageContentItemIds;

            // A single item on the view takes priority; otherwise every selected card id is mapped
            // to its item GUID.
            if (_localView.ContentItemId != null)
            {
                currentPageContentItemIds = new List<Guid>() {_localView.ContentItemId.Value};
            }
            else
            {
                IEnumerable<string> cardIds = GetSelectedCardIds();
                int cardIdsCount = cardIds.Count();

                // On mobile browsers a selection of more than one card throws before any document
                // is checked or any file is written.
                if (cardIdsCount > 1 && PageHelper.IsMobileBrowser())
                {
                    throw new Exception(WebUI.Properties.Resources.exception_MultipleDocPrintingMobileNotSupported);
                }

                currentPageContentItemIds = new List<Guid>(cardIdsCount);

                if (cardIds != null && cardIdsCount > 0)
                {
                    foreach (var item in cardIds)
                        currentPageContentItemIds.Add(GetActionItemGuidFromCardId(item));
                }
            }

            // MaxPrintDocuments caps how many items are combined into one PDF.
            var printSettings = new PrintSettings();

            // Print to a temp file that we'll then move to server and return to browser in memory
            Guid printFileGuid = Guid.NewGuid();
            // The URL and the temp file name share printFileGuid, and the query string comes from
            // KeyValueUtility.
            string publicPath = VirtualPathUtility.ToAbsolute("~/ViewDocument/" + printFileGuid + ".aspx" +
                                                                KeyValueUtility.GetQueryStringForGetPrintPdf());

            string printDirectory = _localView.AppDataPath;
            string tempPrintFilePath = Path.Combine(printDirectory, printFileGuid + ".pdf");

            // skippedFilesCount counts items that could not be turned into PDF pages; filesAdded
            // counts items whose pages were appended.
            int skippedFilesCount = 0;
            int filesAdded = 0;

            // Only the first item is checked here, to decide whether the single-file shortcut
            // applies. The same checks run again for each item in the loop below.
            Guid? documentId = ContentItemHelper.GetDocumentIdForContentItem(currentPageContentItemIds[0], formData, state, contentItemAttributes);
            bool printSingleFile = false;
            string filePath = null;

            if (documentId != null)
            {
                var document = new Document();
                if (!document.LoadByPrimaryKey(documentId.Value))
                {
                    throw new Exception(WebUI.Properties.Resources.exception_CannotLoadDocument);
                }
                // Access is refused when the document has no doc type or the field access policy
                // rejects it; the doc-type view permission is checked next.
                if (document.DocTypeId == null ||
                    !DocumentLimitingFieldAccessPolicy.AllowsDocument(_currentUser, documentId.Value,
                        document.DocTypeId.Value))
                {
                    throw new Exception(WebUI.Properties.Resources.exception_CannotViewDocument);
                }

                // Verify the document is allowed to be viewed by this user:

                DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(document.DocTypeId.Value,
                    _currentUser.Id.Value, documentId.Value);

                if (!docTypePermission.AllowDocView.Value)
                {
                    throw new Exception(WebUI.Properties.Resources.exception_CannotViewDocument);
                }

                filePath = Document.GetDocPathByDocId(documentId.Value);

                string extension = Path.GetExtension(filePath).ToLowerInvariant();
                // The shortcut is possible only when the first document's file has a .pdf
                // extension, in any letter case.
                printSingleFile = extension == ".pdf";
            }

            try
            {
                // The source PDF is copied without adding pages or the auto-print script. This
                // happens when there is exactly one item, or when MaxPrintDocuments is 1, and the
                // first file is a PDF. For example, with 3 items, a limit of 1 and a PDF first,
                // only the first file is copied, and the limit notice follows below.
                if ((currentPageContentItemIds.Count == 1 || printSettings.MaxPrintDocuments == 1) && printSingleFile)
                {
                    File.Copy(filePath, tempPrintFilePath);
                    CreateLogEntry(_currentUser, filePath);
                }
                else
                {
                    // Stays true until the first item's pages are saved. The first pass creates a
                    // new PDFDocument; later passes reopen the temp file from disk and append to
                    // it.
                    bool printDocumentIsEmpty = true;

                    foreach (Guid contentItemId in currentPageContentItemIds)
                    {
                        // The limit counts only items that added pages, so skipped items do not
                        // use it up.
                        if (filesAdded >= printSettings.MaxPrintDocuments)
                        {
                            break;
                        }

                        // check if document            

                        documentId = ContentItemHelper.GetDocumentIdForContentItem(contentItemId, formData, state, contentItemAttributes);

                        if (documentId != null)
                        {
                            var document = new Document();
                            if (!document.LoadByPrimaryKey(documentId.Value))
                            {
                                throw new Exception(WebUI.Properties.Resources.exception_CannotLoadDocument);
                            }
                            if (document.DocTypeId == null ||
                                !DocumentLimitingFieldAccessPolicy.AllowsDocument(_currentUser, documentId.Value,
                                    document.DocTypeId.Value))
                            {
                                throw new Exception(WebUI.Properties.Resources.exception_CannotViewDocument);
                            }

                            // Verify the document is allowed to be viewed by this user:

                            DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(document.DocTypeId.Value,
                                _currentUser.Id.Value, documentId.Value);

                            if (!docTypePermission.AllowDocView.Value)
                            {
                                throw new Exception(WebUI.Properties.Resources.exception_CannotViewDocument);
                            }

                            filePath = Document.GetDocPathByDocId(documentId.Value);

                            // The print is logged before any conversion is tried, so items that
                            // are later skipped are also logged.
                            CreateLogEntry(_currentUser, filePath);
                        
                            using (var printDocument = printDocumentIsEmpty ? new PDFDocument() : new PDFDocument(tempPrintFilePath))
                            {
                                // This will be the first time through on a multi-document print.
                                // Configure the printing settings, and set the auto-print
                                // JavaScript on the print document.

                                ConfigurePrintDocument(printDocument);
                        
                                // The auto-print script and open action are added only while the
                                // output is still empty; later passes reopen the saved file, which
                                // already carries them. If an open action already exists, the
                                // print action is appended to its action list instead of replacing
                                // it.
                                if (printDocumentIsEmpty)
                                {
                                    PDFJavaScript script = new PDFJavaScript();
                                    script.Script = "function AutoPrintDialog() { this.print({bUI: true}); }";
                                    printDocument.JavaScripts.Add(script);

                                    PDFJavaScriptAction openAction = new PDFJavaScriptAction();
                                    openAction.Script = "this.print({bUI: true});";
                                    if (printDocument.OpenAction == null)
                                    {
                                        printDocument.OpenAction = openAction;
                                    }
                                    else
                                    {
                                        printDocument.OpenAction.Actions.Add(openAction);
                                    }                                
                                }

                                string extension = Path.GetExtension(filePath).ToLowerInvariant();

                                if (extension == ".pdf")
                                {
                                    using (PDFDocument doc = new PDFDocument(filePath))
                                    {
                                        foreach (PDFPage page in doc.Pages)
                                        {
                                            printDocument.Pages.Add(page);
                                        }

                                        // The combined file is saved after each item, because the
                                        // next iteration reopens it from tempPrintFilePath.
                                        printDocument.Save(tempPrintFilePath);
                                        printDocumentIsEmpty = false;
                                    }
                                    filesAdded++;
                                }
                                else
                                {
                                    // A non-PDF file counts as added only when the converter's
                                    // FilePath has a .pdf extension and the converted stream is
                                    // non-empty; in every other case it is counted as skipped.
                                    var converter = new FileConverter(filePath);

                                    if (Path.GetExtension(converter.FilePath).ToLowerInvariant() == ".pdf")
                                    {
                                        var pdfStream = converter.TryGetConvertedFileStream();

                                        if (pdfStream != null && pdfStream.Length > 0)
                                        {
                                            using (PDFDocument doc = new PDFDocument(pdfStream)) 
                                            {
                                                foreach (PDFPage page in doc.Pages)
                                                {
                                                    printDocument.Pages.Add(page);
                                                }

                                                printDocument.Save(tempPrintFilePath);
                                                printDocumentIsEmpty = false;
                                            }
                                            filesAdded++;
                                        }
                                        else
                                        {
                                            skippedFilesCount++;
                                        }
                                    }
                                    else
                                    {
                                        skippedFilesCount++;
                                    }
                                }
                            }
                        }
                        // A full collection runs after every item, including items with no
                        // document id, and waits for finalizers before the next item starts.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
            catch
            {
                // On any failure the partly written temp file is deleted, errors from the delete
                // are swallowed, and the original exception is rethrown.
                try
                {
                    File.Delete(tempPrintFilePath);
                }
                catch
                {
                   //Ignore any error
                }
                throw;
            }
            var delayMessage = string.Empty;

            // For example, with 12 items and a limit of 10, the notice reports 10. The PDF still
            // holds up to 10 items whose pages were added.
            if (currentPageContentItemIds.Count > printSettings.MaxPrintDocuments)
            {
                delayMessage = delayMessage + " " +
                               string.Format(WebUI.Properties.Resources.MaxXDocumentsCanBeCombinedForPrintingFormat,
                                             printSettings.MaxPrintDocuments);
            }

            // A single unsupported item, or a selection where every item was skipped, throws. A
            // partly skipped selection, for example 2 of 5 items, only adds a notice.
            if (skippedFilesCount > 0)
            {
                if (currentPageContentItemIds.Count == 1)
                {
                    throw new Exception(WebUI.Properties.Resources.ThisSelectionNotSupportedForPrinting);
                }
                else if (skippedFilesCount == currentPageContentItemIds.Count)
                {
                    throw new Exception(WebUI.Properties.Resources.NoSelectionSupportedForPrinting);
                }

                delayMessage = delayMessage + " " + WebUI.Properties.Resources.AtLeastOneSelectionIsNotSupportedForPrinting;
            }

            // Any notice, whether about the limit or about skipped items, delays the print behind
            // the continue button.
            if (!string.IsNullOrEmpty(delayMessage))
            {
                _localView.DelayPrint(delayMessage, publicPath);
            }
            else
            {
                _localView.AddPdfObject(publicPath);
            }
        }

        /// <summary>
        /// Sets the PDF library's serial number on each document it is given; the loop applies it
        /// on every pass, to both new and reopened documents.
        /// </summary>
        internal static void ConfigurePrintDocument(PDFDocument document)
        {
            document.SerialNumber = "<PDF4NET_SERIAL_NUMBER>";
        }

        /// <summary>
        /// Records a PrintDoc entry with the user, IP address, document path and reason for access.
        /// Save errors are swallowed, so a logging failure never stops the print.
        /// </summary>
        private void CreateLogEntry(User currentUser, string docPath)
        {
            var logEntry = new LogEntry();
            logEntry.AddNew();
            logEntry.UserId = currentUser.Id.Value;
            logEntry.DomainUserName = currentUser.DomainUserName;
            logEntry.IPAddress = _localView.AuthenticatedUser_IpAddress;
            logEntry.Action = LogEntry.ActionType.PrintDoc.ToString();
            logEntry.DocumentPath = docPath;
            logEntry.ReasonForAccess = _localView.ReasonForAccess;

            try
            {
                logEntry.Save();
            }
            catch (Exception)
            {
                // Ignore exception
            }
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }

        private PrintView_I _localView { get; set; }

    }
}
