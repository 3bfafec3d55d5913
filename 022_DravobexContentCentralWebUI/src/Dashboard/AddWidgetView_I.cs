/*
 * Exposes the widget type to add as nullable, so callers must handle the case with no value.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.Dashboard {
	public interface AddWidgetView_I : IUserControlViewBase {
		Nullable<UserDashboardItem.WidgetType> WidgetType { get; }
	}
}
