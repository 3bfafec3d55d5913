/*
 * Serves an integration API for reading a document's metadata, updating it under an
 * Idempotency-Key, and looking up the receipt of an earlier update by key or by operation id. Read
 * loads the document, its field definitions, values and selections inside a transaction scope.
 * Update reads a size-capped body, fingerprints it, and hands DocumentMetadataUpdate.Execute
 * callbacks that prepare the change, open an operation record for the client and key, and complete
 * that record with the camel-cased result. Find and Get return stored results through
 * SavedReceipt, which re-checks the document and access. Each action maps its exceptions to typed
 * error bodies through Failure, and successful responses carry no-store caching.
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
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Every action reads the integration principal from Request.Properties through Principal(),
    /// and every access check goes through IntegrationClientManager.ValidateDocumentUpdateAccess
    /// with that principal.
    /// </summary>
    [RoutePrefix("api/integrations/v1")]
    [IntegrationAuthFilter]
    [IntegrationExceptionFilter]
    public sealed class IntegrationMetadataController : ApiController
    {
        /// <summary>
        /// The same camel-case settings serialize the result stored with a completed operation and
        /// build a fresh receipt, so stored and fresh receipts use the same property names.
        /// </summary>
        private static readonly JsonSerializerSettings ReceiptSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        [HttpGet]
        [Route("documents/{documentId:guid}/metadata")]
        [IntegrationScope("documents.update")]
        public IHttpActionResult Read(Guid documentId)
        {
            // KeyNotFoundException from Authorized, for an empty, missing or inaccessible
            // document, becomes the shared 404 response.
            try
            {
                using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
                {
                    // Authorized loads the document and validates access; its load and this second
                    // load use the same key, and a false result also becomes 404.
                    Document document = Authorized(documentId);
                    if (!document.LoadByPrimaryKey(documentId))
                    {
                        return Unavailable();
                    }
                    // Definitions of all field types and both line-item kinds are loaded so the
                    // response can list every field of the document type, including fields with no
                    // stored value.
                    DocTypeFieldCollection fields = new DocTypeFieldCollection();
                    fields.LoadByDocTypeIdAndFieldType(
                        document.DocTypeId.Value,
                        DocTypeFieldType.All,
                        DocTypeFieldLineItemType.Both);
                    // A type with 1001 definitions is rejected with 400 metadata_too_large; the
                    // exception is thrown inside the try and rendered by the handler below.
                    if (fields.Count > 1000)
                    {
                        throw new IntegrationMetadataValidationException(
                            "metadata_too_large",
                            "The document type exceeds the metadata read limit.",
                            HttpStatusCode.BadRequest);
                    }
                    // Values and selections are keyed by field id, so each definition can find its
                    // own entry or none.
                    Dictionary<Guid, string> values = document.GetFieldsAndValues(
                        DocTypeFieldLineItemType.Both);
                    Dictionary<Guid, FieldSelectionValue> selections =
                        document.GetFieldSelectionValues();
                    // The revision comes from DocumentMetadataUpdate.FormatRevision over
                    // ModifiedUtc, the same class whose Execute receives request.ExpectedRevision
                    // in Update.
                    var payload = new
                    {
                        documentId,
                        docTypeId = document.DocTypeId.Value,
                        catalogId = document.UpToDocTypeByDocTypeId.CatalogId.Value,
                        revision = DocumentMetadataUpdate.FormatRevision(document.ModifiedUtc),
                        fields = fields.Cast<DocTypeField>()
                            .Where(field => field.Id.HasValue)
                            .Select(field =>
                            {
                                // TryGetValue leaves value and selection null when a field has no
                                // entry, so a missing value is sent as an empty string and a null
                                // selection goes to FieldSelectionApi.Map.
                                string value;
                                values.TryGetValue(field.Id.Value, out value);
                                FieldSelectionValue selection;
                                selections.TryGetValue(field.Id.Value, out selection);
                                return new
                                {
                                    fieldId = field.Id.Value,
                                    name = field.Name,
                                    value = value ?? String.Empty,
                                    dataType = field.DataTypeEnum.ToString().ToLowerInvariant(),
                                    selection = FieldSelectionApi.Map(field, selection)
                                };
                            }).ToArray()
                    };
                    // ToArray has already enumerated every field by this point, so all lookups
                    // happen before the scope is completed; an early return or exception leaves it
                    // uncompleted.
                    scope.Complete();
                    return PrivateOk(payload);
                }
            }
            catch (KeyNotFoundException)
            {
                return Unavailable();
            }
            catch (IntegrationMetadataValidationException ex)
            {
                return Failure(ex.Status, ex.Code, ex.Message);
            }
        }

        [HttpPatch]
        [Route("documents/{documentId:guid}/metadata")]
        [IntegrationScope("documents.update")]
        public async Task<IHttpActionResult> Update(Guid documentId)
        {
            // operations and operation are captured by the callbacks below; operation stays null
            // until the open callback runs, and both the complete callback and the receipt at the
            // end read operation.OperationId.
            var operations = new IntegrationMetadataOperations();
            IntegrationMetadataOperation operation = null;
            string key = null;
            try
            {
                // The route constraint only admits GUIDs, but Guid.Empty still passes it and is
                // rejected here with 400.
                if (documentId == Guid.Empty || !ModelState.IsValid)
                {
                    return Failure(
                        HttpStatusCode.BadRequest,
                        "invalid_metadata_update",
                        "A valid document and request are required.");
                }
                // The key is read before the body, so a missing or malformed Idempotency-Key fails
                // with 400 before any content is read.
                key = Key();
                IntegrationMetadataUpdateRequest request = await ReadRequest();
                // The fingerprint of the document id and the parsed request is passed both when
                // the operation is opened and when it is completed.
                string fingerprint = IntegrationMetadataRequestPolicy.Fingerprint(
                    documentId,
                    request);
                // AuthorizedActor returns the User from the access check; Execute acts as that
                // user.
                User actor = AuthorizedActor(documentId);
                IntegrationPrincipal principal = Principal();
                // The thread culture is set to invariant only while Execute runs and is restored
                // in finally, even when Execute throws, so number and date text inside the update
                // does not depend on the server's culture.
                CultureInfo originalCulture = Thread.CurrentThread.CurrentCulture;
                DocumentMetadataUpdateResult outcome;
                try
                {
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    // Prepare receives the client host address from the current HTTP context, or
                    // null when there is no context or request.
                    outcome = DocumentMetadataUpdate.Execute(
                        actor,
                        documentId,
                        request.ExpectedRevision,
                        context => IntegrationMetadataApi.Prepare(
                            principal,
                            context,
                            request,
                            HttpContext.Current?.Request?.UserHostAddress),
                        saved => operations.Complete(
                            principal.ClientId,
                            operation.OperationId,
                            fingerprint,
                            JsonConvert.SerializeObject(saved, ReceiptSettings),
                            DateTime.UtcNow),
                        () =>
                        {
                            // Access is checked again just before the operation record is opened;
                            // a failed check throws KeyNotFoundException and ends in 404.
                            Authorized(documentId);
                            operation = operations.Open(
                                principal.ClientId,
                                key,
                                fingerprint,
                                DateTime.UtcNow);
                        });
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = originalCulture;
                }
                // A fresh result is returned with replayed false; the outcome is converted with
                // the camel-case serializer so it matches stored receipts.
                return Receipt(operation.OperationId, JObject.FromObject(
                    outcome,
                    JsonSerializer.Create(ReceiptSettings)), false);
            }
            catch (IntegrationMetadataReplayException ex)
            {
                // The replay exception carries the stored operation, which SavedReceipt turns into
                // a receipt with replayed true or into an error.
                return SavedReceipt(ex.Operation, documentId, true);
            }
            catch (IntegrationMetadataOperationExpiredException)
            {
                return Failure(
                    HttpStatusCode.Gone,
                    "metadata_key_expired",
                    "The 30-day reconciliation window has expired. This key will never execute again. Verify current metadata before deciding whether a new update is needed.");
            }
            catch (IntegrationMetadataOperationQuotaException)
            {
                // 429 is cast from an integer; the message tells the caller that existing
                // operations stay readable.
                return Failure(
                    (HttpStatusCode)429,
                    "metadata_window_limit",
                    "This connection reached its active reconciliation-window limit. Existing operations remain available; wait for older keys to expire before submitting new updates.");
            }
            catch (IntegrationMetadataIdempotencyConflictException)
            {
                return Failure(
                    HttpStatusCode.Conflict,
                    "idempotency_key_conflict",
                    "Use the original request with this key, or a new key for a new update.");
            }
            catch (IntegrationMetadataOutcomeUnknownException ex)
            {
                // The operation id, when the exception carries one, is returned as
                // ReconciliationToken.
                return Failure(
                    HttpStatusCode.Conflict,
                    "metadata_outcome_unknown",
                    "Reconcile the original operation before sending another update.",
                    ex.Operation?.OperationId);
            }
            catch (DocumentMetadataUpdateOutcomeUnknownException)
            {
                // The operation for this key may already have completed; if so, return its receipt
                // rather than reporting the outcome as unknown.
                try
                {
                    // Looked up by client id and key. The key is already set here, because Key()
                    // runs before Execute, the only source of this exception.
                    IntegrationMetadataOperation completed =
                        operations.Find(Principal().ClientId, key);
                    // This is the same completed-and-known test as in SavedReceipt, so a receipt
                    // is only returned for a finished operation.
                    if (completed != null && completed.OutcomeKnown && completed.State == "completed")
                    {
                        return SavedReceipt(completed, documentId, true);
                    }
                }
                catch
                {
                    // Fall back to the unknown-outcome response if the lookup fails.
                }
                // operation is still null if the open callback never ran, and then no
                // reconciliation token is returned.
                return Failure(
                    HttpStatusCode.Conflict,
                    "metadata_outcome_unknown",
                    "The update could not be confirmed. Reconcile using the same Idempotency-Key before sending another update.",
                    operation?.OperationId);
            }
            catch (DocumentMetadataUpdateException ex)
            {
                // Only the code FIELD_EDIT_CONFLICT maps to 409, as field_edit_conflict; any other
                // code, for example INVALID_VALUE, becomes 400 invalid_value.
                var status = ex.Code == "FIELD_EDIT_CONFLICT"
                    ? HttpStatusCode.Conflict
                    : HttpStatusCode.BadRequest;
                return Failure(
                    status,
                    ex.Code.ToLowerInvariant(),
                    ex.Message);
            }
            catch (KeyNotFoundException)
            {
                return Unavailable();
            }
            catch (IntegrationMetadataValidationException ex)
            {
                return Failure(ex.Status, ex.Code, ex.Message);
            }
            catch (FieldSelectionConflictException)
            {
                return Failure(
                    HttpStatusCode.Conflict,
                    "field_selection_conflict",
                    "The saved selections changed. Read the current metadata before updating them.");
            }
            catch (FieldSelectionApiException ex)
            {
                return Failure(
                    ex.StatusCode,
                    "invalid_field_selection",
                    ex.Message);
            }
            catch (ArgumentException)
            {
                // This catches ArgumentException from Key() and ReadRequest, and also
                // DecoderFallbackException, which derives from it, when the body is not valid
                // UTF-8.
                return Failure(
                    HttpStatusCode.BadRequest,
                    "invalid_metadata_update",
                    "The field values, revision or idempotency key are invalid for this request.");
            }
            catch (JsonException)
            {
                // JsonException from IntegrationMetadataRequestPolicy.Parse is reported with one
                // fixed message.
                return Failure(
                    HttpStatusCode.BadRequest,
                    "invalid_metadata_update",
                    "The metadata request must be one valid JSON object with no duplicate properties.");
            }
        }

        [HttpGet]
        [Route("documents/{documentId:guid}/metadata-updates")]
        [IntegrationScope("documents.update")]
        public IHttpActionResult Find(Guid documentId)
        {
            try
            {
                // The document and access are checked before the key is read, so an unavailable
                // document returns 404 even when the key is also invalid.
                Authorized(documentId);
                // When Find returns null, SavedReceipt answers with 404
                // metadata_operation_not_found.
                return SavedReceipt(new IntegrationMetadataOperations().Find(
                    Principal().ClientId,
                    Key()), documentId, true);
            }
            catch (KeyNotFoundException)
            {
                return Unavailable();
            }
            catch (IntegrationMetadataOperationExpiredException)
            {
                return Failure(
                    HttpStatusCode.Gone,
                    "metadata_key_expired",
                    "The metadata operation reconciliation window has expired. Expired keys never execute again.");
            }
            catch (ArgumentException)
            {
                // Reached when the Idempotency-Key header fails the checks in Key().
                return Failure(
                    HttpStatusCode.BadRequest,
                    "invalid_idempotency_key",
                    "Supply a timestamped UTC Idempotency-Key with a random nonce.");
            }
        }

        [HttpGet]
        [Route("documents/{documentId:guid}/metadata-updates/{operationId:guid}")]
        [IntegrationScope("documents.update")]
        public IHttpActionResult Get(Guid documentId, Guid operationId)
        {
            // The route constraint admits Guid.Empty, so an empty operation id is rejected here
            // with 400.
            if (operationId == Guid.Empty || !ModelState.IsValid)
            {
                return Failure(
                    HttpStatusCode.BadRequest,
                    "invalid_metadata_operation",
                    "A non-empty metadata operation identifier is required.");
            }
            try
            {
                Authorized(documentId);
                // Operations are looked up by client id as well as operation id, and SavedReceipt
                // also requires the stored result to name this route's document.
                return SavedReceipt(new IntegrationMetadataOperations().Get(
                    Principal().ClientId,
                    operationId), documentId, true);
            }
            catch (KeyNotFoundException)
            {
                return Unavailable();
            }
            catch (IntegrationMetadataOperationExpiredException)
            {
                return Failure(
                    HttpStatusCode.Gone,
                    "metadata_key_expired",
                    "The metadata operation reconciliation window has expired. Expired keys never execute again.");
            }
        }

        /// <summary>
        /// The User returned by the access check is discarded here; only the loaded document is
        /// returned.
        /// </summary>
        private Document Authorized(Guid documentId)
        {
            var document = new Document();
            if (documentId == Guid.Empty || !document.LoadByPrimaryKey(documentId))
            {
                throw new KeyNotFoundException();
            }
            IntegrationClientManager.ValidateDocumentUpdateAccess(Principal(), document);
            return document;
        }

        /// <summary>
        /// Performs the same load and access check as Authorized but returns the acting User
        /// instead of the document.
        /// </summary>
        private User AuthorizedActor(Guid documentId)
        {
            var document = new Document();
            if (documentId == Guid.Empty || !document.LoadByPrimaryKey(documentId))
            {
                throw new KeyNotFoundException();
            }
            return IntegrationClientManager.ValidateDocumentUpdateAccess(Principal(), document);
        }

        private IntegrationPrincipal Principal()
        {
            return (IntegrationPrincipal)Request.Properties["ContentCentral.IntegrationPrincipal"];
        }

        /// <summary>
        /// Valid keys are sent as exactly one header value of 16 to 200 characters, each a
        /// printable ASCII character from 33 to 126. A 15-character key, or one that contains a
        /// space, throws ArgumentException.
        /// </summary>
        private string Key()
        {
            IEnumerable<string> values;
            if (!Request.Headers.TryGetValues("Idempotency-Key", out values))
            {
                throw new ArgumentException();
            }
            string[] keys = values.ToArray();
            if (keys.Length != 1 || keys[0].Length < 16 || keys[0].Length > 200 ||
                keys[0].Any(character => character < 33 || character > 126))
            {
                throw new ArgumentException();
            }
            return keys[0];
        }

        /// <summary>
        /// The body is copied in 8 KiB chunks. The size check runs before each write, so a
        /// 1048576-byte body passes and a 1048577-byte body fails with 413.
        /// </summary>
        private async Task<IntegrationMetadataUpdateRequest> ReadRequest()
        {
            if (Request.Content == null)
            {
                throw new ArgumentException();
            }
            using (Stream input = await Request.Content.ReadAsStreamAsync())
            using (var output = new MemoryStream())
            {
                var buffer = new byte[8192];
                int read;
                while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    if (output.Length + read > 1048576)
                    {
                        throw new IntegrationMetadataValidationException(
                            "metadata_request_too_large",
                            "The metadata request cannot exceed 1 MiB.",
                            HttpStatusCode.RequestEntityTooLarge);
                    }
                    output.Write(buffer, 0, read);
                }
                // The UTF-8 decoder is built to throw on invalid bytes rather than substitute
                // replacement characters.
                string body = new UTF8Encoding(false, true)
                    .GetString(output.ToArray());
                return IntegrationMetadataRequestPolicy.Parse(body);
            }
        }

        /// <summary>
        /// A null operation gives 404; an operation that is not completed or has an unknown outcome
        /// gives 409 with its id as ReconciliationToken. Only completed operations reach the stored
        /// result.
        /// </summary>
        private IHttpActionResult SavedReceipt(
            IntegrationMetadataOperation operation,
            Guid documentId,
            bool replayed)
        {
            if (operation == null)
            {
                return Failure(
                    HttpStatusCode.NotFound,
                    "metadata_operation_not_found",
                    "The metadata operation is not available.");
            }
            // Only completed operations with a known outcome produce a receipt.
            if (!operation.OutcomeKnown || operation.State != "completed")
            {
                return Failure(
                    HttpStatusCode.Conflict,
                    "metadata_outcome_unknown",
                    "This operation requires reconciliation before another update.",
                    operation.OperationId);
            }
            // The embedded document id is read in camel or Pascal case. A missing or non-GUID
            // value, or one that names another document, gives 404, so an operation found for
            // another document reads as not found under this route.
            var payload = JObject.Parse(operation.ResultJson);
            Guid embeddedDocument;
            if (!Guid.TryParse((string)(payload["documentId"] ?? payload["DocumentId"]), out embeddedDocument) ||
                embeddedDocument != documentId)
            {
                return Failure(
                    HttpStatusCode.NotFound,
                    "metadata_operation_not_found",
                    "The metadata operation is not available.");
            }
            // Re-check access to the requested document before returning the receipt.
            try
            {
                // Only KeyNotFoundException is caught here; any other exception from the access
                // check reaches the calling action.
                Authorized(documentId);
            }
            catch (KeyNotFoundException)
            {
                return Unavailable();
            }
            return Receipt(operation.OperationId, payload, replayed);
        }

        /// <summary>
        /// Builds a receipt body whose status is always completed and outcomeKnown always true,
        /// because only completed operations reach this method.
        /// </summary>
        private IHttpActionResult Receipt(Guid id, JObject result, bool replayed)
        {
            return PrivateOk(new
            {
                operationId = id,
                status = "completed",
                outcomeKnown = true,
                replayed,
                result
            });
        }

        /// <summary>
        /// Every success response is sent with Cache-Control no-store and private.
        /// </summary>
        private IHttpActionResult PrivateOk(object value)
        {
            HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK, value);
            response.Headers.CacheControl = new CacheControlHeaderValue
            {
                NoStore = true,
                Private = true
            };
            return ResponseMessage(response);
        }

        /// <summary>
        /// A document that does not exist and one this connection may not access both give the same
        /// 404 body.
        /// </summary>
        private IHttpActionResult Unavailable()
        {
            return Failure(
                HttpStatusCode.NotFound,
                "document_not_available",
                "The document is not available to this connection.");
        }

        /// <summary>
        /// The request id comes from the request properties or, when absent or not a string, a new
        /// 32-hex GUID. Retryable is always false and Details always empty, and the token uses the
        /// hyphenated D format.
        /// </summary>
        private IHttpActionResult Failure(
            HttpStatusCode status,
            string code,
            string message,
            Guid? operationId = null)
        {
            object requestId;
            Request.Properties.TryGetValue("ContentCentral.RequestId", out requestId);
            return Content(status, new IntegrationErrorResponse
            {
                RequestId = requestId as string ?? Guid.NewGuid().ToString("N"),
                Code = code,
                Message = message,
                Retryable = false,
                ReconciliationToken = operationId?.ToString("D"),
                Details = new Dictionary<string, object>()
            });
        }
    }
}
