/*
 * Approval queue widget that receives its entry controls one at a time through AddItem.
 */
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface ApprovalQueueWidgetView_I : WidgetView_I, IUserControlViewBase {
		void AddItem(Control item);
	}
}
