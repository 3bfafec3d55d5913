/*
 * Admin list of users. OnInit reads the current user's role, permissions and permission settings
 * into fields. BindData loads the users and builds the grid columns once per page instance, then
 * binds. The user set is all users, users matching a filter, or only users linked to the current
 * user through groups. dgUsers_ItemDataBound uses the OnInit fields to turn flag columns into
 * localized Yes/No text, hide row buttons the current user may not use, and show creation times in
 * local time. The filter text and page number are kept in session across visits. Row commands and
 * the New buttons redirect to the matching admin page; the New buttons first pass a license check.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using PermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;


namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    ///		Summary description for AdminUsers.
    /// </summary>
    public class AdminUsers : AdminBasePage
    {
        /// <summary>
        /// Signed-in user, set in OnInit. Its Id drives the permission lookups, the own-row Delete
        /// rule and the group-linked user loading.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.User currentUser;
        /// <summary>
        /// Role and setting flags computed once per request in OnInit and read by BindData and
        /// dgUsers_ItemDataBound for each row.
        /// </summary>
        private bool isAdmin;
        private bool hasGroupAdminPermission;
        private bool hasCatalogAdminPermission;
        private bool canEditDocTypePermissionsForAllUsers;
        private bool limitGroupAdminGroupAccessByGroupMembership;
        private bool limitCatalogAdminCatalogAccessByCatalogMembership;
        private bool limitCatalogAdminMemberAccessByGroupMembership;

        /// <summary>
        /// Cell positions in dgUsers, -1 until BindData adds the columns and records where they
        /// sit. colIdIndex at -1 triggers column creation, and createdIndex &gt; -1 guards the date
        /// conversion.
        /// </summary>
        private int colIdIndex = -1;
        private int createdIndex = -1;
        private int disabledIndex = -1;
        private int guestIndex = -1;
        private int activeDirectoryIndex = -1;
        
        /// <summary>
        /// Read for the edition, the user model and the licensed user count used by the New
        /// buttons.
        /// </summary>
        private readonly UserLicense _license = new UserLicense();
        /// <summary>
        /// Enabled Active Directory domains, loaded in OnLoad. With none, the Active Directory New
        /// button stays hidden.
        /// </summary>
        private readonly ActiveDirectoryDomainCollection _adDomains
            = new ActiveDirectoryDomainCollection();

        /// <summary>
        /// Session keys for the current page number and filter text, shared by OnLoad, BindData and
        /// the filter, clear and paging handlers.
        /// </summary>
        private const string sessionUsersPageNo = "sessionUsersPageNo";
        private const string sessionUsersFilter = "sessionUsersFilter";
        /// <summary>
        /// Link inserted into the license and edition error messages.
        /// </summary>
        private const string DravobexLink = "<a href='http://www.dravobex.example/' target='dravobexWeb'>Dravobex</a>";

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

        protected override void OnInit(EventArgs e)
        {
            // The page's required permission is assigned before base.OnInit runs.
            this.PagePermissionType = PermissionType.Users;
            
            base.OnInit(e);

            this.currentUser = myUtil.GetCurrentUser(this);
            
            this.isAdmin = this.currentUser.IsAdministrator();
            this.hasGroupAdminPermission = AdminPermission.UserHasSpecifiedPermissions(
                (Guid)this.currentUser.Id, PermissionType.Groups);
            this.hasCatalogAdminPermission = AdminPermission.UserHasSpecifiedPermissions(
                (Guid)this.currentUser.Id, PermissionType.Catalogs);
            // Only non-administrators are limited; for an administrator this stays false whatever
            // the setting says.
            this.limitGroupAdminGroupAccessByGroupMembership = !this.isAdmin
                && (new AdminPermissionSettings()).LimitGroupAdminGroupAccessByGroupMembership;

            AdminPermissionSettings permissionSettings = new AdminPermissionSettings();
            this.limitCatalogAdminMemberAccessByGroupMembership = permissionSettings.LimitCatalogAdminMemberAccessByGroupMembership;
            this.limitCatalogAdminCatalogAccessByCatalogMembership = permissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership;
            // True for administrators, and for anyone when catalog admin member access is not
            // limited by group membership. When false, the Permissions button shows only for
            // group-linked users.
            this.canEditDocTypePermissionsForAllUsers = this.isAdmin || !this.limitCatalogAdminMemberAccessByGroupMembership;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelError.Text = String.Empty;
            labelError.Visible = false;

            // The Active Directory button shows only with at least one enabled domain and an
            // edition other than Workgroup.
            _adDomains.LoadEnabled();
            ibNewActiveDirectoryUser.Visible = _adDomains.Count > 0
                && _license.Edition != ContentCentralEdition.Workgroup;

            Page.ClientScript.RegisterHiddenField("__EVENTTARGET", this.ibFilter.ID);

            // On first load only, a non-empty filter saved in session is restored into the box
            // before binding. On postbacks the event handlers rebind.
            if (!IsPostBack)
            {
                if (Session[AdminUsers.sessionUsersFilter] != null)
                {
                    string filter = (string)Session[AdminUsers.sessionUsersFilter];
                    if (!String.IsNullOrEmpty(filter))
                    {
                        textFilter.Text = filter;
                    }
                }
                this.BindData();
            }
            
            // The Clear button shows only while the filter box holds non-blank text.
            this.divClear.Visible = !String.IsNullOrEmpty(textFilter.Text.Trim());
        }

        private void BindData()
        {
            UserCollection users = new UserCollection();
            // Administrators, and everyone when group access is not limited, see all users or
            // those matching the trimmed filter. Otherwise only users sharing a group with the
            // current user plus users in no group are loaded, narrowed by the same text.
            if (this.currentUser.IsAdministrator()
                || !this.limitGroupAdminGroupAccessByGroupMembership)
            {
                // The emptiness check uses the untrimmed text, so a filter of only spaces reaches
                // LoadByFilter as an empty string.
                if (String.IsNullOrEmpty(textFilter.Text))
                {
                    users.LoadAll();
                }
                else
                {
                    users.LoadByFilter(textFilter.Text.Trim());
                }
            }
            else // Not Administrator and limitGroupAdminGroupAccessByGroupMembership is true
            {
                users.LoadByCurrentUserGroupMembershipAndUsersWithoutGroup(
                    (Guid)currentUser.Id.Value, textFilter.Text.Trim());
            }

            // SetPageFromSession gets the saved page number and the row count and returns the page
            // to show. That value is written back to session so later requests start from it.
            this.Session.Add(AdminUsers.sessionUsersPageNo,
                dgUsers.SetPageFromSession(this.Session[AdminUsers.sessionUsersPageNo], users.Count));

            // Columns are built once per page instance. The hidden Id column comes first, and
            // DataKeyField uses the same Id field so row commands can read each row's user id.
            if (colIdIndex == -1)
            {
                BoundColumn col;
                col = new BoundColumn();
                col.DataField = users.Query.Id.ToString();
                col.Visible = false;
                dgUsers.Columns.Add(col);
                colIdIndex = dgUsers.Columns.IndexOf((DataGridColumn)col);

                col = new BoundColumn();
                col.DataField = users.Query.DomainUserName.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_Username").ToString();
                col.SortExpression = col.DataField;
                col.ItemStyle.Font.Bold = true;
                dgUsers.Columns.Add(col);

                col = new BoundColumn();
                col.DataField = users.Query.LastName.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_LastName").ToString();
                col.SortExpression = col.DataField;
                dgUsers.Columns.Add(col);

                col = new BoundColumn();
                col.DataField = users.Query.FirstName.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_FirstName").ToString();
                col.SortExpression = col.DataField;
                dgUsers.Columns.Add(col);

                col = new BoundColumn();
                col.DataField = users.Query.Email.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_EmailAddress").ToString();
                col.SortExpression = col.DataField;
                dgUsers.Columns.Add(col);

                col = new BoundColumn();
                col.DataField = users.Query.ActiveDirectoryId.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_ActiveDirectory").ToString();
                col.SortExpression = col.DataField;
                col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                dgUsers.Columns.Add(col);
                // The indexes recorded after adding a column are the cell positions that
                // dgUsers_ItemDataBound rewrites.
                activeDirectoryIndex = dgUsers.Columns.IndexOf(col);

                col = new BoundColumn();
                col.DataField = users.Query.Guest.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_Guest").ToString();
                col.SortExpression = col.DataField;
                col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                dgUsers.Columns.Add(col);
                guestIndex = dgUsers.Columns.IndexOf(col);

                col = new BoundColumn();
                col.DataField = users.Query.Disabled.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_AccountDisabled").ToString();
                col.SortExpression = col.DataField;
                col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                dgUsers.Columns.Add(col);
                disabledIndex = dgUsers.Columns.IndexOf(col);

                col = new BoundColumn();
                col.DataField = users.Query.CreatedUtc.ToString();
                col.HeaderText = this.GetLocalResourceObject("SR_DateCreated").ToString();
                col.SortExpression = col.DataField;
                col.ItemStyle.Wrap = false;
                dgUsers.Columns.Add(col);
                createdIndex = dgUsers.Columns.IndexOf(col);

                dgUsers.DataKeyField = users.Query.Id.ToString();
            }

            dgUsers.DataSource = users;
            // With no users, the grid is hidden and the no-users message is shown instead.
            if (users.Count > 0)
            {
                dgUsers.Visible = true;
                dgUsers.DataBind(users.Count);
                this.divNoUsers.Visible = false;
            }
            else
            {
                dgUsers.Visible = false;
                this.divNoUsers.Visible = true;
            }
        }

        protected void dgUsers_ItemDataBound(
            object sender, DataGridItemEventArgs e)
        {
            UserCollection users = new UserCollection();
            // Only data rows are changed; header, footer and pager rows pass through untouched.
            if (e.Item.ItemType == ListItemType.Item
                || e.Item.ItemType == ListItemType.AlternatingItem
                || e.Item.ItemType == ListItemType.SelectedItem )
            {
                User user = e.Item.DataItem as User;

                // Disabled accounts get a bold red Account Disabled cell.
                if (((esUser)user).Disabled.Value)
                {
                    e.Item.Cells[this.disabledIndex].ForeColor = Color.Red;
                    e.Item.Cells[this.disabledIndex].Font.Bold = true;
                }

                // Set active directory column
                e.Item.Cells[activeDirectoryIndex].Text = this.GetLocalResourceObject("SR_No").ToString();
                // Each flag cell is first set to the localized No and switched to Yes when the
                // flag holds. E.g. a user with an ActiveDirectoryId shows Yes in the Active
                // Directory column.
                if (user.ActiveDirectoryId.HasValue)
                {
                    e.Item.Cells[activeDirectoryIndex].Text = this.GetLocalResourceObject("SR_Yes").ToString();
                }

                e.Item.Cells[guestIndex].Text = this.GetLocalResourceObject("SR_No").ToString();
                if (user.IsGuest)
                {
                    e.Item.Cells[guestIndex].Text = this.GetLocalResourceObject("SR_Yes").ToString();
                }

                e.Item.Cells[disabledIndex].Text = this.GetLocalResourceObject("SR_No").ToString();
                if (user.Disabled.Value)
                {
                    e.Item.Cells[disabledIndex].Text = this.GetLocalResourceObject("SR_Yes").ToString();
                }

                // The Delete button is hidden on the current user's own row, so nobody can start
                // deleting themselves from this list.
                if (((esUser)user).Id.Value == ((esUser)this.currentUser).Id.Value)
                {
                    ImageButton ib = null;
                    ib = (ImageButton)e.Item.FindControl("ibDelete");
                    ib.Visible = false;
                }

                // hasGroupAdminPermission
                if (!this.hasGroupAdminPermission)
                {
                    // Without the Groups permission, the Groups button is hidden. A row template
                    // lacking the control is skipped.
                    ImageButton ibGroups = (ImageButton)e.Item.FindControl("ibGroups");
                    if (ibGroups != null)
                    {
                        ibGroups.Visible = false;
                    }
                }


                // Without the Catalogs permission, the Permissions button is hidden. With it but
                // with limited access, the button shows only for users linked to the current user
                // by group membership.
                ImageButton ibPermissions = (ImageButton)e.Item.FindControl("ibPermissions");
                if (ibPermissions != null)
                {
                    if (!this.hasCatalogAdminPermission)
                    {
                        ibPermissions.Visible = false;
                    }
                    else if (!this.canEditDocTypePermissionsForAllUsers)
                    {
                        if (!Dravobex.ContentCentral.BusinessObjects.User.CurrentUserHasLinkToUserByGroupMembership(
                            (Guid)this.currentUser.Id, (Guid)user.Id))
                        {
                            ibPermissions.Visible = false;
                        }
                    }
                }

                // The admin catalogs button stays visible only when the current user is an
                // administrator and catalog admin access is limited by catalog membership. In
                // every other case it is hidden.
                if (!(this.isAdmin && this.limitCatalogAdminCatalogAccessByCatalogMembership))
                {
                    ImageButton ibAdminCatalogs = (ImageButton)e.Item.FindControl("ibAdminCatalogs");
                    if (ibAdminCatalogs != null)
                    {
                        ibAdminCatalogs.Visible = false;
                    }
                }

                if (this.createdIndex > -1)
                {
                    // The created cell holds the stored UTC value as text. It is parsed, marked as
                    // UTC and shown in the server's local time, e.g. 10:00 UTC on a UTC+2 server
                    // shows as 12:00.
                    DateTime d = DateTime.Parse(e.Item.Cells[this.createdIndex].Text);
                    d = DateTime.SpecifyKind(d, DateTimeKind.Utc);
                    d = d.ToLocalTime();
                    e.Item.Cells[this.createdIndex].Text = d.ToString();
                }
            }
        }

        protected void dgUsers_ItemCommand(object source,
            DataGridCommandEventArgs e)
        {
            // Each command redirects to a page for the row's user, taking the key from DataKeys at
            // the row's index as 32 hex digits. Unknown command names fall to the details page
            // through default.
            if (e.Item.ItemType == ListItemType.Item
                || e.Item.ItemType == ListItemType.AlternatingItem
                || e.Item.ItemType == ListItemType.SelectedItem )
            {
                UrlParams parms = null;
                switch (e.CommandName)
                {
                    case "Details":
                    default:
                    {
                        parms = new UrlParams("~/Admin/AdminUserDetails.aspx");
                        parms["id"] = ((Guid)dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(parms.Url);
                        break;
                    }
                    case "Groups":
                    {
                        parms = new UrlParams("~/Admin/AdminUserGroups.aspx");
                        parms["id"] = ((Guid)dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(parms.Url);
                        break;
                    }
                    case "Permissions":
                    {
                        parms = new UrlParams("~/Admin/AdminUserPermissions.aspx");
                        parms["id"] = ((Guid)dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(parms.Url);
                        break;
                    }
                    case "AdminCatalogs":
                    {
                        parms = new UrlParams("~/Admin/AdminUserCatalogs.aspx");
                        parms["id"] = ((Guid)dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(parms.Url);
                        break;
                    }
                    case "Delete":
                    {
                        // Delete only redirects to AdminDeleteUser.aspx; nothing is removed on
                        // this page.
                        parms = new UrlParams("~/Admin/AdminDeleteUser.aspx");
                        parms["id"] = ((Guid)dgUsers.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(parms.Url);
                        break;
                    }
                }
            }
        }

        protected void dgUsers_PageIndexChanged(
            object sender, DataGridPageChangedEventArgs e)
        {
            // The new page index is saved to session, and BindData reads it back through
            // SetPageFromSession.
            this.Session.Add(sessionUsersPageNo, e.NewPageIndex);
            this.BindData();
        }

        protected void ibFilter_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // A new filter resets to the first page and saves the trimmed text, so OnLoad restores
            // it on the next visit.
            this.Session.Add(sessionUsersPageNo, 0);
            this.Session.Add(sessionUsersFilter, textFilter.Text.Trim());
            this.BindData();
        }
        
        protected void ibClear_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clearing empties the box and the saved filter, returns to page 0, hides the Clear
            // button and rebinds the full list.
            textFilter.Text = String.Empty;
            this.Session.Add(sessionUsersPageNo, 0);
            this.Session.Add(sessionUsersFilter, textFilter.Text.Trim());
            this.divClear.Visible = false;
            this.BindData();
        }
        
        protected void ibNewUser_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // With named users, reaching the licensed count blocks new users. E.g. 25 licensable
            // users against a limit of 25 shows the error and rebinds instead of redirecting.
            if (this._license.UserModel == UserModel.Named)
            {
                int userCount = Dravobex.ContentCentral.BusinessObjects.User.TotalLicensableUserCount();
                if (userCount >= this._license.NumberOfUsers)
                {
                    this.labelError.Text =
                        string.Format(
                            this.GetLocalResourceObject("SR_LicensedUsers").ToString(),
                            this._license.NumberOfUsers, DravobexLink);
                    this.labelError.Visible = true;
                    this.BindData();
                    return;
                }
            }
            Response.Redirect("~/Admin/AdminNewUser.aspx");
        }

        protected void ibNewActiveDirectoryUser_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The Workgroup edition is refused first, before the same named-user count check that
            // ibNewUser_Click makes.
            if (this._license.Edition == ContentCentralEdition.Workgroup)
            {
                this.labelError.Text =
                    string.Format(
                        this.GetLocalResourceObject("SR_WorkgroupDoesNotSupportActiveDirectory").ToString(),
                        DravobexLink);
                this.labelError.Visible = true;
                this.BindData();
                return;
            }

            if (this._license.UserModel == UserModel.Named)
            {
                int userCount = Dravobex.ContentCentral.BusinessObjects.User.TotalLicensableUserCount();
                if (userCount >= this._license.NumberOfUsers)
                {
                    this.labelError.Text =
                        string.Format(
                            this.GetLocalResourceObject("SR_LicensedUsers").ToString(),
                            this._license.NumberOfUsers, DravobexLink);
                    this.labelError.Visible = true;
                    this.BindData();
                    return;
                }
            }
            Response.Redirect("~/Admin/AdminNewActiveDirectoryUser.aspx");
        }

        protected void ibBack_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        #region Session Parms
        /// <summary>
        /// Clears nothing, so this page keeps its filter and page number in session.
        /// </summary>
        public override void RemoveSessionParms() { }
        #endregion
    }
}
