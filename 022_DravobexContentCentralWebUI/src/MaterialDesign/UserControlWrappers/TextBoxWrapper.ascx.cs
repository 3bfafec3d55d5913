/*
 * Wraps a Material Design TextBox control from markup and exposes it through InnerUserControl, so
 * shared wrapper code can reach the inner text box.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers
{
	public class TextBoxWrapper : MaterialDesignUserControlWrapper
	{
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox InnerTextBox;

        // Properties
        public override UserControl InnerUserControl => InnerTextBox;
	}
}
