/*
 * Handles the second-factor step of login for two kinds of sign-in: a password login coming from
 * the login page, and an SSO login whose MFA check is pending in session. MfaVerify.OnInit picks
 * the identity source: if an SSO-pending user name is in session and the user loads, it stores
 * that user's id and name as the authenticated user; otherwise it sets up the session from the
 * login page. On render, the presenter's constructor fills the hidden domain, user, remember-login
 * and redirect fields. On the Ajax post, Ajax_GetContent reloads the user from session and checks
 * either a recovery code or a TOTP code. Success sets session flags, clears the SSO-pending keys,
 * may issue a remember-login cookie, logs the user in and returns a redirect script. Failures
 * record a rejected login and throw.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Mfa;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Security;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Core = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    /// <summary>
    /// EventType chooses which code is checked. The identity, remember flag and redirect travel in
    /// hidden fields written at render and read back on post.
    /// </summary>
    public interface MfaVerifyView_I : IUserControlViewBase
    {
        string TotpCode { get; }
        string RecoveryCode { get; }
        string EventType { get; }
        string UserDomainName { get; set; }
        string UserName { get; set; }
        bool RememberLogin { get; set; }
        string RedirectUrl { get; set; }
    }

    public class MfaVerify : UserControlViewBase, MfaVerifyView_I
    {
        protected HtmlInputHidden hidden_eventType;
        protected HtmlInputHidden hidden_userDomainName;
        protected HtmlInputHidden hidden_userName;
        protected HtmlInputHidden hidden_rememberLogin;
        protected HtmlInputHidden hidden_redirectUrl;
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_totpCode;
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_recoveryCode;
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        protected override void OnInit(EventArgs e)
        {
            SkipVerifyLogin = true;

            // The SSO-pending user name in session takes priority over the login-page session. A
            // missing domain becomes "".
            if (Session[WebSessionKeys.WebSession_SsoMfaPending_UserName] != null)
            {
                // SSO login awaiting MFA: identify the pending user in the session
                var ssoPendingUsername = Session[WebSessionKeys.WebSession_SsoMfaPending_UserName] as string;
                var ssoPendingDomain = Session[WebSessionKeys.WebSession_SsoMfaPending_Domain] as string ?? "";

                var user = new User();
                if (user.LoadByOptionalDomainAndUsername(ssoPendingDomain, ssoPendingUsername))
                {
                    // These keys are added only when the pending user actually loads. Otherwise
                    // the session is left unchanged.
                    Session.Add(WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable, user.Id.Value);
                    Session.Add(WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string, user.DomainUserName);
                }
            }
            else
            {
                // Same session setup as the password-change control uses.
                GetChallengeAnswersHelper.InitializeUnauthenticatedSessionFromLoginPage(Request, Session);
            }
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new MfaVerifyPresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new MfaVerifyPresenter(new MfaVerify(), formData, true);
        }

        #region interface
        public string TotpCode { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_totpCode, "textbox_totpCode", false); } }
        public string RecoveryCode { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_recoveryCode, "textbox_recoveryCode", false); } }
        public string EventType { get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_eventType, "hidden_eventType"); } }

        public string UserDomainName { get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_userDomainName, "hidden_userDomainName"); } set { hidden_userDomainName.Value = value; } }
        public string UserName { get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_userName, "hidden_userName"); } set { hidden_userName.Value = value; } }

        public bool RememberLogin
        {
            get
            {
                var rememberLoginValue = ComponentHelper.GetInputHiddenValue(_formData, hidden_rememberLogin, "hidden_rememberLogin");
                // Only "true" or "True" count as set. The setter writes bool.ToString(), which
                // gives "True" or "False", so a round trip keeps the value.
                return rememberLoginValue == "true" || rememberLoginValue == "True";
            }
            set { hidden_rememberLogin.Value = value.ToString(); }
        }

        public string RedirectUrl { get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_redirectUrl, "hidden_redirectUrl"); } set { hidden_redirectUrl.Value = value; } }
        #endregion
    }

    static class MfaVerifyHelper
    {
        public static string GetStartMfaVerifyScript()
        {
            return "action_mfaVerify_Start();";
        }
    }

    public class MfaVerifyPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// True only when the constructor found an SSO-pending user name in session.
        /// </summary>
        bool _isSsoMfa;

        public MfaVerifyPresenter(MfaVerifyView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            if (!isAjax)
            {
                var parentUserControl = (UserControl)(object)_localView;

                // Check for pending SSO MFA first
                var ssoPendingUsername = parentUserControl.Session[WebSessionKeys.WebSession_SsoMfaPending_UserName] as string;
                var ssoPendingDomain = parentUserControl.Session[WebSessionKeys.WebSession_SsoMfaPending_Domain] as string;

                // On the SSO path, remember-login and redirect are not taken from the query
                // string. They are set to false and empty.
                if (!string.IsNullOrEmpty(ssoPendingUsername))
                {
                    _localView.UserDomainName = ssoPendingDomain ?? "";
                    _localView.UserName = ssoPendingUsername;
                    _localView.RememberLogin = false;
                    _localView.RedirectUrl = "";
                    _isSsoMfa = true;
                }
                else
                {
                    Guid userId;
                    string domain, username;
                    var user = GetChallengeAnswersHelper.GetUserForUnauthenticatedSessionFromLoginPage(
                        parentUserControl.Request, parentUserControl.Session, out userId, out domain, out username);

                    _localView.UserDomainName = domain;
                    // Uses the returned user's UserName, not the out username, so a null user at
                    // this point throws.
                    _localView.UserName = user.UserName;
                    var rememberLoginParam = parentUserControl.Request.QueryString["rememberLoginCheck"];
                    // Also accepts "on", which a checkbox sends. For example, "on" gives true,
                    // which the setter stores as "True".
                    _localView.RememberLogin = rememberLoginParam == "true" || rememberLoginParam == "True" || rememberLoginParam == "on";
                    var redirectUrlParam = parentUserControl.Request.QueryString["textRedirectUrl"];
                    _localView.RedirectUrl = redirectUrlParam ?? "";
                }
            }
        }

        protected override bool VerifyLogin() { return true; }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Any value other than "recoveryCode", including empty, falls through to the TOTP
            // branch below.
            string eventType = _localView.EventType;

            var user = new User();
            // The user is reloaded from session, not from the posted hidden fields, using the same
            // priority as OnInit.
            if (!LoadPendingUserFromSession(user))
            {
                throw new Exception("User not found.");
            }

            if (!user.IsMfaEnabled)
            {
                throw new Exception("MFA is not enabled for this user.");
            }

            bool success = false;

            if (eventType == "recoveryCode")
            {
                string recoveryCodeInput = _localView.RecoveryCode;
                if (string.IsNullOrEmpty(recoveryCodeInput))
                {
                    throw new Exception("Please enter a recovery code.");
                }

                // Verify recovery code
                var hashedCodes = user.GetHashedRecoveryCodes();
                // Returns the index of the matching hash. Only whether it is non-negative matters
                // here.
                int matchedIndex = RecoveryCodeService.VerifyRecoveryCode(recoveryCodeInput, hashedCodes);
                if (matchedIndex >= 0)
                {
                    // Using a recovery code disables MFA for the account.
                    user.DisableMfa();
                    // Saves the disabled MFA state before any session flags are set.
                    user.Save();

                    // If MFA is required, require setup again on next login
                    var loginSettings = new LoginLogoutSettings();
                    if (loginSettings.MfaRequired)
                    {
                        HttpContext.Current.Session[Base.WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                    }

                    success = true;
                }
                else
                {
                    // The reason code differs between the two branches ("MfaRecv" here, "MfaFail"
                    // for TOTP), so rejected-login records show which check failed.
                    Authentication.RecordRejectedLogin(HttpContext.Current, null, user.DomainUserName, "MfaRecv", user, "Login", true);
                    throw new Exception("Invalid recovery code.");
                }
            }
            else // Default to TOTP code
            {
                string totpCode = _localView.TotpCode;
                if (string.IsNullOrEmpty(totpCode))
                {
                    throw new Exception("Please enter your authentication code.");
                }

                var encryptedSecret = user.MfaSecret;
                // The stored secret is decrypted on each verification and passed straight to the
                // TOTP check.
                var secret = MfaEncryption.Decrypt(encryptedSecret);
                if (TotpService.VerifyCode(secret, totpCode))
                {
                    success = true;
                }
                else
                {
                    Authentication.RecordRejectedLogin(HttpContext.Current, null, user.DomainUserName, "MfaFail", user, "Login", true);
                    throw new Exception("Invalid authentication code. Please try again.");
                }
            }

            if (success)
            {
                var httpContext = HttpContext.Current;
                
                // Apply deferred remember login cookie
                if (_localView.RememberLogin)
                {
                    var loginSettings = new LoginLogoutSettings();
                    if (loginSettings.AllowRemeberUserNameAndPassword)
                    {
                        Authentication.CreateNewRememberLoginRecordAndCookieForUser(httpContext, user.Id.Value, null);
                        httpContext.Session[WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
                    }
                }

                // Marks the password step as verified in session before LoginUser is called.
                httpContext.Session[WebSessionKeys.WebSession_PasswordVerified_bool] = true;

                // Clear SSO pending MFA session flags
                httpContext.Session.Remove(WebSessionKeys.WebSession_SsoMfaPending_UserName);
                httpContext.Session.Remove(WebSessionKeys.WebSession_SsoMfaPending_Domain);

                // For SSO path: issue remember-me cookie after MFA is verified
                if (_isSsoMfa)
                {
                    var loginSettings = new LoginLogoutSettings();
                    if (loginSettings.AllowRemeberUserNameAndPassword)
                    {
                        Authentication.CreateNewRememberLoginRecordAndCookieForUser(httpContext, user.Id.Value, null);
                    }
                }

                // Finish login flow
                Authentication.LoginUser(user, isMobile: false, redirect: false, redirectUrl: _localView.RedirectUrl);
                Authentication.CheckAndSetLanguageCookie(httpContext, user);

                string redirectUrl = Authentication.GetLoginRedirectUrl(user, isMobile: false, redirectUrl: _localView.RedirectUrl, context: httpContext);
                
                    return Core.Ajax_GetHideActionBoxScript() + Core.Ajax_GetRedirectScript(redirectUrl, false);
            }

            throw new Exception("Verification failed.");
        }

        /// <summary>
        /// Uses the same priority as OnInit. If an SSO-pending name exists, it loads that user;
        /// otherwise it uses the login-page session. It returns false when that session has no user
        /// or the user has an empty name, and otherwise returns whatever the load by domain and
        /// name returns.
        /// </summary>
        private static bool LoadPendingUserFromSession(User user)
        {
            var context = HttpContext.Current;
            var ssoPendingUsername = context.Session[WebSessionKeys.WebSession_SsoMfaPending_UserName] as string;
            if (!string.IsNullOrEmpty(ssoPendingUsername))
            {
                var ssoPendingDomain = context.Session[WebSessionKeys.WebSession_SsoMfaPending_Domain] as string ?? "";
                return user.LoadByOptionalDomainAndUsername(ssoPendingDomain, ssoPendingUsername);
            }

            Guid userId;
            string domain, username;
            var sessionUser = GetChallengeAnswersHelper.GetUserForUnauthenticatedSessionFromLoginPage(
                context.Request, context.Session, out userId, out domain, out username);
            if (sessionUser == null || string.IsNullOrEmpty(sessionUser.UserName))
            {
                return false;
            }
            return user.LoadByOptionalDomainAndUsername(domain, sessionUser.UserName);
        }

        private MfaVerifyView_I _localView { get; set; }
    }
}
