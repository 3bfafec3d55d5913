/*
 * One coding queue entry: it keeps its PostScanDocument read-write and takes a write-only display
 * name.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CodingQueue {
	public interface CodingQueueItemView_I : WidgetView_I, IUserControlViewBase {
		PostScanDocument PostScanDocument { get; set; }
		string ItemName { set; }
	}
}
