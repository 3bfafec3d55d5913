using System.Data;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The catalogs in which the user may view documents, by name; the value is the catalog id.
	/// </summary>
	public class OnDemandComboBoxCatalogDataSource : OnDemandComboBox2dDataTableDataSource
	{
		public OnDemandComboBoxCatalogDataSource(User currentUser)
			: base(CreateDataTable(currentUser))
		{
		}

		private static DataTable CreateDataTable(User currentUser)
		{
			DataTable table = CreateNewNameValueDataTable();
			CatalogCollection catalogs = new CatalogCollection();
			if (currentUser != null && catalogs.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocView", false))
			{
				foreach (Catalog catalog in catalogs)
				{
					table.Rows.Add(catalog.Name, catalog.Id.Value.ToString());
				}
			}

			return table;
		}
	}
}
