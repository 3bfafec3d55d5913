/*
 * Sends every request straight on to the dashboard page, so this page never renders content of its
 * own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI
{
    public partial class Default : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Response.Redirect("~/Dashboard/Dashboard.aspx");
        }
    }
}
