using System;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The document types of a catalog to which the user may add documents, by name; the value is
	/// the document type id. With includeCreator, types where the user created a document count
	/// too. Without a catalog the list is empty.
	/// </summary>
	public class OnDemandComboBoxDocTypeDataSource : OnDemandComboBox2dDataTableDataSource
	{
		public OnDemandComboBoxDocTypeDataSource(User currentUser, Guid? catalogId, bool includeCreator)
			: base(CreateDataTable(currentUser, catalogId, includeCreator))
		{
		}

		private static DataTable CreateDataTable(User currentUser, Guid? catalogId, bool includeCreator)
		{
			DataTable table = CreateNewNameValueDataTable();
			DocTypeCollection docTypes = new DocTypeCollection();
			if (currentUser != null && catalogId.HasValue
				&& docTypes.LoadByCatalogAndSpecifiedPermission(catalogId.Value, currentUser, "AllowDocAdd", includeCreator))
			{
				foreach (DocType docType in docTypes)
				{
					table.Rows.Add(docType.Name, docType.Id.Value.ToString());
				}
			}

			return table;
		}
	}
}
