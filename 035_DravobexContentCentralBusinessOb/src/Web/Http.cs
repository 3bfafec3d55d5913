using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;

namespace Dravobex.ContentCentral.BusinessObjects.Web {
    /// <summary>
    /// Provides utility methods for HTTP operations.
    /// </summary>
    public static class Http {

        /// <summary>
        /// Determines whether the specified URL referrer host is a recognized safe referrer domain.
        /// </summary>
        /// <param name="urlReferrerHost">The host component of the URL referrer to evaluate.</param>
        /// <returns><c>true</c> if the URL referrer host is empty or from a known safe domain; otherwise, <c>false</c>.</returns>
        public static bool UrlReferrerIsKnownSafeReferrerDomain(string urlReferrerHost) {
            // An absent host counts as safe, so requests with no referrer or no host are allowed.
            if (string.IsNullOrWhiteSpace(urlReferrerHost)) return true;

            if (
               HostNameIsOfDomain(urlReferrerHost, "intuit.com") ||
                HostNameIsOfDomain(urlReferrerHost, "qbo.dravobex.com") ||
                HostNameIsOfDomain(urlReferrerHost, "downloads.dravobex.com") ||
                HostNameIsOfDomain(urlReferrerHost, "dl.dravobex.com") ||
                HostNameIsOfDomain(urlReferrerHost, "accounts.google.com")
              ) return true;

            // The configured domains are read on every call, so changes to the setting apply
            // without a restart.
            var logoutSettings = new XmlKeyedSection.LoginLogoutSettings();
            var refDomains = logoutSettings.SafeReferrerDomains;

            foreach (var d in refDomains) {
                if (HostNameIsOfDomain(urlReferrerHost, d)) return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the domain itself or any subdomain, case-insensitively. For "dl.dravobex.com",
        /// "x.dl.dravobex.com" matches, but "evildl.dravobex.com" does not, because the character
        /// before the suffix must be a dot.
        /// </summary>
        private static bool HostNameIsOfDomain(string hostName, string domain) {
            if (hostName.Equals(domain, StringComparison.InvariantCultureIgnoreCase)) return true;

            // The length check keeps the index of the preceding character at zero or above;
            // without it a host shorter than the domain would throw.
            return (
                hostName.Length > domain.Length &&
                hostName[hostName.Length - domain.Length - 1] == '.' &&
                hostName.EndsWith(domain, StringComparison.InvariantCultureIgnoreCase)
            );
        }

        /// <summary>
        /// Adds a CORS (Cross-Origin Resource Sharing) response header only if the request origin is from a known safe referrer domain.
        /// </summary>
        /// <remarks>This method checks the 'Origin' header of the incoming request and compares it with a list of known safe referrer domains. If the origin is safe, it adds the 'Access-Control-Allow-Origin', 'Access-Control-Allow-Methods' and 'Access-Control-Allow-Headers' headers to the HTTP response to allow cross-origin requests.</remarks>
        public static void AddCorsResponseHeaderIfPermissible() {
            var origin = GetOperationContextOrigin();
            // Requests without an Origin header, such as same-origin or non-browser calls, get no
            // CORS headers.
            if (string.IsNullOrEmpty(origin)) return;

            Uri originUri;
            if (!Uri.TryCreate(origin, UriKind.Absolute, out originUri)) return;

            // Only the host is compared, so any scheme or port on a trusted host passes.
            var referrerRoot = originUri.Host;
            if (!UrlReferrerIsKnownSafeReferrerDomain(referrerRoot)) return;

            var response = HttpContext.Current.Response;

            // The request's own origin is echoed back rather than "*", so each trusted caller gets
            // a header naming itself.
            response.AddHeader("Access-Control-Allow-Origin", origin);
            response.AddHeader("Access-Control-Allow-Methods", "POST,GET,OPTIONS");
            response.AddHeader("Access-Control-Allow-Headers", "*");
        }

        /// <summary>
        /// Retrieves the 'Origin' header value from the incoming HTTP request.
        /// </summary>
        /// <returns>The value of the 'Origin' header, or <c>null</c> if the HTTP request message property is not available or the 'Origin' header is not set.</returns>
        public static string GetOperationContextOrigin() {
            MessageProperties properties = OperationContext.Current.IncomingMessageProperties;
            // The indexer is used directly, so this assumes the HTTP request property is present
            // in the incoming properties.
            HttpRequestMessageProperty httpRequestMessageProperty = (HttpRequestMessageProperty)properties[HttpRequestMessageProperty.Name];

            if(httpRequestMessageProperty == null) return null;
            return httpRequestMessageProperty.Headers["Origin"];
        }

        /// <summary>
        /// Converts a relative URL to a fully qualified URL based on the specified request.
        /// </summary>
        /// <param name="request">The <see cref="HttpRequest"/> object that provides the context for URL resolution.</param>
        /// <param name="relativeUrl">The relative URL to be converted to a fully qualified URL.</param>
        /// <returns>A string containing the fully qualified URL.</returns>
        public static string GetFullUrlFromRelativeUrl(System.Web.HttpRequest request, string relativeUrl) {
            return request.Url.Scheme + "://" + request.Url.Authority + System.Web.VirtualPathUtility.ToAbsolute(relativeUrl);
        }
    }
}
