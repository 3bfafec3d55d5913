/*
 * Serves the signature layout editor: loads a layout for a document type, saves it, and renders
 * page previews. Each edit is made against a sample document's current major version. Every action
 * resolves the current user and runs Authorize first. CurrentVersion then loads the sample
 * version, and its PDF is opened only long enough to read page sizes or render a page. Save and
 * Preview compare the client's DocumentVersionId with the current version and answer 409 when the
 * sample has changed. LayoutException codes map to HTTP statuses through Status, while unexpected
 * errors are logged and given a generic response.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Thumbnails;
using static Dravobex.ContentCentral.BusinessObjects.SignatureDefinitionLayout;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Signatures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/signature-definitions")]
    public sealed class SignatureDefinitionsController : ReactApiController
    {
        [HttpGet, Route("")]
        public IHttpActionResult Read(Guid docTypeId, Guid documentId, Guid? definitionId = null)
        {
            try
            {
                var actor = GetCurrentUser(); if (actor == null) return UnauthorizedError();
                var document = Authorize(actor, docTypeId, documentId);
                // Runs after Authorize, so the catalog and sample document checks come before any
                // layout is loaded.
                var layout = SignatureDefinitionLayout.Read(actor, docTypeId, definitionId);
                var version = CurrentVersion(document);
                IList<PageSize> sizes;
                // The using block closes the PDF as soon as page sizes are read; the sizes list
                // stays available for the response.
                using (var pdf = SignatureLayoutPdf.Open(version)) sizes = pdf.ReadPageSizes();
                var now = DateTime.Now;
                // DocumentName falls back to "Layout sample" when the version file has no
                // BaseName.
                return Success(new
                {
                    Layout = layout,
                    DocumentId = documentId,
                    DocumentVersionId = version.Id.Value,
                    DocumentName = version.DocumentVersionFile.BaseName ?? "Layout sample",
                    DocTypeName = document.UpToDocTypeByDocTypeId.Name,
                    FontNames = PdfGeneration.CustomScriptFontNames,
                    PageSizes = sizes,
                    DatePreviews = SignatureSubmissionPolicy.GetDatePreviews(now)
                });
            }
            catch (LayoutException layoutException) { return LayoutError(layoutException); }
            catch (ApprovalSignatureConfigurationException configurationException) { return Error(configurationException.Code, configurationException.Message, (HttpStatusCode)(configurationException.Code == "FORBIDDEN" ? 403 : 400)); }
            catch (Exception exception) { LogException(exception); return Error("SIGNATURE_LAYOUT_LOAD_FAILED", "The signature layout could not be loaded. Try again.", HttpStatusCode.BadRequest); }
        }

        [HttpPut, Route("{definitionId:guid}")]
        public IHttpActionResult Save(Guid definitionId, [FromBody] SaveLayoutRequest request)
        {
            try
            {
                var actor = GetCurrentUser(); if (actor == null) return UnauthorizedError();
                // Rejects a missing body, a missing layout, or a layout whose Id differs from the
                // route id, so one definition cannot be saved under another's URL.
                if (!ModelState.IsValid || request?.Layout == null || request.Layout.Id != definitionId) return Error("VALIDATION_ERROR", "The signature layout identity is invalid.");
                // Authorizes against the document type named in the layout body, not a query
                // value.
                var document = Authorize(actor, request.Layout.DocTypeId, request.DocumentId);
                var version = CurrentVersion(document);
                // Locations were placed over the pages of the version the client loaded. If the
                // current major version is now a different one, for example after a new upload,
                // the save is refused with 409 so stale coordinates are not stored.
                if (version.Id != request.DocumentVersionId) return Error("SAMPLE_DOCUMENT_CHANGED", "The sample document changed. Reload it before saving locations.", HttpStatusCode.Conflict);
                // The PDF stays open across Save so the layout is checked against page sizes read
                // freshly from the current version.
                using (var pdf = SignatureLayoutPdf.Open(version)) return Success(SignatureDefinitionLayout.Save(actor, request.Layout, pdf.ReadPageSizes(), request.DocumentId, request.DocumentVersionId));
            }
            catch (LayoutException layoutException) { return LayoutError(layoutException); }
            catch (ApprovalSignatureConfigurationException configurationException) { return Error(configurationException.Code, configurationException.Message, (HttpStatusCode)(configurationException.Code == "FORBIDDEN" ? 403 : 409)); }
            catch (Exception exception) { LogException(exception); return Error("SIGNATURE_LAYOUT_SAVE_FAILED", "The save could not be confirmed. Your edits remain here. Reload the layout to check its saved state before trying again.", HttpStatusCode.BadRequest); }
        }

        [HttpGet, Route("preview")]
        public HttpResponseMessage Preview(Guid docTypeId, Guid documentId, Guid documentVersionId, int pageIndex = 0, Guid? definitionId = null)
        {
            // Declared outside the try block so the finally block can dispose it on every path,
            // including early returns.
            SignatureLayoutPdf pdf = null;
            try
            {
                var actor = GetCurrentUser(); if (actor == null) return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                var document = Authorize(actor, docTypeId, documentId);
                // The return value is discarded; the call is made so its exceptions apply before a
                // page is rendered.
                SignatureDefinitionLayout.Read(actor, docTypeId, definitionId);
                var version = CurrentVersion(document);
                if (version.Id != documentVersionId) return new HttpResponseMessage(HttpStatusCode.Conflict);
                pdf = SignatureLayoutPdf.Open(version);
                var sizes = pdf.ReadPageSizes();
                // pageIndex is zero-based: with 3 pages, indexes 0 to 2 render and 3 or -1 returns
                // 404.
                if (pageIndex < 0 || pageIndex >= sizes.Count) return new HttpResponseMessage(HttpStatusCode.NotFound);
                byte[] image;
                // Width is capped at 2000, so a page width of 612 stays 612 and 2480 becomes 2000.
                // CreateJpeg takes a one-based page number, hence pageIndex + 1.
                using (var thumbnailCreator = new ThumbnailCreator()) image = thumbnailCreator.CreateJpeg(pdf.Path, Math.Min(2000, sizes[pageIndex].Width), pageIndex + 1);
                // A null or empty image is answered with 415.
                if (image == null || image.Length == 0) return new HttpResponseMessage(HttpStatusCode.UnsupportedMediaType);
                var result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(image) };
                result.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/jpeg");
                // no-store and private keep the rendered page out of shared and browser caches.
                result.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoStore = true, Private = true };
                result.Headers.TryAddWithoutValidation("X-Content-Type-Options", "nosniff");
                return result;
            }
            catch (LayoutException layoutException) { return new HttpResponseMessage(Status(layoutException.Code)); }
            catch (ApprovalSignatureConfigurationException configurationException) { return new HttpResponseMessage((HttpStatusCode)(configurationException.Code == "FORBIDDEN" ? 403 : 400)); }
            catch (Exception exception) { LogException(exception); return new HttpResponseMessage(HttpStatusCode.InternalServerError); }
            finally { pdf?.Dispose(); }
        }

        /// <summary>
        /// Checks run in order: the doc type exists, the actor is an administrator or a catalog
        /// admin, layout permission passes, and the document can serve as a backdrop. Any failure
        /// throws a LayoutException.
        /// </summary>
        private static Document Authorize(User actor, Guid docTypeId, Guid documentId)
        {
            var docType = new DocType();
            if (!docType.LoadByPrimaryKey(docTypeId)) throw new LayoutException("NOT_FOUND", "The document type no longer exists.");
            // A doc type with no CatalogId can be managed only by administrators.
            if (!actor.IsAdministrator() && (!docType.CatalogId.HasValue || !actor.IsAdminOrCatalogAdminForCatalog(docType.CatalogId.Value))) throw new LayoutException("FORBIDDEN", "You do not have permission to manage this catalog's signature layouts.");
            SignatureDefinitionLayout.EnsurePermission(actor, docTypeId);
            var document = new Document();
            // A missing document and one that cannot be used as a backdrop both give the same
            // FORBIDDEN error.
            if (!document.LoadByPrimaryKey(documentId) || !SignaturesPresenter.CanUseSignatureBackdrop(actor, document, docTypeId)) throw new LayoutException("FORBIDDEN", "You cannot use this document as a signature layout sample.");
            return document;
        }

        private static DocumentVersion CurrentVersion(Document document)
        {
            var version = new DocumentVersion();
            // Uses the current major version; if none loads, NOT_FOUND is thrown.
            if (!version.LoadCurrentMajor(document.Id.Value)) throw new LayoutException("NOT_FOUND", "The sample document version is unavailable.");
            return version;
        }

        private IHttpActionResult LayoutError(LayoutException ex) => Error(ex.Code, ex.Message, Status(ex.Code));
        /// <summary>
        /// Maps FORBIDDEN to 403, NOT_FOUND to 404, CONFIGURATION_CONFLICT and
        /// SIGNATURE_LOCATION_IN_USE to 409, and any other code, such as VALIDATION_ERROR, to 400.
        /// </summary>
        private static HttpStatusCode Status(string code) => code == "FORBIDDEN" ? HttpStatusCode.Forbidden : code == "NOT_FOUND" ? HttpStatusCode.NotFound : code == "CONFIGURATION_CONFLICT" || code == "SIGNATURE_LOCATION_IN_USE" ? HttpStatusCode.Conflict : HttpStatusCode.BadRequest;

        /// <summary>
        /// Ties a saved layout to the sample document and to the exact version its locations were
        /// placed on.
        /// </summary>
        public sealed class SaveLayoutRequest
        {
            public Layout Layout { get; set; }
            public Guid DocumentId { get; set; }
            public Guid DocumentVersionId { get; set; }
        }
    }
}
