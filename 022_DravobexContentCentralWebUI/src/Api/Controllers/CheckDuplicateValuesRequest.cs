/*
 * Duplicate-value check. The request sends one doc type id and a map of field values, and each
 * DuplicateFieldDto reports one field's value with its existing count and its auto-increment and
 * uniqueness flags.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CheckDuplicateValuesRequest
    {
        public string DocTypeId { get; set; }
        public Dictionary<string, string> FieldValues { get; set; }
    }

    public class DuplicateFieldDto
    {
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Plain int, so it is 0 when unset.
        /// </summary>
        public int ExistingCount { get; set; }
        public bool IsAutoIncrement { get; set; }
        public bool RequireUniqueValue { get; set; }
    }
}
