/*
 * Serves two queue endpoints. The first works out, for a batch of approval step IDs, whether a
 * bulk approve or reject needs a PIN, a note or a signature, and which button labels to show. The
 * second returns assignment options for one work queue document. The bulk path parses and caps the
 * IDs, then loads steps, documents, process members and processes into dictionaries keyed by ID
 * and joins them in memory. Each step must pass a document-limiting check and either a doc-type
 * permission check or approver visibility, and administrators skip both. Both endpoints require a
 * current user and turn unexpected exceptions into logged error responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// API controller for Queues functionality.
    /// </summary>
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Returns bulk-action requirements for a set of approval process step IDs.
        /// </summary>
        [HttpPost]
        [Route("approval/bulk/action-requirements")]
        public IHttpActionResult GetBulkApprovalActionRequirements(
            [FromBody] BulkActionRequirementsRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // A missing or empty ID list still gets a full answer built from the global
                // settings alone, so the client can label its buttons before anything is selected.
                if (request == null || request.ItemIds == null || request.ItemIds.Length == 0)
                {
                    ApprovalProcessSettings defaultSettings = new ApprovalProcessSettings();
                    bool defaultPinRequired = defaultSettings.RequirePINForApproval
                        && defaultSettings.PINLength > 0;
                    // Only MoveTo mode switches to the move-forward and move-back wording; Custom
                    // and default modes both fall back to the plain approve and reject resources
                    // here.
                    bool defaultUseCustomLabels = defaultSettings.ApproveLabelMode == ApprovalProcessSettings.LabelMode.MoveTo;

                    return Success(new BulkApprovalActionRequirementsDto
                    {
                        PinRequired = defaultPinRequired,
                        NoteRequired = false,
                        ApproveLabel = defaultUseCustomLabels ? Resources.apq_MoveForward : Resources.md_ContentCard_Action_Approve,
                        RejectLabel = defaultUseCustomLabels ? Resources.apq_MoveBack : Resources.md_ContentCard_Action_Reject,
                        SignatureRequired = false,
                        ApproveLabelMode = LabelModeToString(defaultSettings.ApproveLabelMode),
                        RejectLabelMode = LabelModeToString(defaultSettings.RejectLabelMode)
                    });
                }

                // These two flags are set to true if any single surviving step needs a signature
                // or a note, so one such step makes the requirement apply to the whole batch.
                List<ApprovalProcessStep> stepsList = new List<ApprovalProcessStep>();
                bool anySignatureRequired = false;
                bool anyNoteRequired = false;

                // Extract valid GUIDs directly, capped at MaxBulkActionRequirementItems and
                // preserving array order.
                List<Guid> validIds = new List<Guid>();
                foreach (string id in request.ItemIds)
                {
                    // The cap counts parsed GUIDs, not raw entries. With a cap of 3, the input
                    // ["x", a, b, "y", c, d] yields [a, b, c], and d is never read.
                    if (validIds.Count >= MaxBulkActionRequirementItems)
                        break;
                    Guid parsed;
                    // Strings that do not parse are dropped without error. Duplicates are kept, so
                    // the same step can be added to stepsList more than once later.
                    if (Guid.TryParse(id, out parsed))
                        validIds.Add(parsed);
                }

                // Keyed by step ID so the final loop can follow request order. Steps without an ID
                // are never stored and so are silently skipped.
                Dictionary<Guid, ApprovalProcessStep> stepsById = new Dictionary<Guid, ApprovalProcessStep>();

                const int batchSize = MaxBulkActionRequirementItems;
                // Because validIds never holds more than batchSize entries, this loop makes at
                // most one LoadByIdsBatch call.
                for (int offset = 0; offset < validIds.Count; offset += batchSize)
                {
                    List<Guid> batch = validIds.Skip(offset).Take(batchSize).ToList();
                    foreach (ApprovalProcessStep entity in ApprovalProcessStepCollection.LoadByIdsBatch(batch))
                    {
                        if (entity.Id.HasValue)
                            stepsById[entity.Id.Value] = entity;
                    }
                }

                List<Guid> docIdsToLoad = new List<Guid>();
                List<Guid> approvalProcessIdsToLoad = new List<Guid>();

                // Document and process IDs are gathered from every loaded step before any
                // permission check, so the related rows are fetched in bulk rather than one step
                // at a time.
                foreach (ApprovalProcessStep step in stepsById.Values)
                {
                    if (step.DocumentId.HasValue)
                        docIdsToLoad.Add(step.DocumentId.Value);
                    if (step.ApprovalProcessId.HasValue)
                        approvalProcessIdsToLoad.Add(step.ApprovalProcessId.Value);
                }

                var documentsById = LoadDocumentsByIds(docIdsToLoad);
                LoadApprovalProcessMembersByPosition(
                    approvalProcessIdsToLoad,
                    out var allPositionsByProcess);
                var processesById = LoadApprovalProcessesByIds(approvalProcessIdsToLoad);

                // Doc Type Admins / APQ Admins bypass the doc-type ceiling but remain
                // subject to the limiting field check.
                bool isAdministrator = user.IsAdministrator();
                // The memo is built once and reused for every step, with a predicate that treats
                // DocType Admin or Approval Process Admin rights as granting view.
                var docTypePermMemoQueues = new ReactApiController.BulkDocTypePermissionMemo(
                    user.Id.Value,
                    p => p.AllowDocTypeAdmin == true || p.AllowApprovalProcessAdmin == true);

                HashSet<Guid> limitingAllowed;
                if (isAdministrator)
                {
                    // For administrators every loaded document counts as allowed by the limiting
                    // check.
                    limitingAllowed = new HashSet<Guid>(documentsById.Keys);
                }
                else
                {
                    // Non-admins get one policy call over all loaded documents. Its result is the
                    // set of document IDs they may view under the limiting field rules.
                    var limitingTargets = new List<DocumentLimitingFieldAccessPolicy.DocumentTarget>(documentsById.Count);
                    foreach (Document d in documentsById.Values)
                        limitingTargets.Add(new DocumentLimitingFieldAccessPolicy.DocumentTarget(d.Id.Value, d.DocTypeId.Value));

                    limitingAllowed = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(user, limitingTargets);
                }

                // Administrators have no ApprovalProcessMember rows, so the
                // approver-visibility set below would be empty for them and the join in
                // ApprovalProcessStepCollection.LoadByUserPaged would drop every step.
                // They bypass that visibility join entirely. Non-admins stay constrained
                // to their own process memberships.
                HashSet<Guid> accessibleStepIds = new HashSet<Guid>();
                if (!isAdministrator)
                {
                    bool useCustomFieldForProcessMemberLimiting = new DocPropsSettings().EnableFieldForLimitingPermissions;

                    Guid? processMemberLimitingFieldId;
                    // With the limiting-field setting off, a null field ID is passed to the
                    // visibility query. Otherwise the global limiting field ID from the same
                    // settings class is used.
                    if (!useCustomFieldForProcessMemberLimiting)
                        processMemberLimitingFieldId = null;
                    else
                        processMemberLimitingFieldId = new DocPropsSettings().GlobalDocTypeFieldIdForLimitingPermissions;

                    // These are the user's own limiting field values, passed along so that
                    // membership visibility honours the same field limits.
                    var joinValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                        .Select(fv => fv.FieldValue)
                        .ToArray();

                    var visibleSteps = new ApprovalProcessStepCollection();
                    // Requests page 1 with Int32.MaxValue as the page size, so paging does not cut
                    // down the set of visible step IDs used in the gate below.
                    visibleSteps.LoadByUserPaged(
                        user.Id.Value,
                        null,
                        1,
                        Int32.MaxValue,
                        DocTypeFieldDataType.Text,
                        (new ApprovalProcessStep()).es.Source,
                        "OrderByMemberDeadline",
                        null,
                        false,
                        processMemberLimitingFieldId,
                        joinValues,
                        null,
                        null);

                    foreach (ApprovalProcessStep visible in visibleSteps)
                    {
                        if (visible.Id.HasValue)
                            accessibleStepIds.Add(visible.Id.Value);
                    }
                }

                // Iterates validIds rather than stepsById so the response is built in request
                // order. IDs with no loaded step are skipped.
                foreach (Guid requestedId in validIds)
                {
                    if (!stepsById.TryGetValue(requestedId, out var step))
                        continue;

                    // A step with no document can't be checked for permissions, so it is dropped
                    // even for administrators.
                    if (!step.DocumentId.HasValue)
                        continue;

                    // The doc must pass the limiting check and be either doc-type-ceiling
                    // viewable or approver-visible (both bypassed for Administrators),
                    // else the step is dropped from the response.
                    Document doc;
                    // doc stays null when the document was not loaded. For a non-admin that makes
                    // limitingAllowsView false, and the step is dropped.
                    documentsById.TryGetValue(step.DocumentId.Value, out doc);

                    bool passesGate;
                    if (isAdministrator)
                    {
                        passesGate = true;
                    }
                    else
                    {
                        bool limitingAllowsView = doc != null
                            && doc.Id.HasValue
                            && limitingAllowed.Contains(doc.Id.Value);

                        // Example for a non-admin: the document is in limitingAllowed and the
                        // doc-type memo refuses, but the step ID is in accessibleStepIds, so the
                        // step passes. If the document is not in limitingAllowed, it fails
                        // whatever else is true.
                        passesGate = limitingAllowsView
                            && ((doc != null && doc.DocTypeId.HasValue
                                && docTypePermMemoQueues.Allows(doc.DocTypeId.Value, doc.CreatedByUserId))
                                || accessibleStepIds.Contains(step.Id.Value));
                    }

                    if (!passesGate)
                        continue;

                    // The loaded document, member and process are attached to the step so that the
                    // label helpers and the checks below read them without further loads.
                    if (doc != null)
                        step.UpToDocumentByDocumentId = doc;

                    // Members are looked up by the step's ApprovalProcessMemberId in the map
                    // filled by LoadApprovalProcessMembersByPosition.
                    if (step.ApprovalProcessMemberId.HasValue
                        && allPositionsByProcess.TryGetValue(
                            step.ApprovalProcessMemberId.Value,
                            out var pos))
                    {
                        step.UpToApprovalProcessMemberByApprovalProcessMemberId = pos;
                    }

                    if (step.ApprovalProcessId.HasValue
                        && processesById.TryGetValue(step.ApprovalProcessId.Value, out var ap))
                    {
                        step.UpToApprovalProcessByApprovalProcessId = ap;
                    }

                    stepsList.Add(step);

                    // Signature and note flags are read from the attached member and process.
                    // These are the same objects the label helper sees.
                    ApprovalProcessMember pm = step.UpToApprovalProcessMemberByApprovalProcessMemberId;
                    if (pm.ApprovalSignatureDefinitionSignatureId.HasValue)
                        anySignatureRequired = true;

                    ApprovalProcess ap2 = step.UpToApprovalProcessByApprovalProcessId;
                    if (ap2.RequireNote.Value)
                        anyNoteRequired = true;
                }

                // When every requested step was dropped, the response uses fixed defaults and no
                // PIN, unlike the empty-request branch, which reads the settings.
                if (stepsList.Count == 0)
                {
                    return Success(new BulkApprovalActionRequirementsDto
                    {
                        PinRequired = false,
                        NoteRequired = false,
                        ApproveLabel = Resources.md_ContentCard_Action_Approve,
                        RejectLabel = Resources.md_ContentCard_Action_Reject,
                        SignatureRequired = false,
                        ApproveLabelMode = "default",
                        RejectLabelMode = "default"
                    });
                }

                ApprovalProcessSettings settings = new ApprovalProcessSettings();
                // A PIN counts as required only when it is switched on and has a positive length,
                // matching the empty-request branch.
                bool pinRequired = settings.RequirePINForApproval && settings.PINLength > 0;

                // The approve label also depends on whether any step needs a signature. The reject
                // label depends only on the steps and the settings.
                string approveLabel = ApprovalLabelHelper.GetBulkApproveLabel(
                    stepsList, settings, anySignatureRequired);
                string rejectLabel = ApprovalLabelHelper.GetBulkRejectLabel(stepsList, settings);

                return Success(new BulkApprovalActionRequirementsDto
                {
                    PinRequired = pinRequired,
                    NoteRequired = anyNoteRequired,
                    ApproveLabel = approveLabel,
                    RejectLabel = rejectLabel,
                    SignatureRequired = anySignatureRequired,
                    ApproveLabelMode = LabelModeToString(settings.ApproveLabelMode),
                    RejectLabelMode = LabelModeToString(settings.RejectLabelMode)
                });
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported with status 400 and a fixed error code, not
                // 500.
                LogException(ex);
                return Error(
                    "BULK_ACTION_REQUIREMENTS_ERROR",
                    "Failed to load bulk action requirements",
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Maps the label mode to the string sent to the client. MoveTo gives "moveTo", Custom
        /// gives "custom", and any other value gives "default".
        /// </summary>
        private static string LabelModeToString(ApprovalProcessSettings.LabelMode mode)
        {
            switch (mode)
            {
                case ApprovalProcessSettings.LabelMode.MoveTo: return "moveTo";
                case ApprovalProcessSettings.LabelMode.Custom: return "custom";
                default: return "default";
            }
        }

        /// <summary>
        /// Returns assignment options for a single Work queue item.
        /// </summary>
        [HttpGet]
        [Route("work/{itemId}/assign-options")]
        public IHttpActionResult GetWorkAssignOptions(string itemId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                Guid workQueueId;
                // A malformed ID is rejected before any database load.
                if (!Guid.TryParse(itemId, out workQueueId))
                    return Error("INVALID_ID", "Invalid item ID format", HttpStatusCode.BadRequest);

                WorkQueueDocument workQueueDoc = new WorkQueueDocument();
                // A missing queue row and a missing document both return 400 with NOT_FOUND, not
                // 404.
                if (!workQueueDoc.LoadByPrimaryKey(workQueueId))
                    return Error("NOT_FOUND", "Work queue item not found", HttpStatusCode.BadRequest);

                Document doc = workQueueDoc.UpToDocumentByDocumentId;
                if (doc == null || !doc.Id.HasValue)
                    return Error("NOT_FOUND", "Document not found", HttpStatusCode.BadRequest);

                // The batch options service is reused with a one-element document array, so single
                // and bulk assignment share one rule set.
                var options = WorkQueueBatchService.Options(user, new[] { doc.Id.Value });
                return Success(options);
            }
            catch (UnauthorizedAccessException)
            {
                // An UnauthorizedAccessException is reported as forbidden and not logged. All
                // other exceptions go to the generic handler below.
                return ForbiddenError("Access denied to assign this document");
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ASSIGN_OPTIONS_ERROR", "Failed to load assignment options", HttpStatusCode.BadRequest);
            }
        }
    }
}
