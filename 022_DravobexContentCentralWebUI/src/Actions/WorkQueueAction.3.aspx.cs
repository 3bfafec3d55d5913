/*
 * Builds, at run time, the server controls for several panels of the work queue action page: a
 * hidden group picker for each document type, the sharing panel with an optional add-by-email
 * view, and row lists for expiration changes, removals, documents without permission and a missing
 * email server. Each Add method creates its panel's container fields on the first call and appends
 * one row per call, so these shared fields carry the panel across calls for every document.
 * Controls get IDs made of a prefix plus a document-type id or document index, and their click
 * handlers are wired here. The same calls must therefore run again on each postback so ASP.NET can
 * match posted values and raise the events. Names shown to the user are HTML-encoded first.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Net.Mail;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class WorkQueueAction : ActionsBasePage
    {
        #region Group Selection Related

        /// <summary>
        /// Builds one group picker and appends it to divAddGroupContent, in this order: the
        /// available-groups grid, a row with the filter text box and the filter and clear buttons,
        /// then the Apply and Cancel buttons. Every ID ends with docTypeIdString, so pickers for
        /// different document types can share the page. Calling this twice with the same
        /// docTypeIdString under the same parent would give two controls the same ID.
        /// </summary>
        private void AddGroupSelectionControls(string docTypeIdString)
        {
            //
            //  Group Selection div
            //
            HtmlGenericControl divAddGroup = new HtmlGenericControl("div");
            divAddGroup.ID = idDivAddGroupPrefix + docTypeIdString;
            // The picker starts hidden and renders nothing until this div's Visible is set to
            // true, but it is still built in full so the control tree is the same on each request.
            divAddGroup.Visible = false;

            divAddGroupContent.Controls.Add(divAddGroup);

            //
            //  grid with groups available
            //
            GridViewWithPageInfo grid = new GridViewWithPageInfo();
            // CreateGroupsAvailableGrid sets up the grid and receives the same document-type id as
            // this picker.
            CreateGroupsAvailableGrid(grid, docTypeIdString);
            divAddGroup.Controls.Add(grid);
            //
            //  filter group text box and button
            //
            HtmlGenericControl divFilterGroupControls = new HtmlGenericControl("div");
            divFilterGroupControls.ID = idDivGroupFilterPrefix + docTypeIdString;
            //
            //  there lies a bug where the filter textbox overlaps the save new button, so the margin was added here
            //
            divFilterGroupControls.Attributes.Add("style", "margin-bottom:10px");
            divAddGroup.Controls.Add(divFilterGroupControls);

            TextBox txtGroupFilter = new TextBox();
            txtGroupFilter.ID = idTextBoxGroupFilterPrefix + docTypeIdString;
            txtGroupFilter.CssClass = "textBoxNoMargin";
            // Floating the text box left keeps it on one line with the filter and clear buttons
            // added after it in the same div.
            txtGroupFilter.Attributes.Add("style", "float:left;margin-top:1px");

            divFilterGroupControls.Controls.Add(txtGroupFilter);

            WebImageButton btnFilter = new WebImageButton();
            // The single btnFilter variable is reused for four buttons in turn (filter, clear,
            // Apply, Cancel). Each instance is added to its parent before the reference is
            // replaced, so reassigning the variable does not drop the earlier button.
            divFilterGroupControls.Controls.Add(btnFilter);
            btnFilter.ToolTip = GetLocalResourceObject("SR_Filter").ToString();

            btnFilter.ID = idButtonGroupFilterPrefix + docTypeIdString;
            // The ID must be rebuilt the same way on every request so the posted click is matched
            // to this button and btnFilterGroup_Click runs.
            btnFilter.Click += new ClickHandler(btnFilterGroup_Click);

            btnFilter.UseBrowserDefaults = false;

            btnFilter.Attributes.Add("style", "margin-left:5px");

            btnFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.FileImages;
            btnFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniDefault").ToString();
            btnFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniDisabled").ToString();
            btnFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniFocus").ToString();
            btnFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniHover").ToString();
            btnFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniPressed").ToString();

            // The filter and clear buttons use the small 36 by 21 size, while Apply and Cancel
            // below use 74 by 27.
            btnFilter.Appearance.Style.Height = 21;
            btnFilter.Appearance.Style.Width = 36;
            //
            //  end filter group text box and button
            //

            //
            //  group clear button
            //
            btnFilter = new WebImageButton();
            divFilterGroupControls.Controls.Add(btnFilter);
            btnFilter.ToolTip = GetLocalResourceObject("SR_Clear").ToString();

            btnFilter.ID = idButtonGroupClearPrefix + docTypeIdString;
            btnFilter.Click += new ClickHandler(btnClearGroup_Click);

            btnFilter.UseBrowserDefaults = false;

            btnFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.FileImages;
            btnFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniDefault").ToString();
            btnFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniDisabled").ToString();
            btnFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniFocus").ToString();
            btnFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniHover").ToString();
            btnFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniPressed").ToString();

            btnFilter.Appearance.Style.Height = 21;
            btnFilter.Appearance.Style.Width = 36;
            //
            //  end group clear button
            //
            btnFilter = new WebImageButton();
            // Apply and Cancel go into divAddGroup itself rather than the filter div, so they
            // follow the grid and the filter row instead of sitting beside the text box.
            divAddGroup.Controls.Add(btnFilter);
            btnFilter.ToolTip = GetLocalResourceObject("SR_Apply").ToString();

            btnFilter.ID = idButtonAddGroupApplyPrefix + docTypeIdString;
            btnFilter.Click += new ClickHandler(btnAddGroupApply_Click);

            btnFilter.UseBrowserDefaults = false;
            btnFilter.Style.Add("display", "inline"); //  rendering this inline avoids that newline

            btnFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.FileImages;
            btnFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyDefault").ToString();
            btnFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyDisabled").ToString();
            btnFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyFocus").ToString();
            btnFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyHover").ToString();
            btnFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyPressed").ToString();

            btnFilter.Appearance.Style.Height = 27;
            btnFilter.Appearance.Style.Width = 74;

            //
            //  button separator
            //
            HtmlGenericControl divButtonSeparator = new HtmlGenericControl("span");
            // A span with the buttonSeparator class is placed between Apply and Cancel to space
            // the two buttons.
            divButtonSeparator.Attributes.Add("class", "buttonSeparator");
            divAddGroup.Controls.Add(divButtonSeparator);

            btnFilter = new WebImageButton();
            divAddGroup.Controls.Add(btnFilter);
            btnFilter.ToolTip = GetLocalResourceObject("SR_Cancel").ToString();

            btnFilter.ID = idButtonAddGroupCancelPrefix + docTypeIdString;

            btnFilter.Click += new ClickHandler(btnAddGroupCancel_Click);

            btnFilter.UseBrowserDefaults = false;
            btnFilter.Style.Add("display", "inline");

            btnFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.FileImages;
            btnFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDefault").ToString();
            btnFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDisabled").ToString();
            btnFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallFocus").ToString();
            btnFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallHover").ToString();
            btnFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallPressed").ToString();

            btnFilter.Appearance.Style.Height = 27;
            btnFilter.Appearance.Style.Width = 74;
        }

        #endregion

        #region Assignments and Removals

        /// <summary>
        /// Adds a large label naming a catalog and document type to the shared assignment
        /// container. For example, catalog "Invoices" and type "Vendor" give the text "Invoices -
        /// Vendor", encoded as one string.
        /// </summary>
        private void AddAssignmentDocTypeHeader(string catalogName, string docTypeName)
        {
            // In this code divAssignmentMainContent is assigned in AddShareItem. While it is still
            // null the header is skipped without an error.
            if (divAssignmentMainContent != null)
            {
                Label lbl = new Label();
                lbl.CssClass = "labelLarge";
                lbl.Text = HttpUtility.HtmlEncode(catalogName + " - " + docTypeName);
                divAssignmentMainContent.Controls.Add(lbl);
            }
        }

        #endregion

        #region Sharing

        /// <summary>
        /// Appends one document row to the sharing panel and builds the panel itself on the first
        /// call. A row shows the encoded document name and, when a short link id is given, a link
        /// built from it.
        /// </summary>
        private void AddShareItem(string docName, string shortLinkId, bool hasEmailServer)
        {
            // The whole panel, including the add-recipient view, is built only when divShare is
            // still null. So the hasEmailServer value passed on the first call decides whether the
            // email view exists, and later calls cannot add it.
            if (divShare == null)
            {
                divShare = new HtmlGenericControl("div");
                divShare.ID = "divShare";

                HtmlGenericControl divHeader = new HtmlGenericControl("div");
                divHeader.Attributes.Add("class", "actionHeader");
                divHeader.Controls.Add(makeHeader("shareMainHeader", "sharing", GetLocalResourceObject("SR_ShareDocuments").ToString()));
                divShare.Controls.Add(divHeader);

                // The shared divAssignmentMainContent field is assigned here. Every later call
                // appends its row to it, and AddAssignmentDocTypeHeader adds its headers to it
                // too.
                divAssignmentMainContent = new HtmlGenericControl("div");
                divAssignmentMainContent.Attributes.Add("class", "contentContainer");
                divShare.Controls.Add(divAssignmentMainContent);

                //
                //  Go ahead and add these two views
                //
                Guid g = Guid.Empty;
                // The user and group views are set up once, together with the share container. g
                // is reset before the second call, so both calls receive the same key string.
                AddUserViewIfNotExists(g.ToString("N"));
                g = Guid.Empty;
                AddGroupViewIfNotExists(g.ToString("N"));

                // The null check on vAddRecipient keeps the view from being built a second time
                // when it already exists.
                if (hasEmailServer
                    && vAddRecipient == null)
                {
                    vAddRecipient = new View();
                    vAddRecipient.ID = "vAddRecipient";

                    divHeader = new HtmlGenericControl("div");
                    divHeader.Attributes.Add("class", "actionHeader");
                    divHeader.Controls.Add(makeHeader("shareAddRecipientHeader", "sharing", GetLocalResourceObject("SR_AddRecipientsByEmailAddress").ToString()));
                    vAddRecipient.Controls.Add(divHeader);

                    divAddRecipientContent = new HtmlGenericControl("div");
                    divAddRecipientContent.Attributes.Add("class", "contentContainer");
                    vAddRecipient.Controls.Add(divAddRecipientContent);

                    HtmlGenericControl divInput = new HtmlGenericControl("div");
                    divInput.ID = idDivAddRecipientInput;
                    divInput.Visible = true;
                    divAddRecipientContent.Controls.Add(divInput);

                    Label lbl = new Label();
                    lbl.Text = GetLocalResourceObject("SR_EmailAddresses").ToString();
                    lbl.CssClass = "labelMedium";
                    lbl.Attributes.Add("style", "margin-bottom:0px");
                    divInput.Controls.Add(lbl);
                    divInput.Controls.Add(new LiteralControl("<br />"));

                    TextBox txt = new TextBox();
                    txt.ID = idTextBoxEmailAddress;
                    txt.CssClass = "textBox";
                    txt.Width = 400;
                    divInput.Controls.Add(txt);

                    // The script block is registered under this page type and the key
                    // launchAddressBook, so the function is emitted once. The popup is opened with
                    // the window name addressbook, so later clicks load into the same browser
                    // window, and focus brings it to the front when the browser supports that.
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "launchAddressBook",
                        @"function loadAddressBook() {
                        var addressbook = window.open('RetrieveAddressBookItem.aspx?type=Share'
                            , 'addressbook','height=420,width=375,directories=no,location=no,menubar=no,resizable=yes,scrollbars=no,status=yes,toolbar=no');
                        if (window.focus && addressbook) {
                            addressbook.focus()
                        }
                    }", true);

                    LinkButton btnAddressBook = new LinkButton();
                    // OnClientClick runs loadAddressBook in the browser when the link is clicked,
                    // which opens the address book popup for sharing.
                    btnAddressBook.OnClientClick = "loadAddressBook();";
                    btnAddressBook.Text = GetLocalResourceObject("SR_AddressBook").ToString();
                    btnAddressBook.CssClass = "linkButton";
                    btnAddressBook.Style.Add(HtmlTextWriterStyle.PaddingLeft, "15px");
                    divInput.Controls.Add(btnAddressBook);

                    // The inline error area stays hidden until code makes it visible and puts a
                    // message into its idLabelEmailAddressError label.
                    HtmlGenericControl divInputError = new HtmlGenericControl("div");
                    divInputError.ID = idDivAddRecipientInputError;
                    divInputError.Visible = false;
                    divInput.Controls.Add(divInputError);
                    lbl = new Label();
                    lbl.ID = idLabelEmailAddressError;
                    lbl.CssClass = "labelError";
                    divInputError.Controls.Add(lbl);

                    // AddButtonsBreak is placed between the address input and the Apply/Cancel
                    // buttons.
                    AddButtonsBreak(divInput);

                    WebImageButton btnFilter = new WebImageButton();
                    divInput.Controls.Add(btnFilter);
                    btnFilter.ToolTip = GetLocalResourceObject("SR_Apply").ToString();

                    btnFilter.ID = idButtonAddRecipientApply;
                    // Apply posts back to btnAddRecipientApply_Click. Its fixed ID works here
                    // because this view is built at most once per page.
                    btnFilter.Click += new ClickHandler(btnAddRecipientApply_Click);

                    btnFilter.UseBrowserDefaults = false;
                    btnFilter.Style.Add("display", "inline"); //  rendering this inline avoids that newline

                    btnFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.FileImages;
                    btnFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyDefault").ToString();
                    btnFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyDisabled").ToString();
                    btnFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyFocus").ToString();
                    btnFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyHover").ToString();
                    btnFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyPressed").ToString();

                    btnFilter.Appearance.Style.Height = 27;
                    btnFilter.Appearance.Style.Width = 74;

                    //
                    //  button separator
                    //
                    HtmlGenericControl divButtonSeparator = new HtmlGenericControl("span");
                    divButtonSeparator.Attributes.Add("class", "buttonSeparator");
                    divInput.Controls.Add(divButtonSeparator);

                    btnFilter = new WebImageButton();
                    divInput.Controls.Add(btnFilter);
                    btnFilter.ToolTip = GetLocalResourceObject("SR_Cancel").ToString();

                    btnFilter.ID = idButtonAddRecipientCancel;

                    btnFilter.Click += new ClickHandler(btnAddRecipientCancel_Click);

                    btnFilter.UseBrowserDefaults = false;
                    btnFilter.Style.Add("display", "inline");

                    btnFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.FileImages;
                    btnFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDefault").ToString();
                    btnFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDisabled").ToString();
                    btnFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallFocus").ToString();
                    btnFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallHover").ToString();
                    btnFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallPressed").ToString();

                    btnFilter.Appearance.Style.Height = 27;
                    btnFilter.Appearance.Style.Width = 74;

                    //
                    //  Add Recipient Error screen
                    //
                    HtmlGenericControl divInputErrorScreen = new HtmlGenericControl("div");
                    divInputErrorScreen.ID = idDivAddRecipientError;
                    divInputErrorScreen.Visible = false;
                    divAddRecipientContent.Controls.Add(divInputErrorScreen);
                    lbl = new Label();
                    lbl.ID = idLabelLicenseError;
                    lbl.CssClass = "labelError";
                    divInputErrorScreen.Controls.Add(lbl);

                    AddButtonsBreak(divInputErrorScreen);

                    btnFilter = new WebImageButton();
                    divInputErrorScreen.Controls.Add(btnFilter);
                    btnFilter.ToolTip = GetLocalResourceObject("SR_Cancel").ToString();

                    btnFilter.ID = idButtonAddRecipientErrorCancel;

                    // This button reuses btnAddRecipientCancel_Click, so both Cancel buttons have
                    // the same effect. Their IDs differ, which keeps every ID in the view unique.
                    btnFilter.Click += new ClickHandler(btnAddRecipientCancel_Click);

                    btnFilter.UseBrowserDefaults = false;
                    btnFilter.Style.Add("display", "inline");

                    btnFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.FileImages;
                    btnFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDefault").ToString();
                    btnFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDisabled").ToString();
                    btnFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallFocus").ToString();
                    btnFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallHover").ToString();
                    btnFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallPressed").ToString();

                    btnFilter.Appearance.Style.Height = 27;
                    btnFilter.Appearance.Style.Width = 74;
                }
            }

            // From here on each call builds one row. nowrap keeps the name and the link on a
            // single line, and clear:both starts the row below any floated content.
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");

            Label lblNameDocInfoDt = new Label();
            lblNameDocInfoDt.Text = HttpUtility.HtmlEncode(docName);
            lblNameDocInfoDt.CssClass = "labelMedium";
            lblNameDocInfoDt.Attributes.Add("style", "margin-bottom:0px");
            div.Controls.Add(lblNameDocInfoDt);

            // The link is added only for a non-empty shortLinkId. For the id "abc" the URL is
            // ccURL followed by "c/abc", so ccURL needs its trailing separator.
            if (string.IsNullOrEmpty(shortLinkId) == false)
            {
                HtmlGenericControl linkDocInfoDt = new HtmlGenericControl("a");
                string url = ccURL + "c/" + shortLinkId;
                // The visible text is HTML-encoded, while the href attribute is given the URL
                // string as built.
                linkDocInfoDt.InnerHtml = HttpUtility.HtmlEncode(url);
                linkDocInfoDt.Attributes.Add("href", url);
                // The fixed target name makes every short link open in the same named browser
                // window or tab.
                linkDocInfoDt.Attributes.Add("target", "contentCentralShortLink");
                linkDocInfoDt.Attributes.Add("class", "linkButton");
                linkDocInfoDt.Attributes.Add("style", "margin:0px 0px 0px 10px;font-size:9px;font-weight:normal");
                div.Controls.Add(linkDocInfoDt);
            }

            // This line relies on divAssignmentMainContent being non-null. On the first call it is
            // set in the block above.
            divAssignmentMainContent.Controls.Add(div);
        }

        #endregion

        #region Expiration Assignments

        /// <summary>
        /// Appends one document to the change-expiration list: a checkbox with the document name,
        /// the assignee, and an expiration block. The panel header and the content div are created
        /// on the first call only.
        /// </summary>
        private void AddExpnAssignItem(int docInfoIndex, string docName, string assigneeName,
            int? expnMultiplier, WorkQueueIntervalType? expnInterval)
        {
            if (divExpnAssign == null)
            {
                divExpnAssign = new HtmlGenericControl("div");
                divExpnAssign.ID = "divExpnAssign";

                HtmlGenericControl divHeader = new HtmlGenericControl("div");
                divHeader.Attributes.Add("class", "actionHeader");
                divHeader.Controls.Add(makeHeader("changeexpiration", "changeexpiration", GetLocalResourceObject("SR_ChangeExpiration").ToString()));
                divExpnAssign.Controls.Add(divHeader);

                divExpnAssignContent = new HtmlGenericControl("div");
                divExpnAssignContent.Attributes.Add("class", "contentContainer");
            }

            //
            //  document name with corresponding checkbox
            //
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");

            CheckBox chx = new CheckBox();
            // The checkbox ID is the prefix plus the document index; for index 3 it ends in "3".
            // The same index string goes to AddExpirationBlock, so a document's checkbox and its
            // expiration inputs share that suffix.
            chx.ID = chkboxExpnAssignPrefix + docInfoIndex.ToString();
            // The box is checked by default only on the first load. On postback the posted state
            // is left in place, so a box the user cleared stays cleared.
            if (Page.IsPostBack == false)
            {
                chx.Checked = true;
            }
            div.Controls.Add(chx);

            Label lblNameDocInfoDt = new Label();
            lblNameDocInfoDt.Text = HttpUtility.HtmlEncode(docName);
            lblNameDocInfoDt.CssClass = "labelMedium";
            lblNameDocInfoDt.Attributes.Add("style", "margin-bottom:0px");
            div.Controls.Add(lblNameDocInfoDt);
            divExpnAssignContent.Controls.Add(div);

            //
            //  assignee label
            //
            makeAssigneeLabel(divExpnAssignContent, assigneeName);
            //
            //  expiration block
            //
            AddExpirationBlock(divExpnAssignContent, docInfoIndex.ToString(), expnMultiplier, expnInterval, true, false);
        }

        #endregion

        #region Removals

        /// <summary>
        /// Appends one document to the removal list as a checkbox, the encoded name and the
        /// assignee. The panel header and the content div are created only while divRemove is null.
        /// </summary>
        private void AddRemoveItem(int docInfoIndex, string docName, string assigneeName)
        {
            if (divRemove == null)
            {
                divRemove = new HtmlGenericControl("div");
                divRemove.ID = "divRemove";

                HtmlGenericControl divHeader = new HtmlGenericControl("div");
                divHeader.Attributes.Add("class", "actionHeader");
                divHeader.Controls.Add(makeHeader("remove", "removal", GetLocalResourceObject("SR_RemoveDocsWorkQueue").ToString()));
                divRemove.Controls.Add(divHeader);

                divRemoveContent = new HtmlGenericControl("div");
                divRemoveContent.Attributes.Add("class", "contentContainer");
            }

            //
            //  document name with corresponding checkbox
            //
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");

            CheckBox chx = new CheckBox();
            // As in the expiration list, the checkbox ID is the prefix plus the document index and
            // must match on each postback. It is pre-checked only on the first load.
            chx.ID = chkboxRemovePrefix + docInfoIndex.ToString();
            if (Page.IsPostBack == false)
            {
                chx.Checked = true;
            }
            div.Controls.Add(chx);

            Label lblNameDocInfoDt = new Label();
            lblNameDocInfoDt.Text = HttpUtility.HtmlEncode(docName);
            lblNameDocInfoDt.CssClass = "labelMedium";
            lblNameDocInfoDt.Attributes.Add("style", "margin-bottom:0px");
            div.Controls.Add(lblNameDocInfoDt);
            divRemoveContent.Controls.Add(div);

            //
            //  assignee label
            //
            makeAssigneeLabel(divRemoveContent, assigneeName);
        }

        #endregion

        #region No Permission

        /// <summary>
        /// Lists a document the user has no permission to act on. headerTitle and helpFile are used
        /// only on the first call, when the panel header is built; later calls ignore them.
        /// </summary>
        private void AddNoPermissionItem(string docName, string assigneeName, string headerTitle, string helpFile)
        {
            if (divNoPermission == null)
            {
                divNoPermission = new HtmlGenericControl("div");
                divNoPermission.ID = "divNoPermission";

                HtmlGenericControl divHeader = new HtmlGenericControl("div");
                divHeader.Attributes.Add("class", "actionHeader");
                divHeader.Controls.Add(makeHeader("nopermission", helpFile, headerTitle));
                divNoPermission.Controls.Add(divHeader);

                divNoPermissionContent = new HtmlGenericControl("div");
                divNoPermissionContent.Attributes.Add("class", "contentContainer");
            }

            //
            //  document name
            //
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");

            Label lblNameDocInfoDt = new Label();
            lblNameDocInfoDt.Text = HttpUtility.HtmlEncode(docName);
            lblNameDocInfoDt.CssClass = "labelMedium";
            div.Controls.Add(lblNameDocInfoDt);
            divNoPermissionContent.Controls.Add(div);

            //
            //  assignee label
            //
            if (string.IsNullOrEmpty(assigneeName) == false)
            {
                makeAssigneeLabel(divNoPermissionContent, assigneeName);
            }
        }

        #endregion

        #region Email

        /// <summary>
        /// Adds a row saying a valid email server is required. The header and container are created
        /// once, but each call appends another copy of the message row.
        /// </summary>
        private void AddNoEmailServer()
        {
            if (divNoEmailServer == null)
            {
                divNoEmailServer = new HtmlGenericControl("div");
                divNoEmailServer.ID = "divNoEmailServer";

                HtmlGenericControl divHeader = new HtmlGenericControl("div");
                divHeader.Attributes.Add("class", "actionHeader");
                divHeader.Controls.Add(makeHeader("noemailserver", "sharing", GetLocalResourceObject("SR_NoEmailServer").ToString()));
                divNoEmailServer.Controls.Add(divHeader);

                divNoEmailServerContent = new HtmlGenericControl("div");
                divNoEmailServerContent.Attributes.Add("class", "contentContainer");
            }

            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");

            Label lblNameDocInfoDt = new Label();
            // The message comes from the page's local resources, so it is not encoded the way
            // document names are.
            lblNameDocInfoDt.Text = GetLocalResourceObject("SR_ValidEmailServerRequired").ToString();
            lblNameDocInfoDt.CssClass = "labelMedium";
            div.Controls.Add(lblNameDocInfoDt);
            divNoEmailServerContent.Controls.Add(div);
        }

        #endregion
    }
}
