/*
 * Sends every request for this page on to the search page, so the only work done here is the base
 * page load followed by a redirect.
 */
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.Base;
using System;
using Dravobex.ContentCentral.WebUI.NewSearch;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Http.Results;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.InfoBar;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
    public class Default : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The one-argument Response.Redirect ends the response, so later page events do not
            // run for this request.
            Response.Redirect("~/Search/Search.aspx");
        }
    }
}
