/*
 * Request naming the doc type to reclassify a document to.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class ReclassifyDocumentRequest
    {
        public string DocTypeId { get; set; }
    }
}
