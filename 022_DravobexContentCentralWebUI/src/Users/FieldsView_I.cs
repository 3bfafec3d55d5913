/*
 * Fields page view. It takes sortable list items and returns them in their current order as an
 * array. It also offers write-only visibility switches for the no-permission notice, the action
 * buttons and the instructions.
 */
using System.Collections.Generic;
using Controls = Dravobex.ASPNET.Controls.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.Base;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortableListPresenter;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public interface FieldsView_I : IViewBase
	{
		#region Public Methods
		void SetListItems(IEnumerable<ListItem> listItems);
		ListItem[] GetOrderedListItems();
		#endregion

		#region UI
		bool NoViewPermissionVisible { set; }
		bool ActionButtonsVisible { set; }
		bool InstructionsVisible { set; }
		#endregion
	}
}
