/*
 * Entry page of the folder browser that only runs the base load and then redirects every request
 * to FolderBrowser.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.FolderBrowser;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public class Default : System.Web.UI.Page
    {
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			Response.Redirect("~/FolderBrowser/FolderBrowser.aspx");
		}
    }
}
