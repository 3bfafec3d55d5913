namespace SetupHelper
{
    partial class Tester
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.uxStartSvc = new System.Windows.Forms.Button();
            this.uxStopSvc = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uxSetCcFolderPermissions = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxStartSvc
            // 
            this.uxStartSvc.Location = new System.Drawing.Point(6, 19);
            this.uxStartSvc.Name = "uxStartSvc";
            this.uxStartSvc.Size = new System.Drawing.Size(75, 23);
            this.uxStartSvc.TabIndex = 0;
            this.uxStartSvc.Text = "Start";
            this.uxStartSvc.UseVisualStyleBackColor = true;
            this.uxStartSvc.Click += new System.EventHandler(this.button1_Click);
            // 
            // uxStopSvc
            // 
            this.uxStopSvc.Location = new System.Drawing.Point(87, 19);
            this.uxStopSvc.Name = "uxStopSvc";
            this.uxStopSvc.Size = new System.Drawing.Size(75, 23);
            this.uxStopSvc.TabIndex = 1;
            this.uxStopSvc.Text = "Stop";
            this.uxStopSvc.UseVisualStyleBackColor = true;
            this.uxStopSvc.Click += new System.EventHandler(this.uxStopSvc_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox1.Controls.Add(this.uxStartSvc);
            this.groupBox1.Controls.Add(this.uxStopSvc);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(168, 61);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "MyServiceController";
            // 
            // groupBox2
            // 
            this.groupBox2.AutoSize = true;
            this.groupBox2.Controls.Add(this.uxSetCcFolderPermissions);
            this.groupBox2.Location = new System.Drawing.Point(186, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(159, 61);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "CC Web Folder Permissions";
            // 
            // uxSetCcFolderPermissions
            // 
            this.uxSetCcFolderPermissions.AutoSize = true;
            this.uxSetCcFolderPermissions.Location = new System.Drawing.Point(6, 19);
            this.uxSetCcFolderPermissions.Name = "uxSetCcFolderPermissions";
            this.uxSetCcFolderPermissions.Size = new System.Drawing.Size(91, 23);
            this.uxSetCcFolderPermissions.TabIndex = 0;
            this.uxSetCcFolderPermissions.Text = "Set Permissions";
            this.uxSetCcFolderPermissions.UseVisualStyleBackColor = true;
            this.uxSetCcFolderPermissions.Click += new System.EventHandler(this.uxSetCcFolderPermissions_Click);
            // 
            // Tester
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(493, 336);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "Tester";
            this.Text = "Form1";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button uxStartSvc;
        private System.Windows.Forms.Button uxStopSvc;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button uxSetCcFolderPermissions;
    }
}
