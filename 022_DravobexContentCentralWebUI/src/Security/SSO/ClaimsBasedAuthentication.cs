/*
 * Decides whether the current request is authenticated through claims-based SSO, and signs out of
 * it. Claims mode is detected when the thread principal is a ClaimsPrincipal but not a
 * GenericPrincipal. An identity counts as authenticated only when the module's current session
 * token is within its validity window. SignOut redirects to the SAML logout endpoint, and when it
 * does not redirect it expires any "Saml2." cookies.
 * EnsureClaimsBasedAuthenticationUserIsIsAuthenticatedIfBeingUsed logs out requests that carry
 * SAML state cookies but have no valid claims session.
 */
using System;
using System.IdentityModel.Services;
using System.Web;
using Dravobex.ContentCentral.WebUI.Base;
using System.Security.Principal;
using System.IdentityModel.Tokens;
using System.Security.Claims;
using Sustainsys.Saml2.Configuration;
using System.Web.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Security.SSO
{
    public static class ClaimsBasedAuthentication
    {
        public static bool IsAuthenticated(out IIdentity userIdentity)
        {
            IPrincipal currentPrincipal;
            if(IsUsingClaimsBasedAuthentication(out currentPrincipal) == true)
            {
                IIdentity identity = currentPrincipal.Identity;
                // Requires both the identity's own flag and a session token that is currently
                // valid.
                if(identity.IsAuthenticated == true && IsSessionSecurityTokenValid() == true)
                {
                    userIdentity = identity;
                    return true;
                }
            }
            userIdentity = null;
            return false;
        }

        private static bool IsSessionSecurityTokenValid()
        {
            SessionSecurityToken sessionSecurityToken = FederatedAuthentication.SessionAuthenticationModule.ContextSessionSecurityToken;
            DateTime currentTimeUtc = DateTime.UtcNow;
            // Both ends of the window are inclusive, and no clock skew is allowed here.
            if(sessionSecurityToken != null && sessionSecurityToken.ValidFrom <= currentTimeUtc && sessionSecurityToken.ValidTo >= currentTimeUtc)
            {
                // Session token is not null and is within the valid window.
                return true;
            }
            return false;
        }

        public static void SignOut(bool forceClaimsBasedAuthenticationSignOut)
        {
            // When sign-out is forced, the principal is read directly. Otherwise the out parameter
            // of the check below supplies it.
            IPrincipal currentPrincipal = forceClaimsBasedAuthenticationSignOut ? GetCurrentPrincipal() : null;
            if (forceClaimsBasedAuthenticationSignOut || IsUsingClaimsBasedAuthentication(out currentPrincipal) == true)
                HttpContext.Current.Response.Redirect("~/AuthServices/Logout?ReturnUrl=~/Logout.aspx", true);
            RemoveSamlStoredRequestStateCookies();
        }

        private static void RemoveSamlStoredRequestStateCookies()
        {
            var currentContext = HttpContext.Current;
            var cookies = currentContext.Request.Cookies;

            var cookieNames = GetSaml2StoredRequestStateCookieNames(cookies);
            var responseCookies = currentContext.Response.Cookies;

            // The names are collected into an array first, so removing from the request collection
            // does not disturb the loop.
            foreach (var cookieName in cookieNames)
            {
                var cookie = cookies[cookieName];
                cookies.Remove(cookieName);
                // An expiry one day in the past tells the browser to delete the cookie when the
                // response sets it.
                cookie.Expires = DateTime.Now.AddDays(-1);
                responseCookies.Set(cookie);
            }
        }

        private static string[] GetSaml2StoredRequestStateCookieNames(HttpCookieCollection cookies)
        {
            // Selects cookie names that begin with "Saml2.", the same prefix tested below.
            return cookies.Cast<string>().Where(x => x.StartsWith("Saml2.")).ToArray();
        }

        private static bool DoAnySaml2StoredRequestStateCookiesExist(HttpCookieCollection cookies)
        {
            foreach (string cookieName in cookies)
            {
                if (cookieName.StartsWith("Saml2."))
                    return true;
            }
            return false;
        }

        private static bool IsUsingClaimsBasedAuthentication(out IPrincipal currentPrincipal)
        {
            var p = GetCurrentPrincipal();

            // GenericPrincipal derives from ClaimsPrincipal, so it has to be excluded explicitly
            // to tell forms-style principals apart.
            if (p is ClaimsPrincipal && !(p is GenericPrincipal))
            {
                currentPrincipal = p;
                return true;
            }
            currentPrincipal = null;
            return false;
        }

        private static IPrincipal GetCurrentPrincipal()
        {
            return System.Threading.Thread.CurrentPrincipal;
        }

        public static void EnsureClaimsBasedAuthenticationUserIsIsAuthenticatedIfBeingUsed(HttpRequest request)
        {
            IIdentity userIdentity;
            // Only requests that carry SAML state cookies but fail the claims check are logged
            // out, with the current absolute URL passed to Logout.
            if (ClaimsBasedAuthentication.DoAnySaml2StoredRequestStateCookiesExist(HttpContext.Current.Request.Cookies) && !ClaimsBasedAuthentication.IsAuthenticated(out userIdentity))
                Authentication.Logout(true, request.Url.AbsoluteUri, false, null, false, null);
        }
    }
}
