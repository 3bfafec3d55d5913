/*
 * Handles three jobs for the documents API: emailing stored documents, recording document activity
 * in the log, and creating QCards for capture, plus two helpers that parse multipart upload
 * bodies. SendEmail checks the caller, recipients and zip settings, then filters the requested ids
 * through the field access policy and doc-type view permission. It attaches each remaining current
 * major version file, either directly or inside one zip, and sends the mail through Messaging;
 * only after a successful send does it write log rows and address-book entries, and those writes
 * are best-effort. CreateQCard checks add permission, normalizes field values against the doc
 * type's capture fields, prepares field selections, merges line items, and builds and saves the
 * QCard by coding time. The two upload helpers read the raw request without buffering, keeping
 * file parts either in memory or in temp files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using EntitySpaces.Core;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document operations.
    /// Provides endpoints for viewing, downloading, uploading, and managing documents.
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Email

        /// <summary>
        /// Sends an email with documents as attachments
        /// POST /api/react/documents/email/send
        /// </summary>
        [HttpPost]
        [Route("email/send")]
        public IHttpActionResult SendEmail([FromBody] EmailSendRequest request)
        {
            // Any exception not handled inside, including one from a helper, is logged and
            // returned as the generic EMAIL_SEND_ERROR message, so detailed messages come only
            // from the explicit Error returns.
            try
            {
                var user = GetCurrentUser();
                // Authentication is checked before the body, so an anonymous caller gets an
                // unauthorized result even when the request is also malformed.
                if (user == null)
                {
                    return UnauthorizedError();
                }

                if (request == null)
                {
                    return Error("INVALID_REQUEST", "Email request is required");
                }

                // Only one of To or Cc needs entries; blank strings are only dropped further down,
                // so this check still counts them.
                if ((request.To == null || request.To.Length == 0)
                    && (request.Cc == null || request.Cc.Length == 0))
                {
                    return Error("NO_RECIPIENTS", "At least one recipient (To or CC) is required");
                }

                // Ids that fail GUID parsing are dropped later, so this check only guarantees the
                // array is non-empty, not that any document will be attached.
                if (request.DocumentIds == null || request.DocumentIds.Length == 0)
                {
                    return Error("NO_DOCUMENTS", "At least one document is required");
                }

                // Validate email addresses
                var emailRegex = new System.Text.RegularExpressions.Regex(Dravobex.ContentCentral.BusinessObjects.User.regxEmail);
                var invalidEmails = new List<string>();
                var to = (request.To ?? new string[0])
                    .Where(e => !string.IsNullOrWhiteSpace(e)).Select(e => e.Trim()).ToList();
                var cc = (request.Cc ?? new string[0])
                    .Where(e => !string.IsNullOrWhiteSpace(e)).Select(e => e.Trim()).ToList();
                // Every invalid address is collected instead of stopping at the first one, so the
                // error message lists all rejected entries, joined by commas.
                foreach (var address in to.Concat(cc))
                {
                    if (!emailRegex.IsMatch(address))
                    {
                        invalidEmails.Add(address);
                    }
                }

                if (invalidEmails.Count > 0)
                {
                    return Error("INVALID_EMAIL", "Invalid email addresses: " + string.Join(", ", invalidEmails));
                }

                // Check email size limits for cloud services
                var emailSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.EmailSettings();
                // Zipping is on when either the site setting forces it or the caller asks for it;
                // a request cannot turn off the site setting.
                bool forceZip = emailSettings.ForceZipOfAllEmailAttachments || request.ZipAttachments;
                // The site-level password rule applies only when the site also forces zipping;
                // otherwise the caller's PasswordProtect flag decides. Example: both site flags
                // true and both request flags false gives forceZip and forcePassword both true.
                bool forcePassword = (emailSettings.ForceZipOfAllEmailAttachments &&
                    emailSettings.ForceEncryptedPasswordOfZippedAttachments) || request.PasswordProtect;

                // A password is demanded only when zipping and password protection are both in
                // effect; encryption is only ever set on the zip.
                if (forceZip && forcePassword && string.IsNullOrEmpty(request.ZipPassword))
                {
                    return Error("PASSWORD_REQUIRED", "Password is required for encrypted zip attachments");
                }

                // Create email
                var mail = new Chilkat.Email();

                // First and last name must both be non-empty to build the display name; otherwise
                // the domain user name is used.
                string fromName = !string.IsNullOrEmpty(user.FirstName) && !string.IsNullOrEmpty(user.LastName)
                    ? user.FirstName + " " + user.LastName
                    : user.DomainUserName;

                mail.FromName = fromName;
                mail.FromAddress = user.Email ?? "";
                mail.Subject = request.Subject ?? "";
                mail.Body = request.Message ?? "";
                // Recipients are added with an empty display name, so only the address is used.
                foreach (var address in to) mail.AddTo("", address);
                foreach (var address in cc) mail.AddCC("", address);

                // Create zip if needed
                Chilkat.Zip zipFile = null;
                if (forceZip)
                {
                    // The zip is built on the object and only turned into bytes after every file
                    // has been appended; TempDir points into the site's App_Data folder.
                    zipFile = new Chilkat.Zip();
                    zipFile.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");
                    zipFile.TempDir = System.IO.Path.Combine(HttpContext.Current.Server.MapPath("~/"), "App_Data");
                    // The same ZipFileName is used again for the mail attachment, so both default
                    // to Documents.zip when none is given.
                    zipFile.NewZip(request.ZipFileName ?? "Documents.zip");

                    if (forcePassword)
                    {
                        zipFile.Encryption = 4; // AES 256
                        zipFile.EncryptPassword = request.ZipPassword;
                    }
                }

                // Get client IP address for logging
                string userHostIPAddress = HttpContext.Current?.Request?.UserHostAddress ?? "Unknown";

                // Add attachments
                // Track already processed document version IDs to avoid duplicates (e.g., selecting both parent and child)
                var processedDocIds = new System.Collections.Generic.HashSet<Guid>();

                // Strings that are not GUIDs are skipped silently instead of failing the request;
                // the remaining ids keep their request order, which sets the attachment order.
                var requestedIds = new List<Guid>();
                foreach (var idStr in request.DocumentIds)
                {
                    Guid parsedId;
                    if (Guid.TryParse(idStr, out parsedId)) requestedIds.Add(parsedId);
                }
                // All documents are loaded in one call and checked against the field-based access
                // policy in one batch, so the loop below only does in-memory lookups for those
                // checks.
                var documents = LoadDocumentsByIds(requestedIds);
                var allowedIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    user,
                    documents.Values.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(
                        document.Id.Value,
                        document.DocTypeId.Value)));
                // The memo answers view permission per doc type and creator; a null AllowDocView
                // counts as false.
                var permissions = new BulkDocTypePermissionMemo(user.Id.Value, p => p.AllowDocView ?? false);
                var attachedDocPaths = new System.Collections.Generic.List<string>();
                foreach (var documentId in requestedIds)
                {
                    Document currentDocument;
                    // A document that is missing, outside the allowed set, or not viewable is
                    // skipped silently, so the mail can go out with fewer attachments than
                    // requested.
                    if (!documents.TryGetValue(documentId, out currentDocument)
                        || !allowedIds.Contains(documentId)
                        || !permissions.Allows(currentDocument.DocTypeId.Value, currentDocument.CreatedByUserId))
                    {
                        continue;
                    }

                    currentDocument.CurrentVersionMajor = new DocumentVersion();
                    currentDocument.CurrentVersionMajor.LoadCurrentMajor(documentId);
                    Guid docVersionId = currentDocument.CurrentVersionMajor.Id.Value;

                    // If the same GUID appears twice in DocumentIds, the second pass finds its
                    // version id already in the set and skips it.
                    if (processedDocIds.Contains(docVersionId)) continue;
                    processedDocIds.Add(docVersionId);

                    string docPath = DocumentVersion.GetDocPathByDocVersionId(docVersionId);
                    // A version whose file is not on disk is skipped without error and gets no
                    // email log row.
                    if (System.IO.File.Exists(docPath))
                    {
                        var fileInfo = new System.IO.FileInfo(docPath);

                        if (forceZip)
                        {
                            // Setting AppendFromDir and passing only the file name makes the entry
                            // inside the zip a bare file name, not the full server path.
                            zipFile.AppendFromDir = fileInfo.Directory.FullName;
                            zipFile.AppendOneFileOrDir(fileInfo.Name, false);
                        }
                        else
                        {
                            mail.AddFileAttachment(docPath);
                        }

                        // Only files that were actually attached are recorded, and this list
                        // drives the per-document log rows written after sending.
                        attachedDocPaths.Add(docPath);
                    }
                }

                // The zip is attached whenever zipping is on, even when no file was appended to
                // it.
                if (forceZip && zipFile != null)
                {
                    // Add zip to mail
                    byte[] zipBytes = zipFile.WriteToMemory();
                    mail.AddDataAttachment(request.ZipFileName ?? "Documents.zip", zipBytes);
                    // The zip object is released once its bytes have been copied into the mail.
                    zipFile.Dispose();
                }

                // Check total attachment size for Azure limit (150MB)
                var mailSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.MailSettings();
                // The size check runs only for plain SMTP without an OAuth2 provider; other
                // configured server types skip it.
                if (mailSettings.EmailServerTypeEnum == Dravobex.ContentCentral.BusinessObjects.OutgoingEmailServerType.SMTP
                    && string.IsNullOrEmpty(mailSettings.OAuth2Provider))
                {
                    // Sizes are summed over every attachment in the mail, which is the single zip
                    // when zipping. 150 * 1024 * 1024 is 157,286,400 bytes; a total one byte above
                    // that is rejected before any send attempt.
                    int totalSize = Enumerable.Range(0, mail.NumAttachments).Sum(x => mail.GetAttachmentSize(x));
                    if (totalSize > 150 * 1024 * 1024)
                    {
                        return Error("SIZE_LIMIT", "Total attachment size exceeds Azure email size limit");
                    }
                }

                // Send the email through the configured transports
                var logUserInfo = "Could not send email to " + string.Join(", ", to) + " with subject: " + (request.Subject ?? "(no subject)");

                // A failed send returns the transport's own error code and user message before any
                // log or address-book write, so nothing is recorded for it.
                var sendResult = Messaging.TrySendEmail(mail, "AdmCCWebsite", logUserInfo, null);
                if (!sendResult.Succeeded)
                {
                    return Error(sendResult.ErrorCode, sendResult.UserMessage);
                }

                // Log email for each document
                foreach (var docPath in attachedDocPaths)
                {
                    // One Email log row is written per attached file, each listing all recipients,
                    // To then Cc, joined by semicolons.
                    var logEntry = new LogEntry();
                    logEntry.AddNew();
                    logEntry.UserId = user.Id.Value;
                    logEntry.DomainUserName = user.DomainUserName;
                    logEntry.IPAddress = userHostIPAddress;
                    logEntry.Action = LogEntry.ActionType.Email.ToString();
                    logEntry.DocumentPath = docPath;
                    logEntry.EmailRcpt = string.Join(";", to.Concat(cc));
                    logEntry.EmailSubj = request.Subject ?? "";
                    logEntry.EmailBody = request.Message ?? "";

                    try
                    {
                        // The mail has already gone out by this point, so a failed save is ignored
                        // and the loop continues with the next file.
                        logEntry.Save();
                    }
                    catch
                    {
                        // Log DB best-effort; never fail the request after the mail went out
                    }
                }

                // Add recipients to the user's email history for autocomplete
                var uniqueRecipients = to.Concat(cc).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                foreach (var recipient in uniqueRecipients)
                {
                    var contact = new UserAddressBookItem();
                    if (contact.GetCountByUserAndEmail(user.Id.Value, recipient) == 0)
                    {
                        contact.AddNew();
                        contact.UserId = user.Id.Value;
                        contact.ContactName = recipient;
                        contact.Email = recipient;
                        try { contact.Save(); } catch { }
                    }
                }

                // Reached after the mail was sent, regardless of how many log or contact saves
                // failed.
                return Success(new cm<bool>(true));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EMAIL_SEND_ERROR", ErrorCodes.GenericMessageFor("EMAIL_SEND_ERROR"));
            }
        }

        #endregion

        #region Document Operations

        /// <summary>
        /// Logs a document view action (DOC_VIEW)
        /// Matches desktop CopyOfViewDocumentExternal() logging behavior
        /// </summary>
        private void LogDocumentView(User user, Guid documentId)
        {
            // Any exception, including from loading the version, is logged and swallowed, so
            // recording a view never fails the caller.
            try
            {
                // Get document path for logging
                string documentPath = null;
                var docVersion = new DocumentVersion();
                // When the current major version cannot be loaded, the entry is still saved, only
                // without a DocumentPath.
                if (docVersion.LoadCurrentMajor(documentId))
                {
                    if (docVersion.Id.HasValue)
                    {
                        documentPath = DocumentVersion.GetDocPathByDocVersionId(docVersion.Id.Value);
                    }
                }

                var logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.UserId = user.Id.Value;
                logEntry.DomainUserName = user.DomainUserName;
                logEntry.IPAddress = HttpContext.Current?.Request?.UserHostAddress ?? "Unknown";
                // The action text is the enum member's name, while LogDocumentAction stores
                // whatever string the caller passes.
                logEntry.Action = LogEntry.ActionType.View.ToString();
                if (!string.IsNullOrEmpty(documentPath))
                {
                    logEntry.DocumentPath = documentPath;
                }
                logEntry.Save();
            }
            catch (Exception ex)
            {
                // Log error but don't fail the request
                LogException(ex);
            }
        }

        /// <summary>
        /// Logs a document action (download, print, resupply, etc.)
        /// </summary>
        private void LogDocumentAction(User user, Guid documentId, string action, string notes = null)
        {
            try
            {
                // The entry records the user, client address, action and notes; an exception from
                // Save goes to LogException and is not rethrown.
                var logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.UserId = user.Id.Value;
                logEntry.DomainUserName = user.DomainUserName;
                logEntry.IPAddress = HttpContext.Current?.Request?.UserHostAddress ?? "Unknown";
                logEntry.Action = action;
                logEntry.Details = notes;
                logEntry.Save();
            }
            catch (Exception ex)
            {
                // Log error but don't fail the request
                LogException(ex);
            }
        }

        /// <summary>
        /// Reads the multipart body into memory without buffering the incoming request stream.
        /// </summary>
        private async System.Threading.Tasks.Task<MultipartMemoryStreamProvider>
            ReadMultipartContentAsync()
        {
            // MultipartMemoryStreamProvider keeps every part's content in memory, so memory use
            // grows with upload size.
            var provider = new MultipartMemoryStreamProvider();

            // Wrap the unbuffered ASP.NET input stream in a content whose content type is
            // borrowed from the original Web API request, then parse it into parts.
            var rawInput = HttpContext.Current.Request.GetBufferlessInputStream(true);
            var content = new StreamContent(rawInput);
            // The content type is copied from the Web API request because multipart parsing needs
            // its boundary parameter to split the raw stream into parts.
            content.Headers.ContentType = Request.Content.Headers.ContentType;
            // The parsed parts are available on the provider only after this await completes.
            await content.ReadAsMultipartAsync(provider);

            return provider;
        }

        /// <summary>
        /// Reads the multipart body without buffering the incoming request stream and streams
        /// each file part to a temp file on disk instead of holding it in memory.
        /// </summary>
        private async System.Threading.Tasks.Task<MultipartFormDataStreamProvider>
            ReadMultipartContentToFileAsync()
        {
            // All uploads share one CCUpload folder under the system temp path; CreateDirectory
            // does nothing if it already exists.
            string tempDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CCUpload");
            System.IO.Directory.CreateDirectory(tempDir);

            // This provider writes each file part to its own temp file in that folder and keeps
            // plain form fields in memory; it does not delete those files.
            var provider = new MultipartFormDataStreamProvider(tempDir);

            var rawInput = HttpContext.Current.Request.GetBufferlessInputStream(true);
            var content = new StreamContent(rawInput);
            // As in the in-memory reader, the original content type supplies the boundary needed
            // to split parts.
            content.Headers.ContentType = Request.Content.Headers.ContentType;
            await content.ReadAsMultipartAsync(provider);

            return provider;
        }

        #endregion

        #region QCard Operations

        /// <summary>
        /// Creates a QCard for document capture
        /// Supports all CodingTime modes (0=Pre, 1=Post, 3=Versatile, 4=OCR)
        /// If LineItems are provided, values are merged into logical Fields for complete index storage
        /// </summary>
        [HttpPost]
        [Route("qcard/create")]
        public IHttpActionResult CreateQCard([FromBody] CreateQCardRequest request)
        {
            // Field-selection exceptions map to their own status and body; anything else is logged
            // and returned as the generic QCARD_CREATE_ERROR message.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                if (request == null)
                {
                    return Error("INVALID_REQUEST", "Request body is required");
                }

                if (string.IsNullOrEmpty(request.DocTypeId))
                {
                    return Error("INVALID_REQUEST", "Document type ID is required");
                }

                Guid docTypeId;
                if (!Guid.TryParse(request.DocTypeId, out docTypeId))
                {
                    return Error("INVALID_REQUEST", "Invalid document type ID");
                }

                // Check user has permission to add documents of this type
                var permission = DocTypePermission.GetUnifiedPermissions(
                    docTypeId, user.Id.Value, null, null, null, null);
                // AllowDocAdd is nullable; null denies just as false does.
                if (permission.AllowDocAdd != true)
                {
                    return Error("PERMISSION_DENIED", "You do not have permission to create documents of this type");
                }

                // Convert field values from string keys to Guid keys
                var fieldValues = new Dictionary<Guid, string>();
                if (request.Fields != null)
                {
                    foreach (var kvp in request.Fields)
                    {
                        Guid fieldId;
                        // One unparseable key rejects the whole request, using the same message as
                        // a field that belongs to another doc type.
                        if (!Guid.TryParse(kvp.Key, out fieldId))
                        {
                            return Error("INVALID_FIELD_ID", "A field does not belong to the selected document type");
                        }
                        // A later duplicate key overwrites an earlier one, and null values become
                        // empty strings.
                        fieldValues[fieldId] = kvp.Value ?? "";
                    }
                }

                // Every submitted value is screened before doc-type normalization; a non-null
                // result is already the error response and is returned as-is.
                var unsafeFieldResponse = RejectUnsafeFieldValues(fieldValues.Values);
                if (unsafeFieldResponse != null) return unsafeFieldResponse;

                var docTypeFields = new DocTypeFieldCollection();
                docTypeFields.LoadCaptureFieldsInOrder(docTypeId);
                Dictionary<Guid, string> sanitizedFieldValues = null;
                Guid invalidFieldId = Guid.Empty;
                // Any key that is not one of this doc type's capture fields fails here; on success
                // the normalized copy replaces the submitted values from this point on.
                if (!docTypeFields.TryNormalizeSubmittedNonLineItemFieldValues(
                    fieldValues, out sanitizedFieldValues, out invalidFieldId))
                {
                    return Error("INVALID_FIELD_ID", "A field does not belong to the selected document type");
                }
                fieldValues = sanitizedFieldValues;

                // The selection plan is prepared before the QCard exists, so a selection error
                // thrown here returns through the catches below without creating anything.
                var fieldSelectionPlan = FieldSelectionApi.Prepare(
                    docTypeFields,
                    fieldValues,
                    request == null ? null : request.FieldSelections,
                    null,
                    fieldValues);
                // A non-null result is a ready error response for an entry-list value that fails
                // validation.
                var entryListValidationResponse = ValidateEntryListFieldValues(
                    docTypeFields,
                    fieldSelectionPlan.LegacyValuesToValidate(fieldValues),
                    fieldValues);
                if (entryListValidationResponse != null) return entryListValidationResponse;

                // Handle LineItems - serialize into logical Fields for complete index storage
                // This ensures retrieval can reconstruct individual rows while charges total
                // can still be aggregated for display
                if (request.LineItems != null && request.LineItems.Count > 0)
                {
                    // Line-item cells get the same unsafe-value screening; the merge writes into
                    // fieldValues in place, so merged values reach the QCard setters below.
                    var unsafeLineItemResponse = RejectUnsafeFieldValues(
                        request.LineItems.SelectMany(row => row.Values));
                    if (unsafeLineItemResponse != null) return unsafeLineItemResponse;
                    MergeLineItemsIntoFields(request.LineItems, docTypeId, false, fieldValues);
                }

                // Determine if lookup should be enabled
                bool enableLookup = !request.PerformLookupAtCapture;

                var qcard = new QCard();
                qcard.AddNew();

                // Parse CodingTime (default to DUI/others=0)
                QCardCodingTime codingTime = QCardCodingTime.PreCapture;
                if (!string.IsNullOrEmpty(request.CodingTime))
                {
                    // Matching ignores case, and numeric strings also parse; text that fails to
                    // parse leaves the enum's zero value, which is pre-capture.
                    Enum.TryParse(request.CodingTime, true, out codingTime);
                }

                // Determine capture source type
                var captureSourceType = WorkflowTrigger.TriggerType.CaptureSourceType.QCard;

                // Set pages per document (0 = use DocType default)
                int pagesPerDoc = request.PagesPerDocument > 0 ? request.PagesPerDocument : 0;

                // A doc-type change QCard uses only the user and doc type; CodingTime, field
                // values and page count are not passed to it.
                if (request.IsDocTypeQCard)
                {
                    // DocType change request uses SetChangeDocType (no paper to capture)
                    qcard.SetChangeDocTypeAtomic(user.Id.Value, docTypeId, false);
                }
                else
                {
                    switch (codingTime)
                    {
                        case QCardCodingTime.PreCapture: // 0 = Pre-capture
                            qcard.SetCreatePreCaptureAtomic(null, user.Id.Value, docTypeId,
                                fieldValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(),
                                pagesPerDoc, enableLookup, false, captureSourceType, null, null, false);
                            break;

                        case QCardCodingTime.PostCapture: // 1 = Post-capture
                            qcard.SetCreatePostCaptureAtomic(null, user.Id.Value,
                                pagesPerDoc, captureSourceType, false);
                            // Set DocType for assisted post-capture
                            qcard.DocTypeId = docTypeId;
                            break;

                        case QCardCodingTime.Versatile: // 3 = Versatile
                            // A missing or unparseable destination falls back to the User queue.
                            QCardQueueType destination = QCardQueueType.User;
                            if (!string.IsNullOrEmpty(request.Destination))
                            {
                                QCardQueueType parsedDestination;
                                if (Enum.TryParse(request.Destination, true, out parsedDestination))
                                    destination = parsedDestination;
                            }
                            qcard.SetCreateVersatileAtomic(null, user.Id.Value, docTypeId,
                                destination, fieldValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(),
                                pagesPerDoc, enableLookup, false, captureSourceType, false);
                            break;

                        case QCardCodingTime.OcrOnly: // 4 = OCR Only
                            qcard.SetCreateOcrOnlyAtomic(null, user.Id.Value,
                                docTypeId, pagesPerDoc, captureSourceType, false);
                            break;
                    }
                }

                // Attaching the plan, saving the QCard and updating the choices run inside one
                // scope; Complete is reached only if all three succeed.
                using (var db = new DatabaseTransactionScope())
                {
                    fieldSelectionPlan.AttachTo(qcard);
                    qcard.Save();
                    fieldSelectionPlan.UpdateChoices(docTypeFields, fieldValues, fieldValues);
                    db.Complete();
                }

                // ToAbsolute resolves the app-relative path with the application's virtual
                // directory.
                var viewPdfBaseUrl = VirtualPathUtility.ToAbsolute(
                    "~/Action/ViewQCardHandler.ashx");

                // With barcode X1 and IncludeEndOfDocumentCard set, PdfUrl ends in
                // ViewQCardHandler.ashx?id=X1&eod=1.
                var response = new CreateQCardResponse
                {
                    Barcode = qcard.Barcode,
                    QCardId = qcard.Id.Value.ToString(),
                    PdfUrl = viewPdfBaseUrl + "?id=" + qcard.Barcode + (request.IncludeEndOfDocumentCard ? "&eod=1" : "")
                };

                return Success(response);
            }
            catch (FieldSelectionApiException ex)
            {
                // The exception carries both the HTTP status and the response body to send back.
                return Content(ex.StatusCode, ex.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // Reported as HTTP 409 so the client can reload the fields and resubmit.
                return Error(
                    "FIELD_SELECTION_CONFLICT",
                    "These selections changed while you were editing. Reload the fields and try again.",
                    HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("QCARD_CREATE_ERROR", ErrorCodes.GenericMessageFor("QCARD_CREATE_ERROR"));
            }
        }

        #endregion
    }
}
