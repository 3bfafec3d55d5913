/*
 * Redirects every request for this page to ~/Billing/Billing.aspx, appending the incoming query
 * string when it has any entries so its parameters are kept.
 */
using System;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Billing
{
    public class Default : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string url = "~/Billing/Billing.aspx";
            if (Request.QueryString.Count > 0)
            {
                url += "?" + Request.QueryString?.ToString();
            }
            Response.Redirect(url);
        }
    }
}
