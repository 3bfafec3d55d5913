/*
 * Builds a popup page that lets the user override the retention policy of documents chosen by the
 * query string, then saves those overrides. OnInit loads the user and document list and calls
 * MakePage. MakePage sorts each document into one of four sections: editable, no permission,
 * retention switched off for its type, or checked out by someone else. Each section is created
 * when its first document arrives and is added to the form only if it got one. Per-document
 * control IDs end in the document's list index, which btnApply_Click uses to pair posted controls
 * with list entries and save each policy with a new minor version.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;

using EntitySpaces.Core;

using Dravobex.NetExt;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.BusinessObjects;

using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.EditorControls;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    /// <summary>
    /// Holds per-request state only. The user and document list are filled in OnInit. Each section
    /// field stays null until a document lands in that section, and MakePage tests for null to
    /// decide which sections to render.
    /// </summary>
    public class DocumentRetention : ActionsBasePage
    {
        /// <summary>
        /// User for this request, set in OnInit. It is used for the theme, the check-out
        /// comparison, the permission lookup and the user name recorded on saved policies and
        /// versions.
        /// </summary>
        User currentUser;
        /// <summary>
        /// Documents selected by the query string. An entry's position is the suffix of its
        /// controls' IDs, so the order must be the same at render time and on the postback that
        /// reads those controls.
        /// </summary>
        List<DocInfo> docInfoList;

        // Control containers
        HtmlGenericControl divDocument;
        /// <summary>
        /// Section wrappers, each null until its Add...Item method adds the first document; a
        /// wrapper left null means that section is not rendered.
        /// </summary>
        HtmlGenericControl divNoPermission;
        HtmlGenericControl divNotEnabled;
        HtmlGenericControl divCheckedOut;

        /// <summary>
        /// ID prefixes for the controls of each editable document. The full ID is the prefix plus
        /// the list index, e.g. chkboxDocument_2 for the third entry, and btnApply_Click rebuilds
        /// these IDs to find the controls again.
        /// </summary>
        private readonly string chkboxDocumentPrefix = "chkboxDocument_";
        private readonly string chkboxDisablePrefix = "chkboxDisable_";
        private readonly string chkboxResetPrefix = "chkboxReset_";
        private readonly string periodBasePrefix = "periodBasePrefix_";
        private readonly string periodMultiplierPrefix = "periodMultiplierPrefix_";

        /// <summary>
        /// Inner containers holding each section's items and buttons. Each is created together with
        /// its wrapper but only attached to it in MakePage, after all documents have been sorted.
        /// </summary>
        HtmlGenericControl divDocumentContent;
        HtmlGenericControl divNoPermissionContent;
        HtmlGenericControl divNotEnabledContent;
        HtmlGenericControl divCheckedOutContent;

        /// <summary>
        /// Bound by ASP.NET to the markup controls with matching IDs. form1 receives every
        /// generated section, and body gets the theme properties in OnLoad.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Building the controls here, before view state and posted data are loaded, lets the
            // generated checkboxes, editors and Apply button receive their posted values and raise
            // the click event on postback.
            currentUser = myUtil.GetCurrentUser(this);
            docInfoList = myUtil.GetDocInfoListByQueryStringId(this);
            // With no documents nothing is built, so the page renders without any section.
            if ((docInfoList == null) || (docInfoList.Count <= 0))
                return;

            MakePage();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Theme setup runs after the base load and reads currentUser.Id, so it depends on
            // OnInit having set the user.
            base.OnLoad(e);

            // Set the colors based on user preference
            Guid sessionId = ContentCentral.BusinessObjects.UITheme.SetSideBarProperties(HttpContext.Current, this.body, null, currentUser.Id.Value);
            // Add the css from the tenant
            this.Header.Controls.Add(ContentCentral.BusinessObjects.UITheme.CreateCssLink(sessionId));
        }

        /// <summary>
        /// Sorts every document into a section, then attaches the non-empty sections to form1 in a
        /// fixed order: editable documents, no permission, not enabled, checked out. Only the
        /// editable section gets an Apply button; every rendered section gets a client-side Close
        /// button.
        /// </summary>
        private void MakePage()
        {
            foreach (DocInfo docInfo in docInfoList)
            {
                // The list position, not a database key, identifies this document's controls;
                // AddDocumentItem and btnApply_Click both index docInfoList with it.
                int cnt = docInfoList.IndexOf(docInfo);

                Dravobex.ContentCentral.BusinessObjects.Document doc = new Dravobex.ContentCentral.BusinessObjects.Document();
                string docName = Path.GetFileName(docInfo.DocPath);

                // The cast assumes the entry is a DocIdDocInfo. The name shown comes from the file
                // of the loaded document's current major version.
                Guid docId = (Guid)(docInfo as DocIdDocInfo).DocId;
                doc.LoadByPrimaryKey(docId);
                docName = doc.CurrentVersionMajor.DocumentVersionFile.BaseName;

                // The checks run in order, and the first one that fails decides the section. A
                // type policy whose Enabled is null counts as enabled; only an explicit false
                // sends the document to the not-enabled section.
                if (doc.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.HasValue)
                    if (!doc.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.Value)
                    {
                        AddNotEnabledItem(docName);
                        continue;
                    }

                // Make sure the user doesn't have the doc checked out
                if (doc.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                    if (doc.DocumentCheckedOutCollectionByDocumentId[0].UserId.Value != currentUser.Id.Value)
                    {
                        // Reached only when the first check-out record belongs to another user; a
                        // document checked out by the current user stays editable.
                        AddCheckedOutItem(docName);
                        continue;
                    }

                Guid docTypeId = doc.DocTypeId.Value;
                Guid userId = currentUser.Id.Value;
                // The unified permission lookup receives the document id as the step id and no
                // case property.
                Guid? stepId = docId;
                Guid? casePropertyId = null;
                DocTypePermission perms = ContentCentral.BusinessObjects.DocTypePermission.GetUnifiedPermissions(docTypeId, userId, stepId, casePropertyId);

                // Determine if the user has permission
                if (perms.AllowRetentionOverride.Value != true)
                {
                    // AllowRetentionOverride of false or null both count as no permission, because
                    // the comparison is against true.
                    AddNoPermissionItem(docName);
                    continue;
                }

                // The creation time is read as UTC, converted to server local time and shown as a
                // short date.
                AddDocumentItem(cnt, docName, doc.CreatedUtc.Value.ToLocalTime());
            }

            // divDocument is non-null only if AddDocumentItem ran at least once, which also means
            // divDocumentContent exists.
            if (divDocument != null)
            {
                // The content is attached after the loop has run and before the buttons below are
                // added, so every item appears above them.
                divDocument.Controls.Add(this.divDocumentContent);
                this.form1.Controls.Add(divDocument);

                // Apply/Close buttons at the bottom
                AddButtonsBreak(this.divDocumentContent);
                // Created after the horizontal rule so it sits below the document list.
                WebImageButton btnApply = new WebImageButton();
                this.divDocumentContent.Controls.Add(btnApply);
                btnApply.ToolTip = GetLocalResourceObject("SR_Apply").ToString();
                btnApply.ID = "btnApply";
                // Server-side click handler. It fires on postback only because MakePage rebuilds
                // this button with the same ID during Init.
                btnApply.Click += new ClickHandler(btnApply_Click);
                btnApply.UseBrowserDefaults = false;
                btnApply.Style.Add("display", "inline");
                // Each button on the page is 74 by 27 pixels, with images for every state taken
                // from local resources.
                btnApply.RoundedCorners.RenderingType = ButtonRoundedCornersType.Font;
                btnApply.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnApplySmallDefault").ToString();
                btnApply.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnApplySmallDisabled").ToString();
                btnApply.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnApplySmallFocus").ToString();
                btnApply.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnApplySmallHover").ToString();
                btnApply.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnApplySmallPressed").ToString();
                btnApply.Appearance.Style.Height = Unit.Pixel(27);
                btnApply.Appearance.Style.Width = Unit.Pixel(74);

                // A span with class buttonSeparator sits between Apply and Close.
                HtmlGenericControl spLine = new HtmlGenericControl("span");
                spLine.Attributes.Add("class", "buttonSeparator");
                this.divDocumentContent.Controls.Add(spLine);

                // Close button
                btnApply = new WebImageButton();
                this.divDocumentContent.Controls.Add(btnApply);
                btnApply.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                // The variable is reused for the Close button. It has its own ID, unlike the other
                // sections' Close buttons, so IDs stay unique in the form, and it closes the
                // window on the client without posting back.
                btnApply.ID = "btnCloseWindowDocument";
                btnApply.ClientSideEvents.Click = "this.window.close()";
                btnApply.UseBrowserDefaults = false;
                btnApply.Style.Add("display", "inline");
                btnApply.RoundedCorners.RenderingType = ButtonRoundedCornersType.Font;
                btnApply.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnApply.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnApply.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnApply.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnApply.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnApply.Appearance.Style.Height = Unit.Pixel(27);
                btnApply.Appearance.Style.Width = Unit.Pixel(74);
            }

            if (divNoPermission != null)
            {
                // A spacing div is inserted only when form1 already holds more than one child; the
                // count includes controls form1 has from the markup as well as any earlier
                // section.
                if (this.form1.Controls.Count > 1)
                    this.AddSectionBreak(this.form1);
                this.divNoPermission.Controls.Add(this.divNoPermissionContent);
                this.form1.Controls.Add(divNoPermission);

                // Close button at the bottom
                AddButtonsBreak(this.divNoPermissionContent);
                WebImageButton btnClose = new WebImageButton();
                this.divNoPermissionContent.Controls.Add(btnClose);
                btnClose.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnClose.ID = "btnCloseWindowNoPermission";
                btnClose.ClientSideEvents.Click = "this.window.close()";
                btnClose.UseBrowserDefaults = false;
                btnClose.Style.Add("display", "inline");
                btnClose.RoundedCorners.RenderingType = ButtonRoundedCornersType.Font;
                btnClose.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnClose.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnClose.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnClose.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnClose.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnClose.Appearance.Style.Height = Unit.Pixel(27);
                btnClose.Appearance.Style.Width = Unit.Pixel(74);
            }


            if (divNotEnabled != null)
            {
                // Same layout as the no-permission section: an optional spacer, the wrapper, its
                // content, a rule and a Close button with its own ID.
                if (this.form1.Controls.Count > 1)
                    this.AddSectionBreak(this.form1);
                this.divNotEnabled.Controls.Add(this.divNotEnabledContent);
                this.form1.Controls.Add(divNotEnabled);

                // Close button at the bottom
                AddButtonsBreak(this.divNotEnabledContent);
                WebImageButton btnClose = new WebImageButton();
                this.divNotEnabledContent.Controls.Add(btnClose);
                btnClose.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnClose.ID = "btnCloseWindowNotEnabled";
                btnClose.ClientSideEvents.Click = "this.window.close()";
                btnClose.UseBrowserDefaults = false;
                btnClose.Style.Add("display", "inline");
                btnClose.RoundedCorners.RenderingType = ButtonRoundedCornersType.Font;
                btnClose.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnClose.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnClose.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnClose.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnClose.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnClose.Appearance.Style.Height = Unit.Pixel(27);
                btnClose.Appearance.Style.Width = Unit.Pixel(74);
            }

            if (divCheckedOut != null)
            {
                // Checked-out documents are rendered last, after any of the other three sections.
                if (form1.Controls.Count > 1)
                    this.AddSectionBreak(form1);
                this.divCheckedOut.Controls.Add(this.divCheckedOutContent);
                this.form1.Controls.Add(divCheckedOut);

                // Close button at the bottom
                AddButtonsBreak(this.divCheckedOutContent);
                WebImageButton btnClose = new WebImageButton();
                this.divCheckedOutContent.Controls.Add(btnClose);
                btnClose.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnClose.ID = "btnCloseWindowCheckedOut";
                btnClose.ClientSideEvents.Click = "this.window.close()";
                btnClose.UseBrowserDefaults = false;
                btnClose.Style.Add("display", "inline");
                btnClose.RoundedCorners.RenderingType = ButtonRoundedCornersType.Font;
                btnClose.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnClose.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnClose.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnClose.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnClose.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnClose.Appearance.Style.Height = Unit.Pixel(27);
                btnClose.Appearance.Style.Width = Unit.Pixel(74);
            }
        }

        /// <summary>
        /// Adds an empty div that clears floats and adds 10px of top padding between two sections.
        /// </summary>
        private void AddSectionBreak(Control c)
        {
            HtmlGenericControl grp = new HtmlGenericControl("div");
            grp.Attributes.Add("style", "clear:both;padding-top:10px");
            c.Controls.Add(grp);
        }

        /// <summary>
        /// Adds a horizontal rule that clears the floated per-document controls before the buttons.
        /// </summary>
        private void AddButtonsBreak(Control c)
        {
            HtmlGenericControl grp = new HtmlGenericControl("hr");
            grp.Attributes.Add("class", "separator");
            grp.Attributes.Add("style", "clear:both");
            c.Controls.Add(grp);
        }

        /// <summary>
        /// Adds two rows for one editable document. The first row holds a select checkbox with the
        /// name and creation date. The second holds the retention controls, pre-filled from the
        /// document's own override if one exists. The first call also creates the section wrapper,
        /// its header and the content container.
        /// </summary>
        private void AddDocumentItem(int docInfoIndex, string docName, DateTime createdDateLocal)
        {
            HtmlGenericControl grp;
            CheckBox chkBox;
            Label lbl;

            if (this.divDocument == null)
            {
                this.divDocument = new HtmlGenericControl("div");
                this.divDocument.ID = "divDocument";

                HtmlGenericControl ag = new HtmlGenericControl("div");
                ag.Attributes.Add("class", "actionHeader");
                ag.Controls.Add(makeHeader("Override", GetLocalResourceObject("SR_OverridePolicy").ToString()));

                this.divDocument.Controls.Add(ag);

                this.divDocumentContent = new HtmlGenericControl("div");
                this.divDocumentContent.Attributes.Add("class", "contentContainer");
            }

            grp = new HtmlGenericControl("div");
            grp.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");

            chkBox = new CheckBox();
            chkBox.ID = chkboxDocumentPrefix + docInfoIndex.ToString();
            // Selected by default only on first display; on a postback the checkbox state comes
            // from the posted form.
            if (!IsPostBack)
                chkBox.Checked = true;

            grp.Controls.Add(chkBox);
            lbl = new Label();
            // Only the name is encoded; the appended date span is intended markup, which the Label
            // renders as is.
            lbl.Text = HttpUtility.HtmlEncode(docName);
            lbl.Text += " <span class=\"labelSmall\">(created " + createdDateLocal.ToShortDateString() + ")</span>";
            lbl.CssClass = "labelMedium";
            lbl.Attributes.Add("style", "margin-bottom:0px");

            grp.Controls.Add(lbl);

            this.divDocumentContent.Controls.Add(grp);


            // Second row: the Retain label, the multiplier, the period dropdown and the disable
            // option, plus the remove option for an existing override, all floated left.
            grp = new HtmlGenericControl("div");
            grp.Attributes.Add("style", "white-space:nowrap;padding-bottom:5px");

            lbl = new Label();
            lbl.Text = GetLocalResourceObject("SR_Retain").ToString();
            lbl.CssClass = "labelSmall";
            lbl.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 5px 25px");
            grp.Controls.Add(lbl);

            // Defaults used when the document has no override: multiplier 1, controls enabled, and
            // the dropdown entry whose PeriodTypes value equals 365.25 preselected.
            bool hasRetentionPolicy = false;
            decimal periodType = 365.25m;
            int periodMultiplier = 1;
            bool disabled = false;

            DocumentRetentionPolicy docRetPolicy = new DocumentRetentionPolicy();
            // The override is keyed by document id, read here from the list entry at the same
            // index.
            if (docRetPolicy.LoadByPrimaryKey(((DocIdDocInfo)docInfoList[docInfoIndex]).DocId))
            {
                hasRetentionPolicy = true;
                periodType = docRetPolicy.PeriodBase.Value;
                periodMultiplier = docRetPolicy.PeriodMultiplier.Value;
                disabled = docRetPolicy.Disabled.Value;
            }

            // Accepts whole numbers from 1 to 999, at most three digits. It is disabled when the
            // saved override is disabled.
            WebNumericEditor numTextBox = new WebNumericEditor();
            numTextBox.ID = periodMultiplierPrefix + docInfoIndex.ToString();
            numTextBox.DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Integer;
            numTextBox.MaxLength = 3;
            numTextBox.MinValue = 1;
            numTextBox.MaxValue = 999;
            numTextBox.ValueInt = periodMultiplier;
            numTextBox.Enabled = !disabled;
            numTextBox.Width = Unit.Pixel(25);
            numTextBox.Height = Unit.Pixel(22);
            numTextBox.CssClass = "textBox";
            numTextBox.Attributes.Add("style", "display:block;float:left;margin-right:5px");
            grp.Controls.Add(numTextBox);

            DropDownList ddType = new DropDownList();
            ddType.ID = periodBasePrefix + docInfoIndex.ToString();
            ddType.CssClass = "dropDown";
            ddType.Attributes.Add("style", "display:block;float:left");
            // Only the keys Year, Quarter, Month, Week and Day get a localized item; any other key
            // adds no item.
            foreach (KeyValuePair<string, decimal> item in DocTypeRetentionPolicy.PeriodTypes)
            {
                string dropDownText = "";
                switch (item.Key)
                {
                    case "Year":
                        dropDownText = base.GetLocalResourceObject("SR_Years").ToString();
                        break;
                    case "Quarter":
                        dropDownText = base.GetLocalResourceObject("SR_Quarters").ToString();
                        break;
                    case "Month":
                        dropDownText = base.GetLocalResourceObject("SR_Months").ToString();
                        break;
                    case "Week":
                        dropDownText = base.GetLocalResourceObject("SR_Weeks").ToString();
                        break;
                    case "Day":
                        dropDownText = base.GetLocalResourceObject("SR_Days").ToString();
                        break;
                }

                if (!string.IsNullOrEmpty(dropDownText))
                {
                    ddType.Items.Add(new ListItem(dropDownText, item.Key));
                }

                // Exact decimal equality. A saved base that matches no PeriodTypes value leaves
                // the dropdown on its default first item.
                if (periodType == item.Value)
                    ddType.SelectedValue = item.Key;
            }
            ddType.Enabled = !disabled;

            grp.Controls.Add(ddType);

            lbl = new Label();
            lbl.CssClass = "labelSmall";
            lbl.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 10px");
            lbl.Text = "<em>-or-</em>";
            grp.Controls.Add(lbl);

            // Disable checkbox. Clicking it disables or enables the multiplier editor and the
            // dropdown in the browser. The editor is found by its ID with igtxt in front, and the
            // dropdown by its plain ID.
            chkBox = new CheckBox();
            chkBox.ID = chkboxDisablePrefix + docInfoIndex.ToString();
            chkBox.Checked = disabled;
            chkBox.Attributes.Add("style", "display:block;float:left;vertical-align:middle");
            chkBox.Attributes.Add("onclick", "document.getElementById('igtxt" + periodMultiplierPrefix + docInfoIndex.ToString() + "').disabled=this.checked;" + "document.getElementById('" + periodBasePrefix + docInfoIndex.ToString() + "').disabled=this.checked;");
            grp.Controls.Add(chkBox);
            lbl = new Label();
            lbl.CssClass = "labelSmall";
            lbl.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 10px 0px 0px");
            lbl.Text = DocumentRetentionPolicy.DisabledText;
            grp.Controls.Add(lbl);

            // The second -or- separator appears only when the remove option will be shown.
            if (hasRetentionPolicy)
            {
                lbl = new Label();
                lbl.CssClass = "labelSmall";
                lbl.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 0px");
                lbl.Text = "<em>-or-</em>";
                grp.Controls.Add(lbl);
            }

            // Remove checkbox, rendered only when an override exists. When none exists it is
            // hidden but checked; btnApply_Click never reads it then, because it looks at it only
            // for existing records.
            chkBox = new CheckBox();
            chkBox.ID = chkboxResetPrefix + docInfoIndex.ToString();
            chkBox.Visible = hasRetentionPolicy;
            chkBox.Checked = !hasRetentionPolicy;
            chkBox.Attributes.Add("style", "display:block;float:left;vertical-align:middle");
            // On click, the editor and dropdown are disabled if either remove or disable is
            // checked, and the disable checkbox itself is disabled while remove is checked.
            // Example: remove unchecked and disable checked leaves the editor disabled.
            chkBox.Attributes.Add("onclick", "document.getElementById('igtxt" + periodMultiplierPrefix + docInfoIndex.ToString() + "').disabled=this.checked|document.getElementById('" + chkboxDisablePrefix + docInfoIndex.ToString() + "').checked;" + "document.getElementById('" + periodBasePrefix + docInfoIndex.ToString() + "').disabled=this.checked|document.getElementById('" + chkboxDisablePrefix + docInfoIndex.ToString() + "').checked;" + "document.getElementById('" + chkboxDisablePrefix + docInfoIndex.ToString() + "').disabled=this.checked;");
            grp.Controls.Add(chkBox);
            lbl = new Label();
            lbl.Visible = hasRetentionPolicy;
            lbl.Enabled = hasRetentionPolicy;
            lbl.CssClass = "labelSmall";
            lbl.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 0px 0px 0px");
            lbl.Text = base.GetLocalResourceObject("SR_RemovePolicy").ToString();
            grp.Controls.Add(lbl);

            this.divDocumentContent.Controls.Add(grp);

            // Line break after each document's block.
            this.divDocumentContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Lists a document the user may not override. The first call builds the section wrapper,
        /// its header and the content container.
        /// </summary>
        private void AddNoPermissionItem(string docName)
        {
            Label lbl;
            if (this.divNoPermission == null)
            {
                this.divNoPermission = new HtmlGenericControl("div");
                divNoPermission.ID = "divNoPermission";

                HtmlGenericControl ag = new HtmlGenericControl("div");
                ag.Attributes.Add("class", "actionHeader");
                ag.Controls.Add(makeHeader("nopermission", GetLocalResourceObject("SR_NoPermission").ToString()));

                this.divNoPermission.Controls.Add(ag);

                this.divNoPermissionContent = new HtmlGenericControl("div");
                this.divNoPermissionContent.Attributes.Add("class", "contentContainer");
            }

            lbl = new Label();
            // The name is HTML-encoded before display.
            lbl.Text = HttpUtility.HtmlEncode(docName);
            lbl.CssClass = "labelMedium";

            this.divNoPermissionContent.Controls.Add(lbl);

            this.divNoPermissionContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Lists a document whose type has retention explicitly switched off. The section is built
        /// on first use, like the others.
        /// </summary>
        private void AddNotEnabledItem(string docName)
        {
            Label lbl;
            if (this.divNotEnabled == null)
            {
                this.divNotEnabled = new HtmlGenericControl("div");
                this.divNotEnabled.ID = "divNotEnabled";

                HtmlGenericControl ag = new HtmlGenericControl("div");
                ag.Attributes.Add("class", "actionHeader");
                ag.Controls.Add(makeHeader("NotEnabled", GetLocalResourceObject("SR_RetentionDisabled").ToString()));

                this.divNotEnabled.Controls.Add(ag);

                this.divNotEnabledContent = new HtmlGenericControl("div");
                this.divNotEnabledContent.Attributes.Add("class", "contentContainer");
            }

            lbl = new Label();
            lbl.Text = HttpUtility.HtmlEncode(docName);
            lbl.CssClass = "labelMedium";

            this.divNotEnabledContent.Controls.Add(lbl);

            this.divNotEnabledContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Lists a document checked out by another user. The section is built on first use, like
        /// the others.
        /// </summary>
        private void AddCheckedOutItem(string docName)
        {
            Label lbl;
            if (this.divCheckedOut == null)
            {
                this.divCheckedOut = new HtmlGenericControl("div");
                divCheckedOut.ID = "divCheckedOut";

                HtmlGenericControl ag = new HtmlGenericControl("div");
                ag.Attributes.Add("class", "actionHeader");
                ag.Controls.Add(makeHeader("checkedout", GetLocalResourceObject("SR_DocsCheckedOut").ToString()));

                this.divCheckedOut.Controls.Add(ag);

                this.divCheckedOutContent = new HtmlGenericControl("div");
                this.divCheckedOutContent.Attributes.Add("class", "contentContainer");
            }

            lbl = new Label();
            lbl.Text = HttpUtility.HtmlEncode(docName);
            lbl.CssClass = "labelMedium";

            this.divCheckedOutContent.Controls.Add(lbl);

            this.divCheckedOutContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Builds a full-width, one-row table: an empty 30% cell, the bold centered title in 40%,
        /// and a help button right-aligned in the last 30%.
        /// </summary>
        private Control makeHeader(string sId, string sTitle)
        {
            Table tbl = new Table();
            tbl.BorderWidth = 0;
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;
            tbl.Width = Unit.Percentage(100);

            TableRow tr = new TableRow();

            TableCell tc = new TableCell();
            tc.Width = Unit.Percentage(30);
            tr.Controls.Add(tc);

            tc = new TableCell();
            tc.Width = Unit.Percentage(40);
            tc.Style.Add("text-align", "center");
            tc.Style.Add("font-weight", "bold");
            tc.Style.Add("white-space", "nowrap");
            Label lbl = new Label();
            lbl.Text = sTitle;
            tc.Controls.Add(lbl);
            tr.Controls.Add(tc);

            tc = new TableCell();
            tc.Width = Unit.Percentage(30);
            tc.Style.Add("text-align", "right");
            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Style.Add("float", "right");
            WebImageButton btnHelp = new WebImageButton();
            span.Controls.Add(btnHelp);
            btnHelp.ToolTip = GetLocalResourceObject("SR_Help").ToString();
            // sId becomes the help button's ID, so each section passes a different value to keep
            // IDs unique.
            btnHelp.ID = sId;
            // Runs the client-side loadHelp function; the button does not post back.
            btnHelp.ClientSideEvents.Click = "loadHelp();";
            btnHelp.UseBrowserDefaults = false;
            btnHelp.Style.Add("display", "inline");
            btnHelp.RoundedCorners.RenderingType = ButtonRoundedCornersType.Font;
            btnHelp.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDefault").ToString();
            btnHelp.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDisabled").ToString();
            btnHelp.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpFocus").ToString();
            btnHelp.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpHover").ToString();
            btnHelp.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpPressed").ToString();
            btnHelp.Appearance.Style.Height = Unit.Pixel(27);
            btnHelp.Appearance.Style.Width = Unit.Pixel(74);
            tc.Controls.Add(span);

            tr.Controls.Add(tc);

            tbl.Controls.Add(tr);

            return tbl;
        }

        /// <summary>
        /// Saves the override for each selected document. The controls were rebuilt in Init with
        /// the same IDs, so their posted values are available here. docInfoList is reloaded from
        /// the query string and must list the documents in the same order as when the page was
        /// rendered.
        /// </summary>
        private void btnApply_Click(object sender, ButtonEventArgs e)
        {
            // Recursively find all controls that start with the checkbox prefix
            List<Control> collection = new List<Control>();
            GetControlsThatStartWith(chkboxDocumentPrefix, this.divDocumentContent, true, ref collection);
            int tempInt;
            // Every control with this prefix is a select CheckBox created by AddDocumentItem, so
            // the cast holds.
            foreach (CheckBox chkbox in collection)
            {
                if (chkbox.Checked)
                    if (int.TryParse(chkbox.ID.TrimStart(chkboxDocumentPrefix.ToCharArray()), out tempInt))
                    {
                        // TrimStart removes any leading characters that occur in the prefix, not
                        // the prefix as a string. It works because the index digits are not among
                        // those characters. Example: chkboxDocument_12 becomes 12, which rebuilds
                        // IDs such as periodMultiplierPrefix_12.
                        WebNumericEditor txtbox = (WebNumericEditor)this.divDocumentContent.FindControl(periodMultiplierPrefix + tempInt.ToString());
                        DropDownList ddlType = (DropDownList)this.divDocumentContent.FindControl(periodBasePrefix + tempInt.ToString());
                        CheckBox disableChk = (CheckBox)this.divDocumentContent.FindControl(chkboxDisablePrefix + tempInt.ToString());
                        CheckBox resetChk = (CheckBox)this.divDocumentContent.FindControl(chkboxResetPrefix + tempInt.ToString());

                        // The same index as at render time maps back to the document.
                        Guid docId = ((DocIdDocInfo)docInfoList[tempInt]).DocId;

                        // Create or get the existing record
                        DocumentRetentionPolicy docRetPolicy = new DocumentRetentionPolicy();
                        // A new record ignores the remove checkbox and falls through to the update
                        // below.
                        if (!docRetPolicy.LoadByPrimaryKey(docId))
                        {
                            docRetPolicy.AddNew();
                        }
                        else
                            // If the user wants to remove the retention policy, make the corresponding changes
                            if (resetChk.Checked)
                            {
                                // New version for removing override
                                docRetPolicy.UpToDocument.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.RetentionPolicyRemove, false);
                                // Removal adds a minor version to the document and saves it before
                                // deleting the override record. continue then skips the update and
                                // the add/update version.
                                docRetPolicy.UpToDocument.Save();

                                docRetPolicy.MarkAsDeleted();
                                docRetPolicy.Save();
                                continue;
                            }

                        // Make the updates
                        docRetPolicy.DocumentId = docId;
                        docRetPolicy.DomainUserName = currentUser.DomainUserName;
                        // A disabled override stores zero for base and multiplier, with the fixed
                        // disabled text as its description.
                        if (disableChk.Checked)
                        {
                            docRetPolicy.Disabled = true;
                            docRetPolicy.PeriodBase = 0;
                            docRetPolicy.PeriodMultiplier = 0;
                            docRetPolicy.PeriodDescription = DocumentRetentionPolicy.DisabledText;
                        }
                        else
                        {
                            docRetPolicy.Disabled = false;
                            // The dropdown key is mapped back to its numeric base; the description
                            // is built from the same key and the editor's integer.
                            docRetPolicy.PeriodBase = DocTypeRetentionPolicy.PeriodTypes[ddlType.SelectedValue];
                            docRetPolicy.PeriodMultiplier = txtbox.ValueInt;
                            docRetPolicy.PeriodDescription = DocTypeRetentionPolicy.GetPeriodDescription(ddlType.SelectedValue, txtbox.ValueInt);
                        }
                        // The policy is saved first. A minor version then records the change, with
                        // the description stored as XML key/value pairs, and the version and the
                        // document are saved.
                        docRetPolicy.Save();

                        // Add a new version and save
                        DocumentVersion tempVersion = docRetPolicy.UpToDocument.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.RetentionPolicyAddUpdate, false);
                        tempVersion.XmlKeyValuePairs = DocumentRetentionPolicy.DetailsToXml(docRetPolicy.PeriodDescription);
                        tempVersion.Save();
                        docRetPolicy.UpToDocument.Save();
                    }
            }

            // Gets the existing window named ContentCentral by opening an empty URL with that
            // name, then reloads its ccUpperFrame.
            string jsReloadResults = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
            // If the item is a version, also reload the version viewer
            if (docInfoList[0] is VersionsDocInfo)
            {
                // Only the first entry's type is checked, and the versions window is reloaded only
                // if a reference to it is returned.
                jsReloadResults += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
            }
            // Distinct keys keep both scripts; the reload script is registered before the close
            // script.
            ClientScript.RegisterStartupScript(GetType(), "reloadResults", jsReloadResults, true);
            string jsClose = "window.close();";
            ClientScript.RegisterStartupScript(GetType(), "close", jsClose, true);
        }

        /// <summary>
        /// Depth-first search: a child's descendants are collected before the child itself is
        /// tested, so nested matches come before their parent in the list.
        /// </summary>
        private void GetControlsThatStartWith(string StartsWith, Control Parent, bool Recursive, ref List<Control> ControlsFound)
        {
            // A null list is replaced with a new one, which reaches the caller because the list is
            // passed by ref.
            if (ControlsFound == null)
                ControlsFound = new List<Control>();

            foreach (Control child in Parent.Controls)
            {
                if (Recursive)
                    if ((child.HasControls()))
                        GetControlsThatStartWith(StartsWith, child, Recursive, ref ControlsFound);
                // Controls without an ID are skipped; the match is on the start of the ID.
                if (child != null)
                    if (child.ID != null)
                        if (child.ID.StartsWith(StartsWith))
                            ControlsFound.Add(child);
            }
        }
    }
}
