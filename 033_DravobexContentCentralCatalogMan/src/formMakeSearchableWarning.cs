/*
 * Collects the options for a make-searchable run in a modal dialog and only confirms once an
 * authorization code is accepted. The caller shows the form and, after an OK result, reads
 * MakeSearchableAction, Extensions and OnlyDocsIdentifiedAsNotSearchable, which are worked out
 * from the current state of the controls. Each type checkbox, each radio and the code box sends
 * its change event into CheckChanged, which decides whether OK can be clicked. Clicking OK then
 * decrypts the code and accepts it only if it equals the current UTC date.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using Dravobex.NetExt;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.CatalogManager
{
    public class formMakeSearchableWarning : Form
    {
        private System.ComponentModel.IContainer components;
        private Button uxOk;
        private Button uxCancel;
        private Label label3;
        private CheckBox uxBitmapCheck;
        private CheckBox uxTiffCheck;
        private CheckBox uxJpegCheck;
        private Label label2;
        private Label label1;
        private CheckBox uxPdfCheck;
        private CheckBox uxPngCheck;
        private CheckBox uxGifCheck;
        private RadioButton uxPdfRadio;
        private RadioButton uxStoreOcrRadio;
        private Label label4;
        private TextBox uxAuthCode;
        private CheckBox uxOnlyDocsIdentifiedAsNotSearchableCheck;

        public formMakeSearchableWarning()
        {
            InitializeComponent();
        }

        public MakeSearchableAction MakeSearchableAction
        {
            // Anything other than the store-OCR radio maps to MakeSearchablePdf, matching the designer
            // default of the PDF radio.
            get {
                if(uxStoreOcrRadio.Checked)
                    return MakeSearchableAction.StoreOcrInDbCaptureAsIs;
                else
                    return MakeSearchableAction.MakeSearchablePdf;
            }
        }

        /// <summary>
        /// A new list is built on each read. JPEG and TIFF each add two spellings, so with all six
        /// boxes ticked, which is the designer default, the list holds eight lowercase extensions
        /// with leading dots.
        /// </summary>
        public List<string> Extensions
        {
            get {
                List<string> extsToUse = new List<string>();
                if(uxPdfCheck.Checked)
                    extsToUse.Add(".pdf");
                if(uxJpegCheck.Checked)
                {
                    extsToUse.Add(".jpg");
                    extsToUse.Add(".jpeg");
                }
                if(uxTiffCheck.Checked)
                {
                    extsToUse.Add(".tif");
                    extsToUse.Add(".tiff");
                }
                if(uxBitmapCheck.Checked)
                    extsToUse.Add(".bmp");
                if(uxPngCheck.Checked)
                    extsToUse.Add(".png");
                if(uxGifCheck.Checked)
                    extsToUse.Add(".gif");
                return extsToUse;
            }
        }

        public bool OnlyDocsIdentifiedAsNotSearchable
        {
            get { return uxOnlyDocsIdentifiedAsNotSearchableCheck.Checked; }
        }

        /// <summary>
        /// The designer sets this button's DialogResult to Cancel, so the handler overwrites it. A
        /// valid code gives OK and closes the form. Otherwise it sets None so the dialog stays open
        /// for another try after the warning.
        /// </summary>
        private void uxOk_Click(object sender, EventArgs e)
        {
            if(IsAuthCodeValid(uxAuthCode.Text))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.DialogResult = DialogResult.None;
                string caption = LocalizedResources.SR_formMakeSearchableWarning_uxOkClick_CodeNotValid;
                MessageBox.Show(this,caption,LocalizedResources.SR_Warning,MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns true only when the text decrypts without throwing and the plaintext matches
        /// today's UTC date, so a given code passes for one UTC calendar day. Any exception from
        /// decryption, such as malformed input, is caught and turned into false.
        /// </summary>
        private bool IsAuthCodeValid(string extensionCode)
        {
            try
            {
                string decryptedStr = RijndaelEnhanced.QuickDecrypt(extensionCode,"{PASSPHRASE-PLACEHOLDER}","{SALT-PLACEHOLDER}");
                // The "d" pattern with invariant info gives a month/day/four-digit-year short date
                // whatever the user's locale, so the code must decrypt to exactly that form.
                string currDateStr = DateTime.UtcNow.ToString("d",System.Globalization.DateTimeFormatInfo.InvariantInfo);
                // Nothing is trimmed before the compare, so any extra characters in the plaintext
                // make the check fail.
                if(string.Compare(decryptedStr,currDateStr,StringComparison.InvariantCulture) == 0)
                    return true;
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Sets OK's initial state from the designer defaults: the PDF radio and all type boxes are
        /// ticked but the code box is empty, so OK starts disabled.
        /// </summary>
        private void formMakeSearchableWarning_Load(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxPdfRadio_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxStoreOcrRadio_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxPdfCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxJpegCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxTiffCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxBitmapCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxPngCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxGifCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxAuthCode_TextChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        /// <summary>
        /// uxOnlyDocsIdentifiedAsNotSearchableCheck has no change handler and plays no part in this
        /// rule.
        /// </summary>
        private void CheckChanged()
        {
            // OK needs non-empty code text, a checked action radio and at least one ticked file
            // type. Clearing the code or unticking all six type boxes disables it.
            uxOk.Enabled = (uxAuthCode.Text.Length > 0) &&
                           ((uxPdfRadio.Checked || uxStoreOcrRadio.Checked) &&
                           (uxPdfCheck.Checked || uxJpegCheck.Checked || uxTiffCheck.Checked || uxBitmapCheck.Checked ||
                            uxPngCheck.Checked || uxGifCheck.Checked));
        }

        #region Auto-Generated Code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is disposed only on a disposing call and only if it was created. The base
            // cleanup runs in every case.
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }
        
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formMakeSearchableWarning));
            this.uxOk = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.uxBitmapCheck = new System.Windows.Forms.CheckBox();
            this.uxTiffCheck = new System.Windows.Forms.CheckBox();
            this.uxJpegCheck = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.uxPdfCheck = new System.Windows.Forms.CheckBox();
            this.uxPngCheck = new System.Windows.Forms.CheckBox();
            this.uxGifCheck = new System.Windows.Forms.CheckBox();
            this.uxPdfRadio = new System.Windows.Forms.RadioButton();
            this.uxStoreOcrRadio = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.uxAuthCode = new System.Windows.Forms.TextBox();
            this.uxOnlyDocsIdentifiedAsNotSearchableCheck = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.BackColor = System.Drawing.Color.White;
            this.uxOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = false;
            this.uxOk.Click += new System.EventHandler(this.uxOk_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.BackColor = System.Drawing.Color.White;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxBitmapCheck
            // 
            resources.ApplyResources(this.uxBitmapCheck, "uxBitmapCheck");
            this.uxBitmapCheck.Checked = true;
            this.uxBitmapCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxBitmapCheck.Name = "uxBitmapCheck";
            this.uxBitmapCheck.UseVisualStyleBackColor = true;
            this.uxBitmapCheck.CheckedChanged += new System.EventHandler(this.uxBitmapCheck_CheckedChanged);
            // 
            // uxTiffCheck
            // 
            resources.ApplyResources(this.uxTiffCheck, "uxTiffCheck");
            this.uxTiffCheck.Checked = true;
            this.uxTiffCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxTiffCheck.Name = "uxTiffCheck";
            this.uxTiffCheck.UseVisualStyleBackColor = true;
            this.uxTiffCheck.CheckedChanged += new System.EventHandler(this.uxTiffCheck_CheckedChanged);
            // 
            // uxJpegCheck
            // 
            resources.ApplyResources(this.uxJpegCheck, "uxJpegCheck");
            this.uxJpegCheck.Checked = true;
            this.uxJpegCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxJpegCheck.Name = "uxJpegCheck";
            this.uxJpegCheck.UseVisualStyleBackColor = true;
            this.uxJpegCheck.CheckedChanged += new System.EventHandler(this.uxJpegCheck_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxPdfCheck
            // 
            resources.ApplyResources(this.uxPdfCheck, "uxPdfCheck");
            this.uxPdfCheck.Checked = true;
            this.uxPdfCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxPdfCheck.Name = "uxPdfCheck";
            this.uxPdfCheck.UseVisualStyleBackColor = true;
            this.uxPdfCheck.CheckedChanged += new System.EventHandler(this.uxPdfCheck_CheckedChanged);
            // 
            // uxPngCheck
            // 
            resources.ApplyResources(this.uxPngCheck, "uxPngCheck");
            this.uxPngCheck.Checked = true;
            this.uxPngCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxPngCheck.Name = "uxPngCheck";
            this.uxPngCheck.UseVisualStyleBackColor = true;
            this.uxPngCheck.CheckedChanged += new System.EventHandler(this.uxPngCheck_CheckedChanged);
            // 
            // uxGifCheck
            // 
            resources.ApplyResources(this.uxGifCheck, "uxGifCheck");
            this.uxGifCheck.Checked = true;
            this.uxGifCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxGifCheck.Name = "uxGifCheck";
            this.uxGifCheck.UseVisualStyleBackColor = true;
            this.uxGifCheck.CheckedChanged += new System.EventHandler(this.uxGifCheck_CheckedChanged);
            // 
            // uxPdfRadio
            // 
            resources.ApplyResources(this.uxPdfRadio, "uxPdfRadio");
            this.uxPdfRadio.Checked = true;
            this.uxPdfRadio.Name = "uxPdfRadio";
            this.uxPdfRadio.TabStop = true;
            this.uxPdfRadio.UseVisualStyleBackColor = true;
            this.uxPdfRadio.CheckedChanged += new System.EventHandler(this.uxPdfRadio_CheckedChanged);
            // 
            // uxStoreOcrRadio
            // 
            resources.ApplyResources(this.uxStoreOcrRadio, "uxStoreOcrRadio");
            this.uxStoreOcrRadio.Name = "uxStoreOcrRadio";
            this.uxStoreOcrRadio.UseVisualStyleBackColor = true;
            this.uxStoreOcrRadio.CheckedChanged += new System.EventHandler(this.uxStoreOcrRadio_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxAuthCode
            // 
            resources.ApplyResources(this.uxAuthCode, "uxAuthCode");
            this.uxAuthCode.Name = "uxAuthCode";
            this.uxAuthCode.TextChanged += new System.EventHandler(this.uxAuthCode_TextChanged);
            // 
            // uxOnlyDocsIdentifiedAsNotSearchableCheck
            // 
            resources.ApplyResources(this.uxOnlyDocsIdentifiedAsNotSearchableCheck, "uxOnlyDocsIdentifiedAsNotSearchableCheck");
            this.uxOnlyDocsIdentifiedAsNotSearchableCheck.Checked = true;
            this.uxOnlyDocsIdentifiedAsNotSearchableCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxOnlyDocsIdentifiedAsNotSearchableCheck.Name = "uxOnlyDocsIdentifiedAsNotSearchableCheck";
            this.uxOnlyDocsIdentifiedAsNotSearchableCheck.UseVisualStyleBackColor = true;
            // 
            // formMakeSearchableWarning
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxOnlyDocsIdentifiedAsNotSearchableCheck);
            this.Controls.Add(this.uxAuthCode);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxStoreOcrRadio);
            this.Controls.Add(this.uxPdfRadio);
            this.Controls.Add(this.uxGifCheck);
            this.Controls.Add(this.uxPngCheck);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxBitmapCheck);
            this.Controls.Add(this.uxTiffCheck);
            this.Controls.Add(this.uxJpegCheck);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxPdfCheck);
            this.Controls.Add(this.uxOk);
            this.Controls.Add(this.uxCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formMakeSearchableWarning";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.formMakeSearchableWarning_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
