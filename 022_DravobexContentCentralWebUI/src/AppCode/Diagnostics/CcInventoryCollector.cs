/*
 * Builds the "cc-inventory" diagnostic section: row counts for catalog, document-type, workflow,
 * user and capture-job tables, the twenty largest user tables by reserved space, document totals,
 * and a fixed set of search, OCR and log settings. Collect opens one connection and hands it to
 * four database collectors in turn, and each one appends its own part to the shared SectionResult.
 * Settings are read afterwards with their own error handling. RenderText then turns the parts, in
 * the order they were added, into the section's plain-text body.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.AppCode.Diagnostics
{
    /// <summary>
    /// Layer 2 — Content Central Inventory and Settings section.
    /// How big and what shape this install is: document and capture counts, entity
    /// counts, the top-20 table footprint, and non-secret settings. COUNTS ONLY —
    /// never a document body, field value, user list, or group list.
    /// </summary>
    public static class CcInventoryCollector
    {
        /// <summary>Tables counted for the inventory, phrased by the UI vocabulary.</summary>
        private static readonly KeyValuePair<string, string>[] CountTables =
        {
            new KeyValuePair<string, string>("catalogs", "dbo.Catalog"),
            new KeyValuePair<string, string>("docTypes", "dbo.DocType"),
            new KeyValuePair<string, string>("docTypeFields", "dbo.DocTypeField"),
            new KeyValuePair<string, string>("groups", "dbo.[Group]"),
            new KeyValuePair<string, string>("workflowRules", "dbo.WorkflowRule"),
            new KeyValuePair<string, string>("workflowTriggers", "dbo.WorkflowTrigger"),
            new KeyValuePair<string, string>("workflowActions", "dbo.WorkflowAction"),
            new KeyValuePair<string, string>("approvalProcesses", "dbo.ApprovalProcess"),
            new KeyValuePair<string, string>("approvalProcessMembers", "dbo.ApprovalProcessMember"),
            new KeyValuePair<string, string>("captureForms", "dbo.DocTypeCaptureForm"),
            new KeyValuePair<string, string>("packetTemplates", "dbo.PacketTemplate"),
            new KeyValuePair<string, string>("messageTemplates", "dbo.MessageTemplate")
        };

        /// <summary>
        /// Parts render in the order they are added here: entity counts, users and capture jobs,
        /// table footprint, document totals, then settings.
        /// </summary>
        public static SectionResult Collect()
        {
            SectionResult section = new SectionResult
            {
                Key = "cc-inventory",
                Label = "Content Central inventory and settings",
                FileName = "cc-inventory.txt"
            };

            try
            {
                using (SqlConnection conn = GuardedSql.Open())
                {
                    CollectEntityCounts(conn, section);
                    CollectUsersAndCaptureJobs(conn, section);
                    CollectTableFootprint(conn, section);
                    CollectRecentActivity(conn, section);
                }
            }
            catch (Exception ex)
            {
                // If opening the connection fails, or an exception escapes one of the database
                // collectors, the parts already added stay and the remaining database collectors
                // are skipped. Only the exception type name is recorded, never its message.
                section.AddPart("connection", "failed", "connection-failed",
                    ex.GetType().Name, null);
            }

            // Settings are collected outside the database block so a database
            // failure does not take the non-secret product settings down with it.
            CollectSettings(section);

            // Rendering must come last, because RenderText reads section.Parts; a part added after
            // this line would be missing from the text file.
            section.Text = RenderText(section);
            return section;
        }

        // ---------------------------------------------------------------- sources

        private static void CollectEntityCounts(SqlConnection conn, SectionResult section)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            List<string> unavailable = new List<string>();
            // Each table is probed on its own. A missing table or a failed COUNT goes into
            // unavailable and the loop moves on, so one bad table cannot stop the rest.
            foreach (KeyValuePair<string, string> table in CountTables)
            {
                // ObjectExists gets the name with the brackets stripped, so "dbo.[Group]" becomes
                // "dbo.Group". The COUNT query keeps the brackets, which are needed because Group
                // and User are reserved words in T-SQL.
                try
                {
                    // admin-sql-exempt(Phase-0): fixed literal table allowlist for a safe COUNT(*).
                    if (!GuardedSql.ObjectExists(conn, table.Value.Replace("[", "").Replace("]", "")))
                    {
                        unavailable.Add(table.Value);
                        continue;
                    }
                    // The table value is concatenated straight into the SQL text, so CountTables
                    // entries must stay fixed identifiers. The 10-second timeout applies to each
                    // count separately.
                    using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM " + table.Value, conn))
                    {
                        cmd.CommandTimeout = 10;
                        // The count is stored under the UI-facing key, such as "docTypes", not
                        // under the table name.
                        counts[table.Key] = (int)cmd.ExecuteScalar();
                    }
                }
                catch
                {
                    unavailable.Add(table.Value);
                }
            }
            // Trace: if all 12 tables are counted, the part is "collected" with no reason. If 2
            // are unavailable and 10 are counted, it is "partial" with "table-missing" and the two
            // table names in the detail. If none are counted, it is "failed".
            section.AddPart("entity-counts",
                unavailable.Count == 0 ? "collected" : (counts.Count > 0 ? "partial" : "failed"),
                unavailable.Count == 0 ? null : "table-missing",
                unavailable.Count == 0 ? null : "Unavailable: " + string.Join(", ", unavailable),
                counts);
        }

        private static void CollectUsersAndCaptureJobs(SqlConnection conn, SectionResult section)
        {
            // One batch returns two result sets: a single row of five scalar counts, then one row
            // per capture-job input source.
            section.Parts.Add(GuardedSql.RunPart(conn, "users-and-capture-jobs",
                "SELECT (SELECT COUNT(*) FROM dbo.[User]), " +
                "(SELECT COUNT(*) FROM dbo.[User] WHERE [Disabled] = 0), " +
                "(SELECT COUNT(*) FROM dbo.[User] WHERE [Guest] = 1), " +
                "(SELECT COUNT(*) FROM dbo.CaptureJob), " +
                "(SELECT COUNT(*) FROM dbo.CaptureJob WHERE [Enabled] = 1); " +
                "SELECT [InputSource], COUNT(*) FROM dbo.CaptureJob GROUP BY [InputSource]",
                reader =>
                {
                    // Every column is a scalar subquery with no FROM, so the first result set
                    // always has exactly one row.
                    reader.Read();
                    int totalUsers = reader.GetInt32(0);
                    int activeUsers = reader.GetInt32(1);
                    int guestUsers = reader.GetInt32(2);
                    int jobs = reader.GetInt32(3);
                    int enabledJobs = reader.GetInt32(4);
                    List<object> bySource = new List<object>();
                    // NextResult moves to the GROUP BY result. A NULL InputSource is reported as
                    // the literal "(null)".
                    if (reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            bySource.Add(new
                            {
                                source = reader.IsDBNull(0) ? "(null)" : reader.GetString(0),
                                count = reader.GetInt32(1)
                            });
                        }
                    }
                    return new
                    {
                        users = totalUsers,
                        activeUsers = activeUsers,
                        guestUsers = guestUsers,
                        captureJobs = jobs,
                        enabledCaptureJobs = enabledJobs,
                        captureJobsBySource = bySource
                    };
                }));
        }

        /// <summary>
        /// row_count is summed only for index_id 0 (heap) or 1 (clustered), so nonclustered indexes
        /// do not count rows twice; reserved pages are summed over all indexes. Pages are 8 KB, so
        /// SUM*8/1024 gives megabytes by integer division: 2560 pages gives 20, while 100 pages
        /// gives 0. is_ms_shipped = 0 drops system objects.
        /// </summary>
        private static void CollectTableFootprint(SqlConnection conn, SectionResult section)
        {
            // Top-20, user-schema tables only (sys view filter).
            section.Parts.Add(GuardedSql.RunPart(conn, "table-footprint",
                "SELECT TOP (20) OBJECT_SCHEMA_NAME(ps.[object_id]) + '.' + OBJECT_NAME(ps.[object_id]), " +
                "SUM(CASE WHEN ps.index_id IN (0, 1) THEN ps.row_count ELSE 0 END), " +
                "SUM(ps.reserved_page_count) * 8 / 1024 " +
                "FROM sys.dm_db_partition_stats ps " +
                "JOIN sys.objects o ON o.[object_id] = ps.[object_id] AND o.is_ms_shipped = 0 " +
                "GROUP BY ps.[object_id] ORDER BY SUM(ps.reserved_page_count) DESC",
                reader =>
                {
                    List<object> rows = new List<object>();
                    while (reader.Read())
                    {
                        rows.Add(new
                        {
                            table = reader.GetString(0),
                            rows = reader.GetInt64(1),
                            reservedMb = reader.GetInt64(2)
                        });
                    }
                    return rows;
                }));
        }

        private static void CollectRecentActivity(SqlConnection conn, SectionResult section)
        {
            // The total comes from partition metadata rather than COUNT(*), so dbo.Document is not
            // scanned. When OBJECT_ID finds no such table, SUM over no rows yields NULL, which is
            // reported as a null total.
            section.Parts.Add(GuardedSql.RunPart(conn, "documents-total",
                "SELECT SUM(CASE WHEN ps.index_id IN (0,1) THEN ps.row_count ELSE 0 END) " +
                "FROM sys.dm_db_partition_stats ps WHERE ps.[object_id] = OBJECT_ID('dbo.Document')",
                reader =>
                {
                    reader.Read();
                    return new { total = reader.IsDBNull(0) ? (long?)null : reader.GetInt64(0) };
                }));
            // Counts rows whose CreatedUtc falls within the 30 days before the database server's
            // current UTC time.
            section.Parts.Add(GuardedSql.RunPart(conn, "documents-recent",
                "SELECT COUNT(*) FROM dbo.Document WHERE [CreatedUtc] >= DATEADD(day, -30, GETUTCDATE())",
                reader =>
                {
                    reader.Read();
                    return new { last30Days = reader.GetInt32(0) };
                }));
        }

        /// <summary>
        /// NON-SECRET settings only, read through the XmlKeyedSection settings
        /// classes. A settings failure is its own part; it must not degrade the
        /// database or analysis sections.
        /// </summary>
        private static void CollectSettings(SectionResult section)
        {
            try
            {
                SearchSettings search = new SearchSettings();
                OcrSettings ocr = new OcrSettings();
                EventLog logs = new EventLog();
                // Only the properties named in this anonymous object reach the bundle, so a new
                // setting has to be added here explicitly.
                section.AddPart("settings", "collected", null,
                    "Non-secret behavior settings from XmlKeyedSection.",
                    new
                    {
                        logPurgeDays = logs.PurgeDays,
                        dtSearchAlwaysUse = search.AlwaysUseDtSearch,
                        allowStemming = search.AllowStemming,
                        appendWildcardToChoiceLists = search.AppendWildcardToChoiceLists,
                        synonymCharacter = search.SynonymCharacter,
                        fieldTextRequiredAsExactMatch = search.UseExactMatchWithFieldOnlySearch,
                        fieldTextRequiredAsWholeWordMatch = search.UseWholeWordMatchWithFieldOnlySearch,
                        fieldTextRequiredAsBooleanWhileStemmingEnabled = search.IgnoreBooleanKeywordsWithFieldOnlySearch,
                        limitSearchResults = search.TargetSpecificNumberOfFullTextSearchResults,
                        searchResultLimit = search.FullTextSearchResultsToTarget,
                        semanticSearchEnabled = search.SemanticSearchEnabled,
                        ocrStoredInDatabase = ocr.StoreOcrInDatabase
                    });
            }
            catch (Exception ex)
            {
                // A throw from any constructor or property read replaces the whole settings part;
                // no individual values are reported.
                section.AddPart("settings", "failed", "settings-unreadable",
                    "XmlKeyedSection settings could not be read (" + ex.GetType().Name +
                    ") — usually a database connectivity problem.", null);
            }
        }

        private static string RenderText(SectionResult section)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# Content Central inventory and settings");
            sb.AppendLine("# How big and what shape this install is — counts only, no content.");
            sb.AppendLine();
            foreach (SectionPart part in section.Parts)
            {
                // The header looks like "## entity-counts  [PARTIAL: table-missing]". When
                // ReasonCode is null it is just "[COLLECTED]".
                sb.AppendLine("## " + part.Name + "  [" + part.Status.ToUpperInvariant() +
                              (part.ReasonCode != null ? ": " + part.ReasonCode : "") + "]");
                if (!string.IsNullOrEmpty(part.Detail))
                {
                    sb.AppendLine("   " + part.Detail);
                }
                if (part.Data != null)
                {
                    // Parts with null Data, such as failures, contribute only their header and
                    // detail line.
                    sb.AppendLine(JsonConvert.SerializeObject(part.Data, Formatting.Indented));
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
