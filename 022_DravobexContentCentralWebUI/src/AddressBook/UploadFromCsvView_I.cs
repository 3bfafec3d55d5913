using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{
	/// <summary>
	/// Action box that imports address book entries from a CSV file.
	/// </summary>
	public interface UploadFromCsvView_I : IUserControlViewBase
	{
	}
}
