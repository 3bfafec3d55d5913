/*
 * Shows a global field's name and builds its input control from DocTypeFieldControlOperations
 * under a control id chosen by the caller.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
	public interface GlobalFieldSearchWidgetView_I : WidgetView_I, IUserControlViewBase {
		string GlobalFieldName { set; }
		void CreateGlobalFieldControl(DocTypeField.DocTypeFieldControlOperations dtfco, string controlId);
	}
}
