/*
 * Shows the groups and users that hold a permission on one document type, and lets an
 * administrator page through them, open a removal page for one entry, or go to the pages that add
 * members. OnInit sends the user back to the document type list when no document type is selected
 * or the user may not edit catalog membership, then loads the document type and the permission
 * setting. OnLoad fills the header labels and binds both grids on the first request. BuildGroups
 * and BuildUsers choose which permission rows to load from the user's role and that setting, and
 * the bind methods add grid columns once and bind with the page number kept in session. Paging
 * either grid rebinds both.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EntitySpaces.DynamicQuery;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Generic;

using Dravobex.ASPNET.Controls;
using Dravobex.NetExt;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeMembership : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// Loaded in OnInit and read by every later step; its CatalogId and Id are read through
        /// .Value in the role checks and removal handlers.
        /// </summary>
        DocType editDocType = new DocType();
        User currentUser;
        /// <summary>
        /// Stays -1 until BindGroupData has added the columns, so a later bind on the same page
        /// object only rebinds the data.
        /// </summary>
        private int colGroupIdIndex = -1;
        private int colUserIdIndex = -1;
        // Limit catalog adminstrator members list to gruop membership
        private bool limitCatalogAdminMemberAccessByGroupMembership;
        /// <summary>
        /// Refilled by BuildGroups and BuildUsers on every bind; these lists are the grid data
        /// sources, and their Count also feeds the paging calls.
        /// </summary>
        List<Group> GroupDataSource = new List<Group>();
        List<User> UserDataSource = new List<User>();
        // Constants
        private const string sessionDocTypeGroupMembersPageNo = "sessionDocTypeGroupMembersPageNo";
        private const string sessionDocTypeUserMembersPageNo = "sessionDocTypeUserMembersPageNo";

        #region Overrides
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            // Used only for the permission check here; currentUser is fetched separately below and
            // used by the member queries.
            User user = myUtil.GetCurrentUser(this);
            // Response.Redirect(string) ends the response, so the LoadByPrimaryKey call below is
            // not reached for a missing id or a user without membership rights.
            if ((_editDocTypeId == Guid.Empty) || (user.CanEditCatalogMembership == false)) {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
            editDocType.LoadByPrimaryKey(_editDocTypeId);
            currentUser = myUtil.GetCurrentUser(this);

            // Get permission setting
            AdminPermissionSettings AdminPermission = new AdminPermissionSettings();
            // Read once per request; BuildGroups and BuildUsers use it to narrow what a user who
            // is not an administrator sees.
            limitCatalogAdminMemberAccessByGroupMembership = AdminPermission.LimitCatalogAdminMemberAccessByGroupMembership;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // The labels and grids are only filled on the first request; on a postback the paging
            // handlers rebind the grids.
            if (!IsPostBack) {
                labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;

                // An empty description hides its whole table row rather than showing an empty
                // label.
                if (!string.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description)) {
                    labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
                } else {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = editDocType.Name;

                if (!string.IsNullOrEmpty(editDocType.Description)) {
                    labelDocTypeDescription.Text = editDocType.Description;
                } else {
                    trDocTypeDescription.Visible = false;
                }

                BindGroupData();
                BindUserData();
            }
        }
        #endregion
        #region Data Handling Routines
        private void BuildGroups() {

            GroupDataSource.Clear();

            DocTypePermissionCollection coll = new DocTypePermissionCollection();
            // Administrators and document type administrators of this document type see every
            // group permission. Other users also see all of them unless the setting is on, in
            // which case the group-membership query for the current user decides, e.g. a catalog
            // administrator with the setting on gets LoadGroupByDocTypeByGroupMembership.
            if (currentUser.IsAdministrator() ||
                currentUser.IsDocTypeAdminByDocTypeAdminOnly(editDocType.CatalogId.Value, editDocType.Id.Value)) {
                coll.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
            } else if (limitCatalogAdminMemberAccessByGroupMembership) {
                coll.LoadGroupByDocTypeByGroupMembership(_editDocTypeId, currentUser.Id.Value);
            } else {
                coll.LoadByDocTypeAndType(_editDocTypeId, GuidType.Group);
            }

            // Each permission row becomes a full Group through its own LoadByPrimaryKey, so there
            // is one extra load per listed group.
            foreach (DocTypePermission entity in coll) {
                Group nextGroup = new Group();
                nextGroup.LoadByPrimaryKey(entity.GroupId.Value);
                GroupDataSource.Add(nextGroup);
            }
        }

        private void BuildUsers() {

            UserDataSource.Clear();

            DocTypePermissionCollection coll = new DocTypePermissionCollection();
            // The same role rules as BuildGroups, applied to user permission rows.
            if (currentUser.IsAdministrator() ||
                currentUser.IsDocTypeAdminByDocTypeAdminOnly(editDocType.CatalogId.Value, editDocType.Id.Value)) {
                coll.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);
            } else if (limitCatalogAdminMemberAccessByGroupMembership) {
                coll.LoadUserByDocTypeByGroupMembership(_editDocTypeId, currentUser.Id.Value);
            } else {
                coll.LoadByDocTypeAndType(_editDocTypeId, GuidType.User);
            }

            // Each user permission row is loaded into a full User by its UserId.
            foreach (DocTypePermission entity in coll) {
                User nextUser = new User();
                nextUser.LoadByPrimaryKey(entity.UserId.Value);
                UserDataSource.Add(nextUser);
            }
        }

        private void BindGroupData() {
            BuildGroups();
            // This empty Group is only used to take column names from its Query object for
            // DataField and DataKeyField.
            Group group = new Group();

            // SetPageFromSession gets the stored page index and the item count, and its result is
            // stored back under the same key before binding.
            this.Session.Add(sessionDocTypeGroupMembersPageNo, dgGroups.SetPageFromSession(this.Session[sessionDocTypeGroupMembersPageNo],
                this.GroupDataSource.Count));

            if (colGroupIdIndex == -1) {
                // Create hidden column for ID
                BoundColumn column = new BoundColumn();
                column.DataField = group.Query.Id.ToString();
                column.Visible = false;
                dgGroups.Columns.Add(column);
                // Recording the index also marks the columns as built for this page object.
                colGroupIdIndex = dgGroups.Columns.IndexOf(column);

                // Display the Name
                column = new BoundColumn();
                column.DataField = group.Query.Name.ToString();
                column.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
                // Sorting uses the same column name that the data is bound to.
                column.SortExpression = column.DataField;
                column.ItemStyle.Font.Bold = true;
                dgGroups.Columns.Add(column);

                // Display the description
                column = new BoundColumn();
                column.DataField = group.Query.Description.ToString();
                column.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                column.SortExpression = column.DataField;
                dgGroups.Columns.Add(column);

                // DataKeys then hold each row's group Id, which dgGroups_ItemCommand reads to find
                // the permission to remove.
                dgGroups.DataKeyField = group.Query.Id.ToString();

            }

            dgGroups.DataSource = this.GroupDataSource;
            dgGroups.DataBind(GroupDataSource.Count);

        }

        protected void BindUserData() {
            BuildUsers();
            // This empty User only supplies column names from its Query object.
            User user = new User();

            this.Session.Add(sessionDocTypeUserMembersPageNo, dgUsers.SetPageFromSession(this.Session[sessionDocTypeUserMembersPageNo],
                this.UserDataSource.Count));

            if (colUserIdIndex == -1) {
                // Create hidden column for ID
                BoundColumn column = new BoundColumn();
                column.DataField = user.Query.Id.ToString();
                column.Visible = false;
                dgUsers.Columns.Add(column);
                colUserIdIndex = dgUsers.Columns.IndexOf(column);

                // Display the Name
                column = new BoundColumn();
                column.DataField = user.Query.DomainUserName.ToString();
                column.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                column.SortExpression = column.DataField;
                column.ItemStyle.Font.Bold = true;
                dgUsers.Columns.Add(column);

                // Display the last name
                column = new BoundColumn();
                column.DataField = user.Query.LastName.ToString();
                column.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                column.SortExpression = column.DataField;
                dgUsers.Columns.Add(column);

                // Display the first name
                column = new BoundColumn();
                column.DataField = user.Query.FirstName.ToString();
                column.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                column.SortExpression = column.DataField;
                dgUsers.Columns.Add(column);

                // Display the email address
                column = new BoundColumn();
                column.DataField = user.Query.Email.ToString();
                column.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                column.SortExpression = column.DataField;
                dgUsers.Columns.Add(column);

                // DataKeys then hold each row's user Id for dgUsers_ItemCommand.
                dgUsers.DataKeyField = user.Query.Id.ToString();

            }

            dgUsers.DataSource = this.UserDataSource;
            dgUsers.DataBind(UserDataSource.Count);
        }
        #endregion
        #region Event Handling Routines
        protected void dgGroups_ItemCommand(object source, DataGridCommandEventArgs e) {

            UrlParams parms;
            Guid groupId;
            DocTypePermission entity;

            switch (e.CommandName) {
                case "Remove":
                    parms = new UrlParams("~/Admin/Catalogs/AdminDocTypeRemoveGroup.aspx");
                    // The clicked row's index on the current page selects its data key, the group
                    // Id, which is used with the document type Id to find the matching permission
                    // row.
                    groupId = new Guid(this.dgGroups.DataKeys[e.Item.ItemIndex].ToString());
                    entity = new DocTypePermission();
                    entity.LoadByDocTypeAndGuid(editDocType.Id.Value, groupId, 
                        GuidType.Group);
                    // The removal page gets the permission row's Id, not the group Id, written as
                    // 32 hex digits with no hyphens ("N" format).
                    parms["id"] = entity.Id.Value.ToString("N");
                    Response.Redirect(parms.Url);
                    break;
            }
        }

        protected void dgGroups_PageIndexChanged(object sender, DataGridPageChangedEventArgs e) {
            // The new index is saved first so that SetPageFromSession in BindGroupData uses it.
            // Both grids are rebound because OnLoad binds nothing on a postback.
            Session.Add(sessionDocTypeGroupMembersPageNo, e.NewPageIndex);
            BindGroupData();
            BindUserData();
        }

        protected void dgUsers_ItemCommand(object source, DataGridCommandEventArgs e) {

            UrlParams parms;
            Guid userId;
            DocTypePermission entity;

            switch (e.CommandName) {
                case "Remove":
                    parms = new UrlParams("~/Admin/Catalogs/AdminDocTypeRemoveUser.aspx");
                    // The row's data key is the user Id, which selects the user permission on this
                    // document type.
                    userId = new Guid(this.dgUsers.DataKeys[e.Item.ItemIndex].ToString());
                    entity = new DocTypePermission();
                    entity.LoadByDocTypeAndGuid(editDocType.Id.Value, userId,
                        GuidType.User);
                    // As for groups, the permission row's Id is passed in "N" format.
                    parms["id"] = entity.Id.Value.ToString("N");
                    Response.Redirect(parms.Url);
                    break;
            }

        }

        protected void dgUsers_PageIndexChanged(object sender, DataGridPageChangedEventArgs e) {
            // The page index is stored before rebinding, and both grids are bound since neither
            // was bound in OnLoad.
            Session.Add(sessionDocTypeUserMembersPageNo, e.NewPageIndex);
            BindGroupData();
            BindUserData();
        }
        #endregion
        #region Button Events
        protected void ibAddGroup_Click(object sender, ButtonEventArgs e) {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeAddGroup.aspx");
        }

        protected void ibAddUser_Click(object sender, ButtonEventArgs e) {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeAddUser.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e) {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }
        #endregion
        #region Utility Routines
        /// <summary>
        /// This override is empty, so the page-number session keys stay in place when OnInit
        /// redirects.
        /// </summary>
        override public void RemoveSessionParms() {
        }
        #endregion
    }
}
