/*
 * Defines the data shapes for capture forms as property-only classes with no logic. They cover a
 * list response with per-form rows and counts, a detail response, create and update requests, and
 * two responses that return button names as a list of strings. Requests use nullable value types,
 * so an omitted property stays null. Responses use plain bool, int and decimal values that read
 * false or 0 when unset. The choice list uses EnumOptionResponse, declared with the approval
 * process types in the same namespace.
 */
using System.Collections.Generic;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// List view for one doc type: doc type and catalog descriptors, the form rows and two counts.
    /// TotalCount and DynamicFormCount are plain ints set alongside the rows; this class does not
    /// compute them from the rows.
    /// </summary>
    public class CaptureFormListResponse
    {
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string DocTypeDescription { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string CatalogDescription { get; set; }
        public List<CaptureFormListItemResponse> CaptureForms { get; set; }
        public int TotalCount { get; set; }
        public int DynamicFormCount { get; set; }
    }

    /// <summary>
    /// One form row. IsDynamic is a flag and FormType is a separate string.
    /// </summary>
    public class CaptureFormListItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool IsDynamic { get; set; }
        public string FormType { get; set; }
        public bool DisableDelete { get; set; }
    }

    /// <summary>
    /// Full settings of one form. The submit button's placement is four decimals, SubmitLeft,
    /// SubmitTop, SubmitWidth and SubmitHeight, and the type states no unit for them.
    /// IsDynamicSubmitOnlyForm appears here where list rows have IsDynamic.
    /// </summary>
    public class CaptureFormDetailResponse
    {
        public string Id { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string DocTypeDescription { get; set; }
        public string CatalogName { get; set; }
        public string CatalogDescription { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FormType { get; set; }
        public bool Enabled { get; set; }
        public string SubmitButtonName { get; set; }
        public string SubmitButtonVisibility { get; set; }
        public bool AllowSubmitRevisions { get; set; }
        public bool AllowFieldUpdatesFromDocuments { get; set; }
        public bool IsDynamicSubmitOnlyForm { get; set; }
        public bool SupportAnnotationField { get; set; }
        public bool SupportSignatureField { get; set; }
        public bool IgnoreSignatureFieldOnCreate { get; set; }
        /// <summary>
        /// Expiration is split into an int multiplier and an interval string, and
        /// ExpirationIntervalOptions lists the interval choices.
        /// </summary>
        public int ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
        public bool AllowRevisionsByAnnotationsOnly { get; set; }
        public int MinimumAnnotations { get; set; }
        public bool DisableDelete { get; set; }
        public bool AllowSubmissionByEmailRecipients { get; set; }
        public bool IsLegacy { get; set; }
        public string UserJavascript { get; set; }
        public bool FlattenPDFAfterFirstSubmission { get; set; }
        /// <summary>
        /// RegenerateFromTemplateMode is an int rather than a string option like the interval.
        /// </summary>
        public int RegenerateFromTemplateMode { get; set; }
        public List<EnumOptionResponse> ExpirationIntervalOptions { get; set; }
        /// <summary>
        /// HasPdfData is only a flag; this response carries no PDF bytes.
        /// </summary>
        public bool HasPdfData { get; set; }
        public decimal SubmitLeft { get; set; }
        public decimal SubmitTop { get; set; }
        public decimal SubmitWidth { get; set; }
        public decimal SubmitHeight { get; set; }
    }

    /// <summary>
    /// Create request. IsDynamic appears here but not in UpdateCaptureFormRequest, so this is the
    /// only request type that can set it.
    /// </summary>
    public class CreateCaptureFormRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? Enabled { get; set; }
        public string SubmitButtonName { get; set; }
        public bool? AllowSubmitRevisions { get; set; }
        public bool? AllowFieldUpdatesFromDocuments { get; set; }
        public bool? SupportAnnotationField { get; set; }
        public bool? SupportSignatureField { get; set; }
        public bool? IgnoreSignatureFieldOnCreate { get; set; }
        public int? ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
        public bool? AllowRevisionsByAnnotationsOnly { get; set; }
        public int? MinimumAnnotations { get; set; }
        public bool? DisableDelete { get; set; }
        public bool? AllowSubmissionByEmailRecipients { get; set; }
        public string UserJavascript { get; set; }
        public bool? FlattenPDFAfterFirstSubmission { get; set; }
        public int? RegenerateFromTemplateMode { get; set; }
        public bool? IsLegacy { get; set; }
        public bool? IsDynamic { get; set; }
        public decimal? SubmitLeft { get; set; }
        public decimal? SubmitTop { get; set; }
        public decimal? SubmitWidth { get; set; }
        public decimal? SubmitHeight { get; set; }
    }

    /// <summary>
    /// Update request with the same settings as create except IsDynamic; every value-type field is
    /// nullable, so an omitted setting arrives as null.
    /// </summary>
    public class UpdateCaptureFormRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? Enabled { get; set; }
        public string SubmitButtonName { get; set; }
        public bool? AllowSubmitRevisions { get; set; }
        public bool? AllowFieldUpdatesFromDocuments { get; set; }
        public bool? SupportAnnotationField { get; set; }
        public bool? SupportSignatureField { get; set; }
        public bool? IgnoreSignatureFieldOnCreate { get; set; }
        public int? ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
        public bool? AllowRevisionsByAnnotationsOnly { get; set; }
        public int? MinimumAnnotations { get; set; }
        public bool? DisableDelete { get; set; }
        public bool? AllowSubmissionByEmailRecipients { get; set; }
        public string UserJavascript { get; set; }
        public bool? FlattenPDFAfterFirstSubmission { get; set; }
        public int? RegenerateFromTemplateMode { get; set; }
        public decimal? SubmitLeft { get; set; }
        public decimal? SubmitTop { get; set; }
        public decimal? SubmitWidth { get; set; }
        public decimal? SubmitHeight { get; set; }
        public bool? IsLegacy { get; set; }
    }

    /// <summary>
    /// Result of a file upload: button names as strings, the file name and an int FileSize, which
    /// can report at most 2,147,483,647.
    /// </summary>
    public class CaptureFormUploadResponse
    {
        public List<string> Buttons { get; set; }
        public string FileName { get; set; }
        public int FileSize { get; set; }
    }

    /// <summary>
    /// Holds only the Buttons list, the same list the upload response returns but without the file
    /// details.
    /// </summary>
    public class CaptureFormButtonsResponse
    {
        public List<string> Buttons { get; set; }
    }
}
