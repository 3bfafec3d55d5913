/*
 * Sends any request for this folder on to the QuickBooks Desktop integration list page, with any
 * query string carried over unchanged, so links to the folder root land on the list.
 */
using System;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop
{
    public class Default : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Redirect to the QuickBooks Desktop integration collection page
            string redirectUrl = "~/Admin/Integration/QuickBooksDesktop/IntegrationCollection.aspx" + 
                (Request.QueryString.Count > 0 ? "?" + Request.QueryString.ToString() : "");

            Response.Redirect(redirectUrl);
        }
    }
}
