/*
 * Forwards every request to ApprovalQueue.aspx, appending the incoming query string when it has
 * any keys, so links to the folder land on the queue page.
 */
using System;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public class Default : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string url = "~/ApprovalQueue/ApprovalQueue.aspx";

            url += (Request.QueryString.Count > 0 ? "?" + Request.QueryString?.ToString() : "");

            Response.Redirect(url);
        }
    }
}
