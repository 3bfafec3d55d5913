using System.Data;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The global fields, by display name; the value is the field id.
	/// </summary>
	public class OnDemandComboBoxGlobalFieldDataSource : OnDemandComboBox2dDataTableDataSource
	{
		public OnDemandComboBoxGlobalFieldDataSource(User currentUser)
			: base(CreateDataTable())
		{
		}

		private static DataTable CreateDataTable()
		{
			DataTable table = CreateNewNameValueDataTable();
			DocTypeFieldCollection fields = new DocTypeFieldCollection();
			if (fields.LoadGlobalFields())
			{
				foreach (DocTypeField field in fields)
				{
					table.Rows.Add(field.DisplayName ?? field.Name, field.Id.Value.ToString());
				}
			}

			return table;
		}
	}
}
