/*
 * Lists users in a filterable, paged grid and sends the admin to detail, group, permission,
 * catalog or delete pages for a chosen row. OnInit works out, from the current user's role,
 * permissions and the admin permission settings, flags that govern which users are listed and
 * which row buttons appear. BindData loads the allowed users, builds the grid columns once and
 * binds them. dgUsers_ItemDataBound then formats each row at the column positions BindData
 * recorded. The filter and page number live in session, and both new-user buttons check the
 * licence first.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Linq;
using System.Net.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Summary description for AdminUsers.
	/// </summary>
    public class AdminUsers : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divClear;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibClear;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibFilter;
        protected System.Web.UI.WebControls.TextBox textFilter;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divNoUsers;
        protected System.Web.UI.WebControls.Label labelNoUsers;
        protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgUsers;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibNewUser;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibNewActiveDirectoryUser;
        protected System.Web.UI.WebControls.Label labelError;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        
        /// <summary>
        /// Grid column positions set by BindData. The value -1 means the columns have not been
        /// built in this page instance, and colIdIndex doubles as that flag.
        /// </summary>
        private int colIdIndex = -1;
        private int createdIndex = -1;
        private int disabledIndex = -1;
        private int guestIndex = -1;
        private int activeDirectoryIndex = -1;

        /// <summary>
        /// Set in OnInit. It is compared with each row's id and used for group-link checks.
        /// </summary>
        private User currentUser;
        private bool isAdmin;
        private bool hasGroupAdminPermission;
        private bool hasCatalogAdminPermission;
        private bool canEditDocTypePermissionsForAllUsers;
        /// <summary>
        /// Computed once in OnInit from isAdmin and the admin permission settings, then read by
        /// BindData and, for every row, by dgUsers_ItemDataBound.
        /// </summary>
        private bool limitGroupAdminGroupAccessByGroupMembership;
        private bool limitCatalogAdminCatalogAccessByCatalogMembership;
        private bool limitCatalogAdminMemberAccessByGroupMembership;

        /// <summary>
        /// Read for its edition and user model. The Workgroup edition hides and refuses Active
        /// Directory users, and the concurrent model caps new users at NumberOfUsers.
        /// </summary>
        private UserLicense _license = new UserLicense();
        /// <summary>
        /// Loaded with the enabled domains in OnLoad. Its count decides whether the Active
        /// Directory button is shown.
        /// </summary>
        private ActiveDirectoryDomainCollection _adDomains = new ActiveDirectoryDomainCollection();

        /// <summary>
        /// Session keys for the page number and the filter, so both survive leaving the page and
        /// coming back.
        /// </summary>
        private const string sessionUsersPageNo = "sessionUsersPageNo";
        private const string sessionUsersFilter = "sessionUsersFilter";

        /// <summary>
        /// Passed as the last format argument of the licence error messages.
        /// </summary>
        private const string DravobexLink = "<a href='http://www.dravobex.example/' " +
            "target='dravobexWeb'>Dravobex</a>";
        
        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit so the value is in place while the base page initialises.
            this.PagePermissionType = AdminPermission.PermissionType.Users;
            base.OnInit(e);

            this.currentUser = myUtil.GetCurrentUser(this);

            // Drives the group-limit flag below. The two permission flags that follow decide the
            // Groups and Permissions row buttons.
            this.isAdmin = this.currentUser.IsAdministrator();

            this.hasGroupAdminPermission = AdminPermission.UserHasSpecifiedPermissions(
                (Guid)this.currentUser.Id, AdminPermission.PermissionType.Groups);
            this.hasCatalogAdminPermission = AdminPermission.UserHasSpecifiedPermissions(
                (Guid)this.currentUser.Id, AdminPermission.PermissionType.Catalogs);

            #region Permission Limits
            //--------------------------------------------------------------
            // NOTE:  The AdminGroups and AdminUsers screens reference the
            // AdminPermissionSettings section (which comes from the CC
            // Setup tool) and the User.CurrentUserHasLinkToUserByGroupMembership
            // and User.CurrentUserHasGroupByGroupMembership methods. Any
			// time we make changes here those other screens will probably
			// need to be updated as well (and vice-versa).
            //--------------------------------------------------------------
            this.limitGroupAdminGroupAccessByGroupMembership =
                (!this.isAdmin)
                &&
                (new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership);

            // The group limit just above is always false for administrators, but this setting and
            // the next are taken from the settings as they are, whatever the user's role.
            this.limitCatalogAdminMemberAccessByGroupMembership =
                new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.AdminPermissionSettings().LimitCatalogAdminMemberAccessByGroupMembership;

            this.limitCatalogAdminCatalogAccessByCatalogMembership =
                new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.AdminPermissionSettings().LimitCatalogAdminCatalogAccessByCatalogMembership;

            // True for administrators, and for anyone when the member-access limit is off. When
            // false, the Permissions button shows only for users linked to the current user by
            // group membership.
            this.canEditDocTypePermissionsForAllUsers =
                this.isAdmin || !this.limitCatalogAdminMemberAccessByGroupMembership;

            #endregion
        }
        protected override void OnLoad(EventArgs e)
        {  
            base.OnLoad(e);  

            // Reset on every request so a licence error from an earlier postback does not stay on
            // screen.
            this.labelError.Text = "";
            this.labelError.Visible = false;

            // The button appears only when at least one enabled domain exists and the edition is
            // not Workgroup.
            this._adDomains.LoadEnabled();
            this.ibNewActiveDirectoryUser.Visible = (this._adDomains.Count > 0) &&
                !(this._license.Edition == ContentCentralEdition.Workgroup);

            //--------------------------------------------------------------
            // Add the ImageButton's ID to the __EVENTTARGET input
            // control to support keypress events on this text box.
            //-------------------------------------------------------------- 
            this.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.ID);
            
            // BindData runs here only on the first request. On postbacks the paging, filter, clear
            // and licence-error handlers call it instead.
            if (!IsPostBack)
            {
                // A stored empty filter leaves the text box as it is.
                if (Session[sessionUsersFilter] != null)
                {
                    string stringTemp = (string)Session[sessionUsersFilter];
                    if (!String.IsNullOrEmpty(stringTemp))
                    {
                        this.textFilter.Text = stringTemp;
                    }
                }

                BindData();     // does filtering and session PageNo
            }

            // Posted text is already loaded at this point, so after a filter click this reflects
            // the new filter. ibClear_Click hides divClear itself because it empties the box after
            // this line has run.
            this.divClear.Visible = !String.IsNullOrEmpty(this.textFilter.Text.Trim());
        }
        private void BindData()
        {
            UserCollection users = new UserCollection();

            // Administrators, and every user when the group limit is off, see all users, narrowed
            // by the trimmed filter when the box is not empty. Otherwise only users who share a
            // group with the current user or have no group are loaded, with the filter passed
            // along.
            if (currentUser.IsAdministrator() || (!this.limitGroupAdminGroupAccessByGroupMembership))
            {
                if (String.IsNullOrEmpty(this.textFilter.Text))
                {
                    users.LoadAll();
                }
                else
                {
                    users.LoadByFilter(this.textFilter.Text.Trim());
                }
            }
            else if (this.limitGroupAdminGroupAccessByGroupMembership)
            {
                users.LoadByCurrentUserGroupMembershipAndUsersWithoutGroup(
                    (Guid)this.currentUser.Id, this.textFilter.Text.Trim());
            }

            // SetPageFromSession takes the stored page and the row count and returns a page
            // number. That number is saved back so later requests start from it.
            Session.Add(sessionUsersPageNo, dgUsers.SetPageFromSession(Session[sessionUsersPageNo] , users.Count));

            // The field starts at -1 in each page instance, so the column set is built on the
            // first BindData call and not again in the same instance.
            if (colIdIndex == -1)
            {
                System.Web.UI.WebControls.BoundColumn column = new System.Web.UI.WebControls.BoundColumn();
                // This Id column is hidden. Setting DataKeyField to the same field below makes
                // each row's Id available through DataKeys for dgUsers_ItemCommand.
                column.DataField = users.Query.Id.ToString();
                column.Visible = false;
                dgUsers.Columns.Add(column);

                colIdIndex = dgUsers.Columns.IndexOf(column);

                // ~~~~ DomainUserName ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                column.DataField = users.Query.DomainUserName.ToString();
                column.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                column.SortExpression = column.DataField;
                column.ItemStyle.Font.Bold = true;
                dgUsers.Columns.Add(column);

                // ~~~~ LastName ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                column.DataField = users.Query.LastName.ToString();
                column.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                column.SortExpression = column.DataField;
                dgUsers.Columns.Add(column);
				
				// ~~~~ FirstName ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                column.DataField = users.Query.FirstName.ToString();
                column.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                column.SortExpression = column.DataField;
                dgUsers.Columns.Add(column);
				
				// ~~~~ EmailAddress  ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                column.DataField = users.Query.Email.ToString();
                column.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                column.SortExpression = column.DataField;
                dgUsers.Columns.Add(column);

                // ~~~~ ActiveDirectory  ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                // Bound to the Active Directory id, but dgUsers_ItemDataBound overwrites each data
                // cell with a localised Yes or No, so the raw value is not shown.
                column.DataField = users.Query.ActiveDirectoryId.ToString();
                column.HeaderText = GetLocalResourceObject("SR_ActiveDirectory").ToString();
                column.SortExpression = column.DataField;
                column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                dgUsers.Columns.Add(column);

                // IndexOf records the actual position, so the row handler addresses the right cell
                // whatever columns the grid already held.
                activeDirectoryIndex = dgUsers.Columns.IndexOf(column);

                // ~~~~ Guest ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                column.DataField = users.Query.Guest.ToString();
                column.HeaderText = GetLocalResourceObject("SR_Guest").ToString();
                column.SortExpression = column.DataField;
                column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                dgUsers.Columns.Add(column);

                guestIndex = dgUsers.Columns.IndexOf(column);

                // ~~~~ Disabled ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                column.DataField = users.Query.Disabled.ToString();
                column.HeaderText = GetLocalResourceObject("SR_AccountDisabled").ToString();
                column.SortExpression = column.DataField;
                column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                dgUsers.Columns.Add(column);

                disabledIndex = dgUsers.Columns.IndexOf(column);

                // ~~~~ Date Created ~~~~
                column = new System.Web.UI.WebControls.BoundColumn();
                // Holds the UTC creation time as text; dgUsers_ItemDataBound converts it to the
                // server's local time.
                column.DataField = users.Query.CreatedUtc.ToString();
                column.HeaderText = GetLocalResourceObject("SR_DateCreated").ToString();
                column.SortExpression = column.DataField;
                column.ItemStyle.Wrap = false;
                dgUsers.Columns.Add(column);

                createdIndex = dgUsers.Columns.IndexOf(column);

                //-----

                dgUsers.DataKeyField = users.Query.Id.ToString();
            }

            // With no users the grid is hidden and divNoUsers is shown instead.
            dgUsers.DataSource = users;
            if (users.Count > 0)
            {
                dgUsers.Visible = true;
                dgUsers.DataBind(users.Count);
                divNoUsers.Visible = false;
            }
            else
            {
                dgUsers.Visible = false;
                divNoUsers.Visible = true;
            }
        }
        protected void dgUsers_ItemDataBound(Object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            UserCollection users = new UserCollection();

            // Header, footer and pager rows carry no user, so only data rows are processed.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
            {
                User data = e.Item.DataItem as User;

                // Disabled accounts get a red, bold flag cell.
                if ((bool)data.Disabled)
                {
                    e.Item.Cells[disabledIndex].ForeColor = Color.Red;
                    e.Item.Cells[disabledIndex].Font.Bold = true;
                }

                // Each of the three flag cells is first set to No and then overwritten with Yes
                // when its flag holds, replacing the bound raw value.
                e.Item.Cells[activeDirectoryIndex].Text = GetLocalResourceObject("SR_No").ToString();
                if (data.ActiveDirectoryId.HasValue)
                {
                    e.Item.Cells[activeDirectoryIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
                }

                e.Item.Cells[guestIndex].Text = GetLocalResourceObject("SR_No").ToString();
                if (data.IsGuest)
                {
                    e.Item.Cells[guestIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
                }

                e.Item.Cells[disabledIndex].Text = GetLocalResourceObject("SR_No").ToString();
                if ((bool)data.Disabled)
                {
                    e.Item.Cells[disabledIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
                }

                // remove ability to delete yourself
                if (data.Id == this.currentUser.Id)
                {
                    System.Web.UI.WebControls.ImageButton ibDelete = null;
                    // FindControl searches only this row, so the Delete button is hidden on the
                    // current user's own row alone.
                    ibDelete = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibDelete");
                    ibDelete.Visible = false;
                }
                // Without the Groups permission, the Groups button is hidden on every row.
                if (!hasGroupAdminPermission)
                {
                	// ~~~~ Group Assignment ~~~~
	                System.Web.UI.WebControls.ImageButton ibGroups = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibGroups");
                    if (ibGroups != null)
                    {
                        ibGroups.Visible = false;
                    }
                }
            	// ~~~~ permissions ~~~~
	            System.Web.UI.WebControls.ImageButton ibPermissions = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibPermissions");
                // Without catalog admin permission, the Permissions button is hidden on every row.
                // With that permission but canEditDocTypePermissionsForAllUsers false, it stays
                // visible only on rows whose user is linked to the current user by group
                // membership.
                if (ibPermissions != null)
                {
                    if (!this.hasCatalogAdminPermission)
                    {
                        ibPermissions.Visible = false;
                    }
                    else if (!this.canEditDocTypePermissionsForAllUsers)
                    {
                        if (!Dravobex.ContentCentral.BusinessObjects.User.CurrentUserHasLinkToUserByGroupMembership (
                            (Guid)this.currentUser.Id, (Guid)data.Id))
                        {
                            ibPermissions.Visible = false;
                        }
                    }
                }
            	// ~~~~ catalog access ~~~~
                if (!this.isAdmin || !this.limitCatalogAdminCatalogAccessByCatalogMembership)
                {
                    // Reached when the user is not an administrator or the catalog-membership
                    // limit is off, so this button stays visible only for administrators while
                    // that limit is on.
                    System.Web.UI.WebControls.ImageButton ibAdminCatalogs = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibAdminCatalogs");
                    if (ibAdminCatalogs != null)
                    {
                        ibAdminCatalogs.Visible = false;
                    }
                }
                
            	// ~~~~ Created ~~~~
	            if (createdIndex > -1)
	            {
		            // SpecifyKind marks the parsed text as UTC before ToLocalTime moves it to the
		            // server's time zone. For example, 10:00 becomes 12:00 on a server two hours
		            // ahead of UTC.
		            DateTime dt = System.DateTime.Parse(e.Item.Cells[createdIndex].Text);
		            dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
		            dt = dt.ToLocalTime();
		            e.Item.Cells[createdIndex].Text = dt.ToString();
	            }
            }
        }
        protected void dgUsers_ItemCommand(Object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Only data rows can issue a command; other row types are ignored.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
            {
                UrlParams redirectUrl = null;

                switch (e.CommandName)
                {
                    // Details shares its branch with default, so any unrecognised command name
                    // also opens the details page.
                    case "Details" :
                    default:
                        redirectUrl = new UrlParams("~/Classic/Admin/AdminUserDetails.aspx");
                        // DataKeys holds each row's Id because DataKeyField was set to the Id
                        // field. The N format writes the Guid as 32 hex digits without hyphens.
                        redirectUrl["id"] = ((Guid)this.dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(redirectUrl.Url);
                        break;

                    case "Groups" :
                        redirectUrl = new UrlParams("~/Classic/Admin/AdminUserGroups.aspx");
                        redirectUrl["id"] = ((Guid)this.dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(redirectUrl.Url);
                        break;

                    case "Permissions" :
                        redirectUrl = new UrlParams("~/Classic/Admin/AdminUserPermissions.aspx");
                        redirectUrl["id"] = ((Guid)this.dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(redirectUrl.Url);
                        break;

                    case "AdminCatalogs" :
                        redirectUrl = new UrlParams("~/Classic/Admin/AdminUserCatalogs.aspx");
                        redirectUrl["id"] = ((Guid)this.dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(redirectUrl.Url);
                        break;
					
					case "Delete":
			            // Delete only redirects with the row's id; nothing is removed on this
			            // page.
			            redirectUrl = new UrlParams("~/Classic/Admin/AdminDeleteUser.aspx");
                        redirectUrl["id"] = ((Guid)this.dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(redirectUrl.Url);
			    		break;
                }
            }
        }
        protected void dgUsers_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Storing the new index first lets the SetPageFromSession call in BindData pick it up.
			Session.Add(sessionUsersPageNo, e.NewPageIndex);
			this.BindData();
        }
        protected void ibFilter_Click(object sender, ButtonEventArgs e)
        {
            // Page 0 makes a new filter start at the first page. The trimmed filter is stored so
            // OnLoad restores it on a later first visit.
            Session.Add(sessionUsersPageNo, 0);
            Session.Add(sessionUsersFilter, this.textFilter.Text.Trim());

            this.BindData();
        }
        protected void ibClear_Click(object sender, ButtonEventArgs e)
        {
            // An empty stored filter is skipped by OnLoad, so the box also stays empty on the next
            // visit.
            this.textFilter.Text = "";

            Session.Add(sessionUsersPageNo, 0);
            Session.Add(sessionUsersFilter, this.textFilter.Text.Trim());
            this.divClear.Visible = false;

            this.BindData();
        }
        protected void ibNewUser_Click(object sender, ButtonEventArgs e)
        {
            // Only the concurrent model is capped. For example, with NumberOfUsers at 25 and 25
            // licensable users, the count is not below the limit, so the error shows and no
            // redirect happens.
            if (_license.UserModel == UserModel.Concurrent)
            {
                int userCount = Dravobex.ContentCentral.BusinessObjects.User.TotalLicensableUserCount();
                if (userCount >= _license.NumberOfUsers)
                {
                    // The licensed number and the link are the first and second format arguments
                    // of the localised message.
                    labelError.Text = String.Format(
                        GetLocalResourceObject("SR_LicensedUsers").ToString(), 
                        _license.NumberOfUsers, DravobexLink);

                    labelError.Visible = true;
                    // OnLoad binds only on the first request, so the grid is bound here before the
                    // page returns with the error.
                    BindData();
                    return;
                }
            }

            Response.Redirect("~/Classic/Admin/AdminNewUser.aspx");
        }
        protected void ibNewActiveDirectoryUser_Click(object sender, ButtonEventArgs e)
        {
            // The edition test comes before the licence count, so a Workgroup licence always gets
            // the Active Directory message.
            if (_license.Edition == ContentCentralEdition.Workgroup)
            {
				labelError.Text = String.Format(GetLocalResourceObject("SR_WorkgroupDoesNotSupportActiveDirectory").ToString(), DravobexLink);

                labelError.Visible = true;
                BindData();
                return;
            }

            // Same concurrent-user cap as ibNewUser_Click, applied only after the edition test
            // passes.
            if (_license.UserModel == UserModel.Concurrent)
            {
                int userCount = Dravobex.ContentCentral.BusinessObjects.User.TotalLicensableUserCount();
                if (userCount >= _license.NumberOfUsers)
                {
                    labelError.Text = String.Format(
                        GetLocalResourceObject("SR_LicensedUsers").ToString(),
                        _license.NumberOfUsers, DravobexLink);

                    labelError.Visible = true;
                    BindData();
                    return;
                }
            }

            Response.Redirect("~/Classic/Admin/AdminNewActiveDirectoryUser.aspx");
        }
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // Leaves the filter and page number in session, so they are restored when the list is
            // opened again.
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }

        /// <summary>
        /// Since this is not a Modal Dialog we don't need to remove any session vars.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // Intentionally left blank.
        }
	}
}
