/*
 * Redirects requests for this page to WorkQueue.aspx and keeps the query string, so ?id=abc
 * becomes ~/WorkQueue/WorkQueue.aspx?id=abc; with no query values, no ? is appended.
 */
using System;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard;
using Dravobex.ContentCentral.WebUI.Indexing;
using Dravobex.ContentCentral.WebUI.Users;
using Dravobex.ContentCentral.WebUI.WorkQueue;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
	public class Default : System.Web.UI.Page
	{
		#region Event Handlers
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			string newPath = "~/WorkQueue/WorkQueue.aspx" + ((Request.QueryString.Count > 0) ? "?" + Request.QueryString?.ToString() : "");
			Response.Redirect(newPath);
		}
		#endregion
	}
}
