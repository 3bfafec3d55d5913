/*
 * Downloads page view that accepts the JavaScript text used to install a search provider.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public interface DownloadsView_I : IViewBase
	{
		#region UI
		string InstallSearchProviderJavaScript { set; }
		#endregion
	}
}
