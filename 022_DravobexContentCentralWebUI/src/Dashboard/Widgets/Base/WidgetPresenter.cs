using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base {
	/// <summary>
	/// Base for the tile and configure presenters: the current user and the dashboard entry of the
	/// view (null when a configure dialog adds a new tile).
	/// </summary>
	public class WidgetPresenter : LocalUserControlMaterialDesignPresenter {
		protected UserDashboardItem _UserDashboardItem { get; set; }

		public WidgetPresenter(WidgetView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax) {
			_UserDashboardItem = view.UserDashboardItem;
		}
	}
}
