using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// Where API keys and AI connector traffic may travel: over HTTPS, or over plain HTTP only
    /// from this machine to localhost with no proxy in between.
    /// </summary>
    public static class IntegrationTransportSecurityPolicy
    {
        private static readonly string[] ProxyHeaders =
        {
            "Via", "Forwarded", "X-Forwarded-For", "X-Forwarded-Proto", "X-Forwarded-Host", "X-Real-IP"
        };

        public static bool IsAllowed(Uri requestUri, HttpRequestHeaders headers)
        {
            if (requestUri == null)
            {
                return false;
            }
            if (requestUri.Scheme == Uri.UriSchemeHttps)
            {
                return true;
            }
            HttpContext context = HttpContext.Current;
            bool localClient = context == null || context.Request == null || context.Request.IsLocal;
            return requestUri.IsLoopback
                && localClient
                && !HasProxyEvidence(headers == null ? Enumerable.Empty<string>() : headers.Select(header => header.Key));
        }

        /// <summary>
        /// True when any header a proxy adds is present.
        /// </summary>
        public static bool HasProxyEvidence(IEnumerable<string> headerNames)
        {
            return headerNames != null
                && headerNames.Any(name => ProxyHeaders.Contains(name, StringComparer.OrdinalIgnoreCase));
        }
    }

    public static class IntegrationTransportSecurity
    {
        public static bool IsSecure(HttpRequestMessage request)
        {
            return request != null && IntegrationTransportSecurityPolicy.IsAllowed(request.RequestUri, request.Headers);
        }
    }

    /// <summary>
    /// Sensitive changes need a recent sign-in.
    /// </summary>
    public static class IntegrationRecentAuthenticationPolicy
    {
        /// <summary>
        /// True when the sign-in lies within window before utcNow (a time ahead of utcNow is not
        /// recent).
        /// </summary>
        public static bool IsRecent(DateTime? authenticatedUtc, DateTime utcNow, TimeSpan window)
        {
            return authenticatedUtc.HasValue
                && authenticatedUtc.Value <= utcNow
                && utcNow - authenticatedUtc.Value < window;
        }
    }

    /// <summary>
    /// The API connection admin answers both under api/react/admin/api-connections and under the
    /// older capturepoint-connections path, which is kept for CapturePoint connections only.
    /// </summary>
    public static class IntegrationAdminRoutePolicy
    {
        private const string LegacySegment = "/api/react/admin/capturepoint-connections";

        public static bool IsLegacyCapturePointPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            int index = path.IndexOf(LegacySegment, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return false;
            }
            int end = index + LegacySegment.Length;
            return end == path.Length || path[end] == '/';
        }
    }
}
