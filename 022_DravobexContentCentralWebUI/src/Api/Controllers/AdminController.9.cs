/*
 * Handles admin HTTP endpoints for user groups: creating, renaming and deleting groups, adding and
 * removing members, and listing a group's permissions per document type. Each action first
 * resolves the calling user and admits only administrators or holders of the Groups admin
 * permission. It then parses and loads the route entities before changing anything, so each
 * failure returns early with a coded error and no write. Member removal also goes through
 * ValidateGroupMembershipRemoval, which rejects changes that would leave approval processes,
 * profiles or peer-review routing short of members. Create, delete and membership changes are
 * written to the user-administration log with the caller's address, and any exception is logged
 * and answered with a generic message for its error code.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Admin-area endpoints.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region Groups

        /// <summary>
        /// Creates a group after checking the caller's rights and that the trimmed name is unused;
        /// the response carries the new group's id as a string.
        /// </summary>
        [HttpPost]
        [Route("groups")]
        public IHttpActionResult CreateGroup([FromBody] CreateGroupRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                // A null user ends the request as unauthorized before the permission check, which
                // reads currentUser.Id.Value.
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Check admin permission
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    return ForbiddenError("Access denied");
                }

                // A missing body, or a name that is empty or only whitespace, is rejected before
                // any lookup; the name is trimmed for both the lookup and the save, so "  Sales "
                // is checked and stored as "Sales".
                if (request == null || string.IsNullOrWhiteSpace(request.Name))
                    return Error("INVALID_REQUEST", "Group name is required");

                // Check if group name already exists
                var group = new Group();
                // A separate Group instance is used for the existence probe, so the entity saved
                // below starts from AddNew rather than from whatever this lookup loaded.
                bool groupExists = group.LoadCustom(request.Name.Trim());

                if (groupExists)
                    return Error("GROUP_EXISTS", "A group with this name already exists");

                // Create group
                var newGroup = new Group();
                // AddNew starts the new row that the following assignments fill; the Id read for
                // the response comes from this entity after Save.
                newGroup.AddNew();
                newGroup.Name = request.Name.Trim();
                // A null description is stored as an empty string rather than null.
                newGroup.Description = request.Description?.Trim() ?? "";
                newGroup.CreatedUtc = DateTime.UtcNow;
                newGroup.Save();

                // Log action
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration,
                    currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    "Created group: " + newGroup.Name);

                return Success(new
                {
                    id = newGroup.Id.Value.ToString(),
                    message = "Group created successfully"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The exception is only logged; the client gets the generic text for
                // GROUP_CREATE_ERROR, not the exception message.
                return Error("GROUP_CREATE_ERROR", ErrorCodes.GenericMessageFor("GROUP_CREATE_ERROR"));
            }
        }

        /// <summary>
        /// Updates the name and/or description; a null field in the body leaves that value
        /// unchanged, so a body with both fields null saves the group as it was.
        /// </summary>
        [HttpPut]
        [Route("groups/{id}")]
        public IHttpActionResult UpdateGroup(string id, [FromBody] UpdateGroupRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Check admin permission
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    return ForbiddenError("Access denied");
                }

                // The id is parsed before loading, so a malformed id gets INVALID_GROUP_ID rather
                // than a not-found.
                if (!Guid.TryParse(id, out Guid groupId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format");

                var group = new Group();
                if (!group.LoadByPrimaryKey(groupId))
                    return NotFoundError("Group not found");

                // The body is checked only after the group is found, so a bad or unknown id is
                // reported before a missing body.
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                // Cannot rename Administrators group (business rule)
                if (group.Name == "Administrators" && request.Name != null && request.Name != "Administrators")
                    return Error("CANNOT_RENAME_ADMIN_GROUP", "The Administrators group cannot be renamed");

                // Check if new name conflicts with another group
                if (request.Name != null)
                {
                    var existingGroup = new Group();
                    // If the trimmed name already loads a group, the update is refused only when
                    // that group is a different one.
                    if (existingGroup.LoadCustom(request.Name.Trim()))
                    {
                        // Loading back this same group, for example when the body resends the
                        // current name, lets the update go ahead.
                        if (existingGroup.Id != group.Id)
                            return Error("GROUP_EXISTS", "A group with this name already exists");
                    }

                    // The trimmed name is what gets saved, matching how CreateGroup stores names.
                    group.Name = request.Name.Trim();
                }

                if (request.Description != null)
                    group.Description = request.Description.Trim();

                // Save is reached only after every check above has passed.
                group.Save();

                return Success(new { message = "Group updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GROUP_UPDATE_ERROR", ErrorCodes.GenericMessageFor("GROUP_UPDATE_ERROR"));
            }
        }

        /// <summary>
        /// Deletes a group once CheckGroupCanDelete allows it.
        /// </summary>
        [HttpDelete]
        [Route("groups/{id}")]
        public IHttpActionResult DeleteGroup(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Check admin permission
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(id, out Guid groupId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format");

                var group = new Group();
                if (!group.LoadByPrimaryKey(groupId))
                    return NotFoundError("Group not found");

                // Business rules validation
                var validationResult = CheckGroupCanDelete(group);
                // Item1 false means the deletion is blocked; Item2 is sent to the client as the
                // error message.
                if (!validationResult.Item1)
                    return Error("GROUP_DELETE_BLOCKED", validationResult.Item2);

                // Delete group
                var groupName = group.Name;
                // The name was copied just before this, so the log message still has it after the
                // group is marked deleted and saved.
                group.MarkAsDeleted();
                group.Save();

                // Log action
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration,
                    currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    "Deleted group: " + groupName);

                return Success(new { message = "Group deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GROUP_DELETE_ERROR", ErrorCodes.GenericMessageFor("GROUP_DELETE_ERROR"));
            }
        }

        /// <summary>
        /// Adds an existing user to an existing group; both route ids are parsed and both entities
        /// loaded before any membership write.
        /// </summary>
        [HttpPost]
        [Route("groups/{groupId}/members/{userId}")]
        public IHttpActionResult AddGroupMember(string groupId, string userId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Check admin permission
                var isAdmin = currentUser.IsAdministrator();
                // isAdmin is kept in a local because it is needed twice: for this permission check
                // and again for the Administrators-group rule below.
                if (!isAdmin &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(groupId, out Guid gId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format");

                if (!Guid.TryParse(userId, out Guid uId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                var group = new Group();
                // The group must exist before its name is tested against the Administrators rule.
                if (!group.LoadByPrimaryKey(gId))
                    return NotFoundError("Group not found");

                // Only administrators may add users to the
                // Administrators group itself.
                if (!isAdmin && string.Compare(group.Name, "Administrators", true) == 0)
                    return ForbiddenError("Only an administrator can add users to the Administrators group");

                // The Administrators name match above ignores case, so a non-administrator with
                // the Groups permission is refused for "administrators" as well.
                var user = new User();
                if (!user.LoadByPrimaryKey(uId))
                    return NotFoundError("User not found");
                // A non-null result from this check is returned unchanged, ending the request
                // before the membership is touched.
                var captureUserMutationError = RejectCapturePointServiceUserMutation(uId);
                if (captureUserMutationError != null)
                    return captureUserMutationError;

                // An existing membership is reported as ALREADY_MEMBER instead of adding a second
                // link.
                if (group.HasUser(uId))
                    return Error("ALREADY_MEMBER", "User is already a member of this group");

                // Add user to group using HasUser/AddUser pattern
                group.AddUser(uId);

                // Log action
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration,
                    currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    "Granted: added user " + user.DomainUserName + " to group " + group.Name);

                return Success(new { message = "User added to group successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // As in the other actions, only the generic text for the code is returned.
                return Error("ADD_MEMBER_ERROR", ErrorCodes.GenericMessageFor("ADD_MEMBER_ERROR"));
            }
        }

        /// <summary>
        /// Removes a user from a group after the same rights, id and entity checks as
        /// AddGroupMember, then only if the membership row exists and
        /// ValidateGroupMembershipRemoval finds no rule broken.
        /// </summary>
        [HttpDelete]
        [Route("groups/{groupId}/members/{userId}")]
        public IHttpActionResult RemoveGroupMember(string groupId, string userId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Check admin permission
                var isAdmin = currentUser.IsAdministrator();
                if (!isAdmin &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(groupId, out Guid gId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format");

                if (!Guid.TryParse(userId, out Guid uId))
                    return Error("INVALID_USER_ID", "Invalid user ID format");

                var group = new Group();
                if (!group.LoadByPrimaryKey(gId))
                    return NotFoundError("Group not found");

                var user = new User();
                if (!user.LoadByPrimaryKey(uId))
                    return NotFoundError("User not found");
                var captureUserMutationError = RejectCapturePointServiceUserMutation(uId);
                if (captureUserMutationError != null)
                    return captureUserMutationError;

                // Get the membership relationship
                var membership = new GroupMembership();
                // The membership row is loaded by group and user ids; if none exists the request
                // ends as not found before the removal rules run.
                if (!membership.LoadCustom(gId, uId))
                    return NotFoundError("User is not a member of this group");

                // A non-null result is the error response to send; null means the removal may
                // proceed.
                var membershipError = ValidateGroupMembershipRemoval(group, gId, uId, currentUser, isAdmin);
                if (membershipError != null)
                    return membershipError;

                // Delete the relationship
                membership.MarkAsDeleted();
                // Only the link row is deleted; the group and the user themselves are left as they
                // are.
                membership.Save();

                // Log action
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration,
                    currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    "Revoked: removed user " + user.DomainUserName + " from group " + group.Name);

                return Success(new { message = "User removed from group successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REMOVE_MEMBER_ERROR", ErrorCodes.GenericMessageFor("REMOVE_MEMBER_ERROR"));
            }
        }

        /// <summary>
        /// Returns the first rule the removal breaks as an error response, or null if none applies;
        /// the checks run in this order, so removing oneself from Administrators is reported before
        /// any approval or profile rule.
        /// </summary>
        private IHttpActionResult ValidateGroupMembershipRemoval(Group group, Guid gId, Guid uId, User currentUser, bool isAdmin)
        {
            // This applies to administrators too: nobody can remove their own account from the
            // Administrators group, with the name matched ignoring case.
            if (currentUser.Id.Value == uId && string.Compare(group.Name, "Administrators", true) == 0)
                return Error("CANNOT_REMOVE_SELF_FROM_ADMIN", "You cannot remove yourself from the Administrators group");

            // These limits apply only to non-administrators and only while the
            // LimitGroupAdminGroupAccessByGroupMembership setting is on; then a caller can't
            // remove themselves from any group, nor remove a user who is an administrator.
            if (!isAdmin && new XmlKeyedSection.AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership)
            {
                if (uId == currentUser.Id.Value)
                    return Error("CANNOT_REMOVE_SELF", "You cannot remove yourself from this group");

                // The target user is loaded here because only its id is passed in.
                var targetUser = new User();
                if (targetUser.LoadByPrimaryKey(uId) && targetUser.IsAdministrator())
                    return Error("CANNOT_REMOVE_ADMIN", "You cannot remove an administrator from this group");
            }

            // membershipCount still includes the user being removed, so a value of 1 means the
            // group would become empty.
            int membershipCount = GroupMembershipCollection.GetCount(gId);

            // Starts from every approval step tied to this group and subtracts the kinds counted
            // below; any that remain block the removal. Example: 3 steps and 2 members, with 1
            // single-user step not tied to this user and 1 multi-user step with single-user
            // requirements, leaves 3 - 1 - 1 = 1, so the removal is refused.
            int problemApprovalSteps = ApprovalProcessStepCollection.GetCountByGroup(gId);
            if (problemApprovalSteps > 0)
            {
                // With only one member nothing is subtracted, so any approval step that references
                // the group blocks removing its last user.
                if (membershipCount > 1)
                    problemApprovalSteps -= ApprovalProcessStepCollection.GetCountBySingleUserGroupAndNotUser(gId, uId);
                if (membershipCount > 1)
                    problemApprovalSteps -= ApprovalProcessStepCollection.GetCountByMultiUserGroupWithSingleUserRequirements(gId);
                if (problemApprovalSteps > 0)
                    return Error("APPROVAL_PROCESS_IMBALANCE", "Cannot remove user - documents in approval queue would be left in an imbalanced state");
            }

            // Looks for any profile whose detail field group points at this group; the query is
            // used only for its record count.
            const string profileCheckSql = @"
                SELECT p.idProfile
                FROM __Profile__ AS p
                JOIN __ProfileDetailFieldGroup__ AS pd ON p.idProfile = pd.fkProfile
                WHERE pd.fkGroupField = '%1'
                LIMIT 1";

            // The group id goes in by replacing the %1 marker with the Guid's default hyphenated
            // text.
            string profileCheckQuery = profileCheckSql.Replace("%1", gId.ToString());
            // Being used in a profile blocks the removal only when this user is the last member.
            if (AdoHelper.ExecuteQueryRecordCount(profileCheckQuery) > 0 && membershipCount == 1)
                return Error("GROUP_ONLY_MEMBER", "Cannot remove the only user from a group that is used in profiles");

            // The same last-member rule applies to groups counted in approval process members.
            if (ApprovalProcessMemberCollection.GetCountByGroup(gId) > 0 && membershipCount == 1)
                return Error("GROUP_ONLY_MEMBER", "Cannot remove the only user from a group that is used in approval processes");

            // Unlike the checks above, this one ignores membershipCount: when the group is used
            // for peer-review routing, every removal is refused here, whatever the group's size.
            if (ApprovalProcessCollection.GetCountByPeerReviewGroup(gId) > 0)
                return Error("PEER_REVIEW_GROUP", "Cannot remove user from a group with peer-review routing - group must have at least 2 members");

            return null;
        }

        /// <summary>
        /// Returns the group's name, every catalog for a filter list, each document type's
        /// permission flags for this group, and the permission type definitions.
        /// </summary>
        [HttpGet]
        [Route("groups/{groupId:guid}/permissions")]
        public IHttpActionResult GetGroupPermissions(Guid groupId, Guid? catalogId = null)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Check admin permission
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    return ForbiddenError("Access denied");
                }

                // Load group
                var group = new Group();
                // The :guid route constraint keeps non-Guid ids off this route, so no parse step
                // is needed before loading.
                if (!group.LoadByPrimaryKey(groupId))
                    return NotFoundError("Group not found");

                // Load every catalog for the dropdown filter
                var catalogsCol = new CatalogCollection();
                // Catalogs are listed in full whatever catalogId is; catalogId is passed only to
                // the document type load.
                catalogsCol.LoadAll();

                var catalogs = new List<object>();
                foreach (Catalog catalog in catalogsCol)
                {
                    catalogs.Add(new
                    {
                        id = catalog.Id.Value.ToString(),
                        name = catalog.Name
                    });
                }

                // Load doctypes with permissions
                var docTypes = new DocTypeCollection();
                docTypes.LoadAllWithCatalog(catalogId);

                var docTypesList = new List<object>();
                foreach (DocType docType in docTypes)
                {
                    var permission = new DocTypePermission();
                    // hasPermission is false when no permission row exists for this document type
                    // and group; every flag is then reported false and permissionId null.
                    bool hasPermission = permission.LoadByDocTypeAndGuid(docType.Id.Value, groupId, GuidType.Group);

                    // Parse SpecialBinder column (format: "CatalogName: DocTypeName")
                    var binder = docType.GetColumn("SpecialBinder");
                    // A missing SpecialBinder value becomes an empty string, giving empty catalog
                    // and document type names.
                    string binderStr = binder?.ToString() ?? "";
                    string catalogName = "";
                    string docTypeName = binderStr;

                    // Splits at the first ": " only. Example: "Finance: Invoices" gives
                    // catalogName "Finance" and docTypeName "Invoices"; "A: B: C" gives "A" and
                    // "B: C"; text without the separator stays whole in docTypeName with an empty
                    // catalogName.
                    int colonIndex = binderStr.IndexOf(": ");
                    if (colonIndex >= 0)
                    {
                        catalogName = binderStr.Substring(0, colonIndex);
                        // The +2 skips both characters of the ": " separator.
                        docTypeName = binderStr.Substring(colonIndex + 2);
                    }

                    // Flags stored as null come back as false, so every flag is a plain boolean,
                    // and a document type without a catalog gets an empty catalogId.
                    docTypesList.Add(new
                    {
                        docTypeId = docType.Id.Value.ToString(),
                        docTypeName = docTypeName,
                        catalogId = docType.CatalogId.HasValue ? docType.CatalogId.Value.ToString() : "",
                        catalogName = catalogName,
                        permissionId = hasPermission ? permission.Id.Value.ToString() : null,
                        allowSearch = hasPermission ? (permission.AllowDocSearch ?? false) : false,
                        allowView = hasPermission ? (permission.AllowDocView ?? false) : false,
                        allowDownload = hasPermission ? (permission.AllowDocDownload ?? false) : false,
                        allowEdit = hasPermission ? (permission.AllowDocEdit ?? false) : false,
                        allowAdd = hasPermission ? (permission.AllowDocAdd ?? false) : false,
                        allowMetaEdit = hasPermission ? (permission.AllowDocMetaEdit ?? false) : false,
                        allowDelete = hasPermission ? (permission.AllowDocDelete ?? false) : false,
                        allowViewInApprovalQueue = hasPermission ? (permission.AllowDocViewInApprovalQueue ?? false) : false,
                        allowEditInApprovalQueue = hasPermission ? (permission.AllowDocEditInApprovalQueue ?? false) : false,
                        allowFieldEditInApprovalQueue = hasPermission ? (permission.AllowFieldEditInApprovalQueue ?? false) : false,
                        allowShare = hasPermission ? (permission.AllowDocShare ?? false) : false,
                        allowApprovalProcessAssign = hasPermission ? (permission.AllowApprovalProcessAssign ?? false) : false,
                        allowWorkQueueAssign = hasPermission ? (permission.AllowWorkQueueAssign ?? false) : false,
                        allowApprovalProcessAdmin = hasPermission ? (permission.AllowApprovalProcessAdmin ?? false) : false,
                        allowApprovalProcessReview = hasPermission ? (permission.AllowApprovalProcessReview ?? false) : false,
                        allowWorkQueueAdmin = hasPermission ? (permission.AllowWorkQueueAdmin ?? false) : false,
                        allowRetentionOverride = hasPermission ? (permission.AllowRetentionOverride ?? false) : false,
                        allowDocTypeAdmin = hasPermission ? (permission.AllowDocTypeAdmin ?? false) : false,
                        allowAnnotationWrite = hasPermission ? (permission.AllowAnnotationWrite ?? false) : false,
                        allowAnnotationPrint = hasPermission ? (permission.AllowAnnotationPrint ?? false) : false,
                        allowDocBrowse = hasPermission ? (permission.AllowDocBrowse ?? false) : false
                    });
                }

                // Get permission types definitions (for the module headers)
                var permissionTypes = DocTypePermission.PermissionTypesForUI;

                return Success(new
                {
                    groupId = groupId.ToString(),
                    groupName = group.Name,
                    catalogs = catalogs,
                    docTypes = docTypesList,
                    permissionTypes = permissionTypes
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Only the generic text for the code reaches the client; the exception itself is
                // only logged.
                return Error("GROUP_PERMISSIONS_LOAD_ERROR", ErrorCodes.GenericMessageFor("GROUP_PERMISSIONS_LOAD_ERROR"));
            }
        }
        #endregion

    }
}
