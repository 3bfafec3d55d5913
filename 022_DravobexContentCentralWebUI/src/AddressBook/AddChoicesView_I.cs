using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{
	/// <summary>
	/// Action box that adds address book entries as field choices.
	/// </summary>
	public interface AddChoicesView_I : IUserControlViewBase
	{
	}
}
