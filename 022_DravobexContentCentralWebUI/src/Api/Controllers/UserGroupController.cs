/*
 * Request bodies for creating and updating a user group. Both carry only a name and a description.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CreateGroupRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class UpdateGroupRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
