/*
 * Zoom view that gives the image's client id and takes its source string.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.CaptureNew {
	public interface DirectScanPageZoomView_I : IUserControlViewBase {
		string GetIdForImage();
		void SetImageSource(string source);
	}
}
