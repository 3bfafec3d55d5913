/*
 * Serves a loopback-only POST endpoint through which a local caller checks a grant's status,
 * searches documents, reads a document's metadata, or pages through a document's extracted text.
 * Each call passes, in order, an address check, an operation check, a process-wide concurrency
 * slot, a signed-proof and nonce check over the raw body, a database target binding check and
 * grant resolution. After that the per-user in-flight limit applies and the operation runs. Search
 * continuations are kept on the server in the ASP.NET cache, tied to the grant and to the exact
 * query and eligible type set. State shared across requests lives in static fields guarded by
 * their own locks. The finally block of Read releases the slot and the per-user counter and writes
 * the audit entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Caching;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.ClaudeConnect;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Api.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public sealed class ClaudeBridgeController : ApiController
    {
        /// <summary>
        /// Maps each accepted nonce to the Unix second it was first seen. A nonce reused while its
        /// entry remains is rejected, and entries older than 70 seconds are pruned on each request
        /// whose proof verifies.
        /// </summary>
        private static readonly ConcurrentDictionary<string, long> Nonces =
            new ConcurrentDictionary<string, long>();
        /// <summary>
        /// Caps concurrent requests across the process at 8. A slot is taken without waiting and is
        /// released only in the finally block of Read.
        /// </summary>
        private static readonly SemaphoreSlim Capacity = new SemaphoreSlim(8, 8);
        /// <summary>
        /// Counts in-flight requests per user, guarded by UserRequestLock. A user's key is removed
        /// when its count would drop to zero, so the dictionary holds only users with active
        /// requests.
        /// </summary>
        private static readonly Dictionary<Guid, int> UserRequests =
            new Dictionary<Guid, int>();
        private static readonly object UserRequestLock = new object();
        /// <summary>
        /// Guards CursorKeys together with the cache inserts and removals tied to it, so the queue
        /// and the cache entries it tracks change together.
        /// </summary>
        private static readonly object CursorLock = new object();
        /// <summary>
        /// Holds cursor cache keys in insertion order, so the oldest can be evicted first once 256
        /// are tracked.
        /// </summary>
        private static readonly Queue<string> CursorKeys =
            new Queue<string>();

        /// <summary>
        /// Holds search continuation state on the server, stored in the cache under "ClaudeCursor:"
        /// plus a random key. It records the grant it was issued to, the serialized query and
        /// eligible type set it was issued for, the next page index, and the search layer's own
        /// continuation token.
        /// </summary>
        private sealed class Cursor
        {
            public Guid GrantId;
            public string Scope;
            public int Page;
            public string Inner;
        }

        /// <summary>
        /// Gives the shape of the JSON request body. Arguments carries the values each operation
        /// needs, such as query, documentId, offset, versionId and continuation.
        /// </summary>
        private sealed class BridgeRequest
        {
            public Guid GrantId { get; set; }
            public Guid UserId { get; set; }
            public string ClientId { get; set; }
            public string TargetBinding { get; set; }
            public JObject Arguments { get; set; }
        }

        // POST /api/claude/internal/{operation}
        [HttpPost]
        [Route("api/claude/internal/{operation}")]
        public async Task<IHttpActionResult> Read(
            string operation, CancellationToken cancellationToken)
        {
            // Any caller whose address does not parse or is not a loopback address gets 404 before
            // any slot is taken.
            IPAddress remote;
            if (!System.Net.IPAddress.TryParse(
                    System.Web.HttpContext.Current.Request.UserHostAddress,
                    out remote) || !System.Net.IPAddress.IsLoopback(remote))
                return NotFound();
            if (operation != "grant-status" && operation != "search"
                && operation != "document" && operation != "text")
                return NotFound();
            // A zero timeout makes this a non-blocking try: with all 8 slots busy the caller gets
            // 429 at once. Every return after this point goes through the finally block that
            // releases the slot.
            if (!await Capacity.WaitAsync(0, cancellationToken))
                return StatusCode((HttpStatusCode)429);
            // These locals feed the finally block. activeUser is set only once the per-user
            // counter was raised, and auditUser only once a grant resolved. phase names the last
            // stage started, so a failure report can say where it stopped.
            Guid? activeUser = null;
            User auditUser = null;
            BridgeRequest auditRequest = null;
            Guid? auditDocument = null;
            string auditOutcome = "rejected";
            string phase = "validate-request";
            try
            {
                var config = ClaudeConnectorConfiguration.Read();
                // A declared length over 65536 bytes is refused up front, and the header may be
                // absent. The body is then read through ReadBoundedAsync with the same 65536
                // limit.
                if (config == null || Request.Content == null ||
                    (Request.Content.Headers.ContentLength ?? 0) > 65536)
                    return NotFound();
                var stream = await Request.Content.ReadAsStreamAsync();
                var body = await ClaudeProxyController.ReadBoundedAsync(
                    stream, 65536, cancellationToken);
                var nonce = Header("X-ContentCentral-Connector-Nonce");
                var timeValue = Header("X-ContentCentral-Connector-Time");
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                long timestamp;
                // NumberStyles.None accepts only plain digits, so signs, spaces and separators
                // fail the parse. The proof covers the method, path and query, timestamp, nonce
                // and the raw body bytes, and it is checked before the body is deserialized.
                if (!long.TryParse(timeValue, NumberStyles.None,
                        CultureInfo.InvariantCulture, out timestamp)
                    || !ConnectorProtocol.VerifyProof(config.Key, "POST",
                        Request.RequestUri.PathAndQuery, timestamp, nonce,
                        body, Header("X-ContentCentral-Connector-Proof"), now))
                    return NotFound();
                long removed;
                // Pruning happens before the replay check. Example: with now at 1000, a nonce
                // stored at 929 is removed and one stored at 930 stays, so a reuse of the latter
                // is still refused.
                foreach (var expired in Nonces.Where(
                    item => item.Value < now - 70).ToList())
                    Nonces.TryRemove(expired.Key, out removed);
                // Once 10000 nonces are held, every new request is refused until older entries age
                // out. TryAdd fails for a nonce already present, which is what rejects a replay.
                if (Nonces.Count >= 10000 || !Nonces.TryAdd(nonce, now))
                    return NotFound();
                // TypeNameHandling.None keeps the body from naming types to instantiate. MaxDepth
                // 12 rejects deeper nesting with a JsonException, which the catch block reports as
                // invalid-message.
                var request = JsonConvert.DeserializeObject<BridgeRequest>(
                    Encoding.UTF8.GetString(body),
                    new JsonSerializerSettings
                    {
                        MaxDepth = 12,
                        TypeNameHandling = TypeNameHandling.None
                    });
                if (request == null || request.Arguments == null)
                    return BadRequest();
                // The request must carry a binding computed from the connector key and this
                // server's default database source and catalog. A request made for another
                // database is refused.
                var database = new System.Data.SqlClient.SqlConnectionStringBuilder(
                    DB.EsDefaultConnectionString);
                if (request.TargetBinding != ConnectorProtocol
                    .DatabaseTargetBinding(
                        config.Key, database.DataSource, database.InitialCatalog))
                    return NotFound();
                // grant-status resolves the user with no scope, search needs documents.search, and
                // document and text both need documents.read.
                var scope = operation == "grant-status" ? null
                    : operation == "search" ? "documents.search"
                    : "documents.read";
                phase = "resolve-user";
                var user = new ClaudeConnectionStore().ResolveActiveUser(
                    request.GrantId, request.UserId, request.ClientId, scope);
                // Grant-status answers before the per-user limit and before any audit entry; it says
                // whether the grant still resolves to an active user, and that the target was verified above.
                if (operation == "grant-status")
                    return Ok(new
                    {
                        active = user != null,
                        enabled = true,
                        targetVerified = true
                    });
                // From here on the user is known, so the finally block writes an audit entry even
                // for a request turned away by the per-user limit below.
                if (user == null) return StatusCode(HttpStatusCode.Unauthorized);
                auditUser = user;
                auditRequest = request;
                // At most 2 requests per user run at once. A third gets 429 without setting
                // activeUser, so the finally block does not decrement a count it never raised.
                lock (UserRequestLock)
                {
                    int count;
                    UserRequests.TryGetValue(user.Id.Value, out count);
                    if (count >= 2) return StatusCode((HttpStatusCode)429);
                    UserRequests[user.Id.Value] = count + 1;
                    activeUser = user.Id.Value;
                }
                if (operation == "search")
                {
                    phase = "search";
                    var searchResult = await SearchAsync(request, user, config,
                        cancellationToken);
                    // Only a BadRequestResult counts as rejected. Other results, including the
                    // prompt to search again after a stale continuation, are audited as completed.
                    auditOutcome = searchResult is
                        System.Web.Http.Results.BadRequestResult
                        ? "rejected" : "completed";
                    return searchResult;
                }
                Guid documentId;
                if (!Guid.TryParse((string)request.Arguments["documentId"],
                        out documentId)) return BadRequest();
                phase = "load-readable-document";
                // Each of these comes back as null: a missing document, one with no type or an
                // unloadable type, one whose type requires a reason for access, and one the user
                // cannot read. The caller gets the same unavailable reply for all of them.
                var document = LoadReadable(user, documentId);
                if (document == null)
                {
                    auditOutcome = "unavailable";
                    return Ok(new
                    {
                        unavailable = true,
                        message =
                            "This document is unavailable to this connection."
                    });
                }
                auditDocument = documentId;
                if (operation == "document")
                {
                    phase = "map-document";
                    auditOutcome = "completed";
                    return Ok(Metadata(DocumentMapper.MapToDto(document,
                        user.Id.Value, null, null, null, null), config));
                }
                phase = "read-text";
                // A first read may omit versionId and starts at offset 0. Any later offset must
                // carry the versionId returned earlier, and in either case the current major
                // version must have an Id.
                var offsetValue = (int?)request.Arguments["offset"] ?? 0;
                var versionArgument = (string)request.Arguments["versionId"];
                Guid requestedVersionId;
                Guid? selectedVersionId =
                    document.CurrentVersionMajor.Id;
                if (offsetValue < 0 || offsetValue > 2147459646 ||
                    !document.CurrentVersionMajor.Id.HasValue ||
                    (offsetValue > 0 && versionArgument == null) ||
                    (versionArgument != null &&
                     !Guid.TryParse(versionArgument, out requestedVersionId)))
                    return BadRequest();
                // When the caller's versionId differs from the current major version, the offsets
                // it holds belong to other text. It is told to start over rather than given text
                // from a different version.
                if (versionArgument != null && Guid.Parse(versionArgument) !=
                    document.CurrentVersionMajor.Id.Value)
                {
                    auditOutcome = "changed";
                    return Ok(new
                    {
                        changed = true,
                        message =
                            "This document changed. Read again from the beginning."
                    });
                }
                var read = await ClaudeDocumentTextReader.ReadAsync(
                    document.CurrentVersionMajor, offsetValue, cancellationToken);
                // For PDF sources the grant is resolved again and the document reloaded after
                // extraction, because the permission check ran before the read. If access was lost
                // meanwhile the reply is unavailable. If the current version moved away from the
                // one captured before reading, the reply is changed.
                if (read.Source == "pdf")
                {
                    var before = new ClaudeConnectionStore().ResolveActiveUser(
                        request.GrantId, request.UserId, request.ClientId,
                        "documents.read");
                    var reloaded = before == null ? null :
                        LoadReadable(before, documentId);
                    if (reloaded == null)
                    {
                        auditOutcome = "unavailable";
                        return Ok(new
                        {
                            unavailable = true,
                            message =
                                "This document is unavailable to this connection."
                        });
                    }
                    if (reloaded.CurrentVersionMajor.Id != selectedVersionId)
                    {
                        auditOutcome = "changed";
                        return Ok(new
                        {
                            changed = true,
                            message =
                                "This document changed. Read again from the beginning."
                        });
                    }
                }
                // The audit outcome takes the reader's own status. nextOffset is what the caller
                // sends back, with this versionId, to get the next chunk.
                auditOutcome = read.Status;
                return Ok(new
                {
                    documentId,
                    versionId = document.CurrentVersionMajor.Id,
                    text = read.Text,
                    textAvailable = read.TextAvailable,
                    nextOffset = read.NextOffset,
                    source = read.Source,
                    status = read.Status,
                    readLimitReached = read.ReadLimitReached,
                    message = read.Message,
                    documentUrl = DocumentUrl(config, documentId.ToString("D"))
                });
            }
            catch (Exception exception)
                when (!cancellationToken.IsCancellationRequested)
            {
                // The filter lets exceptions through when the request was cancelled, so only other
                // failures become 503 here. The report names the phase and a coarse category,
                // never the exception text. Event log failures are swallowed so that reporting
                // cannot replace the 503 reply.
                auditOutcome = "failed";
                var failure = "Claude Connect could not complete a read. Phase: " +
                    phase + ". Category: " + FailureCategory(exception) + ".";
                System.Diagnostics.Trace.TraceError(failure);
                try
                {
                    System.Diagnostics.EventLog.WriteEntry("CyvaVo", failure,
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch (Exception)
                {
                }
                return Content(HttpStatusCode.ServiceUnavailable,
                    new { status = "temporarily_unavailable" });
            }
            finally
            {
                // An audit entry is written only when a user resolved, and it is marked cancelled
                // if the token fired. The per-user count is then undone, and the slot is released
                // last.
                if (auditUser != null)
                    RecordConnectionRead(auditUser, auditRequest, operation,
                        cancellationToken.IsCancellationRequested
                        ? "cancelled" : auditOutcome, auditDocument);
                if (activeUser.HasValue)
                    lock (UserRequestLock)
                    {
                        // A count of 1 means this was the user's only request, so the key is
                        // removed instead of being left at zero.
                        if (UserRequests[activeUser.Value] == 1)
                            UserRequests.Remove(activeUser.Value);
                        else --UserRequests[activeUser.Value];
                    }
                Capacity.Release();
            }
        }

        /// <summary>
        /// Checks run in order with is, so subclasses fall into their base type's category. For
        /// example, an ObjectDisposedException derives from InvalidOperationException and reports
        /// invalid-state.
        /// </summary>
        private static string FailureCategory(Exception exception)
        {
            if (exception is System.Data.SqlClient.SqlException)
                return "database";
            if (exception is TimeoutException)
                return "timeout";
            if (exception is InvalidOperationException)
                return "invalid-state";
            if (exception is NullReferenceException)
                return "missing-state";
            if (exception is JsonException)
                return "invalid-message";
            if (exception is UnauthorizedAccessException)
                return "access";
            return "unexpected";
        }

        /// <summary>
        /// Writes one log entry per audited request. Any failure is swallowed after a trace
        /// message, so the audit never changes the response the caller gets.
        /// </summary>
        private static void RecordConnectionRead(User user,
            BridgeRequest request, string operation, string outcome,
            Guid? documentId)
        {
            try
            {
                var entry = new LogEntry();
                entry.AddNew();
                entry.UserId = user.Id.Value;
                entry.DomainUserName = user.DomainUserName ?? string.Empty;
                // The address is fixed to loopback because Read accepts only loopback callers.
                entry.IPAddress = "127.0.0.1";
                // search is logged as a Search action, and document and text reads are logged as
                // View.
                entry.Action = operation == "search"
                    ? LogEntry.ActionType.Search.ToString()
                    : LogEntry.ActionType.View.ToString();
                entry.Details = JsonConvert.SerializeObject(new
                {
                    Source = "Claude Connect",
                    request.GrantId,
                    request.ClientId,
                    Operation = operation,
                    Outcome = outcome,
                    DocumentId = documentId
                });
                entry.Save();
            }
            catch (Exception)
            {
                System.Diagnostics.Trace.TraceError(
                    "Content Central could not record a Claude Connect read audit entry.");
            }
        }

        private async Task<IHttpActionResult> SearchAsync(BridgeRequest request,
            User user, ClaudeConnectorConfiguration config,
            CancellationToken token)
        {
            // The query must be non-blank and at most 1000 characters. catalogId and
            // documentTypeId are optional but must be GUIDs when present.
            var query = (string)request.Arguments["query"];
            if (string.IsNullOrWhiteSpace(query) || query.Length > 1000)
                return BadRequest();
            var catalog = (string)request.Arguments["catalogId"];
            var docType = (string)request.Arguments["documentTypeId"];
            Guid parsed;
            if (catalog != null && !Guid.TryParse(catalog, out parsed) ||
                docType != null && !Guid.TryParse(docType, out parsed))
                return BadRequest();
            // Eligible types are those the user may search, minus any that requires a reason for
            // access, narrowed to the requested catalog and type. Sorting the IDs makes the same
            // set serialize the same way each time.
            var eligibleTypes = new DocTypeCollection();
            eligibleTypes.LoadBySpecifiedPermission(user, "AllowDocSearch", true);
            var eligible = eligibleTypes
                .Where(type => type.Id.HasValue &&
                    type.RequireReasonForAccessInSearchAndFolderBrowser != true &&
                    (catalog == null || type.CatalogId == Guid.Parse(catalog)) &&
                    (docType == null || type.Id == Guid.Parse(docType)))
                .Select(type => type.Id.Value.ToString("D")).OrderBy(id => id).ToList();
            // With no eligible type nothing can be returned, so the search service is not called.
            if (eligible.Count == 0)
                return Ok(new { results = new object[0], nextCursor = (string)null });
            // The scope string records the query and the eligible set. A cursor resumes only when
            // both match, so a change in permissions or query makes it stale.
            var scope = JsonConvert.SerializeObject(
                new { query = query, eligible = eligible });
            var continuation = (string)request.Arguments["continuation"];
            Cursor cursor = null;
            if (continuation != null)
            {
                // The continuation must be a GUID in the 32-digit N format. An unknown or expired
                // cursor, one from another grant, or one whose scope changed gets a changed reply
                // telling the caller to search again.
                if (!Guid.TryParseExact(continuation, "N", out parsed))
                    return BadRequest();
                cursor = System.Web.HttpRuntime.Cache["ClaudeCursor:" + continuation]
                    as Cursor;
                if (cursor == null || cursor.GrantId != request.GrantId ||
                    cursor.Scope != scope)
                    return Ok(new
                    {
                        changed = true,
                        message =
                            "Search again because this continuation expired or access changed."
                    });
            }
            IHttpActionResult result;
            using (var search = CreateSearchController(Request))
            {
                // Pages hold 25 documents. A cursor supplies the page index and the search layer's
                // continuation token; without one the search starts at page 0.
                var found = await search.SearchForConnectorAsync(new PowerSearchRequest
                {
                    FullTextQuery = query,
                    DocTypeIds = eligible,
                    CatalogId = catalog,
                    PageSize = 25,
                    PageIndex = cursor == null ? 0 : cursor.Page,
                    ContinuationToken = cursor == null ? null : cursor.Inner,
                    IncludeFieldValues = false
                }, user, token);
            // Hits are filtered again here: records are loaded by ID, those whose type is outside
            // the eligible set are dropped, and only IDs the user can read remain. Results keep
            // the order the search returned.
            var candidates = (found.Documents ??
                new List<DocumentDto>())
                .Where(dto => Guid.TryParse(dto.Id, out parsed))
                .Select(dto => Guid.Parse(dto.Id)).ToList();
            var candidateRecords = ReactApiController.LoadDocumentsByIds(candidates);
            var eligibleIds = new HashSet<Guid>(eligible.Select(Guid.Parse));
            var visible = ReactApiController.GetReadableDocumentIds(user,
                candidateRecords.Values.Where(document =>
                    document.DocTypeId.HasValue &&
                    eligibleIds.Contains(document.DocTypeId.Value)));
            var results = new List<object>();
            foreach (var dto in found.Documents ??
                new List<DocumentDto>())
            {
                Guid id;
                if (Guid.TryParse(dto.Id, out id) && visible.Contains(id))
                    results.Add(Metadata(dto, config));
            }
            string next = null;
            // When HasMore is absent it is derived from the page position. Example: PageIndex 0,
            // PageSize 25 and TotalCount 30 give 25 < 30, so a cursor is issued; with TotalCount
            // 25 it is not.
            var more = found.HasMore ?? (((found.PageIndex + 1) * found.PageSize)
                < found.TotalCount);
            if (more)
            {
                // The cursor key is a fresh random GUID, and the entry expires 5 minutes after
                // insertion whether or not it is used. At 256 tracked keys the oldest are removed
                // from the cache first, whether or not they already expired.
                next = Guid.NewGuid().ToString("N");
                var cursorKey = "ClaudeCursor:" + next;
                lock (CursorLock)
                {
                    while (CursorKeys.Count >= 256)
                        System.Web.HttpRuntime.Cache.Remove(CursorKeys.Dequeue());
                    System.Web.HttpRuntime.Cache.Insert(cursorKey, new Cursor
                    {
                        GrantId = request.GrantId,
                        Scope = scope,
                        Page = found.PageIndex + 1,
                        Inner = found.ContinuationToken
                    }, null, DateTime.UtcNow.AddMinutes(5),
                        System.Web.Caching.Cache.NoSlidingExpiration);
                    CursorKeys.Enqueue(cursorKey);
                }
            }
            result = Ok(new
            {
                results = results,
                nextCursor = next,
                limitReached = found.CandidateLimitReached
            });
            }
            return result;
        }

        /// <summary>
        /// Builds a SearchController that shares this request's context, message and configuration.
        /// The caller disposes it.
        /// </summary>
        internal static SearchController CreateSearchController(
            HttpRequestMessage request)
        {
            return new SearchController
            {
                RequestContext = request.GetRequestContext(),
                Request = request,
                Configuration = request.GetConfiguration()
            };
        }

        /// <summary>
        /// Returns the document only if it and its type load, the type does not require a reason
        /// for access, and the user can read it; otherwise it returns null.
        /// </summary>
        private static Document LoadReadable(User user, Guid id)
        {
            var document = new Document();
            if (!document.LoadByPrimaryKey(id) || !document.DocTypeId.HasValue)
                return null;
            var type = new DocType();
            if (!type.LoadByPrimaryKey(document.DocTypeId.Value) ||
                type.RequireReasonForAccessInSearchAndFolderBrowser == true)
                return null;
            var readable = ReactApiController.GetReadableDocumentIds(user,
                new[] { document });
            return readable.Contains(id) ? document : null;
        }

        /// <summary>
        /// Resolves the document detail path against the configured public application address.
        /// Guid.Parse throws if id is not a GUID.
        /// </summary>
        private static string DocumentUrl(ClaudeConnectorConfiguration config,
            string id)
        {
            return new Uri(config.PublicApplication,
                DocumentMapper.BuildDocumentDetailRelativeUrl(
                    Guid.Parse(id))).AbsoluteUri;
        }

        /// <summary>
        /// Limits what the caller sees to these identity, naming, page count and date fields, plus
        /// a link to the document page.
        /// </summary>
        private static object Metadata(DocumentDto dto,
            ClaudeConnectorConfiguration config)
        {
            return new
            {
                id = dto.Id,
                name = dto.Name,
                catalog = dto.CatalogName,
                catalogId = dto.CatalogId,
                documentType = dto.DocTypeName,
                documentTypeId = dto.DocTypeId,
                pageCount = dto.PageCount,
                createdAt = dto.CreatedDate,
                modifiedAt = dto.ModifiedDate,
                documentUrl = DocumentUrl(config, dto.Id)
            };
        }

        /// <summary>
        /// Returns the header value only when exactly one value is present. Absent or repeated
        /// headers give null.
        /// </summary>
        private string Header(string name)
        {
            IEnumerable<string> values;
            return Request.Headers.TryGetValues(name, out values) &&
                values.Count() == 1 ? values.Single() : null;
        }
    }
}
