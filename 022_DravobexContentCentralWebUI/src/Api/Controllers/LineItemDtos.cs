/*
 * Line-item shapes: a field definition, the field list for a doc type, a document's fields with
 * its rows and a read-only flag, and an update carrying new rows. Rows are lists of
 * string-to-string maps, so every cell is a string whatever the field's DataType.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class LineItemFieldDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public bool IsRequired { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// Unlike the capture field DTOs, MaxLength here is a non-nullable int, so an absent limit
        /// shows up as 0.
        /// </summary>
        public int MaxLength { get; set; }
        public string Format { get; set; }
        public List<string> Choices { get; set; }
    }

    public class GetLineItemFieldsResponse
    {
        public string DocTypeId { get; set; }
        public List<LineItemFieldDto> Fields { get; set; }
    }

    public class GetDocumentLineItemsResponse
    {
        public bool HasLineItems { get; set; }
        public List<LineItemFieldDto> Fields { get; set; }
        public List<Dictionary<string, string>> Rows { get; set; }
        public bool IsReadOnly { get; set; }
    }

    public class UpdateLineItemsRequest
    {
        public List<Dictionary<string, string>> Rows { get; set; }
    }
}
