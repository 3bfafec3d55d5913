/*
 * Authenticates an integration key against the database and, on success, builds an
 * IntegrationPrincipal. The principal holds the client's identity, its scopes filtered by profile
 * and its per-catalog access grants. Authenticate parses the key and loads at most one matching
 * secret row. It verifies the secret, then runs scheme, revocation, activation and expiry checks
 * in a fixed order. Scopes, grants and the last-use write all share that one open connection.
 * Rejections come back as a status with a null principal, while SQL errors other than missing
 * columns or tables propagate. The loaded secret hash is zeroed once Authenticate finishes,
 * whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Read-only view of an authenticated client; its profile fields are copied from the
    /// IntegrationClientProfiles entry looked up at construction.
    /// </summary>
    public sealed class IntegrationPrincipal
    {
        private readonly HashSet<string> _scopes;
        /// <summary>
        /// Maps catalog id to the set of access kinds granted; a catalog absent from the map has no
        /// grants at all.
        /// </summary>
        private readonly Dictionary<Guid, HashSet<string>> _catalogGrants;

        public Guid ClientId { get; private set; }
        public Guid ServiceUserId { get; private set; }
        public string Name { get; private set; }
        public string RedactedKeyPrefix { get; private set; }
        public string ProfileId { get; private set; }
        public string ContractId { get; private set; }
        public string ClientValueOwner { get; private set; }
        public string ConnectionLabel { get; private set; }
        public string PreviewFilename { get; private set; }
        /// <summary>
        /// Exposes the internal set itself, which holds only scopes that passed the profile filter.
        /// </summary>
        public IEnumerable<string> Scopes { get { return _scopes; } }

        /// <summary>
        /// Uses the "capturepoint" profile id when the caller supplies none.
        /// </summary>
        internal IntegrationPrincipal(Guid clientId, Guid serviceUserId, string name, string redactedKeyPrefix,
            IEnumerable<string> scopes, Dictionary<Guid, HashSet<string>> catalogGrants)
            : this(clientId, serviceUserId, name, redactedKeyPrefix, "capturepoint", scopes, catalogGrants)
        {
        }

        internal IntegrationPrincipal(Guid clientId, Guid serviceUserId, string name, string redactedKeyPrefix,
            string profileId, IEnumerable<string> scopes, Dictionary<Guid, HashSet<string>> catalogGrants)
        {
            // The profile is looked up first so ProfileId takes the profile's own Id rather than
            // the argument as passed.
            var profile = IntegrationClientProfiles.Get(profileId);
            ClientId = clientId;
            ServiceUserId = serviceUserId;
            Name = name;
            RedactedKeyPrefix = redactedKeyPrefix;
            ProfileId = profile.Id;
            ContractId = profile.ContractId;
            ClientValueOwner = profile.ClientValueOwner;
            ConnectionLabel = profile.DisplayName;
            PreviewFilename = profile.PreviewFilename;
            // Scopes the profile does not allow are dropped here, so HasScope answers false for
            // them even when the database lists them. Null scopes give an empty set, and matching
            // is ordinal, so case must match exactly.
            _scopes = new HashSet<string>(scopes == null ? new string[0] : System.Linq.Enumerable.Where(
                scopes, profile.AllowsScope), StringComparer.Ordinal);
            // The given dictionary is kept by reference, not copied. Null becomes an empty map, so
            // HasCatalogGrant never dereferences null.
            _catalogGrants = catalogGrants ?? new Dictionary<Guid, HashSet<string>>();
        }

        public bool HasScope(string scope) { return scope != null && _scopes.Contains(scope); }
        /// <summary>
        /// True only when the catalog has an entry and its set holds accessKind. The lookup uses
        /// that set's own comparer, which is ordinal for sets built by LoadCatalogGrants.
        /// </summary>
        public bool HasCatalogGrant(Guid catalogId, string accessKind)
        {
            HashSet<string> grants;
            return accessKind != null && _catalogGrants.TryGetValue(catalogId, out grants) && grants.Contains(accessKind);
        }
    }

    public sealed class IntegrationAuthenticationResult
    {
        public IntegrationAuthenticationStatus Status { get; private set; }
        public IntegrationPrincipal Principal { get; private set; }

        internal IntegrationAuthenticationResult(IntegrationAuthenticationStatus status, IntegrationPrincipal principal)
        {
            Status = status;
            Principal = principal;
        }
    }

    public sealed class IntegrationClientAuthenticator
    {
        /// <summary>
        /// Verified against when no secret row matches, so VerifyAndClear still runs for unknown
        /// public ids; its result is discarded in that case because candidate is null.
        /// </summary>
        private static readonly byte[] MissingKeyHash = new byte[]
        {
            0x54, 0xb2, 0x51, 0x0e, 0x6F, 0x68, 0x6b, 0x5c,
            0xF4, 0x74, 0x1A, 0x9a, 0x76, 0x2a, 0x02, 0x3A,
            0x3E, 0x1A, 0xF4, 0x55, 0xB8, 0x0C, 0x01, 0x52,
            0xB0, 0x7A, 0x3f, 0xb0, 0x7A, 0x34, 0x62, 0x34,
        };

        private readonly string _connectionString;
        /// <summary>
        /// Minimum gap between LastUsedUtc writes for one client; CoalesceLastUsed applies it.
        /// </summary>
        private readonly TimeSpan _lastUsedWriteInterval;

        public IntegrationClientAuthenticator()
            : this(Dravobex.ContentCentral.BusinessObjects.DB.EsDefaultConnectionString, TimeSpan.FromMinutes(5))
        {
        }

        internal IntegrationClientAuthenticator(string connectionString, TimeSpan lastUsedWriteInterval)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentException("A database connection is required.", "connectionString");
            _connectionString = connectionString;
            _lastUsedWriteInterval = lastUsedWriteInterval;
        }

        /// <summary>
        /// Only Success carries a principal. Because the checks run in a fixed order, a wrong
        /// secret reports Invalid before any revocation state is revealed, and a key that is both
        /// revoked and expired reports Revoked.
        /// </summary>
        public IntegrationAuthenticationResult Authenticate(string key, DateTime utcNow)
        {
            IntegrationKey.Parsed parsed;
            if (!IntegrationKey.TryParse(key, out parsed))
                return new IntegrationAuthenticationResult(IntegrationAuthenticationStatus.Invalid, null);

            Candidate candidate = null;
            try
            {
                using (var connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    // Looks up by scheme and public id only; the secret itself is checked on the
                    // following lines.
                    candidate = LoadCandidate(connection, parsed.KeyScheme, parsed.PublicId);
                    var storedHash = candidate == null ? MissingKeyHash : candidate.SecretHash;
                    var authenticated = IntegrationKey.VerifyAndClear(parsed, storedHash);

                    // candidate == null must be tested even when verification passed, because in
                    // the missing case verification ran against the placeholder hash.
                    if (!authenticated || candidate == null)
                        return new IntegrationAuthenticationResult(IntegrationAuthenticationStatus.Invalid, null);
                    // A secret whose stored profile expects a different key scheme than the one
                    // presented is reported as Invalid.
                    if (!IsProfileKeySchemeCompatible(candidate.ProfileId, parsed.KeyScheme))
                        return new IntegrationAuthenticationResult(IntegrationAuthenticationStatus.Invalid, null);
                    if (!candidate.ClientEnabled || candidate.ClientRevokedUtc.HasValue ||
                        candidate.SecretRevokedUtc.HasValue)
                        return new IntegrationAuthenticationResult(IntegrationAuthenticationStatus.Revoked, null);
                    // A secret that is not yet active reports Invalid, not Expired; activation
                    // exactly at utcNow is accepted.
                    if (candidate.ActivatesUtc > utcNow)
                        return new IntegrationAuthenticationResult(IntegrationAuthenticationStatus.Invalid, null);
                    // Expiry is inclusive, so an ExpiresUtc equal to utcNow already counts as
                    // expired. Either the client or the secret expiring is enough.
                    if ((candidate.ClientExpiresUtc.HasValue && candidate.ClientExpiresUtc.Value <= utcNow) ||
                        (candidate.SecretExpiresUtc.HasValue && candidate.SecretExpiresUtc.Value <= utcNow))
                        return new IntegrationAuthenticationResult(IntegrationAuthenticationStatus.Expired, null);

                    var scopes = LoadScopes(connection, candidate.ClientId);
                    var catalogGrants = LoadCatalogGrants(connection, candidate.ClientId);
                    // Runs only after every check has passed, so rejected attempts never touch
                    // LastUsedUtc.
                    CoalesceLastUsed(connection, candidate.ClientId, utcNow);
                    return new IntegrationAuthenticationResult(IntegrationAuthenticationStatus.Success,
                        new IntegrationPrincipal(candidate.ClientId, candidate.ServiceUserId,
                        candidate.Name, parsed.RedactedPrefix, candidate.ProfileId, scopes, catalogGrants));
                }
            }
            catch (SqlException error)
            {
                // SQL Server errors 207 (invalid column name) and 208 (invalid object name) mean
                // the schema lacks objects these queries use; they map to DatabaseUpgradeRequired.
                // Any other SqlException is rethrown.
                if (error.Number == 207 || error.Number == 208)
                    return new IntegrationAuthenticationResult(
                        IntegrationAuthenticationStatus.DatabaseUpgradeRequired, null);
                throw;
            }
            finally
            {
                // candidate is declared outside the try so this cleanup reaches the hash on every
                // return and exception path.
                if (candidate != null && candidate.SecretHash != null)
                    Array.Clear(candidate.SecretHash, 0, candidate.SecretHash.Length);
            }
        }

        /// <summary>
        /// Returns false instead of throwing when IntegrationClientProfiles.Get raises
        /// ArgumentException for the profile id. The comparison is ordinal, so scheme case must
        /// match exactly.
        /// </summary>
        internal static bool IsProfileKeySchemeCompatible(string profileId, string keyScheme)
        {
            try
            {
                return string.Equals(IntegrationClientProfiles.Get(profileId).KeyScheme,
                    keyScheme, StringComparison.Ordinal);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when no row matches. The inner join to dbo.[User] also yields null when the
        /// service user row is gone, and Authenticate then treats the key as Invalid.
        /// </summary>
        private static Candidate LoadCandidate(SqlConnection connection, string keyScheme, string publicId)
        {
            const string sql = @"
SELECT TOP (1)
       c.Id, c.ServiceUserId, c.Name, c.Enabled, c.ExpiresUtc, c.RevokedUtc,
       s.SecretHash, s.ActivatesUtc, s.ExpiresUtc, s.RevokedUtc, c.ProfileId
  FROM dbo.IntegrationClientSecret s
  INNER JOIN dbo.IntegrationClient c ON c.Id = s.ClientId
  INNER JOIN dbo.[User] u ON u.Id = c.ServiceUserId
 WHERE s.KeyScheme = @keyScheme AND s.PublicId = @publicId;";

            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@keyScheme", SqlDbType.VarChar, 16).Value = keyScheme;
                command.Parameters.Add("@publicId", SqlDbType.VarChar, 32).Value = publicId;
                using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (!reader.Read()) return null;
                    // Column ordinals follow the SELECT list exactly, so reordering the query
                    // means changing these indexes too.
                    return new Candidate
                    {
                        ClientId = reader.GetGuid(0),
                        ServiceUserId = reader.GetGuid(1),
                        Name = reader.GetString(2),
                        ClientEnabled = reader.GetBoolean(3),
                        ClientExpiresUtc = ReadNullableDate(reader, 4),
                        ClientRevokedUtc = ReadNullableDate(reader, 5),
                        SecretHash = (byte[])reader.GetValue(6),
                        ActivatesUtc = reader.GetDateTime(7),
                        SecretExpiresUtc = ReadNullableDate(reader, 8),
                        SecretRevokedUtc = ReadNullableDate(reader, 9),
                        ProfileId = reader.GetString(10),
                    };
                }
            }
        }

        /// <summary>
        /// Results are ordered by Scope so the list comes back in a stable order; a client with no
        /// rows gets an empty list.
        /// </summary>
        private static List<string> LoadScopes(SqlConnection connection, Guid clientId)
        {
            const string sql = "SELECT Scope FROM dbo.IntegrationClientScope WHERE ClientId = @clientId ORDER BY Scope;";
            var scopes = new List<string>();
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                using (var reader = command.ExecuteReader())
                    while (reader.Read()) scopes.Add(reader.GetString(0));
            }
            return scopes;
        }

        /// <summary>
        /// Groups the rows into one ordinal set per catalog. Repeated rows collapse because
        /// HashSet.Add ignores values already present.
        /// </summary>
        private static Dictionary<Guid, HashSet<string>> LoadCatalogGrants(SqlConnection connection, Guid clientId)
        {
            const string sql = "SELECT CatalogId, AccessKind FROM dbo.IntegrationClientCatalogGrant WHERE ClientId = @clientId ORDER BY CatalogId, AccessKind;";
            var grants = new Dictionary<Guid, HashSet<string>>();
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                {
                    var catalogId = reader.GetGuid(0);
                    HashSet<string> accessKinds;
                    if (!grants.TryGetValue(catalogId, out accessKinds))
                    {
                        accessKinds = new HashSet<string>(StringComparer.Ordinal);
                        grants.Add(catalogId, accessKinds);
                    }
                    accessKinds.Add(reader.GetString(1));
                }
            }
            return grants;
        }

        /// <summary>
        /// Writes only when LastUsedUtc is null or older than utcNow minus the interval. With the
        /// default five minutes, a client last seen 3 minutes ago is left alone, while one seen 6
        /// minutes ago gets both timestamps set to utcNow.
        /// </summary>
        private void CoalesceLastUsed(SqlConnection connection, Guid clientId, DateTime utcNow)
        {
            const string sql = @"
UPDATE dbo.IntegrationClient
   SET LastUsedUtc = @now, UpdatedUtc = @now
 WHERE Id = @clientId
   AND (LastUsedUtc IS NULL OR LastUsedUtc < @cutoff);";
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add("@cutoff", SqlDbType.DateTime2).Value = utcNow - _lastUsedWriteInterval;
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                command.ExecuteNonQuery();
            }
        }

        private static DateTime? ReadNullableDate(SqlDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? (DateTime?)null : reader.GetDateTime(ordinal);
        }

        /// <summary>
        /// Holds one secret row joined with its client; SecretHash is the buffer that Authenticate
        /// clears in its finally block.
        /// </summary>
        private sealed class Candidate
        {
            public Guid ClientId;
            public Guid ServiceUserId;
            public string Name;
            public bool ClientEnabled;
            public DateTime? ClientExpiresUtc;
            public DateTime? ClientRevokedUtc;
            public byte[] SecretHash;
            public DateTime ActivatesUtc;
            public DateTime? SecretExpiresUtc;
            public DateTime? SecretRevokedUtc;
            public string ProfileId;
        }
    }
}
