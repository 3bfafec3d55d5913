/*
 * Request holding a QCard's new position as a string.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class UpdateQCardPositionRequest
    {
        public string Position { get; set; }
    }
}
