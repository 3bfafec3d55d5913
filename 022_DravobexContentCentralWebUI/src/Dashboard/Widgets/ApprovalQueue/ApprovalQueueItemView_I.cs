/*
 * One approval queue entry: it keeps its ApprovalProcessStep read-write and takes a write-only
 * display name and rejected flag.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalQueue {
	public interface ApprovalQueueItemView_I : WidgetView_I, IUserControlViewBase {
		ApprovalProcessStep ApprovalProcessStep { get; set; }
		string ItemName { set; }
		bool IsRejected { set; }
	}
}
