/*
 * Reason-for-access shapes: a check over several document ids, a submit that ties a reason to one
 * document, and a provide call that carries a PassThruFormData string with a reason and is
 * answered with a document id and a redirect URL.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CheckReasonForAccessRequest
    {
        public string[] DocumentIds { get; set; }
    }

    public class SubmitReasonForAccessRequest
    {
        public string DocumentId { get; set; }
        public string Reason { get; set; }
    }

    public class ProvideReasonForAccessRequest
    {
        public string PassThruFormData { get; set; }
        public string Reason { get; set; }
    }

    public class ProvideReasonForAccessResponse
    {
        public string DocumentId { get; set; }
        public string RedirectUrl { get; set; }
    }
}
