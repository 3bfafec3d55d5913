/*
 * Handles an HTTP PUT that edits an existing global document-type field. It authorizes the caller
 * and loads the field by GUID. It then merges each request property over the stored value, falling
 * back to a fixed default when both are null, and validates name uniqueness, data type and
 * choice-list dependency mode before writing the merged settings through the type-specific
 * Set*Atomic method. Inside a database transaction it saves the field, persists choice-list filter
 * rows, copies the settings onto every document-type field linked to this global field, and queues
 * doc-type update commands when the name changed. After the transaction it spreads or clears the
 * QB duplicate-check settings on related fields, and any unexpected exception is logged and turned
 * into a generic error response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Infragistics.Web.UI.GridControls;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
		/// <summary>
		/// Serves PUT global-fields/{id}, where id must be a GUID string. Most request properties
		/// are nullable, and a null property means keep the stored value, as the ?? chains below
		/// show.
		/// </summary>
		[HttpPut]
        [Route("global-fields/{id}")]
        [GlobalFilingConfigurationLockFilter]
        public IHttpActionResult UpdateGlobalField(string id, [FromBody] UpdateGlobalFieldRequest request)
        {
            // Any exception not handled earlier is caught at the bottom and turned into a logged
            // GLOBAL_FIELD_UPDATE_ERROR response, while the early returns give specific error
            // codes.
            try
            {
                var currentUser = this.GetCurrentUser();
                if (currentUser == null)
                {
                    return this.UnauthorizedError("Unauthorized");
                }

                // Administrators pass straight through; anyone else needs the GlobalFields admin
                // permission, checked by the user's Id value.
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.GlobalFields))
                {
                    return this.ForbiddenError("Access denied");
                }

                Guid fieldId;
                // A non-GUID id such as "abc" is rejected here, before any database read.
                if (!Guid.TryParse(id, out fieldId))
                {
                    return this.Error("INVALID_FIELD_ID", "Invalid global field ID");
                }

                var field = new DocTypeField();
                // The field is loaded before the body is checked, so an unknown id with an empty
                // body gets a not-found error rather than INVALID_REQUEST.
                if (!field.LoadByPrimaryKey(fieldId))
                {
                    return this.NotFoundError("Global field not found");
                }

                if (request == null)
                {
                    return this.Error("INVALID_REQUEST", "Request body is required");
                }

                // The stored name is captured before the Set*Atomic call overwrites it; it is
                // compared after the save to decide whether linked doc types need update commands.
                var normalizedOldName = field.Name;

                // A null Name keeps the stored name, while a supplied name is trimmed, so "   "
                // becomes "" and is rejected just below.
                var normalizedNewName = request.Name != null
                    ? request.Name.Trim()
                    : field.Name;

                if (String.IsNullOrWhiteSpace(normalizedNewName))
                {
                    return this.Error("INVALID_REQUEST", "Field name is required");
                }

                // The uniqueness lookup runs only when the trimmed name differs from the stored
                // one ignoring case, so renaming "Vendor" to "VENDOR" skips it. A match on this
                // same field's id is allowed; a match on any other id returns DUPLICATE_ERROR.
                if (!String.IsNullOrWhiteSpace(request.Name) &&
                    String.Compare(request.Name.Trim(), field.Name, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    var dupeCheck = new DocTypeField();
                    if (dupeCheck.LoadGlobalField(request.Name.Trim()))
                    {
                        if (dupeCheck.Id != fieldId)
                        {
                            return this.Error("DUPLICATE_ERROR", "A global field with this name already exists.");
                        }
                    }
                }

                var normalizedDisplayName = request.DisplayName != null
                    ? request.DisplayName.Trim()
                    : field.DisplayName;

                // A blank display name falls back to the field name, so DisplayName "" with Name
                // "Amount" saves the display name "Amount".
                if (String.IsNullOrWhiteSpace(normalizedDisplayName))
                {
                    normalizedDisplayName = normalizedNewName;
                }

                // When the request omits DataType, the stored enum's name is used and parses back
                // to itself; parsing ignores case, so "numeric" is accepted.
                var dataTypeString = request.DataType ?? field.DataTypeEnum.ToString();

                DocTypeFieldDataType fieldDataType;
                if (!Enum.TryParse<DocTypeFieldDataType>(dataTypeString, true, out fieldDataType))
                {
                    return this.Error("INVALID_DATA_TYPE", "Invalid data type");
                }

                // Format precedence: a non-empty CustomMask wins when the merged UseCustomMask is
                // true; otherwise, for Text fields, a request Format that names a
                // CatalogTextFieldFormat member is converted through TextEnum2Format; otherwise
                // the raw request or stored format is kept.
                var fieldFormat = request.Format ?? field.Format ?? "";

                var useCustomMask = request.UseCustomMask ?? field.UseCustomMask ?? false;
                if (useCustomMask && !String.IsNullOrEmpty(request.CustomMask))
                {
                    fieldFormat = request.CustomMask;
                }
                else if (fieldDataType == DocTypeFieldDataType.Text &&
                         !String.IsNullOrEmpty(request.Format) &&
                         Enum.TryParse<CatalogTextFieldFormat>(request.Format, true, out var textMaskEnum))
                {
                    fieldFormat = DocTypeField.TextEnum2Format(textMaskEnum);
                }

                // From here each setting follows the same pattern: request value, else stored
                // value, else the literal default at the end of the chain.
                var fieldLength = request.Length ?? field.Length ?? 0;

                var requiredEntry = request.RequiredEntry ?? field.RequiredEntry ?? false;

                var defaultEntryValue = request.DefaultEntryValue ?? field.DefaultEntryValue ?? "";

                var defaultToCurrentDate = request.DefaultCurrentDate ?? field.DefaultCurrentDate ?? false;

                var useEntryList = request.UseEntryList ?? field.UseEntryList ?? false;
                // Entry-list options collapse when their parent is off: UseEntryList false forces
                // allowNewEntry false, and allowNewEntry false forces keepChoicesSorted false,
                // whatever the request says.
                bool allowNewEntry     = useEntryList ? (request.AllowNewEntry     ?? field.AllowNewEntry     ?? true)  : false;
                bool keepChoicesSorted = allowNewEntry ? (request.AddNewEntry       ?? field.AddNewEntry       ?? true)  : false;

                var keepFieldChoicesSorted = request.KeepFieldChoicesSorted ?? field.KeepFieldChoicesSorted ?? true;

                var multiLineText = request.MultiLineText ?? field.MultiLineText ?? false;
                var multiLineTextHeight = request.MultiLineTextHeight ?? field.MultiLineTextHeight ?? 3;

                var groupNumbers = request.UseNumberGroupSeparator ?? field.UseNumberGroupSeparator ?? true;
                var numberOfDecimal = request.DecimalLength ?? field.DecimalLength ?? 0;
                var zeroFillDecimal = request.ZeroFillDecimal ?? field.ZeroFillDecimal ?? false;

                var autoCaptureDate = request.AutoCaptureDate ?? field.AutoCaptureDate ?? false;

                // StartValue is cast to int and defaults to 1; it is written back only for numeric
                // auto-increment fields, further down.
                var startValue = (int)(request.StartValue ?? field.StartValue ?? 1);
                var autoIncrement = request.AutoIncrement ?? field.AutoIncrement ?? false;
                var allowIncrementOverride = request.AllowIncrementOverride ?? field.AllowIncrementOverride ?? false;

                var checkForDuplicateValue = request.CheckForDuplicateValue ?? field.CheckForDuplicateValue ?? false;
                var requireUniqueValue = request.RequireUniqueValue ?? field.RequireUniqueValue ?? false;

                var isLineItem = request.IsLineItem ?? field.IsLineItem ?? false;

                var hideFieldInUI = request.HideFieldInUI ?? field.HideFieldInUI ?? false;
                var allowMultiSelect = request.AllowMultiSelect ?? field.AllowMultiSelect ?? false;

                var isFiePredictable = request.FiePredictable ?? field.FiePredictable ?? false;
                var fieContextField = request.FieContextField ?? field.FieContextField ?? false;
                // The line-item context flag is forced false unless the field is also marked as a
                // context field.
                var fieLineItemContext = fieContextField ? (request.FieLineItemContext ?? field.FieLineItemContext ?? false) : false;

                // For GUID references, an omitted property keeps the stored id, while a supplied
                // but unparseable string such as "" clears it to null. The same rule applies to
                // the three dependency ids below.
                var balanceCheckFieldId = field.BalanceCheckFieldId;
                if (request.BalanceCheckFieldId != null)
                {
                    Guid balanceCheckField;
                    balanceCheckFieldId = Guid.TryParse(request.BalanceCheckFieldId, out balanceCheckField) ? (Guid?)balanceCheckField : (Guid?)null;
                }

                var checkForQuickBooksDuplicateValue = request.CheckForQuickBooksDuplicateValue ?? field.CheckForQuickBooksDuplicateValue ?? false;

                // When both the standard and QB duplicate checks are requested, the standard check
                // wins and the QB flag is turned off.
                if (checkForDuplicateValue && checkForQuickBooksDuplicateValue)
                {
                    checkForQuickBooksDuplicateValue = false;
                }

                // Snapshot of the names this field currently has mapped for QB, taken
                // case-insensitively before any change and excluding the field's own name. After
                // the save it decides whether related fields must have their QB settings cleared,
                // and it is passed on when settings are propagated.
                var applyStandardDuplicatesToTagged = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (!String.IsNullOrEmpty(field.QBFieldMappingVendor))     applyStandardDuplicatesToTagged.Add(field.QBFieldMappingVendor);
                if (!String.IsNullOrEmpty(field.QBFieldMappingRefNumber))  applyStandardDuplicatesToTagged.Add(field.QBFieldMappingRefNumber);
                if (!String.IsNullOrEmpty(field.QBFieldMappingTxnDate))    applyStandardDuplicatesToTagged.Add(field.QBFieldMappingTxnDate);
                if (!String.IsNullOrEmpty(field.QBFieldMappingAmount))     applyStandardDuplicatesToTagged.Add(field.QBFieldMappingAmount);
                applyStandardDuplicatesToTagged.Remove(field.Name);

                var requiredDependsOnFieldId = field.RequiredEntryDependsOnDocTypeFieldId;
                if (request.RequiredEntryDependsOnFieldId != null)
                {
                    Guid depField;
                    requiredDependsOnFieldId = Guid.TryParse(request.RequiredEntryDependsOnFieldId, out depField) ? (Guid?)depField : (Guid?)null;
                }
                var requiredDependsOnValue = request.RequiredEntryDependsOnValue ?? field.RequiredEntryDependsOnValue ?? "";

                var duplicateDependsOnFieldId = field.DuplicateValueDependsOnDocTypeFieldId;
                if (request.DuplicateValueDependsOnFieldId != null)
                {
                    Guid depField;
                    duplicateDependsOnFieldId = Guid.TryParse(request.DuplicateValueDependsOnFieldId, out depField) ? (Guid?)depField : (Guid?)null;
                }

                var choiceListDependsOnFieldId = field.FieldChoicesDependOnDocTypeFieldId;
                if (request.FieldChoicesDependOnFieldId != null)
                {
                    Guid depField;
                    choiceListDependsOnFieldId = Guid.TryParse(request.FieldChoicesDependOnFieldId, out depField) ? (Guid?)depField : (Guid?)null;
                }

                var useFreeTextSearchInput = request.UseFreeTextSearchInput ?? field.UseFreeTextSearchInput ?? false;

                var templateField = request.TemplateField ?? field.TemplateField ?? true;
                // TemplateFieldOrder is never taken from the request; it keeps the stored order,
                // or 0.
                var templateFieldOrder = field.TemplateFieldOrder ?? 0;

                var printEntry = request.PrintEntry ?? field.PrintEntry ?? true;
                var leftPad = request.LeftPad ?? field.LeftPad ?? false;
                var leftPadChar = request.LeftPadChar ?? field.LeftPadChar ?? "0";
                var rightPad = request.RightPad ?? field.RightPad ?? false;
                var rightPadChar = request.RightPadChar ?? field.RightPadChar ?? "0";

                var choiceListFromExternalDataSource = request.ChoiceListFromExternalDataSource ?? field.ChoiceListFromExternalDataSource ?? false;

                // Unlike the other GUID references, an empty or unparseable ExternalDataSourceId
                // keeps the stored source instead of clearing it.
                var externalDataSourceId = field.ExternalDataSource;
                if (!String.IsNullOrEmpty(request.ExternalDataSourceId))
                {
                    if (Guid.TryParse(request.ExternalDataSourceId, out var externalDataSourceGuid))
                    {
                        externalDataSourceId = externalDataSourceGuid;
                    }
                }

                var externalDataTable = request.ExternalDataTable ?? field.ExternalDataTable ?? "";
                var externalDataColumn = request.ExternalDataColumn ?? field.ExternalDataColumn ?? "";

                var mapToOutlookField = request.MapToOutlookField ?? field.MapToOutlookField ?? false;
                DocTypeField.OutlookFieldType? outlookFieldType = null;
                var outlookFieldName = request.OutlookFieldName ?? field.OutlookFieldName ?? "";

                // The mapped field type is set only when mapping is on and the name parses as a
                // DocTypeField.OutlookFieldType member; this parse is case-sensitive. Otherwise
                // null is passed on.
                if (mapToOutlookField && !String.IsNullOrEmpty(outlookFieldName))
                {
                    if (Enum.TryParse<DocTypeField.OutlookFieldType>(outlookFieldName, out var parsedType))
                    {
                        outlookFieldType = parsedType;
                    }
                }

                // A supplied choice list wins. If none is supplied and the entry list is on, the
                // stored choices XML is read and converted, and a failed read yields an empty
                // list. The final ?? guarantees the Set calls never receive null.
                var fieldChoices = request.FieldChoices;
				if (fieldChoices == null && useEntryList)
				{
					try
					{
						var xml = field.GetLocalOrSharedFieldChoices();
						if (!String.IsNullOrEmpty(xml))
						{
							fieldChoices = field.GetFieldChoicesAsList(xml);
						}
					}
					catch
					{
						fieldChoices = new List<string>();
					}
				}
				fieldChoices = fieldChoices ?? new List<string>();

                // Numeric and Date get their own setters, and every other data type, Text
                // included, goes through SetTextAtomic. Only the text setter receives format,
                // padding, length, multi-line settings and the choice-list dependency id.
                switch (fieldDataType)
                {
                    case DocTypeFieldDataType.Numeric:
                        field.SetNumericAtomic(
                            null,
                            null,
                            requiredDependsOnFieldId,
                            requiredDependsOnValue,
                            normalizedNewName,
                            normalizedDisplayName,
                            autoIncrement,
                            allowIncrementOverride,
                            groupNumbers,
                            numberOfDecimal,
                            zeroFillDecimal,
                            checkForDuplicateValue,
                            duplicateDependsOnFieldId,
                            requireUniqueValue,
                            useFreeTextSearchInput,
                            useEntryList,
                            allowMultiSelect,
                            allowNewEntry,
                            keepChoicesSorted,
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
                            isFiePredictable,
                            fieContextField,
                            balanceCheckFieldId,
                            fieLineItemContext
                        );
                        break;
                    case DocTypeFieldDataType.Date:
                        field.SetDateAtomic(
                            null,
                            null,
                            requiredDependsOnFieldId,
                            requiredDependsOnValue,
                            normalizedNewName,
                            normalizedDisplayName,
                            fieldFormat,
                            autoCaptureDate,
                            defaultToCurrentDate,
                            checkForDuplicateValue,
                            duplicateDependsOnFieldId,
                            requireUniqueValue,
                            useFreeTextSearchInput,
                            useEntryList,
                            allowMultiSelect,
                            allowNewEntry,
                            keepChoicesSorted,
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
                            isFiePredictable,
                            fieContextField,
                            fieLineItemContext
                        );
                        break;
                    default:
                        // The wrap flag is merged only on the text path because only SetTextAtomic
                        // takes it.
                        var multiLineTextWrap = request.MultiLineTextWrap ?? field.MultiLineTextWrap ?? false;
                        field.SetTextAtomic(
                            null,
                            null,
                            requiredDependsOnFieldId,
                            requiredDependsOnValue,
                            normalizedNewName,
                            normalizedDisplayName,
                            fieldFormat,
                            useCustomMask,
                            leftPad,
                            leftPadChar,
                            rightPad,
                            rightPadChar,
                            fieldLength,
                            multiLineText,
                            multiLineTextHeight,
                            multiLineTextWrap,
                            checkForDuplicateValue,
                            duplicateDependsOnFieldId,
                            requireUniqueValue,
                            useFreeTextSearchInput,
                            useEntryList,
                            allowMultiSelect,
                            choiceListDependsOnFieldId,
                            allowNewEntry,
                            keepChoicesSorted,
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
                            isFiePredictable,
                            fieContextField,
                            fieLineItemContext
                        );
                        break;
                }

                // Setting the choice dependency id after the switch applies it to numeric and date
                // fields too, since their setters do not take it.
                field.FieldChoicesDependOnDocTypeFieldId = choiceListDependsOnFieldId;

                string effQBVendor, effQBRef, effQBTxnDate, effQBAmount;
                // The effective QB mappings are all null when the QB check is off; otherwise each
                // one is the request value or, if omitted, the stored value.
                if (!checkForQuickBooksDuplicateValue)
                {
                    effQBVendor = effQBRef = effQBTxnDate = effQBAmount = null;
                }
                else
                {
                    effQBVendor   = request.QBFieldMappingVendor     ?? field.QBFieldMappingVendor;
                    effQBRef      = request.QBFieldMappingRefNumber  ?? field.QBFieldMappingRefNumber;
                    effQBTxnDate  = request.QBFieldMappingTxnDate    ?? field.QBFieldMappingTxnDate;
                    effQBAmount   = request.QBFieldMappingAmount     ?? field.QBFieldMappingAmount;
                }

                // qbMappingSelf becomes true when the field's own name is not among the effective
                // mapped names. Example: field "Total" mapped to Vendor="Vendor" and
                // Amount="Amount" gives true, so the saved QB flag is false and its mappings are
                // nulled. The local checkForQuickBooksDuplicateValue is left unchanged, so
                // propagation after the commit still runs.
                bool qbMappingSelf = false;
                if (checkForQuickBooksDuplicateValue)
                {
                    var taggedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    if (!String.IsNullOrEmpty(effQBVendor))    taggedNames.Add(effQBVendor);
                    if (!String.IsNullOrEmpty(effQBRef))       taggedNames.Add(effQBRef);
                    if (!String.IsNullOrEmpty(effQBTxnDate))   taggedNames.Add(effQBTxnDate);
                    if (!String.IsNullOrEmpty(effQBAmount))    taggedNames.Add(effQBAmount);

                    if (!taggedNames.Contains(field.Name)) qbMappingSelf = true;
                }

                field.CheckForQuickBooksDuplicateValue = qbMappingSelf ? false : checkForQuickBooksDuplicateValue;

                if (checkForQuickBooksDuplicateValue && !qbMappingSelf)
                {
                    field.QBFieldMappingVendor          = effQBVendor;
                    field.QBFieldMappingRefNumber       = effQBRef;
                    field.QBFieldMappingTxnDate         = effQBTxnDate;
                    field.QBFieldMappingAmount          = effQBAmount;
                }
                else
                {
                    field.QBFieldMappingVendor          = null;
                    field.QBFieldMappingRefNumber       = null;
                    field.QBFieldMappingTxnDate         = null;
                    field.QBFieldMappingAmount          = null;
                }

                // When the external source is turned off, only the flag is cleared; the stored
                // source, table and column values stay on the field.
                if (choiceListFromExternalDataSource)
                {
                    field.ChoiceListFromExternalDataSource = true;
                    field.ExternalDataSource = externalDataSourceId;
                    field.ExternalDataTable = externalDataTable;
                    field.ExternalDataColumn = externalDataColumn;
                }
                else
                {
                    field.ChoiceListFromExternalDataSource = false;
                }

                // Integration handling has three outcomes. With the flag on and an application id,
                // the integration record is saved. With the flag on but no id, the existing record
                // is left as is. With the flag off, existing records are deleted and both source
                // properties are nulled.
                var choiceListFromIntegrationFlag = request.ChoiceListFromIntegration ?? field.ChoiceListFromIntegration ?? false;
                field.ChoiceListFromIntegration = choiceListFromIntegrationFlag;
                
                if (choiceListFromIntegrationFlag && !String.IsNullOrEmpty(request.IntegrationApplicationId))
                {
                    SaveFieldIntegrationRecord(
                        field,
                        request.IntegrationApplicationId,
                        request.IntegrationResourceType,
                        request.IntegrationResourceField,
                        request.WorkdayServiceOperation,
                        request.WorkdayServiceField
                    );
                }
                else if (!choiceListFromIntegrationFlag)
                {
                    if (field.IntegrationDataSource.HasValue)
                    {
                        DeleteFieldIntegrationRecords(field);
                        field.IntegrationDataSource = null;
                        field.IntegrationDataSourceType = null;
                    }
                }

                // The start value is applied only to numeric auto-increment fields and only when
                // the request supplied one; the current counter is set to the same number.
                if (fieldDataType == DocTypeFieldDataType.Numeric && autoIncrement && request.StartValue != null)
                {
                    field.StartValue = startValue;
                    field.DocTypeFieldCurrentNumericValue.CurrentValue = startValue;
                }

                // These flags record whether each property was present in the request at all,
                // which is what separates "leave the mode alone" from an explicit change.
                var choiceListDependencyModeIn = request.ChoiceListDependencyMode != null;
                var choiceListFilterRowsIn     = request.ChoiceListFilterRows != null;

                DocTypeField.ChoiceListDependencyModeType? parsedMode = null;

                if (choiceListDependencyModeIn)
                {
                    // Per the error text, the accepted values are 'parentValue', 'criteria' or an
                    // empty string; anything else stops the update before any save.
                    if (!ChoiceListFilterHelpers.TryParseClientMode(request.ChoiceListDependencyMode, out parsedMode))
                    {
                        return this.Error("VALIDATION_ERROR",
                            "Invalid choiceListDependencyMode value: '" + request.ChoiceListDependencyMode + "'. Expected 'parentValue', 'criteria', or empty string.");
                    }

                    // This check uses the merged external-source flag, so it still passes when the
                    // source was enabled earlier and the request omits the flag.
                    if (parsedMode == DocTypeField.ChoiceListDependencyModeType.Criteria && !choiceListFromExternalDataSource)
                    {
                        return this.Error("VALIDATION_ERROR",
                            "Criteria mode requires choiceListFromExternalDataSource=true. Integration and entry-list-only sources are not supported by the criteria builder.");
                    }

                    field.ChoiceListDependencyModeEnum = parsedMode;
                    // Criteria mode clears the parent-value dependency id, overriding the value
                    // assigned after the switch.
                    if (parsedMode == DocTypeField.ChoiceListDependencyModeType.Criteria)
                    {
                        field.FieldChoicesDependOnDocTypeFieldId = null;
                    }
                }
                else
                {
                    // When the mode is omitted, a stored Criteria mode is kept. Otherwise the mode
                    // is derived from the dependency id: ParentValue when one is set, null when
                    // not.
                    if (field.ChoiceListDependencyModeEnum != DocTypeField.ChoiceListDependencyModeType.Criteria)
                    {
                        if (field.FieldChoicesDependOnDocTypeFieldId.HasValue)
                        {
                            field.ChoiceListDependencyModeEnum = DocTypeField.ChoiceListDependencyModeType.ParentValue;
                        }
                        else
                        {
                            field.ChoiceListDependencyModeEnum = null;
                        }
                    }
                }

                // The final mode, whether explicit or derived, decides both whether filter rows
                // are validated and how they are persisted.
                var isCriteriaFinal = field.ChoiceListDependencyModeEnum == DocTypeField.ChoiceListDependencyModeType.Criteria;

                // Filter rows are validated only in criteria mode, and all messages are returned
                // at once, joined with "<br />". Rows sent for a non-criteria field skip
                // validation but are still persisted, with isCriteriaFinal false.
                if (choiceListFilterRowsIn && isCriteriaFinal)
                {
                    var validationErrors = ChoiceListFilterHelpers.ValidateChoiceListFilterRows(request.ChoiceListFilterRows);
                    if (validationErrors.Count > 0)
                    {
                        return this.Error("VALIDATION_ERROR", String.Join("<br />", validationErrors));
                    }
                }

                // All writes below share one transaction scope, and Complete is reached only after
                // every step inside has succeeded.
                using (var txs = new DatabaseTransactionScope())
                {
                    // The first save stores the global field before filter rows are persisted and
                    // before its settings are copied to linked fields.
                    field.Save();

                    if (choiceListFilterRowsIn)
                    {
                        ChoiceListFilterHelpers.PersistChoiceListFilterRows(field, request.ChoiceListFilterRows, isCriteriaFinal);
                    }

                    // Linked fields may override the default only when the global field is not
                    // auto-increment.
                    var doTypeFieldAllowDefaultOverride = !field.AutoIncrement.Value;

                    foreach (DocTypeField doTypeField in field.DocTypeFieldCollectionByGlobalDocTypeFieldId)
                    {
                        // Each document-type field created from this global field receives the
                        // updated settings through DocTypeField.Copy.
                        DocTypeField.Copy(field, doTypeField, false, false, false, false, false, doTypeFieldAllowDefaultOverride);
                    }

                    // This rename test uses current-culture case-insensitive comparison, so a
                    // rename that changes only letter case queues no update commands.
                    if (string.Compare(normalizedOldName, field.Name, StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        foreach (DocTypeField doTypeField in field.DocTypeFieldCollectionByGlobalDocTypeFieldId)
                        {
                            // One update command set is created for the parent doc type of each
                            // linked field.
                            ServiceCommand.CreateDocTypeUpdateCommands(doTypeField.UpToDocTypeByDocTypeId, true, true);
                        }
                    }

                    // The second save runs after the copies and commands, inside the same scope,
                    // before Complete.
                    field.Save();
                    txs.Complete();
                }

                // QB propagation runs after the commit. If the QB check is off but the field had
                // mapped names before this update, those settings are cleared from related fields
                // instead.
                if (checkForQuickBooksDuplicateValue)
                {
                    PropagateQBDuplicateSettings(
                        field, true, null,
                        effQBVendor, effQBRef, effQBTxnDate, effQBAmount,
                        applyStandardDuplicatesToTagged
                    );
                }
                else if (applyStandardDuplicatesToTagged.Count > 0)
                {
                    ClearQBDuplicateSettingsFromRelatedFields(field, true, null);
                }

                // The choices are read once more, and any exception is ignored, so a failure here
                // cannot change the success response.
                try
                {
                    field.GetLocalOrSharedFieldChoices();
                }
                catch { }

                return this.Success(new { message = "Global field updated successfully" });
            }
            catch (Exception ex)
            {
                // The exception is logged, and the client receives only the generic message for
                // the error code.
                LogException(ex);
                return this.Error("GLOBAL_FIELD_UPDATE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("GLOBAL_FIELD_UPDATE_ERROR"));
            }
        }
	}
}
