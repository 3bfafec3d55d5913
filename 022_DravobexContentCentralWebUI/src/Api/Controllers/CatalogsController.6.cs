/*
 * Handles a PUT that updates one field of a document type and returns a success message or a coded
 * error. The request is treated as a partial patch: for nearly every setting a non-null request
 * value wins, otherwise the stored value is kept, and otherwise a fixed default is used. The
 * merged values go to a setter chosen by data type. After that, QuickBooks duplicate roles,
 * external and integration choice sources, the auto-increment start, and the choice-list
 * dependency mode are applied to the loaded field. The field save, rename commands and filter rows
 * then run inside one database transaction, and QuickBooks role settings are pushed to related
 * fields only after that transaction has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        #region Document Type Fields

        /// <summary>
        /// Update a document type field
        /// PUT api/react/catalogs/doctypes/{docTypeId}/fields/{fieldId}
        /// </summary>
        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/fields/{fieldId:guid}")]
        [FilingConfigurationLockFilter]
        public IHttpActionResult UpdateDocTypeField(Guid docTypeId, Guid fieldId, [FromBody] UpdateDocTypeFieldRequest request)
        {
            // Every exception thrown below, including ones from the data layer, is caught at the
            // end and turned into a generic UPDATE_FIELD_ERROR response.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // This first gate admits administrators and users holding the Catalogs admin
                // permission. A second, per-document-type check runs later, after the field has
                // been loaded.
                if (!currentUser.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Catalogs))
                {
                    return ForbiddenError("You do not have permission to update document type fields");
                }

                // A missing field returns 404 before the document-type ownership check and before
                // the per-document-type access check run.
                var field = new DocTypeField();
                if (!field.LoadByPrimaryKey(fieldId))
                {
                    return NotFoundError("Field not found");
                }

                // Verify the field belongs to the specified document type
                if (field.DocTypeId != docTypeId)
                {
                    return Error("VALIDATION_ERROR", "Field does not belong to this document type");
                }

                // This check runs only after the field is known to belong to docTypeId, so the
                // access decision always concerns the field's own document type.
                if (!HasCatalogAdminAccessToDocType(currentUser, docTypeId))
                {
                    return ForbiddenError("You do not have permission to update document type fields");
                }

                // The pre-update name is kept so that a rename can be detected after the save and
                // download commands regenerated.
                var oldName = field.Name;
                // A null Name keeps the stored name. A whitespace-only Name trims to "" and fails
                // the check below rather than falling back, so "   " produces "Field name is
                // required".
                var fieldName = request.Name?.Trim() ?? field.Name;
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    return Error("VALIDATION_ERROR", "Field name is required");
                }

                // Check for duplicate name (if name is changing)
                if (!string.IsNullOrWhiteSpace(request.Name) && request.Name.Trim() != field.Name)
                {
                    var existingField = new DocTypeField();
                    if (existingField.LoadByDocTypeAndName(docTypeId, request.Name.Trim()))
                    {
                        return Error("DUPLICATE_ERROR", "A field with this name already exists in this document type");
                    }
                }

                // The data type is parsed case-insensitively, so "numeric" selects Numeric. When
                // DataType is omitted, the stored enum's name is parsed back into the same value.
                var requestedDataType = request.DataType ?? field.DataTypeEnum.ToString();
                DocTypeFieldDataType dataType;
                if (!Enum.TryParse(requestedDataType, true, out dataType))
                {
                    return Error("INVALID_DATA_TYPE", "Invalid data type");
                }

                // A blank display name falls back to the field name. For example, DisplayName " "
                // with Name "Total" stores "Total" as the display name.
                var displayName = request.DisplayName?.Trim() ?? field.DisplayName;
                if (string.IsNullOrWhiteSpace(displayName))
                {
                    displayName = fieldName;
                }

                // Format precedence: a non-empty CustomMask wins when custom masks are on.
                // Otherwise, for Text fields, a Format that parses as a CatalogTextFieldFormat
                // name is converted to its mask. In every other case the raw request Format, the
                // stored format, or "" is used as is.
                var format = request.Format ?? field.Format ?? "";
                var useCustomMask = request.UseCustomMask ?? (field.UseCustomMask ?? false);
                if (useCustomMask && !string.IsNullOrEmpty(request.CustomMask))
                {
                    format = request.CustomMask;
                }
                else if (dataType == DocTypeFieldDataType.Text && !string.IsNullOrEmpty(request.Format))
                {
                    // Convert CatalogTextFieldFormat enum names to format masks
                    CatalogTextFieldFormat catalogFormat;
                    if (Enum.TryParse(request.Format, true, out catalogFormat))
                    {
                        format = DocTypeField.TextEnum2Format(catalogFormat);
                    }
                }
                // Each line below applies the same merge rule: request value, else stored value,
                // else the literal default shown. The defaults differ per setting (for example
                // KeepFieldChoicesSorted and PrintEntry default to true).
                var length = request.Length ?? (field.Length ?? 0);
                var requiredEntry = request.RequiredEntry ?? (field.RequiredEntry ?? false);
                var defaultEntryValue = request.DefaultEntryValue ?? field.DefaultEntryValue ?? "";
                var defaultCurrentDate = request.DefaultCurrentDate ?? (field.DefaultCurrentDate ?? false);
                var useEntryList = request.UseEntryList ?? (field.UseEntryList ?? false);
                // AllowNewEntry and AddNewEntry are only relevant when UseEntryList is true
                var allowNewEntry = useEntryList ? (request.AllowNewEntry ?? (field.AllowNewEntry ?? true)) : false;
                var addNewEntry = useEntryList && allowNewEntry ? (request.AddNewEntry ?? (field.AddNewEntry ?? true)) : false;
                var keepFieldChoicesSorted = request.KeepFieldChoicesSorted ?? (field.KeepFieldChoicesSorted ?? true);
                var multiLineText = request.MultiLineText ?? (field.MultiLineText ?? false);
                var multiLineTextHeight = request.MultiLineTextHeight ?? (field.MultiLineTextHeight ?? 3);
                var useNumberGroupSeparator = request.UseNumberGroupSeparator ?? (field.UseNumberGroupSeparator ?? true);
                var decimalLength = request.DecimalLength ?? (field.DecimalLength ?? 0);
                var zeroFillDecimal = request.ZeroFillDecimal ?? (field.ZeroFillDecimal ?? false);
                var autoCaptureDate = request.AutoCaptureDate ?? (field.AutoCaptureDate ?? false);
                var autoIncrement = request.AutoIncrement ?? (field.AutoIncrement ?? false);
                // StartValue is carried as a long with a default of 1 and is narrowed to int here.
                // That int is also what gets written to the current counter further down.
                var startValue = (int)(request.StartValue ?? (field.StartValue ?? 1L));
                var allowIncrementOverride = request.AllowIncrementOverride ?? (field.AllowIncrementOverride ?? false);
                // The stored CheckForDuplicateValue is nullable, so "== true" treats null as
                // false.
                var checkForDuplicateValue = request.CheckForDuplicateValue ?? (field.CheckForDuplicateValue == true);
                var requireUniqueValue = request.RequireUniqueValue ?? (field.RequireUniqueValue ?? false);
                var isLineItem = request.IsLineItem ?? (field.IsLineItem ?? false);
                var hideFieldInUI = request.HideFieldInUI ?? (field.HideFieldInUI ?? false);
                var allowMultiSelect = request.AllowMultiSelect ?? (field.AllowMultiSelect ?? false);
                var templateField = request.TemplateField ?? (field.TemplateField ?? true);
                var templateFieldOrder = request.TemplateFieldOrder ?? (field.TemplateFieldOrder ?? 0);
                var printEntry = request.PrintEntry ?? (field.PrintEntry ?? true);
                var fiePredictable = request.FiePredictable ?? (field.FiePredictable ?? false);
                var fieContextField = request.FieContextField ?? (field.FieContextField ?? false);
                // The line-item context flag only survives when FieContextField is true, and is
                // otherwise stored as false.
                var fieLineItemContext = fieContextField ? (request.FieLineItemContext ?? (field.FieLineItemContext ?? false)) : false;
                // A BalanceCheckFieldId string present in the request replaces the stored link. A
                // string that does not parse as a GUID, including "", clears the link to null.
                // Omitting the property keeps the stored link.
                var balanceCheckFieldId = field.BalanceCheckFieldId;
                if (request.BalanceCheckFieldId != null)
                {
                    Guid tempBalId;
                    balanceCheckFieldId = Guid.TryParse(request.BalanceCheckFieldId, out tempBalId) ? tempBalId : (Guid?)null;
                }

                // QuickBooks duplicate checking is turned off whenever the document duplicate
                // check is on, so the two checks are never both enabled for the field.
                var checkForQBDuplicateValue = request.CheckForQuickBooksDuplicateValue ?? (field.CheckForQuickBooksDuplicateValue == true);
                // Force QB duplicate off when CCDoc dup is on
                if (checkForDuplicateValue && checkForQBDuplicateValue) checkForQBDuplicateValue = false;

                // --- Build set of existing role mapping names for this doctype ---
                var existingRoleMappingNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // Snapshot of the role mapping names held before this update, compared
                // case-insensitively and without the field's own name. For example, with Vendor
                // "VendorName", Amount "Total" and this field named "Total", the set is
                // {"VendorName"}. It is later used to sync or clear related fields.
                if (!string.IsNullOrEmpty(field.QBFieldMappingVendor))
                    existingRoleMappingNames.Add(field.QBFieldMappingVendor);
                if (!string.IsNullOrEmpty(field.QBFieldMappingRefNumber))
                    existingRoleMappingNames.Add(field.QBFieldMappingRefNumber);
                if (!string.IsNullOrEmpty(field.QBFieldMappingTxnDate))
                    existingRoleMappingNames.Add(field.QBFieldMappingTxnDate);
                if (!string.IsNullOrEmpty(field.QBFieldMappingAmount))
                    existingRoleMappingNames.Add(field.QBFieldMappingAmount);
                existingRoleMappingNames.Remove(field.Name); // Exclude self

                // An omitted choice list is filled from the field's existing local or shared
                // choices, but only when the entry list is on. Any exception during that load is
                // ignored, leaving the list empty.
                List<string> fieldChoices = request.FieldChoices;
                if (fieldChoices == null && useEntryList)
                {
                    // Load existing field choices from the actual document type field
                    try
                    {
                        string existingChoices = field.GetLocalOrSharedFieldChoices(null, null, null, false);
                        if (!string.IsNullOrEmpty(existingChoices))
                        {
                            fieldChoices = field.GetFieldChoicesAsList(existingChoices);
                        }
                    }
                    catch { }
                }
                // The setters never receive null choices. With the entry list off and no list in
                // the request, an empty list is passed.
                fieldChoices = fieldChoices ?? new List<string>();

                // The same rule as for the balance-check link applies to each dependency GUID
                // below: an omitted property keeps the stored value, and a present but unparseable
                // string clears it to null.
                Guid? requiredEntryDependsOnDocTypeFieldId = field.RequiredEntryDependsOnDocTypeFieldId;
                if (request.RequiredEntryDependsOnFieldId != null)
                {
                    Guid parsedId;
                    requiredEntryDependsOnDocTypeFieldId = Guid.TryParse(request.RequiredEntryDependsOnFieldId, out parsedId) ? parsedId : (Guid?)null;
                }

                // A dependency value that is null in both the request and the field is stored as
                // an empty string.
                string requiredEntryDependsOnValue = request.RequiredEntryDependsOnValue ?? field.RequiredEntryDependsOnValue ?? "";

                Guid? duplicateValueDependsOnDocTypeFieldId = field.DuplicateValueDependsOnDocTypeFieldId;
                if (request.DuplicateValueDependsOnFieldId != null)
                {
                    Guid parsedId;
                    duplicateValueDependsOnDocTypeFieldId = Guid.TryParse(request.DuplicateValueDependsOnFieldId, out parsedId) ? parsedId : (Guid?)null;
                }

                // This parent link is only passed to the Text setter, so it is also assigned
                // directly after the switch to cover Numeric and Date fields.
                Guid? fieldChoicesDependOnDocTypeFieldId = field.FieldChoicesDependOnDocTypeFieldId;
                if (request.FieldChoicesDependOnDocTypeFieldId != null)
                {
                    Guid parsedId;
                    fieldChoicesDependOnDocTypeFieldId = Guid.TryParse(request.FieldChoicesDependOnDocTypeFieldId, out parsedId) ? parsedId : (Guid?)null;
                }

                Guid? globalDocTypeFieldId = field.GlobalDocTypeFieldId;
                if (request.GlobalDocTypeFieldId != null)
                {
                    Guid parsedId;
                    globalDocTypeFieldId = Guid.TryParse(request.GlobalDocTypeFieldId, out parsedId) ? parsedId : (Guid?)null;
                }

                var useFreeTextSearchInput = request.UseFreeTextSearchInput ?? (field.UseFreeTextSearchInput ?? false);
                var leftPad = request.LeftPad ?? (field.LeftPad ?? false);
                // Pad characters default to "0" when neither the request nor the field supplies
                // one.
                var leftPadChar = request.LeftPadChar ?? field.LeftPadChar ?? "0";
                var rightPad = request.RightPad ?? (field.RightPad ?? false);
                var rightPadChar = request.RightPadChar ?? field.RightPadChar ?? "0";
                var multiLineTextWrap = request.MultiLineTextWrap ?? (field.MultiLineTextWrap ?? false);
                var mapToOutlookField = request.MapToOutlookField ?? (field.MapToOutlookField ?? false);
                DocTypeField.OutlookFieldType? outlookFieldType = null;
                var outlookFieldName = request.OutlookFieldName ?? field.OutlookFieldName ?? "";
                DocTypeField.OutlookFieldType parsedOutlookType;
                // The Outlook type is set only when mapping is on and the name parses,
                // case-sensitively, as an OutlookFieldType. Otherwise null is passed, even if
                // mapping is enabled.
                if (mapToOutlookField && !string.IsNullOrEmpty(outlookFieldName) && Enum.TryParse(outlookFieldName, out parsedOutlookType))
                {
                    outlookFieldType = parsedOutlookType;
                }
                // External data source and integration source
                var choiceListFromExternalDataSource = request.ChoiceListFromExternalDataSource ?? (field.ChoiceListFromExternalDataSource ?? false);
                var choiceListFromIntegration = request.ChoiceListFromIntegration ?? (field.ChoiceListFromIntegration ?? false);
                Guid? externalDataSource = field.ExternalDataSource;
                Guid parsedExtId;
                // Unlike the other GUID links, an empty or unparseable ExternalDataSourceId keeps
                // the stored source instead of clearing it.
                if (!string.IsNullOrEmpty(request.ExternalDataSourceId) && Guid.TryParse(request.ExternalDataSourceId, out parsedExtId))
                    externalDataSource = parsedExtId;
                var externalDataTable = request.ExternalDataTable ?? field.ExternalDataTable ?? "";
                var externalDataColumn = request.ExternalDataColumn ?? field.ExternalDataColumn ?? "";

                // Any data type other than Numeric and Date, Text included, goes to the Text
                // setter. Only the Numeric setter receives the balance-check link. Only Date
                // receives the date-capture flags. Only Text receives length, padding, multiline
                // and the parent choice link.
                switch (dataType)
                {
                    case DocTypeFieldDataType.Numeric:
                        // Auto-increment settings are passed here, but the start value itself is
                        // handled after the switch and only when the request supplies it.
                        field.SetNumericAtomic(
                            docTypeId, 
                            globalDocTypeFieldId, 
                            requiredEntryDependsOnDocTypeFieldId, 
                            requiredEntryDependsOnValue, 
                            fieldName, 
                            displayName, 
                            autoIncrement, 
                            allowIncrementOverride, 
                            useNumberGroupSeparator, 
                            decimalLength, 
                            zeroFillDecimal, 
                            checkForDuplicateValue, 
                            duplicateValueDependsOnDocTypeFieldId, 
                            requireUniqueValue, 
                            useFreeTextSearchInput, 
                            useEntryList, 
                            allowMultiSelect, 
                            allowNewEntry, 
                            addNewEntry, 
                            requiredEntry, 
                            hideFieldInUI, 
                            printEntry, 
                            templateField, 
                            templateFieldOrder, 
                            defaultEntryValue, 
                            keepFieldChoicesSorted, 
                            fieldChoices, 
                            mapToOutlookField, 
                            outlookFieldType, 
                            isLineItem, 
                            fiePredictable, 
                            fieContextField, 
                            balanceCheckFieldId, 
                            fieLineItemContext);
                        break;

                    case DocTypeFieldDataType.Date:
                        // Date fields take the merged format string, so a custom mask or raw
                        // Format from the request reaches the date setter unchanged.
                        field.SetDateAtomic(
                            docTypeId, 
                            globalDocTypeFieldId, 
                            requiredEntryDependsOnDocTypeFieldId, 
                            requiredEntryDependsOnValue, 
                            fieldName, 
                            displayName, 
                            format, 
                            autoCaptureDate, 
                            defaultCurrentDate, 
                            checkForDuplicateValue, 
                            duplicateValueDependsOnDocTypeFieldId, 
                            requireUniqueValue, 
                            useFreeTextSearchInput, 
                            useEntryList, 
                            allowMultiSelect, 
                            allowNewEntry, 
                            addNewEntry, 
                            requiredEntry, 
                            hideFieldInUI, 
                            printEntry, 
                            templateField, 
                            templateFieldOrder, 
                            defaultEntryValue, 
                            keepFieldChoicesSorted, 
                            fieldChoices, 
                            mapToOutlookField, 
                            outlookFieldType, 
                            isLineItem, 
                            fiePredictable, 
                            fieContextField, 
                            fieLineItemContext);
                        break;

                    default: // Text
                        // The literal null argument is passed as is for every Text update.
                        field.SetTextAtomic(
                            docTypeId, 
                            globalDocTypeFieldId, 
                            requiredEntryDependsOnDocTypeFieldId, 
                            requiredEntryDependsOnValue, 
                            fieldName, 
                            displayName, 
                            format, 
                            useCustomMask, 
                            leftPad, 
                            leftPadChar, 
                            rightPad, 
                            rightPadChar, 
                            length, 
                            multiLineText, 
                            multiLineTextHeight, 
                            multiLineTextWrap, 
                            checkForDuplicateValue, 
                            duplicateValueDependsOnDocTypeFieldId, 
                            requireUniqueValue, 
                            useFreeTextSearchInput, 
                            useEntryList, 
                            allowMultiSelect, 
                            fieldChoicesDependOnDocTypeFieldId, 
                            allowNewEntry, 
                            addNewEntry, 
                            requiredEntry, 
                            hideFieldInUI, 
                            printEntry, 
                            templateField, 
                            templateFieldOrder, 
                            defaultEntryValue, 
                            keepFieldChoicesSorted, 
                            fieldChoices, 
                            null, 
                            mapToOutlookField, 
                            outlookFieldType, 
                            isLineItem, 
                            fiePredictable, 
                            fieContextField, 
                            fieLineItemContext);
                        break;
                }

                // Assigning after the switch applies the parent choice link for every data type.
                // The criteria branch further down may still reset it to null.
                field.FieldChoicesDependOnDocTypeFieldId = fieldChoicesDependOnDocTypeFieldId;

                // --- QB Duplicate: role mapping with cross-doctype sync ---
                var qbDupVendor = checkForQBDuplicateValue ? (request.QBFieldMappingVendor ?? field.QBFieldMappingVendor) : null;
                var qbDupRefNumber = checkForQBDuplicateValue ? (request.QBFieldMappingRefNumber ?? field.QBFieldMappingRefNumber) : null;
                var qbDupTxnDate = checkForQBDuplicateValue ? (request.QBFieldMappingTxnDate ?? field.QBFieldMappingTxnDate) : null;
                var qbDupAmount = checkForQBDuplicateValue ? (request.QBFieldMappingAmount ?? field.QBFieldMappingAmount) : null;

                bool qbRoleMappingChanged = false;

                // Server-side: enforce role uniqueness within this doctype
                if (checkForQBDuplicateValue)
                {
                    // The field must itself fill one of the four roles. For example, with Vendor
                    // "Vendor" and Amount "Total", a field named "Invoice No" is in no role, so
                    // the flag below is set and checking is switched off.
                    var newMappedNameUpdate = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    if (!string.IsNullOrEmpty(qbDupVendor)) newMappedNameUpdate.Add(qbDupVendor);
                    if (!string.IsNullOrEmpty(qbDupRefNumber)) newMappedNameUpdate.Add(qbDupRefNumber);
                    if (!string.IsNullOrEmpty(qbDupTxnDate)) newMappedNameUpdate.Add(qbDupTxnDate);
                    if (!string.IsNullOrEmpty(qbDupAmount)) newMappedNameUpdate.Add(qbDupAmount);

                    if (!newMappedNameUpdate.Contains(field.Name))
                    {
                        // Here the flag means the field's own name is missing from the mapped
                        // roles. It causes the check to be stored as false and all four mappings
                        // to be cleared.
                        qbRoleMappingChanged = true; // Primary field not assigned to any role
                    }
                }

                // ALWAYS write CheckForQuickBooksDuplicateValue (flips to false when CCDoc dup is on)
                field.CheckForQuickBooksDuplicateValue = qbRoleMappingChanged ? false : checkForQBDuplicateValue;

                // Apply or clear QB field mappings
                if (checkForQBDuplicateValue && !qbRoleMappingChanged)
                {
                    // Role mappings are kept only when checking stays on and the field holds a
                    // role. Every other path nulls all four mappings.
                    field.QBFieldMappingVendor = qbDupVendor;
                    field.QBFieldMappingRefNumber = qbDupRefNumber;
                    field.QBFieldMappingTxnDate = qbDupTxnDate;
                    field.QBFieldMappingAmount = qbDupAmount;
                }
                else
                {
                    field.QBFieldMappingVendor = null;
                    field.QBFieldMappingRefNumber = null;
                    field.QBFieldMappingTxnDate = null;
                    field.QBFieldMappingAmount = null;
                }

                // External data source (external payload)
                if (choiceListFromExternalDataSource)
                {
                    // Table, column and source id are written only while the external source is
                    // enabled. Turning it off clears just the flag and leaves the loaded values on
                    // the field.
                    field.ChoiceListFromExternalDataSource = true;
                    field.ExternalDataSource = externalDataSource;
                    field.ExternalDataTable = externalDataTable;
                    field.ExternalDataColumn = externalDataColumn;
                }
                else
                {
                    field.ChoiceListFromExternalDataSource = false;
                }

                // External integration mapping (separate row) + integration source bit.
                field.ChoiceListFromIntegration = choiceListFromIntegration;
                // An integration record is saved only when the integration source is on and an
                // application id is supplied. If the source is on but the id is empty, the else
                // branch still runs when a stored integration source exists, deleting its records.
                if (choiceListFromIntegration && !string.IsNullOrEmpty(request.IntegrationApplicationId))
                {
                    SaveIntegrationRecord(
                        field,
                        request.IntegrationApplicationId,
                        request.IntegrationResourceType,
                        request.IntegrationResourceField,
                        request.WorkdayServiceOperation,
                        request.WorkdayServiceField);
                }
                else if (field.IntegrationDataSource.HasValue)
                {
                    DeleteIntegrationRecords(field);
                    field.IntegrationDataSource = null;
                    field.IntegrationDataSourceType = null;
                }

                // For autoincrement fields, if StartValue was supplied, also update current value
                if (dataType == DocTypeFieldDataType.Numeric && autoIncrement && request.StartValue != null)
                {
                    // The current counter is reset along with the start value, but only for
                    // Numeric auto-increment fields whose request explicitly carries StartValue.
                    // An unchanged request leaves the running counter alone.
                    field.StartValue = startValue;
                    field.DocTypeFieldCurrentNumericValue.CurrentValue = startValue;
                }

                // Choice-list dependency mode (parent==value vs. criteria query).
                var requestedModeRaw = request.ChoiceListDependencyMode;
                // Property presence is detected by non-null values: an omitted mode keeps or
                // derives the stored mode, while an empty string reaches the parser.
                var requestHasModeKey = requestedModeRaw != null;
                var requestHasFilterRowsKey = request.ChoiceListFilterRows != null;
                DocTypeField.ChoiceListDependencyModeType? requestedMode = null;
                if (requestHasModeKey)
                {
                    // These validation errors return before Save, so the field row is not written
                    // even though the in-memory field has already been modified.
                    if (!ChoiceListFilterHelpers.TryParseClientMode(requestedModeRaw, out requestedMode))
                    {
                        return Error("VALIDATION_ERROR", $"Invalid choiceListDependencyMode value: '{requestedModeRaw}'. Expected 'parentValue', 'criteria', or empty string.");
                    }
                    // Criteria mode requires the choices to come from an external data source.
                    // Integration and plain entry lists are rejected with a validation error.
                    if (requestedMode == DocTypeField.ChoiceListDependencyModeType.Criteria && !choiceListFromExternalDataSource)
                    {
                        return Error(
                            "VALIDATION_ERROR",
                            "Criteria mode requires choiceListFromExternalDataSource=true. Integration and entry-list-only sources are not supported by the criteria builder.");
                    }
                    field.ChoiceListDependencyModeEnum = requestedMode;
                    if (requestedMode == DocTypeField.ChoiceListDependencyModeType.Criteria)
                    {
                        // In criteria mode the parent-value link is cleared, so the two dependency
                        // modes are never stored together.
                        field.FieldChoicesDependOnDocTypeFieldId = null;
                    }
                }
                else if (field.ChoiceListDependencyModeEnum != DocTypeField.ChoiceListDependencyModeType.Criteria)
                {
                    // Without a mode in the request, a stored Criteria mode is kept as is.
                    // Otherwise the mode follows the parent link: ParentValue when a parent field
                    // is set, null when none is.
                    field.ChoiceListDependencyModeEnum = field.FieldChoicesDependOnDocTypeFieldId != null
                        ? DocTypeField.ChoiceListDependencyModeType.ParentValue
                        : (DocTypeField.ChoiceListDependencyModeType?)null;
                }

                // Filter handling uses the mode after the branches above, so a stored Criteria
                // mode still counts when the request omits the mode.
                var effectiveModeForFilters = field.ChoiceListDependencyModeEnum;
                var effectiveIsCriteria = effectiveModeForFilters == DocTypeField.ChoiceListDependencyModeType.Criteria;

                // Validate filter rows BEFORE the transaction. Fail-fast with a
                // 400 carrying an aggregated error list.
                if (requestHasFilterRowsKey && effectiveIsCriteria)
                {
                    // Filter rows are validated only when they are sent and the mode is criteria.
                    // All row errors are joined with "<br />" into a single message.
                    var rowErrors = ChoiceListFilterHelpers.ValidateChoiceListFilterRows(request.ChoiceListFilterRows);
                    if (rowErrors.Count > 0)
                    {
                        return Error(
                            "VALIDATION_ERROR",
                            string.Join("<br />", rowErrors));
                    }
                }

                // Complete is reached only if Save, the rename commands and the filter-row
                // persistence all return without throwing.
                using (var scope = new DatabaseTransactionScope())
                {
                    field.Save();

                    // Propagate name changes to download commands
                    if (string.Compare(oldName, fieldName, StringComparison.CurrentCultureIgnoreCase) != default(int))
                    {
                        var docType = field.UpToDocTypeByDocTypeId;
                        if (docType != null)
                        {
                            ServiceCommand.CreateDocTypeUpdateCommands(docType, true, true);
                        }
                    }

                    if (requestHasFilterRowsKey)
                    {
                        // Rows are persisted whenever the request carries them, even outside
                        // criteria mode, with the criteria flag passed along to the helper.
                        ChoiceListFilterHelpers.PersistChoiceListFilterRows(field, request.ChoiceListFilterRows, effectiveIsCriteria);
                    }
                    scope.Complete();
                }
                
                // Propagate role mapping to/from related doctype fields
                if (checkForQBDuplicateValue)
                {
                    // Propagation runs after the transaction and is keyed on the merged request
                    // flag, not on the value stored for the field. The pre-update name set lets
                    // roles that were moved away be handled.
                    PropagateQBDuplicateSettings(field, false, docTypeId, qbDupVendor, qbDupRefNumber, qbDupTxnDate, qbDupAmount, existingRoleMappingNames);
                }
                else if (!checkForQBDuplicateValue && existingRoleMappingNames.Count > 0)
                {
                    // Related fields are cleared only when checking is off and the field
                    // previously shared roles with other names.
                    ClearQBDuplicateSettingsFromRelatedFields(field, false, docTypeId);
                }
                // The reload's result is discarded and any exception it throws is ignored, so it
                // cannot turn a saved update into an error response.
                try { field.GetLocalOrSharedFieldChoices(null, null, null, false); } catch { }

                return Success(new { Message = "Field updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client receives only the generic message for this code with status 400,
                // while the exception details go to the log.
                return Error("UPDATE_FIELD_ERROR", ErrorCodes.GenericMessageFor("UPDATE_FIELD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
