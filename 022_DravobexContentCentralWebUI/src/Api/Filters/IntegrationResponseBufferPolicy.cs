using System;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// Document downloads of the integration API are streamed to the client instead of being
    /// buffered whole in memory; every other response is buffered.
    /// </summary>
    public static class IntegrationResponseBufferPolicy
    {
        private static readonly Regex DocumentContentRoute = new Regex(
            @"/api/integrations/v1/documents/[0-9a-fA-F-]{36}/content/?$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public static bool UseBufferedOutputStream(string method, string path)
        {
            return !(string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase)
                && path != null && DocumentContentRoute.IsMatch(path));
        }
    }
}
