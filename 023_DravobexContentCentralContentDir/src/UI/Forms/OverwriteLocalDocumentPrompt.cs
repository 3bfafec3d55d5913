/*
 * A dialog that asks whether a local document should be overwritten or the local copy used.
 * Overwrite is true only when the overwrite option is checked. Load shows the document name from
 * the constructor, appends the product name to the title and reselects the use-local option. It
 * also records the table's right padding before running the ResizeEnd handler once. That handler
 * widens the right padding by the scroll bar width while the vertical scroll bar is visible and
 * restores it otherwise.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    public class OverwriteLocalDocumentPrompt : BaseForm
    {
        private string _docName;
        /// <summary>
        /// The baseline right padding from resources. Every ResizeEnd computes from it, so the
        /// scroll bar width is added at most once.
        /// </summary>
        private int _originalPadRight;
        private System.ComponentModel.IContainer components;
        private Label uxHeading;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private RadioButton uxUseLocalRadio;
        private RadioButton uxOverwriteLocalRadio;
        private Button uxOK;
        private FlowLayoutPanel flowLayoutPanel2;
        private Label uxDocName;
        private OverwriteLocalDocumentPrompt() : this(false, "")
        {
        }
        public OverwriteLocalDocumentPrompt(bool setForegroundWindowOnLoad, string docName) : base(setForegroundWindowOnLoad)
        {
            this.InitializeComponent();
            this._docName = docName;
            base.ResizeEnd += new EventHandler(this.OverwriteLocalDocument_ResizeEnd);
        }
        public bool Overwrite
        {
            get
            {
                // The two radio buttons share a panel and are mutually exclusive, so false means
                // use-local is checked.
                return this.uxOverwriteLocalRadio.Checked;
            }
        }
        private void OverwriteLocalDocumentPrompt_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + " - Content Director";
            this.uxDocName.Text = this._docName;
            this.uxUseLocalRadio.Checked = true;
            // Captured before the ResizeEnd call below, which depends on it.
            this._originalPadRight = this.tableLayoutPanel1.Padding.Right;
            this.OverwriteLocalDocument_ResizeEnd(this, EventArgs.Empty);
            this.uxUseLocalRadio.Focus();
        }
        private void OverwriteLocalDocument_ResizeEnd(object sender, EventArgs e)
        {
            bool visible = this.tableLayoutPanel1.VerticalScroll.Visible;
            Padding padding = this.tableLayoutPanel1.Padding;
            // Example: with a baseline of 10 and a scroll bar width of 17, a visible bar gives 27
            // and a hidden bar gives 10 again.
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
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(OverwriteLocalDocumentPrompt));
            this.uxHeading = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.uxDocName = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.uxUseLocalRadio = new RadioButton();
            this.uxOverwriteLocalRadio = new RadioButton();
            this.uxOK = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(this.uxHeading, "uxHeading");
            this.uxHeading.Name = "uxHeading";
            componentResourceManager.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.uxHeading, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.uxOK, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            componentResourceManager.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.uxDocName);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            componentResourceManager.ApplyResources(this.uxDocName, "uxDocName");
            this.uxDocName.Name = "uxDocName";
            componentResourceManager.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.uxUseLocalRadio);
            this.flowLayoutPanel1.Controls.Add(this.uxOverwriteLocalRadio);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            componentResourceManager.ApplyResources(this.uxUseLocalRadio, "uxUseLocalRadio");
            this.uxUseLocalRadio.Checked = true;
            this.uxUseLocalRadio.Name = "uxUseLocalRadio";
            this.uxUseLocalRadio.TabStop = true;
            this.uxUseLocalRadio.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.uxOverwriteLocalRadio, "uxOverwriteLocalRadio");
            this.uxOverwriteLocalRadio.Name = "uxOverwriteLocalRadio";
            this.uxOverwriteLocalRadio.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            base.AcceptButton = this.uxOK;
            componentResourceManager.ApplyResources(this, "$this");
            base.Controls.Add(this.tableLayoutPanel1);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "OverwriteLocalDocumentPrompt";
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.Load += new EventHandler(this.OverwriteLocalDocumentPrompt_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
