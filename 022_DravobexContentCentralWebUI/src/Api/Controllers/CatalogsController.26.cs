/*
 * Applies a partial update to a stored approval process definition, its member list and its
 * signing configuration, then returns a success or error result. Under a process-wide mutation
 * lock and one database transaction, it locks and loads the process and checks admin rights on its
 * document type. It then snapshots the signature configuration and copies each supplied request
 * field onto the process, validating as it goes. It builds the proposed members and their
 * signature mappings, authorizes the whole change, and only then saves the process and members.
 * After that it syncs the system field, auto-start, deadline and arrival-messaging records, and
 * writes an audit entry. Every validation return happens before transaction.Complete() is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Models;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
  public partial class CatalogsController : ReactApiController
  {
    /// <summary>
    /// PUT /api/react/catalogs/approval-processes/{processId} — partial update of an approval process definition
    /// </summary>
    [HttpPut]
    [Route("approval-processes/{processId:guid}")]
    public IHttpActionResult UpdateApprovalProcess(Guid processId, [FromBody] UpdateApprovalProcessRequest request)
    {
      // Signature-configuration exceptions get their own error mapping, and every other exception
      // is logged and reported with a generic message.
      try
      {
        // The user check runs before any lock or transaction is opened, so anonymous calls cost
        // nothing.
        User currentUser = this.GetCurrentUser();
        if (currentUser == null)
          return UnauthorizedError("Unauthorized");

        // The mutation lock is taken before the transaction scope is opened. Both are disposed in
        // reverse order on every return path, including the early error returns.
        using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
        using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
        {
          // Locking the row comes before loading it, and either step failing produces the same
          // not-found response.
          if (!ApprovalProcessSignatureConfiguration.LockProcess(processId))
            return NotFoundError("Approval process not found");

          var process = new ApprovalProcess();
          if (!process.LoadByPrimaryKey(processId))
            return NotFoundError("Approval process not found");

          // A process with no document type is refused outright, because admin permission is
          // always judged against a document type.
          if (!process.DocTypeId.HasValue || !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
            return ForbiddenError("You do not have permission to manage this approval process");

          // A null body is treated as an empty request: no field changes and no token is demanded,
          // but the save and reconcile steps below still run.
          request = request ?? new UpdateApprovalProcessRequest();
          var currentMembers = new ApprovalProcessMemberCollection();
          currentMembers.LoadByApprovalProcess(processId);
          // The snapshot is taken before any edits, so the comparison further down measures the
          // request against the stored state.
          var engine = ApprovalProcessSignatureConfiguration.Capture(process, currentMembers);
          // The token is demanded whenever the request sends a token, members or mappings. A
          // request that only renames the process skips this check.
          if (request.SignatureConfigurationToken != null || request.Members != null || request.SignatureMappings != null)
            ApprovalProcessSignatureConfiguration.RequireCurrentToken(engine, request.SignatureConfigurationToken);

          // A blank or whitespace name is ignored rather than clearing the stored name.
          if (!string.IsNullOrWhiteSpace(request.Name))
            process.Name = request.Name.Trim();
          if (request.Priority.HasValue)
          {
            // Priority is inclusive 1–10, so 0 and 11 are both rejected. Fields already assigned
            // above stay unsaved because the method returns before Save.
            if (request.Priority.Value < 1 || request.Priority.Value > 10)
              return Error("VALIDATION_ERROR", $"Priority must be between {1} and {10}");
            process.Priority = request.Priority.Value;
          }
          if (request.Enabled.HasValue)
            process.Enabled = request.Enabled.Value;
          if (request.StartPosition.HasValue)
            process.StartPosition = request.StartPosition.Value;
          if (request.EnableDeadlines.HasValue)
            process.EnableDeadlines = request.EnableDeadlines.Value;
          if (!string.IsNullOrWhiteSpace(request.DeadlineType))
          {
            // Only the parse result is checked, and the original text is stored. Enum.TryParse
            // also accepts numeric text such as "2".
            if (!Enum.TryParse<ApprovalProcess.DeadlineTypeEnum>(request.DeadlineType, out _))
              return Error("VALIDATION_ERROR", "Invalid deadline type");
            process.DeadlineType = request.DeadlineType;
          }
          if (request.DeadlineMultiplier.HasValue)
            process.DeadlineMultiplier = Math.Max(1, request.DeadlineMultiplier.Value);
          if (!string.IsNullOrWhiteSpace(request.DeadlineInterval))
          {
            if (!Enum.TryParse<WorkflowRule.AgeIntervalType>(request.DeadlineInterval, out _))
              return Error("VALIDATION_ERROR", "Invalid deadline interval");
            process.DeadlineInterval = request.DeadlineInterval;
          }
          if (request.MembersHaveEqualDeadlines.HasValue)
            process.MembersHaveEqualDeadlines = request.MembersHaveEqualDeadlines.Value;
          if (!string.IsNullOrWhiteSpace(request.DeadlineMessageType))
          {
            if (!Enum.TryParse<ApprovalProcess.DeadlineMessageTypeEnum>(request.DeadlineMessageType, out _))
              return Error("VALIDATION_ERROR", "Invalid deadline message type");
            process.DeadlineMessageType = request.DeadlineMessageType;
          }
          if (!string.IsNullOrWhiteSpace(request.DeadlineMessageMessageType))
          {
            if (!Enum.TryParse<MessageTemplate.MessageType>(request.DeadlineMessageMessageType, out _))
              return Error("VALIDATION_ERROR", "Invalid deadline message delivery type");
            process.DeadlineMessageMessageType = request.DeadlineMessageMessageType;
          }
          if (request.ScheduleResetMultiplier.HasValue)
            process.ScheduleResetMultiplier = Math.Max(1, request.ScheduleResetMultiplier.Value);
          if (!string.IsNullOrWhiteSpace(request.ScheduleResetInterval))
          {
            if (!Enum.TryParse<WorkflowRule.AgeIntervalType>(request.ScheduleResetInterval, out _))
              return Error("VALIDATION_ERROR", "Invalid schedule reset interval");
            process.ScheduleResetInterval = request.ScheduleResetInterval;
          }

          if (!string.IsNullOrWhiteSpace(request.ApprovalRequirement))
          {
            if (!Enum.TryParse<ApprovalProcess.ApprovalRequirementType>(request.ApprovalRequirement, out _))
              return Error("VALIDATION_ERROR", "Invalid approval requirement");
            process.ApprovalRequirement = request.ApprovalRequirement;
          }
          if (!string.IsNullOrWhiteSpace(request.RejectionRequirement))
          {
            if (!Enum.TryParse<ApprovalProcess.RejectionRequirementType>(request.RejectionRequirement, out _))
              return Error("VALIDATION_ERROR", "Invalid rejection requirement");
            process.RejectionRequirement = request.RejectionRequirement;
          }
          if (request.AllowFirstRejection.HasValue)
            process.AllowFirstRejection = request.AllowFirstRejection.Value;
          if (request.AllowCustomRejectToPositions.HasValue)
            process.AllowCustomRejectToPositions = request.AllowCustomRejectToPositions.Value;
          if (request.RequireNote.HasValue)
            process.RequireNote = request.RequireNote.Value;
          if (request.CombinePreviousAndCurrentNote.HasValue)
            process.CombinePreviousAndCurrentNote = request.CombinePreviousAndCurrentNote.Value;
          if (request.EnableArrivalMessaging.HasValue)
            process.EnableArrivalMessaging = request.EnableArrivalMessaging.Value;
          if (request.AttachDocumentToArrivalMessage.HasValue)
            process.AttachDocumentToArrivalMessage = request.AttachDocumentToArrivalMessage.Value;
          if (request.IncludeApproveRejectLinksInArrivalMessage.HasValue)
            process.IncludeApproveRejectLinksInArrivalMessage = request.IncludeApproveRejectLinksInArrivalMessage.Value;
          if (request.EnableAutoStart.HasValue)
            process.EnableAutoStart = request.EnableAutoStart.Value;
          if (request.RemoveOnOtherAssignment.HasValue)
            process.RemoveOnOtherAssignment = request.RemoveOnOtherAssignment.Value;
          if (request.AllowMemberNameOverride.HasValue)
            process.AllowMemberNameOverride = request.AllowMemberNameOverride.Value;
          if (request.AllowFieldEditLimiter.HasValue)
            process.AllowFieldEditLimiter = request.AllowFieldEditLimiter.Value;
          if (request.LimitAllFieldEditing.HasValue)
            process.LimitAllFieldEditing = request.LimitAllFieldEditing.Value;
          // These dependency rules run after all flag updates, whether or not the request touched
          // them. If LimitAllFieldEditing=true is sent while the limiter stays off, false is
          // stored.
          if (!process.AllowFieldEditLimiter.GetValueOrDefault())
            process.LimitAllFieldEditing = false;
          // With arrival messaging off, both of its sub-options are forced off as well.
          if (!process.EnableArrivalMessaging.GetValueOrDefault())
          {
            process.AttachDocumentToArrivalMessage = false;
            process.IncludeApproveRejectLinksInArrivalMessage = false;
          }

          if (request.SignaturePacketTemplateId != null || request.SignatureDocTypeId != null)
          {
            // ApplySignatureTarget returns null on success or an error message, which is passed
            // straight back as a validation error.
            string targetError = ApplySignatureTarget(
              process,
              request.SignaturePacketTemplateId,
              request.SignatureDocTypeId);
            if (targetError != null)
              return Error("VALIDATION_ERROR", targetError);
          }
          if (request.SignatureDefinitionId != null)
            process.ApprovalSignatureDefinitionId = ParseApprovalGuid(request.SignatureDefinitionId, "signature definition");

          // If the target template, target type or definition now differs from the snapshot, the
          // same request must carry the full signature mappings.
          if (process.ApprovalSignaturePacketTemplateId != engine.TemplateId
            || process.ApprovalSignatureDocTypeId != engine.TargetTypeId
            || process.ApprovalSignatureDefinitionId != engine.DefinitionId)
          {
            if (request.SignatureMappings == null)
              return Error("VALIDATION_ERROR", "Apply the complete signing role selection when changing the target or signature definition.");
          }

          Dictionary<string, Guid> roleAssignmentByMemberId;
          // The proposed list merges the current members with the request's member edits. The out
          // dictionary links member ids to signing roles for the mapping step that follows.
          List<ApprovalProcessMember> proposedMembers = BuildApprovalMemberDraft(
            process,
            currentMembers,
            request.Members,
            out roleAssignmentByMemberId);
          ApplyApprovalSignatureMappings(proposedMembers, request.SignatureMappings, roleAssignmentByMemberId);

          // For both template ids: null leaves the value unchanged, blank clears it, and a valid
          // GUID sets it. Non-blank text that is not a GUID is silently ignored.
          if (request.UseCustomMessageTemplates.HasValue)
            process.UseCustomMessageTemplates = request.UseCustomMessageTemplates.Value;
          if (request.CustomArrivalMessageTemplateId != null)
          {
            if (string.IsNullOrWhiteSpace(request.CustomArrivalMessageTemplateId))
              process.CustomArrivalMessageTemplateId = null;
            else if (Guid.TryParse(request.CustomArrivalMessageTemplateId, out Guid tpl))
              process.CustomArrivalMessageTemplateId = tpl;
          }
          if (request.CustomDeadlineMessageTemplateId != null)
          {
            if (string.IsNullOrWhiteSpace(request.CustomDeadlineMessageTemplateId))
              process.CustomDeadlineMessageTemplateId = null;
            else if (Guid.TryParse(request.CustomDeadlineMessageTemplateId, out Guid tpl))
              process.CustomDeadlineMessageTemplateId = tpl;
          }
          // This field is validated here but stored into DeadlineMessageMessageType, so when both
          // are sent it overrides the value set earlier.
          if (!string.IsNullOrWhiteSpace(request.MessagingMessageType)
            && !Enum.TryParse<MessageTemplate.MessageType>(request.MessagingMessageType, out _))
          {
            return Error("VALIDATION_ERROR", "Invalid messaging type");
          }
          if (!string.IsNullOrWhiteSpace(request.MessagingMessageType))
            process.DeadlineMessageMessageType = request.MessagingMessageType;

          // Authorization runs before any Save, so a rejection thrown here reaches the catch with
          // nothing written. Only an explicit Enabled=false counts as disabling; null does not.
          ApprovalProcessSignatureConfiguration.ValidateAndAuthorizeChange(
            currentUser,
            engine,
            process,
            proposedMembers,
            request.SignatureConfigurationToken,
            request.AuthorizeSignatureConfiguration.GetValueOrDefault(),
            request.Enabled == false
          );
          // The process row is saved before the member rows that belong to it.
          process.Save();

          // Members missing from the proposed list are deleted.
          var removedMembers = currentMembers
            .Where(member => !proposedMembers.Any(next => next.Id == member.Id))
            .ToList();
          // Removed members are marked and saved through the collection, and the collection save
          // is skipped when nothing was removed.
          foreach (var removedMember in removedMembers)
            removedMember.MarkAsDeleted();
          if (removedMembers.Count > 0)
            currentMembers.Save();

          // Each proposed member is saved individually, both existing and new ones.
          foreach (var member in proposedMembers)
            member.Save();

          // Optional System Field
          if (request.SystemFieldEnabled.HasValue)
          {
            if (process.Id != null)
            {
              var sys = new SystemField();
              if (request.SystemFieldEnabled.Value)
              {
                // Acts as an upsert: the existing system field is loaded, or a new one is added
                // when none exists.
                if (!sys.LoadByApprovalProcess((Guid)process.Id))
                  sys.AddNew();
                sys.ApprovalProcessId = (Guid)process.Id;
                // A missing name becomes an empty string instead of null.
                sys.Name = request.SystemFieldName?.Trim() ?? "";
                sys.FieldTypeEnum = SystemField.TypeOfField.ApprovalProcessStatus;
                sys.Save();
              }
              else if (sys.LoadByApprovalProcess((Guid)process.Id))
              {
                // Disabling deletes an existing system field. If none exists, nothing happens.
                sys.MarkAsDeleted();
                sys.Save();
              }
            }
          }
          else if (request.SystemFieldName != null)
          {
            // Name is being changed without toggling enabled; if a record exists, push the new name.
            if (process.Id != null)
            {
              var sys = new SystemField();
              // A name sent without the enabled flag only renames an existing system field and
              // never creates one.
              if (sys.LoadByApprovalProcess((Guid)process.Id))
              {
                sys.Name = request.SystemFieldName.Trim();
                sys.Save();
              }
            }
          }

          // Auto-start workflow records are created or removed on every update, based on the final
          // saved flag.
          if (process.EnableAutoStart.GetValueOrDefault())
            process.CreateWorkflowRecordsForAutoStart();
          else
            process.RemoveWorkflowRecordsForAutoStart();

          // Deadline templates and records are only removed here. Nothing is created when
          // deadlines are on.
          if (!process.EnableDeadlines.GetValueOrDefault())
            process.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();

          // Arrival messaging is reconciled after the saves, so it sees the final flags.
          ReconcileArrivalMessaging(process);

          // The audit entry is written inside the transaction, so it is committed together with
          // the change.
          ApprovalProcessSignatureConfiguration.AppendAudit(engine, process, proposedMembers, currentUser);
          // Completion is the final step. Any exception before this point leaves the scope
          // uncompleted.
          transaction.Complete();
          return Success(new { message = "Approval process updated successfully" });
        }
      }
      catch (ApprovalSignatureConfigurationException exception)
      {
        // Configuration rejections get a dedicated response rather than the generic update error.
        return ApprovalConfigurationError(exception);
      }
      catch (Exception ex)
      {
        // The full exception goes to the log, while the caller receives only the generic message
        // for this error code.
        this.LogException(ex);
        return Error("APPROVAL_PROCESS_UPDATE_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_UPDATE_ERROR"));
      }
    }
  }
}
