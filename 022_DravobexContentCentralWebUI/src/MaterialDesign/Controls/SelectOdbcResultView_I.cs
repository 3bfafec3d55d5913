/*
 * ODBC result picker that appends content into its action box body.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls {
	public interface SelectOdbcResultView_I : IUserControlViewBase {
		void AddContentToActionBoxBody(string content);
	}
}
