/*
 * Places widget controls into a numbered dashboard column and toggles the add hint.
 */
using Dravobex.ContentCentral.WebUI.Base;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard {
	public interface DashboardView_I : IViewBase {
		void AddDashboardWidget(int column, Control c);
		bool ShowAddHint { set; }
	}
}
