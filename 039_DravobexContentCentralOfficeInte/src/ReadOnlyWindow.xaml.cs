/*
 * Shows the read-only notice that UpdateDocument opens. Its checkbox shows the inverse of the
 * NotifyReadOnly do-not-display flag, and OK stores the checkbox state and persists it, so
 * unticking the box suppresses the notice next time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    public partial class ReadOnlyWindow : Window
    {
        private KoiSettings settings;
        public ReadOnlyWindow()
        {
            InitializeComponent();
            settings = new KoiSettings();
            chbNotifyReadOnly.IsChecked = !settings.GetDoNotDisplayDialog("NotifyReadOnly");
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            settings.SetDisplayDialog("NotifyReadOnly", (bool)chbNotifyReadOnly.IsChecked);
            settings.Persist();
            Close();
        }
    }
}
