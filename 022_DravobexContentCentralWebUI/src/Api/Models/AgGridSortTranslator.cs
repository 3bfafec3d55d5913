using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
	/// <summary>
	/// Translates ag-Grid sort models to EntitySpaces query parameters.
	/// </summary>
	public static class AgGridSortTranslator
	{
		/// <summary>
		/// Gets sort parameters from ag-Grid sort model.
		/// </summary>
		/// <param name="sortModel">ag-Grid sort model</param>
		/// <param name="columnKeyMap">Optional mapping from column IDs to sort expressions</param>
		/// <returns>Tuple of (TableSortExpression, EsqIndex, OrderDataType, FieldId, Descending)</returns>
		public static (string TableSortExpression, string EsqIndex, DocTypeFieldDataType OrderDataType, string FieldId, bool Descending)
			GetSortParameters(List<AgGridSortModel> sortModel, Dictionary<string, string> columnKeyMap = null)
		{
			// Default sort
			string defaultSortBy = "BaseName";
			// The default source comes from a new DocumentVersionFileCB instance's es.Source.
			string defaultEsqIndex = new DocumentVersionFileCB().es.Source;
			var defaultDataType = DocTypeFieldDataType.Text;
			string defaultFieldId = null;
			var defaultDescending = false;

			if (sortModel == null || sortModel.Count == 0)
			{
				// An empty or null sort model takes the default name sort, ascending.
				return (defaultEsqIndex, defaultSortBy, defaultDataType, defaultFieldId, defaultDescending);
			}

			// Only handle the first sort column (multi-column sorting would require more complex logic)
			var firstSort = sortModel[0];
			var colId = firstSort.ColId;
			// Only "desc" in any case sorts descending; null or other values sort ascending.
			var descending = string.Equals(firstSort.Sort, "desc", StringComparison.OrdinalIgnoreCase);

			// Get esqSource and dataType instances
			var cb = new DocumentVersionFileCB();
			var doc = new Document();
			var dv = new DocumentVersion();
			var dtf = new DocTypeField();

			// Map column IDs to query expressions
			switch (colId?.ToLowerInvariant())
			{
				case "name":
					return (cb.es.Source, "BaseName", DocTypeFieldDataType.Text, defaultFieldId, descending);

				case "catalog":
				case "catalogname":
					return (cb.es.Source, "CatalogName", DocTypeFieldDataType.Text, defaultFieldId, descending);

				case "doctype":
				case "doctypename":
					return (cb.es.Source, "DocTypeName", DocTypeFieldDataType.Text, defaultFieldId, descending);

				case "modifieddate":
				case "datemodified":
					// Date columns sort against the Document source, not the file view.
					return (doc.es.Source, "ModifiedUtc", DocTypeFieldDataType.Date, defaultFieldId, descending);

				case "createddate":
				case "datecreated":
					return (doc.es.Source, "CreatedUtc", DocTypeFieldDataType.Date, defaultFieldId, descending);

				case "size":
				case "filesize":
					return (cb.es.Source, "FileSize", DocTypeFieldDataType.Numeric, defaultFieldId, descending);

				case "pages":
				case "pagescaptured":
					return (cb.es.Source, "PagesCaptured", DocTypeFieldDataType.Numeric, defaultFieldId, descending);

				default:
					// Check for dynamic fields: field_{GUID}
					if (colId != null && colId.StartsWith("field_", StringComparison.OrdinalIgnoreCase))
					{
						var fieldIdStr = colId.Substring("field_".Length);
						// The GUID text is passed as FieldId without being parsed or checked here.
						return (dtf.es.Source, "Name", DocTypeFieldDataType.Text, fieldIdStr, descending);
					}
					break;
			}

			// Default fallback
			return (cb.es.Source, "BaseName", DocTypeFieldDataType.Text, defaultFieldId, descending);
		}
	}
}
