/*
 * A step of a batch new-catalog flow that lets the user attach existing groups to the new catalog
 * and set each group's document-type permissions. It works on shared state in the base class's
 * data object: AddExistingGroupsToCatalog, which is bound to the grid, and
 * AddExistingGroupsToDocTypePermissions, which maps each group to its permission. The add button
 * offers the groups not yet listed and adds each chosen one to both collections. Selecting a row
 * copies that group's permission into the permissions control, and clicking the control copies the
 * checkboxes back. Clicking the first column removes the group from both collections.
 */
namespace Dravobex.ContentCentral.CatalogManager
{
    #region Using Directives
    
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Resx = ResourceFiles.LocalizedResources;
    
    using BusinessObjects;

    #endregion
    
    /// <summary>
    /// User control to add one or more Groups to the new Catalog.
    /// </summary>
    internal partial class ucBatchNewAddGroups : ucBatchNewBase
    {
        #region Private Variables

        /// <summary>
        /// Holds the template selection the grid was last bound for. It starts as Guid.Empty, so
        /// Activated binds on its first call unless data also holds Guid.Empty.
        /// </summary>
        private Guid _currentTemplateSelectionInstance = Guid.Empty;
        /// <summary>
        /// Set while SelectionChanged loads a permission into the control, so that
        /// uxGroupPermissions_Click does not write those values straight back.
        /// </summary>
        private bool _ignorePermissionClick = false;

        #endregion

        #region ucBatchNewAddGroups Constructor

        public ucBatchNewAddGroups(BatchNewCatalogsData data) :
            base(data)
        {
            InitializeComponent();
        }
        #endregion

        #region Dispose Resources

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Event Handling

        private void ucBatchNewAddGroups_Load(object sender, EventArgs e)
        {
            // Keeps the header font's family, size, unit and charset and changes only the style to
            // bold.
            Font f = uxGroups.ColumnHeadersDefaultCellStyle.Font;
            uxGroups.ColumnHeadersDefaultCellStyle.Font = new Font(f.FontFamily, f.Size, FontStyle.Bold, f.Unit, f.GdiCharSet, f.GdiVerticalFont);

            // Name and Description are added after the designer's delete image column, so that
            // column stays at index 0, which CellClick and CellPainting rely on.
            uxGroups.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn column;

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Name";
            column.Name = column.DataPropertyName;
            column.HeaderText = Resx.SR_ucBatchNewAddGroups_ucBatchNewAddGroupsLoad_Name;
            uxGroups.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Description";
            column.Name = column.DataPropertyName;
            column.HeaderText = Resx.SR_ucBatchNewAddGroups_ucBatchNewAddGroupsLoad_Description;
            uxGroups.Columns.Add(column);
        }

        internal override void Activated()
        {
            base.Activated();

            // Rebinds only when the template selection has changed, so returning to this step
            // otherwise keeps the current binding and selection.
            if (_currentTemplateSelectionInstance != data.TemplateSelectionInstance)
            {
                _currentTemplateSelectionInstance = data.TemplateSelectionInstance;

                // Stays disabled until a row selection loads a permission into it.
                uxGroupPermissions.Enabled = false;
                uxGroups.DataSource = data.AddExistingGroupsToCatalog;
            }
        }
        internal override bool CheckContinue()
        {
            return base.CheckContinue();
        }

        private void uxAddGroup_Click(object sender, EventArgs e)
        {
            List<Group> addGroups = new List<Group>();

            GroupCollection groups = new GroupCollection();
            // The "Administrators" group is never offered for selection.
            groups.Query.Where(groups.Query.Name != "Administrators");
            groups.Query.Load();

            // A group is offered only if no listed group has the same Id value. The inner loop
            // keeps scanning after a match, so the cost is candidates times listed groups.
            foreach (Group group in groups)
            {
                bool add = true;

                foreach (Group addGroup in data.AddExistingGroupsToCatalog)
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

            formSelectGroups f;

            f = new formSelectGroups(addGroups);
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                foreach (Group addGroup in f.SelectedGroups)
                {
                    // A chosen group gets a new permission in which only search and view are set
                    // here.
                    DocTypePermission permission = new DocTypePermission();

                    permission.AddNew();
                    permission.AllowDocSearch = true;
                    permission.AllowDocView = true;

                    // The map entry is needed because SelectionChanged and the permissions click
                    // look up the selected group there.
                    data.AddExistingGroupsToDocTypePermissions.Add(addGroup, permission);

                    data.AddExistingGroupsToCatalog.Add(addGroup);
                }
            }
        }

        private void uxGroups_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the delete image column. RowIndex -1 is the header row, so header clicks
            // are ignored.
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                Group group = uxGroups.Rows[e.RowIndex].DataBoundItem as Group;

                // The group is removed from both collections, so the list and the permission map
                // stay paired.
                data.AddExistingGroupsToCatalog.Remove(group);
                data.AddExistingGroupsToDocTypePermissions.Remove(group);
            }
        }

        private void uxGroups_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                // Gives the delete column the same shade as the grid's background colour.
                e.CellStyle.BackColor = Color.FromArgb(243, 243, 239);
            }
        }

        private void uxGroups_SelectionChanged(object sender, EventArgs e)
        {
            // MultiSelect is false, so at most one row is selected and index 0 is that row.
            if (uxGroups.SelectedRows.Count > 0)
            {
                uxGroupPermissions.Enabled = true;

                Group group = uxGroups.SelectedRows[0].DataBoundItem as Group;
                DocTypePermission permission = data.AddExistingGroupsToDocTypePermissions[group];

                // The flag is raised only around the copy into the control and is lowered right
                // after it.
                _ignorePermissionClick = true;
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
            }
            else
            {
                // With no row selected, the control is disabled so that it cannot edit any group's
                // permission.
                uxGroupPermissions.Enabled = false;
            }
        }

        private void uxGroupPermissions_Click(object sender, EventArgs e)
        {
            // Skips the write when no row is selected or when SelectionChanged is filling the
            // control.
            if (uxGroups.SelectedRows.Count > 0 && !_ignorePermissionClick)
            {
                Group group = uxGroups.SelectedRows[0].DataBoundItem as Group;
                DocTypePermission permission = data.AddExistingGroupsToDocTypePermissions[group];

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

        #endregion
    }
}
