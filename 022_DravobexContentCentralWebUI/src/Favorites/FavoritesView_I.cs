using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
	/// <summary>
	/// The user's favourite documents list.
	/// </summary>
	public interface FavoritesView_I : IViewBase
	{
	}
}
