/*
 * Three POST endpoints under capture-forms/{formId} share one validation pipeline. Each checks for
 * a logged-in user, parses and loads the capture form, requires that the form has a document type
 * the user may add to, and turns string keys into Guids. It then rejects unsafe values, normalizes
 * the values against the document type's capture fields and prepares a field selection plan. The
 * session and submit endpoints also check for duplicate unique values and validate entry lists,
 * write inside a database transaction, and then save prior values and bump auto-increment fields
 * in the HTTP session. Preview writes nothing to the database and stores the fields in session
 * state. Field-selection exceptions map to their own responses, and any other exception is logged
 * and replaced by a generic message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document/capture operations.
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Creates a capture-form session and returns the ASPX form URL.
        /// </summary>
        [HttpPost]
        [Route("capture-forms/{formId}/session")]
        public IHttpActionResult CreateCaptureFormSession(string formId, [FromBody] CaptureFormSessionRequest request)
        {
            // The whole body is inside the try, so field-selection exceptions thrown anywhere,
            // including inside the transaction, become the specific responses in the catch blocks
            // below.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // formId comes from the route as text, so a non-Guid value returns INVALID_REQUEST
                // instead of throwing.
                if (!Guid.TryParse(formId, out Guid captureFormId))
                {
                    return Error("INVALID_REQUEST", "Invalid capture form ID");
                }

                var captureForm = new DocTypeCaptureForm();
                if (!captureForm.LoadByPrimaryKey(captureFormId))
                {
                    return Error("NOT_FOUND", "Capture form not found");
                }

                // DocTypeId is nullable and is read with .Value many times below, so this check
                // must come before any of those reads.
                if (captureForm.DocTypeId == null)
                {
                    return Error("INVALID_FORM", "Capture form is not associated with a document type");
                }

                if (!CanAddToDocType(currentUser, captureForm.DocTypeId.Value))
                {
                    return Error("PERMISSION_DENIED", "You do not have permission to create documents of this type");
                }

                // Every key is parsed before anything else runs, so one bad key rejects the whole
                // request. Indexer assignment means two keys that parse to the same Guid, such as
                // the same id in upper and lower case, keep the later value without an error. Null
                // values become empty strings.
                var normalizedFields = new Dictionary<Guid, string>();
                // A null request or null Fields leaves the dictionary empty, and processing
                // continues with no submitted values.
                if (request?.Fields != null)
                {
                    foreach (var pair in request.Fields)
                    {
                        if (!Guid.TryParse(pair.Key, out Guid fieldId))
                        {
                            return Error("INVALID_FIELD_ID", "A submitted field is invalid");
                        }

                        normalizedFields[fieldId] = pair.Value ?? "";
                    }
                }

                // Raw values are checked before normalization. A non-null result is already an
                // error response and is returned unchanged.
                var unsafeSubmittedValueResult = RejectUnsafeFieldValues(normalizedFields.Values);
                if (unsafeSubmittedValueResult != null)
                {
                    return unsafeSubmittedValueResult;
                }

                var fieldCollection = new DocTypeFieldCollection();
                // These ordered capture fields drive normalization, the selection plan, the
                // duplicate check and entry-list validation below.
                fieldCollection.LoadCaptureFieldsInOrder(captureForm.DocTypeId.Value);

                // Normalization fails when a submitted id does not belong to this document type's
                // capture fields. On success it yields a new dictionary.
                if (!fieldCollection.TryNormalizeSubmittedNonLineItemFieldValues(normalizedFields, out var normalizedSubmittedFields, out Guid invalidNormalizedFieldId))
                {
                    return Error("INVALID_FIELD_ID", "A field does not belong to the capture form's document type");
                }

                // The normalized dictionary replaces the parsed one before Prepare, so all later
                // checks and writes see normalized values.
                normalizedFields = normalizedSubmittedFields;
                // The plan is built from the submitted FieldSelections, which are null when the
                // request is null. Its LegacyValuesToValidate, ValidateForWrite, UpdateChoices and
                // AttachTo are used below.
                var fieldSelectionPlan = FieldSelectionApi.Prepare(
                    fieldCollection,
                    normalizedFields,
                    request?.FieldSelections,
                    null,
                    normalizedFields,
                    true);

                // Duplicate unique values are caught before any write. The message uses
                // DisplayName and falls back to Name when DisplayName is null.
                var duplicateField = FindRequireUniqueValueDuplicate(fieldCollection, normalizedFields);
                if (duplicateField != null)
                {
                    return Error("DUPLICATE_VALUE", "'" + (duplicateField.DisplayName ?? duplicateField.Name) + "' does not allow duplicate values; a document with this value already exists");
                }

                // Entry-list checks receive the values the plan selects for validation as well as
                // the full normalized set.
                var entryListValidationResult = ValidateEntryListFieldValues(fieldCollection, fieldSelectionPlan.LegacyValuesToValidate(normalizedFields), normalizedFields);
                if (entryListValidationResult != null)
                {
                    return entryListValidationResult;
                }

                // Both objects are declared outside the transaction so their Id and Barcode can
                // still be read after the scope ends, when the URLs and response are built.
                var qCard = new QCard();
                var captureFormSession = new CaptureFormSession();

                // Complete is reached only after both Save calls succeed. An exception before it
                // skips Complete and goes to the catch blocks.
                using (var transaction = new DatabaseTransactionScope())
                {
                    // The plan is validated again inside the transaction. A
                    // FieldSelectionConflictException raised in this scope becomes a 409 response.
                    fieldSelectionPlan.ValidateForWrite();
                    fieldSelectionPlan.UpdateChoices(fieldCollection, normalizedFields, normalizedFields);
                    qCard.AddNew();
                    // Creates the card from the normalized fields, the current user and the
                    // document type, tagged with the CaptureFormSubmission source and given two
                    // empty Guid maps.
                    qCard.SetCreatePreCaptureAtomic(
                        null,
                        currentUser.Id.Value,
                        captureForm.DocTypeId.Value,
                        normalizedFields,
                        new Dictionary<Guid, Guid>(),
                        new Dictionary<Guid, Guid>(),
                        0,
                        true,
                        false,
                        WorkflowTrigger.TriggerType.CaptureSourceType.CaptureFormSubmission,
                        null,
                        null,
                        false);
                    // AttachTo runs after the card is populated and before Save.
                    fieldSelectionPlan.AttachTo(qCard);
                    // The card must be saved first, because its Id is read next as the session's
                    // QCardId.
                    qCard.Save();

                    // One timestamp serves as both CreatedUtc and the base for the expiration.
                    var now = DateTime.UtcNow;
                    captureFormSession.AddNew();
                    captureFormSession.DocTypeCaptureFormId = captureFormId;
                    captureFormSession.QCardId = qCard.Id.Value;
                    captureFormSession.CreatedUtc = now;
                    // A null IsLegacy counts as non-legacy. Legacy forms use their own interval
                    // and multiplier, and a null multiplier becomes 1. All other forms get 999999
                    // days.
                    if (captureForm.IsLegacy.HasValue && captureForm.IsLegacy.Value)
                    {
                        captureFormSession.SetExpiration(
                            now,
                            captureForm.ExpirationMultiplier ?? 1,
                            captureForm.ExpirationIntervalEnum);
                    }
                    else
                    {
                        captureFormSession.SetExpiration(
                            now,
                            999999,
                            DocTypeCaptureForm.ExpirationIntervalType.Day);
                    }
                    // The session is saved after the card, so its QCardId points to a saved row.
                    captureFormSession.Save();

                    transaction.Complete();
                }

                // These steps run after the commit. If they throw, the records already exist, but
                // the client still receives FORM_SESSION_ERROR. The session passed here may be
                // null.
                DocumentPropertiesHelper.SavePriorValues(
                    captureForm.DocTypeId.Value,
                    normalizedFields,
                    System.Web.HttpContext.Current?.Session);

                Dictionary<string, string> updatedAutoIncrementValues = null;
                // With no HTTP session, or when no values are returned, UpdatedAutoIncrementValues
                // stays null in the response.
                var session = System.Web.HttpContext.Current?.Session;
                if (session != null)
                {
                    var docType = new DocType();
                    if (docType.LoadByPrimaryKey(captureForm.DocTypeId.Value))
                    {
                        var newValues = DocumentPropertiesHelper.IncrementAutoIncrementFieldsAndReturnValues(docType, session);
                        if (newValues.Count > 0)
                        {
                            updatedAutoIncrementValues = new Dictionary<string, string>();
                            foreach (var kvp in newValues)
                            {
                                // Keys and values are turned into strings so the response carries
                                // a plain string map.
                                updatedAutoIncrementValues[kvp.Key.ToString()] = kvp.Value.ToString();
                            }
                        }
                    }
                }

                // ToAbsolute resolves the app-relative path against the application root, so an
                // app hosted at /cc gives /cc/Capture/PdfFormShow.aspx.
                var relativePath = System.Web.VirtualPathUtility.ToAbsolute("~/Capture/PdfFormShow.aspx");
                // The N format writes the Guid as 32 hex digits without hyphens. The download URL
                // is the same address with download=1 added.
                var formUrl = string.Format("{0}?cfsid={1:N}", relativePath, captureFormSession.Id.Value);
                var downloadUrl = string.Format("{0}?cfsid={1:N}&download=1", relativePath, captureFormSession.Id.Value);

                // SessionId uses the default hyphenated Guid format, unlike the N format in the
                // two URLs.
                return Success(new CaptureFormSessionResponse
                {
                    SessionId = captureFormSession.Id.Value.ToString(),
                    FormUrl = formUrl,
                    DownloadUrl = downloadUrl,
                    QCardBarcode = qCard.Barcode,
                    UpdatedAutoIncrementValues = updatedAutoIncrementValues
                });
            }
            catch (FieldSelectionApiException fieldSelectionException)
            {
                // The exception carries its own status code and body, which are passed to the
                // client unchanged.
                return Content(fieldSelectionException.StatusCode, fieldSelectionException.Response);
            }
            catch (FieldSelectionConflictException)
            {
                return Error("FIELD_SELECTION_CONFLICT", "These selections changed while you were editing. Reload the fields and try again.", HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                // The exception text stays in the log, and the client gets only the generic
                // message for FORM_SESSION_ERROR.
                LogException(ex);
                return Error("FORM_SESSION_ERROR", ErrorCodes.GenericMessageFor("FORM_SESSION_ERROR"));
            }
        }

        /// <summary>
        /// Builds a transient preview of the capture form in session state and returns the ASPX preview URL.
        /// </summary>
        [HttpPost]
        [Route("capture-forms/{formId}/preview")]
        public IHttpActionResult UpdateCaptureFormPreview(string formId, [FromBody] CaptureFormSessionRequest request)
        {
            // Follows the session endpoint's steps, minus the duplicate check and all database
            // writes.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!Guid.TryParse(formId, out Guid captureFormId))
                {
                    return Error("INVALID_REQUEST", "Invalid capture form ID");
                }

                var captureForm = new DocTypeCaptureForm();
                if (!captureForm.LoadByPrimaryKey(captureFormId))
                {
                    return Error("NOT_FOUND", "Capture form not found");
                }

                // A missing document type and a lack of permission both return a forbidden
                // response here, whereas the other two endpoints return INVALID_FORM or
                // PERMISSION_DENIED for these cases.
                if (captureForm.DocTypeId == null || !CanAddToDocType(currentUser, captureForm.DocTypeId.Value))
                {
                    return ForbiddenError("You do not have permission to preview this capture form");
                }

                var normalizedFields = new Dictionary<Guid, string>();
                if (request?.Fields != null)
                {
                    foreach (var pair in request.Fields)
                    {
                        if (!Guid.TryParse(pair.Key, out Guid fieldId))
                        {
                            return Error("INVALID_FIELD_ID", "A submitted field is invalid");
                        }

                        normalizedFields[fieldId] = pair.Value ?? "";
                    }
                }

                var unsafeSubmittedValueResult = RejectUnsafeFieldValues(normalizedFields.Values);
                if (unsafeSubmittedValueResult != null)
                {
                    return unsafeSubmittedValueResult;
                }

                var fieldCollection = new DocTypeFieldCollection();
                fieldCollection.LoadCaptureFieldsInOrder(captureForm.DocTypeId.Value);

                if (!fieldCollection.TryNormalizeSubmittedNonLineItemFieldValues(normalizedFields, out var normalizedSubmittedFields, out Guid invalidNormalizedFieldId))
                {
                    return Error("INVALID_FIELD_ID", "A field does not belong to the capture form's document type");
                }

                normalizedFields = normalizedSubmittedFields;
                var fieldSelectionPlan = FieldSelectionApi.Prepare(
                    fieldCollection,
                    normalizedFields,
                    request?.FieldSelections,
                    null,
                    normalizedFields,
                    true);

                // The plan is used only to choose which values to validate. ValidateForWrite and
                // UpdateChoices are never called here.
                var entryListValidationResult = ValidateEntryListFieldValues(fieldCollection, fieldSelectionPlan.LegacyValuesToValidate(normalizedFields), normalizedFields);
                if (entryListValidationResult != null)
                {
                    return entryListValidationResult;
                }

                // The fields go under one fixed session key, replacing any earlier preview.
                // Without a session nothing is stored, but the URL is still returned.
                var session = System.Web.HttpContext.Current?.Session;
                if (session != null)
                {
                    session[WebSessionKeys.WebSession_CaptureForm_FieldsDict] = normalizedFields;
                }

                var relativePath = System.Web.VirtualPathUtility.ToAbsolute("~/Capture/PdfFormShow.aspx");
                // No session record exists, so the URL names the capture form itself by its id in
                // dtcfid, in N format, rather than a cfsid.
                var formUrl = string.Format("{0}?dtcfid={1:N}", relativePath, captureForm.Id.Value);

                return Success(new CaptureFormPreviewResponse
                {
                    FormUrl = formUrl
                });
            }
            catch (FieldSelectionApiException fieldSelectionException)
            {
                // Passes the exception's own status code and body through unchanged.
                return Content(fieldSelectionException.StatusCode, fieldSelectionException.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // Field-selection conflicts become a 409 with a message asking the user to reload.
                return Error("FIELD_SELECTION_CONFLICT", "These selections changed while you were editing. Reload the fields and try again.", HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Logged in full, while the client sees only the generic FORM_PREVIEW_ERROR
                // message.
                return Error("FORM_PREVIEW_ERROR", ErrorCodes.GenericMessageFor("FORM_PREVIEW_ERROR"));
            }
        }

        /// <summary>
        /// Submits a capture form and creates a document/QCard.
        /// </summary>
        [HttpPost]
        [Route("capture-forms/{formId}/submit")]
        public IHttpActionResult SubmitCaptureForm(string formId, [FromBody] SubmitCaptureFormRequest request)
        {
            // Runs the same checks as the session endpoint through entry-list validation, but
            // writes a captured document instead of a card and a session record.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!Guid.TryParse(formId, out Guid captureFormId))
                {
                    return Error("INVALID_REQUEST", "Invalid capture form ID");
                }

                var captureForm = new DocTypeCaptureForm();
                if (!captureForm.LoadByPrimaryKey(captureFormId))
                {
                    return Error("NOT_FOUND", "Capture form not found");
                }

                if (captureForm.DocTypeId == null)
                {
                    return Error("INVALID_FORM", "Capture form is not associated with a document type");
                }

                if (!CanAddToDocType(currentUser, captureForm.DocTypeId.Value))
                {
                    return Error("PERMISSION_DENIED", "You do not have permission to create documents of this type");
                }

                var normalizedFields = new Dictionary<Guid, string>();
                if (request?.Fields != null)
                {
                    foreach (var pair in request.Fields)
                    {
                        if (!Guid.TryParse(pair.Key, out Guid fieldId))
                        {
                            return Error("INVALID_FIELD_ID", "A submitted field is invalid");
                        }

                        normalizedFields[fieldId] = pair.Value ?? "";
                    }
                }

                var unsafeSubmittedValueResult = RejectUnsafeFieldValues(normalizedFields.Values);
                if (unsafeSubmittedValueResult != null)
                {
                    return unsafeSubmittedValueResult;
                }

                var fieldCollection = new DocTypeFieldCollection();
                fieldCollection.LoadCaptureFieldsInOrder(captureForm.DocTypeId.Value);

                if (!fieldCollection.TryNormalizeSubmittedNonLineItemFieldValues(normalizedFields, out var normalizedSubmittedFields, out Guid invalidNormalizedFieldId))
                {
                    return Error("INVALID_FIELD_ID", "A field does not belong to the capture form's document type");
                }

                normalizedFields = normalizedSubmittedFields;
                var fieldSelectionPlan = FieldSelectionApi.Prepare(
                    fieldCollection,
                    normalizedFields,
                    request?.FieldSelections,
                    null,
                    normalizedFields,
                    true);

                var duplicateField = FindRequireUniqueValueDuplicate(fieldCollection, normalizedFields);
                if (duplicateField != null)
                {
                    return Error("DUPLICATE_VALUE", "'" + (duplicateField.DisplayName ?? duplicateField.Name) + "' does not allow duplicate values; a document with this value already exists");
                }

                var entryListValidationResult = ValidateEntryListFieldValues(fieldCollection, fieldSelectionPlan.LegacyValuesToValidate(normalizedFields), normalizedFields);
                if (entryListValidationResult != null)
                {
                    return entryListValidationResult;
                }

                // The selection-plan updates and the document capture commit together only when
                // Complete is reached.
                using (var transaction = new DatabaseTransactionScope())
                {
                    fieldSelectionPlan.ValidateForWrite();
                    fieldSelectionPlan.UpdateChoices(fieldCollection, normalizedFields, normalizedFields);
                    // The form is flattened with the normalized values, giving a PDF stream and
                    // its page count. The using block disposes the stream after the capture call.
                    using (var pdfStream = captureForm.TryGetFlattenedPdf(normalizedFields, out var pageCount))
                    {
                        // The PDF is captured as form.pdf. The call receives the requester's host
                        // address, or "unknown" when there is no current request, and the stream's
                        // length and page count. It also gets the CaptureForm log action,
                        // PreCapture coding time, the current license edition, the form's id and
                        // the plan's Snapshots.
                        Document.CaptureElectronicDocument(
                            null,
                            captureForm.DocTypeId.Value,
                            "form.pdf",
                            pdfStream,
                            normalizedFields,
                            new Dictionary<Guid, Guid>(),
                            new Dictionary<Guid, Guid>(),
                            currentUser,
                            System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "unknown",
                            null,
                            null,
                            pdfStream.Length,
                            WorkflowTrigger.TriggerType.CaptureSourceType.CaptureFormSubmission,
                            false,
                            LogEntry.CaptureActionType.CaptureForm,
                            QCardCodingTime.PreCapture,
                            new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense().Edition,
                            true,
                            pageCount,
                            captureForm.Id,
                            true,
                            fieldSelectionPlan.Snapshots);
                    }

                    // Commits only after the capture call returns without throwing.
                    transaction.Complete();
                }

                // Runs after the commit, so a failure from here on still leaves the captured
                // document in place while the client receives FORM_SUBMIT_ERROR.
                DocumentPropertiesHelper.SavePriorValues(
                    captureForm.DocTypeId.Value,
                    normalizedFields,
                    System.Web.HttpContext.Current?.Session);

                Dictionary<string, string> updatedAutoIncrementValues = null;
                // UpdatedAutoIncrementValues stays null when there is no session, when the
                // document type does not load, or when nothing is incremented.
                var session = System.Web.HttpContext.Current?.Session;
                if (session != null)
                {
                    var docType = new DocType();
                    if (docType.LoadByPrimaryKey(captureForm.DocTypeId.Value))
                    {
                        var newValues = DocumentPropertiesHelper.IncrementAutoIncrementFieldsAndReturnValues(docType, session);
                        if (newValues.Count > 0)
                        {
                            updatedAutoIncrementValues = new Dictionary<string, string>();
                            foreach (var kvp in newValues)
                            {
                                updatedAutoIncrementValues[kvp.Key.ToString()] = kvp.Value.ToString();
                            }
                        }
                    }
                }

                // Success is set to true only on this path. Every error path returns an error
                // result instead.
                return Success(new SubmitCaptureFormResponse
                {
                    Success = true,
                    Message = Dravobex.ContentCentral.WebUI.Properties.Resources.capture_SucessfullyCreatedDocumentFromForm,
                    UpdatedAutoIncrementValues = updatedAutoIncrementValues
                });
            }
            catch (FieldSelectionApiException fieldSelectionException)
            {
                // Passes the exception's own status code and body through unchanged.
                return Content(fieldSelectionException.StatusCode, fieldSelectionException.Response);
            }
            catch (FieldSelectionConflictException)
            {
                return Error("FIELD_SELECTION_CONFLICT", "These selections changed while you were editing. Reload the fields and try again.", HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                // Logged in full, while the client sees only the generic FORM_SUBMIT_ERROR
                // message.
                LogException(ex);
                return Error("FORM_SUBMIT_ERROR", ErrorCodes.GenericMessageFor("FORM_SUBMIT_ERROR"));
            }
        }
    }
}
