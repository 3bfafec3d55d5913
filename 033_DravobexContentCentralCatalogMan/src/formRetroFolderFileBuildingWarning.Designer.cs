namespace Dravobex.ContentCentral.CatalogManager
{
    partial class formRetroFolderFileBuildingWarning
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formRetroFolderFileBuildingWarning));
            this.uxStopWebsite = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxStopServices = new System.Windows.Forms.CheckBox();
            this.uxBackupSql = new System.Windows.Forms.CheckBox();
            this.uxBackupDocs = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOk = new System.Windows.Forms.Button();
            this.uxAuthCode = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // uxStopWebsite
            // 
            resources.ApplyResources(this.uxStopWebsite, "uxStopWebsite");
            this.uxStopWebsite.Name = "uxStopWebsite";
            this.uxStopWebsite.UseVisualStyleBackColor = true;
            this.uxStopWebsite.CheckedChanged += new System.EventHandler(this.uxStopWebsite_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxStopServices
            // 
            resources.ApplyResources(this.uxStopServices, "uxStopServices");
            this.uxStopServices.Name = "uxStopServices";
            this.uxStopServices.UseVisualStyleBackColor = true;
            this.uxStopServices.CheckedChanged += new System.EventHandler(this.uxStopServices_CheckedChanged);
            // 
            // uxBackupSql
            // 
            resources.ApplyResources(this.uxBackupSql, "uxBackupSql");
            this.uxBackupSql.Name = "uxBackupSql";
            this.uxBackupSql.UseVisualStyleBackColor = true;
            this.uxBackupSql.CheckedChanged += new System.EventHandler(this.uxBackupSql_CheckedChanged);
            // 
            // uxBackupDocs
            // 
            resources.ApplyResources(this.uxBackupDocs, "uxBackupDocs");
            this.uxBackupDocs.Name = "uxBackupDocs";
            this.uxBackupDocs.UseVisualStyleBackColor = true;
            this.uxBackupDocs.CheckedChanged += new System.EventHandler(this.uxBackupDocs_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.BackColor = System.Drawing.Color.White;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = false;
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.BackColor = System.Drawing.Color.White;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = false;
            this.uxOk.Click += new System.EventHandler(this.uxOk_Click);
            // 
            // uxAuthCode
            // 
            resources.ApplyResources(this.uxAuthCode, "uxAuthCode");
            this.uxAuthCode.Name = "uxAuthCode";
            this.uxAuthCode.TextChanged += new System.EventHandler(this.uxAuthCode_TextChanged);
            // 
            // formRetroFolderFileBuildingWarning
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxAuthCode);
            this.Controls.Add(this.uxOk);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxBackupDocs);
            this.Controls.Add(this.uxBackupSql);
            this.Controls.Add(this.uxStopServices);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxStopWebsite);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formRetroFolderFileBuildingWarning";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.formRetroFolderFileBuildingWarning_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox uxStopWebsite;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox uxStopServices;
        private System.Windows.Forms.CheckBox uxBackupSql;
        private System.Windows.Forms.CheckBox uxBackupDocs;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOk;
        private System.Windows.Forms.TextBox uxAuthCode;
    }
}
