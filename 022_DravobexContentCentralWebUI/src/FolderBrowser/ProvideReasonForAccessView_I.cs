/*
 * Page-level reason prompt: the pass-through form data round-trips, and Reason is read-only.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser {
	public interface ProvideReasonForAccessView_I : IViewBase {
		string PassThruFormData { get; set; }
		string Reason { get; }
	}
}
