/*
 * One work queue entry: it keeps its WorkQueueDocument read-write and takes a write-only display
 * name.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.WorkQueue {
	public interface WorkQueueItemView_I : WidgetView_I, IUserControlViewBase {
		WorkQueueDocument WorkQueueDocument { get; set; }
		string ItemName { set; }
	}
}
