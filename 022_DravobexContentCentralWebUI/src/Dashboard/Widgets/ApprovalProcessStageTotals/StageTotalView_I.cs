/*
 * Receives one approval stage total through write-only setters, including an IsSubheading flag
 * that marks a heading row.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalProcessStageTotals {
	public interface StageTotalView_I : WidgetView_I, IUserControlViewBase {
		string CatalogNameForFiltering { set; }
		string DocTypeNameForFiltering { set; }
		string ApprovalProcessNameForFiltering { set; }
		/// <summary>
		/// The display name is separate from the filtering name and position, so the text shown can
		/// differ from the values used to filter.
		/// </summary>
		string StageNameForDisplay { set; }
		string StageNameForFiltering { set; }
		int StagePositionForFiltering { set; }
		int Total { set; }
		bool IsSubheading { set; }
	}
}
