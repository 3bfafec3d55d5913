using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using ResourceFiles = Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
	#region ucCatalogFolders Class
    partial class ucCatalogFolders
	{
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.ListBox listFolders;
        private System.Windows.Forms.ComboBox comboDestinationPath;
        private System.Windows.Forms.Label label3;

		private System.ComponentModel.Container components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();

            base.Dispose (disposing);
        }

		#region Component Designer generated code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ucCatalogFolders));
            this.label1 = new System.Windows.Forms.Label();
            this.listFolders = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.comboDestinationPath = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listFolders
            // 
            this.listFolders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.listFolders, "listFolders");
            this.listFolders.Name = "listFolders";
            this.listFolders.SelectedIndexChanged += new System.EventHandler(this.listFolders_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // comboDestinationPath
            // 
            this.comboDestinationPath.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDestinationPath.FormattingEnabled = true;
            resources.ApplyResources(this.comboDestinationPath, "comboDestinationPath");
            this.comboDestinationPath.Name = "comboDestinationPath";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // ucCatalogFolders
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.comboDestinationPath);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.listFolders);
            this.Controls.Add(this.label1);
            this.Name = "ucCatalogFolders";
            resources.ApplyResources(this, "$this");
            this.Tag = "Folders ";
            this.Load += new System.EventHandler(this.ucCatalogFolders_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}
	#endregion
}
