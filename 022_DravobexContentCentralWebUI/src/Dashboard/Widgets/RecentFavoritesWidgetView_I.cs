/*
 * Recent favorites widget that receives favorite controls one at a time through AddFavorite.
 */
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface RecentFavoritesWidgetView_I : WidgetView_I, IUserControlViewBase {
		void AddFavorite(Control favorite);
	}
}
