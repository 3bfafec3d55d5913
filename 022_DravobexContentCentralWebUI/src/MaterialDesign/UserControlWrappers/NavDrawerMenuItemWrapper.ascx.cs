/*
 * Wraps a NavDrawerMenuItem control from markup and exposes it through InnerUserControl, so shared
 * wrapper code can reach the menu item.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers
{
	public class NavDrawerMenuItemWrapper : MaterialDesignUserControlWrapper
	{
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.NavDrawerMenuItem InnerNavDrawerMenuItem;

        // Properties
        public override UserControl InnerUserControl => InnerNavDrawerMenuItem;
	}
}
