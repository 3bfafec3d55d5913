/*
 * Serves three admin endpoints for workflow triggers: reading one trigger's detail, composing a
 * default description from related records, and creating a trigger. Each endpoint first requires a
 * signed-in user who is an administrator or holds the Workflow admin permission, then loads
 * entities by primary key. Creation validates the request and copies its flat fields onto a new
 * WorkflowTrigger. It then merges those same fields into the settings dictionary, applies the
 * settings and saves. User and group selections are applied only after that first save, followed
 * by a second save. Any exception is logged and returned as a generic message under an
 * endpoint-specific error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Workflow Trigger Detail Endpoint

        /// <summary>
        /// GET /api/react/admin/workflow/triggers/{id}
        /// Returns workflow trigger detail
        /// </summary>
        [HttpGet]
        [Route("workflow/triggers/{id}")]
        public IHttpActionResult GetWorkflowTrigger(string id)
        {
            // The whole body is inside the try, so a failure in the user lookup or permission
            // check is also logged and returned as WORKFLOW_TRIGGER_ERROR.
            try
            {
                // The null check must come before the permission check, which reads
                // currentUser.Id.Value.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup; anyone else needs the Workflow
                // permission. The other two endpoints use the same gate.
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // A non-GUID id such as "abc" gets INVALID_TRIGGER_ID rather than a not-found
                // response.
                if (!Guid.TryParse(id, out Guid triggerId))
                    return Error("INVALID_TRIGGER_ID", "Invalid trigger ID");

                var trigger = new WorkflowTrigger();
                // LoadByPrimaryKey returns false when no row matches, which becomes a not-found
                // response.
                if (!trigger.LoadByPrimaryKey(triggerId))
                    return NotFoundError("Workflow trigger not found");

                // Get catalog/doctype context
                string catalogName = null;
                string docTypeName = null;

                // A doc type takes precedence. In that branch the catalog name comes from the doc
                // type's catalog, and the trigger's own CatalogId is not consulted.
                if (trigger.DocTypeId.HasValue)
                {
                    var docType = trigger.UpToDocTypeByDocTypeId;
                    // If the referenced doc type row cannot be loaded, both names stay null.
                    if (docType != null)
                    {
                        docTypeName = docType.Name;
                        catalogName = docType.UpToCatalogByCatalogId?.Name;
                    }
                }
                else if (trigger.CatalogId.HasValue)
                {
                    // Reached only for triggers with a catalog but no doc type.
                    catalogName = trigger.UpToCatalogByCatalogId?.Name;
                }

                // Get usage count
                var usageCount = trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count;

                // Determine deletability
                bool canDelete = true;
                // The reason stays an empty string when the trigger can be deleted.
                string canDeleteReason = "";

                // The system flag is checked first. A system trigger that is also linked to rules
                // reports the system reason, and usageCount is the number of rule links to this
                // trigger.
                if (trigger.DisableUIEdit == true)
                {
                    canDelete = false;
                    canDeleteReason = "This is a system trigger and cannot be deleted";
                }
                else if (usageCount > 0)
                {
                    canDelete = false;
                    canDeleteReason = "Trigger is used by one or more rules";
                }

                // Nullable flags are reported as false and a null description as "". Optional ids
                // become strings or null, and Settings comes from BuildTriggerSettings.
                var response = new WorkflowTriggerDetailResponse
                {
                    Id = trigger.Id.Value.ToString(),
                    Name = trigger.Name,
                    Description = trigger.Description ?? "",
                    Type = trigger.Type,
                    SubType = trigger.SubType,
                    IsScheduled = trigger.IsScheduled ?? false,
                    ProcessInterval = trigger.ProcessInterval,
                    ProcessStartDay = trigger.ProcessStartDay,
                    ProcessStartHour = trigger.ProcessStartHour,
                    ProcessStartMinute = trigger.ProcessStartMinute,
                    DocTypeId = trigger.DocTypeId?.ToString(),
                    DocTypeName = docTypeName,
                    CatalogId = trigger.CatalogId?.ToString(),
                    CatalogName = catalogName,
                    ApprovalProcessId = trigger.ApprovalProcessId?.ToString(),
                    ApprovalProcessGroupId = trigger.ApprovalProcessGroupId?.ToString(),
                    ApprovalProcessMemberId = trigger.ApprovalProcessMemberId?.ToString(),
                    PacketTemplateId = trigger.PacketTemplateId?.ToString(),
                    DocTypeFieldId = trigger.DocTypeFieldId?.ToString(),
                    UsageCount = usageCount,
                    DisableUIEdit = trigger.DisableUIEdit ?? false,
                    CanDelete = canDelete,
                    CanDeleteReason = canDeleteReason,
                    Settings = BuildTriggerSettings(trigger)
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                // The full exception is only logged; the client sees just the generic message for
                // the code.
                LogException(ex);
                return Error("WORKFLOW_TRIGGER_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_TRIGGER_ERROR"));
            }
        }

        #endregion

        #region Default Trigger Description Endpoint

        /// <summary>
        /// GET /api/react/admin/workflow/triggers/default-description
        /// Returns a default trigger description based on catalog/docType/approvalProcess context.
        /// </summary>
        [HttpGet]
        [Route("workflow/triggers/default-description")]
        public IHttpActionResult GetDefaultTriggerDescription(
            string catalogId = null,
            string docTypeId = null,
            string approvalProcessId = null,
            string approvalProcessGroupId = null)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // The text is built in a fixed order: an optional approval prefix ending in a
                // space, then the catalog name, then ":" and the doc type name. With catalog "HR"
                // and doc type "Contract" and no approval ids, the result is "HR:Contract".
                string description = "";

                // Prepend approval process prefix if applicable
                if (!string.IsNullOrEmpty(approvalProcessId) && Guid.TryParse(approvalProcessId, out Guid apId))
                {
                    var approvalProcess = new ApprovalProcess();
                    if (approvalProcess.LoadByPrimaryKey(apId))
                        description = string.Format(LocalizedResources.SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcess, approvalProcess.Name) + " ";
                }
                else if (!string.IsNullOrEmpty(approvalProcessGroupId) && Guid.TryParse(approvalProcessGroupId, out Guid apgId))
                {
                    // The group is tried only when approvalProcessId is empty or not a GUID. A
                    // valid approval process id whose row is missing yields no prefix, and the
                    // group is not tried.
                    var apg = new ApprovalProcessGroup();
                    if (apg.LoadByPrimaryKey(apgId))
                        description = string.Format(LocalizedResources.SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcessGroup, apg.Name) + " ";
                }

                // Empty, unparsable or unknown ids are skipped without any error, leaving the
                // description shorter or empty.
                if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out Guid cId))
                {
                    var catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(cId))
                        description += catalog.Name;
                }

                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out Guid dtId))
                {
                    var docType = new DocType();
                    if (docType.LoadByPrimaryKey(dtId))
                    {
                        // If catalog wasn't provided, derive from docType
                        if (string.IsNullOrEmpty(catalogId))
                        {
                            // The catalog is derived from the doc type only when catalogId was not
                            // supplied. A supplied but unparsable or unknown catalogId leaves no
                            // catalog name, giving ":Contract".
                            var catalog = docType.UpToCatalogByCatalogId;
                            if (catalog != null)
                                description += catalog.Name;
                        }
                        // The colon is added whenever the doc type loads, even if no catalog name
                        // came before it.
                        description += ":" + docType.Name;
                    }
                }

                // The result may be an empty string when no id resolves to a record.
                return Success(new { defaultDescription = description });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DEFAULT_DESCRIPTION_ERROR", ErrorCodes.GenericMessageFor("DEFAULT_DESCRIPTION_ERROR"));
            }
        }

        #endregion

        #region Create Workflow Trigger Endpoint

        /// <summary>
        /// POST /api/react/admin/workflow/triggers
        /// Creates a new workflow trigger
        /// </summary>
        [HttpPost]
        [Route("workflow/triggers")]
        public IHttpActionResult CreateWorkflowTrigger([FromBody] CreateWorkflowTriggerRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // Validate request
                if (request == null)
                    return Error("VALIDATION_ERROR", "Workflow trigger settings are required");

                // Whitespace-only names are rejected; a valid name is trimmed before it is stored.
                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("NAME_REQUIRED", "Trigger name is required");

                // Only presence of Type is checked here; its value is stored as sent.
                if (string.IsNullOrWhiteSpace(request.Type))
                    return Error("TYPE_REQUIRED", "Trigger type is required");

                // Validate process interval
                var intervalError = ValidateTriggerProcessInterval(request.ProcessInterval, request.Settings);
                // ValidateTriggerProcessInterval returns null for an acceptable interval and
                // otherwise an error message, which is returned as-is.
                if (intervalError != null)
                    return Error("INVALID_PROCESS_INTERVAL", intervalError);

                // Create the trigger
                var trigger = new WorkflowTrigger();
                // AddNew must precede the property assignments so that Save inserts a new row.
                trigger.AddNew();
                trigger.Name = request.Name.Trim();
                // A missing description is stored as "" rather than null.
                trigger.Description = request.Description?.Trim() ?? "";
                trigger.Type = request.Type;
                trigger.SubType = request.SubType;
                trigger.IsScheduled = request.IsScheduled ?? false;
                trigger.ProcessInterval = request.ProcessInterval;

                // Start day, hour and minute are set only for scheduled triggers that have an
                // interval; otherwise they are left unassigned.
                if (trigger.IsScheduled == true && request.ProcessInterval != null)
                {
                    // The units nest, so a longer interval keeps the start fields of shorter ones.
                    // "Hour" keeps minute only, "Day" keeps hour and minute, and "Week" through
                    // "Year" keep all three. Any other value clears all three.
                    bool isWeekOrLonger = request.ProcessInterval == "Week" || request.ProcessInterval == "Month"
                        || request.ProcessInterval == "Quarter" || request.ProcessInterval == "Year";
                    bool isDayOrLonger = request.ProcessInterval == "Day" || isWeekOrLonger;
                    bool isHourOrLonger = request.ProcessInterval == "Hour" || isDayOrLonger;

                    trigger.ProcessStartDay = isWeekOrLonger ? request.ProcessStartDay : null;
                    trigger.ProcessStartHour = isDayOrLonger ? request.ProcessStartHour : null;
                    trigger.ProcessStartMinute = isHourOrLonger ? request.ProcessStartMinute : null;
                }

                // An unparsable DocTypeId is ignored. A parsable one is stored even if no doc type
                // loads, and in that case no catalog is copied from it.
                if (!string.IsNullOrEmpty(request.DocTypeId) && Guid.TryParse(request.DocTypeId, out Guid docTypeId))
                {
                    trigger.DocTypeId = docTypeId;
                    var docType = new DocType();
                    if (docType.LoadByPrimaryKey(docTypeId))
                    {
                        trigger.CatalogId = docType.CatalogId;
                    }
                }
                // This runs after the doc type block, so an explicit CatalogId overrides the
                // catalog copied from the doc type.
                if (!string.IsNullOrEmpty(request.CatalogId) && Guid.TryParse(request.CatalogId, out Guid catalogId))
                {
                    trigger.CatalogId = catalogId;
                }

                // Build settings dictionary
                if (request.Settings == null)
                {
                    // An empty dictionary is created so the merge below can always write into it.
                    request.Settings = new Dictionary<string, object>();
                }

                // Merge flat request properties into settings dictionary
                if (!string.IsNullOrEmpty(request.CatalogId))
                {
                    // The key check ignores case, so a key already in Settings (for example
                    // "IDCATALOG") wins over the flat property. The raw string is merged, so an
                    // unparsable id still reaches the settings.
                    var key = "idCatalog";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.CatalogId;
                }
                if (!string.IsNullOrEmpty(request.DocTypeId))
                {
                    var key = "idDocType";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.DocTypeId;
                }
                if (!string.IsNullOrEmpty(request.DocTypeFieldId))
                {
                    var key = "idDocTypeField";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.DocTypeFieldId;
                }
                if (!string.IsNullOrEmpty(request.ApprovalProcessId))
                {
                    var key = "idApprovalProcess";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.ApprovalProcessId;
                }
                if (!string.IsNullOrEmpty(request.ApprovalProcessMemberId))
                {
                    var key = "idApprovalProcessMember";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.ApprovalProcessMemberId;
                }
                // The interval is merged even when the trigger is not scheduled.
                if (!string.IsNullOrEmpty(request.ProcessInterval))
                {
                    var key = "idProcessInterval";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.ProcessInterval;
                }
                // Numeric start values are stored in the settings as strings, e.g. 9 becomes "9".
                if (request.ProcessStartDay.HasValue)
                {
                    var key = "idProcessDay";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.ProcessStartDay.Value.ToString();
                }
                if (request.ProcessStartHour.HasValue)
                {
                    var key = "idProcessHour";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.ProcessStartHour.Value.ToString();
                }
                if (request.ProcessStartMinute.HasValue)
                {
                    var key = "idProcessMinute";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                        request.Settings[key] = request.ProcessStartMinute.Value.ToString();
                }

                // Apply settings to trigger
                ApplyTriggerSettings(trigger, request.Settings);

                // Save trigger
                trigger.Save();

                // Apply user/group selections (requires TriggerID to be set)
                ApplyTriggerUserGroupSelections(trigger, request.Settings);
                // The first save gives the trigger its Id. The selections applied after it depend
                // on that Id, and this second save persists them.
                trigger.Save();

                // Id.Value is read only after saving, when the new row has an Id.
                return Success(new { id = trigger.Id.Value.ToString(), message = "Workflow trigger created successfully" });
            }
            catch (Exception ex)
            {
                // Errors in validation helpers, settings application or either save all reach this
                // handler.
                LogException(ex);
                return Error("CREATE_WORKFLOW_TRIGGER_ERROR", ErrorCodes.GenericMessageFor("CREATE_WORKFLOW_TRIGGER_ERROR"));
            }
        }

        #endregion
    }
}
