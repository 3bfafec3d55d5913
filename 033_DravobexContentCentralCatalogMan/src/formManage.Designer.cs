namespace Dravobex.ContentCentral.CatalogManager
{
    internal partial class formManage
    {
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formManage));
            this.btnNew = new System.Windows.Forms.Button();
            this.btnModify = new System.Windows.Forms.Button();
            this.btnDetails = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.listCatalogs = new System.Windows.Forms.ListBox();
            this.btnBatchNew = new System.Windows.Forms.Button();
            this.cbCatalogUpdateAction = new System.Windows.Forms.ComboBox();
            this.btnCatalogActionGo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnNew
            // 
            this.btnNew.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.Name = "btnNew";
            this.btnNew.UseVisualStyleBackColor = false;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnModify
            // 
            this.btnModify.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnModify, "btnModify");
            this.btnModify.Name = "btnModify";
            this.btnModify.UseVisualStyleBackColor = false;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            // 
            // btnDetails
            // 
            this.btnDetails.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnDetails, "btnDetails");
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.UseVisualStyleBackColor = false;
            this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listCatalogs
            // 
            this.listCatalogs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.listCatalogs, "listCatalogs");
            this.listCatalogs.Name = "listCatalogs";
            this.listCatalogs.Sorted = true;
            this.listCatalogs.SelectedIndexChanged += new System.EventHandler(this.listCatalogs_SelectedIndexChanged);
            this.listCatalogs.DoubleClick += new System.EventHandler(this.listCatalogs_DoubleClick);
            // 
            // btnBatchNew
            // 
            this.btnBatchNew.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnBatchNew, "btnBatchNew");
            this.btnBatchNew.Name = "btnBatchNew";
            this.btnBatchNew.UseVisualStyleBackColor = false;
            this.btnBatchNew.Click += new System.EventHandler(this.btnBatchNew_Click);
            // 
            // cbCatalogUpdateAction
            // 
            this.cbCatalogUpdateAction.BackColor = System.Drawing.Color.White;
            this.cbCatalogUpdateAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbCatalogUpdateAction, "cbCatalogUpdateAction");
            this.cbCatalogUpdateAction.FormattingEnabled = true;
            this.cbCatalogUpdateAction.Name = "cbCatalogUpdateAction";
            this.cbCatalogUpdateAction.SelectedIndexChanged += new System.EventHandler(this.cbCatalogUpdateAction_SelectedIndexChanged);
            // 
            // btnCatalogActionGo
            // 
            this.btnCatalogActionGo.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnCatalogActionGo, "btnCatalogActionGo");
            this.btnCatalogActionGo.Name = "btnCatalogActionGo";
            this.btnCatalogActionGo.UseVisualStyleBackColor = false;
            this.btnCatalogActionGo.Click += new System.EventHandler(this.btnCatalogActionGo_Click);
            // 
            // formManage
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnCatalogActionGo);
            this.Controls.Add(this.cbCatalogUpdateAction);
            this.Controls.Add(this.btnBatchNew);
            this.Controls.Add(this.listCatalogs);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnDetails);
            this.Controls.Add(this.btnModify);
            this.Controls.Add(this.btnNew);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "formManage";
            this.Load += new System.EventHandler(this.formManage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnModify;
        private System.Windows.Forms.Button btnDetails;
        private System.Windows.Forms.Button btnDelete;
        internal System.Windows.Forms.ListBox listCatalogs;
        private System.Windows.Forms.Button btnBatchNew;
        private System.Windows.Forms.ComboBox cbCatalogUpdateAction;
        private System.Windows.Forms.Button btnCatalogActionGo;
    }
}
