using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base {
	/// <summary>
	/// Base for every dashboard tile and its configure control: carries the dashboard entry the
	/// tile shows and hands the browser the entry id and the path of the control that edits it.
	/// </summary>
	public class Widget : UserControlViewBase, WidgetView_I {
		private UserDashboardItem _userDashboardItem;

		/// <summary>
		/// Set by the dashboard for the tiles it loads; otherwise read from the posted data (the
		/// configure dialog and Ajax calls name the entry there), null when none is named.
		/// </summary>
		public UserDashboardItem UserDashboardItem {
			get {
				if (_userDashboardItem == null && _formData != null)
					_userDashboardItem = DashboardHelper.GetUserDashboardItem(_formData);
				return _userDashboardItem;
			}
			set {
				_userDashboardItem = value;
				if (value != null && value.Id.HasValue)
					AddControl(new HtmlInputHidden { ID = DashboardHelper.keyUserDashboardItemId, Value = value.Id.Value.ToString() });
			}
		}

		public string UpdateWidgetUserControlPath {
			set { AddControl(new HtmlInputHidden { ID = DashboardHelper.keyUpdateWidgetUserControlPath, Value = value }); }
		}

		/// <summary>
		/// The tile's outer element (class "tile" in the markup); null when the markup has none.
		/// </summary>
		protected HtmlGenericControl GetPrimaryContainer() {
			return HtmlHelper.GetGenericControlByClassName(Controls, "tile");
		}
	}
}
