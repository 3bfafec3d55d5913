/*
 * Creates an approval process for an existing document type in response to a POST. It resolves the
 * caller, checks their permission, loads the document type, validates the name and optional
 * priority, then builds and saves a new ApprovalProcess from request values or fixed defaults.
 * Each failure returns an error result instead of throwing.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using System;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        [HttpPost]
        [Route("doctypes/{docTypeId:guid}/approval-processes")]
        public IHttpActionResult CreateApprovalProcess(Guid docTypeId, [FromBody] CreateApprovalProcessRequest request)
        {
            // Any exception thrown below, including from loading or Save, is logged and returned
            // as a generic APPROVAL_PROCESS_CREATE_ERROR instead of propagating.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Permission is checked before the document type is loaded, so a caller without
                // permission gets Forbidden even for an id that does not exist.
                if (!HasApprovalProcessAdminPermission(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to manage approval processes");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // A missing body becomes an empty request, which then fails the name check with a
                // validation error rather than a null reference.
                request = request ?? new CreateApprovalProcessRequest();

                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("VALIDATION_ERROR", "Approval process name is required");

                // Priority is optional; when given it must be 1 to 10 inclusive, so 0 or 11 is
                // rejected and 10 passes.
                if (request.Priority.HasValue && (request.Priority.Value < 1 || request.Priority.Value > 10))
                    return Error("VALIDATION_ERROR", string.Format("Priority must be between {0} and {1}", 1, 10));

                var process = new ApprovalProcess();
                process.AddNew();
                process.DocTypeId = docTypeId;
                // Whitespace-only names were rejected above, and the stored name is trimmed, so "
                // Review  " is saved as "Review".
                process.Name = request.Name.Trim();
                // Fields the request leaves null fall back to defaults: priority 5, enabled,
                // deadlines off, a Process deadline of 1 Day, and Single approval and rejection
                // requirements.
                process.Priority = request.Priority ?? 5;
                process.Enabled = request.Enabled ?? true;
                process.StartPosition = 1;
                process.EnableDeadlines = request.EnableDeadlines ?? false;
                process.DeadlineType = request.DeadlineType ?? ApprovalProcess.DeadlineTypeEnum.Process.ToString();
                process.DeadlineMultiplier = request.DeadlineMultiplier ?? 1;
                process.DeadlineInterval = request.DeadlineInterval ?? WorkflowRule.AgeIntervalType.Day.ToString();
                // From here on, settings are fixed and the request cannot change them.
                process.MembersHaveEqualDeadlines = true;
                process.DeadlineMessageType = ApprovalProcess.DeadlineMessageTypeEnum.None.ToString();
                process.DeadlineMessageMessageType = MessageTemplate.MessageType.Internal.ToString();
                process.ScheduleResetMultiplier = 1;
                process.ScheduleResetInterval = WorkflowRule.AgeIntervalType.Day.ToString();
                process.ApprovalRequirement = request.ApprovalRequirement ?? ApprovalProcess.ApprovalRequirementType.Single.ToString();
                process.RejectionRequirement = request.RejectionRequirement ?? ApprovalProcess.RejectionRequirementType.Single.ToString();
                process.AllowFirstRejection = true;
                process.AllowCustomRejectToPositions = false;
                process.RequireNote = false;
                process.CombinePreviousAndCurrentNote = false;
                process.EnableArrivalMessaging = false;
                process.AttachDocumentToArrivalMessage = false;
                process.IncludeApproveRejectLinksInArrivalMessage = false;
                process.EnableAutoStart = false;
                process.RemoveOnOtherAssignment = false;
                process.AllowMemberNameOverride = false;
                process.AllowFieldEditLimiter = false;
                process.LimitAllFieldEditing = false;
                process.Save();

                // Id.Value throws if Save left Id empty; the catch below reports that as a create
                // error.
                return Success(new { id = process.Id.Value.ToString(), message = "Approval process created successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_PROCESS_CREATE_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_CREATE_ERROR"));
            }
        }
    }
}
