namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// A confirmation message as the data of a successful response.
    /// </summary>
    public class MessageResponse<T>
    {
        public MessageResponse(T message)
        {
            Message = message;
        }

        public T Message { get; set; }
    }
}
