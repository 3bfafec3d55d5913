/*
 * Lets the user pick or type an ID of the kind given to the constructor, and exposes the typed
 * text through Id. Load sets the title and fills the list with hard-coded IDs for Document and
 * User. Any other IdType leaves the list empty and keeps the title "ID Prompt". Selecting a list
 * entry copies it into the text box, and double-clicking runs the OK handler, which closes only
 * when text is present.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    public class IdPrompt : BaseForm
    {
        private IdType _idType;
        private System.ComponentModel.IContainer components;
        private ListBox uxIdList;
        private TextBox uxIdText;
        private Button uxOk;
        private IdPrompt()
        {
            this.InitializeComponent();
        }
        public IdPrompt(IdType type)
        {
            this.InitializeComponent();
            this._idType = type;
        }
        public string Id
        {
            get
            {
                // Returns whatever is in the box, so an ID may be typed by hand as well as picked
                // from the list.
                return this.uxIdText.Text;
            }
        }
        private void IdPrompt_Load(object sender, EventArgs e)
        {
            switch (this._idType)
            {
                case IdType.Document:
                    this.Text = "Document ID";
                    this.uxIdList.Items.Add("a5561666-7913-4072-9b70-e005180c69cd");
                    this.uxIdList.Items.Add("74e403cd-8693-426a-818e-679207dd2f04");
                    return;
                case IdType.User:
                    this.Text = "User ID";
                    this.uxIdList.Items.Add("5DC45189-E684-4FD1-AFA2-77C1C14CB9FC");
                    return;
                default:
                    return;
            }
        }
        private void uxIdList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and the text box then keeps its
            // previous value.
            if (this.uxIdList.SelectedIndex != -1)
            {
                this.uxIdText.Text = this.uxIdList.SelectedItem.ToString();
            }
        }
        private void uxIdList_DoubleClick(object sender, EventArgs e)
        {
            // Goes through uxOk_Click, so a double-click with empty text leaves the dialog open.
            this.uxOk.PerformClick();
        }
        private void uxOk_Click(object sender, EventArgs e)
        {
            // Resetting to None keeps the dialog open when the text is empty; only non-empty text
            // sets OK and closes.
            base.DialogResult = DialogResult.None;
            if (this.uxIdText.Text.Length > 0)
            {
                base.DialogResult = DialogResult.OK;
                base.Close();
            }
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
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(IdPrompt));
            this.uxIdList = new ListBox();
            this.uxIdText = new TextBox();
            this.uxOk = new Button();
            base.SuspendLayout();
            this.uxIdList.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom);
            this.uxIdList.FormattingEnabled = true;
            this.uxIdList.Location = new Point(12, 12);
            this.uxIdList.Name = "uxIdList";
            this.uxIdList.Size = new Size(427, 225);
            this.uxIdList.TabIndex = 0;
            this.uxIdList.SelectedIndexChanged += new EventHandler(this.uxIdList_SelectedIndexChanged);
            this.uxIdList.DoubleClick += new EventHandler(this.uxIdList_DoubleClick);
            this.uxIdText.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom);
            this.uxIdText.Location = new Point(12, 246);
            this.uxIdText.Name = "uxIdText";
            this.uxIdText.Size = new Size(346, 20);
            this.uxIdText.TabIndex = 1;
            this.uxOk.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom);
            this.uxOk.Location = new Point(364, 244);
            this.uxOk.Name = "uxOk";
            this.uxOk.Size = new Size(75, 23);
            this.uxOk.TabIndex = 1000;
            this.uxOk.Text = "OK";
            this.uxOk.UseVisualStyleBackColor = true;
            this.uxOk.Click += new EventHandler(this.uxOk_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.ClientSize = new Size(451, 278);
            base.Controls.Add(this.uxOk);
            base.Controls.Add(this.uxIdText);
            base.Controls.Add(this.uxIdList);
            base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            base.Name = "IdPrompt";
            this.Text = "ID Prompt";
            base.Load += new EventHandler(this.IdPrompt_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
