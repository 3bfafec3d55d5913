/*
 * Serves three admin API endpoints for workflow actions: reading one action's details, composing a
 * default description text, and creating a new action. Each endpoint resolves the current user,
 * returns 401 when there is none, and then lets through administrators or users holding the
 * Workflow admin permission, returning 403 otherwise. The detail endpoint loads the action by
 * Guid, resolves catalog and doc type names, counts rule usages to decide whether it may be
 * deleted, and flattens everything into a WorkflowActionDetailResponse. The create endpoint maps
 * request fields onto a new entity, folds id fields into the settings dictionary, applies
 * settings, and saves twice. Exceptions are logged and returned as 400 with a generic message
 * looked up by error code.
 */
using System;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using EntitySpaces.Core;
using O2S.Components.PDF4NET.PDFFile;
using Sustainsys.Saml2;
using Response = System.Web.HttpResponse;
using EntitySpaces.Interfaces;
using System.Collections.Generic;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        // ==================== Workflow Action Detail GET Endpoint ====================

        [HttpGet]
        [Route("workflow/actions/{id}")]
        public IHttpActionResult GetWorkflowAction(string id)
        {
            // The try covers authorization, parsing and every database load, so any exception
            // becomes a logged 400 instead of escaping the controller.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Administrators skip the permission lookup; non-administrators need the Workflow
                // admin permission, checked against their user id.
                bool isAdmin = currentUser.IsAdministrator();
                if (!isAdmin)
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid actionId;
                // A malformed id is rejected with 400 before any database access.
                if (!Guid.TryParse(id, out actionId))
                {
                    return Error("INVALID_ACTION_ID", "Invalid action ID", System.Net.HttpStatusCode.BadRequest);
                }

                var action = new WorkflowAction();
                // LoadByPrimaryKey returns false for an unknown Guid, which maps to 404 rather
                // than to an empty response.
                if (!action.LoadByPrimaryKey(actionId))
                {
                    return NotFoundError("Workflow action not found");
                }

                // Get catalog and doc type names
                string catalogName = null;
                string docTypeName = null;

                // The doc type takes precedence: when DocTypeId is set, the catalog name comes
                // from the doc type's parent catalog, and action.CatalogId is consulted only when
                // there is no doc type.
                Guid? checkDocTypeId = action.DocTypeId;

                if (checkDocTypeId.HasValue)
                {
                    var docType = action.UpToDocTypeByDocTypeId;
                    if (docType != null)
                    {
                        docTypeName = docType.Name;
                        var catalog = docType.UpToCatalogByCatalogId;
                        // If the doc type has no catalog, catalogName stays null while docTypeName
                        // is still filled.
                        catalogName = catalog?.Name;
                    }
                }
                else
                {
                    Guid? checkCatalogId = action.CatalogId;
                    if (checkCatalogId.HasValue)
                    {
                        var catalog = action.UpToCatalogByCatalogId;
                        catalogName = catalog?.Name;
                    }
                }

                // Check if action is in use (used in any rules)
                int usageCount = action.WorkflowRuleActionCollectionByWorkflowActionId.Count;

                // Determine if can be deleted
                bool canDelete = true;
                // The reason stays an empty string when the action is deletable.
                string canDeleteReason = "";

                // The checks run in order and the first match wins, so an action with
                // DisableUIEdit set that is also used by 3 rules reports the system-action reason,
                // not the usage reason.
                if (action.DisableUIEdit == true)
                {
                    // System actions cannot be deleted
                    canDelete = false;
                    canDeleteReason = "This is a system action and cannot be deleted";
                }
                else if (usageCount > 0)
                {
                    // usageCount is the number of rule-action links that reference this action;
                    // any link blocks deletion.
                    canDelete = false;
                    canDeleteReason = "Action is used by one or more rules";
                }
                else if ((action.Global == true || action.GlobalForCatalogDocTypes == true) &&
                         !action.CreatingDocTypeId.HasValue)
                {
                    // Global actions without a CreatingDocTypeId are treated as system actions; a
                    // global action created from a doc type, and not used by any rule, stays
                    // deletable.
                    canDelete = false;
                    canDeleteReason = "This is a system action and cannot be deleted";
                }

                // The folder path is resolved for every action type and returned as
                // DocumentFolderPath, even when no browse id is built from it.
                var documentFolderPath = GetDocumentFolderPath(action.DocumentFolderId);
                // The target NewCatalogId is preferred, falling back to the action's own
                // CatalogId.
                Guid? browseCatalogId = action.NewCatalogId ?? action.CatalogId;
                string documentFolderBrowseId = null;
                // A browse id is produced only for ContentCopy and ContentMove actions, and only
                // when both a catalog and a non-empty folder path are available; otherwise it
                // stays null.
                if (action.Type == "ContentCopy" || action.Type == "ContentMove")
                {
                    if (browseCatalogId.HasValue && !string.IsNullOrEmpty(documentFolderPath))
                    {
                        documentFolderBrowseId = DocumentMapper.CreateFolderIdFromPath(
                            browseCatalogId.Value, documentFolderPath);
                    }
                }

                // Every nullable Guid is sent as a string or null, and the nullable flags are
                // compared with == true, so a null flag is reported as false; a null Description
                // is sent as an empty string.
                var detailResponse = new WorkflowActionDetailResponse
                {
                    Id = action.Id.Value.ToString(),
                    Name = action.Name,
                    Description = action.Description ?? "",
                    Type = action.Type,
                    IsGlobal = action.Global == true,
                    GlobalForCatalogDocTypes = action.GlobalForCatalogDocTypes == true,
                    HideFromDocTypeScope = action.HideFromDocTypeScope == true,
                    DocTypeId = action.DocTypeId.HasValue ? action.DocTypeId.Value.ToString() : null,
                    DocTypeName = docTypeName,
                    CatalogId = action.CatalogId.HasValue ? action.CatalogId.Value.ToString() : null,
                    CatalogName = catalogName,
                    CreatingDocTypeId = action.CreatingDocTypeId.HasValue
                        ? action.CreatingDocTypeId.Value.ToString()
                        : null,
                    MessageTemplateId = action.MessageTemplateId.HasValue
                        ? action.MessageTemplateId.Value.ToString()
                        : null,
                    ApprovalProcessId = action.ApprovalProcessId.HasValue
                        ? action.ApprovalProcessId.Value.ToString()
                        : null,
                    ApprovalProcessMemberId = action.ApprovalProcessMemberId.HasValue
                        ? action.ApprovalProcessMemberId.Value.ToString()
                        : null,
                    UserId = action.UserId.HasValue ? action.UserId.Value.ToString() : null,
                    NewCatalogId = action.NewCatalogId.HasValue ? action.NewCatalogId.Value.ToString() : null,
                    NewDocTypeId = action.NewDocTypeId.HasValue ? action.NewDocTypeId.Value.ToString() : null,
                    DocTypeFieldId = action.DocTypeFieldId.HasValue ? action.DocTypeFieldId.Value.ToString() : null,
                    DocTypeFieldId2 = action.DocTypeFieldId2.HasValue ? action.DocTypeFieldId2.Value.ToString() : null,
                    DocTypeFieldId3 = action.DocTypeFieldId3.HasValue ? action.DocTypeFieldId3.Value.ToString() : null,
                    DocTypeFieldExternalLookupId = action.DocTypeFieldExternalLookupId.HasValue
                        ? action.DocTypeFieldExternalLookupId.Value.ToString()
                        : null,
                    DocumentFolderId = action.DocumentFolderId.HasValue
                        ? action.DocumentFolderId.Value.ToString()
                        : null,
                    DocumentFolderPath = documentFolderPath,
                    DocumentFolderBrowseId = documentFolderBrowseId,
                    ApprovalProcessGroupId = action.ApprovalProcessGroupId.HasValue
                        ? action.ApprovalProcessGroupId.Value.ToString()
                        : null,
                    ExternalApplicationId = action.ExternalApplicationId.HasValue
                        ? action.ExternalApplicationId.Value.ToString()
                        : null,
                    ExportDataTemplateId = action.ExportDataTemplateId.HasValue
                        ? action.ExportDataTemplateId.Value.ToString()
                        : null,
                    PacketTemplateId = action.PacketTemplateId.HasValue
                        ? action.PacketTemplateId.Value.ToString()
                        : null,
                    ReportTemplateId = action.ReportTemplateId.HasValue
                        ? action.ReportTemplateId.Value.ToString()
                        : null,
                    UsageCount = usageCount,
                    DisableUIEdit = action.DisableUIEdit == true,
                    CanDelete = canDelete,
                    CanDeleteReason = canDeleteReason,
                    Settings = BuildActionSettings(action)
                };

                // The full detail object is wrapped in the controller's standard success envelope.
                return Success(detailResponse);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Only the error code and its generic message reach the client; the exception
                // itself is only logged.
                return Error("WORKFLOW_ACTION_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_ACTION_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        // ==================== Default Action Description Endpoint ====================

        [HttpGet]
        [Route("workflow/actions/default-description")]
        public IHttpActionResult GetDefaultActionDescription(
            string catalogId = null,
            string docTypeId = null,
            string approvalProcessId = null,
            string approvalProcessGroupId = null)
        {
            // The description is built in three parts in a fixed order: an approval prefix, then a
            // catalog name, then a colon and the doc type name.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                bool isAdminDesc = currentUser.IsAdministrator();
                if (!isAdminDesc)
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // All parameters are optional; when none of them parses and loads, the response
                // carries an empty description.
                string description = "";

                Guid approvalProcessGuid;
                // An approval process wins over a group; the group is consulted only when
                // approvalProcessId is empty or not a valid Guid, so a valid but unknown process
                // id yields no prefix at all.
                if (!string.IsNullOrEmpty(approvalProcessId) && Guid.TryParse(approvalProcessId, out approvalProcessGuid))
                {
                    var approvalProcess = new ApprovalProcess();
                    if (approvalProcess.LoadByPrimaryKey(approvalProcessGuid))
                    {
                        // The localized template is filled with the process name, and a trailing
                        // space separates it from the catalog name that follows.
                        description = string.Format(LocalizedResources.SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcess,
                            approvalProcess.Name) + " ";
                    }
                }
                else
                {
                    Guid approvalProcessGroupGuid;
                    if (!string.IsNullOrEmpty(approvalProcessGroupId) && Guid.TryParse(approvalProcessGroupId, out approvalProcessGroupGuid))
                    {
                        var approvalProcessGroup = new ApprovalProcessGroup();
                        if (approvalProcessGroup.LoadByPrimaryKey(approvalProcessGroupGuid))
                        {
                            // Same pattern as the process prefix, using the group's template and
                            // name.
                            description = string.Format(LocalizedResources.SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcessGroup,
                                approvalProcessGroup.Name) + " ";
                        }
                    }
                }

                Guid catalogGuid;
                // The catalog name is appended after any approval prefix.
                if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out catalogGuid))
                {
                    var catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(catalogGuid))
                    {
                        description += catalog.Name;
                    }
                }

                Guid docTypeGuid;
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out docTypeGuid))
                {
                    var dt = new DocType();
                    if (dt.LoadByPrimaryKey(docTypeGuid))
                    {
                        // Without a catalogId, the doc type's own catalog name is used instead;
                        // the test is on the raw string, so a non-empty catalogId that did not
                        // parse or load still prevents this fallback.
                        if (string.IsNullOrEmpty(catalogId))
                        {
                            description += dt.UpToCatalogByCatalogId?.Name;
                        }
                        // For example, with no catalogId and doc type "Invoice" in catalog
                        // "Finance" this yields "Finance:Invoice"; if the doc type has no catalog
                        // the result starts with ":", as in ":Invoice".
                        description += ":" + dt.Name;
                    }
                }

                // The result is returned in an anonymous object with a single description
                // property.
                return Success(new { description = description });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DEFAULT_DESCRIPTION_ERROR", ErrorCodes.GenericMessageFor("DEFAULT_DESCRIPTION_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        // ==================== Workflow Action POST Endpoint ====================

        [HttpPost]
        [Route("workflow/actions")]
        public IHttpActionResult CreateWorkflowAction([FromBody] CreateWorkflowActionRequest request)
        {
            // Same authorization and error wrapping as the other endpoints; nothing is saved
            // unless every step before the first Save succeeds.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                bool isAdmin = currentUser.IsAdministrator();
                if (!isAdmin)
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // Names and types that are empty or whitespace-only are rejected before an entity
                // is created.
                if (string.IsNullOrWhiteSpace(request.Name))
                {
                    return Error("NAME_REQUIRED", "Action name is required", HttpStatusCode.BadRequest);
                }
                if (string.IsNullOrWhiteSpace(request.Type))
                {
                    return Error("TYPE_REQUIRED", "Action type is required", HttpStatusCode.BadRequest);
                }

                var action = new WorkflowAction();
                action.AddNew();

                // The name is trimmed but Type is stored exactly as sent; a null description
                // becomes an empty string.
                action.Name = request.Name.Trim();
                action.Description = request.Description?.Trim() ?? "";
                action.Type = request.Type;
                // Each nullable flag in the request defaults to false when omitted.
                action.Global = request.Global ?? false;
                action.GlobalForCatalogDocTypes = request.GlobalForCatalogDocTypes ?? false;
                action.HideFromDocTypeScope = request.HideFromDocTypeScope ?? false;

                // A doc type sets both DocTypeId and CreatingDocTypeId, which is what later lets
                // an unused global action be deleted in GetWorkflowAction; the catalog is copied
                // from the doc type when it loads.
                if (!string.IsNullOrEmpty(request.DocTypeId))
                {
                    Guid docTypeId;
                    if (Guid.TryParse(request.DocTypeId, out docTypeId))
                    {
                        action.DocTypeId = docTypeId;
                        action.CreatingDocTypeId = docTypeId;

                        var docType = new DocType();
                        if (docType.LoadByPrimaryKey(docTypeId))
                        {
                            action.CatalogId = docType.CatalogId;
                        }
                    }
                }

                // The explicit CatalogId is handled after the doc type, so it overrides any
                // catalog copied from the doc type; ids that do not parse are ignored without an
                // error.
                if (!string.IsNullOrEmpty(request.CatalogId))
                {
                    Guid catalogId;
                    if (Guid.TryParse(request.CatalogId, out catalogId))
                    {
                        action.CatalogId = catalogId;
                    }
                }

                if (!string.IsNullOrEmpty(request.MessageTemplateId))
                {
                    Guid tmpId;
                    if (Guid.TryParse(request.MessageTemplateId, out tmpId))
                    {
                        action.MessageTemplateId = tmpId;
                    }
                }

                if (!string.IsNullOrEmpty(request.ApprovalProcessId))
                {
                    Guid apId;
                    if (Guid.TryParse(request.ApprovalProcessId, out apId))
                    {
                        action.ApprovalProcessId = apId;
                    }
                }

                // A missing settings dictionary is replaced with an empty one so the defaults
                // below can be written into it.
                if (request.Settings == null)
                {
                    request.Settings = new Dictionary<string, object>();
                }

                // Each id is added to settings under a fixed key only if no key equal to it
                // ignoring case exists, so a caller's own entry, for example "IDCATALOG", is left
                // as is and no second entry is added; the raw string is copied whether or not it
                // parsed as a Guid above.
                if (!string.IsNullOrEmpty(request.CatalogId))
                {
                    var catalogKey = "idCatalog";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, catalogKey, StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Settings[catalogKey] = request.CatalogId;
                    }
                }

                if (!string.IsNullOrEmpty(request.DocTypeId))
                {
                    var docTypeKey = "idDocType";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, docTypeKey, StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Settings[docTypeKey] = request.DocTypeId;
                    }
                }

                if (!string.IsNullOrEmpty(request.MessageTemplateId))
                {
                    var mtKey = "idMessageTemplate";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, mtKey, StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Settings[mtKey] = request.MessageTemplateId;
                    }
                }

                if (!string.IsNullOrEmpty(request.ApprovalProcessId))
                {
                    var apKey = "idApprovalProcess";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, apKey, StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Settings[apKey] = request.ApprovalProcessId;
                    }
                }

                // DocumentFolderId and DocTypeFieldId are not assigned to the entity directly
                // here; they reach it only through the settings dictionary.
                if (!string.IsNullOrEmpty(request.DocumentFolderId))
                {
                    var dfKey = "idDocumentFolder";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, dfKey, StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Settings[dfKey] = request.DocumentFolderId;
                    }
                }

                if (!string.IsNullOrEmpty(request.DocTypeFieldId))
                {
                    var dtfKey = "idDocTypeField";
                    if (!request.Settings.Keys.Any(k => string.Equals(k, dtfKey, StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Settings[dtfKey] = request.DocTypeFieldId;
                    }
                }

                // Settings are applied before the global state is set by message type, so that
                // step can see values the settings wrote, and both run before the first Save.
                ApplyActionSettings(action, request.Settings);
                ApplyGlobalStateByMessageType(action);
                action.Save();

                // User-group selections are applied only after the first Save, and the second Save
                // persists whatever they change on the action.
                ApplyActionUserGroupSelections(action, request.Settings);
                action.Save();

                // The response returns the saved action's id as a string, ready for the detail
                // endpoint.
                return Success(new { id = action.Id.Value.ToString(), message = "Workflow action created successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // As elsewhere, the client receives only the code and its generic message; the
                // exception is only logged.
                return Error("CREATE_WORKFLOW_ACTION_ERROR", ErrorCodes.GenericMessageFor("CREATE_WORKFLOW_ACTION_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
