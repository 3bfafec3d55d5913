/*
 * Shows a process name and receives stage total controls one at a time; ShowNoDocsMessage toggles
 * the empty message.
 */
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface ApprovalProcessStageTotalsWidgetView_I : WidgetView_I, IUserControlViewBase {
		void AddStageTotal(Control stageTotal);
		string ProcessName { set; }
		bool ShowNoDocsMessage { set; }
	}
}
