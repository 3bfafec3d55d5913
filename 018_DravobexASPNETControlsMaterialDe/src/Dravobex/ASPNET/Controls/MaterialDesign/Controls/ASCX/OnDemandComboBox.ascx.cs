/*
 * Runs the base combo box's setup first and then sets static client ID mode, so ids of this
 * control and children that inherit the mode render exactly as assigned in markup.
 */
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.ComponentLoadingQueue;
using Dravobex.ASPNET.Controls.Controls.OnDemandComboBox;
using Dravobex.ASPNET.DB;
using Dravobex.ASPNET.Utils;
using Dravobex.ASPNET.Utils.LoginSession;
using AjaxControlToolkit;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX
{
    public class OnDemandComboBox : Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;
        }
    }
}
