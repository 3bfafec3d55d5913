/*
 * Admin page that lists the members of one group in a paged, sortable grid and lets the viewer
 * remove a member or go on to add users. OnInit reads the current user and the setting that limits
 * group admins, then OnLoad loads the group named by the "id" query string and sends the browser
 * back to the group list if the group is missing or not found. The member list is loaded and bound
 * on the first request and on each page change. The grid's columns are built in code once, guarded
 * by its data key names. Row binding decides for each row whether the remove button shows and
 * turns the created time from UTC into server local time.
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
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminGroupUsers : AdminBasePage
    {
        //--------------------------------------------------------------------------------
        // Class level declarations
        //--------------------------------------------------------------------------------
        #region Class level declarations

        private Group editGroup = new Group();
        /// <summary>
        /// Filled by BuildGroupUsers and used as the grid's data source. It starts empty on each
        /// request, so only the first request and page changes fill it.
        /// </summary>
        private UserCollection GroupUsers = new UserCollection();
        /// <summary>
        /// When true and the current user is not an administrator, RowDataBound hides the remove
        /// button on administrators' rows and on the viewer's own row.
        /// </summary>
        private bool limitGroupAdminGroupAccessByGroupMembership; 
        /// <summary>
        /// These header texts serve as column headers and also as the keys RowDataBound uses to
        /// find those columns again, so both uses must get the same text.
        /// </summary>
        private string _createdHeaderText = "";
        private string _disabledHeaderText = "";
        private User currentUser;

        //--------------------------------------------------------------------------------
        // Constants
        //--------------------------------------------------------------------------------
        #region Constants

        private const string sessionGroupUsersPageNo = "sessionGroupUsersPageNo";

        #endregion Constants

        #endregion

        //--------------------------------------------------------------------------------
        // Page OnInit, Load, and Unload
        //--------------------------------------------------------------------------------
        #region Page OnInit, Load, and Unload

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.Groups;
            base.OnInit(e);

            currentUser = myUtil.GetCurrentUser(this);
            limitGroupAdminGroupAccessByGroupMembership = new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership;
       }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The || short-circuits, so a missing id never reaches the Guid constructor. A
            // non-GUID id throws there instead of redirecting. Response.Redirect ends the
            // response, so nothing below runs for a bad id.
            if (Request.QueryString["id"] == null || !editGroup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminGroups.aspx");
            }

            // Loaded on every request, postbacks included, because RowDataBound looks up the
            // created and disabled columns by these texts.
            _createdHeaderText = GetLocalResourceObject("SR_DateCreated").ToString();
            _disabledHeaderText = GetLocalResourceObject("SR_AccountDisabled").ToString();
            
            // Postbacks other than a page change neither reload nor rebind the member list.
            if (!IsPostBack)
            {
                BuildGroupUsers();
                BindData();
            }
        }

        #endregion

        //--------------------------------------------------------------------------------
        // Supporting Functions
        //--------------------------------------------------------------------------------
        #region Supporting Functions

        private void BuildGroupUsers()
        {
            GroupUsers.LoadCustom(editGroup.Id.Value);
        }

        private void BindData()
        {
            labelGroupName.Text = editGroup.Name;
            labelGroupDescription.Text = editGroup.Description;

            // The stored page number and the member count go to the grid's SetPageFromSession. The
            // page it returns is written back, so the session holds the page the grid ends up on.
            Session.Add(sessionGroupUsersPageNo,
                gvUsers.SetPageFromSession(Session[sessionGroupUsersPageNo],
                    GroupUsers.Count));

            // Columns are added only while the Id field is not a data key name. The block ends by
            // making it one, so a later BindData does not add the columns twice.
            if (Array.IndexOf(gvUsers.DataKeyNames,
                GroupUsers.Query.Id.ToString()) == -1)
            {
                BoundField bField = new BoundField();

                // Hidden column that carries each user's Id.
                bField.DataField = GroupUsers.Query.Id.ToString();
                bField.Visible = false;
                gvUsers.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = GroupUsers.Query.DomainUserName.ToString();
                bField.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                bField.SortExpression = bField.DataField;
                bField.ItemStyle.Font.Bold = true;
                gvUsers.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = GroupUsers.Query.LastName.ToString();
                bField.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                bField.SortExpression = bField.DataField;
                gvUsers.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = GroupUsers.Query.FirstName.ToString();
                bField.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                bField.SortExpression = bField.DataField;
                gvUsers.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = GroupUsers.Query.Email.ToString();
                bField.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                bField.SortExpression = bField.DataField;
                gvUsers.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = GroupUsers.Query.CreatedUtc.ToString();
                bField.HeaderText = _createdHeaderText;
                bField.SortExpression = bField.DataField;
                bField.ItemStyle.Wrap = false;
                gvUsers.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = GroupUsers.Query.Disabled.ToString();
                bField.HeaderText = _disabledHeaderText;
                bField.SortExpression = bField.DataField;
                bField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvUsers.Columns.Add(bField);

                // Marks the columns as built for the check above.
                gvUsers.DataKeyNames = new string[] { GroupUsers.Query.Id.ToString() };
            }

            gvUsers.DataSource = GroupUsers;
            gvUsers.DataBind(GroupUsers.Count);
        }

        #endregion

        //--------------------------------------------------------------------------------
        // Event Handlers
        //--------------------------------------------------------------------------------
        #region Event Handlers

        #region gvUsers Events

        protected void gvUsers_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Only the "Remove" command is handled; any other command name is ignored.
            switch (e.CommandName)
            {
                case "Remove":
                    UrlParams url = new UrlParams("~/Admin/AdminGroupRemoveUser.aspx");
                    GroupMembership membership = new GroupMembership();
                    // The command argument is the user Id string that RowDataBound put on the
                    // row's remove button. The membership is found from the group Id and that user
                    // Id, and its Id goes to the removal page in "N" form (32 hex digits, no
                    // hyphens).
                    membership.LoadCustom(editGroup.Id.Value,
                        new Guid(e.CommandArgument as string));

                    url["id"] = membership.Id.Value.ToString("N");
                    Response.Redirect(url.Url);
                    break;
            }
        }

        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) { return; }

            // -1 means no column has this header, and the disabled styling is then skipped.
            int colIndex = gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
            if (colIndex > -1)
            {
                // The cast assumes the Disabled field binds as a bool.
                bool disabled = (bool)DataBinder.Eval(e.Row.DataItem,
                    GroupUsers.Query.Disabled.ToString());

                if (disabled)
                {
                    e.Row.Cells[colIndex].ForeColor = System.Drawing.Color.Red;
                    e.Row.Cells[colIndex].Font.Bold = true;
                }
            }

            Guid userId = new Guid(DataBinder.Eval(e.Row.DataItem,
                GroupUsers.Query.Id.ToString()).ToString());

            ImageButton ibtnRemove = (e.Row.FindControl("ibRemove") as ImageButton);
            ibtnRemove.CommandArgument = DataBinder.Eval(e.Row.DataItem,
                GroupUsers.Query.Id.ToString()).ToString();
            
            // The viewer can never remove themselves from a group named "Administrators", compared
            // case-insensitively.
            if (currentUser.Id.Value == userId 
                && string.Compare(editGroup.Name, "Administrators", true) == 0)
            { 
                ibtnRemove.Visible = false;
            }

            User rowUser = new User();

            // If the row's user cannot be loaded, the group-admin rule below is skipped and the
            // button keeps its earlier visibility.
            if (rowUser.LoadByPrimaryKey(userId))
            {
                // For example, with the setting on, a non-administrator viewer sees no remove
                // button on an administrator's row or on their own row, in any group.
                if (!currentUser.IsAdministrator() && limitGroupAdminGroupAccessByGroupMembership)
                {
                    if (rowUser.IsAdministrator() || userId == currentUser.Id.Value)
                    {
                        ibtnRemove.Visible = false;
                    }
                }
            }

            int columnIndex = gvUsers.GetColumnIndexByHeaderText(_createdHeaderText);
            if (columnIndex > -1)
            {
                // The cell holds the bound value's text, parsed with the current culture. It is
                // marked UTC and converted with the server's time zone, so 10:00 UTC shows as
                // 11:00 on a server at UTC+1.
                DateTime dt = DateTime.Parse(e.Row.Cells[columnIndex].Text);
                dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                dt = dt.ToLocalTime();

                e.Row.Cells[columnIndex].Text = dt.ToString();
            }
        }

        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Stored before rebinding so that SetPageFromSession in BindData moves the grid to the
            // new page.
            Session.Add(sessionGroupUsersPageNo, e.NewPageIndex);
            BuildGroupUsers();
            BindData();
        }

        #endregion

        #region Action Controls

        protected void ibAddUser_Click(object sender, ButtonEventArgs e)
        {
            UrlParams url = new UrlParams("~/Admin/AdminGroupAddUsers.aspx");
            // The group Id is passed in "N" form, the same form used for membership Ids above.
            url["id"] = editGroup.Id.Value.ToString("N");
            Response.Redirect(url.Url);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // On this page the call does nothing, so the stored page number stays in session.
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminGroups.aspx");
        }

        #endregion

        #endregion

        /// <summary>
        /// Left empty, so the group users page number is not cleared on leaving the page.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // do nothing for this page
        }
    }
}
