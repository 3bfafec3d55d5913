using System.Data;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The user's address book entries that have an email address (or, with forEmail false, a
	/// fax number); the value is the address or number, the text the contact with it.
	/// </summary>
	public class OnDemandComboBoxAddressBookDataSource : OnDemandComboBox2dDataTableDataSource
	{
		public OnDemandComboBoxAddressBookDataSource(User currentUser, bool forEmail)
			: base(CreateDataTable(currentUser, forEmail))
		{
		}

		private static DataTable CreateDataTable(User currentUser, bool forEmail)
		{
			DataTable table = CreateNewNameValueDataTable();
			UserAddressBookItemCollection items = new UserAddressBookItemCollection();
			if (currentUser == null || !currentUser.Id.HasValue)
			{
				return table;
			}

			bool loaded = forEmail ? items.LoadByUserForEmail(currentUser.Id.Value) : items.LoadByUserForFax(currentUser.Id.Value);
			if (loaded)
			{
				foreach (UserAddressBookItem item in items)
				{
					string address = forEmail ? item.Email : item.Fax;
					if (string.IsNullOrEmpty(address))
					{
						continue;
					}

					string text = string.IsNullOrEmpty(item.ContactName) || item.ContactName == address
						? address
						: item.ContactName + " <" + address + ">";
					table.Rows.Add(text, address);
				}
			}

			return table;
		}
	}
}
