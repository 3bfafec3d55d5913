using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// Grades collection statuses. Parts report collected, partial, failed or not-applicable;
    /// manifest entries also use included and empty, which count as collected.
    /// </summary>
    public static class BundleGrading
    {
        public static string NormalizeStatus(string status)
        {
            string s = (status ?? string.Empty).Trim().ToLowerInvariant();
            if (s == "included" || s == "empty")
            {
                return "collected";
            }
            // A missing status is an evidence gap, not a healthy result.
            return s.Length == 0 ? "failed" : s;
        }

        /// <summary>
        /// A section is collected when every part that applies was collected, failed when no part
        /// was collected but one failed, partial otherwise; with no applicable part it is
        /// not-applicable (failed when it has no parts at all).
        /// </summary>
        public static string DeriveSectionStatus(IEnumerable<string> partStatuses)
        {
            List<string> statuses = (partStatuses ?? Enumerable.Empty<string>()).Select(NormalizeStatus).ToList();
            if (statuses.Count == 0)
            {
                return "failed";
            }
            List<string> applicable = statuses.Where(s => s != "not-applicable").ToList();
            if (applicable.Count == 0)
            {
                return "not-applicable";
            }
            if (applicable.All(s => s == "collected"))
            {
                return "collected";
            }
            if (applicable.All(s => s == "failed"))
            {
                return "failed";
            }
            return "partial";
        }

        /// <summary>
        /// INCOMPLETE when any source is failed or partial, otherwise COMPLETE.
        /// </summary>
        public static string ComputeCollectionStatus(IEnumerable<string> sourceStatuses)
        {
            bool gap = (sourceStatuses ?? Enumerable.Empty<string>())
                .Select(NormalizeStatus)
                .Any(s => s == "failed" || s == "partial");
            return gap ? "INCOMPLETE" : "COMPLETE";
        }
    }
}
