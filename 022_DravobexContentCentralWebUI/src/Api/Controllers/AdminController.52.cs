/*
 * Serves three workflow admin endpoints and one helper. The endpoints are reordering a rule's
 * actions, detecting whether a rule's capture triggers and copy/move actions would feed each
 * other, and listing triggers with filters. Each endpoint first requires a current user who is
 * either an administrator or holds the Workflow admin permission, and only then touches workflow
 * data. Reordering loads the rule's actions and renumbers ItemOrder from the position of each ID
 * in the request, then saves the collection. The self-cycle check collects doc types watched by
 * ContentCapture triggers and asks ResolveCopyMoveDestinationDocTypeId where each
 * ContentCopy/ContentMove action writes, stopping at the first overlap. The trigger list builds
 * one filtered, name-ordered query, then resolves scope names and rule usage counts in bulk before
 * shaping each row.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using AdminPermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType;

#endregion

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using MessageResult = bx<string>;
    using SelfCycleResult = il<bool, string, string>;

    /// <summary>
    /// Admin controller for administrative data CRUD operations.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region Public Endpoints

        /// <summary>
        /// PUT /api/react/admin/workflow/rules/{ruleId}/actions/reorder
        /// Reorders rule actions by updating their ItemOrder values.
        /// </summary>
        [HttpPut]
        [Route("workflow/rules/{ruleId}/actions/reorder")]
        public IHttpActionResult ReorderRuleActions(string ruleId, [FromBody] ReorderActionsRequest request)
        {
            // Any exception, including the NullReferenceException raised when the body is missing
            // and request.ActionIds is read, is logged and answered as a 400 with
            // REORDER_ACTIONS_ERROR.
            try
            {
                // Check authentication and admin/permission
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Administrators short-circuit the check, so the permission lookup only runs for
                // non-admins; user.Id is read with .Value, so a user without an Id would throw
                // into the catch block.
                var isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, new[] { AdminPermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                Guid ruleGuid;
                // A malformed rule ID is rejected with 400 before any database access.
                if (!Guid.TryParse(ruleId, out ruleGuid))
                {
                    return Error("INVALID_RULE_ID", "Invalid rule ID", HttpStatusCode.BadRequest);
                }

                var rule = new WorkflowRule();
                // The rule is loaded only to prove it exists; none of its fields are used
                // afterward, and a missing rule yields 404.
                if (!rule.LoadByPrimaryKey(ruleGuid))
                {
                    return NotFoundError("Workflow rule not found");
                }

                // Load all actions for this rule
                var actions = new WorkflowRuleActionCollection();
                // Restricting to this rule's WorkflowRuleId means IDs belonging to other rules can
                // never be renumbered here.
                actions.Query.Where(actions.Query.WorkflowRuleId == ruleGuid);
                actions.Query.Load();

                // Create dictionary for quick lookup
                var actionDict = actions.Cast<WorkflowRuleAction>()
                    .Where(ra => ra.WorkflowActionId.HasValue)
                    .ToDictionary(ra => ra.WorkflowActionId.Value, ra => ra);

                // Update ItemOrder based on the order received
                int index = 0;
                // Actions without a WorkflowActionId are left out of the lookup and keep their old
                // ItemOrder, and a duplicate WorkflowActionId would make ToDictionary throw. The
                // index advances for every entry, so positions mirror the request, e.g. ["A",
                // "junk", "B"] gives A 0 and B 2. Actions not listed keep their previous order.
                foreach (var actionId in request.ActionIds)
                {
                    Guid actionGuid;
                    if (Guid.TryParse(actionId, out actionGuid) && actionDict.ContainsKey(actionGuid))
                    {
                        actionDict[actionGuid].ItemOrder = index;
                    }
                    // Incrementing outside the if keeps unknown or unparsable IDs occupying a slot
                    // instead of shifting later actions up.
                    index++;
                }

                // All ItemOrder changes are written back in one call after the loop, so a failure
                // before this point saves nothing.
                actions.Save();

                return Success(new MessageResult("Actions reordered"));
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Only the generic message for the code reaches the caller; the exception itself
                // goes to the log.
                return Error("REORDER_ACTIONS_ERROR", ErrorCodes.GenericMessageFor("REORDER_ACTIONS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// POST /api/react/admin/workflow/rules/check-self-cycle
        /// Checks whether a rule's selected Content Capture triggers and
        /// selected Content Copy/Move actions would form a self-triggering
        /// cycle (Copy/Move may place files directly into a doc type,
        /// bypassing the capture service).
        /// </summary>
        [HttpPost]
        [Route("workflow/rules/check-self-cycle")]
        public IHttpActionResult CheckWorkflowRuleSelfCycle(
            [FromBody] CheckWorkflowRuleSelfCycleRequest request)
        {
            // These defaults are the "no cycle" answer, returned unchanged when the request or
            // either ID list is null or no overlap is found.
            bool cycleFound = false;
            string cycleActionName = null;
            string cycleDocTypeName = null;

            try
            {
                // Check authentication and admin/permission
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, new[] { AdminPermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                // A missing body or list produces a normal no-cycle response rather than an error.
                if (request != null && request.TriggerIds != null && request.ActionIds != null)
                {
                    // Collect doc types monitored by the rule's selected triggers.
                    var docTypesInRule = new HashSet<Guid>();
                    foreach (string triggerGuidString in request.TriggerIds)
                    {
                        Guid triggerGuid;
                        // Unparsable trigger IDs are skipped silently rather than failing the
                        // check.
                        if (!Guid.TryParse(triggerGuidString, out triggerGuid))
                        {
                            continue;
                        }

                        var trigger = new WorkflowTrigger();
                        // Only ContentCapture triggers bound to a doc type count. The type match
                        // is ordinal and therefore case-sensitive. The HashSet collapses triggers
                        // that watch the same doc type.
                        if (trigger.LoadByPrimaryKey(triggerGuid) &&
                            string.Equals(trigger.Type, "ContentCapture", StringComparison.Ordinal) &&
                            trigger.DocTypeId.HasValue)
                        {
                            docTypesInRule.Add(trigger.DocTypeId.Value);
                        }
                    }

                    // Only proceed if there are monitored doc types.
                    if (docTypesInRule.Count > 0)
                    {
                        // Same tolerance as the trigger loop: bad IDs and actions that fail to
                        // load are skipped.
                        foreach (string actionGuidString in request.ActionIds)
                        {
                            Guid actionGuid;
                            if (!Guid.TryParse(actionGuidString, out actionGuid))
                            {
                                continue;
                            }

                            var action = new WorkflowAction();
                            // An action that cannot be loaded is ignored rather than treated as a
                            // cycle.
                            if (!action.LoadByPrimaryKey(actionGuid))
                            {
                                continue;
                            }

                            // Copy and Move actions are the only ones that can
                            // introduce files into monitored doc types.
                            if (!string.Equals(action.Type, "ContentCopy", StringComparison.Ordinal) &&
                                !string.Equals(action.Type, "ContentMove", StringComparison.Ordinal))
                            {
                                continue;
                            }

                            // Resolve the action's destination doc type.
                            Guid? destinationDocTypeId = ResolveCopyMoveDestinationDocTypeId(action);

                            // Example: a ContentCapture trigger watches doc type X and a
                            // ContentMove action's folder has DocTypeId X, so the move would land
                            // files where the trigger fires again, which is reported as a cycle.
                            if (destinationDocTypeId.HasValue &&
                                docTypesInRule.Contains(destinationDocTypeId.Value))
                            {
                                cycleFound = true;
                                cycleActionName = action.Name;

                                var docType = new DocType();
                                // If the doc type cannot be loaded, cycleFound stays true while
                                // cycleDocTypeName remains null.
                                if (docType.LoadByPrimaryKey(destinationDocTypeId.Value))
                                {
                                    cycleDocTypeName = docType.Name;
                                }

                                // Only the first offending action is reported; later actions are
                                // not examined.
                                break;
                            }
                        }
                    }
                }

                return Success(new SelfCycleResult(cycleFound, cycleActionName, cycleDocTypeName));
            }
            catch (Exception ex)
            {
                // Whatever was found before the exception is discarded; this path always answers
                // false with null names.
                LogException(ex);
                // Fail open: a lookup error should never block the save.
                return Success(new SelfCycleResult(false, null, null));
            }
        }

        /// <summary>
        /// Resolves a Copy/Move action's destination doc type from its selected
        /// DocumentFolder: the folder's doc type wins, otherwise falls back to
        /// the selected catalog's DefaultDocTypeId. Returns null when no folder
        /// is selected or the folder cannot be loaded.
        /// </summary>
        private static Guid? ResolveCopyMoveDestinationDocTypeId(WorkflowAction action)
        {
            // Without a folder the catalog is never consulted, so a catalog-only action resolves
            // to null.
            if (action == null || !action.DocumentFolderId.HasValue)
            {
                return null;
            }

            // First, resolve doc type directly from DocumentFolder (most specific).
            var folder = new DocumentFolder();
            // A folder ID that does not load also skips the catalog fallback.
            if (!folder.LoadByPrimaryKey(action.DocumentFolderId.Value))
            {
                return null;
            }

            // The folder's own doc type takes precedence over any catalog default.
            if (folder.DocTypeId.HasValue)
            {
                return folder.DocTypeId.Value;
            }

            // Fall back to catalog's default doc type.
            if (action.CatalogId.HasValue)
            {
                var catalog = new Catalog();
                // The catalog default is used only when the folder exists but has no DocTypeId and
                // the catalog loads with a DefaultDocTypeId.
                if (catalog.LoadByPrimaryKey(action.CatalogId.Value) && catalog.DefaultDocTypeId.HasValue)
                {
                    return catalog.DefaultDocTypeId.Value;
                }
            }

            // Null means no destination could be determined, which the caller treats as no cycle.
            return null;
        }

        /// <summary>
        /// GET /api/react/admin/workflow/triggers
        /// Lists workflow triggers, filtered by scope (global/doctype/catalog),
        /// doc type or catalog, exact type/sub-type, a text filter over
        /// Name/Description, and hide-pre-built.
        /// </summary>
        [HttpGet]
        [Route("workflow/triggers")]
        public IHttpActionResult GetWorkflowTriggers(
            string scope = null,
            string docTypeId = null,
            string type = null,
            string catalogId = null,
            string subType = null,
            string textFilter = null,
            bool? hidePreBuilt = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, new[] { AdminPermissionType.Workflow }))
                {
                    return ForbiddenError("Access denied");
                }

                // The edition check runs after authorization, so unauthorized callers see 401/403
                // for access before any edition message.
                var userLicense = new UserLicense();
                if (userLicense.Edition == ContentCentralEdition.Workgroup)
                {
                    // Workflow triggers are not accessible in Workgroup Edition.
                    return ForbiddenError("Workflow is not available in Workgroup edition");
                }

                var triggers = new WorkflowTriggerCollection();
                // Each Where call adds a condition to this shared query; per the scope comments
                // below, successive conditions must all hold.
                var query = triggers.Query;

                Guid? requestedDocTypeId = null;
                // A docTypeId that is not a valid GUID is treated as absent, so the filter is
                // dropped rather than rejected.
                if (!string.IsNullOrEmpty(docTypeId)
                    && Guid.TryParse(docTypeId, out Guid docTypeGuid))
                {
                    requestedDocTypeId = docTypeGuid;
                }

                Guid? requestedCatalogId = null;
                // Same for catalogId: an invalid GUID silently removes the catalog filter.
                if (!string.IsNullOrEmpty(catalogId)
                    && Guid.TryParse(catalogId, out Guid catalogGuid))
                {
                    requestedCatalogId = catalogGuid;
                }

                // Scope filter (global, doctype, catalog).
                if (!string.IsNullOrEmpty(scope))
                {
                    // Scope names match case-insensitively; an unrecognized scope adds no
                    // condition at all.
                    if (scope.Equals("global", StringComparison.OrdinalIgnoreCase))
                    {
                        // Global: DocTypeID == null AND CatalogID == null
                        query.Where(query.DocTypeId.IsNull());
                        query.Where(query.CatalogId.IsNull());
                    }
                    else if (scope.Equals("doctype", StringComparison.OrdinalIgnoreCase))
                    {
                        // By DocType: DocTypeID != null.
                        query.Where(query.DocTypeId.IsNotNull());
                    }
                    else if (scope.Equals("catalog", StringComparison.OrdinalIgnoreCase))
                    {
                        // By Catalog: CatalogID != null AND DocTypeID == null.
                        query.Where(query.CatalogId.IsNotNull());
                        query.Where(query.DocTypeId.IsNull());
                    }
                }

                // ID filters.
                // A catalog filter without a doc type returns the catalog's own
                // triggers plus triggers for every doc type in that catalog.
                if (requestedCatalogId.HasValue && !requestedDocTypeId.HasValue)
                {
                    // Doc types are looked up by CatalogId so triggers attached to doc types of
                    // the catalog are included alongside the catalog's own triggers.
                    var docTypesInCatalog = new DocTypeCollection();
                    docTypesInCatalog.Query.Where(
                        docTypesInCatalog.Query.CatalogId == requestedCatalogId.Value);
                    docTypesInCatalog.Query.Load();

                    // IDs are converted to strings for the In condition.
                    string[] docTypeIdsInCatalog = docTypesInCatalog.Cast<DocType>()
                        .Select(dt => dt.Id.Value.ToString())
                        .ToArray();

                    // With no doc types in the catalog, an empty In list is avoided and only the
                    // catalog match is applied.
                    if (docTypeIdsInCatalog.Length > 0)
                    {
                        query.Where(
                            query.Or(
                                query.CatalogId == requestedCatalogId.Value,
                                query.DocTypeId.In(docTypeIdsInCatalog)));
                    }
                    else
                    {
                        query.Where(query.CatalogId == requestedCatalogId.Value);
                    }
                }

                // When both docTypeId and catalogId are supplied, the catalog branch above is
                // skipped, so only the doc type filter applies.
                if (requestedDocTypeId.HasValue)
                {
                    query.Where(query.DocTypeId == requestedDocTypeId.Value);
                }

                // Type and sub-type are exact matches; empty values add no condition.
                if (!string.IsNullOrEmpty(type))
                {
                    query.Where(query.Type == type);
                }

                if (!string.IsNullOrEmpty(subType))
                {
                    query.Where(query.SubType == subType);
                }

                // Text filter: match against Name OR Description.
                if (!string.IsNullOrEmpty(textFilter))
                {
                    // A whitespace-only filter trims to an empty term, giving the pattern %% on
                    // both columns.
                    string term = textFilter.Trim();
                    query.Where(
                        query.Or(
                            query.Name.Like("%" + term + "%"),
                            query.Description.Like("%" + term + "%")));
                }

                // Hide pre-built triggers
                if (hidePreBuilt == true)
                {
                    // Only a true flag filters: rows with DisableUIEdit null or false stay, and a
                    // null or false parameter leaves pre-built triggers in.
                    query.Where(query.Or(
                        query.DisableUIEdit.IsNull(),
                        query.DisableUIEdit == false));
                }

                query.OrderBy(query.Name.Ascending);

                // The query executes here, after every filter and the Name ordering have been
                // applied.
                triggers.Query.Load();

                // Materializing once lets the name lookup, count lookup and row loop all work on
                // the same rows.
                var rows = triggers.Cast<WorkflowTrigger>().ToList();
                // Doc-type triggers supply doc type IDs; catalog IDs are gathered only from
                // triggers without a doc type, matching how names are chosen per row below.
                WorkflowScopeNames scopeNames = ResolveWorkflowScopeNames(
                    ((IEnumerable<WorkflowTrigger>)rows)
                        .Where(t => t.DocTypeId.HasValue)
                        .Select(t => t.DocTypeId.Value),
                    ((IEnumerable<WorkflowTrigger>)rows)
                        .Where(t => !t.DocTypeId.HasValue && t.CatalogId.HasValue)
                        .Select(t => t.CatalogId.Value));
                // Usage counts are fetched in one call for every listed trigger rather than per
                // row.
                Dictionary<Guid, int> ruleCounts = CountWorkflowRuleTriggers(
                    ((IEnumerable<WorkflowTrigger>)rows)
                        .Where(t => t.Id.HasValue)
                        .Select(t => t.Id.Value),
                    false);

                var triggerList = new List<WorkflowTriggerListItemResponse>();

                foreach (WorkflowTrigger trigger in rows)
                {
                    // Both names stay null for global triggers, which have neither ID.
                    string retCatalogName = null;
                    string retDocTypeName = null;

                    // A doc type takes precedence, and its catalog name is derived from the doc
                    // type rather than from trigger.CatalogId.
                    if (trigger.DocTypeId.HasValue)
                    {
                        retDocTypeName = scopeNames.DocTypeName(
                            trigger.DocTypeId.Value);
                        retCatalogName = scopeNames.CatalogNameForDocType(
                            trigger.DocTypeId.Value);
                    }
                    else if (trigger.CatalogId.HasValue)
                    {
                        retCatalogName = scopeNames.CatalogName(
                            trigger.CatalogId.Value);
                    }

                    // Triggers missing from the counts dictionary are reported as used by zero
                    // rules.
                    int ruleCount = trigger.Id.HasValue
                        && ruleCounts.TryGetValue(trigger.Id.Value, out int count) ? count : 0;

                    bool retCanDelete = true;
                    string retCanDeleteReason = "";

                    // The system-trigger check comes first, so its reason wins even when the
                    // trigger is also used by rules.
                    if (trigger.DisableUIEdit == true)
                    {
                        retCanDelete = false;
                        retCanDeleteReason = "This is a system trigger and cannot be deleted";
                    }
                    else if (ruleCount > 0)
                    {
                        retCanDelete = false;
                        retCanDeleteReason = "Trigger is used by one or more rules";
                    }

                    // Abstract details for the Details column.
                    string retDetailsHtml = "";
                    string retDetailsTooltip = "";
                    // A failure here only blanks this row's details; the trigger is still listed.
                    try
                    {
                        WorkflowTrigger.TriggerType triggerType = trigger.ActiveTriggerType;
                        if (triggerType != null)
                        {
                            Dictionary<string, string> abstractDetails = triggerType.GetAbstractDetails();
                            BuildAbstractDetailsHtml(
                                abstractDetails,
                                triggerType.AbstractMaxLength,
                                out retDetailsHtml,
                                out retDetailsTooltip,
                                d => triggerType.GetAbstractDetailsString(d));
                        }
                        else
                        {
                            // With no active trigger type the column shows an en dash placeholder
                            // instead of an empty cell.
                            retDetailsHtml = "&ndash;";
                        }
                    }
                    catch (Exception)
                    {
                        // Leave details blank if abstract details cannot be
                        // computed.
                    }

                    // Null Description becomes "", and null IsScheduled or DisableUIEdit becomes
                    // false, so the response carries no nulls for those fields.
                    triggerList.Add(new WorkflowTriggerListItemResponse
                    {
                        Id = trigger.Id.Value.ToString(),
                        Name = trigger.Name,
                        Description = trigger.Description ?? "",
                        Type = trigger.Type,
                        SubType = trigger.SubType,
                        IsScheduled = trigger.IsScheduled ?? false,
                        DocTypeId = trigger.DocTypeId.HasValue ? trigger.DocTypeId.Value.ToString() : null,
                        DocTypeName = retDocTypeName,
                        CatalogId = trigger.CatalogId.HasValue ? trigger.CatalogId.Value.ToString() : null,
                        CatalogName = retCatalogName,
                        UsageCount = ruleCount,
                        DisableUIEdit = trigger.DisableUIEdit ?? false,
                        CanDelete = retCanDelete,
                        CanDeleteReason = retCanDeleteReason,
                        DetailsHtml = retDetailsHtml,
                        DetailsTooltip = retDetailsTooltip
                    });
                }

                // There is no paging, so TotalCount always equals the number of triggers returned.
                return Success(new WorkflowTriggerListResponse
                {
                    Triggers = triggerList,
                    TotalCount = triggerList.Count
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any exception outside the per-row details block fails the whole listing with a
                // generic 400.
                return Error("WORKFLOW_TRIGGERS_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_TRIGGERS_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
