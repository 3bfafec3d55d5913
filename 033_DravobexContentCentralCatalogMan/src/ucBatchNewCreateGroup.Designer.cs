namespace Dravobex.ContentCentral.CatalogManager
{
    partial class ucBatchNewCreateGroup
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucBatchNewCreateGroup));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label1 = new System.Windows.Forms.Label();
            this.uxAddUser = new System.Windows.Forms.Button();
            this.uxUsers = new System.Windows.Forms.DataGridView();
            this.uxDeleteColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.uxGroupPermissions = new ucCatalogPermissions();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxUsers)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxAddUser
            // 
            resources.ApplyResources(this.uxAddUser, "uxAddUser");
            this.uxAddUser.BackColor = System.Drawing.Color.White;
            this.uxAddUser.Name = "uxAddUser";
            this.uxAddUser.UseVisualStyleBackColor = false;
            this.uxAddUser.Click += new System.EventHandler(this.uxAddUser_Click);
            // 
            // uxUsers
            // 
            this.uxUsers.AllowUserToAddRows = false;
            this.uxUsers.AllowUserToDeleteRows = false;
            this.uxUsers.AllowUserToResizeColumns = false;
            this.uxUsers.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(212, 212, 197);
            this.uxUsers.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.uxUsers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.uxUsers.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.uxUsers.BackgroundColor = System.Drawing.Color.FromArgb(243, 243, 239);
            this.uxUsers.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(0, 46, 76);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxUsers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.uxUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxUsers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxDeleteColumn});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(201, 201, 183);
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(226, 136, 48);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.uxUsers.DefaultCellStyle = dataGridViewCellStyle4;
            this.uxUsers.EnableHeadersVisualStyles = false;
            this.uxUsers.GridColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.uxUsers, "uxUsers");
            this.uxUsers.MultiSelect = false;
            this.uxUsers.Name = "uxUsers";
            this.uxUsers.ReadOnly = true;
            this.uxUsers.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.uxUsers.RowHeadersVisible = false;
            this.uxUsers.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.uxUsers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxUsers.StandardTab = true;
            this.uxUsers.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.uxUsers_CellPainting);
            this.uxUsers.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxUsers_CellClick);
            // 
            // uxDeleteColumn
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.NullValue = resources.GetObject("dataGridViewCellStyle3.NullValue");
            this.uxDeleteColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.uxDeleteColumn.Frozen = true;
            resources.ApplyResources(this.uxDeleteColumn, "uxDeleteColumn");
            this.uxDeleteColumn.Image = global::Dravobex.ContentCentral.CatalogManager.Properties.Resources.delete_icon;
            this.uxDeleteColumn.Name = "uxDeleteColumn";
            this.uxDeleteColumn.ReadOnly = true;
            this.uxDeleteColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // uxGroupPermissions
            // 
            this.uxGroupPermissions.AllowApprovalProcessAssign = false;
            this.uxGroupPermissions.AllowDocAdd = false;
            this.uxGroupPermissions.AllowDocDelete = false;
            this.uxGroupPermissions.AllowDocEdit = false;
            this.uxGroupPermissions.AllowDocSearch = true;
            this.uxGroupPermissions.AllowDocTypeAdmin = false;
            this.uxGroupPermissions.AllowDocView = true;
            this.uxGroupPermissions.AllowMetaEdit = false;
            this.uxGroupPermissions.AllowRetentionOverride = false;
            this.uxGroupPermissions.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxGroupPermissions, "uxGroupPermissions");
            this.uxGroupPermissions.Name = "uxGroupPermissions";
            this.uxGroupPermissions.Click += new System.EventHandler(this.uxGroupPermissions_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ucBatchNewCreateGroup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxGroupPermissions);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxAddUser);
            this.Controls.Add(this.uxUsers);
            this.Controls.Add(this.label1);
            this.Name = "ucBatchNewCreateGroup";
            this.Tag = "CreateGroup ";
            this.Load += new System.EventHandler(this.ucBatchNewCreateGroup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxUsers)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxAddUser;
        private System.Windows.Forms.DataGridView uxUsers;
        private System.Windows.Forms.DataGridViewImageColumn uxDeleteColumn;
        private ucCatalogPermissions uxGroupPermissions;
        private System.Windows.Forms.Label label2;
    }
}
