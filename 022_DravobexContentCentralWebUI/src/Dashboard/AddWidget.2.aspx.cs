/*
 * Declares the controls the AddWidget markup binds to: the action box title field, the widget type
 * combo whose name WidgetType uses, and the footer text and button group.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Dashboard
{
	public partial class AddWidget : Base.UserControlViewBase, AddWidgetView_I
	{
		protected HtmlInputHidden actionbox_title;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_WidgetTypes;
		protected HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
	}
}
