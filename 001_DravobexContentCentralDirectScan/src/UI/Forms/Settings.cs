/*
 * Lays out a two-column TableLayoutPanel from the values in Program.Settings, with an explicit
 * cell for most rows from 0 to 7. Removals go only into _removedServers and the list box.
 * uxOK_Click copies every edit onto Program.Settings and saves it to ApplicationSettingsFilePath.
 * Only when the port differs does it close and reopen the host it was given.
 */
using Dravobex.ContentCentral.DirectScanAgent.Domain;
using Dravobex.ContentCentral.DirectScanAgent.Properties;
using Dravobex.ContentCentral.DirectScanAgent.ResourceFiles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.DirectScanAgent.UI.Forms
{
    /// <summary>
    /// The port the agent listens on, whether informational balloon tips show, and the Content Central
    /// servers approved to use the agent. Built in code, like the self-check window. Nothing changes
    /// until OK; a new port reopens the host at once.
    /// </summary>
    public class Settings : Form
    {
        /// <summary>
        /// Used only by uxOK_Click, to close and reopen the host after a port change.
        /// </summary>
        private readonly INotifyIconAppServiceHost _host;
        private readonly ComboBox uxPort = new ComboBox();
        private readonly CheckBox uxShowScanNotifications = new CheckBox();
        private readonly ListBox uxApprovedServers = new ListBox();
        private readonly Button uxRemove = new Button();
        private readonly Label uxServersNote = new Label();
        /// <summary>
        /// Servers the user confirmed for removal. They leave TrustedOrigins only on OK, so Cancel
        /// keeps them approved.
        /// </summary>
        private readonly List<string> _removedServers = new List<string>();

        public Settings(INotifyIconAppServiceHost host)
        {
            _host = host;

            Text = LocalizedResources.SR_Settings_Title;
            Icon = Resources.ContentCentral_icon;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            TopMost = true;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(10) };

            // Shows the port in use when the dialog opened, and is not updated when the selection
            // changes.
            Label status = new Label { AutoSize = true, Text = string.Format(LocalizedResources.SR_Settings_Listening, Program.Settings.Port) };
            layout.Controls.Add(new Label { AutoSize = true, Text = LocalizedResources.SR_Settings_Status });
            layout.Controls.Add(status);

            uxPort.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are boxed ints, which the (int) cast in uxOK_Click relies on.
            uxPort.Items.AddRange(ApplicationSettings.CandidatePorts.Cast<object>().ToArray());
            uxPort.SelectedItem = Program.Settings.Port;
            layout.Controls.Add(new Label { AutoSize = true, Text = LocalizedResources.SR_Settings_Port });
            layout.Controls.Add(uxPort);
            // Placed at (0, 2) so the next line can fetch it back by position to span both
            // columns. A maximum height of 0 lets the text wrap to any height within 420 pixels.
            layout.Controls.Add(new Label { AutoSize = true, Text = LocalizedResources.SR_Settings_PortNote, MaximumSize = new Size(420, 0) }, 0, 2);
            layout.SetColumnSpan(layout.GetControlFromPosition(0, 2), 2);

            uxShowScanNotifications.AutoSize = true;
            uxShowScanNotifications.Text = LocalizedResources.SR_Settings_ShowScanNotifications;
            // The checkbox shows the inverse of the stored flag, and uxOK_Click inverts it back.
            uxShowScanNotifications.Checked = !Program.Settings.DoNotShowInformationalBalloonTips;
            layout.Controls.Add(uxShowScanNotifications, 0, 3);
            layout.SetColumnSpan(uxShowScanNotifications, 2);

            layout.Controls.Add(new Label { AutoSize = true, Text = LocalizedResources.SR_Settings_ApprovedServers }, 0, 4);
            uxApprovedServers.Width = 300;
            // Origins are shown as strings, which uxRemove_Click reads back with "as string".
            uxApprovedServers.Items.AddRange(Program.Settings.TrustedOrigins.Cast<object>().ToArray());
            layout.Controls.Add(uxApprovedServers, 1, 4);
            uxRemove.Text = LocalizedResources.SR_Settings_Remove;
            uxRemove.AutoSize = true;
            uxRemove.Click += uxRemove_Click;
            layout.Controls.Add(uxRemove, 1, 5);
            uxServersNote.AutoSize = true;
            uxServersNote.MaximumSize = new Size(420, 0);
            layout.Controls.Add(uxServersNote, 0, 6);
            layout.SetColumnSpan(uxServersNote, 2);
            // Sets the Remove button and the note for the initial list.
            ShowServersNote();

            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            Button uxCancel = new Button { Text = LocalizedResources.SR_Settings_Cancel, DialogResult = DialogResult.Cancel, AutoSize = true };
            Button uxOK = new Button { Text = LocalizedResources.SR_Settings_OK, AutoSize = true };
            uxOK.Click += uxOK_Click;
            buttons.Controls.Add(uxCancel);
            buttons.Controls.Add(uxOK);
            layout.Controls.Add(buttons, 0, 7);
            layout.SetColumnSpan(buttons, 2);

            Controls.Add(layout);
            // uxOK carries no DialogResult, so Enter runs uxOK_Click, which closes the form only
            // after saving succeeds. Cancel and Escape close the form without touching the
            // settings.
            AcceptButton = uxOK;
            CancelButton = uxCancel;
        }

        private void ShowServersNote()
        {
            // With an empty list, Remove is disabled and the note changes to the no-servers text.
            uxRemove.Enabled = uxApprovedServers.Items.Count > 0;
            uxServersNote.Text = uxApprovedServers.Items.Count > 0
                ? LocalizedResources.SR_Settings_OnlyTheseServers
                : LocalizedResources.SR_Settings_NoServersYet;
        }

        private void uxRemove_Click(object sender, EventArgs e)
        {
            // Nothing is selected, so there is nothing to remove.
            string server = uxApprovedServers.SelectedItem as string;
            if (server == null)
                return;

            // Removing the last one turns asking on first use back on; removing another leaves the rest trusted.
            string question = string.Format(LocalizedResources.SR_Settings_RemoveServerQuestion, server) + Environment.NewLine + Environment.NewLine +
                (uxApprovedServers.Items.Count == 1 ? LocalizedResources.SR_Settings_RemoveServerLast : LocalizedResources.SR_Settings_RemoveServerOther);

            // Button2 makes No the default, so pressing Enter does not remove the server.
            if (MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // Only recorded here, and applied to Program.Settings in uxOK_Click.
            _removedServers.Add(server);
            uxApprovedServers.Items.Remove(server);
            ShowServersNote();
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            int port = (int)uxPort.SelectedItem;
            bool portChanged = port != Program.Settings.Port;

            try
            {
                Program.Settings.Port = port;
                Program.Settings.DoNotShowInformationalBalloonTips = !uxShowScanNotifications.Checked;
                // Removes every entry equal to a removed name, duplicates included.
                Program.Settings.TrustedOrigins.RemoveAll(_removedServers.Contains);

                new ApplicationSettingsXmlFilePersistor(Program.ApplicationSettingsFilePath).Save(Program.Settings);

                // An unchanged port leaves the running host alone.
                if (portChanged)
                {
                    // OpenHost moves on to the next candidate if the new port is taken, and records the one it got.
                    _host.CloseHost();
                    _host.OpenHost();

                    // Reads Program.Settings.Port after OpenHost rather than the chosen value, so
                    // the user sees the port actually in use.
                    MessageBox.Show(this,
                        string.Format(LocalizedResources.SR_Settings_PortChanged, Program.Settings.Port) + Environment.NewLine + LocalizedResources.SR_Settings_PortChangedFindsIt,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(this,
                    string.Format(LocalizedResources.SR_Settings_CouldNotWithMessage, portChanged ? LocalizedResources.SR_Settings_ActionChangePort : LocalizedResources.SR_Settings_ActionUpdateServers, ex.Message),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returns without setting DialogResult, so the dialog stays open for another try.
                return;
            }

            // Reached only after the save, and the reopen when the port changed, have succeeded.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
