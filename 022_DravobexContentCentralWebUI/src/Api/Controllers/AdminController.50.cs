/*
 * Two admin Web API endpoints for workflow rules: one returns a rule with its linked triggers and
 * actions as a detail response, and the other creates a rule and can copy the trigger and action
 * links of an existing rule. Both resolve the current user first and answer 401 when there is
 * none. Next they require administrator status or the Workflow admin permission, and answer 403
 * otherwise. Reads walk the business objects' related-entity properties and collections, while
 * writes call AddNew, set fields and then Save on each entity. Any exception is logged and becomes
 * a 400 carrying a generic message for an error code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Models;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Workflow Rules

        /// <summary>
        /// Gets a single workflow rule with full details including triggers and actions.
        /// Admin-only endpoint.
        /// </summary>
        /// <param name="id">The workflow rule ID.</param>
        /// <returns>Workflow rule details with triggers and actions.</returns>
        [HttpGet]
        [Route("workflow/rules/{id}")]
        public IHttpActionResult GetWorkflowRule(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // The && short-circuits, so administrators never reach the permission lookup; the
                // lookup reads user.Id.Value and so expects a user with an Id.
                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // An id that is not a GUID is answered with 400 without touching the database.
                if (!Guid.TryParse(id, out var ruleId))
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);

                var rule = new WorkflowRule();
                // LoadByPrimaryKey returning false means no row matched, which becomes a 404.
                if (!rule.LoadByPrimaryKey(ruleId))
                    return NotFoundError("Workflow rule not found");

                // Get doc type/catalog names for context
                string docTypeName = null;
                string catalogName = null;
                // Names are resolved only for doc-type-scoped rules, so global rules leave both
                // null. The catalog name is reached through the doc type's catalog, not through
                // the rule itself.
                if (rule.DocTypeId.HasValue)
                {
                    DocType dt = rule.UpToDocTypeByDocTypeId;
                    if (dt != null)
                    {
                        docTypeName = dt.Name;
                        catalogName = dt.UpToCatalogByCatalogId?.Name;
                    }
                }

                // Load triggers
                var triggers = new List<WorkflowTriggerListItemResponse>();
                // Each item is a link row joining this rule to a trigger. A link whose trigger
                // cannot be resolved is skipped, so Triggers can be shorter than the link
                // collection.
                foreach (WorkflowRuleTrigger rt in rule.WorkflowRuleTriggerCollectionByWorkflowRuleId)
                {
                    var trigger = rt.UpToWorkflowTriggerByWorkflowTriggerId;
                    if (trigger == null) continue;

                    string detailsHtml = "";
                    string detailsTooltip = "";
                    // Failures while building the summary are swallowed, so a trigger with
                    // unreadable configuration is still listed, just with empty DetailsHtml and
                    // DetailsTooltip.
                    try
                    {
                        // ActiveTriggerType is read only after AddTriggerTypes has run on this
                        // trigger; the action loop below has no matching step before
                        // ActiveActionType.
                        trigger.AddTriggerTypes();
                        var activeType = trigger.ActiveTriggerType;
                        if (activeType != null)
                        {
                            var details = activeType.GetAbstractDetails();
                            if (details != null && details.Count > 0)
                            {
                                detailsTooltip = activeType.GetAbstractDetailsString(details);
                                foreach (var kvp in details)
                                {
                                    // Entries are joined with "; " and each key is bolded. For
                                    // example {Field: "Status", Notify: ""} gives "<b>Field</b>:
                                    // Status; <b>Notify</b>", because an empty value drops the
                                    // colon.
                                    string val = kvp.Value.Length > 0 ? ": " + kvp.Value : "";
                                    if (!string.IsNullOrEmpty(detailsHtml))
                                        detailsHtml += "; ";
                                    detailsHtml += "<b>" + kvp.Key + "</b>" + val;
                                }
                            }
                        }
                    }
                    catch { }

                    // UsageCount counts link rows that point at this trigger across all rules, not
                    // only this one.
                    triggers.Add(new WorkflowTriggerListItemResponse
                    {
                        Id = trigger.Id.Value.ToString(),
                        Name = trigger.Name,
                        Description = trigger.Description ?? "",
                        Type = trigger.Type,
                        SubType = trigger.SubType,
                        IsScheduled = trigger.IsScheduled.GetValueOrDefault(),
                        DocTypeId = trigger.DocTypeId.HasValue ? trigger.DocTypeId.Value.ToString() : null,
                        DocTypeName = trigger.UpToDocTypeByDocTypeId?.Name,
                        CatalogId = trigger.CatalogId.HasValue ? trigger.CatalogId.Value.ToString() : null,
                        CatalogName = trigger.UpToCatalogByCatalogId?.Name,
                        UsageCount = trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count,
                        DisableUIEdit = trigger.DisableUIEdit.GetValueOrDefault(),
                        DetailsHtml = detailsHtml,
                        DetailsTooltip = detailsTooltip
                    });
                }

                // Load actions
                var actions = new List<WorkflowActionListItemResponse>();
                // Actions follow the same pattern as triggers: unresolvable links are skipped and
                // summary errors are ignored.
                foreach (WorkflowRuleAction ra in rule.WorkflowRuleActionCollectionByWorkflowRuleId)
                {
                    var action = ra.UpToWorkflowActionByWorkflowActionId;
                    if (action == null) continue;

                    string detailsHtml = "";
                    string detailsTooltip = "";
                    try
                    {
                        var activeType = action.ActiveActionType;
                        if (activeType != null)
                        {
                            var details = activeType.GetAbstractDetails();
                            if (details != null && details.Count > 0)
                            {
                                detailsTooltip = activeType.GetAbstractDetailsString(details);
                                foreach (var kvp in details)
                                {
                                    string val = kvp.Value.Length > 0 ? ": " + kvp.Value : "";
                                    if (!string.IsNullOrEmpty(detailsHtml))
                                        detailsHtml += "; ";
                                    detailsHtml += "<b>" + kvp.Key + "</b>" + val;
                                }
                            }
                        }
                    }
                    catch { }

                    // ItemOrder comes from the link row, not the action, so one shared action can
                    // sit at different positions in different rules. A null order becomes 0.
                    actions.Add(new WorkflowActionListItemResponse
                    {
                        Id = action.Id.Value.ToString(),
                        Name = action.Name,
                        Description = action.Description ?? "",
                        Type = action.Type,
                        IsGlobal = action.Global.GetValueOrDefault(),
                        GlobalForCatalogDocTypes = action.GlobalForCatalogDocTypes.GetValueOrDefault(),
                        DocTypeId = action.DocTypeId.HasValue ? action.DocTypeId.Value.ToString() : null,
                        DocTypeName = action.UpToDocTypeByDocTypeId?.Name,
                        CatalogId = action.CatalogId.HasValue ? action.CatalogId.Value.ToString() : null,
                        CatalogName = action.UpToCatalogByCatalogId?.Name,
                        UsageCount = action.WorkflowRuleActionCollectionByWorkflowActionId.Count,
                        DisableUIEdit = action.DisableUIEdit.GetValueOrDefault(),
                        ItemOrder = ra.ItemOrder.GetValueOrDefault(),
                        DetailsHtml = detailsHtml,
                        DetailsTooltip = detailsTooltip
                    });
                }

                // Primary trigger ID
                string primaryTriggerId = null;
                // The rule stores the id of a rule-trigger link row, but the response exposes that
                // link's WorkflowTrigger id so it matches an Id in Triggers. Any failure leaves it
                // null.
                try
                {
                    var primaryWRT = rule.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId;
                    if (primaryWRT != null)
                        primaryTriggerId = primaryWRT.WorkflowTriggerId.HasValue
                            ? primaryWRT.WorkflowTriggerId.Value.ToString()
                            : null;
                }
                catch { }

                // Can this rule be deleted? System rules cannot
                bool canDelete = !rule.DisableUIEdit.GetValueOrDefault();
                // Deletability is simply the inverse of DisableUIEdit, so a null flag counts as
                // deletable.
                string canDeleteReason = canDelete ? "" : "This is a system rule and cannot be deleted";

                // IsGlobal is derived from the missing doc type, and a null TriggerBoolean is
                // reported as "AND". Actions are sorted by ItemOrder here; OrderBy is stable, so
                // ties keep collection order. Triggers keep their collection order.
                var response = new WorkflowRuleDetailResponse
                {
                    Id = rule.Id.Value.ToString(),
                    Name = rule.Name,
                    Description = rule.Description ?? "",
                    Enabled = rule.Enabled.GetValueOrDefault(),
                    IsGlobal = !rule.DocTypeId.HasValue,
                    DocTypeId = rule.DocTypeId.HasValue ? rule.DocTypeId.Value.ToString() : null,
                    DocTypeName = docTypeName,
                    CatalogName = catalogName,
                    TriggerBoolean = rule.TriggerBoolean ?? "AND",
                    HideFromDocTypeScope = rule.HideFromDocTypeScope.GetValueOrDefault(),
                    PrimaryTriggerId = primaryTriggerId,
                    Triggers = triggers,
                    Actions = actions.OrderBy(a => a.ItemOrder).ToList(),
                    DisableUIEdit = rule.DisableUIEdit.GetValueOrDefault(),
                    CanDelete = canDelete,
                    CanDeleteReason = canDeleteReason
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exception detail goes only to the log; the client sees the generic message for
                // the code.
                return Error("WORKFLOW_RULE_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Creates a new workflow rule. Admin-only endpoint.
        /// </summary>
        /// <param name="request">The request body with rule details.</param>
        /// <returns>The ID of the newly created rule.</returns>
        [HttpPost]
        [Route("workflow/rules")]
        public IHttpActionResult CreateWorkflowRule([FromBody] CreateWorkflowRuleRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // A body that binds to null makes this dereference throw, which the outer catch
                // turns into CREATE_WORKFLOW_RULE_ERROR.
                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("NAME_REQUIRED", "Rule name is required", HttpStatusCode.BadRequest);

                var rule = new WorkflowRule();
                rule.AddNew();
                rule.Name = request.Name.Trim();
                // The name is trimmed, and a null description is stored as an empty string.
                rule.Description = request.Description?.Trim() ?? "";
                // A missing Enabled becomes false. TriggerBoolean is stored as given, even null,
                // and GetWorkflowRule reports null as "AND".
                rule.Enabled = request.Enabled.GetValueOrDefault();
                rule.TriggerBoolean = request.TriggerBoolean;
                rule.HideFromDocTypeScope = request.HideFromDocTypeScope.GetValueOrDefault(false);

                // A DocTypeId that is not a GUID is ignored rather than rejected, so the rule is
                // saved as global.
                if (!string.IsNullOrEmpty(request.DocTypeId) && Guid.TryParse(request.DocTypeId, out var dtId))
                    rule.DocTypeId = dtId;

                // The rule is saved before any copying because rule.Id must exist for the new link
                // rows to reference it.
                rule.Save();

                // Duplicate from another rule if requested
                if (!string.IsNullOrEmpty(request.DuplicateFromRuleId) &&
                    Guid.TryParse(request.DuplicateFromRuleId, out var sourceRuleId))
                {
                    // A DuplicateFromRuleId that is not a GUID, or one that matches no rule,
                    // copies nothing, yet the new rule is still kept and success is returned.
                    var sourceRule = new WorkflowRule();
                    if (sourceRule.LoadByPrimaryKey(sourceRuleId))
                    {
                        // Copy triggers
                        Guid? newPrimaryTriggerId = null;
                        // Only link rows are copied. The new rule points at the same
                        // WorkflowTrigger records as the source, which raises their UsageCount
                        // rather than cloning them.
                        foreach (WorkflowRuleTrigger srcTrigger in sourceRule.WorkflowRuleTriggerCollectionByWorkflowRuleId)
                        {
                            var newTrigger = new WorkflowRuleTrigger();
                            newTrigger.AddNew();
                            newTrigger.WorkflowRuleId = rule.Id.Value;
                            newTrigger.WorkflowTriggerId = srcTrigger.WorkflowTriggerId;
                            newTrigger.Save();

                            // This maps the source rule's primary link id onto the id of the link
                            // just created for the same trigger.
                            if (sourceRule.PrimaryWorkflowRuleTriggerId.HasValue &&
                                srcTrigger.Id.Value == sourceRule.PrimaryWorkflowRuleTriggerId.Value)
                                newPrimaryTriggerId = newTrigger.Id.Value;
                        }

                        // A second Save is needed because the new primary link id exists only
                        // after the link rows have been saved.
                        if (newPrimaryTriggerId.HasValue)
                        {
                            rule.PrimaryWorkflowRuleTriggerId = newPrimaryTriggerId.Value;
                            rule.Save();
                        }

                        // Copy actions (preserve order)
                        var actions = new List<WorkflowRuleAction>();
                        // Source links are gathered into a list and sorted so the new rows are
                        // inserted by ItemOrder, with null sorting as 0. List.Sort is not stable,
                        // so equal orders may swap.
                        foreach (WorkflowRuleAction srcAction in sourceRule.WorkflowRuleActionCollectionByWorkflowRuleId)
                            actions.Add(srcAction);
                        actions.Sort((a, b) => (a.ItemOrder.GetValueOrDefault()).CompareTo(b.ItemOrder.GetValueOrDefault()));

                        foreach (WorkflowRuleAction srcAction in actions)
                        {
                            var newAction = new WorkflowRuleAction();
                            newAction.AddNew();
                            newAction.WorkflowRuleId = rule.Id.Value;
                            newAction.WorkflowActionId = srcAction.WorkflowActionId;
                            // ItemOrder values are copied unchanged, not renumbered: orders 1, 3
                            // and 7 stay 1, 3 and 7, and a null stays null.
                            newAction.ItemOrder = srcAction.ItemOrder;
                            newAction.Save();
                        }
                    }
                }

                // The response carries the new rule's id so the client can load it through
                // GetWorkflowRule.
                return Success(new { id = rule.Id.Value.ToString(), message = "Workflow rule created successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // As in the read endpoint, failures return a 400 with a generic message, and the
                // detail goes only to the log.
                return Error("CREATE_WORKFLOW_RULE_ERROR", ErrorCodes.GenericMessageFor("CREATE_WORKFLOW_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }
        #endregion
    }
}
