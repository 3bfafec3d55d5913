/*
 * Gathers a public address, a local loopback address, an IIS application pool name and a reset
 * flag, then passes them to ClaudeConnectorSetup.ConfigureAsync when the setup button is clicked.
 * The fields are built in code inside a top-down scrolling flow panel. Typing a public address
 * rewrites the local address to the numeric loopback host with the same path. Setup runs from its
 * own button, so the Apply and Cancel members do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    public sealed class ClaudeConnectSettings : UserControl, IContentUserControl
    {
        /// <summary>
        /// The last label wraps at 560 pixels so long success and error messages fit the panel.
        /// </summary>
        private readonly TextBox publicUrl = new() { Width = 520 };
        private readonly TextBox bridgeUrl = new() { Width = 520, Text = "http://127.0.0.1/ContentCentral/" };
        private readonly TextBox pool = new() { Width = 520, Text = "ContentCentralApplicationPool" };
        private readonly CheckBox reset = new() { AutoSize = true, Text = "Disconnect existing AI connections if changing address or database" };
        private readonly Button configure = new() { AutoSize = true, Text = "Set up AI Connections" };
        private readonly Label status = new() { AutoSize = true, MaximumSize = new Size(560, 0) };

        public ClaudeConnectSettings()
        {
            Dock = DockStyle.Fill;
            FlowLayoutPanel panel = new() { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(20) };
            panel.Controls.Add(new Label { AutoSize = true, MaximumSize = new Size(560, 0), Text = "Set up the local AI connector service. Users will connect using their own Content Central accounts and existing permissions. Complete the database upgrade and public HTTPS setup first. This does not enable connections until an administrator enables AI Connections in Content Central." });
            panel.Controls.Add(new Label { AutoSize = true, Text = "Public HTTPS Content Central address (including application path)" });
            panel.Controls.Add(publicUrl);
            panel.Controls.Add(new Label { AutoSize = true, Text = "Local HTTP Content Central address (numeric loopback only)" });
            panel.Controls.Add(bridgeUrl);
            panel.Controls.Add(new Label { AutoSize = true, Text = "Content Central IIS application pool" });
            panel.Controls.Add(pool);
            panel.Controls.Add(reset);
            panel.Controls.Add(configure);
            panel.Controls.Add(status);
            // Only text that parses as an absolute URI changes the local field. The scheme, host
            // and port are dropped and only the path is kept, so a public path of /ContentCentral/
            // gives the loopback address with that same path. Unparseable text leaves the local
            // field as it was.
            publicUrl.TextChanged += (_, _) => { if (Uri.TryCreate(publicUrl.Text.Trim(), UriKind.Absolute, out var uri)) { bridgeUrl.Text = "http://127.0.0.1" + uri.AbsolutePath; } };
            // The button is disabled during the await so a second click cannot start a parallel
            // run, and the finally block turns it back on. Messages from InvalidOperationException
            // are shown as they are, and any other exception is replaced with a general hint.
            configure.Click += async (_, _) =>
            {
                configure.Enabled = false; status.ForeColor = Color.Black; status.Text = "Configuring and checking the connection...";
                try
                {
                    await ClaudeConnectorSetup.ConfigureAsync(publicUrl.Text.Trim(), bridgeUrl.Text.Trim(), pool.Text.Trim(), reset.Checked);
                    status.ForeColor = Color.DarkGreen; status.Text = "Setup completed. In Content Central, open Preferences, AI Connections, and enable the feature. Then users can copy their connector URL and connect from Claude or ChatGPT.";
                }
                catch (Exception ex)
                {
                    status.ForeColor = Color.DarkRed;
                    status.Text = ex is InvalidOperationException ? ex.Message : "Setup could not complete. Check the installed service, database upgrade and IIS settings.";
                }
                finally { configure.Enabled = true; }
            };
            Controls.Add(panel);
        }

        public string BannerText => "AI Connections";
        /// <summary>
        /// There is no Apply button, and ApplyClicked always reports success because this page has
        /// nothing pending to save.
        /// </summary>
        public bool ShowApply => false;
        public bool ReloadDataOnShow => false;
        public bool ShowControl() => true;
        public bool ApplyClicked() => true;
        public void CancelClicked() { }
    }
}
