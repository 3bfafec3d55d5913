/*
 * Sharing shapes plus two small document requests. ShareConfigResponse gives the client its
 * recipients (users, groups, address book), short-link availability and expiration limits.
 * ShareDocumentRequest sends back the chosen recipients and the expiry. RenameDocumentRequest and
 * StartApprovalProcessRequest sit in the same namespace but are separate from sharing.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class ShareRecipientOption
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class ShareConfigResponse
    {
        public string DocumentId { get; set; }
        public string DocumentName { get; set; }
        public bool CanShare { get; set; }
        public bool CanShortLink { get; set; }
        public string ShortLinkUrl { get; set; }
        public List<ShareRecipientOption> Users { get; set; }
        public List<ShareRecipientOption> Groups { get; set; }
        public bool HasEmailServer { get; set; }
        public bool LimitExpiration { get; set; }
        /// <summary>
        /// MaxExpirationMultiplier pairs a nullable count with the MaxExpirationInterval string,
        /// alongside the LimitExpiration flag.
        /// </summary>
        public int? MaxExpirationMultiplier { get; set; }
        public string MaxExpirationInterval { get; set; }
        public List<AddressBookEntry> AddressBook { get; set; }
    }

    public class AddressBookEntry
    {
        public string Email { get; set; }
        public string ContactName { get; set; }
        public string CompanyName { get; set; }
    }

    public class ShareDocumentRequest
    {
        public string[] UserIds { get; set; }
        public string[] GroupIds { get; set; }
        public string[] EmailAddresses { get; set; }
        public bool ShortLinkOnly { get; set; }
        /// <summary>
        /// NeverExpires and the ExpirationMultiplier/ExpirationInterval pair can both be sent; this
        /// type does not choose between them.
        /// </summary>
        public bool NeverExpires { get; set; }
        public int? ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
    }

    public class RenameDocumentRequest
    {
        public string NewName { get; set; }
    }

    public class StartApprovalProcessRequest
    {
        public string ApprovalProcessId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Nullable, so a missing priority stays null.
        /// </summary>
        public int? Priority { get; set; }
        public string Note { get; set; }
        public string AssignmentType { get; set; }
        public string PacketTemplateId { get; set; }
    }
}
