/*
 * Settings dialog for the application's options. On load, values from Program.Settings are copied
 * into the controls, and Browse lets the user pick the repository folder. Changing the port can
 * put a shield on OK when the current identity is not an administrator. OK moves the local
 * repository if its path changed, stores the checkbox values and saves Program.Settings to the XML
 * settings file. Any failure is shown in a message box and the dialog stays open.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;

using Dravobex.ContentCentral.ContentDirector.Domain;
using Dravobex.ContentCentral.ContentDirector.ResourceFiles;

namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    public partial class Settings : BaseForm
    {
        private INotifyIconAppServiceHost _host;

        private Settings()
            : this((INotifyIconAppServiceHost)null) { }

        public Settings(INotifyIconAppServiceHost host)
        {
            // Builds the controls from the designer partial, which also wires Settings_Load and
            // the click and value-changed handlers.
            InitializeComponent();

            _host = host;
        }

        private void Settings_Load(object sender, EventArgs e)
        {
            // Appends to the title that InitializeComponent applied from resources.
            Text += " - Content Director";

            uxLocalRepositoryFolder.Text = Program.Settings.LocalDocumentRepositoryPath;
            // NumericUpDown throws if the saved port is outside the 49152–65535 range set in the
            // designer. The assignment can raise ValueChanged, and since the value equals the
            // saved port, the shield is cleared.
            uxPort.Value = Program.Settings.Port;
            uxDoNotShowInformationalBalloonTips.Checked = Program.Settings.DoNotShowInformationalBalloonTips;
            uxCheckForUpdates.Checked = Program.Settings.CheckForUpdate;
        }

        private void uxLocalRepositoryBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = LocalizedResources.SR_Settings_uxLocalRepositoryBrowseClick_SelectFolder;
                // The browser opens at whatever path is currently typed.
                dialog.SelectedPath = uxLocalRepositoryFolder.Text;
                dialog.ShowNewFolderButton = true;

                // The text changes only on OK, so cancelling keeps the typed path.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    uxLocalRepositoryFolder.Text = dialog.SelectedPath;
            }
        }

        private void uxPort_ValueChanged(object sender, EventArgs e)
        {
            // Errors from the identity lookup or the interop call are swallowed, so toggling the
            // port never surfaces an error.
            try
            {
                // For example, with a saved port of 54986, choosing 55000 as a non-admin shows the
                // shield, and going back to 54986 removes it.
                if ((int)uxPort.Value != Program.Settings.Port)
                {
                    if (!WindowsIdentity.GetCurrent().IsAdmin())
                        WinInterop.SetButtonShield(uxOK, true);
                }
                else
                    WinInterop.SetButtonShield(uxOK, false);
            }
            catch { }
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            UseWaitCursor = true;

            try
            {
                // GetFullPath normalizes both paths before the case-insensitive compare, and it
                // throws on an empty or invalid path, which the catch reports.
                string currentPath = Path.GetFullPath(Program.Settings.LocalDocumentRepositoryPath);
                string newPath = Path.GetFullPath(uxLocalRepositoryFolder.Text.Trim());
                bool moved = false;

                // Check to see if LocalDocumentRepository folder is changed
                if (string.Compare(currentPath, newPath, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    // If new directory exists and contains files/folders, stop and give user a chance to fix it
                    if (Directory.Exists(newPath) && Directory.GetFileSystemEntries(newPath).Length > 0)
                        throw new Exception(LocalizedResources.SR_Settings_uxOKClick_LocalDocFolderMustBeEmpty);

                    // Preparation runs before anything is cleared, so if it throws the host view
                    // and settings are untouched.
                    Program.LocalDocumentRepository.PrepareToMoveEntireRepository(newPath);
                    moved = true;
                }

                // If repository was moved, do the following...
                // 1. Clear out LocalDocuments view in the host
                // 2. Move the local repository
                // 3. Copy new location to settings
                // 4. Refill LocalDocuments view in the host
                if (moved)
                {
                    _host.ClearMonitoringDocumentLauncher();
                    Program.LocalDocumentRepository.MoveEntireRepository();
                    // The new path is recorded only after the move returns without throwing.
                    Program.Settings.LocalDocumentRepositoryPath = uxLocalRepositoryFolder.Text;
                    _host.FillMonitoringDocumentLauncherWithLocalDocuments();
                }

                Program.Settings.DoNotShowInformationalBalloonTips = uxDoNotShowInformationalBalloonTips.Checked;
                Program.Settings.CheckForUpdate = uxCheckForUpdates.Checked;

                var persistor = new ApplicationSettingsXmlFilePersistor(Program.ApplicationSettingsFilePath);
                persistor.Save(Program.Settings);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    this,
                    ex.Message,
                    LocalizedResources.SR_ErrorDash + "Content Director",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // Returning here skips Close so the user can correct the input, and finally still
                // resets the cursor.
                return;
            }
            finally { UseWaitCursor = false; }

            Close();
        }
    }
}
