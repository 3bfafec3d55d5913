namespace Dravobex.ContentCentral.CatalogManager
{
    partial class formRetroFolderFileBuilding
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formRetroFolderFileBuilding));
            this.RetroFafWorker = new System.ComponentModel.BackgroundWorker();
            this.uxSummary = new System.Windows.Forms.TextBox();
            this.uxStatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.uxCatalogProgress = new Dravobex.NetExt.WinControls.SmoothProgressBar();
            this.uxCatalogProgressLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxOverallProgress = new Dravobex.NetExt.WinControls.SmoothProgressBar();
            this.uxOkCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // RetroFafWorker
            // 
            this.RetroFafWorker.WorkerReportsProgress = true;
            this.RetroFafWorker.WorkerSupportsCancellation = true;
            this.RetroFafWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.RetroFafWorker_DoWork);
            this.RetroFafWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.RetroFafWorker_ProgressChanged);
            this.RetroFafWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.RetroFafWorker_RunWorkerCompleted);
            // 
            // uxSummary
            // 
            this.uxSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.uxSummary, "uxSummary");
            this.uxSummary.Name = "uxSummary";
            this.uxSummary.ReadOnly = true;
            this.uxSummary.TabStop = false;
            // 
            // uxStatus
            // 
            resources.ApplyResources(this.uxStatus, "uxStatus");
            this.uxStatus.Name = "uxStatus";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxCatalogProgress
            // 
            this.uxCatalogProgress.BackColor = System.Drawing.Color.Transparent;
            this.uxCatalogProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxCatalogProgress, "uxCatalogProgress");
            this.uxCatalogProgress.Maximum = 100;
            this.uxCatalogProgress.Minimum = 0;
            this.uxCatalogProgress.Name = "uxCatalogProgress";
            this.uxCatalogProgress.ProgressBarColor = System.Drawing.Color.FromArgb(226, 136, 48);
            this.uxCatalogProgress.Style = Dravobex.NetExt.WinControls.SmoothProgressBarStyle.Solid;
            this.uxCatalogProgress.Value = 0;
            // 
            // uxCatalogProgressLabel
            // 
            resources.ApplyResources(this.uxCatalogProgressLabel, "uxCatalogProgressLabel");
            this.uxCatalogProgressLabel.Name = "uxCatalogProgressLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxOverallProgress
            // 
            this.uxOverallProgress.BackColor = System.Drawing.Color.Transparent;
            this.uxOverallProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxOverallProgress, "uxOverallProgress");
            this.uxOverallProgress.Maximum = 100;
            this.uxOverallProgress.Minimum = 0;
            this.uxOverallProgress.Name = "uxOverallProgress";
            this.uxOverallProgress.ProgressBarColor = System.Drawing.Color.FromArgb(226, 136, 48);
            this.uxOverallProgress.Style = Dravobex.NetExt.WinControls.SmoothProgressBarStyle.Solid;
            this.uxOverallProgress.Value = 0;
            // 
            // uxOkCancel
            // 
            resources.ApplyResources(this.uxOkCancel, "uxOkCancel");
            this.uxOkCancel.BackColor = System.Drawing.Color.White;
            this.uxOkCancel.Name = "uxOkCancel";
            this.uxOkCancel.UseVisualStyleBackColor = false;
            this.uxOkCancel.Click += new System.EventHandler(this.uxOkCancel_Click);
            // 
            // formRetroFolderFileBuilding
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxOkCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxOverallProgress);
            this.Controls.Add(this.uxCatalogProgressLabel);
            this.Controls.Add(this.uxSummary);
            this.Controls.Add(this.uxStatus);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxCatalogProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formRetroFolderFileBuilding";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.formRetroFolderFileBuilding_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.BackgroundWorker RetroFafWorker;
        private System.Windows.Forms.TextBox uxSummary;
        private System.Windows.Forms.Label uxStatus;
        private System.Windows.Forms.Label label1;
        private Dravobex.NetExt.WinControls.SmoothProgressBar uxCatalogProgress;
        private System.Windows.Forms.Label uxCatalogProgressLabel;
        private System.Windows.Forms.Label label2;
        private Dravobex.NetExt.WinControls.SmoothProgressBar uxOverallProgress;
        private System.Windows.Forms.Button uxOkCancel;
    }
}
