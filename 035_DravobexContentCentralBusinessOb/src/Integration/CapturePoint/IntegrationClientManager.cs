/*
 * Manages API connections and the service user accounts behind them in SQL Server. Create builds a
 * disabled service user, its per-catalog document-type permissions, a hashed key, scopes and
 * grants. Rotate issues a new key and shortens the old ones, and Revoke disables a connection and
 * its account. Create, Rotate and Revoke each take a named application lock, write inside a
 * serializable transaction with an audit row, and on a failed commit call a verifier that re-reads
 * the exact rows expected. Create records a recovery marker before the service user exists, so a
 * later Create can remove a half-built account. Static helpers answer per-document-type permission
 * questions and page connections and grants with opaque cursors, while schema probes let the
 * user-classification queries return empty results on databases that predate the connection table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Instances carry only a connection string, used by the methods that open their own
    /// SqlConnection. The permission helpers, cursor codecs and validators are static and need no
    /// instance.
    /// </summary>
    public sealed class IntegrationClientManager
    {
        /// <summary>
        /// Upper bound, in days from server time, on a connection's stored expiration.
        /// ValidateConnectionExpirationUtc clamps requests down to it.
        /// </summary>
        internal const int MaximumConnectionLifetimeDays = 365;
        /// <summary>
        /// Extra minutes past the 365-day limit that a requested expiration may reach before it is
        /// rejected rather than clamped.
        /// </summary>
        internal const int MaximumPositiveClientClockSkewMinutes = 5;
        /// <summary>
        /// Per-thread nesting depth of open ServicePermissionWriteScope instances. Because it is
        /// thread-static, a scope opened on one thread counts for nothing on another, and work that
        /// moves to another thread starts at zero there.
        /// </summary>
        [ThreadStatic]
        static int _servicePermissionWriteDepth;
        public const string ServiceUserDeletionBlockedMessage = "This account belongs to an API connection and cannot be deleted. Revoke the connection instead; its service identity and audit history must be retained.";
        public const string ServiceUserModificationBlockedMessage = "This account belongs to an API connection and cannot be edited. Manage or revoke the connection from Administration > API Connections.";
        /// <summary>
        /// Used by each method here that opens a SqlConnection directly. The EntitySpaces entity
        /// loads and saves and the esUtility calls in this class are not given it.
        /// </summary>
        readonly string _connectionString;

        public IntegrationClientManager() : this(DB.EsDefaultConnectionString) { }
        /// <summary>
        /// Lets CleanupPendingServiceUser build a second instance against the same database for its
        /// backing-user check.
        /// </summary>
        internal IntegrationClientManager(string connectionString) => _connectionString = connectionString;
        /// <summary>
        /// True while at least one scope returned by BeginServicePermissionWrite is still
        /// undisposed on the current thread.
        /// </summary>
        internal static bool IsServicePermissionWriteAllowed => _servicePermissionWriteDepth > 0;

        /// <summary>
        /// Callers must dispose the returned scope, normally with using; otherwise the depth stays
        /// raised for the rest of the thread's life. ApplyBackingPermissions is the caller shown
        /// here.
        /// </summary>
        internal static IDisposable BeginServicePermissionWrite()
        {
            // Permission restrictions remain active on the same worker thread.
            // Nested operations therefore retain the authority of the original
            // caller instead of briefly returning to an unrestricted state.
            _servicePermissionWriteDepth++;
            return new ServicePermissionWriteScope();
        }

        /// <summary>
        /// Undo token for exactly one increment of the thread-static depth.
        /// </summary>
        sealed class ServicePermissionWriteScope : IDisposable
        {
            /// <summary>
            /// Guards against a second Dispose removing a level that another, still-open scope
            /// added.
            /// </summary>
            bool _disposed;

            public void Dispose()
            {
                if (_disposed) return;
                _disposed = true;
                // Dispose must run on the thread that opened the scope, because the counter it
                // lowers belongs to whichever thread runs Dispose. The floor check keeps the
                // counter from going below zero.
                if (_servicePermissionWriteDepth > 0) _servicePermissionWriteDepth--;
            }
        }

        /// <summary>
        /// Looks up the permission row keyed by document type, user id and GuidType.User and tests
        /// AllowDocAdd, with a null flag counting as false. If no row is found, the result is
        /// false.
        /// </summary>
        internal static bool HasDirectDocumentAddPermission(Guid serviceUserId, Guid documentTypeId) =>
            HasDirectDocumentPermission(serviceUserId, documentTypeId, permission => permission.AllowDocAdd.GetValueOrDefault());

        /// <summary>
        /// Search needs both view and search set. Because a null flag counts as false, a row with
        /// AllowDocSearch set but AllowDocView null fails.
        /// </summary>
        internal static bool HasDirectDocumentSearchPermission(Guid serviceUserId, Guid documentTypeId) =>
            HasDirectDocumentPermission(serviceUserId, documentTypeId, permission =>
                permission.AllowDocView.GetValueOrDefault() &&
                permission.AllowDocSearch.GetValueOrDefault());

        /// <summary>
        /// The method group resolves to the DocTypePermission overload further down, which reads
        /// the download column by name.
        /// </summary>
        internal static bool HasDirectDocumentDownloadPermission(Guid serviceUserId, Guid documentTypeId) =>
            HasDirectDocumentPermission(
                serviceUserId,
                documentTypeId,
                HasDirectDocumentDownloadPermission);

        /// <summary>
        /// Same pattern, with the flag test delegated to the DocTypePermission overload that
        /// follows.
        /// </summary>
        internal static bool HasDirectDocumentMetadataPermission(Guid serviceUserId, Guid documentTypeId) =>
            HasDirectDocumentPermission(
                serviceUserId,
                documentTypeId,
                HasDirectDocumentMetadataPermission);

        /// <summary>
        /// Requires both view and metadata edit. A null permission makes the null-conditional yield
        /// null, which is not equal to true, so the &amp;&amp; short-circuits before
        /// AllowDocMetaEdit is read.
        /// </summary>
        internal static bool HasDirectDocumentMetadataPermission(DocTypePermission permission) =>
            permission?.AllowDocView.GetValueOrDefault() == true &&
            permission.AllowDocMetaEdit.GetValueOrDefault();

        /// <summary>
        /// Returns true only when one locked join proves all of the following at utcNow. The client
        /// is enabled, unrevoked, unexpired and of profile custom, and its key with the principal's
        /// prefix is active. It holds the documents.update scope and a documents.update grant on
        /// the document's catalog. The document has the given type, that type does not require an
        /// access reason, and the service user's own permission row allows view and metadata edit.
        /// Any failed condition produces no row and so false.
        /// </summary>
        internal static bool LockCurrentDocumentUpdateAccess(
            IntegrationPrincipal principal,
            Guid documentId,
            Guid documentTypeId,
            DateTime utcNow)
        {
            // Must run inside an open write transaction. The UPDLOCK/HOLDLOCK hints only keep
            // locks until the enclosing transaction ends, so without one they would be released
            // when this statement finishes.
            IntegrationMetadataOperations.RequireWriteTransaction();
            var parameters = new esParameters();
            parameters.Add("client", principal.ClientId);
            parameters.Add("user", principal.ServiceUserId);
            // AnsiString sends the prefix as a varchar parameter, the same type InsertSecret uses
            // for the KeyPrefix column.
            parameters.Add("prefix", principal.RedactedKeyPrefix).DbType = System.Data.DbType.AnsiString;
            parameters.Add("document", documentId);
            parameters.Add("type", documentTypeId);
            // DateTime2 keeps the full precision of utcNow, instead of the rounding of datetime,
            // when it is compared with the activation and expiry columns.
            parameters.Add("now", utcNow).DbType = System.Data.DbType.DateTime2;

            // The caller has already opened the optional metadata subdocument
            // while holding its root document transaction. Resolve actor and
            // destination together under UPDLOCK/HOLDLOCK so a concurrent
            // directory or type repair cannot let a now-disabled backing
            // service write the older root snapshot.
            var result = new esUtility().ExecuteScalar(
                esQueryType.Text,
                @"
SELECT c.Id FROM dbo.IntegrationClient c WITH (UPDLOCK,HOLDLOCK)
 INNER JOIN dbo.[User] u WITH (UPDLOCK,HOLDLOCK) ON u.Id=c.ServiceUserId
 INNER JOIN dbo.IntegrationClientSecret k WITH (UPDLOCK,HOLDLOCK) ON k.ClientId=c.Id
 INNER JOIN dbo.IntegrationClientScope s WITH (UPDLOCK,HOLDLOCK) ON s.ClientId=c.Id AND s.Scope='documents.update'
 INNER JOIN dbo.Document d WITH (UPDLOCK,HOLDLOCK) ON d.Id=@document AND d.DocTypeId=@type
 INNER JOIN dbo.DocType t WITH (UPDLOCK,HOLDLOCK) ON t.Id=d.DocTypeId
 INNER JOIN dbo.Catalog catalog WITH (UPDLOCK,HOLDLOCK) ON catalog.Id=t.CatalogId
 INNER JOIN dbo.IntegrationClientCatalogGrant g WITH (UPDLOCK,HOLDLOCK)
  ON g.ClientId=c.Id AND g.CatalogId=t.CatalogId AND g.AccessKind='documents.update'
 INNER JOIN dbo.DocTypePermission p WITH (UPDLOCK,HOLDLOCK)
  ON p.DocTypeId=t.Id AND p.UserId=@user AND p.Type='User'
 WHERE c.Id=@client AND c.ServiceUserId=@user AND c.ProfileId='custom'
  AND c.Enabled=1 AND c.RevokedUtc IS NULL AND (c.ExpiresUtc IS NULL OR c.ExpiresUtc>@now)
  AND k.KeyPrefix=@prefix AND k.RevokedUtc IS NULL AND k.ActivatesUtc<=@now
  AND (k.ExpiresUtc IS NULL OR k.ExpiresUtc>@now)
  AND p.AllowDocView=1 AND p.AllowDocMetaEdit=1 AND ISNULL(t.RequireReasonForAccessInSearchAndFolderBrowser,0)=0;",
                parameters);
            // ExecuteScalar yields null when no row matched. DBNull is treated as a failure as
            // well.
            return result != null && result != DBNull.Value;
        }

        /// <summary>
        /// Serialize an in-place document update with the root document
        /// transaction. Metadata and Build & File validation read user,
        /// security-group, type, concurrently edited document, filing-rule,
        /// and in-flight approval rows. Locking them prevents a parallel
        /// administrative or metadata change from producing an
        /// internally inconsistent snapshot. Staging-file bytes are outside
        /// SQL and are deliberately not locked.
        /// </summary>
        public static User ValidateDocumentUpdateAccess(
            IntegrationPrincipal principal,
            Document document)
        {
            // Every precondition failure raises the same KeyNotFoundException text as the later
            // checks. A caller therefore cannot tell a wrong profile, an absent scope or an absent
            // document id from a document it is not allowed to see.
            if (principal == null ||
                principal.ProfileId != "custom" ||
                !principal.HasScope("documents.update") ||
                document == null ||
                !document.Id.HasValue ||
                !document.DocTypeId.HasValue)
            {
                throw new KeyNotFoundException("The document is not available to this connection.");
            }

            // Everything below runs inside this one scope, so the locks taken by both lock queries
            // are held until the scope ends. The scope is completed only on the success path.
            using (var scope = new DatabaseTransactionScope())
            {
                var locks = new esParameters();
                locks.Add("client", principal.ClientId);
                locks.Add("user", principal.ServiceUserId);
                locks.Add("prefix", principal.RedactedKeyPrefix);
                locks.Add("document", document.Id.Value);
                locks.Add("type", document.DocTypeId.Value);
                locks.Add("now", DateTime.UtcNow);
                // The group named Administrators is read by name with HOLDLOCK, so that row cannot
                // change before the transaction ends.
                locks.Add("administratorGroup", "Administrators");

                // Root document transaction -> live integration authorization
                // -> type, filing, field, and document-version rows -> user,
                // security-group, and approval rows. The live authorization is
                // a prefix of the same shared token as revocation, rotation,
                // maintenance, and service-user deletion, so an already
                // authenticated request cannot begin visibility, metadata,
                // upload, or staging work after administration commits.
                if (!LockCurrentDocumentUpdateAccess(
                        principal,
                        document.Id.Value,
                        document.DocTypeId.Value,
                        DateTime.UtcNow))
                {
                    throw new KeyNotFoundException("The document is not available to this connection.");
                }

                // The SELECT results are discarded; the statements only take locks. The user row
                // gets UPDLOCK and the rest get HOLDLOCK, covering settings sections, limiting
                // field values, group membership, type and document fields, build items and
                // approval data for this user, type and document.
                new esUtility().ExecuteNonQuery(
                    esQueryType.Text,
                    @"
SELECT Id FROM dbo.[User] WITH (UPDLOCK,HOLDLOCK) WHERE Id=@user;
SELECT Id FROM dbo.XmlKeyedSection WITH (HOLDLOCK) WHERE Id IN ('DocPropsSettings','ApprovalProcessSettings');
SELECT Id FROM dbo.UserDocTypePermissionLimitingFieldValue WITH (HOLDLOCK) WHERE UserId=@user;
SELECT GroupId FROM dbo.GroupMembership WITH (HOLDLOCK) WHERE UserId=@user;
SELECT Id FROM dbo.[Group] WITH (HOLDLOCK) WHERE Name=@administratorGroup;
SELECT Id FROM dbo.DocTypeField WITH (HOLDLOCK) WHERE DocTypeId=@type;
SELECT Id FROM dbo.DocumentField WITH (HOLDLOCK) WHERE DocumentId=@document;
SELECT Id FROM dbo.DocTypeFolderBuildItem WITH (HOLDLOCK) WHERE DocTypeId=@type;
SELECT Id FROM dbo.DocTypeFileBuildItem WITH (HOLDLOCK) WHERE DocTypeId=@type;
SELECT Id FROM dbo.ApprovalProcessStep WITH (HOLDLOCK) WHERE DocumentId=@document;
SELECT Id FROM dbo.ApprovalProcess WITH (HOLDLOCK) WHERE DocTypeId=@type;
SELECT Id FROM dbo.ApprovalProcessMember WITH (HOLDLOCK)
 WHERE ApprovalProcessId IN (SELECT Id FROM dbo.ApprovalProcess WHERE DocTypeId=@type);
SELECT fieldPermission.Id FROM dbo.ApprovalProcessMemberFieldPermission fieldPermission WITH (HOLDLOCK)
 INNER JOIN dbo.ApprovalProcessMember apMember ON apMember.Id=fieldPermission.ApprovalProcessMemberId
 INNER JOIN dbo.ApprovalProcess apProcess ON apProcess.Id=apMember.ApprovalProcessId WHERE apProcess.DocTypeId=@type;",
                    locks);

                // These loads run after the locks are taken, so the rows they read cannot change
                // before the scope completes.
                var type = new DocType();
                var serviceUser = new User();
                // Short-circuit order matters: the type must load before its reason flag is read,
                // and the user must load before IsAdministrator is called. An administrator
                // service account is refused even if it passes every other check.
                // DocumentLimitingFieldAccessPolicy adds a per-document check on limiting field
                // values.
                if (!type.LoadByPrimaryKey(document.DocTypeId.Value) ||
                    type.RequireReasonForAccessInSearchAndFolderBrowser.GetValueOrDefault() ||
                    !serviceUser.LoadByPrimaryKey(principal.ServiceUserId) ||
                    serviceUser.IsAdministrator() ||
                    !HasDirectDocumentMetadataPermission(
                        principal.ServiceUserId,
                        document.DocTypeId.Value) ||
                    !DocumentLimitingFieldAccessPolicy.AllowsDocument(
                        serviceUser,
                        document.Id.Value,
                        document.DocTypeId.Value))
                {
                    throw new KeyNotFoundException("The document is not available to this connection.");
                }

                // Completing only here means that every throw above leaves the scope incomplete.
                scope.Complete();
                // The caller receives the loaded service account instead of having to load it
                // again.
                return serviceUser;
            }
        }

        /// <summary>
        /// AllowDocView must be exactly true, so null counts as false. AllowDocDownload is read
        /// through GetColumn by name rather than through a typed property. A null or DBNull value
        /// means no download, and any other value goes through Convert.ToBoolean, so a stored bit
        /// of 1 yields true.
        /// </summary>
        internal static bool HasDirectDocumentDownloadPermission(
            DocTypePermission permission)
        {
            if (permission == null || permission.AllowDocView != true)
            {
                return false;
            }

            var value = permission.GetColumn("AllowDocDownload");
            return value != null &&
                value != DBNull.Value &&
                Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shared loader for the Guid-based checks. A fresh DocTypePermission is loaded for this
        /// type and user, and the predicate runs only when a row was found, so a missing row always
        /// gives false.
        /// </summary>
        static bool HasDirectDocumentPermission(
            Guid serviceUserId,
            Guid documentTypeId,
            Func<DocTypePermission, bool> predicate)
        {
            var permission = new DocTypePermission();
            return permission.LoadByDocTypeAndGuid(
                    documentTypeId,
                    serviceUserId,
                    GuidType.User) &&
                predicate(permission);
        }

        /// <summary>
        /// Wraps the batch query with a one-element array. Guid.Empty is filtered out there, so it
        /// yields false, and so does any database without the connection table.
        /// </summary>
        public bool IsBackingServiceUser(Guid userId) =>
            GetBackingServiceUserIds(new[] { userId }).Contains(userId);

        /// <summary>
        /// Return the subset of user ids that are backing service identities.
        /// Returns an empty set when a legacy-compatible database lacks the
        /// schema 339 identity table.
        /// </summary>
        public ISet<Guid> GetBackingServiceUserIds(IEnumerable<Guid> userIds)
        {
            // Null input becomes empty, empty GUIDs are dropped and duplicates are removed before
            // any connection is opened. If nothing is left, no database call is made.
            var ids = (userIds ?? Enumerable.Empty<Guid>())
                .Where(value => value != Guid.Empty)
                .Distinct()
                .ToArray();
            var result = new HashSet<Guid>();
            if (ids.Length == 0) return result;

            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            {
                connection.Open();
                // On an older schema the empty set is returned. At schema 339 or later without the
                // table, HasServiceIdentitySchema throws instead.
                if (!HasServiceIdentitySchema(connection)) return result;
                // Each statement carries at most 1000 parameters. For example, 2500 ids run as
                // three queries of 1000, 1000 and 500, all on the one open connection.
                for (var offset = 0; offset < ids.Length; offset += 1000)
                {
                    var batch = ids.Skip(offset).Take(1000).ToArray();
                    if (batch.Length == 0) continue;
                    // Parameter names are positional within the batch (@user0, @user1, and so on),
                    // and only these generated names enter the SQL text. The id values travel as
                    // typed UniqueIdentifier parameters.
                    var parameters = batch
                        .Select((_, index) => "@user" + index)
                        .ToArray();
                    using (var command = new System.Data.SqlClient.SqlCommand(
                        "SELECT ServiceUserId FROM dbo.IntegrationClient WHERE ServiceUserId IN (" +
                            string.Join(",", parameters) + ");",
                        connection))
                    {
                        for (var index = 0; index < batch.Length; index++)
                            command.Parameters.Add(
                                    parameters[index],
                                    System.Data.SqlDbType.UniqueIdentifier)
                                .Value = batch[index];
                        // A user backing several connections can return several rows; the HashSet
                        // absorbs the repeats.
                        using (var reader = command.ExecuteReader())
                            while (reader.Read())
                                result.Add(reader.GetGuid(0));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An old SQL schema cannot contain the identity table, preserving
        /// compatibility.
        /// </summary>
        public bool GroupContainsBackingServiceUser(Guid groupId)
        {
            // Guid.Empty is answered false without opening a connection.
            if (groupId == Guid.Empty) return false;
            using (var connection = new System.Data.SqlClient.SqlConnection(
                _connectionString))
            {
                connection.Open();
                // Without the connection table, no group can contain a backing user.
                if (!HasServiceIdentitySchema(connection)) return false;
                using (var command = new System.Data.SqlClient.SqlCommand(
                    @"
SELECT CASE WHEN EXISTS
(
    SELECT 1
      FROM dbo.GroupMembership gm
      INNER JOIN dbo.IntegrationClient client ON client.ServiceUserId = gm.UserId
     WHERE gm.GroupId = @groupId
)
THEN 1 ELSE 0 END;",
                    connection))
                {
                    command.Parameters
                        .Add("@groupId", System.Data.SqlDbType.UniqueIdentifier)
                        .Value = groupId;
                    // EXISTS stops at the first member that backs any connection. No connection
                    // state is filtered, so revoked and disabled connections count too.
                    return Convert.ToInt32(
                            command.ExecuteScalar(),
                            CultureInfo.InvariantCulture) == 1;
                }
            }
        }

        /// <summary>
        /// Batch membership classifier for a user page. It ignores unrelated
        /// groups and preserves compatibility with databases that lack schema
        /// 339 service-identity tables.
        /// </summary>
        public ISet<Guid> GetGroupsContainingBackingServiceUsers(
            IEnumerable<Guid> groupIds)
        {
            // Same normalization as GetBackingServiceUserIds: null, empty GUIDs and duplicates are
            // removed before a connection is opened.
            var ids = (groupIds ?? Enumerable.Empty<Guid>())
                .Where(value => value != Guid.Empty)
                .Distinct()
                .ToArray();
            var result = new HashSet<Guid>();
            if (ids.Length == 0) return result;

            using (var connection = new System.Data.SqlClient.SqlConnection(
                _connectionString))
            {
                connection.Open();
                if (!HasServiceIdentitySchema(connection)) return result;
                // Batched by the thousand like the user lookup. Groups with no member that backs a
                // connection simply never appear in the result.
                for (var offset = 0; offset < ids.Length; offset += 1000)
                {
                    var batch = ids.Skip(offset).Take(1000).ToArray();
                    var parameters = batch
                        .Select((_, index) => "@group" + index)
                        .ToArray();
                    // DISTINCT collapses a group that holds several backing users into one row.
                    using (var command = new System.Data.SqlClient.SqlCommand(
                        @"
SELECT DISTINCT gm.GroupId
  FROM dbo.GroupMembership gm
  INNER JOIN dbo.IntegrationClient client ON client.ServiceUserId = gm.UserId
 WHERE gm.GroupId IN (" + string.Join(",", parameters) + ");",
                        connection))
                    {
                        for (var index = 0; index < batch.Length; index++)
                            command.Parameters.Add(
                                    parameters[index],
                                    System.Data.SqlDbType.UniqueIdentifier)
                                .Value = batch[index];
                        using (var reader = command.ExecuteReader())
                            while (reader.Read())
                                result.Add(reader.GetGuid(0));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// When the connection table exists, a user is left out of the count only if it both backs
        /// a connection and is disabled. Enabled service users and all ordinary users are counted.
        /// Without the table, every user row is counted.
        /// </summary>
        public int CountLicensableUsers()
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(
                _connectionString))
            {
                connection.Open();
                // The schema probe throws for a schema at or above 339 that lacks the table, so
                // the count fails rather than silently including service users.
                var hasServiceIdentities = HasServiceIdentitySchema(connection);
                var sql = hasServiceIdentities
                    ? @"SELECT COUNT(*)
  FROM dbo.[User] u
 WHERE NOT EXISTS (
       SELECT 1
         FROM dbo.IntegrationClient client
        WHERE client.ServiceUserId = u.Id
          AND u.Disabled = 1);"
                    : "SELECT COUNT(*) FROM dbo.[User];";
                using (var command = new System.Data.SqlClient.SqlCommand(
                    sql,
                    connection))
                    return Convert.ToInt32(
                        command.ExecuteScalar(),
                        CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns true when dbo.IntegrationClient exists with a ServiceUserId column. Otherwise it
        /// returns false for schema versions below 339 and throws for 339 and above, so an absent
        /// table is tolerated only on databases that predate it.
        /// </summary>
        static bool HasServiceIdentitySchema(
            System.Data.SqlClient.SqlConnection connection)
        {
            // The version is read before the table probe so that the decision at the end has it.
            // ReadSchemaVersion reports 0 when the version table is absent.
            var schemaVersion = ReadSchemaVersion(connection);
            using (var command = new System.Data.SqlClient.SqlCommand(
                @"
SELECT CASE
         WHEN OBJECT_ID(N'dbo.IntegrationClient', N'U') IS NOT NULL
          AND COL_LENGTH(N'dbo.IntegrationClient', N'ServiceUserId') IS NOT NULL
         THEN 1 ELSE 0
       END;",
                connection))
            {
                if (Convert.ToInt32(
                        command.ExecuteScalar(),
                        CultureInfo.InvariantCulture) == 1)
                    return true;
            }

            // This repository intentionally supports every schema before the
            // backing-user migration for non-integration builds. Newer schema
            // versions guarantee that the missing table is a real corruption,
            // not a legacy upgrade condition to mask.
            if (schemaVersion >= 339)
                throw new InvalidOperationException(
                    "Content Central schema 339 or later is missing the API-connection service-identity table.");
            return false;
        }

        /// <summary>
        /// Reports 0 when dbo.admLOAValidation or its Version column is absent, or when row ID 1 is
        /// absent or NULL; otherwise it returns the stored version as an int. A result of 0 makes
        /// HasServiceIdentitySchema treat the database as older than 339.
        /// </summary>
        static int ReadSchemaVersion(
            System.Data.SqlClient.SqlConnection connection)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(
                @"
SELECT CASE
         WHEN OBJECT_ID(N'dbo.admLOAValidation', N'U') IS NOT NULL
          AND COL_LENGTH(N'dbo.admLOAValidation', N'Version') IS NOT NULL
         THEN 1 ELSE 0
       END;",
                connection))
            {
                // Probing first avoids an invalid-object error from querying a table that does not
                // exist.
                if (Convert.ToInt32(
                        command.ExecuteScalar(),
                        CultureInfo.InvariantCulture) != 1)
                    return 0;
            }

            // A second statement is needed because the version SELECT cannot even compile against
            // a database without the table.
            using (var command = new System.Data.SqlClient.SqlCommand(
                "SELECT Version FROM dbo.admLOAValidation WHERE ID = 1;",
                connection))
            {
                var value = command.ExecuteScalar();
                return value == null || value == DBNull.Value
                    ? 0
                    : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns the generated key value once. Only its hash, public id, scheme and redacted
        /// prefix are written, so the full key cannot be read back from the tables this class
        /// writes.
        /// </summary>
        public IntegrationClientCreated Create(
            IntegrationClientCreateRequest request,
            IntegrationClientLifecycleActor actor,
            DateTime utcNow)
        {
            // Validate normalizes the request in place: it trims the name, removes duplicate
            // scopes and access kinds, and clamps the expiry. The later inserts and the commit
            // verifier both read these normalized values.
            var profile = Validate(request, utcNow);
            ValidateLifecycleActor(actor);
            // Declared outside the lock so that the finally block and the return statement can
            // both reach it.
            IntegrationKey.Generated generated = null;
            var clientId = Guid.NewGuid();
            // The audit text is fixed before any write, so the commit verifier can look for
            // exactly the same Details string.
            var auditDetails = "Created " + profile.DisplayName + " " + clientId.ToString("D");
            // The lock resource name is constant, so every Create contends for the one lock and
            // they run one at a time. The lock is held through the commit.
            using (var provisioningLock = new SqlSessionApplicationLock(_connectionString))
            {
                // Keep the active connection name unique in SQL, while also
                // preventing two concurrent provisioning requests from racing
                // to create distinct backing service identities.
                provisioningLock.Acquire(
                    "ContentCentral:IntegrationClient:Provisioning",
                    "Exclusive",
                    "Another API connection is being created. Retry this operation.");

                // An earlier worker termination can leave a registered
                // recovery marker behind. Run cleanup after acquiring exclusive
                // provisioning ownership, so the worker that died is no longer
                // the owner and the retained service identity is replaced only
                // if completed.
                RecoverPendingServiceUsers();

                // This check commits its own short transaction and does not keep the name
                // reserved. That is why EnsureNameAvailable runs again inside the final
                // transaction.
                EnsureNameAvailablePreflight(request.Name);
                var serviceUserId = Guid.NewGuid();
                // The username is the profile prefix plus the first 20 hex digits of a second
                // GUID, separate from serviceUserId. It must fit the 50-character parameter used
                // for the marker and for the marker's deletion.
                var serviceUserName = profile.ServiceUserNamePrefix +
                    Guid.NewGuid().ToString("N").Substring(0, 20);
                // The marker is committed before the user row exists, so a crash at any later
                // point leaves a record that RecoverPendingServiceUsers finds on the next Create.
                // A failure here happens before the try, so there is nothing to clean up.
                RegisterPendingServiceUser(serviceUserId, serviceUserName, utcNow);
                User serviceUser = null;
                try
                {
                    // Generating the key inside the try means a key failure still triggers cleanup
                    // of the marker.
                    generated = IntegrationKey.Generate(profile.KeyScheme);
                    // The account is saved at once, disabled, and outside the final SQL
                    // transaction. It therefore exists durably even if the connection insert later
                    // rolls back, and the marker is what allows its removal.
                    serviceUser = CreateDisabledServiceUser(
                        serviceUserId,
                        serviceUserName,
                        request.Name,
                        GenerateServicePassword(),
                        profile);
                    // Permission rows are also saved before the transaction. A catalog that no
                    // longer loads throws here and sends control to cleanup.
                    ApplyBackingPermissions(serviceUser.Id.Value, request.CatalogGrants);
                    using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
                    {
                        connection.Open();
                        // Serializable isolation makes the repeated name check and the inserts act
                        // as one unit against concurrent inserts of the same name.
                        using (var transaction = connection.BeginTransaction(System.Data.IsolationLevel.Serializable))
                        {
                            EnsureNameAvailable(connection, transaction, request.Name, null);
                            InsertClient(
                                connection,
                                transaction,
                                clientId,
                                serviceUser.Id.Value,
                                actor.AdministratorUserId,
                                request,
                                utcNow);
                            InsertSecret(connection, transaction, clientId, generated, utcNow, request.ExpiresUtc);
                            InsertScopes(connection, transaction, clientId, request.Scopes);
                            InsertGrants(connection, transaction, clientId, request.CatalogGrants, utcNow);
                            InsertLifecycleAudit(connection, transaction, actor, auditDetails, utcNow);
                            // Removing the marker inside the same transaction ties it to the
                            // connection row. After a commit the service user is authoritative and
                            // no marker remains; after a rollback the marker is still there for
                            // cleanup.
                            DeletePendingServiceUserMarker(
                                connection,
                                transaction,
                                serviceUserId,
                                serviceUserName);
                            // If Commit throws, IsCreateCommitDurablyComplete re-reads the client,
                            // secret, scopes, grants, audit row and marker on a fresh connection.
                            // The failure is ignored only when all of them match exactly.
                            CommitWithExactRecovery(
                                () => transaction.Commit(),
                                () => IsCreateCommitDurablyComplete(
                                    clientId,
                                    serviceUserId,
                                    request,
                                    generated,
                                    actor,
                                    auditDetails,
                                    utcNow));
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Cleanup errors are captured rather than allowed to replace the original
                    // exception.
                    Exception cleanupException = null;
                    try
                    {
                        CleanupPendingServiceUser(serviceUserId, serviceUserName);
                    }
                    catch (Exception cleanupError)
                    {
                        cleanupException = cleanupError;
                    }
                    // When cleanup fails, both exceptions travel together, and the marker stays in
                    // place so the next Create's recovery pass tries again.
                    if (cleanupException != null)
                        throw new IntegrationServiceUserCleanupException(
                            "Content Central could not finish cleaning up a failed API connection. " +
                            "The recovery marker was retained for a safe retry.",
                            new AggregateException(exception, cleanupException));
                    // 2601 and 2627 are the SQL Server error numbers for unique index and unique
                    // constraint violations. They are reported with the same duplicate-name
                    // message that EnsureNameAvailable uses.
                    if (exception is System.Data.SqlClient.SqlException sql &&
                        (sql.Number == 2601 || sql.Number == 2627))
                    {
                        throw new InvalidOperationException(
                            "An API connection with this name already exists.", exception);
                    }
                    // Every other failure is rethrown unchanged once cleanup has completed.
                    throw;
                }
                finally
                {
                    // The hash array is zeroed on every path, including success. The returned key
                    // uses Value and RedactedPrefix, not the hash.
                    if (generated?.SecretHash != null)
                        System.Array.Clear(generated.SecretHash, 0, generated.SecretHash.Length);
                }
            }

            // generated is non-null here, because any path that did not reach Generate threw
            // before this line.
            return new IntegrationClientCreated
            {
                ClientId = clientId,
                Key = generated.Value,
                RedactedKeyPrefix = generated.RedactedPrefix
            };
        }

        /// <summary>
        /// Issues a new key with no expiry and shortens every currently active key of the
        /// connection to a common deadline, which it returns to the caller. A non-blank
        /// expectedProfileId limits the operation to connections of that profile.
        /// </summary>
        public IntegrationClientCreated Rotate(
            Guid clientId,
            IntegrationClientLifecycleActor actor,
            DateTime utcNow,
            string expectedProfileId)
        {
            ValidateLifecycleActor(actor);
            // This value is overwritten inside the transaction by one that also takes the
            // connection and prior-key expirations into account.
            var previousKeyExpiresUtc = PreviousKeyExpirationUtc(utcNow);
            // The requested profile is resolved through IntegrationClientProfiles.Get, and its Id
            // is compared ordinally further down. A blank value means no restriction.
            var requiredProfileId = string.IsNullOrWhiteSpace(expectedProfileId)
                ? null
                : IntegrationClientProfiles.Get(expectedProfileId).Id;
            IntegrationKey.Generated generated = null;
            var auditDetails = "Rotated API connection key " + clientId.ToString("D") +
                " operation " + Guid.NewGuid().ToString("D");
            try
            {
                // The lock resource includes the client id. Rotations and revocations of the same
                // connection wait on each other, while different connections proceed in parallel.
                using (var lifecycle = new SqlSessionApplicationLock(_connectionString))
                {
                    lifecycle.Acquire(
                        LifecycleLockResource(clientId),
                        "Exclusive",
                        "This API connection is already being changed. Retry this operation.");
                    using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
                    {
                        connection.Open();
                        using (var transaction = connection.BeginTransaction(System.Data.IsolationLevel.Serializable))
                        {
                            // The UPDLOCK/HOLDLOCK read throws KeyNotFoundException for a
                            // disabled, revoked or expired connection, and otherwise keeps the row
                            // locked until commit.
                            var activeState = ReadActiveClientState(connection, transaction, clientId, utcNow);
                            var profile = activeState.Profile;
                            // A profile mismatch raises the same not-found message as an inactive
                            // connection.
                            if (requiredProfileId != null &&
                                !string.Equals(profile.Id, requiredProfileId, StringComparison.Ordinal))
                                throw new System.Collections.Generic.KeyNotFoundException(
                                    "The active integration connection was not found.");
                            // Prior secrets are selected with the same active-key predicate as the
                            // UPDATE below, so this list is exactly the set of rows that UPDATE
                            // changes. The verifier counts against it.
                            var priorSecrets = ReadPriorSecretStates(
                                connection,
                                transaction,
                                clientId,
                                utcNow);

                            // Prior-key aliases expire no later than the
                            // connection and no later than 10 minutes from
                            // this rotation.
                            previousKeyExpiresUtc = EffectivePreviousKeyExpirationUtc(
                                utcNow,
                                activeState.ExpiresUtc,
                                from secret in priorSecrets
                                select secret.ExpiresUtc);


                            // The new key uses the scheme of the connection's stored profile.
                            generated = IntegrationKey.Generate(profile.KeyScheme);
                            // Each active prior key keeps the earlier of its own expiry and
                            // @expires, and a NULL expiry becomes @expires, so no prior key stays
                            // open-ended after a rotation. Keys that are not yet active or already
                            // expired are left unchanged.
                            using (var revokeOld = new System.Data.SqlClient.SqlCommand(
                                @"
UPDATE dbo.IntegrationClientSecret
   SET ExpiresUtc = CASE
       WHEN ExpiresUtc IS NULL OR ExpiresUtc > @expires THEN @expires
       ELSE ExpiresUtc END
 WHERE ClientId = @clientId AND RevokedUtc IS NULL AND ActivatesUtc <= @now
   AND (ExpiresUtc IS NULL OR ExpiresUtc > @now);",
                                connection,
                                transaction))
                            {
                                revokeOld.Parameters.Add(
                                    "@expires",
                                    System.Data.SqlDbType.DateTime2).Value = previousKeyExpiresUtc;
                                revokeOld.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                                revokeOld.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                                revokeOld.ExecuteNonQuery();
                            }

                            // The replacement key activates at utcNow and is stored with a NULL
                            // expiry.
                            InsertSecret(connection, transaction, clientId, generated, utcNow, null);
                            InsertLifecycleAudit(connection, transaction, actor, auditDetails, utcNow);
                            // The prior-secret list and the computed deadline are passed along so
                            // IsRotateCommitDurablyComplete can check the exact new expiry of each
                            // old key.
                            CommitWithExactRecovery(
                                () => transaction.Commit(),
                                () => IsRotateCommitDurablyComplete(
                                    clientId,
                                    profile.Id,
                                    generated,
                                    priorSecrets,
                                    previousKeyExpiresUtc,
                                    actor,
                                    auditDetails,
                                    utcNow));
                        }
                    }
                }
            }
            finally
            {
                // Zeroes the hash after success or failure. The key value returned below is not
                // affected.
                if (generated != null)
                    System.Array.Clear(generated.SecretHash, 0, generated.SecretHash.Length);
            }

            return new IntegrationClientCreated
            {
                ClientId = clientId,
                Key = generated.Value,
                RedactedKeyPrefix = generated.RedactedPrefix,
                PreviousKeyExpiresUtc = previousKeyExpiresUtc
            };
        }

        /// <summary>
        /// Base grace period for old keys: ten minutes after utcNow.
        /// </summary>
        internal static DateTime PreviousKeyExpirationUtc(DateTime utcNow) =>
            utcNow.AddMinutes(10);

        /// <summary>
        /// Takes the minimum of now plus ten minutes, the connection expiry and every given
        /// prior-key expiry. Example with no connection expiry: a first rotation at 12:00 gives
        /// 12:10. A second rotation at 12:03 sees live keys expiring at 12:10 and NULL, so it gives
        /// 12:10, not 12:13, and both keys end at 12:10. If the connection expired at 12:05, the
        /// first rotation would give 12:05.
        /// </summary>
        internal static DateTime EffectivePreviousKeyExpirationUtc(
            DateTime utcNow,
            DateTime? connectionExpiresUtc,
            IEnumerable<DateTime?> activePriorSecretExpirations)
        {
            var expiresUtc = PreviousKeyExpirationUtc(utcNow);
            if (connectionExpiresUtc.HasValue && connectionExpiresUtc.Value < expiresUtc)
                expiresUtc = connectionExpiresUtc.Value;
            // A repeated rotation lowers every active prior alias, not just
            // the immediately previous one. All live prior secrets for the
            // connection therefore converge on the same 10-minute grace
            // window.
            if (activePriorSecretExpirations != null)
                foreach (var expiration in activePriorSecretExpirations)
                    if (expiration.HasValue && expiration.Value < expiresUtc)
                        expiresUtc = expiration.Value;
            return expiresUtc;
        }

        /// <summary>
        /// Runs commit, and if it throws, asks proveExactDurableState whether the intended rows are
        /// durably present. True turns the failure into success, and false rethrows the commit
        /// exception with its original stack. An exception from the check is wrapped together with
        /// the commit exception in IntegrationCommitOutcomeVerificationException, so the caller
        /// learns that the outcome is unknown.
        /// </summary>
        internal static void CommitWithExactRecovery(
            Action commit,
            Func<bool> proveExactDurableState)
        {
            if (commit == null) throw new ArgumentNullException("commit");
            if (proveExactDurableState == null) throw new ArgumentNullException("proveExactDurableState");
            try
            {
                commit();
            }
            catch (Exception commitException)
            {
                try
                {
                    // A change that is already durably committed must not be
                    // reported as a failure merely because the commit call
                    // failed after SQL committed.
                    if (proveExactDurableState()) return;
                }
                catch (Exception verificationException)
                {
                    throw new IntegrationCommitOutcomeVerificationException(
                        "Content Central could not prove whether the API connection change committed.",
                        new AggregateException(commitException, verificationException));
                }
                throw;
            }
        }

        /// <summary>
        /// The N format gives 32 hex digits without dashes, so each connection gets its own
        /// fixed-length resource name.
        /// </summary>
        static string LifecycleLockResource(Guid clientId) =>
            "ContentCentral:IntegrationClient:Lifecycle:" + clientId.ToString("N");

        /// <summary>
        /// Repeated calls keep the first RevokedUtc, disable the service user again and add another
        /// audit row. Commit is called directly, without CommitWithExactRecovery, so a failed
        /// commit is always reported as a failure.
        /// </summary>
        public void Revoke(
            Guid clientId,
            IntegrationClientLifecycleActor actor,
            DateTime utcNow,
            string expectedProfileId)
        {
            ValidateLifecycleActor(actor);
            var requiredProfileId = string.IsNullOrWhiteSpace(expectedProfileId)
                ? null
                : IntegrationClientProfiles.Get(expectedProfileId).Id;
            using (var lifecycle = new SqlSessionApplicationLock(_connectionString))
            {
                lifecycle.Acquire(
                    LifecycleLockResource(clientId),
                    "Exclusive",
                    "This API connection is already being changed. Retry this operation.");
                using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction(System.Data.IsolationLevel.Serializable))
                    {
                        Guid serviceUserId;
                        // One batch disables the connection, revokes every secret and moves
                        // still-pending export staging cleanup up to now. Only the OUTPUT row of
                        // the first statement reaches ExecuteScalar, and that row is absent when
                        // the client does not exist or has a different profile.
                        using (var command = new System.Data.SqlClient.SqlCommand(@"
 UPDATE dbo.IntegrationClient
    SET Enabled = 0, RevokedUtc = COALESCE(RevokedUtc, @now), UpdatedUtc = @now
  OUTPUT inserted.ServiceUserId
 WHERE Id = @clientId
   AND (@expectedProfileId IS NULL OR ProfileId = @expectedProfileId);
UPDATE dbo.IntegrationClientSecret
   SET RevokedUtc = COALESCE(RevokedUtc, @now)
 WHERE ClientId = @clientId;
UPDATE dbo.IntegrationDocumentExport
   SET StagingCleanupAvailableUtc=@now
 WHERE ClientId=@clientId AND StagingCleanupUtc IS NULL
   AND StagingCleanupAvailableUtc>@now;",
                            connection,
                            transaction))
                        {
                            command.Parameters.Add(
                                "@now",
                                System.Data.SqlDbType.DateTime2).Value = utcNow;
                            command.Parameters.Add(
                                "@clientId",
                                System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                            command.Parameters.Add(
                                "@expectedProfileId",
                                System.Data.SqlDbType.VarChar,
                                64).Value = (object)requiredProfileId ?? DBNull.Value;
                            // Throwing here leaves the transaction uncommitted, and disposing it
                            // rolls back the secret and export updates the batch already made.
                            var value = command.ExecuteScalar();
                            if (value == null || value == DBNull.Value)
                                throw new KeyNotFoundException("The integration connection was not found.");
                            // The OUTPUT value is the stored ServiceUserId, which the next
                            // statement uses to disable exactly that account.
                            serviceUserId = (Guid)value;
                        }

                        // Disable the backing identity even when the connection
                        // was already revoked or expired. An interrupted repair
                        // or a manually repaired row must not leave a usable
                        // alternate logon.
                        using (var user = new System.Data.SqlClient.SqlCommand(
                            @"
UPDATE dbo.[User]
   SET Disabled = 1,
       AllowChangePassword = 0,
       AllowUpdateProfile = 0
 WHERE Id = @serviceUserId;
IF @@ROWCOUNT <> 1
    THROW 51046, 'The API connection service identity is missing.', 1;",
                            connection,
                            transaction))
                        {
                            user.Parameters.Add(
                                "@serviceUserId",
                                System.Data.SqlDbType.UniqueIdentifier).Value = serviceUserId;
                            user.ExecuteNonQuery();
                        }

                        // The audit row is written in the same transaction, so it commits together
                        // with the revocation.
                        InsertLifecycleAudit(
                            connection,
                            transaction,
                            actor,
                            "Revoked API connection " + clientId.ToString("D"),
                            utcNow);
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Returns only the first 100 connections across all profiles. Later pages require ListPage
        /// with a cursor.
        /// </summary>
        public IList<IntegrationClientListItem> List() =>
            ListPage(null, 100, null).Items;

        /// <summary>
        /// Keyset paging ordered by Name and then Id. The cursor records the last returned pair and
        /// the profile filter, and a cursor made under a different filter is rejected as invalid.
        /// </summary>
        public IntegrationClientListPage ListPage(
            string profileId,
            int pageSize,
            string cursor)
        {
            if (pageSize < 1 || pageSize > 100)
                throw new ArgumentOutOfRangeException(
                    "pageSize",
                    "API connection page size must be between 1 and 100.");
            var requiredProfileId = string.IsNullOrWhiteSpace(profileId)
                ? null
                : IntegrationClientProfiles.Get(profileId).Id;
            string afterName;
            Guid afterId;
            // A null or empty cursor decodes successfully with afterName null, which means the
            // first page.
            if (!TryDecodeListCursor(cursor, requiredProfileId, out afterName, out afterId))
                throw new ArgumentException(
                    "The API connection cursor is not valid.",
                    "cursor");

            var items = new List<IntegrationClientListItem>();
            var byId = new Dictionary<Guid, IntegrationClientListItem>();
            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            {
                connection.Open();
                // The first statement fills a table variable with at most @take rows, and the next
                // two join to it, so key prefixes, grant counts and scopes are fetched only for
                // that page. The key shown is the most recently created one that is live by the
                // database clock, and the grant count counts distinct catalogs, not access rows.
                using (var command = new System.Data.SqlClient.SqlCommand(
                    @"
DECLARE @page TABLE
(
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Name nvarchar(200) NOT NULL,
    ProfileId varchar(64) NOT NULL,
    Enabled bit NOT NULL,
    CreatedUtc datetime2 NOT NULL,
    LastUsedUtc datetime2 NULL,
    ExpiresUtc datetime2 NULL,
    RevokedUtc datetime2 NULL
);

INSERT @page (Id, Name, ProfileId, Enabled, CreatedUtc, LastUsedUtc, ExpiresUtc, RevokedUtc)
SELECT TOP (@take) c.Id, c.Name, c.ProfileId, c.Enabled, c.CreatedUtc,
       c.LastUsedUtc, c.ExpiresUtc, c.RevokedUtc
  FROM dbo.IntegrationClient c
 WHERE (@profileId IS NULL OR c.ProfileId = @profileId)
   AND (@afterName IS NULL OR c.Name > @afterName OR
        (c.Name = @afterName AND c.Id > @afterId))
 ORDER BY c.Name, c.Id;

SELECT p.Id, p.Name, p.ProfileId, p.Enabled, p.CreatedUtc, p.LastUsedUtc,
       p.ExpiresUtc, p.RevokedUtc, activeSecret.KeyPrefix,
       COALESCE(grants.CatalogGrantCount, 0)
  FROM @page p
  OUTER APPLY
  (
      SELECT TOP (1) s.KeyPrefix
        FROM dbo.IntegrationClientSecret s
       WHERE s.ClientId = p.Id AND s.RevokedUtc IS NULL
         AND s.ActivatesUtc <= SYSUTCDATETIME()
         AND (s.ExpiresUtc IS NULL OR s.ExpiresUtc > SYSUTCDATETIME())
       ORDER BY s.CreatedUtc DESC
  ) activeSecret
  LEFT JOIN
  (
      SELECT g.ClientId, COUNT(DISTINCT g.CatalogId) AS CatalogGrantCount
        FROM dbo.IntegrationClientCatalogGrant g
        INNER JOIN @page selected ON selected.Id = g.ClientId
       GROUP BY g.ClientId
  ) grants ON grants.ClientId = p.Id
 ORDER BY p.Name, p.Id;

SELECT scope.ClientId, scope.Scope
  FROM dbo.IntegrationClientScope scope
  INNER JOIN @page selected ON selected.Id = scope.ClientId
 ORDER BY scope.ClientId, scope.Scope;", connection))
                {
                    // One row beyond the page is requested, so whether a next page exists can be
                    // decided without a separate count. Example: with pageSize 2 and three
                    // qualifying rows, two items are returned with a cursor built from the second.
                    command.Parameters.Add(
                        "@take",
                        System.Data.SqlDbType.Int).Value = pageSize + 1;
                    command.Parameters.Add(
                        "@profileId",
                        System.Data.SqlDbType.VarChar,
                        64).Value = (object)requiredProfileId ?? DBNull.Value;
                    command.Parameters.Add(
                        "@afterName",
                        System.Data.SqlDbType.NVarChar,
                        200).Value = (object)afterName ?? DBNull.Value;
                    // @afterId is bound only together with a name. The SQL uses it only in the
                    // tie-break for rows whose Name equals @afterName.
                    command.Parameters.Add(
                        "@afterId",
                        System.Data.SqlDbType.UniqueIdentifier).Value = afterName == null
                            ? (object)DBNull.Value
                            : afterId;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var item = new IntegrationClientListItem
                            {
                                Id = reader.GetGuid(0),
                                Name = reader.GetString(1),
                                ProfileId = reader.GetString(2),
                                Enabled = reader.GetBoolean(3),
                                CreatedUtc = reader.GetDateTime(4),
                                LastUsedUtc = ReadNullableDate(reader, 5),
                                ExpiresUtc = ReadNullableDate(reader, 6),
                                RevokedUtc = ReadNullableDate(reader, 7),
                                RedactedKeyPrefix = reader.IsDBNull(8)
                                    ? null
                                    : reader.GetString(8),
                                CatalogGrantCount = reader.GetInt32(9),
                                Scopes = new List<string>()
                            };
                            items.Add(item);
                            byId.Add(item.Id, item);
                        }
                        // The second result set carries scopes ordered by client. Rows for ids not
                        // in the dictionary are ignored.
                        if (reader.NextResult())
                            while (reader.Read())
                            {
                                IntegrationClientListItem item;
                                if (byId.TryGetValue(reader.GetGuid(0), out item))
                                    item.Scopes.Add(reader.GetString(1));
                            }
                    }
                }
            }

            // The extra row is only page-boundary evidence and is never
            // exposed.
            var hasNext = items.Count > pageSize;
            // The extra row is removed from both the list and the lookup before the cursor is
            // built from the new last item.
            if (hasNext)
            {
                var extra = items[items.Count - 1];
                byId.Remove(extra.Id);
                items.RemoveAt(items.Count - 1);
            }
            var last = items.LastOrDefault();
            return new IntegrationClientListPage
            {
                Items = items,
                NextCursor = hasNext && last != null
                    ? EncodeListCursor(requiredProfileId, last.Name, last.Id)
                    : null
            };
        }

        /// <summary>
        /// Pages one connection's catalog grants by CatalogId, one item per catalog with its access
        /// kinds. The cursor is bound to clientId.
        /// </summary>
        public IntegrationClientCatalogGrantPage ListCatalogGrants(
            Guid clientId,
            string requiredProfileId,
            int pageSize,
            string cursor)
        {
            // Guid.Empty is rejected at once, because the cursor codec treats an empty id as
            // invalid anyway.
            if (clientId == Guid.Empty)
                throw new ArgumentException("A connection id is required.", "clientId");
            if (pageSize < 1 || pageSize > 100)
                throw new ArgumentOutOfRangeException(
                    "pageSize",
                    "Catalog-grant page size must be between 1 and 100.");
            var expectedProfileId = string.IsNullOrWhiteSpace(requiredProfileId)
                ? null
                : IntegrationClientProfiles.Get(requiredProfileId).Id;
            Guid afterCatalogId;
            // An empty cursor yields Guid.Empty, which is bound as NULL further down so paging
            // starts at the first catalog.
            if (!TryDecodeCatalogGrantCursor(cursor, clientId, out afterCatalogId))
                throw new ArgumentException(
                    "The catalog-grant cursor is not valid.",
                    "cursor");

            var items = new List<IntegrationClientCatalogGrantListItem>();
            var byCatalogId = new Dictionary<
                Guid,
                IntegrationClientCatalogGrantListItem>();
            using (var connection = new System.Data.SqlClient.SqlConnection(
                _connectionString))
            {
                connection.Open();
                // The first result set reports whether the connection exists under the profile
                // filter. MAX(c.Name) lets the grouping by catalog carry the name, and the LEFT
                // JOIN keeps grants whose catalog row no longer exists, giving them a NULL name.
                using (var command = new System.Data.SqlClient.SqlCommand(
                    @"
SELECT CASE WHEN EXISTS
(
    SELECT 1 FROM dbo.IntegrationClient
     WHERE Id = @clientId
       AND (@profileId IS NULL OR ProfileId = @profileId)
) THEN 1 ELSE 0 END;

DECLARE @page TABLE
(
    CatalogId uniqueidentifier NOT NULL PRIMARY KEY,
    CatalogName nvarchar(255) NULL
);

INSERT @page (CatalogId, CatalogName)
SELECT TOP (@take) g.CatalogId, MAX(c.Name)
  FROM dbo.IntegrationClientCatalogGrant g
  LEFT JOIN dbo.Catalog c ON c.Id = g.CatalogId
 WHERE g.ClientId = @clientId
   AND (@afterCatalogId IS NULL OR g.CatalogId > @afterCatalogId)
 GROUP BY g.CatalogId
 ORDER BY g.CatalogId;

SELECT CatalogId, CatalogName FROM @page ORDER BY CatalogId;

SELECT g.CatalogId, g.AccessKind
  FROM dbo.IntegrationClientCatalogGrant g
  INNER JOIN @page selected ON selected.CatalogId = g.CatalogId
 WHERE g.ClientId = @clientId
 ORDER BY g.CatalogId, g.AccessKind;",
                    connection))
                {
                    command.Parameters.Add(
                        "@clientId",
                        System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                    command.Parameters.Add(
                        "@profileId",
                        System.Data.SqlDbType.VarChar,
                        64).Value = (object)expectedProfileId ?? DBNull.Value;
                    // Same over-fetch-by-one scheme as ListPage: pageSize + 1 catalogs are
                    // selected to detect a next page.
                    command.Parameters.Add(
                        "@take",
                        System.Data.SqlDbType.Int).Value = pageSize + 1;
                    command.Parameters.Add(
                        "@afterCatalogId",
                        System.Data.SqlDbType.UniqueIdentifier).Value =
                            afterCatalogId == Guid.Empty
                                ? (object)DBNull.Value
                                : afterCatalogId;
                    using (var reader = command.ExecuteReader())
                    {
                        // A connection that does not exist, or that exists under another profile,
                        // is reported as not found before any grant is read.
                        if (!reader.Read() || reader.GetInt32(0) != 1)
                            throw new KeyNotFoundException(
                                "The API connection was not found.");
                        // The page rows form the second result set. If it is absent, the batch did
                        // not complete as written.
                        if (!reader.NextResult())
                            throw new InvalidOperationException(
                                "Catalog-grant results were incomplete.");
                        while (reader.Read())
                        {
                            var catalogId = reader.GetGuid(0);
                            // A catalog deleted after the grant was made is still listed, with a
                            // placeholder name built from its id, rather than dropped.
                            var item = new IntegrationClientCatalogGrantListItem
                            {
                                CatalogId = catalogId,
                                CatalogName = reader.IsDBNull(1)
                                    ? "Catalog unavailable (" + catalogId.ToString("D") + ")"
                                    : reader.GetString(1),
                                AccessKinds = new List<string>()
                            };
                            items.Add(item);
                            byCatalogId.Add(catalogId, item);
                        }
                        // Access kinds arrive ordered per catalog and are attached through the
                        // lookup. Rows for catalogs outside the page are skipped.
                        if (reader.NextResult())
                            while (reader.Read())
                            {
                                IntegrationClientCatalogGrantListItem item;
                                if (byCatalogId.TryGetValue(
                                        reader.GetGuid(0),
                                        out item))
                                    item.AccessKinds.Add(reader.GetString(1));
                            }
                    }
                }
            }

            // The extra catalog is removed from both collections before the cursor is built from
            // the new last item.
            var hasNext = items.Count > pageSize;
            if (hasNext)
            {
                var extra = items[items.Count - 1];
                byCatalogId.Remove(extra.CatalogId);
                items.RemoveAt(items.Count - 1);
            }
            var last = items.LastOrDefault();
            return new IntegrationClientCatalogGrantPage
            {
                Items = items,
                NextCursor = hasNext && last != null
                    ? EncodeCatalogGrantCursor(clientId, last.CatalogId)
                    : null
            };
        }

        /// <summary>
        /// Produces v1.&lt;client&gt;.&lt;catalog&gt; with both ids in the 32-digit N format, 68
        /// characters in all, well under the 96-character decode limit.
        /// </summary>
        public static string EncodeCatalogGrantCursor(
            Guid clientId,
            Guid catalogId)
        {
            if (clientId == Guid.Empty || catalogId == Guid.Empty)
                throw new ArgumentException(
                    "Valid connection and catalog ids are required.");
            return "v1." + clientId.ToString("N") + "." + catalogId.ToString("N");
        }

        /// <summary>
        /// Accepts only a cursor minted for expectedClientId, so a cursor from one connection's
        /// grants cannot page through another's.
        /// </summary>
        public static bool TryDecodeCatalogGrantCursor(
            string cursor,
            Guid expectedClientId,
            out Guid catalogId)
        {
            catalogId = Guid.Empty;
            // Null or empty means the first page and is reported as valid, with catalogId left
            // empty.
            if (string.IsNullOrEmpty(cursor)) return true;
            // Anything longer than 96 characters is rejected before Split runs.
            if (cursor.Length > 96 || expectedClientId == Guid.Empty) return false;
            var parts = cursor.Split('.');
            Guid clientId;
            // TryParseExact with the N format requires exactly 32 hex digits, so dashed or braced
            // forms fail, and an all-zero catalog id fails as well.
            return parts.Length == 3 &&
                parts[0] == "v1" &&
                Guid.TryParseExact(parts[1], "N", out clientId) &&
                clientId == expectedClientId &&
                Guid.TryParseExact(parts[2], "N", out catalogId) &&
                catalogId != Guid.Empty;
        }

        /// <summary>
        /// The layout is v1.&lt;profile&gt;.&lt;id&gt;.&lt;name&gt;, with profile and name as
        /// unpadded URL-safe base64 of their UTF-8 bytes, so dots inside a name cannot break the
        /// four-part split. A null or blank profile encodes as an empty segment, giving
        /// v1..&lt;id&gt;.&lt;name&gt;.
        /// </summary>
        public static string EncodeListCursor(string profileId, string name, Guid id)
        {
            if (name == null || name.Length < 1 || name.Length > 200 ||
                id == Guid.Empty)
                throw new ArgumentException("A valid connection name and id are required.");
            // The profile is canonicalized through IntegrationClientProfiles.Get, so it matches
            // the Id that ListPage passes to the decoder.
            var normalizedProfile = string.IsNullOrWhiteSpace(profileId)
                ? string.Empty
                : IntegrationClientProfiles.Get(profileId).Id;
            return "v1." + EncodeCursorPart(normalizedProfile) + "." +
                id.ToString("N") + "." + EncodeCursorPart(name);
        }

        /// <summary>
        /// On success, name and id give the keyset position. On an empty cursor they stay null and
        /// Guid.Empty.
        /// </summary>
        public static bool TryDecodeListCursor(
            string cursor,
            string expectedProfileId,
            out string name,
            out Guid id)
        {
            name = null;
            id = Guid.Empty;
            if (string.IsNullOrEmpty(cursor)) return true;
            // The 1024-character cap bounds the work. The per-part limits below allow at most 256
            // encoded characters for the profile and 800 for the name.
            if (cursor.Length > 1024) return false;
            var parts = cursor.Split('.');
            if (parts.Length != 4 || parts[0] != "v1" ||
                !Guid.TryParseExact(parts[2], "N", out id) || id == Guid.Empty)
                return false;
            string profileId;
            // A decoded empty name is rejected, since EncodeListCursor never produces one. An
            // empty profile segment decodes to an empty string, which is valid.
            if (!TryDecodeCursorPart(parts[1], 64, out profileId) ||
                !TryDecodeCursorPart(parts[3], 200, out name) ||
                string.IsNullOrEmpty(name))
                return false;
            var expected = string.IsNullOrWhiteSpace(expectedProfileId)
                ? string.Empty
                : expectedProfileId.Trim();
            // The embedded profile must equal the expected one ordinally, with an empty string
            // when there is no filter, so a cursor from a differently filtered list is rejected.
            return string.Equals(profileId, expected, StringComparison.Ordinal);
        }

        /// <summary>
        /// Standard base64 made URL-safe: padding is dropped, + becomes - and / becomes _. Example:
        /// the two bytes of ab encode as YWI= and end up as YWI.
        /// </summary>
        static string EncodeCursorPart(string value)
        {
            var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
            return encoded.TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Reverses EncodeCursorPart and accepts only canonical input. After strict UTF-8 decoding,
        /// the text must fit maximumCharacters and must re-encode to exactly the given segment.
        /// </summary>
        static bool TryDecodeCursorPart(
            string value,
            int maximumCharacters,
            out string decoded)
        {
            decoded = null;
            // Oversized segments are rejected before decoding, allowing four encoded characters
            // per permitted decoded character.
            if (value == null || value.Length > maximumCharacters * 4) return false;
            try
            {
                var text = value.Replace('-', '+').Replace('_', '/');
                var unpadded = text.Length % 4;
                // A remainder of 1 cannot come from any byte count, since unpadded base64 leaves
                // remainders of only 0, 2 or 3.
                if (unpadded == 1) return false;
                // Restores the padding: YWI, with remainder 3, gets one =, and a remainder of 2
                // gets two.
                if (unpadded != 0) text += new string('=', 4 - unpadded);
                decoded = StrictUtf8.GetString(Convert.FromBase64String(text));
                // The round-trip comparison refuses any segment that decodes but would be encoded
                // differently, so each position has exactly one valid cursor spelling.
                return decoded.Length <= maximumCharacters &&
                    string.Equals(EncodeCursorPart(decoded), value, StringComparison.Ordinal);
            }
            catch (FormatException) { return false; }
            catch (System.Text.DecoderFallbackException) { return false; }
        }

        /// <summary>
        /// Builds and saves the service account with a random password that nothing here keeps. The
        /// account is disabled, cannot change its password or profile, and is not a guest.
        /// IsExactPendingServiceUser later checks these same attributes before it will delete the
        /// account.
        /// </summary>
        static User CreateDisabledServiceUser(
            Guid serviceUserId,
            string serviceUserName,
            string connectionName,
            string randomPassword,
            IntegrationClientProfile profile)
        {
            var user = new User();
            user.AddNew();
            user.Id = serviceUserId;
            user.UserName = serviceUserName;
            user.PassWordClearText = randomPassword;

            // Visually identify the account in normal administration screens,
            // while the immutable username provides the authoritative service
            // separation.
            user.FirstName = profile.ServiceUserFirstName;
            // The last name shows the connection name, cut to 50 UTF-16 units without splitting a
            // surrogate pair.
            user.LastName = ServiceUserLastName(connectionName);
            user.Email = string.Empty;
            user.Guest = false;
            user.Disabled = true;
            user.AllowChangePassword = false;
            user.AllowUpdateProfile = false;
            // Saved immediately through the entity, independently of the SQL transaction Create
            // opens later.
            user.Save();
            return user;
        }

        /// <summary>
        /// User.LastName is intentionally limited to 50 characters by SQL.
        /// Truncate only the display label after validating the full connection
        /// name; immutable username and SQL keys retain the complete identity.
        /// </summary>
        internal static string ServiceUserLastName(string connectionName)
        {
            // Null becomes empty and surrounding whitespace is trimmed before the length is
            // measured.
            var normalized = (connectionName ?? string.Empty).Trim();
            if (normalized.Length <= 50) return normalized;

            // Example: if the 50th and 51st units of the name form a surrogate pair, the cut moves
            // back one, so the pair stays whole and the label is 49 units long.
            var offset = 50;
            if (char.IsHighSurrogate(normalized[offset - 1]) &&
                char.IsLowSurrogate(normalized[offset]))
                offset--;
            return normalized.Substring(0, offset);
        }

        /// <summary>
        /// 48 random bytes from the platform RNG become a 64-character base64 password, and the
        /// byte buffer is zeroed before the method returns.
        /// </summary>
        static string GenerateServicePassword()
        {
            var bytes = new byte[48];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            try
            {
                return Convert.ToBase64String(bytes);
            }
            finally
            {
                Array.Clear(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Runs in its own serializable transaction and commits at once, so the name is not kept
        /// locked; Create repeats the check later.
        /// </summary>
        void EnsureNameAvailablePreflight(string name)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction(
                    System.Data.IsolationLevel.Serializable))
                {
                    // A rejected request must not create a user and then
                    // depend on transactional rollback to remove it. Perform
                    // an early advisory check, then repeat the check in the
                    // final transaction beside the connection insert.
                    EnsureNameAvailable(connection, transaction, name, null);
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Inserts and autocommits the recovery marker that pairs the planned user id with its
        /// exact username. That username must still match before anything is deleted.
        /// </summary>
        void RegisterPendingServiceUser(
            Guid serviceUserId,
            string expectedUserName,
            DateTime utcNow)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            using (var command = new System.Data.SqlClient.SqlCommand(@"
INSERT dbo.IntegrationServiceUserProvisioning
    (ServiceUserId, ExpectedUserName, CreatedUtc)
VALUES (@id, @userName, @now);", connection))
            {
                command.Parameters.Add(
                    "@id",
                    System.Data.SqlDbType.UniqueIdentifier).Value = serviceUserId;
                command.Parameters.Add(
                    "@userName",
                    System.Data.SqlDbType.NVarChar,
                    50).Value = expectedUserName;
                command.Parameters.Add(
                    "@now",
                    System.Data.SqlDbType.DateTime2).Value = utcNow;
                // The insert runs without a transaction, so the marker is durable as soon as the
                // call returns.
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Markers are read fully and the reader closed first, because each cleanup opens its own
        /// connections. They are processed oldest first.
        /// </summary>
        void RecoverPendingServiceUsers()
        {
            var pending = new List<KeyValuePair<Guid, string>>();
            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT ServiceUserId, ExpectedUserName
  FROM dbo.IntegrationServiceUserProvisioning
 ORDER BY CreatedUtc, ServiceUserId;", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        pending.Add(new KeyValuePair<Guid, string>(
                            reader.GetGuid(0),
                            reader.GetString(1)));
            }

            // The first marker that cannot be cleaned stops the pass, and with it the Create that
            // called it. An account in an unexpected state therefore blocks provisioning until it
            // is resolved.
            foreach (var item in pending)
            {
                try
                {
                    CleanupPendingServiceUser(item.Key, item.Value);
                }
                catch (Exception exception)
                {
                    throw new IntegrationServiceUserCleanupException(
                        "Content Central found an unfinished API connection service identity " +
                        "that could not be safely recovered.",
                        exception);
                }
            }
        }

        /// <summary>
        /// Three outcomes. If there is no user row, only the marker is removed. A user that now
        /// backs a connection is kept and its marker removed. Any other user is deleted only if it
        /// still has the exact registered shape; otherwise an exception is thrown and the marker
        /// stays.
        /// </summary>
        void CleanupPendingServiceUser(Guid serviceUserId, string expectedUserName)
        {
            var user = new User();
            if (user.LoadByPrimaryKey(serviceUserId))
            {
                // If a completed connection committed while the worker failed,
                // never erase its now-authoritative service identity.
                if (new IntegrationClientManager(_connectionString)
                    .IsBackingServiceUser(serviceUserId))
                {
                    DeletePendingServiceUserMarker(serviceUserId, expectedUserName);
                    return;
                }

                // Never delete a row merely because its id is in the recovery
                // table. Delete only when the immutable username and backing
                // service attributes still match the account this connection
                // registered before its first durable write.
                if (!IsExactPendingServiceUser(user, expectedUserName))
                    throw new InvalidOperationException(
                        "The pending API connection identity no longer has its expected immutable shape.");

                // A crash between this delete and marker removal is safe: the
                // next recovery observes the already-deleted state and
                // finishes marker removal.
                user.MarkAsDeleted();
                // The delete is saved before the marker is removed.
                user.Save();
            }

            // Reached both after a delete and when no user row existed.
            // DeletePendingServiceUserMarker throws unless exactly one marker row matches both the
            // id and the username.
            DeletePendingServiceUserMarker(serviceUserId, expectedUserName);
        }

        /// <summary>
        /// Derives the expected first name from the username prefix of one of the two known
        /// profiles; any other prefix is never treated as a pending service user. Every attribute
        /// set by CreateDisabledServiceUser must still hold, and the account must have no directory
        /// ids.
        /// </summary>
        static bool IsExactPendingServiceUser(User user, string expectedUserName)
        {
            var firstName =
                expectedUserName.StartsWith(
                    IntegrationClientProfiles.CapturePoint.ServiceUserNamePrefix,
                    StringComparison.Ordinal)
                    ? IntegrationClientProfiles.CapturePoint.ServiceUserFirstName
                    : expectedUserName.StartsWith(
                        IntegrationClientProfiles.Custom.ServiceUserNamePrefix,
                        StringComparison.Ordinal)
                        ? IntegrationClientProfiles.Custom.ServiceUserFirstName
                        : null;
            return firstName != null &&
                string.Equals(user.UserName, expectedUserName, StringComparison.Ordinal) &&
                string.Equals(user.FirstName, firstName, StringComparison.Ordinal) &&
                user.Disabled.GetValueOrDefault() &&
                !user.Guest.GetValueOrDefault() &&
                !user.AllowChangePassword.GetValueOrDefault() &&
                !user.AllowUpdateProfile.GetValueOrDefault() &&
                !user.ActiveDirectoryId.HasValue &&
                !user.ActiveDirectoryDomainId.HasValue;
        }

        /// <summary>
        /// Overload used outside any caller transaction: it wraps the static delete in its own
        /// serializable transaction and commits it.
        /// </summary>
        void DeletePendingServiceUserMarker(Guid serviceUserId, string expectedUserName)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction(
                    System.Data.IsolationLevel.Serializable))
                {
                    DeletePendingServiceUserMarker(
                        connection,
                        transaction,
                        serviceUserId,
                        expectedUserName);
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Deletes by id and exact username, and the affected row count must be exactly 1. An
        /// absent marker, or one whose username differs, raises an error; inside Create's
        /// transaction, that error rolls the whole connection back.
        /// </summary>
        static void DeletePendingServiceUserMarker(
            System.Data.SqlClient.SqlConnection connection,
            System.Data.SqlClient.SqlTransaction transaction,
            Guid serviceUserId,
            string expectedUserName)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(@"
DELETE dbo.IntegrationServiceUserProvisioning
 WHERE ServiceUserId=@id AND ExpectedUserName=@userName;",
                connection,
                transaction))
            {
                command.Parameters.Add(
                    "@id",
                    System.Data.SqlDbType.UniqueIdentifier).Value = serviceUserId;
                command.Parameters.Add(
                    "@userName",
                    System.Data.SqlDbType.NVarChar,
                    50).Value = expectedUserName;
                if (command.ExecuteNonQuery() != 1)
                    throw new InvalidOperationException(
                        "The API connection service-identity recovery marker is missing or changed.");
            }
        }

        /// <summary>
        /// Validates and normalizes the create request in place and returns the resolved profile.
        /// Checks run in this order: name, scopes, expiry, then grants. Each grant's access kinds
        /// need their matching connection scopes.
        /// </summary>
        internal static IntegrationClientProfile Validate(
            IntegrationClientCreateRequest request,
            DateTime utcNow)
        {
            if (request == null) throw new ArgumentNullException("request");
            var profile = IntegrationClientProfiles.Get(request.ProfileId);
            // ProfileId is replaced with the canonical Id, so later inserts and verification use
            // the stored form.
            request.ProfileId = profile.Id;
            request.Name = (request.Name ?? string.Empty).Trim();
            if (request.Name.Length < 1 || request.Name.Length > 200)
                throw new ArgumentException("Connection name must be between 1 and 200 characters.");
            // Duplicate scopes collapse ordinally; for example, connection.read listed twice
            // becomes a single row in InsertScopes.
            request.Scopes = (request.Scopes ?? new List<string>()).Distinct(StringComparer.Ordinal).ToList();
            if (!request.Scopes.Contains("connection.read"))
                throw new ArgumentException("Every connection requires connection.read.");
            // Each scope must be known to IntegrationScopes and also allowed by the selected
            // profile.
            if (request.Scopes.Any(scope => !IntegrationScopes.IsAllowed(scope) ||
                !profile.AllowsScope(scope)))
                throw new ArgumentException("The request contains an unknown integration scope.");
            // Requesting catalogs.provision without the complete bundle fails. The other bundle
            // scopes, requested without catalogs.provision, are not checked by this rule.
            if (request.Scopes.Contains("catalogs.provision") &&
                !IntegrationScopes.HasCompleteProvisioningBundle(request.Scopes))
                throw new ArgumentException(
                    "Catalog provisioning requires documents.create, catalogs.provision, catalogs.schema.write, and catalogs.filing.write together.");
            // The normalized, possibly clamped expiry is written back, so the client row, the
            // first secret and the verifier all share one value.
            request.ExpiresUtc = ValidateConnectionExpirationUtc(request.ExpiresUtc, utcNow);
            request.CatalogGrants = request.CatalogGrants ?? new List<IntegrationCatalogGrant>();
            // Null grants group under Guid.Empty, so two null grants are reported as a duplicate
            // catalog before the loop's own null check runs.
            if (request.CatalogGrants.GroupBy(value => value == null ? Guid.Empty : value.CatalogId)
                .Any(group => group.Count() > 1))
                throw new ArgumentException("Each catalog can appear only once.");
            foreach (var grant in request.CatalogGrants)
            {
                if (grant == null || grant.CatalogId == Guid.Empty)
                    throw new ArgumentException("Catalog grants require a catalog id.");
                // Duplicate access kinds collapse, which also keeps InsertGrants from inserting
                // the same catalog and access pair twice.
                grant.AccessKinds = (grant.AccessKinds ?? new List<string>()).Distinct(StringComparer.Ordinal).ToList();
                // Only these seven access kinds are accepted. Each one then needs its
                // corresponding connection scope, with schema.write and filing.write mapping to
                // the catalogs.* scope names.
                if (grant.AccessKinds.Any(value => value != "read" &&
                    value != "documents.create" &&
                    value != "documents.search" &&
                    value != "documents.download" &&
                    value != "documents.update" &&
                    value != "schema.write" &&
                    value != "filing.write"))
                    throw new ArgumentException("A catalog grant contains an unknown access kind.");
                if (grant.AccessKinds.Contains("read") && !request.Scopes.Contains("catalogs.read"))
                    throw new ArgumentException("read catalog access requires the catalogs.read scope.");
                if (grant.AccessKinds.Contains("documents.create") &&
                    !request.Scopes.Contains("documents.create"))
                    throw new ArgumentException(
                        "documents.create catalog access requires the documents.create scope.");
                if (grant.AccessKinds.Contains("documents.search") &&
                    !request.Scopes.Contains("documents.search"))
                    throw new ArgumentException(
                        "documents.search catalog access requires the documents.search scope.");
                if (grant.AccessKinds.Contains("documents.download") &&
                    !request.Scopes.Contains("documents.download"))
                    throw new ArgumentException(
                        "documents.download catalog access requires the documents.download scope.");
                if (grant.AccessKinds.Contains("documents.update") &&
                    !request.Scopes.Contains("documents.update"))
                    throw new ArgumentException(
                        "documents.update catalog access requires the documents.update scope.");
                if (grant.AccessKinds.Contains("schema.write") &&
                    !request.Scopes.Contains("catalogs.schema.write"))
                    throw new ArgumentException("schema.write catalog access requires the catalogs.schema.write scope.");
                if (grant.AccessKinds.Contains("filing.write") &&
                    !request.Scopes.Contains("catalogs.filing.write"))
                    throw new ArgumentException(
                        "filing.write catalog access requires the catalogs.filing.write scope.");
            }
            return profile;
        }

        /// <summary>
        /// Returns null when there is no expiry. Otherwise the request must fall after server now
        /// and no later than 365 days plus 5 minutes ahead. Example: now plus 365 days plus 3
        /// minutes is accepted and stored as now plus 365 days; plus 6 minutes is rejected, and
        /// exactly now is rejected.
        /// </summary>
        internal static DateTime? ValidateConnectionExpirationUtc(
            DateTime? expiresUtc,
            DateTime serverUtcNow)
        {
            if (!expiresUtc.HasValue)
                return null;

            // An Unspecified Kind is relabeled as UTC without shifting the value, while a Local
            // value is converted.
            var serverUtc = serverUtcNow.Kind == DateTimeKind.Unspecified
                ? DateTime.SpecifyKind(serverUtcNow, DateTimeKind.Utc)
                : serverUtcNow.ToUniversalTime();
            var requestedUtc = expiresUtc.Value.Kind == DateTimeKind.Unspecified
                ? DateTime.SpecifyKind(expiresUtc.Value, DateTimeKind.Utc)
                : expiresUtc.Value.ToUniversalTime();
            var maximumUtc = serverUtc.AddDays(MaximumConnectionLifetimeDays);
            var latePreExistingCreationLimit = maximumUtc.AddMinutes(
                MaximumPositiveClientClockSkewMinutes);
            if (requestedUtc <= serverUtc || requestedUtc > latePreExistingCreationLimit)
                throw new ArgumentException(
                    "Connection expiration must be in the future and within the supported " +
                    "365-day lifetime and clock-skew tolerance.");

            // A client clock slightly ahead of the server cannot create a
            // longer-than-365-day lifetime; the stored value never exceeds it.
            return requestedUtc <= maximumUtc ? requestedUtc : maximumUtc;
        }

        /// <summary>
        /// Counts connections in any state with this name, so a name stays taken after revocation.
        /// exceptClientId, when given, excludes one connection from the count.
        /// </summary>
        static void EnsureNameAvailable(System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction, string name, Guid? exceptClientId)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT(*) FROM dbo.IntegrationClient
 WHERE Name = @name AND (@except IS NULL OR Id <> @except);", connection, transaction))
            {
                command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 200).Value = name;
                command.Parameters.Add("@except", System.Data.SqlDbType.UniqueIdentifier).Value = (object)exceptClientId ?? DBNull.Value;
                // COUNT(*) returns an int, which is why the direct cast is valid.
                if ((int)command.ExecuteScalar() != 0)
                    throw new InvalidOperationException("An API connection with this name already exists.");
            }
        }

        /// <summary>
        /// For each granted catalog, writes one direct permission row per document type in that
        /// catalog for the service user, creating the row if none exists. Only view, search,
        /// download, add and metadata edit can be enabled; browse, edit, delete, share and type
        /// administration are always false. Example: documents.download alone gives view and
        /// download true, and search, add and metadata edit false.
        /// </summary>
        static void ApplyBackingPermissions(Guid serviceUserId, IEnumerable<IntegrationCatalogGrant> grants)
        {
            // Registered service users are written only from this trusted
            // connection-management scope; generic user updates never enter
            // it.
            using (BeginServicePermissionWrite())
            {
                foreach (var grant in grants)
                {
                    var catalog = new Catalog();
                    // A catalog that does not load stops the whole pass with an ArgumentException.
                    // Rows for earlier catalogs have already been saved at that point.
                    if (!catalog.LoadByPrimaryKey(grant.CatalogId))
                        throw new ArgumentException("A selected catalog no longer exists.");
                    var docTypes = new DocTypeCollection();
                    // Only the document types that exist now receive rows; types added to the
                    // catalog later get none from this method.
                    docTypes.LoadByCatalogId(grant.CatalogId);
                    foreach (var docType in docTypes)
                    {
                        if (!docType.Id.HasValue) continue;
                        var permission = new DocTypePermission();
                        // Reusing an existing row means a repeat call overwrites its flags rather
                        // than adding a second row.
                        if (!permission.LoadByDocTypeAndGuid(
                            docType.Id.Value,
                            serviceUserId,
                            GuidType.User))
                        {
                            permission.AddNew();
                            permission.DocTypeId = docType.Id.Value;
                            permission.UserId = serviceUserId;
                            permission.TypeEnum = GuidType.User;
                        }
                        // Record search alone must not grant content download.
                        var allowsSearch = grant.AccessKinds.Contains(
                            "documents.search");
                        var allowsDownload = grant.AccessKinds.Contains(
                            "documents.download");
                        var allowsMetadataUpdate = grant.AccessKinds.Contains(
                            "documents.update");
                        // View is implied by search, download or update, so read or
                        // documents.create alone leaves view false.
                        permission.AllowDocView = allowsSearch ||
                            allowsDownload ||
                            allowsMetadataUpdate;
                        permission.AllowDocSearch = allowsSearch;
                        permission.AllowDocBrowse = false;
                        permission.AllowDocDownload = allowsDownload;
                        permission.AllowDocAdd = grant.AccessKinds.Contains(
                            "documents.create");
                        permission.AllowDocEdit = false;

                        // Backend metadata correction requires this
                        // type-specific permission. Writable replacement
                        // remains disabled.
                        permission.AllowDocMetaEdit = allowsMetadataUpdate;
                        permission.AllowDocDelete = false;
                        permission.AllowDocShare = false;
                        permission.AllowDocTypeAdmin = false;
                        permission.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the profile and expiry of a connection that is enabled, unrevoked and unexpired
        /// at utcNow, and locks its row for the rest of the transaction. Otherwise it throws
        /// KeyNotFoundException.
        /// </summary>
        static IntegrationActiveClientState ReadActiveClientState(
            System.Data.SqlClient.SqlConnection connection,
            System.Data.SqlClient.SqlTransaction transaction,
            Guid clientId,
            DateTime utcNow)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(
                "SELECT ProfileId, ExpiresUtc FROM dbo.IntegrationClient WITH (UPDLOCK, HOLDLOCK) WHERE Id = @id AND Enabled = 1 AND RevokedUtc IS NULL AND (ExpiresUtc IS NULL OR ExpiresUtc > @now);",
                connection,
                transaction))
            {
                command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new KeyNotFoundException("The active integration connection was not found.");
                    // The stored ProfileId is resolved through IntegrationClientProfiles.Get, so
                    // Rotate uses that profile's key scheme.
                    return new IntegrationActiveClientState
                    {
                        Profile = IntegrationClientProfiles.Get(reader.GetString(0)),
                        ExpiresUtc = ReadNullableDate(reader, 1)
                    };
                }
            }
        }

        /// <summary>
        /// Lists the id and expiry of each key that is live at utcNow, ordered by id. The rows stay
        /// locked, so no concurrent change can land between this read and Rotate's UPDATE.
        /// </summary>
        static IList<IntegrationPriorSecretState> ReadPriorSecretStates(
            System.Data.SqlClient.SqlConnection connection,
            System.Data.SqlClient.SqlTransaction transaction,
            Guid clientId,
            DateTime utcNow)
        {
            var result = new List<IntegrationPriorSecretState>();
            using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT Id, ExpiresUtc
 FROM dbo.IntegrationClientSecret WITH (UPDLOCK, HOLDLOCK)
 WHERE ClientId=@clientId AND RevokedUtc IS NULL AND ActivatesUtc<=@now
   AND (ExpiresUtc IS NULL OR ExpiresUtc>@now)
 ORDER BY Id;",
                connection,
                transaction))
            {
                command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(new IntegrationPriorSecretState
                        {
                            Id = reader.GetGuid(0),
                            ExpiresUtc = ReadNullableDate(reader, 1)
                        });
            }
            return result;
        }

        /// <summary>
        /// Reconstructs what Create's transaction should have written and checks it on a new
        /// connection: the client row, a single secret, the exact scope set, the exact grant set,
        /// the audit row, and no remaining marker. Any mismatch returns false.
        /// </summary>
        bool IsCreateCommitDurablyComplete(
            Guid clientId,
            Guid serviceUserId,
            IntegrationClientCreateRequest request,
            IntegrationKey.Generated generated,
            IntegrationClientLifecycleActor actor,
            string auditDetails,
            DateTime utcNow)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            {
                connection.Open();
                if (!IsExactCreatedClient(
                        connection,
                        clientId,
                        serviceUserId,
                        actor.AdministratorUserId,
                        request,
                        utcNow))
                    return false;
                if (!IsExactGeneratedSecret(
                        connection,
                        clientId,
                        generated,
                        request.ExpiresUtc,
                        utcNow,
                        requireOnlySecretForClient: true))
                    return false;

                // Both sides are sorted ordinally, so the comparison ignores the order in which
                // the database returns rows.
                var expectedScopes = request.Scopes
                    .OrderBy(value => value, StringComparer.Ordinal)
                    .ToArray();
                var durableScopes = ReadScopes(connection, clientId)
                    .OrderBy(value => value, StringComparer.Ordinal)
                    .ToArray();
                if (!expectedScopes.SequenceEqual(durableScopes, StringComparer.Ordinal))
                    return false;

                // Grant rows have no payload scalar. Their ordered (catalog,
                // access) identity set is the complete evidence.
                var expectedGrantKeys = request.CatalogGrants
                    .SelectMany(grant => grant.AccessKinds.Select(access =>
                        GrantEvidenceKey(grant.CatalogId, access)))
                    .OrderBy(value => value, StringComparer.Ordinal)
                    .ToArray();
                var durableGrantKeys = ReadGrantEvidenceKeys(connection, clientId)
                    .OrderBy(value => value, StringComparer.Ordinal)
                    .ToArray();
                if (!expectedGrantKeys.SequenceEqual(durableGrantKeys, StringComparer.Ordinal))
                    return false;
                if (!HasExactLifecycleAudit(connection, actor, auditDetails, utcNow))
                    return false;
                // The marker count must be zero, because the transaction deletes the marker; a
                // remaining marker means the commit did not land.
                using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT_BIG(*) FROM dbo.IntegrationServiceUserProvisioning
 WHERE ServiceUserId=@serviceUserId;", connection))
                {
                    command.Parameters.Add(
                            "@serviceUserId",
                            System.Data.SqlDbType.UniqueIdentifier)
                        .Value = serviceUserId;
                    return Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture) == 0L;
                }
            }
        }

        /// <summary>
        /// Checks that the connection is still active with the same profile and that the new secret
        /// exists exactly. It also checks that the number of other live keys equals the prior
        /// count, that each prior key has its expected capped expiry, and that the audit row
        /// exists.
        /// </summary>
        bool IsRotateCommitDurablyComplete(
            Guid clientId,
            string profileId,
            IntegrationKey.Generated generated,
            IList<IntegrationPriorSecretState> priorSecrets,
            DateTime previousKeyExpiresUtc,
            IntegrationClientLifecycleActor actor,
            string auditDetails,
            DateTime utcNow)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(_connectionString))
            {
                connection.Open();

                // Exact binary comparison: default case-insensitive
                // collations could admit other rows.
                using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT_BIG(*) FROM dbo.IntegrationClient
 WHERE Id=@clientId
   AND ProfileId COLLATE Latin1_General_100_BIN2=@profileId
   AND Enabled=1 AND RevokedUtc IS NULL
   AND (ExpiresUtc IS NULL OR ExpiresUtc>@now);", connection))
                {
                    command.Parameters.Add(
                            "@clientId",
                            System.Data.SqlDbType.UniqueIdentifier)
                        .Value = clientId;
                    command.Parameters.Add(
                            "@profileId",
                            System.Data.SqlDbType.VarChar,
                            64)
                        .Value = profileId;
                    command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                    if (Convert.ToInt64(
                            command.ExecuteScalar(),
                            CultureInfo.InvariantCulture) != 1L)
                        return false;
                }
                if (!IsExactGeneratedSecret(
                        connection,
                        clientId,
                        generated,
                        expiresUtc: null,
                        utcNow: utcNow,
                        requireOnlySecretForClient: false))
                    return false;

                // Other live keys are counted by excluding the new PublicId, and the count must
                // equal the number of prior keys read before the update.
                using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT_BIG(*) FROM dbo.IntegrationClientSecret
 WHERE ClientId=@clientId AND RevokedUtc IS NULL AND ActivatesUtc<=@now
   AND (ExpiresUtc IS NULL OR ExpiresUtc>@now)
   AND PublicId COLLATE Latin1_General_100_BIN2<>@replacementPublicId;", connection))
                {
                    command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                    command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                    command.Parameters.Add("@replacementPublicId", System.Data.SqlDbType.VarChar, 32).Value = generated.PublicId;
                    if (Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture) != priorSecrets.Count)
                        return false;
                }
                // The expected value mirrors the UPDATE: the earlier of the key's own expiry and
                // the deadline, with NULL becoming the deadline.
                foreach (var secret in priorSecrets)
                {
                    // Use a fixed datetime2(3) protocol parameter for the
                    // expected expiration comparison.
                    var expectedExpiration = secret.ExpiresUtc.HasValue &&
                            secret.ExpiresUtc.Value <= previousKeyExpiresUtc
                        ? secret.ExpiresUtc.Value
                        : previousKeyExpiresUtc;
                    using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT_BIG(*) FROM dbo.IntegrationClientSecret
 WHERE Id=@id AND ClientId=@clientId AND RevokedUtc IS NULL
   AND ActivatesUtc<=@now
   AND ExpiresUtc=CONVERT(datetime2(3),@expectedExpiration);", connection))
                    {
                        command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = secret.Id;
                        command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                        command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                        command.Parameters.Add(
                                "@expectedExpiration",
                                System.Data.SqlDbType.DateTime2)
                            .Value = expectedExpiration;
                        if (Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture) != 1L)
                            return false;
                    }
                }
                return HasExactLifecycleAudit(connection, actor, auditDetails, utcNow);
            }
        }

        /// <summary>
        /// Matches one client row on every column Create inserted. Timestamps are compared after
        /// CONVERT to datetime2(3), and an absent expiry must be NULL in the row.
        /// </summary>
        static bool IsExactCreatedClient(
            System.Data.SqlClient.SqlConnection connection,
            Guid clientId,
            Guid serviceUserId,
            Guid administratorUserId,
            IntegrationClientCreateRequest request,
            DateTime utcNow)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT_BIG(*) FROM dbo.IntegrationClient
 WHERE Id=@clientId AND ServiceUserId=@serviceUserId
   AND Name COLLATE Latin1_General_100_BIN2=@name
   AND ProfileId COLLATE Latin1_General_100_BIN2=@profileId
   AND CreatedByUserId=@createdBy AND Enabled=1 AND RevokedUtc IS NULL
   AND CreatedUtc=CONVERT(datetime2(3),@now)
   AND UpdatedUtc=CONVERT(datetime2(3),@now)
   AND ((@expires IS NULL AND ExpiresUtc IS NULL)
        OR ExpiresUtc=CONVERT(datetime2(3),@expires));", connection))
            {
                command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@serviceUserId", System.Data.SqlDbType.UniqueIdentifier).Value = serviceUserId;
                command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 200).Value = request.Name;
                command.Parameters.Add("@profileId", System.Data.SqlDbType.VarChar, 64).Value = request.ProfileId;
                command.Parameters.Add("@createdBy", System.Data.SqlDbType.UniqueIdentifier).Value = administratorUserId;
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add("@expires", System.Data.SqlDbType.DateTime2).Value = request.ExpiresUtc ?? (object)DBNull.Value;
                return Convert.ToInt64(
                        command.ExecuteScalar(),
                        CultureInfo.InvariantCulture) == 1L;
            }
        }

        /// <summary>
        /// Counts rows that match every stored attribute of the generated key, are unrevoked, and
        /// were created and activated at utcNow. With requireOnlySecretForClient, as used by
        /// Create, the client must also have exactly one secret row.
        /// </summary>
        static bool IsExactGeneratedSecret(
            System.Data.SqlClient.SqlConnection connection,
            Guid clientId,
            IntegrationKey.Generated generated,
            DateTime? expiresUtc,
            DateTime utcNow,
            bool requireOnlySecretForClient)
        {
            // The binary hash remains an ordinary parameter. Every string and
            // datetime value is exact evidence of the unique generated secret.
            using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT_BIG(*) FROM dbo.IntegrationClientSecret
 WHERE ClientId=@clientId
   AND PublicId COLLATE Latin1_General_100_BIN2=@publicId
   AND KeyScheme COLLATE Latin1_General_100_BIN2=@keyScheme
   AND SecretHash=@secretHash
   AND KeyPrefix COLLATE Latin1_General_100_BIN2=@keyPrefix
   AND CreatedUtc=CONVERT(datetime2(3),@now)
   AND ActivatesUtc=CONVERT(datetime2(3),@now)
   AND ((@expires IS NULL AND ExpiresUtc IS NULL)
        OR ExpiresUtc=CONVERT(datetime2(3),@expires))
   AND RevokedUtc IS NULL;", connection))
            {
                command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@publicId", System.Data.SqlDbType.VarChar, 32).Value = generated.PublicId;
                command.Parameters.Add("@keyScheme", System.Data.SqlDbType.VarChar, 16).Value = generated.KeyScheme;
                command.Parameters.Add("@secretHash", System.Data.SqlDbType.VarBinary, 32).Value = generated.SecretHash;
                command.Parameters.Add("@keyPrefix", System.Data.SqlDbType.VarChar, 48).Value = generated.RedactedPrefix;
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add("@expires", System.Data.SqlDbType.DateTime2).Value = expiresUtc ?? (object)DBNull.Value;
                if (Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture) != 1L)
                    return false;
            }
            if (!requireOnlySecretForClient)
                return true;
            using (var command = new System.Data.SqlClient.SqlCommand(
                "SELECT COUNT_BIG(*) FROM dbo.IntegrationClientSecret WHERE ClientId=@clientId;",
                connection))
            {
                command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                return Convert.ToInt64(
                        command.ExecuteScalar(),
                        CultureInfo.InvariantCulture) == 1L;
            }
        }

        /// <summary>
        /// Builds the D-format catalog id, a bar, and the access kind. The same format is used for
        /// both the expected and the stored grants, so the sorted arrays can be compared directly.
        /// </summary>
        static string GrantEvidenceKey(Guid catalogId, string accessKind)
        {
            return catalogId.ToString("D") + "|" + accessKind;
        }

        /// <summary>
        /// Reads each stored catalog and access pair of the connection as an evidence key.
        /// </summary>
        static IList<string> ReadGrantEvidenceKeys(
            System.Data.SqlClient.SqlConnection connection,
            Guid clientId)
        {
            var result = new List<string>();
            using (var command = new System.Data.SqlClient.SqlCommand(
                @"
SELECT CatalogId, AccessKind FROM dbo.IntegrationClientCatalogGrant
 WHERE ClientId=@clientId ORDER BY CatalogId, AccessKind;",
                connection))
            {
                command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(GrantEvidenceKey(reader.GetGuid(0), reader.GetString(1)));
            }
            return result;
        }

        /// <summary>
        /// Looks for exactly one log entry with this actor, the truncated name and address, the
        /// action and the details at utcNow. Values are truncated the same way InsertLifecycleAudit
        /// truncates them, so they compare equal.
        /// </summary>
        static bool HasExactLifecycleAudit(
            System.Data.SqlClient.SqlConnection connection,
            IntegrationClientLifecycleActor actor,
            string details,
            DateTime utcNow)
        {
            // The time is compared after CONVERT to datetime, unlike the datetime2(3) conversions
            // used for client and secret rows.
            using (var command = new System.Data.SqlClient.SqlCommand(@"
SELECT COUNT_BIG(*) FROM dbo.LogEntry
 WHERE UserId=@userId
   AND DomainUserName COLLATE Latin1_General_100_BIN2=@domainUserName
   AND IPAddress COLLATE Latin1_General_100_BIN2=@ipAddress
   AND Action COLLATE Latin1_General_100_BIN2=@action
   AND Details COLLATE Latin1_General_100_BIN2=@details
   AND CreatedUtc=CONVERT(datetime,@now);", connection))
            {
                command.Parameters.Add("@userId", System.Data.SqlDbType.UniqueIdentifier).Value = actor.AdministratorUserId;
                command.Parameters.Add("@domainUserName", System.Data.SqlDbType.NVarChar, 50).Value =
                    TruncateUtf16(actor.DomainUserName ?? string.Empty, 50);
                command.Parameters.Add("@ipAddress", System.Data.SqlDbType.NVarChar, 39).Value =
                    TruncateUtf16(actor.IpAddress ?? string.Empty, 39);
                command.Parameters.Add("@action", System.Data.SqlDbType.NVarChar, 50).Value =
                    LogEntry.ActionType.UserAdministration.ToString();
                command.Parameters.Add("@details", System.Data.SqlDbType.NVarChar, -1).Value = details;
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                return Convert.ToInt64(
                        command.ExecuteScalar(),
                        CultureInfo.InvariantCulture) == 1L;
            }
        }

        /// <summary>
        /// Every lifecycle change needs an actor with a non-empty administrator id. That id becomes
        /// the audit row's UserId and, in Create, the client's CreatedByUserId.
        /// </summary>
        static void ValidateLifecycleActor(IntegrationClientLifecycleActor actor)
        {
            if (actor == null)
                throw new ArgumentNullException("actor");
            if (actor.AdministratorUserId == Guid.Empty)
                throw new ArgumentException(
                    "An authenticated administrator is required for API connection changes.",
                    "actor");
        }

        /// <summary>
        /// Writes one UserAdministration log row inside the caller's transaction, filling the
        /// unrelated columns with empty strings and zero. A null name, address or details value
        /// becomes an empty string.
        /// </summary>
        static void InsertLifecycleAudit(
            System.Data.SqlClient.SqlConnection connection,
            System.Data.SqlClient.SqlTransaction transaction,
            IntegrationClientLifecycleActor actor,
            string details,
            DateTime utcNow)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(@"
INSERT dbo.LogEntry
    (Id, CreatedUtc, UserId, DomainUserName, IPAddress, Action,
     DocumentPath, SearchCatalogs, SearchString, EmailRcpt, EmailSubj,
     EmailBody, QCardId, CodingTime, Details)
VALUES
    (@id, @now, @userId, @domainUserName, @ipAddress, @action,
     N'', N'', N'', N'', N'', N'', 0, N'', @details);",
                connection,
                transaction))
            {
                // Each audit row gets a fresh id, which is why the verifier matches rows on
                // content rather than on id.
                command.Parameters.Add(
                    "@id",
                    System.Data.SqlDbType.UniqueIdentifier).Value = Guid.NewGuid();
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add(
                    "@userId",
                    System.Data.SqlDbType.UniqueIdentifier).Value = actor.AdministratorUserId;
                command.Parameters.Add(
                    "@domainUserName",
                    System.Data.SqlDbType.NVarChar,
                    50).Value = TruncateUtf16(actor.DomainUserName ?? string.Empty, 50);
                command.Parameters.Add(
                    "@ipAddress",
                    System.Data.SqlDbType.NVarChar,
                    39).Value = TruncateUtf16(actor.IpAddress ?? string.Empty, 39);
                command.Parameters.Add(
                    "@action",
                    System.Data.SqlDbType.NVarChar,
                    50).Value = LogEntry.ActionType.UserAdministration.ToString();
                command.Parameters.Add(
                    "@details",
                    System.Data.SqlDbType.NVarChar,
                    -1).Value = details ?? string.Empty;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Truncate to sixteen-bit UTF-16 units without splitting a surrogate
        /// pair, so an administrator display name with an emoji cannot make
        /// the adjacent audit write fail after lifecycle state committed.
        /// </summary>
        static string TruncateUtf16(string value, int maximumLength)
        {
            // Example: a 40-unit address truncated to 39, where units 38 and 39 form a surrogate
            // pair, returns 38 units.
            if (value.Length <= maximumLength) return value;
            var end = maximumLength;
            if (char.IsHighSurrogate(value[end - 1]) && char.IsLowSurrogate(value[end]))
                end--;
            return value.Substring(0, end);
        }

        /// <summary>
        /// Inserts the enabled connection row with CreatedUtc and UpdatedUtc both set to utcNow,
        /// the same values IsExactCreatedClient checks.
        /// </summary>
        static void InsertClient(System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction, Guid id, Guid serviceUserId, Guid administratorUserId, IntegrationClientCreateRequest request, DateTime utcNow)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(@"
INSERT dbo.IntegrationClient
    (Id, Name, ProfileId, ServiceUserId, Enabled, CreatedByUserId, CreatedUtc, UpdatedUtc, ExpiresUtc)
VALUES
    (@id, @name, @profileId, @serviceUserId, 1, @createdBy, @now, @now, @expires);", connection, transaction))
            {
                command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = id;
                command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 200).Value = request.Name;
                command.Parameters.Add("@profileId", System.Data.SqlDbType.VarChar, 64).Value = request.ProfileId;
                command.Parameters.Add("@serviceUserId", System.Data.SqlDbType.UniqueIdentifier).Value = serviceUserId;
                command.Parameters.Add("@createdBy", System.Data.SqlDbType.UniqueIdentifier).Value = administratorUserId;
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add("@expires", System.Data.SqlDbType.DateTime2).Value = request.ExpiresUtc ?? (object)DBNull.Value;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts a key row that activates at utcNow; a null expiresUtc means no expiry. Only the
        /// scheme, public id, hash and redacted prefix are stored.
        /// </summary>
        static void InsertSecret(System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction, Guid clientId, IntegrationKey.Generated generated, DateTime utcNow, DateTime? expiresUtc)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(@"
INSERT dbo.IntegrationClientSecret
    (Id, ClientId, KeyScheme, PublicId, SecretHash, KeyPrefix, CreatedUtc, ActivatesUtc, ExpiresUtc)
VALUES
    (@id, @clientId, @keyScheme, @publicId, @hash, @prefix, @now, @now, @expires);", connection, transaction))
            {
                command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = Guid.NewGuid();
                command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@keyScheme", System.Data.SqlDbType.VarChar, 16).Value = generated.KeyScheme;
                command.Parameters.Add("@publicId", System.Data.SqlDbType.VarChar, 32).Value = generated.PublicId;
                command.Parameters.Add("@hash", System.Data.SqlDbType.VarBinary, 32).Value = generated.SecretHash;
                command.Parameters.Add("@prefix", System.Data.SqlDbType.VarChar, 48).Value = generated.RedactedPrefix;
                command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                command.Parameters.Add("@expires", System.Data.SqlDbType.DateTime2).Value = expiresUtc ?? (object)DBNull.Value;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// One row per scope. Validate has already removed duplicate scopes.
        /// </summary>
        static void InsertScopes(System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction, Guid clientId, IEnumerable<string> scopes)
        {
            foreach (var scope in scopes)
                using (var command = new System.Data.SqlClient.SqlCommand("INSERT dbo.IntegrationClientScope (ClientId, Scope) VALUES (@clientId, @scope);", connection, transaction))
                {
                    command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                    command.Parameters.Add("@scope", System.Data.SqlDbType.VarChar, 64).Value = scope;
                    command.ExecuteNonQuery();
                }
        }

        /// <summary>
        /// One row per catalog and access kind. The catalog's existence is checked in the same
        /// statement, and if it is gone SQL raises an error that aborts the Create transaction.
        /// </summary>
        static void InsertGrants(System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction, Guid clientId, IEnumerable<IntegrationCatalogGrant> grants, DateTime utcNow)
        {
            foreach (var grant in grants)
                foreach (var access in grant.AccessKinds)
                    using (var command = new System.Data.SqlClient.SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM dbo.Catalog WHERE Id = @catalogId)
    THROW 51339, 'An integration catalog grant references a missing catalog.', 1;
INSERT dbo.IntegrationClientCatalogGrant (ClientId, CatalogId, AccessKind, CreatedUtc)
VALUES (@clientId, @catalogId, @access, @now);", connection, transaction))
                    {
                        command.Parameters.Add("@clientId", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                        command.Parameters.Add("@catalogId", System.Data.SqlDbType.UniqueIdentifier).Value = grant.CatalogId;
                        command.Parameters.Add("@access", System.Data.SqlDbType.VarChar, 32).Value = access;
                        command.Parameters.Add("@now", System.Data.SqlDbType.DateTime2).Value = utcNow;
                        command.ExecuteNonQuery();
                    }
        }

        /// <summary>
        /// Returns the connection's stored scopes; Create's verifier sorts them again ordinally.
        /// </summary>
        static IList<string> ReadScopes(System.Data.SqlClient.SqlConnection connection, Guid clientId)
        {
            var result = new List<string>();
            using (var command = new System.Data.SqlClient.SqlCommand("SELECT Scope FROM dbo.IntegrationClientScope WHERE ClientId = @id ORDER BY Scope;", connection))
            {
                command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = clientId;
                using (var reader = command.ExecuteReader())
                    while (reader.Read()) result.Add(reader.GetString(0));
            }
            return result;
        }


        /// <summary>
        /// Maps DBNull to null so that nullable date columns can be read without branching at each
        /// call site.
        /// </summary>
        static DateTime? ReadNullableDate(System.Data.SqlClient.SqlDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? (DateTime?)null : reader.GetDateTime(ordinal);
        }
        /// <summary>
        /// throwOnInvalidBytes is true, so invalid UTF-8 in a cursor raises
        /// DecoderFallbackException, which TryDecodeCursorPart turns into a rejection.
        /// </summary>
        static readonly System.Text.UTF8Encoding StrictUtf8 =
            new System.Text.UTF8Encoding(false, true);
        /// <summary>
        /// Carries the active connection's profile and expiry from ReadActiveClientState into
        /// Rotate.
        /// </summary>
        sealed class IntegrationActiveClientState
        {
            internal IntegrationClientProfile Profile { get; set; }
            internal DateTime? ExpiresUtc { get; set; }
        }

        /// <summary>
        /// Snapshot of one live key taken before rotation, used to predict its expiry for commit
        /// verification.
        /// </summary>
        sealed class IntegrationPriorSecretState
        {
            internal Guid Id { get; set; }
            internal DateTime? ExpiresUtc { get; set; }
        }
    }
}
