/*
 * One signature queue entry: it keeps its SignatureSessionSignatory read-write and takes a
 * write-only signatory name.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.SignatureQueue {
	public interface SignatoryView_I : WidgetView_I, IUserControlViewBase {
		SignatureSessionSignatory SignatureSessionSignatory { get; set; }
		string SignatoryName { set; }
	}
}
