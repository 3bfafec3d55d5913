using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	/// <summary>
	/// Page that stores a user preference sent by the browser.
	/// </summary>
	public interface UserPreferenceUpdaterView_I : IViewBase
	{
	}
}
