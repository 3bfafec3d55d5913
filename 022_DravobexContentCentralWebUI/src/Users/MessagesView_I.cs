using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	/// <summary>
	/// The user's messages list.
	/// </summary>
	public interface MessagesView_I : IViewBase
	{
	}
}
