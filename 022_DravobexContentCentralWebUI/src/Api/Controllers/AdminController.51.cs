/*
 * Six Web API actions that edit workflow rules: partial update of a rule, deleting a rule, and
 * linking or unlinking triggers and actions. Every action first resolves the current user, lets
 * administrators through or else requires the Workflow admin permission, then parses the route and
 * body GUIDs before touching the database. Records are loaded, changed and saved through the
 * BusinessObjects entities. Any exception is logged and turned into a 400 carrying an
 * operation-specific code and its generic message. Only UpdateWorkflowRule recomputes the derived
 * HideFromDocTypeScope and DocTypeId values; the link and unlink actions leave them as they are.
 */
#nullable enable

using System;
using System.Net;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Partial update: most request fields change the rule only when supplied. TriggerBoolean
        /// is the exception and is always overwritten. After the edits, HideFromDocTypeScope and
        /// DocTypeId are derived from the actions and triggers currently linked to the rule, so
        /// they follow the latest links each time this is called.
        /// </summary>
        [HttpPut, Route("workflow/rules/{id}")]
        public IHttpActionResult UpdateWorkflowRule(string id, [FromBody] UpdateWorkflowRuleRequest request)
        {
            // The try also covers a missing body: reading request.Name on a null request throws,
            // and the catch block turns that into the UPDATE_WORKFLOW_RULE_ERROR response.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Administrators skip the permission lookup. Any other user needs the Workflow
                // permission; this pattern repeats in every action in this class.
                if (!user.IsAdministrator() && !BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new[] { BusinessObjects.AdminPermission.PermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                // A malformed id gets a 400 here rather than a 404, and no database lookup is
                // made.
                if (!Guid.TryParse(id, out var ruleId))
                {
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);
                }

                var rule = new BusinessObjects.WorkflowRule();
                if (!rule.LoadByPrimaryKey(ruleId))
                {
                    return NotFoundError("Workflow rule not found");
                }

                // DisableUIEdit is nullable, so only an explicit true blocks editing; null counts
                // as editable.
                if (rule.DisableUIEdit == true)
                {
                    return Error("RULE_READONLY", "This rule cannot be edited", HttpStatusCode.BadRequest);
                }

                // A null, empty or whitespace-only name leaves the stored name unchanged, so a
                // rule's name cannot be blanked through this endpoint.
                if (!String.IsNullOrWhiteSpace(request.Name))
                {
                    rule.Name = request.Name.Trim();
                }

                // Unlike Name, an empty or whitespace Description is accepted and stored as "",
                // which clears it; only null leaves it unchanged.
                if (request.Description != null)
                {
                    rule.Description = request.Description.Trim();
                }

                if (request.Enabled.HasValue)
                {
                    rule.Enabled = request.Enabled.Value;
                }

                // Both branches assign the request value, so leaving TriggerBoolean out of the
                // request clears the stored expression.
                if (request.TriggerBoolean != null)
                {
                    rule.TriggerBoolean = request.TriggerBoolean;
                }
                else
                {
                    rule.TriggerBoolean = null;
                }

                if (request.HideFromDocTypeScope.HasValue)
                {
                    rule.HideFromDocTypeScope = request.HideFromDocTypeScope.Value;
                }

                // Null leaves the primary unchanged and "" clears it. A GUID here is a
                // WorkflowTrigger id, which is mapped to this rule's WorkflowRuleTrigger link row.
                // An unparsable value, or a trigger not linked to this rule, is ignored without an
                // error.
                if (request.PrimaryTriggerId != null)
                {
                    if (string.IsNullOrEmpty(request.PrimaryTriggerId))
                    {
                        rule.PrimaryWorkflowRuleTriggerId = null;
                    }
                    else if (Guid.TryParse(request.PrimaryTriggerId, out var primaryTriggerId))
                    {
                        var ruleTriggers = new BusinessObjects.WorkflowRuleTriggerCollection();
                        ruleTriggers.Query.Where(
                            ruleTriggers.Query.And(
                                ruleTriggers.Query.WorkflowRuleId == ruleId,
                                ruleTriggers.Query.WorkflowTriggerId == primaryTriggerId));
                        ruleTriggers.Query.Load();

                        // If the same trigger is linked more than once, the first loaded link
                        // becomes the primary.
                        if (ruleTriggers.Count > 0)
                        {
                            rule.PrimaryWorkflowRuleTriggerId = ruleTriggers[0].Id.Value;
                        }
                    }
                }

                // Auto-set HideFromDocTypeScope if any action is hidden from doc type scope
                var hasHiddenAction = false;
                // Any linked action flagged HideFromDocTypeScope forces the rule flag to true and
                // overrides a false sent in the request. The loop only ever sets true, so with no
                // hidden action the requested or stored value stays.
                foreach (BusinessObjects.WorkflowRuleAction ruleAction in rule.WorkflowRuleActionCollectionByWorkflowRuleId)
                {
                    var action = ruleAction.UpToWorkflowActionByWorkflowActionId;
                    if (action != null && action.HideFromDocTypeScope == true)
                    {
                        hasHiddenAction = true;
                        break;
                    }
                }
                if (hasHiddenAction)
                {
                    rule.HideFromDocTypeScope = true;
                }

                // Auto-set DocTypeId based on trigger's document type
                rule.DocTypeId = null;
                // DocTypeId was just reset to null, so it keeps a value only if every check below
                // passes; with no primary link the rule ends up with no doc type.
                if (rule.PrimaryWorkflowRuleTriggerId != null)
                {
                    var primaryTrigger = new BusinessObjects.WorkflowRuleTrigger();
                    // The primary link is reloaded by id. If that row no longer exists, DocTypeId
                    // stays null.
                    if (primaryTrigger.LoadByPrimaryKey(rule.PrimaryWorkflowRuleTriggerId.Value))
                    {
                        var trigger = primaryTrigger.UpToWorkflowTriggerByWorkflowTriggerId;
                        if (trigger != null && trigger.DocTypeId != null)
                        {
                            // Check if all triggers have same doc type
                            var docTypeId = trigger.DocTypeId;
                            var allTriggersMatch = true;

                            // Each non-primary trigger must carry the same non-null DocTypeId as
                            // the primary. A link whose WorkflowTrigger cannot be loaded (t is
                            // null) is skipped and does not cause a mismatch.
                            foreach (BusinessObjects.WorkflowRuleTrigger ruleTrigger in rule.WorkflowRuleTriggerCollectionByWorkflowRuleId)
                            {
                                if (ruleTrigger.Id != rule.PrimaryWorkflowRuleTriggerId)
                                {
                                    var t = ruleTrigger.UpToWorkflowTriggerByWorkflowTriggerId;
                                    if (t != null && (t.DocTypeId == null || t.DocTypeId != docTypeId))
                                    {
                                        allTriggersMatch = false;
                                        break;
                                    }
                                }
                            }

                            // Check if all actions have same doc type (or no doc type)
                            if (allTriggersMatch)
                            {
                                // Actions with neither CatalogId nor DocTypeId are neutral. For
                                // example, with a primary trigger of doc type X, an action with a
                                // CatalogId but a null DocTypeId counts as a mismatch, so the
                                // rule's DocTypeId stays null.
                                foreach (BusinessObjects.WorkflowRuleAction ruleAction in rule.WorkflowRuleActionCollectionByWorkflowRuleId)
                                {
                                    var action = ruleAction.UpToWorkflowActionByWorkflowActionId;
                                    if (action != null && (action.CatalogId != null || action.DocTypeId != null) && action.DocTypeId != trigger.DocTypeId)
                                    {
                                        allTriggersMatch = false;
                                        break;
                                    }
                                }
                            }

                            // allTriggersMatch also holds the action check by this point, so both
                            // the trigger and action scans must pass.
                            if (allTriggersMatch)
                            {
                                rule.DocTypeId = trigger.DocTypeId;
                            }
                        }
                    }
                }

                // One Save persists the requested edits together with the derived
                // HideFromDocTypeScope and DocTypeId values.
                rule.Save();

                return Success(new { message = "Workflow rule updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client gets only the generic message looked up for the code; the exception
                // details go only to LogException.
                return Error("UPDATE_WORKFLOW_RULE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("UPDATE_WORKFLOW_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Deletes a whole rule after the same guards as the update. A rule with DisableUIEdit set
        /// to true can be neither edited nor deleted.
        /// </summary>
        [HttpDelete, Route("workflow/rules/{id}")]
        public IHttpActionResult DeleteWorkflowRule(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!user.IsAdministrator() && !BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new[] { BusinessObjects.AdminPermission.PermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(id, out var ruleId))
                {
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);
                }

                var rule = new BusinessObjects.WorkflowRule();
                if (!rule.LoadByPrimaryKey(ruleId))
                {
                    return NotFoundError("Workflow rule not found");
                }

                if (rule.DisableUIEdit == true)
                {
                    return Error("RULE_READONLY", "This rule cannot be deleted", HttpStatusCode.BadRequest);
                }

                // MarkAsDeleted only flags the entity; the row is removed when Save runs on the
                // next line.
                rule.MarkAsDeleted();
                rule.Save();

                return Success(new { message = "Workflow rule deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DELETE_WORKFLOW_RULE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DELETE_WORKFLOW_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Links an existing trigger to an existing rule and returns the new link row's id. Nothing
        /// here looks for an existing link, so adding the same trigger twice creates a second row.
        /// </summary>
        [HttpPost, Route("workflow/rules/{ruleId}/triggers")]
        public IHttpActionResult AddTriggerToRule(string ruleId, [FromBody] AddTriggerToRuleRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!user.IsAdministrator() && !BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new[] { BusinessObjects.AdminPermission.PermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(ruleId, out var ruleGuid))
                {
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);
                }

                // A null or missing TriggerId fails TryParse and gets INVALID_TRIGGER_ID; a
                // missing body throws and is caught below.
                if (!Guid.TryParse(request.TriggerId, out var triggerGuid))
                {
                    return Error("INVALID_TRIGGER_ID", "Invalid trigger ID", HttpStatusCode.BadRequest);
                }

                var rule = new BusinessObjects.WorkflowRule();
                if (!rule.LoadByPrimaryKey(ruleGuid))
                {
                    return NotFoundError("Workflow rule not found");
                }

                // Both the rule and the trigger must exist before the link row is written, so a
                // bad id never leaves a half-made link.
                var trigger = new BusinessObjects.WorkflowTrigger();
                if (!trigger.LoadByPrimaryKey(triggerGuid))
                {
                    return NotFoundError("Workflow trigger not found");
                }

                var ruleTrigger = new BusinessObjects.WorkflowRuleTrigger();
                ruleTrigger.AddNew();
                ruleTrigger.WorkflowRuleId = ruleGuid;
                ruleTrigger.WorkflowTriggerId = triggerGuid;
                // The link is saved before the rule is touched, so ruleTrigger.Id has a value when
                // it is read for the primary and for the response.
                ruleTrigger.Save();

                // If no primary trigger is set, make this one primary
                if (!rule.PrimaryWorkflowRuleTriggerId.HasValue)
                {
                    // The first trigger linked to a rule with no primary becomes the primary.
                    // DocTypeId is not recomputed here; that only happens when the rule is
                    // updated.
                    rule.PrimaryWorkflowRuleTriggerId = ruleTrigger.Id.Value;
                    rule.Save();
                }

                return Success(new { id = ruleTrigger.Id.Value.ToString(), message = "Trigger added to rule" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADD_TRIGGER_TO_RULE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("ADD_TRIGGER_TO_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// The triggerId in the route is the WorkflowTrigger id, not the link id that
        /// AddTriggerToRule returns.
        /// </summary>
        [HttpDelete, Route("workflow/rules/{ruleId}/triggers/{triggerId}")]
        public IHttpActionResult RemoveTriggerFromRule(string ruleId, string triggerId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!user.IsAdministrator() && !BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new[] { BusinessObjects.AdminPermission.PermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(ruleId, out var ruleGuid))
                {
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);
                }

                if (!Guid.TryParse(triggerId, out var triggerGuid))
                {
                    return Error("INVALID_TRIGGER_ID", "Invalid trigger ID", HttpStatusCode.BadRequest);
                }

                var ruleTriggers = new BusinessObjects.WorkflowRuleTriggerCollection();
                ruleTriggers.Query.Where(
                    ruleTriggers.Query.And(
                        ruleTriggers.Query.WorkflowRuleId == ruleGuid,
                        ruleTriggers.Query.WorkflowTriggerId == triggerGuid));
                ruleTriggers.Query.Load();

                // A 404 here means the trigger is not linked to this rule, even if both records
                // exist.
                if (ruleTriggers.Count == 0)
                {
                    return NotFoundError("Trigger not found on rule");
                }

                // Every matching link is deleted in one Save, duplicates included. The rule's
                // PrimaryWorkflowRuleTriggerId is not changed here.
                ruleTriggers.MarkAllAsDeleted();
                ruleTriggers.Save();

                return Success(new { message = "Trigger removed from rule" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REMOVE_TRIGGER_FROM_RULE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("REMOVE_TRIGGER_FROM_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Links an existing action to a rule and places it in the rule's ordered action list. The
        /// new link's id is returned.
        /// </summary>
        [HttpPost, Route("workflow/rules/{ruleId}/actions")]
        public IHttpActionResult AddActionToRule(string ruleId, [FromBody] AddActionToRuleRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!user.IsAdministrator() && !BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new[] { BusinessObjects.AdminPermission.PermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(ruleId, out var ruleGuid))
                {
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);
                }

                if (!Guid.TryParse(request.ActionId, out var actionGuid))
                {
                    return Error("INVALID_ACTION_ID", "Invalid action ID", HttpStatusCode.BadRequest);
                }

                var rule = new BusinessObjects.WorkflowRule();
                if (!rule.LoadByPrimaryKey(ruleGuid))
                {
                    return NotFoundError("Workflow rule not found");
                }

                var action = new BusinessObjects.WorkflowAction();
                if (!action.LoadByPrimaryKey(actionGuid))
                {
                    return NotFoundError("Workflow action not found");
                }

                // Get current max item order for actions in this rule
                var maxItemOrder = 0;
                // Links with a null ItemOrder are ignored, and the baseline of 0 means the first
                // action gets order 1. For example, existing orders 1, 3 and null give a maximum
                // of 3, so the new action gets 4.
                foreach (BusinessObjects.WorkflowRuleAction ruleAction in rule.WorkflowRuleActionCollectionByWorkflowRuleId)
                {
                    if (ruleAction.ItemOrder.HasValue && ruleAction.ItemOrder.Value > maxItemOrder)
                    {
                        maxItemOrder = ruleAction.ItemOrder.Value;
                    }
                }

                var ruleAction2 = new BusinessObjects.WorkflowRuleAction();
                ruleAction2.AddNew();
                ruleAction2.WorkflowRuleId = ruleGuid;
                ruleAction2.WorkflowActionId = actionGuid;
                // An explicit ItemOrder is stored as given, even if another action in the rule
                // already has that order; only an omitted value is appended after the maximum.
                ruleAction2.ItemOrder = request.ItemOrder ?? maxItemOrder + 1;
                ruleAction2.Save();

                return Success(new { id = ruleAction2.Id.Value.ToString(), message = "Action added to rule" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADD_ACTION_TO_RULE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("ADD_ACTION_TO_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// The actionId in the route is the WorkflowAction id, not the link id that AddActionToRule
        /// returns. All matching links are removed.
        /// </summary>
        [HttpDelete, Route("workflow/rules/{ruleId}/actions/{actionId}")]
        public IHttpActionResult RemoveActionFromRule(string ruleId, string actionId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!user.IsAdministrator() && !BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new[] { BusinessObjects.AdminPermission.PermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                if (!Guid.TryParse(ruleId, out var ruleGuid))
                {
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);
                }

                if (!Guid.TryParse(actionId, out var actionGuid))
                {
                    return Error("INVALID_ACTION_ID", "Invalid action ID", HttpStatusCode.BadRequest);
                }

                var ruleActions = new BusinessObjects.WorkflowRuleActionCollection();
                ruleActions.Query.Where(
                    ruleActions.Query.And(
                        ruleActions.Query.WorkflowRuleId == ruleGuid,
                        ruleActions.Query.WorkflowActionId == actionGuid));
                ruleActions.Query.Load();

                if (ruleActions.Count == 0)
                {
                    return NotFoundError("Action not found on rule");
                }

                // The remaining actions keep their ItemOrder values, so a gap can be left in the
                // sequence.
                ruleActions.MarkAllAsDeleted();
                ruleActions.Save();

                return Success(new { message = "Action removed from rule" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REMOVE_ACTION_FROM_RULE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("REMOVE_ACTION_FROM_RULE_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
