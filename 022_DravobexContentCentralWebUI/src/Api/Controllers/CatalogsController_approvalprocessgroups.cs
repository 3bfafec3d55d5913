/*
 * Serves two Web API actions for approval process groups: one returns a group with its document
 * type, catalog, member processes and the processes of the same document type, and the other
 * creates a group under a document type. Both actions follow the same order: resolve the current
 * user, check admin permission against the document type, load the target record, then act. Any
 * exception is logged and returned as a BadRequest carrying the generic message for its error
 * code. Creation saves the group before writing members or managing workflow records, so the group
 * has an Id for both steps.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController
    {
        #region Approval Process Groups

        /// <summary>
        /// Get approval process group detail with members
        /// GET /api/react/catalogs/approval-process-groups/{groupId}
        /// </summary>
        [HttpGet]
        [Route("approval-process-groups/{groupId:guid}")]
        public IHttpActionResult GetApprovalProcessGroup(Guid groupId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                // A missing user returns 401 before any record is read.
                if (currentUser == null)
                    return UnauthorizedError();

                var group = new ApprovalProcessGroup();
                if (!group.LoadByPrimaryKey(groupId))
                    return NotFoundError("Approval process group not found");

                // Permission is keyed on the document type, so a group without one cannot be
                // checked and is rejected as a bad request rather than a 403.
                if (!group.DocTypeId.HasValue)
                    return Error("INVALID_APPROVAL_PROCESS_GROUP", "Approval process group is missing document type", HttpStatusCode.BadRequest);

                if (!HasApprovalProcessAdminPermission(currentUser, group.DocTypeId.Value))
                    return ForbiddenError("You do not have permission to manage this approval process group");

                // The related DocType is used if the navigation property supplies one, otherwise
                // it is loaded by id. If that load fails, docType.Id stays empty, reading its
                // Value while building the response throws, and the catch returns
                // APPROVAL_PROCESS_GROUP_LOAD_ERROR.
                var docType = group.UpToDocTypeByDocTypeId ?? new DocType();
                if (!docType.Id.HasValue)
                    docType.LoadByPrimaryKey(group.DocTypeId.Value);
                // The catalog is optional and is only loaded when the document type carries a
                // CatalogId; otherwise it stays an empty object and the response falls back below.
                var catalog = docType.UpToCatalogByCatalogId ?? new Catalog();
                if (!catalog.Id.HasValue && docType.CatalogId.HasValue)
                {
                    catalog.LoadByPrimaryKey(docType.CatalogId.Value);
                }

                var members = new ApprovalProcessGroupMemberCollection();
                members.LoadByApprovalProcessGroup(groupId);
                // Members without an Id are dropped. When a member's process does not resolve, the
                // member is still listed with name "" and both flags false.
                var memberResponses = members
                    .Cast<ApprovalProcessGroupMember>()
                    .Where(m => m.Id.HasValue)
                    .Select(m => new ApprovalProcessGroupMemberItemResponse
                    {
                        Id = m.Id.Value.ToString(),
                        ApprovalProcessId = m.ApprovalProcessId?.ToString(),
                        ProcessName = m.UpToApprovalProcessByApprovalProcessId?.Name ?? "",
                        Enabled = m.UpToApprovalProcessByApprovalProcessId?.Enabled ?? false,
                        EnableDeadlines = m.UpToApprovalProcessByApprovalProcessId?.EnableDeadlines ?? false
                    })
                    .ToList();

                // This list holds every process of the group's document type and is not filtered
                // against the members above, so a process can appear in both lists.
                var availableProcesses = new ApprovalProcessCollection();
                availableProcesses.LoadByDocType(group.DocTypeId.Value);

                var processResponses = availableProcesses
                    .Where(p => p.Id.HasValue)
                    .Select(p => new AvailableProcessItemResponse
                    {
                        Id = p.Id.Value.ToString(),
                        Name = p.Name,
                        Enabled = p.Enabled ?? false,
                        EnableDeadlines = p.EnableDeadlines ?? false
                    })
                    .ToList();

                var response = new ApprovalProcessGroupDetailResponse
                {
                    Id = group.Id.Value.ToString(),
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    CatalogId = catalog.Id?.ToString() ?? docType.CatalogId?.ToString(),
                    CatalogName = catalog.Name ?? "",
                    Name = group.Name,
                    Description = group.Description ?? "",
                    AssignToDocument = group.AssignToDocument ?? false,
                    EnableAutoStartOnCapture = group.EnableAutoStartOnCapture ?? false,
                    EnableAutoStartOnUpdate = group.EnableAutoStartOnUpdate ?? false,
                    RequireAssignment = group.RequireAssignment ?? false,
                    HideAfterRelatedAssignment = group.HideAfterRelatedAssignment ?? false,
                    Members = memberResponses,
                    AvailableProcesses = processResponses
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exception details go only to the log; the client gets a 400 with the generic
                // message.
                return Error("APPROVAL_PROCESS_GROUP_LOAD_ERROR", 
                    ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_GROUP_LOAD_ERROR"), 
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Create a new approval process group
        /// POST /api/react/catalogs/doctypes/{docTypeId}/approval-process-groups
        /// </summary>
        [HttpPost]
        [Route("doctypes/{docTypeId:guid}/approval-process-groups")]
        public IHttpActionResult CreateApprovalProcessGroup(
            Guid docTypeId,
            [FromBody] CreateApprovalProcessGroupRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                // The permission check runs before the document type is confirmed to exist.
                if (!HasApprovalProcessAdminPermission(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to manage approval process groups");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // A null body is replaced with an empty request, so the name check below returns
                // VALIDATION_ERROR instead of throwing.
                request = request ?? new CreateApprovalProcessGroupRequest();

                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("VALIDATION_ERROR", "Group name is required", HttpStatusCode.BadRequest);

                var group = new ApprovalProcessGroup();
                group.AddNew();
                group.DocTypeId = docTypeId;
                // The name is stored trimmed, so "  Review " is saved as "Review"; a name of only
                // whitespace was already rejected.
                group.Name = request.Name.Trim();
                group.Description = request.Description ?? "";
                group.AssignToDocument = request.AssignToDocument ?? false;

                // The four auto-start and assignment flags are honoured only when AssignToDocument
                // is true. Otherwise they are forced to false, so AssignToDocument null with
                // EnableAutoStartOnCapture true stores false.
                if (group.AssignToDocument == true)
                {
                    group.EnableAutoStartOnCapture = request.EnableAutoStartOnCapture ?? false;
                    group.EnableAutoStartOnUpdate = request.EnableAutoStartOnUpdate ?? false;
                    group.RequireAssignment = request.RequireAssignment ?? false;
                    group.HideAfterRelatedAssignment = request.HideAfterRelatedAssignment ?? false;
                }
                else
                {
                    group.EnableAutoStartOnCapture = false;
                    group.EnableAutoStartOnUpdate = false;
                    group.RequireAssignment = false;
                    group.HideAfterRelatedAssignment = false;
                }

                // Saving first populates group.Id, which the member update and the response both
                // read.
                group.Save();

                // Members are written only for a non-empty ProcessIds list; a null or empty list
                // creates a group with no members.
                if (request.ProcessIds != null && request.ProcessIds.Count > 0)
                {
                    UpdateApprovalProcessGroupMembers(group, request.ProcessIds);
                }

                // Manage workflow records based on auto-start settings
                group.ManageWorkflowRecordsForAutoStart();

                return Success(new
                {
                    id = group.Id.Value.ToString(),
                    message = "Approval process group created successfully"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_PROCESS_GROUP_CREATE_ERROR", 
                    ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_GROUP_CREATE_ERROR"), 
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
