/*
 * Shows the groups and users that hold permissions on one doc type, identified by the base page's
 * _editDocTypeId, in two paged grids. OnInit sends the user back to the doc type list when no doc
 * type is selected or the user cannot edit catalog membership. Otherwise it loads the doc type,
 * the current user and the admin permission setting that BuildGroups and BuildUsers use to choose
 * which permission records to list. OnLoad fills the labels and binds both grids on the first
 * request, and paging either grid rebinds both. Remove commands resolve the matching permission
 * record and redirect to a removal page with its id.
 */
#region "Using"
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.WebUI.WebDataInput;
#endregion

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDocTypeMembership : WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
    {
        #region "Private Members"
        /// <summary>
        /// Created empty at construction and filled from _editDocTypeId in OnInit, so OnLoad and
        /// the bind methods can read it.
        /// </summary>
        DocType editDocType = new DocType();
        private User currentUser;
        /// <summary>
        /// Read once per request in OnInit; BuildGroups and BuildUsers use it only when the current
        /// user is neither an administrator nor an admin of this doc type.
        /// </summary>
        private bool limitCatalogAdminMemberAccessByGroupMembership;
        #endregion

        #region "WebControls"
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelCatalogDescription;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label labelDocTypeDescription;
        protected System.Web.UI.WebControls.Label Label8;
        protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgGroups;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroup;
        protected System.Web.UI.WebControls.Label Label3;
        protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgUsers;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddUser;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        #endregion

        #region "Event Handlers"
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            User user = myUtil.GetCurrentUser(this);
            // An empty id means no doc type is selected. Response.Redirect(string) ends the
            // response, so LoadByPrimaryKey below never runs with an empty id.
            if (_editDocTypeId == Guid.Empty || !user.CanEditCatalogMembership)
            {
                // The override at the bottom of this class has no body, so this call clears no
                // session values here.
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            editDocType.LoadByPrimaryKey(_editDocTypeId);

            currentUser = myUtil.GetCurrentUser(this);

            BusinessObjects.XmlKeyedSection.AdminPermissionSettings adminPermissionSettings = new BusinessObjects.XmlKeyedSection.AdminPermissionSettings();
            limitCatalogAdminMemberAccessByGroupMembership = adminPermissionSettings.LimitCatalogAdminMemberAccessByGroupMembership;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Labels and grids are filled only on the first request; on postbacks the paging
            // handlers rebind the grids themselves.
            if (!IsPostBack)
            {
                labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;

                if (!String.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    // Hides the whole table row when the description is null or empty, so no
                    // labelled blank line is shown.
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = editDocType.Name;

                if (!String.IsNullOrEmpty(editDocType.Description))
                {
                    labelDocTypeDescription.Text = editDocType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                BindGroupData();
                BindUserData();
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Fills GroupDataSource for BindGroupData. It picks a permission query by the user's role,
        /// then loads one Group per permission record, with one LoadByPrimaryKey call each, keeping
        /// the collection's order.
        /// </summary>
        private void BuildGroups()
        {
            // Clearing first means a second call in the same request replaces the list rather than
            // appending duplicates.
            GroupDataSource.Clear();

            DocTypePermissionCollection docTypePermissions = new DocTypePermissionCollection();
            // Administrators and admins of this doc type (checked by its catalog id and doc type
            // id) get every group permission on the doc type.
            if (currentUser.IsAdministrator() || currentUser.IsDocTypeAdminByDocTypeAdminOnly((Guid)editDocType.CatalogId, (Guid)editDocType.Id))
            {
                docTypePermissions.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
            }
            else if (limitCatalogAdminMemberAccessByGroupMembership)
            {
                // When the setting is on, the list is narrowed by a query that takes the current
                // user's id and uses group membership.
                docTypePermissions.LoadGroupByDocTypeByGroupMembership(_editDocTypeId, (Guid)currentUser.Id);
            }
            else
            {
                // When the setting is off, other users get the same full list that administrators
                // get.
                docTypePermissions.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
            }

            foreach (DocTypePermission docTypePermission in docTypePermissions)
            {
                Group g = new Group();
                g.LoadByPrimaryKey((Guid)docTypePermission.GroupId);
                GroupDataSource.Add(g);
            }
        }

        /// <summary>
        /// Fills UserDataSource the same way BuildGroups fills groups, but queries GuidType.User
        /// records and loads a User from each record's UserId.
        /// </summary>
        private void BuildUsers()
        {
            UserDataSource.Clear();

            DocTypePermissionCollection docTypePermissions = new DocTypePermissionCollection();
            // Administrators and admins of this doc type get every user permission on the doc
            // type.
            if (currentUser.IsAdministrator() || currentUser.IsDocTypeAdminByDocTypeAdminOnly((Guid)editDocType.CatalogId, (Guid)editDocType.Id))
            {
                docTypePermissions.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);
            }
            else if (limitCatalogAdminMemberAccessByGroupMembership)
            {
                // With the setting on, the user permissions are narrowed by a query that uses the
                // current user's id and group membership.
                docTypePermissions.LoadUserByDocTypeByGroupMembership(_editDocTypeId, (Guid)currentUser.Id);
            }
            else
            {
                docTypePermissions.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);
            }

            foreach (DocTypePermission docTypePermission in docTypePermissions)
            {
                User u = new User();
                u.LoadByPrimaryKey((Guid)docTypePermission.UserId);
                UserDataSource.Add(u);
            }
        }

        /// <summary>
        /// -1 means the grid's columns have not been added yet. A new page instance starts at -1 on
        /// each request, so the guard in BindGroupData adds the columns on the first bind of a
        /// request and skips them on any later bind in that request.
        /// </summary>
        private int colGroupIdIndex = -1;
        private int colUserIdIndex = -1;
        #endregion

        #region "Data Loading"
        /// <summary>
        /// Session key that holds the group grid's page index between requests; the users grid uses
        /// its own key so the two grids page independently.
        /// </summary>
        private const string sessionDocTypeGroupMembersPageNo = "sessionDocTypeGroupMembersPageNo";
        private List<Group> GroupDataSource = new List<Group>();

        /// <summary>
        /// Rebuilds the group list, restores the grid's page, adds the columns if this request has
        /// not added them, and binds.
        /// </summary>
        private void BindGroupData()
        {
            BuildGroups();
            // This instance is used only to read column names from its Query object.
            Group dt = new Group();

            // The stored page index and the item count go to SetPageFromSession, and the value it
            // returns is written back under the same key.
            Session.Add(sessionDocTypeGroupMembersPageNo, dgGroups.SetPageFromSession(Session[sessionDocTypeGroupMembersPageNo], GroupDataSource.Count));
            if (colGroupIdIndex == -1)
            {
                // The hidden Id column is added first so its position can be recorded in
                // colGroupIdIndex.
                BoundColumn bc =  new BoundColumn();

                bc.DataField = dt.Query.Id.ToString();
                bc.Visible = false;
                dgGroups.Columns.Add(bc);
                colGroupIdIndex = dgGroups.Columns.IndexOf(bc);

                bc = new BoundColumn();
                bc.DataField = dt.Query.Name.ToString();
                bc.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
                // Sorting uses the bound field name as its expression.
                bc.SortExpression = bc.DataField;
                bc.ItemStyle.Font.Bold = true;
                dgGroups.Columns.Add(bc);

                bc = new BoundColumn();
                bc.DataField = dt.Query.Description.ToString();
                bc.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bc.SortExpression = bc.DataField;
                dgGroups.Columns.Add(bc);

                // Keying rows by Id lets dgGroups_ItemCommand read the group id from DataKeys by
                // the clicked row's index.
                dgGroups.DataKeyField = dt.Query.Id.ToString();
            }

            dgGroups.DataSource = GroupDataSource;
            // This DataBind overload also receives the total item count.
            dgGroups.DataBind(GroupDataSource.Count);
        }

        /// <summary>
        /// On "Remove", the group id comes from DataKeys at the clicked row's ItemIndex. The code
        /// loads the permission linking this doc type to that group and redirects to the removal
        /// page, passing the permission's id in "N" format (32 hex digits with no hyphens). Other
        /// command names are ignored.
        /// </summary>
        protected void dgGroups_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Remove":
                    {
                        UrlParams uParms;
                        Guid groupId;
                        DocTypePermission docTypePermission;

                        uParms = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeRemoveGroup.aspx");
                        groupId = new Guid(dgGroups.DataKeys[e.Item.ItemIndex].ToString());
                        docTypePermission = new DocTypePermission();
                        docTypePermission.LoadByDocTypeAndGuid((Guid)editDocType.Id, groupId, GuidType.Group);
                        uParms["id"] = ((Guid)docTypePermission.Id).ToString("N");
                        Response.Redirect(uParms.Url);
                    }
                    break;
            }
        }

        /// <summary>
        /// The new index is stored before rebinding so SetPageFromSession picks it up. The users
        /// grid is rebound as well so both grids show data after the postback.
        /// </summary>
        protected void dgGroups_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            Session.Add(sessionDocTypeGroupMembersPageNo, e.NewPageIndex);
            BindGroupData();
            BindUserData();
        }

        private const string sessionDocTypeUserMembersPageNo = "sessionDocTypeUserMembersPageNo";
        private List<User> UserDataSource = new List<User>();

        /// <summary>
        /// Works like BindGroupData for users. It adds a hidden Id column followed by user name,
        /// last name, first name and email columns, all sortable by field name.
        /// </summary>
        protected void BindUserData()
        {
            BuildUsers();
            User dt = new User();

            // Stores the users grid's page index under its own session key, computed from the
            // stored value and the number of users.
            Session.Add(sessionDocTypeUserMembersPageNo, dgUsers.SetPageFromSession(Session[sessionDocTypeUserMembersPageNo], UserDataSource.Count));
            if (colUserIdIndex == -1)
            {
                BoundColumn bc =  new BoundColumn();

                bc.DataField = dt.Query.Id.ToString();
                bc.Visible = false;
                dgUsers.Columns.Add(bc);
                colUserIdIndex = dgUsers.Columns.IndexOf(bc);

                bc = new BoundColumn();
                bc.DataField = dt.Query.DomainUserName.ToString();
                bc.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                bc.SortExpression = bc.DataField;
                bc.ItemStyle.Font.Bold = true;
                dgUsers.Columns.Add(bc);

                bc = new BoundColumn();
                bc.DataField = dt.Query.LastName.ToString();
                bc.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                bc.SortExpression = bc.DataField;
                dgUsers.Columns.Add(bc);

                bc = new BoundColumn();
                bc.DataField = dt.Query.FirstName.ToString();
                bc.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                bc.SortExpression = bc.DataField;
                dgUsers.Columns.Add(bc);

                bc = new BoundColumn();
                bc.DataField = dt.Query.Email.ToString();
                bc.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                bc.SortExpression = bc.DataField;
                dgUsers.Columns.Add(bc);

                // Row keys are user ids, which dgUsers_ItemCommand turns back into a Guid.
                dgUsers.DataKeyField = dt.Query.Id.ToString();
            }

            dgUsers.DataSource = UserDataSource;
            dgUsers.DataBind(UserDataSource.Count);
        }

        /// <summary>
        /// On "Remove", the code finds the permission linking this doc type to the clicked row's
        /// user. It redirects to the user removal page with that permission's id in "N" format.
        /// </summary>
        protected void dgUsers_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Remove":
                    {
                        UrlParams uParms;
                        Guid userId;
                        DocTypePermission docTypePermission;

                        uParms = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeRemoveUser.aspx");
                        userId = new Guid(dgUsers.DataKeys[e.Item.ItemIndex].ToString());
                        docTypePermission = new DocTypePermission();
                        docTypePermission.LoadByDocTypeAndGuid((Guid)editDocType.Id, userId, GuidType.User);
                        uParms["id"] = ((Guid)docTypePermission.Id).ToString("N");
                        Response.Redirect(uParms.Url);
                    }
                    break;
            }
        }

        /// <summary>
        /// Saves the users grid's new page index, then rebinds both grids just as the group paging
        /// handler does.
        /// </summary>
        protected void dgUsers_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            Session.Add(sessionDocTypeUserMembersPageNo, e.NewPageIndex);
            BindGroupData();
            BindUserData();
        }
        #endregion

        #region "Command Event Handlers"
        /// <summary>
        /// Redirects without query parameters. The add, add user and back handlers all do the same.
        /// </summary>
        protected void ibAddGroup_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeAddGroup.aspx");
        }

        protected void ibAddUser_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeAddUser.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }
        #endregion

        #region "Misc"
        /// <summary>
        /// Has an empty body, so the session page-number keys are kept when OnInit redirects.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
