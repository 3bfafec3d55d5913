/*
 * HTTP handler that finishes an SSO login after claims authentication has succeeded. It acts only
 * when the login parameter is in the query. It maps the identity name to a local user and sends
 * MFA users to the login page through PendingMfaLogin. Other users are signed in through an
 * existing remember-me login if one applies, or through a fresh login that can also create a
 * remember-me record. Unknown users are recorded as rejected, and the request then redirects to
 * the mobile area or the site root. Errors are logged and answered with status 500 and a localized
 * description.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Security.SSO
{
    public class SingleSignOnHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// The same query parameter name makes SessionAuthenticationModule skip the ACS rewrite for
        /// SSO.aspx.
        /// </summary>
        public const string LoginUserIfAppropriateParameterGuid = "f727c619-4e28-4f4d-9b76-8525f760f08c";
        public bool IsReusable
        {
            // The handler keeps no instance state, so one instance can serve many requests.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                if (context.Request.QueryString[LoginUserIfAppropriateParameterGuid] != null)
                {
                    IIdentity userIdentity;
                    // A request that is not authenticated skips the login steps but still reaches
                    // the redirect below.
                    if (ClaimsBasedAuthentication.IsAuthenticated(out userIdentity) == true)
                    {
                        string domain;
                        string username;
                        User.SplitDomainUserName(userIdentity.Name, out domain, out username);

                        User user = new User();
                        if (user.LoadByOptionalDomainAndUsername(domain, username) == true)
                        {
                            if (user.IsMfaEnabled)
                            {
                                // Passes keepLoggedIn and fromSso as true. The redirect then ends
                                // the request through ThreadAbortException, which is caught below.
                                PendingMfaLogin.Begin(context.Session, user, domain, true, true);
                                context.Response.Redirect("~/Login.aspx?ssoMfa=1", true);
                                return;
                            }
                            var settings = new XmlKeyedSection.LoginLogoutSettings();
                            // MFA users have already left above, so only MfaRequired decides
                            // whether setup is flagged.
                            if (settings.MfaRequired && !user.IsMfaEnabled)
                                context.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                            // If a remember-me login already took place, only recent sensitive
                            // authentication is marked. Otherwise a remember-me record is created
                            // when settings allow it, and then the user is logged in.
                            if (Authentication.ProcessRememberMeLoginAndReturnIfLoginWasPerformed(context, settings, user.Id.Value, false, null, true) == false)
                            {
                                if (settings.AllowRemeberUserNameAndPassword)
                                    Authentication.CreateNewRememberLoginRecordAndCookieForUser(context, user.Id.Value, null);
                                Authentication.LoginUser(user, false, false, false, null, true);
                            }
                            else
                                Authentication.MarkRecentSensitiveAuthentication(context);
                        }
                        else
                            Authentication.RecordRejectedLogin(context, domain, username, "SsoUser", user, "Login", true);
                    }

                    // The redirect to the site root happens only when the mobile check returns
                    // false.
                    if (PageHelper.DetectAndRedirectMobile("~/Mobile") == false)
                        context.Response.Redirect("~", true);
                }
            }
            catch (ThreadAbortException)
            {
                // Not an error. Do nothing else.
            }
            catch(Exception ex)
            {
                // Status 500 carries the localized sign-on error as its description, and no
                // redirect is made.
                LogHelper.Log(ex);
                context.Response.StatusCode = 500;
                context.Response.StatusDescription = Resources.LocalizedResources.SR_ErrorPerformSingleSignOn;
            }
        }
    }
}
