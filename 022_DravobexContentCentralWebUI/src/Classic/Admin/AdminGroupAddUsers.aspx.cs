/*
 * Lets an administrator pick users to add to one group, chosen by the "id" query value. On first
 * load it builds the list of candidate users who are not yet in the group, keeps it in ViewState
 * and binds it to a paged grid whose columns are created in code. Checkbox choices are gathered
 * into a dictionary keyed by user id and kept in Session, so ticks made on one grid page survive
 * paging. Apply reads that dictionary, creates a membership for each ticked user who has none, and
 * redirects back to the group's member list. A group used as a peer review group in an approval
 * process gets an error panel in place of the grid.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Data;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Dravobex.NetExt;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminGroupAddUsers : AdminBasePage
	{

        Group editGroup = new Group();
        User currentUser;

        private const string Session_UserState = "Session_UserState";

        private const string VS_GroupUsers = "VS_GroupUsers";
        private List<GroupUser> GroupUsers = new List<GroupUser>();
        private Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();
        private string _disabledHeaderText = "";

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.Groups;
            base.OnInit(e);
            currentUser = myUtil.GetCurrentUser(this);
        }


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // A missing id or an id with no matching group ends the request through the redirect,
            // so the code below never sees an unloaded group.
            if (Request.QueryString["id"] == null ||
                !editGroup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminGroupUsers.aspx");
            }

            // if not an admin and the group is Administrators kick it back
            if (!currentUser.IsAdministrator() && editGroup.Name == "Administrators")
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminGroupUsers.aspx");
            }

            _disabledHeaderText = GetLocalResourceObject("SR_AccountDisabled").ToString();

            // On postback the candidate list and the ticks come back from ViewState and Session.
            // On first load both are cleared, so ticks left over from an earlier visit to the page
            // are not reused.
            if (IsPostBack)
            {
                if (Session[Session_UserState] != null)
                {
                    UserState = (Dictionary<Guid, bool>)Session[Session_UserState];
                }

                if (ViewState[VS_GroupUsers] != null)
                {
                    GroupUsers = ViewState[VS_GroupUsers] as List<GroupUser>;
                }
            }
            else
            {
                Session.Remove(Session_UserState);
                ViewState.Remove(VS_GroupUsers);
                BuildGroupUsers();
                BindData();
            }

            // Runs on every request, after the list is built, so a group counted by
            // GetCountByPeerReviewGroup loses its grid and main buttons even on postback.
            if (ApprovalProcessCollection.GetCountByPeerReviewGroup((Guid)editGroup.Id.Value) > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotAddUsers").ToString();

                labelError.Text = GetLocalResourceObject("SR_GroupOnAPRequires2Users").ToString();
                panelError.Visible = true;

                panelUsers.Visible = false;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;

                return;
            }


		}


        private void BuildGroupUsers()
        {
            // Users who are not administrators and fall under the membership limit see only the
            // users that LoadAvailableForGroupAddition... returns for them. Everyone else sees all
            // users.
            bool limitGroupAdminGroupAccessByGroupMembership = (new AdminPermissionSettings()).LimitGroupAdminGroupAccessByGroupMembership;

            UserCollection users = new UserCollection();
            if (!currentUser.IsAdministrator() &&
                limitGroupAdminGroupAccessByGroupMembership)
            {
                users.LoadAvailableForGroupAdditionByCurrentUserGroupMembershipAndUsersWithoutGroup((Guid)currentUser.Id.Value);
            }
            else
            {
                users.LoadAll();
            }

            foreach (User user in users)
            {
                // Existing members of the group are left out, so each row is a user who can still
                // be added.
                if (!user.IsMemberOfGroup((Guid)editGroup.Id.Value))
                {
                    GroupUsers.Add(new GroupUser((Guid)user.Id.Value,
                        user.DomainUserName, user.FirstName, user.LastName, user.Email, (Boolean)user.Disabled.Value));
                }
            }
            // GroupUser is marked Serializable because this list is stored in ViewState and read
            // back on every postback.
            ViewState.Add(VS_GroupUsers, GroupUsers);
        }


        private void BindData()
        {
            // hack to make sure GridView has columns when bound
            User u = new User();
            // Once the Id field is among DataKeyNames, the columns count as already added, so a
            // later rebind such as the paging handler's does not add them twice.
            if (Array.IndexOf(gvUsers.DataKeyNames, ((UserQuery)u.Query).Id.ToString()) == -1)
            {
                // ok to add
                BoundField bf = new BoundField();
                // Each DataField is a UserQuery column name, but the bound rows are GroupUser
                // objects. The names must match GroupUser's property names for binding and for the
                // Eval in gvUsers_RowDataBound to work.
                bf.DataField = ((UserQuery)u.Query).Id.ToString();
                bf.Visible = false;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = ((UserQuery)u.Query).DomainUserName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = ((UserQuery)u.Query).LastName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = ((UserQuery)u.Query).FirstName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = ((UserQuery)u.Query).Email.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = ((UserQuery)u.Query).Disabled.ToString();
                bf.HeaderText = _disabledHeaderText;
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvUsers.Columns.Add(bf);

                // The Id key is what UpdateUserState and gvUsers_RowDataBound read to map a grid
                // row back to a user.
                gvUsers.DataKeyNames = new string[] { ((UserQuery)u.Query).Id.ToString() };
            }

            gvUsers.DataSource = GroupUsers;
            gvUsers.DataBind(GroupUsers.Count);
        }


        protected void UpdateUserState()
        {
            foreach (GridViewRow gvr in gvUsers.Rows)
            {
                if (gvr.RowType == DataControlRowType.DataRow)
                {
                    // DataKeys is indexed by the row's position on the current page, so only the
                    // rows now shown are read. Ticks from other pages stay as they are in
                    // UserState.
                    Guid userId = new Guid(gvUsers.DataKeys[gvr.RowIndex].Value.ToString());

                    CheckBox checkAddUser = gvr.FindControl("checkAddUser") as CheckBox;
                    if (checkAddUser != null)
                    {
                        // A user who is unticked again is stored as false, not removed, so the
                        // latest choice always wins.
                        if (!UserState.ContainsKey(userId))
                        {
                            UserState.Add(userId, checkAddUser.Checked);
                        }
                        else
                        {
                            UserState[userId] = checkAddUser.Checked;
                        }
                    }
                }
            }
            Session.Add(Session_UserState, UserState);
        }


        /// <summary>
        /// Restores each row's tick from UserState as rows are bound, so a page visited again shows
        /// the earlier choices. Users never seen keep the checkbox's default.
        /// </summary>
        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            Guid userId = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];

            if (UserState.ContainsKey(userId))
            {
                CheckBox checkAddUser = e.Row.FindControl("checkAddUser") as CheckBox;
                if (checkAddUser != null)
                {
                    checkAddUser.Checked = UserState[userId];
                }
            }

            // The Disabled column is found by its localized header text, the same text BindData
            // gave it, and the cell is shown bold red for a disabled account.
            int disabledIndex = gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
            if (disabledIndex > -1)
            {
                User u = new User();
                bool disabled = (bool)DataBinder.Eval(e.Row.DataItem, ((UserQuery)u.Query).Disabled.ToString());
                if (disabled && disabledIndex > -1)
                {
                    e.Row.Cells[disabledIndex].ForeColor = Color.Red;
                    e.Row.Cells[disabledIndex].Font.Bold = true;
                }
            }
        }


        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The ticks on the page being left are saved before the page index changes and the
            // grid is rebound.
            UpdateUserState();
            gvUsers.PageIndex = e.NewPageIndex;
            BindData();
        }


        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Collects the ticks on the current grid page first. Users whose page was never shown
            // have no entry and count as not chosen.
            UpdateUserState();

            bool userAdded;
            foreach (GroupUser groupUser in GroupUsers)
            {
                userAdded = false;
                if (UserState.ContainsKey(groupUser.Id))
                {
                    userAdded = UserState[groupUser.Id];
                }

                // Users for which IsBackingServiceUser is true are never added, even when ticked.
                if (userAdded &&
                    !(new IntegrationClientManager()).IsBackingServiceUser(groupUser.Id))
                {
                    // make sure there is no exisitng association
                    GroupMembership gm = new GroupMembership();
                    // LoadCustom finding a membership for this group and user means the user is
                    // already a member, so no duplicate is saved.
                    if (!gm.LoadCustom((Guid)editGroup.Id.Value, groupUser.Id))
                    {
                        // don't add user to Administrators unless the user is an administrator
                        bool save = true;
                        // Repeats the Administrators check made in OnLoad, here at the point of
                        // saving.
                        if (editGroup.Name == "Administrators" && !currentUser.IsAdministrator())
                        {
                            save = false;
                        }

                        if (save)
                        {
                            gm.AddNew();
                            gm.GroupId = (Guid)editGroup.Id.Value;
                            gm.UserId = groupUser.Id;
                            gm.Save();
                        }
                    }
                }
            }

            // back to AdminGroupUsers page
            UrlParams parms = new UrlParams("~/Classic/Admin/AdminGroupUsers.aspx");
            // The "N" format writes the Guid as 32 hex digits with no hyphens.
            parms["id"] = ((Guid)editGroup.Id.Value).ToString("N");
            RemoveSessionParms();
            Response.Redirect(parms.Url);
        }


        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // back to AdminGroupUsers page
            UrlParams parms = new UrlParams("~/Classic/Admin/AdminGroupUsers.aspx");
            parms["id"] = ((Guid)editGroup.Id.Value).ToString("N");
            RemoveSessionParms();
            Response.Redirect(parms.Url);
        }


        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // Unlike Cancel, Back passes no id, so the target page opens without a group selected.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminGroupUsers.aspx");
        }


        /// <summary>
        /// The base hook is overridden with an empty body. This page's Session entry is cleared in
        /// OnLoad on first load.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }


        // Class to hold user rows
        [Serializable()]
        class GroupUser : IComparable<GroupUser>
        {
            Guid _Id = Guid.Empty;
            string _DomainUserName = "";
            string _FirstName = "";
            string _LastName = "";
            string _Email = "";
            bool _Disabled;


            public GroupUser(Guid Id, string domainUserName, string firstName,
                string lastName, string email, bool disabled)
            {
                this.Id = Id;
                DomainUserName = domainUserName;
                FirstName = firstName;
                LastName = lastName;
                Email = email;
                Disabled = disabled;
            }

            public System.Guid Id
            {
                get { return _Id; }
                set { _Id = value; }
            }

            public string DomainUserName
            {
                get { return _DomainUserName; }
                set { _DomainUserName = value; }
            }

            public string FirstName
            {
                get { return _FirstName; }
                set { _FirstName = value; }
            }

            public string LastName
            {
                get { return _LastName; }
                set { _LastName = value; }
            }

            public string Email
            {
                get { return _Email; }
                set { _Email = value; }
            }

            public bool Disabled
            {
                get { return _Disabled; }
                set { _Disabled = value; }
            }

            /// <summary>
            /// Orders by the user name joined to its own lowercase form. For example, "Bob" gives
            /// "Bobbob" and "alice" gives "alicealice", and these strings are compared with the
            /// default string comparison.
            /// </summary>
            public int CompareTo(GroupUser other)
            {
                string self = this.DomainUserName.ToString() + this.DomainUserName.ToLower();
                string comp = other.DomainUserName.ToString() + other.DomainUserName.ToLower();

                return self.CompareTo(comp);
            }
        }

    }
}
