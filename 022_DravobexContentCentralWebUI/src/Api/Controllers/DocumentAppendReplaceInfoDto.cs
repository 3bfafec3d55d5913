/*
 * Details of an existing document for appending or replacing content: its file name, doc type,
 * catalog, whether it is a PDF, and whether the prepend option is allowed.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DocumentAppendReplaceInfoDto
    {
        public string DocumentId { get; set; }
        public string FileName { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public bool IsPdf { get; set; }
        public bool AllowPrependOption { get; set; }
    }
}
