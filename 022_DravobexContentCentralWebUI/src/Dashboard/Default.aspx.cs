/*
 * Redirects every request for this page straight to the Dashboard.aspx page.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Dashboard
{
	public partial class Default : System.Web.UI.Page
	{
		/* page events */
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Response.Redirect("~/Dashboard/Dashboard.aspx");
		}
	}
}
