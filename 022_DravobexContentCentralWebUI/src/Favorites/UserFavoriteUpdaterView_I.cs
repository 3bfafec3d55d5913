using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
	/// <summary>
	/// Page that adds or removes a favourite sent by the browser.
	/// </summary>
	public interface UserFavoriteUpdaterView_I : IViewBase
	{
	}
}
