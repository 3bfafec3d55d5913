namespace Dravobex.ContentCentral.CatalogManager
{
    partial class formCatalogCaptureJobEmailAdvancedFieldMappingMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formCatalogCaptureJobEmailAdvancedFieldMappingMain));
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uxEditMapping = new System.Windows.Forms.Button();
            this.uxFieldMappingList = new System.Windows.Forms.ListView();
            this.uxContentCentralField = new System.Windows.Forms.ColumnHeader();
            this.uxDescription = new System.Windows.Forms.ColumnHeader();
            this.uxAddMapping = new System.Windows.Forms.Button();
            this.uxRemoveMapping = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxCancel
            // 
            this.uxCancel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Tag = "";
            this.uxCancel.UseVisualStyleBackColor = false;
            this.uxCancel.Click += new System.EventHandler(this.uxCancel_Click);
            // 
            // uxOK
            // 
            this.uxOK.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.Tag = "";
            this.uxOK.UseVisualStyleBackColor = false;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.uxEditMapping);
            this.groupBox1.Controls.Add(this.uxFieldMappingList);
            this.groupBox1.Controls.Add(this.uxAddMapping);
            this.groupBox1.Controls.Add(this.uxRemoveMapping);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // uxEditMapping
            // 
            this.uxEditMapping.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.uxEditMapping, "uxEditMapping");
            this.uxEditMapping.Name = "uxEditMapping";
            this.uxEditMapping.Tag = "";
            this.uxEditMapping.UseVisualStyleBackColor = false;
            this.uxEditMapping.Click += new System.EventHandler(this.uxEditMapping_Click);
            // 
            // uxFieldMappingList
            // 
            this.uxFieldMappingList.BackColor = System.Drawing.Color.White;
            this.uxFieldMappingList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxFieldMappingList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxContentCentralField,
            this.uxDescription});
            this.uxFieldMappingList.FullRowSelect = true;
            this.uxFieldMappingList.HideSelection = false;
            resources.ApplyResources(this.uxFieldMappingList, "uxFieldMappingList");
            this.uxFieldMappingList.MultiSelect = false;
            this.uxFieldMappingList.Name = "uxFieldMappingList";
            this.uxFieldMappingList.ShowGroups = false;
            this.uxFieldMappingList.ShowItemToolTips = true;
            this.uxFieldMappingList.UseCompatibleStateImageBehavior = false;
            this.uxFieldMappingList.View = System.Windows.Forms.View.Details;
            this.uxFieldMappingList.ItemActivate += new System.EventHandler(this.uxRegexTestList_ItemActivate);
            // 
            // uxContentCentralField
            // 
            resources.ApplyResources(this.uxContentCentralField, "uxContentCentralField");
            // 
            // uxDescription
            // 
            resources.ApplyResources(this.uxDescription, "uxDescription");
            // 
            // uxAddMapping
            // 
            this.uxAddMapping.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.uxAddMapping, "uxAddMapping");
            this.uxAddMapping.Name = "uxAddMapping";
            this.uxAddMapping.Tag = "";
            this.uxAddMapping.UseVisualStyleBackColor = false;
            this.uxAddMapping.Click += new System.EventHandler(this.uxAddMapping_Click);
            // 
            // uxRemoveMapping
            // 
            this.uxRemoveMapping.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.uxRemoveMapping, "uxRemoveMapping");
            this.uxRemoveMapping.Name = "uxRemoveMapping";
            this.uxRemoveMapping.Tag = "";
            this.uxRemoveMapping.UseVisualStyleBackColor = false;
            this.uxRemoveMapping.Click += new System.EventHandler(this.uxRemoveMapping_Click);
            // 
            // formCatalogCaptureJobEmailAdvancedFieldMappingMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formCatalogCaptureJobEmailAdvancedFieldMappingMain";
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.formCatalogCaptureJobEmailAdvancedFieldExprMain_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.formCatalogCaptureJobEmailAdvancedFieldMappingMain_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button uxEditMapping;
        private System.Windows.Forms.ListView uxFieldMappingList;
        private System.Windows.Forms.ColumnHeader uxContentCentralField;
        private System.Windows.Forms.Button uxAddMapping;
        private System.Windows.Forms.Button uxRemoveMapping;
        private System.Windows.Forms.ColumnHeader uxDescription;
    }
}
