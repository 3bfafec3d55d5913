/*
 * Data holder for one entry list field validation failure, with field id, name, error and message
 * as strings.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    public sealed class EntryListFieldValidationError
    {
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public string Error { get; set; }
        public string Message { get; set; }
    }
}
