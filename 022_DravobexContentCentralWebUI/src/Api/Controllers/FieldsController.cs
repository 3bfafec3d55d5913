/*
 * Declares the shapes the doc type field API exchanges: one response describing a field's full
 * settings, plus create and update requests. The two requests declare the same set of property
 * names without sharing a base type, and the response declares most of them again with
 * non-nullable types. A new field setting therefore has to be added to each of the three types
 * separately. Request values are mostly nullable, so a missing JSON property binds as null rather
 * than false or zero. The response adds read-only alias properties that read their value from
 * another property on every access.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Response object for doc type field details.
    /// </summary>
    public class DocTypeFieldResponse
    {
        /// <summary>
        /// Id and DocTypeId are Guid, while references to other fields, such as the depends-on ids,
        /// are strings, and GlobalDocTypeFieldId is a nullable Guid.
        /// </summary>
        public Guid Id { get; set; }
        public Guid DocTypeId { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// DataType and DataTypeEnum both describe the data type, one as a string and one as an
        /// int; nothing in this type checks that they agree.
        /// </summary>
        public string DataType { get; set; }
        public int DataTypeEnum { get; set; }
        public string Format { get; set; }
        public int Length { get; set; }
        public bool RequiredEntry { get; set; }
        public string DefaultEntryValue { get; set; }
        public bool DefaultCurrentDate { get; set; }
        public bool UseEntryList { get; set; }
        public bool AllowNewEntry { get; set; }
        public bool AddNewEntry { get; set; }
        public bool KeepFieldChoicesSorted { get; set; }
        public bool UseCustomMask { get; set; }
        public string CustomMask { get; set; }
        public bool MultiLineText { get; set; }
        public int MultiLineTextHeight { get; set; }
        public bool MultiLineTextWrap { get; set; }
        public bool UseNumberGroupSeparator { get; set; }
        public int DecimalLength { get; set; }
        public bool ZeroFillDecimal { get; set; }
        public bool AutoCaptureDate { get; set; }
        public bool AutoIncrement { get; set; }
        public int StartValue { get; set; }
        /// <summary>
        /// CurrentValue is nullable while StartValue is not, so a response can carry a start value
        /// with no current value, and null stays distinct from 0.
        /// </summary>
        public int? CurrentValue { get; set; }
        public bool AllowIncrementOverride { get; set; }
        public bool CheckForDuplicateValue { get; set; }
        public bool RequireUniqueValue { get; set; }
        public bool IsLineItem { get; set; }
        public bool HideFieldInUI { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool UseFreeTextSearchInput { get; set; }
        public bool LeftPad { get; set; }
        /// <summary>
        /// The pad characters are strings, not char, so the type itself allows empty or
        /// multi-character values.
        /// </summary>
        public string LeftPadChar { get; set; }
        public bool RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool ChoiceListFromExternalDataSource { get; set; }
        public bool ChoiceListFromIntegration { get; set; }
        /// <summary>
        /// The external data and integration settings are all present on every response whatever
        /// ChoiceListFromExternalDataSource or ChoiceListFromIntegration say; the type does not
        /// clear the unused group.
        /// </summary>
        public string ExternalDataSourceId { get; set; }
        public string ExternalDataTable { get; set; }
        public string ExternalDataColumn { get; set; }
        public bool MapToOutlookField { get; set; }
        public string OutlookFieldName { get; set; }
        /// <summary>
        /// These depends-on values are field ids carried as strings, so a Guid comparison needs
        /// parsing, and an empty string and null both reach the reader as different values.
        /// </summary>
        public string RequiredEntryDependsOnFieldId { get; set; }
        public string RequiredEntryDependsOnValue { get; set; }
        public string DuplicateValueDependsOnFieldId { get; set; }
        public string IntegrationApplicationId { get; set; }
        public string IntegrationResourceType { get; set; }
        public string IntegrationResourceField { get; set; }
        public string WorkdayServiceOperation { get; set; }
        public string WorkdayServiceField { get; set; }
        public bool IntegrationBacked { get; set; }
        public bool TemplateField { get; set; }
        public bool PrintEntry { get; set; }
        public int TemplateFieldOrder { get; set; }
        /// <summary>
        /// FieldChoices and ChoiceListFilterRows have no initializer, so they are null unless the
        /// builder assigns a list.
        /// </summary>
        public List<string> FieldChoices { get; set; }
        /// <summary>
        /// GlobalDocTypeFieldId is a nullable Guid here but a string in both requests, so the
        /// request value has to be parsed before it can be compared with this one.
        /// </summary>
        public Guid? GlobalDocTypeFieldId { get; set; }
        public string FieldChoicesDependOnDocTypeFieldId { get; set; }
        public string ChoiceListDependencyMode { get; set; }
        public List<ChoiceListFilterRowDto> ChoiceListFilterRows { get; set; }
        /// <summary>
        /// CanDelete and CanDeleteReason are independent properties; nothing here requires a reason
        /// when deletion is refused.
        /// </summary>
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
        public bool AllowFieldMappingToOutlook { get; set; }
        public bool FiePredictable { get; set; }
        public bool FieContextField { get; set; }
        public bool FieLineItemContext { get; set; }
        public bool CheckForQuickBooksDuplicateValue { get; set; }
        public string QBFieldMappingVendor { get; set; }
        public string QBFieldMappingRefNumber { get; set; }
        public string QBFieldMappingTxnDate { get; set; }
        public string QBFieldMappingAmount { get; set; }
        public string BalanceCheckFieldId { get; set; }

        // Aliases for frontend compatibility
        public string Description { get { return DisplayName; } }
        /// <summary>
        /// Each alias is get-only and reads its source property on every access, so it always
        /// matches that source. For example, IndexedField returns TemplateField, DisplayInGrid
        /// returns PrintEntry and MaxLength returns Length. With no setter, an alias cannot be
        /// assigned directly and changes only through its source.
        /// </summary>
        public string Type { get { return DataType; } }
        public bool Required { get { return RequiredEntry; } }
        public bool IndexedField { get { return TemplateField; } }
        public bool DisplayInGrid { get { return PrintEntry; } }
        public int FieldOrder { get { return TemplateFieldOrder; } }
        public string DefaultValue { get { return DefaultEntryValue; } }
        public int MaxLength { get { return Length; } }
    }

    /// <summary>
    /// Request object for creating a new doc type field.
    /// </summary>
    public class CreateDocTypeFieldRequest
    {
        /// <summary>
        /// Name and the other string settings are not nullable value types, but as reference types
        /// they are still null when a request omits them.
        /// </summary>
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public string Format { get; set; }
        /// <summary>
        /// Length and the other value-type settings are nullable, so a request body without the
        /// property binds as null rather than 0 or false. For example, a body with no Length leaves
        /// Length null, which stays distinct from an explicit 0.
        /// </summary>
        public int? Length { get; set; }
        public bool? RequiredEntry { get; set; }
        public string DefaultEntryValue { get; set; }
        public bool? DefaultCurrentDate { get; set; }
        public bool? UseEntryList { get; set; }
        public bool? AllowNewEntry { get; set; }
        public bool? AddNewEntry { get; set; }
        public bool? KeepFieldChoicesSorted { get; set; }
        public bool? UseCustomMask { get; set; }
        public string CustomMask { get; set; }
        public bool? MultiLineText { get; set; }
        public int? MultiLineTextHeight { get; set; }
        public bool? UseNumberGroupSeparator { get; set; }
        public int? DecimalLength { get; set; }
        public bool? ZeroFillDecimal { get; set; }
        public bool? AutoCaptureDate { get; set; }
        public bool? AutoIncrement { get; set; }
        /// <summary>
        /// StartValue is nullable here while the response's StartValue is a plain int, so an unset
        /// request value has no counterpart in the response.
        /// </summary>
        public int? StartValue { get; set; }
        public bool? AllowIncrementOverride { get; set; }
        public bool? CheckForDuplicateValue { get; set; }
        public bool? RequireUniqueValue { get; set; }
        public bool? IsLineItem { get; set; }
        public bool? HideFieldInUI { get; set; }
        public bool? AllowMultiSelect { get; set; }
        public bool? TemplateField { get; set; }
        public bool? PrintEntry { get; set; }
        public int? TemplateFieldOrder { get; set; }
        public bool? MultiLineTextWrap { get; set; }
        public bool? UseFreeTextSearchInput { get; set; }
        public bool? LeftPad { get; set; }
        public string LeftPadChar { get; set; }
        public bool? RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool? ChoiceListFromExternalDataSource { get; set; }
        public bool? ChoiceListFromIntegration { get; set; }
        public string ExternalDataSourceId { get; set; }
        public string ExternalDataTable { get; set; }
        public string ExternalDataColumn { get; set; }
        public bool? MapToOutlookField { get; set; }
        public string OutlookFieldName { get; set; }
        public string IntegrationApplicationId { get; set; }
        public string IntegrationResourceType { get; set; }
        public string IntegrationResourceField { get; set; }
        public string WorkdayServiceOperation { get; set; }
        public string WorkdayServiceField { get; set; }
        /// <summary>
        /// GlobalDocTypeFieldId arrives as a string and must be parsed to match the response's
        /// nullable Guid; a value that is not a Guid cannot be converted.
        /// </summary>
        public string GlobalDocTypeFieldId { get; set; }
        public string RequiredEntryDependsOnFieldId { get; set; }
        public string RequiredEntryDependsOnValue { get; set; }
        public string DuplicateValueDependsOnFieldId { get; set; }
        public string FieldChoicesDependOnDocTypeFieldId { get; set; }
        public string ChoiceListDependencyMode { get; set; }
        /// <summary>
        /// ChoiceListFilterRowDto is shared with the response, so both directions use the same row
        /// shape.
        /// </summary>
        public List<ChoiceListFilterRowDto> ChoiceListFilterRows { get; set; }
        public List<string> FieldChoices { get; set; }
        public bool? FiePredictable { get; set; }
        public bool? FieContextField { get; set; }
        public bool? FieLineItemContext { get; set; }
        public bool? CheckForQuickBooksDuplicateValue { get; set; }
        public string QBFieldMappingVendor { get; set; }
        public string QBFieldMappingRefNumber { get; set; }
        public string QBFieldMappingTxnDate { get; set; }
        public string QBFieldMappingAmount { get; set; }
        public string BalanceCheckFieldId { get; set; }
    }

    /// <summary>
    /// Request object for updating a doc type field.
    /// </summary>
    public class UpdateDocTypeFieldRequest
    {
        /// <summary>
        /// Properties bind by name, so placing the choice-list dependency properties first has no
        /// effect on how a request is read.
        /// </summary>
        public string ChoiceListDependencyMode { get; set; }
        public List<ChoiceListFilterRowDto> ChoiceListFilterRows { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public string Format { get; set; }
        public int? Length { get; set; }
        /// <summary>
        /// As in the create request, null means the request did not supply the value and stays
        /// distinct from false.
        /// </summary>
        public bool? RequiredEntry { get; set; }
        public string DefaultEntryValue { get; set; }
        public bool? DefaultCurrentDate { get; set; }
        public bool? UseEntryList { get; set; }
        public bool? AllowNewEntry { get; set; }
        public bool? AddNewEntry { get; set; }
        public bool? KeepFieldChoicesSorted { get; set; }
        public bool? UseCustomMask { get; set; }
        public string CustomMask { get; set; }
        public bool? MultiLineText { get; set; }
        public int? MultiLineTextHeight { get; set; }
        public bool? UseNumberGroupSeparator { get; set; }
        public int? DecimalLength { get; set; }
        public bool? ZeroFillDecimal { get; set; }
        public bool? AutoCaptureDate { get; set; }
        public bool? AutoIncrement { get; set; }
        public int? StartValue { get; set; }
        public bool? AllowIncrementOverride { get; set; }
        public bool? CheckForDuplicateValue { get; set; }
        public bool? RequireUniqueValue { get; set; }
        public bool? IsLineItem { get; set; }
        public bool? HideFieldInUI { get; set; }
        public bool? AllowMultiSelect { get; set; }
        public bool? TemplateField { get; set; }
        public bool? PrintEntry { get; set; }
        public int? TemplateFieldOrder { get; set; }
        public bool? MultiLineTextWrap { get; set; }
        public bool? UseFreeTextSearchInput { get; set; }
        public bool? LeftPad { get; set; }
        public string LeftPadChar { get; set; }
        public bool? RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool? ChoiceListFromExternalDataSource { get; set; }
        public bool? ChoiceListFromIntegration { get; set; }
        public string ExternalDataSourceId { get; set; }
        public string ExternalDataTable { get; set; }
        public string ExternalDataColumn { get; set; }
        public bool? MapToOutlookField { get; set; }
        public string OutlookFieldName { get; set; }
        public string IntegrationApplicationId { get; set; }
        public string IntegrationResourceType { get; set; }
        public string IntegrationResourceField { get; set; }
        public string WorkdayServiceOperation { get; set; }
        public string WorkdayServiceField { get; set; }
        public string GlobalDocTypeFieldId { get; set; }
        public string RequiredEntryDependsOnFieldId { get; set; }
        public string RequiredEntryDependsOnValue { get; set; }
        public string DuplicateValueDependsOnFieldId { get; set; }
        public string FieldChoicesDependOnDocTypeFieldId { get; set; }
        /// <summary>
        /// FieldChoices null and FieldChoices empty are different values after binding: one comes
        /// from an omitted property, the other from an empty array.
        /// </summary>
        public List<string> FieldChoices { get; set; }
        public bool? FiePredictable { get; set; }
        public bool? FieContextField { get; set; }
        public bool? FieLineItemContext { get; set; }
        public bool? CheckForQuickBooksDuplicateValue { get; set; }
        public string QBFieldMappingVendor { get; set; }
        public string QBFieldMappingRefNumber { get; set; }
        public string QBFieldMappingTxnDate { get; set; }
        public string QBFieldMappingAmount { get; set; }
        public string BalanceCheckFieldId { get; set; }
    }
}
