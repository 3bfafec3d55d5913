using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// Shows the added pages one at a time. Next asks the shown page's CheckContinue and moves to
    /// the next page that does not skip itself; on the last page the button reads Finish and
    /// closes the wizard with OK. Back returns without checking. Each page's Activated runs every
    /// time it is shown.
    /// </summary>
    internal partial class formWizard : Form
    {
        private List<ucTabWizardPageBase> _pages = new List<ucTabWizardPageBase>();
        private int _currentIndex = -1;

        internal formWizard(string title)
        {
            InitializeComponent();
            this.Text = title;
            this.labelTitle.Text = title;
        }

        internal void AddPage(ucTabWizardPageBase page)
        {
            _pages.Add(page);
        }

        private void formWizard_Load(object sender, EventArgs e)
        {
            int first = NextPageIndex(-1);
            if (first > -1)
            {
                ShowPage(first);
            }
            UpdateButtons();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            int previous = PreviousPageIndex(_currentIndex);
            if (previous > -1)
            {
                ShowPage(previous);
            }
            UpdateButtons();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // The page copies its controls into the shared data here, so the pages after it (and
            // their SkipPage) see the new values.
            if (_currentIndex > -1 && !_pages[_currentIndex].CheckContinue())
            {
                return;
            }

            int next = NextPageIndex(_currentIndex);
            if (next < 0)
            {
                // No page left: the wizard is finished.
                this.DialogResult = DialogResult.OK;
                Close();
                return;
            }
            ShowPage(next);
            UpdateButtons();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            string message = LocalizedResources.SR_formWizard_btnCancelClick_CancelWizard;
            if (MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void ShowPage(int index)
        {
            ucTabWizardPageBase page = _pages[index];
            panelPage.Controls.Clear();
            page.Dock = DockStyle.Fill;
            panelPage.Controls.Add(page);
            _currentIndex = index;
            page.Activated();
            page.Focus();
        }

        /// <summary>
        /// The first page after <paramref name="index"/> that does not skip itself; -1 if none.
        /// </summary>
        private int NextPageIndex(int index)
        {
            for (int i = index + 1; i < _pages.Count; i++)
            {
                if (!_pages[i].SkipPage()) { return i; }
            }
            return -1;
        }

        private int PreviousPageIndex(int index)
        {
            for (int i = index - 1; i >= 0; i--)
            {
                if (!_pages[i].SkipPage()) { return i; }
            }
            return -1;
        }

        private void UpdateButtons()
        {
            btnBack.Enabled = PreviousPageIndex(_currentIndex) > -1;
            UpdateNextFinishButton();
        }

        private void UpdateNextFinishButton()
        {
            if (NextPageIndex(_currentIndex) < 0)
            {
                btnNext.Text = LocalizedResources.SR_formWizard_UpdateNextFinishButton_Finish;
            }
            else
            {
                btnNext.Text = LocalizedResources.SR_formWizard_UpdateNextFinishButton_Next;
            }
        }
    }
}
