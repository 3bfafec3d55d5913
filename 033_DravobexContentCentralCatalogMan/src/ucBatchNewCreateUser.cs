/*
 * Edits, in the shared wizard data, the settings of the user made for each new catalog: two
 * profile options, the permissions and the groups the user joins. Load adds the bound Name and
 * Description columns after the designer's delete column. Activated fills the checkboxes and
 * uxUserPermissions from data and binds the grid to data.AddCreatedUserToGroups, but only when the
 * template selection has changed. Permission changes return through the permissions control's
 * Click event, group membership changes through the add dialog and the delete column, and
 * CheckContinue writes the checkboxes back.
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
    /// Settings of the user created for each catalog: what the user may change, the permissions on
    /// the catalog's doc types and the existing groups the user joins. Skipped unless users are
    /// created.
    /// </summary>
    internal partial class ucBatchNewCreateUser : ucBatchNewBase
    {
        /// <summary>
        /// Activated reloads the controls only when the template selection instance differs from
        /// this value, since a new template resets these settings.
        /// </summary>
        private Guid _currentTemplateSelectionInstance = Guid.Empty;
        /// <summary>
        /// Set while Activated loads the permissions into uxUserPermissions, so the Click handler
        /// does not write those values back.
        /// </summary>
        private bool _ignorePermissionClick;

        /// <summary>
        /// The shared wizard data goes to the base constructor, and every handler below works on
        /// the base's data member.
        /// </summary>
        public ucBatchNewCreateUser(BatchNewCatalogsData data) : base(data)
        {
            InitializeComponent();
        }

        private void ucBatchNewCreateUser_Load(object sender, EventArgs e)
        {
            // A new Bold font replaces the designer's header font while keeping its family, size,
            // unit and GDI settings.
            Font f = uxGroups.ColumnHeadersDefaultCellStyle.Font;
            uxGroups.ColumnHeadersDefaultCellStyle.Font = new Font(f.FontFamily, f.Size, FontStyle.Bold, f.Unit, f.GdiCharSet, f.GdiVerticalFont);

            // The designer's delete column stays at index 0; Name and Description follow it.
            uxGroups.AutoGenerateColumns = false;
            // With AutoGenerateColumns off, the grid shows only the delete column and these two
            // columns, bound by property name to each Group.
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "Name";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_ucBatchNewCreateUser_ucBatchNewCreateUserLoad_Name;
            uxGroups.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "Description";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_ucBatchNewCreateUser_ucBatchNewCreateUserLoad_Description;
            uxGroups.Columns.Add(c);
        }

        #region ucBatchNewBase overrides

        internal override bool SkipPage()
        {
            // Tests the User bit alone: with only Group chosen the mask leaves zero, not User, so
            // the page is skipped; with User set it is shown.
            return (data.CreateUserGroup & CreateUserGroupOption.User) != CreateUserGroupOption.User;
        }

        internal override void Activated()
        {
            base.Activated();

            // The same template instance leaves the checkboxes, permissions and grid as the user
            // last set them.
            if (_currentTemplateSelectionInstance != data.TemplateSelectionInstance)
            {
                _currentTemplateSelectionInstance = data.TemplateSelectionInstance;

                // The checkboxes have no change handlers, so these values go back to data only in
                // CheckContinue.
                uxAllowUserProfileUpdate.Checked = data.AllowUserProfileUpdate;
                uxAllowUserPasswordChange.Checked = data.AllowUserPasswordChange;

                // The control's AllowMetaEdit takes the stored AllowDocMetaEdit, and the other
                // eight flags keep their names.
                DocTypePermission permission = data.CreatedUserPermissions;
                _ignorePermissionClick = true;
                uxUserPermissions.AllowDocSearch = permission.AllowDocSearch.Value;
                uxUserPermissions.AllowDocView = permission.AllowDocView.Value;
                uxUserPermissions.AllowDocEdit = permission.AllowDocEdit.Value;
                uxUserPermissions.AllowDocAdd = permission.AllowDocAdd.Value;
                uxUserPermissions.AllowDocDelete = permission.AllowDocDelete.Value;
                uxUserPermissions.AllowMetaEdit = permission.AllowDocMetaEdit.Value;
                uxUserPermissions.AllowApprovalProcessAssign = permission.AllowApprovalProcessAssign.Value;
                uxUserPermissions.AllowRetentionOverride = permission.AllowRetentionOverride.Value;
                uxUserPermissions.AllowDocTypeAdmin = permission.AllowDocTypeAdmin.Value;
                _ignorePermissionClick = false;

                // Binding to the data's own collection means the add and delete handlers edit that
                // collection, not the grid.
                uxGroups.DataSource = data.AddCreatedUserToGroups;
            }
        }

        internal override bool CheckContinue()
        {
            // Both checkbox values are stored before the base decides whether the wizard may go
            // on, so they are kept even if that check fails.
            data.AllowUserProfileUpdate = uxAllowUserProfileUpdate.Checked;
            data.AllowUserPasswordChange = uxAllowUserPasswordChange.Checked;
            return base.CheckContinue();
        }

        #endregion

        private void uxAddGroup_Click(object sender, EventArgs e)
        {
            List<Group> addGroups = new List<Group>();

            // The name filter is set on the query before Load, so the excluded group never enters
            // the collection.
            GroupCollection groups = new GroupCollection();
            // As on the add-groups page, Administrators is not offered.
            groups.Query.Where(groups.Query.Name != "Administrators");
            groups.Query.Load();

            // Groups already chosen are left out by comparing Id values across both lists; 10
            // groups against 2 chosen makes 20 comparisons.
            foreach (Group group in groups)
            {
                bool add = true;
                foreach (Group addGroup in data.AddCreatedUserToGroups)
                {
                    if (group.Id.Value == addGroup.Id.Value)
                    {
                        add = false;
                    }
                }

                if (add)
                {
                    addGroups.Add(group);
                }
            }

            formSelectGroups f = new formSelectGroups(addGroups);
            // Only an OK result appends the selected groups to the data list; cancelling leaves it
            // unchanged.
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                foreach (Group addGroup in f.SelectedGroups)
                {
                    data.AddCreatedUserToGroups.Add(addGroup);
                }
            }
        }

        private void uxGroups_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the delete-image column; row -1 is the header.
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                // Takes the Group bound to the clicked row and removes it from the data
                // collection, which the grid shows.
                Group group = uxGroups.Rows[e.RowIndex].DataBoundItem as Group;
                data.AddCreatedUserToGroups.Remove(group);
            }
        }

        private void uxGroups_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Without this, the delete cells would take the default (201, 201, 183) or alternating
            // (212, 212, 197) row colour.
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                // Keeps the delete column on the grid's background colour.
                e.CellStyle.BackColor = Color.FromArgb(243, 243, 239);
            }
        }

        private void uxUserPermissions_Click(object sender, EventArgs e)
        {
            if (!_ignorePermissionClick)
            {
                // Each click writes all nine flags from the control into the stored permission
                // object, even if only one changed.
                DocTypePermission permission = data.CreatedUserPermissions;
                permission.AllowDocSearch = uxUserPermissions.AllowDocSearch;
                permission.AllowDocView = uxUserPermissions.AllowDocView;
                permission.AllowDocEdit = uxUserPermissions.AllowDocEdit;
                permission.AllowDocAdd = uxUserPermissions.AllowDocAdd;
                permission.AllowDocDelete = uxUserPermissions.AllowDocDelete;
                permission.AllowDocMetaEdit = uxUserPermissions.AllowMetaEdit;
                permission.AllowApprovalProcessAssign = uxUserPermissions.AllowApprovalProcessAssign;
                permission.AllowRetentionOverride = uxUserPermissions.AllowRetentionOverride;
                permission.AllowDocTypeAdmin = uxUserPermissions.AllowDocTypeAdmin;
            }
        }
    }
}
