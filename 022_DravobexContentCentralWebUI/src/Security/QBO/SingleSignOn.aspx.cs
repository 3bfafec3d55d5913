/*
 * Handles the QuickBooks Online single sign-on callback. It parses the "data" query value into a
 * subject id, finds the local user linked to that subject, and then either starts a pending MFA
 * login and sends the user to the login page, or logs in directly. After a direct login it can
 * redirect to the QuickBooks integration page for the returned realm. An unknown subject, an
 * unloadable user or any exception falls through to a plain redirect to the login page.
 */
using Dravobex.ContentCentral.WebUI.Security;
using System;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Admin.Integration;

namespace Dravobex.ContentCentral.WebUI.Security.QBO
{
    public class SingleSignOn : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without a "data" value the page does nothing beyond its base load.
            if(Request.QueryString["data"] != null)
            {
                try
                {
                    string realmId = null;
                    bool returnWithRealm = false;
                    // The subject must parse as a GUID. Otherwise Guid.Parse throws and the
                    // general catch handles it.
                    string sub = BusinessObjects.Integration.QuickBooksOnline.ParseSsoDataAndReturnSub(Request.QueryString["data"], out realmId, out returnWithRealm);
                    Guid? userId = UserExternalIdentifiers.GetUserIdByQuickBooksOnlineSub(Guid.Parse(sub));
                    if(userId.HasValue == true)
                    {
                        User user = new User();
                        if(user.LoadByPrimaryKey(userId.Value) == true)
                        {
                            if (user.IsMfaEnabled)
                            {
                                // Passes the Active Directory domain name, or an empty string,
                                // with keepLoggedIn and fromSso both true.
                                PendingMfaLogin.Begin(Session, user,
                                    user.ActiveDirectoryDomainId.HasValue ? ActiveDirectoryDomain.GetName(user.ActiveDirectoryDomainId.Value) : "", true, true);
                                // A redirect with endResponse true ends the request through
                                // ThreadAbortException, which the first catch swallows, so the
                                // login-page redirect below is not reached.
                                Response.Redirect("~/Login.aspx?ssoMfa=1", true);
                                return;
                            }
                            var settings = new XmlKeyedSection.LoginLogoutSettings();
                            // MFA-enabled users have already left above, so here only the
                            // MfaRequired setting decides whether setup is flagged.
                            if (settings.MfaRequired && !user.IsMfaEnabled)
                                Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                            // Example: returnWithRealm true and realmId "123" give the integration
                            // page plus the realm query string. An empty realmId gives null,
                            // meaning no special redirect.
                            string postLoginRedirect = returnWithRealm && !string.IsNullOrEmpty(realmId) ? "~/Admin/Integration/QuickBooksOnline/Integration.aspx" + IntegrationHelper.GetQueryStringForQboRealmId(realmId) : null;
                            Authentication.LoginUser(user, Dravobex.ContentCentral.BusinessObjects.Web.PageHelper.IsMobileBrowser(), true, false, postLoginRedirect, true);
                            // Returning skips the fallback redirect to the login page.
                            return;
                        }
                    }
                }
                catch(ThreadAbortException)
                {
                    // Not an error. Do nothing more.
                }
                catch(Exception ex)
                {
                    // The original exception is kept as the inner exception of the one that is
                    // logged.
                    ex = new Exception("Single sign-on failed.", ex);
                    Base.Utility.Utility.LogException(ex);
                }
                // endResponse false lets the page finish its lifecycle instead of aborting the
                // thread.
                Response.Redirect("~/Login.aspx", false);
            }
        }
    }
}
