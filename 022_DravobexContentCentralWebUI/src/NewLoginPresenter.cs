/*
 * Drives the login page. For normal requests the constructor runs the whole page flow.
 * AttemptLoginAndReturnIfSuccessful performs the actual sign-in, both for a form POST and for the
 * Ajax path through Ajax_GetContent. License state is read into fields once at construction and
 * reused by DoAnyWarningsOrErrorsExistThatPreventLogin, which both gates login and fills the
 * evaluation banner. The registration gate is checked in the constructor and again at
 * authentication. Domain choices come from GetActiveDirectoryDomains, reach the domain combo
 * through GetOnDemandComboBoxDataSource, and are resolved back to a domain name at login.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Sustainsys.Saml2.WebSso;

namespace Dravobex.ContentCentral.WebUI
{
    public class NewLoginPresenter : MaterialDesignPresenter
    {
        #region fields
        /// <summary>
        /// These are set in the constructor before any later step uses them; later methods also
        /// read _userLicense directly for edition, expiry and days left.
        /// </summary>
        LegacyLicenseStatus _licenseStatus;
        int _numLicensedUsers;
        private UserLicense _userLicense;
        private NewLoginView_I _localView { get; set; }
        private String _ipAddress { get; set; }
        /// <summary>
        /// One settings instance is shared by the page chrome, remember-me and MFA checks; a few
        /// methods also create their own LoginLogoutSettings locally.
        /// </summary>
        private LoginLogoutSettings LoginLogoutSettings =
            new LoginLogoutSettings();
        #endregion fields


        #region base - overrides and requirements

        /// <summary>
        /// Everything below runs inside one try. Any exception, including the missing-username and
        /// missing-password exceptions thrown by a POST login attempt, goes to LogAndShowException
        /// instead of leaving the constructor.
        /// </summary>
        public NewLoginPresenter(NewLoginView_I view, string ipAddress, string userAgent, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            _localView._formData = formData;
            _ipAddress = ipAddress;
            try
            {
                Dravobex.ContentCentral.WebUI.AppCode.SqlTester.TestSQL();
                _userLicense = new UserLicense();
                _licenseStatus = _userLicense.LicenseStatus;
                _numLicensedUsers = _userLicense.NumberOfUsers;
                // Ajax requests skip all page chrome; they only need the gate check here and,
                // later, Ajax_GetContent.
                if (!isAjax)
                {
                    this.PopulateLoginPageChrome();
                }

                // Registration flow: route to the register page or block the login,
                // depending on the license gate.
                var loginGateAction = LoginLicenseGate.Evaluate();
                // Redirect is called with endResponse true; the return keeps the rest of the setup
                // from running if control comes back.
                if (loginGateAction == LoginLicenseAction.RedirectToRegister)
                {
                    HttpContext.Current.Response.Redirect("~/Register.aspx", true);
                    return;
                }
                // When login is blocked, a normal request gets a startup script that shows the
                // error, while an Ajax request gets nothing from here;
                // AttemptLoginAndReturnIfSuccessful repeats the gate and returns that script
                // itself.
                if (loginGateAction == LoginLicenseAction.BlockLogin)
                {
                    if (!isAjax)
                    {
                        _localView.RegisterStartupScript(
                            LoginLicenseGate.GetLoginBlockedScript(
                                Dravobex.ContentCentral.WebUI.Properties.Resources.md_MessageBox_Title_Error));
                    }
                    return;
                }

                if (!isAjax)
                {
                    // Initialized here for page loads; the login method initializes it again only
                    // when IsInitialized is false, which covers requests that skipped this branch.
                    GlobalSession.Init();

                    SetMaxLengthForRelevantProperties();

                    // The forgotten-password link needs both settings on; if either is off, the
                    // view's flag is left unchanged.
                    if (LoginLogoutSettings.AllowForgottenPasswordHandler && LoginLogoutSettings.UseQuestionAnswerChallenge)
                    {
                        _localView.ForgotYourPasswordEnabled = true;
                    }

                    string message;
                    bool isWarning = false;
                    // A warning is shown and setup continues. An error is shown and setup stops,
                    // so neither a remember-me login nor a POST attempt happens.
                    if (DoAnyWarningsOrErrorsExistThatPreventLogin(out message, out isWarning))
                    {
                        if (isWarning)
                        {
                            _localView.ShowMessage(ContentCentral.WebUI.Properties.Resources.md_MessageBox_Title_Warning, message, "");
                        }
                        else
                        {
                            _localView.ShowMessage(ContentCentral.WebUI.Properties.Resources.md_MessageBox_Title_Error, message, "");
                            return;
                        }
                    }

                    // May log the user in from a remember-me cookie; when that happens, nothing
                    // more is set up.
                    if (this.InitializeAndReturnIfRedirected())
                    {
                        return;
                    }

                    // A POST is a submit of the login form. On success, LoginUser handles the
                    // redirect because performRedirect is true. On a false return, the returned
                    // script, for example the license, change-password or MFA start script, is
                    // registered to run on the page. Bad credentials throw instead and land in the
                    // catch.
                    if (HttpContext.Current.Request.HttpMethod == "POST")
                    {
                        string loginError;
                        if (!this.AttemptLoginAndReturnIfSuccessful(null, true, out _, out loginError))
                        {
                            _localView.RegisterStartupScript(loginError);
                        }
                    }
                    else
                    {
                        // GET only: offers the configured static link when its URL is set. Offers
                        // single sign-on when the SAML2 configuration section exists with at least
                        // one identity provider; a missing section makes the null-conditional
                        // comparison false.
                        LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();
                        if (!string.IsNullOrEmpty(loginLogoutSettings.LoginPageStaticLink1Url))
                        {
                            _localView.SetStaticLink1(loginLogoutSettings.LoginPageStaticLink1Url, loginLogoutSettings.LoginPageStaticLink1InnerHtml);
                        }
                        if (Sustainsys.Saml2.Configuration.SustainsysSaml2Section.Current?.IdentityProviders.Count > 0)
                        {
                            _localView.LoginUsingSingleSignOnOptionIsAvailable = true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }

        private void SetMaxLengthForRelevantProperties()
        {
            _localView.Username_MaxLength = 50;
            _localView.Password_MaxLength = 128;
        }

        /// <summary>
        /// Returns true when the license status stops login, with message holding HTML built from
        /// resource texts joined by &lt;br /&gt;. A Licensed status returns false with an empty
        /// message.
        /// </summary>
        private bool DoAnyWarningsOrErrorsExistThatPreventLogin(out string message, out bool isWarning)
        {
            bool rtVal = true;
            isWarning = false;
            message = "";
            switch (_licenseStatus)
            {
                case LegacyLicenseStatus.EvalExpired:
                    message = ContentCentral.WebUI.Properties.Resources.exception_Login_EvalExpiredRequestExtension + "<br />" +
                        string.Format(ContentCentral.WebUI.Properties.Resources.exception_Login_EvalExpiredRequestExtension2,
                            "<a class=\"license\" href=\"http://www.vendor.example/products/content-central/extend-evaluation/\" target=\"vendorWeb\">",
                            "</a>");


                    break;
                case LegacyLicenseStatus.Invalid:
                    message = ContentCentral.WebUI.Properties.Resources.exception_Login_UnknownLicenseError + "<br />" +
                        ContentCentral.WebUI.Properties.Resources.exception_Login_ContactAdmin;
                    break;
                case LegacyLicenseStatus.Expired:
                    // For example, an expired license yields the expiry text with ExpirationDate
                    // in short date form, then a line asking to contact the administrator.
                    message = string.Format(
                        ContentCentral.WebUI.Properties.Resources.exception_Login_LicenseExpired,
                        _userLicense.ExpirationDate.Value.ToShortDateString()) + "<br />" +
                        ContentCentral.WebUI.Properties.Resources.exception_Login_ContactAdmin;
                    break;
                case LegacyLicenseStatus.EvalInvalid:
                    message = ContentCentral.WebUI.Properties.Resources.exception_Login_UnknownLicenseError + "<br />" +
                        ContentCentral.WebUI.Properties.Resources.exception_Login_ContactAdmin;
                    break;
                case LegacyLicenseStatus.Licensed:
                    rtVal = false;
                    break;
                case LegacyLicenseStatus.Eval:
                default:
                    // The default label also catches statuses not named above, so the live status
                    // on _userLicense is checked again before the evaluation banner is built.
                    if (_userLicense.LicenseStatus == LegacyLicenseStatus.Eval)
                    {
                        rtVal = false;
                        string evMessage = string.Format(ContentCentral.WebUI.Properties.Resources.exception_Login_EvalDaysLeft + "<br />", _userLicense.DaysLeft);
                        // A request-extension link is appended when three or fewer days remain:
                        // DaysLeft 3 adds it, 4 does not.
                        if (_userLicense.DaysLeft <= 3)
                        {
                            evMessage += string.Format(ContentCentral.WebUI.Properties.Resources.exception_Login_RequestExtension,
                            "<a class=\"license\" href=\"http://www.vendor.example/products/content-central/extend-evaluation/\" target=\"vendorWeb\">",
                            "</a>");
                        }
                        // The banner is a page element, so Ajax calls skip setting it; the return
                        // value is the same either way.
                        if (!base._isAjax)
                        {
                            _localView.EvaluationMessageVisible = true;
                            _localView.EvaluationMessageHtml = evMessage;
                        }
                    }
                    break;
            }
            return rtVal;
        }

        /// <summary>
        /// Fills the page controls from the license, the settings and the request cookies; it is
        /// called from the constructor and again from InitializeAndReturnIfRedirected.
        /// </summary>
        private void PopulateLoginPageChrome()
        {
            HttpContext currentContext = HttpContext.Current;
            HttpRequest request = currentContext.Request;

            ActiveDirectoryDomainCollection activeDirectoryDomains = GetActiveDirectoryDomains();

            // The domain list shows only when at least one domain loaded; for the Enterprise
            // edition GetActiveDirectoryDomains returns an empty collection, so the list stays
            // hidden.
            _localView.DomainVisible = activeDirectoryDomains.Count >= 1;
            if (activeDirectoryDomains.Count >= 1)
            {
                // populate domains
                _localView.SetDomainListDataSource(
                    GetOnDemandComboBoxDataSource(
                        _localView.GetIdForDomainList()));
            }
            // The remembered domain is restored only outside the Enterprise edition, the same
            // condition under which domains are loaded at all.
            if (_userLicense.Edition != ContentCentralEdition.Enterprise)
            {
                // check for remembered domain 
                string spSelectedDomain = "";
                HttpCookie rememDom = request.Cookies["LoginDomain"];
                if (rememDom != null)
                {
                    try
                    {
                        spSelectedDomain = rememDom.Value;
                    }
                    catch { }

                    _localView.SetSelectedDomain(new OnDemandComboBoxValue(
                        spSelectedDomain, false));
                }
            }

            // check for remembered username 
            if (LoginLogoutSettings.RememberUserName)
            {
                // With remembering on, a stored username cookie pre-fills the username field.
                HttpCookie rememUn = request.Cookies["LoginUserName"];
                if (rememUn != null)
                {
                    _localView.Username = rememUn.Value;
                }
            }
            else
            {
                // With remembering off, a cookie with the same name, dated one day in the past, is
                // sent so the browser deletes any username stored earlier.
                HttpCookie username_cookie = new HttpCookie("LoginUserName");
                username_cookie.HttpOnly = true;
                username_cookie.SetSameSiteLax();
                username_cookie.Expires = DateTime.Now.AddDays(-1d);
                currentContext.Response.Cookies.Add(username_cookie);
            }

            // This only controls whether the remember-login choice is offered; the choice itself
            // is acted on in AttemptLoginAndReturnIfSuccessful.
            _localView.AllowRememberingLogin = LoginLogoutSettings.AllowRemeberUserNameAndPassword;
            _localView.CCversion =
                "v" + ContentCentral.BusinessObjects.TheSystem.GetVersion(3).ToString();
            _localView.Copyright = TheSystem.CopyrightHtml;
        }

        /// <summary>
        /// Returns true when the remember-me processing reports that it logged the user in; the
        /// hidden redirect URL is passed so that login can send the user on.
        /// </summary>
        private bool InitializeAndReturnIfRedirected()
        {
            this.PopulateLoginPageChrome();
            string redirectUrl = _localView.HiddenTextRedirectUrl;
            if (Security.Authentication.ProcessRememberMeLoginAndReturnIfLoginWasPerformed(HttpContext.Current, LoginLogoutSettings, null, true, redirectUrl, true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds name/value rows from each domain's FQDN and ID string. If any local active user
        /// exists, a None row valued with the empty GUID is inserted at the top. At login that
        /// value leaves the domain name empty, so Authenticate receives an empty domain.
        /// </summary>
        private DataTable FillDomainCombo()
        {
            DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
            ActiveDirectoryDomainCollection activeDirectoryDomains = this.GetActiveDirectoryDomains();
            foreach (ActiveDirectoryDomain activeDirectoryDomain in activeDirectoryDomains)
            {
                dt.Rows.Add(new object[]{
                    activeDirectoryDomain.Fqdn,
                    activeDirectoryDomain.Id.Value.ToString()
                });
            }
            int localUserCount = User.TotalLocalActiveUserCount();
            if (localUserCount > 0)
            {
                DataRow row = dt.NewRow();
                row[0] = ContentCentral.WebUI.Properties.Resources.login_None;
                row[1] = Guid.Empty.ToString();
                dt.Rows.InsertAt(row, 0);
            }
            return dt;
        }

        private BusinessObjects.ActiveDirectoryDomainCollection GetActiveDirectoryDomains()
        {
            BusinessObjects.ActiveDirectoryDomainCollection activeDirectoryDomains =
                            new ActiveDirectoryDomainCollection();
            // The Enterprise edition gets an empty collection; other editions load the enabled
            // domains that have active users.
            if (_userLicense.Edition != ContentCentralEdition.Enterprise)
            {
                activeDirectoryDomains.LoadEnabledWithActiveUsers();
            }
            return activeDirectoryDomains;
        }

        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            // The odcb_domain label falls through to default, so any ID returns the domain table.
            switch (id)
            {
                case "odcb_domain":
                    default:
                    return new OnDemandComboBox2dDataTableDataSource(FillDomainCombo());
            }
        }

        /// <summary>
        /// Called by the form POST in the constructor with performRedirect true and by
        /// Ajax_GetContent with false. Returns true with userOut set once the user is logged in.
        /// Returns false with a script in errorScriptOutput when the caller should run that script
        /// instead; after a register redirect the script is null. Throws with a resource message
        /// for missing fields, bad credentials or a refused user switch.
        /// </summary>
        public bool AttemptLoginAndReturnIfSuccessful(string targetTypeOptional, bool performRedirect, out User userOut, out string errorScriptOutput)
        {
            // Registration flow: block at the point of authentication,
            // even if the login form is still reachable.
            var loginGateAction = LoginLicenseGate.Evaluate();
            // Checked again at authentication time, so an Ajax login, which got no script from the
            // constructor's gate, still receives the blocked-login script here.
            if (loginGateAction == LoginLicenseAction.RedirectToRegister)
            {
                userOut = null;
                errorScriptOutput = null;
                HttpContext.Current.Response.Redirect("~/Register.aspx", true);
                return false;
            }
            if (loginGateAction == LoginLicenseAction.BlockLogin)
            {
                userOut = null;
                errorScriptOutput = LoginLicenseGate.GetLoginBlockedScript(
                    Dravobex.ContentCentral.WebUI.Properties.Resources.md_MessageBox_Title_Error);
                return false;
            }

            // Ajax requests skip the constructor's Init, so it runs here on first use.
            if (!GlobalSession.IsInitialized)
            {
                GlobalSession.Init();
            }

            // A blank or whitespace-only username or password throws rather than returning a
            // script.
            if (string.IsNullOrWhiteSpace(_localView.Username))
            {
                throw new Exception(ContentCentral.WebUI.Properties.Resources.LoginError_NoUsername);
            }

            if (string.IsNullOrWhiteSpace(_localView.Password_ClearText))
            {
                throw new Exception(ContentCentral.WebUI.Properties.Resources.LoginError_NoPassword);
            }

            //check license again
            string message;
            bool isWarning = false;
            // The license is checked again at submit time. An error returns its message box
            // script. A warning only fills errorScriptOutput and login continues; that value is
            // set to null on success.
            if (DoAnyWarningsOrErrorsExistThatPreventLogin(out message, out isWarning))
            {
                userOut = null;
                if (isWarning)
                {
                    errorScriptOutput = Core.Ajax_GetShowInfoMessageBoxScript(ContentCentral.WebUI.Properties.Resources.md_MessageBox_Title_Warning, message, "");
                }
                else
                {
                    errorScriptOutput = Core.Ajax_GetShowInfoMessageBoxScript(ContentCentral.WebUI.Properties.Resources.md_MessageBox_Title_Error, message, "");
                    return false;
                }
            }
            HttpContext currentContext = HttpContext.Current;
            HttpRequest request = currentContext.Request;
            string username = _localView.Username;
            string domainName = _localView.SelectedDomain;
            string selectedDomainName = string.Empty;
            // A domain value that is empty, equal to the empty GUID from the None row, or not a
            // GUID leaves selectedDomainName empty; a valid GUID is turned into that domain's
            // name.
            if (!string.IsNullOrEmpty(domainName) && domainName != Guid.Empty.ToString() && Guid.TryParse(domainName, out Guid selectedDomain))
            {
                selectedDomainName = BusinessObjects.ActiveDirectoryDomain.GetName(selectedDomain);
            }

            ActiveDirectoryDomainCollection activeDirectoryDomains = this.GetActiveDirectoryDomains();
            // With no domains loaded, which is always the case for the Enterprise edition, the
            // domain name is taken raw from the posted form, trying dropDomains before
            // odcb_domain.
            if (activeDirectoryDomains.Count < 1)
            {
                if (!string.IsNullOrEmpty(request.Form["dropDomains"]))
                {
                    selectedDomainName = request.Form["dropDomains"];
                }
                else if (!string.IsNullOrEmpty(request.Form["odcb_domain"]))
                {
                    selectedDomainName = request.Form["odcb_domain"];
                }
            }

            // Only Success goes on to load the user; every other result either returns the
            // change-password script or throws.
            AuthenticationResult authenticationResult = BusinessObjects.User.Authenticate(selectedDomainName, username, _localView.Password_ClearText);
            if (authenticationResult != AuthenticationResult.Success)
            {
                string errorMessage = "";
                switch (authenticationResult)
                {
                    case AuthenticationResult.AccountDisabled:
                        errorMessage = ContentCentral.WebUI.Properties.Resources.exception_Login_AccountDisabled + " " + ContentCentral.WebUI.Properties.Resources.exception_Login_ContactAdmin;
                        break;
                    case AuthenticationResult.Failure:
                        errorMessage = ContentCentral.WebUI.Properties.Resources.exception_Login_InvalidUserOrPassEntered;
                        break;
                    // An expired password is recorded as a rejected login with reason Expired but
                    // does not throw: the caller gets a script that starts the change-password
                    // flow.
                    case AuthenticationResult.PasswordExpired:
                        Security.Authentication.RecordRejectedLogin(HttpContext.Current,
                            selectedDomainName, username, "Expired", null, "Login", true);
                        userOut = null;
                        errorScriptOutput = HtmlHelper.GetScriptElementAsString(Users.Management.ChangePasswordHelper.GetStartChangePasswordScript());
                        return false;
                    default:
                        errorMessage = ContentCentral.WebUI.Properties.Resources.exception_Login_UnknownLoginError + " " + ContentCentral.WebUI.Properties.Resources.exception_Login_ContactAdmin;
                        break;
                }
                // Other failures call Logout, record the rejected attempt using resource texts,
                // and then throw the message chosen above.
                Security.Authentication.Logout(false, null, false, null);
                Security.Authentication.RecordRejectedLogin(HttpContext.Current,
                    selectedDomainName, username, ContentCentral.WebUI.Properties.Resources.exception_Login_Failure, null, ContentCentral.WebUI.Properties.Resources.exception_Login_Login, true);
                throw new Exception(errorMessage);
            }

            User user = new User();
            user.LoadByOptionalDomainAndUsername(selectedDomainName, username);

            // A non-empty hidden actual-user value means the authenticated account is logging in
            // as another user, given as a combined domain and user name.
            string actualUserName = _localView.HiddenTextActualUser;
            if (!string.IsNullOrEmpty(actualUserName))
            {
                // login as user name given

                actualUserName = actualUserName.Trim();
                bool validLogin = false;
                // Only an administrator may switch users; for anyone else, or when the target
                // account cannot be loaded, validLogin stays false.
                if (user.IsAdministrator())
                {
                    User origLogin = user;
                    user = new User();
                    string actualDomain, actualUser;
                    User.SplitDomainUserName(actualUserName, out actualDomain, out actualUser);
                    if (user.LoadByOptionalDomainAndUsername(actualDomain, actualUser))
                    {
                        validLogin = true;
                    }
                }
                // The refusal uses the generic invalid user or password text, so a refused switch
                // looks the same as a bad login.
                if (!validLogin)
                {
                    Base.Utility.Utility udb = new Base.Utility.Utility();
                    udb.Logout();
                    throw new Exception(ContentCentral.WebUI.Properties.Resources.exception_Login_InvalidUserOrPass);
                }
                // A switched login skips MFA verification and the remember-login and
                // password-verified session flags; it only records that MFA setup is required when
                // the setting demands it and the target account has no MFA.
                if (LoginLogoutSettings.MfaRequired && !user.IsMfaEnabled)
                {
                    currentContext.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                }
            }
            else
            {
                // An account with MFA enabled is not logged in yet; the caller gets a script that
                // starts MFA verification.
                if (user.IsMfaEnabled)
                {
                    userOut = null;
                    errorScriptOutput = HtmlHelper.GetScriptElementAsString(Users.Management.MfaVerifyHelper.GetStartMfaVerifyScript());
                    return false;
                }
                // A user without MFA is still logged in, but the session is flagged so that setup
                // is required.
                if (LoginLogoutSettings.MfaRequired && !user.IsMfaEnabled) // mfaRequired and not NOW enabled?
                {
                    currentContext.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                }

                // Check choice of remember login
                LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();
                // Remember-me needs both the setting and the user's checkbox. It creates the
                // persistent login record and cookie and marks the session to keep the user logged
                // in.
                if (loginLogoutSettings.AllowRemeberUserNameAndPassword && _localView.RememberLogin)
                {
                    Security.Authentication.CreateNewRememberLoginRecordAndCookieForUser(currentContext, user.Id.Value, null);
                    currentContext.Session[WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
                }

                currentContext.Session[WebSessionKeys.WebSession_PasswordVerified_bool] = true;
            }

            // For the form POST, true lets LoginUser redirect; for Ajax, false leaves the
            // navigation to the script built in Ajax_GetContent.
            Security.Authentication.LoginUser(user, false,
                performRedirect, //false if ajax communication
                false, //default false, only true for Epicor saml
                _localView.HiddenTextRedirectUrl,
                true);//default true
            Security.Authentication.CheckAndSetLanguageCookie(currentContext, user);

            userOut = user;
            errorScriptOutput = null;
            return true;
        }
        #endregion base overrides

        #region Ajax and Navigation

        public override string Ajax_GetNextPage()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// No logging being done for this particular Presenter
        /// </summary>
        protected override bool VerifyLogin()
        {
            return true;
        }

        /// <summary>
        /// On failure, returns the login attempt's script unchanged. On success, builds the
        /// post-login URL from the user and the hidden redirect value and returns a client-side
        /// redirect script instead of redirecting on the server.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            if (!AttemptLoginAndReturnIfSuccessful(targetTypeOptional, false, out User user, out string errorScriptOutput))
            {
                return errorScriptOutput;
            }

            string url = Security.Authentication.GetLoginRedirectUrl(user, false,
                                       _localView.HiddenTextRedirectUrl, HttpContext.Current);
            return Core.Ajax_GetRedirectScript(url, false);

        }

        #endregion
    }
}
