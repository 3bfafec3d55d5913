/*
 * Exposes the underlying UserControl and, through the read-only Options property, the direct-scan
 * option control ids.
 */
using Dravobex.ContentCentral.WebUI.Base;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.CaptureNew {
	public interface DirectScanOutputView_I : IUserControlViewBase {
		UserControl GetUserControl();

		DirectScanOptionsClientView_I Options { get; }
	}
}
