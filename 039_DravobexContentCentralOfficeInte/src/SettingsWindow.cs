/*
 * A WPF dialog for editing the Content Central connection settings, user credentials and two
 * dialog preferences, working on a KoiSettings instance while a second instance, origSettings, is
 * kept unchanged. Opening the window loads the fields and starts a background check of the service
 * URLs. When that check passes, the settings are persisted, the domain list is refilled and a
 * credential check follows. Closing the window writes origSettings back unless Save cleared
 * revertSettings, so the values persisted during tests are undone on Cancel or when the window is
 * closed some other way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    public partial class SettingsWindow : Window
    {
        public delegate void SettingsCompleteHandler(EventArgs args);
        /// <summary>
        /// Raised from Complete for both Save and Cancel, before the window closes.
        /// </summary>
        public event SettingsCompleteHandler SettingCompleteEvent;

        /// <summary>
        /// Brushes for the two status labels: blue while a check is pending or fields have changed,
        /// green when a check passes, red when it fails.
        /// </summary>
        private readonly SolidColorBrush VERIFYCOLOR = new SolidColorBrush(Color.FromRgb(6, 29, 162));
        private readonly SolidColorBrush VALIDCOLOR = new SolidColorBrush(Color.FromRgb(32, 146, 29));
        private readonly SolidColorBrush INVALIDCOLOR = new SolidColorBrush(Color.FromRgb(146, 29, 29));

        /// <summary>
        /// Stays true unless Save clears it, so any other way of closing the window leads
        /// SettingsWindow_Closed to restore origSettings.
        /// </summary>
        private bool revertSettings = true;
        private KoiSettings settings;
        /// <summary>
        /// Never changed in this class, so persisting it writes back the values the window was
        /// built with.
        /// </summary>
        private KoiSettings origSettings;

        private const string VERIFYINGSERVICEMESSAGE = "Verifying connection, please wait.";
        private const string VERIFYINGCREDENTIALS = "Verifying credentials, please wait";
        private const string VALIDSETTINGS = "Settings OK.";
        private const string INVALIDSETTINGS = "Unable to contact Content Central. Please check Content Central URL.";
        private const string UNABLETOVALIDATECREDENTIALS = "Unable to validate credentials";
        private const string VALIDCREDENTIALS = "Credentials OK";
        private const string INVALIDCREDENTIALS = "Unable to log in using supplied credentials";
        private const string SETTINGSCHANGED = "Settings have changed. Please click Confirm";

        public SettingsWindow()
        {

            InitializeComponent();

            // The handlers are attached before LoadFieldValues, so setting a radio button there
            // already runs its handler and syncs AutoDiscover and the URL boxes.
            rbAutoDiscover.Checked += rbAutoDiscover_Checked;
            rbManual.Checked += rbManual_Checked;
            settings = new KoiSettings();
            origSettings = new KoiSettings();

            Closed += SettingsWindow_Closed;

            LoadFieldValues();
            // Starts verifying at once, so the status labels report the loaded settings as soon as
            // the window opens.
            TestServices();
        }

        private void SettingsWindow_Closed(object sender, EventArgs e)
        {
            if (revertSettings)
            {
                // Undoes any Persist calls made by a successful service or credential test.
                origSettings.Persist();
            }
        }

        private void LoadFieldValues()
        {
            if (settings.AutoDiscover)
            {
                rbAutoDiscover.IsChecked = true;
                txtRootUrl.Text = settings.RootURL;
            }
            else
            {
                rbManual.IsChecked = true;
                txtTransferUrl.Text = settings.TransferServiceUrl;
                txtWebUrl.Text = settings.WebServiceUrl;
            }

            // Index 0 is always the "<None>" placeholder; TestCredentials relies on this when it
            // maps index 0 or below to an empty domain.
            cmbDomains.Items.Add("<None>");

            if (settings.Domain != "")
            {
                cmbDomains.Items.Add(settings.Domain);
            }

            txtUserName.Text = settings.UserName;
            txtPassword.Password = settings.Password;

            cmbDomains.SelectedItem = settings.Domain == "" ? "<None>" : settings.Domain;

            // The check boxes show the inverse of the stored flag: checked means the dialog is
            // displayed.
            chbNotifyReadOnly.IsChecked = !settings.GetDoNotDisplayDialog("NotifyReadOnly");
            chbUseTouchFree.IsChecked = !settings.GetDoNotDisplayDialog("UseTouchFree");
        }

        /// <summary>
        /// Lets SetDomains be queued through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void SetDomainsDelegate();

        /// <summary>
        /// Rebuilds the domain list from a new KoiCore. A first entry of "{Unable to get domains}"
        /// means the listing failed; in that case only "&lt;None&gt;" stays and the login label
        /// turns red.
        /// </summary>
        private void SetDomains()
        {
            cmbDomains.Items.Clear();
            KoiCore core = new KoiCore((int)LogHelper.RegistryLogLevel.All);

            cmbDomains.Items.Add("<None>");
            cmbDomains.SelectedIndex = 0;

            if (core.ActiveDomains.Count > 0 && core.ActiveDomains[0] == "{Unable to get domains}")
            {
                SetLabel(lblLogInStatus, "Unable to get domain listing from Content Central", INVALIDCOLOR);
                return;
            }
            else
            {
                core.ActiveDomains.ForEach(delegate(string s)
                {
                    this.cmbDomains.Items.Add(s);
                });
            }

            cmbDomains.SelectedItem = origSettings.Domain == "" ? "<None>" : settings.Domain;
        }


        private void Complete()
        {
            if (SettingCompleteEvent != null)
            {
                SettingCompleteEvent(new EventArgs());
            }

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Copies the URL boxes that match the current mode into settings on the UI thread, because
        /// the worker thread cannot read WPF controls, and then tests the settings in the
        /// background.
        /// </summary>
        private void TestServices()
        {
            lblServiceStatus.Content = VERIFYINGSERVICEMESSAGE;
            lblServiceStatus.Foreground = VERIFYCOLOR;

            lblLogInStatus.Content = VERIFYINGCREDENTIALS;
            lblLogInStatus.Foreground = VERIFYCOLOR;

            if (settings.AutoDiscover)
            {
                settings.RootURL = txtRootUrl.Text;
            }
            else
            {
                settings.TransferServiceUrl = txtTransferUrl.Text;
                settings.WebServiceUrl = txtWebUrl.Text;
            }

            BackgroundWorker bgWorker = new BackgroundWorker();

            bgWorker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                args.Result = settings.TestApplicationSettings();
            };
            
            bgWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                Dispatcher dispatcher = this.Dispatcher;
                SetLabelDelegate sld = this.SetLabel;
                // On success, the four callbacks are queued at the same priority and run in order,
                // so SetDomains refills the list before TestCredentials reads its selection.
                if ((bool)args.Result)
                {
                    settings.Persist();
                    dispatcher.BeginInvoke(sld, new object[] { lblServiceStatus, VALIDSETTINGS, VALIDCOLOR });
                    dispatcher.BeginInvoke(sld, new object[] { lblLogInStatus, VERIFYINGCREDENTIALS, VERIFYCOLOR });

                    dispatcher.BeginInvoke(new SetDomainsDelegate(this.SetDomains), null);
                    dispatcher.BeginInvoke(new TestCredentialsDelegate(this.TestCredentials));
                }
                else
                {
                    LogHelper.Log("Unable to connect to the Content Central services.", System.Diagnostics.TraceEventType.Error);
                    dispatcher.BeginInvoke(sld, new object[] { lblServiceStatus, INVALIDSETTINGS, INVALIDCOLOR });
                    dispatcher.BeginInvoke(sld, new object[] { lblLogInStatus, INVALIDSETTINGS, INVALIDCOLOR });
                }
            };
            bgWorker.RunWorkerAsync();
        }

        private delegate void TestCredentialsDelegate();

        /// <summary>
        /// Reads the domain, user name and password from the controls, then runs TestUserSettings
        /// on a worker thread and persists the settings only if it returns true.
        /// </summary>
        private void TestCredentials()
        {
            // A SelectedIndex of 0 (the placeholder) or -1 (nothing selected) both give an empty
            // domain.
            settings.Domain = cmbDomains.SelectedIndex <= 0? "" : cmbDomains.SelectedValue.ToString();
            settings.UserName = txtUserName.Text;
            settings.Password = txtPassword.Password;

            BackgroundWorker bgWorker = new BackgroundWorker();

            bgWorker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                args.Result = settings.TestUserSettings();
            };
            
            bgWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                Dispatcher dispatcher = this.Dispatcher;
                SetLabelDelegate sld = this.SetLabel;
                if ((bool)args.Result)
                {
                    settings.Persist();
                    dispatcher.BeginInvoke(sld, new object[] { lblLogInStatus, VALIDSETTINGS, VALIDCOLOR });
                }
                else
                {
                    LogHelper.Log("Log in Failed", System.Diagnostics.TraceEventType.Error);
                    dispatcher.BeginInvoke(sld, new object[] { lblLogInStatus, INVALIDCREDENTIALS, INVALIDCOLOR });
                }
            };
            bgWorker.RunWorkerAsync();
        }

        private string FixHttp(string url)
        {
            string http = "http://";
            string https = "https://";
            url = (url.ToLower().StartsWith(http) || url.ToLower().StartsWith(https)) ? url : http + url;
            url = url.Replace('\\', '/');

            // trim the url to the last '/' if it is to the service.
            int lastDash = url.LastIndexOf('/');
            if ((url.StartsWith(http) && (lastDash > http.Length - 1) && url.Substring(lastDash).Contains(".")) ||
                (url.StartsWith(https) && (lastDash > https.Length - 1) && url.Substring(lastDash).Contains(".")))
            {
                url = url.Substring(0, url.LastIndexOf('/') + 1);
            }
            return url;
        }

        /// <summary>
        /// Lets SetLabel be passed to Dispatcher.BeginInvoke together with its arguments.
        /// </summary>
        private delegate void SetLabelDelegate(Label label, string content, SolidColorBrush brush);

        private void SetLabel(Label label, string content, SolidColorBrush brush)
        {
            label.Content = content;
            label.Foreground = brush;
        }

        /// <summary>
        /// Clears revertSettings first so the Closed handler keeps the saved values. The manual
        /// service URLs are blanked when AutoDiscover is on.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            revertSettings = false;
            settings.Domain = (string)cmbDomains.SelectedValue == "<None>" ? "" : cmbDomains.SelectedValue.ToString();
            settings.RootURL = txtRootUrl.Text;

            settings.UserName = txtUserName.Text;
            settings.Password = txtPassword.Password;

            if (settings.AutoDiscover)
            {
               settings.WebServiceUrl = "";
                settings.TransferServiceUrl = "";
            }
            else
            {
                settings.WebServiceUrl = txtWebUrl.Text;
                settings.TransferServiceUrl = txtTransferUrl.Text;
            }

            // Stores the check box states for the two dialog prompts.
            settings.SetDisplayDialog("NotifyReadOnly", chbNotifyReadOnly.IsChecked.Value);
            settings.SetDisplayDialog("UseTouchFree", chbUseTouchFree.IsChecked.Value);
                
            settings.Persist();
            LogHelper.Log("Settings have been saved", System.Diagnostics.TraceEventType.Verbose);
            Complete();
        }

        private void btnTestServices_Click(object sender, RoutedEventArgs e)
        {
            TestServices();
        }

        private void btnTestUser_Click(object sender, RoutedEventArgs e)
        {
            TestCredentials();
        }

        /// <summary>
        /// Any edit to the URL fields marks both statuses as stale until the next test.
        /// </summary>
        private void SettingsChanged(object sender, TextChangedEventArgs e)
        {
            SetLabel(lblServiceStatus, SETTINGSCHANGED, VERIFYCOLOR);
            SetLabel(lblLogInStatus, SETTINGSCHANGED, VERIFYCOLOR);
        }

        /// <summary>
        /// Leaves revertSettings true, so the Closed handler restores origSettings after Complete
        /// closes the window.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            revertSettings = true;
            Complete();
        }

        private void textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The type is compared exactly, so controls derived from TextBox or PasswordBox are
            // not selected.
            if (sender.GetType() == typeof(TextBox))
            {
                ((TextBox)sender).SelectAll();
            }
            else if (sender.GetType() == typeof(System.Windows.Controls.PasswordBox))
            {
                ((System.Windows.Controls.PasswordBox)sender).SelectAll();
            }
        }

        /// <summary>
        /// Normalises a URL through FixHttp when the user leaves the box.
        /// </summary>
        private void UrlTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            tb.Text = FixHttp(tb.Text);
        }

        /// <summary>
        /// Refills the manual URL boxes from the values held in settings and switches AutoDiscover
        /// off.
        /// </summary>
        private void rbManual_Checked(object sender, RoutedEventArgs e)
        {
            LogHelper.Log("Setting AutoDiscover to false", System.Diagnostics.TraceEventType.Verbose);
            txtTransferUrl.Text = settings.TransferServiceUrl;
            txtWebUrl.Text = settings.WebServiceUrl;
            settings.AutoDiscover = false;
        }

        /// <summary>
        /// Clears the manual URL boxes and shows the stored root URL.
        /// </summary>
        private void rbAutoDiscover_Checked(object sender, RoutedEventArgs e)
        {
            LogHelper.Log("Setting AutoDiscover to true", System.Diagnostics.TraceEventType.Verbose);
            settings.AutoDiscover = true;
            txtTransferUrl.Text = "";
            txtWebUrl.Text = "";
            txtRootUrl.Text = settings.RootURL;
        }

        /// <summary>
        /// A new domain choice only marks the credential status as stale; the service status is
        /// left as it is.
        /// </summary>
        private void cmbDomains_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetLabel(lblLogInStatus, SETTINGSCHANGED, VERIFYCOLOR);
        }

        private void CredentialInformationChanged(object sender, TextChangedEventArgs e)
        {
            SetLabel(lblLogInStatus, SETTINGSCHANGED, VERIFYCOLOR);
        }
    }
}
