using System;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// Screens request bodies of the integration API (api/integrations/v1) before routing: a
    /// body must announce its length, be JSON and stay within the route's limit. The PDF upload
    /// of a document export is exempt; its controller streams and checks the PDF itself.
    /// </summary>
    public static class IntegrationRequestBodyPolicy
    {
        /// <summary>
        /// 1 MiB, the same limit the metadata update enforces while reading.
        /// </summary>
        public const long DefaultMaximumBytes = 1048576;

        private static readonly Regex PdfContentUploadRoute = new Regex(
            @"/api/integrations/v1/document-exports/[0-9a-fA-F-]{36}/content/?$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public static IntegrationRequestBodyDisposition Evaluate(string method, string path, bool hasContent, string mediaType, long? contentLength)
        {
            if (!HasJsonBody(method, path) || !hasContent || contentLength == 0)
            {
                return IntegrationRequestBodyDisposition.Pass;
            }

            if (contentLength == null)
            {
                return IntegrationRequestBodyDisposition.LengthRequired;
            }

            if (!IsJsonMediaType(mediaType))
            {
                return IntegrationRequestBodyDisposition.UnsupportedMediaType;
            }

            return contentLength.Value > MaximumBytesForRoute(method, path)
                ? IntegrationRequestBodyDisposition.TooLarge
                : IntegrationRequestBodyDisposition.Pass;
        }

        public static long MaximumBytesForRoute(string method, string path)
        {
            return DefaultMaximumBytes;
        }

        /// <summary>
        /// "1 MiB", "64 KiB" or "n bytes".
        /// </summary>
        public static string FormatMaximumBytes(long bytes)
        {
            if (bytes >= 1048576 && bytes % 1048576 == 0)
            {
                return (bytes / 1048576) + " MiB";
            }
            if (bytes >= 1024 && bytes % 1024 == 0)
            {
                return (bytes / 1024) + " KiB";
            }
            return bytes + " bytes";
        }

        private static bool HasJsonBody(string method, string path)
        {
            if (path == null || path.IndexOf("/api/integrations/", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return false;
            }

            bool mutation = string.Equals(method, "POST", StringComparison.OrdinalIgnoreCase)
                || string.Equals(method, "PUT", StringComparison.OrdinalIgnoreCase)
                || string.Equals(method, "PATCH", StringComparison.OrdinalIgnoreCase);
            return mutation && !PdfContentUploadRoute.IsMatch(path);
        }

        /// <summary>
        /// application/json or an application/*+json type.
        /// </summary>
        private static bool IsJsonMediaType(string mediaType)
        {
            if (string.IsNullOrEmpty(mediaType))
            {
                return false;
            }

            return string.Equals(mediaType, "application/json", StringComparison.OrdinalIgnoreCase)
                || (mediaType.StartsWith("application/", StringComparison.OrdinalIgnoreCase)
                    && mediaType.EndsWith("+json", StringComparison.OrdinalIgnoreCase));
        }
    }
}
