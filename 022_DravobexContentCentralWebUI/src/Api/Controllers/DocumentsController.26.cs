/*
 * Handles a multipart upload that adds a file's pages to the front or end of an existing PDF
 * document and stores the result as a new major version. The action checks, in order, the user,
 * the document id, edit permission, check-out state, the request type and the upload's file type,
 * and returns an error response at the first failure. It then converts a non-PDF upload to PDF,
 * merges the pages with PDF4NET, optionally produces PDF/A, and copies the merged file to the path
 * of a newly added version. File size, thumbnail, search indexing and audit logging follow as
 * best-effort steps, and the document is reloaded to build the returned DTO.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using O2S.Components.PDF4NET;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document operations (React app).
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Append an uploaded file to an existing PDF document, or insert it at the beginning.
        /// Uses multipart/form-data for file upload.
        /// </summary>
        /// <returns>Document DTO for the updated document.</returns>
        [HttpPost]
        [Route("{id}/append")]
        [ResponseType(typeof(DocumentDto))]
        public async Task<IHttpActionResult> AppendToDocument(string id)
        {
            // Any exception not handled below, including failures while reading the multipart body
            // or converting the file, is logged and returned as APPEND_ERROR with status 400
            // rather than 500.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // The id arrives as a route string, so a value such as "abc" fails parsing and
                // returns 400 before any database access.
                if (!Guid.TryParse(id, out var docId))
                {
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", HttpStatusCode.BadRequest);
                }

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                {
                    return NotFoundError("Document not found");
                }

                // Check edit permission
                var unified = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    user.Id.Value,
                    docId,
                    null,
                    null,
                    null);

                // Comparing with true means a null permission value is treated the same as false,
                // so edit is denied.
                if (unified.AllowDocEdit != true)
                {
                    return ForbiddenError("You do not have permission to edit this document");
                }

                // A document checked out by someone else cannot be changed
                var checkedOut = new DocumentCheckedOut();
                // Only a check-out held by another user blocks the append; if the current user
                // holds it, or no check-out exists, the append proceeds.
                if (checkedOut.LoadCustom(docId) && checkedOut.UserId != user.Id)
                {
                    return Error("DOCUMENT_CHECKED_OUT", "Document is checked out by another user", HttpStatusCode.BadRequest);
                }

                // Verify request is multipart
                if (!Request.Content.IsMimeMultipartContent())
                {
                    return Error("INVALID_REQUEST", "Multipart form data required", HttpStatusCode.BadRequest);
                }

                // Read the form data
                var provider = await ReadMultipartContentToFileAsync();

                // A null path means no file part was found; the path and the file name are checked
                // together below.
                string tempFilePath = null;
                string originalFileName = null;
                bool insertAtBeginning = false;

                // Get the uploaded file
                if (provider.FileData.Count > 0)
                {
                    // Only the first file part is used; any further file parts are not read.
                    var fileData = provider.FileData[0];
                    tempFilePath = fileData.LocalFileName;
                    // Content-Disposition file names are often quoted, so "\"scan.docx\"" becomes
                    // scan.docx; a missing name leaves null and leads to NO_FILE.
                    originalFileName = fileData.Headers.ContentDisposition.FileName?.Trim(new char[] { '"' });
                }

                var insertValue = provider.FormData["insertAtBeginning"];
                if (!string.IsNullOrEmpty(insertValue))
                {
                    // Anything other than a case-insensitive "true", for example "1" or "yes",
                    // means append at the end, as does a missing field.
                    insertAtBeginning = insertValue.Equals("true", StringComparison.OrdinalIgnoreCase);
                }

                if (tempFilePath == null || string.IsNullOrEmpty(originalFileName))
                {
                    return Error("NO_FILE", "No file was uploaded", HttpStatusCode.BadRequest);
                }

                // The name must pass two checks, this helper's rule and the converter's supported
                // extensions below, and both failures return the same error code.
                if (!WebUI.Action.AppendReplaceHelper.IsAppendOrReplaceSupportedForFileByFileName(originalFileName))
                {
                    return Error("INCOMPATIBLE_FILE_TYPE", "This file type cannot be appended", HttpStatusCode.BadRequest);
                }

                if (!FileConverter.IsFileExtensionSupported(originalFileName))
                {
                    return Error("INCOMPATIBLE_FILE_TYPE", "This file type cannot be appended", HttpStatusCode.BadRequest);
                }

                // Load the current version
                document.CurrentVersionMajor = new DocumentVersion();
                // The existing file path and thumbnail path are captured now, because
                // AddVersionMajor later makes CurrentVersionMajor point at the new version.
                document.CurrentVersionMajor.LoadCurrentMajor(docId);
                var existingPath = document.CurrentVersionMajor.GetDocPath();
                var existingThumbnailPath = document.CurrentVersionMajor.DocumentVersionFile?.DocumentVersionThumbnail?.ThumbnailPath;

                // Whether the stored document is a PDF is judged only by the extension of its
                // stored path.
                if (!existingPath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    return Error("NOT_PDF", "Can only append to PDF documents", HttpStatusCode.BadRequest);
                }

                // Give the uploaded file its original extension so it can be converted
                var uploadedPath = Path.Combine(
                    Path.GetDirectoryName(tempFilePath),
                    Guid.NewGuid().ToString("N") + Path.GetExtension(originalFileName));
                // The multipart provider stores the upload under its own generated name without
                // the client's extension; renaming it to a GUID plus the original extension, such
                // as ".docx", lets FileConverter choose a converter while keeping all other client
                // text out of the path.
                File.Move(tempFilePath, uploadedPath);
                // Keeps tempFilePath pointing at the moved file; the finally block below deletes
                // it by uploadedPath.
                tempFilePath = uploadedPath;

                // GetTempFileName creates an empty file, so the merged output overwrites it, and
                // the finally block removes it.
                var mergedPath = Path.GetTempFileName();
                try
                {
                    var appendPath = uploadedPath;
                    // Whether conversion is needed is decided only by the extension of the
                    // client's file name.
                    bool needsConversion = !originalFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase);
                    if (needsConversion)
                    {
                        var tempFolder = Path.GetTempPath();
                        var baseName = Path.GetFileNameWithoutExtension(originalFileName);
                        // The converted PDF is written to the system temp folder and is deleted
                        // after the merge.
                        appendPath = FileConverter.ConvertFileToPdf(baseName, uploadedPath, tempFolder, null);
                    }

                    // Both files are opened through the repair routine so that damaged PDFs can
                    // still be merged.
                    var targetPdf = FileConverter.OpenPdfDocumentWithRepair(existingPath);
                    targetPdf.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";
                    var sourcePdf = FileConverter.OpenPdfDocumentWithRepair(appendPath);

                    if (insertAtBeginning)
                    {
                        // The running index keeps source order: the pages of a 3-page upload land
                        // at positions 0, 1 and 2, ahead of the original first page.
                        int index = 0;
                        foreach (var page in sourcePdf.Pages)
                        {
                            targetPdf.Pages.Insert(index++, page);
                        }
                    }
                    else
                    {
                        foreach (var page in sourcePdf.Pages)
                        {
                            targetPdf.Pages.Add(page);
                        }
                    }

                    // In the PDF/A branch the conversion method disposes targetPdf itself, so only
                    // the plain-save branch disposes it explicitly.
                    if (new ImageCaptureSettings().GeneratePDFA)
                    {
                        PdfGeneration.ConvertToPdfA_1b_DisposingInputPDF(targetPdf, mergedPath);
                    }
                    else
                    {
                        targetPdf.Save(mergedPath);
                        targetPdf.Dispose();
                    }
                    // The source is disposed only after the target is saved, because its pages
                    // were copied into the target.
                    sourcePdf.Dispose();

                    // The converted copy is removed here once merged; the renamed upload is
                    // removed in the finally block.
                    if (needsConversion && appendPath != uploadedPath)
                    {
                        File.Delete(appendPath);
                    }

                    // Create the new version and store the merged file
                    document.AddVersionMajor(user.DomainUserName, DocumentVersion.ActionEnum.Append);
                    var newPath = document.CurrentVersionMajor.GetDocPath();
                    // The merged file is copied, not moved, because mergedPath is deleted in the
                    // finally block.
                    File.Copy(mergedPath, newPath, true);

                    // If reopening the saved file fails, the error is swallowed and the page count
                    // stays at 1.
                    int pageCount = 1;
                    try
                    {
                        var newPdf = new PDFDocument(newPath);
                        pageCount = newPdf.Pages.Count;
                        newPdf.Dispose();
                    }
                    catch
                    {
                    }

                    document.CurrentVersionMajor.PagesCaptured = pageCount;
                    document.CurrentVersionMajor.Save();

                    // Every step in this block is best effort: an exception silently skips the
                    // remaining steps in it, but the response still reports success.
                    try
                    {
                        document.ModifiedUtc = DateTime.UtcNow;
                        document.Save();

                        var fileInfo = new FileInfo(newPath);
                        // The file size is read from the copied file on disk, so it matches the
                        // stored merged PDF.
                        document.CurrentVersionMajor.DocumentVersionFile.FileSize = fileInfo.Length;
                        document.CurrentVersionMajor.DocumentVersionFile.Save();

                        // The first page only changes when inserting at the beginning
                        if (insertAtBeginning)
                        {
                            // Inserting at the front changes page one, so a new thumbnail is
                            // rendered; appending at the end leaves page one unchanged, so the
                            // previous version's thumbnail is copied.
                            document.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(newPath, false);
                        }
                        else if (!string.IsNullOrEmpty(existingThumbnailPath))
                        {
                            document.CopyThumbnail(existingThumbnailPath);
                        }

                        // Queue the new version for search indexing
                        if (document.DocTypeId.HasValue)
                        {
                            try
                            {
                                // Queues a catalog command for only the new version's id, using
                                // the catalog of the document's type; a failure here does not stop
                                // the steps that follow.
                                var command = new ServiceCommand();
                                command.AddNew();
                                var versionIds = new List<Guid> { document.CurrentVersionMajor.Id.Value };
                                command.SetCatalogCommandAddAndUpdateListedAtomic(document.UpToDocTypeByDocTypeId.CatalogId.Value, versionIds);
                                command.Save();
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Log the action
                    var logEntry = new LogEntry();
                    logEntry.AddNew();
                    // Outside an HTTP context, or when no address is available, the IP is recorded
                    // as "Unknown".
                    logEntry.IPAddress = HttpContext.Current?.Request?.UserHostAddress ?? "Unknown";
                    logEntry.UserId = user.Id.Value;
                    logEntry.DomainUserName = user.DomainUserName;
                    logEntry.Action = LogEntry.ActionType.Append.ToString();
                    // The log records the new version's path, not the path of the file that was
                    // appended to.
                    logEntry.DocumentPath = newPath;

                    try
                    {
                        logEntry.Save();
                    }
                    catch
                    {
                        // Ignore logging errors
                    }

                    // Return the updated document
                    document = new Document();
                    // Reloading makes the DTO reflect the values saved above, such as ModifiedUtc
                    // and the new current version.
                    document.LoadByPrimaryKey(docId);

                    return Success(DocumentMapper.MapToDto(document, user.Id.Value, null, null, null, null));
                }
                finally
                {
                    // This cleanup runs on both success and error, removing the renamed upload and
                    // the merged temp file; the new version's file at newPath is kept.
                    if (File.Exists(uploadedPath))
                    {
                        File.Delete(uploadedPath);
                    }
                    if (File.Exists(mergedPath))
                    {
                        File.Delete(mergedPath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client receives only a generic message for the error code, while the
                // exception details go to LogException.
                return Error("APPEND_ERROR", ErrorCodes.GenericMessageFor("APPEND_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
