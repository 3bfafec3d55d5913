/*
 * Serves a document's version history and performs check-out, check-in, undo-checkout and delete
 * through the React API. Every endpoint first resolves the current user, then parses the id as a
 * Guid, then loads the document, and only then does its work; any failure along the way becomes a
 * coded error result. The history endpoint turns each stored version into a DTO.
 * GetVersionHistoryDetails and ConvertXmlFieldsToString build its notes, using a field-info map
 * built once per request. Check-out and undo hand off to CheckOutAndCheckInHelper and return the
 * reloaded document through SuccessForCommittedWrite. Check-in also needs a multipart upload, and
 * delete runs several guard checks before moving the document to the recycle bin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Utility;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using Dravobex.ContentCentral.WebUI.Action;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API controller for document operations.
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Maps a ContentCentral data type to a React API data type.
        /// </summary>
        private string MapDataType(string dataType)
        {
            // A null or empty data type falls back to "text", the same result the default branch
            // gives for unknown values.
            if (string.IsNullOrEmpty(dataType))
                return "text";

            // Matching ignores case through invariant lowercasing, so "VarChar" becomes "varchar"
            // and maps to "text". Labels must match exactly, including the space in "text area".
            switch (dataType.ToLowerInvariant())
            {
                // These aliases return "text", which is also what the default branch returns.
                // Listing them documents them but does not change the output.
                case "text":
                case "varchar":
                case "string":
                    return "text";

                // Integer and floating-point names all collapse to one "number" type. For example,
                // both "Decimal" and "int" yield "number".
                case "long":
                case "integer":
                case "numeric":
                case "decimal":
                case "double":
                case "int":
                case "float":
                    return "number";

                // Monetary types stay apart from "number", so the client can format them as
                // currency.
                case "money":
                case "currency":
                    return "currency";

                // A plain date is kept distinct from "datetime" and "timestamp", which carry a
                // time part.
                case "date":
                    return "date";

                case "datetime":
                case "timestamp":
                    return "datetime";

                // Multi-line text types map to "memo" rather than "text".
                case "memo":
                case "text area":
                case "multiline":
                    return "memo";

                // A checkbox is treated as a boolean value.
                case "bool":
                case "boolean":
                case "checkbox":
                    return "boolean";

                // All selection-list control names share the single "dropdown" type.
                case "select":
                case "dropdown":
                case "combobox":
                    return "dropdown";

                // Any unrecognized type, such as "xml", is shown as plain text.
                default:
                    return "text";
            }
        }

        /// <summary>
        /// Gets the version history for a document.
        /// </summary>
        [HttpGet]
        [Route("{id}/history")]
        public IHttpActionResult GetDocumentHistory(string id)
        {
            // Any exception thrown inside this block is logged and reported as HISTORY_LOAD_ERROR.
            try
            {
                // With no resolved user the call returns 401 before the id is even parsed.
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // An id that is not a Guid gives 400 without touching the database.
                if (!Guid.TryParse(id, out var documentId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", System.Net.HttpStatusCode.BadRequest);

                Document doc = new Document();
                // A Guid that matches no document gives 404.
                if (!doc.LoadByPrimaryKey(documentId))
                    return NotFoundError("Document not found");

                // The read-boundary check runs before the per-doc-type permission lookup. Either
                // check failing returns the same forbidden message.
                if (!PassesDocumentReadBoundary(user, doc))
                    return ForbiddenError("You do not have permission to view this document");

                // Check view permission (or an approval assignment on the document)
                var docView = DocTypePermission.GetUnifiedPermissions(
                    doc.DocTypeId.Value,
                    user.Id.Value,
                    documentId,
                    postScanDocId: null,
                    preloadedCreatorPermission: null,
                    preloadedDocCreatedByUserId: null
                );

                // Viewing is allowed when AllowDocView is true or the user holds an approval
                // assignment on this document. A null AllowDocView counts as denied because of the
                // != true comparison.
                if (docView.AllowDocView != true &&
                    !Helpers.ApprovalViewAccess.HasApprovalForDocument(user, documentId))
                    return ForbiddenError("You do not have permission to view this document");

                // Load version history
                DocumentVersionCollection versions = new DocumentVersionCollection();
                // Only versions of this document are selected.
                versions.Query.Where(versions.Query.DocumentId == documentId);
                // Newest versions come first, ordered by CreatedUtc descending.
                versions.Query.OrderBy(versions.Query.CreatedUtc.Descending);
                // The query runs here; before this line the collection is empty.
                versions.Query.Load();

                // Workflow settings are read once and reused for every version in the loop.
                XmlKeyedSection.WorkflowSettings workflowSettings = new XmlKeyedSection.WorkflowSettings();

                // Pre-build field-info map once for numeric vs date version history summaries.
                System.Collections.Generic.Dictionary<String, DocumentFieldFormatter.FieldInfo> fieldInfoMap =
                    DocumentFieldFormatter.BuildFieldInfoMap(doc.DocTypeId.Value);

                // The list stays empty when the document has no versions, and an empty list is
                // still returned as success.
                List<DocumentHistoryDto> historyDtos = new List<DocumentHistoryDto>();

                // Each version yields exactly one DTO, in the query's newest-first order.
                foreach (DocumentVersion version in versions)
                {
                    // Hide the user name for workflow-generated entries when the
                    // "HideUserOnWorkflowGeneratedDocumentHistoryEntries" setting is enabled.
                    var userName = version.DomainUserName ?? "Unknown";
                    // CreatedByWorkflow is nullable, so a null value counts as not
                    // workflow-generated.
                    bool isWorkflow = version.CreatedByWorkflow == true;
                    // When both conditions hold, the user name becomes an empty string, not
                    // "Unknown".
                    if (workflowSettings.HideUserOnWorkflowGeneratedDocumentHistoryEntries && isWorkflow)
                    {
                        userName = string.Empty;
                    }

                    // The summary text depends on the action type; see GetVersionHistoryDetails.
                    var detailsText = GetVersionHistoryDetails(version, fieldInfoMap);

                    // Extract file name from document version. Prefer the zero-version
                    // "original" document, falling back to the major version's file.
                    // Failures reading the file name are ignored.
                    string fileName = null;
                    // Lookup errors are swallowed, so a failed file-name read leaves fileName null
                    // instead of failing the whole history.
                    try
                    {
                        // Only a version whose minor number is 0 reads its own file record.
                        if (version.VersionMinor.HasValue && version.VersionMinor.Value == 0)
                        {
                            var docVersionFile = version.DocumentVersionFile;
                            if (docVersionFile != null)
                                fileName = docVersionFile.DocName;
                        }
                        // This fallback covers non-zero minor versions, and zero-minor versions
                        // with no file. It loads the major version row by its id, which costs one
                        // extra load per version.
                        if (fileName == null)
                        {
                            var majorId = version.GetVersionMajorId();
                            if (majorId.HasValue)
                            {
                                var majorVersion = new DocumentVersion();
                                if (majorVersion.LoadByPrimaryKey(majorId.Value))
                                {
                                    var docFile = majorVersion.DocumentVersionFile;
                                    if (docFile != null)
                                        fileName = docFile.DocName;
                                }
                            }
                        }
                    }
                    catch { }

                    // Map the action type to its localized human-readable label.
                    var actionLabel = version.ActionType ?? "Unknown";
                    // The parse ignores case. If parsing fails, the label stays the raw ActionType
                    // or "Unknown". If the localized description is null, the raw ActionType is
                    // used.
                    if (Enum.TryParse<Dravobex.ContentCentral.BusinessObjects.DocumentVersion.ActionEnum>(
                            version.ActionType, true, out var actionEnum))
                    {
                        actionLabel = actionEnum.GetLocalizedDescription() ?? version.ActionType;
                    }

                    // Missing version parts default to 0. For example, major 3 with a null minor
                    // gives the Version string "3.0" and counts as an original.
                    var minor = version.VersionMinor ?? 0;
                    var major = version.VersionMajor ?? 0;

                    // The "original" version (VersionMinor == 0) is downloadable only
                    // when the caller has AllowDocDownload.
                    var canDownload = minor == 0 && docView.AllowDocDownload == true;

                    // A missing Id becomes the empty Guid's string, and a missing CreatedUtc
                    // becomes the current UTC time.
                    historyDtos.Add(new DocumentHistoryDto
                    {
                        Id = version.Id?.ToString() ?? Guid.Empty.ToString(),
                        Version = string.Format("{0}.{1}", major, minor),
                        VersionMajor = major,
                        VersionMinor = minor,
                        Action = version.ActionType ?? "Unknown",
                        ActionLabel = actionLabel,
                        ActionDate = version.CreatedUtc ?? DateTime.UtcNow,
                        ActionBy = userName,
                        Notes = detailsText,
                        FileName = fileName,
                        IsWorkflow = isWorkflow,
                        CanDownload = canDownload
                    });
                }

                // The whole list is returned in one success payload.
                return Success(historyDtos);
            }
            catch (Exception ex)
            {
                // The log keeps the exception details, while the caller gets only the fixed
                // message.
                LogException(ex);
                return Error("HISTORY_LOAD_ERROR", "Failed to load document history");
            }
        }

        /// <summary>
        /// Gets additional details for a version history entry.
        /// </summary>
        private string GetVersionHistoryDetails(DocumentVersion dv, System.Collections.Generic.Dictionary<string, DocumentFieldFormatter.FieldInfo> fieldInfoMap)
        {
            // Versions without an action type have no notes.
            if (string.IsNullOrEmpty(dv.ActionType))
                return string.Empty;

            // Parse the action type from XML string to enum
            DocumentVersion.ActionEnum actionEnum;
            // Action strings that are not enum names, matched ignoring case, also produce empty
            // notes.
            if (!Enum.TryParse<DocumentVersion.ActionEnum>(dv.ActionType, true, out actionEnum))
                return string.Empty;

            // Each group of actions uses the XML formatter of the business object that wrote that
            // kind of entry.
            switch (actionEnum)
            {
                // Fields-changed history summary: produce a plain-text list of fields.
                case DocumentVersion.ActionEnum.Creation:
                // Actions that record field values go through the type-aware field formatter,
                // using the map built in GetDocumentHistory.
                case DocumentVersion.ActionEnum.Properties:
                // Check-in is grouped with the field-changing actions.
                case DocumentVersion.ActionEnum.CheckIn:
                // Uploading a new file is also summarized as a list of field values.
                case DocumentVersion.ActionEnum.UploadNew:
                // Reason-for-access entries are summarized as fields too.
                case DocumentVersion.ActionEnum.ReasonForAccess:
                    // Passing in the prebuilt map avoids rebuilding field metadata for every
                    // version.
                    return ConvertXmlFieldsToString(dv, fieldInfoMap);

                case DocumentVersion.ActionEnum.Copy:
                case DocumentVersion.ActionEnum.Move:
                case DocumentVersion.ActionEnum.CheckOut:
                case DocumentVersion.ActionEnum.CheckOutUndo:
                    // Copy, move and check-out entries are summarized by the Document XML
                    // formatter.
                    return Document.XmlToDetails(dv.XmlKeyValuePairs);

                case DocumentVersion.ActionEnum.ApprovalProcessBegin:
                case DocumentVersion.ActionEnum.ApprovalProcessEnd:
                case DocumentVersion.ActionEnum.ApprovalProcessApprove:
                case DocumentVersion.ActionEnum.ApprovalProcessVote:
                case DocumentVersion.ActionEnum.ApprovalProcessReject:
                case DocumentVersion.ActionEnum.ApprovalProcessPriorityAssign:
                    // All approval-process steps share the approval step formatter.
                    return ApprovalProcessStep.XmlToDetails(dv.XmlKeyValuePairs);

                case DocumentVersion.ActionEnum.RetentionPolicyAddUpdate:
                    // Retention policy changes use the retention policy formatter.
                    return DocumentRetentionPolicy.XmlToDetails(dv.XmlKeyValuePairs);

                case DocumentVersion.ActionEnum.WorkQueueAssign:
                case DocumentVersion.ActionEnum.WorkQueueRemove:
                case DocumentVersion.ActionEnum.WorkQueueExpiration:
                case DocumentVersion.ActionEnum.WorkQueueExpirationAssign:
                    // Work-queue assignment, removal and expiration entries use the work-queue
                    // formatter.
                    return WorkQueueDocument.XmlToDetails(dv.XmlKeyValuePairs);

                default:
                    // Enum values not listed above get empty notes.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts XML key-value pairs to plain text for display.
        /// </summary>
        private static string ConvertXmlFieldsToString(DocumentVersion docVersion, System.Collections.Generic.Dictionary<string, DocumentFieldFormatter.FieldInfo> fieldInfoMap)
        {
            // Turns the version's stored XML into a field-name-to-value dictionary.
            System.Collections.Generic.Dictionary<string, string> keysAndValues =
                Document.XmlToFieldsByName(docVersion.XmlKeyValuePairs);

            // A null or empty dictionary returns an empty string, so the formatter only ever sees
            // at least one pair.
            if (keysAndValues == null || keysAndValues.Count == 0)
                return string.Empty;

            // Build fields with type awareness
            return DocumentFieldFormatter.FormatFieldsAsPlainText(keysAndValues, fieldInfoMap);
        }

        /// <summary>
        /// Checks out a document.
        /// </summary>
        [HttpPost]
        [Route("{id}/checkout")]
        public IHttpActionResult CheckoutDocument(string id)
        {
            // Beyond the two specific exceptions, any error ends as CHECKOUT_ERROR with status
            // 400.
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(id, out var documentId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", System.Net.HttpStatusCode.BadRequest);

                Document doc = new Document();
                if (!doc.LoadByPrimaryKey(documentId))
                    return NotFoundError("Document not found");

                // Load the current version
                doc.CurrentVersionMajor = new DocumentVersion();
                // The current major version is loaded because DocIdDocInfo needs its Id.
                doc.CurrentVersionMajor.LoadCurrentMajor(documentId);

                // Check out the document using CheckOutAndCheckInHelper
                DocIdDocInfo docInfo = new DocIdDocInfo(
                    doc.DocTypeId.Value,
                    documentId,
                    doc.CurrentVersionMajor.Id.Value
                );

                // The helper performs the check-out. A refusal reaches this method as one of the
                // exceptions caught below.
                CheckOutAndCheckInHelper.CheckOutDocument(
                    docInfo,
                    user,
                    null
                );

                // On success the reloaded document is returned, or just its id if reloading fails.
                return SuccessForCommittedWrite(documentId, user.Id.Value);
            }
            catch (CheckOutNotPermittedException)
            {
                // Specific handlers must stay above the general Exception handler, or they would
                // never run. The message comes from ErrorCodes, not from the exception.
                return Error("CHECKOUT_NO_PERMISSION",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CHECKOUT_NO_PERMISSION"),
                    System.Net.HttpStatusCode.BadRequest);
            }
            catch (DocumentOnApprovalProcessException)
            {
                // A document on an approval process cannot be checked out. This is reported as a
                // separate code.
                return Error("CHECKOUT_ON_APPROVAL_PROCESS",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CHECKOUT_ON_APPROVAL_PROCESS"),
                    System.Net.HttpStatusCode.BadRequest);
            }
            catch (Exception ex)
            {
                // Unexpected failures are logged, and only a generic message is returned.
                LogException(ex);
                return Error("CHECKOUT_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CHECKOUT_ERROR"),
                    System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Checks in a document with a new file.
        /// </summary>
        [HttpPost]
        [Route("{id}/checkin")]
        public async Task<IHttpActionResult> CheckinDocument(string id)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(id, out var documentId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", System.Net.HttpStatusCode.BadRequest);

                Document doc = new Document();
                if (!doc.LoadByPrimaryKey(documentId))
                    return NotFoundError("Document not found");

                // Requests that are not multipart are rejected before any body is read or written
                // to disk.
                if (!Request.Content.IsMimeMultipartContent())
                    return Error("INVALID_REQUEST", "File upload required for check-in", System.Net.HttpStatusCode.BadRequest);

                // Read multipart form data
                var provider = await ReadMultipartContentToFileAsync();

                UploadHelper.UploadedFileMetadata fileMetadata = null;
                // Only the first uploaded file is used, and any further files are ignored.
                if (provider.FileData.Count > 0)
                {
                    var file = provider.FileData[0];
                    // Quotes are trimmed from the content-disposition file name. A missing name
                    // becomes "uploaded_file".
                    var originalFileName = file.Headers.ContentDisposition.FileName?.Trim('"') ?? "uploaded_file";
                    var tempPath = file.LocalFileName;
                    // The size is taken from the temporary file on disk, not from a request
                    // header.
                    var fileLengthInBytes = new System.IO.FileInfo(tempPath).Length;

                    fileMetadata = new UploadHelper.UploadedFileMetadata(originalFileName, tempPath, fileLengthInBytes);
                }

                // Multipart content with no file parts ends here with NO_FILE.
                if (fileMetadata == null)
                    return Error("NO_FILE", "No file was uploaded", System.Net.HttpStatusCode.BadRequest);

                // Load the current version
                doc.CurrentVersionMajor = new DocumentVersion();
                doc.CurrentVersionMajor.LoadCurrentMajor(documentId);

                // Check in the document using CheckOutAndCheckInHelper
                DocIdDocInfo docInfo = new DocIdDocInfo(
                    doc.DocTypeId.Value,
                    documentId,
                    doc.CurrentVersionMajor.Id.Value
                );

                // The helper receives the temp path and length, and consumes the file before the
                // cleanup below runs.
                CheckOutAndCheckInHelper.CheckInDocument(
                    docInfo,
                    user,
                    null,
                    fileMetadata
                );

                // Delete temp file after successful upload
                try
                {
                    // The temp file is removed after the check-in call returns, and cleanup errors
                    // are ignored so a completed check-in still reports success.
                    if (System.IO.File.Exists(fileMetadata.Path))
                        System.IO.File.Delete(fileMetadata.Path);
                }
                catch { /* Ignore cleanup errors */ }

                // A fresh Document instance is loaded so the returned DTO reflects the state after
                // check-in, not the copy loaded earlier.
                doc = new Document();
                doc.LoadByPrimaryKey(documentId);

                return Success(DocumentMapper.MapToDto(doc, user.Id.Value, null));
            }
            catch (CheckOutNotPermittedException)
            {
                // Check-in reuses the CHECKOUT_* codes for these two exceptions.
                return Error("CHECKOUT_NO_PERMISSION",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CHECKOUT_NO_PERMISSION"),
                    System.Net.HttpStatusCode.BadRequest);
            }
            catch (DocumentOnApprovalProcessException)
            {
                return Error("CHECKOUT_ON_APPROVAL_PROCESS",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CHECKOUT_ON_APPROVAL_PROCESS"),
                    System.Net.HttpStatusCode.BadRequest);
            }
            catch (Exception ex)
            {
                // Other failures are logged and reported as CHECKIN_ERROR with status 400.
                LogException(ex);
                return Error("CHECKIN_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CHECKIN_ERROR"),
                    System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Undoes a document checkout.
        /// </summary>
        [HttpPost]
        [Route("{id}/undo-checkout")]
        public IHttpActionResult UndoCheckout(string id)
        {
            // This endpoint has only the general handler, so every helper exception becomes
            // UNDO_CHECKOUT_ERROR.
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(id, out var documentId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", System.Net.HttpStatusCode.BadRequest);

                Document doc = new Document();
                if (!doc.LoadByPrimaryKey(documentId))
                    return NotFoundError("Document not found");

                // Load the current version
                doc.CurrentVersionMajor = new DocumentVersion();
                // The current major version's Id is passed to the helper through DocIdDocInfo.
                doc.CurrentVersionMajor.LoadCurrentMajor(documentId);

                // Undo checkout using the helper
                DocIdDocInfo docInfo = new DocIdDocInfo(
                    doc.DocTypeId.Value,
                    documentId,
                    doc.CurrentVersionMajor.Id.Value
                );

                // The helper reverses the check-out for this user.
                CheckOutAndCheckInHelper.UndoCheckOut(
                    docInfo,
                    user,
                    null
                );

                // The response has the same shape as for check-out.
                return SuccessForCommittedWrite(documentId, user.Id.Value);
            }
            catch (Exception ex)
            {
                // The cause is kept in the log, and the caller gets the generic message.
                LogException(ex);
                return Error("UNDO_CHECKOUT_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("UNDO_CHECKOUT_ERROR"),
                    System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns the mapped document after a completed write. If loading or mapping
        /// fails, returns a minimal success payload holding only the document id.
        /// </summary>
        private IHttpActionResult SuccessForCommittedWrite(Guid documentId, Guid currentUserId)
        {
            // The write has already happened, so no failure in this method can turn the response
            // into an error.
            try
            {
                var doc = new Document();
                // If the load returns false, control also falls through to the minimal payload.
                if (doc.LoadByPrimaryKey(documentId))
                    return Success(DocumentMapper.MapToDto(doc, currentUserId, null));
            }
            catch (Exception ex)
            {
                // A failure to load or map is only logged.
                LogException(ex);
            }

            // The fallback DTO carries only the document id.
            return Success(new DocumentDto
            {
                Id = documentId.ToString()
            });
        }

        /// <summary>
        /// Deletes a document. Moves the document to the recycle bin.
        /// Requires document delete permission.
        /// </summary>
        [HttpDelete]
        [Route("{id}")]
        public IHttpActionResult DeleteDocument(string id)
        {
            // Guard failures return specific codes, and anything thrown becomes DELETE_ERROR.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(id, out var documentId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID",
                        System.Net.HttpStatusCode.BadRequest);

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(documentId))
                    return NotFoundError("Document not found");

                // Permissions are resolved for this user, document type and document.
                var permission = DocTypePermission.GetUnifiedPermissions(
                    doc.DocTypeId.Value,
                    user.Id.Value,
                    documentId,
                    postScanDocId: null,
                    preloadedCreatorPermission: null,
                    preloadedDocCreatedByUserId: null
                );

                // A null AllowDocDelete counts as denied.
                if (permission.AllowDocDelete != true)
                    return ForbiddenError("You do not have permission to delete this document");

                // Check if checked out
                var checkout = new DocumentCheckedOut();
                // A true result from LoadCustom means a check-out record exists, which blocks
                // deletion.
                if (checkout.LoadCustom(documentId))
                    return Error("DOCUMENT_CHECKED_OUT",
                        "Cannot delete a checked-out document",
                        System.Net.HttpStatusCode.BadRequest);

                // Any approval-process step on the document blocks deletion.
                if (ApprovalProcessStepCollection.GetCountByDocument(documentId) > 0)
                    return Error("DOCUMENT_ON_APPROVAL",
                        "Cannot delete a document that is on an approval process",
                        System.Net.HttpStatusCode.BadRequest);

                // Processing still in progress returns 409 marked retryable, so the client may try
                // again later.
                if (DeletedContent.IsCapturePointExportProcessing(documentId))
                    return Error("DOCUMENT_EXPORT_PROCESSING",
                        "Content Central is still finishing CapturePoint indexing or workflow processing " +
                        "for this document. Wait for processing to finish, then try again.",
                        System.Net.HttpStatusCode.Conflict,
                        retryable: true);

                // Move document to recycle bin.
                var ipAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "Unknown";
                // The client address comes from the current HttpContext, or "Unknown" when none is
                // available. The license edition is read from a new UserLicense.
                var success = Dravobex.ContentCentral.BusinessObjects.DeletedContent.AddAndDeleteOriginal(
                    documentId,
                    Dravobex.ContentCentral.BusinessObjects.DeletedContent.DocumentType.Document,
                    user.Id.Value,
                    ipAddress,
                    new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense().Edition
                );

                // A false result from the recycle-bin move is reported as DELETE_FAILED.
                if (!success)
                    return Error("DELETE_FAILED",
                        "Failed to delete document",
                        System.Net.HttpStatusCode.BadRequest);

                // On success only a small anonymous object is returned, not the document.
                return Success(new { deleted = true });
            }
            catch (Exception ex)
            {
                // Unexpected errors get the same message as DELETE_FAILED but a different code.
                LogException(ex);
                return Error("DELETE_ERROR",
                    "Failed to delete document",
                    System.Net.HttpStatusCode.BadRequest);
            }
        }
    }
}
