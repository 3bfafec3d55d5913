/*
 * Binds MakeSearchableAction choices to an action list, with a nullable default so that no default
 * may be given. It also exposes the list's client id and a read-write MakeSearchableId.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.CaptureNew {
	public interface MakeSearchableView_I : IUserControlViewBase {
		void SetActionListDataSource(OnDemandComboBoxEnumDataSource<MakeSearchableAction> dataSource, MakeSearchableAction? defaultAction);
		string GetIdForActionList();
		string MakeSearchableId { get; set; }
	}
}
