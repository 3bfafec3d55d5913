/*
 * Checks a requested result order: TryNormalize trims and lowercases the name and accepts seven
 * values, and IsSupported further limits a full-text engine to the default order.
 */
using System;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>Bounds field-only ordering to sorts the installed metadata engine
    /// uses directly.</summary>
    public static class FieldResultSortPolicy
    {
        public static bool TryNormalize(string value, out string normalized)
        {
            normalized = (value ?? String.Empty).Trim().ToLowerInvariant();
            // Null, empty or blank input counts as "default", so it is accepted; when a name is
            // rejected, normalized still holds the trimmed, lowercased text.
            if (normalized.Length == 0) normalized = "default";
            switch (normalized)
            {
                case "default":
                case "captured-asc": case "modified-asc":
                case "captured-desc": case "modified-desc":
                case "name-asc": case "name-desc":
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsSupported(string value, bool usesFullTextEngine)
        {
            string normalized;
            return TryNormalize(value, out normalized) &&
                (normalized == "default" || !usesFullTextEngine);
        }
    }
}
