/*
 * Reads and replaces the per-field edit permissions of one approval process member. Both actions
 * resolve the member, its approval process and that process's document type, and require admin
 * permission on the document type before touching permission rows. The read lists the document
 * type's non-line-item fields, and a field is editable unless a stored row says otherwise. The
 * update treats the request as the complete set: it updates the rows present in the request,
 * deletes the rows that are absent, adds new rows, and saves the member's collection once.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController
    {
        #region Approval Process Field Permissions

        /// <summary>
        /// Get field permissions for an approval process member (user or role)
        /// GET /api/react/catalogs/approval-process-members/{memberId}/field-permissions
        /// </summary>
        [HttpGet]
        [Route("approval-process-members/{memberId:guid}/field-permissions")]
        public IHttpActionResult GetMemberFieldPermissions(Guid memberId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                var member = new ApprovalProcessMember();
                if (!member.LoadByPrimaryKey(memberId))
                    return NotFoundError("Approval process member not found");

                if (!member.ApprovalProcessId.HasValue)
                    return Error("INVALID_MEMBER", "Member is missing process", HttpStatusCode.BadRequest);

                var process = new ApprovalProcess();
                // The load result is not checked; only the DocTypeId test below decides whether to
                // continue.
                process.LoadByPrimaryKey(member.ApprovalProcessId.Value);

                // A process without a document type cannot be permission-checked and is answered
                // with 403.
                if (!process.DocTypeId.HasValue ||
                    !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
                    return ForbiddenError("You do not have permission to manage this approval process");

                var fields = new DocTypeFieldCollection();
                // Only fields that are not line items are listed, across all field types.
                fields.LoadByDocTypeIdAndFieldType(
                    process.DocTypeId.Value,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem);

                // Maps field id to AllowEdit, with a null AllowEdit counted as true. Two stored
                // rows for the same field make ToDictionary throw, which ends in
                // FIELD_PERMISSIONS_LOAD_ERROR.
                var existingPermissions = member.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId
                    .Cast<ApprovalProcessMemberFieldPermission>()
                    .Where(p => p.DocTypeFieldId.HasValue)
                    .ToDictionary(p => p.DocTypeFieldId.Value, p => p.AllowEdit ?? true);

                // A field with no stored row defaults to editable. For example, field A stored
                // false and field B with no row produce A false and B true. Stored rows for fields
                // outside this list are not reported.
                var response = fields
                    .Where(f => f.Id.HasValue)
                    .Select(f => new MemberFieldPermissionResponse
                    {
                        FieldId = f.Id.Value.ToString(),
                        FieldName = f.Name ?? "",
                        AllowEdit = existingPermissions.ContainsKey(f.Id.Value)
                            ? existingPermissions[f.Id.Value]
                            : true
                    })
                    .ToList();

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FIELD_PERMISSIONS_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("FIELD_PERMISSIONS_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Update field permissions for an approval process member (user or role)
        /// PUT /api/react/catalogs/approval-process-members/{memberId}/field-permissions
        /// </summary>
        [HttpPut]
        [Route("approval-process-members/{memberId:guid}/field-permissions")]
        public IHttpActionResult UpdateMemberFieldPermissions(
            Guid memberId,
            [FromBody] UpdateFieldPermissionsRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                var member = new ApprovalProcessMember();
                if (!member.LoadByPrimaryKey(memberId))
                    return NotFoundError("Approval process member not found");

                if (!member.ApprovalProcessId.HasValue)
                    return Error("INVALID_MEMBER", "Member is missing process", HttpStatusCode.BadRequest);

                var process = new ApprovalProcess();
                process.LoadByPrimaryKey(member.ApprovalProcessId.Value);

                if (!process.DocTypeId.HasValue ||
                    !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
                    return ForbiddenError("You do not have permission to manage this approval process");

                // A missing body or a null Permissions list returns 400. An empty list passes this
                // check and deletes every stored row.
                if (request?.Permissions == null)
                    return Error("VALIDATION_ERROR", "Permissions list is required", HttpStatusCode.BadRequest);

                var incomingPermissions = new Dictionary<Guid, bool>();
                foreach (var permission in request.Permissions)
                {
                    // A FieldId that cannot be parsed is skipped without an error. When the same
                    // field appears twice, the last entry wins.
                    if (Guid.TryParse(permission.FieldId, out Guid fieldId))
                    {
                        incomingPermissions[fieldId] = permission.AllowEdit;
                    }
                }

                var existingPermissions = member.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId;
                var updatedFieldIds = new List<Guid>();

                // Existing rows whose field is in the request are updated and recorded. Rows whose
                // field is absent are marked deleted, so the read action falls back to editable
                // for those fields.
                foreach (ApprovalProcessMemberFieldPermission permission in existingPermissions)
                {
                    if (!permission.DocTypeFieldId.HasValue)
                        continue;

                    if (incomingPermissions.ContainsKey(permission.DocTypeFieldId.Value))
                    {
                        permission.AllowEdit = incomingPermissions[permission.DocTypeFieldId.Value];
                        updatedFieldIds.Add(permission.DocTypeFieldId.Value);
                    }
                    else
                    {
                        permission.MarkAsDeleted();
                    }
                }

                // Fields in the request with no existing row get a new row in the member's
                // collection.
                foreach (var kvp in incomingPermissions)
                {
                    if (!updatedFieldIds.Contains(kvp.Key))
                    {
                        var newPermission = existingPermissions.AddNew();
                        newPermission.DocTypeFieldId = kvp.Key;
                        newPermission.AllowEdit = kvp.Value;
                    }
                }

                // One Save call on the collection persists the updates, deletions and additions.
                existingPermissions.Save();

                return Success(new { message = "Field permissions updated successfully" });
            }
            catch (Exception ex)
            {
                // The error is logged, and the client gets a 400 with the generic message for this
                // code.
                LogException(ex);
                return Error("FIELD_PERMISSIONS_UPDATE_ERROR",
                    ErrorCodes.GenericMessageFor("FIELD_PERMISSIONS_UPDATE_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
