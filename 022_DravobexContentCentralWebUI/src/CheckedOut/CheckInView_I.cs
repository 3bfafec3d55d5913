/*
 * Joins the skippable-action and check-out/in view contracts and adds a write-only
 * CheckInViewType.
 */
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Action.Base;

namespace Dravobex.ContentCentral.WebUI.CheckedOut {
	public interface CheckInView_I : ISkippableActionView, CheckOutInView_I {
		CheckInViewType ViewType { set; }
	}
}
