/*
 * Signature queue widget that receives signatory controls one at a time through AddSignatory.
 */
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface SignatureQueueWidgetView_I : WidgetView_I, IUserControlViewBase {
		void AddSignatory(Control signatory);
	}
}
