namespace Dravobex.ContentCentral.CatalogManager
{
    partial class ucBatchNewAddGroups
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucBatchNewAddGroups));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.uxGroups = new System.Windows.Forms.DataGridView();
            this.uxDeleteColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.uxGroupPermissions = new Dravobex.ContentCentral.CatalogManager.ucCatalogPermissions();
            this.label2 = new System.Windows.Forms.Label();
            this.uxAddGroup = new System.Windows.Forms.Button();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this.uxGroups)).BeginInit();
            this.SuspendLayout();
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
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(212)))), ((int)(((byte)(197)))));
            this.uxGroups.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.uxGroups.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.uxGroups.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.uxGroups.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(239)))));
            this.uxGroups.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(46)))), ((int)(((byte)(76)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxGroups.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.uxGroups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxDeleteColumn});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(201)))), ((int)(((byte)(201)))), ((int)(((byte)(183)))));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(136)))), ((int)(((byte)(48)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.uxGroups.DefaultCellStyle = dataGridViewCellStyle3;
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
            this.uxGroups.SelectionChanged += new System.EventHandler(this.uxGroups_SelectionChanged);
            // 
            // uxDeleteColumn
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.NullValue = ((object)(resources.GetObject("dataGridViewCellStyle3.NullValue")));
            this.uxDeleteColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.uxDeleteColumn.Frozen = true;
            resources.ApplyResources(this.uxDeleteColumn, "uxDeleteColumn");
            this.uxDeleteColumn.Image = global::Dravobex.ContentCentral.CatalogManager.Properties.Resources.delete_icon;
            this.uxDeleteColumn.Name = "uxDeleteColumn";
            this.uxDeleteColumn.ReadOnly = true;
            this.uxDeleteColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dataGridViewImageColumn1
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.NullValue = ((object)(resources.GetObject("dataGridViewCellStyle5.NullValue")));
            this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewImageColumn1.Frozen = true;
            resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
            this.dataGridViewImageColumn1.Image = global::Dravobex.ContentCentral.CatalogManager.Properties.Resources.delete_icon;
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ucBatchNewAddGroups
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxGroupPermissions);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxAddGroup);
            this.Controls.Add(this.uxGroups);
            this.Controls.Add(this.label1);
            this.Name = "ucBatchNewAddGroups";
            this.Tag = "AddGroups";
            this.Load += new System.EventHandler(this.ucBatchNewAddGroups_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxGroups)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ucCatalogPermissions uxGroupPermissions;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button uxAddGroup;
        private System.Windows.Forms.DataGridViewImageColumn uxDeleteColumn;
        private System.Windows.Forms.DataGridView uxGroups;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
    }
}
