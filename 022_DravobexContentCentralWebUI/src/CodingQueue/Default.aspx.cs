/*
 * Redirects any request for the folder's default page to the coding queue page.
 */
using System;


namespace Dravobex.ContentCentral.WebUI.CodingQueue
{
    public class Default : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Response.Redirect("~/CodingQueue/CodingQueue.aspx");
        }
    }
}
