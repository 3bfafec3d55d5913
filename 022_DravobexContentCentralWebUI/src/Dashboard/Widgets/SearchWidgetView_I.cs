/*
 * Search widget that takes only a write-only catalog name.
 */
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface SearchWidgetView_I : WidgetView_I, IUserControlViewBase {
		string CatalogName { set; }
	}
}
