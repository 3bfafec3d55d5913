/*
 * Builds the dynamic parts of the work queue action page and keeps their state across postbacks.
 * It creates expiration input blocks with "never expires" and "short link only" checkboxes, a
 * titled header with a help button, and four paged grids: assignees, available users, available
 * groups and recipients. The first three grids are identified by a document type id string. The
 * bind methods sort their lists in place and bind them, and the available-user and available-group
 * grids can filter by name. The state methods copy checkbox choices from grid rows or from the
 * posted form into dictionaries stored in Session. The expiration state methods only see blocks
 * that AddExpirationBlock has already registered, so blocks must be built before those state reads
 * run on a postback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.Web.UI.EditorControls;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class WorkQueueAction : ActionsBasePage
    {
        #region PRIVATE METHODS

        /// <summary>
        /// Builds a div that holds an outer span for the whole expiration choice and, inside it, an
        /// inner span with the "expires in" label, the multiplier editor and the interval dropdown.
        /// Both spans are registered by id in ExpirationBlocksById and
        /// ExpirationIntAndMultBlocksById, and the checkbox ids are registered in the state
        /// collections. GetShortLinkOnlyState and GetNeverExpiresState later find them there by
        /// rebuilding each id from its prefix and idString.
        /// </summary>
        private void AddExpirationBlock(Control parent, string idString, int? expnMultiplier, WorkQueueIntervalType? expnInterval, bool padLeft, bool negativePadBottom)
        {
            HtmlGenericControl container = new HtmlGenericControl("div");
            // The style is built up by appending. For example, padLeft and negativePadBottom both
            // true yield "white-space:nowrap;clear:both;;padding-left:25px;margin-bottom:-16px".
            string containerStyle = "white-space:nowrap;clear:both;";
            if (padLeft)
            {
                containerStyle += ";padding-left:25px";
            }
            if (negativePadBottom)
            {
                containerStyle += ";margin-bottom:-16px";
            }
            container.Attributes.Add("style", containerStyle);

            //
            // block for userchoice form element input
            //
            HtmlGenericControl userChoiceBlock = new HtmlGenericControl("span");
            // The span id is prefix plus idString, so the client-side onclick scripts below and
            // the server-side state methods can rebuild the same id from idString alone.
            userChoiceBlock.ID = idSpanExpirationPrefix + idString;
            container.Controls.Add(userChoiceBlock);
            ExpirationBlocksById.Add(userChoiceBlock.ID, userChoiceBlock);

            //
            // block for interval and multiplier form element inputs
            //
            HtmlGenericControl expireBlock = new HtmlGenericControl("span");
            expireBlock.ID = idSpanExpIntAndMultPrefix+idString;
            userChoiceBlock.Controls.Add(expireBlock);
            ExpirationIntAndMultBlocksById.Add(expireBlock.ID, expireBlock);

            Label expirationLabel = new Label();
            expirationLabel.Text = GetLocalResourceObject("SR_ExpiresIn").ToString();
            expirationLabel.CssClass = "labelSmall";
            expirationLabel.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 0px");
            expireBlock.Controls.Add(expirationLabel);


            WebNumericEditor expirationMultiplier = new WebNumericEditor();
            expirationMultiplier.ID = idExpMultiplierPrefix + idString;
            expirationMultiplier.DataMode = NumericDataMode.Integer;
            // MaxLength 3 together with the 1 to 999 range keeps the multiplier a positive integer
            // of at most three digits.
            expirationMultiplier.MaxLength = 3;
            expirationMultiplier.MinValue = 1;
            expirationMultiplier.MaxValue = 999;
            // A stored expiration is recognised by a present interval, and then the stored
            // multiplier is shown. With no interval, the first request defaults to 7. On a
            // postback nothing is assigned here.
            if (expnInterval.HasValue)
            {
                expirationMultiplier.ValueInt = expnMultiplier.Value;
            }
            else if (!this.IsPostBack)
            {
                expirationMultiplier.ValueInt = 7;
            }
            expirationMultiplier.Width = Unit.Pixel(25);
            expirationMultiplier.Height = Unit.Pixel(22);
            expirationMultiplier.CssClass = "textBox";
            expirationMultiplier.Attributes.Add("style", "display:block;float:left;margin-right:5px");
            expireBlock.Controls.Add(expirationMultiplier);

            DropDownList intervalDropDownList = new DropDownList();
            intervalDropDownList.ID = idExpIntervalPrefix + idString;
            intervalDropDownList.CssClass = "dropDown";
            intervalDropDownList.Attributes.Add("style", "display:block;float:left");
            // Each interval enum value becomes an item whose value is the enum name, so
            // SelectedValue can be set from ToString below. The text is localized with the flag
            // set to true; the max-expiration label passes that flag only when its multiplier
            // exceeds 1.
            foreach (WorkQueueIntervalType wqit in Enum.GetValues(typeof(WorkQueueIntervalType)))
            {
                string displayString = "";
                wqit.TryToLocalizedString<WorkQueueIntervalType>(true, out displayString);
                intervalDropDownList.Items.Add(new ListItem(displayString, wqit.ToString()));
            }
            // The selection follows the same rule as the multiplier: stored interval first, then
            // Week on the first request. Together with the multiplier this gives a default of 7
            // weeks.
            if (expnInterval.HasValue)
            {
                intervalDropDownList.SelectedValue = expnInterval.Value.ToString();
            }
            else if (!this.IsPostBack)
            {
                intervalDropDownList.SelectedValue = WorkQueueIntervalType.Week.ToString();
            }
            expireBlock.Controls.Add(intervalDropDownList);

            //
            // CC can be configured such that the above input elements don't display and the expiration is fixed to
            // a value configured by the Administrator (in Setup | Workplace).
            // Otherwise, add the "never expires" checkbox.
            //
            WorkQueueSettings settings = new WorkQueueSettings();
            if(settings.LimitExpiration)
            {
                Label maxExpirationLabel = new Label();
                maxExpirationLabel.CssClass = "labelSmall";
                maxExpirationLabel.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 10px");
                // The two format arguments are the multiplier text and the localized interval. For
                // example, a multiplier of 3 with a monthly interval fills the placeholders with
                // "3" and the interval name localized with the flag true, because 3 > 1.
                maxExpirationLabel.Text = string.Format(
                    GetLocalResourceObject("SR_MaxExpiration").ToString(),
                    settings.MaxExpirationMultiplier.ToString(),
                    settings.MaxExpirationInterval.ToLocalizedString<WorkQueueIntervalType>(settings.MaxExpirationMultiplier>1)
                    );
                expireBlock.Controls.Add(maxExpirationLabel);
            }
            else
            {
                Label maxExpirationLabel = new Label();
                maxExpirationLabel.CssClass = "labelSmall";
                maxExpirationLabel.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 10px");
                maxExpirationLabel.Text = "<em>-or-</em>";
                expireBlock.Controls.Add(maxExpirationLabel);


                CheckBox neverExpiresCheckbox = new CheckBox();
                neverExpiresCheckbox.ID = idCheckBoxNeverExpiresPrefix + idString;
                neverExpiresCheckbox.Attributes.Add("style", "display:block;float:left;vertical-align:middle");

                // Clicking toggles only the inner span in the browser, with no postback. The
                // matching server-side visibility is restored by GetNeverExpiresState on the next
                // postback.
                neverExpiresCheckbox.Attributes.Add("onclick",
                    "if (this.checked) { "
                    + "document.getElementById('" + idSpanExpIntAndMultPrefix + idString + "').style.display = 'none'; "
                    + "}"
                    + "else { "
                    + "document.getElementById('" + idSpanExpIntAndMultPrefix + idString + "').style.display = 'block' "
                    + "}"
                );
                // With no stored interval the expiration counts as "never expires": the box starts
                // checked and the inner span is hidden. Unchecking it reveals the 7-week defaults
                // set above on a first request.
                if (!expnInterval.HasValue)
                {
                    neverExpiresCheckbox.Checked = true;
                    expireBlock.Attributes.Add("style", "display:none");
                }
                // Only the key is registered here, with a false placeholder, and only once per id.
                // GetNeverExpiresState loops over these keys to decide which form fields to read,
                // so a checkbox whose key is missing here is never read back.
                if (!NeverExpiresStateCollection.ContainsKey(idCheckBoxNeverExpiresPrefix + idString))
                {
                    NeverExpiresStateCollection.Add(idCheckBoxNeverExpiresPrefix + idString, false);
                }

                userChoiceBlock.Controls.Add(neverExpiresCheckbox);

                Label neverExpiresLabel = new Label();
                neverExpiresLabel.CssClass = "labelSmall";
                neverExpiresLabel.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 10px 0px 0px");
                neverExpiresLabel.Text = GetLocalResourceObject("SR_NeverExpires").ToString();
                userChoiceBlock.Controls.Add(neverExpiresLabel);
            }
            //
            // If we support short link only, add the "short link only" checkbox
            //
            if (hasAtLeastOneShortLinkSharePermission)
            {
                CheckBox shortLinkOnlyCheckbox = new CheckBox();
                shortLinkOnlyCheckbox.ID = idCheckBoxShortLinkOnlyPrefix + idString;
                shortLinkOnlyCheckbox.Attributes.Add("style", "display:block;float:left;vertical-align:middle");
                shortLinkOnlyCheckbox.Attributes.Add("onclick",
                    "if (this.checked)"
                    + "{"
                    + "document.getElementById('" + idSpanExpirationPrefix + idString + "').style.display = 'none';"
                    + "}"
                    + "else"
                    + "{"
                    + "document.getElementById('" + idSpanExpirationPrefix + idString + "').style.display = 'block'"
                    + "}");
                container.Controls.Add(shortLinkOnlyCheckbox);
                // This follows the same register-once pattern as the never-expires key.
                // GetShortLinkOnlyState iterates these keys to read the posted values.
                if (!ShortLinkOnlyStateCollection.ContainsKey(idCheckBoxShortLinkOnlyPrefix + idString))
                {
                    ShortLinkOnlyStateCollection.Add(idCheckBoxShortLinkOnlyPrefix + idString, false);
                }

                Label shortLinkOnlyLabel = new Label();
                shortLinkOnlyLabel.CssClass = "labelSmall";
                shortLinkOnlyLabel.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 10px 0px 0px");
                shortLinkOnlyLabel.Text = GetLocalResourceObject("SR_ShareShortLinkOnly").ToString();
                container.Controls.Add(shortLinkOnlyLabel);
            }

            // The container is attached to the parent only after all of its children are in place.
            parent.Controls.Add(container);
        }
        /// <summary>
        /// An empty or null name adds nothing. Otherwise the name is appended to source as a small
        /// label, indented 25px, inside an inline-block span.
        /// </summary>
        private void makeAssigneeLabel(Control source, string assigneeName)
        {
            if (string.IsNullOrEmpty(assigneeName))
            {
                return;
            }

            HtmlGenericControl userInfoBlock = new HtmlGenericControl("span");
            userInfoBlock.Attributes.Add("style", "margin-bottom:3px;display:inline-block");

            Label lblName = new Label();
            lblName.Text = assigneeName;
            lblName.CssClass = "labelSmall";
            lblName.Attributes.Add("style", "font-size:x-small;padding-left:25px;margin-bottom:0px");
            userInfoBlock.Controls.Add(lblName);

            source.Controls.Add(userInfoBlock);

        }
        /// <summary>
        /// Returns a full-width, borderless table with one row of three cells (30%, 40% and 30%):
        /// an empty spacer, the bold centered title, and a right-floated help button. The button
        /// takes sId as its ID, and its client-side click calls loadHelp with helpFile placed
        /// inside single quotes.
        /// </summary>
        private Control makeHeader(string sId, string helpFile, string sTitle)
        {
            Table Table = new Table();
            Table.BorderWidth = 0; Table.CellPadding = 0; Table.CellSpacing = 0; Table.Width = Unit.Percentage(100);
            TableRow TableRow = new TableRow();
            TableCell TableCell = new TableCell();
            TableCell.Width = Unit.Percentage(30);
            TableRow.Controls.Add(TableCell);
            TableCell = new TableCell();
            TableCell.Width = Unit.Percentage(40);
            TableCell.Style.Add("text-align", "center"); TableCell.Style.Add("font-weight", "bold"); TableCell.Style.Add("white-space", "nowrap");
            Label lblTitle = new Label();
            lblTitle.Text = sTitle;
            TableCell.Controls.Add(lblTitle as Control);
            TableRow.Controls.Add(TableCell);
            TableCell = new TableCell();
            TableCell.Width = Unit.Percentage(30);
            TableCell.Style.Add("text-align", "right");

            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Style.Add("float", "right");
            Infragistics.WebUI.WebDataInput.WebImageButton btnHeaderHelp = new Infragistics.WebUI.WebDataInput.WebImageButton();
            span.Controls.Add(btnHeaderHelp);
            btnHeaderHelp.ToolTip = GetLocalResourceObject("SR_Help").ToString();
            btnHeaderHelp.ID = sId;
            btnHeaderHelp.ClientSideEvents.Click = "loadHelp('" + helpFile + "');";
            btnHeaderHelp.UseBrowserDefaults = false;
            btnHeaderHelp.Style.Add("display", "inline");
            btnHeaderHelp.RoundedCorners.RenderingType = Infragistics.WebUI.WebDataInput.ButtonRoundedCornersType.Image;
            btnHeaderHelp.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDefault").ToString();
            btnHeaderHelp.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDisabled").ToString();
            btnHeaderHelp.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpFocus").ToString();
            btnHeaderHelp.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpHover").ToString();
            btnHeaderHelp.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpPressed").ToString();
            btnHeaderHelp.Appearance.Style.Height = Unit.Pixel(27); btnHeaderHelp.Appearance.Style.Width = Unit.Pixel(74);

            TableCell.Controls.Add(span);
            TableRow.Controls.Add(TableCell);
            Table.Controls.Add(TableRow);
            return Table as Control;
       }
        /// <summary>
        /// Builds the grid of current assignees for one document type. Its ID ends with
        /// docTypeIdString, and gvAssignees_RowCommand parses that suffix back into a Guid, so
        /// docTypeIdString must be a Guid string. The columns are a remove button, Name,
        /// Description and Type, and rows are keyed by Id.
        /// </summary>
        private void CreateAssigneesGrid(GridViewWithPageInfo gv, string docTypeIdString)
        {
            // Registering the grid lets it take part in control state, so its paging is kept
            // across postbacks.
            RegisterRequiresControlState(gv);

            gv.ID = idGridViewAssigneesPrefix + docTypeIdString;
            gv.AllowPaging = true;
            gv.PageSize = 5;
            gv.EmptyDataText = GetLocalResourceObject("SR_AddUsersOrGroups").ToString();
            gv.ItemDescriptionPlural = GetLocalResourceObject("SR_Assignees").ToString();
            gv.PageIndexChanging += gvAssignees_PageIndexChanging;
            gv.RowCommand += gvAssignees_RowCommand;
            GridViewRemoveButtonTemplate removeButtonTemplate = new GridViewRemoveButtonTemplate(GetLocalResourceObject("SR_RemoveAssignee").ToString(), GetLocalResourceObject("SR_RemoveAssignee").ToString());
            TemplateField tfldRemove = new TemplateField();
            tfldRemove.ItemTemplate = removeButtonTemplate;
            gv.Columns.Add(tfldRemove);
            BoundField bfldName = new BoundField();
            bfldName.HeaderText = GetLocalResourceObject("SR_Name").ToString();
            bfldName.DataField = "Name";
            bfldName.ItemStyle.Font.Bold = true;
            gv.Columns.Add(bfldName);
            bfldName = new BoundField();
            bfldName.HeaderText = GetLocalResourceObject("SR_Description").ToString();
            bfldName.DataField = "Description";
            gv.Columns.Add(bfldName);
            bfldName = new BoundField();
            bfldName.HeaderText = GetLocalResourceObject("SR_Type").ToString();
            bfldName.DataField = "Type";
            gv.Columns.Add(bfldName);

            gv.DataKeyNames = new string[] { "Id" };

            // On the first request an empty list is bound so the empty-data text ("add users or
            // groups") appears. On postbacks binding is left to the callers.
            if (!this.IsPostBack)
            {
                BindAssigneesGrid(gv, new List<Assignee>());
            }
        }
        /// <summary>
        /// Builds the paged grid of users that can be picked as assignees, eight per page, with a
        /// selection checkbox column plus Name and Description. Rows are keyed by Id, which
        /// UpdateUserState parses as a Guid. Unlike the assignees grid, nothing is bound here;
        /// BindUsersAvailableGrid does that.
        /// </summary>
        private void CreateUsersAvailableGrid(GridViewWithPageInfo gv, string docTypeIdString)
        {
            RegisterRequiresControlState(gv);

            gv.ID = idGridViewUsersAvailablePrefix + docTypeIdString;
            gv.AllowPaging = true;
            gv.PageSize = 8;
            gv.EmptyDataText = GetLocalResourceObject("SR_GridEmpty").ToString();
            gv.ItemDescriptionPlural = GetLocalResourceObject("SR_Users").ToString();
            gv.PageIndexChanging += gvUsersAvailable_PageIndexChanging;
            gv.RowDataBound += gvUsersAvailable_RowDataBound;
            GridViewSelectCheckboxTemplate selectCheckboxTemplate = new GridViewSelectCheckboxTemplate();
            TemplateField tfldSelect = new TemplateField();
            tfldSelect.ItemTemplate = selectCheckboxTemplate;
            gv.Columns.Add(tfldSelect);
            BoundField bfldName = new BoundField();
            bfldName.HeaderText = GetLocalResourceObject("SR_Username").ToString();
            bfldName.DataField = "Name";
            bfldName.ItemStyle.Font.Bold = true;
            gv.Columns.Add(bfldName);
            bfldName = new BoundField();
            bfldName.HeaderText = GetLocalResourceObject("SR_Description").ToString();
            bfldName.DataField = "Description";
            gv.Columns.Add(bfldName);
            gv.DataKeyNames = new string[] { "Id" };
        }
        /// <summary>
        /// This is the group counterpart of the users grid: same layout, its own ID prefix, texts
        /// and event handlers. UpdateGroupState reads its checkboxes.
        /// </summary>
        private void CreateGroupsAvailableGrid(GridViewWithPageInfo gv, string docTypeIdString)
        {
            RegisterRequiresControlState(gv);

            gv.ID = idGridViewGroupsAvailablePrefix + docTypeIdString;
            gv.AllowPaging = true;
            gv.PageSize = 8;
            gv.EmptyDataText = GetLocalResourceObject("SR_NoAvailableGroups").ToString();
            gv.ItemDescriptionPlural = GetLocalResourceObject("SR_Groups").ToString();
            gv.PageIndexChanging += gvGroupsAvailable_PageIndexChanging;
            gv.RowDataBound += gvGroupsAvailable_RowDataBound;
            GridViewSelectCheckboxTemplate selectCheckboxTemplate = new GridViewSelectCheckboxTemplate();
            TemplateField tfldSelect = new TemplateField();
            tfldSelect.ItemTemplate = selectCheckboxTemplate;
            gv.Columns.Add(tfldSelect);
            BoundField bfldName = new BoundField();
            bfldName.HeaderText = GetLocalResourceObject("SR_Group").ToString();
            bfldName.DataField = "Name";
            bfldName.ItemStyle.Font.Bold = true;
            gv.Columns.Add(bfldName);
            bfldName = new BoundField();
            bfldName.HeaderText = GetLocalResourceObject("SR_Description").ToString();
            bfldName.DataField = "Description";
            gv.Columns.Add(bfldName);
            gv.DataKeyNames = new string[] { "Id" };
        }
        /// <summary>
        /// Unlike the per-document-type grids, the recipients grid has one fixed ID. Its rows are
        /// keyed by EmailAddress instead of a Guid, and it shows each address with its
        /// ExistingUserId.
        /// </summary>
        private void CreateRecipientsGrid(GridViewWithPageInfo gv)
        {
            RegisterRequiresControlState(gv);

            gv.ID = idGridViewRecipients;
            gv.AllowPaging = true;
            gv.PageSize = 5;
            gv.EmptyDataText = GetLocalResourceObject("SR_AddOneOrMoreRecipients").ToString();
            gv.ItemDescriptionPlural = GetLocalResourceObject("SR_Recipients").ToString();
            gv.PageIndexChanging += gvRecipients_PageIndexChanging;
            gv.RowCommand += gvRecipients_RowCommand;
            gv.RowDataBound += gvRecipients_RowDataBound;
            GridViewRemoveButtonTemplate removeButtonTemplate = new GridViewRemoveButtonTemplate(GetLocalResourceObject("SR_RemoveRecipient").ToString(), GetLocalResourceObject("SR_RemoveRecipient").ToString());
            TemplateField tfldRemove = new TemplateField();
            tfldRemove.ItemTemplate = removeButtonTemplate;
            gv.Columns.Add(tfldRemove);
            BoundField bfldEmail = new BoundField();
            bfldEmail.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
            bfldEmail.DataField = "EmailAddress";
            bfldEmail.ItemStyle.Font.Bold = true;
            gv.Columns.Add(bfldEmail);
            bfldEmail = new BoundField();
            bfldEmail.HeaderText = GetLocalResourceObject("SR_ExistingUser").ToString();
            bfldEmail.DataField = "ExistingUserId";
            gv.Columns.Add(bfldEmail);

            gv.DataKeyNames = new string[] { "EmailAddress" };

            if (!this.IsPostBack)
            {
                BindRecipientsGrid(gv, new List<WorkQueueDocument.Recipient>());
            }
        }
        /// <summary>
        /// Sort works on the caller's list itself, so the list held in AssigneeCollection stays
        /// sorted after each bind. The count is passed to DataBind, and the border is shown only
        /// when there are rows.
        /// </summary>
        private void BindAssigneesGrid(GridViewWithPageInfo gv, List<Assignee> Assignees)
        {
            Assignees.Sort();
            gv.DataSource = Assignees;
            gv.DataBind(Assignees.Count);
            if (Assignees.Count > 0) gv.Attributes.Add("style", "border-width:1px");
            else gv.Attributes.Add("style", "border-width:0px");
        }
        /// <summary>
        /// Recipients are handled the same way: sorted in place, bound with their count, and
        /// bordered only when the list is non-empty.
        /// </summary>
        private void BindRecipientsGrid(GridViewWithPageInfo gv, List<WorkQueueDocument.Recipient> Recipients)
        {
            Recipients.Sort();
            gv.DataSource = Recipients;
            gv.DataBind(Recipients.Count);
            if (Recipients.Count > 0) gv.Attributes.Add("style", "border-width:1px");
            else gv.Attributes.Add("style", "border-width:0px");
        }
        /// <summary>
        /// Uses the list stored for docTypeId, or a temporary empty list that is not stored. The
        /// stored list is sorted in place. A filter matches case-insensitively by substring, so
        /// "ann" matches "Joanne". DataBind receives the count of the unfiltered list, and the
        /// border is cleared only when that full list is empty.
        /// </summary>
        private void BindUsersAvailableGrid(GridViewWithPageInfo gv, Guid docTypeId, string filterText)
        {
            List<Assignee> usersAvailable;
            if (UsersAvailableCollection.ContainsKey(docTypeId))
            {
                usersAvailable = UsersAvailableCollection[docTypeId];
            }
            else
            {
                usersAvailable = new List<Assignee>();
            }
            usersAvailable.Sort();

            if (!string.IsNullOrEmpty(filterText))
            {
                gv.DataSource = usersAvailable.Where(ua => ua.Name.ToLowerInvariant().Contains(filterText.ToLowerInvariant())).ToList();
            }
            else
            {
                gv.DataSource = usersAvailable;
            }
            gv.DataBind(usersAvailable.Count());
            if (usersAvailable.Count() == 0) gv.Attributes.Add("style", "border-width:0px");
        }
        /// <summary>
        /// This mirrors BindUsersAvailableGrid for groups, using GroupsAvailableCollection and the
        /// same case-insensitive substring filter.
        /// </summary>
        private void BindGroupsAvailableGrid(GridViewWithPageInfo gv, Guid docTypeId, string filterText)
        {
            List<Assignee> groupsAvailable;
            if (GroupsAvailableCollection.ContainsKey(docTypeId))
            {
                groupsAvailable = GroupsAvailableCollection[docTypeId];
            }
            else
            {
                groupsAvailable = new List<Assignee>();
            }
            groupsAvailable.Sort();

            if (!string.IsNullOrEmpty(filterText))
            {
                gv.DataSource = groupsAvailable.Where(ga => ga.Name.ToLowerInvariant().Contains(filterText.ToLowerInvariant())).ToList();
            }
            else
            {
                gv.DataSource = groupsAvailable;
            }
            gv.DataBind(groupsAvailable.Count());
            if (groupsAvailable.Count() == 0) gv.Attributes.Add("style", "border-width:0px");
        }

        /// <summary>
        /// Records the checkbox of each user row on the grid's current page into a
        /// per-document-type dictionary keyed by user Guid, creating that dictionary on first use.
        /// Entries for users on other pages are kept as they are, so choices made on earlier pages
        /// survive paging. The whole collection is then written to Session, replacing any earlier
        /// value under that key.
        /// </summary>
        protected void UpdateUserState(GridViewWithPageInfo gvUsersAvailable, Guid docTypeId)
        {
            if (!UserStateCollection.ContainsKey(docTypeId))
            {
                UserStateCollection.Add(docTypeId, new Dictionary<Guid, bool>());
            }
            foreach (GridViewRow row in gvUsersAvailable.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    // The row's RowIndex is used to index DataKeys, which holds the keys for the
                    // rows shown on the current page. The key text must parse as a Guid.
                    Guid userId = new Guid(gvUsersAvailable.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox cb = row.FindControl(idCheckboxAddAssignee) as CheckBox;
                    if (cb != null)
                    {
                        if (!UserStateCollection[docTypeId].ContainsKey(userId))
                        {
                            UserStateCollection[docTypeId].Add(userId, cb.Checked);
                        }
                        else
                        {
                            UserStateCollection[docTypeId][userId] = cb.Checked;
                        }
                    }
                }
            }
            Session.Add(Session_UserStateCollection, UserStateCollection);
        }
        /// <summary>
        /// This is the group counterpart of UpdateUserState, saved to Session under its own key.
        /// </summary>
        protected void UpdateGroupState(GridViewWithPageInfo gvGroupsAvailable, Guid docTypeId)
        {
            if (!GroupStateCollection.ContainsKey(docTypeId))
            {
                GroupStateCollection.Add(docTypeId, new Dictionary<Guid, bool>());
            }
            foreach (GridViewRow row in gvGroupsAvailable.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    Guid groupId = new Guid(gvGroupsAvailable.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox cb = row.FindControl(idCheckboxAddAssignee) as CheckBox;
                    if (cb != null)
                    {
                        if (!GroupStateCollection[docTypeId].ContainsKey(groupId))
                        {
                            GroupStateCollection[docTypeId].Add(groupId, cb.Checked);
                        }
                        else
                        {
                            GroupStateCollection[docTypeId][groupId] = cb.Checked;
                        }
                    }
                }
            }
            Session.Add(Session_GroupStateCollection, GroupStateCollection);
        }

        /// <summary>
        /// Builds a new dictionary from the keys registered in ShortLinkOnlyStateCollection; the
        /// collection being iterated is left unchanged. A checkbox counts as checked only when the
        /// form posts "on" under its key, and a missing field means unchecked. The prefix is then
        /// stripped to recover idString, and the matching outer span gets display:none or
        /// display:block. For example, a key of prefix plus "X" posted as "on" hides the span
        /// idSpanExpirationPrefix + "X". The result goes to Session.
        /// </summary>
        protected void GetShortLinkOnlyState()
        {
            Dictionary<string,bool> shortLinkOnlyStateCollection = new Dictionary<string, bool>();

            foreach (KeyValuePair<string, bool> keyPair in ShortLinkOnlyStateCollection)
            {
                if (this.Request.Form[keyPair.Key] != null && this.Request.Form[keyPair.Key] == "on")
                {
                    shortLinkOnlyStateCollection[keyPair.Key] = true;
                }
                else
                {
                    shortLinkOnlyStateCollection[keyPair.Key] = false;
                }
                string id = keyPair.Key.Substring(idCheckBoxShortLinkOnlyPrefix.Length);
                if (ExpirationBlocksById.ContainsKey(idSpanExpirationPrefix+id))
                {
                    if (shortLinkOnlyStateCollection[keyPair.Key])
                    {
                        ExpirationBlocksById[idSpanExpirationPrefix+id].Attributes.Add("style", "display:none");
                    }
                    else
                    {
                        ExpirationBlocksById[idSpanExpirationPrefix+id].Attributes.Add("style", "display:block");
                    }
                }
            }
            Session.Add(Session_ShortLinkOnlyStateCollection, shortLinkOnlyStateCollection);
        }
        /// <summary>
        /// Works the same way as GetShortLinkOnlyState, but for the never-expires keys, and it
        /// toggles the inner multiplier-and-interval span instead of the outer one.
        /// </summary>
        protected void GetNeverExpiresState()
        {
            Dictionary<string,bool> neverExpiresStateCollection = new Dictionary<string, bool>();

            foreach (KeyValuePair<string, bool> keyPair in NeverExpiresStateCollection)
            {
                if (this.Request.Form[keyPair.Key] != null && this.Request.Form[keyPair.Key] == "on")
                {
                    neverExpiresStateCollection[keyPair.Key] = true;
                }
                else
                {
                    neverExpiresStateCollection[keyPair.Key] = false;
                }
                string id = keyPair.Key.Substring(idCheckBoxNeverExpiresPrefix.Length);
                if (ExpirationIntAndMultBlocksById.ContainsKey(idSpanExpIntAndMultPrefix+id))
                {
                    if (neverExpiresStateCollection[keyPair.Key])
                    {
                        ExpirationIntAndMultBlocksById[idSpanExpIntAndMultPrefix+id].Attributes.Add("style", "display:none");
                    }
                    else
                    {
                        ExpirationIntAndMultBlocksById[idSpanExpIntAndMultPrefix+id].Attributes.Add("style", "display:block");
                    }
                }
            }
            Session.Add(Session_NeverExpiresStateCollection, neverExpiresStateCollection);
        }

        /// <summary>
        /// Both expiration states are read first so the expiration blocks keep what the user chose
        /// in the browser on this postback, whichever command fired. Only "Remove" has further
        /// effect.
        /// </summary>
        protected void gvAssignees_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            GetShortLinkOnlyState();
            GetNeverExpiresState();

            switch (e.CommandName)
            {
                case "Remove":
                    // The command argument is treated as an index into DataKeys, which covers only
                    // the rows on the grid's current page.
                    int rowIndex = Convert.ToInt32(e.CommandArgument);
                    GridViewWithPageInfo gvAssignees = sender as GridViewWithPageInfo;
                    // The document type comes from the grid's own ID, by stripping the assignees
                    // prefix that CreateAssigneesGrid put in front of it.
                    Guid docTypeId = new Guid(gvAssignees.ID.Substring(idGridViewAssigneesPrefix.Length));
                    if (gvAssignees != null)
                    {
                        Guid id;
                        try
                        {
                            id = new Guid(gvAssignees.DataKeys[rowIndex].Value.ToString());
                        }
                        catch (Exception ex)
                        {
                            // If the key cannot be read or parsed, Guid.Empty is used, and the
                            // lookup below runs with it instead of throwing.
                            id = Guid.Empty;
                        }

                        Assignee matchResult = AssigneeCollection[docTypeId].Find(FindByIdPredicate(id));
                        if (matchResult != null)
                        {
                            // A new Assignee with the same id, type, name and description goes
                            // back to the available users or available groups list, chosen by its
                            // type. An assignee of any other type is only removed.
                            Assignee newAssignee = new Assignee(matchResult.Id, matchResult.Type, matchResult.Name, matchResult.Description);
                            if (matchResult.Type == WorkQueueDocument.MemberType.User)
                            {
                                UsersAvailableCollection[docTypeId].Add(newAssignee);
                            }
                            else if (matchResult.Type == WorkQueueDocument.MemberType.Group)
                            {
                                GroupsAvailableCollection[docTypeId].Add(newAssignee);
                            }
                            AssigneeCollection[docTypeId].Remove(matchResult);
                        }
                        // The updated assignee collection is saved to ViewState and the grid is
                        // rebound, which also re-sorts that document type's list.
                        ViewState[VS_AssigneeCollection] = AssigneeCollection;
                        BindAssigneesGrid(gvAssignees, AssigneeCollection[docTypeId]);
                    }
                    break;
            }
        }

        #endregion
    }
}
