/*
 * Lists the documents named in the query string, shows whether the current user may delete each
 * one, and moves the allowed ones to deleted content when the delete button is clicked. OnLoad
 * builds one row per document in spanDocList, sets the status text using CanDeleteDocument, and
 * decides whether btnDelete is shown. It also fills the isMulti, docInfoList and docInfo fields.
 * On a postback, Load runs before the button's click event, so btnDelete_Click reads fields that
 * OnLoad set in the same request. The click handler checks permission again for each entry and
 * then calls DeletedContent.AddAndDeleteOriginal. Finally it registers startup scripts that
 * refresh the ContentCentral window's frames and, on success, close this window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;

using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

using System.IO;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DeleteDocument : ActionsBasePage
    {
        /// <summary>
        /// Its Id.Value is used for the sidebar theme, every permission lookup and every delete
        /// call, so the user is expected to have an Id.
        /// </summary>
        User currentUser;
        /// <summary>
        /// True when the query string yields more than one entry, for example three entries give
        /// true and one gives false. It selects the bulk branch in both OnLoad and btnDelete_Click.
        /// </summary>
        bool isMulti;
        /// <summary>
        /// Set only on the single-document path; it stays null when the list is empty or holds
        /// several entries.
        /// </summary>
        DocInfo docInfo;
        /// <summary>
        /// These fields are not kept in view state; OnLoad rebuilds them from the query string on
        /// every request, including postbacks.
        /// </summary>
        List<DocInfo> docInfoList;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            currentUser = myUtil.GetCurrentUser(this);

            Header.Controls.Add(
                UITheme.CreateCssLink(
                    UITheme.SetSideBarProperties(
                        HttpContext.Current,
                        body,
                        null,
                        currentUser.Id.Value)));

            // Both start hidden and are shown only once a permission check passes or a lookup
            // fails, so an early return leaves no button on the page.
            btnDelete.Visible = false;
            divError.Visible = false;
            docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

            // A null or empty list shows the error and returns. isMulti then stays false and
            // docInfo stays null.
            if (docInfoList == null || docInfoList.Count < 1)
            {
                lblError.Text = GetLocalResourceObject("SR_CouldNotDetermineFileToDelete").ToString();
                divError.Visible = true;
                return;
            }
            isMulti = (docInfoList.Count > 1);

            if (isMulti)
            {
                //bulk delete
                if (docInfoList[0] is PostScanDocInfo)
                {
                    // Only the first entry's type is tested, so in a mixed list the first element
                    // decides whether the note is shown.
                    panelNote.Visible = false;
                }

                bool anyDocPermission = false;
                // Only DocIdDocInfo entries are de-duplicated here. For example, DocIds A, B, A
                // produce two rows, while PostScanDocInfo entries are each listed as given.
                List<Guid> usedDocIds = new List<Guid>();
                foreach (DocInfo info in docInfoList)
                {
                    // The starting name comes from the path in the query string. For DocIdDocInfo
                    // entries it is replaced below with data looked up by DocId.
                    string verFile = info.DocPath;
                    string fileName = Path.GetFileName(verFile);

                    if (info is DocIdDocInfo)
                    {
                        Guid docId = (info as DocIdDocInfo).DocId;
                        if (usedDocIds.Contains(docId))
                        {
                            //skip duplicates
                            continue;
                        }
                        usedDocIds.Add(docId);

                        //HACK - use the DocId to find the path instead of the path and filename in the query string
                        //the path in the query string may be for search results and the doc may be checked out
                        Guid? verId = Document.GetDocCurrentVersionMajorId(docId);
                        // verId.Value throws if the document has no current major version, and
                        // that exception is not caught in OnLoad.
                        Guid verIdToDelete = verId.Value;
                        verFile = DocumentVersion.GetDocPathByDocVersionId(verIdToDelete);
                        fileName = Path.GetFileName(verFile);

                        // If a file row exists for this version, its BaseName replaces the name
                        // taken from the version path.
                        DocumentVersionFile dvf = new DocumentVersionFile();
                        //attempt to use the display name that was saved when the doc was uploaded
                        if (dvf.LoadByPrimaryKey(verIdToDelete))
                        {
                            fileName = dvf.BaseName;
                        }
                    }

                    HtmlGenericControl span = new HtmlGenericControl("span");
                    span.Attributes["class"] = "labelMedium";
                    span.InnerText = Server.HtmlEncode(fileName);
                    spanDocList.Controls.Add(span);

                    HtmlGenericControl span2 = new HtmlGenericControl("span");
                    span2.Attributes["class"] = "labelStatus";
                    span2.Attributes["style"] = "margin-bottom: 0px";
                    // This status span is added empty; its text and colour are set once the
                    // permission check below has run.
                    spanDocList.Controls.Add(span2);

                    spanDocList.Controls.Add(new LiteralControl("<br />"));

                    string docPermissionError = "";
                    // docPermissionError receives the localized reason from CanDeleteDocument when
                    // the check fails.
                    if (CanDeleteDocument(info, out docPermissionError))
                    {
                        // One allowed entry is enough to show the button. Prohibited entries are
                        // re-checked and skipped at click time.
                        anyDocPermission = true;

                        span2.InnerText = GetLocalResourceObject("SR_Allowed").ToString();
                        span2.Attributes["style"] = "color: Green";
                    }
                    else
                    {
                        // In bulk mode the reason appears inline under the document's row, not in
                        // divError, so each document can show its own message.
                        HtmlGenericControl spanErr = new HtmlGenericControl("span");
                        spanErr.Attributes["style"] = "padding-left: 10px; margin-bottom: 5px";
                        spanErr.Attributes["class"] = "labelError";
                        spanErr.InnerText = docPermissionError;
                        spanDocList.Controls.Add(spanErr);

                        spanDocList.Controls.Add(new LiteralControl("<br />"));

                        span2.InnerText = GetLocalResourceObject("SR_Prohibited").ToString();
                        span2.Attributes["style"] = "color: Red";
                    }
                }

                //show the button only if any of the docs appear to be allowed
                //otherwise the doc might be checked out to another user and the user doesn't have permission to delete it
                //which will result in an error if the user attempts to delete it
                btnDelete.Visible = anyDocPermission;
                buttonSeparator.Visible = anyDocPermission;

                // Returning here keeps the single-document code below from running for a list.
                return;
            }

            //non-bulk delete (not multi docs)
            docInfo = docInfoList[0];

            if (docInfo is PostScanDocInfo)
            {
                panelNote.Visible = false;
            }

            {
                // This repeats the bulk-mode name lookup without de-duplication, because only one
                // entry is present.
                string verFile = docInfo.DocPath;
                string fileName = Path.GetFileName(verFile);

                if (docInfo is DocIdDocInfo)
                {
                    Guid docId = (docInfo as DocIdDocInfo).DocId;

                    //HACK - use the DocId to find the path instead of the path and filename in the query string
                    //the path in the query string may be for search results and the doc may be checked out
                    Guid? verId = Document.GetDocCurrentVersionMajorId(docId);
                    Guid verIdToDelete = verId.Value;
                    verFile = DocumentVersion.GetDocPathByDocVersionId(verIdToDelete);

                    fileName = Path.GetFileName(verFile);

                    DocumentVersionFile dvf = new DocumentVersionFile();
                    //attempt to use the display name that was saved when the doc was uploaded
                    if (dvf.LoadByPrimaryKey(verIdToDelete))
                    {
                        fileName = dvf.BaseName;
                    }
                }

                {
                    //file name
                    HtmlGenericControl span = new HtmlGenericControl("span");
                    span.Attributes["class"] = "labelMedium";
                    span.InnerText = Server.HtmlEncode(fileName);
                    spanDocList.Controls.Add(span);

                    {
                        //display the Allow or Prohibit
                        HtmlGenericControl span2 = new HtmlGenericControl("span");
                        span2.Attributes["class"] = "labelStatus";
                        spanDocList.Controls.Add(span2);

                        string docPermissionError = "";
                        // btnDelete.Visible doubles as the result of the check and is tested on
                        // the next line.
                        btnDelete.Visible = CanDeleteDocument(docInfo, out docPermissionError);

                        if (btnDelete.Visible)
                        {
                            span2.InnerText = GetLocalResourceObject("SR_Allowed").ToString();
                            span2.Attributes["style"] = "color: Green";

                            // Returning here leaves buttonSeparator at its markup default and
                            // divError hidden, as set at the top of OnLoad.
                            return;
                        }

                        //not bulk delete - don't show any buttons
                        buttonSeparator.Visible = false;

                        // With one document, the reason is shown in the shared error area and
                        // neither button nor separator appears.
                        lblError.Text = docPermissionError;
                        divError.Visible = true;

                        span2.InnerText = GetLocalResourceObject("SR_Prohibited").ToString();
                        span2.Attributes["style"] = "color: Red";
                    }
                }
            }
        }

        protected void btnDelete_Click(object sender, ButtonEventArgs e)
        {
            // The client address is passed to every AddAndDeleteOriginal call made in this
            // request.
            string pcnIpAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            bool success = false;
            if (isMulti)
            {
                //bulk delete
                string errMsg = "";

                List<Guid> usedDocIds = new List<Guid>();
                foreach (DocInfo info in docInfoList)
                {
                    // Reset on each pass so the result of one entry never carries over to the
                    // next.
                    success = false;

                    //a docId of Guid.Empty is skipped
                    Guid? infoDocId = null;
                    if (info is DocIdDocInfo)
                    {
                        infoDocId = (info as DocIdDocInfo).DocId;

                        // Unlike OnLoad, a DocId of Guid.Empty is also skipped here, along with
                        // repeated DocIds.
                        if (infoDocId == Guid.Empty || infoDocId == null || usedDocIds.Contains(infoDocId.Value))
                        {
                            //skip duplicates
                            continue;
                        }
                        usedDocIds.Add(infoDocId.Value);
                    }

                    string docPermissionError = "";
                    // Permission is checked again at click time. An entry that fails here is
                    // skipped without adding anything to errMsg.
                    if (CanDeleteDocument(info, out docPermissionError))
                    {
                        try
                        {
                            if (info is DocIdDocInfo)
                            {
                                // The DocumentType argument tells AddAndDeleteOriginal whether the
                                // Guid is a document id or a post-scan id.
                                success = DeletedContent.AddAndDeleteOriginal(
                                    infoDocId.Value,
                                    DeletedContent.DocumentType.Document,
                                    currentUser.Id.Value,
                                    pcnIpAddress,
                                    _edition);

                            }
                            else if (info is PostScanDocInfo)
                            {
                                success = DeletedContent.AddAndDeleteOriginal(
                                    (info as PostScanDocInfo).PostScanId,
                                    DeletedContent.DocumentType.PostScan,
                                    currentUser.Id.Value,
                                    pcnIpAddress,
                                    _edition);
                            }

                            // RegisterStartupScript ignores a second registration with the same
                            // type and key, so the "close" script is emitted at most once.
                            if (success)
                            {
                                //close the window because the doc has been deleted.
                                String csname1 = "window.close();";
                                ClientScript.RegisterStartupScript(GetType(), "close", csname1, true);
                            }
                            else
                            {
                                // Thrown so that the catch just below records this failure in
                                // errMsg like any other error.
                                throw new Exception(GetLocalResourceObject("SR_SendToDeletedContentFailed").ToString());
                            }
                        }
                        catch (Exception exc)
                        {
                            // Messages build up across entries, separated by HTML line breaks, and
                            // are shown together in lblError after the loop.
                            errMsg += GetLocalResourceObject("SR_UnableToDeleteDoc").ToString() + " " + exc.Message + "<br /><br />";
                        }

                        //reload the doc viewer
                        String csname2 = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccTop.ccLowerFrame.location.replace('../DocumentViewer.htm'); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
                        if (info is VersionsDocInfo)
                        {
                            csname2 += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.window.close(); }";
                        }

                        ClientScript.RegisterStartupScript(GetType(), "reloadResults", csname2, true);
                    }
                }

                // If any entry failed, the window stays open to show the messages. Otherwise it
                // closes.
                if (errMsg.Length > 0)
                {
                    lblError.Text = errMsg;
                    divError.Visible = true;
                }
                else
                {
                    //close the window because the docs have been deleted.
                    String csname1 = "window.close();";
                    ClientScript.RegisterStartupScript(GetType(), "close", csname1, true);
                }
            }
            else
            {
                //non-bulk delete (not multi docs)
                String closeJs = "";

                try
                {
                    string docPermissionError = "";
                    if (!CanDeleteDocument(docInfo, out docPermissionError))
                    {
                        // A failed permission check is thrown so that it goes through the same
                        // catch and message formatting as a failed delete.
                        throw new Exception(docPermissionError);
                    }

                    if (docInfo is DocIdDocInfo)
                    {
                        success = DeletedContent.AddAndDeleteOriginal(
                                    (docInfo as DocIdDocInfo).DocId,
                                    DeletedContent.DocumentType.Document,
                                    currentUser.Id.Value,
                                    pcnIpAddress,
                                    _edition);
                    }
                    else if (docInfo is PostScanDocInfo)
                    {
                        success = DeletedContent.AddAndDeleteOriginal(
                                    (docInfo as PostScanDocInfo).PostScanId,
                                    DeletedContent.DocumentType.PostScan,
                                    currentUser.Id.Value,
                                    pcnIpAddress,
                                    _edition);
                    }

                    if (success)
                    {
                        //close the window because the doc has been deleted.
                        closeJs = "window.close();";
                    }
                    else
                    {
                        throw new Exception(GetLocalResourceObject("SR_SendToDeletedContentFailed").ToString());
                    }
                }
                catch (Exception err)
                {
                    lblError.Text = GetLocalResourceObject("SR_UnableToDeleteDoc").ToString() + " " + err.Message;
                    divError.Visible = true;
                }

                // The refresh script is registered whether the delete succeeded or not.
                String csname1 = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccTop.ccLowerFrame.location.replace('../DocumentViewer.htm'); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
                if (docInfo is VersionsDocInfo)
                {
                    csname1 += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.window.close(); }";
                }

                ClientScript.RegisterStartupScript(GetType(), "reloadResults", csname1, true);

                if (!String.IsNullOrEmpty(closeJs))
                {
                    ClientScript.RegisterStartupScript(GetType(), "close", closeJs, true);
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first failure sets Error and returns false. First comes
        /// the unified doc-type delete permission. Then, for DocIdDocInfo entries that are checked
        /// out, two more checks follow: whether approval process steps exist, and whether another
        /// user holds the checkout. A document that is not checked out, or is checked out to the
        /// current user with no approval steps, is allowed.
        /// </summary>
        private bool CanDeleteDocument(DocInfo docInfo, out string Error)
        {
            Error = "";

            // A default instance is used for DocInfo types other than the two handled below.
            DocTypePermission docTypePermission = new DocTypePermission();
            if (docInfo is DocIdDocInfo)
            {
                docTypePermission =
                    DocTypePermission.GetUnifiedPermissions(
                    docInfo.DocTypeId,
                    currentUser.Id.Value,
                    (docInfo as DocIdDocInfo).DocId);
            }
            else if (docInfo is PostScanDocInfo)
            {
                // For post-scans, null is passed in the DocId position and the PostScanId is
                // passed instead.
                docTypePermission =
                    DocTypePermission.GetUnifiedPermissions(
                    docInfo.DocTypeId,
                    currentUser.Id.Value,
                    null,
                    (docInfo as PostScanDocInfo).PostScanId);
            }

            // AllowDocDelete.Value assumes the permission lookup set this value.
            if (!docTypePermission.AllowDocDelete.Value)
            {
                Error = GetLocalResourceObject("SR_NoPermission").ToString();
                return false;
            }

            if (docInfo is DocIdDocInfo)
            {
                DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
                Guid docId = (docInfo as DocIdDocInfo).DocId;
                // LoadCustom returns false when there is no checkout record. In that case the
                // checkout checks are skipped and the document is allowed.
                if (docCheckedOut.LoadCustom(docId))
                {
                    // The approval-process check comes first, so a document with approval steps is
                    // blocked even for the user who checked it out.
                    if (docCheckedOut.UpToDocumentByDocumentId.ApprovalProcessStepCollectionByDocumentId.Count > 0)
                    {
                        Error = GetLocalResourceObject("SR_DocOnAP").ToString();
                        return false;
                    }

                    // Nullable Guids are compared here, so the check passes only when the checkout
                    // belongs to the current user.
                    if (docCheckedOut.UserId != currentUser.Id)
                    {
                        Error = GetLocalResourceObject("SR_DocCheckedOutAnotherUser").ToString();
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
