using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// Shows the catalog pages as tabs, titled by each page's Tag. OK asks CheckContinue of every
    /// page that has been opened, in tab order, and stays on the first page that refuses; pages
    /// never opened have not loaded their controls and changed nothing.
    /// </summary>
    internal partial class formModifyCatalog : Form
    {
        private List<ucTabWizardPageBase> _pages = new List<ucTabWizardPageBase>();

        internal formModifyCatalog()
        {
            InitializeComponent();
        }

        internal void AddPage(ucTabWizardPageBase page)
        {
            TabPage tab = new TabPage(Convert.ToString(page.Tag).Trim());
            tab.BackColor = this.BackColor;
            page.Dock = DockStyle.Fill;
            tab.Controls.Add(page);
            tabPages.TabPages.Add(tab);
            _pages.Add(page);
        }

        private void formModifyCatalog_Load(object sender, EventArgs e)
        {
            if (_pages.Count > 0)
            {
                _pages[0].Activated();
            }
        }

        private void tabPages_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPageIndex > -1 && e.TabPageIndex < _pages.Count)
            {
                _pages[e.TabPageIndex].Activated();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < _pages.Count; index++)
            {
                ucTabWizardPageBase page = _pages[index];
                if (!page.Created) { continue; }

                if (!page.CheckContinue())
                {
                    tabPages.SelectedIndex = index;
                    return;
                }
            }

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
