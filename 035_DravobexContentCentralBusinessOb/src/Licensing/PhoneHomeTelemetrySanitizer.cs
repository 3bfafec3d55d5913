/*
 * Reduces free-form telemetry values to small fixed vocabularies before they are reported. Each
 * Normalize method compares its input against a few known words without regard to case and returns
 * a canonical spelling, or a fixed fallback for anything else. A null input always gets the
 * fallback, because string.Equals with null is false. NormalizeVersion round-trips through
 * System.Version instead. CanonicalizeComponent maps by substring to a display name.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    public static class PhoneHomeTelemetrySanitizer
    {
        public const string ErrorDetailsWithheld =
            "Error details withheld; inspect the local Content Central logs.";

        /// <summary>
        /// "critical" gives "Critical", while "Info", null or "" give "Error".
        /// </summary>
        public static string NormalizeSeverity(string value)
        {
            if (string.Equals(value, "Critical", StringComparison.OrdinalIgnoreCase))
            {
                return "Critical";
            }
            if (string.Equals(value, "Warning", StringComparison.OrdinalIgnoreCase))
            {
                return "Warning";
            }
            return "Error";
        }

        /// <summary>
        /// Any value other than low, high or critical, null included, becomes "medium".
        /// </summary>
        public static string NormalizeEventSeverity(string value)
        {
            if (string.Equals(value, "low", StringComparison.OrdinalIgnoreCase))
            {
                return "low";
            }
            if (string.Equals(value, "high", StringComparison.OrdinalIgnoreCase))
            {
                return "high";
            }
            if (string.Equals(value, "critical", StringComparison.OrdinalIgnoreCase))
            {
                return "critical";
            }
            return "medium";
        }

        /// <summary>
        /// Anything that is not ok, degraded or down becomes "unknown".
        /// </summary>
        public static string NormalizeServiceStatus(string value)
        {
            if (string.Equals(value, "ok", StringComparison.OrdinalIgnoreCase))
            {
                return "ok";
            }
            if (string.Equals(value, "degraded", StringComparison.OrdinalIgnoreCase))
            {
                return "degraded";
            }
            if (string.Equals(value, "down", StringComparison.OrdinalIgnoreCase))
            {
                return "down";
            }
            return "unknown";
        }

        /// <summary>
        /// Renames instead of echoing the input: "onstop" gives "service_stop", "init_failed" gives
        /// "initialization_failed", and anything else gives "unspecified".
        /// </summary>
        public static string NormalizeEventReason(string value)
        {
            if (string.Equals(value, "OnStop", StringComparison.OrdinalIgnoreCase))
            {
                return "service_stop";
            }
            if (string.Equals(value, "init_failed", StringComparison.OrdinalIgnoreCase))
            {
                return "initialization_failed";
            }
            return "unspecified";
        }

        /// <summary>
        /// Returns null when System.Version cannot parse the value, for example null or "1", which
        /// has only one part. Otherwise the text is rebuilt from the parsed numbers, so "1.02.3"
        /// gives "1.2.3".
        /// </summary>
        public static string NormalizeVersion(string value)
        {
            Version version;
            if (!Version.TryParse(value, out version))
            {
                return null;
            }

            return version.ToString();
        }

        /// <summary>
        /// Only the two known log names pass through, in canonical casing; everything else becomes
        /// "Other".
        /// </summary>
        public static string NormalizeLogName(string value)
        {
            if (string.Equals(value, "Application", StringComparison.OrdinalIgnoreCase))
            {
                return "Application";
            }
            if (string.Equals(value, "ContentCentral", StringComparison.OrdinalIgnoreCase))
            {
                return "ContentCentral";
            }
            return "Other";
        }

        /// <summary>
        /// The first group that matches wins, in the order written.
        /// "SemanticSearch.WorkflowService" gives "Search" because the search names are tested
        /// first. Null is treated as empty and gives "Content Central".
        /// </summary>
        public static string CanonicalizeComponent(string value)
        {
            value = value ?? string.Empty;
            if (Contains(value, "SemanticSearch")
                || Contains(value, "Smart Search")
                || Contains(value, "DravobexCCComponent")
                || Contains(value, "PostgreSQL"))
            {
                return "Search";
            }
            if (Contains(value, "AdmCCIntegration") || Contains(value, "IntegrationService"))
            {
                return "Integration Service";
            }
            if (Contains(value, "AdmCCWorkflow") || Contains(value, "WorkflowService"))
            {
                return "Workflow Service";
            }
            if (Contains(value, "AdmCCCatalog") || Contains(value, "CatalogService"))
            {
                return "Catalog Service";
            }
            if (Contains(value, "AdmCCCapture") || Contains(value, "CaptureService"))
            {
                return "Capture Service";
            }
            if (Contains(value, "AdmCCHealth") || Contains(value, "HealthService"))
            {
                return "Health Service";
            }
            if (Contains(value, "CCWeb") || Contains(value, "WebUI"))
            {
                return "Web Application";
            }
            return "Content Central";
        }

        /// <summary>
        /// An ordinal substring search that ignores case; an empty expected string would match
        /// anything.
        /// </summary>
        private static bool Contains(string value, string expected)
        {
            return value.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
