/*
 * Serves one GET endpoint that returns the settings of a single document type field, along with
 * whether the field may be deleted and, if not, why. The action checks the caller's identity and
 * catalog admin rights, loads the field, confirms it belongs to the document type in the URL, then
 * runs a per-doctype access check. It parses the stored choice list, looks for references that
 * block deletion (folder and file build items, duplicate value dependencies, report templates),
 * and flattens the field into a DocTypeFieldResponse, replacing nulls with defaults. Any exception
 * that is not handled earlier is logged and answered with a generic DOCTYPE_FIELD_ERROR and status
 * 400.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.NucleusOneDotNetSdk.Utilities;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        // [GET] /doctypes/{docTypeId:guid}/fields/{fieldId:guid}
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/fields/{fieldId:guid}")]
        public IHttpActionResult GetDocTypeField(Guid docTypeId, Guid fieldId)
        {
            // Every early return below is a deliberate error response; anything that throws
            // instead falls through to the catch at the end and becomes a logged 400.
            try
            {
                var currentUser = GetCurrentUser();
                // A missing user is rejected with 401 before any field data is read.
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Full administrators pass, and so does anyone holding the Catalogs admin
                // permission; currentUser.Id.Value throws if Id is null, which the outer catch
                // turns into the generic error.
                bool isUserAdmin = currentUser.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Catalogs);
                if (!isUserAdmin)
                    return ForbiddenError("You do not have permission to view document type fields");

                // Load field and verify it belongs to docTypeId
                var field = new DocTypeField();
                // When LoadByPrimaryKey reports no matching row, the request ends with 404.
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Field not found");

                // This stops a field from being read through another document type's URL; a field
                // whose DocTypeId is null also fails this comparison and gets the 400.
                if (field.DocTypeId != docTypeId)
                    return Error("VALIDATION_ERROR", "Field does not belong to this document type", HttpStatusCode.BadRequest);

                // This runs after the ownership check, so the per-doctype access rule is applied
                // to the document type the field really belongs to.
                if (!HasCatalogAdminAccessToDocType(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to view document type fields");

                // Get field choices
                List<string> fieldChoices;
                // Choice parsing is isolated so that an unreadable choice list yields an empty
                // list instead of failing the whole request.
                try
                {
                    // The raw choice list is XML text that is parsed below only when it holds
                    // something other than whitespace.
                    string choicesXml = field.LocalOrSharedFieldChoices;
                    // FieldChoices is never null: blank XML skips parsing, and a null result from
                    // the parser is also replaced with an empty list.
                    fieldChoices = !string.IsNullOrWhiteSpace(choicesXml)
                        ? (field.GetFieldChoicesAsList(choicesXml) ?? new List<string>())
                        : new List<string>();
                }
                catch
                {
                    // Any parse exception is swallowed here and not logged.
                    fieldChoices = new List<string>();
                }

                // This guards the .Value reads on Id and DocTypeId in the deletion queries and the
                // response below.
                if (field.Id == null || field.DocTypeId == null)
                    return Error("VALIDATION_ERROR", "Field metadata is incomplete", HttpStatusCode.BadRequest);

                // This is used only to fill AllowFieldMappingToOutlook in the response.
                DocPropsSettings docPropsSettings = new DocPropsSettings();

                // Each of these four lookups finds one kind of reference to this field; any
                // reference at all blocks deletion.
                bool usedInFolderBuild = field.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0;
                bool usedInFileBuild = field.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0;
                // This counts fields that name this field as the one their duplicate value check
                // depends on.
                bool usedInDuplicateValueCheckingField = DocTypeFieldCollection.GetCountByDuplicateValueDependency(field.Id.Value) > 0;
                // The keys and values of the returned dictionary are not used here; only its count
                // matters.
                Dictionary<Guid, string> reportTemplatesUsingField = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(field.Id.Value);

                // canDelete is true only when all four lookups come back empty.
                bool canDelete = !usedInFolderBuild && !usedInFileBuild && !usedInDuplicateValueCheckingField && reportTemplatesUsingField.Count == 0;
                // An empty string means the field is deletable.
                string canDeleteReason = "";
                // Only one reason is reported, in this order of precedence: build use, then
                // duplicate dependency, then report templates. A field used in both a file build
                // and a report template gets the folder/file message.
                if (usedInFolderBuild || usedInFileBuild)
                    canDeleteReason = "This field is used in folder/file building and cannot be deleted.";
                else if (usedInDuplicateValueCheckingField)
                    canDeleteReason = "Another field depends on this field for duplicate value checking and cannot be deleted.";
                else if (reportTemplatesUsingField.Count > 0)
                    canDeleteReason = "This field is used in report template(s) and cannot be deleted.";

                // Most nullable flags default to false, but MultiLineTextHeight defaults to 3,
                // StartValue to 1, and UseNumberGroupSeparator, TemplateField and PrintEntry to
                // true. Format is "Custom" when a custom mask is on, and the stored format then
                // goes into CustomMask instead. Text fields pass their stored format through
                // Format2TextEnum and return the enum name. Other types return the raw format.
                // CurrentValue stays null when the field has no current numeric value record.
                DocTypeFieldResponse response = new DocTypeFieldResponse
                {
                    Id = field.Id.Value,
                    DocTypeId = field.DocTypeId.Value,
                    Name = field.Name,
                    DisplayName = field.DisplayName ?? field.Name ?? "",
                    DataType = field.DataTypeEnum.ToString(),
                    DataTypeEnum = (int)field.DataTypeEnum,
                    Format = field.UseCustomMask == true
                        ? "Custom"
                        : (field.DataTypeEnum == DocTypeFieldDataType.Text
                            ? DocTypeField.Format2TextEnum(field.Format ?? "").ToString()
                            : (field.Format ?? "")),
                    Length = field.Length ?? 0,
                    RequiredEntry = field.RequiredEntry ?? false,
                    DefaultEntryValue = field.DefaultEntryValue ?? "",
                    DefaultCurrentDate = field.DefaultCurrentDate ?? false,
                    UseEntryList = field.UseEntryList ?? false,
                    AllowNewEntry = field.AllowNewEntry ?? false,
                    AddNewEntry = field.AddNewEntry ?? false,
                    KeepFieldChoicesSorted = field.KeepFieldChoicesSorted ?? false,
                    UseCustomMask = field.UseCustomMask ?? false,
                    CustomMask = (field.UseCustomMask == true) ? (field.Format ?? "") : "",
                    MultiLineText = field.MultiLineText ?? false,
                    MultiLineTextHeight = field.MultiLineTextHeight ?? 3,
                    MultiLineTextWrap = field.MultiLineTextWrap ?? false,
                    UseNumberGroupSeparator = field.UseNumberGroupSeparator ?? true,
                    DecimalLength = field.DecimalLength ?? 0,
                    ZeroFillDecimal = field.ZeroFillDecimal ?? false,
                    AutoCaptureDate = field.AutoCaptureDate ?? false,
                    AutoIncrement = field.AutoIncrement ?? false,
                    StartValue = (int)(field.StartValue ?? 1),
                    CurrentValue = field.DocTypeFieldCurrentNumericValue?.CurrentValue == null
                        ? (int?)null
                        : (int)field.DocTypeFieldCurrentNumericValue.CurrentValue,
                    AllowIncrementOverride = field.AllowIncrementOverride ?? false,
                    CheckForDuplicateValue = field.CheckForDuplicateValue ?? false,
                    RequireUniqueValue = field.RequireUniqueValue ?? false,
                    IsLineItem = field.IsLineItem ?? false,
                    HideFieldInUI = field.HideFieldInUI ?? false,
                    AllowMultiSelect = field.AllowMultiSelect ?? false,
                    UseFreeTextSearchInput = field.UseFreeTextSearchInput ?? false,
                    LeftPad = field.LeftPad ?? false,
                    LeftPadChar = field.LeftPadChar ?? "",
                    RightPad = field.RightPad ?? false,
                    RightPadChar = field.RightPadChar ?? "",
                    ChoiceListFromExternalDataSource = field.ChoiceListFromExternalDataSource ?? false,
                    ChoiceListFromIntegration = field.ChoiceListFromIntegration ?? false,
                    ExternalDataSourceId = field.ExternalDataSource?.ToString() ?? "",
                    ExternalDataTable = field.ExternalDataTable ?? "",
                    ExternalDataColumn = field.ExternalDataColumn ?? "",
                    MapToOutlookField = field.MapToOutlookField ?? false,
                    OutlookFieldName = field.OutlookFieldName ?? "",
                    RequiredEntryDependsOnFieldId = field.RequiredEntryDependsOnDocTypeFieldId?.ToString() ?? "",
                    RequiredEntryDependsOnValue = field.RequiredEntryDependsOnValue ?? "",
                    DuplicateValueDependsOnFieldId = field.DuplicateValueDependsOnDocTypeFieldId?.ToString() ?? "",
                    IntegrationApplicationId = GetIntegrationApplicationId(field),
                    IntegrationResourceType = GetIntegrationResourceType(field),
                    IntegrationResourceField = GetIntegrationResourceField(field),
                    WorkdayServiceOperation = GetWorkdayServiceOperation(field),
                    WorkdayServiceField = GetWorkdayServiceField(field),
                    TemplateField = field.TemplateField ?? true,
                    PrintEntry = field.PrintEntry ?? true,
                    TemplateFieldOrder = field.TemplateFieldOrder ?? 0,
                    FieldChoices = fieldChoices,
                    GlobalDocTypeFieldId = field.GlobalDocTypeFieldId,
                    FieldChoicesDependOnDocTypeFieldId = field.FieldChoicesDependOnDocTypeFieldId?.ToString() ?? "",
                    IntegrationBacked = field.IntegrationDataSource != null,
                    ChoiceListDependencyMode = Dravobex.ContentCentral.WebUI.Api.Helpers.ChoiceListFilterHelpers.MapChoiceListDependencyMode(field),
                    ChoiceListFilterRows = Dravobex.ContentCentral.WebUI.Api.Helpers.ChoiceListFilterHelpers.LoadChoiceListFilterRowsForField(field),
                    CanDelete = canDelete,
                    CanDeleteReason = canDeleteReason,
                    AllowFieldMappingToOutlook = docPropsSettings.AllowFieldMappingToOutlook,
                    FiePredictable = field.FiePredictable ?? false,
                    FieContextField = field.FieContextField ?? false,
                    FieLineItemContext = field.FieLineItemContext ?? false,
                    CheckForQuickBooksDuplicateValue = field.CheckForQuickBooksDuplicateValue ?? false,
                    QBFieldMappingVendor = field.QBFieldMappingVendor ?? "",
                    QBFieldMappingRefNumber = field.QBFieldMappingRefNumber ?? "",
                    QBFieldMappingTxnDate = field.QBFieldMappingTxnDate ?? "",
                    QBFieldMappingAmount = field.QBFieldMappingAmount ?? "",
                    BalanceCheckFieldId = field.BalanceCheckFieldId?.ToString() ?? ""
                };

                // The fully built response is returned through the controller's Success wrapper.
                return Success(response);
            }
            catch (Exception ex)
            {
                // The full exception is logged on the server side only.
                LogException(ex);
                // The client receives just the generic message looked up for this error code, with
                // none of the exception's detail.
                return Error("DOCTYPE_FIELD_ERROR", ErrorCodes.GenericMessageFor("DOCTYPE_FIELD_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
