/*
 * Handles the postback events of the work-queue action page's pop-up panels: adding groups as
 * assignees, adding email recipients, removing documents from the queue and changing their
 * expiration, along with helpers these handlers share. Each per-item button and panel has an ID
 * made of a fixed prefix plus the item's Guid in "N" format. A handler strips the prefix from the
 * sender's ID to get the Guid back, then finds its sibling controls by the same suffix. Opening a
 * panel saves the scroll position in Session and switches mvMain to another view; apply and cancel
 * rebind the main grids, return to view 0 and restore that position. The remove and expiration
 * handlers act on checked rows whose checkbox IDs end in an index into docInfoList, then register
 * scripts that reload the opener's upper frame and close this window.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using System.Collections.Generic;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.WebUI.Controls;
using EntitySpaces.Interfaces;
using Infragistics.Web.UI.EditorControls;
using Dravobex.ContentCentral.SearchEngine;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class WorkQueueAction : ActionsBasePage
    {
        #region Actions
        /// <summary>
        /// Cancels the add-user panel without touching AssigneeCollection, so the assignee grid is
        /// rebound to whatever was already stored for this item.
        /// </summary>
        private void btnAddUserCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            WebImageButton btn = sender as WebImageButton;
            // The sender's ID is the cancel prefix followed by the item Guid as 32 hex digits with
            // no hyphens; Substring drops the prefix and the Guid constructor parses that "N"
            // form.
            Guid itemId = new Guid(btn.ID.Substring(idButtonAddUserCancelPrefix.Length));

            HtmlGenericControl divAddUser = divAddUserContent.FindControl(idDivAddUserPrefix + itemId.ToString("N")) as HtmlGenericControl;
            GridViewWithPageInfo gvAssignees = divAssignmentMainContent.FindControl(idGridViewAssigneesPrefix + itemId.ToString("N")) as GridViewWithPageInfo;

            // Indexes AssigneeCollection directly, so an entry for this item is expected to exist
            // already.
            BindAssigneesGrid(gvAssignees, AssigneeCollection[itemId]);

            divAddUser.Visible = false;
            mvMain.ActiveViewIndex = 0;

            // Restores the scroll offset that the opening handler stored, so the main view comes
            // back at the same position.
            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Callers pass null as the filter when they open the panel or clear the filter box, and
        /// the typed text when the user filters.
        /// </summary>
        private void RefreshGroupsAvailableGrid(GridViewWithPageInfo gvGroupsAvailable, Guid docTypeId, string filterText)
        {
            gvGroupsAvailable.PageIndex = 0;                  // Always reset paging in a fresh refresh
            BindGroupsAvailableGrid(gvGroupsAvailable, docTypeId, filterText);
        }
        #endregion

        #region Actions
        /// <summary>
        /// Opens the add-group panel for one item with a clean slate: first page, empty filter and
        /// no boxes checked.
        /// </summary>
        private void btnAddGroup_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Called before any controls are touched, as the recipient panel handler also does.
            GetNeverExpiresState();
            WebImageButton btn = sender as WebImageButton;
            Guid itemId = new Guid(btn.ID.Substring(idButtonAddGroupPrefix.Length));
            // The same "N" suffix is appended to every prefix below, so the panel, grid and filter
            // box found here all belong to this one item.
            string guidString = itemId.ToString("N");
            HtmlGenericControl divAddGroup = divAddGroupContent.FindControl(idDivAddGroupPrefix + guidString) as HtmlGenericControl;
            GridViewWithPageInfo gvGroupsAvailable = divAddGroup.FindControl(idGridViewGroupsAvailablePrefix + guidString) as GridViewWithPageInfo;
            TextBox tbGroupFilter = divAddGroup.FindControl(idTextBoxGroupFilterPrefix + guidString) as TextBox;

            // Passing null rebinds without a filter, which matches the filter box being emptied
            // just below.
            RefreshGroupsAvailableGrid(gvGroupsAvailable, itemId, null);

            if (tbGroupFilter != null)
            {
                tbGroupFilter.Text = "";
            }

            // Clear all checkboxes before showing window
            List<System.Web.UI.Control> ControlList = new List<System.Web.UI.Control>();
            // Searches the grid recursively because the checkboxes sit inside grid rows, not
            // directly under the grid.
            GetControlsThatStartWith(idCheckboxAddAssignee, gvGroupsAvailable, true, ref ControlList);
            foreach (Control ctrl in ControlList)
            {
                (ctrl as CheckBox).Checked = false;
            }

            divAddGroup.Visible = true;

            // Switches the page to view 2, the view used for the add-group panel.
            mvMain.ActiveViewIndex = 2;
            // Session.Add replaces any earlier value under the same key, so only the scroll
            // position from the latest opening is kept.
            Session.Add(Session_ScrollY, scrollY.Value);
        }
        /// <summary>
        /// Applies the typed filter text to the available-groups grid of the item encoded in the
        /// button ID.
        /// </summary>
        private void btnFilterGroup_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            WebImageButton btn = sender as WebImageButton;
            Guid itemId = new Guid(btn.ID.Substring(idButtonGroupFilterPrefix.Length));
            string guidString = itemId.ToString("N");
            HtmlGenericControl divAddGroup = divAddGroupContent.FindControl(idDivAddGroupPrefix + guidString) as HtmlGenericControl;

            GridViewWithPageInfo gvGroupsAvailable = divAddGroup.FindControl(idGridViewGroupsAvailablePrefix + guidString) as GridViewWithPageInfo;
            TextBox tbGroupFilter = divAddGroup.FindControl(idTextBoxGroupFilterPrefix + guidString) as TextBox;

            // Runs while the grid still shows the rows the user has just seen, before the rebind
            // below replaces them.
            UpdateGroupState(gvGroupsAvailable, itemId);

            // Filtering also resets the grid to page 0 through RefreshGroupsAvailableGrid.
            RefreshGroupsAvailableGrid(gvGroupsAvailable, itemId, tbGroupFilter.Text);
        }
        /// <summary>
        /// Clears the filter and shows the whole unfiltered list again, starting from page 0.
        /// </summary>
        private void btnClearGroup_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            WebImageButton btn = sender as WebImageButton;
            Guid itemId = new Guid(btn.ID.Substring(idButtonGroupClearPrefix.Length));
            string guidString = itemId.ToString("N");
            HtmlGenericControl divAddGroup = divAddGroupContent.FindControl(idDivAddGroupPrefix + guidString) as HtmlGenericControl;

            GridViewWithPageInfo gvGroupsAvailable = divAddGroup.FindControl(idGridViewGroupsAvailablePrefix + guidString) as GridViewWithPageInfo;
            TextBox tbGroupFilter = divAddGroup.FindControl(idTextBoxGroupFilterPrefix + guidString) as TextBox;

            // Called before the filter box is emptied and the grid rebound, in the same order as
            // the filter handler.
            UpdateGroupState(gvGroupsAvailable, itemId);

            if (tbGroupFilter != null)
            {
                tbGroupFilter.Text = "";
            }

            RefreshGroupsAvailableGrid(gvGroupsAvailable, itemId, null);
        }
        /// <summary>
        /// Moves every group marked as checked in GroupStateCollection for this item from the
        /// available list into the assignee list, then closes the panel.
        /// </summary>
        private void btnAddGroupApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            WebImageButton btn = sender as WebImageButton;
            Guid itemId = new Guid(btn.ID.Substring(idButtonAddGroupApplyPrefix.Length));

            HtmlGenericControl divAddGroup = divAddGroupContent.FindControl(idDivAddGroupPrefix + itemId.ToString("N")) as HtmlGenericControl;
            GridViewWithPageInfo gvGroupsAvailable = divAddGroup.FindControl(idGridViewGroupsAvailablePrefix + itemId.ToString("N")) as GridViewWithPageInfo;
            GridViewWithPageInfo gvAssignees = divAssignmentMainContent.FindControl(idGridViewAssigneesPrefix + itemId.ToString("N")) as GridViewWithPageInfo;

            // Runs before GroupStateCollection[itemId] is read in the loop below.
            UpdateGroupState(gvGroupsAvailable, itemId);

            // Makes sure this item has an assignee list before anything is added to it.
            if (!AssigneeCollection.ContainsKey(itemId)) AssigneeCollection.Add(itemId, new List<Assignee>());

            // Each entry maps a group Id to its checked flag; only groups flagged true and still
            // in the available list are moved.
            foreach (KeyValuePair<Guid, bool> section in GroupStateCollection[itemId])
            {
                // List.Find gives back the first Assignee with this Id, or null when the group has
                // already left the available list.
                Assignee assignee = GroupsAvailableCollection[itemId].Find(FindByIdPredicate(section.Key));
                if (section.Value && assignee != null)
                {
                    // Builds a new Assignee from the available one's values, so the object stored
                    // in the assignee list is not the one being removed from the available list.
                    Assignee newAssignee = new Assignee(assignee.Id, assignee.Type, assignee.Name, assignee.Description);
                    if (!AssigneeCollection[itemId].Contains(newAssignee))
                    {
                        AssigneeCollection[itemId].Add(newAssignee);
                    }
                    // Takes the group out of the available list so it can't be offered again for
                    // this item; the loop walks GroupStateCollection, so removing here does not
                    // disturb it.
                    GroupsAvailableCollection[itemId].Remove(assignee);
                }
            }

            // Both dictionaries are written back to ViewState so they are there on the next
            // postback; Assignee is marked Serializable for this.
            ViewState[VS_AssigneeCollection] = AssigneeCollection;
            ViewState[VS_GroupsAvailableCollection] = GroupsAvailableCollection;

            // Reads the checkbox state again from Session and drops this item's entry, so
            // reopening the panel starts with no groups checked.
            GroupStateCollection = Session[Session_GroupStateCollection] as Dictionary<Guid, Dictionary<Guid, bool>>;
            GroupStateCollection.Remove(itemId);
            Session[Session_GroupStateCollection] = GroupStateCollection;

            BindAssigneesGrid(gvAssignees, AssigneeCollection[itemId]);

            divAddGroup.Visible = false;
            mvMain.ActiveViewIndex = 0;

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }
        /// <summary>
        /// Closes the add-group panel without applying anything; the checked state in
        /// GroupStateCollection is left as it is.
        /// </summary>
        private void btnAddGroupCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            WebImageButton btn = sender as WebImageButton;
            Guid itemId = new Guid(btn.ID.Substring(idButtonAddGroupCancelPrefix.Length));

            HtmlGenericControl divAddGroup = divAddGroupContent.FindControl(idDivAddGroupPrefix + itemId.ToString("N")) as HtmlGenericControl;
            GridViewWithPageInfo gvAssignees = divAssignmentMainContent.FindControl(idGridViewAssigneesPrefix + itemId.ToString("N")) as GridViewWithPageInfo;

            BindAssigneesGrid(gvAssignees, AssigneeCollection[itemId]);

            divAddGroup.Visible = false;
            mvMain.ActiveViewIndex = 0;

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }
        /// <summary>
        /// Opens the add-recipient panel, showing either the email input or a license error
        /// depending on whether enough guest users can still be created.
        /// </summary>
        private void btnAddRecipient_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            GetNeverExpiresState();
            GetShortLinkOnlyState();

            WebImageButton btn = sender as WebImageButton;
            TextBox tbEmailAddress = divAddRecipientContent.FindControl(idTextBoxEmailAddress) as TextBox;

            // Make sure the text box is empty
            tbEmailAddress.Text = "";

            // Show either the input DIV or the error DIV
            HtmlGenericControl divInput = divAddRecipientContent.FindControl(idDivAddRecipientInput) as HtmlGenericControl;
            HtmlGenericControl divError = divAddRecipientContent.FindControl(idDivAddRecipientError) as HtmlGenericControl;
            HtmlGenericControl divInputError = divInput.FindControl(idDivAddRecipientInputError) as HtmlGenericControl;

            // Make sure the input error DIV is always hidden when loading
            divInputError.Visible = false;

            // The license check looks at the recipients already collected, not at the addresses
            // the user is about to type.
            if (WorkQueueDocument.LicenseAllowsCreationOfAllNeededGuestUsers(RecipientCollection))
            {
                divInput.Visible = true;
                divError.Visible = false;

                // Set the focus to the EmailAddress text box
                SetFocusOnEmailTextBox();
            }
            else
            {
                divInput.Visible = false;
                divError.Visible = true;

                // Show the "not enough licenses" error
                Label lblError = divError.FindControl(idLabelLicenseError) as Label;
                // The error text comes from the page's local resources under the key
                // SR_NoAvailableLicenses.
                lblError.Text = GetLocalResourceObject("SR_NoAvailableLicenses").ToString();
            }

            // View 3 holds the add-recipient panel; the scroll position is saved, as in the group
            // handler, for the return to view 0.
            mvMain.ActiveViewIndex = 3;
            Session.Add(Session_ScrollY, scrollY.Value);
        }
        /// <summary>
        /// Parses the semicolon-separated addresses in the text box, checks each against the User
        /// email pattern and adds a recipient for each new address.
        /// </summary>
        private void btnAddRecipientApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            WebImageButton btn = sender as WebImageButton;
            TextBox tbEmailAddress = divAddRecipientContent.FindControl(idTextBoxEmailAddress) as TextBox;
            HtmlGenericControl divAddRecipientInputError = divAddRecipientContent.FindControl(idDivAddRecipientInputError) as HtmlGenericControl;
            Label lblEmailAddressError = divAddRecipientInputError.FindControl(idLabelEmailAddressError) as Label;

            string[] emailAddresses = tbEmailAddress.Text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            GridViewWithPageInfo gvRecipients = divAssignmentMainContent.FindControl(idGridViewRecipients) as GridViewWithPageInfo;

            Regex emailChecker = new Regex(Dravobex.ContentCentral.BusinessObjects.User.regxEmail);

            // Entries are checked one at a time inside this loop, so entries before the first
            // invalid one have already been handled by the time it returns.
            foreach (string emailAddress in emailAddresses)
            {
                if (!emailChecker.IsMatch(emailAddress))
                {
                    divAddRecipientInputError.Visible = true;
                    lblEmailAddressError.Text = GetLocalResourceObject("SR_EmailAddressNotValid").ToString();

                    // Set the focus to the email text box so the user can modify the entry
                    SetFocusOnEmailTextBox();

                    // Returns while still on the recipient view, with the error shown and the
                    // typed text left in place for correction.
                    return;
                }
                // First, find the user in question
                UserCollection users = new UserCollection();
                // A search can match several accounts; each match is handled on its own.
                if (users.LoadByEmailAddressSearch(emailAddress))
                {
                    // There may be more than one - loop and create recipients for each one
                    foreach (User user in users)
                    {
                        // A recipient is added for this user unless the collection already has
                        // both a recipient with this user's Id and one whose address equals the
                        // user's email ignoring case.
                        if ((RecipientCollection.Count(rc => { return rc.ExistingUserId.HasValue && rc.ExistingUserId.Value == user.Id.Value; }) == 0) ||
                            (RecipientCollection.Count(rc => { return !String.IsNullOrEmpty(user.Email) && rc.EmailAddress.ToLowerInvariant() == user.Email.ToLowerInvariant(); }) == 0))
                        {
                            // Add the recipient
                            WorkQueueDocument.Recipient recipient = new WorkQueueDocument.Recipient(emailAddress.ToLower().Trim());
                            recipient.ExistingUserId = user.Id.Value;
                            recipient.ExistingUserName = user.UserName;
                            RecipientCollection.Add(recipient);
                        }
                    }
                }
                else
                {
                    // The user wasn't found - simply add the existing email (could be a guest)
                    if (RecipientCollection.Count(rc => { return rc.EmailAddress.ToLowerInvariant() == emailAddress.ToLowerInvariant(); }) == 0)
                    {
                        WorkQueueDocument.Recipient recipient = new WorkQueueDocument.Recipient(emailAddress.ToLower().Trim());
                        RecipientCollection.Add(recipient);
                    }
                }
            }

            // Set up View State to hold the recipient collection
            ViewState[VS_RecipientCollection] = RecipientCollection;

            BindRecipientsGrid(gvRecipients, RecipientCollection);

            mvMain.ActiveViewIndex = 0;

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }
        /// <summary>
        /// Leaves the recipient list as it is and rebinds the grid from it before going back to the
        /// main view.
        /// </summary>
        private void btnAddRecipientCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            WebImageButton btn = sender as WebImageButton;
            GridViewWithPageInfo gvRecipients = divAssignmentMainContent.FindControl(idGridViewRecipients) as GridViewWithPageInfo;

            BindRecipientsGrid(gvRecipients, RecipientCollection);

            mvMain.ActiveViewIndex = 0;

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }
        /// <summary>
        /// Removes every checked document row from the work queue; the digits after the checkbox
        /// prefix are the row's index into docInfoList.
        /// </summary>
        private void btnRemove_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            List<Control> ControlList = new List<Control>();
            GetControlsThatStartWith(chkboxRemovePrefix, divRemoveContent, true, ref ControlList);
            foreach (Control ctrl in ControlList)
            {
                int index;
                // A checkbox whose suffix does not parse as an integer is skipped instead of
                // raising an error.
                if ((ctrl as CheckBox).Checked &&
                    int.TryParse(ctrl.ID.Substring(chkboxRemovePrefix.Length), out index))
                {
                    // Have to do this in a try/catch to account for multiple workers processing things at the exact same time
                    try
                    {
                        // On the admin queue the queue entry is deleted here directly and the
                        // change recorded; otherwise RemoveFromUser takes care of it.
                        if (isAdminQueue)
                        {
                            WorkQueueDocument wqd = new WorkQueueDocument();
                            if (wqd.LoadByPrimaryKey((docInfoList[index] as WorkQueueDocInfo).WorkQueueDocumentId))
                            {
                                // The assignment's user and group Ids are read before the delete,
                                // because the history message and the departure event below still
                                // need them.
                                Guid? userId = wqd.UserId;
                                Guid? groupId = wqd.GroupId;

                                wqd.MarkAsDeleted();
                                wqd.Save();

                                // Add something to the document version
                                Document doc = new Document();
                                if (doc.LoadByPrimaryKey((docInfoList[index] as WorkQueueDocInfo).DocId))
                                {
                                    // Adds a minor version under the WorkQueueAssign action,
                                    // credited to the current user's domain name, to hold the
                                    // removal details.
                                    DocumentVersion ver = doc.AddVersionMinor(currentUser.DomainUserName,
                                        DocumentVersion.ActionEnum.WorkQueueAssign,
                                        false);

                                    string detailsMessage = "";

                                    // A user assignment is preferred to a group one; if neither Id
                                    // is set the message is only the administrator suffix with a
                                    // leading space.
                                    if (userId.HasValue)
                                    {
                                        User user = new User();
                                        user.LoadByPrimaryKey(userId.Value);
                                        detailsMessage = String.Format(GetLocalResourceObject("SR_DocRemovedFromUser").ToString(), user.DomainUserName);
                                    }
                                    else if (groupId.HasValue)
                                    {
                                        Dravobex.ContentCentral.BusinessObjects.Group group = new Dravobex.ContentCentral.BusinessObjects.Group();
                                        group.LoadByPrimaryKey(groupId.Value);
                                        detailsMessage = String.Format(GetLocalResourceObject("SR_DocRemovedFromGroup").ToString(), group.Name);
                                    }

                                    detailsMessage += " " + GetLocalResourceObject("SR_ActionByAdministrator").ToString();

                                    // The text is turned into XML key/value pairs by
                                    // WorkQueueDocument.DetailsToXml and saved on the new version.
                                    ver.XmlKeyValuePairs = WorkQueueDocument.DetailsToXml(detailsMessage);

                                    ver.Save();
                                }

                                // Create a new Workflow Event for this unassignment, if there is one
                                WorkQueueDocument.CreateDepartureWorkflowEvent((docInfoList[index] as WorkQueueDocInfo).DocId, userId, groupId, currentUser.Id.Value);
                            }
                        }
                        else
                        {
                            // The current user's Id is passed twice, both as the user being
                            // removed and as the one acting.
                            WorkQueueDocument.RemoveFromUser((docInfoList[index] as WorkQueueDocInfo).DocId, currentUser.Id.Value, currentUser.Id.Value, false);
                        }                        
                    }
                    catch
                    {
                       
                    }
                    
                }
            }

            // Refresh the results grid to account for the newly-added documents in the Work Queue
            RefreshGridResults();

            // Close the current window
            CloseWindow();
        }
        /// <summary>
        /// Applies a new expiration to each checked document row, reading the settings from
        /// controls whose IDs end in that row's index.
        /// </summary>
        private void btnExpnAssign_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            List<Control> ControlList = new List<Control>();
            GetControlsThatStartWith(chkboxExpnAssignPrefix, divExpnAssignContent, true, ref ControlList);
            foreach (Control ctrl in ControlList)
            {
                int index;
                if ((ctrl as CheckBox).Checked &&
                    int.TryParse(ctrl.ID.Substring(chkboxExpnAssignPrefix.Length), out index))
                {
                    // Have to do this in a try/catch to account for multiple workers processing things at the exact same time
                    try
                    {
                        // Only the admin queue changes expirations; on other queues checked rows
                        // are passed over without any change.
                        if (isAdminQueue)
                        {
                            WorkQueueDocInfo docInfo = docInfoList[index] as WorkQueueDocInfo;
                            WorkQueueDocument wqd = new WorkQueueDocument();
                            if (wqd.LoadByPrimaryKey(docInfo.WorkQueueDocumentId))
                            {
                                WorkQueueIntervalType? intervalType = null;
                                int? expirationMultiplier = null;
                                // Both values start as null and are filled from this row's
                                // controls; they stay null when "never expires" is ticked and the
                                // site sets no limit.
                                GetExpiration(divExpnAssignContent, ref intervalType, ref expirationMultiplier, index.ToString());

                                wqd.UpdateExpiration(intervalType, expirationMultiplier, currentUser, false);
                            }                            
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // Refresh the results grid to account for the changed expiration times
            RefreshGridResults();

            // Close the current window
            CloseWindow();
        }
        #region ExpirationHelpers
        /// <summary>
        /// Reads one row's expiration choice from its controls and, when the site limits
        /// expiration, caps it at the configured maximum.
        /// </summary>
        private void GetExpiration(Control parent, ref WorkQueueIntervalType? expirationInterval, ref int? expirationMultiplier, string idString)
        {
            WorkQueueSettings wqs = new WorkQueueSettings();

            CheckBox cbNE = parent.FindControl(idCheckBoxNeverExpiresPrefix + idString) as CheckBox;
            // A missing never-expires checkbox counts as unchecked, so the number and interval
            // controls are read.
            if (cbNE == null || !cbNE.Checked)
            {
                WebNumericEditor webExpirationNum = parent.FindControl(idExpMultiplierPrefix + idString) as WebNumericEditor;
                expirationMultiplier = webExpirationNum.ValueInt;

                DropDownList ddExpInt = parent.FindControl(idExpIntervalPrefix + idString) as DropDownList;
                // The drop-down's selected value must be a WorkQueueIntervalType member name, or
                // Enum.Parse throws.
                expirationInterval = (WorkQueueIntervalType)Enum.Parse(typeof(WorkQueueIntervalType), ddExpInt.SelectedValue);
            }

            // If the Site has been configured to limit Expiration, ignore whatever was selected and use the maximum allowable instead
            if (wqs.LimitExpiration)
            {
                // "Never expires" or a missing value is not allowed under a limit, so the maximum
                // is used in its place.
                if ((cbNE != null && cbNE.Checked) || (!expirationInterval.HasValue || !expirationMultiplier.HasValue))
                {
                    expirationMultiplier = wqs.MaxExpirationMultiplier;
                    expirationInterval = wqs.MaxExpirationInterval;
                }
                else if (expirationMultiplier.HasValue && expirationInterval.HasValue)
                {
                    // Both sides are brought to minutes for comparison: if 10 of an interval worth
                    // 60 minutes were chosen (600) against a maximum of 2 of one worth 1440
                    // (2880), 600 stays; 3 of one worth 1440 (4320) would be replaced.
                    int attemptedExpirationValInMinutes = expirationMultiplier.Value * WorkQueueDocument.WorkQueueIntervalTypeInMinutes[expirationInterval.Value];
                    int maxAllowedExpirationValInMinutes = wqs.MaxExpirationMultiplier * WorkQueueDocument.WorkQueueIntervalTypeInMinutes[wqs.MaxExpirationInterval];

                    if (attemptedExpirationValInMinutes > maxAllowedExpirationValInMinutes)
                    {
                        expirationMultiplier = wqs.MaxExpirationMultiplier;
                        expirationInterval = wqs.MaxExpirationInterval;
                    }
                }
            }

        }
        #endregion
        /// <summary>
        /// Sets a Session flag and registers a startup script that reloads the upper frame of the
        /// browser window named ContentCentral.
        /// </summary>
        private void RefreshGridResults()
        {
            Session.Add("parmDocumentResults_DataSetChanged", true);

            // Refresh the parent window and close this page
            string scriptKey = "reloadResults";

            if (!ClientScript.IsClientScriptBlockRegistered(scriptKey))
            {
                // Build the script to refresh the results and close the current window
                string script = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
                // Inject the overall script
                ClientScript.RegisterStartupScript(GetType(), scriptKey, script, true);
            }
        }
        /// <summary>
        /// Registers a startup script that closes the browser window showing this page.
        /// </summary>
        private void CloseWindow()
        {
            // Close the current window
            string script = "window.close();";

            // The fixed key "close" means registering again during the same request adds no second
            // copy.
            ClientScript.RegisterStartupScript(GetType(), "close", script, true);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Collects every control under Parent whose ID starts with the given prefix, into a list
        /// the caller passes by reference.
        /// </summary>
        private void GetControlsThatStartWith(string StartsWith, System.Web.UI.Control Parent, bool Recursive, ref List<Control> ControlsFound)
        {
            // A null list is replaced with a new one, which the caller gets back through the ref
            // parameter.
            if (ControlsFound == null)
            {
                ControlsFound = new List<Control>();
            }
            foreach (System.Web.UI.Control ctrl in Parent.Controls)
            {
                // Call this function recursively first, just in case this control is a holder control for others
                if (Recursive && ctrl.HasControls())
                {
                    // Children are searched before the container's own ID is tested, so nested
                    // matches come earlier in the list than a matching container.
                    GetControlsThatStartWith(StartsWith, ctrl, Recursive, ref ControlsFound);
                }
                // Check the ID for null first
                if (ctrl != null && ctrl.ID != null && ctrl.ID.StartsWith(StartsWith))
                {
                    ControlsFound.Add(ctrl);
                }
            }
        }
        [Serializable]
        private partial class Assignee : IComparable<Assignee>
        {
            /// <summary>
            /// Copies the four values it is given; the email address is not set here and keeps its
            /// empty default.
            /// </summary>
            public Assignee(Guid Id, WorkQueueDocument.MemberType type, string name, string description)
            {
                this.Id = Id;
                Type = type;
                Name = name;
                Description = description;
            }
            private WorkQueueDocument.MemberType _type;
            private Guid _Id = Guid.Empty;
            public Guid Id
            {
                get { return _Id; }
                set { _Id = value; }
            }
            private string _name = "";
            private string _emailAddress = "";
            private string _description = "";
        }
        /// <summary>
        /// Builds a predicate that compares Id with the captured Guid, for use with List.Find and
        /// similar calls.
        /// </summary>
        private static Predicate<Assignee> FindByIdPredicate(Guid id)
        {
            return delegate(Assignee assignee)
            {
                return assignee.Id == id;
            };
        }
        /// <summary>
        /// Used both when the recipient panel opens and when an entered address fails validation.
        /// </summary>
        private void SetFocusOnEmailTextBox()
        {
            // Set the focus to the email text box so the user can modify the entry
            string emailScript = String.Format("document.getElementById('{0}').focus();", idTextBoxEmailAddress);
            ClientScript.RegisterStartupScript(GetType(), "focusScript", emailScript, true);

            // Emits a hidden field named __EVENTTARGET holding the ID of the recipient apply
            // button.
            ClientScript.RegisterHiddenField("__EVENTTARGET", idButtonAddRecipientApply);
        }
        #endregion

        #region Server Design Tag Replacement
        private MultiView mvMain = new MultiView();
        private View vMain = new View();

        /// <summary>
        /// A place to hold checkbox state when Users and Groups switch between pages of Available grids
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, bool>> UserStateCollection = new Dictionary<Guid, Dictionary<Guid, bool>>();
        /// <summary>
        /// Checkbox state for the available-groups grid, keyed by item Guid and then group Id;
        /// apply reloads it from Session and removes the item's entry.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, bool>> GroupStateCollection = new Dictionary<Guid, Dictionary<Guid, bool>>();
        private Dictionary<string, bool> ShortLinkOnlyStateCollection = new Dictionary<string, bool>();
        private Dictionary<string, HtmlGenericControl> ExpirationBlocksById = new Dictionary<string, HtmlGenericControl>();
        private Dictionary<string, bool> NeverExpiresStateCollection = new Dictionary<string, bool>();
        private Dictionary<string, HtmlGenericControl> ExpirationIntAndMultBlocksById = new Dictionary<string, HtmlGenericControl>();

        /// <summary>
        /// Assignees per item Guid; the add-group apply writes it to ViewState after every change.
        /// </summary>
        private Dictionary<Guid, List<Assignee>> AssigneeCollection = new Dictionary<Guid, List<Assignee>>();
        private Dictionary<Guid, List<Assignee>> UsersAvailableCollection = new Dictionary<Guid, List<Assignee>>();
        /// <summary>
        /// Groups that can still be assigned, per item Guid; apply removes groups from it as they
        /// become assignees.
        /// </summary>
        private Dictionary<Guid, List<Assignee>> GroupsAvailableCollection = new Dictionary<Guid, List<Assignee>>();

        /// <summary>
        /// Recipients for the share; add-recipient apply appends to it and writes it back to
        /// ViewState.
        /// </summary>
        private List<WorkQueueDocument.Recipient> RecipientCollection = new List<WorkQueueDocument.Recipient>();
        private List<WorkQueueDocument.DocumentToShare> DocumentsToShare = new List<WorkQueueDocument.DocumentToShare>();

        private string ccURL = "";
        private NotificationSettings notificationSettings = new NotificationSettings();
        #endregion
    }
}
