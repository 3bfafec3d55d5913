/*
 * Serves admin endpoints that list, grant and revoke a user's catalog-admin memberships and that
 * delete a user, plus helpers that decide whether a deletion is allowed and that read distinct
 * stored field values. Each endpoint resolves the caller with GetCurrentUser and checks rights. It
 * then validates GUID route values and loads the target rows before it changes anything, and it
 * answers through the Success and error helpers of the base controller. The membership endpoints
 * also require the catalog-membership limiting setting to be on. User deletion goes through
 * CheckUserCanDelete, which gathers approval-process dependencies via
 * BuildUserApprovalDependencies, AddUserApprovalDependency and TryResolveApprovalProcessScope,
 * then passes plain flags to EvaluateUserCanDelete for the ordered rule checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for React admin operations.
    /// Endpoints: /api/react/admin/*
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region GET /api/react/admin/users/{userId}/catalog-admin-memberships/available

        /// <summary>
        /// Gets all catalogs in which the user does not have catalog-admin membership.
        /// </summary>
        /// <param name="userId">User GUID</param>
        /// <returns>List of catalogs user can be added to as catalog admin</returns>
        [HttpGet]
        [Route("users/{userId}/catalog-admin-memberships/available")]
        public IHttpActionResult GetAvailableCatalogsForCatalogAdminMembership(string userId)
        {
            // Any exception from loading or mapping becomes a logged
            // CATALOG_ADMIN_MEMBERSHIPS_AVAILABLE_GET_ERROR response instead of escaping the
            // action.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                // Only administrators may manage catalog-admin memberships; the Users admin
                // permission that DeleteUser accepts is not enough here.
                if (!currentUser.IsAdministrator())
                    return ForbiddenError();

                // When the limiting setting is off, the endpoint answers 403 with
                // CATALOG_ADMIN_GATING_DISABLED before the user id is looked at, so a malformed id
                // still gets the setting error first.
                var perms = new XmlKeyedSection.AdminPermissionSettings();
                if (!perms.LimitCatalogAdminCatalogAccessByCatalogMembership)
                    return Error("CATALOG_ADMIN_GATING_DISABLED",
                        "Catalog-admin assignment is disabled by system setting.",
                        HttpStatusCode.Forbidden);

                Guid uid;
                // An unparsable id yields INVALID_USER_ID through Error without an explicit
                // status, whereas a well-formed id for a missing user yields a not-found error.
                if (!Guid.TryParse(userId, out uid))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(uid))
                    return NotFoundError("User not found");

                var available = new CatalogCollection();
                // The choice of which catalogs are available is made by the collection's loader
                // from the target user's id; this method only maps the loaded rows.
                available.LoadAvailableCatalogsForCatalogAdminMembership(uid);

                var dtos = new List<CatalogAdminMembershipDto>();
                foreach (Catalog c in available)
                {
                    // c.Id.Value is read without a null check, so each loaded catalog is expected
                    // to carry an id; a null would throw and be reported by the catch.
                    dtos.Add(new CatalogAdminMembershipDto
                    {
                        CatalogId   = c.Id.Value.ToString(),
                        CatalogName = c.Name,
                        Description = c.Description
                    });
                }

                // The list is wrapped as { catalogs: [...] }; when nothing is available an empty
                // array is returned, not an error.
                return Success(new { catalogs = dtos });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("CATALOG_ADMIN_MEMBERSHIPS_AVAILABLE_GET_ERROR", ex);
            }
        }
        #endregion

        #region POST /api/react/admin/users/{userId}/catalog-admin-memberships

        /// <summary>
        /// Adds catalog-admin memberships for a user. Duplicate catalog IDs are skipped.
        /// </summary>
        /// <param name="userId">User GUID</param>
        /// <param name="request">Request containing array of catalog IDs</param>
        /// <returns>Lists of successfully added and failed catalog IDs</returns>
        [HttpPost]
        [Route("users/{userId}/catalog-admin-memberships")]
        public IHttpActionResult AddCatalogAdminMemberships(string userId, [FromBody] AddCatalogAdminMembershipsRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                if (!currentUser.IsAdministrator())
                    return ForbiddenError();

                var perms = new XmlKeyedSection.AdminPermissionSettings();
                if (!perms.LimitCatalogAdminCatalogAccessByCatalogMembership)
                    return Error("CATALOG_ADMIN_GATING_DISABLED",
                        "Catalog-admin assignment is disabled by system setting.",
                        HttpStatusCode.Forbidden);

                Guid uid;
                if (!Guid.TryParse(userId, out uid))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(uid))
                    return NotFoundError("User not found");

                // A user that backs a CapturePoint integration is protected: when the guard
                // returns a result, that response is sent back and no membership is written.
                var capturePointGuard = RejectCapturePointServiceUserMutation(uid);
                if (capturePointGuard != null)
                    return capturePointGuard;

                // The body is checked only after the user checks, so a null request for an unknown
                // user still gives a not-found error. An empty catalogIds list passes and returns
                // empty added and failures lists.
                if (request == null || request.CatalogIds == null)
                    return Error("INVALID_REQUEST", "catalogIds is required");

                // Read once and reused for every audit entry in the loop; with no current HTTP
                // context or request the address is logged as an empty string.
                string remoteAddress = HttpContext.Current?.Request?.UserHostAddress ?? string.Empty;
                var added   = new List<string>();
                var failures = new List<CatalogAdminMembershipFailure>();

                // Each id is handled on its own: a bad id, a missing catalog or an exception is
                // recorded in failures and the loop moves on, so one request can partly succeed.
                foreach (var catalogIdStr in request.CatalogIds)
                {
                    Guid catalogUid;
                    if (!Guid.TryParse(catalogIdStr, out catalogUid))
                    {
                        // The raw input string is echoed back so the client can match failures to
                        // what it sent, e.g. "abc" gives { CatalogId: "abc", Error: "Invalid
                        // catalog ID format" }.
                        failures.Add(new CatalogAdminMembershipFailure { CatalogId = catalogIdStr, Error = "Invalid catalog ID format" });
                        continue;
                    }

                    try
                    {
                        var catalog = new Catalog();
                        if (!catalog.LoadByPrimaryKey(catalogUid))
                        {
                            failures.Add(new CatalogAdminMembershipFailure { CatalogId = catalogIdStr, Error = "Catalog not found" });
                            continue;
                        }

                        var membership = new CatalogAdminMembership();
                        // An existing membership is reported as added without a save or audit
                        // entry, so repeating a request is harmless. An id listed twice is saved
                        // the first time and found the second time, so it appears twice in added.
                        if (membership.LoadByUserAndCatalog(uid, catalogUid))
                        {
                            added.Add(catalogIdStr);
                            continue;
                        }

                        // AddNew starts a new row on the same object whose lookup found nothing;
                        // both key columns are set before Save writes it.
                        membership.AddNew();
                        membership.CatalogId = catalogUid;
                        membership.UserId    = uid;
                        membership.Save();

                        added.Add(catalogIdStr);

                        // The audit entry is written only for memberships saved by this request
                        // and names the target user's domain name and the catalog name.
                        LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser,
                            remoteAddress,
                            $"Granted: catalog admin access for user {targetUser.DomainUserName} to catalog {catalog.Name}");
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is returned for that catalog; errors outside
                        // the loop, such as loading the current user, fall to the outer catch.
                        failures.Add(new CatalogAdminMembershipFailure { CatalogId = catalogIdStr, Error = ex.Message });
                    }
                }

                // Success is returned even when every id failed, so callers must inspect failures
                // as well as added.
                return Success(new { added = added, failures = failures });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("CATALOG_ADMIN_MEMBERSHIPS_ADD_ERROR", ex);
            }
        }
        #endregion

        #region DELETE /api/react/admin/users/{userId}/catalog-admin-memberships/{catalogId}

        /// <summary>
        /// Removes a catalog-admin membership.
        /// </summary>
        /// <param name="userId">User GUID</param>
        /// <param name="catalogId">Catalog GUID</param>
        /// <returns>The removed catalog details</returns>
        [HttpDelete]
        [Route("users/{userId}/catalog-admin-memberships/{catalogId}")]
        public IHttpActionResult RemoveCatalogAdminMembership(string userId, string catalogId)
        {
            // Uses the same chain of checks as the other membership endpoints: signed in,
            // administrator, limiting setting on.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                if (!currentUser.IsAdministrator())
                    return ForbiddenError();

                var perms = new XmlKeyedSection.AdminPermissionSettings();
                if (!perms.LimitCatalogAdminCatalogAccessByCatalogMembership)
                    return Error("CATALOG_ADMIN_GATING_DISABLED",
                        "Catalog-admin assignment is disabled by system setting.",
                        HttpStatusCode.Forbidden);

                Guid uid;
                if (!Guid.TryParse(userId, out uid))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                Guid catUid;
                // Both ids are parsed before any database load, so a malformed catalog id is
                // reported without looking up the user.
                if (!Guid.TryParse(catalogId, out catUid))
                    return Error("INVALID_CATALOG_ID", "Invalid catalog ID format");

                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(uid))
                    return NotFoundError("User not found");

                // A protected service user gets the guard's response before the catalog is looked
                // up.
                var capturePointGuard = RejectCapturePointServiceUserMutation(uid);
                if (capturePointGuard != null)
                    return capturePointGuard;

                var catalog = new Catalog();
                // Separate not-found messages distinguish a missing user, a missing catalog and a
                // missing membership, which is checked last.
                if (!catalog.LoadByPrimaryKey(catUid))
                    return NotFoundError("Catalog not found");

                // Capture before mutation — user and catalog are never deleted in this flow
                string userName    = targetUser.DomainUserName;
                string catalogName = catalog.Name;
                string catalogDescription = catalog.Description;

                var membership = new CatalogAdminMembership();
                if (!membership.LoadByUserAndCatalog(uid, catUid))
                    return NotFoundError("Catalog admin membership not found");

                // In EntitySpaces, MarkAsDeleted only flags the loaded row; the delete reaches the
                // database when Save runs.
                membership.MarkAsDeleted();
                membership.Save();

                // The audit text uses the names captured before the delete rather than reading
                // them from the entities afterwards.
                LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    "Revoked: catalog admin access for user " + userName + " from catalog " + catalogName);

                // The response echoes the parsed catalog id with the captured name and
                // description, so the client can move the catalog back into its available list.
                return Success(new CatalogAdminMembershipDto
                {
                    CatalogId   = catUid.ToString(),
                    CatalogName = catalogName,
                    Description = catalogDescription
                });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("CATALOG_ADMIN_MEMBERSHIPS_DELETE_ERROR", ex);
            }
        }
        #endregion

        #region DELETE /api/react/admin/users/{id}

        /// <summary>
        /// Deletes a user.
        /// User must have no catalog assignments and not be in any approval processes.
        /// </summary>
        /// <param name="id">User GUID</param>
        /// <returns>Success or error message</returns>
        [HttpDelete]
        [Route("users/{id}")]
        public IHttpActionResult DeleteUser(string id)
        {
            // Errors here are logged, but the client receives only the generic message for
            // USER_DELETE_ERROR, unlike the membership endpoints.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                // Check permission - user must be administrator or have user access admin permission
                bool isAdmin = currentUser.IsAdministrator();
                // The permission lookup runs only for callers who are not administrators;
                // administrators skip it.
                if (!isAdmin)
                {
                    bool hasPermission = AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Users);

                    if (!hasPermission)
                        return ForbiddenError();
                }

                // Validate GUID
                Guid userGuid;
                // The id is parsed before any database access; a malformed id never reaches the
                // user lookup.
                if (!Guid.TryParse(id, out userGuid))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                // Load user
                var user = new User();
                // The user must exist before eligibility is checked; the domain name is kept for
                // the audit entry because the row is deleted later.
                if (!user.LoadByPrimaryKey(userGuid))
                    return NotFoundError("User not found");

                // Store user details for audit log
                string userName = user.DomainUserName;

                // Wrap in transaction to ensure atomicity
                using (var transaction = new DatabaseTransactionScope())
                {
                    // Validate deletion eligibility
                    var validationResult = CheckUserCanDelete(user, currentUser.Id.Value);
                    // Validation runs inside the transaction scope. A refusal returns
                    // USER_CANNOT_DELETE with the reason from EvaluateUserCanDelete, e.g. "User
                    // has documents in the coding queue", before anything is deleted or Complete
                    // is called.
                    if (!validationResult.Item1)
                    {
                        return Error("USER_CANNOT_DELETE", validationResult.Item2);
                    }

                    // Delete any substitute relationships (no cascade — must be removed explicitly)
                    var substitutes = new UserSubstituteCollection();
                    // Only rows in which the deleted user appears as the substitute are removed
                    // here.
                    var query = substitutes.Query;
                    query.Where(query.SubstituteUserId == user.Id);
                    // Load returns false when no rows match, so an empty result skips the delete.
                    if (query.Load())
                    {
                        substitutes.MarkAllAsDeleted();
                        substitutes.Save();
                    }

                    // Delete the user
                    user.MarkAsDeleted();
                    // Runs after the substitute rows are gone, since those rows reference this
                    // user.
                    user.Save();

                    // Commit transaction
                    transaction.Complete();
                }

                // Write audit log entry
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration,
                    currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    String.Format("Deleted user: {0}", userName)
                );

                // The audit entry is written only after the scope has been completed and disposed,
                // so a refused or failed deletion is not logged as done.
                return Success(new { message = "User deleted successfully" });
            }
            catch (Exception ex)
            {
                // The exception is logged, while the response text comes from ErrorCodes so that
                // exception details are not returned.
                LogException(ex);
                return Error("USER_DELETE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("USER_DELETE_ERROR"));
            }
        }

        /// <summary>
        /// Returns distinct stored text values of document fields whose doc-type field either is
        /// the given id or has it as GlobalDocTypeFieldId. The out value total receives the
        /// distinct count before any limit, or the kept count when there is no limit.
        /// </summary>
        private static List<string> LoadStoredLimitingFieldValues(Guid globalDocTypeFieldId, string contains, int? limit, out int total)
        {
            // A null, empty or whitespace-only search term means no LIKE filter is added.
            bool filterValues = !string.IsNullOrWhiteSpace(contains);
            // The inner DISTINCT removes duplicates first. COUNT(*) OVER () is computed over all
            // distinct rows before TOP applies, so each returned row carries the full count even
            // when the result is limited. {0} receives the optional LIKE clause.
            const string sqlTemplate = @"
SELECT TOP (@Take) d.FieldValue, COUNT(*) OVER () AS DistinctCount
  FROM (SELECT DISTINCT df.IndexFieldText AS FieldValue
          FROM dbo.DocumentField df
         WHERE df.DocTypeFieldId IN (SELECT dtf.Id
                                       FROM dbo.DocTypeField dtf
                                      WHERE dtf.GlobalDocTypeFieldId = @GlobalDocTypeFieldId
                                         OR dtf.Id = @GlobalDocTypeFieldId)
           AND df.IndexFieldText <> N''{0}) d
 ORDER BY d.FieldValue COLLATE Latin1_General_BIN2;";
            // Only fixed clause text is formatted into the SQL; the search term itself is passed
            // in the @Pattern parameter.
            string sql = string.Format(sqlTemplate, filterValues
                ? @"
           AND df.IndexFieldText LIKE @Pattern ESCAPE N'\'"
                : string.Empty);

            var allValues = new List<string>();
            total = 0;
            using (var conn = new SqlConnection(DB.EsDefaultConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                // Allows 120 seconds, since the query scans document fields across every matching
                // doc-type field.
                cmd.CommandTimeout = 120;
                cmd.Parameters.Add("@GlobalDocTypeFieldId", SqlDbType.UniqueIdentifier).Value =
                    globalDocTypeFieldId;
                // No limit maps to int.MaxValue so TOP returns every row; a limit of 0 returns no
                // rows and total stays 0.
                cmd.Parameters.Add("@Take", SqlDbType.Int).Value = limit ?? int.MaxValue;
                if (filterValues)
                {
                    // The backslash is escaped first so that the backslashes added for %, _ and [
                    // are not doubled again. Example: "5%_a" becomes "5\%\_a", and the pattern
                    // "%5\%\_a%" matches that literal text anywhere in a value.
                    string term = contains.Trim()
                        .Replace(@"\", @"\\")
                        .Replace("%", @"\%")
                        .Replace("_", @"\_")
                        .Replace("[", @"\[");
                    // Size -1 declares the parameter as nvarchar(max).
                    cmd.Parameters.Add("@Pattern", SqlDbType.NVarChar, -1).Value = "%" + term + "%";
                }

                conn.Open();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The count column is the same on every row, so it is taken from the first
                        // row; when there are no rows total remains 0.
                        if (total == 0)
                        {
                            total = reader.GetInt32(1);
                        }

                        if (!reader.IsDBNull(0))
                        {
                            string fieldValue = reader.GetString(0);
                            // Whitespace-only values that the SQL filter let through are skipped
                            // here; when a limit is given they are still included in total.
                            if (fieldValue.Trim().Length > 0)
                            {
                                allValues.Add(fieldValue);
                            }
                        }
                    }
                }
            }

            // The list is sorted again in memory with ordinal comparison before it is returned.
            allValues.Sort(StringComparer.Ordinal);
            if (!limit.HasValue)
            {
                // Without a limit, total is reset to the kept count so that it matches the
                // returned list after whitespace filtering.
                total = allValues.Count;
            }

            return allValues;
        }

        /// <summary>
        /// Checks if a user can be deleted.
        /// </summary>
        /// <param name="user">User to check</param>
        /// <param name="currentUserId">Current user's ID (to prevent self-deletion)</param>
        /// <returns>Tuple with (canDelete, reason)</returns>
        private Tuple<bool, string> CheckUserCanDelete(User user, Guid currentUserId)
        {
            // Loads each signal from the database for this one user and leaves the ordered
            // decision to EvaluateUserCanDelete.
            bool isAdministrator = user.IsAdministrator();
            var approvalDependencies = BuildUserApprovalDependencies(user);
            // Only dependencies marked BlocksDeletion count; DirectMember and ActiveStep entries
            // both set the direct-assignment flag, and GroupMember entries set the group flag.
            bool assignedToApprovalProcesses = approvalDependencies.Any(dependency =>
                dependency.BlocksDeletion &&
                (dependency.DependencyKind == "DirectMember" || dependency.DependencyKind == "ActiveStep"));
            bool inGroupAssignedToApprovalProcesses = approvalDependencies.Any(dependency =>
                dependency.BlocksDeletion && dependency.DependencyKind == "GroupMember");
            // Any document in the user's PostScanDocument collection counts as a coding-queue
            // document.
            bool hasCodingQueueDocuments = user.PostScanDocumentCollectionByUserId.Count > 0;
            // A new IntegrationClientManager is created for each check to ask whether the user
            // backs a CapturePoint service.
            bool isCapturePointServiceUser = new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager()
                .IsBackingServiceUser(user.Id.Value);

            return EvaluateUserCanDelete(
                user.Id.Value,
                currentUserId,
                isAdministrator,
                assignedToApprovalProcesses,
                inGroupAssignedToApprovalProcesses,
                hasCodingQueueDocuments,
                isCapturePointServiceUser);
        }

        /// <summary>
        /// Collects the user's approval-process ties from three sources: the user's own process
        /// memberships, process memberships of the user's groups, and process steps that name the
        /// user.
        /// </summary>
        private static List<UserApprovalDependencyResponse> BuildUserApprovalDependencies(User user)
        {
            var dependencies = new List<UserApprovalDependencyResponse>();
            // Keys combine the dependency kind with the source id, so the same row is reported
            // once; ignoring case fits the hexadecimal "N" format.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (ApprovalProcessMember member in user.ApprovalProcessMemberCollectionByUserId)
            {
                AddUserApprovalDependency(
                    dependencies,
                    seen,
                    "DirectMember",
                    member.Id,
                    member.UpToApprovalProcessByApprovalProcessId,
                    null,
                    orphanConfigurationCanBeDetached: true);
            }

            foreach (GroupMembership membership in user.GroupMembershipCollectionByUserId)
            {
                Group group = membership.UpToGroupByGroupId;
                if (group == null)
                {
                    // A group membership whose group cannot be loaded is skipped.
                    continue;
                }

                // Each process membership of the group yields a GroupMember entry carrying that
                // group, so a user in two groups tied to the same process gets two entries.
                foreach (ApprovalProcessMember member in group.ApprovalProcessMemberCollectionByGroupId)
                {
                    AddUserApprovalDependency(
                        dependencies,
                        seen,
                        "GroupMember",
                        member.Id,
                        member.UpToApprovalProcessByApprovalProcessId,
                        group,
                        orphanConfigurationCanBeDetached: true);
                }
            }

            foreach (ApprovalProcessStep step in user.ApprovalProcessStepCollectionByUserId)
            {
                // Step entries pass false for orphanConfigurationCanBeDetached, unlike both kinds
                // of member entries.
                AddUserApprovalDependency(
                    dependencies,
                    seen,
                    "ActiveStep",
                    step.Id,
                    step.UpToApprovalProcessByApprovalProcessId,
                    null,
                    orphanConfigurationCanBeDetached: false);
            }

            // Under OrderByDescending true sorts before false, so blocking entries come first,
            // followed by catalog, doc type, process and group names, with null names sorted as
            // empty strings.
            return dependencies
                .OrderByDescending(dependency => dependency.BlocksDeletion)
                .ThenBy(dependency => dependency.CatalogName ?? string.Empty)
                .ThenBy(dependency => dependency.DocTypeName ?? string.Empty)
                .ThenBy(dependency => dependency.ApprovalProcessName ?? string.Empty)
                .ThenBy(dependency => dependency.GroupName ?? string.Empty)
                .ToList();
        }

        private static void AddUserApprovalDependency(
            ICollection<UserApprovalDependencyResponse> dependencies,
            ISet<string> seen,
            string dependencyKind,
            Guid? sourceId,
            ApprovalProcess process,
            Group group,
            bool orphanConfigurationCanBeDetached)
        {
            // Example: kind "GroupMember" with a member id gives "GroupMember:" followed by 32 hex
            // digits. A null sourceId becomes Guid.Empty, so all null-id sources of one kind
            // collapse into a single entry.
            string identity = dependencyKind + ":" + sourceId.GetValueOrDefault().ToString("N");
            if (!seen.Add(identity))
            {
                return;
            }

            Guid? catalogId;
            string catalogName;
            Guid? docTypeId;
            string docTypeName;
            bool resolvedScope = TryResolveApprovalProcessScope(
                process,
                out catalogId,
                out catalogName,
                out docTypeId,
                out docTypeName);
            // An entry whose process, doc type or catalog cannot be resolved is flagged as a
            // historical orphan.
            bool historicalOrphan = !resolvedScope;
            // UserApprovalDependencyPolicy decides whether the entry blocks deletion, given the
            // kind, whether the scope resolved, and whether orphaned configuration can be
            // detached.
            bool blocksDeletion = UserApprovalDependencyPolicy.BlocksUserDeletion(
                dependencyKind,
                resolvedScope,
                orphanConfigurationCanBeDetached);

            string editorUrl = null;
            // An editor link is built only for a resolved process with an id; it points at the
            // doc-type approval process details page with the process, doc type and catalog ids.
            if (resolvedScope && process != null && process.Id.HasValue && docTypeId.HasValue)
            {
                editorUrl = string.Format(
                    "/Admin/Catalogs/AdminDocTypeApprovalProcessDetails.aspx?processId={0}&docTypeId={1}&catalogId={2}",
                    process.Id.Value,
                    docTypeId.Value,
                    catalogId.Value);
            }

            // An unresolved or unnamed process is shown as "Unavailable approval process"; the
            // group fields stay null for direct and step entries.
            dependencies.Add(new UserApprovalDependencyResponse
            {
                DependencyKind = dependencyKind,
                SourceId = sourceId,
                ApprovalProcessId = process?.Id,
                ApprovalProcessName = process != null && !string.IsNullOrWhiteSpace(process.Name)
                    ? process.Name
                    : "Unavailable approval process",
                GroupId = group?.Id,
                GroupName = group?.Name,
                CatalogId = catalogId,
                CatalogName = catalogName,
                DocTypeId = docTypeId,
                DocTypeName = docTypeName,
                IsHistoricalOrphan = historicalOrphan,
                BlocksDeletion = blocksDeletion,
                EditorUrl = editorUrl
            });
        }

        private static bool TryResolveApprovalProcessScope(
            ApprovalProcess process,
            out Guid? catalogId,
            out string catalogName,
            out Guid? docTypeId,
            out string docTypeName)
        {
            // The out values are cleared first, so every false return leaves all four null and
            // never exposes part of a result.
            catalogId = null;
            catalogName = null;
            docTypeId = null;
            docTypeName = null;

            // A process with no id or no doc type cannot be placed in a catalog.
            if (process == null || !process.Id.HasValue || !process.DocTypeId.HasValue)
            {
                return false;
            }

            var docType = new DocType();
            // The doc type must load and name a catalog, and that catalog must then load; any miss
            // returns false.
            if (!docType.LoadByPrimaryKey(process.DocTypeId.Value) || !docType.CatalogId.HasValue)
            {
                return false;
            }

            var catalog = new Catalog();
            if (!catalog.LoadByPrimaryKey(docType.CatalogId.Value))
            {
                return false;
            }

            // The outputs are assigned only after all three lookups have succeeded.
            docTypeId = docType.Id;
            docTypeName = docType.Name;
            catalogId = catalog.Id;
            catalogName = catalog.Name;
            return true;
        }

        /// <summary>
        /// Checks if a user can be deleted.
        /// </summary>
        /// <param name="user">User to check</param>
        /// <param name="currentUserId">Current user's ID (to prevent self-deletion)</param>
        /// <returns>Tuple with (canDelete, reason)</returns>
        private Tuple<bool, string> CheckUserCanDelete(User user, Guid currentUserId, UserDeleteSignals signals)
        {
            // Applies the same rules as the other overload, but each flag is whether the user's id
            // is found in the matching set from signals rather than being loaded for this one
            // user.
            Guid userId = user.Id.Value;
            return EvaluateUserCanDelete(
                userId,
                currentUserId,
                signals.AdministratorUserIds.Contains(userId),
                signals.ApprovalAssignedUserIds.Contains(userId),
                signals.GroupApprovalUserIds.Contains(userId),
                signals.CodingQueueUserIds.Contains(userId),
                signals.CapturePointServiceUserIds.Contains(userId));
        }

        /// <summary>
        /// Returns the first failing rule in a fixed order: own account, administrator,
        /// CapturePoint service user, direct or step approval assignment, group approval
        /// assignment, coding queue. Example: an administrator who also has coding-queue documents
        /// gets "Administrator accounts cannot be deleted".
        /// </summary>
        private Tuple<bool, string> EvaluateUserCanDelete(
            Guid userId,
            Guid currentUserId,
            bool isAdministrator,
            bool assignedToApprovalProcesses,
            bool inGroupAssignedToApprovalProcesses,
            bool hasCodingQueueDocuments,
            bool isCapturePointServiceUser)
        {
            // Cannot delete own account
            if (userId == currentUserId)
            {
                return Tuple.Create(false, "You cannot delete your own account");
            }

            // Check if user is administrator (protect admin accounts)
            if (isAdministrator)
            {
                return Tuple.Create(false, "Administrator accounts cannot be deleted");
            }

            // A backing service account must never be deleted: it carries the immutable
            // service identity, e-signature proof and audit-log attribution.
            if (isCapturePointServiceUser)
            {
                return Tuple.Create(false,
                    "This account belongs to an API connection and cannot be deleted. Revoke the connection instead; its service identity and audit history must be retained.");
            }

            // Check for approval process assignments
            if (assignedToApprovalProcesses)
            {
                return Tuple.Create(false, "User is assigned to approval processes");
            }

            // Check if user belongs to any group that is a member of an approval process
            if (inGroupAssignedToApprovalProcesses)
            {
                return Tuple.Create(false, "User is in a group assigned to approval processes");
            }

            // Check if user has documents in coding queue
            if (hasCodingQueueDocuments)
            {
                return Tuple.Create(false, "User has documents in the coding queue");
            }

            // Success carries an empty reason; DeleteUser reads Item2 only when Item1 is false.
            return Tuple.Create(true, "");
        }
        #endregion
    }
}
