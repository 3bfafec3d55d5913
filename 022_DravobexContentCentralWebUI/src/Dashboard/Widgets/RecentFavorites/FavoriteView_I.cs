/*
 * One favorite entry: it keeps its UserDocumentFavorite read-write and takes a write-only display
 * name.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.RecentFavorites {
	public interface FavoriteView_I : WidgetView_I, IUserControlViewBase {
		UserDocumentFavorite UserDocumentFavorite { get; set; }
		string FavoriteName { set; }
	}
}
