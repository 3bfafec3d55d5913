using System;
using System.Text.RegularExpressions;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    // Utility support for propagating a diagnostic correlation ID through the web layer, so a log entry can be
    // joined back to the request that triggered it.
    //
    // A correlation ID is accepted inbound via the HTTP header named by HeaderName. A sane inbound value is reused
    // (lowercased); otherwise a new ID is generated. The ID is stored in HttpContext.Items for the request.
    public static class CorrelationId
    {
        public const string HeaderName = "X-CC-Correlation-Id";
        private const string ContextItemKey = "CC-CorrelationId";

        // 16–64 hex chars. Anything else is dropped and replaced.
        private static readonly Regex ValidInboundIdPattern =
            new Regex("^[0-9a-fA-F]{16,64}$", RegexOptions.Compiled);

        // The correlation ID of the current request, or null when none exists.
        public static string Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context == null ? null : context.Items[ContextItemKey] as string;
            }
        }

        // Returns the ID for the current request, reusing a sane inbound header value when present else minting
        // one, and stores it in the request scope. Returns null when called outside an HttpContext.
        public static string EnsureAssigned(HttpContext context)
        {
            if (context == null)
            {
                return null;
            }

            // Returning the stored value keeps the ID stable for every call within one request.
            string existing = context.Items[ContextItemKey] as string;
            if (existing != null)
            {
                return existing;
            }

            string inbound = null;
            // Reading Request can throw when the context has no request, for example during
            // application start. In that case a new ID is minted instead.
            try
            {
                inbound = context.Request.Headers[HeaderName];
            }
            catch
            {
                // no request context
            }

            // Inbound IDs are lowercased so the same ID sent in mixed case logs identically. A
            // minted ID is the first 16 hex characters of a GUID in "N" format, which itself
            // satisfies the inbound pattern.
            string id = (inbound != null && ValidInboundIdPattern.IsMatch(inbound))
                ? inbound.ToLowerInvariant()
                : Guid.NewGuid().ToString("N").Substring(0, 16);

            context.Items[ContextItemKey] = id;

            return id;
        }

        // Appends the current request's correlation ID to a log message body, when one has been assigned.
        public static string AppendToLogMessage(string message)
        {
            string id = Current;
            // An empty ID is treated like none, so the message comes back unchanged.
            if (string.IsNullOrEmpty(id))
            {
                return message;
            }

            return message + Environment.NewLine + "CorrelationId: " + id;
        }
    }
}
