/*
 * Five admin endpoints on this partial controller read and change group permissions and
 * per-document-type permission records. Every endpoint first resolves the current user and returns
 * 401 when there is none. It then checks rights, loads the target entity, and, for the group
 * mutations, asks RejectCapturePointServiceUserGroupPermissionMutation whether to refuse. Changes
 * are written through business objects and Save, and the group mutations record before/after
 * differences with LogEntry.WriteUserAdminEvent. Any exception is passed to LogException and
 * returned as a 400 carrying the generic message for the endpoint's error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for group management and permissions
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Save group permissions from the tree editor
        /// </summary>
        [HttpPut]
        [Route("groups/{groupId:guid}/permissions")]
        public IHttpActionResult SaveGroupPermissions(Guid groupId, [FromBody] SaveGroupPermissionsRequest request)
        {
            // Everything below runs inside this try, so a failure from any business object becomes
            // the GROUP_PERMISSIONS_SAVE_ERROR response rather than an unhandled error.
            try
            {
                // A null user means the request is not tied to a signed-in account, and processing
                // stops with 401 before any data is read.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Non-administrators are let through here if they hold the Groups admin
                // permission. The two admin-permission endpoints below accept administrators only.
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value, AdminPermission.PermissionType.Groups))
                    return ForbiddenError("Access denied");

                // The group is loaded before anything else is touched, so an unknown id gives 404.
                // Its Name is reused in every log message written below.
                var group = new Group();
                if (!group.LoadByPrimaryKey(groupId))
                    return NotFoundError("Group not found");

                // A non-null result from this guard is returned unchanged. The guard runs before
                // the body is validated, so a refused group gets the guard's response even when
                // the body is empty.
                var blocked = RejectCapturePointServiceUserGroupPermissionMutation(groupId);
                if (blocked != null)
                    return blocked;

                // A missing body or a null Permissions list is a 400. An empty list passes,
                // changes nothing and still returns success.
                if (request == null || request.Permissions == null)
                    return Error("VALIDATION_ERROR", "Permissions data is required", HttpStatusCode.BadRequest);

                // Get all permission type names
                var permissionTypes = DocTypePermission.PermissionTypesForUI;

                // Entries are handled and saved one at a time inside this loop. If a later entry
                // throws, earlier entries stay saved while the caller receives the error response.
                foreach (var permission in request.Permissions)
                {
                    Guid docTypeId;
                    // An entry whose DocTypeId is not a valid Guid is skipped without any error.
                    // Two entries for the same doc type are both processed in order, so the later
                    // one decides the stored flags and each writes its own log entry.
                    if (!Guid.TryParse(permission.DocTypeId, out docTypeId))
                        continue;

                    // Check if any permission is set
                    var anyPermissionSet = permission.AllowDocSearch ||
                                         permission.AllowDocView ||
                                         permission.AllowDocDownload ||
                                         permission.AllowDocEdit ||
                                         permission.AllowDocAdd ||
                                         permission.AllowDocMetaEdit ||
                                         permission.AllowDocDelete ||
                                         permission.AllowDocViewInApprovalQueue ||
                                         permission.AllowDocEditInApprovalQueue ||
                                         permission.AllowFieldEditInApprovalQueue ||
                                         permission.AllowDocShare ||
                                         permission.AllowApprovalProcessAssign ||
                                         permission.AllowWorkQueueAssign ||
                                         permission.AllowApprovalProcessAdmin ||
                                         permission.AllowApprovalProcessReview ||
                                         permission.AllowWorkQueueAdmin ||
                                         permission.AllowRetentionOverride ||
                                         permission.AllowDocTypeAdmin ||
                                         permission.AllowAnnotationWrite ||
                                         permission.AllowAnnotationPrint ||
                                         permission.AllowDocBrowse;

                    // This looks up the row for this doc type and this group. hasExisting then
                    // selects between update, insert and delete.
                    var docTypePermission = new DocTypePermission();
                    var hasExisting = docTypePermission.LoadByDocTypeAndGuid(docTypeId, groupId, GuidType.Group);

                    // Capture baseline permissions before any changes
                    var baselinePermissions = new Dictionary<string, bool>();
                    if (hasExisting)
                    {
                        foreach (var pt in permissionTypes)
                        {
                            // The column name is built as PermissionObjectPrefix plus the type
                            // name. The cast assumes each column holds a non-null bool, and any
                            // other value throws into the catch below.
                            baselinePermissions[pt] = (bool)docTypePermission.GetColumn(DocTypePermission.PermissionObjectPrefix + pt);
                        }
                    }

                    // There are three outcomes: if any flag is set, the row is inserted or
                    // updated; if none is set and a row exists, it is deleted; if none is set and
                    // no row exists, nothing is written or logged.
                    if (anyPermissionSet)
                    {
                        if (!hasExisting)
                        {
                            // Keys and the Group type are assigned only to a new row. An existing
                            // row keeps its own keys and only its flags are overwritten.
                            docTypePermission.AddNew();
                            docTypePermission.DocTypeId = docTypeId;
                            docTypePermission.GroupId = groupId;
                            docTypePermission.TypeEnum = GuidType.Group;
                        }

                        // All flags are copied, including false values, so a permission unticked
                        // in the editor is cleared rather than left as it was.
                        docTypePermission.AllowDocSearch = permission.AllowDocSearch;
                        docTypePermission.AllowDocView = permission.AllowDocView;
                        docTypePermission.AllowDocDownload = permission.AllowDocDownload;
                        docTypePermission.AllowDocEdit = permission.AllowDocEdit;
                        docTypePermission.AllowDocAdd = permission.AllowDocAdd;
                        docTypePermission.AllowDocMetaEdit = permission.AllowDocMetaEdit;
                        docTypePermission.AllowDocDelete = permission.AllowDocDelete;
                        docTypePermission.AllowDocViewInApprovalQueue = permission.AllowDocViewInApprovalQueue;
                        docTypePermission.AllowDocEditInApprovalQueue = permission.AllowDocEditInApprovalQueue;
                        docTypePermission.AllowFieldEditInApprovalQueue = permission.AllowFieldEditInApprovalQueue;
                        docTypePermission.AllowDocShare = permission.AllowDocShare;
                        docTypePermission.AllowApprovalProcessAssign = permission.AllowApprovalProcessAssign;
                        docTypePermission.AllowWorkQueueAssign = permission.AllowWorkQueueAssign;
                        docTypePermission.AllowApprovalProcessAdmin = permission.AllowApprovalProcessAdmin;
                        docTypePermission.AllowApprovalProcessReview = permission.AllowApprovalProcessReview;
                        docTypePermission.AllowWorkQueueAdmin = permission.AllowWorkQueueAdmin;
                        docTypePermission.AllowRetentionOverride = permission.AllowRetentionOverride;
                        docTypePermission.AllowDocTypeAdmin = permission.AllowDocTypeAdmin;
                        docTypePermission.AllowAnnotationWrite = permission.AllowAnnotationWrite;
                        docTypePermission.AllowAnnotationPrint = permission.AllowAnnotationPrint;
                        docTypePermission.AllowDocBrowse = permission.AllowDocBrowse;

                        // This runs on the populated record before Save. The diff below reads
                        // columns back from the record afterwards, so it reports what is persisted
                        // rather than what the request asked for.
                        ClampToEditionPermissions(docTypePermission, permissionTypes);
                        docTypePermission.Save();

                        // Build change summary and log
                        var granted = new List<string>();
                        var revoked = new List<string>();
                        // Only names in PermissionTypesForUI are compared and logged. For example,
                        // a baseline of View=true, Edit=false and saved values of View=false,
                        // Edit=true gives granted [Edit] and revoked [View].
                        foreach (var pt in permissionTypes)
                        {
                            var newValue = (bool)docTypePermission.GetColumn(DocTypePermission.PermissionObjectPrefix + pt);
                            // When no row existed, every old value counts as false, so each column
                            // saved as true is reported as granted.
                            var oldValue = hasExisting && baselinePermissions.ContainsKey(pt) && baselinePermissions[pt];

                            if (newValue && !oldValue)
                                granted.Add(pt);
                            else if (!newValue && oldValue)
                                revoked.Add(pt);
                        }

                        // A newly created row is logged only when at least one column reads true
                        // after saving. If all read false, no entry is written even though the row
                        // was inserted.
                        if (!hasExisting)
                        {
                            if (granted.Count > 0)
                            {
                                LogEntry.WriteUserAdminEvent(
                                    LogEntry.ActionType.UserAdministration,
                                    user,
                                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                                    string.Format("Granted: {0} for group {1} on {2}",
                                        string.Join(", ", granted.ToArray()),
                                        group.Name,
                                        GetDocTypeDisplayName(docTypeId))
                                );
                            }
                        }
                        else if (granted.Count > 0 || revoked.Count > 0)
                        {
                            // This builds text such as "Granted: A, B; Revoked: C". The "; "
                            // separator is added only when both parts are present.
                            var changeDesc = "";
                            if (granted.Count > 0)
                                changeDesc = "Granted: " + string.Join(", ", granted.ToArray());
                            if (revoked.Count > 0)
                                changeDesc += (changeDesc.Length > 0 ? "; " : "") + "Revoked: " + string.Join(", ", revoked.ToArray());

                            LogEntry.WriteUserAdminEvent(
                                LogEntry.ActionType.UserAdministration,
                                user,
                                HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                                string.Format("Updated permissions for group {0} on {1} - {2}",
                                    group.Name,
                                    GetDocTypeDisplayName(docTypeId),
                                    changeDesc)
                            );
                        }
                    }
                    else if (hasExisting)
                    {
                        // If no permissions are set, delete the existing permission record
                        docTypePermission.MarkAsDeleted();
                        // After the delete, the log lists the flags that were true before the
                        // change. It writes "(none)" when the deleted row held only false values.
                        docTypePermission.Save();

                        var revokedPerms = new List<string>();
                        foreach (var pt in permissionTypes)
                        {
                            if (baselinePermissions.ContainsKey(pt) && baselinePermissions[pt])
                                revokedPerms.Add(pt);
                        }

                        var revokedList = revokedPerms.Count > 0
                            ? string.Join(", ", revokedPerms.ToArray())
                            : "(none)";

                        LogEntry.WriteUserAdminEvent(
                            LogEntry.ActionType.UserAdministration,
                            user,
                            HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                            string.Format("Revoked: {0} for group {1} on {2}",
                                revokedList,
                                group.Name,
                                GetDocTypeDisplayName(docTypeId))
                        );
                    }
                }

                // Success is returned after the loop even when every entry was skipped or nothing
                // changed.
                return Success(new
                {
                    message = "Group permissions saved successfully"
                });
            }
            catch (Exception ex)
            {
                // Exception details go only to the server log. The client gets a fixed code and
                // the generic message for that code.
                LogException(ex);
                // All exceptions map to 400 here, including failures inside Save, not to a
                // server-error status.
                return Error("GROUP_PERMISSIONS_SAVE_ERROR", ErrorCodes.GenericMessageFor("GROUP_PERMISSIONS_SAVE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Get group administrative permissions for editing
        /// </summary>
        [HttpGet]
        [Route("groups/{id}/admin-permissions")]
        public IHttpActionResult GetGroupAdminPermissions(string id)
        {
            try
            {
                // This read endpoint requires an administrator. Holding the Groups admin
                // permission is not enough here, unlike the doc-type permission save above.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Check if user is admin
                if (!user.IsAdministrator())
                    return ForbiddenError("Only administrators can view group admin permissions");

                // Parse UID
                if (!Guid.TryParse(id, out var groupId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format", HttpStatusCode.BadRequest);

                // Load group
                var group = new Group();
                // A well-formed id with no matching group gives 404. A malformed id has already
                // been answered with 400 above.
                if (!group.LoadByPrimaryKey(groupId))
                    return NotFoundError("Group not found");

                // Load admin permissions
                var adminPerm = new AdminPermission();
                // The return value is ignored. Every flag is read through ?? false below, so a
                // null column is shown as not granted.
                adminPerm.LoadByGroup(groupId);

                // Check if this is the Administrators group (cannot be edited)
                var isAdministratorsGroup = group.Name == "Administrators";

                // IsAdministratorsGroup comes from an exact, case-sensitive comparison of the name
                // with "Administrators". It is only reported to the client and is not enforced by
                // this endpoint.
                var response = new GroupAdminPermissionsResponse
                {
                    GroupId = groupId.ToString(),
                    IsAdministratorsGroup = isAdministratorsGroup,
                    AdminPermissions = new AdminPermissionsDto
                    {
                        ExternalDataSources = adminPerm.AllowExternalDataSources ?? false,
                        Users = adminPerm.AllowUsers ?? false,
                        Groups = adminPerm.AllowGroups ?? false,
                        GlobalFields = adminPerm.AllowGlobalFields ?? false,
                        SystemFields = adminPerm.AllowSystemFields ?? false,
                        Catalogs = adminPerm.AllowCatalogs ?? false,
                        PacketTemplates = adminPerm.AllowPacketTemplates ?? false,
                        Workflow = adminPerm.AllowWorkflow ?? false,
                        MessageTemplates = adminPerm.AllowMessageTemplates ?? false,
                        ReportTemplates = adminPerm.AllowReportTemplates ?? false,
                        CustomMenuItems = adminPerm.AllowCustomMenuItems ?? false,
                        UserMenus = adminPerm.AllowUserMenus ?? false,
                        Integrations = adminPerm.AllowIntegrations ?? false,
                        Themes = adminPerm.AllowThemes ?? false,
                        EventViewer = adminPerm.AllowEventViewer ?? false,
                        ExportDataTemplates = adminPerm.AllowExportDataTemplates ?? false
                    }
                };

                // The DTO carries one boolean per admin area, copied directly from the
                // AdminPermission record.
                return Success(response);
            }
            catch (Exception ex)
            {
                // Errors are logged here and answered with the GROUP_ADMIN_PERMISSIONS_LOAD_ERROR
                // code.
                LogException(ex);
                return Error("GROUP_ADMIN_PERMISSIONS_LOAD_ERROR", ErrorCodes.GenericMessageFor("GROUP_ADMIN_PERMISSIONS_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Update administrative permissions for a group
        /// </summary>
        [HttpPut]
        [Route("groups/{id}/admin-permissions")]
        public IHttpActionResult UpdateGroupAdminPermissions(string id, [FromBody] UpdatePermissionsRequest request)
        {
            try
            {
                // The order of checks is user, administrator, id format, group existence, mutation
                // guard, then body. Each failing step returns before any record is loaded or
                // created.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Check if user is admin
                if (!user.IsAdministrator())
                    return ForbiddenError("Only administrators can manage group permissions");

                // Parse UID
                if (!Guid.TryParse(id, out var groupId))
                    return Error("INVALID_GROUP_ID", "Invalid group ID format", HttpStatusCode.BadRequest);

                // Load group
                var group = new Group();
                // An unknown group gives 404 before the guard is called with its id.
                if (!group.LoadByPrimaryKey(groupId))
                    return NotFoundError("Group not found");

                // This is the same guard as in SaveGroupPermissions, and its non-null result is
                // returned as is.
                var blocked = RejectCapturePointServiceUserGroupPermissionMutation(groupId);
                if (blocked != null)
                    return blocked;

                // A null body or null AdminPermissions gives 400 with code INVALID_REQUEST.
                if (request == null || request.AdminPermissions == null)
                    return Error("INVALID_REQUEST", "Permissions are required", HttpStatusCode.BadRequest);

                // Load or create admin permission record
                var adminPerm = new AdminPermission();
                // When the group has no admin-permission record, a new one is started with AddNew
                // and tied to the group. Save then writes it as an insert.
                if (!adminPerm.LoadByGroup(groupId))
                {
                    adminPerm.AddNew();
                    adminPerm.GroupId = groupId;
                }

                // Capture current permissions snapshot (before changes)
                var snapshotBefore = adminPerm.GetCurrentPermissionsSnapshot();

                // Apply permission flags
                ApplyAdminPermissionFlags(adminPerm, request.AdminPermissions);

                // Save
                adminPerm.Save();

                // Capture snapshot after changes and log the diff
                var snapshotAfter = adminPerm.GetCurrentPermissionsSnapshot();
                List<string> granted, revoked;
                // The before snapshot is taken after any AddNew, so for a new record it reflects
                // the freshly created row. DiffPermissions splits the before/after differences
                // into granted and revoked lists.
                AdminPermission.DiffPermissions(snapshotBefore, snapshotAfter, out granted, out revoked);

                // A log entry is written only when something changed. A save that changes nothing
                // still returns success.
                if (granted.Count > 0 || revoked.Count > 0)
                {
                    var changeDesc = "";
                    if (granted.Count > 0)
                        changeDesc = "Granted: " + string.Join(", ", granted.ToArray());
                    if (revoked.Count > 0)
                        changeDesc += (changeDesc.Length > 0 ? "; " : "") + "Revoked: " + string.Join(", ", revoked.ToArray());

                    // The client address falls back to an empty string when there is no current
                    // HTTP context or request.
                    LogEntry.WriteUserAdminEvent(
                        LogEntry.ActionType.UserAdministration,
                        user,
                        HttpContext.Current?.Request?.UserHostAddress ?? "",
                        string.Format("Updated admin permissions for group {0} - {1}", group.Name, changeDesc)
                    );
                }

                return Success(new
                {
                    message = "Group admin permissions updated successfully"
                });
            }
            catch (Exception ex)
            {
                // Errors are logged here and answered with GROUP_ADMIN_PERMISSIONS_UPDATE_ERROR.
                LogException(ex);
                return Error("GROUP_ADMIN_PERMISSIONS_UPDATE_ERROR", ErrorCodes.GenericMessageFor("GROUP_ADMIN_PERMISSIONS_UPDATE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Get all permissions for a specific DocType
        /// </summary>
        [HttpGet]
        [Route("doctype-permissions/{docTypeId:guid}")]
        public IHttpActionResult GetDocTypePermissions(Guid docTypeId)
        {
            try
            {
                // Unlike the group endpoints, access here is decided per doc type rather than by
                // the administrator role alone.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Load DocType
                var docType = new DocType();
                // The doc type must be loaded first because the access check below takes the
                // loaded object. An unknown id therefore answers 404 before any 403.
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // HasDocTypePermissionAdminAccess receives both the user and the doc type, and a
                // false result stops with 403.
                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                // Load group permissions
                var groupPermissions = new List<DocTypePermissionItemResponse>();
                // Group-type rows and user-type rows are fetched separately into two lists that
                // are returned side by side.
                var groupPermCollection = new DocTypePermissionCollection();
                groupPermCollection.LoadByDocTypeAndType(docTypeId, GuidType.Group);

                // Each row triggers its own Group load to resolve a display name. The row is still
                // included, with a null name, when GroupId is missing or the group cannot be
                // loaded.
                foreach (DocTypePermission perm in groupPermCollection)
                {
                    string groupName = null;
                    if (perm.GroupId.HasValue)
                    {
                        var group = new Group();
                        if (group.LoadByPrimaryKey(perm.GroupId.Value))
                            groupName = group.Name;
                    }
                    groupPermissions.Add(MapDocTypePermission(perm, groupName, null));
                }

                // Load user permissions
                var userPermissions = new List<DocTypePermissionItemResponse>();
                var userPermCollection = new DocTypePermissionCollection();
                userPermCollection.LoadByDocTypeAndType(docTypeId, GuidType.User);

                // User rows are named by DomainUserName. A missing or unloadable user leaves the
                // name null but keeps the row.
                foreach (DocTypePermission perm in userPermCollection)
                {
                    string userName = null;
                    if (perm.UserId.HasValue)
                    {
                        var userEntity = new User();
                        if (userEntity.LoadByPrimaryKey(perm.UserId.Value))
                            userName = userEntity.DomainUserName;
                    }
                    userPermissions.Add(MapDocTypePermission(perm, null, userName));
                }

                // Load creator permission
                var creatorPerm = new DocTypePermission();
                // The creator permission is a separate record. CreatorPermissions stays null in
                // the response when none exists for this doc type.
                DocTypePermissionItemResponse creatorPermResponse = null;
                if (creatorPerm.LoadForCreatorByDocType(docTypeId))
                {
                    creatorPermResponse = MapDocTypePermission(creatorPerm, null, null);
                }

                // Load AllowShortLinkSharing from DocTypeShortLinkSharePermission table
                var allowShortLinkSharing = false;
                var shortLinkPermission = new DocTypeShortLinkSharePermission();
                // AllowShortLinkSharing stays false both when no record exists and when the stored
                // value is null.
                if (shortLinkPermission.LoadByDocTypeId(docTypeId))
                {
                    allowShortLinkSharing = shortLinkPermission.AllowShortLinkSharing ?? false;
                }

                // License and content-viewer settings are created fresh for each request. Edition
                // is sent as the ToString of the license's Edition value.
                var license = new UserLicense();
                var contentViewerSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ContentViewerSettings();

                // Build response
                var response = new DocTypePermissionsResponse
                {
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    CatalogName = docType.UpToCatalogByCatalogId?.Name ?? "",
                    GroupPermissions = groupPermissions,
                    UserPermissions = userPermissions,
                    CreatorPermissions = creatorPermResponse,
                    AllowShortLinkSharing = allowShortLinkSharing,
                    EnableThumbnails = docType.EnableThumbnails ?? false,
                    RequireReasonForAccess = docType.RequireReasonForAccessInSearchAndFolderBrowser ?? false,
                    Edition = license.Edition.ToString(),
                    UseContentViewer = contentViewerSettings.UseContentViewer
                };

                // The response also carries doc-type flags whose null values are read as false,
                // and a catalog name that becomes an empty string when the doc type has no
                // catalog.
                return Success(response);
            }
            catch (Exception ex)
            {
                // Errors are logged here and answered with DOCTYPE_PERMISSIONS_LOAD_ERROR.
                LogException(ex);
                return Error("DOCTYPE_PERMISSIONS_LOAD_ERROR", ErrorCodes.GenericMessageFor("DOCTYPE_PERMISSIONS_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Update a specific DocType permission record
        /// </summary>
        [HttpPut]
        [Route("doctype-permissions/{docTypeId:guid}/permission/{permissionId:guid}")]
        public IHttpActionResult UpdateDocTypePermission(Guid docTypeId, Guid permissionId, [FromBody] UpdateDocTypePermissionRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // As in GetDocTypePermissions, the doc type is loaded first so that the access
                // check can take it.
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Access is checked against the doc type from the route, not against the
                // permission record itself.
                if (!HasDocTypePermissionAdminAccess(user, docType))
                    return ForbiddenError("Access denied");

                // Load the specific permission record
                var permission = new DocTypePermission();
                // A record that exists but belongs to a different doc type gets the same 404 as a
                // missing record. Only records under the route's doc type can be changed here.
                if (!permission.LoadByPrimaryKey(permissionId) ||
                    permission.DocTypeId != docTypeId)
                    return NotFoundError("Permission record not found");

                // Apply updates
                request = request ?? new UpdateDocTypePermissionRequest();
                // A null body has already been replaced by a default request above, so
                // ApplyPermissionUpdates always receives a non-null object. Which fields a default
                // request changes is decided there.
                ApplyPermissionUpdates(permission, request);

                // Unlike the group mutations above, this endpoint saves without writing any admin
                // log entry.
                permission.Save();

                return Success(new
                {
                    message = "Permission updated successfully"
                });
            }
            catch (Exception ex)
            {
                // Errors are logged here and answered with DOCTYPE_PERMISSION_UPDATE_ERROR as a
                // 400.
                LogException(ex);
                return Error("DOCTYPE_PERMISSION_UPDATE_ERROR", ErrorCodes.GenericMessageFor("DOCTYPE_PERMISSION_UPDATE_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
