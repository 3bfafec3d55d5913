/*
 * Defines the JSON shapes the global field endpoints exchange: a list of summary rows with a
 * total, a full detail record, a row naming one place that uses a field, and the create and update
 * request bodies. The detail response is the widest shape. Both requests mirror most of its
 * settings but leave out usage counts, delete eligibility, dependent fields, the current increment
 * value and the numeric data type. Create and update requests hold exactly the same properties, so
 * they stay in step only if they are edited together.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// List envelope pairing the summary rows with a total count.
    /// </summary>
    public class GlobalFieldListResponse
    {
        public List<GlobalFieldListItemResponse> Fields { get; set; }
        /// <summary>
        /// Set independently of Fields. Nothing in this type keeps it equal to Fields.Count, so a
        /// response that carries a subset of rows can still report a larger total.
        /// </summary>
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// Summary row holding a subset of the detail flags plus UsageCount, CanDelete and
    /// IntegrationBacked. It has no CanDeleteReason, so the reason deletion is blocked comes only
    /// from the detail record.
    /// </summary>
    public class GlobalFieldListItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public bool RequiredEntry { get; set; }
        public string Format { get; set; }
        public string Example { get; set; }
        public bool IsLineItem { get; set; }
        public bool UseEntryList { get; set; }
        public bool AutoIncrement { get; set; }
        public int UsageCount { get; set; }
        public bool CanDelete { get; set; }
        public bool AllowMultiSelect { get; set; }
        /// <summary>
        /// IntegrationBacked appears only on the summary row. The detail and request shapes carry
        /// ChoiceListFromIntegration and the Integration* settings instead.
        /// </summary>
        public bool IntegrationBacked { get; set; }
    }

    /// <summary>
    /// Full settings of one global field. Every value-type property except CurrentValue is
    /// non-nullable, so unset values serialize as false or 0 rather than null.
    /// </summary>
    public class GlobalFieldDetailResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// DataType is a string and DataTypeEnum an int. Only DataType appears in the request
        /// shapes, so DataTypeEnum is output only.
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
        /// <summary>
        /// StartValue can be set through the requests. CurrentValue exists only here and is
        /// nullable, so a field can report no current value at all.
        /// </summary>
        public int StartValue { get; set; }
        public int? CurrentValue { get; set; }
        public bool AllowIncrementOverride { get; set; }
        public bool CheckForDuplicateValue { get; set; }
        public bool RequireUniqueValue { get; set; }
        public bool IsLineItem { get; set; }
        public bool HideFieldInUI { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool UseFreeTextSearchInput { get; set; }
        public bool LeftPad { get; set; }
        public string LeftPadChar { get; set; }
        public bool RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool ChoiceListFromExternalDataSource { get; set; }
        public bool ChoiceListFromIntegration { get; set; }
        public string ExternalDataSourceId { get; set; }
        public string ExternalDataTable { get; set; }
        public string ExternalDataColumn { get; set; }
        public bool MapToOutlookField { get; set; }
        public string OutlookFieldName { get; set; }
        public string IntegrationApplicationId { get; set; }
        public string IntegrationResourceType { get; set; }
        public string IntegrationResourceField { get; set; }
        public string WorkdayServiceOperation { get; set; }
        public string WorkdayServiceField { get; set; }
        public List<string> FieldChoices { get; set; }
        /// <summary>
        /// This is named FieldChoicesDependOnDocTypeFieldId here but FieldChoicesDependOnFieldId in
        /// both requests, so any mapping between response and request has to pair these two names
        /// explicitly.
        /// </summary>
        public string FieldChoicesDependOnDocTypeFieldId { get; set; }
        public string ChoiceListDependencyMode { get; set; }
        /// <summary>
        /// ChoiceListFilterRowDto is also used by both requests, so filter rows are read and sent
        /// back in the same shape.
        /// </summary>
        public List<ChoiceListFilterRowDto> ChoiceListFilterRows { get; set; }
        /// <summary>
        /// DependentFields, UsageCount, CanDelete and CanDeleteReason have no request counterparts.
        /// They describe the field's current use and only travel to the client.
        /// </summary>
        public List<DependentFieldInfo> DependentFields { get; set; }
        public int UsageCount { get; set; }
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
        public bool TemplateField { get; set; }
        public bool PrintEntry { get; set; }
        /// <summary>
        /// AllowFieldMappingToOutlook is response-only as well, unlike MapToOutlookField and
        /// OutlookFieldName, which the requests accept.
        /// </summary>
        public bool AllowFieldMappingToOutlook { get; set; }
        /// <summary>
        /// These dependency settings hold field ids and values as plain strings, so a reference to
        /// another field is not type-checked by these classes.
        /// </summary>
        public string RequiredEntryDependsOnFieldId { get; set; }
        public string RequiredEntryDependsOnValue { get; set; }
        public string DuplicateValueDependsOnFieldId { get; set; }
        public bool FiePredictable { get; set; }
        public bool FieContextField { get; set; }
        public bool FieLineItemContext { get; set; }
        /// <summary>
        /// The QuickBooks duplicate flag and the four QBFieldMapping strings appear together, with
        /// the same names, in this response and in both requests.
        /// </summary>
        public bool CheckForQuickBooksDuplicateValue { get; set; }
        public string QBFieldMappingVendor { get; set; }
        public string QBFieldMappingRefNumber { get; set; }
        public string QBFieldMappingTxnDate { get; set; }
        public string QBFieldMappingAmount { get; set; }
        public string BalanceCheckFieldId { get; set; }
    }

    /// <summary>
    /// Identifies one place that depends on the field by its catalog, doc type and doc type field,
    /// giving each as both a display name and an id.
    /// </summary>
    public class DependentFieldInfo
    {
        public string CatalogName { get; set; }
        public string DocTypeName { get; set; }
        public string FieldName { get; set; }
        public string CatalogId { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeFieldId { get; set; }
    }

    /// <summary>
    /// Create body. Every value-type property is nullable, so a JSON body that leaves a property
    /// out yields null instead of false or 0. This lets the handling code tell an omitted setting
    /// apart from one that was explicitly turned off.
    /// </summary>
    public class CreateGlobalFieldRequest
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public string Format { get; set; }
        /// <summary>
        /// Length is int? here but int in the detail response, so an omitted Length has to be given
        /// a default before it can fill the response's Length.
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
        public bool? MultiLineTextWrap { get; set; }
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
        /// A plain list of strings, as in the detail response. A null list and an empty list are
        /// distinct values here.
        /// </summary>
        public List<string> FieldChoices { get; set; }
        public string RequiredEntryDependsOnFieldId { get; set; }
        public string RequiredEntryDependsOnValue { get; set; }
        public string DuplicateValueDependsOnFieldId { get; set; }
        public string FieldChoicesDependOnFieldId { get; set; }
        public string ChoiceListDependencyMode { get; set; }
        public List<ChoiceListFilterRowDto> ChoiceListFilterRows { get; set; }
        public bool? TemplateField { get; set; }
        public bool? PrintEntry { get; set; }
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
    /// Update body with the same properties and nullable types as CreateGlobalFieldRequest,
    /// including Name and DataType. Here too, null marks a setting the client did not send.
    /// </summary>
    public class UpdateGlobalFieldRequest
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public string Format { get; set; }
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
        public bool? MultiLineTextWrap { get; set; }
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
        public List<string> FieldChoices { get; set; }
        public string RequiredEntryDependsOnFieldId { get; set; }
        public string RequiredEntryDependsOnValue { get; set; }
        public string DuplicateValueDependsOnFieldId { get; set; }
        /// <summary>
        /// This has the same naming difference from the detail response as in the create request.
        /// </summary>
        public string FieldChoicesDependOnFieldId { get; set; }
        public string ChoiceListDependencyMode { get; set; }
        public List<ChoiceListFilterRowDto> ChoiceListFilterRows { get; set; }
        public bool? TemplateField { get; set; }
        public bool? PrintEntry { get; set; }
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
