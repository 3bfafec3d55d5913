/*
 * Request body with an append/replace Mode string and a flag for inserting at the beginning.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class AppendReplaceQCardRequest
    {
        public string Mode { get; set; }
        public bool InsertAtBeginning { get; set; }
    }
}
