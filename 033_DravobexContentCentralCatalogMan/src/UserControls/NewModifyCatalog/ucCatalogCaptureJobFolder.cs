/*
 * Lets the user choose the folder a capture job reads from, as one panel of the capture job
 * details form. The path sits in a read-only text box and changes only through the Browse dialog
 * or when loaded from a job. SetControlsFromCaptureJobDetails copies the job's Folder into the
 * box, and SetCaptureJobDetailsFromControls writes it back. CheckContinue stops the user from
 * moving on while no folder is chosen.
 */
using System;
using System.IO;
using System.Windows.Forms;
using EG = Dravobex.ContentCentral.CatalogManager.ResourceFiles.LocalizedResources;

namespace Dravobex.ContentCentral.CatalogManager.UserControls.NewModifyCatalog
{
    public class ucCatalogCaptureJobFolder : ucCatalogCaptureJobBase
    {
        //---------------------------------------------------------------------

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Read-only, so its text comes only from the browse handler or from a loaded capture job.
        /// </summary>
        private TextBox uxCaptureFolder;
        private Button uxBrowse;
        private Label label1;

        //=====================================================================

        public ucCatalogCaptureJobFolder(
            formCaptureJobDetails captureJobDetailsForm)
            : base(captureJobDetailsForm)
        {
            this.InitializeComponent();
        }

        //-------------------------------------------------------------------------------------
        #region Click Event Handlers

        private void uxBrowse_Click(
            object sender,
            EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();

            dlg.Description = EG.SR_ucCatalogCaptureJobFolder_uxBrowseClick_SelectIncomingFolder;

            // With no folder chosen yet, the dialog starts in the system Incoming folder, or in a
            // subfolder named after the catalog if that subfolder already exists.
            if (String.IsNullOrEmpty(uxCaptureFolder.Text))
            {
                Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SystemFolders sf =
                    new BusinessObjects.XmlKeyedSection.SystemFolders();

                // start the dialog in the standard ContentCentral supplied Incoming
                // folder by default
                dlg.SelectedPath = sf.Incoming;

                // if the subfolder already exists start the dialog off there
                String subFolder = Dravobex.NetExt.IO.PathUtility
                    .SubstituteInvalidFileNameChars(this._captureJobDetailsForm._catalogName, "_");
                subFolder = Path.Combine(sf.Incoming, subFolder);
                // The subfolder is only preselected, never created, so the dialog falls back to
                // Incoming itself when it is absent.
                if (Directory.Exists(subFolder))
                    dlg.SelectedPath = subFolder;
            }
            else
                dlg.SelectedPath = uxCaptureFolder.Text;

            dlg.ShowNewFolderButton = true;

            // Cancelling leaves the current path unchanged.
            if (dlg.ShowDialog(this) == DialogResult.OK)
                this.uxCaptureFolder.Text = dlg.SelectedPath;
        }

        #endregion

        public override void SetControlsFromCaptureJobDetails(BusinessObjects.CaptureJob cj)
        {
            // The cast throws if the job is not an esCaptureJob.
            this.uxCaptureFolder.Text = ((BusinessObjects.esCaptureJob)cj).Folder;
        }

        public override bool SetCaptureJobDetailsFromControls(
            BusinessObjects.CaptureJob cj,
            bool validate,
            out String validationMessage)
        {
            ((BusinessObjects.esCaptureJob)cj).Folder = this.uxCaptureFolder.Text;
            // The validate flag is not used here, and this method always succeeds; an empty folder
            // is caught by CheckContinue instead.
            validationMessage = "";
            return true;
        }
        
        public override bool CheckContinue()
        {
            if (string.IsNullOrEmpty(this.uxCaptureFolder.Text))
            {
                string strMsg = EG.SR_ucCatalogCaptureJobFolder_CheckContinue_PleaseSelectAnIncomingFolder;

                MessageBox.Show(this, strMsg, EG.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Focus goes to Browse because the read-only box cannot be typed into.
                this.uxBrowse.Focus();
                this.uxBrowse.Select();
                return false;
            }
            return true;
        }

        //---------------------------------------------------------------------

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (this.components != null)
                    this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogCaptureJobFolder));
            this.uxCaptureFolder = new System.Windows.Forms.TextBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.uxCaptureFolder.BackColor = System.Drawing.SystemColors.Window;
            this.uxCaptureFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxCaptureFolder, "uxCaptureFolder");
            this.uxCaptureFolder.Name = "uxCaptureFolder";
            this.uxCaptureFolder.ReadOnly = true;
            this.uxBrowse.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = false;
            this.uxBrowse.Click += new System.EventHandler(this.uxBrowse_Click);
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCaptureFolder);
            this.Controls.Add(this.uxBrowse);
            this.Controls.Add(this.label1);
            this.Name = "ucCatalogCaptureJobFolder";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
