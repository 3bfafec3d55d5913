/*
 * Serves the admin API for one user's groups, substitution settings, group membership changes and
 * catalog-admin catalogs. Most actions run the same steps in order: resolve the caller, require
 * administrator or the Users admin permission, parse the route ids as Guids, and confirm the
 * target user exists before reading or writing anything. Actions that change a user first pass the
 * affected ids to RejectCapturePointServiceUserMutation and return its result whenever it is
 * non-null. Substitution reads hide users reported by
 * IntegrationClientManager.GetBackingServiceUserIds. Exceptions are logged and turned into a named
 * error code with a generic message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using AdminPermission = Dravobex.ContentCentral.BusinessObjects.AdminPermission;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for admin operations.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region Get User Groups

        /// <summary>
        /// Gets groups a user is a member of.
        /// </summary>
        [HttpGet]
        [Route("users/{id}/groups")]
        public IHttpActionResult GetUserGroups(string id)
        {
            // Any exception from the loads below is logged and answered as USER_GROUPS_LOAD_ERROR
            // with status 400, so a data-layer failure never reaches the client as an unhandled
            // error.
            try
            {
                // A null caller means no authenticated user; this must run before the permission
                // check, which dereferences user.Id.Value.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Administrators skip the permission lookup; everyone else needs the Users admin
                // permission.
                bool isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        new AdminPermission.PermissionType[] { AdminPermission.PermissionType.Users }))
                    return ForbiddenError("Access denied");

                Guid userId;
                // A malformed route id is rejected before any database access, so "abc" gives
                // INVALID_USER_ID rather than a 404.
                if (!Guid.TryParse(id, out userId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                var targetUser = new User();
                // The target is loaded only to prove it exists, which lets a missing user (404) be
                // told apart from a user with no groups (empty list).
                if (!targetUser.LoadByPrimaryKey(userId))
                    return NotFoundError("User not found");

                var groups = new GroupCollection();
                // The target's user id is the only filter handed to LoadCustom.
                groups.LoadCustom(userId);

                // MemberCount calls GroupMembershipCollection.GetCount once per group, so a user
                // in N groups costs N extra count calls; a null description becomes an empty
                // string.
                var result = groups.Select(g => new GroupListItemResponse
                {
                    Id = g.Id.Value.ToString(),
                    Name = g.Name,
                    Description = g.Description ?? "",
                    MemberCount = GroupMembershipCollection.GetCount(g.Id.Value)
                }).ToList();

                return Success(new { groups = result });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("USER_GROUPS_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("USER_GROUPS_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion

        #region User Substitution Settings

        /// <summary>
        /// Gets substitution settings for the specified user.
        /// </summary>
        [HttpGet]
        [Route("users/{id}/substitutes")]
        public IHttpActionResult GetUserSubstitutes(string id)
        {
            // Every failure after this point is logged and reported as USER_SUBSTITUTES_LOAD_ERROR
            // with status 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        new AdminPermission.PermissionType[] { AdminPermission.PermissionType.Users }))
                    return ForbiddenError("Access denied");

                Guid userId;
                if (!Guid.TryParse(id, out userId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(userId))
                    return NotFoundError("User not found");

                // Even this read is refused for a target that the service-user check rejects; its
                // error response is returned unchanged.
                var serviceRejection = RejectCapturePointServiceUserMutation(userId);
                if (serviceRejection != null)
                    return serviceRejection;

                var options = new UserOptions();
                // With no options row, one is created with substitution off and saved at once, so
                // a first GET for a user can insert a database row.
                if (!options.LoadByPrimaryKey(userId))
                {
                    options.AddNew();
                    options.UserId = userId;
                    options.EnableSubstitute = false;
                    options.Save();
                }

                var substitutes = new UserSubstituteCollection();
                // Loads every substitute row owned by the target user, including rows whose user
                // will be hidden below.
                substitutes.Query.Where(substitutes.Query.UserId == userId).Load();
                // The backing-service user ids among the substitutes are fetched in a single call
                // and then used as a skip set in both passes below.
                var hiddenServiceUserIds = new IntegrationClientManager().GetBackingServiceUserIds(
                    substitutes.Cast<UserSubstitute>()
                        .Where(item => item.SubstituteUserId.HasValue)
                        .Select(item => item.SubstituteUserId.Value));

                var selectedSubstituteRows = new List<object>();
                foreach (UserSubstitute item in substitutes)
                {
                    // Rows with no substitute id, or whose substitute is a service user, are left
                    // out of the response.
                    if (!item.SubstituteUserId.HasValue || hiddenServiceUserIds.Contains(item.SubstituteUserId.Value))
                        continue;

                    // A row whose substitute user cannot be resolved is skipped rather than
                    // returned with blank names.
                    User su = item.UpToUserBySubstituteUserId;
                    if (su == null)
                        continue;

                    selectedSubstituteRows.Add(new
                    {
                        id = item.SubstituteUserId.Value.ToString(),
                        text = su.DomainUserName,
                        firstName = su.FirstName ?? "",
                        lastName = su.LastName ?? "",
                        email = su.Email ?? ""
                    });
                }

                DateTime? fromDate = null;
                DateTime? toDate = null;
                // The date range comes from the first visible row only; UpdateUserSubstitutes
                // writes one From/To pair onto every row it keeps, so any one row stands for all.
                // If rows A (hidden) and B exist, B's dates are shown; with no visible row both
                // dates stay null.
                var dates = substitutes.Cast<UserSubstitute>()
                    .FirstOrDefault(item => item.SubstituteUserId.HasValue &&
                        !hiddenServiceUserIds.Contains(item.SubstituteUserId.Value));
                if (dates != null)
                {
                    fromDate = dates.FromDate;
                    toDate = dates.ToDate;
                }

                var availableUserRows = new List<object>();
                var allUsers = new UserCollection();
                // Every user is loaded to build the candidate list, which excludes the target
                // itself and service users.
                allUsers.LoadAll();
                var hiddenAvailableUserIds = new IntegrationClientManager().GetBackingServiceUserIds(
                    allUsers.Cast<User>()
                        .Where(item => item.Id.HasValue)
                        .Select(item => item.Id.Value));
                foreach (User candidate in allUsers)
                {
                    if (candidate.Id == userId)
                        continue;

                    if (hiddenAvailableUserIds.Contains(candidate.Id.Value))
                        continue;

                    availableUserRows.Add(new
                    {
                        id = candidate.Id.Value.ToString(),
                        text = candidate.DomainUserName
                    });
                }

                // A null EnableSubstitute reads as false, and dates are sent as yyyy-MM-dd with
                // the invariant culture, so the format does not depend on the server's locale.
                var response = new
                {
                    enabled = options.EnableSubstitute ?? false,
                    fromDate = fromDate.HasValue ? fromDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null,
                    toDate = toDate.HasValue ? toDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null,
                    selectedSubstitutes = selectedSubstituteRows,
                    availableUsers = availableUserRows
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("USER_SUBSTITUTES_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("USER_SUBSTITUTES_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Updates substitution settings for the specified user.
        /// </summary>
        [HttpPut]
        [Route("users/{id}/substitutes")]
        public IHttpActionResult UpdateUserSubstitutes(string id, [FromBody] UpdateUserSubstitutesRequest request)
        {
            // Parse, validation and save failures that throw are logged and reported as
            // USER_SUBSTITUTES_UPDATE_ERROR with status 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        new AdminPermission.PermissionType[] { AdminPermission.PermissionType.Users }))
                    return ForbiddenError("Access denied");

                Guid userId;
                if (!Guid.TryParse(id, out userId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(userId))
                    return NotFoundError("User not found");

                // The body is checked only after the target user is confirmed, so an unknown user
                // still gets a 404 even with no body.
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                // The set removes duplicates, unparsable ids are dropped silently, and the
                // target's own id is excluded: ["x", target, G1, G1] becomes {G1}.
                var requestedSubstituteIds = new HashSet<Guid>();
                if (request.SubstituteUserIds != null)
                {
                    foreach (var substituteIdString in request.SubstituteUserIds)
                    {
                        Guid candidateId;
                        if (Guid.TryParse(substituteIdString, out candidateId) && candidateId != userId)
                            requestedSubstituteIds.Add(candidateId);
                    }
                }

                // The target and every requested substitute are checked together, so a single
                // service user in the list rejects the whole request before any row changes.
                var serviceRejection = RejectCapturePointServiceUserMutation(
                    requestedSubstituteIds.Concat(new[] { userId }));
                if (serviceRejection != null)
                    return serviceRejection;

                // Both dates default to today; when substitution is disabled these defaults are
                // still written onto every kept row.
                DateTime fromDate = DateTime.Today;
                DateTime toDate = DateTime.Today;

                if (request.Enabled)
                {
                    // Dates are parsed with the invariant culture; an empty or unparsable value
                    // stops the request before any row is touched.
                    if (string.IsNullOrEmpty(request.FromDate) ||
                        !DateTime.TryParse(request.FromDate, CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out fromDate))
                    {
                        return Error("INVALID_DATE", "Please select a From Date");
                    }

                    if (string.IsNullOrEmpty(request.ToDate) ||
                        !DateTime.TryParse(request.ToDate, CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out toDate))
                    {
                        return Error("INVALID_DATE", "Please select a To Date");
                    }

                    // Only calendar days are compared, so a From and To on the same day pass.
                    if (fromDate.Date > toDate.Date)
                    {
                        return Error("INVALID_DATE_RANGE", "From Date must be on or before To Date");
                    }

                    // Time parts are dropped so the stored range is whole days.
                    fromDate = fromDate.Date;
                    toDate = toDate.Date;
                }

                var substitutes = new UserSubstituteCollection();
                substitutes.Query.Where(substitutes.Query.UserId == userId).Load();

                // Iterating a copy lets rows be marked while the collection is walked; rows not
                // requested are marked for deletion, and rows with no substitute id are left as
                // they are.
                foreach (var item in substitutes.ToList())
                {
                    if (item.SubstituteUserId.HasValue &&
                        !requestedSubstituteIds.Contains(item.SubstituteUserId.Value))
                    {
                        item.MarkAsDeleted();
                    }
                }

                // A requested substitute that already has a row is updated in place and a new one
                // gets a fresh row; every kept row ends up with the same From/To pair.
                foreach (var substituteId in requestedSubstituteIds)
                {
                    var item = substitutes.FirstOrDefault(s => s.SubstituteUserId == substituteId);
                    if (item == null)
                    {
                        item = substitutes.AddNew();
                        item.UserId = userId;
                        item.SubstituteUserId = substituteId;
                    }
                    item.FromDate = fromDate;
                    item.ToDate = toDate;
                }

                var options = new UserOptions();
                // The options row is created when missing so the enabled flag always has somewhere
                // to be stored.
                if (!options.LoadByPrimaryKey(userId))
                {
                    options.AddNew();
                    options.UserId = userId;
                }
                options.EnableSubstitute = request.Enabled;

                // The options and substitute saves share one scope, and Complete is reached only
                // after both return; an exception in either skips it.
                using (var scope = new DatabaseTransactionScope())
                {
                    options.Save();
                    substitutes.Save();
                    scope.Complete();
                }

                return Success<object>(new { message = "User substitution settings updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("USER_SUBSTITUTES_UPDATE_ERROR",
                    ErrorCodes.GenericMessageFor("USER_SUBSTITUTES_UPDATE_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion

        #region User Group Membership

        /// <summary>
        /// Adds a user to a group.
        /// </summary>
        [HttpPost]
        [Route("users/{userId}/groups/{groupId}")]
        public IHttpActionResult AddUserToGroup(string userId, string groupId)
        {
            // Failures are logged and reported as ADD_TO_GROUP_ERROR with status 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        new AdminPermission.PermissionType[] { AdminPermission.PermissionType.Users }))
                    return ForbiddenError("Access denied");

                Guid parsedUserId;
                // Both route ids are parsed before any lookup, user first, so a request with two
                // bad ids reports INVALID_USER_ID.
                if (!Guid.TryParse(userId, out parsedUserId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                Guid parsedGroupId;
                if (!Guid.TryParse(groupId, out parsedGroupId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format");

                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(parsedUserId))
                    return NotFoundError("User not found");

                // A target that the service-user check rejects is turned away before the group is
                // even looked up.
                var serviceRejection = RejectCapturePointServiceUserMutation(parsedUserId);
                if (serviceRejection != null)
                    return serviceRejection;

                // Only administrators may add users to the Administrators group
                var targetGroup = new Group();
                if (!targetGroup.LoadByPrimaryKey(parsedGroupId))
                    return NotFoundError("Group not found");

                // The name comparison ignores case, so "administrators" is also protected; the
                // check applies only to callers who passed through the Users permission.
                if (!isAdmin && string.Compare(targetGroup.Name, "Administrators", true) == 0)
                    return ForbiddenError("Only an administrator can add users to the Administrators group");

                // An existing membership returns ALREADY_MEMBER instead of adding a second row.
                if (targetGroup.HasUser(parsedUserId))
                    return Error("ALREADY_MEMBER", "User is already a member of this group");

                targetGroup.AddUser(parsedUserId);

                // The audit entry is written only after the add, with the caller's address or an
                // empty string when no HTTP context is available.
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration, user,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    $"Granted: added user {targetUser.DomainUserName} to group {targetGroup.Name}");

                return Success<object>(new { message = "User added to group successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADD_TO_GROUP_ERROR",
                    ErrorCodes.GenericMessageFor("ADD_TO_GROUP_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Removes a user from a group.
        /// </summary>
        [HttpDelete]
        [Route("users/{userId}/groups/{groupId}")]
        public IHttpActionResult RemoveUserFromGroup(string userId, string groupId)
        {
            // Failures are logged and reported as REMOVE_FROM_GROUP_ERROR with status 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        new AdminPermission.PermissionType[] { AdminPermission.PermissionType.Users }))
                    return ForbiddenError("Access denied");

                Guid parsedUserId;
                if (!Guid.TryParse(userId, out parsedUserId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                Guid parsedGroupId;
                if (!Guid.TryParse(groupId, out parsedGroupId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format");

                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(parsedUserId))
                    return NotFoundError("User not found");

                // Service-user targets are refused here, the same as in AddUserToGroup.
                var serviceRejection = RejectCapturePointServiceUserMutation(parsedUserId);
                if (serviceRejection != null)
                    return serviceRejection;

                var targetGroup = new Group();
                if (!targetGroup.LoadByPrimaryKey(parsedGroupId))
                    return NotFoundError("Group not found");

                var membership = new GroupMembership();
                // Loads the single membership row for this group and user pair; without one there
                // is nothing to remove, so the caller gets a 404.
                if (!membership.LoadCustom(parsedGroupId, parsedUserId))
                    return NotFoundError("User is not a member of this group");

                // ValidateGroupMembershipRemoval receives the group, both ids, the caller and the
                // admin flag; any non-null result blocks the removal and is returned as it is.
                var removalError = ValidateGroupMembershipRemoval(targetGroup, parsedGroupId, parsedUserId, user, isAdmin);
                if (removalError != null)
                    return removalError;

                // The row is marked and then saved, and the save is what deletes it.
                membership.MarkAsDeleted();
                membership.Save();

                // The audit entry is written only after the delete has been saved.
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration, user,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    $"Revoked: removed user {targetUser.DomainUserName} from group {targetGroup.Name}");

                return Success<object>(new { message = "User removed from group successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REMOVE_FROM_GROUP_ERROR",
                    ErrorCodes.GenericMessageFor("REMOVE_FROM_GROUP_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets the catalogs a user is assigned to as catalog administrator.
        /// </summary>
        [HttpGet]
        [Route("users/{userId}/catalog-admin-memberships")]
        public IHttpActionResult GetCatalogAdminMemberships(string userId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Unlike the other actions here, the Users permission is not enough; only
                // administrators may read these memberships.
                if (!user.IsAdministrator())
                    return ForbiddenError("Access denied");

                AdminPermissionSettings perSettings = new AdminPermissionSettings();
                // When the catalog-membership setting is off, the request stops with 403 and its
                // own code, before the user id is even parsed.
                if (!perSettings.LimitCatalogAdminCatalogAccessByCatalogMembership)
                    return Error("CATALOG_ADMIN_GATING_DISABLED", "Catalog-admin assignment is disabled by system setting.", HttpStatusCode.Forbidden);

                Guid parsedUserId;
                if (!Guid.TryParse(userId, out parsedUserId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                User targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(parsedUserId))
                    return NotFoundError("User not found");

                CatalogCollection catalogs = new CatalogCollection();
                // An empty list of extra query items is passed, so only the user id shapes the
                // catalog load.
                catalogs.LoadCatalogsByCatalogAdminMembership(parsedUserId, Array.Empty<EntitySpaces.Interfaces.esQueryItem>());

                List<CatalogAdminMembershipDto> catalogMemberships = new List<CatalogAdminMembershipDto>();
                foreach (Catalog catalog in catalogs)
                {
                    catalogMemberships.Add(new CatalogAdminMembershipDto
                    {
                        CatalogId = catalog.Id.Value.ToString(),
                        CatalogName = catalog.Name,
                        Description = catalog.Description
                    });
                }

                return Success(new { catalogs = catalogMemberships });
            }
            catch (Exception ex)
            {
                // ErrorWithLogging both logs and builds the response, taking the place of the
                // LogException-then-Error pair used by the other actions.
                return ErrorWithLogging("CATALOG_ADMIN_MEMBERSHIPS_GET_ERROR", ex);
            }
        }

        #endregion
    }
}
