/*
 * Doc types that a document can be given. DocumentId and CatalogId are non-nullable Guid values,
 * while each option's Id is a string.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DocumentDocTypeOptionsResponse
    {
        public System.Guid DocumentId { get; set; }
        public System.Guid CatalogId { get; set; }
        public DocumentDocTypeOptionDto[] DocTypes { get; set; }
    }

    public class DocumentDocTypeOptionDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
