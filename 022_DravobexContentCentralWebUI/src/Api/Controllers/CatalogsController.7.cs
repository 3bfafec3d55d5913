/*
 * Serves catalog administration of document type fields. It lists text fields that can be offered
 * as balance-check fields, deletes a field once no dependency remains, and reads or replaces a
 * field's selective choice configurations. Every action first resolves the current user (401 if
 * none), then requires administrator status or the Catalogs admin permission, then checks catalog
 * admin access to the route's document type. Actions that take a field id also load the field and
 * confirm it belongs to that document type. Any exception is logged and returned as a 400 with an
 * action-specific code and a generic message looked up by that code, not the exception text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        // Method: GetBalanceCheckFields - Gets field choices available as balance check group fields.
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/fields/balance-check-options")]
        public IHttpActionResult GetBalanceCheckFields(Guid docTypeId)
        {
            // The try also covers user lookup and permission checks, so a failure there becomes
            // BALANCE_CHECK_FIELDS_ERROR rather than an unhandled error.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");
                bool isAdmin = currentUser.IsAdministrator();
                // Short-circuits, so administrators skip the permission lookup. Non-administrators
                // need a non-null Id; if it is null, Id.Value throws into the catch.
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                {
                    return ForbiddenError("You do not have permission to view document type fields");
                }

                // Runs only after the permission check, and returns the same message, so the
                // caller cannot tell which check refused.
                if (!HasCatalogAdminAccessToDocType(currentUser, docTypeId))
                {
                    return ForbiddenError("You do not have permission to view document type fields");
                }

                DocTypeFieldCollection fields = new DocTypeFieldCollection();
                // All field types are requested, but only non-line-item fields, so line-item
                // fields never appear as options.
                fields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

                // Only text fields with an id are kept. They are sorted by their visible label,
                // which falls back from DisplayName to Name to an empty string; for example
                // DisplayName null and Name "Amount" gives the label "Amount" in both the sort and
                // the output.
                var result = fields
                    .Where(f => f.DataTypeEnum == DocTypeFieldDataType.Text && f.Id != null)
                    .OrderBy(f => f.DisplayName ?? f.Name ?? "")
                    .Select(f => new
                    {
                        id = f.Id.Value.ToString(),
                        name = f.Name,
                        displayName = f.DisplayName ?? f.Name ?? ""
                    })
                    .ToList();

                // The response shape is { fields: [...] }; the list is empty, not null, when no
                // text field qualifies.
                return Success(new { fields = result });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("BALANCE_CHECK_FIELDS_ERROR", ErrorCodes.GenericMessageFor("BALANCE_CHECK_FIELDS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        // Method: DeleteDocTypeField - Deletes a document type field
        [HttpDelete]
        [Route("doctypes/{docTypeId:guid}/fields/{fieldId:guid}")]
        [FilingConfigurationLockFilter]
        public IHttpActionResult DeleteDocTypeField(Guid docTypeId, Guid fieldId)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");
                bool isAdmin = currentUser.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                {
                    return ForbiddenError("You do not have permission to delete document type fields");
                }

                DocTypeField field = new DocTypeField();
                // LoadByPrimaryKey returning false means no row has this id, which gives a 404
                // before any other field check.
                if (!field.LoadByPrimaryKey(fieldId))
                {
                    return NotFoundError("Field not found");
                }

                // Ownership is checked before doc type access, so a field from another document
                // type gets a validation error rather than a forbidden response.
                if (field.DocTypeId != docTypeId)
                {
                    return Error("VALIDATION_ERROR", "Field does not belong to this document type");
                }

                if (!HasCatalogAdminAccessToDocType(currentUser, docTypeId))
                {
                    return ForbiddenError("You do not have permission to delete document type fields");
                }

                // The dependency checks below run in sequence and the first hit returns. Nothing
                // has been changed at that point, so a refused delete leaves all data as it was.
                if (field.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0 ||
                    field.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0)
                {
                    return Error("VALIDATION_ERROR", "Field is used in folder/file building. Remove from folder/file building settings first.");
                }

                // The duplicate-value dependency count is queried only for fields without a
                // GlobalDocTypeFieldId; other fields skip this check.
                if (field.GlobalDocTypeFieldId == null)
                {
                    var duplicateDependencies = DocTypeFieldCollection.GetCountByDuplicateValueDependency(field.Id.Value);
                    if (duplicateDependencies > 0)
                    {
                        return Error("VALIDATION_ERROR", "Field is used as a duplicate value dependency for other fields.");
                    }
                }

                if (field.WorkflowTriggerCollectionByDocTypeFieldId.Count > 0)
                {
                    return Error("VALIDATION_ERROR", "Field is used in one or more workflow triggers.");
                }

                // A field can be referenced through any of three workflow action relations, so all
                // three counts must be zero.
                if (field.WorkflowActionCollectionByDocTypeFieldId.Count > 0 ||
                    field.WorkflowActionCollectionByDocTypeFieldId2.Count > 0 ||
                    field.WorkflowActionCollectionByDocTypeFieldId3.Count > 0)
                {
                    return Error("VALIDATION_ERROR", "Field is used in one or more workflow actions.");
                }

                var reportTemplates = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(field.Id.Value);
                if (reportTemplates.Count > 0)
                {
                    return Error("VALIDATION_ERROR", "Field is used in one or more report templates.");
                }

                // Integration record cleanup and the field delete share one transaction scope. If
                // either step throws, Complete is never reached and the exception goes to the
                // catch as DELETE_FIELD_ERROR.
                using (var tran = new DatabaseTransactionScope())
                {
                    field.DeleteAllIntegrationRecordsRelatedToField();

                    // MarkAsDeleted only flags the entity; the following Save issues the delete.
                    field.MarkAsDeleted();
                    field.Save();

                    tran.Complete();
                }

                return Success(new { message = "Field deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DELETE_FIELD_ERROR", ErrorCodes.GenericMessageFor("DELETE_FIELD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        // Method: GetSelectiveFieldChoices - Gets selective field choice configurations for a field
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/fields/{fieldId:guid}/selective-choices")]
        public IHttpActionResult GetSelectiveFieldChoices(Guid docTypeId, Guid fieldId)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");
                bool isAdmin = currentUser.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                    return ForbiddenError("You do not have permission to view field choices");

                DocTypeField field = new DocTypeField();
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Field not found");

                // Same ownership-before-access order as the delete action: a mismatched document
                // type yields a validation error.
                if (field.DocTypeId != docTypeId)
                    return Error("VALIDATION_ERROR", "Field does not belong to this document type");

                if (!HasCatalogAdminAccessToDocType(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to view field choices");

                DocTypeFieldSelectiveFieldChoicesCollection choices = new DocTypeFieldSelectiveFieldChoicesCollection();
                choices.LoadByDocTypeField(fieldId);

                // Cast is needed to run LINQ over the loaded collection. Null text columns become
                // empty strings, and null Guid columns become "".
                var result = choices.Cast<DocTypeFieldSelectiveFieldChoices>().Select(c => new SelectiveFieldChoiceResponse
                {
                    Id = c.Id.Value.ToString(),
                    ParentTriggerValue = c.ParentTriggerValue ?? "",
                    TriggerValue = c.TriggerValue ?? "",
                    FieldChoices = string.IsNullOrEmpty(c.FieldChoices) ? new List<string>() : c.FieldChoices.Split('\n').ToList(),
                    ExternalDataSource = c.ExternalDataSource?.ToString() ?? "",
                    ExternalDataTable = c.ExternalDataTable ?? "",
                    ExternalDataColumn = c.ExternalDataColumn ?? "",
                    IntegrationApplicationId = c.IntegrationApplicationId?.ToString() ?? "",
                    IntegrationFilterParameters = c.IntegrationFilterParameters ?? ""
                }).ToList();

                return Success(new { choices = result });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SELECTIVE_CHOICES_ERROR", ErrorCodes.GenericMessageFor("SELECTIVE_CHOICES_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        // Method: SaveSelectiveFieldChoices - Saves selective field choice configurations for a field
        [HttpPost]
        [Route("doctypes/{docTypeId:guid}/fields/{fieldId:guid}/selective-choices")]
        public IHttpActionResult SaveSelectiveFieldChoices(Guid docTypeId, Guid fieldId, [FromBody] SaveSelectiveFieldChoicesRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");
                bool isAdmin = currentUser.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                    return ForbiddenError("You do not have permission to modify field choices");

                DocTypeField field = new DocTypeField();
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Field not found");

                if (field.DocTypeId != docTypeId)
                    return Error("VALIDATION_ERROR", "Field does not belong to this document type");

                if (!HasCatalogAdminAccessToDocType(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to modify field choices");

                // Saving replaces rather than merges: all existing configurations for the field
                // are removed first. A request with null Choices therefore leaves the field with
                // none.
                DocTypeFieldSelectiveFieldChoicesCollection.DeleteAllForDocTypeField(fieldId);

                if (request.Choices != null)
                {
                    foreach (var choice in request.Choices)
                    {
                        var newChoice = new DocTypeFieldSelectiveFieldChoices();
                        // AddNew must come before the property assignments so that Save inserts a
                        // new row.
                        newChoice.AddNew();
                        newChoice.DocTypeFieldId = fieldId;
                        // A missing parent trigger value falls back to
                        // ParentTriggerValue_ParentFieldHasSingleChoiceList, so the column is
                        // never null.
                        newChoice.ParentTriggerValue = choice.ParentTriggerValue ?? DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_ParentFieldHasSingleChoiceList;
                        newChoice.TriggerValue = choice.TriggerValue ?? "";
                        // Joined with "\n" so the GET action can split it back: ["A","B"] is
                        // stored as "A\nB", and a null list is stored as "".
                        newChoice.FieldChoices = choice.FieldChoices != null ? string.Join("\n", choice.FieldChoices) : "";
                        // An empty or non-Guid value such as "abc" is skipped silently, leaving
                        // ExternalDataSource unset instead of failing the request.
                        if (!string.IsNullOrEmpty(choice.ExternalDataSource) && Guid.TryParse(choice.ExternalDataSource, out Guid extDataSourceId))
                        {
                            newChoice.ExternalDataSource = extDataSourceId;
                        }
                        newChoice.ExternalDataTable = choice.ExternalDataTable ?? "";
                        newChoice.ExternalDataColumn = choice.ExternalDataColumn ?? "";
                        // Same rule as the data source: only a parseable Guid is assigned to
                        // IntegrationApplicationId.
                        if (!string.IsNullOrEmpty(choice.IntegrationApplicationId) && Guid.TryParse(choice.IntegrationApplicationId, out Guid integAppId))
                        {
                            newChoice.IntegrationApplicationId = integAppId;
                        }
                        newChoice.IntegrationFilterParameters = choice.IntegrationFilterParameters ?? "";
                        // Each choice is saved on its own, one row per request entry in request
                        // order.
                        newChoice.Save();
                    }
                }

                return Success(new { message = "Selective field choices saved successfully" });
            }
            catch (Exception ex)
            {
                // Because the earlier delete has already run, a failure here can leave fewer
                // configurations than were sent.
                LogException(ex);
                return Error("SELECTIVE_CHOICES_SAVE_ERROR", ErrorCodes.GenericMessageFor("SELECTIVE_CHOICES_SAVE_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
