/*
 * Lets the license key stored in the validation record be entered, replaced or cleared.
 * ShowControl checks the database schema version: below 303 it disables the text box, and
 * otherwise it loads any saved key and remembers it in _originalKey. ApplyClicked uses that
 * remembered key to tell whether an empty field means a deletion. For a non-empty key it
 * validates, installs and then, under concurrent licensing, sends the user to a user-deletion
 * screen when enabled users exceed the licensed count. A false return from ApplyClicked keeps this
 * panel open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;
using Dravobex.ContentCentral.ConfigurationManager.UserControls;
using EntitySpaces.Core;
using Dravobex.ContentCentral.ConfigurationManager.Forms;
namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    /// <summary>
    /// Superseded by <see cref="LicenseSettings"/>, which is a read-only display.
    /// </summary>
    [Obsolete("Replaced by LicenseSettings read-only panel. License keys are no longer entered manually.")]
    public class UserLicenseKey : UserControl, IContentUserControl
    {
        private MainForm _mainForm;
        private System.ComponentModel.IContainer components;
        private Label label7;
        private Panel uxSpacer;
        private Label label3;
        private TextBox uxUserLicenseKey;
        private Panel uxKeyTextBoxBackgroundFixPanel;
        /// <summary>
        /// Holds the key loaded by ShowControl. Empty means none was stored, which makes clearing
        /// the field a no-op in ApplyClicked.
        /// </summary>
        private string _originalKey = "";

        /// <summary>
        /// ApplyClicked uses _mainForm to push the user-deletion screen.
        /// </summary>
        public UserLicenseKey(MainForm f)
        {
            InitializeComponent();
            _mainForm = f;
        }

        private void UserLicenseKey_Scroll(object sender, ScrollEventArgs e)
        {
            // Render controls properly after a scroll (XP Theme workaround)
            this.Invalidate(false);
        }

        #region IContentUserControl Members

        public string BannerText
        {
            get { return LocalizedResources.SR_UserLicenseKey_BannerText_UserLicenseKey; }
        }

        public bool ShowApply
        {
            // Apply is shown because this panel changes the stored key through ApplyClicked.
            get { return true; }
        }

        public bool ReloadDataOnShow
        {
            get { return false; }
        }

        public bool ShowControl()
        {
            if (!Program.TestSqlSchema())
                return false;

            // Check database schema version - license key column requires v303
            try
            {
                // Below schema 303 the panel still opens and returns true, but with the box
                // disabled and a notice as its text. If the version can't be read, the panel is
                // refused instead.
                int currentSchema = DBDAL.ReadDBSchemaVersion(DB.EsDefaultConnectionString);
                if (currentSchema < 303)
                {
                    string message = "Database schema must be updated to version 303 or later before entering license keys.\n\n" +
                                   string.Format("Current database schema version: {0}\n", currentSchema) +
                                   "Required schema version: 303+\n\n" +
                                   "Please run the latest database migration script to update the schema.";

                    MessageBox.Show(this, message, "Schema Update Required", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    // Disable the license key field since schema doesn't support it
                    uxUserLicenseKey.Enabled = false;
                    uxUserLicenseKey.Text = "(Schema update required - see above message)";

                    return true; // Show the control but it's disabled
                }
            }
            catch (Exception ex)
            {
                string message = "Unable to verify database schema version.\n\n" + ex.Message;
                MessageBox.Show(this, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Load existing license key if one exists
            try
            {
                // Only a non-empty stored key is copied into _originalKey and the box; a read
                // failure leaves both empty.
                AdmLOAValidation admLOAValidation = new AdmLOAValidation();
                if (admLOAValidation.LoadTop())
                {
                    if (!string.IsNullOrEmpty(admLOAValidation.UserLicenseKey))
                    {
                        _originalKey = admLOAValidation.UserLicenseKey;
                        uxUserLicenseKey.Text = admLOAValidation.UserLicenseKey;
                    }
                }
            }
            catch
            {
                // If we can't read the database, just leave the text box empty
            }

            return true;
        }

        public bool ApplyClicked()
        {
            string message = "";

            // Trimming makes whitespace-only input count as empty.
            string trimmedKey = uxUserLicenseKey.Text.Trim();

            // If field is empty, offer to delete the key
            if (string.IsNullOrEmpty(trimmedKey))
            {
                // Clearing a field that was already empty changes nothing. Otherwise the user must
                // confirm, with No as the default. Yes blanks the stored key and returns true,
                // even when saving failed and an error was shown. No returns false, so the panel
                // stays.
                if (string.IsNullOrEmpty(_originalKey))
                    return true; // No change from empty state

                message = LocalizedResources.SR_UserLicenseKey_ApplyClicked_DeleteCurrentKey;
                if (MessageBox.Show(this, message, LocalizedResources.SR_UserLicenseKey_ApplyClicked_DeleteKey, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // Delete the key
                    try
                    {
                        var admLOAValidation = new AdmLOAValidation();
                        admLOAValidation.LoadTop();
                        admLOAValidation.UserLicenseKey = "";
                        admLOAValidation.Save();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this,
                            LocalizedResources.SR_UserLicenseKey_ApplyClicked_CouldNotDeleteLicense + Environment.NewLine + Environment.NewLine + ex.Message,
                            LocalizedResources.SR_Error,
                            MessageBoxButtons.OK);
                    }
                    return true;
                }
                return false;
            }

            // Validate the key.
            UserLicense userLicense = new UserLicense();

            // First validate the key
            if (!userLicense.ValidateKey(trimmedKey))
            {
                // Failed validation and failed installation show the same message and both keep
                // the panel open.
                message = LocalizedResources.SR_UserLicenseKey_ApplyClicked_CouldNotInstallLicense +
                          Environment.NewLine +
                          LocalizedResources.SR_UserLicenseKey_ApplyClicked_KeyMayBeInvalid;
                MessageBox.Show(this, message, LocalizedResources.SR_Error, MessageBoxButtons.OK);
                return false;
            }

            // Install the license
            if (!userLicense.InstallLicense(trimmedKey))
            {
                message = LocalizedResources.SR_UserLicenseKey_ApplyClicked_CouldNotInstallLicense +
                          Environment.NewLine +
                          LocalizedResources.SR_UserLicenseKey_ApplyClicked_KeyMayBeInvalid;
                MessageBox.Show(this, message, LocalizedResources.SR_Error, MessageBoxButtons.OK);
                return false;
            }

            // Check if user count has been reduced
            try
            {
                UserLicense license = new UserLicense();
                if (license.UserModel == UserModel.Concurrent)
                {
                    int licensedCount = license.NumberOfUsers;
                    int totalEnabled = User.TotalLicensableUserCount();

                    // Only concurrent licensing is checked. For example, 10 licensed and 12
                    // enabled pushes DeleteUsers with a limit of 10 and every loaded user, then
                    // returns false, so the restart notice is not shown yet.
                    if (totalEnabled > licensedCount)
                    {
                        // Delete enough users to honor license
                        // Push the Delete Users screen with all users
                        UserCollection allUsers = new UserCollection();
                        allUsers.LoadAll();
                        List<User> users = new List<User>();
                        foreach (User usr in allUsers)
                            users.Add(usr);
                        _mainForm.PushControl(new DeleteUsers(licensedCount, users));
                        // Don't return true - let the user make selections first
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during the user-count check shows the install message and returns
                // false.
                message = LocalizedResources.SR_UserLicenseKey_ApplyClicked_CouldNotInstallLicense;
                MessageBox.Show(this, message, LocalizedResources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Success - notify user to restart services
            message = LocalizedResources.SR_UserLicenseKey_ApplyClicked_KeyAcceptedRestart;
            // Reached only after validation, installation and the user-count check have all
            // passed.
            MessageBox.Show(
                this,
                message,
                LocalizedResources.SR_UserLicenseKey_ApplyClicked_KeyAccepted,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            return true;
        }

        public void CancelClicked()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Layout and text come from the resource file; the text box sits inside a panel with the
        /// window background colour.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserLicenseKey));
            this.label7 = new Label();
            this.uxSpacer = new Panel();
            this.label3 = new Label();
            this.uxUserLicenseKey = new TextBox();
            this.uxKeyTextBoxBackgroundFixPanel = new Panel();
            this.uxKeyTextBoxBackgroundFixPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // label7
            //
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            //
            // uxSpacer
            //
            resources.ApplyResources(this.uxSpacer, "uxSpacer");
            this.uxSpacer.Name = "uxSpacer";
            //
            // label3
            //
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            //
            // uxUserLicenseKey
            //
            resources.ApplyResources(this.uxUserLicenseKey, "uxUserLicenseKey");
            this.uxUserLicenseKey.Name = "uxUserLicenseKey";
            //
            // uxKeyTextBoxBackgroundFixPanel
            //
            resources.ApplyResources(this.uxKeyTextBoxBackgroundFixPanel, "uxKeyTextBoxBackgroundFixPanel");
            this.uxKeyTextBoxBackgroundFixPanel.BackColor = SystemColors.Window;
            this.uxKeyTextBoxBackgroundFixPanel.Controls.Add(this.uxUserLicenseKey);
            this.uxKeyTextBoxBackgroundFixPanel.Name = "uxKeyTextBoxBackgroundFixPanel";
            //
            // UserLicenseKey
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.uxSpacer);
            this.Controls.Add(this.uxKeyTextBoxBackgroundFixPanel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label7);
            this.Name = "UserLicenseKey";
            this.Scroll += new ScrollEventHandler(this.UserLicenseKey_Scroll);
            this.uxKeyTextBoxBackgroundFixPanel.ResumeLayout(false);
            this.uxKeyTextBoxBackgroundFixPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
