/*
 * Two read-only admin GET endpoints report on workflow configuration, and both run the same gate
 * in order: an authenticated user, then administrator rights or the Workflow admin permission,
 * then a licence edition other than Workgroup. The summary endpoint loads every rule, trigger and
 * action and counts them in memory, optionally narrowed to one document type plus the global
 * items. The actions endpoint builds one EntitySpaces query from the optional filters, loads it
 * sorted by name, and resolves scope names and rule usage counts in batches over the loaded rows.
 * It then turns each action into a list DTO with delete eligibility and abstract HTML. Any
 * exception is logged and returned as a BadRequest carrying a generic message for a fixed error
 * code.
 */
using System;
using System.Web.Http;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Admin API controller exposing workflow summary and workflow action
    /// listing to the React two-pane layout.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region /workflow/summary

        /// <summary>
        /// Get a workflow summary for the admin React view.
        /// Returns total, enabled, disabled rule counts plus global/doctype breakdown.
        /// </summary>
        [HttpGet]
        [Route("workflow/summary")]
        public IHttpActionResult GetWorkflowSummary(string docTypeId = null)
        {
            // Everything, including the authorization checks, sits inside the try, so any
            // exception becomes the WORKFLOW_SUMMARY_ERROR response.
            try
            {
                // The null check must come first because the permission check below reads
                // currentUser.Id.Value.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup; other users need the Workflow admin
                // permission.
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // The edition check runs only after permission passes, so both failures return 403
                // and differ only in message.
                var uiLicense = new UserLicense();
                if (uiLicense.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Workflow is not available in Workgroup edition");

                // A docTypeId that is empty or not a valid GUID is ignored without error, so "abc"
                // yields the unfiltered, whole-system summary.
                Guid? filterDocTypeId = null;
                Guid parsedDocTypeId;
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out parsedDocTypeId))
                    filterDocTypeId = parsedDocTypeId;

                // All three tables are loaded completely and filtered in memory, so cost grows
                // with total row counts regardless of the filter.
                var rulesCollection    = new WorkflowRuleCollection();
                var triggersCollection = new WorkflowTriggerCollection();
                var actionsCollection  = new WorkflowActionCollection();
                rulesCollection.LoadAll();
                triggersCollection.LoadAll();
                actionsCollection.LoadAll();

                // With a filter, items whose DocTypeId is null are kept alongside the chosen
                // type's own items, so global rules count toward every document type's summary.
                var allRules = filterDocTypeId.HasValue
                    ? rulesCollection.Cast<WorkflowRule>().Where(r => r.DocTypeId == filterDocTypeId.Value || r.DocTypeId == null).ToList()
                    : rulesCollection.Cast<WorkflowRule>().ToList();

                var allTriggers = filterDocTypeId.HasValue
                    ? triggersCollection.Cast<WorkflowTrigger>().Where(t => t.DocTypeId == filterDocTypeId.Value || t.DocTypeId == null).ToList()
                    : triggersCollection.Cast<WorkflowTrigger>().ToList();

                var allActions = filterDocTypeId.HasValue
                    ? actionsCollection.Cast<WorkflowAction>().Where(a => a.DocTypeId == filterDocTypeId.Value || a.DocTypeId == null).ToList()
                    : actionsCollection.Cast<WorkflowAction>().ToList();

                // Example: 10 rules where 7 have Enabled true, 2 false and 1 null give enabled 7
                // and disabled 3, because null counts as disabled. Global plus doc-type counts
                // always equal the total.
                int totalRules    = allRules.Count;
                int enabledRules  = allRules.Count(r => r.Enabled == true);
                int disabledRules = totalRules - enabledRules;
                int globalRules   = allRules.Count(r => r.DocTypeId == null);
                int docTypeRules  = allRules.Count(r => r.DocTypeId != null);

                return Success(new WorkflowSummaryResponse
                {
                    TotalRules   = totalRules,
                    EnabledRules = enabledRules,
                    DisabledRules = disabledRules,
                    GlobalRules  = globalRules,
                    DocTypeRules = docTypeRules,
                    TotalTriggers = allTriggers.Count,
                    TotalActions  = allActions.Count
                });
            }
            catch (Exception ex)
            {
                // The exception detail is only logged; the client receives the generic message
                // mapped to the code.
                LogException(ex);
                return Error("WORKFLOW_SUMMARY_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("WORKFLOW_SUMMARY_ERROR"), HttpStatusCode.BadRequest, null);
            }
        }

        #endregion

        #region /workflow/actions

        /// <summary>
        /// Get the list of workflow actions as React DTOs.
        /// Optional query: scope (global|doctype|catalog), docTypeId, type,
        /// catalogId, textFilter, hidePreBuilt.
        /// </summary>
        [HttpGet]
        [Route("workflow/actions")]
        public IHttpActionResult GetWorkflowActions(
            string scope = null,
            string docTypeId = null,
            string type = null,
            string catalogId = null,
            string textFilter = null,
            bool? hidePreBuilt = null)
        {
            // As in the summary endpoint, the try wraps the gate checks as well as the query.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                {
                    return ForbiddenError("Access denied");
                }

                var uiLicense = new UserLicense();
                if (uiLicense.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Workflow is not available in Workgroup edition");

                // The query is only configured from here on; nothing is read until Load further
                // down, so each Where added in between narrows that single load.
                var actionsCollection = new WorkflowActionCollection();
                var query = actionsCollection.Query;

                // Invalid GUIDs for docTypeId or catalogId are dropped silently and act as if the
                // parameter were absent.
                Guid? filterDocTypeId = null;
                Guid filterDocId;
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out filterDocId))
                    filterDocTypeId = filterDocId;

                Guid? filterCatalogId = null;
                Guid filterCatalogGuid;
                if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out filterCatalogGuid))
                    filterCatalogId = filterCatalogGuid;

                // An unrecognised scope value adds no condition. "catalog" means bound to a
                // catalog but not to a document type.
                if (!string.IsNullOrEmpty(scope))
                {
                    if (scope.Equals("global", StringComparison.OrdinalIgnoreCase))
                        query.Where(query.Global == true);
                    else if (scope.Equals("doctype", StringComparison.OrdinalIgnoreCase))
                        query.Where(query.DocTypeId.IsNotNull());
                    else if (scope.Equals("catalog", StringComparison.OrdinalIgnoreCase))
                        query.Where(query.CatalogId.IsNotNull())
                             .Where(query.DocTypeId.IsNull());
                }

                // The catalog filter applies only when no document type filter is present; a valid
                // docTypeId takes precedence and catalogId is then ignored.
                if (filterCatalogId.HasValue && !filterDocTypeId.HasValue)
                {
                    // The catalog's document types are fetched first so that actions scoped to any
                    // of them also count as belonging to the catalog.
                    var catalogDocTypes = new DocTypeCollection();
                    catalogDocTypes.Query.Where(catalogDocTypes.Query.CatalogId == filterCatalogId.Value);
                    catalogDocTypes.Query.Load();
                    var catalogDocTypeIds = catalogDocTypes.Cast<DocType>().Select(dt => dt.Id.Value.ToString()).ToArray();
                    // With no document types in the catalog, the In clause is skipped and only
                    // actions attached directly to the catalog match.
                    if (catalogDocTypeIds.Length > 0)
                    {
                        query.Where(new object[]
                        {
                            query.Or(
                                query.CatalogId == filterCatalogId.Value,
                                query.DocTypeId.In(catalogDocTypeIds)
                            )
                        });
                    }
                    else
                    {
                        query.Where(query.CatalogId == filterCatalogId.Value);
                    }
                }

                // A document type view shows that type's own actions plus every global and
                // global-for-catalog-doc-types action.
                if (filterDocTypeId.HasValue)
                {
                    query.Where(query.Or(
                        query.DocTypeId == filterDocTypeId.Value,
                        query.Global == true,
                        query.GlobalForCatalogDocTypes == true
                    ));
                    // A null HideFromDocTypeScope counts as not hidden, so only rows explicitly
                    // set to true are excluded.
                    query.Where(query.Or(
                        query.HideFromDocTypeScope.IsNull(),
                        query.HideFromDocTypeScope == false
                    ));
                }

                // Type is matched exactly, not by pattern.
                if (!string.IsNullOrEmpty(type))
                    query.Where(query.Type == type);

                if (!string.IsNullOrEmpty(textFilter))
                {
                    // The trimmed text is wrapped in % on both sides, giving a contains match
                    // against either the name or the description.
                    var tf = textFilter.Trim();
                    query.Where(query.Or(
                        query.Name.Like("%" + tf + "%"),
                        query.Description.Like("%" + tf + "%")
                    ));
                }

                // Only an explicit true hides actions whose DisableUIEdit is true; null and false
                // leave them in.
                if (hidePreBuilt == true)
                {
                    query.Where(query.Or(
                        query.DisableUIEdit.IsNull(),
                        query.DisableUIEdit == false
                    ));
                }

                // Sorting happens in the database, and the response keeps this name order.
                query.OrderBy(query.Name.Ascending);
                actionsCollection.Query.Load();

                var typedActions = actionsCollection.Cast<WorkflowAction>().ToList();

                // Only actions without a document type contribute catalog IDs, because a doc-type
                // action gets its catalog name through its document type.
                var docTypeIdsForScopeLookup = typedActions
                    .Where(a => a.DocTypeId != null)
                    .Select(a => a.DocTypeId.Value);
                var catalogIdsForScopeLookup = typedActions
                    .Where(a => a.DocTypeId == null && a.CatalogId != null)
                    .Select(a => a.CatalogId.Value);

                // One lookup resolves names for all loaded actions rather than one query per row.
                var scopeNames = ResolveWorkflowScopeNames(docTypeIdsForScopeLookup, catalogIdsForScopeLookup);

                var actionIdsForUsageLookup = typedActions
                    .Where(a => a.Id != null)
                    .Select(a => a.Id.Value);
                // Usage counts come back keyed by action ID, again in a single batch.
                var usageByActionId = CountWorkflowRuleActions(actionIdsForUsageLookup, false);

                var actionItems = new List<WorkflowActionListItemResponse>();

                foreach (var action in typedActions)
                {
                    // Both names stay null for actions with neither a document type nor a catalog.
                    string catalogName = null;
                    string docTypeName = null;
                    if (action.DocTypeId != null)
                    {
                        docTypeName = scopeNames.DocTypeName(action.DocTypeId.Value);
                        catalogName = scopeNames.CatalogNameForDocType(action.DocTypeId.Value);
                    }
                    else if (action.CatalogId != null)
                    {
                        catalogName = scopeNames.CatalogName(action.CatalogId.Value);
                    }

                    // An action missing from the usage map counts as used by zero rules.
                    int usageCount = (action.Id != null && usageByActionId.TryGetValue(action.Id.Value, out var count)) ? count : 0;

                    // The first matching condition sets the reason. For example, a global action
                    // created by type X is blocked when listed with docTypeId Y, but is deletable
                    // when listed without any docTypeId if it is unused and not flagged
                    // DisableUIEdit.
                    bool canDelete = true;
                    string canDeleteReason = "";
                    if (action.DisableUIEdit == true)
                    {
                        canDelete = false;
                        canDeleteReason = "This is a system action and cannot be deleted";
                    }
                    else if (usageCount > 0)
                    {
                        canDelete = false;
                        canDeleteReason = "Action is used by one or more rules";
                    }
                    else if ((action.Global == true || action.GlobalForCatalogDocTypes == true)
                          && action.CreatingDocTypeId == null)
                    {
                        canDelete = false;
                        canDeleteReason = "This is a system action and cannot be deleted";
                    }
                    else if ((action.Global == true || action.GlobalForCatalogDocTypes == true)
                          && action.CreatingDocTypeId != null
                          && filterDocTypeId.HasValue
                          && action.CreatingDocTypeId.Value != filterDocTypeId.Value)
                    {
                        canDelete = false;
                        canDeleteReason = "This action can only be deleted from the document type that created it";
                    }

                    // These empty defaults remain whenever no abstract is produced.
                    string abstractHtml = "";
                    string abstractTooltip = "";
                    // Failures while building the abstract are swallowed so one faulty action type
                    // does not fail the whole list.
                    try
                    {
                        var actionClass = action.ActiveActionType;
                        if (actionClass != null)
                        {
                            var details = actionClass.GetAbstractDetails();
                            // In a document type view, global actions get an extra details entry
                            // with an empty value under the localized global-action label. Add
                            // throws if that key already exists, and the catch above absorbs it.
                            if (filterDocTypeId.HasValue
                                && (action.Global == true || action.GlobalForCatalogDocTypes == true))
                            {
                                if (details == null) details = new System.Collections.Generic.Dictionary<string, string>();
                                details.Add(Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowAction_GlobalAction, "");
                            }
                            // The delegate lets the helper format details with the action type's
                            // own string builder, truncated by AbstractMaxLength.
                            BuildAbstractDetailsHtml(
                                details,
                                actionClass.AbstractMaxLength,
                                out abstractHtml,
                                out abstractTooltip,
                                d => actionClass.GetAbstractDetailsString(d));
                        }
                        else
                        {
                            // An action with no active type shows an en dash instead of details.
                            abstractHtml = "&ndash;";
                        }
                    }
                    catch (Exception) { }

                    // ItemOrder is always 0 here, and boolean flags that are null in the entity
                    // map to false.
                    actionItems.Add(new WorkflowActionListItemResponse
                    {
                        Id                      = action.Id.Value.ToString(),
                        Name                    = action.Name,
                        Description             = action.Description ?? "",
                        Type                    = action.Type,
                        IsGlobal                = action.Global == true,
                        GlobalForCatalogDocTypes= action.GlobalForCatalogDocTypes == true,
                        DocTypeId               = action.DocTypeId != null ? action.DocTypeId.Value.ToString() : null,
                        DocTypeName             = docTypeName,
                        CatalogId               = action.CatalogId != null ? action.CatalogId.Value.ToString() : null,
                        CatalogName             = catalogName,
                        UsageCount              = usageCount,
                        DisableUIEdit           = action.DisableUIEdit == true,
                        ItemOrder               = 0,
                        CanDelete               = canDelete,
                        CanDeleteReason         = canDeleteReason,
                        DetailsHtml             = abstractHtml,
                        DetailsTooltip          = abstractTooltip
                    });
                }

                // TotalCount is the count after filtering; there is no paging, so it always equals
                // the number of returned actions.
                return Success(new WorkflowActionListResponse
                {
                    Actions    = actionItems,
                    TotalCount = actionItems.Count
                });
            }
            catch (Exception ex)
            {
                // As above, only the log keeps the exception detail.
                LogException(ex);
                return Error("WORKFLOW_ACTIONS_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("WORKFLOW_ACTIONS_ERROR"), HttpStatusCode.BadRequest, null);
            }
        }

        #endregion
    }
}
