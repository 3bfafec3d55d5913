/*
 * Plain data shapes for creating, listing and paging integration clients and their catalog grants,
 * plus two exception types that wrap an inner cause. Creation takes a request carrying scopes and
 * catalog grants and returns the client id with key details, while listing returns pages of items
 * paired with a cursor string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Nullable ExpiresUtc lets a request leave the expiry unset; scopes and grants are plain
    /// lists, so each may be null or empty.
    /// </summary>
    public sealed class IntegrationClientCreateRequest
    {
        public string Name { get; set; }
        public string ProfileId { get; set; }
        public DateTime? ExpiresUtc { get; set; }
        public IList<string> Scopes { get; set; }
        public IList<IntegrationCatalogGrant> CatalogGrants { get; set; }
    }

    /// <summary>
    /// Each grant ties one catalog id to a list of access kinds kept as strings.
    /// </summary>
    public sealed class IntegrationCatalogGrant
    {
        public Guid CatalogId { get; set; }
        public IList<string> AccessKinds { get; set; }
    }

    /// <summary>
    /// Result of a create: the new client id, the key, a redacted prefix of it, and a nullable
    /// expiry for a previous key.
    /// </summary>
    public sealed class IntegrationClientCreated
    {
        public Guid ClientId { get; set; }
        public string Key { get; set; }
        public string RedactedKeyPrefix { get; set; }
        public DateTime? PreviousKeyExpiresUtc { get; set; }
    }

    /// <summary>
    /// Records who performed a lifecycle action, with the IP address held as a string.
    /// </summary>
    public sealed class IntegrationClientLifecycleActor
    {
        public Guid AdministratorUserId { get; set; }
        public string DomainUserName { get; set; }
        public string IpAddress { get; set; }
    }

    public sealed class IntegrationClientListItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ProfileId { get; set; }
        public bool Enabled { get; set; }
        public DateTime CreatedUtc { get; set; }
        public DateTime? LastUsedUtc { get; set; }
        public DateTime? ExpiresUtc { get; set; }
        public DateTime? RevokedUtc { get; set; }
        public string RedactedKeyPrefix { get; set; }
        public IList<string> Scopes { get; set; }
        public int CatalogGrantCount { get; set; }
    }

    /// <summary>
    /// NextCursor is a string token passed back to fetch the following page.
    /// </summary>
    public sealed class IntegrationClientListPage
    {
        public IList<IntegrationClientListItem> Items { get; set; }
        public string NextCursor { get; set; }
    }

    public sealed class IntegrationClientCatalogGrantListItem
    {
        public Guid CatalogId { get; set; }
        public string CatalogName { get; set; }
        public IList<string> AccessKinds { get; set; }
    }

    public sealed class IntegrationClientCatalogGrantPage
    {
        public IList<IntegrationClientCatalogGrantListItem> Items { get; set; }
        public string NextCursor { get; set; }
    }

    /// <summary>
    /// Public, so callers outside this assembly can catch it; the constructor requires both a
    /// message and the inner cause.
    /// </summary>
    public sealed class IntegrationServiceUserCleanupException : Exception
    {
        public IntegrationServiceUserCleanupException(
            string message,
            Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Internal, so it is visible only within this assembly.
    /// </summary>
    internal sealed class IntegrationCommitOutcomeVerificationException : Exception
    {
        internal IntegrationCommitOutcomeVerificationException(
            string message,
            Exception innerException) : base(message, innerException)
        {
        }
    }
}
