/*
 * Lists the members of one group in a paged grid and links to the pages that add or remove
 * members. OnInit records the permission this page requires, the signed-in user and the setting
 * that limits group admins. OnLoad loads the group named by the "id" query value, or sends the
 * user back to the group list when there is none. On the first request only, it fills the member
 * collection and binds it. BindData builds the grid columns in code, guarded against adding them
 * twice, and restores the page index kept in session. RowDataBound formats each row and decides
 * whether its Remove button shows, and paging saves the new index and rebinds.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminGroupUsers : AdminBasePage
    {
        #region Controls

        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label7;
        protected GridViewWithPageInfo gvUsers;
        protected WebImageButton ibAddUser;
        protected WebImageButton ibBack;

        #endregion

        #region Page Variables

        /// <summary>
        /// The group whose members are shown. OnLoad fills it before any event handler runs, and
        /// later code reads its Id.Value and Name.
        /// </summary>
        private Group editGroup = new Group();
        /// <summary>
        /// Filled by BuildGroupUsers only on the first request and in the paging handler. On other
        /// postbacks it stays empty.
        /// </summary>
        private UserCollection GroupUsers = new UserCollection();
        /// <summary>
        /// Session key for the grid page index. BindData and gvUsers_PageIndexChanging write it, so
        /// a return to this page reopens the same grid page.
        /// </summary>
        private const string sessionGroupUsersPageNo = "sessionGroupUsersPageNo";
        /// <summary>
        /// When true and the signed-in user is not an administrator, RowDataBound hides Remove for
        /// administrator members and for the user's own row.
        /// </summary>
        private bool limitGroupAdminGroupAccessByGroupMembership;
        private User currentUser;
        /// <summary>
        /// Translated column headers. RowDataBound finds the Created and Disabled columns by
        /// matching these texts, so they must equal the HeaderText set in BindData.
        /// </summary>
        private string _createdHeaderText = "";
        private string _disabledHeaderText = "";

        #endregion

        #region Page Events
        /// <summary>
        /// PagePermissionType is assigned before base.OnInit so the value is already in place when
        /// the base page's initialization runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = BusinessObjects.AdminPermission.PermissionType.Users;
            base.OnInit(e);
            // Cached here because RowDataBound compares every row against this user.
            currentUser = myUtil.GetCurrentUser(this);
            AdminPermissionSettings settings = new AdminPermissionSettings();
            limitGroupAdminGroupAccessByGroupMembership = settings.LimitGroupAdminGroupAccessByGroupMembership;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Load the group being edited.
            if (Request.QueryString["id"] == null || !editGroup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                // A request with no id, or with an id that matches no group, goes back to the
                // group list.
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
            }

            // Translate the [column] header text used in methods outside of the page load event.
            _createdHeaderText = GetLocalResourceObject("SR_DateCreated").ToString();
            // These are set on every request, not just the first, because postback handlers such
            // as paging also bind rows that look the columns up by this text.
            _disabledHeaderText = GetLocalResourceObject("SR_AccountDisabled").ToString();


            // On postbacks nothing is rebound here. Only an event handler that calls
            // BuildGroupUsers and BindData refreshes the grid.
            if (!IsPostBack)
            {
                // Build the group users collection.
                BuildGroupUsers();
                // Bind the group users data.
                BindData();

            }
        }
        #endregion

        #region Build Collections
        /// <summary>
        /// Build the group users collection.
        /// </summary>
        private void BuildGroupUsers()
        {
            // Needs editGroup to be loaded already, since Id.Value is read here, so it must run
            // after the lookup in OnLoad.
            GroupUsers.LoadCustom(editGroup.Id.Value);
        }
        #endregion

        #region Bind Data
        /// <summary>
        /// Restores the page index, adds the columns the first time, then binds the member
        /// collection. The collection must already be built, because its Count is used for both
        /// paging and binding.
        /// </summary>
        private void BindData()
        {
            // Restore the grid page from the session.
            Session.Add(sessionGroupUsersPageNo, gvUsers.SetPageFromSession(Session[sessionGroupUsersPageNo], GroupUsers.Count));

            // add our own columns
            if (Array.IndexOf<string>(gvUsers.DataKeyNames, GroupUsers.Query.Id.ToString()) == -1)
            {
                // The guard above works because DataKeyNames receives the Id field only at the end
                // of this block. A grid that already carries that key already has these columns.
                BoundField bf = new BoundField();
                bf.DataField = GroupUsers.Query.Id.ToString();
                // A hidden Id column keeps the user id in the grid without showing it.
                bf.Visible = false;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = GroupUsers.Query.DomainUserName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = GroupUsers.Query.LastName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = GroupUsers.Query.FirstName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = GroupUsers.Query.Email.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);
                // RowDataBound later finds this column by its header text and rewrites its value
                // in local time.
                bf = new BoundField();
                bf.DataField = GroupUsers.Query.CreatedUtc.ToString();
                bf.HeaderText = _createdHeaderText;
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Wrap = false;
                gvUsers.Columns.Add(bf);

                // RowDataBound finds this column by header text and shows disabled accounts in
                // bold red.
                bf = new BoundField();
                bf.DataField = GroupUsers.Query.Disabled.ToString();
                bf.HeaderText = _disabledHeaderText;
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvUsers.Columns.Add(bf);

                // After this assignment, later calls skip the column block.
                gvUsers.DataKeyNames = new string[] { GroupUsers.Query.Id.ToString() };
                // buttons load in rowdatabounds event
            }

            // The columns use names taken from GroupUsers.Query, so the data source must expose
            // fields with those names.
            this.gvUsers.DataSource = GroupUsers;

            this.gvUsers.DataBind(GroupUsers.Count);
        }
        #endregion

        #region Events


        /// <summary>
        /// CommandArgument holds the member's user id, which RowDataBound put there. Remove finds
        /// the membership row for this group and user and passes that row's id on, not the user id.
        /// </summary>
        protected void gvUsers_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Remove":
                    {
                        // Redirect to the remove user page.
                        UrlParams AdminGroupRemoveUserUrl = new UrlParams("~/Classic/Admin/AdminGroupRemoveUser.aspx");
                        GroupMembership oldMember = new GroupMembership();
                        oldMember.LoadCustom(editGroup.Id.Value, new Guid(e.CommandArgument as string));
                        // "N" format writes the Guid as 32 hex digits with no hyphens.
                        AdminGroupRemoveUserUrl["id"] = oldMember.Id.Value.ToString("N");
                        Response.Redirect(AdminGroupRemoveUserUrl.Url);
                    }
                    break;
            }
        }

        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no DataItem, so only data rows are handled.
            if (e.Row.RowType != DataControlRowType.DataRow) { return; }

            // Returns -1 when no column carries that header, and the styling is then skipped.
            int ccolIx = gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
            if (ccolIx > -1)
            {
                bool disabled = (bool)DataBinder.Eval(e.Row.DataItem, GroupUsers.Query.Disabled.ToString());
                if (disabled)
                {
                    e.Row.Cells[ccolIx].ForeColor = System.Drawing.Color.Red;
                    e.Row.Cells[ccolIx].Font.Bold = true;
                }
            }


            Guid userId = new Guid(DataBinder.Eval(e.Row.DataItem, GroupUsers.Query.Id.ToString()).ToString());
            var ibRemove = e.Row.FindControl("ibRemove") as ImageButton;
            // RowCommand turns this id string back into a Guid to find the membership.
            ibRemove.CommandArgument = DataBinder.Eval(e.Row.DataItem, GroupUsers.Query.Id.ToString()).ToString();
            // Signed-in users cannot remove themselves from the group named "Administrators". The
            // comparison ignores case, so "administrators" also counts.
            if (currentUser.Id.Value == userId && String.Compare(editGroup.Name, "Administrators", true) == 0)
            {
                ibRemove.Visible = false;
            }

            // A second rule applies only when the setting is on and the user is not an
            // administrator. It hides Remove for administrator members and for the user's own row.
            // Each row loads its own User record.
            User UserInLoopGroup = new User();
            if (UserInLoopGroup.LoadByPrimaryKey(userId) && !currentUser.IsAdministrator() && limitGroupAdminGroupAccessByGroupMembership)
            {
                if (UserInLoopGroup.IsAdministrator() || userId == currentUser.Id.Value)
                {
                    ibRemove.Visible = false;
                }
            }
            int colIx = gvUsers.GetColumnIndexByHeaderText(_createdHeaderText);
            if (colIx > -1)
            {
                // The cell text holds the stored UTC value as bound. It is parsed with the current
                // culture, marked as UTC and shifted to the server's local time: on a server at
                // UTC+2, 10:00 becomes 12:00.
                DateTime dt = DateTime.Parse(e.Row.Cells[colIx].Text);
                dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                dt = dt.ToLocalTime();
                e.Row.Cells[colIx].Text = dt.ToString();
            }
        }

        /// <summary>
        /// The collection is empty on postback, so it is rebuilt here. BindData then reads the new
        /// index back from session through SetPageFromSession.
        /// </summary>
        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Store selected grid page.
            Session.Add(sessionGroupUsersPageNo, e.NewPageIndex);
            // Rebind grid.
            BuildGroupUsers();
            BindData();

        }

        protected void ibAddUser_Click(object sender, ButtonEventArgs e)
        {
            // Redirect to the add user page.
            UrlParams AdminGroupAddUsersUrl = new UrlParams("~/Classic/Admin/AdminGroupAddUsers.aspx");
            // Passes the group id in "N" form so the add page knows which group to add members to.
            AdminGroupAddUsersUrl["id"] = editGroup.Id.Value.ToString("N");
            Response.Redirect(AdminGroupAddUsersUrl.Url);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }

        /// <summary>
        /// Clears all session variables used by this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
