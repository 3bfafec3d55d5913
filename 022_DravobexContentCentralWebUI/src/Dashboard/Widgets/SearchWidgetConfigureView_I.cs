/*
 * Configures a search widget: the catalog data source is write-only, and CatalogId reads and
 * writes a choice that may be null.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface SearchWidgetConfigureView_I : WidgetView_I, IUserControlViewBase {
		OnDemandComboBoxCatalogDataSource CatalogList { set; }
		Nullable<Guid> CatalogId { get; set; }
	}
}
