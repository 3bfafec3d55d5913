using Dravobex.ContentCentral.ConfigurationManager.Forms;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;
using System;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    public partial class ControlPanel : UserControl, IContentUserControl
    {
        #region Fields

        /// <summary>
        /// Each command pushes its page through this form.
        /// </summary>
        private MainForm _mainForm;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ControlPanel(MainForm f)
        {
            // Required method for Designer support
            InitializeComponent();

            // Save the main form reference
            _mainForm = f;

            // Built in code, it takes the SQL command's size so the commands line up. Being added
            // after the designer controls, it comes last in the flow panel.
            var connectClaude = new DescriptiveCommand
            {
                CommandLinkText = "AI Connections",
                CommandDescriptionText = "Set up secure, permission-based access from Claude or ChatGPT.",
                Size = uxSqlNav.Size
            };
            // This command is not created by the designer, so OnLoad does not style it. It is
            // styled here instead.
            StyleDescriptiveCommand(connectClaude);
            // Each click pushes a new settings page instance.
            connectClaude.CommandClicked += (sender, args) => _mainForm.PushControl(new ClaudeConnectSettings());
            uxFlowLayoutPanel1.Controls.Add(connectClaude);
        }

        #endregion
        #region Event Handling Methods

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad runs first so the Load event is raised before the styling is applied.
            base.OnLoad(e);

            // Set custom styles for each desired DescriptiveCommand.
            StyleDescriptiveCommand(uxSqlNav);
            StyleDescriptiveCommand(uxSystemFoldersNav);
            StyleDescriptiveCommand(uxActiveDirectoryNav);
            StyleDescriptiveCommand(uxLicenseNav);
            StyleDescriptiveCommand(uxExternalApplicationsNav);
            StyleDescriptiveCommand(uxExportDataNav);
            StyleDescriptiveCommand(uxHealthMonitorNav);
        }

        /// <summary>Applies the link and description styling to an existing
        /// "DescriptiveCommand" object.</summary>
        /// <param name="dc">An existing <see cref="DescriptiveCommand"/> user control</param>
        private void StyleDescriptiveCommand(DescriptiveCommand dc)
        {
            // Keeps the current left and top margins and sets right to 25 and bottom to 2, spacing
            // the commands in the flow panel.
            dc.Margin = new Padding(dc.Margin.Left, dc.Margin.Top, 25, 2);
            // Font properties are read-only, so a new 12 point bold font is built on the same
            // family.
            dc.uxLink.Font = new System.Drawing.Font(dc.uxLink.Font.FontFamily, 12, System.Drawing.FontStyle.Bold);
            // All three link colours are black, so an active or visited link looks unchanged. Only
            // the hover underline marks it.
            dc.uxLink.ActiveLinkColor = System.Drawing.Color.Black;
            dc.uxLink.LinkColor = System.Drawing.Color.Black;
            dc.uxLink.VisitedLinkColor = System.Drawing.Color.Black;
            dc.uxLink.LinkBehavior = LinkBehavior.HoverUnderline;
            dc.uxDescription.Font = new System.Drawing.Font(dc.uxDescription.Font.FontFamily, 10);
            // Same dark blue as the column header background in DeleteUsers.
            dc.uxDescription.ForeColor = System.Drawing.Color.FromArgb(0, 46, 76);
        }

        /// <summary>
        /// Occurs when the SQL settings link is clicked
        /// </summary>
        private void uxSqlNav_CommandClicked(object sender, EventArgs e)
        {
            // Show the next content
            _mainForm.PushControl(new SqlSettings());
        }

        /// <summary>
        /// Occurs when the system folder settings link is clicked
        /// </summary>
        private void uxSystemFoldersNav_CommandClicked(object sender, EventArgs e)
        {
            // Show the next content
            _mainForm.PushControl(new SystemFolders());
        }

        /// <summary>
        /// Occurs when the Active Directory link is clicked
        /// </summary>
        private void uxActiveDirectoryNav_CommandClicked(object sender, EventArgs e)
        {
            // Show the next content
            _mainForm.PushControl(new ActiveDirectory());
        }

        /// <summary>
        /// Occurs when the license settings link is clicked
        /// </summary>
        private void uxLicenseNav_CommandClicked(object sender, EventArgs e)
        {
            // Show the next content
            _mainForm.PushControl(new LicenseSettings(_mainForm));
        }

        /// <summary>
        /// Occurs when the scroll on the flow layout panel occurs (fixes rendering issues)
        /// </summary>
        private void uxFlowLayoutPanel1_Scroll(object sender, ScrollEventArgs e)
        {
            // Repaints only the panel, not the commands inside it, on each scroll.
            uxFlowLayoutPanel1.Invalidate(false);
        }

		#endregion

		#region IContentUserControl Members

		/// <summary>
		/// Gets the banner text for the user control
		/// </summary>
		public string BannerText
        {
            get { return LocalizedResources.SR_ControlPanel_BannerText_ConfigurationManager; }
        }

        /// <summary>
        /// Gets a value indicating if the apply button should be displayed for the
        /// user control
        /// </summary>
        public bool ShowApply
        {
            // Apply is hidden for this page, and ApplyClicked only returns false.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating if data should be reloaded for the current control
        /// when it is shown again (after being hidden)
        /// </summary>
        public bool ReloadDataOnShow
        {
            get { return false; }
        }

        /// <summary>
        /// Displays the user control
        /// </summary>
        /// <returns>
        /// True if the control was displayed successfully, otherwise false
        /// </returns>
        public bool ShowControl()
        {
            return true;
        }

        /// <summary>
        /// Handles the Apply button being clicked and ensures all changes made are
        /// applied.  If the changes cannot be applied, the changes have failed and
        /// this returns false.
        /// </summary>
        /// <returns>True if the control was applied successfully, otherwise false</returns>
        public bool ApplyClicked()
        {
            // The apply button is not shown for this control
            return false;
        }

        /// <summary>
        /// Handles the Cancel button being clicked and ensures all changes made are
        /// not applied.
        /// </summary>
        public void CancelClicked()
        {
            // Not needed for this control
        }

		#endregion

		private void uxExternalApplicationsNav_CommandClicked(object sender, EventArgs e)
		{
			// Show the next content
			_mainForm.PushControl(new ExternalApplications());
		}

		private void uxExportDataNav_CommandClicked(object sender, EventArgs e)
		{
			// Show the next content
			_mainForm.PushControl(new ExportData());
		}

        private void uxHealthMonitorNav_CommandClicked(object sender, EventArgs e)
        {
            // Show the next content
            _mainForm.PushControl(new HealthMonitorSettings());
        }
    }
}
