/*
 * Defines the JSON shapes the admin controller binds and returns: a create request carrying a
 * profile, an access level or explicit scopes, an expiry and per-catalog grants, and the secret
 * response sent once by create and rotate.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public sealed class IntegrationAdminCreateRequest
    {
        public string Name { get; set; }
        public string ProfileId { get; set; }
        public string AccessLevel { get; set; }
        public IList<string> Scopes { get; set; }
        public DateTime? ExpiresUtc { get; set; }
        public IList<IntegrationAdminCatalogGrant> CatalogGrants { get; set; }
    }

    public sealed class IntegrationAdminCatalogGrant
    {
        public Guid CatalogId { get; set; }
        /// <summary>
        /// Read only for preset profiles, where either this flag or a "documents.create" access
        /// kind adds document creation.
        /// </summary>
        public bool AllowDocuments { get; set; }
        public IList<string> AccessKinds { get; set; }
    }

    public sealed class IntegrationAdminSecretResponse
    {
        public Guid Id { get; set; }
        public string Key { get; set; }
        public string RedactedKeyPrefix { get; set; }
        public DateTime? PreviousKeyExpiresUtc { get; set; }
        public string Message { get; set; }
    }
}
