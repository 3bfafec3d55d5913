/*
 * Serves part of the admin API for document-type permissions and global fields.
 * MapDocTypePermission turns a stored permission into a response item. ApplyPermissionUpdates
 * merges a partial update into a permission, then applies the dependency rules between flags, then
 * clears any flag the edition does not list, using ClampToEditionPermissions. GetGlobalFields
 * checks the caller, loads every global field and works out a format example, a usage count and
 * whether the field may be deleted, which means several queries for each field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using EntitySpaces.Core;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// The group and user names come from the caller and are not looked up here; a null Id,
        /// GroupId or UserId becomes a null string.
        /// </summary>
        private DocTypePermissionItemResponse MapDocTypePermission(DocTypePermission permission, string groupName, string userName)
        {
            var item = new DocTypePermissionItemResponse();
            item.Id = permission.Id?.ToString();
            item.GroupId = permission.GroupId?.ToString();
            item.UserId = permission.UserId?.ToString();
            item.GroupName = groupName;
            item.UserName = userName;

            // A flag that was never stored (null) is reported as false, so the response cannot
            // tell an unset flag from a denied one.
            item.AllowDocView = permission.AllowDocView ?? false;
            item.AllowDocSearch = permission.AllowDocSearch ?? false;
            item.AllowDocDownload = permission.AllowDocDownload ?? false;
            item.AllowDocBrowse = permission.AllowDocBrowse ?? false;
            item.AllowDocAdd = permission.AllowDocAdd ?? false;
            item.AllowDocEdit = permission.AllowDocEdit ?? false;
            item.AllowDocMetaEdit = permission.AllowDocMetaEdit ?? false;
            item.AllowDocShare = permission.AllowDocShare ?? false;
            item.AllowDocDelete = permission.AllowDocDelete ?? false;
            item.AllowDocViewInApprovalQueue = permission.AllowDocViewInApprovalQueue ?? false;
            item.AllowDocEditInApprovalQueue = permission.AllowDocEditInApprovalQueue ?? false;
            item.AllowFieldEditInApprovalQueue = permission.AllowFieldEditInApprovalQueue ?? false;
            item.AllowApprovalProcessAssign = permission.AllowApprovalProcessAssign ?? false;
            item.AllowWorkQueueAssign = permission.AllowWorkQueueAssign ?? false;
            item.AllowApprovalProcessAdmin = permission.AllowApprovalProcessAdmin ?? false;
            item.AllowWorkQueueAdmin = permission.AllowWorkQueueAdmin ?? false;
            item.AllowApprovalProcessReview = permission.AllowApprovalProcessReview ?? false;
            item.AllowAnnotationWrite = permission.AllowAnnotationWrite ?? false;
            item.AllowAnnotationPrint = permission.AllowAnnotationPrint ?? false;
            item.AllowRetentionOverride = permission.AllowRetentionOverride ?? false;
            item.AllowDocTypeAdmin = permission.AllowDocTypeAdmin ?? false;

            return item;
        }

        /// <summary>
        /// Clear any permission whose flag is not advertised by the running edition.
        /// </summary>
        private static void ClampToEditionPermissions(DocTypePermission permission, List<string> permittedForUI)
        {
            // The column to clear is named by PermissionObjectPrefix followed by the enum member
            // name, so each PermissionType name must match a column suffix.
            foreach (var key in Enum.GetNames(typeof(DocTypePermission.PermissionType)))
            {
                // DocTypeAdmin is skipped, so clamping never clears it, even when the permitted
                // list leaves it out.
                if (key == DocTypePermission.PermissionType.DocTypeAdmin.ToString()) continue;
                // List.Contains uses an exact, case-sensitive string match, so a name that differs
                // only in case still counts as not permitted and its column is set to false.
                if (!permittedForUI.Contains(key))
                    permission.SetColumn(DocTypePermission.PermissionObjectPrefix + key, false);
            }
        }

        /// <summary>
        /// A flag left null in the request keeps its stored value. The rules below then run on the
        /// merged result, not on the request alone.
        /// </summary>
        private void ApplyPermissionUpdates(DocTypePermission permission, UpdateDocTypePermissionRequest request)
        {
            if (request.AllowDocView.HasValue)
                permission.AllowDocView = request.AllowDocView.Value;
            if (request.AllowDocSearch.HasValue)
                permission.AllowDocSearch = request.AllowDocSearch.Value;
            if (request.AllowDocDownload.HasValue)
                permission.AllowDocDownload = request.AllowDocDownload.Value;
            if (request.AllowDocBrowse.HasValue)
                permission.AllowDocBrowse = request.AllowDocBrowse.Value;
            if (request.AllowDocAdd.HasValue)
                permission.AllowDocAdd = request.AllowDocAdd.Value;
            if (request.AllowDocEdit.HasValue)
                permission.AllowDocEdit = request.AllowDocEdit.Value;
            if (request.AllowDocMetaEdit.HasValue)
                permission.AllowDocMetaEdit = request.AllowDocMetaEdit.Value;
            if (request.AllowDocShare.HasValue)
                permission.AllowDocShare = request.AllowDocShare.Value;
            if (request.AllowDocDelete.HasValue)
                permission.AllowDocDelete = request.AllowDocDelete.Value;
            if (request.AllowDocViewInApprovalQueue.HasValue)
                permission.AllowDocViewInApprovalQueue = request.AllowDocViewInApprovalQueue.Value;
            if (request.AllowDocEditInApprovalQueue.HasValue)
                permission.AllowDocEditInApprovalQueue = request.AllowDocEditInApprovalQueue.Value;
            if (request.AllowFieldEditInApprovalQueue.HasValue)
                permission.AllowFieldEditInApprovalQueue = request.AllowFieldEditInApprovalQueue.Value;
            if (request.AllowApprovalProcessAssign.HasValue)
                permission.AllowApprovalProcessAssign = request.AllowApprovalProcessAssign.Value;
            if (request.AllowWorkQueueAssign.HasValue)
                permission.AllowWorkQueueAssign = request.AllowWorkQueueAssign.Value;
            if (request.AllowApprovalProcessAdmin.HasValue)
                permission.AllowApprovalProcessAdmin = request.AllowApprovalProcessAdmin.Value;
            if (request.AllowWorkQueueAdmin.HasValue)
                permission.AllowWorkQueueAdmin = request.AllowWorkQueueAdmin.Value;
            if (request.AllowApprovalProcessReview.HasValue)
                permission.AllowApprovalProcessReview = request.AllowApprovalProcessReview.Value;
            if (request.AllowAnnotationWrite.HasValue)
                permission.AllowAnnotationWrite = request.AllowAnnotationWrite.Value;
            if (request.AllowAnnotationPrint.HasValue)
                permission.AllowAnnotationPrint = request.AllowAnnotationPrint.Value;
            if (request.AllowRetentionOverride.HasValue)
                permission.AllowRetentionOverride = request.AllowRetentionOverride.Value;
            if (request.AllowDocTypeAdmin.HasValue)
                permission.AllowDocTypeAdmin = request.AllowDocTypeAdmin.Value;

            // Editing needs viewing, and a null view flag counts as false. For example, a request
            // that sets AllowDocEdit true and omits AllowDocView, on a record whose view flag is
            // false, still ends with AllowDocEdit false.
            if (!permission.AllowDocView.GetValueOrDefault())
                permission.AllowDocEdit = false;

            // Both approval-queue edit flags are cleared only when the user can neither view the
            // document nor view it in the approval queue; either view flag is enough to keep them.
            if (!permission.AllowDocView.GetValueOrDefault() &&
                !permission.AllowDocViewInApprovalQueue.GetValueOrDefault())
            {
                permission.AllowDocEditInApprovalQueue = false;
                permission.AllowFieldEditInApprovalQueue = false;
            }

            // Approval-process admin and review exclude each other, with admin winning: a request
            // that sets both true ends with review false.
            if (permission.AllowApprovalProcessAdmin.GetValueOrDefault())
                permission.AllowApprovalProcessReview = false;

            // Clamping runs last, so it overrides anything the request or the rules above left
            // true for flags the edition does not offer.
            ClampToEditionPermissions(permission, DocTypePermission.PermissionTypesForUI);
        }

        /// <summary>
        /// Get all global fields with usage info.
        /// GET /api/react/admin/global-fields
        /// </summary>
        [HttpGet]
        [Route("global-fields")]
        public IHttpActionResult GetGlobalFields()
        {
            // Any exception in the body, including one from a data load, is logged and becomes a
            // BadRequest with the GLOBAL_FIELDS_LOAD_ERROR code.
            try
            {
                var currentUser = GetCurrentUser();
                // With no resolved user, the request stops here, before any permission check or
                // data load.
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Check admin permission
                bool isAdmin = currentUser.IsAdministrator();
                if (!isAdmin)
                {
                    var userId = currentUser.Id.Value;
                    // A user who is not an administrator needs the GlobalFields admin permission;
                    // administrators skip this query.
                    if (!AdminPermission.UserHasSpecifiedPermissions(userId, AdminPermission.PermissionType.GlobalFields))
                        return ForbiddenError("Access denied");
                }

                // Load all global fields
                var fieldColl = new DocTypeFieldCollection();
                // Passing Both asks for global fields of both line-item kinds instead of one.
                fieldColl.LoadGlobalFields(DocTypeFieldLineItemType.Both);

                // Check setting for limiting permissions by a global field
                var docProps = new DocPropsSettings();
                // This setting is read once, before the loop, and each field's Id is compared
                // against it below; when it has no value, no field is blocked by it.
                var limitedRowDocTypeFieldId = docProps.GlobalDocTypeFieldIdForLimitingPermissions;

                var items = new List<GlobalFieldListItemResponse>();
                // Each field triggers several queries: its linked doc-type fields, their build
                // items, a dependency count and its report templates. The cost therefore grows
                // with the number of global fields.
                foreach (DocTypeField field in fieldColl)
                {
                    // Build example value
                    string example = "";
                    // Only Numeric and Date have their own example formatters; every other data
                    // type falls through to the text branch.
                    switch (field.DataTypeEnum)
                    {
                        case DocTypeFieldDataType.Numeric:
                            example = DocTypeField.NumericFormatExample(field);
                            break;
                        case DocTypeFieldDataType.Date:
                            example = DocTypeField.DateFormatExample(field.Format ?? "");
                            break;
                        default: // Text
                            // The custom-mask flag is checked only in the text branch, so a
                            // Numeric or Date field with a custom mask still gets a formatted
                            // example.
                            if (field.UseCustomMask.HasValue && field.UseCustomMask.Value)
                                example = "Custom";
                            else
                                example = DocTypeField.TextFormatExample(field.Format ?? "");
                            break;
                    }

                    // Calculate usage count
                    var usageFieldColl = new DocTypeFieldCollection();
                    // The usage count is the number of document-type fields linked to this global
                    // field. It is only reported and does not by itself block deletion.
                    usageFieldColl.LoadDocTypeFieldsByGlobalField(field.Id.Value);
                    int usageCount = usageFieldColl.Count;

                    // Check if any usage has build items
                    bool hasBuildItems = usageFieldColl.Any(dtf =>
                        dtf.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0 ||
                        dtf.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0);

                    // Check for dependent fields
                    bool hasDependentFields = DocTypeFieldCollection.GetCountByDuplicateValueDependency(field.Id.Value) > 0;

                    // Check for report templates
                    var reportTemplatesWithField = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(field.Id.Value);
                    // Any report template that references the field blocks deletion.
                    bool hasReportTemplates = reportTemplatesWithField.Count > 0;

                    // Check if this field is used for limiting permissions
                    bool isInUseForDocPropsDuplicateValueCheck = limitedRowDocTypeFieldId.HasValue &&
                                                                limitedRowDocTypeFieldId.Value == field.Id.Value;

                    // Any one of the four blockers makes the field undeletable. For example, a
                    // field used by a single report template and nothing else gets CanDelete false
                    // even with a usage count of zero.
                    bool canDelete = !(hasBuildItems || hasDependentFields || hasReportTemplates || isInUseForDocPropsDuplicateValueCheck);

                    // Format shows "Custom" when a custom mask is set, whatever the data type.
                    // Otherwise it shows the raw format string for non-text types, or the name of
                    // the text format enum for text. IntegrationBacked is true whenever an
                    // integration data source is attached.
                    items.Add(new GlobalFieldListItemResponse
                    {
                        Id = field.Id.Value.ToString(),
                        Name = field.Name,
                        DisplayName = field.DisplayName ?? field.Name ?? "",
                        DataType = field.DataTypeEnum.ToString(),
                        RequiredEntry = field.RequiredEntry.GetValueOrDefault(),
                        Format = field.UseCustomMask == true ? "Custom"
                            : field.DataTypeEnum != DocTypeFieldDataType.Text
                                ? field.Format ?? ""
                                : DocTypeField.Format2TextEnum(field.Format ?? "").ToString(),
                        Example = example,
                        IsLineItem = field.IsLineItem.GetValueOrDefault(),
                        UseEntryList = field.UseEntryList.GetValueOrDefault(),
                        AutoIncrement = field.AutoIncrement.GetValueOrDefault(),
                        UsageCount = usageCount,
                        CanDelete = canDelete,
                        AllowMultiSelect = field.AllowMultiSelect.GetValueOrDefault(),
                        IntegrationBacked = field.IntegrationDataSource != null
                    });
                }

                // TotalCount equals the number of global fields loaded, since the list is not
                // filtered or paged.
                return Success(new GlobalFieldListResponse
                {
                    Fields = items,
                    TotalCount = items.Count
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Every failure maps to BadRequest with a generic message from ErrorCodes; the
                // exception details go only to the log.
                return Error("GLOBAL_FIELDS_LOAD_ERROR", ErrorCodes.GenericMessageFor("GLOBAL_FIELDS_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
