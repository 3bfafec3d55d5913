/*
 * Admin Web API endpoints that manage permission rows for document types: one row per group, one
 * per user, and one creator row. They also change a document type's settings and list the groups
 * and users that have no row yet. Each endpoint runs the same gates in order: it resolves the
 * caller (401), loads the document type (404), then checks HasDocTypePermissionAdminAccess (403),
 * and only then reads the request body. The add endpoints build a new EntitySpaces row with every
 * flag false, pass it through ApplyPermissionUpdates, and save it. Any exception is logged and
 * answered with an endpoint-specific error code and a generic message.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using EntitySpaces.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Doc Type Permissions

        /// <summary>
        /// Adds a group permission to a document type.
        /// </summary>
        [HttpPost]
        [Route("doctype-permissions/{docTypeId:guid}/group")]
        public IHttpActionResult AddGroupToDocType(Guid docTypeId, [FromBody] AddDocTypeGroupRequest request)
        {
            // Every failure inside, including database loads and Save, ends in the catch below.
            // The caller gets a fixed message, never the exception text.
            try
            {
                var user = GetCurrentUser();
                // Without a resolved caller, the endpoint stops before any database work.
                if (user == null) return UnauthorizedError("Unauthorized");

                // The document type is loaded before the access check because that check needs its
                // Id and CatalogId. An unknown id gives 404 rather than 403.
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Access is checked before the body is validated, so a caller without rights gets
                // 403 even when the request is malformed.
                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                // A missing body and a blank or whitespace GroupId both give the same validation
                // error.
                if (request == null || string.IsNullOrWhiteSpace(request.GroupId))
                    return Error("VALIDATION_ERROR", "Group id is required");

                // GroupId arrives as a string. A value that does not parse, such as "abc", gives a
                // validation error instead of an exception.
                if (!Guid.TryParse(request.GroupId, out Guid groupGuid))
                    return Error("VALIDATION_ERROR", "Invalid group id");

                // The group must exist, so a well-formed GUID of a deleted or unknown group gives
                // 404.
                var group = new Group();
                if (!group.LoadByPrimaryKey(groupGuid))
                    return NotFoundError("Group not found");

                // A separate instance is used for the duplicate check, so the row created below
                // starts empty. The lookup is limited to GuidType.Group, which keeps group and
                // user rows apart.
                var existing = new DocTypePermission();
                if (existing.LoadByDocTypeAndGuid(docTypeId, groupGuid, GuidType.Group))
                    return Error("VALIDATION_ERROR", "Group already has permissions for this document type");

                // AddNew begins a new row on this entity. Save then inserts it rather than
                // updating an existing row.
                var docTypePermission = new DocTypePermission();
                docTypePermission.AddNew();
                docTypePermission.DocTypeId = docTypeId;
                docTypePermission.GroupId = groupGuid;
                // TypeEnum marks the row as a group row. The removal and listing lookups filter on
                // this same value.
                docTypePermission.TypeEnum = GuidType.Group;

                // Initialize all permissions to false
                docTypePermission.AllowDocView = false;
                docTypePermission.AllowDocSearch = false;
                docTypePermission.AllowDocDownload = false;
                docTypePermission.AllowDocBrowse = false;
                docTypePermission.AllowDocAdd = false;
                docTypePermission.AllowDocEdit = false;
                docTypePermission.AllowDocMetaEdit = false;
                docTypePermission.AllowDocShare = false;
                docTypePermission.AllowDocDelete = false;
                docTypePermission.AllowDocViewInApprovalQueue = false;
                docTypePermission.AllowDocEditInApprovalQueue = false;
                docTypePermission.AllowFieldEditInApprovalQueue = false;
                docTypePermission.AllowApprovalProcessAssign = false;
                docTypePermission.AllowWorkQueueAssign = false;
                docTypePermission.AllowApprovalProcessAdmin = false;
                docTypePermission.AllowWorkQueueAdmin = false;
                docTypePermission.AllowApprovalProcessReview = false;
                docTypePermission.AllowAnnotationWrite = false;
                docTypePermission.AllowAnnotationPrint = false;
                docTypePermission.AllowRetentionOverride = false;
                docTypePermission.AllowDocTypeAdmin = false;

                // This runs after the false defaults, so any flag it writes takes precedence over
                // them.
                ApplyPermissionUpdates(docTypePermission, request);
                // The insert happens here. The response below reads Id afterwards, so the id
                // returned is the one the saved row carries.
                docTypePermission.Save();

                return Success(new { id = docTypePermission.Id.Value.ToString(), message = "Group added successfully" });
            }
            catch (Exception ex)
            {
                // The exception is logged on the server. Only the code and its generic message
                // reach the client.
                LogException(ex);
                return Error("DOCTYPE_PERMISSION_ADD_GROUP_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DOCTYPE_PERMISSION_ADD_GROUP_ERROR"));
            }
        }

        /// <summary>
        /// Removes a group permission from a document type.
        /// </summary>
        [HttpDelete]
        [Route("doctype-permissions/{docTypeId:guid}/group/{groupId:guid}")]
        public IHttpActionResult RemoveGroupFromDocType(Guid docTypeId, Guid groupId)
        {
            // Same gate order as the add endpoint: caller, document type, admin access.
            try
            {
                // An unresolved caller gets 401 before the document type is looked up.
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Removal needs the same admin access as adding.
                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                var docTypePermission = new DocTypePermission();
                // The lookup uses GuidType.Group, so a user row that happens to share the GUID is
                // never removed here.
                if (!docTypePermission.LoadByDocTypeAndGuid(docTypeId, groupId, GuidType.Group))
                    return NotFoundError("Group permission not found");

                // MarkAsDeleted only flags the row. The delete reaches the database when Save runs
                // on the next line.
                docTypePermission.MarkAsDeleted();
                docTypePermission.Save();

                // No id is returned because the row no longer exists.
                return Success(new { message = "Group removed successfully" });
            }
            catch (Exception ex)
            {
                // Delete failures, such as a database error during Save, end here with their own
                // code.
                LogException(ex);
                return Error("DOCTYPE_PERMISSION_REMOVE_GROUP_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DOCTYPE_PERMISSION_REMOVE_GROUP_ERROR"));
            }
        }

        /// <summary>
        /// Adds a user permission to a document type.
        /// </summary>
        [HttpPost]
        [Route("doctype-permissions/{docTypeId:guid}/user")]
        public IHttpActionResult AddUserToDocType(Guid docTypeId, [FromBody] AddDocTypeUserRequest request)
        {
            // Mirrors AddGroupToDocType, but the target is a user and rows are typed
            // GuidType.User.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                // A null body and a blank UserId are rejected alike.
                if (request == null || string.IsNullOrWhiteSpace(request.UserId))
                    return Error("VALIDATION_ERROR", "User id is required");

                // A string that is not a GUID gives a validation error here rather than an
                // exception later.
                if (!Guid.TryParse(request.UserId, out Guid userGuid))
                    return Error("VALIDATION_ERROR", "Invalid user id");

                // targetUser is the account being granted access. It is distinct from user, the
                // caller whose admin rights were checked above.
                var targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(userGuid))
                    return NotFoundError("User not found");

                var existing = new DocTypePermission();
                // This refuses a second row for the same document type and user.
                if (existing.LoadByDocTypeAndGuid(docTypeId, userGuid, GuidType.User))
                    return Error("VALIDATION_ERROR", "User already has permissions for this document type");

                var docTypePermission = new DocTypePermission();
                docTypePermission.AddNew();
                docTypePermission.DocTypeId = docTypeId;
                // Only UserId is set; GroupId is left empty, matching the GuidType.User type
                // below.
                docTypePermission.UserId = userGuid;
                docTypePermission.TypeEnum = GuidType.User;

                // Initialize all permissions to false
                docTypePermission.AllowDocView = false;
                docTypePermission.AllowDocSearch = false;
                docTypePermission.AllowDocDownload = false;
                docTypePermission.AllowDocBrowse = false;
                docTypePermission.AllowDocAdd = false;
                docTypePermission.AllowDocEdit = false;
                docTypePermission.AllowDocMetaEdit = false;
                docTypePermission.AllowDocShare = false;
                docTypePermission.AllowDocDelete = false;
                docTypePermission.AllowDocViewInApprovalQueue = false;
                docTypePermission.AllowDocEditInApprovalQueue = false;
                docTypePermission.AllowFieldEditInApprovalQueue = false;
                docTypePermission.AllowApprovalProcessAssign = false;
                docTypePermission.AllowWorkQueueAssign = false;
                docTypePermission.AllowApprovalProcessAdmin = false;
                docTypePermission.AllowWorkQueueAdmin = false;
                docTypePermission.AllowApprovalProcessReview = false;
                docTypePermission.AllowAnnotationWrite = false;
                docTypePermission.AllowAnnotationPrint = false;
                docTypePermission.AllowRetentionOverride = false;
                // AllowDocTypeAdmin is the last of the flags reset before the request is applied.
                docTypePermission.AllowDocTypeAdmin = false;

                // Runs after the defaults, so whatever it writes takes precedence over them.
                ApplyPermissionUpdates(docTypePermission, request);
                docTypePermission.Save();

                // The new row's Id is returned so the client can refer to it.
                return Success(new { id = docTypePermission.Id.Value.ToString(), message = "User added successfully" });
            }
            catch (Exception ex)
            {
                // Logged, then answered with the user-add error code.
                LogException(ex);
                return Error("DOCTYPE_PERMISSION_ADD_USER_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DOCTYPE_PERMISSION_ADD_USER_ERROR"));
            }
        }

        /// <summary>
        /// Removes a user permission from a document type.
        /// </summary>
        [HttpDelete]
        [Route("doctype-permissions/{docTypeId:guid}/user/{userId:guid}")]
        public IHttpActionResult RemoveUserFromDocType(Guid docTypeId, Guid userId)
        {
            // Same gate order as the group removal.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Rights are checked against the document type, not the target user.
                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                var docTypePermission = new DocTypePermission();
                // Only a row typed GuidType.User for this document type matches.
                if (!docTypePermission.LoadByDocTypeAndGuid(docTypeId, userId, GuidType.User))
                    return NotFoundError("User permission not found");

                // The row is flagged for deletion, and Save on the next line performs the delete.
                docTypePermission.MarkAsDeleted();
                docTypePermission.Save();

                return Success(new { message = "User removed successfully" });
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or the delete is reported with the user-removal code.
                LogException(ex);
                return Error("DOCTYPE_PERMISSION_REMOVE_USER_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DOCTYPE_PERMISSION_REMOVE_USER_ERROR"));
            }
        }

        /// <summary>
        /// Updates creator permissions for a document type.
        /// </summary>
        [HttpPut]
        [Route("doctype-permissions/{docTypeId:guid}/creator")]
        public IHttpActionResult UpdateCreatorPermissions(Guid docTypeId, [FromBody] UpdateDocTypePermissionRequest request)
        {
            // There is at most one creator row per document type. It is updated if present and
            // created otherwise.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // The document type must exist even though the creator row may not.
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                var docTypePermission = new DocTypePermission();
                // If no creator row exists yet, a new one is started. It carries neither GroupId
                // nor UserId, only the Creator type.
                if (!docTypePermission.LoadForCreatorByDocType(docTypeId))
                {
                    docTypePermission.AddNew();
                    docTypePermission.DocTypeId = docTypeId;
                    docTypePermission.TypeEnum = GuidType.Creator;
                }

                // A missing body is replaced by an empty request, so the call still saves. Unlike
                // the add endpoints, no false defaults are written first.
                request = request ?? new UpdateDocTypePermissionRequest();
                ApplyPermissionUpdates(docTypePermission, request);
                // Save inserts or updates depending on which branch above prepared the row.
                docTypePermission.Save();

                return Success(new { message = "Creator permissions updated successfully" });
            }
            catch (Exception ex)
            {
                // Failures from either the insert or the update path end here.
                LogException(ex);
                return Error("DOCTYPE_CREATOR_PERMISSION_UPDATE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DOCTYPE_CREATOR_PERMISSION_UPDATE_ERROR"));
            }
        }

        /// <summary>
        /// Updates doc type settings.
        /// </summary>
        [HttpPut]
        [Route("doctype-permissions/{docTypeId:guid}/settings")]
        public IHttpActionResult UpdateDocTypeSettings(Guid docTypeId, [FromBody] UpdateDocTypeSettingsRequest request)
        {
            // Each setting in the body is optional and is applied only when it has a value.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                // A null body becomes an empty request. Nothing is changed, but the call still
                // reports success.
                request = request ?? new UpdateDocTypeSettingsRequest();

                // Thumbnails and reason-for-access live on the document type itself.
                if (request.EnableThumbnails.HasValue)
                {
                    docType.EnableThumbnails = request.EnableThumbnails.Value;
                    // Each present setting is saved on its own. If both are sent, the document
                    // type is saved twice, and a failure on the second save leaves the first in
                    // place.
                    docType.Save();
                }

                if (request.RequireReasonForAccess.HasValue)
                {
                    // The request field RequireReasonForAccess maps to the column that covers
                    // search and the folder browser.
                    docType.RequireReasonForAccessInSearchAndFolderBrowser = request.RequireReasonForAccess.Value;
                    docType.Save();
                }

                // Short-link sharing is stored in a separate entity keyed by document type.
                if (request.AllowShortLinkSharing.HasValue)
                {
                    var shortLinkPermission = new DocTypeShortLinkSharePermission();
                    // The settings row is created the first time this setting is sent.
                    if (!shortLinkPermission.LoadByDocTypeId(docTypeId))
                    {
                        shortLinkPermission.AddNew();
                        shortLinkPermission.DocTypeId = docTypeId;
                    }

                    shortLinkPermission.AllowShortLinkSharing = request.AllowShortLinkSharing.Value;
                    // This save is independent of the document type saves above.
                    shortLinkPermission.Save();
                }

                // Success is returned even when no setting was present.
                return Success(new { message = "Doc type settings updated successfully" });
            }
            catch (Exception ex)
            {
                // Logged and answered with the settings error code.
                LogException(ex);
                return Error("DOCTYPE_SETTINGS_UPDATE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DOCTYPE_SETTINGS_UPDATE_ERROR"));
            }
        }

        /// <summary>
        /// Gets available groups for a doc type (groups not already assigned).
        /// </summary>
        [HttpGet]
        [Route("doctype-permissions/{docTypeId:guid}/available-groups")]
        public IHttpActionResult GetAvailableGroupsForDocType(Guid docTypeId)
        {
            // Returns every group that has no group row for this document type, for use when
            // adding a group.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Listing requires the same admin access as changing the permissions.
                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                // Get existing group permissions
                var existingGroupIds = new HashSet<Guid>();
                // Only rows of GuidType.Group are loaded, so user rows do not hide any group.
                var existingPermissions = new DocTypePermissionCollection();
                existingPermissions.LoadByDocTypeAndType(docTypeId, GuidType.Group);
                foreach (var permission in existingPermissions)
                {
                    // A group row without a GroupId adds nothing to the exclusion set.
                    if (permission.GroupId.HasValue)
                    {
                        existingGroupIds.Add(permission.GroupId.Value);
                    }
                }

                // Get all groups
                var allGroups = new GroupCollection();
                // All groups are loaded and filtered in memory.
                allGroups.LoadAll();

                // Example: with groups A, B and C, where only B has a row, the result holds A and
                // C in the order LoadAll returned them. Groups without an Id are dropped.
                var availableGroups = allGroups
                    .Where(g => g.Id.HasValue && !existingGroupIds.Contains(g.Id.Value))
                    .Select(g => new AvailableGroupItemResponse
                    {
                        Id = g.Id.Value.ToString(),
                        Name = g.Name
                    })
                    .ToList();

                // An empty list is a valid result when every group already has a row.
                return Success(availableGroups);
            }
            catch (Exception ex)
            {
                // Load failures are logged and answered with the available-groups code.
                LogException(ex);
                return Error("AVAILABLE_GROUPS_LOAD_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("AVAILABLE_GROUPS_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Gets available users for a doc type (users not already assigned).
        /// </summary>
        [HttpGet]
        [Route("doctype-permissions/{docTypeId:guid}/available-users")]
        public IHttpActionResult GetAvailableUsersForDocType(Guid docTypeId)
        {
            // Same as the group listing, but for users and GuidType.User rows.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // The caller needs admin access to this document type to see the list.
                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                // Get existing user permissions
                var existingUserIds = new HashSet<Guid>();
                var existingPermissions = new DocTypePermissionCollection();
                // Only user rows count, so a group row sharing a GUID does not exclude a user.
                existingPermissions.LoadByDocTypeAndType(docTypeId, GuidType.User);
                foreach (var permission in existingPermissions)
                {
                    // A user row without a UserId adds nothing to the exclusion set.
                    if (permission.UserId.HasValue)
                    {
                        existingUserIds.Add(permission.UserId.Value);
                    }
                }

                // Get all users
                var allUsers = new UserCollection();
                // Every user is loaded and filtered in memory against existingUserIds.
                allUsers.LoadAll();

                // Users are shown by DomainUserName, and any user without an Id is skipped.
                var availableUsers = allUsers
                    .Where(u => u.Id.HasValue && !existingUserIds.Contains(u.Id.Value))
                    .Select(u => new AvailableUserItemResponse
                    {
                        Id = u.Id.Value.ToString(),
                        Name = u.DomainUserName
                    })
                    .ToList();

                // The list may be empty if every user already has a row.
                return Success(availableUsers);
            }
            catch (Exception ex)
            {
                // Logged and answered with the available-users code.
                LogException(ex);
                return Error("AVAILABLE_USERS_LOAD_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("AVAILABLE_USERS_LOAD_ERROR"));
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Decides whether a caller may manage this document type's permissions. It checks the
        /// administrator role first, then document-type rights within its catalog, and falls back
        /// to catalog admin permission.
        /// </summary>
        private bool HasDocTypePermissionAdminAccess(User currentUser, DocType docType)
        {
            // Missing inputs, or a document type lacking Id or CatalogId, deny access rather than
            // throw.
            if (currentUser == null || docType == null || !docType.Id.HasValue || !docType.CatalogId.HasValue)
                return false;

            // Administrators pass without the per-catalog check.
            if (currentUser.IsAdministrator())
                return true;

            try
            {
                // Checks the caller's rights on this specific catalog and document type.
                return currentUser.CanUpdateDocTypePermissionsWithoutException(docType.CatalogId.Value, docType.Id.Value);
            }
            catch
            {
                // This is reached only if the check above throws. The caller then needs the
                // Catalogs admin permission.
                return AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    AdminPermission.PermissionType.Catalogs);
            }
        }

        #endregion
    }
}
