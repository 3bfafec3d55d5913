/*
 * Runs an exact-value metadata search over one document type for an integration connection and
 * returns one page with a continuation cursor. Search checks scope, request shape, the document
 * type and the connection's grants, and normalizes each value against its field. It then calls
 * ReadPage in batches ordered by modified time descending and id ascending. Each batch is filtered
 * by limiting-field policy and, when configured, by work-queue and approval hiding. This stops
 * once one more visible row than the page size exists, candidates run out, or the scan cap is hit.
 * ResolveWindow cuts the page, and the cursor binds client, query hash and snapshot time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public sealed class IntegrationDocumentSearchService
    {
        public const int MaximumPageSize = 100;
        public const int MaximumCriteria = 10;
        public const int MaximumTextValueLength = 100000;
        public const int MaximumTotalTextValueCharacters = 100000;
        // The stored decimal(38,8) column has exactly eight decimal places.
        internal const int MaximumStoredDecimalPlaces = 8;
        /// <summary>
        /// ReadPage fetches at most this many candidates per round trip. A request scans at most
        /// 2000 in total, so a page whose matches are mostly hidden can come back short with a
        /// cursor instead of scanning the whole type. That allows up to eight batches of 250 per
        /// request.
        /// </summary>
        internal const int CandidateBatchSize = 250;
        internal const int MaximumCandidatesPerRequest = 2000;

        /// <summary>
        /// Missing scope or grants raise UnauthorizedAccessException. A type that is absent, has no
        /// catalog, requires a reason for access, or differs from a supplied catalog raises
        /// KeyNotFoundException.
        /// </summary>
        public IntegrationDocumentSearchPage Search(
            IntegrationPrincipal principal,
            IntegrationDocumentSearchRequest request)
        {
            if (principal == null) throw new ArgumentNullException(nameof(principal));
            if (!principal.HasScope("documents.search"))
                throw new UnauthorizedAccessException(
                    "The connection cannot search documents.");
            ValidateShape(request);

            var documentType = new DocType();
            if (!documentType.LoadByPrimaryKey(request.DocumentTypeId)
                || documentType.CatalogId == null
                || documentType.RequireReasonForAccessInSearchAndFolderBrowser == true
                || (request.CatalogId != Guid.Empty
                    && documentType.CatalogId.Value != request.CatalogId))
                throw new KeyNotFoundException("The document type is not available to this connection.");
            // The catalog comes from the document type and is written back onto the request, so an
            // empty CatalogId in the request accepts any catalog. The resolved value then feeds
            // the grant checks, the query hash and ReadPage.
            request.CatalogId = documentType.CatalogId.Value;
            var normalized = request;
            if (!principal.HasCatalogGrant(
                    normalized.CatalogId, "documents.search")
                || !IntegrationClientManager.HasDirectDocumentSearchPermission(
                    principal.ServiceUserId, normalized.DocumentTypeId))
                throw new UnauthorizedAccessException(
                    "The document type is not available to this connection.");
            // Download permission is worked out once for the whole page, not per item, using the
            // same three checks the download service applies before serving a file.
            bool canDownload = principal.HasScope(
                    "documents.download")
                && principal.HasCatalogGrant(
                    normalized.CatalogId, "documents.download")
                && IntegrationClientManager.HasDirectDocumentDownloadPermission(
                    principal.ServiceUserId, normalized.DocumentTypeId);
            var criteria = NormalizeCriteria(
                normalized.DocumentTypeId, normalized.Values);
            // The hash covers catalog, type and the normalized criteria, so the cursor is tied to
            // this exact query.
            byte[] queryHash = IntegrationDocumentSearchCursor.QueryHash(
                normalized.CatalogId, normalized.DocumentTypeId, criteria);
            // TryDecode is given the client id and query hash. Any cursor it rejects ends the
            // request with a cursor exception rather than restarting the search.
            if (!IntegrationDocumentSearchCursor.TryDecode(
                    normalized.Cursor, principal.ClientId, queryHash,
                    out DateTime? snapshotUtc, out DateTime? afterModifiedUtc,
                    out Guid afterDocumentId))
                throw new IntegrationDocumentSearchCursorException();
            // A request with no decoded snapshot takes the current time. Later pages reuse the
            // cursor's snapshot, and ReadPage drops rows modified after it, so the set being paged
            // stays the same.
            DateTime searchSnapshot = snapshotUtc ?? DateTime.UtcNow;
            var user = new User();
            if (!user.LoadByPrimaryKey(principal.ServiceUserId))
                throw new UnauthorizedAccessException(
                    "The integration service identity is unavailable.");
            var workQueues = new XmlKeyedSection.WorkQueueSettings();
            var approvals = new XmlKeyedSection.ApprovalProcessSettings();
            var visible = new List<IntegrationDocumentSearchItem>();
            DateTime? candidateCursor = afterModifiedUtc;
            Guid candidateCursorId = afterDocumentId;
            IntegrationDocumentSearchItem lastScanned = null;
            bool mayHaveMoreCandidates = false;
            int scannedCandidates = 0;
            // The loop tries to gather one row beyond the page size because a surplus row proves
            // another page exists. With PageSize 10 it stops once visible holds 11.
            while (visible.Count <= normalized.PageSize
                && scannedCandidates < MaximumCandidatesPerRequest)
            {
                // Trims the batch so the total never passes the cap. After 1750 scanned rows, the
                // next batch is 250, the total reaches 2000 and the loop ends.
                int batchSize = Math.Min(
                    CandidateBatchSize,
                    MaximumCandidatesPerRequest - scannedCandidates);
                var candidates = ReadPage(
                    normalized, criteria, searchSnapshot,
                    candidateCursor, candidateCursorId, batchSize);
                // An empty batch means the keyset is exhausted, so no cursor is produced unless
                // visible rows already exceed the page.
                if (candidates.Count == 0)
                {
                    mayHaveMoreCandidates = false;
                    break;
                }
                scannedCandidates += candidates.Count;
                lastScanned = candidates[candidates.Count - 1];
                // Policy filtering runs after the SQL read, so a batch may yield few or no visible
                // rows. The scan still advances past all of it.
                var fieldAllowed = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    user,
                    candidates.Select(value => new DocumentLimitingFieldAccessPolicy.DocumentTarget(
                        value.Id, value.DocumentTypeId)));
                var fieldVisibleIds = candidates
                    .Where(value => fieldAllowed.Contains(value.Id))
                    .Select(value => value.Id)
                    .ToList();
                // The extra lookups are skipped when nothing passed the field policy or when the
                // matching hiding setting is off.
                var hiddenByWorkQueue = fieldVisibleIds.Count > 0
                    && workQueues.HideFromSystem
                    ? WorkQueueDocumentCollection.GetDocumentIdsWithRows(
                        fieldVisibleIds, 1000)
                    : new HashSet<Guid>();
                var hiddenByApproval = fieldVisibleIds.Count > 0
                    && approvals.HideFromSystem
                    ? ApprovalProcessStepCollection.GetDocumentIdsOnLatestStep(
                        fieldVisibleIds, 1000)
                    : new HashSet<Guid>();
                visible.AddRange(candidates.Where(value =>
                    fieldAllowed.Contains(value.Id)
                    && !hiddenByWorkQueue.Contains(value.Id)
                    && !hiddenByApproval.Contains(value.Id)));
                // A full batch means more candidates may follow. A short batch means the end was
                // reached.
                mayHaveMoreCandidates = candidates.Count == batchSize;
                if (!mayHaveMoreCandidates || visible.Count > normalized.PageSize)
                    break;
                // The next batch resumes strictly after the last scanned candidate, hidden or not,
                // using the same (ModifiedUtc, Id) key as ReadPage's ORDER BY.
                candidateCursor = lastScanned.ModifiedUtc;
                candidateCursorId = lastScanned.Id;
            }
            IntegrationDocumentSearchWindow window = ResolveWindow(
                visible, mayHaveMoreCandidates, lastScanned, normalized.PageSize);
            // A null boundary means the result is complete, so NextCursor is null and the caller
            // stops paging.
            string nextCursor = window.CursorBoundary == null ? null :
                IntegrationDocumentSearchCursor.Encode(
                    principal.ClientId, queryHash, searchSnapshot,
                    window.CursorBoundary.ModifiedUtc, window.CursorBoundary.Id);

            // AuditValues hold one entry per criterion, in request order, with the field name and
            // the criterion's canonical value.
            return new IntegrationDocumentSearchPage
            {
                Items = window.Items,
                SnapshotUtc = searchSnapshot,
                NextCursor = nextCursor,
                CanDownload = canDownload,
                DocumentTypeName = documentType.Name ?? string.Empty,
                AuditValues = criteria.Select(value =>
                        new IntegrationDocumentSearchAuditValue
                        {
                            FieldName = value.FieldName,
                            DisplayValue = value.CanonicalValue,
                        })
                    .ToList(),
            };
        }

        /// <summary>
        /// Returns at most pageSize visible rows and the row the next cursor resumes after. With
        /// pageSize 2 and three visible rows, the first two are returned and the second is the
        /// boundary, so the third is read again next time. With two visible rows and a full last
        /// batch, the boundary is the last scanned candidate, which may be a hidden row. With no
        /// more candidates, it is null.
        /// </summary>
        internal static IntegrationDocumentSearchWindow ResolveWindow(
            IList<IntegrationDocumentSearchItem> visibleRows,
            bool mayHaveMoreCandidates,
            IntegrationDocumentSearchItem lastScanned,
            int pageSize)
        {
            if (visibleRows == null) throw new ArgumentNullException(nameof(visibleRows));
            if (pageSize < 1 || pageSize > MaximumPageSize)
                throw new ArgumentOutOfRangeException(nameof(pageSize));
            var returned = visibleRows.Take(pageSize).ToList();
            IntegrationDocumentSearchItem boundary = visibleRows.Count > pageSize
                ? returned.LastOrDefault()
                : mayHaveMoreCandidates ? lastScanned : null;
            // A continuation needs a position to resume from. This fires when more candidates are
            // signaled but no scanned row was supplied.
            if (mayHaveMoreCandidates && boundary == null)
                throw new ArgumentException(
                    "A continued document search requires a scanned boundary.");
            return new IntegrationDocumentSearchWindow
            {
                Items = returned,
                CursorBoundary = boundary,
            };
        }

        /// <summary>
        /// Checks only the request's structure and touches no database. Every failure is a
        /// validation exception except an over-long cursor, which is reported as a cursor
        /// exception.
        /// </summary>
        internal static void ValidateShape(IntegrationDocumentSearchRequest request)
        {
            if (request == null)
                throw new IntegrationDocumentSearchValidationException(
                    "A document search request is required.");
            if (request.DocumentTypeId == Guid.Empty)
                throw new IntegrationDocumentSearchValidationException(
                    "A document type identifier is required.");
            if (request.PageSize < 1 || request.PageSize > MaximumPageSize)
                throw new IntegrationDocumentSearchValidationException(
                    "Page size must be between 1 and 100.");
            if (request.Cursor != null
                && request.Cursor.Length > 512)
                throw new IntegrationDocumentSearchCursorException();
            if (request.Values == null || request.Values.Count < 1
                || request.Values.Count > MaximumCriteria)
                throw new IntegrationDocumentSearchValidationException(
                    "Supply between 1 and 10 exact field values.");
            // Null entries are rejected here, before the grouping below reads FieldId from each
            // entry.
            if (request.Values.Any(value => value == null || value.FieldId == Guid.Empty))
                throw new IntegrationDocumentSearchValidationException(
                    "Every search value requires a field identifier.");
            if (request.Values.GroupBy(value => value.FieldId)
                .Any(group => group.Count() > 1))
                throw new IntegrationDocumentSearchValidationException(
                    "Each search field can appear only once.");
            // Only JSON string values count toward the total, summed in a long. The check runs
            // after each addition, so it throws as soon as the running sum passes the limit.
            long observedCharacters = 0;
            foreach (var value in request.Values)
            {
                if (value.Value != null && value.Value.Type == JTokenType.String)
                    observedCharacters += ((string)value.Value).Length;
                if (observedCharacters > MaximumTotalTextValueCharacters)
                    throw new IntegrationDocumentSearchValidationException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The complete search values cannot exceed {0} characters.",
                            MaximumTotalTextValueCharacters));
            }
        }

        /// <summary>
        /// Loads each field and requires that it belongs to the requested type and has a name
        /// visible to integrations. A submitted type of text is accepted for any field; any other
        /// type must equal the type mapped from the field's storage.
        /// </summary>
        private static IList<IntegrationDocumentSearchCriterion> NormalizeCriteria(
            Guid documentTypeId,
            IEnumerable<IntegrationDocumentSearchValue> values)
        {
            var criteria = new List<IntegrationDocumentSearchCriterion>();
            foreach (var entry in values)
            {
                var field = new DocTypeField();
                if (!field.LoadByPrimaryKey(entry.FieldId)
                    || field.DocTypeId != documentTypeId
                    || !IntegrationCatalogDefinitionReader.IsIntegrationVisibleFieldName(field.Name))
                    throw new KeyNotFoundException(
                        "A search field is not available on that document type.");
                string storageValueType = IntegrationCatalogDefinitionReader.MapValueType(field);
                string submittedValueType =
                    (entry.ValueType ?? string.Empty).Trim();
                if (!string.Equals(
                        submittedValueType, "text",
                        StringComparison.Ordinal)
                    && !string.Equals(
                        storageValueType, submittedValueType, StringComparison.Ordinal))
                    throw new IntegrationDocumentSearchValidationException(
                        "A search value type does not match its Content Central field.");
                criteria.Add(NormalizeCriterion(field, entry));
            }
            return criteria;
        }

        /// <summary>
        /// Builds a criterion from the submitted value type. It fills exactly one of TextValue,
        /// DateValue with DateUpperValue, or NumericValue, and ReadPage picks its SQL predicate by
        /// which one is set. The field name falls back from display name to name to the id.
        /// </summary>
        internal static IntegrationDocumentSearchCriterion NormalizeCriterion(
            DocTypeField field, IntegrationDocumentSearchValue value)
        {
            if (field.IsLineItem == true)
                throw new IntegrationDocumentSearchValidationException(
                    "Document search does not support line-item fields.");
            string valueType = (value.ValueType ?? string.Empty).Trim();
            var criterion = new IntegrationDocumentSearchCriterion
            {
                FieldId = field.Id.Value,
                FieldName = field.DisplayName ?? field.Name ?? field.Id.Value.ToString("D"),
                ValueType = valueType,
                UsesMemoColumn = field.MultiLineText == true,
            };
            if (value.Value == null || value.Value.Type == JTokenType.Null)
                throw new IntegrationDocumentSearchValidationException(
                    "Document search values cannot be null.");

            if (string.Equals(valueType, "text", StringComparison.Ordinal))
            {
                if (value.Value.Type != JTokenType.String)
                    throw new IntegrationDocumentSearchValidationException(
                        "Text search values must be JSON strings.");
                criterion.TextValue = (string)value.Value;
                // Empty strings are rejected, so a text criterion never matches blank fields.
                if (string.IsNullOrEmpty(criterion.TextValue)
                    || criterion.TextValue.Length > MaximumTextValueLength)
                    throw new IntegrationDocumentSearchValidationException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "A text search value must contain between 1 and {0} characters for that field.",
                            MaximumTextValueLength));
                if (!Security.StringIsXssSafe(criterion.TextValue))
                    throw new IntegrationDocumentSearchValidationException(
                        "A text search value contains markup or scripting that Content Central does not allow.");
            }
            else if (string.Equals(valueType, "date", StringComparison.Ordinal))
            {
                if (value.Value.Type != JTokenType.String
                    || !DateTime.TryParseExact(
                        (string)value.Value, "yyyy-MM-dd",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsed))
                    throw new IntegrationDocumentSearchValidationException(
                        "Date search values must use yyyy-MM-dd.");
                // Limits the accepted day to the range the SQL datetime type can store.
                if (parsed.Date < SqlDateTime.MinValue.Value.Date
                    || parsed.Date > SqlDateTime.MaxValue.Value.Date)
                    throw new IntegrationDocumentSearchValidationException(
                        "A date search value is outside Content Central's supported date range.");
                criterion.DateValue = DateTime.SpecifyKind(parsed.Date, DateTimeKind.Unspecified);
                // The day is matched as a range because SQL datetime keeps time in steps of about
                // 3 ms. For day D the upper bound is D 23:59:59.997, its last representable
                // instant. On the maximum day, adding a day would leave the range, so the
                // SqlDateTime maximum is used instead.
                criterion.DateUpperValue = parsed.Date == SqlDateTime.MaxValue.Value.Date
                    ? SqlDateTime.MaxValue.Value
                    : parsed.Date.AddDays(1).AddMilliseconds(-3);
            }
            else if (string.Equals(valueType, "integer", StringComparison.Ordinal))
            {
                // The token's raw JSON text is reparsed as a long, so integers beyond the long
                // range fail with the same message.
                if (value.Value.Type != JTokenType.Integer
                    || !long.TryParse(
                        value.Value.ToString(Newtonsoft.Json.Formatting.None),
                        NumberStyles.Integer, CultureInfo.InvariantCulture, out long parsed))
                    throw new IntegrationDocumentSearchValidationException(
                        "Integer search values must be JSON integers.");
                criterion.NumericValue = parsed;
            }
            else if (string.Equals(valueType, "decimal", StringComparison.Ordinal))
            {
                if ((value.Value.Type != JTokenType.Integer
                        && value.Value.Type != JTokenType.Float)
                    || !decimal.TryParse(
                        value.Value.ToString(Newtonsoft.Json.Formatting.None),
                        NumberStyles.Float, CultureInfo.InvariantCulture, out decimal parsed))
                    throw new IntegrationDocumentSearchValidationException(
                        "Decimal search values must be JSON numbers.");
                // A field with no DecimalLength is treated as allowing zero decimal places.
                int valueDecimals = field.DecimalLength ?? 0;
                if (valueDecimals < 0 || valueDecimals > MaximumStoredDecimalPlaces)
                    throw new IntegrationDocumentSearchValidationException(
                        "That Content Central field has an unsupported decimal configuration.");
                // Rejects any value that would change when rounded to the field's places. With 2
                // places, 1.50 passes, while 1.005 fails because it rounds to 1.01.
                if (parsed != decimal.Round(parsed, valueDecimals, MidpointRounding.AwayFromZero))
                    throw new IntegrationDocumentSearchValidationException(
                        "A decimal search value has more decimal places than that Content Central field supports.");
                // Integers and decimals both land in NumericValue, so ReadPage compares them the
                // same way against IndexFieldNumeric.
                criterion.NumericValue = parsed;
            }
            else
            {
                throw new IntegrationDocumentSearchValidationException(
                    "The document search value type is not supported.");
            }
            return criterion;
        }

        /// <summary>
        /// Builds one parameterized query per call. It returns up to take documents of the
        /// request's catalog and type, modified at or before the snapshot and matching every
        /// criterion, newest first with id as the tiebreak. Only criterion index numbers, fixed
        /// column names and collation names are joined into the SQL text; all values travel as
        /// parameters.
        /// </summary>
        private static IList<IntegrationDocumentSearchItem> ReadPage(
            IntegrationDocumentSearchRequest request,
            IList<IntegrationDocumentSearchCriterion> criteria,
            DateTime snapshotUtc,
            DateTime? afterModifiedUtc,
            Guid afterDocumentId,
            int take)
        {
            using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
            using (var command = new SqlCommand())
            {
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                // The sort key is ModifiedUtc, or CreatedUtc when that is null. The current
                // version is the highest major with minor zero. Its id and number read as null
                // when it has no file row, while name and size fall back to empty and zero.
                var query = new StringBuilder(@"
SELECT TOP (@take)
       d.Id, d.DocTypeId, dt.Name,
       COALESCE(currentVersion.BaseName, N''),
       COALESCE(currentVersion.FileSize, CONVERT(bigint,0)),
       currentVersion.Id, currentVersion.VersionMajor,
       d.CreatedUtc, sort.ModifiedUtc
  FROM dbo.Document d
  INNER JOIN dbo.DocType dt ON dt.Id=d.DocTypeId
  CROSS APPLY (VALUES (COALESCE(d.ModifiedUtc,d.CreatedUtc))) sort(ModifiedUtc)
  OUTER APPLY
  (
      SELECT TOP (1)
             CASE WHEN versionFile.DocumentVersionId IS NULL
                  THEN NULL ELSE version.Id END AS Id,
             CASE WHEN versionFile.DocumentVersionId IS NULL
                  THEN NULL ELSE version.VersionMajor END AS VersionMajor,
             versionFile.BaseName, versionFile.FileSize
        FROM dbo.DocumentVersion version
        LEFT JOIN dbo.DocumentVersionFile versionFile
          ON versionFile.DocumentVersionId=version.Id
       WHERE version.DocumentId=d.Id AND version.VersionMinor=0
       ORDER BY version.VersionMajor DESC, version.CreatedUtc DESC, version.Id
  ) currentVersion
 WHERE dt.CatalogId=@catalogId
   AND d.DocTypeId=@documentTypeId
   AND sort.ModifiedUtc<=@snapshotUtc");
                command.Parameters.Add("@take", SqlDbType.Int).Value = take;
                command.Parameters.Add("@catalogId", SqlDbType.UniqueIdentifier).Value = request.CatalogId;
                command.Parameters.Add("@documentTypeId", SqlDbType.UniqueIdentifier).Value = request.DocumentTypeId;
                command.Parameters.Add("@snapshotUtc", SqlDbType.DateTime2).Value = snapshotUtc;
                // Keyset continuation takes older rows, or rows with the same time and a larger
                // id. This mirrors the ORDER BY, so batches neither skip nor repeat rows.
                if (afterModifiedUtc.HasValue)
                {
                    query.Append(@"
   AND (sort.ModifiedUtc<@afterModifiedUtc
        OR (sort.ModifiedUtc=@afterModifiedUtc AND d.Id>@afterDocumentId))");
                    command.Parameters.Add(
                        "@afterModifiedUtc", SqlDbType.DateTime2).Value = afterModifiedUtc.Value;
                    command.Parameters.Add(
                        "@afterDocumentId", SqlDbType.UniqueIdentifier).Value = afterDocumentId;
                }

                // Each criterion adds its own EXISTS over DocumentField, so a document must match
                // all of them.
                for (int index = 0; index < criteria.Count; index++)
                {
                    var criterion = criteria[index];
                    string fieldParameter = "@field" + index.ToString(CultureInfo.InvariantCulture);
                    string valueParameter = "@value" + index.ToString(CultureInfo.InvariantCulture);
                    query.Append(@"
    AND EXISTS
        (SELECT 1 FROM dbo.DocumentField field" + index + @"
          WHERE field" + index + @".DocumentId=d.Id
            AND field" + index + ".DocTypeFieldId=" + fieldParameter);
                    // As with numbers, a blank IndexFieldText excludes the row. The date is
                    // compared as an inclusive range from midnight to the day's last instant.
                    if (criterion.DateValue.HasValue)
                    {
                        query.Append(@"
            AND NULLIF(LTRIM(RTRIM(field" + index + @".IndexFieldText)),N'') IS NOT NULL
            AND field" + index + ".IndexFieldDate>=" + valueParameter
            + @"
            AND field" + index + ".IndexFieldDate<=@valueEnd" + index + ")");
                    }
                    else if (criterion.NumericValue.HasValue)
                    {
                        // Do not equate a numeric value and an empty text value.
                        query.Append(@"
            AND NULLIF(LTRIM(RTRIM(field" + index + @".IndexFieldText)),N'') IS NOT NULL
            AND field" + index + ".IndexFieldNumeric=" + valueParameter + ")");
                    }
                    else
                    {
                        // Multi-line fields use the memo columns. The checksum is computed under
                        // the column's collation so it can equal the stored checksum, and the
                        // direct equality then confirms the match, since different strings can
                        // share a checksum.
                        string storageColumn = criterion.UsesMemoColumn
                            ? "MemoFieldText"
                            : "IndexFieldText";
                        string checksumColumn = criterion.UsesMemoColumn
                            ? "MemoFieldTextEqualityChecksum"
                            : "IndexFieldTextEqualityChecksum";
                        string comparisonCollation = criterion.UsesMemoColumn
                            ? FieldStorageSql.MemoCollation
                            : FieldStorageSql.IndexCollation;
                        query.Append(@"
            AND field" + index + "." + checksumColumn + "=CHECKSUM(" + valueParameter
            + " COLLATE " + comparisonCollation + ")"
            + "\r\n            AND field" + index + "." + storageColumn + "=" + valueParameter + ")");
                    }
                    command.Parameters.Add(fieldParameter, SqlDbType.UniqueIdentifier).Value = criterion.FieldId;
                    if (criterion.DateValue.HasValue)
                    {
                        // Dates bind as SQL datetime, the precision the upper bound was computed
                        // for.
                        command.Parameters.Add(valueParameter, SqlDbType.DateTime).Value = criterion.DateValue.Value;
                        command.Parameters.Add(
                            "@valueEnd" + index, SqlDbType.DateTime).Value = criterion.DateUpperValue.Value;
                    }
                    else if (criterion.NumericValue.HasValue)
                    {
                        // Numeric values bind as decimal(38,8), the stored column's precision and
                        // scale.
                        var parameter = command.Parameters.Add(valueParameter, SqlDbType.Decimal);
                        parameter.Precision = 38;
                        parameter.Scale = 8;
                        parameter.Value = criterion.NumericValue.Value;
                    }
                    else
                    {
                        // Size -1 binds nvarchar(max), so values up to the text limit are not
                        // truncated.
                        command.Parameters.Add(valueParameter, SqlDbType.NVarChar, -1).Value = criterion.TextValue;
                    }
                }
                // This order must agree with the keyset predicate above and with the boundary
                // Search records, or cursors would resume at the wrong place.
                query.Append("\n ORDER BY sort.ModifiedUtc DESC, d.Id ASC;");

                command.CommandText = query.ToString();
                var results = new List<IntegrationDocumentSearchItem>();
                connection.Open();
                // VersionNumber is the major number followed by .0 because only minor-zero
                // versions are selected. File size is clamped at zero, and both timestamps are
                // marked as UTC.
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        results.Add(new IntegrationDocumentSearchItem
                        {
                            Id = reader.GetGuid(0),
                            CatalogId = request.CatalogId,
                            DocumentTypeId = reader.GetGuid(1),
                            DocumentTypeName = reader.GetString(2),
                            Filename = reader.GetString(3),
                            ByteLength = Math.Max(0L, reader.GetInt64(4)),
                            VersionId = reader.IsDBNull(5) ? (Guid?)null : reader.GetGuid(5),
                            VersionNumber = reader.IsDBNull(6)
                                ? null
                                : reader.GetInt32(6).ToString(CultureInfo.InvariantCulture) + ".0",
                            CreatedUtc = DateTime.SpecifyKind(reader.GetDateTime(7), DateTimeKind.Utc),
                            ModifiedUtc = DateTime.SpecifyKind(reader.GetDateTime(8), DateTimeKind.Utc),
                        });
                return results;
            }
        }
    }
}
