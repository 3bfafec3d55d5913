/*
 * Sends any request for the Sage 50 integration folder's default page on to its integration
 * collection page, keeping the incoming query string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50
{
    public class Default : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The query is appended only when one exists, so a bare request redirects without a
            // trailing question mark.
            string collectionUrl = "~/Admin/Integration/Sage50/IntegrationCollection.aspx" +
                                   (Request.QueryString.Count > 0 ? "?" + Request.QueryString.ToString() : "");
            Response.Redirect(collectionUrl);
        }
    }
}
