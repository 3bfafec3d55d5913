/*
 * Sets static client ID mode on the card collection right after base setup, so its id and those of
 * children that inherit the mode render exactly as assigned, not prefixed by containers.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using Dravobex.ASPNET.Utils.LoginSession;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.DB;
using System.Data.SqlClient;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.Fields;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    public class ContentCardCollection : Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardCollection
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;
        }
    }
}
