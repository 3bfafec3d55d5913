/*
 * Admin page that adds an existing user, identified by the "id" query value, to groups chosen from
 * a paged grid with checkboxes. OnLoad sends the visitor away when the user is missing, belongs to
 * the backing service, or is already grouped while the current admin is limited to groups they
 * belong to. On first load, BuildUserGroups builds the candidate list once and stores it in
 * ViewState, and postbacks restore it from there. Checkbox choices are merged into a Session
 * dictionary on each page change and on Apply, so selections made on other grid pages survive.
 * ibApply_Click creates memberships for checked candidates, logs each one, and returns to the
 * group list.
 */
#region Usings
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.NetExt;
#endregion

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminUserAddGroups : AdminBasePage
    {
        #region ASPNET Controls

        protected wucAdminTop WucAdminTop1;
        protected Label labelTitle;
        protected Label labelGroups;
        protected WebUI.Controls.GridViewWithPageInfo gvGroups;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        #endregion

        #region Session and ViewState Keys
        private const string Session_GroupState = "Session_GroupState";
        private const string VS_UserGroups = "VS_UserGroups";
        #endregion

        #region Private Members

        User currentUser;

        User editUser = new User();
        List<UserGroup> UserGroups = new List<UserGroup>();
        /// <summary>
        /// Tracks which groups are checked across all grid pages, not just the visible rows. It is
        /// saved to Session by UpdateGroupState and read back on postback.
        /// </summary>
        Dictionary<Guid, bool> GroupState = new Dictionary<Guid, bool>(); // group id, current state
        int createdIndex = -1;
        bool limitGroupAdminGroupAccessByGroupMembership;
        #endregion

        #region Page Load/Init

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.Users;
            base.OnInit(e);

            currentUser = myUtil.GetCurrentUser(this);

            // Administrators are never limited. For anyone else, the limit follows the
            // admin-permission setting.
            limitGroupAdminGroupAccessByGroupMembership = !currentUser.IsAdministrator() && new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing id, or an id that loads no user, sends the visitor back. A malformed id
            // makes new Guid throw a FormatException.
            if (Request.QueryString["id"] == null || !editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUserGroups.aspx");
            }

            if (editUser.Id.HasValue)
            {
                var manager = new IntegrationClientManager();
                // Users defined by the backing integration service are managed elsewhere, so this
                // page does not edit their groups.
                if (manager.IsBackingServiceUser(editUser.Id.Value))
                {
                    // This user is defined in the backing service so redirect to AdminUsers.aspx
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                    return;
                }
            }

            if (limitGroupAdminGroupAccessByGroupMembership)
            {
                this.labelTitle.Text = GetLocalResourceObject("SR_Select_One_Group").ToString();
                // Sets a page-level script variable that restricts selection to one group in
                // limited mode.
                this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "allowMultipleGroups", $"allowMultipleGroups = false;", true);
                // In limited mode a user may belong to only one group. A user who already has one
                // is sent back.
                if (editUser.IsMemberOfAnyGroup)
                {
                    // This user already exists in a group; go back to AdminUserGroups.aspx
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUserGroups.aspx");
                }
            }

            if (IsPostBack)
            {
                // On postback the candidate list is not rebuilt. The grid pages and Apply use the
                // list from ViewState and the checkbox map from Session.
                if (Session[Session_GroupState] != null)
                {
                    GroupState = (Dictionary<Guid, bool>)Session[Session_GroupState];
                }
                if (ViewState[VS_UserGroups] != null)
                {
                    UserGroups = ViewState[VS_UserGroups] as List<UserGroup>;
                }
            }
            else
            {
                // Clears state left over from an earlier visit, so a fresh page starts with
                // nothing checked.
                Session.Remove(Session_GroupState);
                ViewState.Remove(VS_UserGroups);

                BuildUserGroups();
                BindData();
            }
        }
        #endregion

        #region Build Available User Membership Lists
        /// <summary>
        /// Lists groups the user could join. It excludes groups the user is already in, groups used
        /// as a peer-review group by any approval process, and "Administrators" for
        /// non-administrators. Example: if the user is in A, B reviews an approval process, and C
        /// qualifies, only C is listed. In limited mode only the current admin's own groups are
        /// considered.
        /// </summary>
        private void BuildUserGroups()
        {
            // Build all the groups
            GroupCollection groups = new GroupCollection();
            if (limitGroupAdminGroupAccessByGroupMembership)
            {
                groups.LoadByGroupMembershipAndOptionalFilter(currentUser.Id.Value, null);
            }
            else
            {
                groups.LoadAll();
            }

            foreach (Group group in groups)
            {
                if (!editUser.IsMemberOfGroup(group.Id.Value))
                {
                    bool allow = true;
                    if (ApprovalProcessCollection.GetCountByPeerReviewGroup(group.Id.Value) > 0)
                    {
                        allow = false;
                    }

                    if (group.Name == "Administrators" && !currentUser.IsAdministrator())
                    {
                        allow = false;
                    }

                    if (allow)
                    {
                        UserGroups.Add(new UserGroup(group.Id.Value, group.Name, group.Description));
                    }
                }
            }

            // Stored so postbacks reuse the same list. This needs UserGroup to be serializable.
            ViewState.Add(VS_UserGroups, UserGroups);
        }
        #endregion

        #region Display Data
        private void BindData()
        {
            Group group = new Group();
            // The Id data key marks that columns were already added. Skipping them on later binds,
            // such as page changes, keeps columns from being duplicated.
            if (Array.IndexOf(gvGroups.DataKeyNames, group.Query.Id.ToString()) == -1)
            {
                // 1st bind
                BoundField bf = new BoundField();
                bf.DataField = group.Query.Id.ToString();
                // The Id column is hidden. Rows are identified through DataKeyNames instead.
                bf.Visible = false;
                gvGroups.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = group.Query.Name.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                gvGroups.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = group.Query.Description.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bf.SortExpression = bf.DataField;
                gvGroups.Columns.Add(bf);

                // data keys
                gvGroups.DataKeyNames = new string[] { group.Query.Id.ToString() };
            }

            gvGroups.DataSource = UserGroups;
            // This grid's DataBind overload is given the number of candidates along with the
            // source.
            gvGroups.DataBind(UserGroups.Count);
        }
        #endregion

        #region Events


        /// <summary>
        /// Reads the checkbox on each visible data row, keyed by that row's group id, and
        /// overwrites or adds its entry. Entries for rows on other pages stay as they were. The
        /// whole map is then put back into Session.
        /// </summary>
        protected void UpdateGroupState()
        {
            foreach (GridViewRow row in gvGroups.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    Guid id = new Guid(gvGroups.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox chk = row.FindControl("checkAddGroup") as CheckBox;
                    if (chk != null)
                    {
                        if (!this.GroupState.ContainsKey(id))
                        {
                            this.GroupState.Add(id, chk.Checked);
                        }
                        else
                        {
                            this.GroupState[id] = chk.Checked;
                        }
                    }
                }
            }
            Session.Add(Session_GroupState, this.GroupState);
        }

        protected void gvGroups_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            // Restores the checkbox from the saved map when this group has an entry, so choices
            // reappear when returning to a page.
            Guid groupId = (Guid)gvGroups.DataKeys[e.Row.RowIndex][0];
            if (this.GroupState.ContainsKey(groupId))
            {
                CheckBox chk = e.Row.FindControl("checkAddGroup") as CheckBox;
                if (chk != null)
                {
                    chk.Checked = this.GroupState[groupId];
                }
            }

            if (createdIndex > -1)
            {
                DateTime dt = DateTime.Parse(e.Row.Cells[createdIndex].Text);
                dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                dt = dt.ToLocalTime();
                e.Row.Cells[createdIndex].Text = dt.ToString();
            }
        }
        /// <summary>
        /// In limited mode only one group may be chosen, so the saved state is dropped instead of
        /// merged. Otherwise the current page's choices are saved before the page changes.
        /// </summary>
        protected void gvGroups_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Save state of checkboxes
            if (limitGroupAdminGroupAccessByGroupMembership)
            {
                // Only allow one group at a time; we don't need to store the state
                Session.Remove(Session_GroupState);
            }
            else
            {
                UpdateGroupState();
            }

            gvGroups.PageIndex = e.NewPageIndex;
            // Rebinding raises gvGroups_RowDataBound for the new page's rows, which reapplies the
            // saved checks.
            BindData();
        }

        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Captures the current page's checkboxes, which are not yet in the map if the user
            // never changed pages.
            UpdateGroupState();

            int count = 0;

            foreach (UserGroup group in UserGroups)
            {
                if (this.GroupState.ContainsKey(group.Id) && this.GroupState[group.Id])
                {
                    // Checked; add the user as a group member if not already a member
                    GroupMembership member = new GroupMembership();
                    // Skips groups the user already belongs to. LoadCustom returns true when a
                    // membership for this group and user exists.
                    if (!member.LoadCustom(group.Id, editUser.Id.Value))
                    {
                        bool allow = true;
                        // Checks the Administrators restriction again at save time, on top of the
                        // filter in BuildUserGroups.
                        if (group.Name == "Administrators" && !currentUser.IsAdministrator())
                        {
                            allow = false;
                        }
                        // count holds how many memberships this click has added. Example: in
                        // limited mode with B and C checked, B is added, count becomes 1, and C is
                        // refused.
                        if (limitGroupAdminGroupAccessByGroupMembership && count > 0)
                        {
                            // Only add one at a time when the group admin is limited to seeing groups by group membership
                            allow = false;
                        }

                        if (allow)
                        {
                            member.AddNew();
                            member.GroupId = group.Id;
                            member.UserId = editUser.Id;
                            member.Save();
                            // Logged once per membership actually saved.
                            LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, this.currentUser, this.Request.UserHostAddress, $"Granted: added user {editUser.DomainUserName} to group {group.Name}");
                            ++count;
                        }
                    }
                }
            }

            // Go back to list of group members
            UrlParams url = new UrlParams("~/Admin/AdminUserGroups.aspx");
            // The id is written in "N" format, 32 hex digits without hyphens, which new Guid in
            // OnLoad parses back.
            url["id"] = editUser.Id.Value.ToString("N");
            RemoveSessionParms();
            Response.Redirect(url.Url);
        }
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // Back to list of group members
            UrlParams url = new UrlParams("~/Admin/AdminUserGroups.aspx");
            url["id"] = editUser.Id.Value.ToString("N");
            RemoveSessionParms();
            Response.Redirect(url.Url);
        }
        /// <summary>
        /// Called before each redirect. It does nothing, and the Session checkbox map is not
        /// removed here.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion

        #region UserGroup - Private Class - Holds Name/DomainName bind data and implements IComparable

        /// <summary>
        /// Serializable so a List of these can be stored in ViewState between requests.
        /// </summary>
        [Serializable]
        class UserGroup : IComparable<UserGroup>
        {
            Guid _Id = Guid.Empty;
            string _DomainUserName = "";
            string _Name = "";
            string _Description = "";

            public UserGroup(Guid Id, string name, string description)
            {
                this.Id = Id;
                this.Name = name;
                this.Description = description;
            }

            public Guid Id
            {
                set { _Id = value; }
                get { return _Id; }
            }
            public string DomainUserName
            {
                set { _DomainUserName = value; }
                get { return _DomainUserName; }
            }
            public string Name
            {
                set { _Name = value; }
                get { return _Name; }
            }
            public string Description
            {
                set { _Description = value; }
                get { return _Description; }
            }

            #region IComparable<UserGroup> Members

            /// <summary>
            /// Compares Name followed by its lowercase form using culture-sensitive string
            /// comparison. For example, "Beta" gives "Betabeta" and "alpha" gives "alphaalpha".
            /// Because the original Name comes first, ordering follows Name.
            /// </summary>
            public int CompareTo(UserGroup other)
            {
                string me = this.Name.ToString() + this.Name.ToLower();
                string you = other.Name.ToString() + other.Name.ToLower();
                return me.CompareTo(you);
            }
            #endregion
        }
        #endregion
    }
}
