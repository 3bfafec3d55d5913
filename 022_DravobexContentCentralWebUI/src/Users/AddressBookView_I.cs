using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	/// <summary>
	/// The user's address book list.
	/// </summary>
	public interface AddressBookView_I : IViewBase
	{
	}
}
