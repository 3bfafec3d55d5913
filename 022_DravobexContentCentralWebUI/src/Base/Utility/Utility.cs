using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI.Base.Utility
{
	/// <summary>
	/// The web site's common helper: the current user, the document lists kept in session, logout,
	/// file transmission, URLs of the site and exception logging. Pages reach it through
	/// BasePage.myUtil; the static members need no instance.
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// Source name of the web site's entries in the application event log (same as Global).
		/// </summary>
		public const string EventLogSource = "AdmCCWebsite";

		public const string MobileLoginPageRelativeLocation = "~/Mobile/Login.aspx";

		/// <summary>
		/// Query string key of the id under which DocInfo.AddToSessionAndReturnIdForQuerystring keeps a
		/// document list.
		/// </summary>
		public const string DocInfoIdQueryStringKey = "docinfoid";

		/// <summary>
		/// The event log rejects entries longer than 32766 characters.
		/// </summary>
		private const int MaxEventLogEntryLength = 31000;

		private ClientScriptBlocks _clientScripts = new ClientScriptBlocks();

		public ClientScriptBlocks ClientScripts
		{
			get { return _clientScripts; }
		}

		#region Current user

		/// <summary>
		/// The logged-in user of the session, or null when nobody is logged in.
		/// </summary>
		public User GetCurrentUser(HttpSessionState session)
		{
			Guid userId = GetUserId(session);
			if (userId == Guid.Empty)
			{
				return null;
			}

			User user = new User();
			return user.LoadByPrimaryKey(userId) ? user : null;
		}

		public User GetCurrentUser(Page page)
		{
			return GetCurrentUser(page.Session);
		}

		/// <summary>
		/// The id of the logged-in user, or Guid.Empty when nobody is logged in.
		/// </summary>
		public Guid GetUserId(HttpSessionState session)
		{
			object id = session == null ? null : session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable];
			return id is Guid ? (Guid)id : Guid.Empty;
		}

		public Guid GetUserId(Page page)
		{
			return GetUserId(page.Session);
		}

		#endregion

		#region Document lists passed between pages

		/// <summary>
		/// The id in the page's query string under which a document list was put in session;
		/// Guid.Empty when the query string holds none.
		/// </summary>
		public Guid GetDocInfoIdByQueryString(Page page)
		{
			Guid id;
			return Guid.TryParse(page.Request.QueryString[DocInfoIdQueryStringKey], out id) ? id : Guid.Empty;
		}

		public List<DocInfo> GetDocInfoListByQueryStringId(Page page)
		{
			return DocInfo.GetFromSession(page.Session, GetDocInfoIdByQueryString(page));
		}

		/// <summary>
		/// Null when the id is not a Guid or the session holds no list under it.
		/// </summary>
		public List<DocInfo> GetDocInfoListByQueryStringId(HttpSessionState session, string docInfoListId)
		{
			Guid id;
			return Guid.TryParse(docInfoListId, out id) ? DocInfo.GetFromSession(session, id) : null;
		}

		#endregion

		#region Logout

		/// <summary>
		/// Ends the session without redirecting.
		/// </summary>
		public void Logout()
		{
			Logout(false, false, null);
		}

		/// <summary>
		/// Ends the session (see Authentication.Logout). The mobile section has its own login page,
		/// so for it the redirect is made here.
		/// </summary>
		public void Logout(bool redirectToLogin, bool isMobile, string redirectAfterLoginUrl, bool clearRememberUserNameAndPassword = false, Guid? themeId = null, bool forceClaimsBasedAuthenticationSignOut = false, string loginReason = null)
		{
			Authentication.Logout(redirectToLogin && !isMobile, redirectAfterLoginUrl, clearRememberUserNameAndPassword, themeId, forceClaimsBasedAuthenticationSignOut, loginReason);

			if (redirectToLogin && isMobile)
			{
				HttpContext.Current.Response.Redirect(MobileLoginPageRelativeLocation);
			}
		}

		#endregion

		#region URLs

		/// <summary>
		/// The site's root URL without a trailing slash, e.g. "https://server/ContentCentral".
		/// </summary>
		public string CCBaseUrl
		{
			get { return ServerUrl.TrimEnd('/'); }
		}

		/// <summary>
		/// The site's root URL with a trailing slash, taken from the current request.
		/// </summary>
		public static string ServerUrl
		{
			get
			{
				HttpRequest request = HttpContext.Current.Request;
				string applicationPath = request.ApplicationPath ?? "/";
				if (!applicationPath.EndsWith("/"))
				{
					applicationPath += "/";
				}

				return request.Url.GetLeftPart(UriPartial.Authority) + applicationPath;
			}
		}

		/// <summary>
		/// The client URL of a path relative to the site's root (a query string may follow).
		/// </summary>
		public string AppPathToClientPath(Page currentPage, string appRelativePath)
		{
			return currentPage.ResolveUrl("~/" + appRelativePath.TrimStart('/'));
		}

		/// <summary>
		/// Lets the browser offer the site's search (OpenSearch description) from the page.
		/// </summary>
		public void AddOpenSearchProvider(Page currentPage)
		{
			if (currentPage.Header == null)
			{
				return;
			}

			HtmlLink link = new HtmlLink();
			link.Href = CCBaseUrl + "/OpenSearchProvider.aspx";
			link.Attributes["rel"] = "search";
			link.Attributes["type"] = "application/opensearchdescription+xml";
			link.Attributes["title"] = "Content Central";
			currentPage.Header.Controls.Add(link);
		}

		#endregion

		#region File transmission

		/// <summary>
		/// Sends a file from disk as the response.
		/// </summary>
		public void TransmitFile(HttpContext context, string filePath, string contentType, bool asAttachment)
		{
			using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				TransmitFile(context, stream, Path.GetFileName(filePath), contentType, asAttachment);
			}
		}

		/// <summary>
		/// Sends the stream from its current position as the response, inline or as an attachment
		/// named fileName. With supportByteRanges a seekable stream answers a single "Range: bytes="
		/// request with 206 and only that part, so viewers can load large documents in pieces.
		/// Headers the caller has already set are kept; the response is flushed but not ended.
		/// </summary>
		public void TransmitFile(HttpContext context, Stream stream, string fileName, string contentType, bool asAttachment, bool supportByteRanges = false)
		{
			HttpResponse response = context.Response;
			response.ClearContent();
			response.BufferOutput = false;
			response.ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;
			response.AddHeader("Content-Disposition", (asAttachment ? "attachment" : "inline") + "; filename=\"" + (fileName ?? "file").Replace("\"", "") + "\"; filename*=UTF-8''" + Uri.EscapeDataString(fileName ?? "file"));
			response.AddHeader("X-Content-Type-Options", "nosniff");

			long start = stream.CanSeek ? stream.Position : 0;
			long length = stream.CanSeek ? stream.Length - start : -1;
			long count = length;

			if (supportByteRanges && stream.CanSeek)
			{
				response.AddHeader("Accept-Ranges", "bytes");
				long from, to;
				if (TryParseByteRange(context.Request.Headers["Range"], length, out from, out to))
				{
					response.StatusCode = 206;
					response.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + length);
					stream.Position = start + from;
					count = to - from + 1;
				}
			}

			if (count >= 0)
			{
				response.AddHeader("Content-Length", count.ToString());
			}

			byte[] buffer = new byte[81920];
			long remaining = count;
			while (count < 0 || remaining > 0)
			{
				int read = stream.Read(buffer, 0, count < 0 ? buffer.Length : (int)Math.Min(buffer.Length, remaining));
				if (read <= 0 || !response.IsClientConnected)
				{
					break;
				}

				response.OutputStream.Write(buffer, 0, read);
				remaining -= read;
			}

			response.Flush();
		}

		/// <summary>
		/// Reads "bytes=a-b", "bytes=a-" and "bytes=-n" for a resource of the given length. Several
		/// ranges or an unsatisfiable one give false, and the whole file is sent.
		/// </summary>
		private static bool TryParseByteRange(string rangeHeader, long length, out long from, out long to)
		{
			from = 0;
			to = length - 1;
			if (string.IsNullOrEmpty(rangeHeader) || !rangeHeader.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase) || rangeHeader.Contains(",") || length <= 0)
			{
				return false;
			}

			string[] parts = rangeHeader.Substring(6).Trim().Split('-');
			if (parts.Length != 2)
			{
				return false;
			}

			long a, b;
			if (parts[0].Length == 0)
			{
				if (!long.TryParse(parts[1], out b) || b <= 0)
				{
					return false;
				}
				from = Math.Max(0, length - b);
			}
			else
			{
				if (!long.TryParse(parts[0], out a) || a >= length)
				{
					return false;
				}
				from = a;
				if (parts[1].Length > 0)
				{
					if (!long.TryParse(parts[1], out b) || b < a)
					{
						return false;
					}
					to = Math.Min(b, length - 1);
				}
			}

			return true;
		}

		#endregion

		#region Document display controls

		/// <summary>
		/// An object element that shows the document at url in the browser.
		/// </summary>
		public static Control GetNewObjectControlForDocumentDisplay(string url, string mimeType, string optionalStyleCss)
		{
			HtmlGenericControl obj = new HtmlGenericControl("object");
			obj.Attributes["data"] = url;
			obj.Attributes["type"] = mimeType;
			if (!string.IsNullOrEmpty(optionalStyleCss))
			{
				obj.Attributes["style"] = optionalStyleCss;
			}

			// Browsers that cannot show the type offer the file instead.
			obj.Controls.Add(GetNewAnchorControlForDocumentDownload(url));
			return obj;
		}

		public static string GetNewObjectControlForDocumentDisplayAsString(string url, string mimeType, string optionalStyleCss)
		{
			return RenderControlToString(GetNewObjectControlForDocumentDisplay(url, mimeType, optionalStyleCss));
		}

		/// <summary>
		/// A video element playing the document at url.
		/// </summary>
		public static Control GetNewVideoControlForDocumentDisplay(string url, string mimeType, string optionalStyleCss)
		{
			HtmlGenericControl video = new HtmlGenericControl("video");
			video.Attributes["controls"] = "controls";
			if (!string.IsNullOrEmpty(optionalStyleCss))
			{
				video.Attributes["style"] = optionalStyleCss;
			}

			HtmlGenericControl source = new HtmlGenericControl("source");
			source.Attributes["src"] = url;
			source.Attributes["type"] = mimeType;
			video.Controls.Add(source);
			video.Controls.Add(GetNewAnchorControlForDocumentDownload(url));
			return video;
		}

		/// <summary>
		/// A link that downloads the document at url.
		/// </summary>
		public static Control GetNewAnchorControlForDocumentDownload(string url)
		{
			HtmlAnchor anchor = new HtmlAnchor();
			anchor.HRef = url;
			anchor.Attributes["download"] = "";
			anchor.InnerText = "Download";
			return anchor;
		}

		private static string RenderControlToString(Control control)
		{
			StringBuilder sb = new StringBuilder();
			using (StringWriter sw = new StringWriter(sb))
			using (HtmlTextWriter hw = new HtmlTextWriter(sw))
			{
				control.RenderControl(hw);
			}
			return sb.ToString();
		}

		#endregion

		#region Controls

		public static Control FindControlRecursive(Control control, string id)
		{
			return HtmlHelper.FindControlRecursive(control, id);
		}

		/// <summary>
		/// The posted values of the user control's own child controls, keyed by the child's ID. The
		/// child controls that a user control builds on each request are found in the form by the
		/// prefix of the user control's ClientID.
		/// </summary>
		public static NameValueCollection GetPostBackDataForUserControl(NameValueCollection form, string userControlClientId)
		{
			NameValueCollection result = new NameValueCollection();
			if (form == null || string.IsNullOrEmpty(userControlClientId))
			{
				return result;
			}

			string prefix = userControlClientId + "_";
			foreach (string key in form.AllKeys)
			{
				if (key == null)
				{
					continue;
				}

				// Form keys are UniqueIDs ('$' separated); the ClientID uses '_'.
				string clientKey = key.Replace('$', '_');
				if (clientKey.StartsWith(prefix, StringComparison.Ordinal) && clientKey.Length > prefix.Length)
				{
					string id = key.Substring(key.LastIndexOf('$') + 1);
					result[id] = form[key];
				}
			}

			return result;
		}

		/// <summary>
		/// Shows or hides the control with the given ID under controls. It stays rendered (hidden
		/// with display:none) so that client script can show it later.
		/// </summary>
		public static void SetInitialControlVisibility(ControlCollection controls, string controlId, bool visible)
		{
			foreach (Control c in controls)
			{
				Control control = c.ID == controlId ? c : FindControlRecursive(c, controlId);
				if (control == null)
				{
					continue;
				}

				if (control is WebControl)
				{
					SetDisplay(((WebControl)control).Style, visible);
				}
				else if (control is HtmlControl)
				{
					SetDisplay(((HtmlControl)control).Style, visible);
				}
				else
				{
					control.Visible = visible;
				}
				return;
			}
		}

		private static void SetDisplay(CssStyleCollection style, bool visible)
		{
			if (visible)
			{
				style.Remove("display");
			}
			else
			{
				style["display"] = "none";
			}
		}

		#endregion

		#region Exception logging

		/// <summary>
		/// Writes the exception to the application event log. Logging never throws.
		/// </summary>
		public static void LogException(Exception ex)
		{
			LogException(ex, EventLogEntryType.Error);
		}

		public static void LogException(Exception ex, EventLogEntryType entryType)
		{
			if (ex == null)
			{
				return;
			}

			try
			{
				EventLog.WriteEntry(EventLogSource, CorrelationId.AppendToLogMessage(ExceptionToEventLogString(ex)), entryType);
			}
			catch
			{
				// The event log may be unavailable (no source, no rights); the exception is then
				// handed to the business objects' log.
				try
				{
					LogHelper.Log(ex);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The exception and its inner exceptions (type, message, stack trace) with the request's
		/// URL and user, cut to what the event log accepts.
		/// </summary>
		public static string ExceptionToEventLogString(Exception ex)
		{
			StringBuilder sb = new StringBuilder();

			try
			{
				HttpContext context = HttpContext.Current;
				if (context != null && context.Handler != null)
				{
					sb.AppendLine("URL: " + context.Request.Url);
					if (context.Session != null)
					{
						sb.AppendLine("User: " + context.Session[WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string]);
					}
					sb.AppendLine();
				}
			}
			catch
			{
				// No request (e.g. on a background thread).
			}

			int level = 0;
			for (Exception current = ex; current != null; current = current.InnerException, level++)
			{
				if (level > 0)
				{
					sb.AppendLine();
					sb.AppendLine("Inner exception (" + level + "):");
				}
				sb.AppendLine(current.GetType().FullName + ": " + current.Message);
				if (current.StackTrace != null)
				{
					sb.AppendLine(current.StackTrace);
				}
			}

			string result = sb.ToString();
			return result.Length > MaxEventLogEntryLength ? result.Substring(0, MaxEventLogEntryLength) : result;
		}

		#endregion
	}
}
