/*
 * Receives a form submission and answers it as FDF or as a redirect. OnLoad logs the request, may
 * set the session cookie from the query string, and picks the upload stream: the raw request body,
 * or an FDF built in memory from a posted fieldsJson field. It then hands that stream, the client
 * address and the query string to a CaptureFormUploadPresenter along with this page as its view.
 * ShowSuccess and ShowFailure route through WriteResponse, which returns a redirect to a simple
 * HTML page, a framed FDF that points at a response page, or an FDF that carries the message as
 * its status.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
	public partial class CaptureFormUpload : System.Web.UI.Page, CaptureFormUploadView_I
	{
		#region Events Lifecycle
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Log incoming request details
			try
			{
				string ua = this.Request.UserAgent ?? string.Empty;
				string ct = this.Request.ContentType ?? string.Empty;
				long inLen = 0;
				// Reading Length can throw, for example on a stream that cannot seek, so the error
				// is swallowed and 0 is logged rather than stopping the request.
				try { inLen = this.Request.InputStream != null ? this.Request.InputStream.Length : 0; } catch { }
				string qsid = this.Request.QueryString["id"] ?? "<null>";
				// Only whether sessionId is present is logged, not its value.
				string qssess = this.Request.QueryString["sessionId"] != null ? "<present>" : "<null>";
				Messaging.WriteLogEntry("AdmCCWebsite", $"[CaptureFormUpload] Incoming request\nUserAgent={ua}\nContentType={ct}\nInputStreamLength={inLen}\nQS.id={qsid}\nQS.sessionId={qssess}", EventLogEntryType.Information);
			}
			catch { }

			// With a test query parameter no presenter is created, so nothing is processed and
			// this page writes no response body.
			if (this.Request.QueryString["test"] != null)
				return;

			if (this.Request.QueryString["sessionId"] != null)
			{
				if (this.Response.Cookies.Get("ASP.NET_SessionId") != null)
					this.Response.Cookies.Remove("ASP.NET_SessionId");
				// The existing cookie is removed first so that the response carries only this
				// value for ASP.NET_SessionId.
				this.Response.Cookies.Add(new HttpCookie("ASP.NET_SessionId", this.Request.QueryString["sessionId"]));
			}

			// Pass whichever stream was uploaded into the presenter.
			Stream uploadedStream = this.Request.InputStream;
			// If building the FDF throws, the error is logged and uploadedStream stays as the raw
			// request body.
			try
			{
				// When the form is posted with fieldsJson, use that JSON to construct
				// a simple FDF in-memory and hand that stream to the presenter.
				string fieldsJson = this.Request.Form["fieldsJson"];
				if (!string.IsNullOrEmpty(fieldsJson))
				{
					Messaging.WriteLogEntry("AdmCCWebsite", $"[CaptureFormUpload] Processing fieldsJson, length={fieldsJson.Length}", EventLogEntryType.Information);
					byte[] fdfBytes = BuildSimpleFdfFromJson(fieldsJson);
					// A null result (conversion failed) or an empty one also leaves the raw body
					// as the upload.
					if (fdfBytes != null && fdfBytes.Length > 0)
					{
						Messaging.WriteLogEntry("AdmCCWebsite", $"[CaptureFormUpload] Built FDF from JSON, fdfBytes.Length={fdfBytes.Length}", EventLogEntryType.Information);
						uploadedStream = new MemoryStream(fdfBytes);
					}
					else
					{
						Messaging.WriteLogEntry("AdmCCWebsite", "[CaptureFormUpload] BuildSimpleFdfFromJson returned null or empty", EventLogEntryType.Warning);
					}
				}
			}
			catch (Exception ex)
			{
				Base.Utility.Utility.LogException(new Exception("[CaptureFormUpload] Error processing fieldsJson", ex), EventLogEntryType.Error);
			}

			// The presenter is built last, after the stream choice, so it receives the final
			// stream.
			this._presenter = new CaptureFormUploadPresenter(this, uploadedStream, this.Request.UserHostAddress, this.Request.QueryString);
		}
		#endregion Events Lifecycle

		#region Privates
		/// <summary>
		/// A null action adds no follow-up flag, which is the case for every failure.
		/// </summary>
		private void WriteResponse(string message, bool isSuccess, QCardAction? action = null)
		{
			Response.Clear();
			this.Response.ContentType = "application/vnd.fdf";

			// Check the browser to determine how the response should be handled
			var browser = this.Request.Browser.Browser.ToLowerInvariant();

			// Prefer a redirect-based response (CaptureFormUploadResponseSimple.html) when fieldsJson was posted or a redirect was requested.
			bool preferRedirectByHeader = !string.IsNullOrEmpty(this.Request.Form["fieldsJson"]) || this.Request.QueryString["respondWithRedirect"] == "1";
			// Example: message "OK" with success and Create gives
			// ...Simple.html?response=T0s=&submitStatus=success&postResponseRedirectToCapturePage=1.
			if (preferRedirectByHeader)
			{
				string simplePage = VirtualPathUtility.ToAbsolute("~/Capture/CaptureFormUploadResponseSimple.html");
				string responseParam = "?response=" + System.Convert.ToBase64String(Encoding.UTF8.GetBytes(message));
				// Also provide submitStatus=success|failure so the simple page can show the outcome.
				string submitStatusParam = "&submitStatus=" + (isSuccess ? "success" : "failure");
				string redirectResponse = simplePage + responseParam + submitStatusParam;
				if (action != null)
				{
					switch (action)
					{
						case QCardAction.Create: redirectResponse += "&postResponseRedirectToCapturePage=1"; break;
						case QCardAction.Replace: redirectResponse += "&postResponseRedirectBack=1"; break;
					}
				}

				// For a 302 redirect, clear any previously buffered output (FDF)
				Response.Clear();
				// With endResponse false the request thread is not aborted, and the return stops
				// the FDF body from being written after the redirect.
				Response.Redirect(redirectResponse, endResponse: false);
				return;
			}

			// FDF Container:  The Response Handler is the CaptureFormUploadResponse.aspx page.
			if (browser.Contains("internetexplorer") || browser.Contains("firefox"))
			{
				// For these browsers the FDF's /F entry names the response page, with the message
				// Base64-encoded in the query.
				string frameResponse = VirtualPathUtility.ToAbsolute("~/Capture/CaptureFormUploadResponse.aspx")
					+ "?response=" + System.Convert.ToBase64String(Encoding.UTF8.GetBytes(message));
				if (action != null)
				{
					switch (action)
					{
						case (QCardAction.Create): frameResponse += "&postResponseRedirectToCapturePage=1"; break;
						case (QCardAction.Replace): frameResponse += "&postResponseRedirectBack=1"; break;
					}
				}

				this.Response.Write("%FDF-1.3\n1 0 obj<< /FDF << /F(" + frameResponse + ") >>  >>endobj\ntrailer\n<< /Root 1 0 R >>%%\n");
			}
			else
			{
				// Non Frames Format.  JQuery UI does not appear to be compatible with the above framed response
				this.Response.Write("%FDF-1.3\n1 0 obj<< /FDF << /Status (" + message + ") >> >>endobj\ntrailer\n<< /Root 1 0 R >>%%\n");
			}
		}

		// Simple JSON -> FDF converter (handles primitive values)
		private static byte[] BuildSimpleFdfFromJson(string json)
		{
			try
			{
				var ser = new JavaScriptSerializer();
				// A JSON null yields an empty dictionary, giving an FDF whose Fields array is
				// empty.
				var dict = ser.Deserialize<System.Collections.Generic.Dictionary<string, object>>(json) ?? new System.Collections.Generic.Dictionary<string, object>();

				var sb = new StringBuilder();
				sb.Append("%FDF-1.2\n");
				sb.Append("1 0 obj\n<< /FDF << /Fields [\n");
				foreach (var kv in dict)
				{
					string key = EscapeFdfString(kv.Key ?? "");
					string val;
					// Booleans map to checkbox states, so {"agree":true,"name":"A(1)"} gives << /T
					// (agree) /V (Yes) >> and << /T (name) /V (A\(1\)) >>.
					if (kv.Value == null) val = "";
					else if (kv.Value is bool) val = (bool)kv.Value ? "Yes" : "Off";
					else val = kv.Value.ToString();
					val = EscapeFdfString(val);
					sb.Append("<< /T (").Append(key).Append(") /V (").Append(val).Append(") >>\n");
				}
				sb.Append("] >> >>\nendobj\n");
				sb.Append("trailer\n<< /Root 1 0 R >>\n%%EOF\n");
				return Encoding.ASCII.GetBytes(sb.ToString());
			}
			catch { }
			// Any exception ends up here, so OnLoad falls back to the raw request body.
			return null;
		}

		private static string EscapeFdfString(string s)
		{
			if (string.IsNullOrEmpty(s)) return "";
			// Backslashes are escaped first so the backslashes added for parentheses are not
			// doubled, and line breaks become spaces.
			return s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", " ").Replace("\n", " ");
		}
		#endregion Privates

		#region Methods: Public
		public void ShowSuccess(QCardAction action)
		{
			this.WriteResponse(Properties.Resources.capture_SubmitSuccessful, true, action);
		}

		public void ShowFailure(string? overrideMessage = null)
		{
			// An empty override counts as absent and uses the default failure text.
			this.WriteResponse(!string.IsNullOrEmpty(overrideMessage) ? overrideMessage : Properties.Resources.capture_SubmitFailure, false);
		}
		#endregion Methods: Public

		#region Properties
		CaptureFormUploadPresenter _presenter { get; set; }
		public Guid? AuthenticatedUser_Id
		{
			// Read from the current HttpContext on every access.
			get { return Security.Authentication.GetAuthenticatedUser_Id(this.Context); }
		}
		#endregion Properties
	}
}
