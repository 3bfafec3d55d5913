/*
 * A Windows Forms base that can bring its window to the foreground once, the first time it becomes
 * visible. It does this by calling WinInterop.SetForegroundWindow on its handle. The choice is
 * passed to the constructor and read by the VisibleChanged handler, which InitializeComponent
 * wires up. Static factories build a borderless, topmost 1×1 instance with zero opacity that is
 * invisible yet requests the foreground when shown.
 */
using Dravobex.ContentCentral.ContentDirector.Domain;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    public class BaseForm : Form
    {
        /// <summary>
        /// Set after the first foreground request, so that later VisibleChanged events from hiding
        /// or reshowing do nothing; it stays false while the property is false.
        /// </summary>
        private bool _firstVisibleChanged;
        private System.ComponentModel.IContainer components;
        public BaseForm() : this(false)
        {
        }
        public BaseForm(bool setForegroundWindowOnLoad)
        {
            this.InitializeComponent();
            this.SetForegroundWindowOnLoad = setForegroundWindowOnLoad;
        }
        public bool SetForegroundWindowOnLoad
        {
            get;
            set;
        }
        private void BaseForm_VisibleChanged(object sender, EventArgs e)
        {
            // If SetForegroundWindowOnLoad is switched on after construction, the next visibility
            // change still triggers the single foreground call.
            if (this._firstVisibleChanged || !this.SetForegroundWindowOnLoad)
            {
                return;
            }
            this._firstVisibleChanged = true;
            WinInterop.SetForegroundWindow(this.Handle);
        }
        public static Form CreateHiddenForegroundForm()
        {
            return BaseForm.CreateHiddenForegroundForm("Content Director");
        }
        public static Form CreateHiddenForegroundForm(string title)
        {
            return BaseForm.CreateHiddenForegroundForm(title, false);
        }
        /// <summary>
        /// The title argument is used only when merging. For example, "Report" with true gives
        /// "Report - Content Director", and with false the title is ignored.
        /// </summary>
        public static Form CreateHiddenForegroundForm(string title, bool mergeWithStandardWindowTitle)
        {
            // Opacity 0.0 relies on AllowTransparency being set, and passing true makes the
            // invisible form take the foreground when shown.
            return new BaseForm(true)
            {
                FormBorderStyle = FormBorderStyle.None,
                Size = new Size(1, 1),
                Text = (mergeWithStandardWindowTitle ? (title + " - Content Director") : "Content Director"),
                TopMost = true,
                AllowTransparency = true,
                Opacity = 0.0
            };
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
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(BaseForm));
            this.SuspendLayout();
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "BaseForm";
            this.VisibleChanged += new EventHandler(this.BaseForm_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
