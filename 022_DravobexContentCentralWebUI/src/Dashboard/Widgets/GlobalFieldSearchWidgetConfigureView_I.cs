/*
 * Configures a global field search widget with write-only catalog and global field data sources
 * and a nullable GlobalFieldId. The selected CatalogIds are read back as ids only, while
 * CatalogIdsAndNames is written as Entry_GuidNullable_String entries. GetCatalogListId gives the
 * catalog list's client id.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface GlobalFieldSearchWidgetConfigureView_I : WidgetView_I, IUserControlViewBase {
		OnDemandComboBox2dDataTableDataSource CatalogList { set; }
		OnDemandComboBoxGlobalFieldDataSource GlobalFieldList { set; }
		Nullable<Guid> GlobalFieldId { get; set; }
		List<Guid> CatalogIds { get; }
		List<UserDashboardItem.Entry_GuidNullable_String> CatalogIdsAndNames { set; }
		string GetCatalogListId();
	}
}
