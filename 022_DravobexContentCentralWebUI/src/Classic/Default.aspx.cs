/*
 * Sends every request for the classic default page straight to the classic home page.
 */
using System;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Classic
{
    public class Default : Page
	{
		#region Overridden Events
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            Response.Redirect("~/Classic/Home/Home.aspx");
		}
		#endregion
	}
}
