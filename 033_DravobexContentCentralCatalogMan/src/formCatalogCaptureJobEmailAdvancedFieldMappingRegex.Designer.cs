namespace Dravobex.ContentCentral.CatalogManager
{
    partial class formCatalogCaptureJobEmailAdvancedFieldMappingRegex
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formCatalogCaptureJobEmailAdvancedFieldMappingRegex));
            this.uxAddEditGroupBox = new System.Windows.Forms.GroupBox();
            this.uxResultTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.uxTestTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uxDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.uxReplacementTextBox = new System.Windows.Forms.TextBox();
            this.uxMatchTextBox = new System.Windows.Forms.TextBox();
            this.uxRegexGroupBox = new System.Windows.Forms.GroupBox();
            this.uxReplacementCheckBox = new System.Windows.Forms.CheckBox();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxAddEditGroupBox.SuspendLayout();
            this.uxRegexGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxAddEditGroupBox
            // 
            this.uxAddEditGroupBox.Controls.Add(this.uxResultTextBox);
            this.uxAddEditGroupBox.Controls.Add(this.label5);
            this.uxAddEditGroupBox.Controls.Add(this.label4);
            this.uxAddEditGroupBox.Controls.Add(this.uxTestTextBox);
            resources.ApplyResources(this.uxAddEditGroupBox, "uxAddEditGroupBox");
            this.uxAddEditGroupBox.Name = "uxAddEditGroupBox";
            this.uxAddEditGroupBox.TabStop = false;
            // 
            // uxResultTextBox
            // 
            this.uxResultTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxResultTextBox, "uxResultTextBox");
            this.uxResultTextBox.Name = "uxResultTextBox";
            this.uxResultTextBox.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxTestTextBox
            // 
            this.uxTestTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.uxTestTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxTestTextBox, "uxTestTextBox");
            this.uxTestTextBox.Name = "uxTestTextBox";
            this.uxTestTextBox.TextChanged += new System.EventHandler(this.RegexRelatedTextBox_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxDescriptionTextBox
            // 
            this.uxDescriptionTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.uxDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDescriptionTextBox, "uxDescriptionTextBox");
            this.uxDescriptionTextBox.Name = "uxDescriptionTextBox";
            this.uxDescriptionTextBox.TextChanged += new System.EventHandler(this.RegexRelatedTextBox_TextChanged);
            // 
            // uxReplacementTextBox
            // 
            this.uxReplacementTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.uxReplacementTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxReplacementTextBox, "uxReplacementTextBox");
            this.uxReplacementTextBox.Name = "uxReplacementTextBox";
            this.uxReplacementTextBox.TextChanged += new System.EventHandler(this.RegexRelatedTextBox_TextChanged);
            // 
            // uxMatchTextBox
            // 
            this.uxMatchTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.uxMatchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxMatchTextBox, "uxMatchTextBox");
            this.uxMatchTextBox.Name = "uxMatchTextBox";
            this.uxMatchTextBox.TextChanged += new System.EventHandler(this.RegexRelatedTextBox_TextChanged);
            // 
            // uxRegexGroupBox
            // 
            this.uxRegexGroupBox.Controls.Add(this.label3);
            this.uxRegexGroupBox.Controls.Add(this.uxMatchTextBox);
            this.uxRegexGroupBox.Controls.Add(this.label2);
            this.uxRegexGroupBox.Controls.Add(this.uxReplacementTextBox);
            this.uxRegexGroupBox.Controls.Add(this.uxDescriptionTextBox);
            this.uxRegexGroupBox.Controls.Add(this.uxReplacementCheckBox);
            resources.ApplyResources(this.uxRegexGroupBox, "uxRegexGroupBox");
            this.uxRegexGroupBox.Name = "uxRegexGroupBox";
            this.uxRegexGroupBox.TabStop = false;
            // 
            // uxReplacementCheckBox
            // 
            resources.ApplyResources(this.uxReplacementCheckBox, "uxReplacementCheckBox");
            this.uxReplacementCheckBox.Name = "uxReplacementCheckBox";
            this.uxReplacementCheckBox.UseVisualStyleBackColor = true;
            this.uxReplacementCheckBox.CheckedChanged += new System.EventHandler(this.uxReplacementCheckBox_CheckedChanged);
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
            // formCatalogCaptureJobEmailAdvancedFieldMappingRegex
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxRegexGroupBox);
            this.Controls.Add(this.uxAddEditGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formCatalogCaptureJobEmailAdvancedFieldMappingRegex";
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.formCatalogCaptureJobEmailAdvancedFieldMappingRegex_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.formCatalogCaptureJobEmailAdvancedFieldMappingRegex_KeyDown);
            this.uxAddEditGroupBox.ResumeLayout(false);
            this.uxAddEditGroupBox.PerformLayout();
            this.uxRegexGroupBox.ResumeLayout(false);
            this.uxRegexGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox uxAddEditGroupBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox uxDescriptionTextBox;
        private System.Windows.Forms.TextBox uxReplacementTextBox;
        private System.Windows.Forms.TextBox uxMatchTextBox;
        private System.Windows.Forms.GroupBox uxRegexGroupBox;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.TextBox uxResultTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox uxTestTextBox;
        private System.Windows.Forms.CheckBox uxReplacementCheckBox;
    }
}
