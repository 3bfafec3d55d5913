/*
 * Confirmation dialog that keeps OK disabled until all four precaution boxes are checked and a
 * code is typed. On OK the code is decrypted and accepted only if it equals the current UTC date
 * in invariant short form, closing with OK; any other or undecryptable code shows a warning and
 * keeps the dialog open.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.CatalogManager
{
    public partial class formRetroFolderFileBuildingWarning : Form
    {
        public formRetroFolderFileBuildingWarning()
        {
            InitializeComponent();
        }

        #region Form functions

        private void formRetroFolderFileBuildingWarning_Load(object sender, EventArgs e)
        {
            // CheckChanged is the only code that turns OK back on.
            uxOk.Enabled = false;
        }

        private void uxOk_Click(object sender, EventArgs e)
        {
            if (IsAuthCodeValid(uxAuthCode.Text)) {
                DialogResult = DialogResult.OK;
                Close();
            }
            else {
                // None keeps the dialog open so the user can correct the code.
                DialogResult = DialogResult.None;
                string msg = LocalizedResources.SR_formMakeSearchableWarning_uxOkClick_CodeNotValid;
                MessageBox.Show(this, msg, LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private bool IsAuthCodeValid(string extensionCode)
        {
            // Any exception from decryption, such as text that is not valid ciphertext, is treated
            // as an invalid code.
            try {
                string decryptedString =
                    RijndaelEnhanced.QuickDecrypt(extensionCode,
                                                  "{PASSPHRASE-PLACEHOLDER}",
                                                  "{SALT-PLACEHOLDER}");

                // Compare the date portion of the decoded string, we don't want the code to be
                // operational beyond the current UTC day
                string utcDate = DateTime.UtcNow.ToString("d", DateTimeFormatInfo.InvariantInfo);

                // The invariant d pattern gives two-digit month, two-digit day and four-digit year
                // separated by slashes, so the decrypted text must match in exactly that shape.
                if (String.Compare(decryptedString, utcDate, StringComparison.InvariantCulture) == 0) {
                    return true;
                }
                else {
                    return false;
                }
            }
            catch {
                // String could not be decrypted.
                return false;
            }
        }

        private void uxStopWebsite_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxStopServices_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxBackupSql_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxBackupDocs_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        private void uxAuthCode_TextChanged(object sender, EventArgs e)
        {
            CheckChanged();
        }

        #endregion Form functions

        #region Implementation functions

        private void CheckChanged()
        {
            // Every box and the code text feed this one rule, so unchecking any box or clearing
            // the code disables OK again; the code's value is judged only on click.
            uxOk.Enabled = (uxAuthCode.Text.Length > 0 &&
                            uxStopWebsite.Checked &&
                            uxStopServices.Checked &&
                            uxBackupSql.Checked &&
                            uxBackupDocs.Checked);
        }

        #endregion
    }
}
