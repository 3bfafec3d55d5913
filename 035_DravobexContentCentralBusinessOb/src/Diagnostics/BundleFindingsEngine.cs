/*
 * Evaluate runs a fixed series of rules over a BundleFindingsInput, and each rule appends findings
 * through Add. It then stably moves every "fail" finding ahead of the others. All age checks
 * compare stored timestamps against input.NowUtc, never the live clock, so the result depends only
 * on the input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// Turns the collected facts into plain-language findings, most severe first. Each rule only
    /// speaks when its fact was collected.
    /// </summary>
    public static class BundleFindingsEngine
    {
        /// <summary>No successful licence phone-home for longer than this is reported.</summary>
        public static readonly TimeSpan PhoneHomeStaleAfter = TimeSpan.FromDays(7);

        /// <summary>A queue or index backlog whose oldest entry is older than this is stalled.</summary>
        public static readonly TimeSpan StalledAfter = TimeSpan.FromHours(24);

        /// <summary>SQL Server Express caps a database at 10 GB.</summary>
        public const double ExpressSizeLimitGb = 10.0;

        /// <summary>A log message seen at least this often is reported.</summary>
        public const int RecurringErrorThreshold = 100;

        /// <summary>
        /// The input must not be null. Its collections are always non-null, because the constructor
        /// creates them and their setters are private.
        /// </summary>
        public static List<BundleFinding> Evaluate(BundleFindingsInput input)
        {
            var findings = new List<BundleFinding>();

            foreach (HealthCheckFact check in input.HealthChecks)
            {
                // Only the exact strings "fail" and "warn" are reported, and the status becomes
                // the finding's severity. "ok", any other status, or a different letter case
                // produce nothing.
                if (check.Status == "fail" || check.Status == "warn")
                {
                    Add(findings, "HEALTH-" + check.Code, check.Status, "health-snapshot",
                        "Start-up check \"" + check.Name + "\" reported " + check.Status + (string.IsNullOrEmpty(check.Detail) ? "." : ": " + check.Detail));
                }
            }

            // A null last success is reported as never confirmed. The stale test is strictly
            // greater than seven days, so exactly seven days old does not warn.
            if (!input.PhoneHomeLastSuccessUtc.HasValue)
            {
                Add(findings, "LICENSE-PHONEHOME", "warn", "license", "The licence has never been confirmed with the licence server.");
            }
            else if (input.NowUtc - input.PhoneHomeLastSuccessUtc.Value > PhoneHomeStaleAfter)
            {
                Add(findings, "LICENSE-PHONEHOME", "warn", "license",
                    "The licence was last confirmed with the licence server on " + input.PhoneHomeLastSuccessUtc.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".");
            }

            // Readings are trimmed and normalised before Distinct. "2.5.9170" and "2.5.9170.0"
            // collapse to one value, while adding "2.6.1" makes two values and raises the warning.
            List<string> versions = input.Versions
                .Where(v => v.Comparable && !string.IsNullOrWhiteSpace(v.Version))
                .Select(v => NormalizeVersion(v.Version))
                .Distinct()
                .ToList();
            if (versions.Count > 1)
            {
                Add(findings, "VERSION-MISMATCH", "warn", "version-evidence",
                    "The installed product versions disagree (" + string.Join(", ", versions) + ").");
            }

            // A queue is stalled only when the rule applies, it is non-empty, its oldest time is
            // known, and that entry is more than 24 hours old. The text says "entry" for a depth
            // of 1 and "entries" otherwise.
            foreach (QueueFact queue in input.Queues.Where(q => q.StalledRuleApplies && q.Depth > 0 && q.OldestUtc.HasValue && input.NowUtc - q.OldestUtc.Value > StalledAfter))
            {
                Add(findings, "QUEUE-STALLED", "warn", "sql-health",
                    queue.Name + " holds " + queue.Depth + " entr" + (queue.Depth == 1 ? "y" : "ies") + ", the oldest from " + queue.OldestUtc.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " UTC.");
            }

            foreach (CatalogIndexFact catalog in input.Catalogs)
            {
                // Missing and inaccessible are exclusive, so accessibility is judged only for a
                // configured path. The backlog check below runs independently of both.
                if (!catalog.IndexPathConfigured)
                {
                    Add(findings, "INDEX-PATH-MISSING", "warn", "search-diagnostics", "Catalog \"" + catalog.Name + "\" has no search index path.");
                }
                else if (!catalog.IndexPathAccessible)
                {
                    Add(findings, "INDEX-PATH-INACCESSIBLE", "fail", "search-diagnostics", "The search index path of catalog \"" + catalog.Name + "\" cannot be reached.");
                }
                if (catalog.BacklogCount > 0 && catalog.OldestPendingUtc.HasValue && input.NowUtc - catalog.OldestPendingUtc.Value > StalledAfter)
                {
                    Add(findings, "INDEX-BACKLOG", "warn", "search-diagnostics",
                        "Catalog \"" + catalog.Name + "\" has " + catalog.BacklogCount + " document(s) waiting to be indexed, the oldest from " + catalog.OldestPendingUtc.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".");
                }
            }

            // Counts from all sources are summed. The detail lists sources by descending count, so
            // {A:3, B:5} reads "8 ... (B x5, A x3)".
            int dtsErrors = input.DtsErrorCounts.Values.Sum();
            if (dtsErrors > 0)
            {
                Add(findings, "DTSEARCH-ERRORS", "warn", "search-diagnostics",
                    dtsErrors + " search engine error(s) in the event logs (" + string.Join(", ", input.DtsErrorCounts.OrderByDescending(kv => kv.Value).Select(kv => kv.Key + " x" + kv.Value)) + ").");
            }

            if (input.EmptyFullTextCount > 0)
            {
                // A capped count was cut off by the collector, so the text says "At least".
                Add(findings, "EMPTY-FULLTEXT", "warn", "search-diagnostics",
                    (input.EmptyFullTextCountCapped ? "At least " : string.Empty) + input.EmptyFullTextCount + " document version(s) have no full text for the search index.");
            }

            // Comparing with true skips both false and null, where null means the setting was not
            // read.
            if (input.AutoShrinkOn == true)
            {
                Add(findings, "SQL-AUTOSHRINK", "warn", "sql-health", "AUTO_SHRINK is on for the database.");
            }
            if (input.AnyPercentGrowthDataFile == true)
            {
                Add(findings, "SQL-PERCENT-GROWTH", "warn", "sql-health", "A database data file grows by a percentage instead of a fixed size.");
            }
            // Edition matching is a case-insensitive substring test, and a null edition counts as
            // empty. From 8.0 GB the finding warns and from 9.5 GB it fails: 9.0 GB warns, while
            // 9.6 GB fails.
            if (input.DbSizeGb.HasValue && (input.SqlEdition ?? string.Empty).IndexOf("Express", StringComparison.OrdinalIgnoreCase) >= 0
                && input.DbSizeGb.Value >= ExpressSizeLimitGb * 0.8)
            {
                Add(findings, "SQL-EXPRESS-SIZE", input.DbSizeGb.Value >= ExpressSizeLimitGb * 0.95 ? "fail" : "warn", "sql-health",
                    "The database is " + input.DbSizeGb.Value.ToString("0.0", CultureInfo.InvariantCulture) + " GB on " + input.SqlEdition + " (" + input.SqlProductVersion + "), which stops at " + ExpressSizeLimitGb + " GB.");
            }

            // The threshold is inclusive, so a shape seen exactly 100 times is reported.
            foreach (ErrorShapeFact shape in input.TopErrorShapes.Where(s => s.Count >= RecurringErrorThreshold))
            {
                Add(findings, "LOG-RECURRING", "warn", "cc-diagnostic-log", "Logged " + shape.Count + " times: " + shape.Shape);
            }

            // Critical findings first; the rules' order is kept within a severity.
            return findings.Where(f => f.Severity == "fail").Concat(findings.Where(f => f.Severity != "fail")).ToList();
        }

        private static void Add(List<BundleFinding> findings, string ruleId, string severity, string section, string summary)
        {
            findings.Add(new BundleFinding { RuleId = ruleId, Severity = severity, Section = section, Summary = summary });
        }

        /// <summary>
        /// "2.5.9170" and "2.5.9170.0" read as the same version; text that is no version is kept.
        /// </summary>
        private static string NormalizeVersion(string version)
        {
            Version parsed;
            if (!Version.TryParse(version.Trim(), out parsed))
            {
                // Unparseable text is returned trimmed, so it still takes part in the Distinct
                // comparison.
                return version.Trim();
            }
            return new Version(parsed.Major, parsed.Minor, Math.Max(parsed.Build, 0), Math.Max(parsed.Revision, 0)).ToString();
        }
    }
}
