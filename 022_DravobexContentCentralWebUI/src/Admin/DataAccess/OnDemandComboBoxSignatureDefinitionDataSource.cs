using System;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The signature definitions of a document type by name; the value is the definition id. With
	/// includeEmptyItem the list starts with an empty-valued entry, so a selected index above 0
	/// means a definition was chosen.
	/// </summary>
	public static class OnDemandComboBoxSignatureDefinitionDataSource
	{
		public static DataTable GetSignatureDefinitionsNameValueDataTable(Guid docTypeId, bool includeEmptyItem)
		{
			DataTable table = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
			if (includeEmptyItem)
			{
				table.Rows.Add(string.Empty, string.Empty);
			}

			SignatureDefinitionCollection definitions = new SignatureDefinitionCollection();
			if (definitions.LoadByDocTypeIdOrdered(docTypeId))
			{
				foreach (SignatureDefinition definition in definitions)
				{
					table.Rows.Add(definition.Name, definition.Id.Value.ToString());
				}
			}

			return table;
		}
	}
}
