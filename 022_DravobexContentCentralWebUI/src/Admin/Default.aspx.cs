/*
 * Sends every request for the admin folder's default page straight on to the main admin menu.
 */
#region using

using System;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

using Infragistics;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.ListControls;
using Dravobex.ContentCentral.WebUI.Controls;

#endregion using

namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    /// Default page is redirecting to AdminMainMenu.aspx
    /// </summary>
    public class Default : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A redirect without a second argument ends the response, so this page renders
            // nothing.
            Response.Redirect( "~/Admin/AdminMainMenu.aspx" );
        }
    }
}
