/*
 * Web API actions for capture forms: a partial update, a delete, a PDF upload and download, a
 * submit-button listing, and a button preview for an uploaded file that is not saved. Most actions
 * run the same gate in some order: resolve the current user (401 if none), require administrator
 * or Catalogs permission, load the form by id (404 if absent), then require admin access to that
 * form's doc type. The preview action checks only the first two, because it has no form. Both
 * upload paths parse a multipart body from the raw request stream, take its first part, and pass
 * the bytes to a shared helper that lists submit buttons from XFA or standard PDF form fields. Any
 * exception is logged and returned as an action-specific error code with a generic message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        // Update an existing capture form (partial update)
        [HttpPut, Route("capture-forms/{formId:guid}")]
        public IHttpActionResult UpdateCaptureForm(Guid formId, [FromBody] UpdateCaptureFormRequest request)
        {
            // Every failure after this point, including one thrown by Save, is logged and returned
            // as CAPTURE_FORM_UPDATE_ERROR with a generic message, so exception details never
            // reach the caller.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                // Unlike the upload, download and buttons actions, the form is loaded before the
                // permission checks, because the doc-type check needs form.DocTypeId. A caller
                // without Catalogs permission therefore gets 404 for an unknown id and 403 only
                // for an existing one.
                var form = new DocTypeCaptureForm();
                if (!form.LoadByPrimaryKey(formId))
                    return NotFoundError("Capture form not found");

                bool isAdmin = currentUser.IsAdministrator();
                bool hasCatalogAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    new[] { AdminPermission.PermissionType.Catalogs });
                if (!hasCatalogAccess) return ForbiddenError("You do not have permission to manage capture forms");
                // Catalogs permission alone is not enough; the caller also needs admin access to
                // this form's doc type. Both checks return the same message, so the caller cannot
                // tell which one failed.
                if (!HasCatalogAdminAccessToDocType(currentUser, form.DocTypeId))
                    return ForbiddenError("You do not have permission to manage capture forms");

                // A missing body becomes an empty request: no field is changed, yet the form is
                // still saved and success is returned.
                request = request ?? new UpdateCaptureFormRequest();

                // Update only provided fields
                if (!string.IsNullOrWhiteSpace(request.Name))
                    form.Name = request.Name.Trim();
                // Description, SubmitButtonName and UserJavascript are tested only for null, so a
                // client can clear them by sending an empty string. Name must contain
                // non-whitespace text and is trimmed, so it cannot be blanked this way.
                if (request.Description != null)
                    form.Description = request.Description;
                if (request.Enabled.HasValue)
                    form.Enabled = request.Enabled.Value;
                if (request.SubmitButtonName != null)
                    form.SubmitButtonName = request.SubmitButtonName;
                if (request.AllowSubmitRevisions.HasValue)
                    form.AllowSubmitRevisions = request.AllowSubmitRevisions.Value;
                if (request.AllowFieldUpdatesFromDocuments.HasValue)
                    form.AllowFieldUpdatesFromDocuments = request.AllowFieldUpdatesFromDocuments.Value;
                if (request.SupportAnnotationField.HasValue)
                    form.SupportAnnotationField = request.SupportAnnotationField.Value;
                if (request.SupportSignatureField.HasValue)
                    form.SupportSignatureField = request.SupportSignatureField.Value;
                if (request.IgnoreSignatureFieldOnCreate.HasValue)
                    form.IgnoreSignatureFieldOnCreate = request.IgnoreSignatureFieldOnCreate.Value;
                if (request.ExpirationMultiplier.HasValue)
                    form.ExpirationMultiplier = request.ExpirationMultiplier.Value;
                if (!string.IsNullOrWhiteSpace(request.ExpirationInterval))
                {
                    DocTypeCaptureForm.ExpirationIntervalType interval;
                    // Enum.TryParse without the ignoreCase flag is case-sensitive and also accepts
                    // numeric text. The request string itself, not the parsed value, is what gets
                    // stored.
                    if (!Enum.TryParse(request.ExpirationInterval, out interval))
                        return Error("VALIDATION_ERROR", "Invalid expiration interval");
                    form.ExpirationInterval = request.ExpirationInterval;
                }
                if (request.AllowRevisionsByAnnotationsOnly.HasValue)
                    form.AllowRevisionsByAnnotationsOnly = request.AllowRevisionsByAnnotationsOnly.Value;
                if (request.MinimumAnnotations.HasValue)
                    form.MinimumAnnotations = request.MinimumAnnotations.Value;
                if (request.DisableDelete.HasValue)
                    form.DisableDelete = request.DisableDelete.Value;
                if (request.AllowSubmissionByEmailRecipients.HasValue)
                    form.AllowSubmissionByEmailRecipients = request.AllowSubmissionByEmailRecipients.Value;
                if (request.UserJavascript != null)
                    form.UserJavascript = request.UserJavascript;
                if (request.FlattenPDFAfterFirstSubmission.HasValue)
                    form.FlattenPDFAfterFirstSubmission = request.FlattenPDFAfterFirstSubmission.Value;
                if (request.RegenerateFromTemplateMode.HasValue)
                {
                    // The int is accepted only if it equals a defined
                    // RegenerateFromTemplateModeType member; any other number is rejected before
                    // the form is touched.
                    if (!IsValidRegenerateFromTemplateMode(request.RegenerateFromTemplateMode))
                        return Error("VALIDATION_ERROR", "Invalid property change setting");
                    form.RegenerateFromTemplateMode = request.RegenerateFromTemplateMode.Value;
                }
                if (request.IsLegacy.HasValue)
                    form.IsLegacy = request.IsLegacy.Value;
                if (request.SubmitLeft.HasValue)
                    form.SubmitLeft = request.SubmitLeft.Value;
                if (request.SubmitTop.HasValue)
                    form.SubmitTop = request.SubmitTop.Value;
                if (request.SubmitWidth.HasValue)
                    form.SubmitWidth = request.SubmitWidth.Value;
                if (request.SubmitHeight.HasValue)
                    form.SubmitHeight = request.SubmitHeight.Value;

                // All assigned fields are persisted together by this single Save; every early
                // return happens before it.
                form.Save();
                return Success(new { message = "Capture form updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CAPTURE_FORM_UPDATE_ERROR", ErrorCodes.GenericMessageFor("CAPTURE_FORM_UPDATE_ERROR"));
            }
        }

        // Delete a capture form (if not disabled)
        [HttpDelete, Route("capture-forms/{formId:guid}")]
        public IHttpActionResult DeleteCaptureForm(Guid formId)
        {
            // The delete action shares the update's order of checks: it loads the form first, then
            // checks catalog and doc-type access.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                var form = new DocTypeCaptureForm();
                if (!form.LoadByPrimaryKey(formId))
                    return NotFoundError("Capture form not found");

                bool isAdmin = currentUser.IsAdministrator();
                bool hasCatalogAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    new[] { AdminPermission.PermissionType.Catalogs });
                if (!hasCatalogAccess) return ForbiddenError("You do not have permission to manage capture forms");
                if (!HasCatalogAdminAccessToDocType(currentUser, form.DocTypeId))
                    return ForbiddenError("You do not have permission to manage capture forms");

                // The comparison with true means only an explicit true blocks deletion.
                if (form.DisableDelete == true)
                    return Error("VALIDATION_ERROR", "This capture form cannot be deleted");

                // MarkAsDeleted only flags the loaded object; the deletion takes effect when Save
                // runs on the next line.
                form.MarkAsDeleted();
                form.Save();
                return Success(new { message = "Capture form deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CAPTURE_FORM_DELETE_ERROR", ErrorCodes.GenericMessageFor("CAPTURE_FORM_DELETE_ERROR"));
            }
        }
        // Upload a PDF for a capture form (replaces existing PDF)
        [HttpPost, Route("capture-forms/{formId:guid}/upload")]
        public async Task<IHttpActionResult> UploadCaptureFormPdf(Guid formId)
        {
            // Unlike update and delete, this action checks catalog permission before loading the
            // form. A caller without permission therefore gets 403 without a lookup.
            try
            {
                    var currentUser = GetCurrentUser();
                    if (currentUser == null)
                        return UnauthorizedError();

                    bool isAdmin = currentUser.IsAdministrator();
                    bool hasCatalogAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        new[] { AdminPermission.PermissionType.Catalogs });
                    if (!hasCatalogAccess)
                        return ForbiddenError("You do not have permission to manage capture forms");

                    var form = new DocTypeCaptureForm();
                    if (!form.LoadByPrimaryKey(formId))
                        return NotFoundError("Capture form not found");

                    if (!HasCatalogAdminAccessToDocType(currentUser, form.DocTypeId))
                        return ForbiddenError("You do not have permission to manage capture forms");

                    // Only the request's Content-Type header is tested here; the body is read
                    // further down.
                    if (!Request.Content.IsMimeMultipartContent())
                        return Error("INVALID_REQUEST", "Multipart form data required");

                    var provider = new MultipartMemoryStreamProvider();
                    // The body is read through the ASP.NET bufferless input stream rather than
                    // Request.Content; the true argument turns off the configured maximum request
                    // length for this read.
                    var stream = System.Web.HttpContext.Current.Request.GetBufferlessInputStream(true);
                    var streamContent = new StreamContent(stream);
                    // The original Content-Type carries the multipart boundary; without copying
                    // it, ReadAsMultipartAsync cannot split the raw stream into parts.
                    streamContent.Headers.ContentType = Request.Content.Headers.ContentType;
                    // MultipartMemoryStreamProvider holds every part of the body in memory.
                    await streamContent.ReadAsMultipartAsync(provider);
                    // Only the first part is used, whatever its name; any further parts are
                    // ignored.
                    var fileContent = provider.Contents.FirstOrDefault();
                    if (fileContent == null)
                        return Error("VALIDATION_ERROR", "No file uploaded");

                    var pdfData = await fileContent.ReadAsByteArrayAsync();
                    if (pdfData.Length == 0)
                        return Error("VALIDATION_ERROR", "Empty file uploaded");

                    // The name comes from Content-Disposition with the surrounding quotes removed,
                    // so a header value of "Intake.pdf" in quotes yields Intake.pdf. A missing
                    // name becomes an empty string, which then fails the extension test.
                    var fileName = fileContent.Headers.ContentDisposition?.FileName?.Trim('"') ?? "";
                    // Acceptance rests on the extension alone, compared case-insensitively:
                    // scan.PDF passes, while scan.pdf.txt fails.
                    if (!fileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                        return Error("VALIDATION_ERROR", "Only PDF files are accepted");

                    // The new bytes replace the stored PDF, and the form type is switched to Pdf
                    // whatever it was before.
                    form.DocTypeCaptureFormData.ItemData = pdfData;
                    form.FormTypeEnum = CaptureFormType.Pdf;

                    // If form name is empty, set it from the file name
                    if (string.IsNullOrWhiteSpace(form.Name))
                    {
                        // A form with no name takes the uploaded file name minus its extension, so
                        // Intake.pdf gives Intake; an existing name is kept.
                        form.Name = System.IO.Path.GetFileNameWithoutExtension(fileName);
                    }

                    // The form is saved before buttons are extracted. The helper swallows its own
                    // errors, so a saved upload still returns success, with an empty button list
                    // if the PDF cannot be read.
                    form.Save();

                    var buttons = ExtractButtonsFromPdf(pdfData);
                    return Success(new CaptureFormUploadResponse
                    {
                        Buttons = buttons,
                        FileName = fileName,
                        FileSize = pdfData.Length
                    });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CAPTURE_FORM_UPLOAD_ERROR", ErrorCodes.GenericMessageFor("CAPTURE_FORM_UPLOAD_ERROR"));
            }
        }

        // Download the PDF from a capture form
        [HttpGet, Route("capture-forms/{formId:guid}/download")]
        public IHttpActionResult DownloadCaptureFormPdf(Guid formId)
        {
            // Downloading uses the same gate as the upload: it checks catalog permission first,
            // then loads the form, then checks doc-type access.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                bool isAdmin = currentUser.IsAdministrator();
                bool hasCatalogAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    new[] { AdminPermission.PermissionType.Catalogs });
                if (!hasCatalogAccess)
                    return ForbiddenError("You do not have permission to manage capture forms");

                var form = new DocTypeCaptureForm();
                if (!form.LoadByPrimaryKey(formId))
                    return NotFoundError("Capture form not found");

                if (!HasCatalogAdminAccessToDocType(currentUser, form.DocTypeId))
                    return ForbiddenError("You do not have permission to manage capture forms");

                // A missing data record and an empty byte array are both reported as 404.
                var pdfData = form.DocTypeCaptureFormData?.ItemData;
                if (pdfData == null || pdfData.Length == 0)
                    return NotFoundError("No PDF data found for this capture form");

                // A raw HttpResponseMessage is built so the PDF bytes are sent as-is rather than
                // wrapped by the JSON Success helper.
                var response = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new ByteArrayContent(pdfData)
                };
                response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/pdf");
                // The attachment file name falls back to CaptureForm when the form has no name; a
                // form named Intake downloads as Intake.pdf.
                response.Content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment")
                {
                    FileName = (form.Name ?? "CaptureForm") + ".pdf"
                };
                return ResponseMessage(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CAPTURE_FORM_DOWNLOAD_ERROR", ErrorCodes.GenericMessageFor("CAPTURE_FORM_DOWNLOAD_ERROR"));
            }
        }

        // Get submit buttons for a capture form by its ID
        [HttpGet, Route("capture-forms/{formId:guid}/buttons")]
        public IHttpActionResult GetCaptureFormButtons(Guid formId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                bool isAdmin = currentUser.IsAdministrator();
                bool hasCatalogAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    new[] { AdminPermission.PermissionType.Catalogs });
                if (!hasCatalogAccess)
                    return ForbiddenError("You do not have permission to manage capture forms");

                var form = new DocTypeCaptureForm();
                if (!form.LoadByPrimaryKey(formId))
                    return NotFoundError("Capture form not found");

                if (!HasCatalogAdminAccessToDocType(currentUser, form.DocTypeId))
                    return ForbiddenError("You do not have permission to manage capture forms");

                var pdfData = form.DocTypeCaptureFormData?.ItemData;
                // Unlike the download, a form without PDF data is not an error here; the caller
                // gets success with an empty list.
                if (pdfData == null || pdfData.Length == 0)
                    return Success(new CaptureFormButtonsResponse { Buttons = new List<string>() });

                var buttons = ExtractButtonsFromPdf(pdfData);
                return Success(new CaptureFormButtonsResponse { Buttons = buttons });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CAPTURE_FORM_BUTTONS_ERROR", ErrorCodes.GenericMessageFor("CAPTURE_FORM_BUTTONS_ERROR"));
            }
        }

        // Extract buttons from a PDF without saving (used during upload)
        [HttpPost, Route("capture-forms/extract-buttons")]
        public async Task<IHttpActionResult> ExtractButtonsFromUpload()
        {
            // No form is loaded and nothing is saved, so only the general catalog permission
            // applies and there is no doc-type check.
            try
            {
                    var currentUser = GetCurrentUser();
                    if (currentUser == null)
                        return UnauthorizedError();

                    bool isAdmin = currentUser.IsAdministrator();
                    bool hasCatalogAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        new[] { AdminPermission.PermissionType.Catalogs });
                    if (!hasCatalogAccess)
                        return ForbiddenError("You do not have permission to manage capture forms");

                    if (!Request.Content.IsMimeMultipartContent())
                        return Error("INVALID_REQUEST", "Multipart form data required");

                    var provider = new MultipartMemoryStreamProvider();
                    var stream = System.Web.HttpContext.Current.Request.GetBufferlessInputStream(true);
                    var streamContent = new StreamContent(stream);
                    streamContent.Headers.ContentType = Request.Content.Headers.ContentType;
                    await streamContent.ReadAsMultipartAsync(provider);
                    var fileContent = provider.Contents.FirstOrDefault();
                    if (fileContent == null)
                        return Error("VALIDATION_ERROR", "No file uploaded");

                    // There is no file-name or extension check on this path: any non-empty first
                    // part is handed to the parser, and bytes it cannot read simply yield an empty
                    // list.
                    var pdfData = await fileContent.ReadAsByteArrayAsync();
                    if (pdfData.Length == 0)
                        return Error("VALIDATION_ERROR", "Empty file uploaded");

                    var buttons = ExtractButtonsFromPdf(pdfData);
                    return Success(new CaptureFormButtonsResponse { Buttons = buttons });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXTRACT_BUTTONS_ERROR", ErrorCodes.GenericMessageFor("EXTRACT_BUTTONS_ERROR"));
            }
        }

        // Shared helper: extract button names from PDF binary data
        private static List<string> ExtractButtonsFromPdf(byte[] pdfData)
        {
            // The list is created before the try so that whatever was collected is returned even
            // if parsing throws.
            var buttons = new List<string>();
            try
            {
                // Both the stream and the PDF document are disposed when the using blocks end,
                // including after an exception.
                using (var pdfStream = new System.IO.MemoryStream(pdfData))
                using (var pdfDoc = new O2S.Components.PDF4NET.PDFDocument(pdfStream))
                {
                    pdfDoc.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

                    // Check for XFA form first
                    if (pdfDoc.XFAForm.Subforms.Count > 0)
                    {
                        // When the PDF has XFA subforms, only XFA fields are inspected, and any
                        // standard form fields are ignored. The "as" test also keeps subclasses of
                        // the HTTP submit button type.
                        var xfaFields = Dravobex.ContentCentral.BusinessObjects.DocTypeCaptureForm.GetAllXFAFieldsFromPDF(pdfDoc);
                        foreach (O2S.Components.PDF4NET.Forms.XFA.XFAField field in xfaFields)
                        {
                            if (field as O2S.Components.PDF4NET.Forms.XFA.XFAHttpSubmitButtonField != null)
                            {
                                buttons.Add(field.Name);
                            }
                        }
                    }
                    else
                    {
                        // Standard form fields - look for submit button fields
                        foreach (O2S.Components.PDF4NET.Forms.PDFField field in pdfDoc.Form.Fields)
                        {
                            // This is an exact type comparison, so subclasses of
                            // PDFPushButtonField are excluded, unlike the "as" test in the XFA
                            // branch. Every push button counts, whatever its action.
                            if (field.GetType() == typeof(O2S.Components.PDF4NET.Forms.PDFPushButtonField))
                            {
                                buttons.Add(field.Name);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Don't fail - empty buttons list means always create new document
            }
            // If an exception occurred partway through, the names added before it are still
            // returned, so the list can be partial.
            return buttons;
        }

        /// <summary>
        /// A null mode counts as valid. In this file the only caller passes a value it has already
        /// checked with HasValue, so the result depends on Enum.IsDefined.
        /// </summary>
        private static bool IsValidRegenerateFromTemplateMode(int? mode)
        {
            return !mode.HasValue ||
                   Enum.IsDefined(typeof(DocTypeCaptureForm.RegenerateFromTemplateModeType), mode.Value);
        }

        /// <summary>
        /// Builds option entries for the expiration interval, one per enum member in GetValues
        /// order. Each Value is the member name, which is what UpdateCaptureForm parses and stores
        /// as ExpirationInterval.
        /// </summary>
        private static List<EnumOptionResponse> BuildExpirationIntervalOptions()
        {
            var options = new List<EnumOptionResponse>();
            foreach (DocTypeCaptureForm.ExpirationIntervalType interval in Enum.GetValues(typeof(DocTypeCaptureForm.ExpirationIntervalType)))
            {
                var label = interval.ToString();
                try
                {
                    // If localization throws or returns null, the label stays as the enum member
                    // name.
                    label = interval.ToLocalizedString(true) ?? label;
                }
                catch
                {
                }

                options.Add(new EnumOptionResponse
                {
                    Value = interval.ToString(),
                    Label = label
                });
            }

            return options;
        }
    }
}
