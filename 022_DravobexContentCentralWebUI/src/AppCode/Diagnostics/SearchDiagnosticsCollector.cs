/*
 * Gathers search diagnostics into one SectionResult: catalog index paths probed on disk with each
 * catalog's indexing backlog, a capped count of empty full-text rows, and dtSearch error codes
 * that were already counted from event-log texts. Callers run ScanDtsErrors over their log texts
 * first and pass the result to Collect. Collect opens one SQL connection for both queries, adds a
 * part for each check, and renders all parts to text last. Collect also returns catalog facts and
 * the empty full-text figures through out parameters. Probing shares one file budget and one
 * stopwatch across all catalogs rather than giving each catalog its own.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.AppCode;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.AppCode.Diagnostics
{
    public static class SearchDiagnosticsCollector
    {
        /// <summary>
        /// Caps the catalog query with TOP, so at most 100 catalogs, ordered by name, are reported
        /// and probed.
        /// </summary>
        private const int MaxCatalogs = 100;

        /// <summary>
        /// File enumeration budget for all catalogs together; it is passed by ref to each probe, so
        /// whatever earlier catalogs use is no longer available to later ones.
        /// </summary>
        private const int MaxIndexFilesToEnumerate = 5000;
        /// <summary>
        /// Passed to every probe together with one stopwatch started before the catalog loop, so
        /// elapsed time keeps counting across catalogs instead of restarting for each one.
        /// </summary>
        private static readonly TimeSpan IndexProbeDeadline = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Upper bound on the reported empty full-text count; the query fetches one extra row to
        /// tell exactly 10000 apart from more than 10000.
        /// </summary>
        private const int EmptyFullTextCap = 10000;

        /// <summary>
        /// Matches tokens that begin with exactly dtsEr followed by word characters; the
        /// case-insensitive dictionary in ScanDtsErrors merges matches whose suffixes differ only
        /// in case.
        /// </summary>
        private static readonly Regex DtsErrorPattern = new Regex(@"dtsEr\w+", RegexOptions.Compiled);

        /// <summary>
        /// One row of the first catalog result set, held in memory until the backlog result set has
        /// also been read.
        /// </summary>
        private sealed class CatalogRow
        {
            public Guid Id;
            public string Name;
            public string IndexPath;
            public bool ScheduleEnable;
            public int ScheduleIntervalMinutes;
        }

        /// <summary>
        /// Counts dtSearch error codes (dtsEr*) case-insensitively across the given texts.
        /// </summary>
        public static Dictionary<string, int> ScanDtsErrors(IEnumerable<string> texts)
        {
            var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // A null sequence yields an empty dictionary instead of throwing, and null or empty
            // entries are skipped.
            foreach (string text in texts ?? Enumerable.Empty<string>())
            {
                if (string.IsNullOrEmpty(text)) continue;
                foreach (Match match in DtsErrorPattern.Matches(text))
                {
                    int existing;
                    // TryGetValue leaves existing at 0 for a first match, so a new code starts at
                    // 1; two occurrences of dtsErX in the texts give dtsErX=2.
                    counts.TryGetValue(match.Value, out existing);
                    counts[match.Value] = existing + 1;
                }
            }
            return counts;
        }

        /// <summary>
        /// Returns the section and fills three out values: catalogFacts is always a list, possibly
        /// empty, and the empty-text values stay 0 and false unless CollectEmptyFullText completes
        /// with a collected part.
        /// </summary>
        public static SectionResult Collect(
            Dictionary<string, int> dtsErrorCounts,
            out List<CatalogIndexFact> catalogFacts,
            out int emptyFullTextCount,
            out bool emptyFullTextCapped)
        {
            var facts = new List<CatalogIndexFact>();
            int empty = 0;
            bool capped = false;

            var section = new SectionResult {
                Key = "search-diagnostics", Label = "Search and index diagnostics", FileName = "search-diagnostics.txt"
            };

            try
            {
                // One connection serves both queries, and the two parts are appended in this
                // order, which is also the order RenderText prints them.
                using (SqlConnection conn = GuardedSql.Open())
                {
                    CollectCatalogs(conn, section, facts);
                    CollectEmptyFullText(conn, section, out empty, out capped);
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping the open or either collector becomes a single connection
                // part that carries only the exception type name; parts and facts added before the
                // throw are kept.
                section.AddPart("connection", "failed", "connection-failed", ex.GetType().Name, null);
            }

            // Added whether or not the database was reachable, because the counts come from the
            // caller; null counts mark the part failed with reason scan-missing.
            section.AddPart(
                "dts-error-scan",
                dtsErrorCounts != null ? "collected" : "failed",
                dtsErrorCounts != null ? null : "scan-missing",
                "dtSearch error codes found in the collected Windows event logs.",
                dtsErrorCounts);

            // Rendered only after every part is in place, so the text covers all of them.
            section.Text = RenderText(section);
            catalogFacts = facts;
            emptyFullTextCount = empty;
            emptyFullTextCapped = capped;
            return section;
        }

        private static void CollectCatalogs(SqlConnection conn, SectionResult section, List<CatalogIndexFact> facts)
        {
            // Checked first because the backlog query joins through dbo.DocType.CatalogId; if the
            // column is missing, that statement is left out of the batch.
            bool docTypeHasCatalogId = GuardedSql.ColumnExists(conn, "dbo.DocType", "CatalogId");

            // When the column exists, one batch holds two statements: the capped catalog list,
            // then per-catalog counts and the oldest CreatedUtc of documents flagged
            // RequiresIndexing = 1, read below with NextResult.
            string sql =
                "SELECT TOP (" + MaxCatalogs.ToString() + ") c.[Id], c.[Name], c.[IndexPath], " +
                "c.[ScheduleEnable], c.[ScheduleIntervalInMinutes] " +
                "FROM dbo.Catalog c ORDER BY c.[Name]" +
                (docTypeHasCatalogId
                    ? "; SELECT dt.[CatalogId], COUNT(*), MIN(d.[CreatedUtc]) " +
                      "FROM dbo.Document d JOIN dbo.DocType dt ON dt.[Id] = d.[DocTypeId] " +
                      "WHERE d.[RequiresIndexing] = 1 GROUP BY dt.[CatalogId]"
                    : string.Empty);

            SectionPart part = GuardedSql.RunPart(conn, "catalogs", sql, delegate(SqlDataReader reader)
            {
                var rows = new List<CatalogRow>();
                while (reader.Read())
                {
                    // A NULL IndexPath becomes an empty string, which the fact below records as
                    // not configured.
                    rows.Add(new CatalogRow
                    {
                        Id = reader.GetGuid(0),
                        Name = reader.GetString(1),
                        IndexPath = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
                        ScheduleEnable = reader.GetBoolean(3),
                        ScheduleIntervalMinutes = reader.GetInt32(4)
                    });
                }

                // Keyed by catalog id; catalogs with no pending documents have no entry.
                var backlog = new Dictionary<Guid, KeyValuePair<int, DateTime?>>();
                if (docTypeHasCatalogId && reader.NextResult())
                {
                    while (reader.Read())
                    {
                        backlog[reader.GetGuid(0)] = new KeyValuePair<int, DateTime?>(
                            reader.GetInt32(1),
                            reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2));
                    }
                }

                var probeRows = new List<object>();
                var probeStopwatch = Stopwatch.StartNew();
                // Local copy of the shared budget; each Probe call may lower it through ref before
                // the next catalog is probed.
                int fileBudget = MaxIndexFilesToEnumerate;
                foreach (CatalogRow row in rows)
                {
                    KeyValuePair<int, DateTime?> due;
                    // For a catalog missing from backlog, due keeps the default pair: count 0 and
                    // a null oldest date.
                    backlog.TryGetValue(row.Id, out due);

                    SearchIndexPathProbeResult probe = SearchIndexPathProbe.Probe(
                        row.IndexPath,
                        probeStopwatch,
                        IndexProbeDeadline,
                        ref fileBudget);

                    probeRows.Add(new
                    {
                        catalog = row.Name,
                        indexPath = row.IndexPath,
                        scheduleEnable = row.ScheduleEnable,
                        scheduleIntervalMinutes = row.ScheduleIntervalMinutes,
                        pathExists = probe.Exists,
                        accessible = probe.Accessible,
                        metadataOnly = probe.MetadataOnly,
                        indeterminate = probe.Indeterminate,
                        truncated = probe.Truncated,
                        reasonCode = probe.ReasonCode,
                        fileCount = probe.FileCount,
                        totalBytes = probe.TotalBytes,
                        newestWriteUtc = probe.NewestWriteUtc,
                        backlogCount = due.Key,
                        oldestPendingCreatedUtc = due.Value
                    });

                    // IndexPathAccessible is false only when the probe confirms the path is
                    // inaccessible; indeterminate or truncated probes still count as accessible
                    // here.
                    facts.Add(new CatalogIndexFact
                    {
                        Name = row.Name,
                        IndexPathConfigured = !string.IsNullOrWhiteSpace(row.IndexPath),
                        IndexPathAccessible = !probe.InaccessibilityConfirmed,
                        BacklogCount = due.Key,
                        OldestPendingUtc = due.Value
                    });
                }
                return probeRows;
            });

            // Without the column the catalog list is still complete, so a collected result is
            // downgraded to partial rather than failed, and every backlogCount reads 0.
            if (!docTypeHasCatalogId && part.Status == "collected")
            {
                part.Status = "partial";
                part.ReasonCode = "column-missing";
                part.Detail = "dbo.DocType.CatalogId not found — backlog counts unavailable.";
            }
            section.Parts.Add(part);
        }

        private static void CollectEmptyFullText(SqlConnection conn, SectionResult section, out int emptyCount, out bool capped)
        {
            int count = 0;
            // COUNT over a TOP (cap + 1) subquery stops the scan early; with a cap of 10000 the
            // inner query returns at most 10001 rows.
            SectionPart part = GuardedSql.RunPart(conn, "empty-fulltext",
                "SELECT COUNT(*) FROM (SELECT TOP (" + (EmptyFullTextCap + 1).ToString() +
                ") 1 AS x FROM dbo.DocumentVersionFullText WHERE DATALENGTH([FullText]) = 0) t",
                delegate(SqlDataReader reader) { reader.Read(); count = reader.GetInt32(0); return null; });

            // Example: 10001 rows means more rows exist than the cap, so the count is clamped to
            // 10000 and flagged capped; 42 rows stays 42 and is not capped.
            bool cappedHere = count > EmptyFullTextCap;
            if (cappedHere) count = EmptyFullTextCap;
            // Data is set here whatever status RunPart gave, so a failed part still shows count 0.
            part.Data = new { count, capped = cappedHere };
            section.Parts.Add(part);

            // The out values carry the count only for a collected part; any other status yields 0
            // and false.
            if (part.Status == "collected") { emptyCount = count; capped = cappedHere; }
            else { emptyCount = 0; capped = false; }
        }

        private static string RenderText(SectionResult section)
        {
            var sb = new StringBuilder();
            sb.AppendLine("# Search and index diagnostics");
            sb.AppendLine("# indexPathAccessible=false means THIS web process cannot read the index —");
            sb.AppendLine("# searches in that catalog silently return no results.");
            sb.AppendLine("# dtsEr* codes mean documents failed to index and are NOT retried automatically.");
            sb.AppendLine();
            foreach (SectionPart part in section.Parts)
            {
                // Each part prints as a heading such as "## catalogs  [PARTIAL: column-missing]",
                // followed by its detail indented and its data as indented JSON.
                sb.AppendLine("## " + part.Name + "  [" + part.Status.ToUpperInvariant() +
                              (part.ReasonCode != null ? ": " + part.ReasonCode : "") + "]");
                if (!string.IsNullOrEmpty(part.Detail)) sb.AppendLine("   " + part.Detail);
                if (part.Data != null) sb.AppendLine(JsonConvert.SerializeObject(part.Data, Formatting.Indented));
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
