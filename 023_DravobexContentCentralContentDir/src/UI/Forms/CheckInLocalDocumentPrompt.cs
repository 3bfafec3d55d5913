/*
 * A dialog that asks whether a local document should be checked in, kept or discarded, reported
 * through CheckInLocalDocumentPromptResult after it closes. The name passed to the constructor is
 * shown on Load. Load also appends the product name to the resource title, reselects check-in and
 * records the table's right padding. The ResizeEnd handler, also run once from Load, widens that
 * padding by the scroll bar width while the table's vertical scroll bar is visible. OK closes with
 * DialogResult.OK as the accept button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    public class CheckInLocalDocumentPrompt : BaseForm
    {
        private string _docName;
        /// <summary>
        /// The right padding as set from resources. ResizeEnd always adds to this base rather than
        /// to the current padding, so repeated resizes do not stack the scroll bar width.
        /// </summary>
        private int _originalPadRight;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button uxOK;
        private FlowLayoutPanel flowLayoutPanel1;
        private RadioButton uxCheckInRadio;
        private RadioButton uxKeepLocalRadio;
        private Label label1;
        private RadioButton uxDiscardLocalRadio;
        private FlowLayoutPanel flowLayoutPanel2;
        private Label uxDocName;
        private FlowLayoutPanel flowLayoutPanel3;
        private Label label2;
        private CheckInLocalDocumentPrompt() : this(false, "")
        {
        }
        public CheckInLocalDocumentPrompt(bool setForegroundWindowOnLoad, string docName) : base(setForegroundWindowOnLoad)
        {
            this.InitializeComponent();
            this._docName = docName;
            base.ResizeEnd += new EventHandler(this.CheckInLocalDocumentPrompt_ResizeEnd);
        }
        /// <summary>
        /// Checks check-in first, then discard, and falls back to Keep when neither is checked.
        /// </summary>
        public CheckInLocalDocumentPromptResult CheckInLocalDocumentPromptResult
        {
            get
            {
                if (this.uxCheckInRadio.Checked)
                {
                    return CheckInLocalDocumentPromptResult.CheckIn;
                }
                if (this.uxDiscardLocalRadio.Checked)
                {
                    return CheckInLocalDocumentPromptResult.Delete;
                }
                return CheckInLocalDocumentPromptResult.Keep;
            }
        }
        private void CheckInLocalDocumentPrompt_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + " - Content Director";
            this.uxDocName.Text = this._docName;
            this.uxCheckInRadio.Checked = true;
            // Must be captured before the ResizeEnd call below, which reads it.
            this._originalPadRight = this.tableLayoutPanel1.Padding.Right;
            this.CheckInLocalDocumentPrompt_ResizeEnd(this, EventArgs.Empty);
            this.uxCheckInRadio.Focus();
        }
        private void CheckInLocalDocumentPrompt_ResizeEnd(object sender, EventArgs e)
        {
            bool visible = this.tableLayoutPanel1.VerticalScroll.Visible;
            Padding padding = this.tableLayoutPanel1.Padding;
            // Example: with an original padding of 10 and a scroll bar width of 17, a visible
            // scroll bar gives 27 and a hidden one restores 10.
            this.tableLayoutPanel1.Padding = new Padding(padding.Left, padding.Top, (visible ? (this._originalPadRight + SystemInformation.VerticalScrollBarWidth) : this._originalPadRight), padding.Bottom);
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
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(CheckInLocalDocumentPrompt));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.flowLayoutPanel3 = new FlowLayoutPanel();
            this.label2 = new Label();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.uxDocName = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.uxCheckInRadio = new RadioButton();
            this.uxKeepLocalRadio = new RadioButton();
            this.uxDiscardLocalRadio = new RadioButton();
            this.label1 = new Label();
            this.uxOK = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.uxOK, 0, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            componentResourceManager.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Controls.Add(this.label2);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            componentResourceManager.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            componentResourceManager.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.uxDocName);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            componentResourceManager.ApplyResources(this.uxDocName, "uxDocName");
            this.uxDocName.Name = "uxDocName";
            componentResourceManager.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.uxCheckInRadio);
            this.flowLayoutPanel1.Controls.Add(this.uxKeepLocalRadio);
            this.flowLayoutPanel1.Controls.Add(this.uxDiscardLocalRadio);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            componentResourceManager.ApplyResources(this.uxCheckInRadio, "uxCheckInRadio");
            this.uxCheckInRadio.Checked = true;
            this.uxCheckInRadio.Name = "uxCheckInRadio";
            this.uxCheckInRadio.TabStop = true;
            this.uxCheckInRadio.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.uxKeepLocalRadio, "uxKeepLocalRadio");
            this.uxKeepLocalRadio.Name = "uxKeepLocalRadio";
            this.uxKeepLocalRadio.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.uxDiscardLocalRadio, "uxDiscardLocalRadio");
            this.uxDiscardLocalRadio.Name = "uxDiscardLocalRadio";
            this.uxDiscardLocalRadio.TabStop = true;
            this.uxDiscardLocalRadio.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            componentResourceManager.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            base.AcceptButton = this.uxOK;
            componentResourceManager.ApplyResources(this, "$this");
            base.Controls.Add(this.tableLayoutPanel1);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "CheckInLocalDocumentPrompt";
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.Load += new EventHandler(this.CheckInLocalDocumentPrompt_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
