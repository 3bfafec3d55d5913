/*
 * Declares a capture page whose only member is a CaptureFormSession instance, created when the
 * page object is built.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Capture {
	public class CaptureFormShow : CaptureBasePage {
		private CaptureFormSession _captureFormSession = new CaptureFormSession();
	}
}
