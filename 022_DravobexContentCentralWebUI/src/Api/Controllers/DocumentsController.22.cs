/*
 * Adds two endpoints to the React documents API controller. The first takes a multipart file and
 * stores it as a new major version of an existing document. It checks edit permission and
 * check-out state, moves the temp file into the new version's path, and records page count, size
 * and a thumbnail. It then queues catalog indexing, fires the revision workflow, writes an audit
 * entry and copies the file to the secondary location, before returning the reloaded document as a
 * DTO. The second lists the approval processes that can be started on a document, including the
 * fixed first recipients for single-routed group starts, the doc type's packet templates, and a
 * reason when the list is empty. Both resolve the user, parse the id as a Guid and load the
 * document before anything else, and turn unexpected exceptions into logged 400 errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Base;
using EntitySpaces.Interfaces;
using HtmlAgilityPack;
using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React Documents API.
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Upload Revision

        /// <summary>
        /// Uploads a new file revision (new major version) for an existing document.
        /// POST /api/react/documents/{id}/upload-revision
        /// </summary>
        [HttpPost]
        [Route("{id}/upload-revision")]
        public async Task<IHttpActionResult> UploadRevision(string id)
        {
            // Any exception not handled by the inner try blocks reaches the outer catch, which
            // logs it and answers UPLOAD_REVISION_ERROR with status 400.
            try
            {
                // Unauthenticated callers are turned away before the id is parsed or anything is
                // read from the database.
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // The id must parse as a Guid; for example "abc" yields INVALID_DOCUMENT_ID, while
                // both the hyphenated and the 32-digit forms are accepted.
                if (!Guid.TryParse(id, out Guid documentId))
                {
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", HttpStatusCode.BadRequest);
                }

                var doc = new Document();
                // A false result means no document row has this key, so the caller gets a 404.
                if (!doc.LoadByPrimaryKey(documentId))
                {
                    return NotFoundError("Document not found");
                }

                // Load the current version
                doc.CurrentVersionMajor = new DocumentVersion();
                // The current major version is attached before AddVersionMajor runs; every later
                // step reads the path, the file record and the Id through doc.CurrentVersionMajor.
                doc.CurrentVersionMajor.LoadCurrentMajor(documentId);

                // Permissions are resolved for this doc type, user and document, with the other
                // three scopes passed as null. AllowDocEdit is read with .Value, so the result has
                // to carry a value there.
                var uniPerms = DocTypePermission.GetUnifiedPermissions(
                    doc.DocTypeId.Value, user.Id.Value,
                    doc.Id.Value, null,
                    null, null);

                // A caller without edit permission gets PERMISSION_DENIED with status 400.
                if (!uniPerms.AllowDocEdit.Value)
                {
                    return Error("PERMISSION_DENIED", "You do not have permission to upload a revision", HttpStatusCode.BadRequest);
                }

                // Don't allow revision upload if document is checked out
                if (doc.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                {
                    // Any check-out record blocks the upload, including one held by the caller.
                    return Error("CHECKED_OUT", "Cannot upload revision for a checked-out document", HttpStatusCode.BadRequest);
                }

                // The content type is checked before the body is read, so a JSON body gets
                // INVALID_REQUEST without anything being written to disk.
                if (!Request.Content.IsMimeMultipartContent())
                {
                    return Error("INVALID_REQUEST", "File upload required", HttpStatusCode.BadRequest);
                }

                // Read file into temp location
                MultipartFormDataStreamProvider provider = await ReadMultipartContentToFileAsync();

                // Only the first file part is taken; further parts are not used by this method.
                UploadHelper.UploadedFileMetadata uploadedFile = null;
                if (provider.FileData.Count > 0)
                {
                    var file = provider.FileData[0];
                    // The Content-Disposition file name usually arrives quoted, so
                    // "\"report.pdf\"" becomes report.pdf. When no name is sent, the fallback
                    // uploaded_file has no extension.
                    string fileName = file.Headers.ContentDisposition.FileName?.Trim('"') ?? "uploaded_file";
                    string fileLocation = file.LocalFileName;
                    // The size is read from the temp file on disk, not from a request header.
                    long fileSize = new System.IO.FileInfo(fileLocation).Length;
                    uploadedFile = new UploadHelper.UploadedFileMetadata(fileName, fileLocation, fileSize);
                }

                // Reached when the multipart body held no file parts.
                if (uploadedFile == null)
                {
                    return Error("NO_FILE", "No file was uploaded", HttpStatusCode.BadRequest);
                }

                // Create a new major version (revision)
                doc.AddVersionMajor(user.DomainUserName, DocumentVersion.ActionEnum.UploadNew);
                // After AddVersionMajor this path belongs to the newly added major version.
                string destinationPath = doc.CurrentVersionMajor.GetDocPath();

                // Ensure extension matches
                string newExt = System.IO.Path.GetExtension(uploadedFile.FileName);
                // For example, if the version path ends in .tif and the upload is report.pdf,
                // ChangeExtension(".pdf") supplies the path that is used from here on.
                if (System.IO.Path.GetExtension(destinationPath) != newExt)
                {
                    destinationPath = doc.CurrentVersionMajor.ChangeExtension(newExt);
                }

                // Move file from temp to destination
                try
                {
                    // File.Move will not overwrite an existing file, so any file already at the
                    // destination is deleted first.
                    if (System.IO.File.Exists(destinationPath))
                        System.IO.File.Delete(destinationPath);
                    System.IO.File.Move(uploadedFile.Path, destinationPath);
                }
                catch (Exception moveEx)
                {
                    // On failure the temp file is deleted on a best-effort basis; the version
                    // added by AddVersionMajor is not removed here.
                    try { System.IO.File.Delete(uploadedFile.Path); } catch { }
                    LogException(moveEx);
                    return Error("FILE_MOVE_ERROR", "Failed to save uploaded file", HttpStatusCode.BadRequest);
                }

                // Count PDF pages
                int pageCount = 1;
                // Non-PDF files keep a page count of 1. A PDF that PDF4NET cannot open also stays
                // at 1, because the catch is empty.
                if (System.IO.Path.GetExtension(destinationPath).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        PDFDocument pdfDoc = new PDFDocument(destinationPath);
                        pageCount = pdfDoc.Pages.Count;
                        pdfDoc.Dispose();
                    }
                    catch { }
                }

                // The page count is saved on the version before the document and file records are
                // touched.
                doc.CurrentVersionMajor.PagesCaptured = pageCount;
                doc.CurrentVersionMajor.Save();

                // Update file size
                try
                {
                    // These steps share one swallowing catch. If doc.Save throws, the size,
                    // thumbnail and catalog steps are skipped, and the request still goes on to
                    // the workflow and the log.
                    doc.ModifiedUtc = DateTime.UtcNow;
                    doc.Save();

                    var fileInfo = new System.IO.FileInfo(destinationPath);
                    // The size is taken from the destination file after the move.
                    doc.CurrentVersionMajor.DocumentVersionFile.FileSize = fileInfo.Length;
                    doc.CurrentVersionMajor.DocumentVersionFile.Save();

                    // Create a thumbnail
                    doc.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(destinationPath, false);

                    // Update catalog index
                    try
                    {
                        // A catalog command for the new version's Id is queued under the
                        // document's catalog. Its own catch stops an indexing failure from
                        // skipping anything else.
                        var command = new ServiceCommand();
                        command.AddNew();
                        command.SetCatalogCommandAddAndUpdateListedAtomic(
                            doc.UpToDocTypeByDocTypeId.CatalogId.Value,
                            new List<Guid> { doc.CurrentVersionMajor.Id.Value });
                        command.Save();
                    }
                    catch { }
                }
                catch { }

                // Trigger content revision workflow
                var docTrigger = new ContentRevisionUpload.DocType(null, false);
                // The ids are formatted with "N", which gives 32 hex digits without hyphens.
                var arguments = new Dictionary<string, string> {
                    { "CatalogId", doc.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N") },
                    { "DocTypeId", doc.DocTypeId.Value.ToString("N") },
                    { "UserId", user.Id.Value.ToString("N") }
                };
                // The command is created for the document's Id with the argument map built above.
                docTrigger.CreateServiceCommand(doc.Id.Value, true, false, arguments);

                // Log revision upload action
                var logEntry = new LogEntry();
                logEntry.AddNew();
                // The client address is taken from the current HTTP request.
                logEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress;
                logEntry.UserId = user.Id.Value;
                logEntry.DomainUserName = user.DomainUserName;
                // The action is recorded as UploadRevision, the same value this enum gives for
                // that action.
                logEntry.Action = LogEntry.ActionType.UploadRevision.ToString();
                logEntry.DocumentPath = destinationPath;

                // A failed log save is ignored, so it does not fail an upload that has already
                // been stored.
                try { logEntry.Save(); } catch { }

                // Handle document copies
                Dravobex.ContentCentral.BusinessObjects.Document.CopyToDocumentSecondary(
                    destinationPath,
                    doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                    doc.CurrentVersionMajor.DocumentVersionFile.BaseName,
                    doc.Id.Value);

                // Reload the document to get fresh state after version upload
                doc = new Document();
                // The document is reloaded so the DTO reflects what was saved rather than the
                // in-memory object. The load result is not checked.
                doc.LoadByPrimaryKey(documentId);

                // The document is mapped for this user, with the four optional arguments passed as
                // null.
                return Success(DocumentMapper.MapToDto(doc, user.Id.Value, null, null, null, null));
            }
            catch (Exception ex)
            {
                // The response carries the generic message registered for UPLOAD_REVISION_ERROR,
                // while the exception is only logged.
                LogException(ex);
                return Error("UPLOAD_REVISION_ERROR", ErrorCodes.GenericMessageFor("UPLOAD_REVISION_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        #endregion

        #region Available Approval Processes

        /// <summary>
        /// Get available approval processes for a document.
        /// GET /api/react/documents/{id}/available-approval-processes
        /// </summary>
        [HttpGet]
        [Route("{id}/available-approval-processes")]
        public IHttpActionResult GetAvailableApprovalProcesses(string id)
        {
            // Unexpected exceptions go to the outer catch, which logs them and answers
            // APPROVAL_PROCESS_ERROR with status 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!Guid.TryParse(id, out Guid documentId))
                {
                    return Error("INVALID_REQUEST", "Invalid document ID", HttpStatusCode.BadRequest);
                }

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(documentId))
                {
                    return NotFoundError("Document not found");
                }

                Guid docTypeId = doc.DocTypeId.Value;
                Guid userId = user.Id.Value;

                var uniPerms = DocTypePermission.GetUnifiedPermissions(
                    docTypeId, userId,
                    doc.Id.Value, null,
                    null, null);
                // GetValueOrDefault treats a null permission as denied, and this endpoint answers
                // with 403.
                if (!uniPerms.AllowApprovalProcessAssign.GetValueOrDefault())
                {
                    return ForbiddenError("You do not have permission to process this item.");
                }

                var groupSettings = new ApprovalProcessSettings();
                // The check-out rule applies only when both settings are on. Only the first
                // check-out record is examined, and a check-out held by the caller does not block.
                if (groupSettings.AllowCheckOut && groupSettings.HideWhenCheckedOut)
                {
                    var docCheckOut = doc.DocumentCheckedOutCollectionByDocumentId;
                    if (docCheckOut.Count > 0 && docCheckOut[0].UserId != user.Id.Value)
                    {
                        return ForbiddenError("You cannot process this item while it is checked out.");
                    }
                }

                DocType docType = doc.UpToDocTypeByDocTypeId;
                // isCreator needs both a creator id and a user record that resolves from it.
                bool hasCreator = doc.CreatedByUserId.HasValue && doc.UpToUserByCreatedByUserId != null;

                var packetTemplates = new List<object>();
                if (docType != null)
                {
                    // Templates whose primary doc type is this one are listed; entries without an
                    // Id are skipped.
                    foreach (PacketTemplate pt in docType.PacketTemplateCollectionByPrimaryDocTypeId)
                    {
                        if (pt.Id.HasValue)
                        {
                            packetTemplates.Add(new
                            {
                                id = pt.Id.Value.ToString(),
                                name = pt.Name
                            });
                        }
                    }
                }

                var approvalProcessCollection = new ApprovalProcessCollection();
                // Only processes that the collection reports as enabled and available for this
                // document are offered.
                approvalProcessCollection.LoadEnabledAvailableByDocument(documentId, docTypeId);

                var availableProcesses = new List<object>();
                foreach (ApprovalProcess ap in approvalProcessCollection)
                {
                    if (ap.Id.HasValue)
                    {
                        bool hasFixedFirstUser = false;
                        bool hasRecipients = false;
                        var fixedRecipients = new List<ApprovalProcessUserDto>();

                        var startingMember = new ApprovalProcessMember();
                        // A fixed first user exists only when the starting member is a group with
                        // single routing. The flag is set as soon as the group id is present, so
                        // fixedRecipients can still be empty.
                        if (startingMember.LoadStartingMemberByApprovalProcess(ap.Id.Value))
                        {
                            if (startingMember.TypeEnum == ApprovalProcessMember.MemberType.Group
                                && startingMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                            {
                                if (startingMember.GroupId.HasValue)
                                {
                                    hasFixedFirstUser = true;
                                    var groupMembers = GroupMembershipCollection.LoadByGroupOrderedByName(startingMember.GroupId.Value);
                                    foreach (var gm in groupMembers)
                                    {
                                        if (gm.UserId.HasValue)
                                        {
                                            var u = gm.UpToUserByUserId;
                                            // A null Disabled flag counts as enabled; only users
                                            // with Disabled set to true are left out.
                                            if (u != null && (!u.Disabled.HasValue || u.Disabled == false))
                                            {
                                                // For example, FirstName "Ana" with an empty
                                                // LastName becomes "Ana" after Trim. When both names
                                                // are empty, UserName is used instead.
                                                fixedRecipients.Add(new ApprovalProcessUserDto
                                                {
                                                    Id = gm.UserId.Value.ToString(),
                                                    Name = !string.IsNullOrEmpty(u.FirstName) || !string.IsNullOrEmpty(u.LastName)
                                                        ? (u.FirstName + " " + u.LastName).Trim()
                                                        : u.UserName
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // hasRecipients becomes true as soon as any member of the process is of
                        // type User; the loop stops at the first one.
                        foreach (ApprovalProcessMember apm in ap.ApprovalProcessMemberCollectionByApprovalProcessId)
                        {
                            if (apm.TypeEnum == ApprovalProcessMember.MemberType.User)
                            {
                                hasRecipients = true;
                                break;
                            }
                        }

                        // A missing priority is reported as 5 and a missing RequireNote as false.
                        availableProcesses.Add(new
                        {
                            id = ap.Id.Value.ToString(),
                            name = ap.Name,
                            priority = ap.Priority.GetValueOrDefault(5),
                            requireNote = ap.RequireNote.GetValueOrDefault(),
                            hasFixedFirstUser = hasFixedFirstUser,
                            fixedRecipients = fixedRecipients,
                            hasRecipients = hasRecipients
                        });
                    }
                }

                // If the current version or its file record is null, the chain yields an empty
                // file name instead of throwing.
                string fileName = doc.CurrentVersionMajor?.DocumentVersionFile?.DocName ?? "";

                string emptyStateReason = null;
                // The reason is computed only when nothing is available. For example, two enabled
                // processes on the doc type with none available gives AllInProgress, and zero
                // enabled gives NotConfigured.
                if (availableProcesses.Count == 0)
                {
                    var allProcesses = new ApprovalProcessCollection();
                    allProcesses.LoadByDocType(docTypeId);
                    int enabledCount = 0;
                    foreach (var ap in allProcesses)
                    {
                        if (ap.Enabled.GetValueOrDefault()) enabledCount++;
                    }

                    emptyStateReason = enabledCount > 0 ? "AllInProgress" : "NotConfigured";
                }

                // hasPackets is derived from the template list, so it is true exactly when at
                // least one template was listed.
                return Success(new
                {
                    approvalProcesses = availableProcesses,
                    fileName = fileName,
                    isCreator = hasCreator,
                    packetTemplates = packetTemplates,
                    hasPackets = packetTemplates.Count > 0,
                    emptyStateReason = emptyStateReason
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and the caller receives a fixed message with status 400.
                LogException(ex);
                return Error("APPROVAL_PROCESS_ERROR", "Failed to load available approval processes", HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
