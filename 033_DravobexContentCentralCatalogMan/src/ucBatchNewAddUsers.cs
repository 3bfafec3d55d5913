/*
 * Wizard page where existing users are picked for the new catalogs and each one's document-type
 * permissions are set. The grid is bound to data.AddExistingUsersToCatalog, and each listed user
 * has a DocTypePermission stored under that user in data.AddExistingUsersToDocTypePermissions. The
 * add and delete handlers change both collections together, because SelectionChanged and the
 * permissions Click handler look up the selected user's permission. Selecting a row copies its
 * stored permission into uxUserPermissions, and clicks on that control copy the values back.
 */
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
    internal partial class ucBatchNewAddUsers : ucBatchNewBase
    {
        #region class-level declarations
        
        /// <summary>
        /// Template selection the grid was last bound for; Activated rebinds only when
        /// data.TemplateSelectionInstance differs from it, so the first activation rebinds unless
        /// that instance is also Guid.Empty.
        /// </summary>
        private Guid _currentTemplateSelectionInstance = Guid.Empty;
        /// <summary>
        /// True while SelectionChanged is loading stored values into uxUserPermissions, so the
        /// Click those assignments may raise is not copied back as a user edit.
        /// </summary>
        private bool _ignorePermissionClick;
        
        #endregion
        
        #region constructor

        public ucBatchNewAddUsers(BatchNewCatalogsData data) : base(data)
        {
            InitializeComponent();
        }
        #endregion

        private void ucBatchNewAddUsers_Load(object sender, EventArgs e)
        {
            // Font is immutable, so a bold header font is built from the current one, keeping its
            // family, size, unit and character set.
            Font f = uxUsers.ColumnHeadersDefaultCellStyle.Font;
            uxUsers.ColumnHeadersDefaultCellStyle.Font = new Font(f.FontFamily, f.Size, FontStyle.Bold, f.Unit, f.GdiCharSet, f.GdiVerticalFont);

            // Only the designer's delete column and the three text columns added here appear; each
            // text column binds to the User property named in DataPropertyName. The delete column
            // comes first, which is why the click and paint handlers test for column index 0.
            uxUsers.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "DomainUserName";
            c.Name = c.DataPropertyName;
            c.HeaderText = Dravobex.ContentCentral.CatalogManager.ResourceFiles.LocalizedResources.SR_ucBatchNewAddUsers_ucBatchNewAddUsersLoad_DomainUsername;
            uxUsers.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "LastName";
            c.Name = c.DataPropertyName;
            c.HeaderText = Dravobex.ContentCentral.CatalogManager.ResourceFiles.LocalizedResources.SR_ucBatchNewAddUsers_ucBatchNewAddUsersLoad_LastName;
            uxUsers.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "FirstName";
            c.Name = c.DataPropertyName;
            c.HeaderText = Dravobex.ContentCentral.CatalogManager.ResourceFiles.LocalizedResources.SR_ucBatchNewAddUsers_ucBatchNewAddUsersLoad_FirstName;
            uxUsers.Columns.Add(c);
        }

        #region ucBatchNewBase overrides

        internal override void Activated()
        {
            base.Activated();

            // do specific diverse activated events
            if (_currentTemplateSelectionInstance != data.TemplateSelectionInstance)
            {
                _currentTemplateSelectionInstance = data.TemplateSelectionInstance;

                // The permissions panel stays disabled until a row is selected; SelectionChanged
                // enables it.
                uxUserPermissions.Enabled = false;
                // The grid shows the shared list itself, so the add and delete handlers change
                // data rather than grid rows.
                uxUsers.DataSource = data.AddExistingUsersToCatalog;
            }
        }
        /// <summary>
        /// Adds no check of its own to the base page's check.
        /// </summary>
        internal override bool CheckContinue()
        {
            return base.CheckContinue();
        }
        #endregion

        private void uxAddUser_Click(object sender, EventArgs e)
        {
            List<User> possibleUsers = new List<User>();
            UserCollection users = new UserCollection();
            // Every user is loaded on each click, so users created since the last click are
            // offered too.
            users.LoadAll();
            foreach (var user in users)
            {
                // If user already added to the catalog, exclude it from the popup's list
                bool addIt = true;
                // Compares Id values against every user already added. For example, with users 1,
                // 2 and 3 and user 2 already added, the dialog offers only 1 and 3.
                foreach (var addedUser in data.AddExistingUsersToCatalog)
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
                foreach (User user in form.SelectedUsers)
                {
                    DocTypePermission permission = new DocTypePermission();
                    // The new permission gets search and view only, matching the defaults the
                    // designer sets on uxUserPermissions.
                    permission.AddNew();
                    permission.AllowDocSearch = true;
                    permission.AllowDocView = true;

                    // The permission is stored before the user joins the bound list, so a
                    // SelectionChanged raised by that change can already look it up.
                    data.AddExistingUsersToDocTypePermissions.Add(user, permission);
                    data.AddExistingUsersToCatalog.Add(user);
                }
            }

        }

        private void uxUsers_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the frozen delete-icon column, and a RowIndex of -1 is the header row.
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                User user = uxUsers.Rows[e.RowIndex].DataBoundItem as User;
                data.AddExistingUsersToCatalog.Remove(user);
                // Removed from both collections so no permission is left behind for a user who is
                // no longer listed.
                data.AddExistingUsersToDocTypePermissions.Remove(user);
            }
        }

        private void uxUsers_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                // Gives delete-icon cells the grid's own background colour instead of the default
                // or alternating row colour.
                e.CellStyle.BackColor = Color.FromArgb(243, 243, 239);
            }
        }

        private void uxUsers_SelectionChanged(object sender, EventArgs e)
        {
            // MultiSelect is off and FullRowSelect is on, so at most one row is selected and index
            // 0 is that row.
            if (uxUsers.SelectedRows.Count > 0)
            {
                uxUserPermissions.Enabled = true;

                User user = uxUsers.SelectedRows[0].DataBoundItem as User;
                // Relies on every listed user having a stored permission.
                DocTypePermission permission = data.AddExistingUsersToDocTypePermissions[user];
                _ignorePermissionClick = true;   // will re-assign the same values again when the following lines execute
                // Note: The following values are nullable in the DB, but for this control, we'll
                // just set it to the basic permissions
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
            }
            else
            {
                // Covers the case with no selected row, such as after the last user is deleted.
                uxUserPermissions.Enabled = false;
            }
        }

		// A change has been made to this UC since the last click
        private void uxUserPermissions_Click(object sender, EventArgs e)
        {
            // Make sure this click is for real
            if (uxUsers.SelectedRows.Count > 0 && !_ignorePermissionClick)
            {
                // Copies every flag back, not only the one that changed.
                User user = uxUsers.SelectedRows[0].DataBoundItem as User;
                DocTypePermission permission = data.AddExistingUsersToDocTypePermissions[user];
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
