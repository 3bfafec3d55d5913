/*
 * Keeps an idempotency ledger for document metadata updates in dbo.IntegrationOperation, one row
 * per client and external key. Open claims a key under update locks inside the caller's
 * transaction. It rejects a changed request fingerprint, surfaces an existing outcome as a replay
 * or unknown-outcome exception, prunes keys older than the replay window, enforces a per-client
 * quota and inserts a running row. Complete then moves that same row to completed with a validated
 * JSON receipt, matching on id, client and fingerprint. Find and Get read a row back, and every
 * read re-checks the key's age and the receipt's bounds.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public sealed class IntegrationMetadataOperations
    {
        /// <summary>
        /// Throws on unpaired surrogates instead of substituting them, so the byte count in
        /// ValidateReceipt rejects text that cannot be encoded.
        /// </summary>
        private static readonly UTF8Encoding StrictUtf8 =
            new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true);
        public const string Kind = "document-metadata-update";
        /// <summary>
        /// The 16384 limit applies both to the character length and to the UTF-8 byte length of a
        /// receipt.
        /// </summary>
        public const int MaximumResultBytes = 16 * 1024;
        public const int MaximumOperationsPerClient = 100000;
        /// <summary>
        /// At most this many expired rows are deleted per Open, so each cleanup stays bounded.
        /// </summary>
        internal const int ExpiredCleanupBatchSize = 256;
        public const int ReplayWindowDays = 30;
        public const int MaximumFutureKeyMinutes = 5;
        /// <summary>
        /// LEFT(...,16385) reads one character past MaximumResultBytes, so an oversized stored
        /// receipt still measures over 16384 and Read rejects it instead of accepting a truncated
        /// copy. UPDLOCK with HOLDLOCK keeps the key range locked until the transaction ends, so a
        /// concurrent Open for the same key waits here.
        /// </summary>
        internal const string LockSql =
            @"
SELECT Id,State,OutcomeKnown,LEFT(ResultJson,16385) AS ResultJson,CreatedUtc,UpdatedUtc,RequestFingerprint,ExternalIdempotencyKey
 FROM dbo.IntegrationOperation WITH (UPDLOCK,HOLDLOCK,INDEX(UX_IntegrationOperation_ExternalKey))
 WHERE ClientId=@client AND Kind='document-metadata-update' AND ExternalIdempotencyKey=CONVERT(varchar(200),@key);";

        /// <summary>
        /// Returns a new running operation only when the key is unused. An existing row raises a
        /// conflict on a fingerprint mismatch, a replay when a completed receipt exists, and an
        /// unknown outcome for anything else.
        /// </summary>
        public IntegrationMetadataOperation Open(Guid clientId, string idempotencyKey,
            string requestFingerprint, DateTime utcNow)
        {
            ValidateIdentity(clientId, idempotencyKey);
            ValidateKeyTime(idempotencyKey, utcNow);
            var fingerprint = ValidateFingerprint(requestFingerprint);
            // Checked before any locking query, because the locks below hold only for the lifetime
            // of the enclosing Required or RequiresNew scope.
            RequireWriteTransaction();
            var key = KeyParameters(clientId, idempotencyKey);
            // Locking the client row makes concurrent Open calls for the same client queue behind
            // each other, so the count and insert below act on a consistent view. An unknown
            // client throws KeyNotFoundException.
            var client = new esUtility().ExecuteScalar(esQueryType.Text,
                "SELECT Id FROM dbo.IntegrationClient WITH (UPDLOCK,HOLDLOCK) WHERE Id=@client;", key);
            if (client == null || client == DBNull.Value)
                throw new System.Collections.Generic.KeyNotFoundException("The connection is not available.");
            using (var existing = new esUtility().FillDataTable(esQueryType.Text, LockSql, key))
            {
                // Column 7 of LockSql is ExternalIdempotencyKey. Read re-validates its timestamp,
                // so a stored row past the replay window throws the expired exception here.
                var operation = existing.Rows.Count == 0 ? null : Read(existing.Rows[0], 7, utcNow);
                // Column 6 is the stored fingerprint; trailing spaces are trimmed and case is
                // ignored before comparing it with the uppercased incoming value.
                if (operation != null && !string.Equals(
                    ((string)existing.Rows[0][6]).TrimEnd(), fingerprint, StringComparison.OrdinalIgnoreCase))
                    throw new IntegrationMetadataIdempotencyConflictException();
                if (operation != null)
                {
                    // A replay needs three things: completed state, a known outcome and a
                    // non-empty receipt. The receipt is validated again before being handed back
                    // inside the exception.
                    if (operation.State == "completed" && operation.OutcomeKnown && !string.IsNullOrEmpty(operation.ResultJson))
                    {
                        ValidateReceipt(operation.ResultJson);
                        throw new IntegrationMetadataReplayException(operation);
                    }
                    // A running row, or one without a receipt, means the earlier attempt's result
                    // is not recorded. Throwing here keeps a second call with the same key from
                    // inserting another row.
                    throw new IntegrationMetadataOutcomeUnknownException(operation);
                }
                // The cutoff uses the same fixed-width, sortable form as the key's leading
                // timestamp, so string order matches time order. A key 31 days old sorts below the
                // cutoff and is deleted. A key exactly 30 days old sorts above it, because its
                // longer text extends the same prefix.
                key.Add("cutoff", NormalizeUtc(utcNow).AddDays(-ReplayWindowDays)
                    .ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture));
                key.Add("cleanup", ExpiredCleanupBatchSize);
                new esUtility().ExecuteNonQuery(esQueryType.Text,
                    @"
DELETE TOP (@cleanup) FROM dbo.IntegrationOperation WITH (ROWLOCK)
 WHERE ClientId=@client AND Kind='document-metadata-update' AND ExternalIdempotencyKey<CONVERT(varchar(200),@cutoff);",
                    key);
                // Counting happens after cleanup, so pruned rows free capacity before the quota
                // check.
                var retained = Convert.ToInt64(new esUtility().ExecuteScalar(
                    esQueryType.Text,
                    @"
SELECT COUNT_BIG(*) FROM dbo.IntegrationOperation WITH (HOLDLOCK,INDEX(UX_IntegrationOperation_ExternalKey))
 WHERE ClientId=@client AND Kind='document-metadata-update';",
                    key), CultureInfo.InvariantCulture);
                EnsureAdmissionCapacity(retained);
                var created = new IntegrationMetadataOperation
                {
                    OperationId = Guid.NewGuid(),
                    State = "running",
                    OutcomeKnown = false,
                    CreatedAtUtc = NormalizeUtc(utcNow),
                    UpdatedAtUtc = NormalizeUtc(utcNow),
                };
                key.Add("id", created.OperationId);
                key.Add("fingerprint", fingerprint);
                key.Add("now", created.CreatedAtUtc);
                // The new row starts running with OutcomeKnown 0 and AttemptCount 1, the only
                // state Complete accepts.
                new esUtility().ExecuteNonQuery(esQueryType.Text,
                    @"
INSERT dbo.IntegrationOperation
 (Id,ClientId,Kind,ExternalIdempotencyKey,RequestFingerprint,State,OutcomeKnown,
  AttemptCount,CreatedUtc,UpdatedUtc)
VALUES (@id,@client,'document-metadata-update',@key,@fingerprint,'running',0,1,@now,@now);", key);
                return created;
            }
        }

        /// <summary>
        /// The fingerprint must be the one passed to Open; it is uppercased the same way before
        /// matching.
        /// </summary>
        public void Complete(Guid clientId, Guid operationId, string requestFingerprint,
            string resultJson, DateTime utcNow)
        {
            if (clientId == Guid.Empty || operationId == Guid.Empty)
                throw new ArgumentException("A connection and operation identifier are required.");
            var fingerprint = ValidateFingerprint(requestFingerprint);
            ValidateReceipt(resultJson);
            RequireWriteTransaction();
            var p = new esParameters();
            p.Add("client", clientId); p.Add("id", operationId); p.Add("fingerprint", fingerprint);
            p.Add("result", resultJson); p.Add("now", NormalizeUtc(utcNow));
            // The UPDATE matches only this client's running, unresolved row with the same
            // fingerprint, and SELECT @@ROWCOUNT reports how many rows changed. A second Complete,
            // or one with another client or fingerprint, finds 0 and throws.
            var rows = Convert.ToInt32(new esUtility().ExecuteScalar(esQueryType.Text,
                @"
UPDATE dbo.IntegrationOperation SET State='completed',OutcomeKnown=1,ResultJson=@result,
 ErrorCode=NULL,ErrorMessage=NULL,UpdatedUtc=@now,CompletedUtc=@now
 WHERE Id=@id AND ClientId=@client AND Kind='document-metadata-update'
  AND RequestFingerprint=@fingerprint AND State='running' AND OutcomeKnown=0;
SELECT @@ROWCOUNT;", p), CultureInfo.InvariantCulture);
            if (rows != 1)
                throw new InvalidOperationException("The owned metadata operation could not be completed.");
        }

        /// <summary>
        /// Returns null when no row exists. The key's timestamp is checked against the current
        /// clock first, so an expired key throws before any query runs.
        /// </summary>
        public IntegrationMetadataOperation Find(Guid clientId, string idempotencyKey)
        {
            ValidateIdentity(clientId, idempotencyKey);
            ValidateKeyTime(idempotencyKey, DateTime.UtcNow);
            return ReadOne(@"
SELECT Id,State,OutcomeKnown,LEFT(ResultJson,16385) AS ResultJson,CreatedUtc,UpdatedUtc,ExternalIdempotencyKey
 FROM dbo.IntegrationOperation
 WHERE ClientId=@client AND Kind='document-metadata-update' AND ExternalIdempotencyKey=CONVERT(varchar(200),@key);",
                KeyParameters(clientId, idempotencyKey));
        }

        /// <summary>
        /// Returns null when absent. It takes no key, but Read still checks the stored key's age
        /// and throws for an expired row.
        /// </summary>
        public IntegrationMetadataOperation Get(Guid clientId, Guid operationId)
        {
            if (clientId == Guid.Empty || operationId == Guid.Empty)
                throw new ArgumentException("A connection and operation identifier are required.");
            var p = new esParameters(); p.Add("client", clientId); p.Add("id", operationId);
            return ReadOne(@"
SELECT Id,State,OutcomeKnown,LEFT(ResultJson,16385) AS ResultJson,CreatedUtc,UpdatedUtc,ExternalIdempotencyKey
 FROM dbo.IntegrationOperation
 WHERE ClientId=@client AND Kind='document-metadata-update' AND Id=@id;", p);
        }

        /// <summary>
        /// Column 6 holds ExternalIdempotencyKey in both the Find and Get queries, hence the fixed
        /// index passed to Read.
        /// </summary>
        private static IntegrationMetadataOperation ReadOne(string sql, esParameters parameters)
        {
            using (var rows = new esUtility().FillDataTable(esQueryType.Text, sql, parameters))
            {
                if (rows.Rows.Count == 0) return null;
                var op = Read(rows.Rows[0], 6, DateTime.UtcNow);
                if (op.ResultJson != null) ValidateReceipt(op.ResultJson);
                return op;
            }
        }

        /// <summary>
        /// keyColumn varies because LockSql puts RequestFingerprint at position 6 and the key at 7.
        /// </summary>
        private static IntegrationMetadataOperation Read(DataRow row, int keyColumn, DateTime utcNow)
        {
            ValidateKeyTime((string)row[keyColumn], utcNow);
            // A length over 16384 can only arise from the LEFT(...,16385) read of an oversized
            // stored value.
            if (!row.IsNull(3) && ((string)row[3]).Length > MaximumResultBytes)
                throw new System.InvalidOperationException("The retained metadata receipt exceeds its supported bound.");
            return new IntegrationMetadataOperation
            {
                OperationId = (Guid)row[0], State = (string)row[1], OutcomeKnown = (bool)row[2],
                ResultJson = row.IsNull(3) ? null : (string)row[3],
                CreatedAtUtc = DateTime.SpecifyKind((DateTime)row[4], DateTimeKind.Utc),
                UpdatedAtUtc = DateTime.SpecifyKind((DateTime)row[5], DateTimeKind.Utc),
            };
        }

        internal static void RequireWriteTransaction()
        {
            var option = esTransactionScope.GetCurrentTransactionScopeOption();
            // Any other option, including having no scope, throws.
            if (option != esTransactionScopeOption.Required && option != esTransactionScopeOption.RequiresNew)
                throw new InvalidOperationException(
                    "Metadata operation writes require the owned document transaction.");
        }

        internal static void EnsureAdmissionCapacity(long retainedCount)
        {
            // The count is taken before the new row is inserted. So 99999 retained rows still
            // admit one more, reaching the 100000 maximum, while 100000 rejects. A negative count
            // is refused as well.
            if (retainedCount < 0 || retainedCount >= MaximumOperationsPerClient)
                throw new IntegrationMetadataOperationQuotaException();
        }

        internal static void ValidateIdentity(Guid clientId, string key)
        {
            if (clientId == Guid.Empty) throw new ArgumentException("A connection identifier is required.");
            ValidateKeyShape(key);
        }

        /// <summary>
        /// The layout is a 16-character timestamp, a colon at index 16, then a nonce from index 17.
        /// Length limits of 33 and 200 give a nonce of 16 to 183 characters. Every character, the
        /// colon included, must fall in 33–126, so spaces and non-ASCII fail.
        /// </summary>
        private static void ValidateKeyShape(string key)
        {
            if (key == null || key.Length < 33 || key.Length > 200 || key[16] != ':')
                throw new ArgumentException("Use yyyyMMddTHHmmssZ: followed by a 16 to 183 character printable ASCII nonce.");
            foreach (var c in key) if (c < 33 || c > 126)
                    throw new ArgumentException("Idempotency keys require printable ASCII without spaces.");
        }

        internal static void ValidateKeyTime(string key, DateTime utcNow)
        {
            ValidateKeyShape(key);
            DateTime parsed;
            var timestamp = key.Substring(0, 16);
            // Only a timestamp that formats back to exactly the same 16 characters passes, so each
            // instant has one spelling and the string comparison in Open's cleanup stays in time
            // order.
            if (!DateTime.TryParseExact(timestamp, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out parsed) ||
                parsed.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture) != timestamp)
                throw new ArgumentException("The metadata idempotency key requires a canonical UTC timestamp.");
            // A key 31 days old throws the expired exception, and one 6 minutes ahead is rejected.
            // Anything from 30 days back to 5 minutes ahead passes.
            var now = NormalizeUtc(utcNow);
            if (parsed < now.AddDays(-ReplayWindowDays))
                throw new IntegrationMetadataOperationExpiredException();
            if (parsed > now.AddMinutes(MaximumFutureKeyMinutes))
                throw new ArgumentException("The metadata idempotency key timestamp is too far in the future.");
        }

        /// <summary>
        /// Accepts exactly 64 hex digits of either case and returns them uppercased, so stored and
        /// compared fingerprints share one form.
        /// </summary>
        internal static string ValidateFingerprint(string fingerprint)
        {
            if (fingerprint == null || fingerprint.Length != 64) throw new ArgumentException(
                "A SHA-256 request fingerprint is required.");
            foreach (var c in fingerprint) if ((c < '0' || c > '9') && (c < 'a' || c > 'f') && (c < 'A' || c > 'F'))
                    throw new ArgumentException("A SHA-256 request fingerprint is required.");
            return fingerprint.ToUpperInvariant();
        }

        /// <summary>
        /// Accepts only one flat JSON object with at most 16 known properties, within 16384
        /// characters and 16384 UTF-8 bytes; every failure is an ArgumentException.
        /// </summary>
        internal static void ValidateReceipt(string json)
        {
            if (string.IsNullOrEmpty(json) || json.Length > MaximumResultBytes ||
                StrictUtf8.GetByteCount(json) > MaximumResultBytes)
                throw new ArgumentException("The compact metadata receipt exceeds its supported bound.");
            try
            {
                using (var input = new StringReader(json))
                using (var reader = new JsonTextReader(input)
                {
                    MaxDepth = 8, DateParseHandling = DateParseHandling.None
                })
                {
                    // Duplicate property names raise a JsonException, which the catch below turns
                    // into ArgumentException.
                    var document = JObject.Load(reader, new JsonLoadSettings
                    {
                        DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Error
                    });
                    // A further successful Read means content follows the object, which is
                    // rejected.
                    if (reader.Read() || document.Count > 16)
                        throw new ArgumentException("A compact metadata receipt object is required.");
                    foreach (var property in document.Properties())
                    {
                        // Names are compared lowercased, so the casing of property names does not
                        // matter.
                        var name = property.Name.ToLowerInvariant();
                        if (name != "documentid" && name != "documenttypeid" && name != "catalogid" &&
                            name != "expectedrevision" && name != "fieldsrevision" && name != "nochange" &&
                            name != "propertiesversionid" && name != "currentmajorversionid" && name != "filename" &&
                            name != "filingchanged" && name != "operationid")
                            throw new ArgumentException("The metadata receipt contains an unsupported property.");
                        // Arrays and objects are refused, so only scalar values remain.
                        if (property.Value is JContainer)
                            throw new ArgumentException("Metadata receipts retain scalar identities only.");
                        var nullableIdentity = name == "propertiesversionid";
                        // Every allowed name ending in "id" must be a non-empty GUID string;
                        // propertiesversionid alone may also be JSON null.
                        if (name.EndsWith("id", StringComparison.Ordinal))
                        {
                            Guid identity;
                            if (!(nullableIdentity && property.Value.Type == JTokenType.Null) && (property.Value.Type != JTokenType.String ||
                                !Guid.TryParse((string)property.Value, out identity) || identity == Guid.Empty))
                                throw new ArgumentException("A metadata receipt identity is invalid.");
                        }
                        else if (name == "nochange" || name == "filingchanged")
                        {
                            if (property.Value.Type != JTokenType.Boolean)
                                throw new ArgumentException("A metadata receipt flag is invalid.");
                        }
                        else
                        {
                            // The remaining names are expectedrevision, fieldsrevision and
                            // filename. Each must be a string of up to 128 characters, or 512 for
                            // filename, which also may not contain '/', '\\' or ':'.
                            var text = property.Value.Type == JTokenType.String ? (string)property.Value : null;
                            var maximum = name == "filename" ? 512 : 128;
                            if (text == null || text.Length > maximum || name == "filename" && text.IndexOfAny(new[] { '/', '\\', ':' }) >= 0)
                                throw new ArgumentException("A metadata receipt text identity is invalid.");
                        }
                    }
                }
            }
            catch (JsonException error)
            {
                // JSON syntax errors, depth beyond 8 and duplicate names all surface as
                // ArgumentException naming the json parameter.
                throw new ArgumentException("The compact metadata receipt could not be read.", "json", error);
            }
        }

        private static esParameters KeyParameters(Guid clientId, string key)
        {
            var p = new esParameters(); p.Add("client", clientId); p.Add("key", key); return p;
        }

        /// <summary>
        /// Unspecified values are taken as UTC and others are converted, then sub-millisecond ticks
        /// are dropped. For example, 1234567 ticks becomes 1230000, since 1234567 mod 10000 is
        /// 4567.
        /// </summary>
        private static DateTime NormalizeUtc(DateTime value)
        {
            var utc = value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) :
                value.ToUniversalTime();
            return new DateTime(utc.Ticks - utc.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        }
    }
}
