/*
 * Response shapes for one document and its field values, as the React client receives them. Ids
 * are strings rather than Guids. The creation and change dates are not nullable, while the
 * check-out date is.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	public class DocumentDto
	{
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string CheckedOutBy { get; set; }
		public DateTime? CheckedOutDate { get; set; }
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public string Extension { get; set; }
		public string FieldsVersion { get; set; }
		/// <summary>
		/// Line-item values carry a column id, a column name and a row number next to the field's
		/// own id and name.
		/// </summary>
		public List<FieldValueDto> FieldValues { get; set; }
		public string FolderId { get; set; }
		public string Id { get; set; }
		public bool IsCaptureFormWithRevisions { get; set; }
		public bool IsCheckedOut { get; set; }
		public bool IsFavorite { get; set; }
		public string LegacyDocumentDetailUrl { get; set; }
		public string MimeType { get; set; }
		public string ModifiedBy { get; set; }
		public DateTime ModifiedDate { get; set; }
		public string Name { get; set; }
		public int PageCount { get; set; }
		/// <summary>
		/// A long, so sizes above the Int32 range still fit.
		/// </summary>
		public long Size { get; set; }
		public string ThumbnailUrl { get; set; }
	}

	public class FieldValueDto
	{
		public string DataType { get; set; }
		public int? DateSortKey { get; set; }
		public string DisplayName { get; set; }
		public string DisplayValue { get; set; }
		public string FieldId { get; set; }
		public string FieldName { get; set; }
		public string GlobalFieldId { get; set; }
		public string LineItemColumnId { get; set; }
		public string LineItemColumnName { get; set; }
		public int LineItemRow { get; set; }
		/// <summary>
		/// Typed as object, so its serialized form follows the runtime type of the value stored
		/// here.
		/// </summary>
		public object Value { get; set; }
	}
}
