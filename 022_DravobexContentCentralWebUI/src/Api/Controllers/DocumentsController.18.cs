/*
 * Serves four document actions for the React client: the info needed before an append or replace,
 * the replace upload itself, the PDF streaming settings for the viewer, and download preparation.
 * Each action gates in the same order: a current user is required, the id must parse as a GUID,
 * the document must load, PassesDocumentReadBoundary must pass, and then a per-doc-type permission
 * from GetUnifiedPermissions is checked. Replace saves the upload to a temp file and converts it
 * to PDF unless it already is one. It then adds a new major version, copies the file into that
 * version's path and records the page count and size. Finally it queues indexing, writes a log
 * entry, copies the file to secondary storage and returns the reloaded document. Download also
 * accepts a post-scan document id, which has its own owner-or-administrator rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using O2S.Components.PDF4NET.PDFFile;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// GET /api/react/documents/{id}/append-replace-info
        /// Returns the information needed to append to or replace the document.
        /// </summary>
        [HttpGet]
        [Route("{id}/append-replace-info")]
        public IHttpActionResult GetDocumentAppendReplaceInfo(string id)
        {
            // Any exception in the gates or loads is logged and turned into a generic INFO_ERROR
            // response rather than propagating to the framework.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                Guid docId;
                // An id that is not a GUID is answered with the viewer access-denied message key,
                // not with a not-found result.
                if (!Guid.TryParse(id, out docId))
                    return Error(MessageKeys.DOC_VIEWER_ACCESS_DENIED, ErrorCodes.GenericMessageFor("INVALID_DOCUMENT_ID"));

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                    return NotFoundError();

                // The read boundary is checked before the doc-type permission, so a document
                // outside the user's boundary is refused even if the doc type would allow editing.
                if (!PassesDocumentReadBoundary(user, document))
                    return ForbiddenError();

                // DocTypeId.Value assumes the loaded document has a doc type; if it is null,
                // Nullable.Value throws and the catch below answers.
                var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    user.Id.Value,
                    docId,
                    null,
                    null,
                    null);

                // Comparing with != true refuses both false and a null AllowDocEdit, so an unset
                // permission counts as a denial.
                if (unifiedPermissions.AllowDocEdit != true)
                    return ForbiddenError();

                // The current major version is loaded explicitly because its file name is read
                // below to decide whether append or replace is allowed.
                document.CurrentVersionMajor = new Dravobex.ContentCentral.BusinessObjects.DocumentVersion();
                document.CurrentVersionMajor.LoadCurrentMajor(docId);

                var dco = new DocumentCheckedOut();
                // Only another user's checkout blocks; when the caller holds the checkout, or
                // LoadCustom finds none, the request goes on.
                if (dco.LoadCustom(docId) && dco.UserId != user.Id)
                {
                    // If the owning user record cannot be reached, the message says "another user"
                    // instead of a domain user name.
                    var owner = dco.UpToUserByUserId;
                    return Error(
                        MessageKeys.DOCUMENT_IS_CHECKED_OUT,
                        ErrorCodes.GenericMessageFor("DOCUMENT_CHECKED_OUT") + " by " + (owner != null ? owner.DomainUserName : "another user"));
                }

                // A missing version or file record yields the name "Unknown", which is still
                // passed through the support check below.
                var dv = document.CurrentVersionMajor?.DocumentVersionFile;
                var fileName = dv != null ? dv.BaseName : null;
                if (fileName == null) fileName = "Unknown";

                if (!AppendReplaceHelper.IsAppendOrReplaceSupportedForFileByFileName(fileName))
                    return Error(MessageKeys.CANNOT_REPLACE_INCOMPATIBLE_FILE, ErrorCodes.GenericMessageFor("INCOMPATIBLE_FILE_TYPE"));

                var dt = document.UpToDocTypeByDocTypeId;
                var cat = dt?.UpToCatalogByCatalogId;

                // IsPdf comes only from the file extension, and AllowPrependOption comes from the
                // PDF capture settings rather than from the document; CatalogId is null when the
                // doc type has no catalog.
                var response = new DocumentAppendReplaceInfoDto
                {
                    DocumentId = document.Id.Value.ToString(),
                    FileName = fileName,
                    DocTypeId = document.DocTypeId.Value.ToString(),
                    DocTypeName = dt != null ? dt.Name : "Unknown",
                    CatalogId = cat != null && cat.Id.HasValue ? cat.Id.Value.ToString() : null,
                    CatalogName = cat != null ? cat.Name : "Unknown",
                    IsPdf = fileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase),
                    AllowPrependOption = new PdfCaptureSettings().PdfAllowAppendingAtBeginningOfDoc
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("INFO_ERROR", ErrorCodes.GenericMessageFor("GET_DOCUMENT_INFO_APPEND_REPLACE_FAIL"));
            }
        }

        /// <summary>
        /// POST /api/react/documents/{id}/replace
        /// Replaces the document file with the uploaded file.
        /// </summary>
        [HttpPost]
        [Route("{id}/replace")]
        public async Task<IHttpActionResult> ReplaceDocument(string id)
        {
            // The outer try turns every failure, including ones raised inside the inner finally
            // block, into a REPLACE_ERROR response after logging it.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                Guid documentId;
                if (!Guid.TryParse(id, out documentId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID");

                var document = new Document();
                if (!document.LoadByPrimaryKey(documentId))
                    return NotFoundError("Document not found");

                if (!PassesDocumentReadBoundary(user, document))
                    return ForbiddenError("You do not have permission to edit this document");

                var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    user.Id.Value,
                    documentId,
                    null,
                    null,
                    null);

                if (unifiedPermissions.AllowDocEdit != true)
                    return ForbiddenError("You do not have permission to edit this document");

                var dco = new DocumentCheckedOut();
                if (dco.LoadCustom(documentId) && dco.UserId != user.Id)
                    return Error("DOCUMENT_CHECKED_OUT", "Document is checked out by another user");

                // The multipart check has to run before the body is read, because
                // ReadMultipartContentToFileAsync expects form-data content.
                if (!Request.Content.IsMimeMultipartContent())
                    return Error("INVALID_REQUEST", "Multipart form data required");

                var streamProvider = await ReadMultipartContentToFileAsync();

                // Get the directly uploaded file with its original name
                string tempFilePath = null;
                string uploadedFileName = null;

                // Only the first file part is used; any further file parts in the request are not
                // read here.
                if (streamProvider.FileData.Count > 0)
                {
                    var fileData = streamProvider.FileData[0];
                    tempFilePath = fileData.LocalFileName;
                    // Get the original filename from the Content-Disposition header;
                    // the file on disk has a generated name without the original extension
                    uploadedFileName = fileData.Headers.ContentDisposition.FileName?.Trim('"');
                }

                // Both a saved file and a non-empty original name are required, since every later
                // check and the conversion choice depend on the extension of that name.
                if (tempFilePath == null || string.IsNullOrEmpty(uploadedFileName))
                    return Error("NO_FILE", "No file was uploaded");

                // Two separate checks must pass: the append/replace helper's list and the
                // converter's list; failing either gives the same INCOMPATIBLE_FILE_TYPE error.
                if (!AppendReplaceHelper.IsAppendOrReplaceSupportedForFileByFileName(uploadedFileName))
                    return Error("INCOMPATIBLE_FILE_TYPE", "This file type cannot be used to replace");

                if (!FileConverter.IsFileExtensionSupported(uploadedFileName))
                    return Error("INCOMPATIBLE_FILE_TYPE", "This file type cannot be used to replace");

                // The current major version is loaded before AddVersionMajor, which creates the
                // new version as a copy of it.
                document.CurrentVersionMajor = new Dravobex.ContentCentral.BusinessObjects.DocumentVersion();
                document.CurrentVersionMajor.LoadCurrentMajor(documentId);

                // The upload is renamed inside its own directory so that it carries the original
                // extension, because the converter and the later checks work by extension; for
                // example "report.docx" is moved to a 32-hex-digit name ending in ".docx".
                var properTempFileName = Path.Combine(
                    Path.GetDirectoryName(tempFilePath),
                    Guid.NewGuid().ToString("N") + Path.GetExtension(uploadedFileName));
                File.Move(tempFilePath, properTempFileName);
                tempFilePath = properTempFileName;

                // GetTempFileName creates an empty file right away; it only receives a copy when
                // the upload is already a PDF, and the finally block removes it in every case.
                var outFilePdf = Path.GetTempFileName();

                try
                {
                    var fileToReplacePath = tempFilePath;

                    // A non-PDF upload is converted into the system temp folder under its original
                    // base name, and fileToReplacePath becomes the converter's output path; a PDF
                    // is simply copied to outFilePdf.
                    if (!uploadedFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        var tempFolder = Path.GetTempPath();
                        var baseNameForTempFile = Path.GetFileNameWithoutExtension(uploadedFileName);
                        fileToReplacePath = FileConverter.ConvertFileToPdf(baseNameForTempFile, tempFilePath, tempFolder, null);
                    }
                    else
                    {
                        File.Copy(tempFilePath, outFilePdf, true);
                        fileToReplacePath = outFilePdf;
                    }

                    // Create a NEW version that is a copy of the current one
                    document.AddVersionMajor(user.DomainUserName, Dravobex.ContentCentral.BusinessObjects.DocumentVersion.ActionEnum.Replace);
                    // After AddVersionMajor, CurrentVersionMajor refers to the new version, so
                    // this path is where the new file must be written.
                    var newVersionPath = document.CurrentVersionMajor.GetDocPath();

                    // Worked case: uploading "scan.tif" gives ".pdf", since it was converted;
                    // uploading "a.PDF" gives ".PDF", and the case-insensitive comparison leaves a
                    // ".pdf" version path unchanged.
                    var replaceFileExtension = !uploadedFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)
                        ? ".pdf"
                        : Path.GetExtension(uploadedFileName);
                    if (!Path.GetExtension(newVersionPath).Equals(replaceFileExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        // The extension of the version path is changed only when it differs, for
                        // instance when the copied version was a ".tif" and the replacement is a
                        // PDF.
                        newVersionPath = document.CurrentVersionMajor.ChangeExtension(replaceFileExtension);
                    }

                    // The copy overwrites whatever is at the new version path.
                    File.Copy(fileToReplacePath, newVersionPath, true);

                    // Only the converter's output is deleted here; the renamed upload and
                    // outFilePdf are left to the finally block.
                    if (!uploadedFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) && fileToReplacePath != tempFilePath)
                    {
                        File.Delete(fileToReplacePath);
                    }

                    // The page count stays 1 when the stored file is not a PDF or cannot be
                    // opened.
                    var newPageCount = 1;
                    if (Path.GetExtension(newVersionPath).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            using (var newDoc = new O2S.Components.PDF4NET.PDFDocument(newVersionPath))
                            {
                                newPageCount = newDoc.Pages.Count;
                            }
                        }
                        catch
                        {
                            // Keep the default page count when the PDF cannot be read.
                        }
                    }

                    document.CurrentVersionMajor.PagesCaptured = newPageCount;
                    // The file size is read from the stored copy at the version path, not from the
                    // upload, so for a converted file it is the size of the PDF.
                    document.CurrentVersionMajor.DocumentVersionFile.FileSize = new FileInfo(newVersionPath).Length;

                    // The version is saved before the document, and the document's ModifiedUtc is
                    // set only after the version is persisted.
                    document.CurrentVersionMajor.Save();

                    document.ModifiedUtc = DateTime.UtcNow;
                    document.Save();

                    // The thumbnail is built from the stored file after both saves.
                    document.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(newVersionPath, false);

                    // Indexing is queued as a service command for the catalog of the document's
                    // doc type, listing only the new version's id; any failure while queuing is
                    // swallowed.
                    if (document.DocTypeId.HasValue)
                    {
                        try
                        {
                            var command = new ServiceCommand();
                            command.AddNew();

                            // Only process the NEW version (the one we just created)
                            var versionIdsToUpdateFullText = new List<Guid> { document.CurrentVersionMajor.Id.Value };
                            command.SetCatalogCommandAddAndUpdateListedAtomic(
                                document.UpToDocTypeByDocTypeId.CatalogId.Value,
                                versionIdsToUpdateFullText);
                            command.Save();
                        }
                        catch
                        {
                            // The document is already updated, so an indexing failure
                            // should not fail the replace.
                        }
                    }

                    var log = new LogEntry();
                    log.AddNew();
                    // When there is no HttpContext or request, the IP address is recorded as
                    // "Unknown".
                    log.IPAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress ?? "Unknown";
                    log.UserId = user.Id.Value;
                    log.DomainUserName = user.DomainUserName;
                    log.Action = LogEntry.ActionType.Replace.ToString();
                    log.DocumentPath = newVersionPath;

                    try
                    {
                        log.Save();
                    }
                    catch
                    {
                        // Log entry save failure is non-fatal — the replace succeeded.
                    }

                    // The secondary copy runs outside any inner try, so if it throws, the outer
                    // catch answers REPLACE_ERROR even though the new version and the document are
                    // already saved.
                    Document.CopyToDocumentSecondary(
                        newVersionPath,
                        document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                        document.CurrentVersionMajor.DocumentVersionFile.BaseName,
                        document.Id.Value);

                    // The document is loaded again so that the returned DTO reflects the saved
                    // state, including the new current version.
                    document = new Document();
                    document.LoadByPrimaryKey(documentId);

                    return Success(DocumentMapper.MapToDto(document, user.Id.Value));
                }
                finally
                {
                    // The Exists checks make the cleanup work whichever branch ran; the renamed
                    // upload and the temp PDF copy are both removed even when an earlier step
                    // threw.
                    if (File.Exists(tempFilePath))
                        File.Delete(tempFilePath);
                    if (File.Exists(outFilePdf))
                        File.Delete(outFilePdf);
                }
            }
            catch (Exception ex)
            {
                // The exception detail only goes to the log; the client receives the generic
                // REPLACE_ERROR message.
                LogException(ex);
                return Error("REPLACE_ERROR", ErrorCodes.GenericMessageFor("REPLACE_ERROR"));
            }
        }

        /// <summary>
        /// GET /api/react/documents/{documentId}/streaming-config
        /// Returns the PDF streaming configuration for the document.
        /// </summary>
        [HttpGet]
        [Route("{documentId}/streaming-config")]
        public IHttpActionResult GetStreamingConfig(string documentId)
        {
            // Each failure in the gates or loads is logged and answered with
            // STREAMING_CONFIG_ERROR.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                Guid docId;
                if (!Guid.TryParse(documentId, out docId))
                    return Error("INVALID_REQUEST", "Invalid document ID");

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                    return NotFoundError("Document not found");

                if (!PassesDocumentReadBoundary(user, document))
                    return ForbiddenError("You do not have permission to view this document");

                var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    user.Id.Value,
                    docId,
                    null,
                    null,
                    null);

                // This action needs view permission, not edit permission, again treating a null
                // flag as a denial.
                if (unifiedPermissions.AllowDocView != true)
                    return ForbiddenError("You do not have permission to view this document");

                var viewerSettings = new ViewerSettings();

                var userOptions = new UserOptions();
                // The result of LoadByPrimaryKey is not consulted; the check below with == true
                // means a null DisablePDFStreaming counts as streaming not disabled.
                userOptions.LoadByPrimaryKey(user.Id.Value);

                var userDisablesStreaming = userOptions.DisablePDFStreaming == true;
                // Streaming needs both the global viewer setting and the absence of a user
                // opt-out.
                bool streamingAvailable = viewerSettings.EnablePDFStreaming && !userDisablesStreaming;

                int totalPageCount = 0;
                // The page count is measured only when streaming is available; otherwise it stays
                // 0, and so streamDocument ends up false.
                if (streamingAvailable)
                {
                    var docVersion = new Dravobex.ContentCentral.BusinessObjects.DocumentVersion();
                    docVersion.LoadCurrentMajor(docId);

                    var docPath = docVersion.GetDocPath();
                    // Only a current version whose path ends in ".pdf" is opened; any other file
                    // keeps the count at 0.
                    if (!string.IsNullOrEmpty(docPath) && Path.GetExtension(docPath).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // OpenPdfFileWithRepair is used here rather than a plain open, and any
                            // failure is swallowed, leaving the count at 0.
                            using (var pdfDoc = FileConverter.OpenPdfFileWithRepair(docPath))
                            {
                                totalPageCount = pdfDoc.PagesCount;
                                pdfDoc.Close();
                            }
                        }
                        catch
                        {
                            // If we can't determine page count, let the viewer handle it
                        }
                    }
                }

                // Worked case: with EnablePDFStreamingByPageCount on and PDFStreamingPageCount 50,
                // a 120-page PDF streams and a 30-page PDF does not; with it off, any PDF with at
                // least one page streams.
                bool streamDocument = streamingAvailable && totalPageCount > 0;
                if (streamDocument && viewerSettings.EnablePDFStreamingByPageCount)
                {
                    streamDocument = totalPageCount > viewerSettings.PDFStreamingPageCount;
                }

                // The anonymous object's property names are returned exactly as written, including
                // the PDFStreamingPageCount capitalisation.
                var response = new
                {
                    streamingAvailable = streamingAvailable,
                    streamDocument = streamDocument,
                    totalPageCount = totalPageCount,
                    enablePDFStreamingByPageCount = viewerSettings.EnablePDFStreamingByPageCount,
                    PDFStreamingPageCount = viewerSettings.PDFStreamingPageCount,
                    addBookmarks = viewerSettings.AddBookmarks
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("STREAMING_CONFIG_ERROR", ErrorCodes.GenericMessageFor("STREAMING_CONFIG_ERROR"));
            }
        }

        /// <summary>
        /// POST /api/react/documents/{id}/download
        /// Prepares a download and returns the download URL.
        /// </summary>
        [HttpPost]
        [Route("{id}/download")]
        public IHttpActionResult PrepareDownload(string id)
        {
            // Each failure in the gates, the lookup or DownloadHelper is logged and answered with
            // DOWNLOAD_ERROR.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                Guid documentId;
                if (!Guid.TryParse(id, out documentId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID");

                var document = new Document();
                // When no document has this id, the same GUID is looked up as a post-scan
                // document; only when both lookups fail is the result not found.
                var docExists = document.LoadByPrimaryKey(documentId);

                PostScanDocument postScanDoc = null;
                bool isPostScanDocument = false;

                if (!docExists)
                {
                    postScanDoc = new PostScanDocument();
                    isPostScanDocument = postScanDoc.LoadByPrimaryKey(documentId);
                }

                if (!docExists && !isPostScanDocument)
                    return NotFoundError("Document not found");

                GridColumn.TypeOfGrid parentGridType;

                // A regular document needs the read boundary and AllowDocDownload, and it is
                // downloaded as if selected from the search grid.
                if (docExists)
                {
                    if (!PassesDocumentReadBoundary(user, document))
                        return ForbiddenError("You do not have permission to download this document");

                    var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
                        document.DocTypeId.Value,
                        user.Id.Value,
                        documentId,
                        null,
                        null,
                        null);

                    if (unifiedPermissions.AllowDocDownload != true)
                        return ForbiddenError("You do not have permission to download this document");

                    parentGridType = GridColumn.TypeOfGrid.Search;
                }
                else
                {
                    // A post-scan document with no UserId has no owner, so only an administrator
                    // may download it.
                    var isOwner = postScanDoc.UserId.HasValue && postScanDoc.UserId.Value == user.Id.Value;
                    var isAdmin = user.IsAdministrator();

                    if (!isOwner && !isAdmin)
                        return ForbiddenError("You do not have permission to download this document");

                    // An administrator who is not the owner downloads through the admin coding
                    // queue grid; an owner uses the coding queue grid, even when also an
                    // administrator.
                    parentGridType = (isAdmin && !isOwner)
                        ? GridColumn.TypeOfGrid.AdminCodingQueue
                        : GridColumn.TypeOfGrid.CodingQueue;
                }

                // HttpContext.Current.Session is read directly, so this action relies on a session
                // being attached to the request.
                var session = System.Web.HttpContext.Current.Session;
                var selectedValueList = new List<Guid> { documentId };
                var postbackData = new System.Collections.Specialized.NameValueCollection();
                // The postback data imitates a grid selection: the key is the object-key prefix
                // plus the id in "N" format, and the value is that id again.
                postbackData.Add(ContentItemHelper._objectKeyPrefix + documentId.ToString("N"), documentId.ToString("N"));

                string downloadId;
                string error;
                string[] downloadFolders;

                // PrepareDownload returns through its out parameters the id that the download
                // handler later uses, together with an error message.
                bool downloadinitialized = DownloadHelper.PrepareDownload(
                    parentGridType,
                    selectedValueList,
                    user,
                    session,
                    postbackData,
                    out downloadId,
                    out error,
                    out downloadFolders);

                if (!downloadinitialized)
                {
                    // When the helper gives no error text, a fixed message is used instead.
                    return Error("DOWNLOAD_PREPARE_ERROR", error ?? "Failed to prepare download");
                }

                // A relative URL is returned, and the client resolves the DownloadHandler path
                // against the application.
                var downloadUrl = "DownloadHandler?__downloadId=" + downloadId;

                return Success(new { downloadUrl });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DOWNLOAD_ERROR", ErrorCodes.GenericMessageFor("DOWNLOAD_ERROR"));
            }
        }
    }
}
