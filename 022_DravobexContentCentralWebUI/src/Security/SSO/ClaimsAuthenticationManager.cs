/*
 * Accepts or rejects claims principals coming from SSO. It copies the incoming claims into a new
 * identity whose name claim is the email address, looks up the local user by that value, and
 * returns a principal only for a user who exists and is not disabled. Rejected users are recorded
 * as failed logins, and exceptions are logged; both cases return null. For an accepted principal
 * it subscribes to the session module's token-received event. That handler reissues the session
 * token once less than half of its lifetime, counting clock skew, remains.
 */
using System.IdentityModel.Services;
using System.Security.Claims;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using System.Web;
using System;
using System.Web.SessionState;

namespace Dravobex.ContentCentral.WebUI.Security.SSO
{
    public class ClaimsAuthenticationManager : System.Security.Claims.ClaimsAuthenticationManager
    {
        /// <summary>
        /// The type's simple name is used as the authentication type of every identity built here.
        /// </summary>
        private static readonly string _typeName = typeof(ClaimsAuthenticationManager).Name;

        public override ClaimsPrincipal Authenticate(string resourceName, ClaimsPrincipal incomingPrincipal)
        {
            try
            {
                //Create the new principal as a copy of the incoming one.
                var id = new ClaimsIdentity(_typeName, "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress", null);
                // Because the email claim type is set as the name claim type, the copied
                // identity's Name comes from that claim.
                foreach (var claim in incomingPrincipal.Claims)
                    id.AddClaim(claim);

                // Only the first email claim is used. With no email claim, or an empty one, the
                // method returns null without recording a rejection.
                var usernameClaim = id.Claims.FirstOrDefault(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress");
                if (usernameClaim != null)
                {
                    string validatedUsername = usernameClaim.Value;
                    if (string.IsNullOrEmpty(validatedUsername) == false)
                    {
                        string domain;
                        string username;
                        // Splits the email value into the domain and user name parts that the
                        // lookup expects.
                        User.SplitDomainUserName(validatedUsername, out domain, out username);

                        User user = new User();
                        bool userLoaded = user.LoadByOptionalDomainAndUsername(domain, username);

                        if (userLoaded == true)
                        {
                            // Disabled.Value throws when Disabled is null. That exception is
                            // caught and logged, and the method returns null.
                            if (user.Disabled.Value == false)
                            {
                                ClaimsPrincipal principal = new ClaimsPrincipal();
                                principal.AddIdentity(id);

                                SetupSessionEvents(principal);
                                return principal;
                            }
                        }

                        // The reason is "SsoDeny" for a disabled user and "SsoUser" when no user
                        // was found.
                        Authentication.RecordRejectedLogin(HttpContext.Current, domain, username, userLoaded ? "SsoDeny" : "SsoUser", user, "Login", true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            return null;
        }

        private void SetupSessionEvents(ClaimsPrincipal principal)
        {
            if (HttpContext.Current != null)
            {
                var sam = FederatedAuthentication.SessionAuthenticationModule;

                // The handler runs whenever the module later reads a session token from a request.
                sam.SessionSecurityTokenReceived += this.SessionAuthenticationModule_SessionSecurityTokenReceived;
            }
        }

        private void SessionAuthenticationModule_SessionSecurityTokenReceived(object sender, System.IdentityModel.Services.SessionSecurityTokenReceivedEventArgs e)
        {
            SessionAuthenticationModule sam = (SessionAuthenticationModule)sender;
            var token = e.SessionToken;

            // Total lifetime, for example 20 minutes between ValidFrom and ValidTo.
            var totalTime = token.ValidTo.Subtract(token.ValidFrom);
            if (totalTime <= TimeSpan.Zero)
                return; // ValidFrom is later than ValidTo --> Shouldn't happen 
            //Get Max Clock Skew from configuration
            var maxClockSkew = sam.FederationConfiguration.IdentityConfiguration.MaxClockSkew;
            // Despite its name, this is the time left until ValidTo plus clock skew. With a
            // 20-minute token and 5 minutes of skew: at minute 12 there are 13 minutes left, which
            // is more than 10, so nothing happens; at minute 16 there are 9 minutes left, so the
            // token is reissued.
            var elapsed = token.ValidTo.Add(maxClockSkew).Subtract(DateTime.UtcNow);
            if (elapsed <= TimeSpan.Zero)
                return; // We're already past token.ValidTo, so we shouldn't even be here. But we'll let someone else deal with this.

            var halftime = totalTime.TotalMinutes / 2; //Check to see whether we're halfway to expiry.

            var remaining = elapsed.TotalMinutes;
            if (remaining <= halftime)
            {     //If we are, create a new token and Update ReissueCookie property
                ReissueSessionSecurityToken(e);
            }
        }

        private static void ReissueSessionSecurityToken(SessionSecurityTokenReceivedEventArgs e)
        {
            // ReissueCookie tells the module to write the replaced token back to the cookie.
            e.ReissueCookie = true;
            e.SessionToken = SessionAuthenticationModule.CreateNewSessionSecurityTokenFromExisting(e.SessionToken);
        }
    }
}
