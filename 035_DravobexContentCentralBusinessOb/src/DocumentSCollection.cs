/*
 * Builds and runs hand-written SQL Server queries that load document rows into this EntitySpaces
 * collection for searches, lookups and paging. Public entry points check and normalize their
 * inputs and build SELECT text in StringBuilders, adding every user value to an esParameters list.
 * They then load either through the collection's Load or through LoadBoundedQuery, which adds a
 * statement timeout and cancellation. The field-only search methods share one core that joins
 * together permission, scope, field, system-field, column-filter and access-limiting fragments
 * from the static helpers below, and the count method repeats that core with COUNT(DISTINCT).
 * Exact and prefix lookups seek on stored checksum and prefix columns and then recheck the text,
 * and the nested classes plan the masked numeric matches that one of those lookups takes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Strongly typed collection of DocumentS rows. The lower part of the class connects it to the
	/// EntitySpaces base: metadata, query object and entity creation. The upper part adds the
	/// raw-SQL loaders that fill it.
	/// </summary>
	[Serializable]
	[XmlType("DocumentSCollection")]
	public class DocumentSCollection : esDocumentSCollection, IEnumerable<DocumentS>
	{
        /// <summary>
        /// Operator names a caller can set per field in docTypeFieldOperators. When a field has
        /// none, ResolveDocTypeFieldOperator falls back to equals or contains. An unrecognized name
        /// gets contains wildcards for text and an equality test for dates.
        /// </summary>
        public const string FieldOperatorContains   = "contains";
        public const string FieldOperatorEquals     = "equals";
        public const string FieldOperatorStartsWith = "startsWith";
        public const string FieldOperatorEndsWith   = "endsWith";
        /// <summary>
        /// These two only change date handling: they pick &gt;= or &lt;= in
        /// GetDateFieldComparisonSqlOperator and leave one end open in
        /// TryGetOneSidedDateRangeBounds. For text values they fall to the default contains
        /// wildcards.
        /// </summary>
        public const string FieldOperatorGreaterThanOrEqual = "greaterThanOrEqual";
        public const string FieldOperatorLessThanOrEqual    = "lessThanOrEqual";

        /// <summary>
        /// Query object created on first use and shared by GetDynamicQuery and the Query property.
        /// QueryReset clears it and Load(DocumentSQuery) replaces it.
        /// </summary>
        private DocumentSQuery query;

        /// <summary>
        /// Resolves a batch of full document path strings to document ids.
        /// A row matches when its folder hash equals the checksum of the
        /// lowercased folder taken from the path and its folder plus current
        /// name equals the full path.
        /// </summary>
        public static List<Guid> ResolveDocumentIdsByPathsBatched(
            IEnumerable<string> documentPaths,
            int batchSize = 250)
        {
            // A set, so a document reached from several paths or batches is returned once. Null or
            // all-blank input returns an empty list without touching the database.
            var result = new HashSet<Guid>();
            if (documentPaths == null) return result.ToList();

            var cleanedPaths = documentPaths
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .ToList();
            if (cleanedPaths.Count == 0) return result.ToList();

            // A temporary entity is created only to read the table or view name that EntitySpaces
            // maps DocumentS to.
            string docSource = new DocumentS().es.Source;

            // Each batch adds two parameters per path, so the default 250 paths give 500
            // parameters, well under SQL Server's limit of 2100 per request. Example: 600 paths
            // run as batches of 250, 250 and 100.
            for (int offset = 0; offset < cleanedPaths.Count; offset += batchSize)
            {
                var batch = cleanedPaths.Skip(offset).Take(batchSize).ToList();

                var sql = new StringBuilder();
                sql.AppendFormat("SELECT [{0}].[{1}] FROM [{0}] ", docSource, "DocumentId");
                sql.Append("WHERE ");
                // BINARY_CHECKSUM is computed on the server from each lowercased folder parameter,
                // for comparison with the stored DocFolderHash column.
                sql.AppendFormat("[{0}].[{1}] IN (", docSource, "DocFolderHash");
                for (int i = 0; i < batch.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    sql.AppendFormat("BINARY_CHECKSUM(LOWER(@pf{0}))", i);
                }
                sql.Append(") ");
                // The two IN lists are not paired by path. A row passes when its hash matches any
                // folder in the batch and its folder plus name equals any path in the batch, and
                // that second test alone ties the row to one requested full path.
                sql.Append("AND (");
                sql.AppendFormat("[{0}].[{1}] + [{0}].[{2}]", docSource, "DocFolder", "CurrentDocName");
                sql.Append(" IN (");
                for (int i = 0; i < batch.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    sql.AppendFormat("@dp{0}", i);
                }
                sql.Append(") )");

                EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
                for (int i = 0; i < batch.Count; i++)
                {
                    string suffix = i.ToString();
                    // pf carries the folder part of the path and dp the full path. The index
                    // suffix keeps names unique within a batch and starts again at 0 for each
                    // batch, which works because each batch uses a new parameter list.
                    parms.Add("pf" + suffix, FilePath.GetDocFolderFromFullPath(batch[i]));
                    parms.Add("dp" + suffix, batch[i]);
                }

                var coll = new DocumentSCollection();
                // A new collection per batch. When Load returns false, the batch is treated as
                // having no rows.
                if (coll.Load(esQueryType.Text, sql.ToString(), parms))
                {
                    foreach (DocumentS item in coll)
                    {
                        if (item.DocumentId.HasValue)
                            result.Add(item.DocumentId.Value);
                    }
                }
            }

            return result.ToList();
        }

        /// <summary>
        /// Load a DocumentSCollection from raw SQL text.
        /// </summary>
        public static DocumentSCollection LoadFromSql(string sql, EntitySpaces.Interfaces.esParameters parms)
        {
            // Runs the caller's SQL text as given. The bool from Load is not passed back, so
            // callers see only the collection.
            var coll = new DocumentSCollection();
            coll.Load(EntitySpaces.Interfaces.esQueryType.Text, sql, parms);
            return coll;
        }

        /// <summary>
        /// Loads documents whose stored index or memo field text equals one of the
        /// given values, limited to the given catalogs and document types, ordered by
        /// current base name and paged by offset and maximum count.
        /// </summary>
        public bool LoadByExactDocumentFieldValues(
            IEnumerable<string> values,
            IEnumerable<Guid> catalogIds,
            IEnumerable<Guid> docTypeIds,
            int maximumDocumentCount,
            string folderPathPrefix = null,
            int resultOffset = 0)
        {
            // Passes no timeout, so the deadline method takes its plain Load path and the token
            // cannot stop the query once it runs.
            return LoadByExactDocumentFieldValuesWithDeadline(
                values,
                catalogIds,
                docTypeIds,
                maximumDocumentCount,
                folderPathPrefix,
                resultOffset,
                null,
                CancellationToken.None);
        }

        /// <summary>
        /// Indexed exact-equality lookup with its own deadline.
        ///
        /// When timeoutSeconds is supplied the query runs with that statement timeout and
        /// honors the caller's cancellation; otherwise it loads through the normal path.
        /// </summary>
        public bool LoadByExactDocumentFieldValuesWithDeadline(
            IEnumerable<string> values,
            IEnumerable<Guid> catalogIds,
            IEnumerable<Guid> docTypeIds,
            int maximumDocumentCount,
            string folderPathPrefix,
            int resultOffset,
            int? timeoutSeconds,
            CancellationToken cancellationToken)
        {
            // Cancellation is checked once before any work. After that, only the timed path
            // watches the token.
            cancellationToken.ThrowIfCancellationRequested();
            if (maximumDocumentCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maximumDocumentCount));
            if (resultOffset < 0)
                throw new ArgumentOutOfRangeException(nameof(resultOffset));

            // Values are trimmed, blanks and values over 4000 characters are dropped, duplicates
            // are removed ignoring case, and at most 16 are kept. Example: [' A1 ', 'a1', '',
            // 'B2'] becomes ['A1', 'B2']. Distinct keeps the first spelling it sees, so later
            // spellings that differ only in case are not queried.
            var exactValues = (values ?? Enumerable.Empty<string>())
                .Where(value => !string.IsNullOrWhiteSpace(value))
                .Select(value => value.Trim())
                .Where(value => value.Length <= 4000)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Take(16)
                .ToArray();
            // With no usable value the method returns false without running any SQL.
            if (exactValues.Length == 0) return false;

            // An empty scope list adds no filter at all (see AppendGuidScope), so passing no
            // catalogs searches every catalog.
            var normalizedCatalogIds = (catalogIds ?? Enumerable.Empty<Guid>()).Distinct().ToArray();
            var normalizedDocTypeIds = (docTypeIds ?? Enumerable.Empty<Guid>()).Distinct().ToArray();
            string documentSource = new DocumentS().es.Source;
            string fieldSource = new DocumentField().es.Source;
            var sql = new StringBuilder();
            var parms = new esParameters();
            // The derived table of matching document ids is a UNION, which also drops duplicate
            // ids when one document matches several values or both storages.
            sql.AppendFormat("SELECT [{0}].* FROM [{0}] INNER JOIN (", documentSource);
            for (int index = 0; index < exactValues.Length; index++)
            {
                if (index > 0) sql.Append(" UNION ");
                string exactValue = "exactValue" + index;
                // Each branch first compares the stored checksum and then the full text, so only
                // equal text passes even when two values share a checksum. The parameter is hashed
                // under FieldStorageSql.IndexCollation here and under MemoCollation in the memo
                // branch.
                sql.AppendFormat(
                    "SELECT [{0}] FROM [{1}] WHERE [{2}] = CHECKSUM(@{3} COLLATE {4}) AND [{5}] = @{3}",
                    "DocumentId",
                    fieldSource,
                    "IndexFieldTextEqualityChecksum",
                    exactValue,
                    FieldStorageSql.IndexCollation,
                    "IndexFieldText");
                sql.Append(" UNION ");
                sql.AppendFormat(
                    "SELECT [{0}] FROM [{1}] WHERE [{2}] = CHECKSUM(@{3} COLLATE {4}) AND [{5}] = @{3}",
                    "DocumentId",
                    fieldSource,
                    "MemoFieldTextEqualityChecksum",
                    exactValue,
                    FieldStorageSql.MemoCollation,
                    "MemoFieldText");
                // One parameter serves both the index branch and the memo branch for the same
                // value.
                parms.Add(exactValue, exactValues[index]);
            }

            // WHERE 1=1 lets each scope helper start its clause with AND, whether or not an
            // earlier filter was added.
            sql.AppendFormat(
                ") AS [ExactMatch] ON [ExactMatch].[{0}] = [{1}].[{2}] WHERE 1=1",
                "DocumentId",
                documentSource,
                "DocumentId");
            AppendGuidScope(sql, parms, documentSource, "CatalogId", "exactCatalog", normalizedCatalogIds);
            AppendGuidScope(sql, parms, documentSource, "DocTypeId", "exactDocType", normalizedDocTypeIds);
            AppendFolderPathPrefixFilter(folderPathPrefix, documentSource, ref sql, ref parms);
            // DocumentId breaks ties. Without it, documents sharing a CurrentBaseName would have
            // no fixed order and could repeat or vanish between OFFSET pages. Example:
            // resultOffset 50 and maximumDocumentCount 25 return ordered rows 51 to 75.
            sql.AppendFormat(
                " ORDER BY [{0}].[{1}], [{0}].[{2}] OFFSET @resultOffset ROWS FETCH NEXT @maximumDocumentCount ROWS ONLY",
                documentSource,
                "CurrentBaseName",
                "DocumentId");
            parms.Add("resultOffset", resultOffset);
            parms.Add("maximumDocumentCount", maximumDocumentCount);

            // With a timeout the statement runs through LoadBoundedQuery and honors the token.
            // Without one it uses the collection's own Load.
            return timeoutSeconds.HasValue
                ? LoadBoundedQuery(sql.ToString(), parms, timeoutSeconds.Value, cancellationToken)
                : Load(esQueryType.Text, sql.ToString(), parms);
        }

        /// <summary>
        /// Returns one bounded page from a configured-field equality query.
        /// Each match carries its field, document type and catalog; the same CHECKSUM
        /// equality is tried on both index-text and memo-text storage.
        /// The result page is ordered by DocumentId.
        /// The request timeout and cancellation cover the complete bounded query.
        /// </summary>
        public bool LoadByConfiguredNumericFieldMatches(
            IReadOnlyList<ConfiguredNumericFieldMatch> matches,
            int maximumDocumentCount,
            string folderPathPrefix,
            int resultOffset,
            int timeoutSeconds,
            CancellationToken cancellationToken)
        {
            // Checks run in this order: a cancelled token throws before any argument error, and an
            // empty list returns false only after the limits have been checked.
            cancellationToken.ThrowIfCancellationRequested();
            if (matches == null) throw new ArgumentNullException(nameof(matches));
            // Each clause adds four parameters, so 32 clauses use 128, plus the two paging
            // parameters.
            if (matches.Count > 32) throw new ArgumentException("At most 32 clauses per batch.", nameof(matches));
            if (maximumDocumentCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maximumDocumentCount));
            if (resultOffset < 0)
                throw new ArgumentOutOfRangeException(nameof(resultOffset));
            if (matches.Count == 0) return false;

            string documentSource = new DocumentS().es.Source;
            string fieldSource = new DocumentField().es.Source;
            var parms = new esParameters();
            var sql = new StringBuilder();
            sql.AppendFormat("SELECT [{0}].* FROM [{0}] INNER JOIN (", documentSource);
            // A null clause throws while the text is still being built, so nothing has been
            // queried at that point.
            for (int index = 0; index < matches.Count; index++)
            {
                var match = matches[index];
                if (match == null) throw new ArgumentException("A clause cannot be null.", nameof(matches));
                if (index > 0) sql.Append(" UNION ");
                // Each clause gives two branches, index text first and then memo text. Both tag
                // the found document id with the clause's document type and catalog.
                foreach (bool memoStorage in new[] { false, true })
                {
                    if (memoStorage) sql.Append(" UNION ");
                    sql.AppendFormat(
                        "SELECT [{0}], @type{1} AS [MatchType], @catalog{1} AS [MatchCatalog] FROM [{2}] " +
                        "WHERE [{3}] = @field{1} AND [{4}] = CHECKSUM(@value{1} COLLATE {5}) AND [{6}] = @value{1}",
                        "DocumentId",
                        index,
                        fieldSource,
                        "DocTypeFieldId",
                        memoStorage
                            ? "MemoFieldTextEqualityChecksum"
                            : "IndexFieldTextEqualityChecksum",
                        memoStorage
                            ? FieldStorageSql.MemoCollation
                            : FieldStorageSql.IndexCollation,
                        memoStorage
                            ? "MemoFieldText"
                            : "IndexFieldText");
                }
                parms.Add("field" + index, match.FieldId);
                parms.Add("type" + index, match.DocTypeId);
                parms.Add("catalog" + index, match.CatalogId);
                parms.Add("value" + index, match.Value);
            }
            // The join also requires the document's DocTypeId and CatalogId to equal the values
            // carried by the clause. A field hit therefore only counts for a document of the type
            // and catalog that the plan assigned to that field.
            sql.AppendFormat(
                ") AS [ExactMatch] ON [ExactMatch].[{0}] = [{1}].[{0}] AND " +
                "[ExactMatch].[MatchType] = [{1}].[{2}] AND [ExactMatch].[MatchCatalog] = [{1}].[{3}] WHERE 1=1",
                "DocumentId",
                documentSource,
                "DocTypeId",
                "CatalogId");
            AppendFolderPathPrefixFilter(folderPathPrefix, documentSource, ref sql, ref parms);
            // Ordered only by DocumentId, which is unique, so paging is stable without a name
            // sort.
            sql.AppendFormat(
                " ORDER BY [{0}].[{1}] OFFSET @resultOffset ROWS FETCH NEXT @maximumDocumentCount ROWS ONLY",
                documentSource,
                "DocumentId");
            parms.Add("resultOffset", resultOffset);
            parms.Add("maximumDocumentCount", maximumDocumentCount);
            // This lookup always runs bounded; its timeout is required, not optional.
            return LoadBoundedQuery(
                sql.ToString(),
                parms,
                timeoutSeconds,
                cancellationToken);
        }

        /// <summary>
        /// Return stored documents for bounded structured prefix matching.
        /// Their indexed prefix columns avoid broad scans.
        /// This bounded search path orders by CurrentBaseName OFFSET resultOffset ROWS FETCH NEXT
        /// maximumDocumentCount ROWS ONLY.
        /// </summary>
        public bool LoadByDocumentFieldValuePrefixes(
            IEnumerable<string> prefixes,
            IEnumerable<Guid> catalogIds,
            IEnumerable<Guid> docTypeIds,
            int maximumDocumentCount,
            string folderPathPrefix = null,
            int resultOffset = 0)
        {
            // Uses the shared seek helper with the stored leading-text prefix column and its named
            // index, without reversal.
            return LoadByDocumentFieldValueSeekPrefixes(
                prefixes,
                catalogIds,
                docTypeIds,
                maximumDocumentCount,
                folderPathPrefix,
                resultOffset,
                "IndexFieldTextPrefix",
                "IX_DocumentField_IndexFieldTextPrefix_DocumentId",
                false);
        }

        /// <summary>
        /// Return stored documents through a persisted final-segment value
        /// prefix. This avoids a suffix scan for trailing document numbers.
        /// </summary>
        public bool LoadByDocumentFieldTrailingNumericSegmentPrefixes(
            IEnumerable<string> prefixes,
            IEnumerable<Guid> catalogIds,
            IEnumerable<Guid> docTypeIds,
            int maximumDocumentCount,
            string folderPathPrefix = null,
            int resultOffset = 0)
        {
            // Same seek helper, but it searches the IndexFieldTextTrailingDigitsPrefix column
            // through its own named index instead of the leading prefix column.
            return LoadByDocumentFieldValueSeekPrefixes(
                prefixes,
                catalogIds,
                docTypeIds,
                maximumDocumentCount,
                folderPathPrefix,
                resultOffset,
                "IndexFieldTextTrailingDigitsPrefix",
                "IX_DocumentField_IndexFieldTextTrailingDigitsPrefix_DocumentId",
                false);
        }

        /// <summary>
        /// Return stored documents with a fixed terminal value through the
        /// persisted reversed-prefix index. The suffix is reversed and matched
        /// as a prefix of the reversed stored value.
        /// </summary>
        public bool LoadByDocumentFieldValueSuffixes(
            IEnumerable<string> suffixes,
            IEnumerable<Guid> catalogIds,
            IEnumerable<Guid> docTypeIds,
            int maximumDocumentCount,
            string folderPathPrefix = null,
            int resultOffset = 0)
        {
            // Passes reversePrefixes true. A suffix such as INV42 becomes 24VNI and is matched as
            // the start of the reversed-value column, so an ends-with test becomes a prefix seek.
            return LoadByDocumentFieldValueSeekPrefixes(
                suffixes,
                catalogIds,
                docTypeIds,
                maximumDocumentCount,
                folderPathPrefix,
                resultOffset,
                "IndexFieldTextReversePrefix",
                "IX_DocumentField_IndexFieldTextReversePrefix_DocumentId",
                true);
        }

        /// <summary>
        /// Seek one precomputed leading-value branch per prefix and recheck the
        /// catalog, document type and folder scope of the matching documents.
        /// </summary>
        private bool LoadByDocumentFieldValueSeekPrefixes(
            IEnumerable<string> prefixes,
            IEnumerable<Guid> catalogIds,
            IEnumerable<Guid> docTypeIds,
            int maximumDocumentCount,
            string folderPathPrefix,
            int resultOffset,
            string seekColumn,
            string seekIndex,
            bool reversePrefixes)
        {
            if (maximumDocumentCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maximumDocumentCount));
            if (resultOffset < 0)
                throw new ArgumentOutOfRangeException(nameof(resultOffset));

            // Prefixes are trimmed, blanks and values over 80 characters are dropped, they are
            // reversed when requested, duplicates are removed ignoring case, and at most 8 are
            // kept.
            var normalizedPrefixes = (prefixes ?? Enumerable.Empty<string>())
                .Where(value => !string.IsNullOrWhiteSpace(value))
                .Select(value => value.Trim())
                .Where(value => value.Length <= 80)
                .Select(value => reversePrefixes
                    ? new string(value.Reverse().ToArray())
                    : value)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Take(8)
                .ToArray();

            // With no usable prefix the method returns false without querying.
            if (normalizedPrefixes.Length == 0) return false;

            var normalizedCatalogIds = (catalogIds ?? Enumerable.Empty<Guid>()).Distinct().ToArray();
            var normalizedDocTypeIds = (docTypeIds ?? Enumerable.Empty<Guid>()).Distinct().ToArray();
            var sql = new StringBuilder();
            var parms = new esParameters();

            string documentSource = new DocumentS().es.Source;
            string fieldSource = new DocumentField().es.Source;
            // The eligibility subquery is built once as text and pasted into every prefix branch,
            // so its scope parameters are added once here and shared by all branches.
            var eligibleDocuments = new StringBuilder();
            eligibleDocuments.AppendFormat("SELECT [{0}].[{1}] FROM [{0}] WHERE 1=1",
                documentSource, "DocumentId");
            AppendGuidScope(eligibleDocuments, parms, documentSource, "CatalogId", "prefixCatalog", normalizedCatalogIds);
            AppendGuidScope(eligibleDocuments, parms, documentSource, "DocTypeId", "prefixDocType", normalizedDocTypeIds);
            AppendFolderPathPrefixFilter(folderPathPrefix, documentSource, ref eligibleDocuments, ref parms);

            // The outer TOP (@prefixMatchLimit) caps the union of all branches after grouping, so
            // at most 4000 distinct documents reach paging. Matching documents beyond that cap are
            // not returned, and no OFFSET can reach them.
            sql.AppendFormat(
                "SELECT [{0}].* FROM [{0}] INNER JOIN (" +
                "SELECT TOP (@prefixMatchLimit) [AllPrefixMatches].[{1}] FROM (",
                documentSource,
                "DocumentId");
            for (int index = 0; index < normalizedPrefixes.Length; index++)
            {
                if (index > 0) sql.Append(" UNION ");
                string prefixParameter = "fieldPrefix" + index;
                // Each branch forces a seek on the named index. It takes up to 4000 distinct
                // document ids, ordered by id, that are in scope, have non-empty IndexFieldText,
                // and whose seek column starts with the prefix. The branch number in each alias
                // keeps the aliases unique inside the union.
                sql.AppendFormat(
                    "SELECT [BoundedPrefix{5}].[{0}] FROM " +
                    "(SELECT DISTINCT TOP (@prefixMatchLimit) [PrefixField{5}].[{0}] FROM [{1}] " +
                    "AS [PrefixField{5}] WITH (INDEX([{4}]), FORCESEEK) " +
                    "INNER JOIN ({7}) AS [PrefixScope{5}] " +
                    "ON [PrefixScope{5}].[{0}] = [PrefixField{5}].[{0}] " +
                    "WHERE [PrefixField{5}].[{6}] <> N'' " +
                    "AND [PrefixField{5}].[{2}] LIKE @{3} ESCAPE N'~' " +
                    "ORDER BY [PrefixField{5}].[{0}]) AS [BoundedPrefix{5}]",
                    "DocumentId",
                    fieldSource,
                    seekColumn,
                    prefixParameter,
                    seekIndex,
                    index,
                    "IndexFieldText",
                    eligibleDocuments.ToString());
                // LIKE special characters are escaped with ~ to match the ESCAPE N'~' clause, then
                // % is appended for starts-with. Example: 10%_A becomes 10~%~_A%.
                parms.Add(prefixParameter, EscapeStructuredValuePrefix(normalizedPrefixes[index]) + "%");
            }
            // GROUP BY removes ids found by several prefixes before the outer TOP applies.
            sql.AppendFormat(
                ") AS [AllPrefixMatches] " +
                "GROUP BY [AllPrefixMatches].[{0}] ORDER BY [AllPrefixMatches].[{0}]) " +
                "AS [PrefixMatch] ON [PrefixMatch].[{0}] = [{1}].[{2}] WHERE 1=1",
                "DocumentId",
                documentSource,
                "DocumentId");
            sql.AppendFormat(
                " ORDER BY [{0}].[{1}], [{0}].[{2}] OFFSET @resultOffset ROWS FETCH NEXT @maximumDocumentCount ROWS ONLY",
                documentSource,
                "CurrentBaseName",
                "DocumentId");

            parms.Add("resultOffset", resultOffset);
            parms.Add("maximumDocumentCount", maximumDocumentCount);
            // The per-branch cap and the overall cap both read this one parameter.
            parms.Add("prefixMatchLimit", 4000);
            return Load(esQueryType.Text, sql.ToString(), parms);
        }

        /// <summary>
        /// Doubles closing brackets so a name can sit inside [ ]. Example: a]b becomes a]]b. Null
        /// is returned as null.
        /// </summary>
        private static string EscapeBracketedIdentifier(string identifier)
        {
            return identifier == null ? null : identifier.Replace("]", "]]");
        }

        /// <summary>
        /// ~ is doubled first so that the escapes added by the later replacements are not escaped
        /// again. Example: a~b_c becomes a~~b~_c.
        /// </summary>
        private static string EscapeStructuredValuePrefix(string value)
        {
            return value
                .Replace("~", "~~")
                .Replace("%", "~%")
                .Replace("_", "~_")
                .Replace("[", "~[");
        }

        /// <summary>
        /// Loads documents that contain at least two different ones of the given exact values, each
        /// in any searchable field, within the optional catalog, type and folder scope, paged by
        /// name. Needs two to eight distinct trimmed values of at most 80 characters; with fewer
        /// than two it returns false without querying.
        /// </summary>
        public bool LoadByExactDocumentFieldValueCombinationCandidates(
            IEnumerable<string> values,
            IEnumerable<Guid> catalogIds,
            IEnumerable<Guid> docTypeIds,
            int maximumDocumentCount,
            string folderPathPrefix = null,
            int resultOffset = 0)
        {
            if (maximumDocumentCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maximumDocumentCount));
            if (resultOffset < 0)
                throw new ArgumentOutOfRangeException(nameof(resultOffset));

            var exactValues = (values ?? Enumerable.Empty<string>())
                .Where(value => !string.IsNullOrWhiteSpace(value))
                .Select(value => value.Trim())
                .Where(value => value.Length <= 80)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Take(8)
                .ToArray();
            if (exactValues.Length < 2) return false;

            var normalizedCatalogIds = (catalogIds ?? Enumerable.Empty<Guid>()).Distinct().ToArray();
            var normalizedDocTypeIds = (docTypeIds ?? Enumerable.Empty<Guid>()).Distinct().ToArray();
            string documentSource = new DocumentS().es.Source;
            string fieldSource = new DocumentField().es.Source;
            string typeFieldSource = new DocTypeField().es.Source;
            var sql = new StringBuilder();
            var parms = new esParameters();
            // The names in DocTypeField.SpecialResultsFields become parameters once and are reused
            // by every branch to keep those fields out of the match.
            for (int index = 0; index < DocTypeField.SpecialResultsFields.Length; index++)
                parms.Add("excludedSearchField" + index, DocTypeField.SpecialResultsFields[index]);
            sql.AppendFormat(
                "SELECT [{0}].* FROM [{0}] INNER JOIN " +
                "(SELECT [FieldMatch].[DocumentId] FROM (",
                documentSource);
            // UNION ALL keeps duplicates so that each branch row carries its MatchOrdinal. The
            // grouping below counts the distinct ordinals per document.
            for (int index = 0; index < exactValues.Length; index++)
            {
                if (index > 0) sql.Append(" UNION ALL ");
                string valueParameter = "intersectionValue" + index;
                // Only non-line-item fields are searched (IsLineItem = 0), using the same
                // checksum-then-text equality test as the exact lookups.
                sql.AppendFormat(
                    "SELECT [StoredField].[{0}] AS [DocumentId], {1} AS [MatchOrdinal] FROM [{2}] AS [StoredField] " +
                    "INNER JOIN [{3}] AS [SearchField] ON [SearchField].[{4}] = [StoredField].[{5}] " +
                    "WHERE [SearchField].[{6}] = 0 AND [SearchField].[{7}] NOT IN ({8}) " +
                    "AND [StoredField].[{9}] = CHECKSUM(@{10} COLLATE " +
                    FieldStorageSql.IndexCollation +
                    ") AND [StoredField].[{11}] = @{10}",
                    "DocumentId",
                    index,
                    fieldSource,
                    typeFieldSource,
                    "Id",
                    "DocTypeFieldId",
                    "IsLineItem",
                    "Name",
                    string.Join(",", Enumerable.Range(0, DocTypeField.SpecialResultsFields.Length)
                        .Select(excludedIndex => "@excludedSearchField" + excludedIndex)),
                    "IndexFieldTextEqualityChecksum",
                    valueParameter,
                    "IndexFieldText");
                sql.Append(" UNION ALL ");
                sql.AppendFormat(
                    "SELECT [StoredField].[{0}] AS [DocumentId], {1} AS [MatchOrdinal] FROM [{2}] AS [StoredField] " +
                    "INNER JOIN [{3}] AS [SearchField] ON [SearchField].[{4}] = [StoredField].[{5}] " +
                    "WHERE [SearchField].[{6}] = 0 AND [SearchField].[{7}] NOT IN ({8}) " +
                    "AND [StoredField].[{9}] = CHECKSUM(@{10} COLLATE " +
                    FieldStorageSql.MemoCollation +
                    ") AND [StoredField].[{11}] = @{10}",
                    "DocumentId",
                    index,
                    fieldSource,
                    typeFieldSource,
                    "Id",
                    "DocTypeFieldId",
                    "IsLineItem",
                    "Name",
                    string.Join(",", Enumerable.Range(0, DocTypeField.SpecialResultsFields.Length)
                        .Select(excludedIndex => "@excludedSearchField" + excludedIndex)),
                    "MemoFieldTextEqualityChecksum",
                    valueParameter,
                    "MemoFieldText");
                parms.Add(valueParameter, exactValues[index]);
            }
            // A document is kept when it matched at least two different value ordinals. Example:
            // with values A, B and C, a document with A in index text and A in memo text has one
            // distinct ordinal and is dropped, while one with A and C has two and is kept.
            sql.Append(") AS [FieldMatch] GROUP BY [FieldMatch].[DocumentId] " +
                "HAVING COUNT(DISTINCT [FieldMatch].[MatchOrdinal]) >= @minimumCombinationValueCount) " +
                "AS [ExactIntersection]");
            sql.AppendFormat(" ON [ExactIntersection].[DocumentId] = [{0}].[{1}] WHERE 1=1",
                documentSource, "DocumentId");
            // The threshold is passed as a parameter and is fixed at 2 here.
            parms.Add("minimumCombinationValueCount", 2);
            AppendGuidScope(sql, parms, documentSource, "CatalogId",
                "intersectionCatalog", normalizedCatalogIds);
            AppendGuidScope(sql, parms, documentSource, "DocTypeId",
                "intersectionDocType", normalizedDocTypeIds);
            AppendFolderPathPrefixFilter(folderPathPrefix, documentSource, ref sql, ref parms);
            sql.AppendFormat(
                " ORDER BY [{0}].[{1}], [{0}].[{2}] OFFSET @resultOffset ROWS FETCH NEXT @maximumDocumentCount ROWS ONLY",
                documentSource,
                "CurrentBaseName",
                "DocumentId");
            parms.Add("resultOffset", resultOffset);
            parms.Add("maximumDocumentCount", maximumDocumentCount);
            return Load(esQueryType.Text, sql.ToString(), parms);
        }

        /// <summary>
        /// Appends an AND column IN (...) filter with one parameter per value. A null or empty list
        /// adds nothing, which means no restriction. Calls that share a parameter list need
        /// different parameterPrefix values, or names such as exactCatalog0 would be added twice.
        /// </summary>
        private static void AppendGuidScope(
            StringBuilder sql,
            esParameters parameters,
            string tableAlias,
            string columnName,
            string parameterPrefix,
            IReadOnlyList<Guid> values)
        {
            if (values == null || values.Count == 0) return;
            sql.AppendFormat(" AND [{0}].[{1}] IN (", tableAlias, columnName);
            for (int index = 0; index < values.Count; index++)
            {
                if (index > 0) sql.Append(",");
                string parameter = parameterPrefix + index;
                sql.Append("@" + parameter);
                parameters.Add(parameter, values[index]);
            }
            sql.Append(")");
        }

        /// <summary>
        /// Load a DocumentSCollection for a specific set of document ids in a single query.
        /// </summary>
        public static DocumentSCollection LoadByDocumentIdsBatch(List<Guid> documentIds,
            string selectColumns = null)
        {
            return LoadByDocumentIdsBatch(
                documentIds,
                selectColumns,
                default(int?),
                CancellationToken.None);
        }

        /// <summary>
        /// Puts every id in one IN list with one parameter per id and no batching, so the caller
        /// has to bound the list size. selectColumns goes into the SQL text unchanged, and null
        /// selects every column.
        /// </summary>
        public static DocumentSCollection LoadByDocumentIdsBatch(
            List<Guid> documentIds, string selectColumns,
            int? timeoutSeconds, CancellationToken cancellationToken)
        {
            var coll = new DocumentSCollection();
            // Null or empty ids return an empty collection without a query.
            if (documentIds == null || documentIds.Count == 0) return coll;

            var docSource = "Document_S";

            var sql = new StringBuilder();
            sql.AppendFormat("SELECT {0} FROM [{1}] WHERE [{2}] IN (", selectColumns ?? "*", docSource, "DocumentId");

            var parms = new esParameters();
            for (int i = 0; i < documentIds.Count; i++)
            {
                if (i > 0) sql.Append(",");
                sql.AppendFormat("@p{0}", i);
                parms.Add("p" + i, documentIds[i]);
            }
            sql.Append(")");

            // The load result is not returned; callers inspect the collection.
            if (timeoutSeconds.HasValue)
                coll.LoadBoundedQuery(
                    sql.ToString(), parms, timeoutSeconds.Value, cancellationToken);
            else
                coll.Load(esQueryType.Text, sql.ToString(), parms);
            return coll;
        }

        /// <summary>
        /// Get distinct DocTypeId values for a set of Document.Id (UniqueIdentifier) primary keys.
        /// </summary>
        public static HashSet<Guid> GetDistinctDocTypeIds(List<Guid> documentIds, int batchSize = 1000)
        {
            var result = new HashSet<Guid>();
            if (documentIds == null || documentIds.Count == 0) return result;

            // Ids are sent in batches of batchSize (default 1000), one parameter each, and the set
            // merges the distinct doc type ids from all batches.
            for (int offset = 0; offset < documentIds.Count; offset += batchSize)
            {
                var batch = documentIds.Skip(offset).Take(batchSize).ToList();
                var sql = new StringBuilder();
                // Reads the base Document table by its Id column. The rows load into DocumentS
                // entities in which only DocTypeId is filled.
                sql.Append("SELECT DISTINCT [DocTypeId] FROM [Document] WHERE [Id] IN (");

                var parms = new esParameters();
                for (int i = 0; i < batch.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    sql.AppendFormat("@p{0}", i);
                    parms.Add("p" + i, batch[i]);
                }
                sql.Append(")");

                var coll = new DocumentSCollection();
                if (coll.Load(esQueryType.Text, sql.ToString(), parms))
                {
                    foreach (DocumentS doc in coll)
                    {
                        // Null and empty-GUID doc type ids are left out of the result.
                        if (doc.DocTypeId.HasValue && doc.DocTypeId.Value != Guid.Empty)
                            result.Add(doc.DocTypeId.Value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Backing SQL for GetListForFieldOnlySearchByUser
        /// </summary>
        public bool LoadForFieldOnlySearchByUserPaged(
            Guid userId,
            Dictionary<string,object> docTypeFields,
            Dictionary<string,object> docTypeFieldsSecondary,
            Dictionary<string,string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            int pageNumber,
            int pageSize,
            DocTypeFieldDataType orderDataType,
            string orderTable,
            string orderColumn,
            string orderCustom,
            bool orderDescending,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            params esQueryItem[] fieldsToReturn)
        {
            // Adds a null operator map and passes everything to the overload below.
            return LoadForFieldOnlySearchByUserPaged(userId, docTypeFields, docTypeFieldsSecondary,
                systemFields, catalogs, docTypes, pageNumber, pageSize, orderDataType, orderTable,
                orderColumn, orderCustom, orderDescending, hideWorkQueueDocuments, hideAPDocuments,
                includeCreator, useExactMatch, useWholeWordMatch, ignoreBooleanKeywords,
                globalFieldIdToLimitAccess, accessLimitingFieldValues, columnFilters, columnInfoItems,
                candidateDocumentIds, (Dictionary<string, string>)null, fieldsToReturn);
        }

        public bool LoadForFieldOnlySearchByUserPaged(
            Guid userId,
            Dictionary<string, object> docTypeFields,
            Dictionary<string, object> docTypeFieldsSecondary,
            Dictionary<string, string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            int pageNumber,
            int pageSize,
            DocTypeFieldDataType orderDataType,
            string orderTable,
            string orderColumn,
            string orderCustom,
            bool orderDescending,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            params esQueryItem[] fieldsToReturn)
        {
            // Supplies no folder prefix, no bounded limit and no timeout, so the core runs the
            // full ordered page and its logging.
            return LoadForFieldOnlySearchByUserCore(userId, docTypeFields, docTypeFieldsSecondary,
                systemFields, catalogs, docTypes, pageNumber, pageSize, orderDataType, orderTable,
                orderColumn, orderCustom, orderDescending, hideWorkQueueDocuments, hideAPDocuments,
                includeCreator, useExactMatch, useWholeWordMatch, ignoreBooleanKeywords,
                globalFieldIdToLimitAccess, accessLimitingFieldValues, columnFilters, columnInfoItems,
                candidateDocumentIds, docTypeFieldOperators, null, null,
                null, CancellationToken.None, fieldsToReturn);
        }

        public bool LoadForFieldOnlySearchByUserPaged(
            Guid userId,
            Dictionary<string, object> docTypeFields,
            Dictionary<string, object> docTypeFieldsSecondary,
            Dictionary<string, string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            int pageNumber,
            int pageSize,
            DocTypeFieldDataType orderDataType,
            string orderTable,
            string orderColumn,
            string orderCustom,
            bool orderDescending,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            string folderPathPrefix,
            params esQueryItem[] fieldsToReturn)
        {
            // Same as the overload above, but it forwards the folder prefix.
            return LoadForFieldOnlySearchByUserCore(userId, docTypeFields, docTypeFieldsSecondary,
                systemFields, catalogs, docTypes, pageNumber, pageSize, orderDataType, orderTable,
                orderColumn, orderCustom, orderDescending, hideWorkQueueDocuments, hideAPDocuments,
                includeCreator, useExactMatch, useWholeWordMatch, ignoreBooleanKeywords,
                globalFieldIdToLimitAccess, accessLimitingFieldValues, columnFilters, columnInfoItems,
                candidateDocumentIds, docTypeFieldOperators, folderPathPrefix, null,
                null, CancellationToken.None, fieldsToReturn);
        }

        /// <summary>
        /// Loads the ordered search page within one statement timeout and cooperative
        /// cancellation when a timeout is given.
        /// </summary>
        public bool LoadForFieldOnlySearchByUserPagedWithDeadline(
            Guid userId,
            Dictionary<string, object> docTypeFields,
            Dictionary<string, object> docTypeFieldsSecondary,
            Dictionary<string, string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            int pageNumber,
            int pageSize,
            DocTypeFieldDataType orderDataType,
            string orderTable,
            string orderColumn,
            string orderCustom,
            bool orderDescending,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            string folderPathPrefix,
            int? timeoutSeconds,
            CancellationToken cancellationToken,
            params esQueryItem[] fieldsToReturn)
        {
            // Checked before handing off. The core only passes the token on to LoadBoundedQuery
            // when a timeout is given.
            cancellationToken.ThrowIfCancellationRequested();
            return LoadForFieldOnlySearchByUserCore(
                userId,
                docTypeFields,
                docTypeFieldsSecondary,
                systemFields,
                catalogs,
                docTypes,
                pageNumber,
                pageSize,
                orderDataType,
                orderTable,
                orderColumn,
                orderCustom,
                orderDescending,
                hideWorkQueueDocuments,
                hideAPDocuments,
                includeCreator,
                useExactMatch,
                useWholeWordMatch,
                ignoreBooleanKeywords,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                columnFilters,
                columnInfoItems,
                candidateDocumentIds,
                docTypeFieldOperators,
                folderPathPrefix,
                null,
                timeoutSeconds,
                cancellationToken,
                fieldsToReturn);
        }

        /// <summary>
        /// Loads only document identities (DocumentId and DocTypeId) for a field-only
        /// search, limited to maximumDocumentCount rows, with no timeout or cancellation.
        /// </summary>
        public bool LoadBoundedDocumentIdsForFieldOnlySearchByUser(
            Guid userId,
            Dictionary<string, object> docTypeFields,
            Dictionary<string, object> docTypeFieldsSecondary,
            Dictionary<string, string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            int maximumDocumentCount,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            ColumnFilters2 columnFilters = null,
            string folderPathPrefix = null)
        {
            // Passes no timeout and a default token, so the core uses plain Load.
            return LoadBoundedDocumentIdsForFieldOnlySearchByUserWithDeadline(
                userId,
                docTypeFields,
                docTypeFieldsSecondary,
                systemFields,
                catalogs,
                docTypes,
                maximumDocumentCount,
                hideWorkQueueDocuments,
                hideAPDocuments,
                includeCreator,
                useExactMatch,
                useWholeWordMatch,
                ignoreBooleanKeywords,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                candidateDocumentIds,
                docTypeFieldOperators,
                columnFilters,
                folderPathPrefix,
                null,
                default(CancellationToken));
        }

        /// <summary>
        /// Loads only document identity columns (DocumentId and DocTypeId) for a field-only
        /// search, limited to maximumDocumentCount rows, with an optional statement timeout
        /// and cancellation. Never returns full document rows.
        /// </summary>
        public bool LoadBoundedDocumentIdsForFieldOnlySearchByUserWithDeadline(
            Guid userId,
            Dictionary<string, object> docTypeFields,
            Dictionary<string, object> docTypeFieldsSecondary,
            Dictionary<string, string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            int maximumDocumentCount,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            ColumnFilters2 columnFilters = null,
            string folderPathPrefix = null,
            int? timeoutSeconds = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // A limit below 1 throws. Otherwise the core is asked for page 1 sized to the limit,
            // with a CurrentBaseName order that the bounded path never applies.
            if (maximumDocumentCount < 1)
                throw new ArgumentOutOfRangeException(nameof(maximumDocumentCount));

            // Passing maximumDocumentCount as boundedResultLimit switches the core to a TOP query
            // that returns only DocumentId and DocTypeId. No column info items are passed, so the
            // column filter helper receives null for them.
            return LoadForFieldOnlySearchByUserCore(
                userId,
                docTypeFields,
                docTypeFieldsSecondary,
                systemFields,
                catalogs,
                docTypes,
                1,
                maximumDocumentCount,
                DocTypeFieldDataType.Text,
                this.es.Source,
                "CurrentBaseName",
                null,
                false,
                hideWorkQueueDocuments,
                hideAPDocuments,
                includeCreator,
                useExactMatch,
                useWholeWordMatch,
                ignoreBooleanKeywords,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                columnFilters,
                null,
                candidateDocumentIds,
                docTypeFieldOperators,
                folderPathPrefix,
                maximumDocumentCount,
                timeoutSeconds,
                cancellationToken,
                    Query.DocumentId,
                    Query.DocTypeId);
        }

        /// <summary>
        /// Shared builder for the paged and bounded field-only searches. It assembles SELECT, JOIN
        /// and WHERE fragments from the inputs, then wraps them either in a ROW_NUMBER common table
        /// expression that selects one page or in a DISTINCT TOP query that selects only ids. The
        /// access-limiting join and condition go outside that wrapper, and the text runs with or
        /// without a timeout. A null boundedResultLimit means paged mode. docTypes and catalogs
        /// must not be null, because their Count is read.
        /// </summary>
        private bool LoadForFieldOnlySearchByUserCore(
            Guid userId,
            Dictionary<string,object> docTypeFields,
            Dictionary<string,object> docTypeFieldsSecondary,
            Dictionary<string,string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            int pageNumber,
            int pageSize,
            DocTypeFieldDataType orderDataType,
            string orderTable,
            string orderColumn,
            string orderCustom,
            bool orderDescending,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            string folderPathPrefix,
            int? boundedResultLimit,
            int? timeoutSeconds,
            CancellationToken cancellationToken,
            params esQueryItem[] fieldsToReturn)
        {
            //Preload backing tables
            var docType = new DocType();
            // Like docType above, each of these entities only supplies its table name through
            // es.Source; none of them is loaded.
            var catalog = new Catalog();
            var docTypePermission = new DocTypePermissionS();
            var typeField = new DocTypeField();
            var documentField = new DocumentField();
            var approvalProcessStatus = new ApprovalProcessStatus();
            var packetCompletion = new DocumentPacketCompletion();
            var workQueueDocement = new WorkQueueDocument();
            var approvalProcessStep = new ApprovalProcessStep();

            //Get the page row numbers
            var rowFirst = ((pageNumber-1) * pageSize) + 1;
            // Rows are numbered from 1. Example: pageNumber 3 and pageSize 25 give rowFirst 51 and
            // rowLast 75. The bounded path passes page 1, so it covers rows 1 to the limit.
            var rowLast = (pageNumber * pageSize);

            //Determine if we need to order by a DocType.Name using field on DocumentField
            var orderByTypeFieldNameUsingDocumentField = false;
            // When sorting by a document type field, orderCustom names the field, and that field's
            // stored value is joined in below as DocumentFieldForOrder.
            if (orderTable == typeField.es.Source && orderColumn == "Name") orderByTypeFieldNameUsingDocumentField = true;

            //Determine if we are ordering by some special value we need to do multiple joins for
            var orderByApprovalProcessStatus = (orderColumn == "OrderByApprovalProcessStatus");
            // These are marker column names, not real columns. Each one adds a second sort column
            // and extra joins.
            var orderByPacketCompletion = (orderColumn == "OrderByPacketCompletion");

            //Convert OrderDescending
            string orderDescendingString = "ASC";
            if (orderDescending) orderDescendingString = "DESC";

            //Change catalog and type to real field
            if (orderTable == catalog.es.Source && orderColumn == "Name")
            {
                // Catalog and type names are read from the CatalogName and DocTypeName columns on
                // the document source itself, so no extra join is needed.
                orderTable = this.es.Source;
                orderColumn = "CatalogName";
            }
            else if (orderTable == docType.es.Source && orderColumn == "Name")
            {
                orderTable = this.es.Source;
                orderColumn = "DocTypeName";
            }

            //This is what we will finally use
            var sqlParms = new esParameters();

            //Sql Start
            var sbSqlColumn = new StringBuilder();
            if (fieldsToReturn != null && fieldsToReturn.Length > 0) // build column listing based on params
            {
                foreach (esQueryItem item in fieldsToReturn)
                {
                    sbSqlColumn.AppendFormat(" [{0}].[{1}],", this.es.Source, item.ToString());
                }
                // Removes the trailing comma that the loop leaves after the last column.
                sbSqlColumn.Length = sbSqlColumn.Length - 1;
            }
            else
            {
                sbSqlColumn.AppendFormat(" [{0}].*", this.es.Source);
            }

            #region Build Sql
            var sbSqlSelect = new StringBuilder();
            // DISTINCT collapses the repeated rows a document gets when more than one joined
            // permission or field row matches it.
            sbSqlSelect.AppendFormat("SELECT DISTINCT {0}", sbSqlColumn.ToString());
            // Paged mode also selects the sort value as AdmOrderByColumn (plus AdmOrderByColumn2
            // for the two marker sorts) so the outer ROW_NUMBER can order by it. Bounded mode
            // leaves it out, so DISTINCT works over the document columns only.
            if (!boundedResultLimit.HasValue)
            {
                sbSqlSelect.Append(",");
                if (orderByTypeFieldNameUsingDocumentField)
                {
                    switch (orderDataType)
                    {
                        // The field's data type decides which stored column is sorted on. Text
                        // sorts on index text concatenated with memo text.
                        case DocTypeFieldDataType.Numeric:
                            sbSqlSelect.AppendFormat(" [DocumentFieldForOrder].[{0}] AS [AdmOrderByColumn]",
                                "IndexFieldNumeric");
                            break;
                        case DocTypeFieldDataType.Date:
                            sbSqlSelect.AppendFormat(" [DocumentFieldForOrder].[{0}] AS [AdmOrderByColumn]",
                                "IndexFieldDate");
                            break;
                        default:
                            sbSqlSelect.AppendFormat(" [DocumentFieldForOrder].[{0}]+[DocumentFieldForOrder].[{1}] AS [AdmOrderByColumn]",
                                "IndexFieldText",
                                "MemoFieldText");
                            break;
                    }
                }
                else if (orderByPacketCompletion)
                {
                    // Packet completion sorts by completion type, then by CurrentBaseName.
                    sbSqlSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
                                packetCompletion.es.Source,
                                "CompletionType",
                                this.es.Source,
                                "CurrentBaseName");
                }
                else if (orderByApprovalProcessStatus)
                {
                    // Approval status sorts by DocTypeName first, then by the status type of the
                    // process named in orderCustom.
                    sbSqlSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
                                this.es.Source,
                                "DocTypeName",
                                approvalProcessStatus.es.Source,
                                "StatusType");
                }
                else
                {
                    // Any other sort uses the caller's table and column, with ] doubled so each
                    // name stays inside its brackets.
                    sbSqlSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]",
                                    EscapeBracketedIdentifier(orderTable),
                                    EscapeBracketedIdentifier(orderColumn));
                }
            }

            sbSqlSelect.AppendFormat(" FROM [{0}]", this.es.Source);

            var sbSqlJoin = new StringBuilder();
            // Permission rows are left joined with AllowDocSearch = 1 in the ON clause. The WHERE
            // below then tests columns of that row against the user, so documents without a
            // searchable permission row drop out.
            sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    docTypePermission.es.Source,
                    this.es.Source,
                    "DocTypeId",
                    docTypePermission.es.Source,
                    "DocTypeId");
            sbSqlJoin.AppendFormat("  AND [{0}].[{1}] = 1",
                    docTypePermission.es.Source,
                    "AllowDocSearch");

            if (!boundedResultLimit.HasValue && orderByTypeFieldNameUsingDocumentField)
            {
                // Left joins, so documents whose type lacks the sort field, or that have no value
                // for it, still appear with a NULL sort value.
                sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] AS [DocTypeFieldForOrder] ON [{1}].[{2}] = [DocTypeFieldForOrder].[{3}] AND [DocTypeFieldForOrder].[{4}] = @docTypeFieldNameForOrder",
                    typeField.es.Source,
                    this.es.Source,
                    "DocTypeId",
                    "DocTypeId",
                    "Name");
                sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] AS [DocumentFieldForOrder] ON [DocTypeFieldForOrder].[{1}] = [DocumentFieldForOrder].[{2}] AND [{3}].[{4}] = [DocumentFieldForOrder].[{5}]",
                    documentField.es.Source,
                    "Id",
                    "DocTypeFieldId",
                    this.es.Source,
                    "DocumentId",
                    "DocumentId");
            }

            // The left join plus the IS NULL test in WHERE keeps only documents that have no work
            // queue row. The approval step join below works the same way.
            if (hideWorkQueueDocuments)
            {
                sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    workQueueDocement.es.Source,
                    this.es.Source,
                    "DocumentId",
                    workQueueDocement.es.Source,
                    "DocumentId");
            }

            if (hideAPDocuments)
            {
                sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    approvalProcessStep.es.Source,
                    this.es.Source,
                    "DocumentId",
                    approvalProcessStep.es.Source,
                    "DocumentId");
            }

            if (!boundedResultLimit.HasValue && orderByApprovalProcessStatus)
            {
                // Brings in the status row for the approval process whose id is parsed from
                // orderCustom.
                sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId",
                    approvalProcessStatus.es.Source,
                    this.es.Source,
                    "DocumentId",
                    "DocumentId",
                    "ApprovalProcessId");
            }
            else if (!boundedResultLimit.HasValue && orderByPacketCompletion)
            {
                // PacketCompletion supplies its own join text and adds any parameters it needs to
                // sqlParms.
                sbSqlJoin.Append(PacketCompletion.GetPacketCompletionJoin(
                    sqlParms, orderCustom, this.es.Source, "DocumentId"));
            }

            //Limit to doc types or catalogs if greater than 0
            if (docTypes.Count > 0)
            {
                // Doc types take precedence: when any are given, the catalog list is ignored.
                sbSqlJoin.Append(DocumentSCollection.GetDocTypeJoinClauseForFieldOnlySearch(
                    sqlParms, docTypes));
            }
            else if (catalogs.Count > 0)
            {
                sbSqlJoin.Append(DocumentSCollection.GetCatalogJoinClauseForFieldOnlySearch(
                    sqlParms, catalogs));
            }

            //If doing a whole word match then handle differently
            if (useWholeWordMatch)
            {
                // Whole-word mode replaces the LIKE/exact builder, and the operator map is not
                // used in this mode.
                sbSqlJoin.Append(DocumentSCollection.GetDocTypeFieldJoinClauseForWholeWordFieldOnlySearch(
                    sqlParms, docTypeFields, docTypeFieldsSecondary,
                    ignoreBooleanKeywords));
            }
            else //Get additional Sql Joins for the fields in DocumentField that the user is filtering on
            {
                sbSqlJoin.Append(DocumentSCollection.GetDocTypeFieldJoinClauseForLikeOrExactFieldOnlySearch(
                    sqlParms, docTypeFields, docTypeFieldsSecondary, 
                    useExactMatch,ignoreBooleanKeywords,
                    docTypeFieldOperators));
            }

            //Get additional Sql Joins for the fields in Document that the user is filtering on
            sbSqlJoin.Append(DocumentSCollection.GetSystemFieldJoinClauseForFieldOnlySearch(
                sqlParms, systemFields));
            #endregion

            #region Build Sql Where
            var sbSqlWhere = new StringBuilder();

            // The permission test: either the permission row is the user's own, or, with
            // includeCreator, it is a Creator-type row on a document this user created.
            sbSqlWhere.AppendFormat(" WHERE ([{0}].[{1}] = @userId",
                docTypePermission.es.Source,
                "UserId");
            if (includeCreator)
            {
                sbSqlWhere.AppendFormat("   OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                    docTypePermission.es.Source,
                    "Type",
                    GuidType.Creator.ToString(),
                    this.es.Source,
                    "CreatedByUserId");
            }
            sbSqlWhere.Append(")");

            if (hideWorkQueueDocuments)
            {
                sbSqlWhere.AppendFormat(" AND [{0}].[{1}] IS NULL",
                    workQueueDocement.es.Source,
                    "DocumentId");
            }

            if (hideAPDocuments)
            {
                sbSqlWhere.AppendFormat(" AND [{0}].[{1}] IS NULL",
                    approvalProcessStep.es.Source,
                    "DocumentId");
            }

            // The candidate ids and the folder prefix narrow the filters already built. All of
            // these are ANDed, so their order does not change the result.
            AppendCandidateDocumentFilter(
                candidateDocumentIds, this.es.Source, ref sbSqlWhere, ref sqlParms);
            AppendFolderPathPrefixFilter(
                folderPathPrefix, this.es.Source, ref sbSqlWhere, ref sqlParms);

            //Add the filter for column filter clauses
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.FieldOnlySearch,
                    columnFilters, false, ref sbSqlJoin, ref sbSqlWhere, ref sqlParms, columnInfoItems);
            #endregion

            #region Build Entire Query
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" {0} ", sbSqlSelect.ToString());
            sbSql.AppendFormat(" {0} ", sbSqlJoin.ToString());
            sbSql.AppendFormat(" {0} ", sbSqlWhere.ToString());

            //Sql currently using for paging
            var sbSqlPaging = new StringBuilder();
            // Bounded mode: a DISTINCT TOP over the whole filtered query returns up to the limit
            // of DocumentId and DocTypeId pairs. It has no ORDER BY, so the rows chosen follow no
            // stated order.
            if (boundedResultLimit.HasValue)
            {
                sbSqlPaging.AppendFormat(
                    "SELECT DISTINCT TOP (@boundedResultLimit) [{0}].[{1}], [{0}].[{2}]",
                    this.es.Source,
                    "DocumentId",
                    "DocTypeId");
                sbSqlPaging.AppendFormat(" FROM ( {0} )", sbSql.ToString());
                // The inner query is aliased with the document source name, so the access-limiting
                // join, which refers to [source].[DocumentId], resolves against it.
                sbSqlPaging.AppendFormat(" AS [{0}]", this.es.Source);
            }
            else
            {
                // Paged mode: a common table expression numbers every matching row, and the
                // statement after it keeps one page.
                sbSqlPaging.AppendFormat("WITH [DravobexRowWithStatement] AS (");
                if (orderByApprovalProcessStatus || orderByPacketCompletion)
                {
                    // Rows are numbered by the sort value or values in the requested direction,
                    // with DocumentId ascending as the tiebreaker, so page boundaries stay stable
                    // when sort values tie.
                    sbSqlPaging.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}, [{0}].[DocumentId] ASC) AS [AdmRow]",
                        this.es.Source,
                        orderDescendingString);
                }
                else
                {
                    sbSqlPaging.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [{0}].[DocumentId] ASC) AS [AdmRow]",
                        this.es.Source,
                        orderDescendingString);
                }
                sbSqlPaging.AppendFormat(" FROM ( {0} )", sbSql.ToString());
                sbSqlPaging.AppendFormat(" AS [{0}]", this.es.Source);
            }

            //If doing any limiting by field value on doc type doc type field we need to append this
            sbSqlPaging.Append(GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.FieldOnlySearch, ref sqlParms, null));

            //Add the access limiting to DocumentField Where Clause
            var sbSqlWhereAccessLimitFieldValue = new StringBuilder();
            // Appended after the derived table, so it filters on the limiting field joined just
            // above. When limiting does not apply, both the join and this condition are empty. The
            // builder starts empty, so the helper opens with WHERE.
            GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref sqlParms, ref sbSqlWhereAccessLimitFieldValue);
            sbSqlPaging.Append(sbSqlWhereAccessLimitFieldValue.ToString());
            // Closes the common table expression in paged mode only, so the limiting join and its
            // WHERE sit inside it.
            if (!boundedResultLimit.HasValue) sbSqlPaging.Append(")");

            if (!boundedResultLimit.HasValue)
            {
                sbSqlPaging.AppendFormat(" SELECT * FROM [{0}]", "DravobexRowWithStatement");
                // BETWEEN is inclusive, matching rowFirst and rowLast as computed above.
                sbSqlPaging.AppendFormat(" WHERE [{0}] BETWEEN @rowFirst AND @rowLast", "AdmRow");

                //Order so the paging will keep the order when returned
                sbSqlPaging.Append(" ORDER BY [AdmRow]");
            }
            #endregion

            #region Add Parameters
            // userId serves the permission test. The access limit uses its own accessLimitUserId
            // parameter.
            sqlParms.Add("userId", userId);
            if (boundedResultLimit.HasValue)
                sqlParms.Add("boundedResultLimit", boundedResultLimit.Value);
            else
            {
                sqlParms.Add("rowFirst", rowFirst);
                sqlParms.Add("rowLast", rowLast);
            }
            // orderCustom must hold a GUID string here; new Guid throws a FormatException
            // otherwise.
            if (!boundedResultLimit.HasValue && orderByApprovalProcessStatus)
                sqlParms.Add("approvalProcessId", new Guid(orderCustom));
            if (!boundedResultLimit.HasValue && orderByTypeFieldNameUsingDocumentField)
                sqlParms.Add("docTypeFieldNameForOrder", orderCustom);
            
            #endregion

            // Wall-clock times around the load feed the verbose log below.
            var loggingStartTime = DateTime.Now;
            var queryRan = timeoutSeconds == null
                ? Load(esQueryType.Text, sbSqlPaging.ToString(), sqlParms)
                : LoadBoundedQuery(
                    sbSqlPaging.ToString(), sqlParms, timeoutSeconds.Value,
                    cancellationToken);
            var loggingEndTime = DateTime.Now;

            // Bounded id loads return without logging.
            if (boundedResultLimit.HasValue) return queryRan;

            #region Perform Logging
            //Log what we did
            StringBuilder sbSqlLog = new StringBuilder();
            sbSqlLog.Append("SQL Log for LoadForFieldOnlySearchByUserPaged" + Environment.NewLine);
            sbSqlLog.Append("Parameters" + Environment.NewLine);
            foreach (esParameter param in sqlParms)
            {
                sbSqlLog.Append(param.Name + " : " + param.Value.ToString() + Environment.NewLine);
            }
            TimeSpan ts = loggingEndTime.Subtract(loggingStartTime);
            sbSqlLog.Append("This query took " + ts.Seconds + " second(s) to complete");
            // Logged at Verbose level under the Search category.
            LogHelper.Log(sbSqlLog.ToString(), System.Diagnostics.TraceEventType.Verbose, "Search");
            #endregion
            return queryRan;
        }

        /// <summary>
        /// Retrieve a count of documents for Field Only Search
        /// </summary>
        public static int GetCountForFieldOnlySearchByUser(
            Guid userId,
            Dictionary<string, object> docTypeFields,
            Dictionary<string, object> docTypeFieldsSecondary,
            Dictionary<string, string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds = null,
            Dictionary<string, string> docTypeFieldOperators = null,
            string folderPathPrefix = null)
        {
            // No timeout is passed, so the count goes through the deadlock retry path.
            return GetCountForFieldOnlySearchByUserWithDeadline(
                userId,
                docTypeFields,
                docTypeFieldsSecondary,
                systemFields,
                catalogs,
                docTypes,
                hideWorkQueueDocuments,
                hideAPDocuments,
                includeCreator,
                useExactMatch,
                useWholeWordMatch,
                ignoreBooleanKeywords,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                columnFilters,
                columnInfoItems,
                candidateDocumentIds,
                docTypeFieldOperators,
                folderPathPrefix,
                null,
                CancellationToken.None);
        }

        /// <summary>
        /// Counts field-only search results. With a timeout the count runs once within that
        /// statement timeout; without one it runs through the deadlock retry.
        /// </summary>
        public static int GetCountForFieldOnlySearchByUserWithDeadline(
            Guid userId,
            Dictionary<string, object> docTypeFields,
            Dictionary<string, object> docTypeFieldsSecondary,
            Dictionary<string, string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            string folderPathPrefix,
            int? timeoutSeconds,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (timeoutSeconds.HasValue)
                return GetCountForFieldOnlySearchByUserCore(
                    userId,
                    docTypeFields,
                    docTypeFieldsSecondary,
                    systemFields,
                    catalogs,
                    docTypes,
                    hideWorkQueueDocuments,
                    hideAPDocuments,
                    includeCreator,
                    useExactMatch,
                    useWholeWordMatch,
                    ignoreBooleanKeywords,
                    globalFieldIdToLimitAccess,
                    accessLimitingFieldValues,
                    columnFilters,
                    columnInfoItems,
                    candidateDocumentIds,
                    docTypeFieldOperators,
                    folderPathPrefix,
                    timeoutSeconds,
                    cancellationToken);
            // The count build and query are wrapped in a delegate for SqlDeadlockRetry.Execute.
            // The method name and the Search category are passed along with it.
            return SqlDeadlockRetry.Execute(() =>
                GetCountForFieldOnlySearchByUserCore(
                    userId,
                    docTypeFields,
                    docTypeFieldsSecondary,
                    systemFields,
                    catalogs,
                    docTypes,
                    hideWorkQueueDocuments,
                    hideAPDocuments,
                    includeCreator,
                    useExactMatch,
                    useWholeWordMatch,
                    ignoreBooleanKeywords,
                    globalFieldIdToLimitAccess,
                    accessLimitingFieldValues,
                    columnFilters,
                    columnInfoItems,
                    candidateDocumentIds,
                    docTypeFieldOperators,
                    folderPathPrefix,
                    null,
                    cancellationToken),
                "DocumentSCollection.GetCountForFieldOnlySearchByUser",
                "Search");
        }

        /// <summary>
        /// Builds the same permission, scope, field, system-field, candidate, folder, column-filter
        /// and access-limiting clauses as LoadForFieldOnlySearchByUserCore, but selects
        /// COUNT(DISTINCT DocumentId) with no ordering or paging. Counts and pages only agree while
        /// the two sets of clauses are kept the same.
        /// </summary>
        private static int GetCountForFieldOnlySearchByUserCore(
            Guid userId,
            Dictionary<string,object> docTypeFields,
            Dictionary<string,object> docTypeFieldsSecondary,
            Dictionary<string,string> systemFields,
            List<Guid> catalogs,
            List<Guid> docTypes,
            bool hideWorkQueueDocuments,
            bool hideAPDocuments,
            bool includeCreator,
            bool useExactMatch,
            bool useWholeWordMatch,
            bool ignoreBooleanKeywords,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            IReadOnlyCollection<Guid> candidateDocumentIds,
            Dictionary<string, string> docTypeFieldOperators,
            string folderPathPrefix,
            int? timeoutSeconds,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // docs is used only for its table name and, when there is no timeout, to run
            // ExecuteScalar.
            var docs = new DocumentSCollection();
            var docTypePermission = new DocTypePermissionS();
            var groupMembership = new GroupMembership();
            var workQueueDocement = new WorkQueueDocument();
            var approvalProcessStep = new ApprovalProcessStep();

            #region build sql search query
            //Sql Start
            var sbSqlSelect = new StringBuilder();
            // Counting distinct ids absorbs the duplicate rows produced by the permission and
            // field joins.
            sbSqlSelect.AppendFormat("SELECT COUNT(DISTINCT [{0}].[{1}])",
                docs.es.Source,
                "DocumentId");
            sbSqlSelect.AppendFormat(" FROM [{0}]", docs.es.Source);

            var sbSqlJoin = new StringBuilder();
            sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    docTypePermission.es.Source,
                    docs.es.Source,
                    "DocTypeId",
                    docTypePermission.es.Source,
                    "DocTypeId");
            sbSqlJoin.AppendFormat("  AND [{0}].[{1}] = 1",
                    docTypePermission.es.Source,
                    "AllowDocSearch");

            if (hideWorkQueueDocuments)
            {
                sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    workQueueDocement.es.Source,
                    docs.es.Source,
                    "DocumentId",
                    workQueueDocement.es.Source,
                    "DocumentId");
            }

            if (hideAPDocuments)
            {
                sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    approvalProcessStep.es.Source,
                    docs.es.Source,
                    "DocumentId",
                    approvalProcessStep.es.Source,
                    "DocumentId");
            }

            //Create Parameters
            esParameters sqlParms = new esParameters();

            //Limit to doc types or catalogs if greater than 0
            if (docTypes.Count > 0)
            {
                sbSqlJoin.Append(DocumentSCollection.GetDocTypeJoinClauseForFieldOnlySearch(
                    sqlParms, docTypes));
            }
            else if (catalogs.Count > 0)
            {
                sbSqlJoin.Append(DocumentSCollection.GetCatalogJoinClauseForFieldOnlySearch(
                    sqlParms, catalogs));
            }

            //Get additional Sql Joins for the fields in DocumentField that the user is filtering on
            if (useWholeWordMatch)
            {
                sbSqlJoin.Append(DocumentSCollection.GetDocTypeFieldJoinClauseForWholeWordFieldOnlySearch(
                    sqlParms, docTypeFields, docTypeFieldsSecondary,
                    ignoreBooleanKeywords));
            }
            else
            {
                sbSqlJoin.Append(DocumentSCollection.GetDocTypeFieldJoinClauseForLikeOrExactFieldOnlySearch(
                    sqlParms, docTypeFields, docTypeFieldsSecondary,
                    useExactMatch, ignoreBooleanKeywords, docTypeFieldOperators));
            }

            //Get additional Sql Joins for the fields in Document that the user is filtering on
            sbSqlJoin.Append(DocumentSCollection.GetSystemFieldJoinClauseForFieldOnlySearch(
                sqlParms, systemFields));

            //Where Clause
            var sbSqlWhere = new StringBuilder();

            sbSqlWhere.AppendFormat(" WHERE ([{0}].[{1}] = @userId",
                docTypePermission.es.Source,
                "UserId");

            if (includeCreator)
            {
                sbSqlWhere.AppendFormat(" OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                    docTypePermission.es.Source,
                    "Type",
                    GuidType.Creator.ToString(),
                    docs.es.Source,
                    "CreatedByUserId");
            }
            sbSqlWhere.Append(")");

            if (hideWorkQueueDocuments)
            {
                sbSqlWhere.AppendFormat("  AND [{0}].[{1}] IS NULL",
                    workQueueDocement.es.Source,
                    "DocumentId");
            }

            if (hideAPDocuments)
            {
                sbSqlWhere.AppendFormat(" AND [{0}].[{1}] IS NULL",
                    approvalProcessStep.es.Source,
                    "DocumentId");
            }

            // Same narrowing as in the paged core; a non-null but empty candidate list counts
            // zero.
            AppendCandidateDocumentFilter(
                candidateDocumentIds, docs.es.Source, ref sbSqlWhere, ref sqlParms);
            AppendFolderPathPrefixFilter(
                folderPathPrefix, docs.es.Source, ref sbSqlWhere, ref sqlParms);

            //Add the filter for column filter clauses
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.FieldOnlySearch,
                    columnFilters, false, ref sbSqlJoin, ref sbSqlWhere, ref sqlParms, columnInfoItems);

            //Limit access to a field value
            sbSqlJoin.Append(GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.FieldOnlySearch, ref sqlParms, null));

            //Add the access limiting to the Where Clause
            GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref sqlParms, ref sbSqlWhere);
            #endregion

            #region build entire query
            //Build entire sql query
            var sbSql = new StringBuilder();
            // Unlike the paged core, there is no derived table. The access-limiting join is
            // appended straight to the joins, and its condition joins the existing WHERE with AND,
            // both referring to the document source directly.
            sbSql.AppendFormat(" {0} ", sbSqlSelect.ToString());
            sbSql.AppendFormat(" {0} ", sbSqlJoin.ToString());
            sbSql.AppendFormat(" {0} ", sbSqlWhere.ToString());
            #endregion

            #region add params
            //Add the parameters
            sqlParms.Add("userId", userId);
            #endregion

            // With a timeout, the count is read from the first cell of the loaded table, which is
            // disposed afterwards. Otherwise ExecuteScalar returns it, and the cast expects an
            // int.
            if (timeoutSeconds.HasValue)
            {
                using (var scalar = BoundedSqlQuery.Load(
                    sbSql.ToString(), sqlParms, timeoutSeconds.Value, cancellationToken))
                {
                    return Convert.ToInt32(scalar.Rows[0][0]);
                }
            }
            return (int)docs.ExecuteScalar(esQueryType.Text, sbSql.ToString(), sqlParms);
        }

        /// <summary>
        /// Keeps the expensive predicates as before, then narrows their result set
        /// to an already-known candidate document list (at most 750 ids).
        /// </summary>
        private static void AppendCandidateDocumentFilter(
            IReadOnlyCollection<Guid> candidateDocumentIds,
            string documentSource,
            ref StringBuilder sqlWhere,
            ref esParameters parameters)
        {
            // A null list means no candidate filter, which is different from an empty list.
            if (candidateDocumentIds == null) return;
            // Empty GUIDs are dropped, duplicates removed, and at most 750 ids kept, in input
            // order.
            var ids = candidateDocumentIds
                .Where(id => id != Guid.Empty)
                .Distinct()
                .Take(750)
                .ToList();
            if (ids.Count == 0)
            {
                // Candidates were supplied but none is usable, so the query is made to return
                // nothing rather than everything.
                sqlWhere.Append(" AND 1 = 0");
                return;
            }
            sqlWhere.AppendFormat(" AND [{0}].[{1}] IN (", documentSource,
                "DocumentId");
            for (int index = 0; index < ids.Count; index++)
            {
                if (index > 0) sqlWhere.Append(",");
                // The parameter names are fixed, so this filter can only be added once per
                // parameter list.
                string parameterName = "semanticCandidateDocumentId" + index;
                sqlWhere.Append("@" + parameterName);
                parameters.Add(parameterName, ids[index]);
            }
            sqlWhere.Append(")");
        }

        internal static void AppendFolderPathPrefixFilter(
            string folderPathPrefix,
            string documentSource,
            ref StringBuilder sqlWhere,
            ref esParameters parameters)
        {
            // A blank prefix adds no filter.
            if (string.IsNullOrWhiteSpace(folderPathPrefix)) return;

            // Matches documents whose DocFolder starts with the prefix, with backslash declared as
            // the LIKE escape character.
            sqlWhere.AppendFormat(" AND [{0}].[{1}] LIKE @folderPathPrefix ESCAPE '\\'",
                documentSource,
                "DocFolder");
            // Example: the prefix Docs_2 becomes Docs\_2%, so the underscore is literal and any
            // folder starting with Docs_2 matches.
            parameters.Add("folderPathPrefix",
                EscapeSqlLikePrefix(folderPathPrefix) + "%");
        }

        internal static string EscapeSqlLikePrefix(string folderPathPrefix)
        {
            // Backslashes are doubled first, so the escapes added by the next three replacements
            // are not escaped again; %, _ and [ then become literal. A backslash in the folder
            // path therefore becomes \\ in the pattern and matches one backslash.
            return folderPathPrefix
                .Replace("\\", "\\\\")
                .Replace("%", "\\%")
                .Replace("_", "\\_")
                .Replace("[", "\\[");
        }

        /// <summary>
        /// Loads the documents whose folder and current name match the given full paths.
        /// </summary>
        public bool LoadByDocumentPaths(IEnumerable<string> documentPaths, int approximateCount = 50)
        {
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            // approximateCount only presizes the list of VALUES rows; it does not limit how many
            // paths are queried.
            string sqlWanted = BuildDocumentPathLookupQuery(documentPaths, this.es.Source, parms, approximateCount);
            bool docsLoaded = this.Load(EntitySpaces.Interfaces.esQueryType.Text, sqlWanted, parms);
            return docsLoaded;
        }

        /// <summary>
        /// Resolves documents by DocFolder/CurrentDocName with a request
        /// deadline and cooperative cancellation. Zero rows remain success.
        /// </summary>
        public bool LoadByDocumentPaths(
            IEnumerable<string> documentPaths,
            int approximateCount,
            int timeoutSeconds,
            CancellationToken cancellationToken)
        {
            // A timeout below one second throws, and a cancelled token throws before any SQL is
            // built.
            if (timeoutSeconds < 1)
                throw new ArgumentOutOfRangeException(nameof(timeoutSeconds));
            cancellationToken.ThrowIfCancellationRequested();
            EntitySpaces.Interfaces.esParameters parms = new
                EntitySpaces.Interfaces.esParameters();
            string sql = BuildDocumentPathLookupQuery(
                documentPaths, this.es.Source, parms, approximateCount);
            return LoadBoundedQuery(sql, parms, timeoutSeconds, cancellationToken);
        }

        /// <summary>
        /// Runs the text through BoundedSqlQuery.Load with the given timeout and token, then passes
        /// the returned table to OnQueryLoaded to fill this collection and returns its bool
        /// unchanged.
        /// </summary>
        private bool LoadBoundedQuery(
            string sql,
            EntitySpaces.Interfaces.esParameters parms,
            int timeoutSeconds,
            CancellationToken cancellationToken)
        {
            var dt = BoundedSqlQuery.Load(
                sql, parms, timeoutSeconds, cancellationToken);
            return OnQueryLoaded(dt);
        }

        /// <summary>
        /// Builds the path lookup SQL: each requested path is paired with its folder in a
        /// VALUES list; a document matches when its folder hash equals the checksum of the
        /// lowercased folder, its current name equals the rest of the path and its folder
        /// plus name equals the full path. With no paths the query returns no rows.
        /// </summary>
        internal static string BuildDocumentPathLookupQuery(
            IEnumerable<string> documentPaths,
            string source,
            EntitySpaces.Interfaces.esParameters parms,
            int approximateCount)
        {
            // index numbers the parameter pairs, so each path adds documentPathN and
            // documentPathFolderN.
            var valueClauses = new List<string>(approximateCount);
            int index = 0;
            foreach (var key in documentPaths)
            {
                string i = index.ToString();
                string p = "documentPath" + i;
                string m = "documentPathFolder" + i;
                valueClauses.Add("(@" + m + ",@" + p + ")");
                parms.Add(p, key);
                // The folder is split off in C# by FilePath.GetDocFolderFromFullPath. The SQL
                // expects the path to begin with that folder when SUBSTRING cuts it off to get the
                // name.
                parms.Add(m, FilePath.GetDocFolderFromFullPath(key));
                index++;
            }
            // With no paths, an always-false query is returned, so loading it yields no rows
            // instead of failing on an empty VALUES list.
            if (valueClauses.Count == 0) return $"SELECT [{source}].* FROM [{source}] WHERE 1=0";

            // Each VALUES row pairs a folder with its full path. Example: if the folder part of a
            // 20-character path is 8 characters long, SUBSTRING starts at 9, and the remaining 12
            // characters must equal CurrentDocName. The hash test and the final folder-plus-name
            // test must also hold. DISTINCT in the inner query stops a path requested twice from
            // returning its document twice.
            return string.Format(
            "SELECT document.* FROM [{1}] document INNER JOIN " +
            "(SELECT DISTINCT d.[{5}] FROM " +
            "(VALUES {0}) p(Folder,FullPath) INNER JOIN [{1}] d ON d.[{2}]=BINARY_CHECKSUM(LOWER(p.Folder)) " +
            "AND d.[{3}]=SUBSTRING(p.FullPath,LEN(p.Folder)+1,2147483647) AND d.[{4}]+d.[{3}]=p.FullPath) matches " +
            "ON document.[{5}]=matches.[{5}]",
            string.Join(",",valueClauses),source,"DocFolderHash",
            "CurrentDocName","DocFolder","DocumentId");
        }

        /// <summary>
        /// Given a list of doc type ids return a doc type join query clause for field only search
        /// </summary>
        public static string GetDocTypeJoinClauseForFieldOnlySearch(
            EntitySpaces.Interfaces.esParameters parms,            
            List<Guid> docTypes)
        {
            // An empty list returns an empty string, so callers can append the result without
            // checking.
            if (docTypes.Count == 0) return "";

            var document = new DocumentS();
            var docType = new DocType();

            var sbSqlJoin = new StringBuilder();

            //Set Alias
            string alias = "dtForSearch";

            // Inner join to the doc type table whose ON clause ORs one equality per requested id,
            // which restricts the query to those types.
            sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}]",
                docType.es.Source,
                alias,
                document.es.Source,
                "DocTypeId",
                "Id");

            sbSqlJoin.Append(" AND (");

            // x makes the parameter names start at 1 (dtid1, dtid2, ...). No other fragment of the
            // same query may produce these names.
            int x = 0;
            foreach (Guid docTypeId in docTypes)
            {
                x++;
                string keyName = "dtid" + x.ToString();
                if (x > 1) sbSqlJoin.Append(" OR "); //Don't need this for the first one
                sbSqlJoin.AppendFormat("[{0}].[{1}] = @{2}",
                    alias,
                    "Id",
                    keyName);

                parms.Add(keyName, docTypeId);
            }
            sbSqlJoin.Append(")");

            return sbSqlJoin.ToString();
        }

        /// <summary>
        /// Given a list of catalog ids return a catalog join query clause for field only search
        /// </summary>
        public static string GetCatalogJoinClauseForFieldOnlySearch(
            EntitySpaces.Interfaces.esParameters parms,            
            List<Guid> catalogs)
        {
            if (catalogs.Count == 0) return "";

            var document = new DocumentS();
            var catalog = new Catalog();

            var sbSqlJoin = new StringBuilder();
            
            //Make a set alias
            string alias = "cForSearch";

            // Same shape as the doc type join, with the catalog table aliased cForSearch and
            // parameters named cid1, cid2 and so on.
            sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}]",
                catalog.es.Source,
                alias,
                document.es.Source,
                "CatalogId",
                "Id");

            sbSqlJoin.Append(" AND (");

            int x = 0;
            foreach (Guid catalogId in catalogs)
            {
                x++;
                string keyName = "cid" + x.ToString();
                if (x > 1) sbSqlJoin.Append(" OR "); //Don't need this for the first one
                sbSqlJoin.AppendFormat("[{0}].[{1}] = @{2}",
                    alias,
                    "Id",
                    keyName);

                parms.Add(keyName, catalogId);
            }
            sbSqlJoin.Append(")");

            return sbSqlJoin.ToString();
        }

        /// <summary>
        /// Given a Dictionary of field names and their values return a whole word field join query clause for field only search that the filter fields all are in
        /// </summary>
        public static string GetDocTypeFieldJoinClauseForWholeWordFieldOnlySearch(
            EntitySpaces.Interfaces.esParameters parms,
            Dictionary<string, object> docTypeFields, 
            Dictionary<string, object> docTypeFieldsSecondary,
            bool ignoreBooleanKeywords)
        {
            var document = new DocumentS();
            var typeField = new DocTypeField();
            var documentField = new DocumentField();

            var sbSqlJoin = new StringBuilder();
            int x = 0;
            // Each field adds its own doc type field join and document field join, numbered by x,
            // so a document must carry every filtered field. The value conditions for the field
            // are appended to the ON clause of its document field join.
            foreach (KeyValuePair<string, object> field in docTypeFields)
            {
                // A string array marks a multi-select field, and array covariance lets it be used
                // as object[]. Any other value is wrapped in a one-element array.
                var multiselect = field.Value is string[];
                object[] values;
                if (multiselect)
                {
                    values = (object[])field.Value;
                }
                else
                {
                    values = new object[] { field.Value };
                }

                x++;
                string alias1 = "dtf" + x.ToString();
                string alias2 = "df" + x.ToString();
                string fiNameKeyName = "dtfn" + x.ToString();
                // Joins the field definition with the given name for the document's type, then
                // that field's stored value for this document.
                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6}",
                    typeField.es.Source,
                    alias1,
                    document.es.Source,
                    "DocTypeId",
                    "DocTypeId",
                    "Name",
                    fiNameKeyName);

                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{5}].[{6}] = [{1}].[{7}]",
                    documentField.es.Source,
                    alias2,
                    alias1,
                    "Id",
                    "DocTypeFieldId",
                    document.es.Source,
                    "DocumentId",
                    "DocumentId");

                parms.Add(fiNameKeyName, field.Key);
                int valueCount = values.Length;

                for (int i = 0; i < valueCount; i++)
                {
                    object val = values[i];
                    // Null and empty values add no condition, leaving only the requirement that
                    // the document has the field.
                    if (val != null && !(val is string && string.IsNullOrEmpty((string)val)))
                    {
                        // Wildcards * and ? are translated before a branch is chosen; see
                        // GetSQLFormattedDocTypeFieldValue.
                        string value = GetSQLFormattedDocTypeFieldValue(val.ToString());
                        string secondValue = "";
                        // A secondary value turns this into a date range. It is only read for
                        // single-value fields.
                        if (!multiselect && docTypeFieldsSecondary.ContainsKey(field.Key))
                        {
                            secondValue = GetSQLFormattedDocTypeFieldValue(
                                docTypeFieldsSecondary[field.Key].ToString());
                        }

                        string keyName = "dtfv" + x.ToString() + "_" + i.ToString();
                        string keyName2 = "dtfsv" + x.ToString() + "_" + i.ToString();
                        string wwcKeyName = keyName + "wwc";
                        string wwlKeyName = keyName + "wwl";
                        string wwrKeyName = keyName + "wwr";

                        // Every value's condition is wrapped in AND ( ... ), so with several
                        // multi-select values, each one must match the same stored field. In the
                        // test that follows, && binds tighter than ||, so multi-select fields take
                        // the OR branch whether or not boolean keywords are ignored.
                        sbSqlJoin.Append(" AND (");
                        //Handle or filters and multi-select values
                        if (multiselect || !ignoreBooleanKeywords && value.ToLower().Contains(" or "))
                        {
                            string[] arrValues;
                            if (multiselect)
                            {
                                // Multi-select values expand to four patterns that find the value
                                // on its own, or as the first, a middle or the last entry of a
                                // comma-separated list.
                                arrValues = GetValuesForMultiSelectFieldsForOrLikeComparison(value);
                            }
                            else
                            {
                                // The lowercased value is split on ' or '. Example: 'red or blue'
                                // gives red and blue, each in its own parenthesized group joined
                                // by OR.
                                arrValues = value.ToLower().Split(new string[] { " or " }, StringSplitOptions.RemoveEmptyEntries);
                            }
                            for (int y = 0; y < arrValues.Length; y++)
                            {
                                string keyNameOr = keyName + "Or" + y.ToString();
                                string wwcKeyNameOr = wwcKeyName + "Or" + y.ToString();
                                string wwlKeyNameOr = wwlKeyName + "Or" + y.ToString();
                                string wwrKeyNameOr = wwrKeyName + "Or" + y.ToString();
                                if (y > 0) sbSqlJoin.Append(" OR ");
                                sbSqlJoin.Append("(");
                                sbSqlJoin.AppendFormat(" [{0}].[{1}] LIKE @{2} OR [{0}].[{3}] LIKE @{2}",
                                    alias2, "IndexFieldText", keyNameOr,
                                    "MemoFieldText");
                                if (!multiselect)
                                {
                                    // Besides the plain LIKE, three whole-word patterns follow:
                                    // the term between spaces, at the start and at the end. In
                                    // memo text, CRLF pairs are replaced with spaces first, so a
                                    // line break counts as a word boundary.
                                    sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                        alias2, "IndexFieldText", wwcKeyNameOr,
                                        "MemoFieldText");
                                    sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                        alias2, "IndexFieldText", wwlKeyNameOr,
                                        "MemoFieldText");
                                    sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                        alias2, "IndexFieldText", wwrKeyNameOr,
                                        "MemoFieldText");
                                }
                                sbSqlJoin.Append(")");
                                parms.Add(keyNameOr, arrValues[y]);
                                if (!multiselect)
                                {
                                    // Example for cat: the patterns cat, % cat %, cat % and % cat
                                    // match cat, a cat here, cat food and big cat, but not
                                    // catalog.
                                    parms.Add(wwcKeyNameOr, "% " + arrValues[y] + " %");
                                    parms.Add(wwlKeyNameOr, arrValues[y] + " %"); //All after
                                    parms.Add(wwrKeyNameOr, "% " + arrValues[y]); //All before
                                }
                            }
                        }
                        //Handle and filters
                        else if (!ignoreBooleanKeywords && value.ToLower().Contains(" and "))
                        {
                            // Each AND term needs its own match in the same stored value, so 'red
                            // and blue' requires both words in that one field.
                            string[] arrValues = value.ToLower().Split(new string[] { " and " }, StringSplitOptions.RemoveEmptyEntries);
                            for (int y = 0; y < arrValues.Length; y++)
                            {
                                string keyNameAnd = keyName + "And" + y.ToString();
                                string wwcKeyNameAnd = wwcKeyName + "And" + y.ToString();
                                string wwlKeyNameAnd = wwlKeyName + "And" + y.ToString();
                                string wwrKeyNameAnd = wwrKeyName + "And" + y.ToString();
                                if (y > 0) sbSqlJoin.Append(" AND ");
                                sbSqlJoin.Append("(");
                                sbSqlJoin.AppendFormat(" [{0}].[{1}] LIKE @{2} OR [{0}].[{3}] LIKE @{2}",
                                    alias2, "IndexFieldText", keyNameAnd,
                                    "MemoFieldText");
                                sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                    alias2, "IndexFieldText", wwcKeyNameAnd,
                                    "MemoFieldText");
                                sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                    alias2, "IndexFieldText", wwlKeyNameAnd,
                                    "MemoFieldText");
                                sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                    alias2, "IndexFieldText", wwrKeyNameAnd,
                                    "MemoFieldText");
                                sbSqlJoin.Append(")");
                                parms.Add(keyNameAnd, arrValues[y]);
                                parms.Add(wwcKeyNameAnd, "% " + arrValues[y] + " %");
                                parms.Add(wwlKeyNameAnd, arrValues[y] + " %"); //All after
                                parms.Add(wwrKeyNameAnd, "% " + arrValues[y]); //All before
                            }
                        }
                        //Date range
                        else if (!string.IsNullOrEmpty(secondValue))
                        {

                            // Date range, inclusive at both ends. Both the primary and the
                            // secondary value must be DateTime, because they are cast directly.
                            sbSqlJoin.AppendFormat(" [{0}].[{1}] >= @{2} AND [{0}].[{3}] <= @{4}",
                                alias2,
                                "IndexFieldDate",
                                keyName,
                                "IndexFieldDate",
                                keyName2);
                            parms.Add(keyName, (DateTime)val);
                            parms.Add(keyName2, (DateTime)docTypeFieldsSecondary[field.Key]);
                        }
                        else if (val is DateTime)
                        {
                            // In this mode a single date needs an exact IndexFieldDate match.
                            var dateFieldValue = (DateTime)val;

                            sbSqlJoin.AppendFormat(" [{0}].[{1}] = @{2}",
                                alias2,
                                "IndexFieldDate",
                                keyName);
                            parms.Add(keyName, dateFieldValue);
                        }
                        //Otherwise just do whole word
                        else
                        {
                            // Plain whole-word test for a single text value, using the same four
                            // patterns as above.
                            sbSqlJoin.AppendFormat(" [{0}].[{1}] LIKE @{2} OR [{0}].[{3}] LIKE @{2}",
                                        alias2, "IndexFieldText", keyName,
                                        "MemoFieldText");

                            sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                alias2, "IndexFieldText", wwcKeyName,
                                "MemoFieldText");
                            sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                alias2, "IndexFieldText", wwlKeyName,
                                "MemoFieldText");
                            sbSqlJoin.AppendFormat(" OR [{0}].[{1}] LIKE @{2} OR REPLACE([{0}].[{3}], CHAR(13) + CHAR(10), ' ') LIKE @{2}",
                                alias2, "IndexFieldText", wwrKeyName,
                                "MemoFieldText");
                            parms.Add(keyName, value);
                            parms.Add(wwcKeyName, "% " + value + " %");
                            parms.Add(wwlKeyName, value + " %"); //All after
                            parms.Add(wwrKeyName, "% " + value); //All before
                        }
                        sbSqlJoin.Append(")");
                    }
                }
            }

            return sbSqlJoin.ToString();
        }

        /// <summary>
        /// Adds SQL wildcards around a raw value for the given operator. Example for ab: equals
        /// keeps ab, startsWith gives ab%, endsWith gives %ab, and contains or any other name gives
        /// %ab%.
        /// </summary>
        public static string DecorateDocTypeFieldValueForOperator(
            string fieldOperator, string rawValue)
        {
            switch (fieldOperator)
            {
                case FieldOperatorEquals:     return rawValue;
                case FieldOperatorStartsWith: return rawValue + "%";
                case FieldOperatorEndsWith:   return "%" + rawValue;
                default:                      return "%" + rawValue + "%";
            }
        }

        /// <summary>
        /// Applies SQL wildcard formatting for every operator except equality,
        /// whose values are used as-is.
        /// </summary>
        public static string FormatDocTypeFieldValueForOperator(
            string fieldOperator, string value)
        {
            // Equality values keep their characters, so an exact search for a*b looks for the
            // asterisk itself. Other operators have * ? = and [ translated.
            return fieldOperator == FieldOperatorEquals
                ? value
                : GetSQLFormattedDocTypeFieldValue(value);
        }

        /// <summary>
        /// Returns the SQL comparison operator used for a single date value.
        /// </summary>
        public static string GetDateFieldComparisonSqlOperator(string fieldOperator)
        {
            switch (fieldOperator)
            {
                case FieldOperatorGreaterThanOrEqual: return ">=";
                case FieldOperatorLessThanOrEqual:    return "<=";
                default:                              return "=";
            }
        }

        /// <summary>
        /// Turns a one-sided date operator into a closed range using the SQL Server
        /// datetime limits. Returns false for any other operator.
        /// </summary>
        public static bool TryGetOneSidedDateRangeBounds(
            string fieldOperator, DateTime value,
            out DateTime lowerBound, out DateTime upperBound)
        {
            // Both bounds start at the value, so the out parameters still hold it when the method
            // returns false.
            lowerBound = value;
            upperBound = value;
            if (fieldOperator == FieldOperatorGreaterThanOrEqual)
            {
                // greaterThanOrEqual runs up to the largest value SQL Server's datetime type
                // holds, and the new bound keeps the input's Kind.
                upperBound = new DateTime(9999, 12, 31, 23, 59, 59, 997, value.Kind);
                return true;
            }
            if (fieldOperator == FieldOperatorLessThanOrEqual)
            {
                // lessThanOrEqual starts at the smallest value SQL Server's datetime type accepts.
                lowerBound = new DateTime(1753, 1, 1, 0, 0, 0, value.Kind);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-select fields always use contains; otherwise an explicit per-field
        /// operator wins, then exact match selects equals and anything else contains.
        /// </summary>
        public static string ResolveDocTypeFieldOperator(
            Dictionary<string, string> docTypeFieldOperators,
            string fieldName,
            bool isExact,
            bool isForMultiSelectField)
        {
            if (isForMultiSelectField) return FieldOperatorContains;

            string fieldOperator = null;
            if (docTypeFieldOperators != null)
                docTypeFieldOperators.TryGetValue(fieldName, out fieldOperator);
            // An explicit operator is returned as given, even a name this class does not define.
            if (!string.IsNullOrEmpty(fieldOperator)) return fieldOperator;

            return isExact ? FieldOperatorEquals : FieldOperatorContains;
        }

        /// <summary>
        /// For a text field with a numeric custom mask, returns both the typed digits and
        /// the digits laid into the mask; otherwise returns the value unchanged.
        /// </summary>
        public static object GetMaskedNumericFieldSearchValue(DocTypeField field, string value)
        {
            // Any of these returns the value unchanged: not a text field with a custom mask, an
            // entry-list or multi-select field, an empty value, more than 80 characters, or any
            // character that is not a digit.
            if (field == null
                || field.DataTypeEnum != DocTypeFieldDataType.Text
                || !field.UseCustomMask.GetValueOrDefault()
                || field.UseEntryList.GetValueOrDefault()
                || field.AllowMultiSelect.GetValueOrDefault()
                || string.IsNullOrEmpty(value)
                || value.Length > 80
                || value.Any(c => c < '0' || c > '9'))
            {
                return value;
            }

            string mask = field.Format;
            // The mask may contain only 0 placeholders and the separators - space / . ( ), and it
            // must have exactly one 0 per typed digit.
            if (string.IsNullOrEmpty(mask)
                || mask.Length > 80
                || mask.Any(c => c != '0' && c != '-' && c != ' ' && c != '/' && c != '.' && c != '(' && c != ')')
                || mask.Count(c => c == '0') != value.Length)
            {
                return value;
            }

            int digit = 0;
            // Each 0 in the mask takes the next digit, and other characters are copied. Example:
            // mask 000-00-0000 with 123456789 gives 123-45-6789, returned as alternatives with the
            // plain digits first.
            string maskedValue = new string(mask
                .Select(c => c == '0' ? value[digit++] : c)
                .ToArray());
            // A mask of only zeros reproduces the input, and then the plain string is returned.
            if (maskedValue == value) return value;
            return new FieldSearchTextAlternatives(new[] { value, maskedValue });
        }

        /// <summary>
        /// Given a Dictionary of field names and their values return a LIKE or exact field join
        /// query clause for field only search that the filter fields all are in.
        /// </summary>
        public static string GetDocTypeFieldJoinClauseForLikeOrExactFieldOnlySearch(EntitySpaces.Interfaces.esParameters parms,
            Dictionary<string, object> docTypeFields, Dictionary<string, object> docTypeFieldsSecondary,
            bool isExact, bool ignoreBooleanKeywords)
        {
            // Calls with no operator map, so every field uses equals or contains, chosen by
            // isExact.
            return GetDocTypeFieldJoinClauseForLikeOrExactFieldOnlySearch(parms,
                docTypeFields, docTypeFieldsSecondary, isExact, ignoreBooleanKeywords, null);
        }

        public static string GetDocTypeFieldJoinClauseForLikeOrExactFieldOnlySearch(EntitySpaces.Interfaces.esParameters parms,
            Dictionary<string, object> docTypeFields, Dictionary<string, object> docTypeFieldsSecondary,
            bool isExact, bool ignoreBooleanKeywords, 
            Dictionary<string, string> docTypeFieldOperators)
        {
            var document = new DocumentS();
            var typeField = new DocTypeField();
            var documentField = new DocumentField();

            var sbSqlJoin = new StringBuilder();
            var x = 0;
            foreach (KeyValuePair<string, object> field in docTypeFields)
            {
                var multiselect = field.Value is string[];
                object[] values;
                if (multiselect)
                {
                    values = (object[])field.Value;
                }
                else
                {
                    values = new object[] { field.Value };
                }

                // Operator resolution: multi-select always uses contains; otherwise
                // an explicit override wins, then exact=true selects equals and
                // exact=false selects contains.
                string fieldOperator = ResolveDocTypeFieldOperator(
                    docTypeFieldOperators, field.Key, isExact, multiselect);
                // Only equals switches text comparisons from LIKE to the checksum-plus-text
                // equality test.
                bool valueIsExact = fieldOperator == FieldOperatorEquals;

                x++;
                string alias1 = "dtf" + x.ToString();
                string alias2 = "df" + x.ToString();
                string fiNameKeyName = "dtfn" + x.ToString();
                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6}",
                    typeField.es.Source,
                    alias1,
                    document.es.Source,
                    "DocTypeId",
                    "DocTypeId",
                    "Name",
                    fiNameKeyName);

                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{5}].[{6}] = [{1}].[{7}]",
                    documentField.es.Source,
                    alias2,
                    alias1,
                    "Id",
                    "DocTypeFieldId",
                    document.es.Source,
                    "DocumentId",
                    "DocumentId");

                parms.Add(fiNameKeyName, field.Key);
                int valueCount = values.Length;
                for (int i = 0; i < valueCount; i++)
                {
                    // val may be a FieldSearchTextAlternatives, whose ToString returns its first
                    // value. That value becomes the primary parameter, and the others are added as
                    // extra ORs in the text branch.
                    object val = values[i];
                    if (val != null && !(val is string && string.IsNullOrEmpty((string)val)))
                    {
                        // Decorate the raw value according to the operator (multi-select
                        // values are taken undecorated), then apply SQL wildcard
                        // formatting unless the operator is equals.
                        string rawPrimary = multiselect
                            ? val.ToString()
                            : DecorateDocTypeFieldValueForOperator(fieldOperator, val.ToString());
                        // Example for contains with ab*: decorating gives %ab*%, and formatting
                        // then gives %ab%%; for equals the value stays ab*. Multi-select values
                        // are formatted but not decorated, because the four list patterns add
                        // their own wildcards.
                        string value = FormatDocTypeFieldValueForOperator(
                            fieldOperator, rawPrimary);

                        string secondValue = "";
                        if (!multiselect && docTypeFieldsSecondary.ContainsKey(field.Key))
                        {
                            string rawSecondary = DecorateDocTypeFieldValueForOperator(
                                fieldOperator, docTypeFieldsSecondary[field.Key].ToString());
                            // The secondary value only serves as a flag below; the range branch
                            // reads the raw DateTime from docTypeFieldsSecondary.
                            secondValue = FormatDocTypeFieldValueForOperator(
                                fieldOperator, rawSecondary);
                        }

                        string keyName = "dtfv" + x.ToString() + "_" + i.ToString();
                        string keyName2 = "dtfsv" + x.ToString() + "_" + i.ToString();

                        // Same grouping as in the whole-word builder: each non-empty value adds
                        // its own AND group, and multi-select fields always take the OR branch.
                        sbSqlJoin.Append(" AND (");
                        // OR branch
                        if (multiselect || !ignoreBooleanKeywords && value.ToLower().Contains(" or "))
                        {
                            string[] arrValues;
                            if (multiselect)
                            {
                                arrValues = GetValuesForMultiSelectFieldsForOrLikeComparison(value);
                            }
                            else
                            {
                                arrValues = value.ToLower().Split(
                                    new string[] { " or " }, StringSplitOptions.RemoveEmptyEntries);
                            }
                            for (int y = 0; y < arrValues.Length; y++)
                            {
                                string keyNameOr = keyName + "Or" + y.ToString();
                                if (y > 0) sbSqlJoin.Append(" OR ");
                                sbSqlJoin.Append("(");
                                // Equals uses the indexed checksum test for each term; every other
                                // operator uses LIKE on index and memo text.
                                if (valueIsExact)
                                    AppendIndexedExactFieldComparison(sbSqlJoin, alias2, keyNameOr);
                                else
                                    sbSqlJoin.AppendFormat(
                                        " [{0}].[{1}] LIKE @{2} OR [{0}].[{3}] LIKE @{2}",
                                        alias2, "IndexFieldText", keyNameOr,
                                        "MemoFieldText");
                                sbSqlJoin.Append(")");
                                parms.Add(keyNameOr, arrValues[y]);
                            }
                        }
                        // AND branch
                        else if (!ignoreBooleanKeywords && value.ToLower().Contains(" and "))
                        {
                            string[] arrValues = value.ToLower().Split(
                                new string[] { " and " }, StringSplitOptions.RemoveEmptyEntries);
                            for (int y = 0; y < arrValues.Length; y++)
                            {
                                string keyNameAnd = keyName + "And" + y.ToString();
                                if (y > 0) sbSqlJoin.Append(" AND ");
                                sbSqlJoin.Append("(");
                                if (valueIsExact)
                                    AppendIndexedExactFieldComparison(sbSqlJoin, alias2, keyNameAnd);
                                else
                                    sbSqlJoin.AppendFormat(
                                        " [{0}].[{1}] LIKE @{2} OR [{0}].[{3}] LIKE @{2}",
                                        alias2, "IndexFieldText", keyNameAnd,
                                        "MemoFieldText");
                                sbSqlJoin.Append(")");
                                parms.Add(keyNameAnd, arrValues[y]);
                            }
                        }
                        // Range branch (date start/end)
                        else if (!string.IsNullOrEmpty(secondValue))
                        {
                            sbSqlJoin.AppendFormat(" [{0}].[{1}] >= @{2} AND [{0}].[{3}] <= @{4}",
                                alias2,
                                "IndexFieldDate", keyName,
                                "IndexFieldDate", keyName2);
                            parms.Add(keyName, (DateTime)val);
                            parms.Add(keyName2, (DateTime)docTypeFieldsSecondary[field.Key]);
                        }
                        // Single date, compared with the operator's SQL comparison
                        else if (val is DateTime)
                        {
                            var dateFieldValue = (DateTime)val;

                            string dateOperator = GetDateFieldComparisonSqlOperator(
                                fieldOperator);
                            // The operator maps to >=, <= or =, and = is the default for any other
                            // name.
                            sbSqlJoin.AppendFormat(" [{0}].[{1}] {2} @{3}",
                                alias2,
                                "IndexFieldDate", dateOperator, keyName);
                            parms.Add(keyName, dateFieldValue);
                        }
                        // Text value
                        else
                        {
                            if (valueIsExact)
                                AppendIndexedExactFieldComparison(sbSqlJoin, alias2, keyName);
                            else
                                sbSqlJoin.AppendFormat(
                                    " [{0}].[{1}] LIKE @{2} OR [{0}].[{3}] LIKE @{2}",
                                    alias2, "IndexFieldText", keyName,
                                    "MemoFieldText");
                            parms.Add(keyName, value);
                            // Only contains expands alternatives. Each extra value gets its own
                            // parameter, decorated and formatted the same way, ORed into the same
                            // group. Example: alternatives 123456789 and 123-45-6789 search
                            // %123456789% or %123-45-6789%.
                            if (fieldOperator == FieldOperatorContains
                                && val is FieldSearchTextAlternatives alternatives)
                            {
                                for (int index = 1; index < alternatives.Values.Count; index++)
                                {
                                    string alternativeKey = keyName + "Alt" + index;
                                    sbSqlJoin.AppendFormat(
                                        " OR [{0}].[{1}] LIKE @{2} OR [{0}].[{3}] LIKE @{2}",
                                        alias2, "IndexFieldText",
                                        alternativeKey,
                                        "MemoFieldText");
                                    parms.Add(alternativeKey, FormatDocTypeFieldValueForOperator(
                                        fieldOperator,
                                        DecorateDocTypeFieldValueForOperator(
                                            fieldOperator, alternatives.Values[index])));
                                }
                            }
                        }
                        sbSqlJoin.Append(")");
                    }
                }
            }

            return sbSqlJoin.ToString();
        }

        /// <summary>
        /// Matches a value stored in either index text or memo text. Each side compares the stored
        /// checksum with CHECKSUM of the parameter under that storage's collation, then compares
        /// the text itself, so only equal text passes even when two values share a checksum.
        /// </summary>
        private static void AppendIndexedExactFieldComparison(
            StringBuilder sql, string documentFieldAlias, string parameterName)
        {
            sql.AppendFormat(
                " (([{0}].[{1}] = CHECKSUM(@{2} COLLATE " +
                FieldStorageSql.IndexCollation +
                ") AND [{0}].[{3}] = @{2}) OR " +
                "([{0}].[{4}] = CHECKSUM(@{2} COLLATE " +
                FieldStorageSql.MemoCollation +
                ") AND [{0}].[{5}] = @{2}))",
                documentFieldAlias,
                "IndexFieldTextEqualityChecksum",
                parameterName,
                "IndexFieldText",
                "MemoFieldTextEqualityChecksum",
                "MemoFieldText");
        }

        /// <summary>
        /// Example for Red: Red, Red,%, %,Red,% and %,Red match a stored list holding only Red, or
        /// Red first, in the middle, or last. Entries must be separated by a bare comma with no
        /// space.
        /// </summary>
        private static string[] GetValuesForMultiSelectFieldsForOrLikeComparison(string sqlEscapedValue)
        {
            return new string[] 
            { 
                sqlEscapedValue,
                sqlEscapedValue + ",%",
                "%," + sqlEscapedValue + ",%",
                "%," + sqlEscapedValue
            };
        }

        /// <summary>
        /// Translates user wildcards to LIKE syntax: * becomes %, ? and = become _, and [ becomes
        /// [[] so the bracket is literal. Example: inv*2? becomes inv%2_. A % or _ typed by the
        /// user is left as is and also acts as a LIKE wildcard.
        /// </summary>
        private static string GetSQLFormattedDocTypeFieldValue(string value)
        {
            if (value.Contains("?") || value.Contains("*") || value.Contains("=") || value.Contains("["))
            {
                value = value.Replace("*", "%");
                value = value.Replace("?", "_");
                value = value.Replace("=", "_");
                value = value.Replace("[", "[[]");
            }
            return value;
        }
        

        /// <summary>
        /// Given a Dictionary of system field keys and their values return a join query clause for field only search that the filter fields all are in
        /// </summary>
        public static string GetSystemFieldJoinClauseForFieldOnlySearch(
            EntitySpaces.Interfaces.esParameters parms,
            Dictionary<string, string> systemFields)
        {
            var document = new DocumentS();

            var columnInfo = SystemField.MasterColumnInfo; //This will only return the system field items

            var sbSqlJoin = new StringBuilder();
            int x = 0;
            foreach (KeyValuePair<string, string> field in systemFields)
            {
                // Empty values are skipped before x advances. A key with no column info or no
                // system field type adds nothing, although it still uses up a number.
                if (!string.IsNullOrEmpty(field.Value))
                {
                    x++;
                    GridColumn.ColumnInfo theField = columnInfo.FromKey(field.Key);
                    if (theField != null && theField.SystemFieldType.HasValue)
                    {
                        switch (theField.SystemFieldType.Value)
                        {
                            // Last modified by: joins the document version with the greatest
                            // CreatedUtc for the document and requires its DomainUserName to equal
                            // the value.
                            case SystemField.TypeOfField.LastModifiedByUser:
                                var documentVersion = new DocumentVersion();
                                string alias = "dvcmam" + x.ToString();
                                string usIdKeyName = "lmbuid" + x.ToString();

                                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}]",
                                    documentVersion.es.Source,
                                    alias,
                                    document.es.Source,
                                    "DocumentId",                                    
                                    "DocumentId");


                                sbSqlJoin.AppendFormat(" AND [{0}].[{1}] = (SELECT MAX([{1}]) FROM [{2}] AS [{0}b] WHERE [{0}].[{3}] = [{0}b].[{3}])"
                                        , alias
                                        , "CreatedUtc"
                                        , documentVersion.es.Source
                                        , "DocumentId"
                                        );
                                 
                                 

                                sbSqlJoin.AppendFormat(" AND [{0}].[{1}] = @{2}",
                                    alias,
                                    "DomainUserName",
                                    usIdKeyName);
                                                                 
                                parms.Add(usIdKeyName, field.Value);

                                break;
                            case SystemField.TypeOfField.ApprovalProcessStatus:
                                // Approval status filters need the process id held in the column's
                                // CustomGuid; without it the filter is ignored.
                                if (theField.CustomGuid.HasValue)
                                {
                                    var approvalProcessStatus = new ApprovalProcessStatus();
                                    var approvalProcess = new ApprovalProcess();

                                    var apsAlias = "aps" + x.ToString();
                                    var apAlias = "ap" + x.ToString();
                                    var apIdKeyName = "apid" + x.ToString();
                                    var apStKeyName = "apst" + x.ToString();

                                    // New means there is no status row yet. The status row is left
                                    // joined, and the inner join to the process for the document's
                                    // type requires that row to be missing, so only documents
                                    // whose type belongs to the process and that have no status
                                    // qualify.
                                    if (field.Value == ApprovalProcessStatus.TypeOfStatus.New.ToString())
                                    {
                                        sbSqlJoin.AppendFormat(" LEFT OUTER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6}",
                                            approvalProcessStatus.es.Source,
                                            apsAlias,
                                            document.es.Source,
                                            "DocumentId",
                                            "DocumentId",
                                            "ApprovalProcessId",
                                            apIdKeyName,
                                            "StatusType");

                                        sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6} AND [{7}].[{8}] IS NULL",
                                           approvalProcess.es.Source,
                                           apAlias,
                                           document.es.Source,
                                           "DocTypeId",
                                           "DocTypeId",
                                           "Id",
                                           apIdKeyName,
                                           apsAlias,
                                           "StatusType");

                                    }
                                    else
                                    {
                                        // Any other status requires a status row for this process
                                        // with that StatusType.
                                        sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6} AND [{1}].[{7}] = @{8}",
                                                approvalProcessStatus.es.Source,
                                                apsAlias,
                                                document.es.Source,
                                                "DocumentId",
                                                "DocumentId",
                                                "ApprovalProcessId",
                                                apIdKeyName,
                                                "StatusType",
                                                apStKeyName);
                                    }
                                    
                                    parms.Add(apIdKeyName, theField.CustomGuid.Value);
                                    parms.Add(apStKeyName, field.Value);
                                }
                                break;
                            case SystemField.TypeOfField.PacketCompletionStatus:
                                if (theField.CustomGuid.HasValue)
                                {
                                    var packetCompletion = new DocumentPacketCompletion();
                                    var pcAlias = "dpc" + x.ToString();
                                    var ptIdKeyName = "ptid" + x.ToString();
                                    var dpcStKeyName = "dpct" + x.ToString();

                                    // Packet completion requires a completion row for the template
                                    // in CustomGuid with the given CompletionType.
                                    sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6} AND [{1}].[{7}] = @{8}",
                                        packetCompletion.es.Source,
                                        pcAlias,
                                        document.es.Source,
                                        "DocumentId",
                                        "DocumentId",
                                        "PacketTemplateId",
                                        ptIdKeyName,
                                        "CompletionType",
                                        dpcStKeyName);
                                    parms.Add(ptIdKeyName, theField.CustomGuid.Value);
                                    parms.Add(dpcStKeyName, field.Value);

                                }
                                break;
                        }
                    }                   
                }
            }

            return sbSqlJoin.ToString();
        }

        /// <summary>
        /// Returns the joins that bring in the document field used to limit access by
        /// field value for the given grid, or null when no limiting applies (no limiting
        /// values, no global field, or an administrator). overrideDocumentIdDataSource
        /// replaces the table that supplies the document id.
        /// </summary>
        public static string GetSqlJoinClauseForLimitingAccessByFieldValue(
            Guid userId,
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            GridColumn.TypeOfGrid gridType,
            ref EntitySpaces.Interfaces.esParameters parms,
            string overrideDocumentIdDataSource = null)
        {
            // This method and the WHERE helper below test the same three conditions, so their join
            // and their condition are added or left out together. The condition refers to the
            // df_perm alias created here.
            if (accessLimitingFieldValues == null || accessLimitingFieldValues.Length == 0) return null;

            //Get Sql For Limiting Access
            if (globalFieldIdToLimitAccess.HasValue
                && !User.IsAdministrator(userId))
            {
                var docTypeField = new DocTypeField();
                var documentField = new DocumentField();
                string docTypeTable;
                string docTypeDocTypeIdColumn;
                string docTypeDocumentIdTable;
                string docTypeDocumentIdColumn;

                // Chooses, for the given grid, the table that supplies the doc type id and the
                // table that supplies the document id. Grids not listed throw.
                switch (gridType)
                {
                    case GridColumn.TypeOfGrid.BrowseCatalog:
                        var docFileCheckedOutNotByUser = new DocumentVersionFileCB();
                        docTypeTable = docFileCheckedOutNotByUser.es.Source;
                        docTypeDocTypeIdColumn = "DocTypeId";
                        docTypeDocumentIdTable = docFileCheckedOutNotByUser.es.Source;
                        docTypeDocumentIdColumn = "DocumentId";
                        break;
                    case GridColumn.TypeOfGrid.FieldOnlySearch:
                        var docS = new DocumentS();
                        docTypeTable = docS.es.Source;
                        docTypeDocTypeIdColumn = "DocTypeId";
                        docTypeDocumentIdTable = docS.es.Source;
                        docTypeDocumentIdColumn = "DocumentId";
                        break;
                    case GridColumn.TypeOfGrid.Favorites:
                        var docType = new DocType();
                        var userFavorite = new UserDocumentFavorite();
                        docTypeTable = docType.es.Source;
                        docTypeDocTypeIdColumn = "Id";
                        docTypeDocumentIdTable = userFavorite.es.Source;
                        docTypeDocumentIdColumn = "DocumentId";
                        break;
                    case GridColumn.TypeOfGrid.CheckedOut:
                        var docType1 = new DocType();
                        var docCheckedOut = new DocumentCheckedOut();
                        docTypeTable = docType1.es.Source;
                        docTypeDocTypeIdColumn = "Id";
                        docTypeDocumentIdTable = docCheckedOut.es.Source;
                        docTypeDocumentIdColumn = "DocumentId";
                        break;
                    case GridColumn.TypeOfGrid.Retention:
                        var docType2 = new DocType();
                        var docRetPol = new DocumentRetentionPolicy();
                        docTypeTable = docType2.es.Source;
                        docTypeDocTypeIdColumn = "Id";
                        docTypeDocumentIdTable = docRetPol.es.Source;
                        docTypeDocumentIdColumn = "DocumentId";
                        break;
                    case GridColumn.TypeOfGrid.ApprovalQueue:
                        var docType3 = new DocType();
                        var apsUserCanTake = new ApprovalProcessStep();
                        docTypeTable = docType3.es.Source;
                        docTypeDocTypeIdColumn = "Id";
                        docTypeDocumentIdTable = apsUserCanTake.es.Source;
                        docTypeDocumentIdColumn = "DocumentId";
                        break;
                    case GridColumn.TypeOfGrid.WorkQueue:
                        var docType4 = new DocType();
                        var wqdUserCanTake = new WorkQueueDocument();
                        docTypeTable = docType4.es.Source;
                        docTypeDocTypeIdColumn = "Id";
                        docTypeDocumentIdTable = wqdUserCanTake.es.Source;
                        docTypeDocumentIdColumn = "DocumentId";
                        break;
                    case GridColumn.TypeOfGrid.PacketSearch:
                        var docType5 = new DocType();
                        var docPkt = new Document();
                        docTypeTable = docType5.es.Source;
                        docTypeDocTypeIdColumn = "Id";
                        docTypeDocumentIdTable = docPkt.es.Source;
                        docTypeDocumentIdColumn = "Id";
                        break;
                    default:
                        throw new Exception("Access Limiting Not Implemented For This Area");
                }

                if (!string.IsNullOrEmpty(overrideDocumentIdDataSource))
                    docTypeDocumentIdTable = overrideDocumentIdDataSource;

                //Get sql for limiting access by value
                var sbSqlJoin = new StringBuilder();
                // dtfg_perm is the global limiting field, dtf_perm the matching field defined on
                // the document's type, and df_perm that field's stored value for the document.
                // Because these are inner joins, a document whose type lacks the field, or that
                // has no stored value for it, drops out.
                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] dtfg_perm ON [dtfg_perm].[{1}] = @dtfPermFieldId"
                    , docTypeField.es.Source
                    , "Id");
                // The parameter name is fixed, so this join can only be added once per parameter
                // list.
                parms.Add("dtfPermFieldId", globalFieldIdToLimitAccess.Value);

                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] dtf_perm ON [dtfg_perm].[{1}] = [dtf_perm].[{2}] AND [{3}].[{4}] = [dtf_perm].[{5}]"
                    , docTypeField.es.Source
                    , "Id"
                    , "GlobalDocTypeFieldId"
                    , docTypeTable
                    , docTypeDocTypeIdColumn
                    , "DocTypeId");

                sbSqlJoin.AppendFormat(" INNER JOIN [{0}] df_perm ON [{1}].[{2}] = [df_perm].[{3}] AND [dtf_perm].[{4}] = [df_perm].[{5}]",
                        documentField.es.Source,
                        docTypeDocumentIdTable,
                        docTypeDocumentIdColumn,
                        "DocumentId",
                        "Id",
                        "DocTypeFieldId");

                return sbSqlJoin.ToString();
            }

            return null;
        }

        /// <summary>
        /// Appends the where condition that limits the limiting field's value to the
        /// values allowed for the user.
        /// </summary>
        public static void GetSqlWhereClauseForLimitingAccessByFieldValue(
            Guid userId, 
            Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues,
            ref EntitySpaces.Interfaces.esParameters parms, 
            ref StringBuilder sbSqlWhereClause)
        {
            if (accessLimitingFieldValues == null || accessLimitingFieldValues.Length == 0) return;

            //Get Sql For Limiting Access
            if (globalFieldIdToLimitAccess.HasValue
                && !User.IsAdministrator(userId))
            {
                //SELECT FieldValue FROM UserDocTypePermissionLimitingFieldValue
                //WHERE UserDocTypePermissionLimitingFieldValue.UserId = theUserId
                
                var udtpLimitingFieldValue = new UserDocTypePermissionLimitingFieldValue();

                // When the caller's builder is empty, the condition opens its own WHERE; otherwise
                // it is joined with AND.
                if (sbSqlWhereClause.Length == 0)
                {
                    sbSqlWhereClause.Append(" WHERE ");
                }
                else
                {
                    sbSqlWhereClause.Append(" AND ");
                }

                // Only df_perm's IndexFieldText is compared with the FieldValue rows stored for
                // this user.
                sbSqlWhereClause.AppendFormat(" [df_perm].[{0}] IN (", "IndexFieldText");

                sbSqlWhereClause.AppendFormat("SELECT UDTPLFV.[{0}] ", "FieldValue");
                sbSqlWhereClause.AppendFormat("FROM [dbo].[{0}] UDTPLFV ", udtpLimitingFieldValue.es.Source);
                sbSqlWhereClause.AppendFormat("WHERE UDTPLFV.[{0}] = @accessLimitUserId", "UserId");
                // accessLimitUserId is a separate parameter from userId, although it holds the
                // same value.
                parms.Add("accessLimitUserId", userId);

                sbSqlWhereClause.Append(")");
            }
        }

        /// <summary>
        /// Packet search repeats the document-field access rule. Without allowed
        /// access values nothing is limited; without a configured global field, or when
        /// no packet document carries an allowed value, no packet can match. Acceptable
        /// values are passed as a hex-encoded XML parameter.
        /// </summary>
        internal static void AppendPacketLimitingAccessByFieldValue(
            Guid userId,
            Packet packet,
            ref EntitySpaces.Interfaces.esParameters parms,
            ref StringBuilder sbSqlWhere)
        {
            // Limiting is off when the setting is disabled or the user is an administrator.
            var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
            if (!docPropsSettings.EnableFieldForLimitingPermissions
                || User.IsAdministrator(userId))
            {
                return;
            }

            // Loads only the FieldValue column of the user's allowed values.
            var access = new UserDocTypePermissionLimitingFieldValueCollection();
            access.Query.Select(access.Query.FieldValue)
                .Where(access.Query.UserId == userId);
            access.Query.Load();
            if (access.Count == 0) return;

            // The user has allowed values but no global limiting field is configured, so no packet
            // can match.
            if (!docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.HasValue)
            {
                sbSqlWhere.Append(" AND 1 = 0");
                return;
            }

            // Group allowed values case-insensitively; each group keeps the
            // exact spellings that map to it.
            var mappingVariants = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            // Example: the allowed values Acme and ACME share one key and form the group {Acme,
            // ACME}. A null FieldValue is grouped as an empty string.
            foreach (UserDocTypePermissionLimitingFieldValue permission in access)
            {
                string textualValue = permission.FieldValue ?? string.Empty;
                if (!mappingVariants.TryGetValue(textualValue, out HashSet<string> variants))
                {
                    variants = new HashSet<string>(StringComparer.Ordinal);
                    mappingVariants.Add(textualValue, variants);
                }
                variants.Add(textualValue);
            }

            // Gets the XML payload of visible packet values, or null when the packet's documents
            // carry none of the allowed values.
            string approvedValues = LoadPacketLimitingApprovedValues(
                packet,
                docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value,
                mappingVariants);
            if (approvedValues == null)
            {
                sbSqlWhere.Append(" AND 1 = 0");
                return;
            }

            // Fixed parameter names, so this clause can only be added once per parameter list.
            parms.Add("packetLimitFieldId",
                docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value);
            parms.Add("packetLimitUserId", userId);
            parms.Add("packetLimitApprovedValues", approvedValues);

            // Match the stored value byte for byte through the hex-binary carrier.
            string packetValue =
                "COALESCE(CASE WHEN [packetLimitField].[IsLineItem] = 1 THEN " +
                "CONVERT(nvarchar(max), [packetLimitValue].[LineItems]) " +
                "WHEN [packetLimitField].[MultiLineText] = 1 THEN " +
                "[packetLimitValue].[MemoFieldText] ELSE " +
                "[packetLimitValue].[IndexFieldText] END, N'')";

            // The EXISTS subquery reads each value/mapping pair from the XML and turns both hex
            // strings back into bytes. It requires the outer document's limiting field value to
            // equal the value byte for byte, and one of the user's allowed values to equal the
            // mapping byte for byte, checking lengths as well as bytes. It refers to the outer
            // query's [Document] and [DocType] aliases, which the caller's query must define.
            sbSqlWhere.Append(
                " AND EXISTS (SELECT 1 FROM [DocTypeField] AS [packetLimitField] " +
                "INNER JOIN [DocumentField] AS [packetLimitValue] " +
                "ON [packetLimitValue].[DocTypeFieldId] = [packetLimitField].[Id] " +
                "CROSS JOIN (SELECT CAST(@packetLimitApprovedValues AS xml) AS [Payload]) AS [packetLimitPayload] " +
                "CROSS APPLY [packetLimitPayload].[Payload].nodes('/values/v') AS [packetLimitMatch]([Value]) " +
                "INNER JOIN [UserDocTypePermissionLimitingFieldValue] AS [packetLimitAllowed] " +
                "ON [packetLimitAllowed].[UserId] = @packetLimitUserId " +
                "AND CONVERT(varbinary(max), COALESCE([packetLimitAllowed].[FieldValue], N'')) " +
                "= [packetLimitMatch].[Value].value('xs:hexBinary((@mapping)[1])', 'varbinary(max)') " +
                "AND DATALENGTH(COALESCE([packetLimitAllowed].[FieldValue], N'')) " +
                "= DATALENGTH([packetLimitMatch].[Value].value('xs:hexBinary((@mapping)[1])', 'varbinary(max)')) " +
                "WHERE [packetLimitValue].[DocumentId] = [Document].[Id] " +
                "AND [packetLimitField].[DocTypeId] = [DocType].[Id] " +
                "AND [packetLimitField].[GlobalDocTypeFieldId] = @packetLimitFieldId " +
                "AND CONVERT(varbinary(max), " + packetValue + ") = " +
                "[packetLimitMatch].[Value].value('xs:hexBinary((@value)[1])', 'varbinary(max)') " +
                "AND DATALENGTH(" + packetValue + ") = " +
                "DATALENGTH([packetLimitMatch].[Value].value('xs:hexBinary((@value)[1])', 'varbinary(max)'))");

            // Special result fields are never used for the comparison.
            for (int i = 0; i < DocTypeField.SpecialResultsFields.Length; i++)
            {
                string specialParameter = "packetLimitSpecial" + i;
                // Each special result field name is excluded inside the EXISTS, and the closing
                // parenthesis after the loop ends that subquery.
                sbSqlWhere.Append(" AND [packetLimitField].[Name] <> @" + specialParameter);
                parms.Add(specialParameter, DocTypeField.SpecialResultsFields[i]);
            }
            sbSqlWhere.Append(")");
        }

        /// <summary>
        /// Finds the limiting field values of documents that belong to the packet: documents whose
        /// type is in the packet template and whose key field equals the packet's key value. It
        /// keeps the values that DocumentLimitingFieldAccessPolicy.MappedValueMatches accepts for
        /// the allowed set, and encodes them with their allowed spellings as an XML string of hex
        /// attributes.
        /// </summary>
        private static string LoadPacketLimitingApprovedValues(
            Packet packet,
            Guid globalFieldId,
            Dictionary<string, HashSet<string>> mappingVariants)
        {
            // The packet's key value is compared against memo or index text
            // depending on whether the template's key field is multi-line.
            bool multilineKey = packet.UpToPacketTemplateByPacketTemplateId
                .UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.GetValueOrDefault();
            // Joins each document to its template membership, the template, the global key field
            // and its per-type field, the stored key value, and the limiting field with its value.
            // The key value filter is appended below.
            var sql = new StringBuilder(
@"SELECT [packetLimitField].[IsLineItem], [packetLimitField].[MultiLineText],
                [packetLimitValue].[IndexFieldText], [packetLimitValue].[MemoFieldText],
                CONVERT(nvarchar(max), [packetLimitValue].[LineItems]) AS [LineItems]
                FROM [Document] AS [packetLimitDocument]
                INNER JOIN [PacketTemplateDocType] AS [packetLimitMember]
                    ON [packetLimitMember].[DocTypeId] = [packetLimitDocument].[DocTypeId]
                INNER JOIN [PacketTemplate] AS [packetLimitTemplate]
                    ON [packetLimitTemplate].[Id] = [packetLimitMember].[PacketTemplateId]
                INNER JOIN [DocTypeField] AS [packetLimitGlobalKey]
                    ON [packetLimitGlobalKey].[Id] = [packetLimitTemplate].[KeyDocTypeFieldId]
                INNER JOIN [DocTypeField] AS [packetLimitLocalKey]
                    ON [packetLimitLocalKey].[GlobalDocTypeFieldId] = [packetLimitGlobalKey].[Id]
                INNER JOIN [DocumentField] AS [packetLimitKeyValue]
                    ON [packetLimitKeyValue].[DocTypeFieldId] = [packetLimitLocalKey].[Id]
                    AND [packetLimitKeyValue].[DocumentId] = [packetLimitDocument].[Id]
                INNER JOIN [DocTypeField] AS [packetLimitField]
                    ON [packetLimitField].[DocTypeId] = [packetLimitDocument].[DocTypeId]
                    AND [packetLimitField].[GlobalDocTypeFieldId] = @globalFieldId
                INNER JOIN [DocumentField] AS [packetLimitValue]
                    ON [packetLimitValue].[DocTypeFieldId] = [packetLimitField].[Id]
                    AND [packetLimitValue].[DocumentId] = [packetLimitDocument].[Id]
                WHERE [packetLimitTemplate].[Id] = @templateId");

            // The key comparison uses the same checksum-then-text test, on whichever storage the
            // template's key field uses.
            string keyTextColumn = multilineKey ? "MemoFieldText" : "IndexFieldText";
            string keyChecksumColumn = multilineKey
                ? "MemoFieldTextEqualityChecksum"
                : "IndexFieldTextEqualityChecksum";
            string keyCollation = multilineKey
                ? FieldStorageSql.MemoCollation
                : FieldStorageSql.IndexCollation;
            sql.Append(
                " AND [packetLimitKeyValue].[" + keyChecksumColumn +
                "] = CHECKSUM(@keyValue COLLATE " + keyCollation +
                ") AND [packetLimitKeyValue].[" + keyTextColumn +
                "] = @keyValue");

            var visibleValues = new HashSet<string>(StringComparer.Ordinal);
            // Case-insensitive copy of the allowed keys, handed to the policy check.
            var includedMappings = new HashSet<string>(
                mappingVariants.Keys, StringComparer.OrdinalIgnoreCase);
            // Plain ADO.NET command with typed parameters; NVarChar with size -1 means
            // nvarchar(max).
            using (var command = new SqlCommand())
            {
                command.Parameters.Add("@globalFieldId", SqlDbType.UniqueIdentifier).Value
                    = globalFieldId;
                command.Parameters.Add("@templateId", SqlDbType.UniqueIdentifier).Value
                    = packet.PacketTemplateId;
                command.Parameters.Add("@keyValue", SqlDbType.NVarChar, -1).Value
                    = packet.PacketTemplateKeyFieldValue;
                for (int i = 0; i < DocTypeField.SpecialResultsFields.Length; i++)
                {
                    string special = "@special" + i;
                    sql.Append(" AND [packetLimitField].[Name] <> " + special);
                    command.Parameters.Add(special, SqlDbType.NVarChar, -1).Value
                        = DocTypeField.SpecialResultsFields[i];
                }
                // OPTION (RECOMPILE) makes SQL Server compile a new plan for these parameter
                // values on each run.
                command.CommandText = sql.Append(" OPTION (RECOMPILE)").ToString();
                // Enlist gives the command a connection under esTransactionScope using the default
                // connection string. The finally block always calls DeEnlist, even when the read
                // throws.
                esTransactionScope.Enlist(command, esConfigSettings.DefaultConnection.ConnectionString,
                    () => new SqlConnection());
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            bool isLineItem = !reader.IsDBNull(0) && reader.GetBoolean(0);
                            bool multiLineText = !reader.IsDBNull(1) && reader.GetBoolean(1);
                            string indexText = reader.IsDBNull(2) ? null : reader.GetString(2);
                            string memoText = reader.IsDBNull(3) ? null : reader.GetString(3);
                            string lineItems = reader.IsDBNull(4) ? null : reader.GetString(4);
                            // The kept value is the one for the field's storage kind: line items
                            // first, then memo text for multi-line fields, otherwise index text,
                            // with null treated as empty.
                            if (DocumentLimitingFieldAccessPolicy.MappedValueMatches(
                                isLineItem, multiLineText, indexText, memoText, lineItems, includedMappings))
                                visibleValues.Add((isLineItem
                                    ? lineItems
                                    : (multiLineText ? memoText : indexText)) ?? string.Empty);
                        }
                    }
                }
                finally { esTransactionScope.DeEnlist(command); }
            }
            // No visible value means no packet can match, and the caller turns null into AND 1 =
            // 0.
            if (visibleValues.Count == 0) return null;
            // Emit one value/mapping pair per visible value and each of its
            // allowed spellings.
            var payload = new StringBuilder("<values>");
            foreach (var value in visibleValues)
            {
                // The dictionary ignores case, so a visible value finds its group even when its
                // case differs from the key. Example: visible ACME with the group {Acme, ACME}
                // emits two v elements with the same value hex and different mapping hex.
                foreach (var mapping in mappingVariants[value])
                {
                    payload.Append("<v value=\"").Append(PacketLimitingValueHex(value))
                        .Append("\" mapping=\"").Append(PacketLimitingValueHex(mapping))
                        .Append("\"/>");
                }
            }
            return payload.Append("</values>").ToString();
        }

        /// <summary>
        /// Example: A (U+0041) gives 4100 and é (U+00E9) gives E900. The low byte comes first,
        /// which is the byte order in which SQL Server stores nvarchar, so CONVERT(varbinary) of
        /// the stored text equals the decoded hex. A surrogate pair is written as its two code
        /// units.
        /// </summary>
        private static string PacketLimitingValueHex(string value)
        {
            // SQL Server nvarchar strings are UTF-16 code units; hex-encode them losslessly.
            var hex = new StringBuilder(value.Length * 4);
            foreach (char unit in value)
            {
                // Each UTF-16 code unit in little-endian order.
                hex.Append(((unit) & 0xFF).ToString("X2"));
                hex.Append((unit >> 8).ToString("X2"));
            }
            return hex.ToString();
        }

        /// <summary>
        /// Creates an empty collection; rows come from one of the Load methods.
        /// </summary>
        public DocumentSCollection()
        {
        }

        /// <summary>
        /// Copies each entity into a new list. Later changes to the collection do not show in the
        /// list, although both hold the same entity objects.
        /// </summary>
        public static implicit operator List<DocumentS>(DocumentSCollection coll)
        {
            List<DocumentS> list = new List<DocumentS>();
            foreach (DocumentS entity in coll)
            {
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Supplies the EntitySpaces column and source metadata for DocumentS.
        /// </summary>
        protected override IMetadata Meta
        {
            get
            {
                return DocumentSMetadata.Meta();
            }
        }

        /// <summary>
        /// Creates and initializes the query object on first use, and shares it with the Query
        /// property.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocumentSQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        /// <summary>
        /// Wraps a loaded DataRow in a DocumentS when the base collection builds its rows.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new DocumentS(row);
        }

        protected override esEntity CreateEntity()
        {
            return new DocumentS();
        }

        [Browsable(false)]
        public DocumentSQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocumentSQuery();
                    base.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// The next access to Query builds a new, initialized query.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the stored query with the caller's, initializes it against this collection, and
        /// loads through it.
        /// </summary>
        public bool Load(DocumentSQuery query)
        {
            this.query = query;
            base.InitQuery(this.query);
            return this.Query.Load();
        }

        /// <summary>
        /// The base creates and attaches the new row, and the cast returns null if it is not a
        /// DocumentS.
        /// </summary>
        public DocumentS AddNew()
        {
            DocumentS entity = base.AddNewEntity() as DocumentS;
            return entity;
        }

        public DocumentS FindByPrimaryKey(Guid documentId)
        {
            return base.FindByPrimaryKey(documentId) as DocumentS;
        }

        /// <summary>
        /// Generic enumeration walks the non-generic enumerator and casts each item; an item of
        /// another type is yielded as null.
        /// </summary>
        IEnumerator<DocumentS> IEnumerable<DocumentS>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();

            while (iterator.MoveNext())
            {
                yield return iterator.Current as DocumentS;
            }
        }

        /// <summary>
        /// One to eight distinct, case-insensitively unique text values that a field
        /// search accepts as alternatives; the first is the primary value.
        /// </summary>
        public sealed class FieldSearchTextAlternatives
        {
            public ReadOnlyCollection<string> Values { get; private set; }

            public FieldSearchTextAlternatives(IEnumerable<string> values)
            {
                if (values == null) throw new ArgumentNullException(nameof(values));
                // Empty strings are dropped and case-insensitive duplicates removed, keeping the
                // first spelling. Taking nine lets the check below detect more than eight.
                var distinctValues = values
                    .Where(value => !string.IsNullOrEmpty(value))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .Take(9)
                    .ToArray();
                if (distinctValues.Length == 0 || distinctValues.Length > 8)
                    throw new ArgumentException("Between one and eight field values are required.", nameof(values));
                Values = Array.AsReadOnly(distinctValues);
            }

            public override string ToString()
            {
                // Returns the primary value, which is what the search builders get when they call
                // ToString on a field value.
                return Values[0];
            }
        }

        /// <summary>
        /// One masked-value equality match against a configured field, carrying the
        /// field's document type and authorized catalog.
        /// </summary>
        public sealed class ConfiguredNumericFieldMatch
        {
            public Guid FieldId { get; private set; }
            public Guid DocTypeId { get; private set; }
            public Guid CatalogId { get; private set; }
            public string Value { get; private set; }

            /// <summary>
            /// Private constructor, so instances come only from Plan.
            /// </summary>
            private ConfiguredNumericFieldMatch(Guid fieldId, Guid docTypeId, Guid catalogId, string value)
            {
                FieldId = fieldId;
                DocTypeId = docTypeId;
                CatalogId = catalogId;
                Value = value;
            }

            /// <summary>
            /// A query qualifies when it is 3 to 32 digits long.
            /// </summary>
            public static bool IsEligibleQuery(string query)
            {
                if (query == null || query.Length < 3 || query.Length > 32) return false;
                // Only ASCII digits count, so a sign, a space or a separator makes the query
                // ineligible.
                return query.All(c => c >= '0' && c <= '9');
            }

            /// <summary>
            /// Plans the masked-value matches for a digit query over text fields with a
            /// numeric custom mask whose document type is authorized.
            /// </summary>
            public static IReadOnlyList<ConfiguredNumericFieldMatch> Plan(
                string query,
                IEnumerable<DocTypeField> fields,
                IReadOnlyDictionary<Guid, Guid> authorizedTypeCatalogs)
            {
                // Any ineligible input gives an empty list rather than an error.
                var matches = new List<ConfiguredNumericFieldMatch>();
                if (!IsEligibleQuery(query) || fields == null || authorizedTypeCatalogs == null)
                    return matches;

                // Keyed by field id and masked value, so a field listed twice adds each value only
                // once.
                var seen = new HashSet<Tuple<Guid, string>>();
                foreach (DocTypeField field in fields)
                {
                    if (field == null) continue;
                    // A field qualifies only if it has an id and a doc type, is plain text, is not
                    // a line item or special result field, has an authorized non-empty catalog for
                    // its type, and has no external or integration choice list.
                    if (!field.Id.HasValue || field.Id.Value == Guid.Empty) continue;
                    if (!field.DocTypeId.HasValue || field.DocTypeId.Value == Guid.Empty) continue;
                    if (field.DataType != DocTypeFieldDataType.Text.ToString()) continue;
                    if (field.IsLineItem.GetValueOrDefault()
                        || DocTypeField.SpecialResultsFields.Contains(field.Name)) continue;

                    Guid catalogId;
                    if (!authorizedTypeCatalogs.TryGetValue(field.DocTypeId.Value, out catalogId)
                        || catalogId == Guid.Empty) continue;
                    if (field.ChoiceListFromExternalDataSource.GetValueOrDefault()
                        || field.ChoiceListFromIntegration.GetValueOrDefault()
                        || field.IntegrationDataSource.HasValue) continue;

                    // Null means the mask did not apply or reproduced the plain digits.
                    var alternatives = GetMaskedNumericFieldSearchValue(field, query) as FieldSearchTextAlternatives;
                    if (alternatives == null) continue;

                    foreach (string value in alternatives.Values)
                    {
                        // Skips the raw digit form and keeps masked forms whose digits alone give
                        // back the query. Example: query 123456789 with mask 000-00-0000 yields
                        // 123-45-6789.
                        if (value == query) continue;
                        string digits = new string(value.Where(c => c >= '0' && c <= '9').ToArray());
                        if (digits != query) continue;
                        if (seen.Add(Tuple.Create(field.Id.Value, value)))
                            matches.Add(new ConfiguredNumericFieldMatch(
                                field.Id.Value, field.DocTypeId.Value, catalogId, value));
                    }
                }
                return matches.AsReadOnly();
            }
        }
    }
}
