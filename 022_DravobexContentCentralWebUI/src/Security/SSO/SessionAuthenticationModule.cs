/*
 * Customizes the WIF session module. Its static constructor reads the session-state timeout as the
 * token lifetime, tells routing to ignore SSO.aspx, and, when a Sustainsys section is configured,
 * installs the logger and runs the configured claims authentication manager on each ACS result.
 * Requests for SSO.aspx without the login parameter are rewritten to the SAML ACS endpoint. Other
 * requests go through the base module, where ID4243 token errors become a logout. Every token that
 * is authenticated or reissued gets a fresh window from now to now plus the timeout, in reference
 * mode.
 */
using System;
using System.IdentityModel.Configuration;
using System.IdentityModel.Services;
using System.IdentityModel.Tokens;
using System.Web;
using System.Web.Configuration;
using System.Web.Routing;
using Sustainsys.Saml2.Configuration;
using Sustainsys.Saml2.WebSso;
using Sustainsys.Saml2.Saml2P;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using System.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Security.SSO
{
    public class SessionAuthenticationModule : System.IdentityModel.Services.SessionAuthenticationModule
    {
        public static readonly TimeSpan SessionSecurityTokenTimeout;
        private static readonly Func<string, string, bool> _caseInsensitiveEquals;

        static SessionAuthenticationModule()
        {
            // Example: a 20-minute session-state timeout makes every session token valid for 20
            // minutes.
            SessionSecurityTokenTimeout = ((SessionStateSection)WebConfigurationManager.GetSection("system.web/sessionState")).Timeout;
            _caseInsensitiveEquals = StringComparer.InvariantCultureIgnoreCase.Equals;
            // Ignoring the route leaves SSO.aspx to this module's path checks instead of routing.
            RegisterRoutes(RouteTable.Routes);
            // A failure here is only logged as a warning, so the module still loads without the
            // SAML hooks.
            try
            {
                if (SustainsysSaml2Section.Current != null)
                {
                    Options opts = Options.FromConfiguration;
                    opts.SPOptions.Logger = new Saml2Logger();
                    opts.Notifications.AcsCommandResultCreated = (commandResult, response) =>
                    {
                        // Loads the identity configuration from config and replaces the ACS
                        // principal with the result of Authenticate, which can be null for a
                        // rejected user.
                        IdentityConfiguration identityConfiguration = new IdentityConfiguration(true);
                        commandResult.Principal = identityConfiguration.ClaimsAuthenticationManager.Authenticate(null, commandResult.Principal);
                    };
                }
            }
            catch (Exception ex)
            {
                Exception ex2 = new Exception(Properties.Resources.exception_SSO_UnableToInitSessionAuthenticationModuleWarning, ex);
                Utility.LogException(ex2, EventLogEntryType.Warning);
            }
        }
        
        private static void RegisterRoutes(RouteCollection routeCollection)
        {
            routeCollection.Ignore("SSO.aspx");
        }

        public SessionAuthenticationModule()
            : base()
        {
            // In reference mode the cookie carries only a reference, and the token itself is kept
            // in the server-side cache.
            IsReferenceMode = true;
        }

        protected override void OnAuthenticateRequest(object sender, EventArgs eventArgs)
        {
            var request = HttpContext.Current.Request;
            if (_caseInsensitiveEquals(request.AppRelativeCurrentExecutionFilePath, "~/SSO.aspx"))
            {
                // Only the presence of the parameter matters; its value is ignored.
                bool loginUserIfAppropriate = request.QueryString[SingleSignOnHandler.LoginUserIfAppropriateParameterGuid] != null;
                if (loginUserIfAppropriate == false)
                {
                    // After rewriting, the method returns without running the base authentication
                    // for this request.
                    request.RequestContext.HttpContext.RewritePath("~/AuthServices/Acs");
                    return;
                }
            }

            try
            {
                base.OnAuthenticateRequest(sender, eventArgs);
            }
            catch (SecurityTokenException ex)
            {
                // Only token errors whose message contains ID4243 are handled. They clear the
                // request error, sign out of the module and log out of the application; every
                // other token error is rethrown.
                if (ex.Message.IndexOf("ID4243", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    request.RequestContext.HttpContext.ClearError();
                    this.SignOut();
                    Authentication.Logout(true, null, false, null, true, null);
                }
                else
                    throw;
            }
        }

        public override void AuthenticateSessionSecurityToken(SessionSecurityToken sessionToken, bool writeCookie)
        {
            // The incoming window is discarded, so each authentication starts a full new lifetime.
            sessionToken = CreateNewSessionSecurityTokenFromExisting(sessionToken); // Update the ValidFrom and ValidTo properties based on the current UTC time
            base.AuthenticateSessionSecurityToken(sessionToken, writeCookie);
        }

        public static SessionSecurityToken CreateNewSessionSecurityTokenFromExisting(SessionSecurityToken token)
        {
            DateTime currentUtcTime = DateTime.UtcNow;
            // Keeps the principal, context and persistence flag, and always sets reference mode to
            // true.
            return new SessionSecurityToken(token.ClaimsPrincipal, token.Context, currentUtcTime, currentUtcTime.Add(SessionSecurityTokenTimeout)) { IsPersistent = token.IsPersistent, IsReferenceMode = true };
        }
    }
}
