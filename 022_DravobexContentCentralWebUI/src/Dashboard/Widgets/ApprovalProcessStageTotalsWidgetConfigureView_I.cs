/*
 * Configures the stage-totals widget: the process list data source is write-only, and
 * ApprovalProcessId reads and writes the choice, which may be null.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface ApprovalProcessStageTotalsWidgetConfigureView_I : WidgetView_I, IUserControlViewBase {
		OnDemandComboBoxAdminApprovalProcessDataSource ApprovalProcessList { set; }
		Nullable<Guid> ApprovalProcessId { get; set; }
	}
}
