/*
 * Signature-session settings control contract whose only member fills its sortable list from a
 * sequence of SortableListPresenter list items.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.Base;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortableListPresenter;

namespace Dravobex.ContentCentral.WebUI.Signatures {
	public interface SignatureSessionSettingsView_I : Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase {
		void SetSortableListDataSource(IEnumerable<ListItem> dataSource);
	}
}
