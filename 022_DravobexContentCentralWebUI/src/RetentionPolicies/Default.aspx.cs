/*
 * Sends requests for the retention policies folder's default page straight on to
 * RetentionPolicies.aspx.
 */
using System;


namespace Dravobex.ContentCentral.WebUI.RetentionPolicies
{
    public class Default : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Response.Redirect("~/RetentionPolicies/RetentionPolicies.aspx");
        }
    }
}
