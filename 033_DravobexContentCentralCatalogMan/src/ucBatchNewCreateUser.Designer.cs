namespace Dravobex.ContentCentral.CatalogManager
{
    partial class ucBatchNewCreateUser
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucBatchNewCreateUser));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label1 = new System.Windows.Forms.Label();
            this.uxAddGroup = new System.Windows.Forms.Button();
            this.uxGroups = new System.Windows.Forms.DataGridView();
            this.uxDeleteColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.uxUserPermissions = new ucCatalogPermissions();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uxAllowUserProfileUpdate = new System.Windows.Forms.CheckBox();
            this.uxAllowUserPasswordChange = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxGroups)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxAddGroup
            // 
            resources.ApplyResources(this.uxAddGroup, "uxAddGroup");
            this.uxAddGroup.BackColor = System.Drawing.Color.White;
            this.uxAddGroup.Name = "uxAddGroup";
            this.uxAddGroup.UseVisualStyleBackColor = false;
            this.uxAddGroup.Click += new System.EventHandler(this.uxAddGroup_Click);
            // 
            // uxGroups
            // 
            this.uxGroups.AllowUserToAddRows = false;
            this.uxGroups.AllowUserToDeleteRows = false;
            this.uxGroups.AllowUserToResizeColumns = false;
            this.uxGroups.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(212, 212, 197);
            this.uxGroups.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.uxGroups.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.uxGroups.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.uxGroups.BackgroundColor = System.Drawing.Color.FromArgb(243, 243, 239);
            this.uxGroups.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(0, 46, 76);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxGroups.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.uxGroups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxDeleteColumn});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(201, 201, 183);
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(226, 136, 48);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.uxGroups.DefaultCellStyle = dataGridViewCellStyle4;
            this.uxGroups.EnableHeadersVisualStyles = false;
            this.uxGroups.GridColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.uxGroups, "uxGroups");
            this.uxGroups.MultiSelect = false;
            this.uxGroups.Name = "uxGroups";
            this.uxGroups.ReadOnly = true;
            this.uxGroups.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.uxGroups.RowHeadersVisible = false;
            this.uxGroups.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.uxGroups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxGroups.StandardTab = true;
            this.uxGroups.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.uxGroups_CellPainting);
            this.uxGroups.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxGroups_CellClick);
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
            // uxUserPermissions
            // 
            this.uxUserPermissions.AllowApprovalProcessAssign = false;
            this.uxUserPermissions.AllowDocAdd = false;
            this.uxUserPermissions.AllowDocDelete = false;
            this.uxUserPermissions.AllowDocEdit = false;
            this.uxUserPermissions.AllowDocSearch = true;
            this.uxUserPermissions.AllowDocTypeAdmin = false;
            this.uxUserPermissions.AllowDocView = true;
            this.uxUserPermissions.AllowMetaEdit = false;
            this.uxUserPermissions.AllowRetentionOverride = false;
            this.uxUserPermissions.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uxUserPermissions, "uxUserPermissions");
            this.uxUserPermissions.Name = "uxUserPermissions";
            this.uxUserPermissions.Click += new System.EventHandler(this.uxUserPermissions_Click);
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
            // uxAllowUserProfileUpdate
            // 
            resources.ApplyResources(this.uxAllowUserProfileUpdate, "uxAllowUserProfileUpdate");
            this.uxAllowUserProfileUpdate.Name = "uxAllowUserProfileUpdate";
            this.uxAllowUserProfileUpdate.UseVisualStyleBackColor = true;
            // 
            // uxAllowUserPasswordChange
            // 
            resources.ApplyResources(this.uxAllowUserPasswordChange, "uxAllowUserPasswordChange");
            this.uxAllowUserPasswordChange.Name = "uxAllowUserPasswordChange";
            this.uxAllowUserPasswordChange.UseVisualStyleBackColor = true;
            // 
            // ucBatchNewCreateUser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxAllowUserPasswordChange);
            this.Controls.Add(this.uxAllowUserProfileUpdate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxUserPermissions);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxAddGroup);
            this.Controls.Add(this.uxGroups);
            this.Controls.Add(this.label1);
            this.Name = "ucBatchNewCreateUser";
            this.Tag = "CreateUser ";
            this.Load += new System.EventHandler(this.ucBatchNewCreateUser_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxGroups)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxAddGroup;
        private System.Windows.Forms.DataGridView uxGroups;
        private System.Windows.Forms.DataGridViewImageColumn uxDeleteColumn;
        private ucCatalogPermissions uxUserPermissions;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox uxAllowUserProfileUpdate;
        private System.Windows.Forms.CheckBox uxAllowUserPasswordChange;
    }
}
