/*
 * Runs the configuration manager's single window as a stack of settings pages between a banner and
 * an Apply/Cancel button bar. The constructor pushes the control panel as the first page. After a
 * page change, ShowTopControl sets which page is visible, the banner text and the buttons from the
 * top page's IContentUserControl properties. The two click handlers pass the click to the top page
 * first and then call PopControl to remove it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dravobex.ContentCentral.ConfigurationManager.Properties;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;

namespace Dravobex.ContentCentral.ConfigurationManager.Forms
{
    /// <summary>
    /// Hosts the settings pages as a stack. The control panel is the bottom page; each page it
    /// opens is pushed on top and is left through Apply (when ApplyClicked returns true) or
    /// through Cancel/Back.
    /// </summary>
    public class MainForm : Form
    {
        #region Fields

        /// <summary>
        /// The bottom entry is the control panel from the constructor; PopControl stops at one
        /// entry, so later Peek calls have a page to read.
        /// </summary>
        private readonly Stack<UserControl> _controls = new Stack<UserControl>();

        private Label uxBanner;
        private Panel uxContentPanel;
        private Panel uxButtonPanel;
        private Button uxApply;
        private Button uxCancel;

        #endregion

        #region Constructors

        public MainForm()
        {
            InitializeComponent();

            PushControl(new ControlPanel(this));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the given page on top of the current one. A page whose ShowControl returns false
        /// is discarded and the current page stays.
        /// </summary>
        public void PushControl(UserControl control)
        {
            // The cast throws for a control that does not implement IContentUserControl, before
            // the control is added to the panel.
            IContentUserControl content = (IContentUserControl)control;

            // The page is placed in the form before ShowControl so its messages have an owner.
            control.Dock = DockStyle.Fill;
            uxContentPanel.Controls.Add(control);
            control.BringToFront();

            if (!content.ShowControl())
            {
                // A refused page is removed and disposed here, so the stack and the panel's
                // children stay in step.
                uxContentPanel.Controls.Remove(control);
                control.Dispose();
                return;
            }

            _controls.Push(control);
            ShowTopControl();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Removes the top page and shows the one below it, reloading it when it asks for that.
        /// </summary>
        private void PopControl()
        {
            // The control panel stays.
            if (_controls.Count < 2)
                return;

            UserControl top = _controls.Pop();
            uxContentPanel.Controls.Remove(top);
            top.Dispose();

            IContentUserControl next = (IContentUserControl)_controls.Peek();
            // Pages that don't ask for a reload are shown again as they were left. If a reload
            // fails, that page is popped too, and this can repeat down the stack until the count
            // check stops at the control panel.
            if (next.ReloadDataOnShow && !next.ShowControl())
            {
                PopControl();
                return;
            }

            ShowTopControl();
        }

        private void ShowTopControl()
        {
            UserControl top = _controls.Peek();
            IContentUserControl content = (IContentUserControl)top;

            // Hiding every other stacked page, not just the one below, keeps one page visible
            // however deep the stack is.
            foreach (UserControl c in _controls)
                c.Visible = c == top;
            top.BringToFront();

            uxBanner.Text = content.BannerText;
            uxApply.Visible = content.ShowApply;

            // A page with Apply is left with Cancel, one without with Back. The control panel is
            // not left.
            if (content.ShowApply)
            {
                uxCancel.Text = LocalizedResources.SR_MainForm_ShowTopControl_Cancel;
                uxCancel.Image = Resources.cancel;
            }
            else
            {
                uxCancel.Text = LocalizedResources.SR_MainForm_ShowTopControl_Back;
                uxCancel.Image = Resources.back;
            }
            // A count of 1 means only the control panel remains, for example after one page is
            // popped from a stack holding the panel and that page.
            uxCancel.Visible = _controls.Count > 1;
        }

        #endregion

        #region Event Handling Methods

        private void uxApply_Click(object sender, EventArgs e)
        {
            UserControl top = _controls.Peek();

            // ApplyClicked may push a page of its own (the license key pushes Delete Users); the
            // applied page is left only when it is still on top.
            if (((IContentUserControl)top).ApplyClicked() && _controls.Peek() == top)
                PopControl();
        }

        private void uxCancel_Click(object sender, EventArgs e)
        {
            ((IContentUserControl)_controls.Peek()).CancelClicked();
            // CancelClicked runs before the page is popped and disposed, while the page still
            // exists to discard its changes.
            PopControl();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The fill panel is added before the banner and button panel, so under WinForms docking it
        /// takes only the space those two leave.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxBanner = new System.Windows.Forms.Label();
            this.uxContentPanel = new System.Windows.Forms.Panel();
            this.uxButtonPanel = new System.Windows.Forms.Panel();
            this.uxApply = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxBanner
            // 
            this.uxBanner.BackColor = System.Drawing.Color.FromArgb(0, 46, 76);
            this.uxBanner.Dock = System.Windows.Forms.DockStyle.Top;
            this.uxBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.uxBanner.ForeColor = System.Drawing.Color.White;
            this.uxBanner.Name = "uxBanner";
            this.uxBanner.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.uxBanner.Size = new System.Drawing.Size(784, 48);
            this.uxBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uxContentPanel
            // 
            this.uxContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxContentPanel.Name = "uxContentPanel";
            this.uxContentPanel.Padding = new System.Windows.Forms.Padding(12);
            // 
            // uxButtonPanel
            // 
            this.uxButtonPanel.Controls.Add(this.uxApply);
            this.uxButtonPanel.Controls.Add(this.uxCancel);
            this.uxButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.uxButtonPanel.Name = "uxButtonPanel";
            this.uxButtonPanel.Size = new System.Drawing.Size(784, 48);
            // 
            // uxApply
            // 
            this.uxApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uxApply.Location = new System.Drawing.Point(572, 10);
            this.uxApply.Name = "uxApply";
            this.uxApply.Size = new System.Drawing.Size(96, 28);
            this.uxApply.TabIndex = 0;
            this.uxApply.Text = "Apply";
            this.uxApply.UseVisualStyleBackColor = true;
            this.uxApply.Click += new System.EventHandler(this.uxApply_Click);
            // 
            // uxCancel
            // 
            this.uxCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.uxCancel.Location = new System.Drawing.Point(676, 10);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Size = new System.Drawing.Size(96, 28);
            this.uxCancel.TabIndex = 1;
            this.uxCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.uxCancel.UseVisualStyleBackColor = true;
            this.uxCancel.Click += new System.EventHandler(this.uxCancel_Click);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 600);
            this.Controls.Add(this.uxContentPanel);
            this.Controls.Add(this.uxButtonPanel);
            this.Controls.Add(this.uxBanner);
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Content Central Configuration Manager";
            this.uxButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
