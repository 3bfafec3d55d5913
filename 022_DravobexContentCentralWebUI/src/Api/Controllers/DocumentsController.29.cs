/*
 * Takes a multipart upload of one file plus form fields and files it either as a captured
 * document, as an entry in a coding queue, or as a background searchable-PDF job. Upload streams
 * the body to a temp file, reads the form fields, and checks the user, the file name, the document
 * type, the add permission and the submitted field values. It then builds captureFieldValues by
 * layering auto dates, auto-increment values, external lookups, defaults and line-item XML over
 * the submitted values. A PDF whose resolved action is not CaptureAsIs goes through a
 * MakeSearchable record inside one transaction scope; every other upload branches on coding time
 * to Document.CaptureElectronicDocument or PostScanDocument.AddDocToPostScanQueue. fieldSelections
 * is prepared before any write, validated inside each transaction and has its choices updated
 * before commit, and the temp file is removed in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.NetExt.IO;
using Newtonsoft.Json;
using O2S.Components.PDF4NET;
using XmlKeyedSection = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API controller for document management (upload)
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Upload a new document with multipart file and field values
        /// </summary>
        /// <returns>Created document details</returns>
        [HttpPost]
        [Route("upload")]
        public async Task<IHttpActionResult> Upload()
        {
            // Declared outside the try so the finally block can delete the temp file on every
            // exit, including early error returns and exceptions.
            string tempFilePath = null;

            // Three handlers sit at the bottom. FieldSelectionApiException returns its own status
            // and body, FieldSelectionConflictException maps to 409, and anything else is logged
            // and becomes a generic UPLOAD_ERROR 400. JsonException is caught locally for the
            // optional JSON fields and never reaches these handlers.
            try
            {
                // Get current user
                User currentUser = GetCurrentUser();
                // The user is checked before the request body is read, so an anonymous caller
                // never causes a temp file to be written.
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Check if request is multipart
                if (!Request.Content.IsMimeMultipartContent())
                {
                    // ReadMultipartContentToFileAsync expects multipart content, so any other
                    // content type is rejected here first.
                    return Error("INVALID_REQUEST", "Multipart form data required", HttpStatusCode.BadRequest);
                }

                // Read multipart content
                MultipartFormDataStreamProvider provider = await ReadMultipartContentToFileAsync();

                string fileName = null;
                // Only the first file part is used. With no file part, tempFilePath and fileName
                // stay null and the request is later rejected as NO_FILE.
                if (provider.FileData.Count > 0)
                {
                    MultipartFileData uploadedFile = provider.FileData[0];
                    tempFilePath = uploadedFile.LocalFileName;
                    // Content-Disposition file names often arrive quoted, so "\"invoice.pdf\""
                    // becomes invoice.pdf. A missing name stays null and fails the NO_FILE check.
                    fileName = uploadedFile.Headers.ContentDisposition.FileName?.Trim('"');
                }

                // Extract form data
                string docTypeIdStr = provider.FormData["docTypeId"];
                string folderId = provider.FormData["folderId"];
                string lineItemsJson = provider.FormData["lineItems"];
                string approvalProcessesJson = provider.FormData["approvalProcesses"];
                string approvalProcessUsersJson = provider.FormData["approvalProcessUsers"];
                string codingTimeStr = provider.FormData["codingTime"];
                string destinationStr = provider.FormData["destination"];
                string pdfActionStr = provider.FormData["pdfAction"];

                // Extract field values from form data (format: field_{fieldId})
                Dictionary<Guid, string> fieldValues = new Dictionary<Guid, string>();
                // Keys look like "field_" followed by a GUID, and Substring(6) drops that
                // six-character prefix. The null test is needed because AllKeys can hold a null
                // key for unnamed parts.
                foreach (string key in provider.FormData.AllKeys.Where(k => k != null && k.StartsWith("field_")))
                {
                    string fieldIdStr = key.Substring(6);
                    // One malformed id fails the whole request with the same code used later for
                    // ids that are not on the document type.
                    if (!Guid.TryParse(fieldIdStr, out Guid fieldId))
                    {
                        return Error("INVALID_FIELD_ID", "A field does not belong to the selected document type", HttpStatusCode.BadRequest);
                    }

                    // Two keys that differ only in GUID letter case parse to the same Guid, and
                    // the later one wins. A key sent twice reaches here as the collection's
                    // comma-joined value.
                    fieldValues[fieldId] = provider.FormData[key];
                }

                // RejectUnsafeFieldValues returns null when every value passes; otherwise its
                // result is sent back unchanged. This runs before the file check, so a bad value
                // is reported even when no file was sent.
                IHttpActionResult unsafeValueResult = RejectUnsafeFieldValues(fieldValues.Values);
                if (unsafeValueResult != null) return unsafeValueResult;

                // Validate file was uploaded
                if (tempFilePath == null || string.IsNullOrEmpty(fileName))
                {
                    return Error("NO_FILE", "No file was uploaded", HttpStatusCode.BadRequest);
                }

                // Use the actual file size from disk - NOT the multipart Content-Length header,
                // which can be empty/incorrect with streaming uploads. The disk file size is
                // the definitive file size regardless of how the client sent it.
                long fileSize = new FileInfo(tempFilePath).Length;
                // Computed once from the temp file and passed only to the
                // CaptureElectronicDocument calls. The coding-queue branches count PDF pages again
                // on their own.
                int uploadedPageCount = GetUploadedPageCount(tempFilePath, fileName);

                try
                {
                    // The blacklist is checked against the client's file name. Only the rejection
                    // exception becomes FILE_TYPE_REJECTED; any other exception falls through to
                    // the generic handler.
                    UploadHelper.CheckFilesAgainstBlackList(new List<string> { fileName });
                }
                catch (UploadHelper.FileTypeRejectedException)
                {
                    return Error("FILE_TYPE_REJECTED", "This file type cannot be uploaded", HttpStatusCode.BadRequest);
                }

                // Validate document type ID
                if (string.IsNullOrEmpty(docTypeIdStr))
                {
                    return Error("NO_DOCTYPE", "Document type is required", HttpStatusCode.BadRequest);
                }

                if (!Guid.TryParse(docTypeIdStr, out Guid docTypeId))
                {
                    return Error("INVALID_DOCTYPE", "Invalid document type ID", HttpStatusCode.BadRequest);
                }

                // Check permissions
                DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(
                    docTypeId,
                    currentUser.Id.Value,
                    null, null, null, null);

                // AllowDocAdd is nullable, and null is treated the same as false, so an unset
                // permission denies the upload.
                if (!(permissions.AllowDocAdd ?? false))
                {
                    return ForbiddenError("You do not have permission to add documents to this document type");
                }

                // Parse folder path
                string filePath = null;
                // folderId is optional. If ParseFolderId fails, filePath stays null and the
                // document is captured with no folder path. The first out value is discarded.
                if (!string.IsNullOrEmpty(folderId))
                {
                    if (DocumentMapper.ParseFolderId(folderId, out _, out filePath))
                    {
                        // Ensure path has trailing separator
                        if (!filePath.EndsWith("\\"))
                        {
                            filePath += "\\";
                        }
                    }
                }

                // Ensure path has trailing separator
                if (!string.IsNullOrEmpty(filePath) && !filePath.EndsWith("\\"))
                {
                    filePath += "\\";
                }

                // Loads every non-line-item field of the type. This one collection drives
                // normalization, the auto values, the uniqueness check, entry-list validation,
                // Prepare and UpdateChoices.
                DocTypeFieldCollection fields = new DocTypeFieldCollection();
                fields.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem);

                // fieldValues is replaced by its normalized copy. Any submitted id that is not a
                // field of this document type fails the whole request.
                if (!fields.TryNormalizeSubmittedNonLineItemFieldValues(fieldValues, out fieldValues,
                    out Guid invalidFieldId))
                {
                        return Error("INVALID_FIELD_ID", "A field does not belong to the selected document type", HttpStatusCode.BadRequest);
                }

                // A separate copy is needed because fieldValues must stay as the user submitted it
                // for Prepare, LegacyValuesToValidate and UpdateChoices, while captureFieldValues
                // collects server-derived values.
                Dictionary<Guid, string> captureFieldValues = new Dictionary<Guid, string>(fieldValues);
                foreach (DocTypeField field in fields)
                {
                    // Auto-date fields are overwritten with the server's local time rendered in
                    // invariant culture. For example, Format "yyyy-MM-dd" yields a four-digit
                    // year, month and day joined by dashes, whatever the client sent.
                    if (field.AutoCaptureDate.Value)
                    {
                        captureFieldValues[field.Id.Value] = DateTime.Now.ToString(field.Format, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                foreach (DocTypeField field in fields)
                {
                    if (field.AutoIncrement.Value)
                    {
                        // Outside a request with session state, HttpContext.Current or its Session
                        // is null. The value then comes straight from field.IncrementedValue
                        // instead of the session-aware helper.
                        var session = System.Web.HttpContext.Current?.Session;
                        string autoValue = session != null
                            ? DocumentPropertiesHelper.GetSavedOrNewAutoIncrementValue(field, session).ToString()
                            : field.IncrementedValue.ToString();

                        // Adds or replaces the auto-increment value, so any submitted value for
                        // this field is discarded.
                        if (captureFieldValues.ContainsKey(field.Id.Value))
                            captureFieldValues[field.Id.Value] = autoValue;
                        else
                            captureFieldValues.Add(field.Id.Value, autoValue);
                    }
                }

                // Only non-workflow lookups are loaded. PerformLookupsNoLineItems returns a list
                // of value sets, and only the first replaces captureFieldValues, so lookup results
                // override earlier entries for the same ids.
                DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
                lookups.LoadNonWorkflowByDocTypeId(docTypeId, true);
                captureFieldValues = lookups.PerformLookupsNoLineItems(
                    captureFieldValues,
                    false,
                    false,
                    true)[0];

                // Defaults are added only for fields with no entry yet, so submitted, auto and
                // lookup values take precedence.
                DocTypeFieldCollection.AddDefaultNonLineItemFieldValuesIfNotExists(
                    docTypeId, captureFieldValues, false);
                // Selection requests are read from the optional "fieldSelections" form field.
                // Prepare sees both the submitted and the capture values, and its plan is later
                // validated, snapshotted and updated inside each write path.
                Dictionary<string, FieldSelectionMutationRequest> fieldSelectionRequests =
                    FieldSelectionApi.Parse(provider.FormData["fieldSelections"]);
                FieldSelectionWritePlan fieldSelections = FieldSelectionApi.Prepare(
                    fields, fieldValues, fieldSelectionRequests, null, captureFieldValues, true);

                // Uniqueness is checked against the capture values, so auto-increment, auto-date
                // and lookup values are covered as well as typed ones. The message prefers
                // DisplayName and falls back to Name.
                DocTypeField duplicateValueField = FindRequireUniqueValueDuplicate(fields, captureFieldValues);
                if (duplicateValueField != null)
                {
                    return Error("DUPLICATE_VALUE",
                        "'" + (duplicateValueField.DisplayName ?? duplicateValueField.Name)
                        + "' does not allow duplicate values; a document with this value already exists",
                        HttpStatusCode.BadRequest);
                }

                // Entry-list validation gets the legacy view of the submitted values from the
                // selection plan, together with the capture values. A non-null result is returned
                // as the response.
                IHttpActionResult entryListResult = ValidateEntryListFieldValues(
                    fields, fieldSelections.LegacyValuesToValidate(fieldValues), captureFieldValues);
                if (entryListResult != null) return entryListResult;

                // Stores the capture values as prior values under the document type. The session
                // may be null here, as at the auto-increment step.
                DocumentPropertiesHelper.SavePriorValues(docTypeId, captureFieldValues, System.Web.HttpContext.Current?.Session);

                // Parse and normalize line items JSON into Document.LineItems XML envelope
                if (!string.IsNullOrEmpty(lineItemsJson))
                {
                    try
                    {
                        var lineItemRows = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(lineItemsJson);
                        if (lineItemRows != null && lineItemRows.Count > 0)
                        {
                            // Line-item values go through the same unsafe-value check as header
                            // fields before any is stored.
                            IHttpActionResult lineItemUnsafeResult = RejectUnsafeFieldValues(
                                lineItemRows.SelectMany(row => row.Values));
                            if (lineItemUnsafeResult != null) return lineItemUnsafeResult;

                            Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemValues =
                                new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();
                            // Collects every field id seen in any row. Keys that are not GUIDs are
                            // skipped silently rather than rejected.
                            var fieldIds = lineItemRows.SelectMany(r => r.Keys).Distinct().ToList();

                            foreach (string fieldIdStr in fieldIds)
                            {
                                if (!Guid.TryParse(fieldIdStr, out Guid fieldId))
                                    continue;

                                var client = new DocumentPropertiesCommon.LineItemsFieldValues();
                                // The row index serves as both the position and its string key. A
                                // row lacking the field leaves that slot unset, and a JSON null
                                // becomes an empty string.
                                for (int i = 0; i < lineItemRows.Count; i++)
                                {
                                    if (lineItemRows[i].TryGetValue(fieldIdStr, out string value))
                                        client.SetValue(i, i.ToString(), value ?? "");
                                }
                                lineItemValues[fieldId] = client;
                            }

                            if (lineItemValues.Count > 0)
                            {
                                // Converts the per-field row values into the XML form stored for
                                // line-item fields. Each result overwrites any capture value with
                                // the same id.
                                var normalized = DocumentPropertiesCommon.ConvertLineItemFieldsToXml(
                                    docTypeId, lineItemValues, false);

                                foreach (var kvp in normalized)
                                    captureFieldValues[kvp.Key] = kvp.Value;
                            }
                        }
                    }
                    catch (JsonException ex)
                    {
                        LogException(ex);
                    }
                }

                // Parse approval process selections
                Dictionary<Guid, Guid> approvalProcesses = new Dictionary<Guid, Guid>();
                Dictionary<Guid, Guid> approvalProcessUsers = new Dictionary<Guid, Guid>();

                if (!string.IsNullOrEmpty(approvalProcessesJson))
                {
                    try
                    {
                        Dictionary<string, string> approvalDict =
                            JsonConvert.DeserializeObject<Dictionary<string, string>>(approvalProcessesJson);

                        if (approvalDict != null)
                        {
                            foreach (var kvp in approvalDict)
                            {
                                if (Guid.TryParse(kvp.Key, out Guid apKey) &&
                                    Guid.TryParse(kvp.Value, out Guid apVal))
                                {
                                    approvalProcesses[apKey] = apVal;
                                }
                            }
                        }
                    }
                    catch (JsonException ex)
                    {
                        LogException(ex);
                    }
                }

                // The user map is optional per process. The coding-queue paths look it up by each
                // approvalProcesses key and pass null where no user was chosen.
                if (!string.IsNullOrEmpty(approvalProcessUsersJson))
                {
                    try
                    {
                        Dictionary<string, string> userDict =
                            JsonConvert.DeserializeObject<Dictionary<string, string>>(approvalProcessUsersJson);

                        if (userDict != null)
                        {
                            foreach (var kvp in userDict)
                            {
                                if (Guid.TryParse(kvp.Key, out Guid aputKey) &&
                                    Guid.TryParse(kvp.Value, out Guid aputVal))
                                {
                                    approvalProcessUsers[aputKey] = aputVal;
                                }
                            }
                        }
                    }
                    catch (JsonException ex)
                    {
                        LogException(ex);
                    }
                }

                // Parse coding time and destination
                QCardCodingTime codingTime = QCardCodingTime.PreCapture;
                if (!string.IsNullOrEmpty(codingTimeStr))
                {
                    Enum.TryParse(codingTimeStr, ignoreCase: true, out codingTime);
                }

                // Same parsing rules as coding time. destination is used by the Versatile card,
                // the coding-queue entries and the MakeSearchable record.
                QCardQueueType destination = QCardQueueType.User;
                if (!string.IsNullOrEmpty(destinationStr))
                {
                    Enum.TryParse(destinationStr, ignoreCase: true, out destination);
                }

                // Check if file is a PDF
                bool isPdf = string.Compare(Path.GetExtension(fileName), ".pdf", true) == 0;

                if (isPdf)
                {
                    // Settings decide which actions are offered, and list order sets the default:
                    // CaptureAsIs, then MakeSearchablePdf, then StoreOcrInDbCaptureAsIs. For
                    // example, with only searchable enabled and no pdfAction sent,
                    // MakeSearchablePdf is chosen.
                    XmlKeyedSection.PdfCaptureSettings pdfSettings = new XmlKeyedSection.PdfCaptureSettings();
                    List<string> allowedActions = new List<string>();
                    if (pdfSettings.PdfCaptureOriginal) allowedActions.Add("CaptureAsIs");
                    if (pdfSettings.PdfCaptureMakeSearchable) allowedActions.Add("MakeSearchablePdf");
                    if (pdfSettings.PdfCaptureMakeSearchableOriginalForm) allowedActions.Add(
                        MakeSearchableAction.StoreOcrInDbCaptureAsIs.ToString());

                    // A PDF cannot be uploaded at all when every capture action is disabled in
                    // settings.
                    if (allowedActions.Count == 0)
                    {
                        return Error("PDF_ACTION_DISABLED", "No PDF capture action is enabled", HttpStatusCode.BadRequest);
                    }
                    if (string.IsNullOrEmpty(pdfActionStr))
                    {
                        pdfActionStr = allowedActions[0];
                    }
                    else if (!allowedActions.Contains(pdfActionStr))
                    {
                        return Error("INVALID_PDF_ACTION", "The selected PDF capture action is not enabled", HttpStatusCode.BadRequest);
                    }

                    if (!Enum.TryParse(pdfActionStr, out MakeSearchableAction selectedPdfAction))
                    {
                        return Error("INVALID_PDF_ACTION", "The selected PDF capture action is invalid", HttpStatusCode.BadRequest);
                    }

                    XmlKeyedSection.SearchSettings searchSettings = new XmlKeyedSection.SearchSettings();
                    // The final action comes from ResolveActionFromPath, which gets the selected
                    // action, the file name, the semantic-search and original-form settings and
                    // the temp file. Its result, not the client's choice, decides the branch
                    // below.
                    pdfActionStr = ElectronicPdfCaptureSearchabilityPolicy.ResolveActionFromPath(
                        selectedPdfAction,
                        fileName,
                        searchSettings.SemanticSearchEnabled,
                        pdfSettings.PdfCaptureMakeSearchableOriginalForm,
                        tempFilePath).ToString();
                }

                // Non-PDF files and PDFs that resolve to CaptureAsIs skip this block and take the
                // standard switch further down.
                if (isPdf && !string.IsNullOrEmpty(pdfActionStr) && pdfActionStr != MakeSearchableAction.CaptureAsIs.ToString())
                {
                    // === MAKE SEARCHABLE PDF PATH ===
                    string folderOverride = (pdfActionStr == MakeSearchableAction.MakeSearchablePdf.ToString() &&
                                             (codingTime == QCardCodingTime.PreCapture ||
                                              codingTime == QCardCodingTime.OcrOnly))
                        ? GetUploadFolderOverride(docTypeId, filePath)
                        : null;

                    // Everything in this block, including both inner branches, shares one scope.
                    // Complete is reached only after all of them finish without throwing.
                    using (DatabaseTransactionScope txScope = new DatabaseTransactionScope())
                    {
                        fieldSelections.ValidateForWrite();

                        // Create MakeSearchable tracking record
                        MakeSearchable makeSearchable = new MakeSearchable();
                        makeSearchable.AddNew();
                        makeSearchable.DocTypeId = docTypeId;
                        makeSearchable.ElectronicCaptureDocumentName = Path.GetFileName(fileName);
                        makeSearchable.ExistingDocumentId = null;
                        makeSearchable.FieldsXml = FieldSelectionXml.AddById(
                            Document.FieldsByIdToXml(captureFieldValues),
                            fieldSelections.Snapshots);
                        makeSearchable.ApprovalProcessesXml = Document.ApprovalProcessesToXml(
                            approvalProcesses, approvalProcessUsers);
                        makeSearchable.UserId = currentUser.Id.Value;
                        makeSearchable.CodingTimeEnum = codingTime;
                        makeSearchable.QueueTypeEnum = destination;

                        // Store original file as binary
                        makeSearchable.ElectronicCaptureDocument = File.ReadAllBytes(tempFilePath);

                        // Set the make searchable action
                        if (pdfActionStr == MakeSearchableAction.MakeSearchablePdf.ToString())
                            makeSearchable.MakeSearchableActionEnum = MakeSearchableAction.MakeSearchablePdf;
                        else if (pdfActionStr == MakeSearchableAction.StoreOcrInDbCaptureAsIs.ToString())
                            makeSearchable.MakeSearchableActionEnum = MakeSearchableAction.StoreOcrInDbCaptureAsIs;
                        else
                            makeSearchable.MakeSearchableActionEnum = MakeSearchableAction.CaptureAsIs;

                        // Saved before either branch so that its bytes and name can be handed on.
                        makeSearchable.Save();

                        if (pdfActionStr == MakeSearchableAction.MakeSearchablePdf.ToString())
                        {
                            // MakeSearchablePdf flow - create QCard for background OCR processing
                            QCard makeSearchableQCard = new QCard();
                            makeSearchableQCard.AddNew();

                            // Each coding time uses its own card setup with a fixed page count of
                            // 0. PostCapture sets DocTypeId afterwards because its setup does not
                            // take one. The Versatile setup also receives the destination queue.
                            switch (codingTime)
                            {
                                case QCardCodingTime.PreCapture:
                                    makeSearchableQCard.SetCreatePreCaptureAtomic(
                                        null,
                                        currentUser.Id.Value,
                                        docTypeId,
                                        captureFieldValues,
                                        approvalProcesses,
                                        approvalProcessUsers,
                                        fixedPageCount: 0,
                                        skipOdbcLookup: true,
                                        skipWorkflowProcessing: false,
                                        WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                        folderOverride,
                                        null,
                                        false);
                                    break;

                                case QCardCodingTime.PostCapture:
                                    makeSearchableQCard.SetCreatePostCaptureAtomic(
                                        null,
                                        currentUser.Id.Value,
                                        0,
                                        WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                        false);
                                    makeSearchableQCard.DocTypeId = docTypeId;
                                    break;

                                case QCardCodingTime.Versatile:
                                    makeSearchableQCard.SetCreateVersatileAtomic(
                                        null,
                                        currentUser.Id.Value,
                                        docTypeId,
                                        destination,
                                        captureFieldValues,
                                        approvalProcesses,
                                        approvalProcessUsers,
                                        fixedPageCount: 0,
                                        skipOdbcLookup: true,
                                        skipWorkflowProcessing: false,
                                        WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                        false);
                                    break;

                                case QCardCodingTime.OcrOnly:
                                    makeSearchableQCard.SetCreateOcrOnlyAtomic(
                                        null,
                                        currentUser.Id.Value,
                                        docTypeId,
                                        fixedPageCount: 0,
                                        WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                        false);
                                    makeSearchableQCard.FolderOverride = folderOverride;
                                    break;
                            }
                            // Selection snapshots are attached before the card is saved.
                            fieldSelections.AttachTo(makeSearchableQCard);

                            makeSearchableQCard.Save();

                            // Move image from MakeSearchable to QCard
                            MakeSearchable.SaveQCardAndDocumentForCapture(
                                makeSearchableQCard,
                                makeSearchable.ElectronicCaptureDocumentName,
                                makeSearchable.ElectronicCaptureDocument);

                            // MarkAsDeleted followed by Save removes the tracking record within
                            // the same scope.
                            makeSearchable.MarkAsDeleted();
                            makeSearchable.Save();

                            // Log entry
                            LogEntry logEntry = new LogEntry();
                            logEntry.AddNew();
                            logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureElectronicUpload.ToString();
                            logEntry.CodingTimeEnum = codingTime;
                            logEntry.UserId = currentUser.Id.Value;
                            logEntry.DomainUserName = currentUser.DomainUserName;
                            // Falls back to the literal "ReactUI" when there is no current request
                            // to read an address from.
                            logEntry.IPAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "ReactUI";
                            logEntry.QCardId = makeSearchableQCard.Id.Value;

                            // A failed log save is swallowed so logging cannot fail the upload or
                            // roll back the scope.
                            try { logEntry.Save(); } catch { }
                        }
                        else if (pdfActionStr == MakeSearchableAction.StoreOcrInDbCaptureAsIs.ToString())
                        {
                            // StoreOcrInDbCaptureAsIs flow - create Document or PostScanDocument with original file preserved
                            switch (codingTime)
                            {
                                case QCardCodingTime.PreCapture:
                                case QCardCodingTime.OcrOnly:
                                    // Create Document with original file preserved
                                    Document makeSearchableDocument;
                                    using (FileStream electronicCaptureFile = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read))
                                    {
                                        // Unlike the standard path, this call passes only the file
                                        // name part and false for the two flags that the standard
                                        // call sets to true.
                                        makeSearchableDocument = Document.CaptureElectronicDocument(
                                            null,
                                            docTypeId,
                                            Path.GetFileName(fileName),
                                            electronicCaptureFile,
                                            captureFieldValues,
                                            approvalProcesses,
                                            approvalProcessUsers,
                                            currentUser,
                                            System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "ReactUI",
                                            filePath,
                                            null,
                                            fileSize,
                                            WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                            false,
                                            LogEntry.CaptureActionType.CaptureElectronicUpload,
                                            codingTime,
                                            new UserLicense().Edition,
                                            false,
                                            uploadedPageCount,
                                            null,
                                            false,
                                            fieldSelections.Snapshots);
                                    }

                                    // If capture returns null, no card is created and no error is
                                    // raised. The tracking record is still deleted and the request
                                    // reports success.
                                    if (makeSearchableDocument != null)
                                    {
                                        // Create QCard for workflow tracking
                                        QCard makeSearchableQCard = new QCard();
                                        makeSearchableQCard.AddNew();
                                        makeSearchableQCard.SetMakeSearchablePdfAtomic(
                                            currentUser.Id.Value,
                                            docTypeId,
                                            makeSearchableDocument.Id.Value,
                                            skipOdbcLookup: true,
                                            disabled: false);

                                        // Set coding time on QCard
                                        makeSearchableQCard.CodingTime = makeSearchable.CodingTime;
                                        makeSearchableQCard.ActionEnum = QCardAction.MakeSearchablePdf;
                                        makeSearchableQCard.Save();

                                        // Move image from MakeSearchable to QCard
                                        MakeSearchable.SaveQCardAndDocumentForCapture(
                                            makeSearchableQCard,
                                            makeSearchable.ElectronicCaptureDocumentName,
                                            makeSearchable.ElectronicCaptureDocument);
                                    }
                                    break;

                                case QCardCodingTime.PostCapture:
                                case QCardCodingTime.Versatile:
                                    // Create PostScanDocument directly (goes to coding queue)
                                    XmlKeyedSection.SystemFolders folders3 = new XmlKeyedSection.SystemFolders();
                                    string postScanQueuePath3 = folders3.PostScanQueue;

                                    // Each user gets a subfolder named from DomainUserName, with
                                    // invalid path characters replaced by "_", plus "_" and the
                                    // user id. It is created on first use.
                                    string userFolder3 = Path.Combine(
                                        postScanQueuePath3,
                                        PathUtility.SubstituteInvalidPathChars(currentUser.DomainUserName, "_") + "_" + currentUser.Id.ToString());
                                    if (!Directory.Exists(userFolder3))
                                    {
                                        Directory.CreateDirectory(userFolder3);
                                    }

                                    string fileName3 = Path.GetFileName(fileName);
                                    // BuildFileName may rewrite the name using the capture values,
                                    // and ConstructFilePath turns the combined path into the final
                                    // destination.
                                    fileName3 = DocTypeFileBuildItemCollection.BuildFileName(docTypeId, captureFieldValues, fileName3, null);
                                    string destinationPath3 = FilePath.ConstructFilePath(Path.Combine(userFolder3, fileName3), true);

                                    // Get page count
                                    int pageCount3 = 1;
                                    if (string.Compare(Path.GetExtension(fileName), ".pdf", true) == 0)
                                    {
                                        try
                                        {
                                            var loadOptions3 = new PDFDocumentLoadOptions(false);
                                            using (var fs3 = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read))
                                            using (var pdfDoc3 = new PDFDocument(fs3, loadOptions3))
                                            {
                                                pageCount3 = pdfDoc3.Pages.Count;
                                            }
                                        }
                                        catch { }
                                    }

                                    // A nested scope around the queue entry, its approvals, the
                                    // workflow trigger and the file copy. It is completed only
                                    // when all of them succeed.
                                    using (DatabaseTransactionScope psScope = new DatabaseTransactionScope())
                                    {
                                        PostScanDocument postScanDocument3 = PostScanDocument.AddDocToPostScanQueue(
                                            null,
                                            docTypeId,
                                            destination,
                                            currentUser.Id.Value,
                                            currentUser.Id.Value,
                                            currentUser.DomainUserName,
                                            destinationPath3,
                                            captureFieldValues,
                                            pageCount3,
                                            WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                            fieldSelections.Snapshots);

                                        if (postScanDocument3 != null)
                                        {
                                            // Set before Save so the queue entry is stored with
                                            // the store-OCR-as-is flag.
                                            postScanDocument3.MakeSearchableAsIsStoreOcr = true;

                                            // Store approval processes and their users
                                            foreach (var kvp in approvalProcesses)
                                            {
                                                Guid? userId3 = null;
                                                if (approvalProcessUsers.ContainsKey(kvp.Key))
                                                {
                                                    userId3 = approvalProcessUsers[kvp.Key];
                                                }
                                                postScanDocument3.SetApprovalProcess(kvp.Key, kvp.Value, userId3);
                                            }
                                            postScanDocument3.Save();

                                            // Fire CodingQueue workflow trigger
                                            DocType docType3 = postScanDocument3.UpToDocTypeByDocTypeId;
                                            if (docType3 != null && docType3.CatalogId.HasValue)
                                            {
                                                WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(
                                                    postScanDocument3.Id.Value,
                                                    docType3.CatalogId.Value,
                                                    postScanDocument3.DocTypeId.Value,
                                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                                    postScanDocument3.DocumentPath,
                                                    captureFieldValues,
                                                    approvalProcesses,
                                                    approvalProcessUsers,
                                                    postScanDocument3.UserId.Value,
                                                    skipWorkflowEvent: false,
                                                    edition: new UserLicense().Edition);
                                            }

                                            // Copy file to the PostScan queue folder
                                            File.Copy(tempFilePath, destinationPath3, true);
                                            postScanDocument3.CreateThumbnail(postScanDocument3.DocumentPath);
                                        }

                                        psScope.Complete();
                                    }
                                    break;
                            }

                            // Clean up: delete MakeSearchable record (no longer needed for StoreOcrInDbCaptureAsIs)
                            makeSearchable.MarkAsDeleted();
                            makeSearchable.Save();

                            LogEntry logEntry = new LogEntry();
                            logEntry.AddNew();
                            logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureElectronicUpload.ToString();
                            logEntry.CodingTimeEnum = codingTime;
                            logEntry.UserId = currentUser.Id.Value;
                            logEntry.DomainUserName = currentUser.DomainUserName;
                            logEntry.IPAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "ReactUI";
                            try { logEntry.Save(); } catch { }
                        }

                        // Selection choices are updated while still inside the scope, just before
                        // it completes.
                        fieldSelections.UpdateChoices(fields, fieldValues, captureFieldValues);
                        txScope.Complete();
                    }

                    // No document id is returned here; PdfAction reports the action after
                    // resolution, which may differ from the one requested.
                    return Success(new { DocumentId = (string)null, Filename = Path.GetFileName(fileName), PdfAction = pdfActionStr, Message = "PDF submitted for processing" });
                }

                // === STANDARD NON-PDF PATH ===
                switch (codingTime)
                {
                    case QCardCodingTime.PreCapture:
                    case QCardCodingTime.OcrOnly:
                        // Create Document directly (no QCard needed)
                        Document document;
                        // The capture and the selection update commit together; returning early
                        // from inside skips Complete.
                        using (DatabaseTransactionScope txScope = new DatabaseTransactionScope())
                        {
                            fieldSelections.ValidateForWrite();
                            // The full client file name is passed here, while the searchable path
                            // passes only Path.GetFileName of it.
                            using (FileStream electronicCaptureFile = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read))
                            {
                                document = Document.CaptureElectronicDocument(
                                    null,
                                    docTypeId,
                                    fileName,
                                    electronicCaptureFile,
                                    captureFieldValues,
                                    approvalProcesses,
                                    approvalProcessUsers,
                                    currentUser,
                                    System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "ReactUI",
                                    filePath,
                                    null,
                                    fileSize,
                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                    false,
                                    LogEntry.CaptureActionType.CaptureElectronicUpload,
                                    codingTime,
                                    new UserLicense().Edition,
                                    true,
                                    uploadedPageCount,
                                    null,
                                    true,
                                    fieldSelections.Snapshots);
                            }

                            // Returns from inside the using block, so Complete is never called for
                            // this scope.
                            if (document == null)
                            {
                                return Error("CREATE_FAILED", "Failed to create document", HttpStatusCode.BadRequest);
                            }

                            fieldSelections.UpdateChoices(fields, fieldValues, captureFieldValues);
                            txScope.Complete();
                        }

                        Document createdDocument = new Document();
                        bool loaded = createdDocument.LoadByPrimaryKey(document.Id.Value);

                        // The DTO is mapped from the document returned by capture, for the current
                        // user.
                        DocumentDto createdDto = DocumentMapper.MapToDto(document, currentUser.Id.Value);
                        return Success(createdDto);

                    case QCardCodingTime.PostCapture:
                    case QCardCodingTime.Versatile:
                        // Create PostScanDocument directly (goes to coding queue)

                        XmlKeyedSection.SystemFolders folders = new XmlKeyedSection.SystemFolders();
                        string postScanQueuePath = folders.PostScanQueue;
                        // Unlike the StoreOcrInDbCaptureAsIs queue branch, an empty queue setting
                        // is rejected here before any folder is built.
                        if (string.IsNullOrEmpty(postScanQueuePath))
                        {
                            return Error("CONFIG_ERROR", "PostScan queue folder is not configured in system settings", HttpStatusCode.BadRequest);
                        }

                        // Build per-user subfolder: PostScanQueue\<domain>_<userId>\
                        string userFolder = Path.Combine(
                            postScanQueuePath,
                            PathUtility.SubstituteInvalidPathChars(currentUser.DomainUserName, "_") + "_" + currentUser.Id.ToString());
                        if (!Directory.Exists(userFolder))
                        {
                            Directory.CreateDirectory(userFolder);
                        }

                        // Build destination filename with optional field-based transform
                        string fileName2 = Path.GetFileName(fileName);
                        // The built name is also the Filename returned to the client.
                        fileName2 = DocTypeFileBuildItemCollection.BuildFileName(docTypeId, captureFieldValues, fileName2, null);

                        // Destination path in the coding queue folder
                        string destinationPath = FilePath.ConstructFilePath(Path.Combine(userFolder, fileName2), true);

                        // Get page count
                        int pageCount = 1;
                        if (string.Compare(Path.GetExtension(fileName), ".pdf", true) == 0)
                        {
                            try
                            {
                                var loadOptions = new PDFDocumentLoadOptions(false);
                                using (var fs = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read))
                                using (var pdfDoc = new PDFDocument(fs, loadOptions))
                                {
                                    pageCount = pdfDoc.Pages.Count;
                                }
                            }
                            catch { }
                        }

                        using (DatabaseTransactionScope psScope = new DatabaseTransactionScope())
                        {
                            // Validation runs inside the scope so a failure rolls back with the
                            // queue entry.
                            fieldSelections.ValidateForWrite();
                            PostScanDocument postScanDocument = PostScanDocument.AddDocToPostScanQueue(
                                null,
                                docTypeId,
                                destination,
                                currentUser.Id.Value,
                                currentUser.Id.Value,
                                currentUser.DomainUserName,
                                destinationPath,
                                captureFieldValues,
                                pageCount,
                                WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                fieldSelections.Snapshots);

                            // Returning here skips psScope.Complete, so nothing from this scope is
                            // committed.
                            if (postScanDocument == null)
                            {
                                return Error("CREATE_FAILED", "Failed to add document to coding queue", HttpStatusCode.BadRequest);
                            }

                            // Store approval processes and their users
                            foreach (var kvp in approvalProcesses)
                            {
                                Guid? userId = null;
                                if (approvalProcessUsers.ContainsKey(kvp.Key))
                                {
                                    userId = approvalProcessUsers[kvp.Key];
                                }
                                postScanDocument.SetApprovalProcess(kvp.Key, kvp.Value, userId);
                            }
                            postScanDocument.Save();

                            // Fire CodingQueue workflow trigger
                            DocType docType = postScanDocument.UpToDocTypeByDocTypeId;
                            if (docType != null && docType.CatalogId.HasValue)
                            {
                                WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(
                                    postScanDocument.Id.Value,
                                    docType.CatalogId.Value,
                                    postScanDocument.DocTypeId.Value,
                                    WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload,
                                    postScanDocument.DocumentPath,
                                    captureFieldValues,
                                    approvalProcesses,
                                    approvalProcessUsers,
                                    postScanDocument.UserId.Value,
                                    skipWorkflowEvent: false,
                                    edition: new UserLicense().Edition);
                            }

                            // Copy file to the PostScan queue folder
                            File.Copy(tempFilePath, destinationPath, true);

                            // Create thumbnail
                            postScanDocument.CreateThumbnail(destinationPath);
                            fieldSelections.UpdateChoices(fields, fieldValues, captureFieldValues);

                            psScope.Complete();
                        }

                        // Log
                        LogEntry psLogEntry = new LogEntry();
                        psLogEntry.AddNew();
                        psLogEntry.Action = LogEntry.CaptureActionType.CaptureElectronicUpload.ToString();
                        psLogEntry.CodingTimeEnum = codingTime;
                        psLogEntry.UserId = currentUser.Id.Value;
                        psLogEntry.DomainUserName = currentUser.DomainUserName;
                        psLogEntry.IPAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "ReactUI";
                        psLogEntry.DocumentPath = destinationPath;
                        try { psLogEntry.Save(); } catch { }

                        // DocumentId is null because the file sits in the coding queue and no
                        // document exists yet.
                        return Success(new { DocumentId = (string)null, Filename = fileName2, Success = true, Message = "Document added to Coding Queue" });

                    default:
                        // Reached for coding-time values outside the four named cases, such as an
                        // undefined number sent as codingTime.
                        return Error("INVALID_CODING_TIME", $"Unsupported coding time: {codingTime}", HttpStatusCode.BadRequest);
                }
            }
            catch (FieldSelectionApiException ex)
            {
                // The exception carries both the status code and the response body to send.
                return Content(ex.StatusCode, ex.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // A selection conflict is reported as 409 so the client can reload the fields and
                // retry.
                return Error("FIELD_SELECTION_CONFLICT", "These selections changed while you were editing. Reload the fields and try again.", HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The message text comes from ErrorCodes rather than the exception, which is only
                // logged.
                return Error("UPLOAD_ERROR", ErrorCodes.GenericMessageFor("UPLOAD_ERROR"), HttpStatusCode.BadRequest);
            }
            finally
            {
                // Clean up temp file
                if (tempFilePath != null && File.Exists(tempFilePath))
                {
                    try { File.Delete(tempFilePath); } catch { }
                }
            }
        }
    }
}
