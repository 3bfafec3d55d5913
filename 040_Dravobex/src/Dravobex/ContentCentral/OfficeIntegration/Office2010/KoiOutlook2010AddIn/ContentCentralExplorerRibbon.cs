/*
 * Adds a Content Central tab to Outlook's main window, with a Management group holding Settings
 * and About buttons. The constructor only builds the controls. The Load handler then creates the
 * OfficeConnector kept in koiConnector, lets it enable or disable both buttons together through
 * SetButtonEnabled, and routes the two button clicks to its ShowSettings and ShowAbout.
 */
using Microsoft.Office.Tools.Ribbon;

namespace Dravobex.ContentCentral.OfficeIntegration.Office2010.KoiOutlook2010AddIn
{
    /// <summary>
    /// The Content Central tab of Outlook's main window: the settings and about dialogs, which do
    /// not need an open mail.
    /// </summary>
    public class ContentCentralExplorerRibbon : RibbonBase
    {
        internal RibbonTab tab1;
        internal RibbonGroup group1;
        internal RibbonButton btnSettings;
        internal RibbonButton btnAbout;

        /// <summary>
        /// Null until Load runs. The click handlers that read it are attached in that same handler
        /// after it is assigned, so a click always finds it set.
        /// </summary>
        Display.OfficeConnector koiConnector;

        public ContentCentralExplorerRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnSettings = this.Factory.CreateRibbonButton();
            this.btnAbout = this.Factory.CreateRibbonButton();

            this.tab1.ControlId.ControlIdType = RibbonControlIdType.Office;
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "Content Central";
            this.tab1.Name = "tab1";
            this.group1.Items.Add(this.btnSettings);
            this.group1.Items.Add(this.btnAbout);
            this.group1.Label = "Management";
            this.group1.Name = "group1";
            this.btnSettings.Image = global::KoiOutlook2010AddIn.Properties.Resources.settings;
            this.btnSettings.Label = "Settings";
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ShowImage = true;
            this.btnAbout.Image = global::KoiOutlook2010AddIn.Properties.Resources.about;
            this.btnAbout.Label = "About";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ShowImage = true;

            this.Name = "ContentCentralExplorerRibbon";
            // With this ribbon type the runtime shows the tab in Outlook's main Explorer window,
            // not in mail inspector windows.
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tab1);
            this.Load += new RibbonUIEventHandler(this.ContentCentralExplorerRibbon_Load);
        }

        private void ContentCentralExplorerRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            // Both buttons follow the one flag the connector passes, so it enables or disables
            // them together.
            koiConnector = new Display.OfficeConnector
            {
                SetButtonEnabled = (enabled) =>
                {
                    btnSettings.Enabled = enabled;
                    btnAbout.Enabled = enabled;
                }
            };

            btnSettings.Click += (s, f) => { koiConnector.ShowSettings(); };
            btnAbout.Click += (s, f) => { koiConnector.ShowAbout(); };
        }
    }
}
