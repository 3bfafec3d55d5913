/*
 * Wraps a Material Design Button control from markup and exposes it through InnerUserControl, so
 * shared wrapper code can work with the inner button.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers
{
	public class ButtonWrapper : MaterialDesignUserControlWrapper
	{
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button InnerButton;

        // Properties
        public override UserControl InnerUserControl => InnerButton;
	}
}
