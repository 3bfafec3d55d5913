/*
 * Configures a folder widget. The catalog list data source is write-only, and CatalogId holds the
 * nullable choice. Folder level controls are added one at a time, and script text goes to the
 * initial scripts container.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface FolderWidgetConfigureView_I : WidgetView_I, IUserControlViewBase {
		OnDemandComboBoxCatalogDataSource CatalogList { set; }
		Nullable<Guid> CatalogId { get; set; }
		void AddFolderLevelControl(Control c);
		void AddScriptContentToInitialScriptsContainer(string scriptContent);
	}
}
