/*
 * Handles an admin POST that creates a global document-type field. The caller must be an
 * administrator or hold the GlobalFields admin permission. The handler checks that the name is
 * unique and the data type is valid, then turns dozens of optional request values into concrete
 * defaults and passes them to a type-specific atomic setter (Numeric, Date, or Text as the
 * fallback). After that it adds the QuickBooks duplicate mapping, the auto-increment seed, the
 * external data source and integration settings, and the choice-list dependency mode. The field
 * and its filter rows are saved inside one transaction, while QuickBooks propagation and
 * integration choice loading run only after that commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Admin settings API controller
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        // -------------------------------------------------------------------
        // GLOBAL FIELDS CRUD
        // -------------------------------------------------------------------

        /// <summary>
        /// Create a new global field
        /// POST /api/react/admin/global-fields
        /// </summary>
        [HttpPost]
        [Route("global-fields")]
        public IHttpActionResult CreateGlobalField([FromBody] CreateGlobalFieldRequest request)
        {
            // Any exception thrown anywhere below, including inside the transaction block, ends in
            // the outer catch, which logs it and returns the generic GLOBAL_FIELD_CREATE_ERROR
            // response.
            try
            {
                // Authentication is checked before the request body is examined, so an anonymous
                // caller gets Unauthorized even when the body is invalid.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup entirely; every other user must hold
                // the GlobalFields permission type or receives Forbidden.
                bool isAdmin = user.IsAdministrator();
                if (!isAdmin)
                {
                    var userId = user.Id.Value;
                    var hasManageDocTypesPermission = AdminPermission.UserHasSpecifiedPermissions(userId,
                        AdminPermission.PermissionType.GlobalFields);
                    if (!hasManageDocTypesPermission)
                        return ForbiddenError("Access denied");
                }

                // Validate request
                if (request == null || string.IsNullOrWhiteSpace(request.Name))
                    return Error("INVALID_REQUEST", "Field name is required");

                // Check for duplicate field name
                var checkField = new DocTypeField();
                // Uniqueness is checked against the trimmed name, so " Amount " and "Amount"
                // collide; LoadGlobalField returning true means a global field with that name
                // already exists.
                if (checkField.LoadGlobalField(request.Name.Trim()))
                    return Error("DUPLICATE_ERROR", "A global field with this name already exists.");

                // Parse data type
                if (!Enum.TryParse<DocTypeFieldDataType>(request.DataType ?? "Text", true, out var dataType))
                    return Error("INVALID_DATA_TYPE", "Invalid data type");

                // AddNew puts the entity into insert state before any setter writes to it; the
                // later Save relies on this to create a new row.
                var newField = new DocTypeField();
                newField.AddNew();

                // The trimmed name is used consistently for the stored name and later for the
                // QuickBooks mapping comparison.
                var fldName = request.Name.Trim();
                // A missing or whitespace-only display name falls back to the field name, e.g.
                // Name "Invoice No", DisplayName "  " gives display name "Invoice No".
                var fldDisplayName = request.DisplayName?.Trim();
                if (string.IsNullOrWhiteSpace(fldDisplayName))
                    fldDisplayName = fldName;
                var fldFormat = request.Format ?? "";
                // When UseCustomMask is true and CustomMask is non-empty, the mask replaces Format
                // for any data type. Otherwise, for Text only, a Format that parses as a
                // CatalogTextFieldFormat name is converted by TextEnum2Format, and an unrecognised
                // string is stored as sent.
                var uiUseCustomMask = request.UseCustomMask ?? false;

                // Custom mask override
                if (uiUseCustomMask && !string.IsNullOrEmpty(request.CustomMask))
                    fldFormat = request.CustomMask;
                else if (dataType == DocTypeFieldDataType.Text && !string.IsNullOrEmpty(fldFormat))
                {
                    // Convert enum to string for legacy DB compatibility
                    if (Enum.TryParse<CatalogTextFieldFormat>(fldFormat, true, out var catalogFormat))
                        fldFormat = DocTypeField.TextEnum2Format(catalogFormat);
                }

                // The length default of 50 is only consumed by the Text setter; Numeric and Date
                // ignore it.
                var fldLength = request.Length ?? 50;
                var uiRequiredFldEntry = request.RequiredEntry ?? false;
                var uiEntryFldDefault = request.DefaultEntryValue ?? "";
                var uiDtFldDefEnabled = request.DefaultCurrentDate ?? false;
                var uiUseEntryListYN = request.UseEntryList ?? false;
                // The entry-list flags are linked: with UseEntryList false, both allow-new and
                // auto-add are forced false whatever the request says.
                bool uiAllowNewValueYN; bool uiAutoAddNewValueYN;
                if (!uiUseEntryListYN)
                    { uiAllowNewValueYN = false; uiAutoAddNewValueYN = false; }
                else
                {
                    // With an entry list enabled, AllowNewEntry defaults to true and auto-add
                    // requires allow-new, e.g. AllowNewEntry false with AddNewEntry true yields
                    // auto-add false.
                    uiAllowNewValueYN = request.AllowNewEntry ?? true;
                    uiAutoAddNewValueYN = uiAllowNewValueYN && (request.AddNewEntry ?? true);
                }
                var uiKeepSortedListYN = request.KeepFieldChoicesSorted ?? true;
                var uiMultiLineYN = request.MultiLineText ?? false;
                // The multi-line height default of 3 applies only to Text fields, alongside
                // MultiLineText.
                var uiMultiLineHeight = request.MultiLineTextHeight ?? 3;
                var uiTrueNumberFormatYN = request.UseNumberGroupSeparator ?? true;
                // The decimal length default of 2 and the zero-fill flag feed only the Numeric
                // setter.
                var uiDecimalLength = request.DecimalLength ?? 2;
                var uiZeroFillDecimalYN = request.ZeroFillDecimal ?? false;
                var fldAutoCaptureDate = request.AutoCaptureDate ?? false;
                var autoIncrementYN = request.AutoIncrement ?? false;
                // The start value default of 1 is applied further down, and only when the field is
                // Numeric with auto-increment on.
                var iFldAutoInitramt = request.StartValue ?? 1;
                var allowIncrementOverrideYN = request.AllowIncrementOverride ?? false;
                var uiCheckDupYN = request.CheckForDuplicateValue ?? false;
                var fldEditDup = request.RequireUniqueValue ?? false;
                var isLineItem = request.IsLineItem ?? false;
                var hideFieldInUI = request.HideFieldInUI ?? false;
                var allowMultiSelect = request.AllowMultiSelect ?? false;
                var useFreeTextSearchInput = request.UseFreeTextSearchInput ?? false;
                var uiTextOrNumBox1Pad = request.LeftPad ?? false;
                // Both pad characters default to "0"; they are passed to the Text setter together
                // with their pad flags.
                var uiTextOrNumBox1Char = request.LeftPadChar ?? "0";
                var uiTextOrNumBox2Pad = request.RightPad ?? false;
                var uiTextOrNumBox2Char = request.RightPadChar ?? "0";
                // fldNum carries the MultiLineTextWrap flag and is passed to the Text setter right
                // after the multi-line height.
                var fldNum = request.MultiLineTextWrap ?? false;
                var mapOutlookField = request.MapToOutlookField ?? false;
                DocTypeField.OutlookFieldType? fldOutlookField = null;
                var outlookFieldStr = request.OutlookFieldName ?? "";
                // The Outlook field is set only when mapping is requested and the name parses;
                // this TryParse overload is case-sensitive. An unrecognised name leaves
                // fldOutlookField null while mapOutlookField stays true.
                if (mapOutlookField && !string.IsNullOrEmpty(outlookFieldStr) &&
                    Enum.TryParse<DocTypeField.OutlookFieldType>(outlookFieldStr, out var outlookEnum))
                    fldOutlookField = outlookEnum;
                // The dependency ids arrive as strings; an empty or non-GUID value silently
                // becomes null rather than producing a validation error. The same pattern repeats
                // for the duplicate, choices and balance-check ids.
                Guid? globalFieldEditable = null;
                if (!string.IsNullOrEmpty(request.RequiredEntryDependsOnFieldId) &&
                    Guid.TryParse(request.RequiredEntryDependsOnFieldId, out var reqDepId))
                    globalFieldEditable = reqDepId;
                var fldDepValue = request.RequiredEntryDependsOnValue ?? "";
                Guid? fldDepFieldNoDupAllow = null;
                if (!string.IsNullOrEmpty(request.DuplicateValueDependsOnFieldId) &&
                    Guid.TryParse(request.DuplicateValueDependsOnFieldId, out var dupDepId))
                    fldDepFieldNoDupAllow = dupDepId;
                Guid? fldFieldChoicesDocTypeFieldId = null;
                if (!string.IsNullOrEmpty(request.FieldChoicesDependOnFieldId) &&
                    Guid.TryParse(request.FieldChoicesDependOnFieldId, out var choicesDepId))
                    fldFieldChoicesDocTypeFieldId = choicesDepId;
                var uiTemplateFieldYN = request.TemplateField ?? true;
                // The template order is read from the freshly added entity, so it is whatever that
                // new record holds, or 0 when null, rather than a request value.
                var ifldTemplateIndex = newField.TemplateFieldOrder ?? 0;
                var uiIsPrintFieldYN = request.PrintEntry ?? true;
                var prediction = request.FiePredictable ?? false;
                var contextField = request.FieContextField ?? false;
                // Line-item context can only be true when the field is also a context field, e.g.
                // FieLineItemContext true with FieContextField false gives false.
                var lineItemContext = (request.FieContextField ?? false) && (request.FieLineItemContext ?? false);
                Guid? balanceCheckField = null;
                if (!string.IsNullOrEmpty(request.BalanceCheckFieldId) &&
                    Guid.TryParse(request.BalanceCheckFieldId, out var balanceId))
                    balanceCheckField = balanceId;
                // When both the plain duplicate check and the QuickBooks duplicate check are
                // requested, the plain check wins and the QuickBooks flag is turned off.
                bool checkForQBDuplicateYN = request.CheckForQuickBooksDuplicateValue ?? false;
                if (uiCheckDupYN && checkForQBDuplicateYN) checkForQBDuplicateYN = false; // mutually exclusive
                // A missing choices list becomes an empty list, so the setters never receive null
                // for entryList.
                var entryList = request.FieldChoices ?? new List<string>();

                // Route to appropriate atomic setter based on data type
                switch (dataType)
                {
                    // Numeric fields receive no format, length or padding values, but they are the
                    // only type that receives auto-increment, number formatting and balance-check
                    // settings.
                    case DocTypeFieldDataType.Numeric:
                        newField.SetNumericAtomic(
                            null,
                            null,
                            globalFieldEditable,
                            fldDepValue,
                            fldName,
                            fldDisplayName,
                            autoIncrementYN,
                            allowIncrementOverrideYN,
                            uiTrueNumberFormatYN,
                            uiDecimalLength,
                            uiZeroFillDecimalYN,
                            uiCheckDupYN,
                            fldDepFieldNoDupAllow,
                            fldEditDup,
                            useFreeTextSearchInput,
                            uiUseEntryListYN,
                            allowMultiSelect,
                            uiAllowNewValueYN,
                            uiAutoAddNewValueYN,
                            uiRequiredFldEntry,
                            hideFieldInUI,
                            uiIsPrintFieldYN,
                            uiTemplateFieldYN,
                            ifldTemplateIndex,
                            uiEntryFldDefault,
                            uiKeepSortedListYN,
                            entryList,
                            mapOutlookField,
                            fldOutlookField,
                            isLineItem,
                            prediction,
                            contextField,
                            balanceCheckField,
                            lineItemContext);
                        break;

                    // Date fields receive the format together with the auto-capture and
                    // default-to-current-date flags.
                    case DocTypeFieldDataType.Date:
                        newField.SetDateAtomic(
                            null,
                            null,
                            globalFieldEditable,
                            fldDepValue,
                            fldName,
                            fldDisplayName,
                            fldFormat,
                            fldAutoCaptureDate,
                            uiDtFldDefEnabled,
                            uiCheckDupYN,
                            fldDepFieldNoDupAllow,
                            fldEditDup,
                            useFreeTextSearchInput,
                            uiUseEntryListYN,
                            allowMultiSelect,
                            uiAllowNewValueYN,
                            uiAutoAddNewValueYN,
                            uiRequiredFldEntry,
                            hideFieldInUI,
                            uiIsPrintFieldYN,
                            uiTemplateFieldYN,
                            ifldTemplateIndex,
                            uiEntryFldDefault,
                            uiKeepSortedListYN,
                            entryList,
                            mapOutlookField,
                            fldOutlookField,
                            isLineItem,
                            prediction,
                            contextField,
                            lineItemContext);
                        break;

                    // The default branch covers Text and any other value that parsed as
                    // DocTypeFieldDataType. It is the only setter given the field-choices
                    // dependency id, the custom-mask flag and the padding and multi-line settings.
                    default: // Text
                        newField.SetTextAtomic(
                            null,
                            null,
                            globalFieldEditable,
                            fldDepValue,
                            fldName,
                            fldDisplayName,
                            fldFormat,
                            uiUseCustomMask,
                            uiTextOrNumBox1Pad,
                            uiTextOrNumBox1Char,
                            uiTextOrNumBox2Pad,
                            uiTextOrNumBox2Char,
                            fldLength,
                            uiMultiLineYN,
                            uiMultiLineHeight,
                            fldNum,
                            uiCheckDupYN,
                            fldDepFieldNoDupAllow,
                            fldEditDup,
                            useFreeTextSearchInput,
                            uiUseEntryListYN,
                            allowMultiSelect,
                            fldFieldChoicesDocTypeFieldId,
                            uiAllowNewValueYN,
                            uiAutoAddNewValueYN,
                            uiRequiredFldEntry,
                            hideFieldInUI,
                            uiIsPrintFieldYN,
                            uiTemplateFieldYN,
                            ifldTemplateIndex,
                            uiEntryFldDefault,
                            uiKeepSortedListYN,
                            entryList,
                            null,
                            mapOutlookField,
                            fldOutlookField,
                            isLineItem,
                            prediction,
                            contextField,
                            lineItemContext);
                        break;
                }

                // Set fields not in atomic setters
                newField.FieldChoicesDependOnDocTypeFieldId = fldFieldChoicesDocTypeFieldId;

                // Quick Books duplicate checking only applies when this field is one of the mapped fields
                bool fieldNotMapped = false;
                // The QuickBooks check is kept only if this field's own name appears among the
                // four mapping names, compared case-insensitively. For example, name "Vendor" with
                // QBFieldMappingVendor "vendor" counts as mapped, and if no mapping names are sent
                // the set is empty and the field is unmapped.
                if (checkForQBDuplicateYN)
                {
                    var mappedFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    if (!string.IsNullOrEmpty(request.QBFieldMappingVendor))
                        mappedFieldNames.Add(request.QBFieldMappingVendor);
                    if (!string.IsNullOrEmpty(request.QBFieldMappingRefNumber))
                        mappedFieldNames.Add(request.QBFieldMappingRefNumber);
                    if (!string.IsNullOrEmpty(request.QBFieldMappingTxnDate))
                        mappedFieldNames.Add(request.QBFieldMappingTxnDate);
                    if (!string.IsNullOrEmpty(request.QBFieldMappingAmount))
                        mappedFieldNames.Add(request.QBFieldMappingAmount);
                    if (!mappedFieldNames.Contains(fldName))
                        fieldNotMapped = true;
                }

                // An unmapped field stores false, and its mappings are not copied.
                // checkForQBDuplicateYN itself is not reset, so the propagation after the save
                // still depends only on the request flag.
                newField.CheckForQuickBooksDuplicateValue = fieldNotMapped ? false : checkForQBDuplicateYN;
                if (checkForQBDuplicateYN && !fieldNotMapped)
                {
                    newField.QBFieldMappingVendor = request.QBFieldMappingVendor;
                    newField.QBFieldMappingRefNumber = request.QBFieldMappingRefNumber;
                    newField.QBFieldMappingTxnDate = request.QBFieldMappingTxnDate;
                    newField.QBFieldMappingAmount = request.QBFieldMappingAmount;
                }

                // Set auto-increment start value on both config and current numeric value
                if (dataType == DocTypeFieldDataType.Numeric && autoIncrementYN)
                {
                    // The configured start value and the current numeric value record are seeded
                    // with the same number, e.g. StartValue 1000 sets both to 1000.
                    newField.StartValue = iFldAutoInitramt;
                    newField.DocTypeFieldCurrentNumericValue.CurrentValue = iFldAutoInitramt;
                }

                // External Data Source
                var uiChoiceListFromExtDataSrc = request.ChoiceListFromExternalDataSource ?? false;
                // The external-source flag is always written, even when false. When it is true, an
                // unparseable source id leaves ExternalDataSource untouched, and the table and
                // column default to empty strings.
                newField.ChoiceListFromExternalDataSource = uiChoiceListFromExtDataSrc;
                if (uiChoiceListFromExtDataSrc)
                {
                    if (!string.IsNullOrEmpty(request.ExternalDataSourceId) &&
                        Guid.TryParse(request.ExternalDataSourceId, out var uiExtDataSrcId))
                        newField.ExternalDataSource = uiExtDataSrcId;
                    newField.ExternalDataTable = request.ExternalDataTable ?? "";
                    newField.ExternalDataColumn = request.ExternalDataColumn ?? "";
                }

                // Integration
                var uiChoiceListFromIntegration = request.ChoiceListFromIntegration ?? false;
                // SaveFieldIntegrationRecord is called before newField.Save and outside the
                // transaction below, and only when an integration application id is supplied.
                newField.ChoiceListFromIntegration = uiChoiceListFromIntegration;
                if (uiChoiceListFromIntegration && !string.IsNullOrEmpty(request.IntegrationApplicationId))
                {
                    SaveFieldIntegrationRecord(newField,
                        request.IntegrationApplicationId,
                        request.IntegrationResourceType,
                        request.IntegrationResourceField,
                        request.WorkdayServiceOperation,
                        request.WorkdayServiceField);
                }

                // ---------------- Entry-list Auto-Filter (dependent dropdowns) ----------------
                // Decide DocTypeField.ChoiceListDependencyMode. When the caller doesn't send
                // ChoiceListDependencyMode at all (null), the mode follows FieldChoicesDependOnDocTypeFieldId.

                bool modeWasProvided = request.ChoiceListDependencyMode != null;
                // A null filter-row list means the rows are left alone, while a non-null list,
                // even an empty one, is persisted after the save.
                bool filterRowsProvided = request.ChoiceListFilterRows != null;

                if (modeWasProvided)
                {
                    DocTypeField.ChoiceListDependencyModeType? parsedMode;
                    // parsedMode is nullable, so a value the helper accepts can also clear the
                    // mode; anything it rejects stops the request with VALIDATION_ERROR before
                    // anything is saved.
                    if (!ChoiceListFilterHelpers.TryParseClientMode(request.ChoiceListDependencyMode, out parsedMode))
                    {
                        return Error("VALIDATION_ERROR",
                            $"Invalid choiceListDependencyMode value: '{request.ChoiceListDependencyMode}'. Expected 'parentValue', 'criteria', or empty string.");
                    }

                    // Server-side validation: Criteria mode requires an external data source.
                    if (parsedMode == DocTypeField.ChoiceListDependencyModeType.Criteria && !uiChoiceListFromExtDataSrc)
                    {
                        // Criteria mode is tied to the external data source flag, so a field whose
                        // choices come from an integration or a plain entry list cannot use it.
                        return Error("VALIDATION_ERROR",
                            "Criteria mode requires choiceListFromExternalDataSource=true. Integration and entry-list-only sources are not supported by the criteria builder.");
                    }

                    // The parsed mode overwrites whatever the setters may have left on the entity.
                    newField.ChoiceListDependencyModeEnum = parsedMode;

                    // Clear the DTF FK in Criteria mode so it never pairs with criteria rows.
                    if (parsedMode == DocTypeField.ChoiceListDependencyModeType.Criteria)
                        newField.FieldChoicesDependOnDocTypeFieldId = null;
                }
                else
                {
                    // Legacy path — derive the mode from FieldChoicesDependOnDocTypeFieldId.
                    var preexistingFk = newField.FieldChoicesDependOnDocTypeFieldId;
                    // Without an explicit mode, a field-choices dependency id from the request
                    // implies ParentValue mode. This holds for every data type, because the id is
                    // assigned to the entity after the setter regardless of type.
                    if (preexistingFk != null)
                        newField.ChoiceListDependencyModeEnum = DocTypeField.ChoiceListDependencyModeType.ParentValue;
                    else
                        newField.ChoiceListDependencyModeEnum = null;
                }

                // The effective mode is read back from the entity so that both the explicit and
                // the derived paths feed the same criteria decision.
                var effectiveMode = newField.ChoiceListDependencyModeEnum;
                bool isCriteriaMode = effectiveMode == DocTypeField.ChoiceListDependencyModeType.Criteria;

                // Filter rows are validated only in Criteria mode. In other modes a supplied list
                // skips validation but is still handed to the persist helper with isCriteriaMode
                // false.
                if (filterRowsProvided && isCriteriaMode)
                {
                    var modelErrors = ChoiceListFilterHelpers.ValidateChoiceListFilterRows(request.ChoiceListFilterRows);
                    if (modelErrors.Count > 0)
                    {
                        // All validation messages are returned together, joined with "<br />" for
                        // display in the client.
                        return Error("VALIDATION_ERROR",
                            string.Join("<br />", modelErrors));
                    }
                }

                // Persist save + dependent-rows delta inside one transaction so the field + its
                // criteria rows commit atomically.
                using (var tr = new DatabaseTransactionScope())
                {
                    // The field is saved first so that it has an identity before its dependent
                    // filter rows are written.
                    newField.Save();

                    if (filterRowsProvided)
                    {
                        ChoiceListFilterHelpers.PersistChoiceListFilterRows(
                            newField,
                            request.ChoiceListFilterRows,
                            isCriteriaMode);
                    }

                    // Complete is reached only when both writes succeed; an exception before it
                    // skips Complete and falls through to the outer catch.
                    tr.Complete();
                }

                // Propagation runs after the commit and outside the transaction. It receives the
                // request's raw mapping names and a fresh empty case-insensitive set.
                if (checkForQBDuplicateYN)
                {
                    PropagateQBDuplicateSettings(
                        newField,
                        true,
                        null,
                        request.QBFieldMappingVendor,
                        request.QBFieldMappingRefNumber,
                        request.QBFieldMappingTxnDate,
                        request.QBFieldMappingAmount,
                        new HashSet<string>(StringComparer.OrdinalIgnoreCase));
                }

                // Populate the field choices from the integration
                if (uiChoiceListFromIntegration)
                {
                    // Failures while loading choices from the integration are swallowed, so the
                    // response still reports success for a field that has already been committed.
                    try { newField.GetLocalOrSharedFieldChoices(null, null, null, false, null); }
                    catch { /* non-fatal */ }
                }

                // The response carries the new field's id as a string so that the client can
                // navigate to or reference the created field.
                return this.Success(new
                {
                    DocTypeFieldId = newField.Id.Value.ToString(),
                    Message = "Global field created successfully"
                });
            }
            catch (Exception ex)
            {
                // The exception is only logged; the client receives the generic message for the
                // error code rather than the exception text.
                LogException(ex);
                return Error("GLOBAL_FIELD_CREATE_ERROR",
                    ErrorCodes.GenericMessageFor("GLOBAL_FIELD_CREATE_ERROR"));
            }
        }
    }
}
