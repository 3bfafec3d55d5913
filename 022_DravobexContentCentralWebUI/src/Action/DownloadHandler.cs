/*
 * HTTP handler that serves a download for the signed-in user. It answers 403 while MFA setup is
 * still required and 401 when no authenticated user with an id is found. Otherwise it passes the
 * query string's download id and reason for access, with the user and session, to
 * DownloadHelper.ProcessDownload.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Security;
using System.Web;
using System.Web.SessionState;
using Dravobex.ContentCentral.WebUI.Properties;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// IRequiresSessionState gives the handler the session that ProcessRequest passes on as
    /// context.Session.
    /// </summary>
    public class DownloadHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get
            {
                // ASP.NET may reuse one instance across requests; the handler keeps no instance
                // fields.
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            if (Authentication.IsMfaSetupRequired(context))
            {
                context.Response.StatusCode = 403;
                context.Response.StatusDescription = "MFA setup required";
                context.Response.End();
                return;
            }
            
            string downloadId = KeyValueUtility.GetDownloadHandlerDownloadIdFromCollection(context.Request.QueryString);
            string reasonForAccess = KeyValueUtility.GetReasonForAccessFromCollection(context.Request.QueryString);

            User user = Authentication.GetAuthenticatedUser(context);
            // A null user and a user without an id both make this test true, since the
            // null-conditional result is null and null is not true.
            if (user?.Id.HasValue != true)
            {
                context.Response.StatusCode = 401;
                return;
            }

            DownloadHelper.ProcessDownload(downloadId, user, context.Session, context.Request.QueryString, reasonForAccess);
        }
    }
}
