using System;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// One submitted search value: the field, its value type ("text", "date", "integer" or
    /// "decimal") and the JSON value.
    /// </summary>
    public sealed class IntegrationDocumentSearchValue
    {
        public Guid FieldId { get; set; }
        public string ValueType { get; set; }
        public JToken Value { get; set; }
    }
}
