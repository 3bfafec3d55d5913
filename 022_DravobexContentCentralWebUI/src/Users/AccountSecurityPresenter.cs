/*
 * Drives the MFA actions on the account security page. A full page load shows the enabled state
 * and, when the session flag asks for setup and MFA is off, the setup-required notice.
 * Ajax_GetContent picks a handler by event type, and each handler returns client script. Enabling
 * takes two steps: generateSecret keeps a temporary secret in session and shows its QR code, then
 * verifyAndEnable checks a code against it, saves the encrypted secret and hashed recovery codes,
 * and clears the session keys. Regenerating codes and disabling both need a prior verifyIdentity,
 * which sets a session flag. Bad input is reported by throwing exceptions with user-facing text.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects.Mfa;
using Dravobex.NetExt;
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using EntitySpaces.Interfaces;
using System.Web.UI.HtmlControls;
using System.Net.Http;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Users
{
    public class AccountSecurityPresenter : LocalMaterialDesignPresenter
    {
        public AccountSecurityPresenter(AccountSecurityView_I view,
            NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                // Ajax requests come with a new page instance from Ajax_GetPresenter, so initial
                // state is written only on a full render.
                if (!isAjax)
                {
                    SetupPage();
                }
            }
            catch (Exception ex)
            {
                // Setup errors are logged and shown through the view rather than escaping the
                // constructor and breaking the page load.
                _localView.LogAndShowException(ex);
            }
        }

        private void SetupPage()
        {
            _localView.MfaStatusEnabled = _currentUser.IsMfaEnabled;

            var session = System.Web.HttpContext.Current.Session;
            // The null check must come before the cast, because the key may be missing from
            // session and unboxing null to bool throws.
            if (session[Base.WebSessionKeys.WebSession_MfaSetupRequired_bool] != null &&
                (bool)session[Base.WebSessionKeys.WebSession_MfaSetupRequired_bool] &&
                !_currentUser.IsMfaEnabled)
            {
                _localView.SetupRequiredVisible = true;
            }
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // The event type is taken from the posted collection first. The hidden eventType field
            // is used only when that is empty.
            string eventType = BusinessObjects.Web.KeyValueUtility.GetEventTypeFromCollection(_formData);
            if (string.IsNullOrEmpty(eventType))
            {
                // Fall back to the hidden event type field.
                eventType = _localView.EventType;
            }

            switch (eventType)
            {
                case "generateSecret":
                    return HandleGenerateSecret();

                case "verifyAndEnable":
                    return HandleVerifyAndEnable();

                case "regenerateCodes":
                    return HandleRegenerateCodes();

                case "verifyIdentity":
                    return HandleVerifyIdentity();

                case "disableMfa":
                    return HandleDisableMfa();

                // An unknown or empty event type returns a page reload script, so SetupPage
                // renders the current state again.
                default:
                    return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageScript();
            }
        }

        private string HandleGenerateSecret()
        {
            // The identifier passed to TotpService.GenerateSecret falls back to the user name when
            // the user has no email.
            string email = _currentUser.Email;
            if (string.IsNullOrEmpty(email))
            {
                email = _currentUser.UserName;
            }

            var (secret, totpUri) = TotpService.GenerateSecret(email);

            // HandleVerifyAndEnable checks this session copy first. The hidden-field copy written
            // by the script below is used only if the session entry is gone.
            System.Web.HttpContext.Current.Session["MfaSetup_TempSecret"] = secret;

            string qrCodeDataUri = QrCodeHelper.GenerateQrCodeDataUri(totpUri);

            var sb = new StringBuilder();
            // The script shows the setup section, fills the QR image, the manual key and the
            // hidden secret field, and hides the enable panel.
            sb.AppendFormat("<script type='text/javascript'>");
            sb.AppendFormat("document.getElementById('div_setupSection').style.display='';");
            sb.AppendFormat("document.getElementById('img_qrCode').src='{0}';", qrCodeDataUri);
            sb.AppendFormat("document.getElementById('literal_manualKey').innerText='{0}';", secret);
            sb.AppendFormat("document.getElementById('hidden_setupSecret').value='{0}';", secret);
            sb.AppendFormat("document.getElementById('div_enableMfa').style.display='none';");
            sb.AppendFormat("</script>");

            return sb.ToString();
        }

        private string HandleVerifyAndEnable()
        {
            string code = _localView.VerifyCode;
            // Only presence and length are checked here. For example, "12345" is rejected, while
            // "abcdef" passes on to TotpService.VerifyCode.
            if (string.IsNullOrEmpty(code) || code.Length != 6)
            {
                throw new Exception("Please enter a valid 6-digit code.");
            }

            // Prefer the session-stored secret over the hidden field.
            string secret = System.Web.HttpContext.Current.Session["MfaSetup_TempSecret"] as string;
            if (string.IsNullOrEmpty(secret))
            {
                secret = _localView.SetupSecret;
            }
            if (string.IsNullOrEmpty(secret))
            {
                throw new Exception("Setup session expired. Please start the setup process again.");
            }

            // The code is verified before anything is saved. A wrong code leaves the user
            // unchanged and the temporary secret in session, so the user can retry.
            if (!TotpService.VerifyCode(secret, code))
            {
                throw new Exception("Invalid code. Please check your authenticator app and try again.");
            }

            // The secret is stored encrypted. HandleVerifyIdentity later reverses this with
            // MfaEncryption.Decrypt to check codes.
            string encryptedSecret = MfaEncryption.Encrypt(secret);

            // Generate recovery codes
            string[] recoveryCodes = RecoveryCodeService.GenerateRecoveryCodes();
            // Only the hashes are saved on the user. The plain codes exist only in this response,
            // so the user sees them once.
            string[] hashedCodes = RecoveryCodeService.HashRecoveryCodes(recoveryCodes);

            // Enable MFA on user
            _currentUser.EnableMfa(encryptedSecret, hashedCodes);
            _currentUser.Save();

            // Clean up session
            System.Web.HttpContext.Current.Session.Remove("MfaSetup_TempSecret");
            // Removing the temporary secret and the setup-required flag stops SetupPage from
            // showing the setup notice on later loads.
            System.Web.HttpContext.Current.Session.Remove(Base.WebSessionKeys.WebSession_MfaSetupRequired_bool);

            // Build recovery codes display
            string codesHtml = BuildRecoveryCodesHtml(recoveryCodes);

            var sb = new StringBuilder();
            sb.AppendFormat("<script type='text/javascript'>");
            sb.AppendFormat("document.getElementById('div_setupSection').style.display='none';");
            sb.AppendFormat("document.getElementById('div_recoveryCodes').style.display='';");
            // The markup goes inside a single-quoted JavaScript string, so any apostrophe is
            // escaped to keep it from ending the string early.
            sb.AppendFormat("document.getElementById('literal_recoveryCodes').innerHTML='{0}';",
                codesHtml.Replace("'", "\\'"));
            sb.AppendFormat("var statusEl = document.querySelector('.__accountSecurity_status');");
            // This repeats the MfaStatusEnabled(true) setter on the client, so the page matches
            // the enabled state without a reload.
            sb.AppendFormat("if(statusEl) statusEl.innerHTML=\"<span class='__mfa_badge __mfa_badge_enabled'><span class='__mfa_badge_dot'></span>Enabled</span>\";");
            sb.AppendFormat("document.getElementById('div_enableMfa').style.display='none';");
            sb.AppendFormat("document.getElementById('div_mfaEnabled').style.display='';");
            sb.AppendFormat("var reqEl=document.getElementById('div_setupRequired');if(reqEl)reqEl.style.display='none';");
            sb.AppendFormat("var shieldEl=document.getElementById('div_shieldIcon');if(shieldEl)shieldEl.className='__mfa_shield __mfa_shield_on';");
            sb.AppendFormat("</script>");

            // The message-box script is placed before the DOM-update script in the returned
            // string.
            return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScript(
                Properties.Resources.md_MessageBox_Title_Success,
                "Multi-factor authentication has been enabled. Save your recovery codes now.") +
                sb.ToString();
        }

        private string HandleRegenerateCodes()
        {
            if (!_currentUser.IsMfaEnabled)
            {
                throw new Exception("MFA is not enabled.");
            }

            // Verify identity first
            object identityVerified = System.Web.HttpContext.Current.Session["MfaIdentityVerified"];
            // This reads the flag set by HandleVerifyIdentity, checking for null before unboxing
            // because the key may never have been set.
            if (identityVerified == null || !(bool)identityVerified)
            {
                throw new Exception("Please verify your identity first.");
            }

            string[] recoveryCodes = RecoveryCodeService.GenerateRecoveryCodes();
            string[] hashedCodes = RecoveryCodeService.HashRecoveryCodes(recoveryCodes);
            // The new hashes are stored and saved, and only the plain codes generated here are
            // shown back to the user.
            _currentUser.SetHashedRecoveryCodes(hashedCodes);
            _currentUser.Save();

            string codesHtml = BuildRecoveryCodesHtml(recoveryCodes);

            var sb = new StringBuilder();
            sb.AppendFormat("<script type='text/javascript'>");
            sb.AppendFormat("document.getElementById('div_recoveryCodes').style.display='';");
            sb.AppendFormat("document.getElementById('literal_recoveryCodes').innerHTML='{0}';",
                codesHtml.Replace("'", "\\'"));
            sb.AppendFormat("</script>");

            return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScript(
                Properties.Resources.md_MessageBox_Title_Success,
                "New recovery codes have been generated. Save them now.") +
                sb.ToString();
        }

        private string HandleVerifyIdentity()
        {
            // The code comes from the hidden verify field first, then from the disable textbox
            // when that is empty.
            string code = _localView.VerifyIdentityCode;
            if (string.IsNullOrEmpty(code))
            {
                // Also check the DisableTotp field
                code = _localView.DisableTotp;
            }

            if (string.IsNullOrEmpty(code) || code.Length != 6)
            {
                throw new Exception("Please enter a valid 6-digit code.");
            }

            // The length check runs before this one, so a malformed code gets the 6-digit message
            // even when MFA is off.
            if (!_currentUser.IsMfaEnabled)
            {
                throw new Exception("MFA is not enabled.");
            }

            // The stored MfaSecret holds the value encrypted in HandleVerifyAndEnable, so it is
            // decrypted before it is compared.
            string secret = MfaEncryption.Decrypt(_currentUser.MfaSecret);
            if (!TotpService.VerifyCode(secret, code))
            {
                throw new Exception("Invalid code. Please check your authenticator app and try again.");
            }

            // HandleRegenerateCodes and HandleDisableMfa both read this flag, and only
            // HandleDisableMfa removes it.
            System.Web.HttpContext.Current.Session["MfaIdentityVerified"] = true;

            var sb = new StringBuilder();
            sb.AppendFormat("<script type='text/javascript'>");
            // Control passes to the page's accountSecurity_onIdentityVerified function, which
            // decides the next client step.
            sb.AppendFormat("accountSecurity_onIdentityVerified();");
            sb.AppendFormat("</script>");

            return sb.ToString();
        }

        private string HandleDisableMfa()
        {
            if (!_currentUser.IsMfaEnabled)
            {
                throw new Exception("MFA is not already enabled.");
            }

            // Verify identity first
            object identityVerified = System.Web.HttpContext.Current.Session["MfaIdentityVerified"];
            if (identityVerified == null || !(bool)identityVerified)
            {
                throw new Exception("Please verify your identity first.");
            }

            // The flag is removed before disabling, so any later disable or regeneration needs a
            // fresh identity check.
            System.Web.HttpContext.Current.Session.Remove("MfaIdentityVerified");

            _currentUser.DisableMfa();
            _currentUser.Save();

            // The reload after the message lets SetupPage render the disabled state from the saved
            // user.
            return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScript(
                Properties.Resources.md_MessageBox_Title_Success,
                "Multi-factor authentication has been disabled.") +
                ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageScript();
        }

        private static string BuildRecoveryCodesHtml(string[] codes)
        {
            var sb = new StringBuilder();
            foreach (string code in codes)
            {
                // Each code is HTML-encoded and wrapped in its own div. For example, ["A1","B2"]
                // becomes "<div>A1</div><div>B2</div>".
                sb.AppendFormat("<div>{0}</div>",
                    System.Web.HttpUtility.HtmlEncode(code));
            }
            return sb.ToString();
        }

        private AccountSecurityView_I _localView { get; set; }
    }
}
