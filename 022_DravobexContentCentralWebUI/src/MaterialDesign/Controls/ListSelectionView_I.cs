/*
 * List selection view that takes a title, a label, the preselected item values and a handler
 * method name. It is fed either a DataSource object or a data source id together with a user
 * control path.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
	public interface ListSelectionView_I : IUserControlViewBase
	{
		string SelectionRecipientHandlerMethodName { set; }
		string Title { set; }
		string Label { set; }
		string SelectedItemValues { set; }
		string OnDemandComboBoxDataSourceId { set; }
		IOnDemandComboBoxDataSource DataSource { set; }
		string OnDemandComboBoxDataUserControl_AppRelativeVirtualPath { set; }
	}
}
