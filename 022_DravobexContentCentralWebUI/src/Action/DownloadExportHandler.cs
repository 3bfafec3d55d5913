/*
 * Serves a workflow export file to the user it was issued for, found through a GUID token in the
 * query string. ProcessRequest runs a fixed chain of checks, and each failed check ends the
 * request with its own status code. The chain covers MFA setup, token presence and format, the
 * token's database record, its expiry, a logged-in session user, ownership, and finally the file
 * on disk. The file is streamed as an XML attachment only when every check passes. Every rejection
 * except the MFA one writes an entry to the Security log category with the client IP, at warning,
 * information or error level.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// Enterprise-grade secure download handler for workflow export files.
    /// Features:
    /// - Token-based access (GUID)
    /// - Database-backed security
    /// - Session & ownership validation
    /// - Expiration checking
    /// - Comprehensive security logging
    /// </summary>
    public class DownloadExportHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Order matters here. The token is looked up and its expiry handled before the session is
        /// examined, so an expired token is deleted even when the requester is not logged in or is
        /// not its owner.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // Checked before the token is even read, so a user who still has to finish MFA setup
            // gets 403 whatever link they used.
            if (Authentication.IsMfaSetupRequired(context))
            {
                context.Response.StatusCode = 403;
                context.Response.StatusDescription = "MFA setup required";
                context.Response.End();
                return;
            }

            // 1. Get token from query string
            string tokenStr = context.Request.QueryString["token"];

            // An absent token parameter and an empty one both end here with 400.
            if (string.IsNullOrEmpty(tokenStr))
            {
                LogHelper.Log($"[DownloadExportHandler] Invalid request: Missing token. IP: {context.Request.UserHostAddress}", 
                              System.Diagnostics.TraceEventType.Warning, "Security");
                context.Response.StatusCode = 400;
                context.Response.Write("Missing token");
                return;
            }

            // 2. Parse token GUID
            Guid token;
            // A value that is not a GUID is rejected with 400 before any database call, and the
            // raw string is written into the log.
            if (!Guid.TryParse(tokenStr, out token))
            {
                LogHelper.Log($"[DownloadExportHandler] Invalid request: Malformed token '{tokenStr}'. IP: {context.Request.UserHostAddress}", 
                              System.Diagnostics.TraceEventType.Warning, "Security");
                context.Response.StatusCode = 400;
                context.Response.Write("Invalid token");
                return;
            }

            // 3. Load token record from database
            ExportDownloadToken downloadToken = new ExportDownloadToken();
            // An unknown token and a token already removed after expiry both land here, so a
            // second visit to an expired link gets 404 rather than 410.
            if (!downloadToken.LoadByPrimaryKey(token))
            {
                LogHelper.Log($"[DownloadExportHandler] Token not found: {token}. IP: {context.Request.UserHostAddress}", 
                              System.Diagnostics.TraceEventType.Warning, "Security");
                context.Response.StatusCode = 404;
                context.Response.Write("Download link not found or expired");
                return;
            }

            // 4. Check expiration
            if (DateTime.UtcNow > downloadToken.ExpiresUtc)
            {
                LogHelper.Log($"[DownloadExportHandler] Expired token: {token}. Expired: {downloadToken.ExpiresUtc} UTC. IP: {context.Request.UserHostAddress}", 
                              System.Diagnostics.TraceEventType.Warning, "Security");
                
                // Clean up expired token
                downloadToken.MarkAsDeleted();
                // The record is deleted on the first request after expiry. Only that request sees
                // 410; later ones fail the lookup above with 404.
                downloadToken.Save();
                
                context.Response.StatusCode = 410; // Gone
                context.Response.Write("Download link has expired");
                return;
            }

            // 5. Verify ownership (download user must match session user)
            Guid? sessionUserId = (Guid?)context.Session[WebUI.Base.WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable];

            // A missing session user id means there is no authenticated session. The requester is
            // sent to the login page, with the full download URL passed as loginRedirect.
            if (!sessionUserId.HasValue)
            {
                // Session expired or not authenticated - redirect to login
                LogHelper.Log($"[DownloadExportHandler] Unauthenticated request for token {token}. Redirecting to login. IP: {context.Request.UserHostAddress}", 
                              System.Diagnostics.TraceEventType.Information, "Security");
                
                // Construct return URL
                string returnUrl = VirtualPathUtility.ToAbsolute("~/Login.aspx") + "?loginRedirect=" + context.Server.UrlEncode(context.Request.Url.AbsoluteUri);
                // Redirect with endResponse false, followed by CompleteRequest, finishes the
                // response without Response.End and skips the rest of the pipeline. The return
                // then stops this method.
                context.Response.Redirect(returnUrl, false);
                context.ApplicationInstance.CompleteRequest();
                return;
            }

            // The token is bound to one user. A different logged-in user gets 403, and the attempt
            // is logged at error level.
            if (sessionUserId.Value != downloadToken.UserId)
            {
                LogHelper.Log($"[DownloadExportHandler] Security violation: User {sessionUserId.Value} attempted to access token {token} owned by {downloadToken.UserId}. IP: {context.Request.UserHostAddress}", 
                              System.Diagnostics.TraceEventType.Error, "Security");
                context.Response.StatusCode = 403;
                context.Response.Write("Access denied");
                return;
            }

            // 6. Build file path from database record
            string exportDir = new XmlKeyedSection.SystemFolders().WorkflowExport;
            // The stored file name is joined to the configured workflow export folder. The query
            // string only selects the record; it never supplies the path.
            string fullPath = System.IO.Path.Combine(exportDir, downloadToken.FileName);

            // A valid, owned token whose file is no longer on disk answers 404.
            if (!System.IO.File.Exists(fullPath))
            {
                LogHelper.Log($"[DownloadExportHandler] File not found: {fullPath}. Token: {token}. User: {sessionUserId}. IP: {context.Request.UserHostAddress}", 
                              System.Diagnostics.TraceEventType.Warning, "Security");
                context.Response.StatusCode = 404;
                context.Response.Write("File not found");
                return;
            }

            // 7. Serve file
            context.Response.ContentType = "text/xml";
            // The attachment disposition makes the browser save the file under its stored name
            // instead of displaying it.
            context.Response.AppendHeader("Content-Disposition", $"attachment; filename=\"{downloadToken.FileName}\"");
            // TransmitFile hands the file to the response without first loading it into memory.
            context.Response.TransmitFile(fullPath);
        }

        /// <summary>
        /// False, so ASP.NET creates a new handler instance for each request.
        /// </summary>
        public bool IsReusable => false;
    }
}
