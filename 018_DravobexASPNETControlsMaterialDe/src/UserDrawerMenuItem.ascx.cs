/*
 * Keeps the base user drawer menu item's setup and switches client IDs to static afterwards, so
 * ids render as assigned rather than prefixed by naming containers.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using System.Web.UI.Design;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.DB;
using System.Data.SqlClient;
using Dravobex.ASPNET.Utils.LoginSession;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    public class UserDrawerMenuItem : Dravobex.ASPNET.Controls.MaterialDesign.Components.UserDrawerMenuItem
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;
        }
    }
}
