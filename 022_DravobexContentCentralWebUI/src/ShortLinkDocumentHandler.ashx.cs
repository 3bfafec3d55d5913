/*
 * Serves a shared document to a caller without a user login, keyed by the GUID in the last URL
 * segment. Each check runs in order: token present, token parses as a GUID, short link found,
 * sharing still allowed for the document's type, and file on disk. Any failure writes the same
 * localized not-found text, so a caller cannot tell which check failed. Only after a successful
 * transmit is an anonymous view entry logged.
 */
using System;
using System.Web;
using System.Web.Services;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI
{
    /// <summary>
    /// Handler that streams the primary document for a DocumentShortLink in response to a
    /// request whose last URL segment is the ShareToken GUID.
    /// </summary>
    [WebService(Namespace = "http://dravobex.com/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ShortLinkDocumentHandler : System.Web.IHttpHandler, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            // Plain text is set first so that every early not-found reply is sent as text.
            context.Response.ContentType = "text/plain";

            // For a path like "/share/{guid}" the segments are "/", "share/", "{guid}", so the
            // last one is the token. A trailing slash leaves "{guid}/", which fails TryParse
            // below.
            string id = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];

            if (string.IsNullOrEmpty(id))
            {
                context.Response.Write(Resources.LocalizedResources.SR_ShortLinkFileNotFound);
                return;
            }

            Guid shareToken;
            if (!Guid.TryParse(id, out shareToken))
            {
                context.Response.Write(Resources.LocalizedResources.SR_ShortLinkFileNotFound);
                return;
            }

            var dsl = new DocumentShortLink();
            if (!dsl.LoadByShareToken(shareToken))
            {
                context.Response.Write(Resources.LocalizedResources.SR_ShortLinkFileNotFound);
                return;
            }

            // Re-verify doc type permission in case admin revoked it after link was created
            if (!dsl.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.DocTypeShortLinkSharePermission.es.HasData
                || !dsl.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.DocTypeShortLinkSharePermission.AllowShortLinkSharing.Value)
            {
                context.Response.Write(Resources.LocalizedResources.SR_ShortLinkFileNotFound);
                return;
            }

            // The path comes from the document id stored on the link, never from the request, so
            // the URL can only pick a token.
            string docPath = Document.GetDocPathByDocId(dsl.DocumentId.Value);

            if (!File.Exists(docPath))
            {
                context.Response.Write(Resources.LocalizedResources.SR_ShortLinkFileNotFound);
                return;
            }

            Utility utility = new Utility();
            using (var fs = new FileStream(docPath, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                if (fs != null)
                {
                    // The file name and MIME type are both derived from the stored path.
                    utility.TransmitFile(context, fs,
                        Path.GetFileName(docPath),
                        MimeType.GetMIMEType(docPath),
                        false, false);
                }
                else
                {
                    context.Response.Write(" ");
                }
            }

            // Log the download
            LogEntry entry = new LogEntry();
            entry.AddNew();
            // An empty user id and a fixed domain name mark the entry as an anonymous short-link
            // view.
            entry.UserId = System.Guid.Empty;
            entry.DomainUserName = "ShortLinkShare";
            entry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            entry.Action = LogEntry.ActionType.View.ToString();
            entry.DocumentPath = docPath;
            // Errors from saving the log are swallowed, so a logging failure can't affect a
            // download that has already been sent.
            try { entry.Save(); } catch (Exception) { }
        }

        public bool IsReusable
        {
            // False tells ASP.NET not to reuse this handler instance for another request.
            get { return false; }
        }
    }
}
