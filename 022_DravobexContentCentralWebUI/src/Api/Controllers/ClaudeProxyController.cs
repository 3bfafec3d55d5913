/*
 * Forwards a fixed set of connector paths to an upstream service. The three routed actions each
 * build a path string and hand it to Forward. Forward checks the path and the transport policy,
 * loads the configuration and target, and takes a concurrency slot. It then sends an upstream
 * request with filtered headers, a bounded body and the proxy key. The bounded response is
 * buffered and returned with filtered headers. A single HttpClient, the semaphore and the
 * last-warning timestamp are static and shared by all requests; failures become 404, 503, 429, 504
 * or 502.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Services;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public sealed class ClaudeProxyController : ApiController
    {
        /// <summary>
        /// Redirects are not followed, so an upstream 3xx comes back to the caller unchanged. The
        /// 75 second client timeout is longer than the 60 second per-request token, so that token
        /// normally fires first.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            UseCookies = false,
            UseProxy = false
        })
        { Timeout = TimeSpan.FromSeconds(75) };
        /// <summary>
        /// Compared ordinally, so these must match exactly the strings the three actions build;
        /// this is a second check on top of the route regexes.
        /// </summary>
        private static readonly HashSet<string> Paths = new HashSet<string>(StringComparer.Ordinal)
        {
            "mcp", "metadata", "oauth/authorize", "oauth/token",
            ".well-known/openid-configuration", ".well-known/jwks"
        };
        /// <summary>
        /// Only these request headers go upstream, matched case-insensitively; every other incoming
        /// header, such as Cookie, is dropped.
        /// </summary>
        private static readonly HashSet<string> RequestHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Authorization", "Accept", "MCP-Protocol-Version", "Mcp-Method", "Mcp-Name",
            "Mcp-Session-Id", "Last-Event-ID"
        };
        private static readonly HashSet<string> ResponseHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "WWW-Authenticate", "MCP-Protocol-Version", "Mcp-Session-Id", "Allow", "Retry-After"
        };
        /// <summary>
        /// Caps concurrent forwards at 32 across all controller instances.
        /// </summary>
        private static readonly SemaphoreSlim Capacity = new SemaphoreSlim(32, 32);
        /// <summary>
        /// Holds the UtcNow ticks of the last logged rejection and is read and swapped only through
        /// Interlocked.
        /// </summary>
        private static long lastTransportWarning;

        [AcceptVerbs("GET", "POST", "DELETE")]
        [Route("api/claude/{path:regex(^(mcp|metadata)$)}")]
        public Task<HttpResponseMessage> ForwardResource(string path, CancellationToken cancellationToken)
        {
            return Forward(path, cancellationToken);
        }

        [AcceptVerbs("GET", "POST", "DELETE")]
        [Route("api/claude/oauth/{endpoint:regex(^(authorize|token)$)}")]
        public Task<HttpResponseMessage> ForwardAuthorization(string endpoint, CancellationToken cancellationToken)
        {
            // For example, endpoint "token" becomes "oauth/token", which is in Paths.
            return Forward("oauth/" + endpoint, cancellationToken);
        }

        [AcceptVerbs("GET", "POST", "DELETE")]
        [Route("api/claude/.well-known/{document:regex(^(openid-configuration|jwks)$)}")]
        public Task<HttpResponseMessage> ForwardDiscovery(string document, CancellationToken cancellationToken)
        {
            return Forward(".well-known/" + document, cancellationToken);
        }

        private async Task<HttpResponseMessage> Forward(string path, CancellationToken cancellationToken)
        {
            // An unknown path and a failed transport check both return the same 404 and both reach
            // the rate-limited logger.
            if (!Paths.Contains(path) || !IntegrationTransportSecurityPolicy.IsAllowed(Request.RequestUri, Request.Headers))
            {
                LogTransportRejection();
                return Request.CreateErrorResponse(HttpStatusCode.NotFound, "Not found.");
            }

            ClaudeConnectorConfiguration configuration;
            if (!ClaudeConnectorConfiguration.TryGet(out configuration))
            {
                return Request.CreateResponse(HttpStatusCode.ServiceUnavailable);
            }

            Uri target;
            if (!configuration.TryCreateTarget(path, Request.RequestUri.Query, out target))
            {
                return Request.CreateResponse(HttpStatusCode.ServiceUnavailable);
            }

            // A zero timeout means no queuing: if all 32 slots are held the caller gets 429 at
            // once. The try starts only after a slot is taken, because releasing an untaken slot
            // would throw SemaphoreFullException.
            if (!await Capacity.WaitAsync(0, cancellationToken))
            {
                var limited = Request.CreateResponse((HttpStatusCode)429);
                limited.Headers.TryAddWithoutValidation("Retry-After", "5");
                return limited;
            }

            try
            {
                byte[] body = null;
                // A request body over MaximumRequestBytes throws InvalidOperationException, which
                // the general catch turns into 502.
                if (Request.Method != HttpMethod.Get)
                {
                    body = await ReadBoundedAsync(await Request.Content.ReadAsStreamAsync(),
                        configuration.MaximumRequestBytes, cancellationToken);
                }

                using (var upstream = CreateUpstreamRequest(Request, target, configuration.ProxyKey, body))
                using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    // The same token also bounds the response body read below, so 60 seconds
                    // covers headers and body together.
                    timeout.CancelAfter(TimeSpan.FromSeconds(60));
                    // ResponseHeadersRead lets the body stream through ReadBoundedAsync, so the
                    // size limit is enforced while reading rather than after full buffering.
                    var response = await Client.SendAsync(upstream,
                        HttpCompletionOption.ResponseHeadersRead, timeout.Token).ConfigureAwait(false);
                    try
                    {
                        byte[] content;
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            content = await ReadBoundedAsync(stream,
                                configuration.MaximumResponseBytes, timeout.Token);
                        }

                        // The body is fully copied into memory, so the upstream response can be
                        // disposed in the finally before the outgoing message is sent.
                        var content2 = new ByteArrayContent(content);
                        if (response.Content.Headers.ContentType != null)
                        {
                            content2.Headers.ContentType = response.Content.Headers.ContentType;
                        }

                        var outgoing = Request.CreateResponse(response.StatusCode);
                        outgoing.Content = content2;
                        // Upstream Cache-Control is kept when present; otherwise no-store is set.
                        outgoing.Headers.CacheControl = response.Headers.CacheControl ?? new System.Net.Http.Headers.CacheControlHeaderValue
                        {
                            NoStore = true
                        };
                        // Content headers other than Content-Type are not carried over.
                        foreach (var header in response.Headers.Where(item => ResponseHeaders.Contains(item.Key)))
                        {
                            outgoing.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        return outgoing;
                    }
                    finally
                    {
                        response.Dispose();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled caller token and the 60 second timeout both end here; HttpClient's
                // own timeout raises TaskCanceledException, which also lands here.
                return Request.CreateResponse(HttpStatusCode.GatewayTimeout);
            }
            catch
            {
                // Network errors, over-limit bodies and any other failure all become 502.
                return Request.CreateResponse(HttpStatusCode.BadGateway);
            }
            finally
            {
                Capacity.Release();
            }
        }

        /// <summary>
        /// Writes at most one event log entry per 30 seconds across all threads. For example, with
        /// the last entry at T, a rejection at T+10s is skipped. At T+31s, only the thread whose
        /// CompareExchange still sees T writes an entry.
        /// </summary>
        private void LogTransportRejection()
        {
            var now = DateTime.UtcNow.Ticks;
            var previous = System.Threading.Interlocked.Read(ref lastTransportWarning);
            if (now - previous < TimeSpan.FromSeconds(30).Ticks ||
                System.Threading.Interlocked.CompareExchange(ref lastTransportWarning, now, previous) != previous)
            {
                return;
            }

            try
            {
                // Records only true/false flags for the scheme and for forwarding headers, not
                // their values.
                EventLog.WriteEntry("AdmCCWebsite",
                    "Content Central AI transport rejected a request. Reason=https_required; HttpsUri=" +
                    (Request.RequestUri.Scheme == Uri.UriSchemeHttps).ToString() +
                    "; ProxyEvidence=" + IntegrationTransportSecurityPolicy.HasProxyEvidence(
                        Request.Headers.Select(header => header.Key)).ToString() +
                    "; Via=" + Request.Headers.Contains("Via").ToString() +
                    "; Forwarded=" + Request.Headers.Contains("Forwarded").ToString() +
                    "; ForwardedFor=" + Request.Headers.Contains("X-Forwarded-For").ToString() +
                    "; ForwardedProto=" + Request.Headers.Contains("X-Forwarded-Proto").ToString(),
                    EventLogEntryType.Warning, 4202);
            }
            catch
            {
                // Logging must never alter the denied response or interrupt service traffic.
            }
        }

        /// <summary>
        /// Builds a new upstream request rather than reusing the incoming one, so only allow-listed
        /// headers and the given body reach the target.
        /// </summary>
        internal static HttpRequestMessage CreateUpstreamRequest(HttpRequestMessage incoming, Uri target,
            string proxyKey, byte[] body)
        {
            var outgoing = new HttpRequestMessage(incoming.Method, target);
            foreach (var header in incoming.Headers.Where(item => RequestHeaders.Contains(item.Key)))
            {
                outgoing.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            // This header is not in RequestHeaders, so a caller cannot supply or override it; Add
            // validates it, unlike the copied headers.
            outgoing.Headers.Add("X-ContentCentral-Connector-Proxy-Key", proxyKey);
            // GET never carries content, and a null body means none was read; Content-Type is
            // copied only when the incoming request had one.
            if (incoming.Method != HttpMethod.Get && body != null)
            {
                outgoing.Content = new ByteArrayContent(body);
                if (incoming.Content != null && incoming.Content.Headers.ContentType != null)
                {
                    outgoing.Content.Headers.ContentType = incoming.Content.Headers.ContentType;
                }
            }
            return outgoing;
        }

        /// <summary>
        /// Reads in 8 KB chunks and checks the limit before each write, so a body of exactly
        /// maximum bytes passes. For example, with maximum 10000 the first 8192-byte read passes,
        /// but a second 8192-byte read makes 16384 and throws. An empty stream returns an empty
        /// array.
        /// </summary>
        internal static async Task<byte[]> ReadBoundedAsync(Stream stream, int maximum, CancellationToken token)
        {
            using (var output = new MemoryStream())
            {
                var buffer = new byte[8192];
                int count;
                while ((count = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                {
                    if (output.Length + count > maximum) throw new InvalidOperationException("The connector response exceeded its limit.");
                    output.Write(buffer, 0, count);
                }
                return output.ToArray();
            }
        }
    }
}
