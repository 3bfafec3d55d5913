namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	/// <summary>
	/// Represents a configured result field for the search results grid.
	/// </summary>
	public class ResultFieldConfigDto
	{
		public string FieldId { get; set; }
		public string FieldName { get; set; }
		/// <summary>
		/// Key used by the filter and sort translators, such as "dtf_" followed by the field name.
		/// </summary>
		public string ColumnKey { get; set; }
		public string DisplayName { get; set; }
		/// <summary>
		/// Data type is sent as a string, not as the GridColumn enum.
		/// </summary>
		public string DataType { get; set; }
		/// <summary>
		/// Column position in the results grid.
		/// </summary>
		public int FieldOrder { get; set; }
		public bool IsLineItem { get; set; }

		/// <summary>
		/// Optional per-field display/edit format (for example "M/d/yyyy" for dates).
		/// </summary>
		public string DataFormat { get; set; }

		/// <summary>
		/// Document type id for this column's effective DocTypeField definition.
		/// </summary>
		public string DocTypeId { get; set; }

		/// <summary>
		/// Document type name for this column's effective DocTypeField definition.
		/// </summary>
		public string DocTypeName { get; set; }
	}

	/// <summary>
	/// Response containing configured result fields for a document type.
	/// </summary>
	public class ResultFieldsResponseDto
	{
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		/// <summary>
		/// Starts empty rather than null, so serialized responses always contain an array.
		/// </summary>
		public System.Collections.Generic.List<ResultFieldConfigDto> Fields { get; set; }
			= new System.Collections.Generic.List<ResultFieldConfigDto>();
	}

	/// <summary>
	/// Aggregates result fields across all document types assigned to a catalog.
	/// </summary>
	public class CatalogResultFieldsResponseDto
	{
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		/// <summary>
		/// Merged across the catalog's document types; DocTypeId on each entry shows which type
		/// defined it.
		/// </summary>
		public System.Collections.Generic.List<ResultFieldConfigDto> Fields { get; set; }
			= new System.Collections.Generic.List<ResultFieldConfigDto>();
		/// <summary>
		/// Document types assigned to the catalog.
		/// </summary>
		public System.Collections.Generic.List<DocTypeInfoDto> DocTypes { get; set; }
			= new System.Collections.Generic.List<DocTypeInfoDto>();
	}

	/// <summary>
	/// Minimal document-type record for API responses (id + display name).
	/// </summary>
	public class DocTypeInfoDto
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}
}
