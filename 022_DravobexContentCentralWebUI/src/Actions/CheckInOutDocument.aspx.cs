/*
 * Drives a pop-up page where a user checks a document out, undoes their own checkout, uploads a
 * replacement to check it back in, asks the holder or an administrator to check it in, or forces a
 * check-in. OnLoad runs on every request. It resolves the user and document from the query string
 * and caches the current major version and its file path in fields that the click handlers reuse.
 * On the first request only, it picks one of six views from the checkout state, the user's
 * permissions, the approval process and the per-user checkout limit. A DocumentCheckedOut record
 * keyed by document marks the checkout: creating it checks the document out and deleting it checks
 * the document back in. The handlers add a version entry and a log entry, and register startup
 * scripts that reload the results frame of the main window (and the versions window for version
 * listings) before reloading or closing this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Brettle.Web.NeatUpload;
using System.IO;

using O2S.Components.PDF4NET;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public class CheckInOutDocument : ActionsBasePage
    {
        /// <summary>
        /// Set only in OnLoad; if the query string yields no document, OnLoad returns early and
        /// this field, docInfo and docPath keep their defaults for the click handlers.
        /// </summary>
        private Guid docId = Guid.Empty;
        private User currentUser;
        private DocIdDocInfo docInfo;
        /// <summary>
        /// Starts as the path of the current major version's file; btnUpload_Click replaces it with
        /// the new version's path, so the check-in log entry records the uploaded file's location.
        /// </summary>
        private string docPath = string.Empty;

        /// <summary>
        /// Controls declared in the page markup; each of the six views has its own document-name
        /// label, and OnLoad fills all five labelDocName labels so whichever view is active shows
        /// the name.
        /// </summary>
        protected HtmlGenericControl body;
        protected HtmlForm form1;
        protected MultiView MultiView1;
        protected View viewCheckOut;
        protected Localize Localize1;
        protected WebImageButton igwibCheckOutHelp;
        protected Label labelDocName1;
        protected WebImageButton btnCheckOut;
        protected WebImageButton btnCheckOutDownload;
        protected WebImageButton btnClose;
        protected View viewCheckIn;
        protected Localize Localize2;
        protected WebImageButton igwibCheckInHelp;
        protected Label labelDocName2;
        protected WebImageButton btnUndoCheckOut;
        protected WebImageButton btnDownload;
        protected InputFile inputFile1;
        protected ProgressBar progressBar1;
        protected WebImageButton btnUpload;
        protected WebImageButton btnClose2;
        protected Label Label5;
        protected View viewCheckedOut;
        protected Label lblCheckedOutBy;
        protected WebImageButton WebImageButton1;
        protected Label labelDocName3;
        protected CheckBox checkRequestUserCheckIn;
        protected CheckBox checkRequestAdminCheckIn;
        protected WebImageButton btnSendCheckInRequest;
        protected HtmlGenericControl spanForceSeparator;
        protected WebImageButton btnForceCheckIn;
        protected WebImageButton btnClose3;
        protected Label lblCheckedOutResponse;
        protected View viewOnApprovalProcess;
        protected Localize Localize3;
        protected WebImageButton WebImageButton3;
        protected Label labelDocName4;
        protected WebImageButton WebImageButton4;
        protected View viewNoPermission;
        protected Localize Localize4;
        protected WebImageButton WebImageButton2;
        protected Label labelDocName5;
        protected WebImageButton btnClose4;
        protected View viewLimitReached;
        protected Localize Localize5;
        protected WebImageButton WebImageButton5;
        protected Label label1;
        protected WebImageButton WebImageButton6;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The rest of the page reads currentUser.Id.Value, so a user without an Id would throw
            // here or in any handler.
            currentUser = myUtil.GetCurrentUser(this);

            HttpContext context = HttpContext.Current;
            HtmlGenericControl body = this.body;
            // The theme and its stylesheet link are applied before the document lookup, so the
            // page is styled even when the early return below leaves every view unchosen.
            Guid uiThemeUserSettingId1 = UITheme.SetSideBarProperties(context, body, (HtmlImage)null, currentUser.Id.Value);
            Header.Controls.Add(UITheme.CreateCssLink(uiThemeUserSettingId1));
            List<DocInfo> docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

            // Only the first entry of the list is used, and the cast requires it to be a
            // DocIdDocInfo or a subclass such as VersionsDocInfo.
            if (docInfoList == null || docInfoList.Count < 1) return;
            docInfo = (DocIdDocInfo)docInfoList[0];
            docId = docInfo.DocId;
            Guid id = myUtil.GetDocInfoIdByQueryString(this);

            // Defines a client-side btnDownload_Click that waits one second, points the lower
            // frame of the named main window at the viewer page, and fetches the file through a
            // hidden iframe; the docinfo id is written in "N" format (32 hex digits, no hyphens).
            string jscript = "function btnDownload_Click() { " +
                "setTimeout(\"var downloadFile = window.open('','ContentCentral',''); " +
                "downloadFile.ccLowerFrame.location.replace('../DocumentViewer.htm'); " +
                "iframeHiddenNavToURL('./SaveDocument.aspx?docinfoid=" + id.ToString("N") + "');\",1000); }";

            ClientScript.RegisterStartupScript(base.GetType(), "download", jscript, true);

            // Value throws if the document has no current major version; the id is copied onto
            // docInfo so later code sees the version that this request resolved.
            Guid docVersionId = Document.GetDocCurrentVersionMajorId(docId).Value;
            docInfo.DocVersionId = docVersionId;
            docPath = DocumentVersion.GetDocPathByDocVersionId(docVersionId);

            // Cleared on every request so a message from btnSendCheckInRequest_Click appears only
            // on the postback that sent it.
            lblCheckedOutResponse.Text = "";
            // The view is chosen only on a first request; after a postback the MultiView keeps its
            // view, and handlers that need a new view reload the page by script so this block runs
            // again.
            if (!IsPostBack)
            {
                checkRequestUserCheckIn.Checked = true;

                // Falls back to the file name taken from the stored path, and uses the version
                // file's BaseName when that record loads.
                string fileName = Path.GetFileName(docPath);
                DocumentVersionFile file = new DocumentVersionFile();
                if (file.LoadByPrimaryKey(docVersionId))
                    fileName = file.BaseName;
                labelDocName1.Text = fileName;
                labelDocName2.Text = fileName;
                labelDocName3.Text = fileName;
                labelDocName4.Text = fileName;
                labelDocName5.Text = fileName;

                // Permissions combine the document type, the user and the document; AllowDocEdit,
                // AllowDocTypeAdmin and the edit flag below are read with .Value and must be set.
                DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, currentUser.Id.Value, docId, (Guid?)null, (DocTypePermission)null, (Guid?)null);
                ApprovalProcessSettings approvalProcess = new ApprovalProcessSettings();
                DocumentCheckedOut checkedOut = new DocumentCheckedOut();
                bool isCheckedOut = checkedOut.LoadCustom(docId);
                // Decision order: free and editable leads to checkout (unless blocked); held by
                // this user with edit leads to check-in; held by anyone, viewed by an admin,
                // doc-type admin or editor, leads to the checked-out view; anything else leads to
                // no-permission. Example: an editor opening a document held by another user falls
                // to the third branch.
                if (!isCheckedOut && permissions.AllowDocEdit.Value)
                {
                    // Checkout is blocked only when the approval settings disallow it and the
                    // document has at least one approval step; otherwise the user's checkout limit
                    // is tested next.
                    if (!approvalProcess.AllowCheckOut && ApprovalProcessStepCollection.GetCountByDocument(docId) > 0)
                    {
                        MultiView1.SetActiveView(viewOnApprovalProcess);
                    }
                    else if (!DocumentCheckedOut.CanUserCheckOutByCheckOutLimit(currentUser))
                    {
                        MultiView1.SetActiveView(viewLimitReached);
                    }
                    else
                    {
                        MultiView1.SetActiveView(viewCheckOut);
                    }
                }
                else if (isCheckedOut && checkedOut.UserId == currentUser.Id && permissions.AllowDocEdit.Value)
                {
                    MultiView1.SetActiveView(viewCheckIn);
                }
                else if (isCheckedOut && (currentUser.IsAdministrator() || permissions.AllowDocTypeAdmin.Value || permissions.AllowDocEdit.Value))
                {
                    MultiView1.SetActiveView(viewCheckedOut);
                    User checkedOutUser = new User();
                    checkedOutUser.LoadByPrimaryKey(checkedOut.UserId.Value);
                    // Shows the holder's domain user name after the localized prefix, separated by
                    // a single space.
                    lblCheckedOutBy.Text = GetLocalResourceObject("SR_DocCheckedOutBy").ToString() + " " + checkedOutUser.DomainUserName;
                    // Users who may force a check-in see the force button and its separator
                    // instead of the request-to-admin checkbox; other users see only the checkbox
                    // for an administrator request.
                    if (currentUser.IsAdministrator() || permissions.AllowDocTypeAdmin.Value)
                    {
                        checkRequestAdminCheckIn.Visible = false;
                        spanForceSeparator.Visible = true;
                        btnForceCheckIn.Visible = true;
                    }
                    else
                    {
                        checkRequestAdminCheckIn.Visible = true;
                        spanForceSeparator.Visible = false;
                        btnForceCheckIn.Visible = false;
                    }
                }
                else
                {
                    MultiView1.SetActiveView(viewNoPermission);
                }
            }
        }

        /// <summary>
        /// Re-reads the checkout filtered by this user after CheckOutDocument; if another user
        /// already held the document, CheckOutDocument changes nothing, this lookup fails, and no
        /// script is registered.
        /// </summary>
        protected void btnCheckOut_Click(object sender, ButtonEventArgs e)
        {
            CheckOutDocument();

            DocumentCheckedOut checkedOut = new DocumentCheckedOut();
            if (checkedOut.LoadCustom(docId, currentUser.Id.Value))
            {
                string jscript = "var reloadResults = window.open('','ContentCentral',''); " +
                    "reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

                if (docInfo is VersionsDocInfo)
                    jscript += "var reloadVersions = window.open('','documentversions',''); " +
                        "if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";

                ClientScript.RegisterStartupScript(base.GetType(), "reloadResults", jscript, true);

                // Reloading the URL makes a fresh, non-postback request, so OnLoad now finds the
                // document held by this user and shows the check-in view.
                jscript = "window.location.replace(window.location.href);";
                ClientScript.RegisterStartupScript(base.GetType(), "replace", jscript, true);
            }
        }

        /// <summary>
        /// Same checkout as btnCheckOut_Click, followed by a download of the document that was just
        /// checked out.
        /// </summary>
        protected void btnCheckOutDownload_Click(object sender, ButtonEventArgs e)
        {
            CheckOutDocument();

            DocumentCheckedOut checkedOut = new DocumentCheckedOut();
            if (checkedOut.LoadCustom(docId, currentUser.Id.Value))
            {
                string jscript = "var reloadResults = window.open('','ContentCentral',''); " +
                    "reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

                if (docInfo is VersionsDocInfo)
                    jscript += "var reloadVersions = window.open('','documentversions',''); " +
                        "if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";

                ClientScript.RegisterStartupScript(base.GetType(), "reloadResults", jscript, true);

                Guid id = myUtil.GetDocInfoIdByQueryString(this);

                // The download starts after 1 second through the main window's lower frame and a
                // hidden iframe, using the same id format as the script in OnLoad.
                jscript = "setTimeout(\"var downloadFile = window.open('','ContentCentral',''); " +
                    "downloadFile.ccLowerFrame.location.replace('../DocumentViewer.htm'); " +
                    "iframeHiddenNavToURL('./SaveDocument.aspx?docinfoid=" + id.ToString("N") + "');\",1000);";
                // The page reload runs at 4 seconds, later than the 1-second download timer, so
                // the page is replaced only after the download has been started.
                jscript += "\r\nsetTimeout(\"window.location.replace(window.location.href);\",4000);";
                ClientScript.RegisterStartupScript(base.GetType(), "downloadreplace", jscript, true);
            }
        }

        /// <summary>
        /// Does nothing if any user already holds a checkout record for the document; otherwise it
        /// creates one for the current user, adds a CheckOut minor version, queues a workflow
        /// trigger on editions that support it, and writes a log entry.
        /// </summary>
        private void CheckOutDocument()
        {
            DocumentCheckedOut checkedOut = new DocumentCheckedOut();

            if (checkedOut.LoadCustom(docId))
                return;

            DocType docType = new DocType();
            // The document type is loaded only to supply its catalog id and own id to the workflow
            // arguments below.
            docType.LoadByPrimaryKey(docInfo.DocTypeId);

            checkedOut.AddNew();
            checkedOut.UserId = currentUser.Id;
            checkedOut.DocumentId = docId;

            // An exception from Save is caught and discarded, so the version entry, workflow
            // command and log entry below are still written.
            try { checkedOut.Save(); }
            catch (Exception) { }

            checkedOut.UpToDocumentByDocumentId.AddVersionMinor(currentUser.DomainUserName,
                DocumentVersion.ActionEnum.CheckOut, false);

            // Only the Enterprise and Hosting editions queue the check-out workflow command; each
            // id is passed as a 32-digit "N" string.
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
                // start the Content Check Out workflow trigger
                WorkflowTrigger.ContentCheckOut.DocType docTypeCommandArgs = new WorkflowTrigger.ContentCheckOut.DocType((WorkflowTrigger)null, false);
                Dictionary<string, string> arguments = new Dictionary<string, string>();
                arguments.Add("CatalogId", docType.CatalogId.Value.ToString("N"));
                arguments.Add("DocTypeId", docType.Id.Value.ToString("N"));
                arguments.Add("UserId", currentUser.Id.Value.ToString("N"));
                docTypeCommandArgs.CreateServiceCommand(docId, true, false, arguments);
            }

            LogEntry log = new LogEntry();
            log.AddNew();
            log.UserId = new Guid?(currentUser.Id.Value);
            log.DomainUserName = currentUser.DomainUserName;
            // The client address comes from the current request, matching the other log entries on
            // this page.
            log.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            log.Action = LogEntry.ActionType.CheckOut.ToString();
            log.DocumentPath = docPath;
            try { log.Save(); }
            catch (Exception) { }
        }

        /// <summary>
        /// Acts only when the current user holds the checkout; deleting the record releases the
        /// document, and the page closes itself one second after the results frame is reloaded.
        /// </summary>
        protected void btnUndoCheckOut_Click(object sender, ButtonEventArgs e)
        {
            DocumentCheckedOut checkedOut = new DocumentCheckedOut();
            if (checkedOut.LoadCustom(docId, currentUser.Id.Value))
            {
                try
                {
                    checkedOut.MarkAsDeleted();
                    checkedOut.Save();

                    string jscript = "var reloadResults = window.open('','ContentCentral',''); " +
                        "reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

                    if (docInfo is VersionsDocInfo)
                        jscript += "var reloadVersions = window.open('','documentversions',''); " +
                            "if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";

                    ClientScript.RegisterStartupScript(base.GetType(), "reloadResults", jscript, true);

                    jscript = "setTimeout(\"window.close()\",1000);";
                    ClientScript.RegisterStartupScript(base.GetType(), "close", jscript, true);
                }
                catch (Exception) { }

                // The CheckOutUndo version entry and the log entry sit outside the try block, so
                // they are written even if deleting the checkout record threw.
                Document doc = new Document();
                if (doc.LoadByPrimaryKey(docId))
                    doc.AddVersionMinor(currentUser.DomainUserName,
                        DocumentVersion.ActionEnum.CheckOutUndo, false);

                LogEntry log = new LogEntry();
                log.AddNew();
                log.UserId = new Guid?(currentUser.Id.Value);
                log.DomainUserName = currentUser.DomainUserName;
                log.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                log.Action = LogEntry.CheckInActionType.CheckInUndo.ToString();
                log.DocumentPath = docPath;
                try { log.Save(); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Check-in by upload needs a posted file and a checkout held by this user. It adds a
        /// Replace major version, stores the file at that version's path, reads PDF form fields
        /// when the version is a capture form, and copies the file to the catalog's capture
        /// location. Then it deletes the checkout, builds the thumbnail, queues the workflow and
        /// indexing commands, and logs the result.
        /// </summary>
        protected void btnUpload_Click(object sender, ButtonEventArgs e)
        {
            if (!inputFile1.HasFile)
                return;

            DocumentCheckedOut checkedOut = new DocumentCheckedOut();
            if (!checkedOut.LoadCustom(docId, currentUser.Id.Value))
                return;

            checkedOut.UpToDocumentByDocumentId.AddVersionMajor(currentUser.DomainUserName,
                DocumentVersion.ActionEnum.Replace);

            // store the uploaded file size in the new document version file
            checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.FileSize = inputFile1.ContentLength;
            // The file size is saved on the new version file before the file itself is moved into
            // place.
            checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.Save();

            // save the stream to the destination
            docPath = checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.GetDocPath();
            // Extensions are compared case-sensitively. Example: a stored path ending ".docx" with
            // an upload named "report.pdf" gives ".pdf", so ChangeExtension renames the target and
            // docPath follows it; ".PDF" against ".pdf" also counts as different.
            string extension = System.IO.Path.GetExtension(inputFile1.FileName);
            if (System.IO.Path.GetExtension(docPath) != extension)
                docPath = checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.ChangeExtension(extension);

            try
            {
                // Moves the uploaded file to the version path, replacing any existing file; a
                // failed move is discarded and the remaining steps still run.
                inputFile1.MoveTo(docPath, MoveToOptions.Overwrite);
            }
            catch
            {
            }

            // Only capture-form versions have their PDF parsed; any error while reading or saving
            // the form is caught and the check-in continues.
            if (checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.IsCaptureForm.Value)
            {
                try
                {
                    using (PDFDocument formDocument = new PDFDocument(docPath))
                    {
                        formDocument.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";

                        // extract field values from the form document
                        Dictionary<string, string> formFields = DocTypeCaptureForm.GetFormFields(formDocument, checkedOut.UpToDocumentByDocumentId.DocTypeId.Value,
                            checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);

                        // remove unsafe form field values
                        DocTypeCaptureForm.RejectUnsafeFormFieldValues(formFields);

                        // collect metadata about the form document (signature count, user-defined fields)
                        int signatureCount = DocTypeCaptureForm.GetSignatureCount(formDocument);
                        checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;
                        DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                        docTypeFields.LoadByDocTypeIdAndFieldType(checkedOut.UpToDocumentByDocumentId.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
                        // Starts from the document's current non-line-item values, so fields that
                        // the form does not contain keep their stored values.
                        Dictionary<Guid, string> fieldsAndValues = checkedOut.UpToDocumentByDocumentId.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                        // Form field names are matched to document-type field names by invariant
                        // culture, ignoring case; for example "invoicenumber" updates the field
                        // "InvoiceNumber". Unmatched form fields are not written to document
                        // fields but still appear in FormFieldsXml.
                        foreach (KeyValuePair<string, string> kvp in formFields)
                        {
                            var field = docTypeFields.FirstOrDefault(x => string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
                            if (field != null)
                                fieldsAndValues[field.Id.Value] = kvp.Value;
                        }
                        checkedOut.UpToDocumentByDocumentId.SetFieldsAndValues(fieldsAndValues);
                        // All extracted form fields, after RejectUnsafeFormFieldValues, are stored
                        // as XML on the version's form record together with the signature count
                        // set above.
                        checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFields);
                        checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.Save();
                    }
                }
                catch
                {
                }
            }

            // copy the document to the capture location
            Document.CopyToDocumentSecondary(docPath, checkedOut.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName, checkedOut.DocumentId.Value);

            try
            {
                // check in
                Guid docId = checkedOut.DocumentId.Value;
                Guid docTypeId = checkedOut.UpToDocumentByDocumentId.DocTypeId.Value;
                Guid catalogId = checkedOut.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value;
                // The document is saved with its new modified time before the checkout record is
                // deleted, which is what releases the document.
                checkedOut.UpToDocumentByDocumentId.ModifiedUtc = DateTime.UtcNow;
                checkedOut.UpToDocumentByDocumentId.Save();
                checkedOut.MarkAsDeleted();
                checkedOut.Save();

                // create the current version thumbnail
                checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(docPath, false);

                // As in CheckOutDocument, the check-in workflow is queued only on the Enterprise
                // and Hosting editions, with ids in "N" format.
                if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
                {
                    // start the Content Check In workflow trigger
                    WorkflowTrigger.ContentCheckIn.DocType docTypeCommandArgs = new WorkflowTrigger.ContentCheckIn.DocType((WorkflowTrigger)null, false);
                    Dictionary<string, string> arguments = new Dictionary<string, string>();
                    arguments.Add("CatalogId", catalogId.ToString("N"));
                    arguments.Add("DocTypeId", docTypeId.ToString("N"));
                    arguments.Add("UserId", currentUser.Id.Value.ToString("N"));
                    docTypeCommandArgs.CreateServiceCommand(docId, true, false, arguments);
                }

                // Both the close script and the reload-results script are registered under
                // different keys, so both are emitted to the client.
                string jscript = "window.close();";
                ClientScript.RegisterStartupScript(base.GetType(), "close", jscript, true);

                jscript = "var reloadResults = window.open('','ContentCentral',''); " +
                    "reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
                if (docInfo is VersionsDocInfo)
                    jscript += "var reloadVersions = window.open('','documentversions',''); " +
                        "if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
                ClientScript.RegisterStartupScript(base.GetType(), "reloadResults", jscript, true);

                // Queues a catalog add-and-update command for the new major version id; a failure
                // here does not undo the check-in above.
                try
                {
                    ServiceCommand s = new ServiceCommand();
                    s.AddNew();

                    List<Guid> docVersionIdList = new List<Guid>();
                    docVersionIdList.Add(checkedOut.UpToDocumentByDocumentId.CurrentVersionMajor.Id.Value);
                    s.SetCatalogCommandAddAndUpdateListedAtomic(checkedOut.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIdList);

                    s.Save();
                }
                catch
                {
                }
            }
            catch
            {
            }

            // Written outside both try blocks, so a CheckIn log entry with the updated docPath is
            // recorded even if the check-in steps threw.
            LogEntry log = new LogEntry();
            log.AddNew();
            log.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            log.UserId = new Guid?(currentUser.Id.Value);
            log.DomainUserName = currentUser.DomainUserName;
            log.Action = LogEntry.CheckInActionType.CheckIn.ToString();
            log.DocumentPath = docPath;
            try { log.Save(); }
            catch (Exception) { }
        }

        /// <summary>
        /// Checks for a checkout by any user. Each checked box sends its request only if the
        /// document is still checked out, and the later assignments overwrite the earlier messages.
        /// Example: with only the user box checked, the label shows the user message; with both
        /// boxes checked it shows the combined message; with neither checked it shows the not-sent
        /// message.
        /// </summary>
        protected void btnSendCheckInRequest_Click(object sender, ButtonEventArgs e)
        {
            DocumentCheckedOut checkedOut = new DocumentCheckedOut();
            bool isCheckedOut = checkedOut.LoadCustom(docId);

            if (checkRequestUserCheckIn.Checked && isCheckedOut)
            {
                checkedOut.SendUserCheckInRequest(currentUser.DomainUserName);
                lblCheckedOutResponse.Text = GetLocalResourceObject("SR_RequestSentToUser").ToString();
            }

            if (checkRequestAdminCheckIn.Checked && isCheckedOut)
            {
                checkedOut.SendAdminCheckInRequest(currentUser.DomainUserName);
                lblCheckedOutResponse.Text = GetLocalResourceObject("SR_RequestSentToAdmin").ToString();
            }

            if (checkRequestUserCheckIn.Checked && checkRequestAdminCheckIn.Checked)
                lblCheckedOutResponse.Text = GetLocalResourceObject("SR_RequestSentToUserAndAdmin").ToString();

            if (!checkRequestUserCheckIn.Checked && !checkRequestAdminCheckIn.Checked)
                lblCheckedOutResponse.Text = GetLocalResourceObject("SR_RequestNotSent").ToString();
        }

        /// <summary>
        /// Deletes whoever's checkout record exists and notifies that a check-in was forced. It
        /// then adds a CheckOutUndo minor version, reloads the results frame and this page, and
        /// logs CheckInForce. The version entry, reloads and log run outside the try block, so they
        /// happen even if the delete threw.
        /// </summary>
        protected void btnForceCheckIn_Click(object sender, ButtonEventArgs e)
        {
            DocumentCheckedOut checkedOut = new DocumentCheckedOut();

            if (checkedOut.LoadCustom(docId))
            {
                try
                {
                    checkedOut.MarkAsDeleted();
                    checkedOut.Save();
                    checkedOut.SendForcedCheckInNotification(currentUser.DomainUserName);

                    string closeScript = "window.close();";
                    ClientScript.RegisterStartupScript(base.GetType(), "close", closeScript, true);
                }
                catch (Exception) { }

                Document doc = new Document();
                if (doc.LoadByPrimaryKey(docId))
                    doc.AddVersionMinor(currentUser.DomainUserName,
                        DocumentVersion.ActionEnum.CheckOutUndo, false);

                string jscript = "var reloadResults = window.open('','ContentCentral',''); " +
                    "reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
                if (docInfo is VersionsDocInfo)
                    jscript += "var reloadVersions = window.open('','documentversions',''); " +
                        "if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
                ClientScript.RegisterStartupScript(base.GetType(), "reloadResults", jscript, true);

                // Registered in addition to the close script, so whichever runs first decides
                // whether the page closes or reloads into a fresh view.
                jscript = "window.location.replace(window.location.href);";
                ClientScript.RegisterStartupScript(base.GetType(), "replace", jscript, true);

                LogEntry log = new LogEntry();
                log.AddNew();
                log.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                log.UserId = new Guid?(currentUser.Id.Value);
                log.DomainUserName = currentUser.DomainUserName;
                log.Action = LogEntry.CheckInActionType.CheckInForce.ToString();
                log.DocumentPath = docPath;
                try { log.Save(); }
                catch (Exception ) { }
            }
        }

    }
}
