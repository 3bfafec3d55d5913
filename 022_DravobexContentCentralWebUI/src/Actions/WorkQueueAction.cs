/*
 * Builds the controls of a work-queue action page in one of four modes: assign or move, share,
 * expiration, or remove. The first half walks docInfoList, loads each document and checks the
 * current user's permissions. It then calls row helpers that add an action row or a no-permission
 * row for that document. The second half attaches whichever panel fields are non-null to vMain or
 * the mvMain views and appends their action buttons and close buttons. The mode flags,
 * docInfoList, currentUser, isAdminQueue, DocumentsToShare and the email and short-link flags are
 * class state that this method reads or sets.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.NetExt;
using Dravobex.NetExt.Collections;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class WorkQueueAction : ActionsBasePage {
        #region Make Page

        /// <summary>
        /// Works in two phases that must stay in this order: the row-building branch runs first,
        /// then the panel blocks. Each panel block checks its own field for null, so what is shown
        /// depends on which panel fields are set by the time the second phase runs. The panel
        /// blocks are independent ifs, so more than one can be added to vMain on one request.
        /// </summary>
        private void MakePage() {
            // The mode branches form an else-if chain, so at most one runs; if several flags are
            // true, assign or move wins over share, share over expiration, and expiration over
            // remove. Assign and move share this branch and differ only in the task label passed
            // to BeginAssignmentItemGroup.
            if (isAssign || isMove) {

                #region Assign

                // These three locals carry the open group across iterations. A group covers a run
                // of consecutive entries with the same doc type, so the list order decides the
                // grouping: types [A, A, B, A] give three groups, A with two items, then B with
                // one, then A again with one.
                Guid docTypeId = Guid.Empty;
                bool docTypeAllowed = false;
                bool isGrouping = false;
                // The foreach casts each element of docInfoList to DocIdDocInfo.
                foreach (DocIdDocInfo docInfo in docInfoList) {
                    // The doc type is loaded for every entry, but its catalog and type names are
                    // only used when this entry starts a new group.
                    DocType dt = new DocType();
                    dt.LoadByPrimaryKey(docInfo.DocTypeId);
                    // A change of doc type marks a group boundary. The first entry always opens a
                    // group without closing one, because isGrouping is still false.
                    if (docInfo.DocTypeId != docTypeId) {
                        if (isGrouping) {
                            EndAssignmentItemGroup(docTypeId, dt.UpToCatalogByCatalogId.Name, dt.Name, docTypeAllowed);
                        }
                        isGrouping = true;
                        docTypeId = docInfo.DocTypeId;
                        // The assign permission is computed once per group, using the first
                        // document of that group. Later documents of the same type reuse
                        // docTypeAllowed, which is then passed to EndAssignmentItemGroup.
                        docTypeAllowed = DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId, currentUser.Id.Value,
                            docInfo.DocId, null, null, null).AllowWorkQueueAssign.Value;
                        // Assignee candidates are filled per doc type, at the start of each group,
                        // before the group is begun.
                        PopulateAssigneeCollectionByDocType(docTypeId);
                        string taskName = "";
                        // The outer condition ensures one of the two flags holds here. If both are
                        // set, the assign label is used.
                        if (isAssign) {
                            taskName = GetLocalResourceObject("SR_Assign").ToString();
                        }
                        else if (isMove) {
                            taskName = GetLocalResourceObject("SR_Move").ToString();
                        }
                        BeginAssignmentItemGroup(docTypeId, dt.UpToCatalogByCatalogId.Name, dt.Name, taskName);
                    }

                    // The group is opened before the document is loaded. A document that fails to
                    // load adds no item, so a group can end up with fewer items than entries, or
                    // with none at all.
                    Document d = new Document();
                    if (d.LoadByPrimaryKey(docInfo.DocId)) {
                        AddAssignmentItem(d.CurrentVersionMajor.DocumentVersionFile.BaseName);
                    }
                }
                // This closes the last open group after the loop. When docInfoList is empty,
                // isGrouping stays false and no group is begun or ended.
                if (isGrouping) {
                    EndAssignmentItemGroup(docTypeId, null, null, docTypeAllowed);
                }
                #endregion Assign
            }
            else if (isShare) {
                #region Share
                #region Gather Document Info
                // Share works in two passes. This pass collects one DocumentToShare per loadable
                // document; the later pass turns each collected entry into a row. A document that
                // fails to load gets neither an entry nor a row.
                foreach (DocIdDocInfo docInfo in docInfoList) {
                    Document document = new Document();
                    if (document.LoadByPrimaryKey(docInfo.DocId)) {

                        // The field-access policy is checked per document, before any doc type
                        // permission.
                        bool userIsPermittedViewByFieldPolicy = DocumentLimitingFieldAccessPolicy.AllowsDocument(this.currentUser, document.Id.Value, document.DocTypeId.Value);

                        // Because of the && short-circuit, the unified permissions are only
                        // fetched when the field policy allows the document. Sharing needs both
                        // the policy and AllowDocShare.
                        bool canShare = userIsPermittedViewByFieldPolicy && DocTypePermission.GetUnifiedPermissions(document.DocTypeId.Value, currentUser.Id.Value, document.Id, null,
                            null, null).AllowDocShare.Value;


                        // These defaults stay in place for documents that cannot share: no short
                        // link and an empty link id.
                        bool hasShortLinkPerm = false;

                        string docShortLinkId = "";

                        bool createShortURLLink = false;

                        // A short link is created only when three things hold: the document can be
                        // shared, its doc type has a short-link permission record, and that
                        // record's AllowShortLinkSharing flag is set.
                        if (canShare) {
                            DocTypeShortLinkSharePermission shortLinkSharePermission = new DocTypeShortLinkSharePermission();
                            if (shortLinkSharePermission.LoadByDocTypeId(document.DocTypeId.Value)) {
                                if (shortLinkSharePermission.AllowShortLinkSharing.Value) {
                                    // This class field is only ever set to true here, never back
                                    // to false. One qualifying document is enough to let the share
                                    // rows be built below.
                                    hasAtLeastOneShortLinkSharePermission = true;
                                    createShortURLLink = true;
                                    docShortLinkId = DocumentShortLink.GetShortLinkId(document.Id.Value);
                                }
                            }
                        }

                        // Entries are added even when canShare is false, so that such documents
                        // later get a no-permission row instead of disappearing.
                        DocumentsToShare.Add(new WorkQueueDocument.DocumentToShare(canShare, createShortURLLink, docShortLinkId,
                        document.Id.Value, document.DocTypeId.Value, document.CurrentVersionMajor.DocumentVersionFile.BaseName));

                    }
                }
                #endregion Gather Document Info

                // Share recipients come from all users and groups rather than from one doc type,
                // unlike the assign path.
                this.PopulateAssigneeCollectionWithAllUsersAndGroups();

                //Check for empty fields for Email Server settings
                MailSettings ms = new MailSettings();
                // A null or empty SmtpHost counts as no email server.
                hasEmailServer = (!String.IsNullOrEmpty(ms.SmtpHost));

                // When there is neither a short-link path nor an email server, only the
                // no-email-server notice is added and no per-document rows are built. For example,
                // with SmtpHost set and no short-link permission, the rows are still built, with
                // empty link ids and hasEmailServer true.
                if (!hasAtLeastOneShortLinkSharePermission && !hasEmailServer) {
                    AddNoEmailServer();
                }
                else {
                    // Rows are added in the order in which the documents were collected.
                    foreach (WorkQueueDocument.DocumentToShare sharedDocuments in DocumentsToShare) {
                        if (sharedDocuments.CanShare) {
                            // The hasEmailServer flag is passed to every share row alongside that
                            // document's short link id.
                            AddShareItem(sharedDocuments.DocName, sharedDocuments.ShortLinkId, hasEmailServer);
                        }
                        else {
                            string srNoPermissionMsg = GetLocalResourceObject("SR_NoPermissionShare").ToString();
                            AddNoPermissionItem(sharedDocuments.DocName, null, srNoPermissionMsg, "nopermissionshare");
                        }
                    }
                }
                #endregion Share
            }
            else if (isExpnAssign) {
                #region Expiration
                // The foreach casts each element to WorkQueueDocInfo, so an element of any other
                // type throws InvalidCastException here.
                foreach (WorkQueueDocInfo workQueueInfo in docInfoList) {
                    WorkQueueDocument workQueueDocument = new WorkQueueDocument();
                    // The queue entry is loaded by its own id. An entry that no longer exists is
                    // skipped silently and gets no row.
                    if (workQueueDocument.LoadByPrimaryKey(workQueueInfo.WorkQueueDocumentId)) {
                        // The row index is the entry's position in docInfoList. An entry that
                        // appears twice gets the index of its first occurrence.
                        int itemIndex = this.docInfoList.IndexOf(workQueueInfo);
                        string assigneeName = GetAssigneeName(workQueueDocument);
                        Document document = new Document();
                        if (document.LoadByPrimaryKey(workQueueInfo.DocId)) {

                            // determine if user has permission to execute the "update" action
                            // using permissions from actual filter document action
                            Guid versionMajorId = DocumentVersion.GetVersionMajorIdByVersionId(
                                workQueueInfo.DocVersionId).Value;
                            DocumentVersionFile documentVersionFile = new DocumentVersionFile();
                            documentVersionFile.LoadByPrimaryKey(versionMajorId);
                            // The doc type used for permissions is reached through the version
                            // chain (version id, then version major, then version file, then the
                            // document), not taken from workQueueInfo directly.
                            Guid filterDocTypeId = documentVersionFile.UpToDocumentVersion
                                .UpToDocumentByDocumentId.DocTypeId.Value;
                            DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(filterDocTypeId,
                                currentUser.Id.Value, workQueueInfo.DocId, null, null, null);
                            // Any one of three grants is enough: a system administrator, doc type
                            // admin, or work queue admin.
                            bool hasUpdatePermission = (this.currentUser.IsAdministrator()
                                || permissions.AllowDocTypeAdmin.Value || permissions.AllowWorkQueueAdmin.Value);

                            // Expiration can only be edited on the admin queue, and only with
                            // update permission. On a non-admin queue every entry gets a
                            // no-permission row.
                            if (isAdminQueue && hasUpdatePermission) {
                                AddExpnAssignItem(itemIndex, document.CurrentVersionMajor.DocumentVersionFile.BaseName, assigneeName,
                                    workQueueDocument.ExpirationMultiplier, workQueueDocument.ExpirationIntervalAsEnum);
                            }
                            else {
                                string srNoPermissionMsg = GetLocalResourceObject("SR_NoPermissionUpdate").ToString();
                                AddNoPermissionItem(document.CurrentVersionMajor.DocumentVersionFile.BaseName, assigneeName, 
                                    srNoPermissionMsg, "nopermissionupdate");
                            }
                        }
                    }
                }
                #endregion Expiration
            }
            else if (isRemove) {
                #region Remove
                // Remove repeats the expiration lookup: load the queue entry, resolve its index
                // and assignee, and then derive permissions from the doc type reached through the
                // version chain.
                foreach (WorkQueueDocInfo workQueueInfo in docInfoList) {
                    WorkQueueDocument workQueueDocument = new WorkQueueDocument();
                    if (workQueueDocument.LoadByPrimaryKey(
                            workQueueInfo.WorkQueueDocumentId)) {
                        int itemIndex = this.docInfoList.IndexOf(workQueueInfo);
                        string assigneeName = GetAssigneeName(workQueueDocument);
                        Document document = new Document();
                        if (document.LoadByPrimaryKey(workQueueInfo.DocId)) {
                            Guid versionMajorId = DocumentVersion.GetVersionMajorIdByVersionId(
                                workQueueInfo.DocVersionId).Value;
                            DocumentVersionFile documentVersionFile = new DocumentVersionFile();
                            documentVersionFile.LoadByPrimaryKey(versionMajorId);
                            Guid filterDocTypeId = documentVersionFile.UpToDocumentVersion
                                .UpToDocumentByDocumentId.DocTypeId.Value;
                            DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(filterDocTypeId,
                                currentUser.Id.Value, workQueueInfo.DocId, null, null, null);
                            // The same three grants as for update apply here: administrator, doc
                            // type admin, or work queue admin.
                            bool hasRemovePermission = (this.currentUser.IsAdministrator()
                                || permissions.AllowDocTypeAdmin.Value || permissions.AllowWorkQueueAdmin.Value);

                            // Unlike expiration, entries on a non-admin queue are always
                            // removable. Only on the admin queue does hasRemovePermission decide
                            // between a remove row and a no-permission row.
                            if (!isAdminQueue || (isAdminQueue && hasRemovePermission)) {
                                AddRemoveItem(itemIndex, document.CurrentVersionMajor.DocumentVersionFile.BaseName, assigneeName);
                            }
                            else {
                                string srNoPermissionMsg = GetLocalResourceObject("SR_NoPermissionRemove").ToString();
                                AddNoPermissionItem(document.CurrentVersionMajor.DocumentVersionFile.BaseName, assigneeName, 
                                    srNoPermissionMsg, "nopermissionremoval");
                            }
                        }
                    }
                }
                #endregion Remove
            }

            // Each panel block below runs only when its container field is non-null at this point.
            if (divAssignment != null) {
                #region Assign

                #region Assign Main Panel

                // The assignment panel goes into the main view; the add-user and add-group views
                // go into the multi-view beside it.
                vMain.Controls.Add(divAssignment);

                #endregion Assign Main Panel

                #region Add User Panel

                mvMain.Controls.Add(vAddUser);

                #endregion Add User Panel

                #region Add Group Panel

                mvMain.Controls.Add(vAddGroup);

                #endregion Add Group Panel

                #region Assign Off-Screen Buttons

                #region Assign Button

                // The server Click handler is wired to a dynamically created button. ASP.NET only
                // raises the postback click if the button is recreated with the same ID on the
                // next request, so this ID must stay stable.
                WebImageButton btnAssign = new WebImageButton();
                divAssignmentMainContent.Controls.Add(btnAssign);
                btnAssign.ToolTip = GetLocalResourceObject("SR_Assign").ToString();
                btnAssign.ID = "btnAssign";
                btnAssign.Click += new ClickHandler(btnAssign_Click);
                btnAssign.UseBrowserDefaults = false;
                btnAssign.Style.Add("display", "inline");
                btnAssign.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnAssign.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDefault").ToString();
                btnAssign.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDisabled").ToString();
                btnAssign.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignFocus").ToString();
                btnAssign.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignHover").ToString();
                btnAssign.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignPressed").ToString();
                btnAssign.Appearance.Style.Height = Unit.Pixel(27);
                btnAssign.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Assign Button

                #region Separator

                // The separator span sits between the action button and the close button in the
                // same container.
                HtmlGenericControl spanBtnSeparator1 = new HtmlGenericControl("span");
                spanBtnSeparator1.Attributes.Add("class", "buttonSeparator");
                divAssignmentMainContent.Controls.Add(spanBtnSeparator1);

                #endregion Separator

                #region Close Window Button

                // The variable is reused for a new button instance. Its ID differs from the other
                // close buttons so that IDs stay unique when several panels are added.
                btnAssign = new WebImageButton();
                divAssignmentMainContent.Controls.Add(btnAssign);
                btnAssign.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnAssign.ID = "btnCloseWindowAssign";
                // Closing is purely client-side: no server handler is attached, so clicking it
                // causes no postback.
                btnAssign.ClientSideEvents.Click = "this.window.close()";
                btnAssign.UseBrowserDefaults = false;
                btnAssign.Style.Add("display", "inline");
                btnAssign.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnAssign.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnAssign.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnAssign.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnAssign.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnAssign.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnAssign.Appearance.Style.Height = Unit.Pixel(27);
                btnAssign.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Close Window Button

                #endregion Assign Off-Screen Buttons
                #endregion Assign
            }
            // Only the outer share panel goes into vMain. The grid, recipient controls, expiration
            // block and buttons below are all placed in divAssignmentMainContent.
            if (divShare != null) {
                #region Share

                #region Share Main Panel

                vMain.Controls.Add(divShare);

                #endregion Share Main Content

                AddSectionBreak(divAssignmentMainContent);

                // The grid and both selection builders all receive the same fixed key, Guid.Empty
                // in "N" format, rather than a doc type id.
                AddAssigneeGridAndButtons(divAssignmentMainContent, Guid.Empty.ToString("N"));

                AddUserSelectionControls(Guid.Empty.ToString("N"));
                mvMain.Controls.Add(vAddUser);

                AddGroupSelectionControls(Guid.Empty.ToString("N"));
                mvMain.Controls.Add(vAddGroup);

                AddButtonsBreak(divAssignmentMainContent);

                #region Add Recipient
                // The recipient view, recipient grid and add-recipient button are added only when
                // vAddRecipient is set.
                if (vAddRecipient != null) {
                    mvMain.Controls.Add(vAddRecipient);

                    GridViewWithPageInfo recipientGridView = new GridViewWithPageInfo();
                    CreateRecipientsGrid(recipientGridView);
                    divAssignmentMainContent.Controls.Add(recipientGridView);

                    // divShareButtons is stored in a class field, with its ID taken from
                    // idDivShareButtons. It floats left inside the share content.
                    divShareButtons = new HtmlGenericControl("div");
                    divShareButtons.ID = idDivShareButtons;
                    divShareButtons.Attributes.Add("style", "float:left");
                    divAssignmentMainContent.Controls.Add(divShareButtons);

                    WebImageButton btnAddRecipient = new WebImageButton();
                    divShareButtons.Controls.Add(btnAddRecipient);
                    btnAddRecipient.ToolTip = GetLocalResourceObject("SR_AddRecipient").ToString();
                    // The button ID comes from a field rather than a literal. The postback click
                    // depends on the same ID being used when the button is recreated.
                    btnAddRecipient.ID = idButtonAddRecipient;
                    btnAddRecipient.Click += new ClickHandler(btnAddRecipient_Click);
                    btnAddRecipient.UseBrowserDefaults = false;
                    btnAddRecipient.Style.Add("display", "inline");
                    btnAddRecipient.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                    btnAddRecipient.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_btnAddRecipientDefault").ToString();
                    btnAddRecipient.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_btnAddRecipientDisabled").ToString();
                    btnAddRecipient.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_btnAddRecipientFocus").ToString();
                    btnAddRecipient.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_btnAddRecipientHover").ToString();
                    btnAddRecipient.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_btnAddRecipientPressed").ToString();
                    btnAddRecipient.Appearance.Style.Height = Unit.Pixel(27);
                    // This button is wider than the 74-pixel action buttons, presumably to fit its
                    // label.
                    btnAddRecipient.Appearance.Style.Width = Unit.Pixel(106);
                }
                #endregion Add Recipient

                AddButtonsBreak(divAssignmentMainContent);

                // The share expiration controls are grouped under idForShareExpirationControls.
                AddExpirationBlock(divAssignmentMainContent, idForShareExpirationControls, null, null, false, true);

                #region Off-Screen Buttons

                // The break separates the expiration block from the share and close buttons that
                // follow.
                AddButtonsBreak(divAssignmentMainContent);

                #region Share Button

                // The share button posts back to btnShare_Click. Its fixed ID is required for that
                // event to be raised after postback.
                WebImageButton btnShare = new WebImageButton();
                divAssignmentMainContent.Controls.Add(btnShare);
                btnShare.ToolTip = GetLocalResourceObject("SR_Share").ToString();
                btnShare.ID = "btnShare";
                btnShare.Click += new ClickHandler(btnShare_Click);
                btnShare.UseBrowserDefaults = false;
                btnShare.Style.Add("display", "inline");
                btnShare.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnShare.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnShareDefault").ToString();
                btnShare.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnShareDisabled").ToString();
                btnShare.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnShareFocus").ToString();
                btnShare.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnShareHover").ToString();
                btnShare.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnSharePressed").ToString();
                btnShare.Appearance.Style.Height = Unit.Pixel(27);
                btnShare.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Share Button

                #region Separator

                HtmlGenericControl spanBtnSeparator2 = new HtmlGenericControl("span");
                spanBtnSeparator2.Attributes.Add("class", "buttonSeparator");
                divAssignmentMainContent.Controls.Add(spanBtnSeparator2);

                #endregion Separator

                #region Close Window Button

                btnShare = new WebImageButton();
                divAssignmentMainContent.Controls.Add(btnShare);
                btnShare.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnShare.ID = "btnCloseWindowShare";
                btnShare.ClientSideEvents.Click = "this.window.close()";
                btnShare.UseBrowserDefaults = false;
                btnShare.Style.Add("display", "inline");
                btnShare.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnShare.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnShare.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnShare.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnShare.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnShare.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnShare.Appearance.Style.Height = Unit.Pixel(27);
                btnShare.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Close Window Button

                #endregion Off-Screen Buttons
                #endregion Share
            }
            // The expiration content is nested in its panel before the panel is attached to vMain.
            if (divExpnAssign != null) {
                #region Expiration

                #region Expiration Main Panel

                divExpnAssign.Controls.Add(divExpnAssignContent);
                vMain.Controls.Add(divExpnAssign);

                #endregion Expiration Main Panel

                #region Expiration Off-Screen Buttons

                // The buttons are appended after the expiration rows already in
                // divExpnAssignContent, so they render below those rows.
                AddButtonsBreak(divExpnAssignContent);

                #region Expiration Button

                // This button reuses the assign tooltip and images but posts back to
                // btnExpnAssign_Click.
                WebImageButton btnExpnAssign = new WebImageButton();
                divExpnAssignContent.Controls.Add(btnExpnAssign);
                btnExpnAssign.ToolTip = GetLocalResourceObject("SR_Assign").ToString();
                btnExpnAssign.ID = "btnExpnAssign";
                btnExpnAssign.Click += new ClickHandler(btnExpnAssign_Click);
                btnExpnAssign.UseBrowserDefaults = false;
                btnExpnAssign.Style.Add("display", "inline");
                btnExpnAssign.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnExpnAssign.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDefault").ToString();
                btnExpnAssign.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDisabled").ToString();
                btnExpnAssign.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignFocus").ToString();
                btnExpnAssign.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignHover").ToString();
                btnExpnAssign.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignPressed").ToString();
                btnExpnAssign.Appearance.Style.Height = Unit.Pixel(27);
                btnExpnAssign.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Expiration Button

                #region Separator

                HtmlGenericControl spanBtnSeparator1 = new HtmlGenericControl("span");
                spanBtnSeparator1.Attributes.Add("class", "buttonSeparator");
                divExpnAssignContent.Controls.Add(spanBtnSeparator1);

                #endregion Separator

                #region Close Window Button

                btnExpnAssign = new WebImageButton();
                divExpnAssignContent.Controls.Add(btnExpnAssign);
                btnExpnAssign.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnExpnAssign.ID = "btnCloseWindowExpnAssign";
                btnExpnAssign.ClientSideEvents.Click = "this.window.close()";
                btnExpnAssign.UseBrowserDefaults = false;
                btnExpnAssign.Style.Add("display", "inline");
                btnExpnAssign.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnExpnAssign.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnExpnAssign.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnExpnAssign.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnExpnAssign.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnExpnAssign.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnExpnAssign.Appearance.Style.Height = Unit.Pixel(27);
                btnExpnAssign.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Close Window Button

                #endregion Expiration Off-Screen Buttons
                #endregion Expiration
            }
            // The remove panel follows the same pattern: nest the content, attach the panel, then
            // append the buttons after the rows.
            if (divRemove != null) {
                #region Remove

                #region Remove Main Panel

                divRemove.Controls.Add(divRemoveContent);
                vMain.Controls.Add(divRemove);

                #endregion Remove Main Panel

                #region Remove Off-Screen Buttons

                AddButtonsBreak(divRemoveContent);

                #region Remove Button

                // The remove button posts back to btnRemove_Click. At 82 pixels it is wider than
                // the close button beside it.
                WebImageButton btnRemove = new WebImageButton();
                divRemoveContent.Controls.Add(btnRemove);
                btnRemove.ToolTip = GetLocalResourceObject("SR_Remove").ToString();
                btnRemove.ID = "btnRemove";
                btnRemove.Click += new ClickHandler(btnRemove_Click);
                btnRemove.UseBrowserDefaults = false;
                btnRemove.Style.Add("display", "inline");
                btnRemove.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnRemove.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveDefault").ToString();
                btnRemove.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveDisabled").ToString();
                btnRemove.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveFocus").ToString();
                btnRemove.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveHover").ToString();
                btnRemove.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnRemovePressed").ToString();
                btnRemove.Appearance.Style.Height = Unit.Pixel(27);
                btnRemove.Appearance.Style.Width = Unit.Pixel(82);

                #endregion Remove Button

                #region Separator

                HtmlGenericControl spanBtnSeparator1 = new HtmlGenericControl("span");
                spanBtnSeparator1.Attributes.Add("class", "buttonSeparator");
                divRemoveContent.Controls.Add(spanBtnSeparator1);

                #endregion Separator

                #region Close Window Button

                btnRemove = new WebImageButton();
                divRemoveContent.Controls.Add(btnRemove);
                btnRemove.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnRemove.ID = "btnCloseWindowRemove";
                btnRemove.ClientSideEvents.Click = "this.window.close()";
                btnRemove.UseBrowserDefaults = false;
                btnRemove.Style.Add("display", "inline");
                btnRemove.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnRemove.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnRemove.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnRemove.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnRemove.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnRemove.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnRemove.Appearance.Style.Height = Unit.Pixel(27);
                btnRemove.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Close Window Button

                #endregion Remove Off-Screen Buttons
                #endregion Remove
            }
            // The no-permission panel can appear together with the action panel of the same mode,
            // because some rows in a mode can be actionable while others are denied.
            if (divNoPermission != null) {
                #region No Permission

                #region No Permission Main Panel

                // A section break is inserted only when vMain already holds more than one control.
                // With one control or none, the panel is added directly.
                if (vMain.Controls.Count > 1) {
                    AddSectionBreak(vMain);
                }
                divNoPermission.Controls.Add(divNoPermissionContent);
                vMain.Controls.Add(divNoPermission);

                #endregion No Permission Main Panel

                #region No Permission Off-Screen Buttons

                // This panel offers only a client-side close button, with no action button.
                AddButtonsBreak(divNoPermissionContent);

                #region Close Window Button

                WebImageButton btnNoPermission = new WebImageButton();
                divNoPermissionContent.Controls.Add(btnNoPermission);
                btnNoPermission.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnNoPermission.ID = "btnCloseWindowNoPermission";
                btnNoPermission.ClientSideEvents.Click = "this.window.close()";
                btnNoPermission.UseBrowserDefaults = false;
                btnNoPermission.Style.Add("display", "inline");
                btnNoPermission.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnNoPermission.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnNoPermission.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnNoPermission.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnNoPermission.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnNoPermission.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnNoPermission.Appearance.Style.Height = Unit.Pixel(27);
                btnNoPermission.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Close Window Button

                #endregion No Permission Off-Screen Buttons
                #endregion No Permission
            }

            // This panel can be added alongside the share panel, since the divShare and
            // divNoEmailServer checks are independent.
            if (divNoEmailServer != null) {
                #region No Email Server

                #region No Email Server Main Panel

                // The same rule as for the no-permission panel applies: a break is added only when
                // vMain already holds more than one control.
                if (vMain.Controls.Count > 1) {
                    AddSectionBreak(vMain);
                }
                divNoEmailServer.Controls.Add(divNoEmailServerContent);
                vMain.Controls.Add(divNoEmailServer);

                #endregion No Email Server Main Panel

                #region No Email Server Off-Screen Buttons

                AddButtonsBreak(divNoEmailServerContent);

                #region Close Window Button

                // Like the no-permission panel, this panel has only a close button, with its own
                // ID.
                WebImageButton btnNoEmailServer = new WebImageButton();
                divNoEmailServerContent.Controls.Add(btnNoEmailServer);
                btnNoEmailServer.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnNoEmailServer.ID = "btnCloseWindowNoEmailServer";
                btnNoEmailServer.ClientSideEvents.Click = "this.window.close()";
                btnNoEmailServer.UseBrowserDefaults = false;
                btnNoEmailServer.Style.Add("display", "inline");
                btnNoEmailServer.RoundedCorners.RenderingType = ButtonRoundedCornersType.CustomImages;
                btnNoEmailServer.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnNoEmailServer.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnNoEmailServer.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnNoEmailServer.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnNoEmailServer.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnNoEmailServer.Appearance.Style.Height = Unit.Pixel(27);
                btnNoEmailServer.Appearance.Style.Width = Unit.Pixel(74);

                #endregion Close Window Button

                #endregion No Email Server Off-Screen Buttons
                #endregion No Email Server
            }
        }
        #endregion Make Page
    }
}
