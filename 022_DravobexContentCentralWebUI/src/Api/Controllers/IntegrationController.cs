/*
 * Exposes a versioned HTTP API for an external integration connection. It reports what the
 * connection may do, pages the catalogs it can read, and returns catalog definitions. It also
 * drives catalog provisioning plans, runs the reserve, upload and commit steps that file one PDF
 * as a document, and streams stored document content back. Every action reads the
 * IntegrationPrincipal that the authentication filter is expected to have placed in the request
 * properties, and checks scopes or per-catalog grants on it. Exceptions from the provisioning,
 * export and download services are mapped by type to HTTP status codes and to the JSON error body
 * built by IntegrationError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Newtonsoft.Json;
using EntitySpaces.Core;
using System.Data;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// All routes sit under api/integrations/v1, and both filters apply to every action in the
    /// class. GetPrincipal depends on the authentication filter having stored a principal before
    /// any action runs.
    /// </summary>
    [RoutePrefix("api/integrations/v1")]
    [IntegrationAuthFilter]
    [IntegrationExceptionFilter]
    public sealed class IntegrationController : ApiController
    {
        // Returns the contract, connection, grants, server limits and static
        // capabilities. Deliberately returns no SQL Server instance or database
        // name; this is enough to bootstrap filing without peeking at the
        // Content Central schema.
        [HttpGet]
        [Route("capabilities")]
        [IntegrationScope("connection.read")]
        public IHttpActionResult GetCapabilities()
        {
            // The principal carries the scopes, catalog grants, client id and service user id that
            // every later decision in this action reads.
            var principal = GetPrincipal();
            // Captured once so that ServerTimeUtc in the response is a single instant taken at the
            // start of the request.
            var snapshotUtc = DateTime.UtcNow;
            // Provisioning needs a whole bundle of scopes, not any single one. The same flag also
            // decides the reported CatalogGrantMode.
            bool canProvision = IntegrationScopes.HasCompleteProvisioningBundle(principal.Scopes);
            // These two capability names are reported to every connection, whatever its scopes. A
            // connection with no optional scopes sees only these.
            var capabilities = new List<string> { "connectionRead", "serverAuthoritativeFiling" };
            // Each optional scope adds a fixed group of capability names. For example,
            // documents.create alone yields the two base names plus the five filing names, seven
            // entries in all.
            if (principal.HasScope("documents.create"))
            {
                capabilities.Add("reserveDocument");
                capabilities.Add("uploadDocument");
                capabilities.Add("commitDocument");
                capabilities.Add("reconcileDocument");
                capabilities.Add("returnRealizedFilingReceipt");
            }
            if (principal.HasScope("documents.search"))
            {
                capabilities.Add("searchDocumentsByExactFieldValue");
            }
            if (principal.HasScope("documents.update"))
            {
                capabilities.Add("readDocumentMetadata");
                capabilities.Add("updateDocumentMetadata");
                capabilities.Add("reconcileDocumentMetadataUpdate");
            }
            if (principal.HasScope("documents.download"))
            {
                capabilities.Add("downloadDocumentContent");
            }
            if (principal.HasScope("catalogs.read"))
            {
                capabilities.Add("readCatalogs");
                capabilities.Add("readSchema");
                capabilities.Add("readFilingRules");
            }
            // provisionCatalog is gated on the complete bundle from above, not on
            // documents.create, so holding only documents.create does not advertise it.
            if (canProvision)
            {
                capabilities.Add("provisionCatalog");
            }

            // ReadServerInstanceId queries the database on every call and throws
            // InvalidOperationException when the identity row is missing or null. That exception
            // leaves this action to the exception filter.
            return Ok(new IntegrationCapabilitiesResponse
            {
                ContractId = principal.ContractId,
                ServerInstanceId = ReadServerInstanceId(),
                ProtocolVersion = "1.0",
                ServerVersion = TheSystem.GetVersion(4),
                Connection = new IntegrationConnectionSummary
                {
                    Id = principal.ClientId,
                    Name = principal.Name,
                    Scopes = principal.Scopes.OrderBy(value => value, StringComparer.Ordinal).ToList(),
                    CatalogGrantMode = canProvision ? "provisioned" : "explicit"
                },
                Capabilities = capabilities,
                Limits = new IntegrationLimits
                {
                    MaximumUploadBytes = 1073741824L,
                    MaximumDocumentMetadataFields = principal.HasScope("documents.update") ? 200 : (int?)null,
                    MaximumDocumentMetadataRequestBytes = principal.HasScope("documents.update") ? 1048576L : (long?)null,
                    DocumentMetadataReplayWindowDays = principal.HasScope("documents.update") ? 30 : (int?)null,
                    MaximumActiveDocumentMetadataOperations = principal.HasScope("documents.update") ? 100000 : (int?)null,
                    MaximumPendingDocumentExports = 10000,
                    MaximumPendingDocumentExportBytes = 21474836480L,
                    MaximumRetainedDocumentExports = 100000,
                    MaximumRetainedDocumentExportRequestBytes = 536870912L,
                    MaximumPageSize = 200,
                    MaximumDocumentSearchPageSize = principal.HasScope("documents.search") ? 100 : (int?)null,
                    MaximumDocumentSearchCriteria = principal.HasScope("documents.search") ? 10 : (int?)null,
                    MaximumDocumentSearchTextCharacters = principal.HasScope("documents.search") ? 100000 : (int?)null,
                    MaximumDocumentSearchRequestBytes = principal.HasScope("documents.search") ? 1048576L : (long?)null,
                    MaximumCatalogDocumentTypes = 500,
                    MaximumCatalogFields = 5000,
                    MaximumCatalogChoices = 20000,
                    MaximumCatalogChoiceCharacters = 10000000L,
                    MaximumProvisioningPlanRequestBytes = 16777216L,
                    MaximumProvisioningProposalTextCharacters = 12000000L,
                    MaximumOutstandingProvisioningPlans = 20,
                    MaximumRetainedProvisioningPlans = 5000,
                    MaximumRetainedProvisioningPlanBytes = 268435456L,
                    ProvisioningPlanRetentionDays = 7,
                    DigestAlgorithms = new List<string> { "sha-256" },
                    PdfProfiles = new List<string> { "searchable-pdf", "pdfa-2u" }
                },
                ServerTimeUtc = snapshotUtc
            });
        }

        /// <summary>
        /// Returns one page of the catalogs this connection holds a read grant for, optionally
        /// filtered by text. Paging is keyed on catalog id, and the cursor is bound to the
        /// normalized query and client id. A state hash computed over the whole matching set
        /// detects changes between pages.
        /// </summary>
        [HttpGet]
        [Route("catalogs")]
        [IntegrationScope("catalogs.read")]
        public IHttpActionResult GetCatalogs([FromUri] string cursor = null, [FromUri] int pageSize = 50, [FromUri] string query = null)
        {
            // Same ceiling as MaximumPageSize in capabilities. Zero, negative or larger values are
            // rejected before any database work.
            if (pageSize < 1 || pageSize > 200)
            {
                return IntegrationError(HttpStatusCode.BadRequest, "invalid_page_size", "Page size must be between 1 and 200.", false);
            }
            // The length check runs on the raw query, before normalization, so a 201-character
            // query is refused even if normalizing would shorten it.
            if (query != null && query.Length > 200)
            {
                return IntegrationError(HttpStatusCode.BadRequest, "invalid_query", "Catalog search text cannot exceed 200 characters.", false);
            }
            // The normalized query is used both to validate the cursor and to filter in SQL, so
            // both steps see the same text.
            string normalizedQuery = IntegrationCatalogCursor.NormalizeQuery(query);

            var principal = GetPrincipal();
            DateTime? snapshotUtc = null;
            Guid afterCatalogId = Guid.Empty;
            byte[] expectedStateHash = null;
            // The decoded cursor supplies the snapshot time, the last catalog id already returned
            // and the expected state hash. A cursor that does not decode for this normalized query
            // and client id is rejected as 400.
            if (!IntegrationCatalogCursor.TryDecode(cursor, normalizedQuery, principal.ClientId, out snapshotUtc, out afterCatalogId, out expectedStateHash))
            {
                return IntegrationError(HttpStatusCode.BadRequest, "invalid_cursor", "The catalog cursor is not valid for this query.", false);
            }
            DateTime effectiveSnapshotUtc;
            byte[] stateHash;
            IList<IntegrationCatalogSummaryResponse> rows;
            try
            {
                // One extra row is requested to learn whether another page exists without a
                // separate count. With pageSize 50, 51 rows are asked for; if 51 come back,
                // hasMore is true and only 50 are returned.
                rows = ReadCatalogPage(principal.ClientId, principal.ServiceUserId, normalizedQuery, snapshotUtc, afterCatalogId, expectedStateHash, pageSize + 1, out effectiveSnapshotUtc, out stateHash);
            }
            catch (IntegrationCatalogSnapshotChangedException)
            {
                // Raised when the matching set hashes differently from the value in the cursor.
                // Marked retryable because starting again without a cursor can succeed.
                return IntegrationError(HttpStatusCode.Conflict, "catalog_snapshot_changed", "The catalog list changed while it was being paged. Restart the catalog query.", true);
            }
            bool hasMore = rows.Count > pageSize;
            if (hasMore)
            {
                // Trims the probe row so the client never receives more than pageSize items.
                rows = rows.Take(pageSize).ToList();
            }
            // The last returned id becomes the resume point. ReadCatalogPage orders by catalog id
            // and skips rows up to and including this id on the next call.
            var lastCatalog = rows.LastOrDefault();
            return Ok(new IntegrationCatalogPageResponse
            {
                Items = rows,
                NextCursor = hasMore && lastCatalog != null
                    ? IntegrationCatalogCursor.Encode(normalizedQuery, principal.ClientId, effectiveSnapshotUtc, lastCatalog.Id, stateHash)
                    : null
            });
        }

        /// <summary>
        /// Returns the full schema and filing definition of one catalog for a connection with a
        /// read grant on it.
        /// </summary>
        [HttpGet]
        [Route("catalogs/{catalogId:guid}/definition")]
        [IntegrationScope("catalogs.read")]
        public IHttpActionResult GetCatalogDefinition(Guid catalogId)
        {
            var principal = GetPrincipal();
            // A catalog without a read grant gets the same 404 code and message as one the reader
            // cannot find, so the two cases produce identical responses.
            if (!principal.HasCatalogGrant(catalogId, "read"))
            {
                return IntegrationError(HttpStatusCode.NotFound, "catalog_not_found", "The catalog is not available to this connection.", false);
            }
            IntegrationCatalogDefinition value;
            try
            {
                // The reader is told separately whether this connection also holds the
                // documents.create grant on the catalog. It is also given the service user and the
                // client value owner.
                value = new IntegrationCatalogDefinitionReader().Read(
                    catalogId,
                    principal.HasCatalogGrant(catalogId, "documents.create"),
                    principal.ServiceUserId,
                    principal.ClientValueOwner);
            }
            catch (IntegrationDefinitionLimitException exception)
            {
                // The empty catch stops a logging failure from replacing the 422 response with a
                // different error.
                try { LogHelper.Log(exception); } catch { }
                // The 422 status is cast from an integer. The message points clients to the
                // bounded sizes advertised in the capabilities limits.
                return IntegrationError((HttpStatusCode)422, "catalog_definition_too_large", "This catalog exceeds the bounded integration schema limits reported by capabilities.", false);
            }
            // A null definition from the reader is reported exactly like a missing grant.
            if (value == null)
            {
                return IntegrationError(HttpStatusCode.NotFound, "catalog_not_found", "The catalog is not available to this connection.", false);
            }
            return Ok(MapDefinition(value));
        }

        /// <summary>
        /// Creates a provisioning plan from the request. The service's exception types are
        /// translated into API error codes.
        /// </summary>
        [HttpPost]
        [Route("provisioning-plans")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult CreateProvisioningPlan(IntegrationProvisioningRequest request)
        {
            try
            {
                // The current UTC time is passed in rather than read inside the service, so the
                // plan is built against a single clock value.
                var plan = new IntegrationProvisioningService().CreatePlan(GetPrincipal(), request, DateTime.UtcNow);
                return Ok(plan);
            }
            catch (UnauthorizedAccessException)
            {
                return IntegrationError(HttpStatusCode.Forbidden, "integration_scope_required", "This connection is not allowed to create that proposal.", false);
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "catalog_not_found", "The catalog is not available to this connection.", false);
            }
            catch (ArgumentException exception)
            {
                // The ArgumentException message is returned verbatim to the client, so validation
                // messages in the service become part of the API response. ArgumentNullException
                // and other subclasses land here too.
                return IntegrationError(HttpStatusCode.BadRequest, "provisioning_validation_failed", exception.Message, false);
            }
            catch (IntegrationProvisioningQuotaExceededException exception)
            {
                // Quota failures are retryable 429 responses with a Retry-After header of 60
                // seconds.
                return IntegrationError((HttpStatusCode)429, "provisioning_plan_quota_exceeded", exception.Message, true, null, 60);
            }
        }

        [HttpGet]
        [Route("provisioning-plans/{planId:guid}")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult GetProvisioningPlan(Guid planId)
        {
            // The plan is looked up by client id together with plan id. A null result becomes a
            // 404.
            var plan = new IntegrationProvisioningService().GetPlan(GetPrincipal().ClientId, planId);
            return plan == null ? IntegrationError(HttpStatusCode.NotFound, "provisioning_plan_not_found", "The provisioning plan was not found.", false) : Ok(plan);
        }

        [HttpPost]
        [Route("provisioning-plans/{planId:guid}/apply")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult ApplyProvisioningPlan(Guid planId, IntegrationApplyPlanRequest request)
        {
            try
            {
                // The key is read inside the try block. A repeated or blank Idempotency-Key header
                // raises ArgumentException and becomes a 400 through the handler below. A missing
                // header passes null to the service.
                string idempotencyKey = ReadIdempotencyKey();
                // A missing request body passes a null fingerprint, and the service decides how to
                // treat that.
                var operation = new IntegrationProvisioningService().Apply(
                    GetPrincipal(),
                    planId,
                    request == null ? null : request.PlanFingerprint,
                    idempotencyKey,
                    DateTime.UtcNow);
                return Ok(operation);
            }
            catch (UnauthorizedAccessException)
            {
                return IntegrationError(HttpStatusCode.Forbidden, "integration_scope_required", "This connection is not allowed to apply that proposal.", false);
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "provisioning_plan_not_found", "The provisioning plan was not found.", false);
            }
            catch (ArgumentException exception)
            {
                return IntegrationError(HttpStatusCode.BadRequest, "provisioning_validation_failed", exception.Message, false);
            }
            catch (InvalidOperationException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                // The error code is chosen by searching the exception message for "changed",
                // ignoring case. A message containing "catalog changed" gives
                // catalog_revision_changed; any other message gives provisioning_plan_conflict.
                // Both are non-retryable 409s.
                string code = exception.Message.IndexOf("changed", StringComparison.OrdinalIgnoreCase) >= 0
                    ? "catalog_revision_changed"
                    : "provisioning_plan_conflict";
                string message = code == "catalog_revision_changed"
                    ? "The catalog changed after this plan was prepared. Create and review a new plan."
                    : "The provisioning plan cannot be applied in its current state.";
                return IntegrationError(HttpStatusCode.Conflict, code, message, false);
            }
            catch (Exception exception)
            {
                try { LogHelper.Log(exception); } catch { }
                // Unlike the other apply errors this one is retryable. The message tells the
                // client to repeat the call with the same idempotency key.
                return IntegrationError(HttpStatusCode.InternalServerError, "provisioning_apply_failed", "Content Central could not finish catalog setup. Retry with the same idempotency key to reconcile it.", true);
            }
        }

        [HttpGet]
        [Route("operations/{operationId:guid}")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult GetProvisioningOperation(Guid operationId)
        {
            // Operations are fetched by client id and operation id. A null result becomes a 404.
            var operation = new IntegrationProvisioningService().GetOperation(GetPrincipal().ClientId, operationId);
            return operation == null ? IntegrationError(HttpStatusCode.NotFound, "operation_not_found", "The operation was not found.", false) : Ok(operation);
        }

        [HttpPost]
        [Route("document-exports")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult ReserveDocumentExport(IntegrationDocumentExportRequest request)
        {
            try
            {
                // The idempotency key is read while the arguments are evaluated, before Reserve
                // runs. A malformed header therefore surfaces as
                // document_export_validation_failed.
                var operation = ExportService().Reserve(GetPrincipal(), request, ReadIdempotencyKey(), DateTime.UtcNow);
                return Ok(operation);
            }
            catch (UnauthorizedAccessException)
            {
                return IntegrationError(HttpStatusCode.Forbidden, "document_permission_denied", "This connection cannot add documents to that document type.", false);
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_type_not_found", "The document type is not available to this connection.", false);
            }
            catch (ArgumentException exception)
            {
                return IntegrationError(HttpStatusCode.BadRequest, "document_export_validation_failed", exception.Message, false);
            }
            catch (IntegrationDocumentExportQuotaExceededException exception)
            {
                // Two quota kinds are told apart. Reaching the retained-history limit is a
                // non-retryable 409. Any other export quota is a retryable 429 with Retry-After
                // 60.
                if (exception.QuotaKind == IntegrationDocumentExportQuotaKind.HistoryQuota)
                {
                    return IntegrationError(
                        HttpStatusCode.Conflict,
                        "document_export_history_limit_exceeded",
                        "This connection has reached its retained document-export identity limit. Exact retries remain available, but new exports require an administrator to create a replacement API connection.",
                        false);
                }
                return IntegrationError(
                    (HttpStatusCode)429,
                    "document_export_quota_exceeded",
                    "This connection has reached a recoverable document-export storage limit. Reconcile or cancel older nonterminal exports, or reuse an existing idempotency key.",
                    true,
                    retryAfterSeconds: 60);
            }
            catch (InvalidOperationException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                // The match here is the narrower phrase "catalog changed", ignoring case. Every
                // other InvalidOperationException is reported as an idempotency conflict.
                string code = exception.Message.IndexOf("catalog changed", StringComparison.OrdinalIgnoreCase) >= 0
                    ? "catalog_revision_changed"
                    : "idempotency_conflict";
                string message = code == "catalog_revision_changed"
                    ? "The catalog changed after the API client prepared this document. Refresh the catalog definition."
                    : "That idempotency key or export identity is already bound to a different request.";
                return IntegrationError(HttpStatusCode.Conflict, code, message, false);
            }
        }

        /// <summary>
        /// Receives the PDF bytes for a reserved export, identified by the operation id that
        /// Reserve returned. The body is streamed to the export service instead of being bound by
        /// Web API.
        /// </summary>
        [HttpPut]
        [Route("document-exports/{operationId:guid}/content")]
        [IntegrationScope("documents.create")]
        public async Task<IHttpActionResult> UploadDocumentExportContent(Guid operationId)
        {
            // Only the media type is compared, ignoring case, so parameters such as a charset do
            // not cause rejection. A missing body or a missing Content-Type header gives 415.
            if (Request.Content == null ||
                Request.Content.Headers.ContentType == null ||
                !String.Equals(Request.Content.Headers.ContentType.MediaType, "application/pdf", StringComparison.OrdinalIgnoreCase))
            {
                return IntegrationError(HttpStatusCode.UnsupportedMediaType, "pdf_content_required", "Upload one PDF using the application/pdf media type.", false);
            }
            var context = HttpContext.Current;
            // GetBufferlessInputStream can only be used while the request body has not been opened
            // in another mode. Any other mode, or a missing HttpContext, is logged and answered
            // with a non-retryable 500.
            if (context == null || context.Request.ReadEntityBodyMode != ReadEntityBodyMode.None)
            {
                try
                {
                    LogHelper.Log(
                        "The PDF upload for document export " + operationId.ToString() +
                        " could not be read: the request body was " +
                        (context == null ? "not available" : "already opened in " + context.Request.ReadEntityBodyMode.ToString() + " mode") +
                        " before the upload action.",
                        System.Diagnostics.TraceEventType.Error);
                }
                catch
                {
                }
                return IntegrationError(
                    HttpStatusCode.InternalServerError,
                    "pdf_upload_body_unavailable",
                    "Content Central could not read the uploaded PDF. Retrying will not help; contact support.",
                    false);
            }
            try
            {
                // The true argument is the disableMaxRequestLength flag, so the host's request
                // length limit does not cut off large uploads. Checking the length and digest
                // against the reservation is left to UploadAsync.
                using (var source = context.Request.GetBufferlessInputStream(true))
                {
                    // The input stream is disposed only after UploadAsync has finished reading it.
                    await ExportService().UploadAsync(GetPrincipal(), operationId, source);
                }
                // A successful upload returns 204 with no body.
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_export_not_found", "The document export was not found.", false);
            }
            catch (UnauthorizedAccessException)
            {
                return IntegrationError(HttpStatusCode.Forbidden, "document_permission_denied", "This connection can no longer add documents to that document type.", false);
            }
            catch (InvalidDataException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                // InvalidDataException is treated as a mismatch between the uploaded bytes and the
                // reserved length, digest or PDF format.
                return IntegrationError(HttpStatusCode.BadRequest, "pdf_digest_mismatch", "The uploaded PDF does not match the reserved length, digest, or PDF format.", false);
            }
            catch (OperationCanceledException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                // OperationCanceledException does not derive from InvalidOperationException, so it
                // needs its own handler and its own 409 code.
                return IntegrationError(HttpStatusCode.Conflict, "document_upload_canceled", "The document upload was canceled or its upload lease expired.", false);
            }
            catch (InvalidOperationException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                return IntegrationError(HttpStatusCode.Conflict, "document_export_state_conflict", "The document export cannot accept content in its current state.", false);
            }
        }

        /// <summary>
        /// Commits an uploaded export and returns whatever the service produces for the committed
        /// document.
        /// </summary>
        [HttpPost]
        [Route("document-exports/{operationId:guid}/commit")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult CommitDocumentExport(Guid operationId)
        {
            try
            {
                return Ok(ExportService().Commit(GetPrincipal(), operationId, DateTime.UtcNow));
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_export_not_found", "The document export was not found.", false);
            }
            catch (UnauthorizedAccessException)
            {
                return IntegrationError(HttpStatusCode.Forbidden, "document_permission_denied", "This connection can no longer add documents to that document type.", false);
            }
            catch (FilingPathException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                // A FilingPathException means the field values cannot form a valid filing path. It
                // becomes a non-retryable 422.
                return IntegrationError((HttpStatusCode)422, "document_filing_invalid", "The document field values cannot produce a safe Content Central filing path.", false);
            }
            catch (InvalidOperationException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                return IntegrationError(HttpStatusCode.Conflict, "document_export_state_conflict", "The document export cannot be committed in its current state. Reconcile it before retrying.", false);
            }
            catch (Exception exception)
            {
                try { LogHelper.Log(exception); } catch { }
                // Unexpected commit failures are retryable. The operation id is placed in Details
                // so the client can reconcile with GET document-exports/{operationId} before
                // trying again.
                return IntegrationError(
                    HttpStatusCode.InternalServerError,
                    "document_commit_failed",
                    "Content Central could not commit the document. Reconcile this export before retrying.",
                    true,
                    new Dictionary<string, object> { { "operationId", operationId } });
            }
        }

        /// <summary>
        /// Returns the current state of one export for this connection.
        /// </summary>
        [HttpGet]
        [Route("document-exports/{operationId:guid}")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult GetDocumentExport(Guid operationId)
        {
            try
            {
                return Ok(ExportService().Get(GetPrincipal(), operationId));
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_export_not_found", "The document export was not found.", false);
            }
            catch (UnauthorizedAccessException)
            {
                return IntegrationError(HttpStatusCode.Forbidden, "document_permission_denied", "This connection can no longer access that document export.", false);
            }
        }

        /// <summary>
        /// Cancels an export and answers 204. A state that does not allow cancelling gives a 409.
        /// </summary>
        [HttpDelete]
        [Route("document-exports/{operationId:guid}")]
        [IntegrationScope("documents.create")]
        public IHttpActionResult CancelDocumentExport(Guid operationId)
        {
            try
            {
                ExportService().Cancel(GetPrincipal(), operationId, DateTime.UtcNow);
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_export_not_found", "The document export was not found.", false);
            }
            catch (UnauthorizedAccessException)
            {
                return IntegrationError(HttpStatusCode.Forbidden, "document_permission_denied", "This connection can no longer cancel that document export.", false);
            }
            catch (InvalidOperationException exception)
            {
                try { LogHelper.Log(exception); } catch { }
                return IntegrationError(HttpStatusCode.Conflict, "document_export_state_conflict", "The document export cannot be canceled in its current state.", false);
            }
        }

        /// <summary>
        /// Streams the current file of a document as an attachment. The route is named so it can be
        /// referred to by name elsewhere.
        /// </summary>
        [HttpGet]
        [Route("documents/{documentId:guid}/content", Name = "IntegrationDocumentContent")]
        [IntegrationScope("documents.download")]
        public IHttpActionResult DownloadDocumentContent(Guid documentId)
        {
            var principal = GetPrincipal();
            IntegrationDocumentDownloadDescriptor descriptor;
            try
            {
                // Resolve supplies the file path, file name and the service user identity used for
                // the audit entry. Missing documents and missing files get different 404 codes.
                descriptor = new IntegrationDocumentDownloadService().Resolve(principal, documentId);
            }
            catch (KeyNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_not_found", "The document is not available to this connection.", false);
            }
            catch (FileNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_content_not_found", "The current document file is not available.", false);
            }
            catch (DirectoryNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_content_not_found", "The current document file is not available.", false);
            }

            // The file name is cleaned before use, and the MIME type is taken from its extension
            // through MimeMapping.
            string filename = IntegrationDownloadResponsePolicy.SafeFilename(descriptor.Filename);
            var mediaType = new MediaTypeHeaderValue(MimeMapping.GetMimeMapping(filename));
            ContentDispositionHeaderValue disposition;
            try
            {
                disposition = new ContentDispositionHeaderValue("attachment")
                {
                    FileName = filename,
                    FileNameStar = filename
                };
            }
            catch (FormatException)
            {
                filename = "document.bin";
                mediaType = new MediaTypeHeaderValue("application/octet-stream");
                disposition = new ContentDispositionHeaderValue("attachment")
                {
                    FileName = filename,
                    FileNameStar = filename
                };
            }
            FileStream stream;
            try
            {
                // The file may disappear between Resolve and this open, so not-found errors are
                // caught again here. FileShare.Read lets others read the file but not write it
                // while it is being streamed. The 64 KiB buffer and the async, sequential options
                // suit a single forward read.
                stream = new FileStream(
                    descriptor.Path,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read,
                    64 * 1024,
                    FileOptions.Asynchronous | FileOptions.SequentialScan);
            }
            catch (FileNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_content_not_found", "The current document file is not available.", false);
            }
            catch (DirectoryNotFoundException)
            {
                return IntegrationError(HttpStatusCode.NotFound, "document_content_not_found", "The current document file is not available.", false);
            }

            // From here the stream belongs to the response and is disposed when the response is.
            // The catch disposes it only if building the response fails, then rethrows.
            try
            {
                var response = new HttpResponseMessage(HttpStatusCode.OK) { RequestMessage = Request };
                response.Content = new StreamContent(stream);
                // Content-Length is taken from the open file, so it matches the bytes actually
                // streamed.
                response.Content.Headers.ContentLength = stream.Length;
                response.Content.Headers.ContentType = mediaType;
                response.Content.Headers.ContentDisposition = disposition;
                // The response must not be cached or stored by the client or by intermediaries.
                response.Headers.CacheControl = new CacheControlHeaderValue
                {
                    NoCache = true,
                    NoStore = true,
                    Private = true,
                    MustRevalidate = true
                };
                // nosniff tells browsers to honour the declared Content-Type instead of guessing
                // another one from the bytes.
                response.Headers.TryAddWithoutValidation("X-Content-Type-Options", "nosniff");
                // The view is audited before the response is returned, so it is recorded even if
                // the client stops reading partway. The logger swallows its own failures.
                LogIntegrationDocumentView(descriptor.ServiceUserId, descriptor.ServiceUserName, descriptor.Path);
                return ResponseMessage(response);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Writes a search audit entry under the connection's service user. It returns without
        /// writing if that user cannot be loaded. Any exception is logged and swallowed so auditing
        /// cannot fail the caller.
        /// </summary>
        private static void LogIntegrationDocumentSearch(
            IntegrationPrincipal principal,
            IntegrationDocumentSearchPage page)
        {
            try
            {
                var user = new User();
                if (!user.LoadByPrimaryKey(principal.ServiceUserId)) return;
                var entry = new LogEntry();
                entry.AddNew();
                entry.UserId = user.Id.Value;
                entry.DomainUserName = user.DomainUserName ?? String.Empty;
                // When no current HTTP request is available, the address is recorded as "Unknown".
                entry.IPAddress = HttpContext.Current != null && HttpContext.Current.Request != null
                    ? HttpContext.Current.Request.UserHostAddress ?? "Unknown"
                    : "Unknown";
                entry.Action = LogEntry.ActionType.Search.ToString();
                // Each audited value is recorded with the operator "equals", one field per entry,
                // under the single document type name of the page.
                entry.SearchString = LogEntry.BuildSearchAuditString(
                    null,
                    new List<string> { page.DocumentTypeName },
                    page.AuditValues.Select(value => new SearchAuditField
                    {
                        Name = value.FieldName,
                        Operator = "equals",
                        Value = value.DisplayValue
                    }).ToList());
                entry.Save();
            }
            catch (Exception exception)
            {
                try { LogHelper.Log(exception); } catch { }
            }
        }

        /// <summary>
        /// Writes a view audit entry for a document path. It uses the user id and name it is given
        /// directly, without loading the user, and swallows failures after logging them.
        /// </summary>
        private static void LogIntegrationDocumentView(
            Guid serviceUserId,
            string serviceUserName,
            string path)
        {
            try
            {
                var entry = new LogEntry();
                entry.AddNew();
                entry.UserId = serviceUserId;
                entry.DomainUserName = serviceUserName ?? String.Empty;
                entry.IPAddress = HttpContext.Current != null && HttpContext.Current.Request != null
                    ? HttpContext.Current.Request.UserHostAddress ?? "Unknown"
                    : "Unknown";
                entry.Action = LogEntry.ActionType.View.ToString();
                entry.DocumentPath = path;
                entry.Save();
            }
            catch (Exception exception)
            {
                try { LogHelper.Log(exception); } catch { }
            }
        }

        /// <summary>
        /// An Idempotency-Key header is optional: when it is absent, null is returned. When it is
        /// present, exactly one non-blank value is required. For example, two headers with values
        /// "a" and "b" give a count of 2 and throw ArgumentException, which the callers map to 400.
        /// </summary>
        private string ReadIdempotencyKey()
        {
            IEnumerable<string> headers;
            if (!Request.Headers.TryGetValues("Idempotency-Key", out headers))
            {
                return null;
            }
            var values = headers.ToList();
            if (values.Count != 1 || String.IsNullOrWhiteSpace(values[0]))
            {
                throw new ArgumentException("Supply exactly one non-empty Idempotency-Key header.");
            }
            return values[0];
        }

        /// <summary>
        /// Builds a new export service on every call, each pointed at the same folder under
        /// App_Data. If MapPath yields no usable path it throws InvalidOperationException.
        /// </summary>
        private static IntegrationDocumentExportService ExportService()
        {
            string directory = HostingEnvironment.MapPath("~/App_Data/CapturePointIntegrationUploads");
            if (String.IsNullOrWhiteSpace(directory))
            {
                throw new InvalidOperationException("The private integration upload directory is unavailable.");
            }
            return new IntegrationDocumentExportService(directory);
        }

        /// <summary>
        /// Turns typed header values and line-item rows into a map from field id to stored text.
        /// Header fields map to one formatted value; each line-item column maps to an XML list with
        /// one entry per row. Every id is checked against the document type definition and against
        /// the field loaded from the database.
        /// </summary>
        private static Dictionary<Guid, string> ToBuilderValues(
            IList<IntegrationTypedValueRequest> values,
            IList<IntegrationLineItemRowRequest> lineItems,
            IntegrationDocumentTypeDefinition documentTypeDefinition,
            string clientValueOwner)
        {
            if (documentTypeDefinition == null)
            {
                throw new ArgumentException("The document type definition is unavailable.");
            }
            // Fields are split on LineItemGroupId: header fields have none, line-item columns have
            // one. ToDictionary throws if the definition repeats an id.
            var fields = documentTypeDefinition.Fields
                .Where(value => !value.LineItemGroupId.HasValue)
                .ToDictionary(value => value.Id);
            var groupFields = documentTypeDefinition.Fields
                .Where(value => value.LineItemGroupId.HasValue)
                .ToDictionary(value => value.Id);
            var result = new Dictionary<Guid, string>();
            var synthetic = values ?? new List<IntegrationTypedValueRequest>();
            // The 500-value cap is applied before the loop, so an oversized list is rejected
            // without any database lookups.
            if (synthetic.Count > 500)
            {
                throw new ArgumentException("Synthetic values exceed the supported bounds.");
            }
            foreach (var value in synthetic)
            {
                IntegrationFieldDefinition definition;
                // The result map doubles as the seen-set. A null entry, an empty id, or a second
                // value for the same field all raise the same error.
                if (value == null || value.FieldId == Guid.Empty ||
                    result.ContainsKey(value.FieldId))
                {
                    throw new ArgumentException("Synthetic field identifiers must be unique and non-empty.");
                }
                // The id must be a header field of this definition, and the field loaded from the
                // database must belong to the same document type and not be a line-item column.
                // Definition and storage therefore have to agree.
                if (!fields.TryGetValue(value.FieldId, out definition))
                {
                    throw new ArgumentException("A synthetic value references an unavailable field.");
                }
                var field = new DocTypeField();
                if (!field.LoadByPrimaryKey(value.FieldId) ||
                    field.DocTypeId != documentTypeDefinition.Id || field.IsLineItem == true)
                {
                    throw new ArgumentException("A synthetic value references an unavailable field.");
                }
                var typed = new IntegrationTypedValue { FieldId = value.FieldId, ValueType = value.ValueType, Value = value.Value };
                // Validate runs before Format, so only values that pass the definition's rules are
                // formatted with the stored field's settings.
                IntegrationTypedValueFormatter.Validate(definition, typed, clientValueOwner, "this API connection");
                result.Add(value.FieldId, IntegrationTypedValueFormatter.Format(field, value.ValueType, value.Value));
            }
            var rows = lineItems ?? new List<IntegrationLineItemRowRequest>();
            // Cell counts and content sizes are summed as long values. Sizes are measured as the
            // compact JSON text of each value, so a JSON string "abc" counts as 5 characters
            // because the quotes are included.
            long expandedLineCells = rows.Where(row => row != null).Sum(row => (long)(row.Cells ?? new List<IntegrationTypedValueRequest>()).Count);
            long syntheticContentLength = synthetic.Where(value => value != null && value.Value != null).Sum(
                value => (long)value.Value.ToString(Formatting.None).Length);
            long lineItemContentLength = rows.Where(row => row != null).SelectMany(
                row => row.Cells ?? new List<IntegrationTypedValueRequest>()).Where(value => value != null && value.Value != null).Sum(
                    value => (long)value.Value.ToString(Formatting.None).Length);
            // The limits are: at most 500 header values, 10000 rows and 100000 cells in all, no
            // null row, at most 500 cells per row, no null cell or empty id, no field twice within
            // one row, and at most 10000000 serialized characters across header values and cells
            // together.
            if (result.Count > 500 ||
                rows.Count > 10000 ||
                expandedLineCells > 100000 ||
                rows.Any(row => row == null ||
                    (row.Cells ?? new List<IntegrationTypedValueRequest>()).Count > 500 ||
                    (row.Cells ?? new List<IntegrationTypedValueRequest>()).Any(cell => cell == null || cell.FieldId == Guid.Empty) ||
                    (row.Cells ?? new List<IntegrationTypedValueRequest>()).GroupBy(cell => cell.FieldId).Any(group => group.Count() > 1)) ||
                syntheticContentLength + lineItemContentLength > 10000000L)
            {
                throw new ArgumentException("Synthetic values exceed the supported bounds or contain duplicate fields.");
            }
            // Columns are the distinct field ids used in any row, so a column appearing in only
            // some rows is still included.
            var groupIds = rows.Where(row => row != null).SelectMany(row => row.Cells ?? new List<IntegrationTypedValueRequest>())
                .Where(value => value != null).Select(value => value.FieldId).Distinct().ToList();

            // The row count and the distinct column count are checked together, since every column
            // expands to one entry per row.
            IntegrationLineItemBounds.EnsureExpandedCellCount(rows.Count, groupIds.Count);
            foreach (var groupFieldId in groupIds)
            {
                IntegrationFieldDefinition groupDefinition;
                if (!groupFields.TryGetValue(groupFieldId, out groupDefinition))
                {
                    throw new ArgumentException("A synthetic line-item value references an unavailable field.");
                }
                var groupField = new DocTypeField();
                if (!groupField.LoadByPrimaryKey(groupFieldId) ||
                    groupField.DocTypeId != documentTypeDefinition.Id ||
                    groupField.IsLineItem != true)
                {
                    throw new ArgumentException("A synthetic line-item value references an unavailable field.");
                }
                var rowItems = new DocumentField.DocumentFieldLineItems();
                // Each column gets exactly one entry per row, and a row without that cell
                // contributes an empty string. With 3 rows and column X present only in rows 1 and
                // 3, X's XML holds 3 entries with the middle one empty.
                foreach (var row in rows)
                {
                    var cell = row == null ? null : (row.Cells ?? new List<IntegrationTypedValueRequest>()).FirstOrDefault(value => value != null && value.FieldId == groupFieldId);
                    string formatted = cell == null ? String.Empty : ValidateAndFormatPreviewValue(groupDefinition, groupField, cell, clientValueOwner);
                    var rowValue = new DocumentField.DocumentFieldLineItem();
                    DocumentPropertiesCommon.SetIndexFieldData(rowValue, groupField, formatted, false, true, true, CultureInfo.InvariantCulture);
                    rowItems.Add(rowValue);
                }
                // Header ids and column ids come from disjoint groups of the definition, so this
                // assignment never overwrites a header value.
                result[groupFieldId] = rowItems.ToXml();
            }
            return result;
        }

        /// <summary>
        /// Copies a filing preview request into the shape of an export request. Null lists become
        /// empty, while null entries stay null so that later validation still sees and rejects
        /// them.
        /// </summary>
        private static IntegrationDocumentExportRequest ToExportValidationRequest(Guid catalogId, IntegrationFilingPreviewRequest request)
        {
            return new IntegrationDocumentExportRequest
            {
                CatalogId = catalogId,
                DocumentTypeId = request.DocumentTypeId,
                Values = (request.Values ?? new List<IntegrationTypedValueRequest>()).Select(value => value == null ? null : new IntegrationTypedValue
                {
                    FieldId = value.FieldId,
                    ValueType = value.ValueType,
                    Value = value.Value
                }).ToList(),
                LineItems = (request.LineItems ?? new List<IntegrationLineItemRowRequest>()).Select(row => row == null ? null : new IntegrationLineItemRow
                {
                    Cells = (row.Cells ?? new List<IntegrationTypedValueRequest>()).Select(value => value == null ? null : new IntegrationTypedValue
                    {
                        FieldId = value.FieldId,
                        ValueType = value.ValueType,
                        Value = value.Value
                    }).ToList()
                }).ToList()
            };
        }

        /// <summary>
        /// Applies the same validate-then-format step used for header values to a single line-item
        /// cell.
        /// </summary>
        private static string ValidateAndFormatPreviewValue(
            IntegrationFieldDefinition definition,
            DocTypeField field,
            IntegrationTypedValueRequest value,
            string clientValueOwner)
        {
            var typed = new IntegrationTypedValue { FieldId = value.FieldId, ValueType = value.ValueType, Value = value.Value };
            IntegrationTypedValueFormatter.Validate(definition, typed, clientValueOwner, "this API connection");
            return IntegrationTypedValueFormatter.Format(field, value.ValueType, value.Value);
        }

        /// <summary>
        /// Returns the part of a path below a root, comparing without regard to case after trailing
        /// separators are trimmed. The same path as the root gives an empty string. With root
        /// C:\Files\ and path C:\Files\A\B.pdf the result is A\B.pdf. Because the prefix includes
        /// the separator, C:\FilesX\a is refused rather than matched.
        /// </summary>
        private static string RelativeLogicalPath(string root, string path)
        {
            string normalizedRoot = (root ?? String.Empty).TrimEnd('\\', '/');
            string normalizedPath = (path ?? String.Empty).TrimEnd('\\', '/');
            if (normalizedPath.Equals(normalizedRoot, StringComparison.OrdinalIgnoreCase)) return String.Empty;
            string prefix = normalizedRoot + System.IO.Path.DirectorySeparatorChar;
            if (!normalizedPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("The filing builder returned a path outside the catalog root.");
            }
            return normalizedPath.Substring(prefix.Length);
        }

        /// <summary>
        /// Reads the entire matching catalog set on every call, hashes all of it, and keeps only
        /// the rows after the resume id, up to count. This lets a later page detect any change in
        /// the set, not only changes within its own rows.
        /// </summary>
        private static IList<IntegrationCatalogSummaryResponse> ReadCatalogPage(
            Guid clientId,
            Guid serviceUserId,
            string query,
            DateTime? snapshotUtc,
            Guid afterCatalogId,
            byte[] expectedStateHash,
            int count,
            out DateTime effectiveSnapshotUtc,
            out byte[] stateHash)
        {
            // Only catalogs with a read grant for this client are listed. CanAddDocuments requires
            // both a documents.create grant on the catalog and an AllowDocAdd user permission for
            // the service user on at least one of its document types. Ordering by Id gives the
            // stable sequence that resuming depends on.
            const string sql = @"
SELECT c.Id, c.Name, c.Description,
           (SELECT COUNT(*) FROM dbo.DocType dt WHERE dt.CatalogId=c.Id) AS DocumentTypeCount,
           CONVERT(bit, CASE WHEN EXISTS
             (SELECT 1 FROM dbo.IntegrationClientCatalogGrant addGrant
               WHERE addGrant.ClientId=@clientId AND addGrant.CatalogId=c.Id
                  AND addGrant.AccessKind='documents.create')
             AND EXISTS
             (SELECT 1 FROM dbo.DocType writableType
               INNER JOIN dbo.DocTypePermission permission ON permission.DocTypeId=writableType.Id
              WHERE writableType.CatalogId=c.Id AND permission.AllowDocAdd=1
                AND permission.Type='User' AND permission.UserId=@serviceUserId)
             THEN 1 ELSE 0 END) AS CanAddDocuments
      FROM dbo.IntegrationClientCatalogGrant g
      INNER JOIN dbo.Catalog c ON c.Id = g.CatalogId
     WHERE g.ClientId = @clientId
       AND g.AccessKind = 'read'
        AND (@query IS NULL OR c.Name LIKE @query ESCAPE '~' OR c.Description LIKE @query ESCAPE '~')
 ORDER BY c.Id;";
            var rows = new List<IntegrationCatalogSummaryResponse>();
            // The first page takes the current time as its snapshot; later pages keep the time
            // stored in their cursor. The value is handed back for the next cursor.
            effectiveSnapshotUtc = snapshotUtc ?? DateTime.UtcNow;
            stateHash = null;
            using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = clientId;
                command.Parameters.Add("@serviceUserId", SqlDbType.UniqueIdentifier).Value = serviceUserId;
                // The escaped text is wrapped in % so it matches anywhere in the name or the
                // description. A blank query becomes SQL NULL, and the query's NULL test then
                // disables filtering.
                string pattern = String.IsNullOrWhiteSpace(query) ? null : "%" + EscapeLike(query.Trim()) + "%";
                command.Parameters.Add("@query", SqlDbType.NVarChar, 204).Value = (object)pattern ?? DBNull.Value;
                connection.Open();
                using (var reader = command.ExecuteReader())
                using (var builder = new IntegrationCatalogStateHashBuilder())
                {
                    // With no resume id, as on the first page, rows are collected from the start.
                    bool afterResumePoint = afterCatalogId == Guid.Empty;
                    while (reader.Read())
                    {
                        var id = reader.GetGuid(0);
                        string name = reader.GetString(1);
                        string description = reader.IsDBNull(2) ? null : reader.GetString(2);
                        int documentTypeCount = reader.GetInt32(3);
                        bool canAddDocuments = reader.GetBoolean(4);
                        // Hash the complete, deterministically ordered matching
                        // set rather than only this page.
                        builder.Append(id, name, description, documentTypeCount, canAddDocuments);
                        // Rows are skipped up to and including the resume id. The id itself is
                        // only hashed, so it is not returned a second time.
                        if (!afterResumePoint && id == afterCatalogId)
                        {
                            afterResumePoint = true;
                            continue;
                        }
                        // Once count rows are held, reading goes on to the end so the hash still
                        // covers the whole set.
                        if (!afterResumePoint || rows.Count >= count)
                        {
                            continue;
                        }
                        rows.Add(new IntegrationCatalogSummaryResponse
                        {
                            Id = id,
                            Name = name,
                            Description = description,
                            DocumentTypeCount = documentTypeCount,
                            CanAddDocuments = canAddDocuments
                        });
                    }
                    stateHash = builder.Complete();
                }
            }
            // No comparison is made on the first page, where no hash is expected yet. On later
            // pages a different hash throws, and GetCatalogs turns that into a retryable 409.
            if (expectedStateHash != null && !IntegrationCatalogCursor.IsStateCurrent(expectedStateHash, stateHash))
            {
                throw new IntegrationCatalogSnapshotChangedException();
            }
            return rows;
        }

        /// <summary>
        /// Escapes the LIKE wildcard characters with ~, matching the ESCAPE '~' clause in the
        /// query. ~ is doubled first so the escapes added afterwards are not escaped again. For
        /// example, 50%_a becomes 50~%~_a.
        /// </summary>
        private static string EscapeLike(string value)
        {
            return value
                .Replace("~", "~~")
                .Replace("%", "~%")
                .Replace("_", "~_")
                .Replace("[", "~[");
        }

        /// <summary>
        /// Builds the standard error body and sends it with the given status. The request id
        /// appears both in the body and in an X-Request-Id header, and an optional Retry-After
        /// header can be added.
        /// </summary>
        private IHttpActionResult IntegrationError(
            HttpStatusCode status,
            string code,
            string message,
            bool retryable,
            IDictionary<string, object> details = null,
            int? retryAfterSeconds = null)
        {
            object requestId;
            // An id stored in the request properties under ContentCentral.RequestId is reused.
            // Otherwise a new GUID in 32-digit format is generated for this response.
            string id = Request.Properties.TryGetValue("ContentCentral.RequestId", out requestId)
                ? requestId as string
                : Guid.NewGuid().ToString("N");
            var response = Request.CreateResponse(status, new IntegrationErrorResponse
            {
                RequestId = id,
                Code = code,
                Message = message,
                Retryable = retryable,
                Details = details ?? new Dictionary<string, object>()
            });
            response.Headers.TryAddWithoutValidation("X-Request-Id", id);
            if (retryAfterSeconds.HasValue)
            {
                // Retry-After is sent as a delta in seconds, for example 60 for the quota errors
                // above.
                response.Headers.RetryAfter = new RetryConditionHeaderValue(TimeSpan.FromSeconds(retryAfterSeconds.Value));
            }
            return ResponseMessage(response);
        }

        /// <summary>
        /// Maps the reader's catalog definition to response types field by field, keeping the order
        /// of document types, fields and filing items.
        /// </summary>
        private static IntegrationCatalogDefinitionResponse MapDefinition(IntegrationCatalogDefinition value)
        {
            return new IntegrationCatalogDefinitionResponse
            {
                Catalog = MapSummary(value.Catalog),
                DocumentTypes = value.DocumentTypes.Select(documentType => new IntegrationDocumentTypeDefinitionResponse
                {
                    Id = documentType.Id,
                    Name = documentType.Name,
                    CanAddDocuments = documentType.CanAddDocuments,
                    Fields = documentType.Fields.Select(field => new IntegrationFieldDefinitionResponse
                    {
                        Id = field.Id,
                        Name = field.Name,
                        ValueType = field.ValueType,
                        Required = field.Required,
                        Multiple = field.Multiple,
                        ValueOwner = field.ValueOwner,
                        MaximumLength = field.MaximumLength,
                        DecimalPlaces = field.DecimalPlaces,
                        Choices = field.Choices,
                        LineItemGroupId = field.LineItemGroupId,
                        LineItemOrder = field.LineItemOrder,
                        Hidden = field.Hidden,
                        Extractable = field.Extractable,
                        Warnings = field.Warnings
                    }).ToList(),
                    Filing = new IntegrationFilingDefinitionResponse
                    {
                        FolderBuildingEnabled = documentType.Filing.FolderBuildingEnabled,
                        FileBuildingEnabled = documentType.Filing.FileBuildingEnabled,
                        EmptyFieldText = documentType.Filing.EmptyFieldText,
                        InvalidCharacterReplacement = documentType.Filing.InvalidCharacterReplacement,
                        FolderItems = documentType.Filing.FolderItems.Select(MapFilingItem).ToList(),
                        FileItems = documentType.Filing.FileItems.Select(MapFilingItem).ToList()
                    },
                    Warnings = documentType.Warnings
                }).ToList()
            };
        }

        /// <summary>
        /// Maps a catalog summary to its response type, including the schema and filing revisions.
        /// </summary>
        private static IntegrationCatalogSummaryResponse MapSummary(IntegrationCatalogSummary value)
        {
            return new IntegrationCatalogSummaryResponse
            {
                Id = value.Id,
                Name = value.Name,
                Description = value.Description,
                DocumentTypeCount = value.DocumentTypeCount,
                CanAddDocuments = value.CanAddDocuments,
                SchemaRevision = value.SchemaRevision,
                FilingRevision = value.FilingRevision
            };
        }

        /// <summary>
        /// Maps one folder or file filing item to its response type.
        /// </summary>
        private static IntegrationFilingItemResponse MapFilingItem(IntegrationFilingItem value)
        {
            return new IntegrationFilingItemResponse
            {
                Kind = value.Kind,
                FieldId = value.FieldId,
                Literal = value.Literal,
                DatePart = value.DatePart,
                MaximumCharacters = value.MaximumCharacters
            };
        }

        /// <summary>
        /// Reads the principal stored under ContentCentral.IntegrationPrincipal. A missing entry
        /// throws InvalidOperationException, and a value of another type fails the cast.
        /// </summary>
        private IntegrationPrincipal GetPrincipal()
        {
            object value;
            if (!Request.Properties.TryGetValue("ContentCentral.IntegrationPrincipal", out value))
            {
                throw new InvalidOperationException("Integration authentication did not provide a principal.");
            }
            return (IntegrationPrincipal)value;
        }

        /// <summary>
        /// Reads the server instance id from the single validation row with ID 1. A missing row or
        /// a NULL value throws instead of returning an empty GUID.
        /// </summary>
        private static Guid ReadServerInstanceId()
        {
            using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
            using (var command = new SqlCommand("SELECT TOP (1) ServerInstanceId FROM dbo.admLOAValidation WHERE ID = 1;", connection))
            {
                command.CommandType = CommandType.Text;
                connection.Open();
                object value = command.ExecuteScalar();
                if (value == null || value == DBNull.Value)
                {
                    throw new InvalidOperationException("Content Central server identity is not initialized.");
                }
                return (Guid)value;
            }
        }
    }
}
