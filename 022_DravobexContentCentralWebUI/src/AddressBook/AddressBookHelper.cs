using System;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{
	using Dravobex.ContentCentral.WebUI.Properties;
	internal static class AddressBookHelper
	{
		// Ensures that the UserAddressBookItem belongs to the current User, and if so,
		// returns the value from the ContactNameXssSafe field.

		public static String EnsurePermissionAndReturnItemNameXssSafe(UserAddressBookItem uabi, Guid userId)
		{
			if (uabi.UserId != userId)
				throw new Exception(Resources.addressbook_NoPermissionError);

			return uabi.ContactNameXssSafe;
		}

		public static void DeleteNoSave(UserAddressBookItem uabi)
		{
			uabi.MarkAsDeleted();
		}
	}
}
