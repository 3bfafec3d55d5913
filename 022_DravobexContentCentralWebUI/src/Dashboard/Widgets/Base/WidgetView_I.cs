/*
 * Base for dashboard widget views: each one holds its UserDashboardItem and takes a write-only
 * update control path.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base {
	public interface WidgetView_I : IUserControlViewBase {
		UserDashboardItem UserDashboardItem { get; set; }
		string UpdateWidgetUserControlPath { set; }
	}
}
