/*
 * Web API endpoints that let administrators change a user's admin permission flags and read or
 * save that user's per-document-type permissions, writing audit log entries that list each
 * permission granted or revoked. Each endpoint follows the same path: resolve the caller, check
 * their rights, parse the route id as a Guid, load the target user and, for writes, let
 * RejectCapturePointServiceUserMutation stop the request. Writes then load or create the
 * permission row, take a before-state, apply the request, save, diff against the after-state and
 * log only when something changed. Any exception is logged and turned into a generic error code
 * for that endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {

	public partial class AdminController : ReactApiController {

		#region Group Doc Type Permissions

		/// <summary>
		/// Update a user's admin permissions
		/// </summary>
		[HttpPut]
		[Route("users/{id}/permissions")]
		public IHttpActionResult UpdateUserPermissions(string id, [FromBody] UpdatePermissionsRequest request) {
			// The whole body is inside the try, so a failure at any step, including Save or the
			// audit write, is logged and returned as USER_PERMISSIONS_UPDATE_ERROR instead of
			// propagating.
			try {
				var currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError();

				// Full administrators pass this check; unlike the doc type endpoints below,
				// holding the Users admin permission is not enough here.
				bool isAdmin = currentUser.IsAdministrator();
				if (!isAdmin)
					return ForbiddenError("Only administrators can manage user permissions");

				Guid userId;
				// The route id arrives as a string, so a malformed value is rejected before any
				// database lookup.
				if (!Guid.TryParse(id, out userId))
					return Error("INVALID_USER_ID", "Invalid user ID format");

				var user = new User();
				// The loaded user confirms the target exists and supplies DomainUserName for the
				// audit message.
				if (!user.LoadByPrimaryKey(userId))
					return NotFoundError("User not found");

				// Reject writes scoped to a Capture Point service user.
				var capturePointReject = RejectCapturePointServiceUserMutation(userId);
				// A non-null result is already an error response and is returned as is; null lets
				// the update continue.
				if (capturePointReject != null)
					return capturePointReject;

				// The body is checked after the user lookups, so an unknown user with an empty
				// body still gets "User not found".
				if (request == null || request.AdminPermissions == null)
					return Error("INVALID_REQUEST", "Permissions are required");

				var adminPerm = new AdminPermission();
				// When the user has no admin permission row yet, a new one is created here and the
				// Save below inserts it instead of updating.
				if (!adminPerm.LoadByUser(userId)) {
					adminPerm.AddNew();
					adminPerm.UserId = userId;
				}

				// Snapshot of pre-update flags, used to compute granted/revoked
				// deltas for the audit log.
				Dictionary<string, bool> beforeSnapshot = adminPerm.GetCurrentPermissionsSnapshot();

				// The before-snapshot must be taken before this call, otherwise the diff would
				// always come out empty.
				ApplyAdminPermissionFlags(adminPerm, request.AdminPermissions);
				adminPerm.Save();

				// Read after Save so the diff reflects the values that were persisted.
				Dictionary<string, bool> afterSnapshot = adminPerm.GetCurrentPermissionsSnapshot();
				List<string> granted, revoked;
				AdminPermission.DiffPermissions(beforeSnapshot, afterSnapshot, out granted, out revoked);

				// When nothing changed, no audit entry is written but the call still reports
				// success.
				if (granted.Count > 0 || revoked.Count > 0) {
					string detail = "";
					// With granted A and B and revoked C, detail becomes "Granted: A, B; Revoked:
					// C"; the "; " separator appears only when both lists are non-empty.
					if (granted.Count > 0) detail = "Granted: " + string.Join(", ", granted.ToArray());
					if (revoked.Count > 0)
						detail = detail + (detail.Length > 0 ? "; " : "")
							+ "Revoked: " + string.Join(", ", revoked.ToArray());

					// HttpContext.Current or its Request may be null, in which case the client
					// address is logged as an empty string.
					LogEntry.WriteUserAdminEvent(
						LogEntry.ActionType.UserAdministration,
						currentUser,
						System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "",
						string.Format("Updated admin permissions for user {0} - {1}", user.DomainUserName, detail)
					);
				}

				return Success(new { message = "Permissions updated successfully" });
			} catch (Exception ex) {
				LogException(ex);
				return Error("USER_PERMISSIONS_UPDATE_ERROR", ErrorCodes.GenericMessageFor("USER_PERMISSIONS_UPDATE_ERROR"));
			}
		}

		/// <summary>
		/// Get doc type permissions for a specific user with optional catalog filtering
		/// </summary>
		[HttpGet]
		[Route("users/{id}/doctype-permissions")]
		public IHttpActionResult GetUserDocTypePermissions(string id, Guid? catalogId = null) {
			try {
				var currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError();

				bool isAdmin = currentUser.IsAdministrator();
				if (!isAdmin) {
					// Callers who are not administrators need the Users admin permission to read
					// another user's doc type permissions.
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Users))
						return ForbiddenError("Access denied");
				}

				Guid userId;
				if (!Guid.TryParse(id, out userId))
					return Error("INVALID_USER_ID", "Invalid user ID format");

				var targetUser = new User();
				if (!targetUser.LoadByPrimaryKey(userId))
					return NotFoundError("User not found");

				// Get catalogs
				var catalogs = new CatalogCollection();
				// Every catalog is loaded whatever catalogId holds; the filter applies to the doc
				// type list only.
				catalogs.LoadAll();
				var catalogList = new List<object>();
				foreach (var catalog in catalogs) {
					catalogList.Add(new {
						id = catalog.Id.Value.ToString(),
						name = catalog.Name
					});
				}

				// Get doc types with permissions
				var docTypes = new DocTypeCollection();
				docTypes.LoadAllWithCatalog(catalogId);

				var docTypeList = new List<object>();
				foreach (var dt in docTypes) {
					var docTypePerm = new DocTypePermission();
					// The return value says whether a user-scoped row exists; when it does not,
					// every flag is reported as false and permissionId as null.
					bool hasPermission = docTypePerm.LoadByDocTypeAndGuid(dt.Id.Value, userId, GuidType.User);

					// Parse special binder for catalog name
					var specialBinder = dt.GetColumn("SpecialBinder");
					// A null SpecialBinder column becomes an empty string, giving empty catalog
					// and display names.
					string specialBinderStr = specialBinder != null ? specialBinder.ToString() : "";
					string catalogName = "";
					string displayName = specialBinderStr;
					// The value is split at the first ": "; "Finance: Invoices" gives catalogName
					// "Finance" and displayName "Invoices", while a value with no ": " is used
					// whole as the display name with an empty catalog name.
					int colonIndex = specialBinderStr.IndexOf(": ");
					if (colonIndex >= 0) {
						catalogName = specialBinderStr.Substring(0, colonIndex);
						// The +2 skips both the colon and the space after it.
						displayName = specialBinderStr.Substring(colonIndex + 2);
					}

					// GetValueOrDefault turns a null flag on an existing row into false, so the
					// client always receives plain booleans.
					docTypeList.Add(new {
						id = dt.Id.Value.ToString(),
						name = displayName,
						catalogId = dt.CatalogId.HasValue ? dt.CatalogId.Value.ToString() : "",
						catalogName = catalogName,
						permissionId = hasPermission ? docTypePerm.Id.Value.ToString() : null,
						allowDocSearch = hasPermission ? docTypePerm.AllowDocSearch.GetValueOrDefault() : false,
						allowDocView = hasPermission ? docTypePerm.AllowDocView.GetValueOrDefault() : false,
						allowDocDownload = hasPermission ? docTypePerm.AllowDocDownload.GetValueOrDefault() : false,
						allowDocEdit = hasPermission ? docTypePerm.AllowDocEdit.GetValueOrDefault() : false,
						allowDocAdd = hasPermission ? docTypePerm.AllowDocAdd.GetValueOrDefault() : false,
						allowDocMetaEdit = hasPermission ? docTypePerm.AllowDocMetaEdit.GetValueOrDefault() : false,
						allowDocDelete = hasPermission ? docTypePerm.AllowDocDelete.GetValueOrDefault() : false,
						allowDocViewInApprovalQueue = hasPermission ? docTypePerm.AllowDocViewInApprovalQueue.GetValueOrDefault() : false,
						allowDocEditInApprovalQueue = hasPermission ? docTypePerm.AllowDocEditInApprovalQueue.GetValueOrDefault() : false,
						allowFieldEditInApprovalQueue = hasPermission ? docTypePerm.AllowFieldEditInApprovalQueue.GetValueOrDefault() : false,
						allowDocShare = hasPermission ? docTypePerm.AllowDocShare.GetValueOrDefault() : false,
						allowApprovalProcessAssign = hasPermission ? docTypePerm.AllowApprovalProcessAssign.GetValueOrDefault() : false,
						allowWorkQueueAssign = hasPermission ? docTypePerm.AllowWorkQueueAssign.GetValueOrDefault() : false,
						allowApprovalProcessAdmin = hasPermission ? docTypePerm.AllowApprovalProcessAdmin.GetValueOrDefault() : false,
						allowApprovalProcessReview = hasPermission ? docTypePerm.AllowApprovalProcessReview.GetValueOrDefault() : false,
						allowWorkQueueAdmin = hasPermission ? docTypePerm.AllowWorkQueueAdmin.GetValueOrDefault() : false,
						allowRetentionOverride = hasPermission ? docTypePerm.AllowRetentionOverride.GetValueOrDefault() : false,
						allowDocTypeAdmin = hasPermission ? docTypePerm.AllowDocTypeAdmin.GetValueOrDefault() : false,
						allowAnnotationWrite = hasPermission ? docTypePerm.AllowAnnotationWrite.GetValueOrDefault() : false,
						allowAnnotationPrint = hasPermission ? docTypePerm.AllowAnnotationPrint.GetValueOrDefault() : false,
						allowDocBrowse = hasPermission ? docTypePerm.AllowDocBrowse.GetValueOrDefault() : false
					});
				}

				// Return effective edition permissions so the UI can disable
				// permissions the tenant's license doesn't include.
				var effectivePerms = DocTypePermission.PermissionTypesForUI;
				// effectivePermissions comes from the same registry the save endpoint uses when it
				// diffs and clamps flags.
				return Success(new {
					userId = userId.ToString(),
					userName = targetUser.DomainUserName,
					catalogs = catalogList,
					docTypes = docTypeList,
					effectivePermissions = effectivePerms
				});
			} catch (Exception ex) {
				LogException(ex);
				return Error("USER_DOCTYPE_PERMISSIONS_LOAD_ERROR", ErrorCodes.GenericMessageFor("USER_DOCTYPE_PERMISSIONS_LOAD_ERROR"));
			}
		}

		/// <summary>
		/// Save doc type permissions for a specific user
		/// </summary>
		[HttpPut]
		[Route("users/{id}/doctype-permissions")]
		public IHttpActionResult SaveUserDocTypePermissions(string id, [FromBody] SaveGroupPermissionsRequest request) {
			try {
				var currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError();

				bool isAdmin = currentUser.IsAdministrator();
				if (!isAdmin) {
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Users))
						return ForbiddenError("Access denied");
				}

				Guid userId;
				if (!Guid.TryParse(id, out userId))
					return Error("INVALID_USER_ID", "Invalid user ID format");

				var targetUser = new User();
				if (!targetUser.LoadByPrimaryKey(userId))
					return NotFoundError("User not found");

				// Reject writes scoped to a Capture Point service user.
				var capturePointReject = RejectCapturePointServiceUserMutation(userId);
				if (capturePointReject != null)
					return capturePointReject;

				// A null list is rejected, but an empty list passes and returns success without
				// touching any row.
				if (request == null || request.Permissions == null)
					return Error("VALIDATION_ERROR", "Permissions data is required");

				// Get the permission types for processing via the central
				// registry.
				var permissionTypes = DocTypePermission.PermissionTypesForUI;

				// Entries are handled one at a time and each is saved inside the loop; an entry
				// whose DocTypeId is not a Guid is skipped without being reported to the caller.
				foreach (var perm in request.Permissions) {
					Guid docTypeId;
					if (!Guid.TryParse(perm.DocTypeId, out docTypeId))
						continue;

					// Load existing to compute the granted/revoked diff for
					// the audit log.
					var existingPerm = new DocTypePermission();
					// This instance is used only to record the old flags; the row that gets
					// changed is loaded again into docTypePerm below.
					bool hadExisting = existingPerm.LoadByDocTypeAndGuid(docTypeId, userId, GuidType.User);
					var beforeFlags = new Dictionary<string, bool>();
					if (hadExisting) {
						foreach (var permType in permissionTypes)
							beforeFlags[permType] = (bool)existingPerm.GetColumn(DocTypePermission.PermissionObjectPrefix + permType);
					}

					// When every flag is false the row is deleted below instead of being saved
					// with all flags off.
					bool hasAnyPermission = (
						perm.AllowDocSearch || perm.AllowDocView || perm.AllowDocDownload ||
						perm.AllowDocEdit || perm.AllowDocAdd || perm.AllowDocMetaEdit ||
						perm.AllowDocDelete || perm.AllowDocViewInApprovalQueue ||
						perm.AllowDocEditInApprovalQueue || perm.AllowFieldEditInApprovalQueue ||
						perm.AllowDocShare || perm.AllowApprovalProcessAssign ||
						perm.AllowWorkQueueAssign || perm.AllowApprovalProcessAdmin ||
						perm.AllowApprovalProcessReview || perm.AllowWorkQueueAdmin ||
						perm.AllowRetentionOverride || perm.AllowDocTypeAdmin ||
						perm.AllowAnnotationWrite || perm.AllowAnnotationPrint ||
						perm.AllowDocBrowse
					);

					var docTypePerm = new DocTypePermission();
					// A separate instance of the same row, so existingPerm and beforeFlags keep
					// the pre-update values.
					bool exists = docTypePerm.LoadByDocTypeAndGuid(docTypeId, userId, GuidType.User);

					if (hasAnyPermission) {
						if (!exists) {
							// A new row is keyed by doc type and user only.
							docTypePerm.AddNew();
							docTypePerm.DocTypeId = docTypeId;
							docTypePerm.UserId = userId;
						}

						// All permissions are user-only -- GroupId is never set
						docTypePerm.AllowDocSearch = perm.AllowDocSearch;
						docTypePerm.AllowDocView = perm.AllowDocView;
						docTypePerm.AllowDocDownload = perm.AllowDocDownload;
						docTypePerm.AllowDocEdit = perm.AllowDocEdit;
						docTypePerm.AllowDocAdd = perm.AllowDocAdd;
						docTypePerm.AllowDocMetaEdit = perm.AllowDocMetaEdit;
						docTypePerm.AllowDocDelete = perm.AllowDocDelete;
						docTypePerm.AllowDocViewInApprovalQueue = perm.AllowDocViewInApprovalQueue;
						docTypePerm.AllowDocEditInApprovalQueue = perm.AllowDocEditInApprovalQueue;
						docTypePerm.AllowFieldEditInApprovalQueue = perm.AllowFieldEditInApprovalQueue;
						docTypePerm.AllowDocShare = perm.AllowDocShare;
						docTypePerm.AllowApprovalProcessAssign = perm.AllowApprovalProcessAssign;
						docTypePerm.AllowWorkQueueAssign = perm.AllowWorkQueueAssign;
						docTypePerm.AllowApprovalProcessAdmin = perm.AllowApprovalProcessAdmin;
						docTypePerm.AllowApprovalProcessReview = perm.AllowApprovalProcessReview;
						docTypePerm.AllowWorkQueueAdmin = perm.AllowWorkQueueAdmin;
						docTypePerm.AllowRetentionOverride = perm.AllowRetentionOverride;
						docTypePerm.AllowDocTypeAdmin = perm.AllowDocTypeAdmin;
						docTypePerm.AllowAnnotationWrite = perm.AllowAnnotationWrite;
						docTypePerm.AllowAnnotationPrint = perm.AllowAnnotationPrint;
						docTypePerm.AllowDocBrowse = perm.AllowDocBrowse;

						// Runs after the request flags are copied and before Save, so the stored
						// flags, and the diff below, reflect what remains after clamping.
						ClampToEditionPermissions(docTypePerm, permissionTypes);
						docTypePerm.Save();

						// Emit grant/revoke audit rows. Diffs against the
						// pre-save snapshot so we only log what actually
						// changed.
						var granted = new List<string>();
						var revoked = new List<string>();
						foreach (var permType in permissionTypes) {
							bool after = (bool)docTypePerm.GetColumn(DocTypePermission.PermissionObjectPrefix + permType);
							// With no earlier row, before is false for every type, so every flag
							// that is on counts as granted.
							bool before = hadExisting && beforeFlags.ContainsKey(permType) && beforeFlags[permType];
							// For example, before View on and Edit off, after both on: Edit is
							// granted and nothing is revoked.
							if (after && !before) granted.Add(permType);
							else if (!after && before) revoked.Add(permType);
						}
						// A newly created row logs only its grants; if no flag ends up on, the row
						// is still saved but nothing is logged.
						if (!hadExisting && granted.Count > 0) {
							LogEntry.WriteUserAdminEvent(
								LogEntry.ActionType.UserAdministration,
								currentUser,
								System.Web.HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
								string.Format("Granted: {0} for user {1} on {2}",
									string.Join(", ", granted.ToArray()),
									targetUser.DomainUserName,
									GetDocTypeDisplayName(docTypeId))
							);
						} else if (hadExisting && (granted.Count > 0 || revoked.Count > 0)) {
							// An existing row logs a combined "Granted: …; Revoked: …" detail,
							// built the same way as in UpdateUserPermissions.
							string detail = "";
							if (granted.Count > 0) detail = "Granted: " + string.Join(", ", granted.ToArray());
							if (revoked.Count > 0) detail = detail + (detail.Length > 0 ? "; " : "")
								+ "Revoked: " + string.Join(", ", revoked.ToArray());
							LogEntry.WriteUserAdminEvent(
								LogEntry.ActionType.UserAdministration,
								currentUser,
								System.Web.HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
								string.Format("Updated permissions for user {0} on {1} - {2}",
									targetUser.DomainUserName,
									GetDocTypeDisplayName(docTypeId),
									detail)
							);
						}
					} else {
						// With all flags off and no row stored, nothing is written and nothing is
						// logged.
						if (exists) {
							// Capture existing grants before deletion so revoked events have content.
							var existingRevoked = new List<string>();
							// Revoked names come from beforeFlags because the row is gone after
							// deletion.
							foreach (var permType in permissionTypes) {
								if (beforeFlags.ContainsKey(permType) && beforeFlags[permType])
									existingRevoked.Add(permType);
							}
							docTypePerm.MarkAsDeleted();
							// MarkAsDeleted alone only flags the entity; the Save call performs
							// the delete.
							docTypePerm.Save();
							// A deleted row that had no flags set is logged as "(none)".
							string revokedText = existingRevoked.Count > 0 ? string.Join(", ", existingRevoked.ToArray()) : "(none)";
							LogEntry.WriteUserAdminEvent(
								LogEntry.ActionType.UserAdministration,
								currentUser,
								System.Web.HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
								string.Format("Revoked: {0} for user {1} on {2}",
									revokedText,
									targetUser.DomainUserName,
									GetDocTypeDisplayName(docTypeId))
							);
						}
					}
				}

				return Success(new { message = "User doc type permissions updated successfully" });
			} catch (Exception ex) {
				LogException(ex);
				return Error("USER_DOCTYPE_PERMISSIONS_SAVE_ERROR", ErrorCodes.GenericMessageFor("USER_DOCTYPE_PERMISSIONS_SAVE_ERROR"));
			}
		}

		/// <summary>
		/// Helper to get a display name for a doc type (for audit logging)
		/// </summary>
		private static string GetDocTypeDisplayName(Guid docTypeId) {
			var docType = new DocType();
			// An unknown doc type falls back to its Guid string so the audit message still
			// identifies it.
			if (!docType.LoadByPrimaryKey(docTypeId)) return docTypeId.ToString();

			string name = docType.Name ?? "";
			string catalogName = "";
			// The catalog name is used when the doc type links to a catalog; otherwise it stays
			// empty.
			if (docType.UpToCatalogByCatalogId != null)
				catalogName = docType.UpToCatalogByCatalogId.Name ?? "";

			// Both names present yields "Catalog: Name", the same ": " form parsed from
			// SpecialBinder above; name only yields the name; no name yields the Guid string.
			if (!string.IsNullOrEmpty(catalogName) && !string.IsNullOrEmpty(name))
				return catalogName + ": " + name;
			if (!string.IsNullOrEmpty(name))
				return name;
			return docTypeId.ToString();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Copy the per-resource admin flags from the minimal-slice DTO into
		/// a freshly-loaded (or AddNew'd) AdminPermission entity. Superadmin
		/// is not copied.
		/// </summary>
		private static void ApplyAdminPermissionFlags(AdminPermission adminPerm, AdminPermissionsDto perms) {
			// Every listed flag is assigned from the DTO, so the request replaces the whole set of
			// admin flags instead of merging with the stored ones.
			adminPerm.AllowExternalDataSources = perms.ExternalDataSources;
			adminPerm.AllowUsers = perms.Users;
			adminPerm.AllowGroups = perms.Groups;
			adminPerm.AllowGlobalFields = perms.GlobalFields;
			adminPerm.AllowSystemFields = perms.SystemFields;
			adminPerm.AllowCatalogs = perms.Catalogs;
			adminPerm.AllowPacketTemplates = perms.PacketTemplates;
			adminPerm.AllowWorkflow = perms.Workflow;
			adminPerm.AllowMessageTemplates = perms.MessageTemplates;
			adminPerm.AllowReportTemplates = perms.ReportTemplates;
			adminPerm.AllowCustomMenuItems = perms.CustomMenuItems;
			adminPerm.AllowUserMenus = perms.UserMenus;
			adminPerm.AllowIntegrations = perms.Integrations;
			adminPerm.AllowThemes = perms.Themes;
			adminPerm.AllowEventViewer = perms.EventViewer;
			adminPerm.AllowExportDataTemplates = perms.ExportDataTemplates;
		}

		/// <summary>
		/// Check if the current user has admin access or import permission
		/// </summary>
		private IHttpActionResult CheckAdImportAccess(out User currentUser, out bool isAdmin) {
			// Both out values are set at the top, so every return path leaves them assigned;
			// isAdmin stays false when there is no current user.
			currentUser = GetCurrentUser();
			isAdmin = false;

			if (currentUser == null)
				return UnauthorizedError();

			isAdmin = currentUser.IsAdministrator();
			// Administrators pass directly; other callers need the Users admin permission.
			if (!isAdmin) {
				if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
					AdminPermission.PermissionType.Users))
					return ForbiddenError("Access denied");
			}

			return null; // null means access granted
		}

		/// <summary>
		/// Load an enabled AD domain by ID
		/// </summary>
		private static ActiveDirectoryDomain LoadEnabledAdDomain(Guid domainId) {
			// Load all enabled domains
			var collection = new ActiveDirectoryDomainCollection();
			// Only enabled domains are searched, so a disabled domain or an unknown id makes this
			// method return null.
			collection.LoadEnabled();

			// Find the requested domain in the collection
			return collection.Cast<ActiveDirectoryDomain>().FirstOrDefault(d => d.Id == domainId);
		}

		#endregion
	}
}
