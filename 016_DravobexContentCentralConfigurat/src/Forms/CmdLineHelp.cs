/*
 * Shows the help text it is given in a read-only, non-wrapping monospace box, with a single OK
 * button that closes the form.
 */
using System;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.ConfigurationManager.Forms
{
    /// <summary>
    /// Read-only view of the command-line help text, shown when a switch is not recognised.
    /// </summary>
    public class CmdLineHelp : Form
    {
        private TextBox uxCmdLineHelp;
        private Button uxOK;

        public CmdLineHelp(string cmdLineHelp)
        {
            InitializeComponent();
            // Turning every \r\n into \n first stops Windows endings from doubling when each \n
            // then becomes Environment.NewLine; for example "a\r\nb" ends as "a", NewLine, "b".
            uxCmdLineHelp.Text = cmdLineHelp.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        /// <summary>
        /// uxOK is both AcceptButton and CancelButton, so Enter, Esc and the button all close the
        /// form.
        /// </summary>
        private void uxOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.uxCmdLineHelp = new System.Windows.Forms.TextBox();
            this.uxOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxCmdLineHelp
            // 
            this.uxCmdLineHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCmdLineHelp.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.uxCmdLineHelp.Location = new System.Drawing.Point(12, 12);
            this.uxCmdLineHelp.Multiline = true;
            this.uxCmdLineHelp.Name = "uxCmdLineHelp";
            this.uxCmdLineHelp.ReadOnly = true;
            this.uxCmdLineHelp.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.uxCmdLineHelp.Size = new System.Drawing.Size(760, 500);
            this.uxCmdLineHelp.TabIndex = 0;
            this.uxCmdLineHelp.TabStop = false;
            this.uxCmdLineHelp.WordWrap = false;
            // 
            // uxOK
            // 
            this.uxOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxOK.Location = new System.Drawing.Point(697, 524);
            this.uxOK.Name = "uxOK";
            this.uxOK.Size = new System.Drawing.Size(75, 25);
            this.uxOK.TabIndex = 1;
            this.uxOK.Text = "OK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // CmdLineHelp
            // 
            this.AcceptButton = this.uxOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxOK;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.uxCmdLineHelp);
            this.Controls.Add(this.uxOK);
            this.MinimizeBox = false;
            this.Name = "CmdLineHelp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Command Line Help - Configuration Manager";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
