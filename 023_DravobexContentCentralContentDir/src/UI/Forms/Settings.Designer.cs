namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    partial class Settings
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Settings));
            this.label1 = new System.Windows.Forms.Label();
            this.uxLocalRepositoryFolder = new System.Windows.Forms.TextBox();
            this.uxLocalRepositoryBrowse = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.uxPort = new System.Windows.Forms.NumericUpDown();
            this.uxRunAtWindowsStartup = new System.Windows.Forms.CheckBox();
            this.uxDoNotShowInformationalBalloonTips = new System.Windows.Forms.CheckBox();
            this.uxCheckForUpdates = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxPort)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxLocalRepositoryFolder
            // 
            resources.ApplyResources(this.uxLocalRepositoryFolder, "uxLocalRepositoryFolder");
            this.uxLocalRepositoryFolder.Name = "uxLocalRepositoryFolder";
            // 
            // uxLocalRepositoryBrowse
            // 
            resources.ApplyResources(this.uxLocalRepositoryBrowse, "uxLocalRepositoryBrowse");
            this.uxLocalRepositoryBrowse.Name = "uxLocalRepositoryBrowse";
            this.uxLocalRepositoryBrowse.UseVisualStyleBackColor = true;
            this.uxLocalRepositoryBrowse.Click += new System.EventHandler(this.uxLocalRepositoryBrowse_Click);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxPort
            // 
            resources.ApplyResources(this.uxPort, "uxPort");
            this.uxPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.uxPort.Minimum = new decimal(new int[] { 49152, 0, 0, 0 });
            this.uxPort.Name = "uxPort";
            this.uxPort.Value = new decimal(new int[] { 54986, 0, 0, 0 });
            this.uxPort.ValueChanged += new System.EventHandler(this.uxPort_ValueChanged);
            // 
            // uxRunAtWindowsStartup
            // 
            resources.ApplyResources(this.uxRunAtWindowsStartup, "uxRunAtWindowsStartup");
            this.uxRunAtWindowsStartup.Name = "uxRunAtWindowsStartup";
            this.uxRunAtWindowsStartup.UseVisualStyleBackColor = true;
            // 
            // uxDoNotShowInformationalBalloonTips
            // 
            resources.ApplyResources(this.uxDoNotShowInformationalBalloonTips, "uxDoNotShowInformationalBalloonTips");
            this.uxDoNotShowInformationalBalloonTips.Name = "uxDoNotShowInformationalBalloonTips";
            this.uxDoNotShowInformationalBalloonTips.UseVisualStyleBackColor = true;
            // 
            // uxCheckForUpdates
            // 
            resources.ApplyResources(this.uxCheckForUpdates, "uxCheckForUpdates");
            this.uxCheckForUpdates.Name = "uxCheckForUpdates";
            this.uxCheckForUpdates.UseVisualStyleBackColor = true;
            // 
            // Settings
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxCheckForUpdates);
            this.Controls.Add(this.uxDoNotShowInformationalBalloonTips);
            this.Controls.Add(this.uxRunAtWindowsStartup);
            this.Controls.Add(this.uxPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxLocalRepositoryBrowse);
            this.Controls.Add(this.uxLocalRepositoryFolder);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.Load += new System.EventHandler(this.Settings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox uxLocalRepositoryFolder;
        private System.Windows.Forms.Button uxLocalRepositoryBrowse;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown uxPort;
        private System.Windows.Forms.CheckBox uxRunAtWindowsStartup;
        private System.Windows.Forms.CheckBox uxDoNotShowInformationalBalloonTips;
        private System.Windows.Forms.CheckBox uxCheckForUpdates;
    }
}
