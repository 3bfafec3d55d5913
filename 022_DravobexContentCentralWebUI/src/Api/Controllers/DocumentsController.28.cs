/*
 * Accepts a multipart direct-scan upload and turns it into a capture submission. The upload
 * carries a JSON "metadata" part and the page files. The method checks the user, the document type
 * and the field values, then sets up a QCard for a new, appended or replaced document and saves it
 * together with a DirectScan record. It then queues one capture job input item per page under that
 * record's id, bracketed by QCard PDFs unless the mode is zonal. The card and queue writes sit in
 * nested transaction scopes, a log entry is written after them on a best-effort basis, and the
 * temporary upload files are deleted on every exit path.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document-related operations (Quick Capture, Post Capture).
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Direct Scan Capture (Shared Endpoint)

        /// <summary>
        /// POST /api/react/documents/direct-scan
        /// Submits direct scan pages for capture processing.
        /// Supported capture modes:
        /// - DirectScanZonal: Create a new document from scanned pages through the zonal capture job
        /// - DirectScanAppend: Add pages to an existing document
        /// - DirectScanReplace: Replace pages in an existing document
        /// - Any other mode: Create a new document according to the coding time
        /// </summary>
        [Route("direct-scan")]
        [HttpPost]
        public async Task<IHttpActionResult> DirectScanCapture()
        {
            // Declared outside the try so the finally block can reach the temporary files. It
            // stays null if the method returns or fails before the multipart body is read, and
            // then there is nothing to delete.
            MultipartFormDataStreamProvider provider = null;
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Request.Content.IsMimeMultipartContent())
                    return Error("INVALID_REQUEST", "Multipart form data required");

                // Each file part is written to a temporary file on disk. Only the local path is
                // kept in FileData, which is why the loop below reads each file back and the
                // finally block deletes it.
                provider = await ReadMultipartContentToFileAsync();

                // Get metadata
                DirectScanCaptureRequest request = null;
                // The form data collection yields null when no "metadata" part was sent, and that
                // leaves request null. Malformed JSON makes DeserializeObject throw, which ends in
                // the generic DIRECT_SCAN_ERROR response rather than INVALID_REQUEST.
                string metadataJson = provider.FormData["metadata"];
                if (!string.IsNullOrEmpty(metadataJson))
                {
                    request = JsonConvert.DeserializeObject<DirectScanCaptureRequest>(metadataJson);
                }

                // Process uploaded files - preserve order and original filenames
                var uploadedFiles = new List<Tuple<string, byte[]>>();
                foreach (var file in provider.FileData)
                {
                    // Get original filename from content-disposition header
                    string originalFileName = file.Headers.ContentDisposition.FileName?.Trim('"');
                    // A part without a filename in its content-disposition is treated as a
                    // non-file field and skipped. Its temporary file is still in FileData and is
                    // removed in the finally block.
                    if (originalFileName == null)
                        continue;

                    byte[] content = File.ReadAllBytes(file.LocalFileName);
                    uploadedFiles.Add(Tuple.Create(originalFileName, content));
                }

                // The metadata check comes after the files are read, so every page is already
                // loaded into memory before a missing-metadata request is rejected.
                if (request == null)
                    return Error("INVALID_REQUEST", "Missing metadata");

                if (uploadedFiles.Count == 0)
                    return Error("INVALID_REQUEST", "No images provided");

                if (string.IsNullOrEmpty(request.DocTypeId))
                    return Error("INVALID_REQUEST", "Document type ID is required");

                // Validate document type ID as GUID immediately, before appending to
                // a QCard database column or calling the loader APIs.
                if (!Guid.TryParse(request.DocTypeId, out Guid docTypeId))
                    return Error("INVALID_REQUEST", "Invalid document type ID");

                // Permission enforcement: the request body docTypeId comes from the user,
                // so we must verify they actually have document-add rights on this type
                // before creating a card on their behalf.
                var docTypePermission = DocTypePermission.GetUnifiedPermissions(
                    docTypeId, user.Id.Value, null, null, null, null);
                // AllowDocAdd is compared with true, so a null value is treated the same as false
                // and the request is denied.
                if (docTypePermission.AllowDocAdd != true)
                    return Error("PERMISSION_DENIED", "You do not have permission to create documents of this type");

                // The mode is compared as an exact, case-sensitive string, so "directscanzonal" is
                // not treated as zonal and follows the non-zonal path.
                bool isZonal = request.Mode == "DirectScanZonal";
                WorkflowTrigger.TriggerType.CaptureSourceType captureSource = isZonal
                    ? WorkflowTrigger.TriggerType.CaptureSourceType.Zonal
                    : WorkflowTrigger.TriggerType.CaptureSourceType.DirectScan;

                // Parse coding time
                QCardCodingTime codingTime = QCardCodingTime.PreCapture;
                if (!string.IsNullOrEmpty(request.CodingTime))
                {
                    // The TryParse result is ignored. A string that names no member leaves
                    // codingTime at the enum's zero value, not at the PreCapture default set
                    // above. The parse is case-insensitive, so "postcapture" matches PostCapture.
                    Enum.TryParse(request.CodingTime, true, out codingTime);
                }

                // Parse field values
                Dictionary<Guid, string> fieldValues = new Dictionary<Guid, string>();
                if (request.Fields != null)
                {
                    foreach (var kvp in request.Fields)
                    {
                        // One malformed key rejects the whole request with the same message used
                        // for fields that do not belong to the type. A null value is stored as an
                        // empty string, and a key that parses to a Guid already present overwrites
                        // the earlier value.
                        if (!Guid.TryParse(kvp.Key, out Guid fieldId))
                            return Error("INVALID_FIELD_ID", "A field does not belong to the selected document type");
                        fieldValues[fieldId] = kvp.Value ?? "";
                    }
                }

                var unsafeFieldResponse = RejectUnsafeFieldValues(fieldValues.Values);
                if (unsafeFieldResponse != null)
                    return unsafeFieldResponse;

                DocTypeFieldCollection assignableFields = new DocTypeFieldCollection();
                assignableFields.LoadCaptureFieldsInOrder(docTypeId);
                // The submitted ids are checked against the capture fields of this document type.
                // Any field outside that set fails the request. On success the normalized
                // dictionary replaces the submitted one, so every later step sees only fields that
                // can be assigned.
                if (!assignableFields.TryNormalizeSubmittedNonLineItemFieldValues(
                        fieldValues, out Dictionary<Guid, string> normalizedFields,
                        out Guid unassignableFieldId))
                {
                    return Error(
                        "INVALID_FIELD_ID",
                        "A field does not belong to the selected document type");
                }

                fieldValues = normalizedFields;

                // Built with freshCapture set to true and with the normalized values passed both
                // as submitted and as current values, because a new capture has no earlier stored
                // values to compare against.
                FieldSelectionWritePlan selectionRequest =
                    FieldSelectionApi.Prepare(
                        assignableFields, fieldValues, request?.FieldSelections, null,
                        fieldValues, freshCapture: true);

                // Entry-list values are validated only after the selection plan is built, because
                // the plan decides which values still need this check (LegacyValuesToValidate). A
                // non-null result is an error response that is returned as is.
                var entryListResponse = ValidateEntryListFieldValues(
                    assignableFields, selectionRequest.LegacyValuesToValidate(fieldValues), fieldValues);
                if (entryListResponse != null)
                    return entryListResponse;

                // Parse approval processes (simple format: docTypeFieldId -> approvalProcessId)
                Dictionary<Guid, Guid> approvalProcesses = new Dictionary<Guid, Guid>();
                if (request.ApprovalProcesses != null)
                {
                    foreach (var kvp in request.ApprovalProcesses)
                    {
                        // Unlike the field ids above, a pair whose key or value is not a Guid is
                        // dropped silently instead of failing the request. A repeated key keeps
                        // the last value.
                        if (Guid.TryParse(kvp.Key, out Guid docTypeFieldId) &&
                            Guid.TryParse(kvp.Value, out Guid approvalProcessId))
                        {
                            approvalProcesses[docTypeFieldId] = approvalProcessId;
                        }
                    }
                }

                // Parse approval process user assignments (advanced format: docTypeFieldId -> userId)
                Dictionary<Guid, Guid> approvalProcessUsers = new Dictionary<Guid, Guid>();
                if (request.ApprovalProcessUsers != null)
                {
                    foreach (var kvp in request.ApprovalProcessUsers)
                    {
                        if (Guid.TryParse(kvp.Key, out Guid docTypeFieldId) &&
                            Guid.TryParse(kvp.Value, out Guid userId))
                        {
                            // The same silent-skip and last-wins rules apply here as for the
                            // approval processes.
                            approvalProcessUsers[docTypeFieldId] = userId;
                        }
                    }
                }

                // Only the create paths use the fixed page count. Append and replace ignore it,
                // just as they ignore the field values and approval maps.
                int fixedPageCount = request.FixedPageCount;

                // The card is created in memory before the transaction opens. Nothing is stored
                // until Save runs inside the scope.
                var qCard = new QCard();
                qCard.AddNew();

                using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
                {
                // The write plan is checked once the outer scope is open, before any card data is
                // set, so its check runs together with the writes that follow.
                selectionRequest.ValidateForWrite();

                // The mode decides the operation:
                //   Append  → add pages to an existing document
                //   Replace → replace pages of an existing document
                //   Other   → create a new document according to the coding time
                bool isAppendOperation = request.Mode == "DirectScanAppend";
                bool isReplaceOperation = request.Mode == "DirectScanReplace";

                if (isAppendOperation)
                {
                    // A return from inside the scope leaves it without Complete being called, so
                    // nothing in this scope is marked complete. The same holds for the replace
                    // branch below.
                    if (!Guid.TryParse(request.DocumentId, out Guid appendTargetDocId))
                        return Error("INVALID_REQUEST", "Document ID required for append mode");

                    // The document type is still passed, and it has already been
                    // permission-checked above. The target document id comes only from the
                    // request.
                    qCard.SetAppendAtomic(
                        user.Id.Value,
                        docTypeId,
                        appendTargetDocId,
                        false,
                        request.InsertAtBeginning,           // New pages at beginning
                        null);
                }
                else if (isReplaceOperation)
                {
                    if (!Guid.TryParse(request.DocumentId, out Guid replaceTargetDocId))
                        return Error("INVALID_REQUEST", "Document ID required for replace mode");
                    qCard.SetReplaceAtomic(
                        user.Id.Value,
                        docTypeId,
                        replaceTargetDocId,
                        false,
                        null);
                }
                else
                {
                    // Only these four coding times set up a new card. Append and replace are
                    // decided before this switch, so for them the coding time is never read.
                    switch (codingTime)
                    {
                        case QCardCodingTime.PreCapture:
                            // The lookup flag is inverted because PerformLookupAtCapture asks for
                            // the lookup, while this argument appears to express the opposite
                            // sense.
                            qCard.SetCreatePreCaptureAtomic(
                                null,                              // No owning project
                                user.Id.Value,
                                docTypeId,
                                fieldValues,
                                approvalProcesses,
                                approvalProcessUsers,
                                fixedPageCount,
                                !request.PerformLookupAtCapture,
                                false,                                  // started from PreCaptureManager
                                captureSource,
                                null,
                                null,
                                false);
                            break;

                        case QCardCodingTime.PostCapture:
                            qCard.SetCreatePostCaptureAtomic(
                                null,                              // No owning project
                                user.Id.Value,
                                fixedPageCount,
                                captureSource,
                                false);                                 // started from PreCaptureManager
                            // SetCreatePostCaptureAtomic doesn't receive docTypeId, so
                            // apply it directly on the card.
                            qCard.DocTypeId = docTypeId;
                            break;

                        case QCardCodingTime.Versatile:
                            // Parse queue type for the destination
                            QCardQueueType destination = QCardQueueType.User;
                            if (!string.IsNullOrEmpty(request.Destination))
                            {
                                // As with the coding time, a destination that does not parse
                                // becomes the enum's zero value instead of staying User.
                                Enum.TryParse(request.Destination, true, out destination);
                            }

                            qCard.SetCreateVersatileAtomic(
                                null,                              // No owning project
                                user.Id.Value,
                                docTypeId,
                                destination,
                                fieldValues,
                                approvalProcesses,
                                approvalProcessUsers,
                                fixedPageCount,
                                !request.PerformLookupAtCapture,
                                false,                                  // started from PreCaptureManager
                                captureSource,
                                false);
                            break;

                        case QCardCodingTime.OcrOnly:
                            qCard.SetCreateOcrOnlyAtomic(
                                null,                              // No owning project
                                user.Id.Value,
                                docTypeId,
                                fixedPageCount,
                                captureSource,
                                false);
                            break;
                    }
                }

                // The selection plan is attached before Save so that the selections are written
                // together with the card.
                selectionRequest.AttachTo(qCard);
                // The card must be saved here because its Id is read for the DirectScan record and
                // for the input items below.
                qCard.Save();

                // Create DirectScan record
                var directScan = new Dravobex.ContentCentral.BusinessObjects.DirectScan();
                // The DirectScan id later serves as the ItemGroup for every capture input item of
                // this submission, which ties the pages and PDFs together as one batch.
                directScan.AddNew();
                directScan.QCardId = qCard.Id.Value;
                directScan.Save();

                // Generate timestamp for original filenames (fallback)
                string timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd") + "_" +
                    DateTime.UtcNow.ToLocalTime().ToString("HH-mm-ss");
                // The counter only numbers the generated PDF names. Scanned pages keep their
                // original names but still advance it. With three pages, the opening PDF gets
                // suffix 0, the pages raise the counter to 4, and the closing PDF gets suffix 4.
                // In zonal mode no PDF is generated and the counter is never used in a name.
                int fileCounter = 0;

                // This inner scope holds the queue writes and the selection update. The outer
                // scope is completed only after this one, so the card and its queue items are
                // completed together.
                using (DatabaseTransactionScope qcardLinkTransaction = new DatabaseTransactionScope())
                {
                // Load the capture job of the matching type
                CaptureJob captureJob = new CaptureJob();
                if (isZonal)
                {
                    // The job type follows the zonal flag. Items for a zonal job carry no QCard
                    // PDFs and mark their own last page.
                    captureJob.LoadDatabaseZonalCaptureJob(docTypeId);
                }
                else
                {
                    captureJob.LoadDatabaseQCardCaptureJob(docTypeId);
                }

                // Non-zonal captures start with the QCard PDF ahead of the scanned pages.
                if (!isZonal)
                {
                    // Create captureJobInputItem for the new QCard
                    CaptureJobInputItem qCardInputItem = new CaptureJobInputItem();
                    qCardInputItem.AddNew();
                    qCardInputItem.CaptureJobId = captureJob.Id;
                    // Every item of this submission shares the DirectScan id as its group.
                    // LastItemInGroup is false here because the closing PDF always follows in
                    // non-zonal mode.
                    qCardInputItem.ItemGroup = directScan.Id;
                    qCardInputItem.LastItemInGroup = false;
                    
                    qCardInputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                    qCardInputItem.Name = timestamp + "_" + fileCounter.ToString("D") + ".pdf";
                    qCardInputItem.QCardId = qCard.Id;
                    qCardInputItem.Priority = captureJob.Priority.Value;
                    fileCounter++;
                    
                    // Get QCard PDF and set it as item data.
                    using (var qcardPdfStream = new MemoryStream())
                    {
                        QCardPdf qCardPdf = new QCardPdf();
                        qCardPdf.CreateQCardPdf(qCard, qcardPdfStream, null, AutoPrintQCardOnOpen.NoPrint);
                        // The stream is rewound after writing, because the reader would otherwise
                        // start at the end and read nothing.
                        qcardPdfStream.Position = 0;
                        using (var BinaryReader = new BinaryReader(qcardPdfStream))
                        {
                            qCardInputItem.CaptureJobInputItemData.ItemData = BinaryReader.ReadBytes((int)qcardPdfStream.Length);
                        }
                    }
                    qCardInputItem.Save();
                }

                // Create captureJobInputItem for scanned pages
                for (int i = 0; i < uploadedFiles.Count; i++)
                {
                    fileCounter++;
                    var captureJobInputItem = new Dravobex.ContentCentral.BusinessObjects.CaptureJobInputItem();
                    captureJobInputItem.AddNew();
                    captureJobInputItem.CaptureJobId = captureJob.Id;
                    // Only the final uploaded page is flagged, and only in zonal mode. Non-zonal
                    // mode leaves both flags false and sets them on the closing PDF. Because an
                    // empty upload was rejected earlier, a zonal group always has exactly one last
                    // item.
                    captureJobInputItem.DirectScanLastPage = isZonal && (i == uploadedFiles.Count - 1);
                    captureJobInputItem.ItemGroup = directScan.Id;
                    captureJobInputItem.LastItemInGroup = isZonal && (i == uploadedFiles.Count - 1);
                    
                    captureJobInputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                    // The name and bytes come from the same tuple, so the upload order from
                    // FileData is kept in the queue.
                    captureJobInputItem.Name = uploadedFiles[i].Item1; // Keep original filename
                    captureJobInputItem.Priority = captureJob.Priority.Value;
                    captureJobInputItem.CaptureJobInputItemData.ItemData = uploadedFiles[i].Item2;
                    captureJobInputItem.Save();
                }

                // Non-zonal captures end with a closing QCard PDF that marks the last item.
                if (!isZonal)
                {
                    var qCardPages = new QCard();
                    // This is a reserved system card, not the card just created. Its PDF is what
                    // ends the group for non-zonal jobs.
                    qCardPages.LoadCustom(QCardReserved.SystemStop);  // Reserved = 102

                    CaptureJobInputItem qCardPagesInputItem = new CaptureJobInputItem();
                    qCardPagesInputItem.AddNew();
                    qCardPagesInputItem.CaptureJobId = captureJob.Id;
                    // Both flags are set on this item, so in non-zonal mode the closing PDF, not
                    // the last scanned page, is the group's final item.
                    qCardPagesInputItem.DirectScanLastPage = true;
                    qCardPagesInputItem.ItemGroup = directScan.Id;
                    qCardPagesInputItem.LastItemInGroup = true;
                    
                    qCardPagesInputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                    qCardPagesInputItem.Name = timestamp + "_" + fileCounter.ToString("D") + ".pdf";
                    qCardPagesInputItem.QCardId = qCardPages.Id;
                    qCardPagesInputItem.Priority = captureJob.Priority.Value;
                    fileCounter++;
                    using (var qcardPagesPdfStream = new MemoryStream())
                    {
                        QCardPdf qCardPdf = new QCardPdf();
                        qCardPdf.CreateQCardPdf(qCardPages, qcardPagesPdfStream, null, AutoPrintQCardOnOpen.NoPrint);
                        qcardPagesPdfStream.Position = 0;
                        using (var BinaryReader = new BinaryReader(qcardPagesPdfStream))
                        {
                            qCardPagesInputItem.CaptureJobInputItemData.ItemData = BinaryReader.ReadBytes((int)qcardPagesPdfStream.Length);
                        }
                    }
                    qCardPagesInputItem.Save();
                }

                // Selection choices are updated inside the inner scope, so they are completed
                // together with the queued items.
                selectionRequest.UpdateChoices(assignableFields, fieldValues, fieldValues);
                qcardLinkTransaction.Complete();
                }

                transaction.Complete();
                }

                // Logging runs after both scopes are completed and its errors are swallowed, so a
                // logging failure cannot turn a completed capture into an error response.
                try
                {
                    LogEntry logEntry = new LogEntry();
                    logEntry.AddNew();
                    logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureElectronicUpload.ToString();
                    logEntry.CodingTimeEnum = qCard.CodingTimeEnum;
                    logEntry.UserId = user.Id.Value;
                    logEntry.DomainUserName = user.DomainUserName;
                    // When there is no current HTTP context or client address, the fixed text
                    // "ReactUI" is stored in place of an IP address.
                    logEntry.IPAddress = HttpContext.Current?.Request?.UserHostAddress ?? "ReactUI";
                    logEntry.QCardId = qCard.Id.Value;
                    logEntry.Save();
                }
                catch { }

                // The count covers only parts that had a filename, which is the same number of
                // pages that were queued.
                return Success(new DirectScanCaptureResponse
                {
                    Success = true,
                    ImagesCaptured = uploadedFiles.Count,
                    Message = $"{uploadedFiles.Count} page(s) submitted for capture processing"
                });
            }
            catch (FieldSelectionApiException selectionError)
            {
                // The selection layer supplies its own status code and response body, and they are
                // passed through unchanged.
                return Content(selectionError.StatusCode, selectionError.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // Conflicts over field selections map to HTTP 409 so the client knows to reload
                // the fields and try again.
                return Error("FIELD_SELECTION_CONFLICT",
                    "These selections changed while you were editing. Reload the fields and try again.",
                    HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The exception details go only to the log. The client gets the generic message
                // registered for this error code.
                return Error("DIRECT_SCAN_ERROR", ErrorCodes.GenericMessageFor("DIRECT_SCAN_ERROR"));
            }
            finally
            {
                // Clean up temp files
                if (provider != null)
                {
                    // Every temporary file is deleted, including those of skipped parts. A delete
                    // failure is ignored so it cannot replace the response already chosen.
                    foreach (var file in provider.FileData)
                    {
                        try { File.Delete(file.LocalFileName); } catch { }
                    }
                }
            }
        }

        #endregion
    }
}
