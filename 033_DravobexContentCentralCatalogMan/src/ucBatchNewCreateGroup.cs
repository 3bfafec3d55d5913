/*
 * Edits, in the shared wizard data, the permissions and the member list of the group made for each
 * new catalog. Load adds the bound text columns after the designer's delete column. Activated
 * copies the stored permissions into uxGroupPermissions and binds the grid to
 * data.AddUsersToCreatedGroup, but only when the template selection has changed. After that, the
 * handlers edit the same data directly. Permission changes come back through the permissions
 * control's Click event, guarded by _ignorePermissionClick, and members change through the add
 * dialog and the delete column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// Settings of the group created for each catalog: the permissions on the catalog's doc types
    /// and the existing users who join it. Skipped unless groups are created.
    /// </summary>
    internal partial class ucBatchNewCreateGroup : ucBatchNewBase
    {
        /// <summary>
        /// Activated reloads the controls only when the template selection instance differs from
        /// this value, since a new template resets these settings.
        /// </summary>
        private Guid _currentTemplateSelectionInstance = Guid.Empty;
        /// <summary>
        /// Set while Activated loads the permissions into uxGroupPermissions, so the Click handler
        /// does not write those values back.
        /// </summary>
        private bool _ignorePermissionClick;

        /// <summary>
        /// The shared wizard data goes to the base constructor, and every handler below works on
        /// the base's data member.
        /// </summary>
        public ucBatchNewCreateGroup(BatchNewCatalogsData data) : base(data)
        {
            InitializeComponent();
        }

        private void ucBatchNewCreateGroup_Load(object sender, EventArgs e)
        {
            // A Font's style cannot be changed in place, so a new Bold font is built that keeps
            // the family, size, unit and GDI settings of the designer's 9.75 pt header font.
            Font f = uxUsers.ColumnHeadersDefaultCellStyle.Font;
            uxUsers.ColumnHeadersDefaultCellStyle.Font = new Font(f.FontFamily, f.Size, FontStyle.Bold, f.Unit, f.GdiCharSet, f.GdiVerticalFont);

            // The designer's delete column stays at index 0; the three text columns follow it.
            uxUsers.AutoGenerateColumns = false;
            // With AutoGenerateColumns off, the grid shows only these three bound columns and the
            // delete column, and each DataPropertyName must match a User property for its cells to
            // fill.
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "DomainUserName";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_ucBatchNewCreateGroup_ucBatchNewCreateGroupLoad_DomainUsername;
            uxUsers.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "LastName";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_ucBatchNewCreateGroup_ucBatchNewCreateGroupLoad_LastName;
            uxUsers.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "FirstName";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_ucBatchNewCreateGroup_ucBatchNewCreateGroupLoad_FirstName;
            uxUsers.Columns.Add(c);
        }

        #region ucBatchNewBase overrides

        internal override bool SkipPage()
        {
            // Tests the Group bit alone: if CreateUserGroup holds only User, the mask leaves zero,
            // which is not Group, so the page is skipped; with Group set the page is shown.
            return (data.CreateUserGroup & CreateUserGroupOption.Group) != CreateUserGroupOption.Group;
        }

        internal override void Activated()
        {
            base.Activated();

            // Coming back with the same template instance keeps the grid and the permissions as
            // the user left them.
            if (_currentTemplateSelectionInstance != data.TemplateSelectionInstance)
            {
                _currentTemplateSelectionInstance = data.TemplateSelectionInstance;

                DocTypePermission permission = data.CreatedGroupPermissions;
                _ignorePermissionClick = true;
                // The nine flags are copied one by one, and the stored AllowDocMetaEdit maps to
                // the control's AllowMetaEdit.
                uxGroupPermissions.AllowDocSearch = permission.AllowDocSearch.Value;
                uxGroupPermissions.AllowDocView = permission.AllowDocView.Value;
                uxGroupPermissions.AllowDocEdit = permission.AllowDocEdit.Value;
                uxGroupPermissions.AllowDocAdd = permission.AllowDocAdd.Value;
                uxGroupPermissions.AllowDocDelete = permission.AllowDocDelete.Value;
                uxGroupPermissions.AllowMetaEdit = permission.AllowDocMetaEdit.Value;
                uxGroupPermissions.AllowApprovalProcessAssign = permission.AllowApprovalProcessAssign.Value;
                uxGroupPermissions.AllowRetentionOverride = permission.AllowRetentionOverride.Value;
                uxGroupPermissions.AllowDocTypeAdmin = permission.AllowDocTypeAdmin.Value;
                _ignorePermissionClick = false;

                // The grid is bound to the data's own collection, so adding and deleting below
                // change that collection rather than grid rows.
                uxUsers.DataSource = data.AddUsersToCreatedGroup;
            }
        }

        #endregion

        private void uxAddUser_Click(object sender, EventArgs e)
        {
            List<User> possibleUsers = new List<User>();
            UserCollection users = new UserCollection();
            // Loads every user, then leaves out those already listed by a nested scan on Id; 40
            // users against 3 listed makes 120 comparisons.
            users.LoadAll();
            foreach (var user in users)
            {
                // Users already on the list are left out of the popup by Id.
                bool addIt = true;
                foreach (var addedUser in data.AddUsersToCreatedGroup)
                {
                    if (user.Id.Value == addedUser.Id.Value)
                    {
                        addIt = false;
                    }
                }

                if (addIt)
                {
                    possibleUsers.Add(user);
                }
            }

            formSelectUsers form = new formSelectUsers(possibleUsers);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                // Nothing changes unless the dialog returns OK, and the chosen users are then
                // appended to the data list.
                foreach (User user in form.SelectedUsers)
                {
                    data.AddUsersToCreatedGroup.Add(user);
                }
            }
        }

        private void uxUsers_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the delete-image column; row -1 is the header.
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                // Removes the row's bound User from the data collection, not the row itself.
                User user = uxUsers.Rows[e.RowIndex].DataBoundItem as User;
                data.AddUsersToCreatedGroup.Remove(user);
            }
        }

        private void uxUsers_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Without this, the delete cells would take the default (201, 201, 183) or alternating
            // (212, 212, 197) row colour.
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                // Keeps the delete column on the grid's background colour.
                e.CellStyle.BackColor = Color.FromArgb(243, 243, 239);
            }
        }

        private void uxGroupPermissions_Click(object sender, EventArgs e)
        {
            if (!_ignorePermissionClick)
            {
                // Each click copies all nine flags from the control into the stored permission
                // object, whichever flag changed.
                DocTypePermission permission = data.CreatedGroupPermissions;
                permission.AllowDocSearch = uxGroupPermissions.AllowDocSearch;
                permission.AllowDocView = uxGroupPermissions.AllowDocView;
                permission.AllowDocEdit = uxGroupPermissions.AllowDocEdit;
                permission.AllowDocAdd = uxGroupPermissions.AllowDocAdd;
                permission.AllowDocDelete = uxGroupPermissions.AllowDocDelete;
                permission.AllowDocMetaEdit = uxGroupPermissions.AllowMetaEdit;
                permission.AllowApprovalProcessAssign = uxGroupPermissions.AllowApprovalProcessAssign;
                permission.AllowRetentionOverride = uxGroupPermissions.AllowRetentionOverride;
                permission.AllowDocTypeAdmin = uxGroupPermissions.AllowDocTypeAdmin;
            }
        }
    }
}
