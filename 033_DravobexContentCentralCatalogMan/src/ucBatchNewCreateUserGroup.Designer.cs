namespace Dravobex.ContentCentral.CatalogManager
{
    partial class ucBatchNewCreateUserGroup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucBatchNewCreateUserGroup));
            this.label1 = new System.Windows.Forms.Label();
            this.uxCreateNone = new System.Windows.Forms.RadioButton();
            this.uxCreateUser = new System.Windows.Forms.RadioButton();
            this.uxCreateGroup = new System.Windows.Forms.RadioButton();
            this.uxCreateUserAndGroup = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxCreateNone
            // 
            resources.ApplyResources(this.uxCreateNone, "uxCreateNone");
            this.uxCreateNone.Checked = true;
            this.uxCreateNone.Name = "uxCreateNone";
            this.uxCreateNone.TabStop = true;
            this.uxCreateNone.UseVisualStyleBackColor = true;
            // 
            // uxCreateUser
            // 
            resources.ApplyResources(this.uxCreateUser, "uxCreateUser");
            this.uxCreateUser.Name = "uxCreateUser";
            this.uxCreateUser.UseVisualStyleBackColor = true;
            // 
            // uxCreateGroup
            // 
            resources.ApplyResources(this.uxCreateGroup, "uxCreateGroup");
            this.uxCreateGroup.Name = "uxCreateGroup";
            this.uxCreateGroup.UseVisualStyleBackColor = true;
            // 
            // uxCreateUserAndGroup
            // 
            resources.ApplyResources(this.uxCreateUserAndGroup, "uxCreateUserAndGroup");
            this.uxCreateUserAndGroup.Name = "uxCreateUserAndGroup";
            this.uxCreateUserAndGroup.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ucBatchNewCreateUserGroup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxCreateUserAndGroup);
            this.Controls.Add(this.uxCreateGroup);
            this.Controls.Add(this.uxCreateUser);
            this.Controls.Add(this.uxCreateNone);
            this.Controls.Add(this.label1);
            this.Name = "ucBatchNewCreateUserGroup";
            this.Tag = "CreateUserGroup ";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton uxCreateNone;
        private System.Windows.Forms.RadioButton uxCreateUser;
        private System.Windows.Forms.RadioButton uxCreateGroup;
        private System.Windows.Forms.RadioButton uxCreateUserAndGroup;
        private System.Windows.Forms.Label label2;
    }
}
