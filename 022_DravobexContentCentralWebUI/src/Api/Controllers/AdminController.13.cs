/*
 * Adds a GET endpoint to the admin API controller that returns one global document-type field by
 * id, together with its stored settings and a summary of where it is used. The caller is first
 * authenticated and then authorised, either as an administrator or through the GlobalFields admin
 * permission. The id is then parsed and the field is loaded. Usage is gathered from linked doc
 * type fields, naming build items, duplicate value dependencies, report templates and the
 * permission-limiting setting, and this decides whether deletion is allowed and why not. The field
 * is finally flattened into a response object in which missing values are replaced by defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// ReactUI Admin Modules API
    /// Provides endpoints for all Admin module CRUD operations
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region Global Metadata Fields

        /// <summary>
        /// Get a single global field with full details and usage information
        /// </summary>
        [HttpGet]
        [Route("global-fields/{id}")]
        public IHttpActionResult GetGlobalField(string id)
        {
            // The outer try covers the whole handler. Failures in loading, in reading settings or
            // in mapping are logged and returned as a 400 response instead of escaping the action.
            try
            {
                var currentUser = this.GetCurrentUser();
                // The null check comes before the permission test, which reads
                // currentUser.Id.Value. An anonymous caller therefore gets 401, not a 403 or an
                // exception.
                if (currentUser == null) return this.UnauthorizedError("Unauthorized");
                // Administrators skip the permission lookup. Other users need the GlobalFields
                // admin permission. Both checks run before the id is validated, so an unauthorised
                // caller who sends a malformed id still gets 401 or 403 rather than 400.
                if (!currentUser.IsAdministrator() && !Dravobex.ContentCentral.BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.GlobalFields))
                    return this.ForbiddenError("Access denied");

                Guid fieldId;
                // A malformed id such as "abc" is rejected with 400 INVALID_FIELD_ID before any
                // database load. A well-formed GUID that matches no row reaches the load below and
                // yields 404.
                if (!Guid.TryParse(id, out fieldId))
                    return Error("INVALID_FIELD_ID", "Invalid global field ID", System.Net.HttpStatusCode.BadRequest);

                var field = new DocTypeField();
                // A false result from the primary-key load means no such field, which is reported
                // as 404.
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Global field not found");

                // Check if the field is used in any doc types
                var usageCollection = new DocTypeFieldCollection();
                // The doc type fields linked to this global field serve two purposes. Their Count
                // becomes UsageCount in the response, and they are the items scanned for folder or
                // file build references. The count alone does not block deletion.
                usageCollection.LoadDocTypeFieldsByGlobalField(field.Id.Value);

                // Check if the field is used in folder or file building
                bool isUsedInBuildNaming = usageCollection.Any(dtf =>
                    dtf.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0 ||
                    dtf.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0);

                // Check if any other fields use this field as a duplicate value dependency
                bool isUsedAsDependency = DocTypeFieldCollection.GetCountByDuplicateValueDependency(field.Id.Value) > 0;

                // Check if any report templates use this field
                var reportTemplates = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(field.Id.Value);

                // Check if used for permission-limiting (configured in Admin Settings)
                var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                // Only an exact match counts: the setting must hold a value, and that value must
                // equal this field's id. An unset setting never marks a field as
                // permission-limiting.
                bool isUsedForPermissionLimiting = docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.HasValue
                                                   && docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value == field.Id.Value;

                // Determine whether we can delete
                bool canDelete = !isUsedInBuildNaming
                                 && !isUsedAsDependency
                                 && reportTemplates.Count == 0
                                 && !isUsedForPermissionLimiting;

                // An empty string rather than null is returned when the field can be deleted, so
                // clients always receive a string.
                string canDeleteReason = "";
                if (!canDelete)
                {
                    var reasons = new List<string>();
                    if (isUsedInBuildNaming) reasons.Add("Field is used in folder or file naming.");
                    if (isUsedAsDependency) reasons.Add("Field is used as a duplicate value dependency.");
                    if (reportTemplates.Count > 0) reasons.Add("Field is used in report templates.");
                    if (isUsedForPermissionLimiting) reasons.Add("Field is used for permission-limiting.");
                    // Reasons follow a fixed order and are joined with single spaces. For example,
                    // a field used in naming and in one report template gives "Field is used in
                    // folder or file naming. Field is used in report templates."
                    canDeleteReason = string.Join(" ", reasons);
                }

                // Parse field choices
                List<string> fieldChoices;
                // Choice parsing has its own try block. A bad choices value then only empties the
                // list, instead of sending the whole request to the outer catch and failing it.
                try
                {
                    string choicesXml = field.LocalOrSharedFieldChoices;
                    // A blank or whitespace-only choices value, or a null result from the parser,
                    // both become an empty list, so FieldChoices is never null.
                    fieldChoices = !String.IsNullOrWhiteSpace(choicesXml)
                        ? field.GetFieldChoicesAsList(choicesXml) ?? new List<string>()
                        : new List<string>();
                }
                catch
                {
                    fieldChoices = new List<string>();
                }

                // Nullable flags map to false unless they are exactly true, and missing strings
                // map to "". The exceptions take other defaults: MultiLineTextHeight 3,
                // UseNumberGroupSeparator true, StartValue 1, TemplateField true and PrintEntry
                // true. When a custom mask is set, Format is "Custom" and CustomMask carries the
                // stored Format. Text fields instead show Format converted through
                // Format2TextEnum. Other types show the raw Format. CurrentValue is null when
                // there is no current numeric value record, and is otherwise cast to int.
                // DependentFields are sorted by catalog, then doc type, then field name.
                var response = new GlobalFieldDetailResponse
                {
                    Id = field.Id.Value.ToString(),
                    Name = field.Name,
                    DisplayName = field.DisplayName ?? field.Name ?? "",
                    DataType = field.DataTypeEnum.ToString(),
                    DataTypeEnum = (int)field.DataTypeEnum,
                    Format = field.UseCustomMask == true ? "Custom" :
                             (field.DataTypeEnum == DocTypeFieldDataType.Text ?
                              DocTypeField.Format2TextEnum(field.Format ?? "").ToString() :
                              (field.Format ?? "")),
                    Length = field.Length ?? 0,
                    RequiredEntry = field.RequiredEntry == true,
                    DefaultEntryValue = field.DefaultEntryValue ?? "",
                    DefaultCurrentDate = field.DefaultCurrentDate == true,
                    UseEntryList = field.UseEntryList == true,
                    AllowNewEntry = field.AllowNewEntry == true,
                    AddNewEntry = field.AddNewEntry == true,
                    KeepFieldChoicesSorted = field.KeepFieldChoicesSorted == true,
                    UseCustomMask = field.UseCustomMask == true,
                    CustomMask = field.UseCustomMask == true ? (field.Format ?? "") : "",
                    MultiLineText = field.MultiLineText == true,
                    MultiLineTextHeight = field.MultiLineTextHeight ?? 3,
                    MultiLineTextWrap = field.MultiLineTextWrap == true,
                    UseNumberGroupSeparator = field.UseNumberGroupSeparator ?? true,
                    DecimalLength = field.DecimalLength ?? 0,
                    ZeroFillDecimal = field.ZeroFillDecimal == true,
                    AutoCaptureDate = field.AutoCaptureDate == true,
                    AutoIncrement = field.AutoIncrement == true,
                    StartValue = (int)(field.StartValue ?? 1),
                    CurrentValue = field.DocTypeFieldCurrentNumericValue?.CurrentValue.HasValue == true ? (int?)(int)field.DocTypeFieldCurrentNumericValue.CurrentValue.Value : null,
                    AllowIncrementOverride = field.AllowIncrementOverride == true,
                    CheckForDuplicateValue = field.CheckForDuplicateValue == true,
                    RequireUniqueValue = field.RequireUniqueValue == true,
                    IsLineItem = field.IsLineItem == true,
                    HideFieldInUI = field.HideFieldInUI == true,
                    AllowMultiSelect = field.AllowMultiSelect == true,
                    UseFreeTextSearchInput = field.UseFreeTextSearchInput == true,
                    LeftPad = field.LeftPad == true,
                    LeftPadChar = field.LeftPadChar ?? "",
                    RightPad = field.RightPad == true,
                    RightPadChar = field.RightPadChar ?? "",
                    ChoiceListFromExternalDataSource = field.ChoiceListFromExternalDataSource == true,
                    ChoiceListFromIntegration = field.ChoiceListFromIntegration == true,
                    ExternalDataSourceId = field.ExternalDataSource?.ToString() ?? "",
                    ExternalDataTable = field.ExternalDataTable ?? "",
                    ExternalDataColumn = field.ExternalDataColumn ?? "",
                    MapToOutlookField = field.MapToOutlookField == true,
                    OutlookFieldName = field.OutlookFieldName ?? "",
                    // Integration mapping
                    IntegrationApplicationId = GetFieldIntegrationAppId(field),
                    IntegrationResourceType = GetFieldIntegrationResourceType(field),
                    IntegrationResourceField = GetFieldIntegrationResourceField(field),
                    // Workday integration
                    WorkdayServiceOperation = GetFieldWorkdayServiceOperation(field),
                    WorkdayServiceField     = GetFieldWorkdayServiceField(field),
                    FieldChoices = fieldChoices,
                    FieldChoicesDependOnDocTypeFieldId = field.FieldChoicesDependOnDocTypeFieldId?.ToString() ?? "",
                    ChoiceListDependencyMode = Helpers.ChoiceListFilterHelpers.MapChoiceListDependencyMode(field),
                    ChoiceListFilterRows = Helpers.ChoiceListFilterHelpers.LoadChoiceListFilterRowsForField(field),
                    DependentFields = field.DocTypeFieldCollectionByGlobalDocTypeFieldId
                        .Select(d => new DependentFieldInfo
                        {
                            DocTypeName = d.UpToDocTypeByDocTypeId?.Name,
                            CatalogName = d.UpToDocTypeByDocTypeId?.UpToCatalogByCatalogId?.Name,
                            FieldName = d.Name
                        })
                        .OrderBy(d => d.CatalogName)
                        .ThenBy(d => d.DocTypeName)
                        .ThenBy(d => d.FieldName)
                        .ToList(),
                    UsageCount = usageCollection.Count,
                    CanDelete = canDelete,
                    CanDeleteReason = canDeleteReason,
                    TemplateField = field.TemplateField ?? true,
                    PrintEntry = field.PrintEntry ?? true,
                    AllowFieldMappingToOutlook = docPropsSettings.AllowFieldMappingToOutlook,
                    // Required / duplicate check dependency
                    RequiredEntryDependsOnFieldId = field.RequiredEntryDependsOnDocTypeFieldId?.ToString() ?? "",
                    RequiredEntryDependsOnValue = field.RequiredEntryDependsOnValue ?? "",
                    DuplicateValueDependsOnFieldId = field.DuplicateValueDependsOnDocTypeFieldId?.ToString() ?? "",
                    FiePredictable = field.FiePredictable == true,
                    FieContextField = field.FieContextField == true,
                    FieLineItemContext = field.FieLineItemContext == true,
                    CheckForQuickBooksDuplicateValue = field.CheckForQuickBooksDuplicateValue == true,
                    QBFieldMappingVendor = field.QBFieldMappingVendor ?? "",
                    QBFieldMappingRefNumber = field.QBFieldMappingRefNumber ?? "",
                    QBFieldMappingTxnDate = field.QBFieldMappingTxnDate ?? "",
                    QBFieldMappingAmount = field.QBFieldMappingAmount ?? "",
                    BalanceCheckFieldId = field.BalanceCheckFieldId?.ToString() ?? ""
                };

                // The fully built detail object is wrapped in the controller's standard success
                // response.
                return Success(response);
            }
            catch (Exception ex)
            {
                // The exception is logged first, because the response below carries only a generic
                // message and none of the exception details.
                LogException(ex);
                // Every unexpected failure, including a data or mapping error, is reported as 400
                // with code GLOBAL_FIELD_LOAD_ERROR. The message text comes from ErrorCodes for
                // that code.
                return Error("GLOBAL_FIELD_LOAD_ERROR", ErrorCodes.GenericMessageFor("GLOBAL_FIELD_LOAD_ERROR"), System.Net.HttpStatusCode.BadRequest);
            }
        }
        #endregion
    }
}
