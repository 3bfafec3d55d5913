/*
 * Adds only one step to the base card table's setup: client IDs become static, so its own id and
 * every inheriting child's id appear on the page unchanged, without container prefixes.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.DB;
using System.Data.SqlClient;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.Fields;
using Dravobex.ASPNET.Utils.LoginSession;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    public class ContentCardTable : Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardTable
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;
        }
    }
}
