/*
 * Shows the command-line help text given to the constructor in a read-only text box with no tab
 * stop. One button is both the accept and the cancel button, so Enter, Escape or a click closes
 * the form. Load appends the product name to the resource title.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    public class CmdLineHelp : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private TextBox uxCmdLineHelp;
        private Button uxOK;
        public CmdLineHelp(string cmdLingHelp)
        {
            this.InitializeComponent();
            this.uxCmdLineHelp.Text = cmdLingHelp;
        }
        private void CmdLineHelp_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + " - Content Director";
        }
        private void uxOK_Click(object sender, EventArgs e)
        {
            // Close also ends a modal ShowDialog, which then returns the button's
            // DialogResult.Cancel.
            base.Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(CmdLineHelp));
            this.uxCmdLineHelp = new TextBox();
            this.uxOK = new Button();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(this.uxCmdLineHelp, "uxCmdLineHelp");
            this.uxCmdLineHelp.Name = "uxCmdLineHelp";
            this.uxCmdLineHelp.ReadOnly = true;
            this.uxCmdLineHelp.TabStop = false;
            componentResourceManager.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = DialogResult.Cancel;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new EventHandler(this.uxOK_Click);
            base.AcceptButton = this.uxOK;
            componentResourceManager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.uxOK;
            base.Controls.Add(this.uxCmdLineHelp);
            base.Controls.Add(this.uxOK);
            base.MinimizeBox = false;
            base.Name = "CmdLineHelp";
            base.Load += new EventHandler(this.CmdLineHelp_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
