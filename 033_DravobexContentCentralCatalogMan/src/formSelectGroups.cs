/*
 * Lets the user pick one or more groups from a list the caller passes in, shown in a read-only
 * grid that selects whole rows. The list is bound to the grid on Load, OK stays enabled only while
 * at least one row is selected, and OK copies the bound Group of each selected row into
 * SelectedGroups before closing with DialogResult OK.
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
    /// Lists the groups passed in; OK returns the selected rows as SelectedGroups.
    /// </summary>
    internal partial class formSelectGroups : Form
    {
        /// <summary>
        /// Kept by reference and bound as it is on Load, so the grid rows are this list's items in
        /// this list's order.
        /// </summary>
        private List<Group> _groups;

        public formSelectGroups(List<Group> groups)
        {
            InitializeComponent();
            _groups = groups;
        }

        /// <summary>
        /// The groups of the selected rows, top to bottom; empty until OK.
        /// </summary>
        public List<Group> SelectedGroups { get; private set; } = new List<Group>();

        private void formSelectGroups_Load(object sender, EventArgs e)
        {
            Font f = uxGroups.ColumnHeadersDefaultCellStyle.Font;
            // Rebuilds the header font from the designer's font with Bold set, keeping its family,
            // size, unit and GDI settings.
            uxGroups.ColumnHeadersDefaultCellStyle.Font = new Font(f.FontFamily, f.Size, FontStyle.Bold, f.Unit, f.GdiCharSet, f.GdiVerticalFont);

            // Only the two columns below are shown, not one per Group property.
            uxGroups.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "Name";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_formSelectGroups_formSelectGroupsLoad_Name;
            uxGroups.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "Description";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_formSelectGroups_formSelectGroupsLoad_Description;
            uxGroups.Columns.Add(c);

            uxGroups.DataSource = _groups;
            // Drops any row the binding selected, so the dialog opens with no group chosen.
            uxGroups.ClearSelection();
            // Called directly so OK starts disabled to match the cleared selection.
            uxGroups_SelectionChanged(sender, e);
        }

        private void uxGroups_SelectionChanged(object sender, EventArgs e)
        {
            uxOK.Enabled = uxGroups.SelectedRows.Count > 0;
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            List<Group> selected = new List<Group>();
            // Walks Rows rather than SelectedRows so the result follows grid order, not the order
            // in which rows were clicked.
            foreach (DataGridViewRow row in uxGroups.Rows)
            {
                if (row.Selected)
                {
                    selected.Add(row.DataBoundItem as Group);
                }
            }
            // Set only here, so after Cancel or the close box the property still holds its empty
            // initial list.
            this.SelectedGroups = selected;
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void uxCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
