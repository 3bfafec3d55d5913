/*
 * Serves admin endpoints for global line-item fields and for system fields, each reached through a
 * relative route on this controller. Every action first resolves the current user, lets
 * administrators through and otherwise requires the GlobalFields or SystemFields admin permission,
 * then works through the business-object layer and replies with Success or an error helper.
 * Deleting a global field first checks several kinds of reference and refuses if any exists.
 * Saving selective choices replaces every stored choice for the field. System fields are listed in
 * master-column order, and a bulk update turns user access on or off for each one depending on
 * whether the payload names it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Api.Filters;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Modern React API controller for all admin operations.
    /// Inherits from ReactApiController to provide JSON responses and standardized error handling.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region Global Fields

        /// <summary>
        /// Returns the numeric line-item fields with no DocTypeId as option items for a balance
        /// check, each with a string id, the raw name and a display label.
        /// </summary>
        [HttpGet]
        [Route("global-fields/balance-check-options")]
        public IHttpActionResult GetGlobalBalanceCheckFields()
        {
            // Any exception is logged and turned into BALANCE_CHECK_FIELDS_ERROR with status 400,
            // so callers never see exception details.
            try
            {
                var currentUser = GetCurrentUser();
                // The null check must come before the permission check, which reads
                // currentUser.Id.Value.
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup; anyone else must hold the
                // GlobalFields admin permission or gets a forbidden error.
                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.GlobalFields))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // Get all global line item fields (SQL-side ordering by name)
                var globalFields = new BusinessObjects.DocTypeFieldCollection();
                // Builds the query only: rows with a null DocTypeId that are line items, sorted by
                // Name. Nothing reaches the database until Load runs.
                globalFields.Query
                    .Where(globalFields.Query.DocTypeId.IsNull())
                    .Where(globalFields.Query.IsLineItem == true)
                    .OrderBy(globalFields.Query.Name.Ascending);
                // Runs the built query and fills the collection; no match leaves it empty, which
                // yields an empty items list.
                globalFields.Query.Load();

                // The Numeric data type filter is applied in memory, and rows without an Id are
                // dropped because the projection reads Id.Value. The second sort uses the display
                // label; because LINQ OrderBy is stable, ties keep the SQL order by Name. For
                // example, DisplayName null with Name "Amt" sorts and displays as "Amt".
                var items = globalFields
                    .Where(f => f.DataTypeEnum == BusinessObjects.DocTypeFieldDataType.Numeric && f.Id.HasValue)
                    .OrderBy(f => f.DisplayName ?? f.Name ?? "")
                    .Select(f => new
                    {
                        id = f.Id.Value.ToString(),
                        name = f.Name,
                        displayName = f.DisplayName ?? f.Name ?? ""
                    })
                    .ToList();

                // The payload is wrapped as { items: [...] }, so an empty list still yields a
                // well-formed response.
                return Success(new
                {
                    items = items
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("BALANCE_CHECK_FIELDS_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("BALANCE_CHECK_FIELDS_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// DELETE /api/react/admin/global-fields/{id}
        /// Deletes a global field if it's not referenced by any doc types or folder settings
        /// </summary>
        [HttpDelete]
        [Route("global-fields/{id}")]
        [GlobalFilingConfigurationLockFilter]
        public IHttpActionResult DeleteGlobalField(string id)
        {
            // Errors from loading, reference checks or the delete all end up as
            // GLOBAL_FIELD_DELETE_ERROR with status 400 after logging.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.GlobalFields))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid fieldId;
                // A non-GUID id is rejected before any database work, with INVALID_FIELD_ID.
                if (!Guid.TryParse(id, out fieldId))
                    return Error("INVALID_FIELD_ID", "Invalid global field ID");

                var field = new BusinessObjects.DocTypeField();
                // LoadByPrimaryKey returns false when no row matches, which becomes a not-found
                // error rather than an exception.
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Global field not found");

                // Check if this global field is referenced by any doc types or build items
                var docTypeFields = new BusinessObjects.DocTypeFieldCollection();
                // Loads the doc-type fields tied to this global field. The field counts as in use
                // if any of them has folder or file build items.
                docTypeFields.LoadDocTypeFieldsByGlobalField(field.Id.Value);

                // Any on an empty collection is false, so a field with no linked doc-type fields
                // passes this check.
                bool isInUse = docTypeFields.Any(dtf =>
                    dtf.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0 ||
                    dtf.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0);

                // Also check for duplicate value dependency
                bool hasDuplicateValueDependency = BusinessObjects.DocTypeFieldCollection
                    .GetCountByDuplicateValueDependency(field.Id.Value) > 0;

                // Check for report template (Text criteria) references
                var reportTemplateRefs = BusinessObjects.DocTypeFieldCollection
                    .GetReportTemplatesByDocTypeField(field.Id.Value);

                // Check if this field is used for limiting permissions
                var docPropsSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();
                // Blocks deletion when the settings name this field as the one used to limit
                // permissions. An unset setting (HasValue false) never blocks.
                bool isUsedForPermissions = docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.HasValue &&
                    docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value == field.Id.Value;

                // Any one of the four checks stops the delete. The reply does not say which
                // reference was found.
                if (isInUse || hasDuplicateValueDependency || reportTemplateRefs.Count > 0 || isUsedForPermissions)
                    return Error("GLOBAL_FIELD_IN_USE", "Global field is in use and cannot be deleted");

                // Delete the global field
                field.MarkAsDeleted();
                // MarkAsDeleted only flags the object; Save is what removes the row, so both calls
                // are needed in this order.
                field.Save();

                return Success(new { message = "Global field deleted successfully" });
            }
            catch (Exception ex)
            {
                // Logs the exception before mapping it to a generic message.
                LogException(ex);
                return Error("GLOBAL_FIELD_DELETE_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("GLOBAL_FIELD_DELETE_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// GET /api/react/admin/global-fields/{id}/selective-choices
        /// Loads selective field choices for a global field
        /// </summary>
        [HttpGet]
        [Route("global-fields/{id}/selective-choices")]
        public IHttpActionResult GetGlobalFieldSelectiveChoices(string id)
        {
            // Failures in lookup or mapping are logged and reported as SELECTIVE_CHOICES_ERROR
            // with status 400.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.GlobalFields))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid fieldId;
                // The id must parse as a GUID; otherwise the reply is INVALID_FIELD_ID and no
                // query runs.
                if (!Guid.TryParse(id, out fieldId))
                    return Error("INVALID_FIELD_ID", "Invalid global field ID");

                // Verify field exists
                var field = new BusinessObjects.DocTypeField();
                // Confirms the field exists so an unknown id gives not-found instead of an empty
                // choices list.
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Global field not found");

                // Load selective choices
                var selectiveChoices = new BusinessObjects.DocTypeFieldSelectiveFieldChoicesCollection();
                // Loads every choice row stored for this field id, the same set the POST endpoint
                // deletes and recreates.
                selectiveChoices.LoadByDocTypeField(fieldId);

                // Null strings become "" so the client always gets strings. FieldChoices is split
                // on '\n' to reverse the join done on save: "A\nB" becomes ["A","B"], and null or
                // "" becomes an empty list. Optional GUIDs are sent as strings or "".
                var choices = selectiveChoices.Cast<BusinessObjects.DocTypeFieldSelectiveFieldChoices>().Select(c => new
                {
                    id = c.Id.Value.ToString(),
                    parentTriggerValue = c.ParentTriggerValue ?? "",
                    triggerValue = c.TriggerValue ?? "",
                    fieldChoices = string.IsNullOrEmpty(c.FieldChoices) ? new List<string>() : c.FieldChoices.Split('\n').ToList(),
                    externalDataSource = c.ExternalDataSource?.ToString() ?? "",
                    externalDataTable = c.ExternalDataTable ?? "",
                    externalDataColumn = c.ExternalDataColumn ?? "",
                    integrationApplicationId = c.IntegrationApplicationId?.ToString() ?? "",
                    integrationFilterParameters = c.IntegrationFilterParameters ?? ""
                }).ToList();

                return Success(new { items = choices });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SELECTIVE_CHOICES_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SELECTIVE_CHOICES_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// POST /api/react/admin/global-fields/{id}/selective-choices
        /// Saves selective field choices for a global field
        /// </summary>
        [HttpPost]
        [Route("global-fields/{id}/selective-choices")]
        [GlobalFilingConfigurationLockFilter]
        public IHttpActionResult SaveGlobalFieldSelectiveChoices(string id, [FromBody] SaveSelectiveFieldChoicesRequest request)
        {
            // Any failure during delete or recreate is logged and reported as
            // SELECTIVE_CHOICES_SAVE_ERROR with status 400.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.GlobalFields))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid fieldId;
                if (!Guid.TryParse(id, out fieldId))
                    return Error("INVALID_FIELD_ID", "Invalid global field ID");

                // Verify field exists
                var field = new BusinessObjects.DocTypeField();
                // The field lookup runs before the body check, so an unknown id with no body still
                // yields not-found.
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Global field not found");

                // A missing body is rejected before the existing choices are deleted, so the
                // stored choices survive a bad request.
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                // Delete existing selective choices
                BusinessObjects.DocTypeFieldSelectiveFieldChoicesCollection.DeleteAllForDocTypeField(fieldId);

                // Save new selective choices
                if (request.Choices != null)
                {
                    // The save is a full replacement: rows removed above are not merged. A null or
                    // empty Choices list leaves the field with no choices.
                    foreach (var choice in request.Choices)
                    {
                        var dbChoice = new BusinessObjects.DocTypeFieldSelectiveFieldChoices();
                        // AddNew starts a new row on this object; the properties set afterward
                        // belong to that row.
                        dbChoice.AddNew();
                        dbChoice.DocTypeFieldId = fieldId;
                        // A missing parent trigger falls back to the single-choice-list marker
                        // constant.
                        dbChoice.ParentTriggerValue = choice.ParentTriggerValue ?? BusinessObjects.DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_ParentFieldHasSingleChoiceList;
                        dbChoice.TriggerValue = choice.TriggerValue ?? "";
                        // List entries are joined with '\n' to match the split in the GET
                        // endpoint. For example, ["A","B"] is stored as "A\nB" and a null list as
                        // "".
                        dbChoice.FieldChoices = choice.FieldChoices != null ? string.Join("\n", choice.FieldChoices) : "";

                        // Populate integration fields
                        Guid parsedGuid;
                        // An empty or non-GUID ExternalDataSource is ignored without error,
                        // leaving that property unset on the new row.
                        if (!string.IsNullOrEmpty(choice.ExternalDataSource) && Guid.TryParse(choice.ExternalDataSource, out parsedGuid))
                        {
                            dbChoice.ExternalDataSource = parsedGuid;
                        }
                        dbChoice.ExternalDataTable = choice.ExternalDataTable ?? "";
                        dbChoice.ExternalDataColumn = choice.ExternalDataColumn ?? "";
                        // IntegrationApplicationId follows the same rule and reuses parsedGuid.
                        // Bad input is dropped rather than rejected.
                        if (!string.IsNullOrEmpty(choice.IntegrationApplicationId) && Guid.TryParse(choice.IntegrationApplicationId, out parsedGuid))
                        {
                            dbChoice.IntegrationApplicationId = parsedGuid;
                        }
                        dbChoice.IntegrationFilterParameters = choice.IntegrationFilterParameters ?? "";

                        // Each choice is saved as it is built, one Save per entry.
                        dbChoice.Save();
                    }
                }

                return Success(new { message = "Selective field choices saved successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SELECTIVE_CHOICES_SAVE_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SELECTIVE_CHOICES_SAVE_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion

        #region System Fields

        /// <summary>
        /// GET /api/react/admin/system-fields
        /// Gets all system fields with their enabled/disabled and ordering settings
        /// </summary>
        [HttpGet]
        [Route("system-fields")]
        public IHttpActionResult GetSystemFields()
        {
            // Any exception while reading master column info is logged and returned as
            // SYSTEM_FIELDS_LOAD_ERROR with status 400.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                {
                    // System field endpoints check the SystemFields permission, not GlobalFields.
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.SystemFields))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // Get all system field definitions and configured system fields.
                var masterColumns = BusinessObjects.SystemField.MasterColumnInfo;
                var systemFieldItems = new List<SystemFieldListItemResponse>();
                // FieldOrder in the response is the item's position in MasterColumnInfo.Items, not
                // a stored value: the third item gets 2.
                var fieldOrder = 0;

                foreach (var columnInfo in masterColumns.Items)
                {
                    // Key is sent as both Key and FieldType because the update endpoint matches
                    // payload FieldType against columnInfo.Key. Id is null when the column has no
                    // SystemFieldId.
                    systemFieldItems.Add(new SystemFieldListItemResponse
                    {
                        Id = columnInfo.SystemFieldId?.ToString(),
                        Key = columnInfo.Key,
                        FieldType = columnInfo.Key,
                        DisplayName = columnInfo.LocalizedHeader,
                        AllowUserAccess = columnInfo.AllowUserAccess,
                        FieldOrder = fieldOrder,
                        IsAdminOnly = columnInfo.IsAdminOnly
                    });

                    fieldOrder++;
                }

                // TotalCount always equals the number of returned fields.
                return Success(new SystemFieldListResponse
                {
                    Fields = systemFieldItems,
                    TotalCount = systemFieldItems.Count
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SYSTEM_FIELDS_LOAD_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SYSTEM_FIELDS_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// PUT /api/react/admin/system-fields
        /// Updates enabled fields and their ordering in bulk.
        /// The payload contains only enabled fields; all other tenant-supported fields are disabled.
        /// </summary>
        [HttpPut]
        [Route("system-fields")]
        public IHttpActionResult UpdateSystemFields([FromBody] UpdateSystemFieldsRequest request)
        {
            // Failures partway through the loop are logged and reported as
            // SYSTEM_FIELDS_UPDATE_ERROR with status 400.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.SystemFields))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // A missing body is rejected before the loop, which would otherwise disable every
                // field.
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                // Build a dictionary of the enabled fields by field type.
                var enabledFieldsLookup = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                // A null EnabledFields leaves the lookup empty, so every column that has a field
                // type is saved with AllowUserAccess false.
                if (request.EnabledFields != null)
                {
                    foreach (var field in request.EnabledFields)
                    {
                        // Blank field types are skipped. Matching ignores case, and a repeated
                        // type keeps the last Order: "Title"=1 then "title"=4 gives 4.
                        if (!string.IsNullOrWhiteSpace(field.FieldType))
                        {
                            enabledFieldsLookup[field.FieldType] = field.Order;
                        }
                    }
                }

                // Update or create all tenant-supported system fields.
                foreach (var columnInfo in BusinessObjects.SystemField.MasterColumnInfo.Items)
                {
                    // Uses a fresh object per column so no state carries over from the previous
                    // row.
                    var systemField = new BusinessObjects.SystemField();

                    // A column with no SystemFieldId, or one whose id has no row, gets a new row
                    // through AddNew.
                    if (!columnInfo.SystemFieldId.HasValue ||
                        !systemField.LoadByPrimaryKey(columnInfo.SystemFieldId.Value))
                    {
                        systemField.AddNew();
                    }

                    // Columns without a SystemFieldType are skipped before Save, so nothing is
                    // written for them even after AddNew.
                    if (!columnInfo.SystemFieldType.HasValue)
                    {
                        continue;
                    }

                    systemField.FieldTypeEnum = columnInfo.SystemFieldType.Value;

                    // A column is enabled only if the payload names its Key. For example, {
                    // FieldType: "x", Order: 3 } sets AllowUserAccess true and FieldOrder 3.
                    if (enabledFieldsLookup.TryGetValue(columnInfo.Key, out int order))
                    {
                        systemField.AllowUserAccess = true;
                        systemField.FieldOrder = order;
                    }
                    else
                    {
                        // A disabled field keeps whatever FieldOrder it already had; only the
                        // access flag changes.
                        systemField.AllowUserAccess = false;
                    }

                    // Each column is saved on its own pass through the loop.
                    systemField.Save();
                }

                // The reply carries only a message; clients re-read the list through the GET
                // endpoint.
                return Success(new { message = "System fields updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SYSTEM_FIELDS_UPDATE_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SYSTEM_FIELDS_UPDATE_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
