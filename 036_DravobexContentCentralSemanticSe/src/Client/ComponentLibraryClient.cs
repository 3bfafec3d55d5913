/*
 * Calls a component library service over HTTP on the loopback address at a configured port,
 * mapping each public operation to a fixed GET or POST path with no request body. Every operation
 * funnels through SendAsync, which refuses to run while the configuration is disabled, stamps key,
 * request-id and Unix-time headers, and deserializes the JSON reply into the requested type. The
 * failures it handles come back as ComponentLibraryClientException with a short code, an HTTP
 * status and a retryable flag. The single HttpClient and its handler live as long as the object
 * and are released by Dispose.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    public sealed class ComponentLibraryClient : IComponentLibraryClient
    {
        /// <summary>
        /// Shared by every instance for both success and problem bodies; skipping JSON nulls on
        /// read leaves property initializers in place, so a null list in a reply stays an empty
        /// array rather than becoming null.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings =
            new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };

        /// <summary>
        /// Carries the configured key; the request-id and time header names match the strings in
        /// SemanticProtocol, while this key header differs from the semantic one.
        /// </summary>
        private const string ApiKeyHeader = "X-CC-Component-Key";
        private const string RequestIdHeader = "X-CC-Request-Id";
        private const string RequestTimeHeader = "X-CC-Request-Time";

        private readonly ComponentClientConfiguration _configuration;
        private readonly HttpClient _httpClient;

        public ComponentLibraryClient(
            ComponentClientConfiguration configuration,
            TimeSpan? timeout = null)
        {
            _configuration = configuration
                ?? throw new ArgumentNullException("configuration");
            // Proxy, redirects, cookies and automatic decompression are all switched off, so each
            // request goes straight to the loopback port and a 3xx reply comes back as-is, landing
            // in the non-success branch of SendAsync.
            var handler = new HttpClientHandler
            {
                UseProxy = false,
                AutomaticDecompression = DecompressionMethods.None,
                AllowAutoRedirect = false,
                UseCookies = false
            };
            // Passing true makes the HttpClient own and dispose the handler. The trailing slash on
            // the base address lets relative paths such as v1/components resolve under the root;
            // the timeout defaults to 15 seconds when none is given.
            _httpClient = new HttpClient(handler, true)
            {
                BaseAddress = new Uri("http://127.0.0.1:" + configuration.Port.ToString() + "/", UriKind.Absolute),
                Timeout = timeout.HasValue ? timeout.Value : TimeSpan.FromSeconds(15)
            };
        }

        /// <summary>
        /// Re-read from the configuration on each access, so SendAsync sees the current value
        /// rather than one captured at construction.
        /// </summary>
        public bool Enabled
        {
            get { return _configuration.Enabled; }
        }

        public Task<ComponentServiceResponse> GetStatusAsync(
            CancellationToken cancellationToken)
        {
            return SendAsync<ComponentServiceResponse>(
                HttpMethod.Get,
                "v1/components",
                cancellationToken);
        }

        public Task<ComponentDiagnosticsResponse> GetDiagnosticsAsync(
            CancellationToken cancellationToken)
        {
            return SendAsync<ComponentDiagnosticsResponse>(
                HttpMethod.Get,
                "v1/diagnostics",
                cancellationToken);
        }

        public Task<ComponentServiceResponse> RefreshCatalogAsync(
            CancellationToken cancellationToken)
        {
            return SendAsync<ComponentServiceResponse>(
                HttpMethod.Post,
                "v1/catalog/refresh",
                cancellationToken);
        }

        public Task<ComponentOperationResponse> InstallAsync(
            string componentId,
            string version,
            CancellationToken cancellationToken)
        {
            // Each segment is percent-escaped, so an id such as a/b is sent as a%2Fb and stays one
            // segment; a null id or version makes Uri.EscapeDataString throw ArgumentNullException
            // before SendAsync runs, even while disabled.
            return SendAsync<ComponentOperationResponse>(
                HttpMethod.Post,
                "v1/components/" + Uri.EscapeDataString(componentId)
                    + "/" + Uri.EscapeDataString(version) + "/install",
                cancellationToken);
        }

        public Task<OfflineTransferOperationResponse> ImportOfflineAsync(
            string mediaId,
            CancellationToken cancellationToken)
        {
            return SendAsync<OfflineTransferOperationResponse>(
                HttpMethod.Post,
                "v1/offline-media/" + Uri.EscapeDataString(mediaId) + "/import",
                cancellationToken);
        }

        public Task<OfflineTransferOperationResponse> ExportOfflineAsync(
            string mediaId,
            string componentId,
            string version,
            CancellationToken cancellationToken)
        {
            return SendAsync<OfflineTransferOperationResponse>(
                HttpMethod.Post,
                "v1/offline-media/" + Uri.EscapeDataString(mediaId)
                    + "/components/" + Uri.EscapeDataString(componentId)
                    + "/" + Uri.EscapeDataString(version) + "/export",
                cancellationToken);
        }

        public Task<OfflineTransferOperationResponse> PauseOfflineAsync(
            Guid operationId,
            CancellationToken cancellationToken)
        {
            // Offline operation ids go to v1/offline-operations, unlike PauseAsync, which uses
            // v1/operations; the D format writes the Guid as 32 hex digits in hyphenated
            // 8-4-4-4-12 groups.
            return SendAsync<OfflineTransferOperationResponse>(
                HttpMethod.Post,
                "v1/offline-operations/" + operationId.ToString("D") + "/pause",
                cancellationToken);
        }

        public Task<OfflineTransferOperationResponse> ResumeOfflineAsync(
            Guid operationId,
            CancellationToken cancellationToken)
        {
            return SendAsync<OfflineTransferOperationResponse>(
                HttpMethod.Post,
                "v1/offline-operations/" + operationId.ToString("D") + "/resume",
                cancellationToken);
        }

        public Task<OfflineTransferOperationResponse> CancelOfflineAsync(
            Guid operationId,
            CancellationToken cancellationToken)
        {
            return SendAsync<OfflineTransferOperationResponse>(
                HttpMethod.Post,
                "v1/offline-operations/" + operationId.ToString("D") + "/cancel",
                cancellationToken);
        }

        public Task<ComponentActivationDescriptor> GetActivationDescriptorAsync(
            string componentId,
            string version,
            CancellationToken cancellationToken)
        {
            // Uses the same escaped componentId and version pair as InstallAsync, under an
            // internal path; the result type is the one
            // ISemanticSearchClient.PrepareComponentGenerationAsync accepts.
            return SendAsync<ComponentActivationDescriptor>(
                HttpMethod.Get,
                "v1/internal/components/" + Uri.EscapeDataString(componentId)
                + "/" + Uri.EscapeDataString(version)
                + "/activation-descriptor",
                cancellationToken);
        }

        public Task<ComponentOperationResponse> PauseAsync(
            Guid operationId,
            CancellationToken cancellationToken)
        {
            return OperationAsync(operationId, "pause", cancellationToken);
        }

        public Task<ComponentOperationResponse> ResumeAsync(
            Guid operationId,
            CancellationToken cancellationToken)
        {
            return OperationAsync(operationId, "resume", cancellationToken);
        }

        public Task<ComponentOperationResponse> CancelAsync(
            Guid operationId,
            CancellationToken cancellationToken)
        {
            return OperationAsync(operationId, "cancel", cancellationToken);
        }

        /// <summary>
        /// Shared by PauseAsync, ResumeAsync and CancelAsync; action is appended unescaped, so only
        /// these fixed words are passed in.
        /// </summary>
        private Task<ComponentOperationResponse> OperationAsync(
            Guid operationId,
            string action,
            CancellationToken cancellationToken)
        {
            return SendAsync<ComponentOperationResponse>(
                HttpMethod.Post,
                "v1/operations/" + operationId.ToString("D") + "/" + action,
                cancellationToken);
        }

        /// <summary>
        /// Runs one request and returns the deserialized body. A disabled client gives
        /// not_installed with 503, not retryable; a transport failure gives unreachable with 503,
        /// retryable; the HttpClient timeout gives timeout with 408, retryable; a non-2xx reply
        /// gives the code from its problem body; a 2xx reply that deserializes to null gives
        /// invalid_response, retryable. Cancellation through the caller's token propagates as
        /// TaskCanceledException unchanged.
        /// </summary>
        private async Task<T> SendAsync<T>(
            HttpMethod method,
            string relativeUri,
            CancellationToken cancellationToken)
        {
            // Checked before the request is built, so a disabled client never opens a connection.
            if (!Enabled)
            {
                throw new ComponentLibraryClientException(
                    "not_installed",
                    HttpStatusCode.ServiceUnavailable,
                    false);
            }
            using (var request = new HttpRequestMessage(method, relativeUri))
            {
                request.Headers.TryAddWithoutValidation(
                    ApiKeyHeader,
                    _configuration.ApiKey);
                // A fresh id per call, so repeated attempts of the same operation carry different
                // ids.
                request.Headers.TryAddWithoutValidation(
                    RequestIdHeader,
                    Guid.NewGuid().ToString("D"));
                // Whole seconds since the Unix epoch, formatted with invariant digits so the
                // thread culture cannot change the text.
                request.Headers.TryAddWithoutValidation(
                    RequestTimeHeader,
                    DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                        .ToString(CultureInfo.InvariantCulture));
                // Every POST in this client is bodiless; an empty ByteArrayContent gives the
                // request an explicit zero-length body.
                if (method == HttpMethod.Post)
                {
                    request.Content = new ByteArrayContent(Array.Empty<byte>());
                }
                // A ComponentLibraryClientException thrown inside this block is neither
                // TaskCanceledException nor HttpRequestException, so it passes through both
                // catches unchanged.
                try
                {
                    // ResponseHeadersRead returns once the headers arrive; the body is read below
                    // while the response is still open inside this using.
                    using (var response = await _httpClient.SendAsync(
                        request,
                        HttpCompletionOption.ResponseHeadersRead,
                        cancellationToken).ConfigureAwait(false))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            string code = await ReadProblemCodeAsync(response)
                                .ConfigureAwait(false);
                            // Only 503, 408 and 429 are marked retryable; for example a 429 whose
                            // body is {"code":"busy"} throws code busy with Retryable true, while
                            // a 404 throws with Retryable false.
                            bool retryable = response.StatusCode
                                == HttpStatusCode.ServiceUnavailable
                                || response.StatusCode == HttpStatusCode.RequestTimeout
                                || response.StatusCode
                                    == (HttpStatusCode)429;
                            throw new ComponentLibraryClientException(
                                code,
                                response.StatusCode,
                                retryable);
                        }
                        string body = await response.Content.ReadAsStringAsync()
                            .ConfigureAwait(false);
                        // A body that is not valid JSON throws the serializer's JsonException
                        // here, which neither catch clause below converts.
                        T value = JsonConvert.DeserializeObject<T>(body, JsonSettings);
                        // A literal null body deserializes to null; that case is reported as
                        // invalid_response with the success status and marked retryable.
                        if (value == null)
                        {
                            throw new ComponentLibraryClientException(
                                "invalid_response",
                                response.StatusCode,
                                true);
                        }
                        return value;
                    }
                }
                catch (TaskCanceledException case_ex) when (!cancellationToken.IsCancellationRequested)
                {
                    // HttpClient reports its own timeout as TaskCanceledException; the filter
                    // tells that apart from caller cancellation, which is left to propagate.
                    throw new ComponentLibraryClientException(
                        "timeout",
                        HttpStatusCode.RequestTimeout,
                        true,
                        case_ex);
                }
                catch (HttpRequestException transport_ex)
                {
                    // Connection-level failures, such as nothing listening on the port, become
                    // unreachable with 503 and retryable.
                    throw new ComponentLibraryClientException(
                        "unreachable",
                        HttpStatusCode.ServiceUnavailable,
                        true,
                        transport_ex);
                }
            }
        }

        /// <summary>
        /// Reduces an error body to a code, falling back to service_error when the body exceeds
        /// 8192 characters, is not valid JSON, or has a missing or blank code; for example
        /// {"code":""} yields service_error.
        /// </summary>
        private static async Task<string> ReadProblemCodeAsync(HttpResponseMessage response)
        {
            try
            {
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Length is counted in characters after the whole body has been read; larger
                // bodies are not parsed.
                if (body.Length > 8192)
                {
                    return "service_error";
                }
                var problem = JsonConvert.DeserializeObject<ComponentProblemResponse>(
                    body,
                    JsonSettings);
                // problem is null for a literal null body, and the null-conditional keeps that
                // case on the fallback path.
                return string.IsNullOrWhiteSpace(problem?.Code)
                    ? "service_error" : problem.Code;
            }
            catch (JsonException)
            {
                return "service_error";
            }
        }

        /// <summary>
        /// Disposes the HttpClient and, through the ownership flag given at construction, its
        /// handler; the instance cannot send afterwards.
        /// </summary>
        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }
}
