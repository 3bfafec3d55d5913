using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Validation rules for custom menu item URLs (LaunchPath) and one-click webpage link prefixes.
    /// </summary>
    public static class CustomMenuUrlValidator
    {
        /// <summary>
        /// When true, any string that parses as a relative URI passes IsAllowedLaunchUrl.
        /// </summary>
        private const bool AllowRelativeLaunchUrls = true;

        private static readonly HashSet<string> AllowedLaunchSchemes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "http",
            "https"
        };

        /// <summary>
        /// Validates a full prospective LaunchPath (static prefix and/or dynamic field value).
        /// </summary>
        /// <param name="url">URL to validate.</param>
        /// <returns>True if the URL is safe to store or navigate.</returns>
        public static bool IsAllowedLaunchUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return false;

            // Tabs and line breaks are refused outright, even though Uri parsing may strip or
            // tolerate them.
            if (url.IndexOf('\t') >= 0 || url.IndexOf('\n') >= 0 || url.IndexOf('\r') >= 0)
                return false;

            // A value starting with "//" is protocol-relative and would point at another host, so
            // it is refused even though it parses as relative. A value starting with "/\" is
            // refused because browsers can read the backslash as a second slash.
            if (url.StartsWith("//", StringComparison.Ordinal))
                return false;

            if (url.StartsWith("/\\", StringComparison.Ordinal))
                return false;

            Uri parsed;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out parsed))
                return false;

            if (parsed.IsAbsoluteUri)
            {
                // Scheme matching ignores case, so "HTTPS" is allowed as well as "https".
                return AllowedLaunchSchemes.Contains(parsed.Scheme);
            }

            return AllowRelativeLaunchUrls;
        }

        /// <summary>
        /// Validates the static prefix of a LaunchPath before dynamic field values are appended.
        /// </summary>
        /// <param name="staticValue">User-entered URL prefix.</param>
        /// <returns>True if the prefix is safe for non-field custom menu items.</returns>
        public static bool IsAllowedFirstStaticSegment(string staticValue)
        {
            // An empty or whitespace prefix is allowed because the field value that follows is
            // checked separately.
            if (string.IsNullOrEmpty(staticValue))
                return true;

            string value = staticValue.Trim();
            if (value.Length == 0)
                return true;

            if (value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                value.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // A colon-free prefix cannot carry a scheme. For example, "reports/list" passes.
            int colonIndex = value.IndexOf(':');
            if (colonIndex < 0)
                return true;

            int slashIndex = value.IndexOf('/');
            int queryIndex = value.IndexOf('?');
            int fragmentIndex = value.IndexOf('#');

            // Finds where the first path, query or fragment begins. A colon after that point
            // belongs to the path or query, not to a scheme. For example, "a/b:c" has slash 1 and
            // colon 3, so it passes, while "javascript:x" has no slash and is refused.
            int authorityEnd = -1;
            if (slashIndex >= 0)
                authorityEnd = slashIndex;
            if (queryIndex >= 0 && (authorityEnd < 0 || queryIndex < authorityEnd))
                authorityEnd = queryIndex;
            if (fragmentIndex >= 0 && (authorityEnd < 0 || fragmentIndex < authorityEnd))
                authorityEnd = fragmentIndex;

            if (authorityEnd >= 0 && colonIndex > authorityEnd)
                return true;

            return false;
        }
    }
}
