/*
 * Shows a folder widget's title and path through write-only setters and takes its redirect
 * location.
 */
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface FolderWidgetView_I : WidgetView_I, IUserControlViewBase {
		string WidgetTitle { set; }
		string FolderPath { set; }
		void SetRedirectLocation(string location);
	}
}
