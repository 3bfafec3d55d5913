#nullable enable
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    public sealed class SemanticSearchClient : ISemanticSearchClient, IDisposable
    {
        /// <summary>
        /// Applied to every cached handler, so this caps concurrent loopback connections per port
        /// and timeout pair.
        /// </summary>
        internal const int MaximumConnectionsPerServer = 512;
        /// <summary>
        /// Wrapping in Lazy with ExecutionAndPublication means that even if GetOrAdd races and
        /// builds two Lazy wrappers, only the stored one is ever evaluated, so one HttpClient
        /// exists per key.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Lazy<HttpClient>> SharedClients = new ConcurrentDictionary<string, Lazy<HttpClient>>(StringComparer.Ordinal);
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        private readonly SemanticClientConfiguration _configuration;
        private readonly HttpClient _httpClient;
        private readonly Action _ensureServiceRunning;
        /// <summary>
        /// When set, this replaces the synchronous service start check for every request.
        /// </summary>
        private readonly Func<CancellationToken, Task>? _beforeRequestAsync;

        public SemanticSearchClient(SemanticClientConfiguration configuration, TimeSpan? timeout = null, Action? ensureServiceRunning = null)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            // By default each request blocks while the Windows service is checked and, if stopped,
            // started.
            _ensureServiceRunning = ensureServiceRunning ?? (() => SemanticSearchServiceController.EnsureRunning());
            var effectiveTimeout = timeout ?? TimeSpan.FromSeconds(8);
            // Ticks keep differing timeouts apart: port 17834 with the default 8 seconds gives the
            // key "17834:80000000".
            var key = configuration.Port.ToString(CultureInfo.InvariantCulture) + ":" + effectiveTimeout.Ticks.ToString(CultureInfo.InvariantCulture);
            // Later client objects with the same port and timeout reuse this instance, including
            // its timeout and base address.
            _httpClient = SharedClients.GetOrAdd(key, _ => new Lazy<HttpClient>(
                () => CreateSharedClient(configuration.Port, effectiveTimeout),
                LazyThreadSafetyMode.ExecutionAndPublication)).Value;
        }

        /// <summary>
        /// requestTimeout is the same as timeout above; beforeRequestAsync, when given, runs before
        /// each request in place of the service start check.
        /// </summary>
        public SemanticSearchClient(SemanticClientConfiguration configuration, TimeSpan? requestTimeout, Func<CancellationToken, Task>? beforeRequestAsync)
            : this(configuration, requestTimeout)
        {
            // The chained constructor has already set the default start check; it is simply not
            // used while this hook is non-null, and a null hook keeps the default behaviour.
            _beforeRequestAsync = beforeRequestAsync;
        }

        /// <summary>
        /// When false, every operation throws a "disabled" exception before any network or service
        /// work.
        /// </summary>
        public bool Enabled => _configuration.Enabled;

        public Task<SemanticHealthResponse> GetHealthAsync(CancellationToken cancellationToken)
        {
            return SendAsync<SemanticHealthResponse>(HttpMethod.Get, "v1/health", null, cancellationToken);
        }

        public Task<SemanticCandidateResponse> SearchCandidatesAsync(SemanticCandidateRequest request, CancellationToken cancellationToken)
        {
            return SendAsync<SemanticCandidateResponse>(HttpMethod.Post, "v1/search/candidates", request, cancellationToken);
        }

        public Task<AuthorizedPassageResponse> GetAuthorizedPassagesAsync(AuthorizedPassageRequest request, CancellationToken cancellationToken)
        {
            return SendAsync<AuthorizedPassageResponse>(HttpMethod.Post, "v1/passages/authorized", request, cancellationToken);
        }

        public Task<SemanticIndexAcceptedResponse> IndexDocumentAsync(SemanticIndexDocumentRequest request, CancellationToken cancellationToken)
        {
            return SendAsync<SemanticIndexAcceptedResponse>(HttpMethod.Post, "v1/index/documents", request, cancellationToken);
        }

        public async Task DeleteDocumentAsync(Guid documentId, CancellationToken cancellationToken)
        {
            // Using object? as the result type makes SendAsync skip reading the response body.
            await SendAsync<object?>(HttpMethod.Delete, "v1/index/documents/" + documentId.ToString("D"), null, cancellationToken).ConfigureAwait(false);
        }

        public async Task RecordCatalogInventoryPageAsync(SemanticCatalogInventoryPageRequest request, CancellationToken cancellationToken)
        {
            await SendAsync<object?>(HttpMethod.Post, "v1/index/reconciliation/catalog/page", request, cancellationToken).ConfigureAwait(false);
        }

        public Task<SemanticCatalogReconciliationResponse> CompleteCatalogReconciliationAsync(
            SemanticCatalogReconciliationRequest request,
            CancellationToken cancellationToken)
        {
            return SendAsync<SemanticCatalogReconciliationResponse>(
                HttpMethod.Post,
                "v1/index/reconciliation/catalog/complete",
                request,
                cancellationToken);
        }

        public Task<SemanticCatalogSetReconciliationResponse> ReconcileCatalogSetAsync(
            SemanticCatalogSetReconciliationRequest request,
            CancellationToken cancellationToken)
        {
            return SendAsync<SemanticCatalogSetReconciliationResponse>(
                HttpMethod.Post,
                "v1/index/reconciliation/catalogs/complete",
                request,
                cancellationToken);
        }

        public Task<SemanticAdminStatusResponse> GetAdminStatusAsync(CancellationToken cancellationToken)
        {
            // Admin operations send the admin key header in addition to the normal key.
            return SendAsync<SemanticAdminStatusResponse>(HttpMethod.Get, "v1/admin/status", null, cancellationToken, requiresAdminCredential: true);
        }

        public Task<SemanticBackfillAdmissionResponse> GetBackfillAdmissionAsync(CancellationToken cancellationToken)
        {
            return SendAsync<SemanticBackfillAdmissionResponse>(HttpMethod.Get, "v1/index/backfill/admission", null, cancellationToken);
        }

        public Task<SemanticBackfillScheduleResponse> SaveBackfillScheduleAsync(SemanticBackfillScheduleRequest request, CancellationToken cancellationToken)
        {
            return SendAsync<SemanticBackfillScheduleResponse>(HttpMethod.Put, "v1/admin/backfill/schedule", request, cancellationToken, requiresAdminCredential: true);
        }

        public Task<SemanticFailedJobsResponse> GetFailedJobsAsync(int take, CancellationToken cancellationToken)
        {
            return SendAsync<SemanticFailedJobsResponse>(
                HttpMethod.Get,
                "v1/admin/failures?take=" + Math.Max(1, Math.Min(200, take)),
                null,
                cancellationToken);
        }

        public Task<SemanticJobOperationResponse> RetryFailedJobsAsync(SemanticJobOperationRequest request, CancellationToken cancellationToken)
        {
            return SendAsync<SemanticJobOperationResponse>(HttpMethod.Post, "v1/admin/failures/retry", request, cancellationToken, requiresAdminCredential: true);
        }

        public Task<SemanticJobOperationResponse> CancelJobsAsync(SemanticJobOperationRequest request, CancellationToken cancellationToken)
        {
            return SendAsync<SemanticJobOperationResponse>(HttpMethod.Post, "v1/admin/jobs/cancel", request, cancellationToken, requiresAdminCredential: true);
        }

        public Task<SemanticCapacityBenchmarkResponse> RunCapacityBenchmarkAsync(
            SemanticCapacityBenchmarkRequest request,
            CancellationToken cancellationToken)
        {
            return SendAsync<SemanticCapacityBenchmarkResponse>(
                HttpMethod.Post,
                "v1/admin/capacity/benchmark",
                request,
                cancellationToken,
                requiresAdminCredential: true);
        }

        public Task<SemanticGenerationPreparationResponse> PrepareComponentGenerationAsync(
            ComponentActivationDescriptor descriptor,
            CancellationToken cancellationToken)
        {
            return SendAsync<SemanticGenerationPreparationResponse>(
                HttpMethod.Post,
                "v1/admin/generations/prepare-component",
                descriptor,
                cancellationToken,
                requiresAdminCredential: true);
        }

        public async Task ActivateGenerationAsync(ActivateGenerationRequest request, CancellationToken cancellationToken)
        {
            await SendAsync<object?>(
                HttpMethod.Post,
                "v1/admin/generations/activate",
                request,
                cancellationToken,
                requiresAdminCredential: true).ConfigureAwait(false);
        }

        public async Task AbandonGenerationAsync(ActivateGenerationRequest request, CancellationToken cancellationToken)
        {
            await SendAsync<object?>(
                HttpMethod.Post,
                "v1/admin/generations/abandon",
                request,
                cancellationToken,
                requiresAdminCredential: true).ConfigureAwait(false);
        }

        public async Task RollbackGenerationAsync(ActivateGenerationRequest request, CancellationToken cancellationToken)
        {
            await SendAsync<object?>(
                HttpMethod.Post,
                "v1/admin/generations/rollback",
                request,
                cancellationToken,
                requiresAdminCredential: true).ConfigureAwait(false);
        }

        public Task<SemanticComponentRemovalResponse> RemoveComponentAsync(
            string componentId,
            string version,
            CancellationToken cancellationToken)
        {
            return SendAsync<SemanticComponentRemovalResponse>(
                HttpMethod.Delete,
                "v1/admin/components/" + Uri.EscapeDataString(componentId) + "/" + Uri.EscapeDataString(version),
                null,
                cancellationToken,
                requiresAdminCredential: true);
        }

        public async Task SetPausedAsync(bool paused, CancellationToken cancellationToken)
        {
            // An empty anonymous object serializes to {}, so the POST always carries a JSON body;
            // the flag only chooses the path.
            await SendAsync<object?>(HttpMethod.Post, paused ? "v1/admin/pause" : "v1/admin/resume", new { }, cancellationToken, requiresAdminCredential: true).ConfigureAwait(false);
        }

        private async Task<T> SendAsync<T>(HttpMethod method, string relativeUri, object? body, CancellationToken cancellationToken, bool requiresAdminCredential = false)
        {
            // Not retryable, since a disabled configuration will not change between attempts.
            if (!Enabled)
            {
                throw new SemanticClientException("disabled", HttpStatusCode.ServiceUnavailable, false);
            }
            try
            {
                if (_beforeRequestAsync != null)
                {
                    await _beforeRequestAsync(cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    _ensureServiceRunning();
                }
            }
            catch (SemanticSearchServiceException ex)
            {
                // Only a service start failure is mapped to "unreachable"; other exceptions from
                // the hook, such as cancellation, propagate as they are.
                throw new SemanticClientException("unreachable", HttpStatusCode.ServiceUnavailable, true, ex);
            }

            using var request = new HttpRequestMessage(method, relativeUri);
            // Headers are added without format validation; the request is still sent if one is
            // rejected.
            request.Headers.TryAddWithoutValidation("X-CC-Semantic-Key", _configuration.ApiKey);
            if (requiresAdminCredential)
            {
                request.Headers.TryAddWithoutValidation("X-CC-Semantic-Admin-Key", _configuration.AdminApiKey);
            }
            // A new id on every call, with the time in whole UTC Unix seconds and invariant
            // digits.
            request.Headers.TryAddWithoutValidation("X-CC-Request-Id", Guid.NewGuid().ToString("D"));
            request.Headers.TryAddWithoutValidation("X-CC-Request-Time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
            // GET and DELETE calls pass null, so they carry no content at all.
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
            }

            try
            {
                // Returns once headers arrive; the body is read separately below.
                using var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                // Disposing the response on cancellation interrupts a pending body read that does
                // not itself take the token.
                using var cancellationRegistration = cancellationToken.Register(() => response.Dispose());
                // Register runs the callback at once if the token was already cancelled, so this
                // stops work on a response that is already disposed.
                cancellationToken.ThrowIfCancellationRequested();
                if (!response.IsSuccessStatusCode)
                {
                    // Only 5xx, 408 and 429 count as retryable: 503 is retryable while 404 or 401
                    // is not.
                    var retryable = (int)response.StatusCode >= 500 || response.StatusCode == HttpStatusCode.RequestTimeout || response.StatusCode == (HttpStatusCode)429;
                    var code = "service_error";
                    try
                    {
                        // The service's "code" field replaces the generic code; an empty, non-JSON
                        // or non-object body throws JsonException and keeps "service_error".
                        JObject? errorBody = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        code = errorBody?.Value<string>("code") ?? code;
                    }
                    catch (JsonException)
                    {
                    }
                    throw new SemanticClientException(code, response.StatusCode, retryable);
                }

                // A 204 returns default even for typed calls, which is null for reference result
                // types.
                if (response.StatusCode == HttpStatusCode.NoContent || typeof(T) == typeof(object))
                {
                    return default(T)!;
                }

                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    var deserialized = JsonConvert.DeserializeObject<T>(json, JsonSettings);
                    // A body of the JSON literal null deserializes to null and is treated like
                    // malformed JSON.
                    if (deserialized == null)
                    {
                        throw new SemanticClientException("invalid_response", response.StatusCode, true);
                    }
                    return deserialized;
                }
                catch (JsonException ex)
                {
                    // Marked retryable and tagged with the success status that came with the
                    // unreadable body.
                    throw new SemanticClientException("invalid_response", response.StatusCode, true, ex);
                }
            }
            catch (TaskCanceledException ex) when (!cancellationToken.IsCancellationRequested)
            {
                throw new SemanticClientException("timeout", HttpStatusCode.RequestTimeout, true, ex);
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested)
            {
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
            catch (HttpRequestException ex)
            {
                // Connection refused and similar transport failures while the service is down map
                // to the same code as a failed start.
                throw new SemanticClientException("unreachable", HttpStatusCode.ServiceUnavailable, true, ex);
            }
        }

        private static HttpClient CreateSharedClient(int port, TimeSpan timeout)
        {
            // Loopback traffic bypasses any proxy, keeps no cookies and accepts gzip or deflate
            // compressed responses.
            var httpClient = new HttpClient(new HttpClientHandler
            {
                UseProxy = false,
                UseCookies = false,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                MaxConnectionsPerServer = MaximumConnectionsPerServer
            }, disposeHandler: true);
            // Only the IPv4 loopback address is used, whatever host the service may also listen
            // on.
            httpClient.BaseAddress = new Uri("http://127.0.0.1:" + port.ToString() + "/", UriKind.Absolute);
            httpClient.Timeout = timeout;
            return httpClient;
        }

        public void Dispose()
        {
            // Process-wide clients are shared across client objects and are
            // intentionally never disposed by a single consumer.
        }
    }

    /// <summary>
    /// Message holds only the short code, so callers branch on Code, StatusCode and Retryable.
    /// </summary>
    public sealed class SemanticClientException : Exception
    {
        public SemanticClientException(string code, HttpStatusCode statusCode, bool retryable, Exception? innerException = null)
            : base(code, innerException)
        {
            Code = code;
            StatusCode = statusCode;
            Retryable = retryable;
        }

        public string Code { get; }
        public HttpStatusCode StatusCode { get; }
        public bool Retryable { get; }
    }
}
