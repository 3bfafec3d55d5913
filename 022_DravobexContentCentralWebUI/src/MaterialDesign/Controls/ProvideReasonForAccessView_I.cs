/*
 * User-control reason prompt: the pass-through form data round-trips, and Reason is read-only.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls {
	public interface ProvideReasonForAccessView_I : IUserControlViewBase {
		string PassThruFormData { get; set; }
		string Reason { get; }
	}
}
