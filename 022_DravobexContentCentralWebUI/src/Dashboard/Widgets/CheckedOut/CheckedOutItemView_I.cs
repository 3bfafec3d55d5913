/*
 * One checked-out entry: it keeps its DocumentCheckedOut read-write and takes a write-only display
 * name.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CheckedOut {
	public interface CheckedOutItemView_I : WidgetView_I, IUserControlViewBase {
		DocumentCheckedOut DocumentCheckedOut { get; set; }
		string ItemName { set; }
	}
}
