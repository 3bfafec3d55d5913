/*
 * Signature-request shapes. The config reports recipient choices and whether requests are allowed
 * or only resends. The request carries the chosen user ids, an optional minimum number of
 * signatures per signatory, and custom email text.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class SignatureRecipientOption
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class RequestSignaturesConfigResponse
    {
        public string DocumentId { get; set; }
        public bool CanRequestSignatures { get; set; }
        public bool ResendOnly { get; set; }
        public string RecipientSelectionMessage { get; set; }
        public List<SignatureRecipientOption> Users { get; set; }
    }

    public class RequestSignaturesRequest
    {
        public string[] UserIds { get; set; }
        /// <summary>
        /// Nullable, so leaving it out gives null rather than 0.
        /// </summary>
        public int? MinimumSignaturesPerSignatory { get; set; }
        public string CustomEmailSubject { get; set; }
        public string CustomEmailBody { get; set; }
    }
}
