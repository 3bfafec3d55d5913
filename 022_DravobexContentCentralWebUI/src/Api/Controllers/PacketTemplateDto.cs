/*
 * Packet template list entry holding only an id and a name.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class PacketTemplateDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
