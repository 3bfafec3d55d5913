/*
 * Request and response shapes for the admin permission endpoints. They cover the system-wide admin
 * areas and the per-document-type flags for groups and users. AdminPermissionsDto is shared by the
 * group response, the user response and UpdatePermissionsRequest. Document type flags come in
 * three forms with the same 21 names: plain bools in DocTypePermissionItemResponse and
 * GroupDocTypePermissionRequest, and nullable bools in UpdateDocTypePermissionRequest. The
 * add-group and add-user requests extend UpdateDocTypePermissionRequest with a target id. The
 * types only hold data and perform no checks.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	/// <summary>
	/// Inherits all 21 nullable flags, so one posted object names the group and carries its flags
	/// together; a flag left out of the body stays null rather than false.
	/// </summary>
	public class AddDocTypeGroupRequest : UpdateDocTypePermissionRequest
	{
		public string GroupId { get; set; }
	}

	/// <summary>
	/// Same shape as AddDocTypeGroupRequest but carries a UserId instead of a GroupId; the two
	/// share nothing besides the inherited flags.
	/// </summary>
	public class AddDocTypeUserRequest : UpdateDocTypePermissionRequest
	{
		public string UserId { get; set; }
	}

	/// <summary>
	/// Sixteen plain bool flags, one per admin area. They are not nullable, so any flag missing
	/// from a posted UpdatePermissionsRequest binds as false, and the posted object cannot tell an
	/// omitted flag from an explicit false.
	/// </summary>
	public class AdminPermissionsDto
	{
		public bool Catalogs { get; set; }
		public bool CustomMenuItems { get; set; }
		public bool EventViewer { get; set; }
		public bool ExportDataTemplates { get; set; }
		public bool ExternalDataSources { get; set; }
		public bool GlobalFields { get; set; }
		public bool Groups { get; set; }
		public bool Integrations { get; set; }
		public bool MessageTemplates { get; set; }
		public bool PacketTemplates { get; set; }
		public bool ReportTemplates { get; set; }
		public bool SystemFields { get; set; }
		public bool Themes { get; set; }
		public bool UserMenus { get; set; }
		public bool Users { get; set; }
		public bool Workflow { get; set; }
	}

	/// <summary>
	/// One row of a document type's permissions. The same type fills CreatorPermissions,
	/// GroupPermissions and UserPermissions, so it carries both a group id and name and a user id
	/// and name.
	/// </summary>
	public class DocTypePermissionItemResponse
	{
		public bool AllowAnnotationPrint { get; set; }
		public bool AllowAnnotationWrite { get; set; }
		public bool AllowApprovalProcessAdmin { get; set; }
		public bool AllowApprovalProcessAssign { get; set; }
		public bool AllowApprovalProcessReview { get; set; }
		public bool AllowDocAdd { get; set; }
		public bool AllowDocBrowse { get; set; }
		public bool AllowDocDelete { get; set; }
		public bool AllowDocDownload { get; set; }
		public bool AllowDocEdit { get; set; }
		public bool AllowDocEditInApprovalQueue { get; set; }
		public bool AllowDocMetaEdit { get; set; }
		public bool AllowDocSearch { get; set; }
		public bool AllowDocShare { get; set; }
		public bool AllowDocTypeAdmin { get; set; }
		public bool AllowDocView { get; set; }
		public bool AllowDocViewInApprovalQueue { get; set; }
		public bool AllowFieldEditInApprovalQueue { get; set; }
		public bool AllowRetentionOverride { get; set; }
		public bool AllowWorkQueueAdmin { get; set; }
		public bool AllowWorkQueueAssign { get; set; }
		/// <summary>
		/// Both id and name pairs are plain strings that may be null; nothing in this type requires
		/// exactly one pair to be set.
		/// </summary>
		public string GroupId { get; set; }
		public string GroupName { get; set; }
		public string Id { get; set; }
		public string UserId { get; set; }
		public string UserName { get; set; }
	}

	/// <summary>
	/// Settings of one document type together with its permission rows. Both lists have no
	/// initializer, so each stays null until it is assigned.
	/// </summary>
	public class DocTypePermissionsResponse
	{
		public bool AllowShortLinkSharing { get; set; }
		public string CatalogName { get; set; }
		/// <summary>
		/// A single row rather than a list, and it reuses the same row type as the group and user
		/// lists.
		/// </summary>
		public DocTypePermissionItemResponse CreatorPermissions { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public string Edition { get; set; }
		public bool EnableThumbnails { get; set; }
		public List<DocTypePermissionItemResponse> GroupPermissions { get; set; }
		public bool RequireReasonForAccess { get; set; }
		public bool UseContentViewer { get; set; }
		public List<DocTypePermissionItemResponse> UserPermissions { get; set; }
	}

	/// <summary>
	/// IsAdministratorsGroup is a separate flag; nothing in this type derives AdminPermissions from
	/// it.
	/// </summary>
	public class GroupAdminPermissionsResponse
	{
		public AdminPermissionsDto AdminPermissions { get; set; }
		public string GroupId { get; set; }
		public bool IsAdministratorsGroup { get; set; }
	}

	/// <summary>
	/// Repeats the six properties of GroupListItemResponse and adds Members. MemberCount is set on
	/// its own, so nothing here keeps it equal to Members.Count.
	/// </summary>
	public class GroupDetailResponse
	{
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string Description { get; set; }
		public string Id { get; set; }
		public int MemberCount { get; set; }
		public List<GroupMemberResponse> Members { get; set; }
		public string Name { get; set; }
	}

	public class GroupListItemResponse
	{
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string Description { get; set; }
		public string Id { get; set; }
		public int MemberCount { get; set; }
		public string Name { get; set; }
	}

	public class GroupMemberResponse
	{
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string UserId { get; set; }
		public string Username { get; set; }
	}

	/// <summary>
	/// One document type's permission flags for a group, as the group permissions grid posts them.
	/// </summary>
	public class GroupDocTypePermissionRequest
	{
		/// <summary>
		/// The flags below are plain bools, so any flag omitted from a posted row binds as false,
		/// unlike UpdateDocTypePermissionRequest where it stays null.
		/// </summary>
		public string DocTypeId { get; set; }
		public bool AllowDocSearch { get; set; }
		public bool AllowDocView { get; set; }
		public bool AllowDocDownload { get; set; }
		public bool AllowDocEdit { get; set; }
		public bool AllowDocAdd { get; set; }
		public bool AllowDocMetaEdit { get; set; }
		public bool AllowDocDelete { get; set; }
		public bool AllowDocViewInApprovalQueue { get; set; }
		public bool AllowDocEditInApprovalQueue { get; set; }
		public bool AllowFieldEditInApprovalQueue { get; set; }
		public bool AllowDocShare { get; set; }
		public bool AllowApprovalProcessAssign { get; set; }
		public bool AllowWorkQueueAssign { get; set; }
		public bool AllowApprovalProcessAdmin { get; set; }
		public bool AllowApprovalProcessReview { get; set; }
		public bool AllowWorkQueueAdmin { get; set; }
		public bool AllowRetentionOverride { get; set; }
		public bool AllowDocTypeAdmin { get; set; }
		public bool AllowAnnotationWrite { get; set; }
		public bool AllowAnnotationPrint { get; set; }
		public bool AllowDocBrowse { get; set; }
	}

	/// <summary>
	/// One post carries rows for many document types; the list is null if the body has no
	/// Permissions property.
	/// </summary>
	public class SaveGroupPermissionsRequest
	{
		public List<GroupDocTypePermissionRequest> Permissions { get; set; }
	}

	/// <summary>
	/// Nullable flags let a request carry only the flags it sets: an omitted flag stays null, while
	/// false is an explicit value. For example, a body that holds only AllowDocView true leaves the
	/// other 20 flags null.
	/// </summary>
	public class UpdateDocTypePermissionRequest
	{
		public bool? AllowAnnotationPrint { get; set; }
		public bool? AllowAnnotationWrite { get; set; }
		public bool? AllowApprovalProcessAdmin { get; set; }
		public bool? AllowApprovalProcessAssign { get; set; }
		public bool? AllowApprovalProcessReview { get; set; }
		public bool? AllowDocAdd { get; set; }
		public bool? AllowDocBrowse { get; set; }
		public bool? AllowDocDelete { get; set; }
		public bool? AllowDocDownload { get; set; }
		public bool? AllowDocEdit { get; set; }
		public bool? AllowDocEditInApprovalQueue { get; set; }
		public bool? AllowDocMetaEdit { get; set; }
		public bool? AllowDocSearch { get; set; }
		public bool? AllowDocShare { get; set; }
		public bool? AllowDocTypeAdmin { get; set; }
		public bool? AllowDocView { get; set; }
		public bool? AllowDocViewInApprovalQueue { get; set; }
		public bool? AllowFieldEditInApprovalQueue { get; set; }
		public bool? AllowRetentionOverride { get; set; }
		public bool? AllowWorkQueueAdmin { get; set; }
		public bool? AllowWorkQueueAssign { get; set; }
	}

	/// <summary>
	/// Three nullable settings whose names match three bools of DocTypePermissionsResponse; null
	/// marks a setting that was absent from the body.
	/// </summary>
	public class UpdateDocTypeSettingsRequest
	{
		public bool? AllowShortLinkSharing { get; set; }
		public bool? EnableThumbnails { get; set; }
		public bool? RequireReasonForAccess { get; set; }
	}

	public class UpdatePermissionsRequest
	{
		public AdminPermissionsDto AdminPermissions { get; set; }
	}

	/// <summary>
	/// IsAdministrator sits apart from AdminPermissions; the type does not set either one from the
	/// other.
	/// </summary>
	public class UserPermissionsResponse
	{
		public AdminPermissionsDto AdminPermissions { get; set; }
		public bool IsAdministrator { get; set; }
		public string UserId { get; set; }
	}
}
