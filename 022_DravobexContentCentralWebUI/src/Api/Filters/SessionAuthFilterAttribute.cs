using System;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// Lets a request through only for a signed-in user whose auth token matches the cookie and
    /// whose login session is still open, the same checks the classic pages make. A session
    /// without a user is first restored from the remember-me cookie. While MFA setup is owed,
    /// only actions marked AllowWhenMfaSetupPending are reachable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class SessionAuthFilterAttribute : AuthorizationFilterAttribute
    {
        public bool AllowWhenMfaSetupPending { get; set; }

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Session == null)
            {
                Reject(actionContext, HttpStatusCode.Unauthorized, ApiErrorResponse.Unauthorized());
                return;
            }

            Guid? userId = Authentication.GetAuthenticatedUser_Id(context);
            if (!userId.HasValue)
            {
                if (!Authentication.TryRestoreSessionFromRememberMe(context)
                    || !Authentication.GetAuthenticatedUser_Id(context).HasValue)
                {
                    Reject(actionContext, HttpStatusCode.Unauthorized, ApiErrorResponse.Unauthorized());
                    return;
                }
            }
            else if (!Authentication.IsAuthTokenValid(context))
            {
                Reject(actionContext, HttpStatusCode.Unauthorized, ApiErrorResponse.Unauthorized());
                return;
            }

            LoginSession loginSession;
            switch (ValidateDurableSession(context.Session.SessionID, out loginSession))
            {
                case DurableSessionValidationResult.Active:
                    break;
                case DurableSessionValidationResult.Terminated:
                    // A seat taken back for another user gets its own code, so the client can say
                    // why the session ended.
                    Reject(actionContext, HttpStatusCode.Unauthorized,
                        Authentication.GetTerminatedSessionLoginReason(loginSession) == Authentication.LoginReasonSeatReclaimed
                            ? ApiErrorResponse.SeatReclaimed()
                            : ApiErrorResponse.Unauthorized());
                    return;
                case DurableSessionValidationResult.Unavailable:
                    Reject(actionContext, HttpStatusCode.ServiceUnavailable,
                        new ApiErrorResponse("SESSION_UNAVAILABLE", "The session could not be checked. Retry the request.", true));
                    return;
                default:
                    Reject(actionContext, HttpStatusCode.Unauthorized, ApiErrorResponse.Unauthorized());
                    return;
            }

            if (!AllowWhenMfaSetupPending && Authentication.IsMfaSetupRequired(context))
            {
                Reject(actionContext, HttpStatusCode.Forbidden,
                    new ApiErrorResponse("MFA_SETUP_REQUIRED", "Set up two-step verification before continuing."));
            }
        }

        /// <summary>
        /// Looks up the login session row of this ASP.NET session: no row is Missing, a row ended
        /// for exceeding the licensed user count is Terminated, a failed lookup is Unavailable.
        /// </summary>
        private static DurableSessionValidationResult ValidateDurableSession(string sessionId, out LoginSession loginSession)
        {
            loginSession = new LoginSession();
            try
            {
                if (!loginSession.LoadCustom(sessionId))
                {
                    return DurableSessionValidationResult.Missing;
                }
                return loginSession.IsLoggedOutForOverLimit == true
                    ? DurableSessionValidationResult.Terminated
                    : DurableSessionValidationResult.Active;
            }
            catch (Exception ex)
            {
                Dravobex.ContentCentral.WebUI.Base.Utility.Utility.LogException(ex);
                return DurableSessionValidationResult.Unavailable;
            }
        }

        private static void Reject(HttpActionContext actionContext, HttpStatusCode status, ApiErrorResponse body)
        {
            actionContext.Response = actionContext.Request.CreateResponse(status, body);
        }
    }
}
