/*
 * Serves three HTTP endpoints for capture forms that belong to a document type: listing a document
 * type's forms, returning one form's full settings, and creating a new form. Each action checks
 * access in layers. It resolves the current user, then requires administrator rights or the
 * Catalogs admin permission, then calls HasCatalogAdminAccessToDocType for the specific document
 * type. Nullable business-object fields are flattened into response objects, with defaults for
 * most flags, numbers and text. Exceptions are logged and turned into a coded error whose message
 * comes from ErrorCodes.GenericMessageFor, so exception details are not returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Lists the capture forms of one document type, together with the type's catalog details,
        /// its total form count and its dynamic form count.
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/capture-forms")]
        public IHttpActionResult GetCaptureForms(Guid docTypeId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // The role check runs before the document type is loaded, so a user without
                // Catalogs permission gets a forbidden result even when the id does not exist.
                if (!user.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Catalogs))
                    return ForbiddenError("You do not have permission to manage capture forms");

                DocType docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Passing the role check is not enough: this second check is scoped to the loaded
                // document type and needs the object loaded just above.
                if (!HasCatalogAdminAccessToDocType(user, docType))
                    return ForbiddenError("You do not have permission to manage capture forms");

                // When the navigation property yields nothing, an empty Catalog is created and
                // loaded by CatalogId. If the type has no CatalogId, the catalog stays blank, so
                // its name and description become empty strings.
                Catalog catalog = docType.UpToCatalogByCatalogId ?? new Catalog();
                if (catalog.Id == null && docType.CatalogId != null)
                    catalog.LoadByPrimaryKey(docType.CatalogId.Value);

                DocTypeCaptureFormCollection forms = new DocTypeCaptureFormCollection();
                forms.LoadByDocTypeId(docTypeId);

                // Forms without an Id are dropped, so TotalCount below counts only the listed
                // items. Null flags on a form are reported as false.
                List<CaptureFormListItemResponse> items = forms
                    .Where(f => f.Id.HasValue)
                    .Select(f => new CaptureFormListItemResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Name = f.Name ?? "",
                        Description = f.Description ?? "",
                        Enabled = f.Enabled ?? false,
                        IsDynamic = f.IsDynamicSubmitOnlyForm ?? false,
                        FormType = f.FormTypeEnum.ToString(),
                        DisableDelete = f.DisableDelete ?? false
                    })
                    .ToList();

                // The dynamic count comes from a separate static query rather than from the items
                // list.
                int dynamicCount = DocTypeCaptureFormCollection.GetDynamicCountByDocType(docTypeId);

                // CatalogId prefers the loaded catalog's id and falls back to the document type's
                // raw CatalogId. It is null only when neither is set.
                CaptureFormListResponse resp = new CaptureFormListResponse
                {
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    DocTypeDescription = docType.Description ?? "",
                    CatalogId = catalog.Id != null ? catalog.Id.Value.ToString() :
                        (docType.CatalogId != null ? docType.CatalogId.Value.ToString() : null),
                    CatalogName = catalog.Name ?? "",
                    CatalogDescription = catalog.Description ?? "",
                    CaptureForms = items,
                    TotalCount = items.Count,
                    DynamicFormCount = dynamicCount
                };

                return Success(resp);
            }
            catch (Exception ex)
            {
                // Every failure in this action, including null dereferences, ends here with the
                // CAPTURE_FORMS_LOAD_ERROR code.
                LogException(ex);
                return Error("CAPTURE_FORMS_LOAD_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CAPTURE_FORMS_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Returns every setting of one capture form, plus its document type, its catalog names and
        /// the list of expiration interval options.
        /// </summary>
        [HttpGet]
        [Route("capture-forms/{formId:guid}")]
        public IHttpActionResult GetCaptureForm(Guid formId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                DocTypeCaptureForm form = new DocTypeCaptureForm();
                // Unlike the list action, the record is loaded before any permission check, so an
                // unknown id yields not-found even for users without permission.
                if (!form.LoadByPrimaryKey(formId))
                    return NotFoundError("Capture form not found");

                // A form with no DocTypeId is rejected here because both the access check and the
                // document type lookup below need that id.
                if (!form.DocTypeId.HasValue)
                    return Error("INVALID_CAPTURE_FORM", "Capture form is missing document type");

                bool isAdmin = user.IsAdministrator() ||
                    AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Catalogs);
                if (!isAdmin)
                    return ForbiddenError("You do not have permission to manage capture forms");

                // This overload receives the document type id instead of a loaded DocType.
                if (!HasCatalogAdminAccessToDocType(user, form.DocTypeId))
                    return ForbiddenError("You do not have permission to manage capture forms");

                // If the navigation property is null, an empty DocType is loaded by id. If that
                // load finds nothing, docType.Id stays null, the .Value read in the response
                // throws, and the catch returns CAPTURE_FORM_LOAD_ERROR.
                DocType docType = form.UpToDocTypeByDocTypeId ?? new DocType();
                if (!docType.Id.HasValue)
                    docType.LoadByPrimaryKey(form.DocTypeId.Value);

                // The catalog may be missing, in which case both catalog strings fall back to
                // empty.
                Catalog catalog = docType.UpToCatalogByCatalogId;
                string catalogName = catalog != null ? catalog.Name ?? "" : "";
                string catalogDescription = catalog != null ? catalog.Description ?? "" : "";

                // HasPdfData is true only for a non-empty byte array. A missing data row, null
                // bytes or a zero-length array all give false.
                bool hasData = form.DocTypeCaptureFormData != null
                    && form.DocTypeCaptureFormData.ItemData != null
                    && form.DocTypeCaptureFormData.ItemData.Length > 0;

                // The submit rectangle defaults (0.5, 0.5, 1, 0.5) match the defaults used when a
                // dynamic form is created. ExpirationInterval falls back to the Day name.
                // RegenerateFromTemplateMode is sent as its integer value, not as a name.
                CaptureFormDetailResponse resp = new CaptureFormDetailResponse
                {
                    Id = form.Id.Value.ToString(),
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    DocTypeDescription = docType.Description ?? "",
                    CatalogName = catalogName,
                    CatalogDescription = catalogDescription,
                    Name = form.Name ?? "",
                    Description = form.Description ?? "",
                    FormType = form.FormTypeEnum.ToString(),
                    Enabled = form.Enabled ?? false,
                    SubmitButtonName = form.SubmitButtonName ?? "",
                    SubmitButtonVisibility = form.SubmitButtonVisibilityEnum.ToString(),
                    AllowSubmitRevisions = form.AllowSubmitRevisions ?? false,
                    AllowFieldUpdatesFromDocuments = form.AllowFieldUpdatesFromDocuments ?? false,
                    IsDynamicSubmitOnlyForm = form.IsDynamicSubmitOnlyForm ?? false,
                    SupportAnnotationField = form.SupportAnnotationField ?? false,
                    SupportSignatureField = form.SupportSignatureField ?? false,
                    IgnoreSignatureFieldOnCreate = form.IgnoreSignatureFieldOnCreate ?? false,
                    ExpirationMultiplier = form.ExpirationMultiplier ?? 0,
                    ExpirationInterval = form.ExpirationInterval ?? DocTypeCaptureForm.ExpirationIntervalType.Day.ToString(),
                    AllowRevisionsByAnnotationsOnly = form.AllowRevisionsByAnnotationsOnly ?? false,
                    MinimumAnnotations = form.MinimumAnnotations ?? 0,
                    DisableDelete = form.DisableDelete ?? false,
                    AllowSubmissionByEmailRecipients = form.AllowSubmissionByEmailRecipients ?? false,
                    IsLegacy = form.IsLegacy ?? false,
                    UserJavascript = form.UserJavascript ?? "",
                    FlattenPDFAfterFirstSubmission = form.FlattenPDFAfterFirstSubmission ?? false,
                    RegenerateFromTemplateMode = (int)form.RegenerateFromTemplateModeEnum,
                    ExpirationIntervalOptions = BuildExpirationIntervalOptions(),
                    HasPdfData = hasData,
                    SubmitLeft = form.SubmitLeft ?? 0.5m,
                    SubmitTop = form.SubmitTop ?? 0.5m,
                    SubmitWidth = form.SubmitWidth ?? 1m,
                    SubmitHeight = form.SubmitHeight ?? 0.5m
                };

                return Success(resp);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any exception while building the detail response is logged and reported as
                // CAPTURE_FORM_LOAD_ERROR.
                return Error("CAPTURE_FORM_LOAD_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CAPTURE_FORM_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Creates a capture form under a document type. A dynamic form fills the type's single
        /// submit-only slot, while a named form must have a name that is unique within the type.
        /// </summary>
        [HttpPost]
        [Route("doctypes/{docTypeId:guid}/capture-forms")]
        public IHttpActionResult CreateCaptureForm(Guid docTypeId, [FromBody] CreateCaptureFormRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                if (!user.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Catalogs))
                    return ForbiddenError("You do not have permission to manage capture forms");

                DocType docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                if (!HasCatalogAdminAccessToDocType(user, docType))
                    return ForbiddenError("You do not have permission to manage capture forms");

                // A missing body becomes an empty request, so every default applies. With
                // IsDynamic unset, that request then fails the name check with "Please enter a
                // form name."
                if (request == null)
                    request = new CreateCaptureFormRequest();

                bool isDynamic = request.IsDynamic ?? false;

                if (isDynamic)
                {
                    // Dynamic forms are limited to one per document type. Name uniqueness is not
                    // checked on this path.
                    int existingDynamicCount = DocTypeCaptureFormCollection.GetDynamicCountByDocType(docTypeId);
                    if (existingDynamicCount > 0)
                        return Error("VALIDATION_ERROR", "Only one dynamic form per document type is allowed");
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(request.Name))
                        return Error("VALIDATION_ERROR", "Please enter a form name.");

                    // Check if form name already exists
                    DocTypeCaptureFormCollection existing = new DocTypeCaptureFormCollection();
                    existing.LoadByDocTypeId(docTypeId);
                    // Both names are trimmed and compared ignoring case, so " Intake" and "intake"
                    // collide. A stored null name gives a null left side, which never equals the
                    // non-null request name.
                    bool nameExists = existing.Cast<DocTypeCaptureForm>()
                        .Any(f => string.Equals(f.Name?.Trim(), request.Name.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (nameExists)
                        return Error("VALIDATION_ERROR", "A form with that name already exists. Please choose another name.");
                }

                // Validate expiration interval
                DocTypeCaptureForm.ExpirationIntervalType expirationType;
                // A null or blank interval skips validation, and a null one becomes Day below.
                // Otherwise the text must parse to an ExpirationIntervalType name, and this
                // overload matches case-sensitively.
                if (!string.IsNullOrWhiteSpace(request.ExpirationInterval)
                    && !Enum.TryParse(request.ExpirationInterval, out expirationType))
                    return Error("VALIDATION_ERROR", "Invalid expiration interval");

                // The mode is validated here but only copied onto the form further down when it
                // has a value. Otherwise the form keeps whatever AddNew initialised.
                if (!IsValidRegenerateFromTemplateMode(request.RegenerateFromTemplateMode))
                    return Error("VALIDATION_ERROR", "Invalid property change setting");

                DocTypeCaptureForm newForm = new DocTypeCaptureForm();
                // AddNew prepares a new record that the property setters then fill. Nothing is
                // persisted until Save.
                newForm.AddNew();
                newForm.DocTypeId = docTypeId;
                newForm.Enabled = request.Enabled ?? true;
                // Submit button visibility is always Visible on creation, whatever the request
                // contains.
                newForm.SubmitButtonVisibilityEnum = DocTypeCaptureForm.VisibilityType.Visible;
                newForm.ExpirationMultiplier = request.ExpirationMultiplier ?? 0;
                newForm.ExpirationInterval = request.ExpirationInterval
                    ?? DocTypeCaptureForm.ExpirationIntervalType.Day.ToString();
                newForm.FlattenPDFAfterFirstSubmission = request.FlattenPDFAfterFirstSubmission ?? false;
                newForm.AllowSubmissionByEmailRecipients = request.AllowSubmissionByEmailRecipients ?? false;

                if (request.RegenerateFromTemplateMode.HasValue)
                    newForm.RegenerateFromTemplateMode = request.RegenerateFromTemplateMode.Value;

                // A dynamic form always gets IsLegacy true and the PDF type, with every
                // annotation, signature and revision feature switched off. Only its name,
                // description, button label and submit rectangle come from the request, each with
                // a default.
                if (isDynamic)
                {
                    newForm.IsDynamicSubmitOnlyForm = true;
                    newForm.IsLegacy = true;
                    newForm.Name = request.Name ?? "Dynamic Form";
                    newForm.Description = request.Description ?? "All PDFs in this Document Type will be submit-ready AcroForms.";
                    newForm.SubmitButtonName = request.SubmitButtonName ?? "Submit";

                    newForm.SubmitLeft = request.SubmitLeft ?? 0.5m;
                    newForm.SubmitTop = request.SubmitTop ?? 0.5m;
                    newForm.SubmitWidth = request.SubmitWidth ?? 1.0m;
                    newForm.SubmitHeight = request.SubmitHeight ?? 0.5m;

                    newForm.SupportAnnotationField = false;
                    newForm.SupportSignatureField = false;
                    newForm.IgnoreSignatureFieldOnCreate = false;
                    newForm.AllowSubmitRevisions = false;
                    newForm.AllowFieldUpdatesFromDocuments = false;
                    newForm.AllowRevisionsByAnnotationsOnly = false;
                    newForm.MinimumAnnotations = 0;
                    newForm.DisableDelete = false;
                    newForm.UserJavascript = "";
                    newForm.FormTypeEnum = CaptureFormType.Pdf;
                }
                else
                {
                    // In this branch the name was already checked for non-blank and uniqueness, so
                    // Trim cannot hit null. The submit rectangle fields are not assigned here.
                    newForm.IsDynamicSubmitOnlyForm = false;
                    newForm.IsLegacy = request.IsLegacy ?? false;
                    newForm.Name = request.Name.Trim();
                    newForm.Description = request.Description ?? "";
                    newForm.SubmitButtonName = request.SubmitButtonName ?? "Submit";
                    newForm.AllowSubmitRevisions = request.AllowSubmitRevisions ?? false;
                    newForm.AllowFieldUpdatesFromDocuments = request.AllowFieldUpdatesFromDocuments ?? false;
                    newForm.SupportAnnotationField = request.SupportAnnotationField ?? false;
                    newForm.SupportSignatureField = request.SupportSignatureField ?? false;
                    newForm.IgnoreSignatureFieldOnCreate = request.IgnoreSignatureFieldOnCreate ?? false;
                    newForm.AllowRevisionsByAnnotationsOnly = request.AllowRevisionsByAnnotationsOnly ?? false;
                    newForm.MinimumAnnotations = request.MinimumAnnotations ?? 0;
                    newForm.DisableDelete = request.DisableDelete ?? false;
                    newForm.AllowSubmissionByEmailRecipients = request.AllowSubmissionByEmailRecipients ?? false;
                    newForm.UserJavascript = request.UserJavascript ?? "";
                    newForm.FormTypeEnum = CaptureFormType.Pdf;
                }

                // Save persists the record, and after that its Id is read for the response.
                newForm.Save();

                Guid newFormId = newForm.Id.Value;

                return Success(new { id = newFormId.ToString(), message = "Capture form created successfully" });
            }
            catch (Exception ex)
            {
                // Any exception during validation or saving is logged and reported as
                // CAPTURE_FORM_CREATE_ERROR.
                LogException(ex);
                return Error("CAPTURE_FORM_CREATE_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CAPTURE_FORM_CREATE_ERROR"));
            }
        }
    }
}
