/*
 * Page view that can show a no-permission error and exposes the catalog and document type the user
 * selected.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public interface DefaultDocTypesView_I : IViewBase
	{
		#region UI
		bool ShowNoPermissionError { set; }
		#endregion

		#region UI
		string SelectedCatalog { get; }
		string SelectedDocType { get; }
		#endregion
	}
}
