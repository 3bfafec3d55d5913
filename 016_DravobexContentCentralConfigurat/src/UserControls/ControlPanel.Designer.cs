namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    partial class ControlPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlPanel));
            this.uxSqlNav = new DescriptiveCommand();
            this.uxSystemFoldersNav = new DescriptiveCommand();
            this.uxActiveDirectoryNav = new DescriptiveCommand();
            this.uxLicenseNav = new DescriptiveCommand();
            this.uxFlowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.uxExternalApplicationsNav = new DescriptiveCommand();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.uxExportDataNav = new DescriptiveCommand();
            this.uxHealthMonitorNav = new DescriptiveCommand();
            this.uxFlowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxFlowLayoutPanel1
            // 
            resources.ApplyResources(this.uxFlowLayoutPanel1, "uxFlowLayoutPanel1");
            this.uxFlowLayoutPanel1.Controls.Add(this.uxSqlNav);
            this.uxFlowLayoutPanel1.Controls.Add(this.uxSystemFoldersNav);
            this.uxFlowLayoutPanel1.Controls.Add(this.uxActiveDirectoryNav);
            this.uxFlowLayoutPanel1.Controls.Add(this.uxLicenseNav);
            this.uxFlowLayoutPanel1.Controls.Add(this.uxExternalApplicationsNav);
            this.uxFlowLayoutPanel1.Controls.Add(this.uxExportDataNav);
            this.uxFlowLayoutPanel1.Controls.Add(this.uxHealthMonitorNav);
            this.uxFlowLayoutPanel1.Name = "uxFlowLayoutPanel1";
            this.uxFlowLayoutPanel1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.uxFlowLayoutPanel1_Scroll);
            // 
            // uxSqlNav
            // 
            this.uxSqlNav.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxSqlNav, "uxSqlNav");
            this.uxSqlNav.CommandImage = ((System.Drawing.Image)(resources.GetObject("uxSqlNav.CommandImage")));
            this.uxSqlNav.Name = "uxSqlNav";
            this.uxSqlNav.CommandClicked += new System.EventHandler(this.uxSqlNav_CommandClicked);
            // 
            // uxSystemFoldersNav
            // 
            this.uxSystemFoldersNav.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxSystemFoldersNav, "uxSystemFoldersNav");
            this.uxSystemFoldersNav.CommandImage = ((System.Drawing.Image)(resources.GetObject("uxSystemFoldersNav.CommandImage")));
            this.uxSystemFoldersNav.Name = "uxSystemFoldersNav";
            this.uxSystemFoldersNav.CommandClicked += new System.EventHandler(this.uxSystemFoldersNav_CommandClicked);
            // 
            // uxActiveDirectoryNav
            // 
            this.uxActiveDirectoryNav.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxActiveDirectoryNav, "uxActiveDirectoryNav");
            this.uxActiveDirectoryNav.CommandImage = ((System.Drawing.Image)(resources.GetObject("uxActiveDirectoryNav.CommandImage")));
            this.uxActiveDirectoryNav.Name = "uxActiveDirectoryNav";
            this.uxActiveDirectoryNav.CommandClicked += new System.EventHandler(this.uxActiveDirectoryNav_CommandClicked);
            // 
            // uxLicenseNav
            // 
            this.uxLicenseNav.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxLicenseNav, "uxLicenseNav");
            this.uxLicenseNav.CommandImage = ((System.Drawing.Image)(resources.GetObject("uxLicenseNav.CommandImage")));
            this.uxLicenseNav.Name = "uxLicenseNav";
            this.uxLicenseNav.CommandClicked += new System.EventHandler(this.uxLicenseNav_CommandClicked);
            // 
            // uxExternalApplicationsNav
            // 
            this.uxExternalApplicationsNav.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxExternalApplicationsNav, "uxExternalApplicationsNav");
            this.uxExternalApplicationsNav.CommandImage = ((System.Drawing.Image)(resources.GetObject("uxExternalApplicationsNav.CommandImage")));
            this.uxExternalApplicationsNav.Name = "uxExternalApplicationsNav";
            this.uxExternalApplicationsNav.CommandClicked += new System.EventHandler(this.uxExternalApplicationsNav_CommandClicked);
            // 
            // uxExportDataNav
            // 
            this.uxExportDataNav.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxExportDataNav, "uxExportDataNav");
            this.uxExportDataNav.CommandImage = ((System.Drawing.Image)(resources.GetObject("uxExportDataNav.CommandImage")));
            this.uxExportDataNav.Name = "uxExportDataNav";
            this.uxExportDataNav.CommandClicked += new System.EventHandler(this.uxExportDataNav_CommandClicked);
            // 
            // uxHealthMonitorNav
            // 
            this.uxHealthMonitorNav.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxHealthMonitorNav, "uxHealthMonitorNav");
            this.uxHealthMonitorNav.CommandImage = ((System.Drawing.Image)(resources.GetObject("uxHealthMonitorNav.CommandImage")));
            this.uxHealthMonitorNav.Name = "uxHealthMonitorNav";
            this.uxHealthMonitorNav.CommandClicked += new System.EventHandler(this.uxHealthMonitorNav_CommandClicked);
            // 
            // ControlPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxFlowLayoutPanel1);
            this.Name = "ControlPanel";
            this.uxFlowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DescriptiveCommand uxSqlNav;
        private DescriptiveCommand uxSystemFoldersNav;
        private DescriptiveCommand uxActiveDirectoryNav;
        private DescriptiveCommand uxLicenseNav;
        private System.Windows.Forms.FlowLayoutPanel uxFlowLayoutPanel1;
        private DescriptiveCommand uxExternalApplicationsNav;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private DescriptiveCommand uxExportDataNav;
        private DescriptiveCommand uxHealthMonitorNav;
    }
}
