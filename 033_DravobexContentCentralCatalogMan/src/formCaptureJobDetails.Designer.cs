namespace Dravobex.ContentCentral.CatalogManager
{
    partial class formCaptureJobDetails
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formCaptureJobDetails));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.backColorTabControl1 = new Dravobex.ContentCentral.CatalogManager.BackColorTabControl();
            this.GeneralTab = new System.Windows.Forms.TabPage();
            this.uxProcessSubfolders = new System.Windows.Forms.CheckBox();
            this.priorityLabel = new System.Windows.Forms.Label();
            this.uxPriority = new System.Windows.Forms.ComboBox();
            this.uxInputSourceHelpLabel = new System.Windows.Forms.Label();
            this.uxInputSource = new System.Windows.Forms.ComboBox();
            this.uxDocType = new System.Windows.Forms.ComboBox();
            this.uxDescription = new System.Windows.Forms.TextBox();
            this.uxName = new System.Windows.Forms.TextBox();
            this.uxEnabled = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.DescriptorTab = new System.Windows.Forms.TabPage();
            this.uxProcessingTypePanel = new System.Windows.Forms.Panel();
            this.uxProcessingHelpLabel = new System.Windows.Forms.Label();
            this.uxProcessingType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxDisableXmlWorkflowProcessing = new System.Windows.Forms.CheckBox();
            this.uxDisableXmlOdbcLookup = new System.Windows.Forms.CheckBox();
            this.uxDescriptorHelpLabel = new System.Windows.Forms.Label();
            this.uxNoDescriptorSkipCodingQueue = new System.Windows.Forms.CheckBox();
            this.uxDescriptor = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.uxRejectCatalogOrDocTypeMismatch = new System.Windows.Forms.CheckBox();
            this.DetailsTab = new System.Windows.Forms.TabPage();
            this.backColorTabControl1.SuspendLayout();
            this.GeneralTab.SuspendLayout();
            this.DescriptorTab.SuspendLayout();
            this.uxProcessingTypePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.BackColor = System.Drawing.Color.White;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = false;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.BackColor = System.Drawing.Color.White;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = false;
            // 
            // backColorTabControl1
            // 
            this.backColorTabControl1.Controls.Add(this.GeneralTab);
            this.backColorTabControl1.Controls.Add(this.DescriptorTab);
            this.backColorTabControl1.Controls.Add(this.DetailsTab);
            this.backColorTabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.backColorTabControl1, "backColorTabControl1");
            this.backColorTabControl1.Name = "backColorTabControl1";
            this.backColorTabControl1.SelectedIndex = 0;
            // 
            // GeneralTab
            // 
            this.GeneralTab.Controls.Add(this.uxProcessSubfolders);
            this.GeneralTab.Controls.Add(this.priorityLabel);
            this.GeneralTab.Controls.Add(this.uxPriority);
            this.GeneralTab.Controls.Add(this.uxInputSourceHelpLabel);
            this.GeneralTab.Controls.Add(this.uxInputSource);
            this.GeneralTab.Controls.Add(this.uxDocType);
            this.GeneralTab.Controls.Add(this.uxDescription);
            this.GeneralTab.Controls.Add(this.uxName);
            this.GeneralTab.Controls.Add(this.uxEnabled);
            this.GeneralTab.Controls.Add(this.label7);
            this.GeneralTab.Controls.Add(this.label3);
            this.GeneralTab.Controls.Add(this.label2);
            this.GeneralTab.Controls.Add(this.label6);
            resources.ApplyResources(this.GeneralTab, "GeneralTab");
            this.GeneralTab.Name = "GeneralTab";
            this.GeneralTab.UseVisualStyleBackColor = true;
            // 
            // uxProcessSubfolders
            // 
            resources.ApplyResources(this.uxProcessSubfolders, "uxProcessSubfolders");
            this.uxProcessSubfolders.Checked = true;
            this.uxProcessSubfolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxProcessSubfolders.Name = "uxProcessSubfolders";
            this.uxProcessSubfolders.UseVisualStyleBackColor = true;
            // 
            // priorityLabel
            // 
            resources.ApplyResources(this.priorityLabel, "priorityLabel");
            this.priorityLabel.Name = "priorityLabel";
            // 
            // uxPriority
            // 
            this.uxPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxPriority.FormattingEnabled = true;
            resources.ApplyResources(this.uxPriority, "uxPriority");
            this.uxPriority.Name = "uxPriority";
            this.uxPriority.SelectedIndexChanged += new System.EventHandler(this.uxPriority_SelectedIndexChanged);
            // 
            // uxInputSourceHelpLabel
            // 
            resources.ApplyResources(this.uxInputSourceHelpLabel, "uxInputSourceHelpLabel");
            this.uxInputSourceHelpLabel.Name = "uxInputSourceHelpLabel";
            // 
            // uxInputSource
            // 
            this.uxInputSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxInputSource.FormattingEnabled = true;
            resources.ApplyResources(this.uxInputSource, "uxInputSource");
            this.uxInputSource.Name = "uxInputSource";
            this.uxInputSource.SelectedIndexChanged += new System.EventHandler(this.uxInputSource_SelectedIndexChanged);
            // 
            // uxDocType
            // 
            this.uxDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDocType.FormattingEnabled = true;
            resources.ApplyResources(this.uxDocType, "uxDocType");
            this.uxDocType.Name = "uxDocType";
            this.uxDocType.SelectedIndexChanged += new System.EventHandler(this.uxDocType_SelectedIndexChanged);
            // 
            // uxDescription
            // 
            this.uxDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDescription, "uxDescription");
            this.uxDescription.Name = "uxDescription";
            // 
            // uxName
            // 
            this.uxName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            // 
            // uxEnabled
            // 
            resources.ApplyResources(this.uxEnabled, "uxEnabled");
            this.uxEnabled.Checked = true;
            this.uxEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxEnabled.Name = "uxEnabled";
            this.uxEnabled.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // DescriptorTab
            // 
            this.DescriptorTab.Controls.Add(this.uxProcessingTypePanel);
            this.DescriptorTab.Controls.Add(this.uxDisableXmlWorkflowProcessing);
            this.DescriptorTab.Controls.Add(this.uxDisableXmlOdbcLookup);
            this.DescriptorTab.Controls.Add(this.uxDescriptorHelpLabel);
            this.DescriptorTab.Controls.Add(this.uxNoDescriptorSkipCodingQueue);
            this.DescriptorTab.Controls.Add(this.uxDescriptor);
            this.DescriptorTab.Controls.Add(this.label4);
            this.DescriptorTab.Controls.Add(this.uxRejectCatalogOrDocTypeMismatch);
            resources.ApplyResources(this.DescriptorTab, "DescriptorTab");
            this.DescriptorTab.Name = "DescriptorTab";
            this.DescriptorTab.UseVisualStyleBackColor = true;
            // 
            // uxProcessingTypePanel
            // 
            this.uxProcessingTypePanel.Controls.Add(this.uxProcessingHelpLabel);
            this.uxProcessingTypePanel.Controls.Add(this.uxProcessingType);
            this.uxProcessingTypePanel.Controls.Add(this.label5);
            resources.ApplyResources(this.uxProcessingTypePanel, "uxProcessingTypePanel");
            this.uxProcessingTypePanel.Name = "uxProcessingTypePanel";
            // 
            // uxProcessingHelpLabel
            // 
            resources.ApplyResources(this.uxProcessingHelpLabel, "uxProcessingHelpLabel");
            this.uxProcessingHelpLabel.Name = "uxProcessingHelpLabel";
            // 
            // uxProcessingType
            // 
            this.uxProcessingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxProcessingType.FormattingEnabled = true;
            resources.ApplyResources(this.uxProcessingType, "uxProcessingType");
            this.uxProcessingType.Name = "uxProcessingType";
            this.uxProcessingType.SelectedIndexChanged += new System.EventHandler(this.uxProcessingType_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxDisableXmlWorkflowProcessing
            // 
            resources.ApplyResources(this.uxDisableXmlWorkflowProcessing, "uxDisableXmlWorkflowProcessing");
            this.uxDisableXmlWorkflowProcessing.Name = "uxDisableXmlWorkflowProcessing";
            this.uxDisableXmlWorkflowProcessing.UseVisualStyleBackColor = true;
            // 
            // uxDisableXmlOdbcLookup
            // 
            resources.ApplyResources(this.uxDisableXmlOdbcLookup, "uxDisableXmlOdbcLookup");
            this.uxDisableXmlOdbcLookup.Name = "uxDisableXmlOdbcLookup";
            this.uxDisableXmlOdbcLookup.UseVisualStyleBackColor = true;
            // 
            // uxDescriptorHelpLabel
            // 
            resources.ApplyResources(this.uxDescriptorHelpLabel, "uxDescriptorHelpLabel");
            this.uxDescriptorHelpLabel.Name = "uxDescriptorHelpLabel";
            // 
            // uxNoDescriptorSkipCodingQueue
            // 
            resources.ApplyResources(this.uxNoDescriptorSkipCodingQueue, "uxNoDescriptorSkipCodingQueue");
            this.uxNoDescriptorSkipCodingQueue.Name = "uxNoDescriptorSkipCodingQueue";
            this.uxNoDescriptorSkipCodingQueue.UseVisualStyleBackColor = true;
            // 
            // uxDescriptor
            // 
            this.uxDescriptor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDescriptor.FormattingEnabled = true;
            resources.ApplyResources(this.uxDescriptor, "uxDescriptor");
            this.uxDescriptor.Name = "uxDescriptor";
            this.uxDescriptor.SelectedIndexChanged += new System.EventHandler(this.uxDescriptor_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxRejectCatalogOrDocTypeMismatch
            // 
            resources.ApplyResources(this.uxRejectCatalogOrDocTypeMismatch, "uxRejectCatalogOrDocTypeMismatch");
            this.uxRejectCatalogOrDocTypeMismatch.Name = "uxRejectCatalogOrDocTypeMismatch";
            this.uxRejectCatalogOrDocTypeMismatch.UseVisualStyleBackColor = true;
            // 
            // DetailsTab
            // 
            resources.ApplyResources(this.DetailsTab, "DetailsTab");
            this.DetailsTab.Name = "DetailsTab";
            this.DetailsTab.UseVisualStyleBackColor = true;
            // 
            // formCaptureJobDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.backColorTabControl1);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formCaptureJobDetails";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.formCaptureJobDetails_Load);
            this.backColorTabControl1.ResumeLayout(false);
            this.GeneralTab.ResumeLayout(false);
            this.GeneralTab.PerformLayout();
            this.DescriptorTab.ResumeLayout(false);
            this.DescriptorTab.PerformLayout();
            this.uxProcessingTypePanel.ResumeLayout(false);
            this.uxProcessingTypePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.TextBox uxDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox uxName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox uxEnabled;
        private BackColorTabControl backColorTabControl1;
        private System.Windows.Forms.TabPage GeneralTab;
        private System.Windows.Forms.TabPage DetailsTab;
        private System.Windows.Forms.ComboBox uxInputSource;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TabPage DescriptorTab;
        private System.Windows.Forms.Label uxDescriptorHelpLabel;
        private System.Windows.Forms.CheckBox uxNoDescriptorSkipCodingQueue;
        private System.Windows.Forms.ComboBox uxDescriptor;
        private System.Windows.Forms.CheckBox uxSubfolderProcessing;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label uxInputSourceHelpLabel;
        public System.Windows.Forms.ComboBox uxDocType;
        private System.Windows.Forms.Label priorityLabel;
        private System.Windows.Forms.ComboBox uxPriority;
        private System.Windows.Forms.CheckBox uxDisableXmlOdbcLookup;
        private System.Windows.Forms.CheckBox uxDisableXmlWorkflowProcessing;
        private System.Windows.Forms.CheckBox uxProcessSubfolders;
        private System.Windows.Forms.CheckBox uxRejectCatalogOrDocTypeMismatch;
        private System.Windows.Forms.Panel uxProcessingTypePanel;
        private System.Windows.Forms.Label uxProcessingHelpLabel;
        private System.Windows.Forms.ComboBox uxProcessingType;
        private System.Windows.Forms.Label label5;
    }
}
