/*
 * Serves a filtered, name-ordered list of workflow rules to the admin client. It checks the caller
 * and the license edition, then builds one rule query by adding conditions step by step. Catalog
 * and trigger filters are first turned into ID lists by separate queries, and only those lists are
 * attached to the rule query. After the rules load, helper calls fetch doc type and catalog names,
 * trigger and action counts, and primary trigger details for the whole result set at once. A loop
 * then merges these into one response item per rule, and any exception becomes a logged BadRequest
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Data;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Newtonsoft.Json;
using System.Web.Http.Routing;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React Admin API.
    /// </summary>
    /// <remarks>
    /// Each action checks the specific permission it needs (e.g. GetWorkflowRules requires ViewWorkflowRules).
    /// </remarks>
    public partial class AdminController : ReactApiController
    {
        #region Workflow Rules

        /// <summary>
        /// Lists workflow rules. Filters narrow by scope, doc type, catalog, trigger type/sub-type,
        /// and free-text search. Returns slim per-row data plus per-rule trigger/action counts.
        /// Rules without a doc type are treated as Global.
        /// Type/SubType filters match rules that contain at least one trigger row of the
        /// requested Type/SubType. Text search covers rule name and description.
        /// </summary>
        [HttpGet, Route("workflow/rules")]
        public IHttpActionResult GetWorkflowRules(
            string scope = null,
            string docTypeId = null,
            bool? enabled = null,
            string catalogId = null,
            string type = null,
            string subType = null,
            string textFilter = null,
            bool? hidePreBuilt = null)
        {
            // Any exception from the queries or helpers below is caught at the end and reported as
            // WORKFLOW_RULES_ERROR with BadRequest status.
            try
            {
                // A null user ends the request before any query runs.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators pass without a permission lookup; other users need the Workflow
                // admin permission, checked against their user Id.
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        new[] { AdminPermission.PermissionType.Workflow }))
                    return ForbiddenError("Access denied");

                // Workflow is not available in the Workgroup edition.
                var userLicense = new UserLicense();
                if (userLicense.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Workflow is not available in Workgroup edition");

                // Every filter below adds a condition to this builder; nothing is fetched until
                // query.Query.Load after the sort is set.
                var query = new WorkflowRuleCollection();
                var q = query.Query;

                // A docTypeId that is empty or not a valid Guid is silently ignored, leaving the
                // doc type filter off instead of failing the request.
                Guid? docTypeGuid = null;
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out Guid dtg))
                    docTypeGuid = dtg;

                // catalogId is parsed the same way, so an invalid value simply drops the catalog
                // filter.
                Guid? catalogGuid = null;
                if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out Guid cg))
                    catalogGuid = cg;

                // Only "global" and "doctype" are recognised, in any letter case; any other scope
                // value adds no scope condition.
                if (!string.IsNullOrEmpty(scope))
                {
                    if (scope.Equals("global", StringComparison.OrdinalIgnoreCase))
                        q.Where(q.DocTypeId.IsNull());
                    else if (scope.Equals("doctype", StringComparison.OrdinalIgnoreCase))
                        q.Where(q.DocTypeId.IsNotNull());
                }

                // catalogId filter: resolve matching DocType IDs, then filter rules with IN or no-match
                if (catalogGuid.HasValue && !docTypeGuid.HasValue)
                {
                    // This catalog step runs only when no valid docTypeId was given; with one, the
                    // exact doc type condition below decides alone.
                    var dtQuery = new BusinessObjects.DocTypeCollection();
                    dtQuery.Query.Where(dtQuery.Query.CatalogId == catalogGuid.Value);
                    dtQuery.Query.Load();
                    var docTypeIds = dtQuery.Cast<BusinessObjects.DocType>()
                        .Select(dt => dt.Id.Value.ToString()).ToArray();

                    // An empty IN list is never built; when the catalog has no doc types, the
                    // Guid.Empty comparison keeps the rule list empty instead.
                    if (docTypeIds.Length > 0)
                        q.Where(q.DocTypeId.In(docTypeIds));
                    else
                        q.Where(q.DocTypeId == Guid.Empty); // Guaranteed no match
                }

                if (docTypeGuid.HasValue)
                {
                    q.Where(q.DocTypeId == docTypeGuid.Value);
                    // With a doc type filter, rules flagged HideFromDocTypeScope are left out; a
                    // null flag counts as not hidden.
                    q.Where(q.Or(q.HideFromDocTypeScope.IsNull(), q.HideFromDocTypeScope == false));
                }

                if (enabled.HasValue)
                    q.Where(q.Enabled == enabled.Value);

                if (!string.IsNullOrEmpty(textFilter))
                {
                    // The trimmed text is wrapped in % on both sides, so "inv" matches any name or
                    // description containing it; whitespace-only input trims to "" and becomes
                    // "%%".
                    var searchText = textFilter.Trim();
                    q.Where(q.Or(
                        q.Name.Like("%" + searchText + "%"),
                        q.Description.Like("%" + searchText + "%")));
                }

                // Type/SubType filters: resolve matching trigger IDs, then the rules that use them
                if (!string.IsNullOrEmpty(type) || !string.IsNullOrEmpty(subType))
                {
                    // Type and SubType conditions both go on the same trigger query, so when both
                    // are given a trigger must match both.
                    var trigQuery = new BusinessObjects.WorkflowTriggerCollection();
                    if (!string.IsNullOrEmpty(type))
                        trigQuery.Query.Where(trigQuery.Query.Type == type);
                    if (!string.IsNullOrEmpty(subType))
                        trigQuery.Query.Where(trigQuery.Query.SubType == subType);
                    trigQuery.Query.Load();

                    var triggerIds = trigQuery.Cast<BusinessObjects.WorkflowTrigger>()
                        .Select(tr => tr.Id.Value.ToString()).ToArray();

                    if (triggerIds.Length > 0)
                    {
                        var rtQuery = new BusinessObjects.WorkflowRuleTriggerCollection();
                        rtQuery.Query.Where(rtQuery.Query.WorkflowTriggerId.In(triggerIds));
                        rtQuery.Query.Load();

                        // Distinct collapses rules that hold several matching trigger rows, so
                        // each rule Id appears once in the IN list.
                        var ruleIds = rtQuery.Cast<BusinessObjects.WorkflowRuleTrigger>()
                            .Select(rt => rt.WorkflowRuleId.Value.ToString()).Distinct().ToArray();

                        if (ruleIds.Length > 0)
                            q.Where(q.Id.In(ruleIds));
                        else
                            q.Where(q.Id == Guid.Empty); // Guaranteed no match
                    }
                    else
                    {
                        // No trigger has the requested Type/SubType, so the rule query is forced
                        // empty without loading any rule-trigger links.
                        q.Where(q.Id == Guid.Empty); // Guaranteed no match
                    }
                }

                // PreBuilt toggle: when true, only rules that are editable in the UI are listed.
                if (hidePreBuilt == true)
                {
                    // A null DisableUIEdit counts as editable, so only rules with an explicit true
                    // are hidden.
                    q.Where(q.Or(q.DisableUIEdit.IsNull(), q.DisableUIEdit == false));
                }

                // Name is the only sort key, and no paging is applied, so every matching rule is
                // returned.
                q.OrderBy(q.Name.Ascending);
                query.Query.Load();

                var rules = query.Cast<WorkflowRule>().ToList();

                // Names are looked up once for all doc-typed rules rather than per row; the second
                // argument passes no extra IDs.
                var scopeNames = ResolveWorkflowScopeNames(
                    rules.Where(r => r.DocTypeId.HasValue).Select(r => r.DocTypeId.Value),
                    Enumerable.Empty<Guid>());

                // Counts come back keyed by rule Id; a rule with no trigger or action rows is
                // missing from the dictionary and gets 0 in the loop below.
                var triggerCounts = CountWorkflowRuleTriggers(
                    rules.Where(r => r.Id.HasValue).Select(r => r.Id.Value), byWorkflowRule: true);
                var actionCounts = CountWorkflowRuleActions(
                    rules.Where(r => r.Id.HasValue).Select(r => r.Id.Value), byWorkflowRule: true);

                // Primary trigger per rule.
                var primaryTriggerLookup = ResolvePrimaryTriggerInfo(
                    rules.Where(r => r.PrimaryWorkflowRuleTriggerId.HasValue)
                         .Select(r => r.PrimaryWorkflowRuleTriggerId.Value));

                var resultRules = new List<WorkflowRuleListItemResponse>();
                foreach (var rule in rules)
                {
                    string catName = null;
                    string dtName = null;
                    if (rule.DocTypeId.HasValue)
                    {
                        dtName = scopeNames.DocTypeName(rule.DocTypeId.Value);
                        catName = scopeNames.CatalogNameForDocType(rule.DocTypeId.Value);
                    }

                    // For example, a rule absent from triggerCounts gets TriggerCount 0 instead of
                    // a missing-key exception.
                    var triggerCount = (rule.Id.HasValue && triggerCounts.ContainsKey(rule.Id.Value))
                        ? triggerCounts[rule.Id.Value] : 0;
                    var actionCount = (rule.Id.HasValue && actionCounts.ContainsKey(rule.Id.Value))
                        ? actionCounts[rule.Id.Value] : 0;

                    // A rule with no primary trigger, or one not found in the lookup, keeps a null
                    // trigger name and empty details strings.
                    string triggerName = null;
                    string detailsHtml = "";
                    string detailsTooltip = "";
                    if (rule.PrimaryWorkflowRuleTriggerId.HasValue &&
                        primaryTriggerLookup.TryGetValue(rule.PrimaryWorkflowRuleTriggerId.Value, out var info))
                    {
                        triggerName = info.Name;
                        detailsHtml = info.DetailsHtml;
                        detailsTooltip = info.DetailsTooltip;
                    }

                    // Only an explicit true blocks deletion; a null DisableUIEdit gives CanDelete
                    // true and is reported as DisableUIEdit false, so the same flag drives both
                    // hidePreBuilt and deletability.
                    var canDelete = rule.DisableUIEdit != true;
                    var canDeleteReason = canDelete ? "" : "This is a system rule and cannot be deleted";

                    // A null Description or Enabled becomes "" or false. IsGlobal is true exactly
                    // when DocTypeId is null, the same test the "global" scope filter uses.
                    resultRules.Add(new WorkflowRuleListItemResponse
                    {
                        Id = rule.Id.Value.ToString(),
                        Name = rule.Name,
                        Description = rule.Description ?? "",
                        Enabled = rule.Enabled ?? false,
                        IsGlobal = !rule.DocTypeId.HasValue,
                        DocTypeId = rule.DocTypeId.HasValue ? rule.DocTypeId.ToString() : null,
                        DocTypeName = dtName,
                        CatalogName = catName,
                        TriggerCount = triggerCount,
                        ActionCount = actionCount,
                        PrimaryTriggerName = triggerName,
                        DisableUIEdit = rule.DisableUIEdit ?? false,
                        CanDelete = canDelete,
                        CanDeleteReason = canDeleteReason,
                        DetailsHtml = detailsHtml,
                        DetailsTooltip = detailsTooltip
                    });
                }

                // TotalCount equals the number of items after all filters, since the list is never
                // paged.
                return Success(new WorkflowRuleListResponse
                {
                    Rules = resultRules,
                    TotalCount = resultRules.Count
                });
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log; the client gets the generic message
                // for the error code.
                LogException(ex);
                return Error("WORKFLOW_RULES_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_RULES_ERROR"),
                    System.Net.HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
