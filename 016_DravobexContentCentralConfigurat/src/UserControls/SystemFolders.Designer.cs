namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    partial class SystemFolders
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemFolders));
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxCodingQueueFolder = new System.Windows.Forms.TextBox();
            this.uxDeletedContentFolder = new System.Windows.Forms.TextBox();
            this.uxUnprocessedFolder = new System.Windows.Forms.TextBox();
            this.uxCodingQueueBrowse = new System.Windows.Forms.Button();
            this.uxDeletedContentBrowse = new System.Windows.Forms.Button();
            this.uxUnprocessedBrowse = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.uxDocumentFolder = new System.Windows.Forms.TextBox();
            this.uxDocumentBrowse = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.uxIncomingFolder = new System.Windows.Forms.TextBox();
            this.uxIncomingBrowse = new System.Windows.Forms.Button();
            this.uxIndexBrowse = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.uxIndexFolder = new System.Windows.Forms.TextBox();
            this.uxReportsBrowse = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.uxReportsFolder = new System.Windows.Forms.TextBox();
            this.uxThumbnailsBrowse = new System.Windows.Forms.Button();
            this.uxThumbnailsFolder = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.uxCaptureFormTemplatesBrowse = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.uxCaptureFormTemplatesFolder = new System.Windows.Forms.TextBox();
            this.uxWorkflowExportBrowse = new System.Windows.Forms.Button();
            this.uxWorkflowExportFolder = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxDocumentSecondaryBrowse = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.uxDocumentSecondaryFolder = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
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
            // uxCodingQueueFolder
            // 
            resources.ApplyResources(this.uxCodingQueueFolder, "uxCodingQueueFolder");
            this.uxCodingQueueFolder.Name = "uxCodingQueueFolder";
            // 
            // uxDeletedContentFolder
            // 
            resources.ApplyResources(this.uxDeletedContentFolder, "uxDeletedContentFolder");
            this.uxDeletedContentFolder.Name = "uxDeletedContentFolder";
            // 
            // uxUnprocessedFolder
            // 
            resources.ApplyResources(this.uxUnprocessedFolder, "uxUnprocessedFolder");
            this.uxUnprocessedFolder.Name = "uxUnprocessedFolder";
            // 
            // uxCodingQueueBrowse
            // 
            resources.ApplyResources(this.uxCodingQueueBrowse, "uxCodingQueueBrowse");
            this.uxCodingQueueBrowse.Name = "uxCodingQueueBrowse";
            this.uxCodingQueueBrowse.UseVisualStyleBackColor = true;
            this.uxCodingQueueBrowse.Click += new System.EventHandler(this.uxCodingQueueBrowse_Click);
            // 
            // uxDeletedContentBrowse
            // 
            resources.ApplyResources(this.uxDeletedContentBrowse, "uxDeletedContentBrowse");
            this.uxDeletedContentBrowse.Name = "uxDeletedContentBrowse";
            this.uxDeletedContentBrowse.UseVisualStyleBackColor = true;
            this.uxDeletedContentBrowse.Click += new System.EventHandler(this.uxDeletedContentBrowse_Click);
            // 
            // uxUnprocessedBrowse
            // 
            resources.ApplyResources(this.uxUnprocessedBrowse, "uxUnprocessedBrowse");
            this.uxUnprocessedBrowse.Name = "uxUnprocessedBrowse";
            this.uxUnprocessedBrowse.UseVisualStyleBackColor = true;
            this.uxUnprocessedBrowse.Click += new System.EventHandler(this.uxUnprocessedBrowse_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // uxDocumentFolder
            // 
            resources.ApplyResources(this.uxDocumentFolder, "uxDocumentFolder");
            this.uxDocumentFolder.Name = "uxDocumentFolder";
            // 
            // uxDocumentBrowse
            // 
            resources.ApplyResources(this.uxDocumentBrowse, "uxDocumentBrowse");
            this.uxDocumentBrowse.Name = "uxDocumentBrowse";
            this.uxDocumentBrowse.UseVisualStyleBackColor = true;
            this.uxDocumentBrowse.Click += new System.EventHandler(this.uxDocumentBrowse_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // uxIncomingFolder
            // 
            resources.ApplyResources(this.uxIncomingFolder, "uxIncomingFolder");
            this.uxIncomingFolder.Name = "uxIncomingFolder";
            // 
            // uxIncomingBrowse
            // 
            resources.ApplyResources(this.uxIncomingBrowse, "uxIncomingBrowse");
            this.uxIncomingBrowse.Name = "uxIncomingBrowse";
            this.uxIncomingBrowse.UseVisualStyleBackColor = true;
            this.uxIncomingBrowse.Click += new System.EventHandler(this.uxIncomingBrowse_Click);
            // 
            // uxIndexBrowse
            // 
            resources.ApplyResources(this.uxIndexBrowse, "uxIndexBrowse");
            this.uxIndexBrowse.Name = "uxIndexBrowse";
            this.uxIndexBrowse.UseVisualStyleBackColor = true;
            this.uxIndexBrowse.Click += new System.EventHandler(this.uxIndexBrowse_Click);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // uxIndexFolder
            // 
            resources.ApplyResources(this.uxIndexFolder, "uxIndexFolder");
            this.uxIndexFolder.Name = "uxIndexFolder";
            // 
            // uxReportsBrowse
            // 
            resources.ApplyResources(this.uxReportsBrowse, "uxReportsBrowse");
            this.uxReportsBrowse.Name = "uxReportsBrowse";
            this.uxReportsBrowse.UseVisualStyleBackColor = true;
            this.uxReportsBrowse.Click += new System.EventHandler(this.uxReportsBrowse_Click);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // uxReportsFolder
            // 
            resources.ApplyResources(this.uxReportsFolder, "uxReportsFolder");
            this.uxReportsFolder.Name = "uxReportsFolder";
            // 
            // uxThumbnailsBrowse
            // 
            resources.ApplyResources(this.uxThumbnailsBrowse, "uxThumbnailsBrowse");
            this.uxThumbnailsBrowse.Name = "uxThumbnailsBrowse";
            this.uxThumbnailsBrowse.UseVisualStyleBackColor = true;
            this.uxThumbnailsBrowse.Click += new System.EventHandler(this.uxThumbnailsBrowse_Click);
            // 
            // uxThumbnailsFolder
            // 
            resources.ApplyResources(this.uxThumbnailsFolder, "uxThumbnailsFolder");
            this.uxThumbnailsFolder.Name = "uxThumbnailsFolder";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // uxCaptureFormTemplatesBrowse
            // 
            resources.ApplyResources(this.uxCaptureFormTemplatesBrowse, "uxCaptureFormTemplatesBrowse");
            this.uxCaptureFormTemplatesBrowse.Name = "uxCaptureFormTemplatesBrowse";
            this.uxCaptureFormTemplatesBrowse.UseVisualStyleBackColor = true;
            this.uxCaptureFormTemplatesBrowse.Click += new System.EventHandler(this.uxCaptureFormTemplatesBrowse_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxCaptureFormTemplatesFolder
            // 
            resources.ApplyResources(this.uxCaptureFormTemplatesFolder, "uxCaptureFormTemplatesFolder");
            this.uxCaptureFormTemplatesFolder.Name = "uxCaptureFormTemplatesFolder";
            // 
            // uxWorkflowExportBrowse
            // 
            resources.ApplyResources(this.uxWorkflowExportBrowse, "uxWorkflowExportBrowse");
            this.uxWorkflowExportBrowse.Name = "uxWorkflowExportBrowse";
            this.uxWorkflowExportBrowse.UseVisualStyleBackColor = true;
            this.uxWorkflowExportBrowse.Click += new System.EventHandler(this.uxWorkflowExportBrowse_Click);
            // 
            // uxWorkflowExportFolder
            // 
            resources.ApplyResources(this.uxWorkflowExportFolder, "uxWorkflowExportFolder");
            this.uxWorkflowExportFolder.Name = "uxWorkflowExportFolder";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxDocumentSecondaryBrowse
            // 
            resources.ApplyResources(this.uxDocumentSecondaryBrowse, "uxDocumentSecondaryBrowse");
            this.uxDocumentSecondaryBrowse.Name = "uxDocumentSecondaryBrowse";
            this.uxDocumentSecondaryBrowse.UseVisualStyleBackColor = true;
            this.uxDocumentSecondaryBrowse.Click += new System.EventHandler(this.uxDocumentSecondaryBrowse_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // uxDocumentSecondaryFolder
            // 
            resources.ApplyResources(this.uxDocumentSecondaryFolder, "uxDocumentSecondaryFolder");
            this.uxDocumentSecondaryFolder.Name = "uxDocumentSecondaryFolder";
            // 
            // SystemFolders
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxDocumentSecondaryBrowse);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.uxDocumentSecondaryFolder);
            this.Controls.Add(this.uxWorkflowExportBrowse);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.uxWorkflowExportFolder);
            this.Controls.Add(this.uxCaptureFormTemplatesBrowse);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxCaptureFormTemplatesFolder);
            this.Controls.Add(this.uxThumbnailsBrowse);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.uxThumbnailsFolder);
            this.Controls.Add(this.uxReportsBrowse);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.uxReportsFolder);
            this.Controls.Add(this.uxIndexBrowse);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.uxIndexFolder);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.uxIncomingFolder);
            this.Controls.Add(this.uxIncomingBrowse);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.uxDocumentFolder);
            this.Controls.Add(this.uxDocumentBrowse);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxCodingQueueFolder);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.uxCodingQueueBrowse);
            this.Controls.Add(this.uxUnprocessedBrowse);
            this.Controls.Add(this.uxDeletedContentFolder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxDeletedContentBrowse);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxUnprocessedFolder);
            this.Name = "SystemFolders";
            this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.SystemFolders_Scroll);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox uxCodingQueueFolder;
        private System.Windows.Forms.TextBox uxDeletedContentFolder;
        private System.Windows.Forms.TextBox uxUnprocessedFolder;
        private System.Windows.Forms.Button uxCodingQueueBrowse;
        private System.Windows.Forms.Button uxDeletedContentBrowse;
        private System.Windows.Forms.Button uxUnprocessedBrowse;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox uxDocumentFolder;
        private System.Windows.Forms.Button uxDocumentBrowse;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox uxIncomingFolder;
        private System.Windows.Forms.Button uxIncomingBrowse;
        private System.Windows.Forms.Button uxIndexBrowse;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox uxIndexFolder;
        private System.Windows.Forms.Button uxReportsBrowse;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox uxReportsFolder;
        private System.Windows.Forms.Button uxThumbnailsBrowse;
        private System.Windows.Forms.TextBox uxThumbnailsFolder;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Button uxCaptureFormTemplatesBrowse;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox uxCaptureFormTemplatesFolder;
        private System.Windows.Forms.Button uxWorkflowExportBrowse;
        private System.Windows.Forms.TextBox uxWorkflowExportFolder;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button uxDocumentSecondaryBrowse;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox uxDocumentSecondaryFolder;
    }
}
