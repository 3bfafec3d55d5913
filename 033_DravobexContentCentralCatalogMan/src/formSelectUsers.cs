/*
 * Lets the user pick one or more users from a list the caller passes in, shown in a read-only grid
 * of user name, last name and first name that selects whole rows. Load binds the list and clears
 * the selection, the SelectionChanged handler keeps OK enabled only while a row is selected, and
 * OK gathers the bound User of each selected row into SelectedUsers and closes with DialogResult
 * OK.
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
    /// Lists the users passed in; OK returns the selected rows as SelectedUsers.
    /// </summary>
    internal partial class formSelectUsers : Form
    {
        /// <summary>
        /// Bound on Load without copying, so each grid row is one item of this list, in the list's
        /// order.
        /// </summary>
        private List<User> _users;

        public formSelectUsers(List<User> users)
        {
            InitializeComponent();
            _users = users;
        }

        /// <summary>
        /// The users of the selected rows, top to bottom; empty until OK.
        /// </summary>
        public List<User> SelectedUsers { get; private set; } = new List<User>();

        private void formSelectUsers_Load(object sender, EventArgs e)
        {
            Font f = uxUsers.ColumnHeadersDefaultCellStyle.Font;
            // Same font as the designer set for the headers, but bold.
            uxUsers.ColumnHeadersDefaultCellStyle.Font = new Font(f.FontFamily, f.Size, FontStyle.Bold, f.Unit, f.GdiCharSet, f.GdiVerticalFont);

            // Only the three columns below are shown, not one per User property.
            uxUsers.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "DomainUserName";
            // The column name equals the bound property name, so a column can be found by the
            // property it shows.
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_formSelectUsers_DomainUsername;
            uxUsers.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "LastName";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_formSelectUsers_LastName;
            uxUsers.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.DataPropertyName = "FirstName";
            c.Name = c.DataPropertyName;
            c.HeaderText = LocalizedResources.SR_formSelectUsers_FirstName;
            uxUsers.Columns.Add(c);

            uxUsers.DataSource = _users;
            // Removes any selection the binding made, so no user is chosen until the user clicks
            // one.
            uxUsers.ClearSelection();
            // Invoked by hand so OK is disabled from the start, matching the empty selection.
            uxUsers_SelectionChanged(sender, e);
        }

        private void uxUsers_SelectionChanged(object sender, EventArgs e)
        {
            uxOK.Enabled = uxUsers.SelectedRows.Count > 0;
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            List<User> selected = new List<User>();
            // Rows is in display order, so SelectedUsers comes out top to bottom whatever order
            // the rows were selected in.
            foreach (DataGridViewRow row in uxUsers.Rows)
            {
                if (row.Selected)
                {
                    selected.Add(row.DataBoundItem as User);
                }
            }
            // Replaced only on OK; if the dialog is cancelled the caller sees the empty initial
            // list.
            this.SelectedUsers = selected;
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
