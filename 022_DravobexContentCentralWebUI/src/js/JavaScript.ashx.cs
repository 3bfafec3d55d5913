/*
 * HTTP handler that returns JavaScript chosen by the "script" query parameter. Only "deployjava",
 * matched without regard to case, produces content, taken from DeployJava.Script.
 */
using System;
using System.Web;
using System.Collections.Specialized;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.js {
	public class JavaScript : IHttpHandler {
		public static readonly string DeployJava = "deployjava";

		public void ProcessRequest(HttpContext context) {
			context.Response.ContentType = "text/javascript";

			string script = "";
			NameValueCollection coll = context.Request.QueryString;
			// With no parameter the response has only the content type and no body.
			if (coll["script"] == null) {
				return;
			}
			script = coll["script"];

			string strJs = "";

			// Any other script name falls through with an empty string, so the response is sent
			// with Content-Length 0.
			if (string.Compare(script, DeployJava, StringComparison.InvariantCultureIgnoreCase) == 0) {

				DeployJava dj = new DeployJava();
				strJs = dj.Script;
			}

			context.Response.AppendHeader("Content-Length", strJs.Length.ToString("D"));
			context.Response.Write(strJs);
		}

		public bool IsReusable {
			get {
				// Returning false means ASP.NET creates a new handler instance for each request.
				return false;
			}
		}
	}
}
