/*
 * Doc type entry offered for capture, with its own id and name and those of its catalog.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CaptureDocTypeDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
    }
}
