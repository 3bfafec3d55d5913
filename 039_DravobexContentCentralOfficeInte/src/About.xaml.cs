/*
 * Shows a dialog that labels the core version read from a new KoiSettings instance and closes on
 * OK; OfficeConnector opens it from ShowAbout and its upgrade-required handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    public partial class About : Window
    {
        public About()
        {
            var settings = new KoiSettings();
            InitializeComponent();
            lblVersion.Content = "Version: " + settings.GetCoreVersion();
        }

        public static bool CheckVersionRequirements()
        {
            return true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
