using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	/// <summary>
	/// The event viewer list.
	/// </summary>
	public interface EventViewerView_I : IViewBase
	{
	}
}
