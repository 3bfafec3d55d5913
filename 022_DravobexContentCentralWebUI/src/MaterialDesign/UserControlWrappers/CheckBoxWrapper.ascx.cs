/*
 * Wraps a Material Design CheckBox control from markup and exposes it through InnerUserControl, so
 * shared wrapper code can reach the inner check box.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers
{
	public class CheckBoxWrapper : MaterialDesignUserControlWrapper
	{
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox InnerCheckBox;

        // Properties
        public override UserControl InnerUserControl => InnerCheckBox;
	}
}
