/*
 * This page starts SAML single sign-on. On load it takes an optional theme id from the querystring
 * and creates LoginWithSsoIdpPresenter, whose constructor does all the work. The constructor first
 * checks the license gate and may redirect to registration or to the normal login page. Otherwise
 * it runs the Sustainsys SignInCommand against the current request and writes the result into the
 * response. Errors go back through the view interface, which logs them and registers a message box
 * script. At render time the theme stylesheet link is added to the page header.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Sustainsys.Saml2;
using Sustainsys.Saml2.Configuration;
using Sustainsys.Saml2.HttpModule;
using Sustainsys.Saml2.WebSso;

namespace Dravobex.ContentCentral.WebUI
{
    public partial class LoginWithSsoIdp : MaterialDesignPage, LoginWithSsoIdpView_I
    {
        /// <summary>
        /// This field stays null until it is set from the querystring or filled lazily from the
        /// active theme configuration.
        /// </summary>
        private Guid? _themeId = null;
        public NameValueCollection _formData { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            md_contentcontainer.CssVersion = ViewBase.CssVersion;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Check for the theme id in the querystring
            Guid guidTheme;
            // The "t" value is used only when it parses as a GUID. Otherwise the ThemeId getter
            // falls back to the active theme.
            if (Request.QueryString["t"] != null && Guid.TryParse(Request.QueryString["t"], out guidTheme))
            {
                ThemeId = guidTheme;
            }

            // Set up the presenter and get things going
            _presenter = new LoginWithSsoIdpPresenter(this, Request.UserHostAddress, Request.UserAgent);
        }

        /// <summary>
        /// The link is added here, after OnLoad, so a theme id taken from the querystring is
        /// already in place.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // Register any server-side CSS links
            if (ThemeCssLink != null)
            {
                Page.Header.Controls.Add(ThemeCssLink);
            }
            base.Render(writer);
        }

        /// <summary>
        /// For Ajax calls a detached page instance with event validation turned off serves as the
        /// view. Its presenter constructor also runs the license gate and the sign-in step.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            LoginWithSsoIdp page = new LoginWithSsoIdp();
            page.EnableEventValidation = false;
            return new LoginWithSsoIdpPresenter(page, System.Web.HttpContext.Current.Request.UserHostAddress, System.Web.HttpContext.Current.Request.UserAgent, formData, true);
        }

        public void ShowMessage(string title, string bodyText, string bodydetailText)
        {
            string script = Core.Ajax_GetShowInfoMessageBoxScript(title, bodyText, bodydetailText);
            RegisterStartupScript(script);
        }

        public void LogAndShowException(Exception ex)
        {
            Base.Utility.Utility.LogException(ex);
            string script = null;
            // The detail text is the inner exception's message when there is one, and an empty
            // string otherwise.
            script = Core.Ajax_GetShowExceptionMessageBoxScript(ex.Message, (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
            RegisterStartupScript(script);
        }

        public void RegisterStartupScript(string script)
        {
            // Every message uses the same type and key, so only the first script registered in a
            // request is emitted.
            Page.ClientScript.RegisterStartupScript(GetType(), "md_showstartupmessage", script);
        }

        #region Theme props and objects

        public Guid? ThemeId
        {
            get
            {
                // When the active theme has no id, the value stays null and the configuration is
                // read again on every get.
                if (!this._themeId.HasValue)
                {
                    ActiveThemev7 cfg = new ActiveThemev7();
                    if (cfg.Themev7Id.HasValue)
                        this._themeId = cfg.Themev7Id.Value;
                }
                return this._themeId;
            }
            set
            {
                this._themeId = value;
            }
        }

        public HtmlLink ThemeCssLink
        {
            get
            {
                HtmlLink result = null;
                // A new link control is created on every read.
                if (this.ThemeId.HasValue)
                    result = UIThemev7.CreateCssLink(this.ThemeId.Value);
                return result;
            }
        }

        public string ThemeLogoImageLocation
        {
            get
            {
                string result = null;
                if (this.ThemeId.HasValue)
                {
                    UIThemev7 theme = new UIThemev7();
                    // The result stays null when no theme row matches the id.
                    if (theme.LoadByPrimaryKey(this.ThemeId.Value))
                        result = theme.GetImage("GeneralLogo", this.Context);
                }
                return result;
            }
        }

        #endregion
    }

    public class LoginWithSsoIdpPresenter : MaterialDesignPresenter
    {
        LegacyLicenseStatus _licenseStatus;
        int _numLicensedUsers;
        UserLicense _userLicense;
        LoginLogoutSettings LoginLogoutSettings = new LoginLogoutSettings();

        #region Object properties
        private LoginWithSsoIdpView_I _localView { get; set; }

        private string _ipAddress { get; set; }

        private string _userAgent { get; set; }
        #endregion

        /// <summary>
        /// All the work happens in the constructor: the license check, then the SAML sign-in, then
        /// error handling.
        /// </summary>
        public LoginWithSsoIdpPresenter(LoginWithSsoIdpView_I view, string ipAddress, string userAgent, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            // The form data is copied onto the view so the page can reach it, and it is null
            // outside Ajax calls.
            _localView._formData = formData;
            _ipAddress = ipAddress;
            _userAgent = userAgent;

            try
            {
                // The license gate runs before anything SAML-related, so a blocked or unregistered
                // install never contacts the identity provider.
                LoginLicenseAction gateAction = LoginLicenseGate.Evaluate();
                if (gateAction == LoginLicenseAction.RedirectToRegister)
                {
                    // Redirect with true ends the response by throwing ThreadAbortException. The
                    // empty catch below swallows that exception so it is not reported as an error.
                    HttpContext.Current.Response.Redirect("~/Register.aspx", true);
                    return;
                }
                if (gateAction == LoginLicenseAction.BlockLogin)
                {
                    HttpContext.Current.Response.Redirect("~/Login.aspx", true);
                    return;
                }

                var idpOptions = Saml2AuthenticationModule.Options;
                var moduleBase = idpOptions.SPOptions.ModulePath;
                // The user agent decides whether cookies set by the sign-in result are sent with
                // SameSite=None.
                var switchSameSite = Saml2AuthenticationModule.Options.Notifications.EmitSameSiteNone(userAgent);
                
                // The request data is built relative to the module path so that the SAML URLs
                // resolve under it.
                var requestData = new HttpRequestWrapper(System.Web.HttpContext.Current.Request).ToHttpRequestData(moduleBase);

                var res = new SignInCommand().Run(requestData, Options.FromConfiguration);

                var wrapped = new HttpResponseWrapper(System.Web.HttpContext.Current.Response);
                // This applies the sign-in command result, with its status, headers and cookies,
                // to the live response.
                res.Apply(wrapped, switchSameSite, moduleBase);
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // Any other failure is logged and shown to the user as an exception message box.
                _localView.LogAndShowException(ex);
            }

        }

        public override string Ajax_GetNextPage()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This presenter requires no existing login, because the page exists to start one.
        /// </summary>
        protected override bool VerifyLogin()
        {
            return true;
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            throw new NotImplementedException();
        }
    }

}
