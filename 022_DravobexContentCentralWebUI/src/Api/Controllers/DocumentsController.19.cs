/*
 * Exposes the documents API endpoints for bulk and single-version download preparation, thumbnail
 * and rendered-page images, and per-document retention settings. Each public action runs the same
 * gate sequence before doing any work: resolve the current user, parse the GUIDs, load the record,
 * pass PassesDocumentReadBoundary, then check doc-type permissions from
 * DocTypePermission.GetUnifiedPermissions. The download actions send no file bytes; they hand the
 * IDs, the HTTP session and a NameValueCollection of selection keys to
 * DownloadHelper.PrepareDownload and return a DownloadHandler URL carrying the resulting download
 * id. The image actions return raw HttpResponseMessage bodies with private cache headers, while
 * the JSON actions wrap results in Success or Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects.Imaging;
using EntitySpaces.Interfaces;
using GridColumn = Dravobex.ContentCentral.BusinessObjects.GridColumn;
using System.IO;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Thumbnails;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        // ******************************************************
        // BULK DOWNLOAD
        // ******************************************************

        /// <summary>
        /// Prepares a ZIP download for one or more documents (current active versions).
        /// </summary>
        /// <param name="request">Request with document IDs</param>
        /// <returns>Download URL to redirect to</returns>
        [HttpPost]
        [Route("bulk/download")]
        public IHttpActionResult PrepareBulkDownload([FromBody] BulkDocumentRequest request)
        {
            try
            {
                // The user is resolved before the body is examined, so an anonymous call gets 401
                // even when its request is malformed.
                User user = this.GetCurrentUser();
                if (user == null)
                    return this.UnauthorizedError("Unauthorized");

                // The null-conditional covers both a missing body and a missing ID array, so
                // either case gets the same 400 as an empty array.
                if (request?.DocumentIds == null || request.DocumentIds.Length == 0)
                {
                    return Error(
                        "INVALID_REQUEST",
                        "At least one document ID is required",
                        HttpStatusCode.BadRequest
                    );
                }

                // IDs keep request order and duplicates are not removed; the capacity only
                // presizes the list.
                var docIds = new List<Guid>(request.DocumentIds.Length);
                var selectedObjectParams = new NameValueCollection();
                // allDocsInTrash flips to false as soon as any ID resolves to an active Document.
                // touchesTrashedRow becomes true only for a trashed row that the caller does not
                // own.
                var allDocsInTrash = true;
                var touchesTrashedRow = false;

                foreach (var idStr in request.DocumentIds)
                {
                    Guid docId;
                    // One unparseable ID rejects the whole batch before anything is prepared, and
                    // the error echoes the raw input.
                    if (!Guid.TryParse(idStr, out docId))
                    {
                        return Error(
                            "INVALID_DOCUMENT_ID",
                            "Invalid document ID: " + idStr,
                            HttpStatusCode.BadRequest
                        );
                    }

                    docIds.Add(docId);
                    // Each selection key is the shared prefix plus the 32-hex-digit "N" form of
                    // the GUID, and the value is that same string.
                    selectedObjectParams.Add(
                        ContentItemHelper._objectKeyPrefix + docId.ToString("N"),
                        docId.ToString("N")
                    );

                    // Active documents are looked up first; the PostScanDocument table is
                    // consulted only when no Document row has this ID.
                    var activeDoc = new Document();
                    if (activeDoc.LoadByPrimaryKey(docId))
                    {
                        // Both the read boundary and the download permission must pass for every
                        // active document. Any single failure rejects the entire batch with one
                        // message that does not name the offending ID.
                        if (!PassesDocumentReadBoundary(user, activeDoc))
                            return this.ForbiddenError("You do not have permission to download one or more of these documents");

                        // DocTypeId.Value and user.Id.Value assume non-null values; if either is
                        // null, .Value throws and the outer catch turns the failure into
                        // DOWNLOAD_ERROR.
                        var activePerms = DocTypePermission.GetUnifiedPermissions(activeDoc.DocTypeId.Value, user.Id.Value, docId, null);
                        if (!activePerms.AllowDocDownload.GetValueOrDefault())
                            return this.ForbiddenError("You do not have permission to download one or more of these documents");

                        // The continue skips the trash lookup, so a document found as active is
                        // never also treated as trashed.
                        allDocsInTrash = false;
                        continue;
                    }

                    var trashedDoc = new PostScanDocument();
                    // An ID found in neither table returns 404 and names the ID.
                    if (!trashedDoc.LoadByPrimaryKey(docId))
                        return this.NotFoundError("Document not found: " + idStr);
                    // A trashed row owned by the caller is accepted without any further permission
                    // check and does not set touchesTrashedRow.
                    if (trashedDoc.UserId.HasValue && trashedDoc.UserId.Value == user.Id.Value)
                        continue;
                    touchesTrashedRow = true;
                }

                // Administrator status is read once, after the loop, because trashed rows owned by
                // other users are only judged in aggregate.
                bool isAdmin = user.IsAdministrator();
                // Any trashed row belonging to another user makes the request admin-only.
                if (touchesTrashedRow && !isAdmin)
                    return this.ForbiddenError("You do not have permission to download one or more of these documents");

                // Any active document keeps the Search grid, even in a mix: one active ID plus one
                // trashed ID gives Search. When every ID is trashed and all are the caller's own,
                // CodingQueue is used. When any is foreign, only an admin reaches this point, so
                // AdminCodingQueue is chosen.
                var selectionKind = GridColumn.TypeOfGrid.Search;
                if (allDocsInTrash)
                {
                    selectionKind = isAdmin && touchesTrashedRow
                        ? GridColumn.TypeOfGrid.AdminCodingQueue
                        : GridColumn.TypeOfGrid.CodingQueue;
                }

                // This requires HttpContext.Current with session state available; the session is
                // passed to the helper, which uses it together with the returned download id.
                HttpSessionState session = HttpContext.Current.Session;

                string downloadId;
                string fileName;
                string[] prettyDocExtensions;
                // prettyDocExtensions is received but not used by this action.
                var success = DownloadHelper.PrepareDownload(
                    selectionKind,
                    docIds,
                    user,
                    session,
                    selectedObjectParams,
                    out downloadId,
                    out fileName,
                    out prettyDocExtensions
                );

                if (!success)
                {
                    // On failure, fileName is reused as the error text, with a fixed fallback when
                    // the helper leaves it null.
                    return Error(
                        "DOWNLOAD_PREPARE_ERROR",
                        fileName ?? "Failed to prepare download",
                        HttpStatusCode.BadRequest
                    );
                }

                // The URL is relative and the download id is appended without encoding.
                var downloadUrl = "DownloadHandler?__downloadId=" + downloadId;

                return Success(new { downloadUrl = downloadUrl });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Unexpected failures are logged in full, but the client gets only a generic
                // message and a 400 status rather than 500.
                return Error(
                    "DOWNLOAD_ERROR",
                    ErrorCodes.GenericMessageFor("DOWNLOAD_ERROR"),
                    HttpStatusCode.BadRequest
                );
            }
        }

        /// <summary>
        /// Prepares a download for a specific major version of a document.
        /// </summary>
        [HttpPost]
        [Route("{id}/versions/{versionId}/download")]
        public IHttpActionResult PrepareVersionDownload(string id, string versionId)
        {
            try
            {
                User user = this.GetCurrentUser();
                if (user == null)
                    return this.UnauthorizedError("Unauthorized");

                Guid docId;
                // Both GUIDs are parsed before any database access, so malformed input never
                // reaches a load.
                if (!Guid.TryParse(id, out docId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", HttpStatusCode.BadRequest);

                Guid verId;
                if (!Guid.TryParse(versionId, out verId))
                    return Error("INVALID_VERSION_ID", "Invalid version ID", HttpStatusCode.BadRequest);

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(docId))
                    return this.NotFoundError("Document not found");

                // Access is checked against the parent document before the version is loaded, so a
                // caller without permission cannot learn whether a version ID exists.
                if (!PassesDocumentReadBoundary(user, doc))
                    return this.ForbiddenError("You do not have permission to download this document");

                var docPerms = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, user.Id.Value, docId, null);
                if (!docPerms.AllowDocDownload.GetValueOrDefault())
                    return this.ForbiddenError("You do not have permission to download this document");

                var ver = new DocumentVersion();
                if (!ver.LoadByPrimaryKey(verId))
                    return this.NotFoundError("Document version not found");

                // A version with no DocumentId is treated the same as one belonging to a different
                // document.
                if (!ver.DocumentId.HasValue || ver.DocumentId.Value != docId)
                    return Error("VERSION_MISMATCH", "Version does not belong to this document", HttpStatusCode.BadRequest);

                // Only an explicit non-zero minor number is rejected; for example 2.0 passes, 2.1
                // fails, and a null minor passes.
                if (ver.VersionMinor.HasValue && ver.VersionMinor.Value != 0)
                    return Error("MINOR_VERSION", "Only major versions can be downloaded", HttpStatusCode.BadRequest);

                HttpSessionState session = HttpContext.Current.Session;
                // Unlike the bulk path, the list holds the version ID and the AllVersions grid is
                // used. The selection key is built from the version ID while its value is the
                // parent document ID.
                var docIds = new List<Guid> { verId };
                var selectedObjectParams = new NameValueCollection();
                selectedObjectParams.Add(
                    ContentItemHelper._objectKeyPrefix + verId.ToString("N"),
                    docId.ToString("N")
                );

                string downloadId;
                string fileName;
                string[] prettyDocExtensions;
                var success = DownloadHelper.PrepareDownload(
                    GridColumn.TypeOfGrid.AllVersions,
                    docIds,
                    user,
                    session,
                    selectedObjectParams,
                    out downloadId,
                    out fileName,
                    out prettyDocExtensions
                );

                if (!success)
                {
                    return Error(
                        "DOWNLOAD_PREPARE_ERROR",
                        fileName ?? "Failed to prepare download",
                        HttpStatusCode.BadRequest
                    );
                }

                var downloadUrl = "DownloadHandler?__downloadId=" + downloadId;
                return Success(new { downloadUrl = downloadUrl });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error(
                    "DOWNLOAD_ERROR",
                    ErrorCodes.GenericMessageFor("DOWNLOAD_ERROR"),
                    HttpStatusCode.BadRequest
                );
            }
        }

        /// <summary>
        /// Serves a thumbnail image for a document (current active version).
        /// </summary>
        /// <param name="docId">Document ID</param>
        /// <returns>Image response</returns>
        [HttpGet]
        [Route("{docId}/thumbnail")]
        public HttpResponseMessage GetThumbnail(string docId, string size = "small")
        {
            try
            {
                // This endpoint returns bare status codes with no JSON error body, unlike the
                // IHttpActionResult actions.
                User user = this.GetCurrentUser();
                if (user == null)
                    return new HttpResponseMessage(HttpStatusCode.Unauthorized);

                Guid docIdGuid;
                if (!Guid.TryParse(docId, out docIdGuid))
                    return new HttpResponseMessage(HttpStatusCode.BadRequest);

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(docIdGuid))
                    return new HttpResponseMessage(HttpStatusCode.NotFound);

                // Check read permission
                if (!PassesDocumentReadBoundary(user, doc))
                    return new HttpResponseMessage(HttpStatusCode.Forbidden);
                
                // Thumbnails require view permission, not download permission.
                var docPerms = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, user.Id.Value, docIdGuid, null);
                if (!docPerms.AllowDocView.GetValueOrDefault())
                    return new HttpResponseMessage(HttpStatusCode.Forbidden);

                // Load the current major version to get the thumbnail path
                var version = new DocumentVersion();
                // A document with no current major version gets 404 even though the document row
                // exists.
                if (!version.LoadCurrentMajor(docIdGuid))
                    return new HttpResponseMessage(HttpStatusCode.NotFound);

                // Try to load the thumbnail
                string thumbnailPath = null;
                var thumbnail = new DocumentVersionThumbnail();
                // Thumbnail rows are keyed by version ID; a missing row leaves thumbnailPath null,
                // which selects the generic image below.
                if (thumbnail.LoadByPrimaryKey(version.Id.Value))
                {
                    thumbnailPath = thumbnail.ThumbnailPath;
                }

                // Check if thumbnail file exists on disk
                var response = new HttpResponseMessage(HttpStatusCode.OK);
                
                // Stored thumbnails are always labelled image/jpeg, whatever format the file on
                // disk actually holds.
                if (!string.IsNullOrEmpty(thumbnailPath) && File.Exists(thumbnailPath))
                {
                    // Serve the actual thumbnail image
                    var imageBytes = File.ReadAllBytes(thumbnailPath);
                    response.Content = new ByteArrayContent(imageBytes);
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                }
                else
                {
                    // Fall back to generic thumbnail image
                    var genericPath = HttpContext.Current.Server.MapPath("~/images/genericThumbnail.png");
                    // If the generic image is also missing, the prepared OK response is discarded
                    // and 404 is returned.
                    if (File.Exists(genericPath))
                    {
                        var imageBytes = File.ReadAllBytes(genericPath);
                        response.Content = new ByteArrayContent(imageBytes);
                        response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/png");
                    }
                    else
                    {
                        return new HttpResponseMessage(HttpStatusCode.NotFound);
                    }
                }

                // Set cache headers so the browser caches thumbnails
                response.Headers.CacheControl = new CacheControlHeaderValue
                {
                    Private = true,
                    MaxAge = TimeSpan.FromHours(1)
                };

                return response;
            }
            catch (Exception ex)
            {
                // Failures here become a bodiless 500, whereas the JSON endpoints report 400.
                LogException(ex);
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Resolves a dependent field in the document's DocType scope given the admin-level field.
        /// </summary>
        private static bool TryResolveDependentFieldForScope(DocTypeField candidate, Guid scopeDocTypeId, out DocTypeField scopedField)
        {
            // The out value is cleared first, so every false return leaves scopedField null.
            scopedField = null;

            // A candidate without an Id cannot be matched in any doc type.
            if (candidate == null || !candidate.Id.HasValue)
                return false;

            // A field that already carries a DocTypeId is treated as scoped, and it is accepted
            // only if that doc type matches scopeDocTypeId exactly.
            if (candidate.DocTypeId.HasValue)
            {
                if (candidate.DocTypeId.Value != scopeDocTypeId)
                    return false;

                scopedField = candidate;
                return true;
            }

            // A field without a DocTypeId is treated as global, and its counterpart is looked up
            // by scope doc type and global field ID.
            var resolved = new DocTypeField();
            if (!resolved.LoadByGlobalField(scopeDocTypeId, candidate.Id.Value))
                return false;

            // A load that reports success but yields no Id still counts as unresolved.
            if (!resolved.Id.HasValue)
                return false;

            scopedField = resolved;
            return true;
        }

        /// <summary>
        /// Serves a rendered raster preview of an indexed document (current major version bytes) as JPEG.
        /// </summary>
        [HttpGet]
        [Route("{docId}/preview")]
        public HttpResponseMessage GetDocumentPreview(string docId, int page = 1, int width = 720)
        {
            try
            {
                User user = this.GetCurrentUser();
                if (user == null)
                    return new HttpResponseMessage(HttpStatusCode.Unauthorized);

                Guid docIdGuid;
                if (!Guid.TryParse(docId, out docIdGuid))
                    return new HttpResponseMessage(HttpStatusCode.BadRequest);

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(docIdGuid))
                    return new HttpResponseMessage(HttpStatusCode.NotFound);

                if (!PassesDocumentReadBoundary(user, doc))
                    return new HttpResponseMessage(HttpStatusCode.Forbidden);

                var docPerms = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, user.Id.Value, docIdGuid, null);
                if (!docPerms.AllowDocView.GetValueOrDefault())
                    return new HttpResponseMessage(HttpStatusCode.Forbidden);

                var version = new DocumentVersion();
                if (!version.LoadCurrentMajor(docIdGuid))
                    return new HttpResponseMessage(HttpStatusCode.NotFound);

                // The file path comes from the current major version; a missing path or a missing
                // file on disk yields 404.
                var docPath = version.GetDocPath();
                
                if (string.IsNullOrEmpty(docPath) || !File.Exists(docPath))
                {
                    return new HttpResponseMessage(HttpStatusCode.NotFound);
                }

                // The page number is clamped only from below. Width is clamped to 360–1200: for
                // example, 2000 becomes 1200, 100 becomes 360, and the default 720 is unchanged.
                int pageNo = Math.Max(1, page);
                int w = Math.Max(360, Math.Min(width, 1200));

                byte[] imageBytes;
                // The using block disposes the creator even if CreateJpeg throws, before the outer
                // catch logs the error.
                using (var creator = new ThumbnailCreator())
                {
                    imageBytes = creator.CreateJpeg(docPath, w, pageNo);
                }

                // A null or empty render is reported as 415, meaning the file could not be turned
                // into an image.
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    return new HttpResponseMessage(HttpStatusCode.UnsupportedMediaType);
                }

                var response = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new ByteArrayContent(imageBytes)
                };
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");

                // Previews are cached privately for four hours, longer than the one hour used for
                // thumbnails.
                response.Headers.CacheControl = new CacheControlHeaderValue
                {
                    Private = true,
                    MaxAge = TimeSpan.FromHours(4)
                };

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Gets retention policy information for a specific document.
        /// </summary>
        /// <param name="id">Document ID (Guid)</param>
        /// <returns>Document retention policy information</returns>
        [HttpGet]
        [Route("{id}/retention")]
        public IHttpActionResult GetDocumentRetentionPolicy(string id)
        {
            try
            {
                User user = this.GetCurrentUser();
                if (user == null)
                    return this.UnauthorizedError("Unauthorized");

                Guid docId;
                if (!Guid.TryParse(id, out docId))
                    return Error("INVALID_ID", "Invalid document ID", HttpStatusCode.BadRequest);

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(docId))
                    return this.NotFoundError("Resource not found");

                if (!PassesDocumentReadBoundary(user, doc))
                    return this.ForbiddenError("Access denied");

                DocTypePermission docPerms = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, user.Id.Value, docId, null);
                if (!docPerms.AllowDocView.GetValueOrDefault())
                    return this.ForbiddenError("Access denied");

                // This walks from the document to its doc type and then to its retention policy; a
                // null link throws into the catch. A null Enabled flag counts as disabled.
                bool retentionEnabled = doc.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled ?? false;
                bool allowOverride = docPerms.AllowRetentionOverride ?? false;
                // Only the first checkout record is examined. A checkout held by the caller does
                // not count, so the caller is not blocked by their own checkout.
                bool isCheckedOut = doc.DocumentCheckedOutCollectionByDocumentId.Count > 0
                    && doc.DocumentCheckedOutCollectionByDocumentId[0].UserId.Value != user.Id.Value;

                // The reasons are checked in priority order. For example, retention enabled,
                // checked out by another user and no override permission gives "checkedOut", not
                // "noPermission".
                string skipReason;
                if (!retentionEnabled)
                    skipReason = "retentionDisabled";
                else if (isCheckedOut)
                    skipReason = "checkedOut";
                else if (!allowOverride)
                    skipReason = "noPermission";
                else
                    skipReason = "none";

                var drp = new DocumentRetentionPolicy();
                // The per-document policy row is keyed by the document ID; no row means no
                // document-level override exists.
                bool hasPolicy = drp.LoadByPrimaryKey(docId);

                // Each period-type entry pairs a key with a base value, and every entry is offered
                // to the client with its plural label.
                var periodTypes = DocTypeRetentionPolicy.PeriodTypes;
                var periodTypeList = new List<RetentionPeriodTypeOption>();
                foreach (var kvp in periodTypes)
                {
                    periodTypeList.Add(new RetentionPeriodTypeOption
                    {
                        Value = kvp.Key,
                        Label = DocTypeRetentionPolicy.PeriodTypePlural(kvp.Key),
                        Base = kvp.Value
                    });
                }

                string periodType = null;
                // The period type is recovered by reverse lookup on PeriodBase, and only for an
                // existing, non-disabled policy. When nothing matches, the default pair's null Key
                // falls back to "Year" below.
                if (hasPolicy && (drp.Disabled ?? false) == false)
                {
                    var matchingType = periodTypes.FirstOrDefault(x => x.Value == drp.PeriodBase);
                    periodType = matchingType.Key;
                }

                // Without a policy row, the response reports a period type of "Year", a multiplier
                // of 1 and no description. IsDisabled is true only when a row exists and its
                // Disabled flag is set.
                var result = new DocumentRetentionPolicyResponse
                {
                    DocumentId = docId.ToString(),
                    RetentionEnabled = retentionEnabled,
                    AllowOverride = allowOverride,
                    HasPolicy = hasPolicy,
                    IsDisabled = hasPolicy && (drp.Disabled ?? false),
                    PeriodType = periodType ?? "Year",
                    PeriodMultiplier = hasPolicy ? (drp.PeriodMultiplier ?? 1) : 1,
                    PeriodDescription = hasPolicy ? drp.PeriodDescription : null,
                    PeriodTypes = periodTypeList,
                    SkipReason = skipReason
                };

                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Unlike the download actions, this catch returns a fixed retention-specific
                // message rather than a looked-up generic one.
                return Error("RETENTION_LOAD_ERROR", "Failed to load retention policy", HttpStatusCode.BadRequest);
            }
        }
    }
}
