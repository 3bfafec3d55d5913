/*
 * Serves a GET endpoint that returns the field definitions of one document type, shaped for the
 * Catalogs search editor. The request must pass three gates in order: a signed-in user, catalog
 * access, and then a per-doctype access check once the doctype has been loaded. Loaded fields are
 * filtered, flattened into response objects with nulls replaced by defaults, sorted, and returned
 * with a count. Exceptions outside the per-field choice parsing are logged and reported as a
 * generic bad-request error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API controller for catalogs.
    /// </summary>
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Gets all fields of a document type for the Catalogs search editor.
        /// </summary>
        /// <param name="docTypeId">Document type GUID</param>
        /// <param name="includeLineItems">Whether to include line item fields (default: true)</param>
        /// <param name="includeFieldChoices">Whether to include field choices for dropdowns (default: true)</param>
        /// <returns>List of fields for the document type</returns>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/fields")]
        public IHttpActionResult GetDocTypeFields(Guid docTypeId, [FromUri] bool includeLineItems = true, [FromUri] bool includeFieldChoices = true)
        {
            // The outer try turns any exception from loading, mapping or sorting into a logged 400
            // response with the DOCTYPE_FIELDS_ERROR code instead of letting it propagate.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = user.IsAdministrator();
                // Because of the ||, the Catalogs permission lookup runs only for
                // non-administrators.
                bool hasCatalogAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Catalogs);

                if (!hasCatalogAccess)
                    return ForbiddenError("You do not have permission to view document type fields");

                // The general access check comes before this load, so a user without catalog
                // access gets 403 even for a doctype id that does not exist; only permitted users
                // can see the 404.
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // This check runs only after the load because it needs the loaded DocType object.
                if (!HasCatalogAdminAccessToDocType(user, docType))
                    return ForbiddenError("You do not have permission to view document type fields");

                var fields = new DocTypeFieldCollection();

                // If line items should be included, load all fields; otherwise just regular fields
                var lineItemType = includeLineItems ? DocTypeFieldLineItemType.Both : DocTypeFieldLineItemType.NonLineItem;
                // Only DocTypeFieldType.All rows are loaded. When includeLineItems is false,
                // line item fields are excluded at load time.
                fields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, lineItemType);

                // Results are gathered into a list so they can be sorted as a whole after the
                // loop.
                var results = new List<DocTypeFieldResponse>();

                foreach (DocTypeField field in fields)
                {
                    // Skip special result fields
                    if (DocTypeField.SpecialResultsFields != null && DocTypeField.SpecialResultsFields.Contains(field.Name))
                        continue;

                    // Ensure we have a valid field
                    if (!field.Id.HasValue || !field.DocTypeId.HasValue)
                        continue;

                    // Load field choices if requested
                    var fieldChoices = new List<string>();
                    // When includeFieldChoices is false, FieldChoices is still sent as an empty
                    // list, not null.
                    if (includeFieldChoices)
                    {
                        // Failures are contained per field, so one malformed choice string gives
                        // that field an empty list instead of failing the whole response.
                        try
                        {
                            var choicesStr = field.LocalOrSharedFieldChoices;
                            fieldChoices = !string.IsNullOrWhiteSpace(choicesStr)
                                ? field.GetFieldChoicesAsList(choicesStr) ?? new List<string>()
                                : new List<string>();
                        }
                        catch
                        {
                            fieldChoices = new List<string>();
                        }
                    }

                    // Nullable columns get fixed defaults, and not all of them are false or zero:
                    // UseNumberGroupSeparator, TemplateField and PrintEntry default to true,
                    // MultiLineTextHeight to 3 and StartValue to 1. Format has three cases. With
                    // UseCustomMask true, Format is "Custom" and the raw Format goes to
                    // CustomMask. For a Text field, the stored format is mapped through
                    // Format2TextEnum and sent as that enum's name. Otherwise the raw format
                    // string is sent, or "" when it is null.
                    var fieldResponse = new DocTypeFieldResponse
                    {
                        Id = field.Id.Value,
                        DocTypeId = field.DocTypeId.Value,
                        Name = field.Name,
                        DisplayName = field.DisplayName ?? field.Name ?? "",
                        DataType = field.DataTypeEnum.ToString(),
                        DataTypeEnum = (int)field.DataTypeEnum,
                        // For custom masks, show "Custom"; for text fields, show the text format name
                        Format = field.UseCustomMask == true
                            ? CatalogTextFieldFormat.Custom.ToString()
                            : (field.DataTypeEnum == DocTypeFieldDataType.Text
                                ? DocTypeField.Format2TextEnum(field.Format ?? "").ToString()
                                : field.Format ?? ""),
                        Length = field.Length ?? 0,
                        RequiredEntry = field.RequiredEntry ?? false,
                        DefaultEntryValue = field.DefaultEntryValue ?? "",
                        DefaultCurrentDate = field.DefaultCurrentDate ?? false,
                        UseEntryList = field.UseEntryList ?? false,
                        AllowNewEntry = field.AllowNewEntry ?? false,
                        AddNewEntry = field.AddNewEntry ?? false,
                        KeepFieldChoicesSorted = field.KeepFieldChoicesSorted ?? false,
                        UseCustomMask = field.UseCustomMask ?? false,
                        CustomMask = field.UseCustomMask == true ? (field.Format ?? "") : "",
                        MultiLineText = field.MultiLineText ?? false,
                        MultiLineTextHeight = field.MultiLineTextHeight ?? 3,
                        UseNumberGroupSeparator = field.UseNumberGroupSeparator ?? true,
                        DecimalLength = field.DecimalLength ?? 0,
                        ZeroFillDecimal = field.ZeroFillDecimal ?? false,
                        AutoCaptureDate = field.AutoCaptureDate ?? false,
                        AutoIncrement = field.AutoIncrement ?? false,
                        StartValue = (int)(field.StartValue ?? 1),
                        AllowIncrementOverride = field.AllowIncrementOverride ?? false,
                        CheckForDuplicateValue = field.CheckForDuplicateValue ?? false,
                        RequireUniqueValue = field.RequireUniqueValue ?? false,
                        IsLineItem = field.IsLineItem ?? false,
                        HideFieldInUI = field.HideFieldInUI ?? false,
                        AllowMultiSelect = field.AllowMultiSelect ?? false,
                        TemplateField = field.TemplateField ?? true,
                        PrintEntry = field.PrintEntry ?? true,
                        TemplateFieldOrder = field.TemplateFieldOrder ?? 0,
                        GlobalDocTypeFieldId = field.GlobalDocTypeFieldId,
                        FieldChoicesDependOnDocTypeFieldId = field.FieldChoicesDependOnDocTypeFieldId?.ToString() ?? "",
                        IntegrationBacked = field.IntegrationDataSource.HasValue
                    };

                    // Add choice list dependency fields
                    fieldResponse.ChoiceListDependencyMode = ChoiceListFilterHelpers.MapChoiceListDependencyMode(field);
                    // The filter rows are loaded by a separate helper call for each field, so the
                    // work grows with the number of fields returned.
                    fieldResponse.ChoiceListFilterRows = ChoiceListFilterHelpers.LoadChoiceListFilterRowsForField(field);

                    // Add FIE fields
                    fieldResponse.FiePredictable = field.FiePredictable ?? false;
                    fieldResponse.FieContextField = field.FieContextField ?? false;
                    fieldResponse.FieLineItemContext = field.FieLineItemContext ?? false;

                    // Add QuickBooks duplicate check and balance check fields
                    fieldResponse.CheckForQuickBooksDuplicateValue = field.CheckForQuickBooksDuplicateValue ?? false;
                    // Missing QuickBooks mapping strings are sent as "" so the client always
                    // receives strings.
                    fieldResponse.QBFieldMappingVendor = field.QBFieldMappingVendor ?? "";
                    fieldResponse.QBFieldMappingRefNumber = field.QBFieldMappingRefNumber ?? "";
                    fieldResponse.QBFieldMappingTxnDate = field.QBFieldMappingTxnDate ?? "";
                    fieldResponse.QBFieldMappingAmount = field.QBFieldMappingAmount ?? "";
                    // As with FieldChoicesDependOnDocTypeFieldId, a referenced field id is sent as
                    // its string form, or "" when unset.
                    fieldResponse.BalanceCheckFieldId = field.BalanceCheckFieldId?.ToString() ?? "";

                    // Choices are attached last. The list was already computed before the response
                    // object was built.
                    fieldResponse.FieldChoices = fieldChoices;

                    // Only fields that survived both skip checks reach this point, so the response
                    // can hold fewer fields than were loaded.
                    results.Add(fieldResponse);
                }

                // Sort by TemplateFieldOrder then by name
                results = results.OrderBy(f => f.TemplateFieldOrder).ThenBy(f => f.Name).ToList();

                // The list is ordered by TemplateFieldOrder and then by Name, and a field with no
                // stored order counts as 0. For example, orders 2 "Vendor", null "Date" and 0
                // "Amount" come out as Amount, Date, Vendor. TotalCount is the size of that
                // filtered list.
                return Success(new DocTypeFieldListResponse
                {
                    Fields = results,
                    DocTypeId = docTypeId,
                    DocTypeName = docType.Name,
                    TotalCount = results.Count
                });
            }
            catch (Exception ex)
            {
                // The exception is logged here before the response is built, because the response
                // itself carries only a generic message.
                LogException(ex);
                // The message comes from the generic lookup for the error code, and the details
                // argument is null, so no exception text is put into the response.
                return Error("DOCTYPE_FIELDS_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DOCTYPE_FIELDS_ERROR"), HttpStatusCode.BadRequest, null);
            }
        }
    }
}
