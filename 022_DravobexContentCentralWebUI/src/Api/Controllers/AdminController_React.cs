/*
 * Serves admin API endpoints that edit, delete and list the types of workflow actions, plus a
 * helper that looks up doc type and catalog names in batches. Each endpoint first requires a
 * current user who is an administrator or holds the Workflow admin permission. Each endpoint also
 * turns any exception into a logged BadRequest with a generic message. An update loads the action,
 * applies only the fields the request supplies, then re-applies settings while keeping reference
 * ids from being cleared, and saves once at the end. Name lookup loads doc types before catalogs,
 * because the doc types add catalog ids to the catalog query.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Partial update: a request field that is null or absent leaves the stored value as it is,
        /// so a client can send only the fields it changes.
        /// </summary>
        [HttpPut]
        [Route("workflow/actions/{id}")]
        public IHttpActionResult UpdateWorkflowAction(string id, [FromBody] UpdateWorkflowActionRequest request)
        {
            // Puts back a reference id that had a value before the settings were applied but is
            // null afterwards. For example, if CatalogId was X and ApplyActionSettings set it to
            // null, it becomes X again. If it was already null, or now holds a different non-null
            // id, the current value stays.
            void RestoreIfNulled(string columnName, Guid? original, Action<Guid?> setter, Func<Guid?> getter)
            {
                if (original.HasValue && getter() == null)
                    setter(original);
            }

            try
            {
                var user = GetCurrentUser();
                // With no resolved user the request ends with 401 before any permission or data
                // access.
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                var admin = user.IsAdministrator();
                // Administrators skip the permission lookup. Everyone else needs the Workflow
                // admin permission, and the lookup reads user.Id.Value.
                if (!admin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // The id is parsed before anything is loaded, so a malformed id gives 400 rather
                // than 404.
                if (!Guid.TryParse(id, out var actionId))
                    return Error("INVALID_ACTION_ID", "Invalid action ID", HttpStatusCode.BadRequest);

                var action = new WorkflowAction();
                if (!action.LoadByPrimaryKey(actionId))
                    return NotFoundError("Workflow action not found");

                // Only an explicit true blocks editing; a null or false DisableUIEdit leaves the
                // action editable.
                if (action.DisableUIEdit == true)
                    return Error("ACTION_READONLY", "This action cannot be edited", HttpStatusCode.BadRequest);

                // A blank or whitespace-only name is ignored, so this endpoint cannot clear a
                // name; any other name is trimmed.
                if (!string.IsNullOrWhiteSpace(request.Name))
                    action.Name = request.Name.Trim();
                // Unlike Name, an empty Description is applied and clears the text; only null
                // leaves it unchanged.
                if (request.Description != null)
                    action.Description = request.Description.Trim();
                // The three nullable flags are written only when the request sends them, so false
                // can be set explicitly while omission keeps the stored value.
                if (request.Global.HasValue)
                    action.Global = request.Global.Value;
                if (request.GlobalForCatalogDocTypes.HasValue)
                    action.GlobalForCatalogDocTypes = request.GlobalForCatalogDocTypes.Value;
                if (request.HideFromDocTypeScope.HasValue)
                    action.HideFromDocTypeScope = request.HideFromDocTypeScope.Value;

                // Settings are re-applied only when they are sent and differ from the action, so
                // resubmitting identical settings does not touch the reference ids.
                if (request.Settings != null && !ActionSettingsUnchanged(action, request.Settings))
                {
                    // Snapshot of every reference id, taken before ApplyActionSettings runs, so
                    // the restore calls below can compare each id with its value before the
                    // change.
                    var originalValues = new Dictionary<string, Guid?>
                    {
                        ["CatalogId"] = action.CatalogId,
                        ["DocTypeId"] = action.DocTypeId,
                        ["MessageTemplateId"] = action.MessageTemplateId,
                        ["ApprovalProcessId"] = action.ApprovalProcessId,
                        ["UserId"] = action.UserId,
                        ["NewCatalogId"] = action.NewCatalogId,
                        ["NewDocTypeId"] = action.NewDocTypeId,
                        ["DocTypeFieldId"] = action.DocTypeFieldId,
                        ["DocTypeFieldId2"] = action.DocTypeFieldId2,
                        ["DocTypeFieldId3"] = action.DocTypeFieldId3,
                        ["DocTypeFieldExternalLookupId"] = action.DocTypeFieldExternalLookupId,
                        ["ApprovalProcessMemberId"] = action.ApprovalProcessMemberId,
                        ["DocumentFolderId"] = action.DocumentFolderId,
                        ["ApprovalProcessGroupId"] = action.ApprovalProcessGroupId,
                        ["ExternalApplicationId"] = action.ExternalApplicationId,
                        ["ExportDataTemplateId"] = action.ExportDataTemplateId,
                        ["PacketTemplateId"] = action.PacketTemplateId,
                        ["ReportTemplateId"] = action.ReportTemplateId,
                        ["IntegrationApplicationId"] = action.IntegrationApplicationId,
                    };

                    ApplyActionSettings(action, request.Settings);

                    // Each line guards one reference. A new settings value may replace an id with
                    // another id but cannot clear an id that was set. A reference that was null
                    // may still be filled.
                    RestoreIfNulled("CatalogId",                  originalValues["CatalogId"],                  v => action.CatalogId = v,                   () => action.CatalogId);
                    RestoreIfNulled("DocTypeId",                  originalValues["DocTypeId"],                  v => action.DocTypeId = v,                   () => action.DocTypeId);
                    RestoreIfNulled("MessageTemplateId",          originalValues["MessageTemplateId"],          v => action.MessageTemplateId = v,           () => action.MessageTemplateId);
                    RestoreIfNulled("ApprovalProcessId",          originalValues["ApprovalProcessId"],          v => action.ApprovalProcessId = v,           () => action.ApprovalProcessId);
                    RestoreIfNulled("UserId",                     originalValues["UserId"],                     v => action.UserId = v,                      () => action.UserId);
                    RestoreIfNulled("NewCatalogId",               originalValues["NewCatalogId"],               v => action.NewCatalogId = v,                () => action.NewCatalogId);
                    RestoreIfNulled("NewDocTypeId",               originalValues["NewDocTypeId"],               v => action.NewDocTypeId = v,                () => action.NewDocTypeId);
                    RestoreIfNulled("DocTypeFieldId",             originalValues["DocTypeFieldId"],             v => action.DocTypeFieldId = v,              () => action.DocTypeFieldId);
                    RestoreIfNulled("DocTypeFieldId2",            originalValues["DocTypeFieldId2"],            v => action.DocTypeFieldId2 = v,             () => action.DocTypeFieldId2);
                    RestoreIfNulled("DocTypeFieldId3",            originalValues["DocTypeFieldId3"],            v => action.DocTypeFieldId3 = v,             () => action.DocTypeFieldId3);
                    RestoreIfNulled("DocTypeFieldExternalLookupId", originalValues["DocTypeFieldExternalLookupId"], v => action.DocTypeFieldExternalLookupId = v, () => action.DocTypeFieldExternalLookupId);
                    RestoreIfNulled("ApprovalProcessMemberId",    originalValues["ApprovalProcessMemberId"],    v => action.ApprovalProcessMemberId = v,     () => action.ApprovalProcessMemberId);
                    RestoreIfNulled("DocumentFolderId",           originalValues["DocumentFolderId"],           v => action.DocumentFolderId = v,            () => action.DocumentFolderId);
                    RestoreIfNulled("ApprovalProcessGroupId",     originalValues["ApprovalProcessGroupId"],     v => action.ApprovalProcessGroupId = v,      () => action.ApprovalProcessGroupId);
                    RestoreIfNulled("ExternalApplicationId",      originalValues["ExternalApplicationId"],      v => action.ExternalApplicationId = v,       () => action.ExternalApplicationId);
                    RestoreIfNulled("ExportDataTemplateId",       originalValues["ExportDataTemplateId"],       v => action.ExportDataTemplateId = v,        () => action.ExportDataTemplateId);
                    RestoreIfNulled("PacketTemplateId",           originalValues["PacketTemplateId"],           v => action.PacketTemplateId = v,            () => action.PacketTemplateId);
                    RestoreIfNulled("ReportTemplateId",           originalValues["ReportTemplateId"],           v => action.ReportTemplateId = v,            () => action.ReportTemplateId);
                    RestoreIfNulled("IntegrationApplicationId",   originalValues["IntegrationApplicationId"],   v => action.IntegrationApplicationId = v,    () => action.IntegrationApplicationId);
                }

                // Runs on every update, after the flags and settings from the request have been
                // applied, so it works on the action's final values.
                ApplyGlobalStateByMessageType(action);
                // User group selections are applied whenever settings are present, even when
                // ActionSettingsUnchanged skipped the block above.
                if (request.Settings != null)
                    ApplyActionUserGroupSelections(action, request.Settings);

                // One Save persists the field, settings and group changes together; nothing above
                // writes to storage.
                action.Save();
                return Success(new { message = "Workflow action updated successfully" });
            }
            catch (Exception ex)
            {
                // The exception details are logged but not returned; the client gets a fixed code
                // and a generic message with status 400.
                LogException(ex);
                return Error("UPDATE_WORKFLOW_ACTION_ERROR", ErrorCodes.GenericMessageFor("UPDATE_WORKFLOW_ACTION_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Deletes an action after the same user and permission checks as the update.
        /// </summary>
        [HttpDelete]
        [Route("workflow/actions/{id}")]
        public IHttpActionResult DeleteWorkflowAction(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                var admin = user.IsAdministrator();
                if (!admin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out var actionId))
                    return Error("INVALID_ACTION_ID", "Invalid action ID", HttpStatusCode.BadRequest);

                var action = new WorkflowAction();
                if (!action.LoadByPrimaryKey(actionId))
                    return NotFoundError("Workflow action not found");

                // The same explicit-true read-only check as the update, so protected actions
                // cannot be deleted.
                if (action.DisableUIEdit == true)
                    return Error("ACTION_READONLY", "This action cannot be deleted", HttpStatusCode.BadRequest);

                // Deletion is refused while any workflow rule still points to this action, so
                // rules never keep a reference to a removed action.
                if (action.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0)
                    return Error("ACTION_IN_USE", "This action is used by workflow rules and cannot be deleted", HttpStatusCode.BadRequest);

                // MarkAsDeleted only flags the entity; the following Save performs the delete.
                action.MarkAsDeleted();
                action.Save();

                return Success(new { message = "Workflow action deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DELETE_WORKFLOW_ACTION_ERROR", ErrorCodes.GenericMessageFor("DELETE_WORKFLOW_ACTION_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        [HttpGet]
        [Route("workflow/action-types")]
        public IHttpActionResult GetWorkflowActionTypes()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                var admin = user.IsAdministrator();
                if (!admin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                // A fresh, unsaved WorkflowAction is used only as the source of the type
                // catalogue. AddActionTypes(false) fills TypesForUserAdditions.
                var instance = new WorkflowAction();
                instance.AddActionTypes(false);
                // Nulls are normalised for the client. A type with no ActionDescription shows its
                // Type as DisplayName and an empty Description, and null flags become false.
                var result = instance.TypesForUserAdditions.Select(t => new WorkflowActionTypeResponse
                {
                    Type = t.Type,
                    DisplayName = t.ActionDescription ?? t.Type,
                    Description = t.ActionDescription ?? "",
                    IsGlobal = t.Global ?? false,
                    GlobalForCatalogDocTypes = t.GlobalForCatalogDocTypes ?? false,
                    HideFromDocTypeScope = t.HideFromDocTypeScope ?? false,
                    ObjectType = t.ObjectType.ToString(),
                    ScopeType = t.ScopeType.ToString(),
                    AllowPacket = t.AllowPacket
                }).ToList();

                return Success(new { data = result });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_ACTION_TYPES_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_ACTION_TYPES_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Calls loadBatch with slices of at most 1000 ids. For example, 2500 ids give batches of
        /// 1000, 1000 and 500, and an empty array gives no calls.
        /// </summary>
        private static void ForEachWorkflowIdBatch(string[] ids, Action<string[]> loadBatch)
        {
            for (int index = 0; index < ids.Length; index += 1000)
                loadBatch(ids.Skip(index).Take(1000).ToArray());
        }

        /// <summary>
        /// Builds lookup maps of doc type names, doc type to catalog, and catalog names for the
        /// given ids.
        /// </summary>
        private WorkflowScopeNames ResolveWorkflowScopeNames(
            IEnumerable<Guid> docTypeIds,
            IEnumerable<Guid> directCatalogIds)
        {
            var result = new WorkflowScopeNames();
            // Null inputs count as empty and duplicate doc type ids are removed before querying.
            var distinctDocTypeIds = (docTypeIds ?? Enumerable.Empty<Guid>()).Distinct().ToList();
            // A set, so a catalog supplied directly and also reached through a doc type is queried
            // once.
            var allCatalogIds = new HashSet<Guid>(directCatalogIds ?? Enumerable.Empty<Guid>());

            if (distinctDocTypeIds.Count > 0)
            {
                var stringIds = distinctDocTypeIds.Select(id => id.ToString()).ToArray();
                ForEachWorkflowIdBatch(stringIds, batch =>
                {
                    var col = new DocTypeCollection();
                    // Only Id, Name and CatalogId are selected, because nothing else is read from
                    // these rows.
                    col.Query.Select(col.Query.Id, col.Query.Name, col.Query.CatalogId);
                    col.Query.Where(col.Query.Id.In(batch));
                    col.Query.Load();
                    foreach (var dt in col)
                    {
                        // Rows without an Id are skipped. A doc type without a catalog still gets
                        // its name but no catalog mapping and adds no catalog id.
                        if (dt.Id.HasValue)
                        {
                            result.DocTypeNameById[dt.Id.Value] = dt.Name;
                            if (dt.CatalogId.HasValue)
                            {
                                result.CatalogIdByDocType[dt.Id.Value] = dt.CatalogId.Value;
                                allCatalogIds.Add(dt.CatalogId.Value);
                            }
                        }
                    }
                });
            }

            // Runs after the doc type pass, so it also covers the catalogs found through doc
            // types, not only the ones passed directly.
            if (allCatalogIds.Count > 0)
            {
                var stringCatalogIds = allCatalogIds.Select(id => id.ToString()).ToArray();
                ForEachWorkflowIdBatch(stringCatalogIds, batch =>
                {
                    var col = new CatalogCollection();
                    col.Query.Select(col.Query.Id, col.Query.Name);
                    col.Query.Where(col.Query.Id.In(batch));
                    col.Query.Load();
                    foreach (var cat in col)
                    {
                        if (cat.Id.HasValue)
                            result.CatalogNameById[cat.Id.Value] = cat.Name;
                    }
                });
            }

            // Ids with no matching row are simply absent from the maps, so callers must check for
            // missing keys.
            return result;
        }
    }
}
