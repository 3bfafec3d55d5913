/*
 * Code-behind that redirects any request for the Favorites folder's default page to Favorites.aspx
 * once the base page load has run.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
	public class Default : Page
	{
		protected override void OnLoad(EventArgs e)
        {
			base.OnLoad(e);
			Response.Redirect("~/Favorites/Favorites.aspx");
        }
	}
}
