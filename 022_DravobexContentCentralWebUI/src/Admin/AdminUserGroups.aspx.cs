/*
 * Shows the groups that one user belongs to, on an admin page, and links out to pages that add or
 * remove memberships. OnInit sets the permission type and loads the signed-in user. OnLoad loads
 * the edited user from the "id" query value and redirects to the user list when there is no such
 * user or it is a backing service user. On first load it fills the group collection and binds the
 * grid. Row binding prepares each Remove button and converts the creation date, and paging keeps
 * the page number in session between requests.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminUserGroups :
        AdminBasePage
    {
        //-------------------------------------------------------------------------
        // Private Declarations

        private User editUser = new User();
        /// <summary>
        /// Signed-in user, loaded in OnInit before OnLoad and row binding compare against it.
        /// </summary>
        private User currentUser;
        private GroupCollection UserGroups = new GroupCollection();
        /// <summary>
        /// Localized header of the date column; it is set in OnLoad before BindData so row binding
        /// can find that column by this text.
        /// </summary>
        private string _createdHeaderText = "";

        /// <summary>
        /// Session key holding the grid's page index, written by paging and read back when binding.
        /// </summary>
        private const string sessionUserGroupsPageNo = "sessionUserGroupsPageNo";

        protected wucAdminTop WucAdminTop1;
        protected Label Label7;
        protected Label labelUserHeader;
        protected Label labelUserName;
        protected GridViewWithPageInfo gvGroups;
        protected WebImageButton ibAddGroup;
        protected WebImageButton ibBack;

        //-------------------------------------------------------------------------
        // Events

        protected override void OnInit(
            EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Users;

            base.OnInit(e);

            currentUser = myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(
            EventArgs e)
        {
            base.OnLoad(e);

            // Any request without an id, or with an id that loads no user, goes back to the user
            // list.
            if (Request.QueryString["id"] == null ||
                !editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                this.RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUsers.aspx");
                return;
            }

            if (editUser.Id.HasValue)
            {
                // Backing service users are not managed through this page, so the request is sent
                // back to the user list.
                if (new IntegrationClientManager().IsBackingServiceUser(editUser.Id.Value))
                {
                    this.RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                    return;
                }
            }

            _createdHeaderText = GetLocalResourceObject("SR_DateCreated").ToString();

            // Uses the full name when either part is present, e.g. first "Ana" and empty last
            // gives "Ana " trimmed to "Ana"; otherwise falls back to the user name.
            labelUserName.Text =
                !String.IsNullOrEmpty(editUser.FirstName) || !String.IsNullOrEmpty(editUser.LastName) ?
                    (editUser.FirstName + " " + editUser.LastName).Trim() :
                        editUser.UserName;
            
            if (!IsPostBack)
            {
                this.BuildUserGroups();
                this.BindData();
            }

            // Non-administrators under the membership-limit setting cannot add groups to a user
            // who already belongs to any group.
            if (!currentUser.IsAdministrator() &&
                new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership)
            {
                if (editUser.IsMemberOfAnyGroup)
                {
                    ibAddGroup.Visible = false;
                }
            }
        }

        private void BuildUserGroups()
        {
            // Loads the groups for the edited user's id; OnLoad has already redirected away when
            // no user was loaded.
            UserGroups.LoadCustom(
                editUser.Id.Value);
        }

        private void BindData()
        {
            // Restores the page index stored in session against the current row count, and stores
            // the returned value back under the same key.
            Session.Add(sessionUserGroupsPageNo,
                gvGroups.SetPageFromSession(Session[sessionUserGroupsPageNo],
                    UserGroups.Count));

            // DataKeyNames is assigned only at the end of this block, so finding the Id key there
            // means the columns were already added; this stops duplicate columns on later binds
            // such as paging.
            if (Array.IndexOf(gvGroups.DataKeyNames,
                    UserGroups.Query.Id.ToString()) == -1)
            {
                BoundField bf = new BoundField();
                bf.DataField = UserGroups.Query.Id.ToString();
                bf.Visible = false;
                gvGroups.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = UserGroups.Query.Name.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                gvGroups.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = UserGroups.Query.Description.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bf.SortExpression = bf.DataField;
                gvGroups.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = UserGroups.Query.CreatedUtc.ToString();
                bf.HeaderText = _createdHeaderText;
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Wrap = false;
                gvGroups.Columns.Add(bf);

                gvGroups.DataKeyNames = new String[1] 
                    { UserGroups.Query.Id.ToString() };
            }

            gvGroups.DataSource = UserGroups;
            gvGroups.DataBind(UserGroups.Count);
        }

        protected void gvGroups_RowCommand(
            object sender,
            GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Remove":
                    // Finds the membership row for the clicked group and this user, then sends its
                    // id in "N" form, 32 hex digits without hyphens, to the remove page.
                    UrlParams removeGroupUserPage = 
                        new UrlParams("~/Admin/AdminUserRemoveGroup.aspx");
                    GroupMembership gm = new GroupMembership();
                    gm.LoadCustom(new Guid(e.CommandArgument as String),
                        editUser.Id.Value);
                    removeGroupUserPage["id"] = 
                        gm.Id.Value.ToString("N");
                    Response.Redirect(removeGroupUserPage.Url);
                    break;
            }
        }

        protected void gvGroups_RowDataBound(
            object sender, 
            GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
                return;

            string groupName =
                DataBinder.Eval(e.Row.DataItem,
                    UserGroups.Query.Name.ToString()).ToString();
            // The Remove button carries the group id so RowCommand can find the matching
            // membership.
            ImageButton ibRemove = e.Row.FindControl("ibRemove") as ImageButton;
            ibRemove.CommandArgument =
                DataBinder.Eval(e.Row.DataItem,
                UserGroups.Query.Id.ToString()).ToString();

            // Users editing their own account cannot drop their Administrators membership; the
            // name match here ignores case.
            if (editUser.Id.Value == currentUser.Id.Value)
            {
                if (String.Compare(groupName, "Administrators", true) == 0)
                {
                    ibRemove.Visible = false;
                }
            }

            // Under the membership-limit setting, non-administrators cannot remove anyone from
            // Administrators; this match is case-sensitive.
            if (!currentUser.IsAdministrator() &&
                new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership)
            {
                // Cannot remove membership in the Administrators group
                if (groupName == "Administrators")
                {
                    ibRemove.Visible = false;
                }
            }

            // Returns -1 when no column has this header, in which case the cell text is left as
            // bound.
            int dateCreatedIndex = gvGroups.GetColumnIndexByHeaderText(_createdHeaderText);
            if (dateCreatedIndex > -1)
            {
                // The stored time is parsed, marked as UTC and shown in the server's local time
                // zone, so 12:00 UTC appears as the server's local equivalent.
                DateTime dateCreated =
                    DateTime.Parse(e.Row.Cells[dateCreatedIndex].Text);
                dateCreated =
                    DateTime.SpecifyKind(dateCreated,
                        DateTimeKind.Utc);
                dateCreated = dateCreated.ToLocalTime();
                e.Row.Cells[dateCreatedIndex].Text =
                    dateCreated.ToString();
            }
        }

        protected void gvGroups_PageIndexChanging(
            object sender,
            GridViewPageEventArgs e)
        {
            // The new index is saved before rebinding so that BindData reads it back from session.
            Session.Add(sessionUserGroupsPageNo,
                e.NewPageIndex);

            this.BuildUserGroups();
            this.BindData();
        }

        protected void ibAddGroup_Click(
            object sender,
            ButtonEventArgs e)
        {
            // Passes the edited user's id in "N" form to the page that adds groups.
            UrlParams addFieldsToGroupPage = new UrlParams("~/Admin/AdminUserAddGroups.aspx");
            addFieldsToGroupPage["id"] =
                editUser.Id.Value.ToString("N");
            Response.Redirect(addFieldsToGroupPage.Url);
        }

        protected void ibBack_Click(
            object sender,
            ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
