/*
 * Configures the Web API pipeline: per-path request buffering, a POST method override, and a
 * handler that enforces body limits and writes CORS headers, followed by attribute routes and
 * camel-case JSON. Register installs the buffer selector and both message handlers. The override
 * handler is added first, so CorsHandler and routing already see the overridden method.
 * CorsHandler short-circuits in a fixed order before passing a request on: external signing
 * routes, export-queue body limits, integration body limits, then OPTIONS. The session-enabled
 * handler pair lets routes using it run with ASP.NET session state.
 */
namespace Dravobex.ContentCentral.WebUI
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Web;
    using System.Web.Http.Controllers;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web.Http;
    using System.Web.Http.Hosting;
    using System.Web.Http.WebHost;
    using System.Web.Routing;
    using Dravobex.ContentCentral.WebUI.Api;
    using Dravobex.ContentCentral.WebUI.Api.Filters;
    using System.Web.SessionState;

    /// <summary>
    /// Paths under the integrations v1 and connector prefixes get an unbuffered input stream, so
    /// the body is read as it arrives. Whether a response is buffered is delegated to
    /// IntegrationResponseBufferPolicy.
    /// </summary>
    public sealed class IntegrationHostBufferPolicySelector : IHostBufferPolicySelector
    {
        public bool UseBufferedInputStream(object hostContext)
        {
            var context = hostContext as System.Web.HttpContextBase;
            // Host contexts that are not an HttpContextBase, or that lack a request, keep buffered
            // input.
            if (context == null || context.Request == null)
                return true;
            var path = context.Request.Path ?? string.Empty;
            // Matches the prefix anywhere in the path, ignoring case.
            return path.IndexOf("/api/integrations/v1/", StringComparison.OrdinalIgnoreCase) < 0 &&
                path.IndexOf("/api/claude/", StringComparison.OrdinalIgnoreCase) < 0;
        }

        public bool UseBufferedOutputStream(HttpResponseMessage response)
        {
            var request = response == null ? null : response.RequestMessage;
            // A response with no request message stays buffered.
            return request == null || IntegrationResponseBufferPolicy.UseBufferedOutputStream(
                request.Method.Method,
                request.RequestUri == null ? null : request.RequestUri.AbsolutePath);
        }
    }

    public class MethodOverrideHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Only honour the override on POST. An override to GET would enable CSRF via a
            // cross POST with a spoofed header (GET on v1 data normally requires no antiforgery).
            if (request.Method == HttpMethod.Post && request.Headers.Contains("X-HTTP-Method-Override"))
            {
                // Only the first header value is used. Later values are ignored.
                var methodValues = request.Headers.GetValues("X-HTTP-Method-Override").GetEnumerator();
                if (methodValues.MoveNext())
                    request.Method = new HttpMethod(methodValues.Current);
            }

            return base.SendAsync(request, cancellationToken);
        }
    }

    public class CorsHandler : DelegatingHandler
    {
        // Read and split once per process, not once per request.
        private static readonly Lazy<HashSet<string>> ConfiguredOrigins =
            new Lazy<HashSet<string>>(LoadConfiguredOrigins);

        /// <summary>
        /// The checks run in order, and each can return a response without calling the inner
        /// pipeline. A request rejected by a body policy never reaches routing or a controller.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var integrationRoute = IsIntegrationRoute(request);
            // External signing routes bypass every other check here and never receive CORS
            // headers. An OPTIONS request is refused with 405, and all other responses are passed
            // through PrivateResponse.
            if (ExternalSigningRequestFilter.IsRoute(request.RequestUri?.AbsolutePath))
            {
                if (request.Method == HttpMethod.Options)
                    return ExternalSigningRequestFilter.PrivateResponse(new HttpResponseMessage(System.Net.HttpStatusCode.MethodNotAllowed));
                var privateResponse = await base.SendAsync(request, cancellationToken);
                return ExternalSigningRequestFilter.PrivateResponse(privateResponse);
            }
            // The export-queue policy runs for every request and decides applicability from the
            // method and path. It therefore runs before, and independently of, the integration
            // check.
            var workflowDisposition = WorkflowExportQueueRequestBodyPolicy.Evaluate(
                request.Method.Method,
                request.RequestUri == null ? null : request.RequestUri.AbsolutePath,
                request.Content != null,
                request.Content == null ? (long?)null : request.Content.Headers.ContentLength);
            if (workflowDisposition == WorkflowExportQueueRequestBodyDisposition.LengthRequired)
                return WorkflowExportQueueLengthRequired(request);
            if (workflowDisposition == WorkflowExportQueueRequestBodyDisposition.TooLarge)
                return WorkflowExportQueueBodyTooLarge(request);
            // Uses the broader "/api/integrations/" test, not the v1 prefix the buffer selector
            // uses.
            if (integrationRoute)
            {
                var disposition = IntegrationRequestBodyPolicy.Evaluate(
                    request.Method.Method,
                    request.RequestUri == null ? null : request.RequestUri.AbsolutePath,
                    request.Content != null,
                    request.Content == null || request.Content.Headers.ContentType == null ? null : request.Content.Headers.ContentType.MediaType,
                    request.Content == null ? (long?)null : request.Content.Headers.ContentLength);
                if (disposition == IntegrationRequestBodyDisposition.LengthRequired)
                    return IntegrationLengthRequired(request);
                if (disposition == IntegrationRequestBodyDisposition.UnsupportedMediaType)
                    return IntegrationJsonContentTypeRequired(request);
                if (disposition == IntegrationRequestBodyDisposition.TooLarge)
                    return IntegrationBodyTooLarge(request);
            }

            if (request.Method == HttpMethod.Options)
            {
                // Integration routes get no preflight answer and no CORS headers, so cross-origin
                // browser calls to them fail.
                if (integrationRoute)
                    return new HttpResponseMessage(System.Net.HttpStatusCode.MethodNotAllowed);

                // Answer preflight ourselves rather than letting it fall through to routing,
                // which resolves no OPTIONS action and 405s before the CORS headers are written.
                var preflight = new HttpResponseMessage(System.Net.HttpStatusCode.OK);
                AddCorsHeaders(request, preflight);
                return preflight;
            }

            var response = await base.SendAsync(request, cancellationToken);
            // Non-integration responses get CORS headers even when the controller returned an
            // error status.
            if (!integrationRoute)
                AddCorsHeaders(request, response);
            return response;
        }

        private static HttpResponseMessage WorkflowExportQueueLengthRequired(HttpRequestMessage request)
        {
            return request.CreateResponse(System.Net.HttpStatusCode.LengthRequired, new
            {
                code = "export_queue_content_length_required",
                message = "Export queue mutation requests require a Content-Length header.",
                maximumBytes = WorkflowExportQueueRequestBodyPolicy.MaximumBytes
            });
        }

        private static HttpResponseMessage WorkflowExportQueueBodyTooLarge(HttpRequestMessage request)
        {
            return request.CreateResponse(System.Net.HttpStatusCode.RequestEntityTooLarge, new
            {
                code = "export_queue_request_too_large",
                message = "Export queue mutation requests may not exceed 64 KiB.",
                maximumBytes = WorkflowExportQueueRequestBodyPolicy.MaximumBytes
            });
        }

        private static HttpResponseMessage IntegrationBodyTooLarge(HttpRequestMessage request)
        {
            // The random id appears in both the body and X-Request-Id so a caller can correlate
            // the two. TryAddWithoutValidation adds the header without validating its value.
            var requestId = Guid.NewGuid().ToString("N");
            var maximum = IntegrationRequestBodyPolicy.MaximumBytesForRoute(
                request.Method.Method,
                request.RequestUri == null ? null : request.RequestUri.AbsolutePath);
            var response = request.CreateResponse(System.Net.HttpStatusCode.RequestEntityTooLarge, new
            {
                requestId,
                code = "integration_json_too_large",
                message = string.Format("The integration JSON request exceeds the {0} limit.", IntegrationRequestBodyPolicy.FormatMaximumBytes(maximum)),
                retryable = false,
                maximumBytes = maximum
            });
            response.Headers.TryAddWithoutValidation("X-Request-Id", requestId);
            return response;
        }

        private static HttpResponseMessage IntegrationLengthRequired(HttpRequestMessage request)
        {
            var requestId = Guid.NewGuid().ToString("N");
            // The per-route maximum is reported so the client knows which size to declare.
            var maximum = IntegrationRequestBodyPolicy.MaximumBytesForRoute(
                request.Method.Method,
                request.RequestUri == null ? null : request.RequestUri.AbsolutePath);
            var response = request.CreateResponse(System.Net.HttpStatusCode.LengthRequired, new
            {
                requestId,
                code = "integration_content_length_required",
                message = "Integration JSON requests require a Content-Length header.",
                retryable = false,
                maximumBytes = maximum
            });
            response.Headers.TryAddWithoutValidation("X-Request-Id", requestId);
            return response;
        }

        private static HttpResponseMessage IntegrationJsonContentTypeRequired(HttpRequestMessage request)
        {
            var requestId = Guid.NewGuid().ToString("N");
            var response = request.CreateResponse(System.Net.HttpStatusCode.UnsupportedMediaType, new
            {
                requestId,
                code = "integration_json_content_type_required",
                message = "This integration request requires a JSON Content-Type header.",
                retryable = false,
                acceptedMediaTypes = new[] { "application/json", "application/*+json" }
            });
            response.Headers.TryAddWithoutValidation("X-Request-Id", requestId);
            return response;
        }

        private static bool IsIntegrationRoute(HttpRequestMessage request)
        {
            // Matches any integrations version, case-insensitively, anywhere in the path.
            var path = request.RequestUri == null ? null : request.RequestUri.AbsolutePath;
            // Ordinal comparison: CurrentCulture can case-fold dotted/dotless i oddly and
            // fail to match the intended route.
            return path != null && path.IndexOf("/api/integrations/", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static HashSet<string> LoadConfiguredOrigins()
        {
            // The set ignores case. A missing or blank setting leaves it empty, so only same-host
            // origins pass IsAllowedOrigin.
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var configured = ConfigurationManager.AppSettings["WebApiCorsAllowedOrigins"];
            if (!string.IsNullOrWhiteSpace(configured))
            {
                foreach (var item in configured.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Entries are split on commas or semicolons, trimmed, and stripped of trailing
                    // slashes, so "x/" and "x" store the same value.
                    var origin = item.Trim().TrimEnd('/');
                    if (origin.Length > 0)
                        result.Add(origin);
                }
            }
            return result;
        }

        private void AddCorsHeaders(HttpRequestMessage request, HttpResponseMessage response)
        {
            // Methods are a constant and always safe to advertise.
            response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, PUT, DELETE, OPTIONS");

            string origin = null;
            if (request.Headers.Contains("Origin"))
            {
                // Only the first Origin value is considered.
                var originValues = request.Headers.GetValues("Origin").GetEnumerator();
                if (originValues.MoveNext())
                    origin = originValues.Current;
            }

            // The custom antiforgery header may only be advertised to a cross origin browser
            // tool. X-CC-Request remains literal for published v1 consumers.
            var allowedHeaders = "Content-Type, Accept, X-Requested-With, Authorization, X-HTTP-Method-Override";
            if (!string.IsNullOrEmpty(origin) && IsAdminAllowListedOrigin(origin))
                allowedHeaders += ", X-CC-Request";
            response.Headers.Add("Access-Control-Allow-Headers", allowedHeaders);

            // Without an Origin value, no Allow-Origin header is written, so browsers treat the
            // response as not shared cross-origin.
            if (string.IsNullOrEmpty(origin))
                return;
            if (IsAllowedOrigin(origin, request))
            {
                // Echoes the exact origin rather than "*", because browsers reject a wildcard
                // origin on credentialed responses.
                response.Headers.Add("Access-Control-Allow-Origin", origin);
                response.Headers.Add("Access-Control-Allow-Credentials", "true");
            }
        }

        private static bool IsAdminAllowListedOrigin(string origin)
        {
            // Trims trailing slashes to match the stored form built in LoadConfiguredOrigins.
            return ConfiguredOrigins.Value.Contains(origin.TrimEnd('/'));
        }

        private static bool IsAllowedOrigin(string origin, HttpRequestMessage request)
        {
            if (IsAdminAllowListedOrigin(origin))
                return true;

            // Same origin browser requests. Everything else is rejected.
            Uri originUri;
            if (!Uri.TryCreate(origin, UriKind.Absolute, out originUri))
                return false;

            Uri requestUri = request.RequestUri;
            if (requestUri == null)
                return false;

            // Compares host (ignoring case) and port, and not scheme. An origin with no explicit
            // port uses its scheme's default. For example, an https origin (port 443) matches an
            // https request to the same host, while the same host on port 8443 does not.
            return string.Equals(originUri.Host, requestUri.Host, StringComparison.OrdinalIgnoreCase)
                && originUri.Port == requestUri.Port;
        }
    }

    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Replaces the default selector so the per-path buffering choice applies to every
            // request.
            config.Services.Replace(typeof(IHostBufferPolicySelector), new IntegrationHostBufferPolicySelector());
            // Register the override handler with highest priority
            config.MessageHandlers.Add(new MethodOverrideHandler());
            // Added after the override handler, so its body-limit and OPTIONS checks use the
            // overridden method.
            config.MessageHandlers.Add(new CorsHandler());

            // Configure attribute-based routing
            config.MapHttpAttributeRoutes();

            // Configure JSON formatting with CamelCase property names
            var jsonFormatter = config.Formatters.JsonFormatter;
            // The resolver's naming strategy is adjusted before it is assigned to the formatter.
            var settings = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            // Don't convert dictionary keys - preserve them as-is
            settings.NamingStrategy.ProcessDictionaryKeys = false;
            jsonFormatter.SerializerSettings.ContractResolver = settings;

            // Ignore null values in the serialized output
            jsonFormatter.SerializerSettings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

            // Set the DateTime format to include milliseconds for better JavaScript compatibility
            jsonFormatter.SerializerSettings.DateFormatString = "yyyy-MM-ddTHH:mm:ss.fffZ";

            // Remove the XML formatter to ensure JSON is always returned
            config.Formatters.Remove(config.Formatters.XmlFormatter);
        }
    }

    // For Web API controllers that need session state
    public class SessionEnabledControllerHandler : HttpControllerHandler, IRequiresSessionState
    {
        public SessionEnabledControllerHandler(RouteData routeData)
            : base(routeData)
        {
        }
    }

    // Modified route handler that enables session state for Web API controllers
    public class SessionEnabledHttpControllerRouteHandler : HttpControllerRouteHandler
    {
        /// <summary>
        /// Returning the IRequiresSessionState handler makes ASP.NET load session state for
        /// requests routed through this handler.
        /// </summary>
        protected override IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return new SessionEnabledControllerHandler(requestContext.RouteData);
        }
    }
}
