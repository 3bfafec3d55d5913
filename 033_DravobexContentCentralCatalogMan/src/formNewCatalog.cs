using System;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// Quick creation of a catalog from a name and description, with index and document folders
    /// named after it under the system folders. "Use Wizard" closes with OK and UseWizard set,
    /// so the caller opens the full wizard instead.
    /// </summary>
    internal partial class formNewCatalog : Form
    {
        internal formNewCatalog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the user chose the wizard; NewCatalog is then null.
        /// </summary>
        internal bool UseWizard { get; private set; }

        /// <summary>
        /// The catalog created and saved by OK.
        /// </summary>
        internal Catalog NewCatalog { get; private set; }

        private void btnWizard_Click(object sender, EventArgs e)
        {
            this.UseWizard = true;
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Checks the name (blank, already used) and the folders itself, and throws with
                // the message to show.
                this.NewCatalog = Catalog.CreateNewCatalogQuick(textName.Text.Trim(), textDesc.Text.Trim(), null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textName.Focus();
                return;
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
