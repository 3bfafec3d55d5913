/*
 * Runs the reserve, upload, commit and cancel steps of a PDF document export for one API
 * connection. Every public call first loads the export scoped to the principal's ClientId and then
 * re-runs ReadAuthorizedDefinition, so a lost grant or permission stops even status reads. Reserve
 * binds an export identity (installation plus export id) and an idempotency key to a request
 * fingerprint, under serializable locks and per-connection quotas. UploadAsync writes the body to
 * a .part file under a time-limited database lease, verifies it, and only then moves it to the
 * staged path and marks the export uploaded. Commit claims the uploaded export by a conditional
 * state update, captures the document and stores the receipt that later calls return. Cancel hands
 * any staged file to the cleanup at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// The web side of API document exports: a connection reserves an export (its document type,
    /// values and the length and SHA-256 of the PDF), uploads the PDF into the private upload
    /// directory, and commits it, which captures the document under the connection's service user
    /// and stores the receipt. The state lives in dbo.IntegrationOperation (Kind document-export:
    /// reserved, uploaded, committing, completed or canceled); dbo.IntegrationDocumentExport keeps
    /// the export identity, the request (RequestJson, ByteLength), the staged file and the captured
    /// DocumentId.
    /// </summary>
    public sealed partial class IntegrationDocumentExportService
    {
        private const string OperationKind = "document-export";

        /// <summary>
        /// The limits advertised in the connection's capabilities.
        /// </summary>
        public const long MaximumUploadBytes = 1073741824L;
        /// <summary>
        /// These limits apply per connection (ClientId). Pending counts exports in the reserved,
        /// uploaded or committing state, while retained counts every export row whatever its state.
        /// </summary>
        public const int MaximumPendingExports = 10000;
        public const long MaximumPendingExportBytes = 21474836480L;
        public const int MaximumRetainedExports = 100000;
        /// <summary>
        /// Measured as DATALENGTH of the NVARCHAR RequestJson column, at two bytes per character.
        /// </summary>
        public const long MaximumRetainedRequestBytes = 536870912L;

        /// <summary>
        /// Accepted PdfProfile values, matched by case-sensitive ordinal comparison.
        /// </summary>
        private static readonly string[] PdfProfiles = { "searchable-pdf", "pdfa-2u" };

        /// <summary>
        /// An upload holds its lease this long; a reservation or staged PDF not committed within a
        /// day is left to the Integration Service's abandoned-staging cleanup.
        /// </summary>
        private static readonly TimeSpan UploadLeaseDuration = TimeSpan.FromMinutes(30);
        /// <summary>
        /// Reserve sets the first cleanup deadline from this value, and a successful upload sets it
        /// again counting from the upload time.
        /// </summary>
        private static readonly TimeSpan StagingLifetime = TimeSpan.FromDays(1);

        private readonly string _uploadDirectory;

        public IntegrationDocumentExportService(string uploadDirectory)
        {
            if (string.IsNullOrWhiteSpace(uploadDirectory))
                throw new ArgumentException("The private upload directory is required.", "uploadDirectory");
            // Stored as a full path so the staged paths and CleanupRoot saved in the database are
            // absolute.
            _uploadDirectory = Path.GetFullPath(uploadDirectory);
        }

        /// <summary>
        /// Reserves an export. The same installation and export id with the same request returns the
        /// existing export; with a different request, or an idempotency key already used for other
        /// work, it throws InvalidOperationException. A changed catalog throws an
        /// InvalidOperationException whose message says "catalog changed".
        /// </summary>
        public IntegrationDocumentExportOperation Reserve(IntegrationPrincipal principal,
            IntegrationDocumentExportRequest request, string idempotencyKey, DateTime utcNow)
        {
            if (principal == null)
                throw new ArgumentNullException("principal");
            // Request shape is validated before any authorization or database work.
            ValidateRequest(request);
            if (idempotencyKey != null && idempotencyKey.Length > 200)
                throw new ArgumentException("The Idempotency-Key header is longer than 200 characters.");
            IntegrationDocumentTypeDefinition documentType;
            // Authorization and the catalog read happen outside the transaction; only the
            // identity, key and quota checks are locked.
            var definition = ReadAuthorizedDefinition(principal, request, out documentType);
            // An ordinal comparison means any schema revision change rejects the request,
            // including a change to add permissions.
            if (!string.Equals(definition.Catalog.SchemaRevision, request.DeliverySchemaRevision, StringComparison.Ordinal))
                throw new InvalidOperationException("The catalog changed after the document was prepared.");
            // The values are formatted now only to reject bad ones before anything is stored.
            BuildFieldValues(documentType, request, principal.ClientValueOwner);

            string requestJson = JsonConvert.SerializeObject(request);
            // The fingerprint is SHA-256 over Json.NET's serialization of the whole request, so a
            // retry matches only if every property serializes identically.
            string fingerprint = Sha256Hex(Encoding.UTF8.GetBytes(requestJson));
            // Without a header, the key comes from the ids in "N" form: "export:", 32 hex digits,
            // ":", 32 hex digits, which is 72 characters and within the 200-character column.
            string externalKey = idempotencyKey ?? "export:" + request.InstallationId.ToString("N") + ":" + request.ExportId.ToString("N");
            Guid operationId;
            using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
            {
                connection.Open();
                // The UPDLOCK and HOLDLOCK range locks below are held until commit. A second
                // reserve of the same identity or key waits at these selects and then sees the
                // first one's rows.
                using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (var select = new SqlCommand(@"
SELECT e.OperationId, o.RequestFingerprint
  FROM dbo.IntegrationDocumentExport AS e WITH (UPDLOCK, HOLDLOCK)
  JOIN dbo.IntegrationOperation AS o ON o.Id = e.OperationId
 WHERE e.ClientId = @clientId AND e.InstallationId = @installationId AND e.ExportId = @exportId;", connection, transaction))
                    {
                        select.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = principal.ClientId;
                        select.Parameters.Add("@installationId", SqlDbType.UniqueIdentifier).Value = request.InstallationId;
                        select.Parameters.Add("@exportId", SqlDbType.UniqueIdentifier).Value = request.ExportId;
                        using (var reader = select.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            if (reader.Read())
                            {
                                // An exact retry of the same export returns it as it stands now.
                                if (!string.Equals(reader.GetString(1).TrimEnd(), fingerprint, StringComparison.OrdinalIgnoreCase))
                                    throw new InvalidOperationException("The export identity is already bound to a different request.");
                                operationId = reader.GetGuid(0);
                                reader.Close();
                                // Committing releases the locks before Get, which reads on its own
                                // connection and re-runs authorization.
                                transaction.Commit();
                                return Get(principal, operationId);
                            }
                        }
                    }

                    // This runs only when no row exists for this identity, so any existing
                    // document export holding the key, in any state, belongs to different work.
                    using (var keyCheck = new SqlCommand(@"
SELECT COUNT(*) FROM dbo.IntegrationOperation WITH (UPDLOCK, HOLDLOCK)
 WHERE ClientId = @clientId AND Kind = 'document-export' AND ExternalIdempotencyKey = @key;", connection, transaction))
                    {
                        keyCheck.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = principal.ClientId;
                        keyCheck.Parameters.Add("@key", SqlDbType.VarChar, 200).Value = externalKey;
                        if (Convert.ToInt32(keyCheck.ExecuteScalar(), CultureInfo.InvariantCulture) > 0)
                            throw new InvalidOperationException("The idempotency key is already bound to a different export.");
                    }

                    // HOLDLOCK keeps the counted rows stable until the insert, so two concurrent
                    // reserves cannot both pass on the same totals.
                    using (var quota = new SqlCommand(@"
SELECT COUNT_BIG(CASE WHEN o.State IN ('reserved', 'uploaded', 'committing') THEN 1 END),
       ISNULL(SUM(CASE WHEN o.State IN ('reserved', 'uploaded', 'committing') THEN e.ByteLength END), 0),
       COUNT_BIG(*),
       ISNULL(SUM(CAST(DATALENGTH(e.RequestJson) AS bigint)), 0)
  FROM dbo.IntegrationDocumentExport AS e WITH (HOLDLOCK)
  JOIN dbo.IntegrationOperation AS o ON o.Id = e.OperationId
 WHERE e.ClientId = @clientId;", connection, transaction))
                    {
                        quota.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = principal.ClientId;
                        using (var reader = quota.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            // An aggregate with no GROUP BY always returns one row, and ISNULL
                            // turns empty sums into 0 for a connection with no exports.
                            reader.Read();
                            long pending = reader.GetInt64(0), pendingBytes = reader.GetInt64(1);
                            long retained = reader.GetInt64(2), retainedBytes = reader.GetInt64(3);
                            // Retained identities only grow, so the history quota is checked first:
                            // waiting cannot free it.
                            if (retained >= MaximumRetainedExports ||
                                retainedBytes + Encoding.Unicode.GetByteCount(requestJson) > MaximumRetainedRequestBytes)
                                throw new IntegrationDocumentExportQuotaExceededException(IntegrationDocumentExportQuotaKind.HistoryQuota,
                                    "This connection has reached its retained document-export limit.");
                            // For example, with 100 bytes left under the 20 GiB pending limit, a
                            // request of 101 bytes is rejected.
                            if (pending >= MaximumPendingExports || pendingBytes + request.ByteLength > MaximumPendingExportBytes)
                                throw new IntegrationDocumentExportQuotaExceededException(IntegrationDocumentExportQuotaKind.StorageQuota,
                                    "This connection has reached its pending document-export limit.");
                        }
                    }

                    operationId = Guid.NewGuid();
                    // Both rows are inserted in one transaction: the operation starts as reserved
                    // with one attempt, and the export becomes eligible for cleanup after
                    // StagingLifetime if it is never committed.
                    using (var insert = new SqlCommand(@"
INSERT dbo.IntegrationOperation
    (Id, ClientId, Kind, ExternalIdempotencyKey, RequestFingerprint, State, OutcomeKnown, AttemptCount, CreatedUtc, UpdatedUtc)
VALUES (@id, @clientId, 'document-export', @key, @fingerprint, 'reserved', 0, 1, @now, @now);
INSERT dbo.IntegrationDocumentExport
    (OperationId, ClientId, InstallationId, ExportId, RequestJson, ByteLength, StagingCleanupAvailableUtc)
VALUES (@id, @clientId, @installationId, @exportId, @requestJson, @byteLength, @cleanupAvailable);", connection, transaction))
                    {
                        insert.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = operationId;
                        insert.Parameters.Add("@clientId", SqlDbType.UniqueIdentifier).Value = principal.ClientId;
                        insert.Parameters.Add("@key", SqlDbType.VarChar, 200).Value = externalKey;
                        insert.Parameters.Add("@fingerprint", SqlDbType.Char, 64).Value = fingerprint;
                        insert.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                        insert.Parameters.Add("@installationId", SqlDbType.UniqueIdentifier).Value = request.InstallationId;
                        insert.Parameters.Add("@exportId", SqlDbType.UniqueIdentifier).Value = request.ExportId;
                        insert.Parameters.Add("@requestJson", SqlDbType.NVarChar, -1).Value = requestJson;
                        insert.Parameters.Add("@byteLength", SqlDbType.BigInt).Value = request.ByteLength;
                        insert.Parameters.Add("@cleanupAvailable", SqlDbType.DateTime2).Value = utcNow + StagingLifetime;
                        insert.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return Get(principal, operationId);
        }

        /// <summary>
        /// Streams the PDF of a reserved export into the upload directory under an upload lease.
        /// A length, digest or format mismatch throws InvalidDataException and keeps nothing; a lost
        /// lease or a canceled export throws OperationCanceledException.
        /// </summary>
        public async Task UploadAsync(IntegrationPrincipal principal, Guid operationId, Stream source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            // Load throws KeyNotFoundException for an export of another connection.
            var record = Load(principal, operationId);
            IntegrationDocumentTypeDefinition documentType;
            // Only the exceptions matter here; the returned definition is not used.
            ReadAuthorizedDefinition(principal, record.Request, out documentType);
            // This early state check avoids taking a lease needlessly; the authoritative check is
            // the conditional update after the file is written.
            if (record.State != "reserved")
                throw new InvalidOperationException("The document export is not waiting for content.");

            Guid lease = Guid.NewGuid();
            DateTime now = DateTime.UtcNow;
            // The lease is taken only when none exists or the existing one has expired. Zero
            // changed rows means another upload holds a live lease. Times come from the local
            // clock rather than a caller-supplied value.
            if (Execute(@"
UPDATE dbo.IntegrationDocumentExport SET UploadLeaseId = @lease, UploadLeaseExpiresUtc = @until
 WHERE OperationId = @id AND (UploadLeaseExpiresUtc IS NULL OR UploadLeaseExpiresUtc <= @now);",
                    Parameters(operationId, now, lease, now + UploadLeaseDuration)) != 1)
                throw new InvalidOperationException("Another upload of this document export is in progress.");

            Directory.CreateDirectory(_uploadDirectory);
            // The staged name comes from the operation id, so every upload attempt targets the
            // same path. Writing to .part first keeps a partial body from ever sitting at the
            // staged path.
            string stagedPath = Path.Combine(_uploadDirectory, operationId.ToString("N") + ".pdf");
            string partPath = stagedPath + ".part";
            // Set only after the database records the staged file; the finally block cleans up
            // whenever it is still false.
            bool kept = false;
            try
            {
                long length = 0;
                // Collects the first five bytes even when reads are short. For example, reads of 3
                // and then 4 bytes copy 3 bytes to offset 0 and then 2 bytes to offset 3.
                byte[] header = new byte[5];
                using (var sha = SHA256.Create())
                using (var target = new FileStream(partPath, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true))
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                    {
                        if (length < header.Length)
                            Array.Copy(buffer, 0, header, (int)length, (int)Math.Min(read, header.Length - length));
                        length += read;
                        // Reading stops as soon as the body runs past the reserved length.
                        if (length > record.Request.ByteLength)
                            throw new InvalidDataException("The upload is longer than the reserved length.");
                        sha.TransformBlock(buffer, 0, read, null, 0);
                        await target.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                    }
                    // Completes the digest so sha.Hash can be read.
                    sha.TransformFinalBlock(new byte[0], 0, 0);
                    // A body shorter than reserved is only detectable here, once the stream has
                    // ended.
                    if (length != record.Request.ByteLength)
                        throw new InvalidDataException("The upload does not have the reserved length.");
                    if (!string.Equals(ToHex(sha.Hash), record.Request.Sha256, StringComparison.OrdinalIgnoreCase))
                        throw new InvalidDataException("The upload does not match the reserved SHA-256 digest.");
                    // A body shorter than five bytes leaves zero bytes in the header, so it fails
                    // this check too.
                    if (Encoding.ASCII.GetString(header) != "%PDF-")
                        throw new InvalidDataException("The upload is not a PDF.");
                }
                // An earlier attempt may have left a file at the staged path, and File.Move does
                // not overwrite.
                if (File.Exists(stagedPath))
                    File.Delete(stagedPath);
                File.Move(partPath, stagedPath);

                // The staged file is recorded only while this upload still holds its lease and the
                // export is still reserved; a cancel in between wins.
                now = DateTime.UtcNow;
                // @until becomes the new StagingCleanupAvailableUtc, a day after this upload.
                var parameters = Parameters(operationId, now, lease, now + StagingLifetime);
                parameters.Add("path", stagedPath);
                parameters.Add("root", _uploadDirectory);
                using (var scope = new DatabaseTransactionScope())
                {
                    // Zero rows changed means a cancel moved the state or another upload took the
                    // expired lease. The exception leaves kept false, so the finally block deletes
                    // both files.
                    if (Execute(@"
UPDATE dbo.IntegrationOperation SET State = 'uploaded', UpdatedUtc = @now
 WHERE Id = @id AND Kind = 'document-export' AND State = 'reserved'
   AND EXISTS (SELECT 1 FROM dbo.IntegrationDocumentExport WHERE OperationId = @id AND UploadLeaseId = @lease);", parameters) != 1)
                        throw new OperationCanceledException("The document export was canceled or its upload lease expired.");
                    // Records the path and root for the abandoned-staging cleanup and releases the
                    // lease in the same scope as the state change.
                    Execute(@"
UPDATE dbo.IntegrationDocumentExport
   SET CleanupPath = @path, CleanupRoot = @root, CleanupCreatedUtc = @now, StagingCleanupAvailableUtc = @until,
       UploadLeaseId = NULL, UploadLeaseExpiresUtc = NULL
 WHERE OperationId = @id;", parameters);
                    scope.Complete();
                }
                kept = true;
            }
            finally
            {
                if (!kept)
                {
                    // Both files are deleted because a failure can come before or after the move.
                    TryDelete(partPath);
                    TryDelete(stagedPath);
                    // The lease is cleared only if this upload still holds it, so a later lease
                    // holder is not disturbed.
                    Execute(@"
UPDATE dbo.IntegrationDocumentExport SET UploadLeaseId = NULL, UploadLeaseExpiresUtc = NULL
 WHERE OperationId = @id AND UploadLeaseId = @lease;", Parameters(operationId, DateTime.UtcNow, lease, DateTime.UtcNow));
                }
            }
        }

        /// <summary>
        /// Captures the uploaded PDF as a document of the reserved type, filed by the type's rules,
        /// and stores the receipt. A completed export returns its stored receipt again.
        /// </summary>
        public IntegrationDocumentExportOperation Commit(IntegrationPrincipal principal, Guid operationId, DateTime utcNow)
        {
            var record = Load(principal, operationId);
            IntegrationDocumentTypeDefinition documentType;
            var definition = ReadAuthorizedDefinition(principal, record.Request, out documentType);
            // A completed export returns its stored receipt, but only after authorization has
            // passed again.
            if (record.State == "completed")
                return ToOperation(record);
            if (record.State != "uploaded")
                throw new InvalidOperationException("The document export has no uploaded content to commit.");
            // The staged file may be gone, for example after cleanup removed it.
            if (string.IsNullOrEmpty(record.StagedPath) || !File.Exists(record.StagedPath))
                throw new InvalidOperationException("The uploaded content is no longer staged.");
            // Values are rebuilt from the stored request against the current definition, so a
            // field that has since become invalid fails the commit.
            var fieldValues = BuildFieldValues(documentType, record.Request, principal.ClientValueOwner);
            var serviceUser = new User();
            if (!serviceUser.LoadByPrimaryKey(principal.ServiceUserId))
                throw new UnauthorizedAccessException("The connection's service user is unavailable.");

            // One scope covers the claim, the capture and the completion update.
            using (var scope = new DatabaseTransactionScope())
            {
                // Claiming the export first serializes concurrent commits: the second one waits
                // here and then finds the export completed.
                if (Execute(@"
UPDATE dbo.IntegrationOperation SET State = 'committing', UpdatedUtc = @now
 WHERE Id = @id AND Kind = 'document-export' AND State = 'uploaded';", Parameters(operationId, utcNow, Guid.Empty, utcNow)) != 1)
                {
                    // Reloading tells a commit that lost to a finished one, which returns that
                    // receipt, apart from any other state change.
                    var current = Load(principal, operationId);
                    if (current.State == "completed")
                        return ToOperation(current);
                    throw new InvalidOperationException("The document export changed while it was being committed.");
                }

                Document document;
                using (var content = new FileStream(record.StagedPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The capture reads straight from the staged file, with empty maps for the two
                    // dictionary arguments and the reserved byte length and page count.
                    document = Document.CaptureElectronicDocument(null, record.Request.DocumentTypeId,
                        record.Request.SourceFilename, content, fieldValues,
                        new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), serviceUser,
                        "Integration API", null, null, record.Request.ByteLength,
                        WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false,
                        LogEntry.CaptureActionType.CaptureElectronicUpload, QCardCodingTime.PreCapture,
                        new UserLicense().Edition, true, record.Request.PageCount);
                }
                if (document == null || !document.Id.HasValue)
                    throw new InvalidOperationException("Content Central did not capture the document.");

                var receipt = BuildReceipt(record, document, definition, utcNow);
                var parameters = Parameters(operationId, utcNow, Guid.Empty, utcNow);
                parameters.Add("receipt", JsonConvert.SerializeObject(receipt));
                parameters.Add("documentId", document.Id.Value);
                // The receipt goes into ResultJson, which ToOperation returns on every later Get
                // or Commit. Setting StagingCleanupAvailableUtc to now releases the staged file
                // for cleanup.
                Execute(@"
UPDATE dbo.IntegrationOperation
   SET State = 'completed', OutcomeKnown = 1, ResultJson = @receipt, ErrorCode = NULL, ErrorMessage = NULL,
       UpdatedUtc = @now, CompletedUtc = @now
 WHERE Id = @id;
UPDATE dbo.IntegrationDocumentExport SET DocumentId = @documentId, StagingCleanupAvailableUtc = @now
 WHERE OperationId = @id;", parameters);
                scope.Complete();
            }
            // Get re-reads the committed row, so the caller sees the stored receipt.
            return Get(principal, operationId);
        }

        /// <summary>
        /// Each status read repeats authorization. A revoked grant throws
        /// UnauthorizedAccessException, and a type that is no longer visible throws
        /// KeyNotFoundException.
        /// </summary>
        public IntegrationDocumentExportOperation Get(IntegrationPrincipal principal, Guid operationId)
        {
            var record = Load(principal, operationId);
            IntegrationDocumentTypeDefinition documentType;
            ReadAuthorizedDefinition(principal, record.Request, out documentType);
            return ToOperation(record);
        }

        /// <summary>
        /// Cancels an export that is not committed; canceling twice is allowed. Its staged PDF is
        /// handed to the abandoned-staging cleanup at once.
        /// </summary>
        public void Cancel(IntegrationPrincipal principal, Guid operationId, DateTime utcNow)
        {
            var record = Load(principal, operationId);
            IntegrationDocumentTypeDefinition documentType;
            ReadAuthorizedDefinition(principal, record.Request, out documentType);
            // A repeated cancel returns before any database write.
            if (record.State == "canceled")
                return;
            using (var scope = new DatabaseTransactionScope())
            {
                // Only reserved or uploaded exports can move to canceled. Committing or completed
                // exports make zero rows change, and the call throws.
                if (Execute(@"
UPDATE dbo.IntegrationOperation
   SET State = 'canceled', OutcomeKnown = 1, UpdatedUtc = @now, CompletedUtc = @now
 WHERE Id = @id AND Kind = 'document-export' AND State IN ('reserved', 'uploaded');", Parameters(operationId, utcNow, Guid.Empty, utcNow)) != 1)
                    throw new InvalidOperationException("The document export is already committed or being committed.");
                // Clearing the lease makes a running upload's final conditional update fail, so it
                // discards its file.
                Execute(@"
UPDATE dbo.IntegrationDocumentExport
   SET StagingCleanupAvailableUtc = @now, UploadLeaseId = NULL, UploadLeaseExpiresUtc = NULL
 WHERE OperationId = @id;", Parameters(operationId, utcNow, Guid.Empty, utcNow));
                scope.Complete();
            }
        }

        /// <summary>
        /// One row of the joined tables. StagedPath comes from the CleanupPath column.
        /// </summary>
        private sealed class ExportRecord
        {
            public Guid OperationId;
            public Guid ExportId;
            public string State;
            public bool OutcomeKnown;
            public string ResultJson;
            public string ErrorCode;
            public string ErrorMessage;
            public DateTime CreatedUtc;
            public DateTime UpdatedUtc;
            public string StagedPath;
            public IntegrationDocumentExportRequest Request;
        }

        /// <summary>
        /// An export of another connection is reported as missing.
        /// </summary>
        private static ExportRecord Load(IntegrationPrincipal principal, Guid operationId)
        {
            if (principal == null)
                throw new ArgumentNullException("principal");
            var parameters = new esParameters();
            parameters.Add("id", operationId);
            parameters.Add("clientId", principal.ClientId);
            using (var rows = new esUtility().FillDataTable(esQueryType.Text, @"
SELECT o.Id, e.ExportId, o.State, o.OutcomeKnown, o.ResultJson, o.ErrorCode, o.ErrorMessage, o.CreatedUtc, o.UpdatedUtc,
       e.CleanupPath, e.RequestJson
  FROM dbo.IntegrationDocumentExport AS e
  JOIN dbo.IntegrationOperation AS o ON o.Id = e.OperationId
 WHERE e.OperationId = @id AND e.ClientId = @clientId AND o.Kind = 'document-export';", parameters))
            {
                if (rows.Rows.Count == 0)
                    throw new KeyNotFoundException("The document export was not found.");
                DataRow row = rows.Rows[0];
                return new ExportRecord
                {
                    OperationId = (Guid)row[0],
                    ExportId = (Guid)row[1],
                    State = ((string)row[2]).Trim(),
                    OutcomeKnown = Convert.ToBoolean(row[3], CultureInfo.InvariantCulture),
                    ResultJson = row.IsNull(4) ? null : (string)row[4],
                    ErrorCode = row.IsNull(5) ? null : (string)row[5],
                    ErrorMessage = row.IsNull(6) ? null : (string)row[6],
                    CreatedUtc = DateTime.SpecifyKind((DateTime)row[7], DateTimeKind.Utc),
                    UpdatedUtc = DateTime.SpecifyKind((DateTime)row[8], DateTimeKind.Utc),
                    StagedPath = row.IsNull(9) ? null : (string)row[9],
                    Request = JsonConvert.DeserializeObject<IntegrationDocumentExportRequest>((string)row[10])
                };
            }
        }

        /// <summary>
        /// Committing is reported as committed even though no receipt exists until the state
        /// reaches completed. Canceled and any other state map to discarded.
        /// </summary>
        private static IntegrationDocumentExportOperation ToOperation(ExportRecord record)
        {
            string contentState;
            switch (record.State)
            {
                case "reserved": contentState = "awaiting-content"; break;
                case "uploaded": contentState = "received"; break;
                case "committing":
                case "completed": contentState = "committed"; break;
                default: contentState = "discarded"; break;
            }
            return new IntegrationDocumentExportOperation
            {
                OperationId = record.OperationId,
                ExportId = record.ExportId,
                State = record.State,
                OutcomeKnown = record.OutcomeKnown,
                ContentState = contentState,
                Receipt = record.ResultJson == null ? null : JsonConvert.DeserializeObject<IntegrationDocumentReceipt>(record.ResultJson),
                ErrorCode = record.ErrorCode,
                ErrorMessage = record.ErrorMessage,
                CreatedAtUtc = record.CreatedUtc,
                UpdatedAtUtc = record.UpdatedUtc
            };
        }

        /// <summary>
        /// The connection needs the documents.create scope and catalog grant; a catalog or type it
        /// cannot see is missing, a type its service user may not add to is forbidden.
        /// </summary>
        private static IntegrationCatalogDefinition ReadAuthorizedDefinition(IntegrationPrincipal principal,
            IntegrationDocumentExportRequest request, out IntegrationDocumentTypeDefinition documentType)
        {
            // The connection needs the scope both in general and in a grant for this catalog.
            if (!principal.HasScope("documents.create") || !principal.HasCatalogGrant(request.CatalogId, "documents.create"))
                throw new UnauthorizedAccessException("This connection cannot add documents to the catalog.");
            // Passing true and the service user makes each type's CanAddDocuments depend on that
            // user's add permission. A missing catalog returns null and ends as
            // KeyNotFoundException below.
            var definition = new IntegrationCatalogDefinitionReader().Read(request.CatalogId, true,
                principal.ServiceUserId, principal.ClientValueOwner);
            documentType = definition == null
                ? null
                : definition.DocumentTypes.FirstOrDefault(value => value.Id == request.DocumentTypeId);
            if (documentType == null)
                throw new KeyNotFoundException("The document type is not available to this connection.");
            if (!documentType.CanAddDocuments)
                throw new UnauthorizedAccessException("This connection cannot add documents to the document type.");
            return definition;
        }

        private static void ValidateRequest(IntegrationDocumentExportRequest request)
        {
            if (request == null)
                throw new ArgumentException("A document export request is required.");
            if (request.InstallationId == Guid.Empty || request.ExportId == Guid.Empty ||
                request.CatalogId == Guid.Empty || request.DocumentTypeId == Guid.Empty)
                throw new ArgumentException("The installation, export, catalog and document type identifiers are required.");
            if (string.IsNullOrWhiteSpace(request.DeliverySchemaRevision) || request.DeliverySchemaRevision.Length > 128)
                throw new ArgumentException("The delivery schema revision is required.");
            // The range is 1 byte to 1 GiB (MaximumUploadBytes).
            if (request.ByteLength < 1 || request.ByteLength > MaximumUploadBytes)
                throw new ArgumentException("The PDF length must be between 1 byte and the advertised upload limit.");
            if (request.PageCount < 1)
                throw new ArgumentException("The PDF must have at least one page.");
            // Hex digits of either case are accepted; the receipt lowercases them.
            if (request.Sha256 == null || request.Sha256.Length != 64 || !request.Sha256.All(Uri.IsHexDigit))
                throw new ArgumentException("The SHA-256 digest must be 64 hexadecimal characters.");
            if (!PdfProfiles.Contains(request.PdfProfile, StringComparer.Ordinal))
                throw new ArgumentException("The PDF profile is not supported.");
            // Path.GetInvalidFileNameChars covers the path separators, so any name with a
            // directory part is rejected.
            if (string.IsNullOrWhiteSpace(request.SourceFilename) || request.SourceFilename.Length > 255 ||
                request.SourceFilename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                !string.Equals(Path.GetExtension(request.SourceFilename), ".pdf", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The source filename must be a plain PDF file name.");
        }

        /// <summary>
        /// The field values as capture stores them: scalar fields formatted for their field, line-item
        /// fields as line-item XML with one row per submitted row (a row without the field gets an
        /// empty cell).
        /// </summary>
        private static Dictionary<Guid, string> BuildFieldValues(IntegrationDocumentTypeDefinition documentType,
            IntegrationDocumentExportRequest request, string clientValueOwner)
        {
            var scalarDefinitions = documentType.Fields.Where(value => !value.LineItemGroupId.HasValue).ToDictionary(value => value.Id);
            var lineDefinitions = documentType.Fields.Where(value => value.LineItemGroupId.HasValue).ToDictionary(value => value.Id);
            var values = request.Values ?? new List<IntegrationTypedValue>();
            var rows = request.LineItems ?? new List<IntegrationLineItemRow>();
            // Bounds are checked before any lookup. Null rows are rejected here, so later code can
            // read row.Cells without a null check.
            if (values.Count > 500 || rows.Count > 10000 || rows.Any(row => row == null || (row.Cells ?? new List<IntegrationTypedValue>()).Count > 500))
                throw new ArgumentException("The field values exceed the supported bounds.");

            var result = new Dictionary<Guid, string>();
            foreach (var value in values)
            {
                IntegrationFieldDefinition fieldDefinition;
                // Rejects null values, a second value for the same field, unknown fields and
                // line-item fields sent as scalars.
                if (value == null || result.ContainsKey(value.FieldId) || !scalarDefinitions.TryGetValue(value.FieldId, out fieldDefinition))
                    throw new ArgumentException("A field value references an unavailable or repeated field.");
                IntegrationTypedValueFormatter.Validate(fieldDefinition, value, clientValueOwner, "this API connection");
                result.Add(value.FieldId, IntegrationTypedValueFormatter.Format(value.FieldId, value.ValueType, value.Value));
            }

            // A null cell contributes Guid.Empty, which matches no definition and is rejected when
            // its turn comes in the loop.
            var lineFieldIds = rows.SelectMany(row => row.Cells ?? new List<IntegrationTypedValue>())
                .Select(cell => cell == null ? Guid.Empty : cell.FieldId)
                .Distinct()
                .ToList();
            // Every row gets a cell for every field used in any row. The expanded size is
            // therefore rows times distinct fields, for example 100 rows with 3 fields give 300
            // cells.
            IntegrationLineItemBounds.EnsureExpandedCellCount(rows.Count, lineFieldIds.Count);
            foreach (var fieldId in lineFieldIds)
            {
                IntegrationFieldDefinition fieldDefinition;
                var field = new DocTypeField();
                if (!lineDefinitions.TryGetValue(fieldId, out fieldDefinition) || !field.LoadByPrimaryKey(fieldId))
                    throw new ArgumentException("A line-item value references an unavailable field.");
                var lineItems = new DocumentField.DocumentFieldLineItems();
                foreach (var row in rows)
                {
                    var cells = (row.Cells ?? new List<IntegrationTypedValue>()).Where(cell => cell.FieldId == fieldId).ToList();
                    if (cells.Count > 1)
                        throw new ArgumentException("A line-item row repeats a field.");
                    // A row that lacks the field gets an empty cell, so row n of every field's XML
                    // comes from the same submitted row.
                    string formatted = string.Empty;
                    if (cells.Count == 1)
                    {
                        IntegrationTypedValueFormatter.Validate(fieldDefinition, cells[0], clientValueOwner, "this API connection");
                        // Line-item values are formatted against the loaded DocTypeField, while
                        // scalar values use the field-id overload.
                        formatted = IntegrationTypedValueFormatter.Format(field, cells[0].ValueType, cells[0].Value);
                    }
                    var lineItem = new DocumentField.DocumentFieldLineItem();
                    DocumentPropertiesCommon.SetIndexFieldData(lineItem, field, formatted, false, true, true, CultureInfo.InvariantCulture);
                    lineItems.Add(lineItem);
                }
                // Each line-item field is stored as one XML string keyed by its id.
                result[fieldId] = lineItems.ToXml();
            }
            return result;
        }

        private static IntegrationDocumentReceipt BuildReceipt(ExportRecord record, Document document,
            IntegrationCatalogDefinition definition, DateTime utcNow)
        {
            var captured = new Document();
            // The document is reloaded to read the version and file that the capture filed.
            captured.LoadByPrimaryKey(document.Id.Value);
            var version = captured.CurrentVersionMajor;
            var file = version == null ? null : version.DocumentVersionFile;
            string folder = version == null ? null : Path.GetDirectoryName(version.GetDocPath());
            var catalog = new Catalog();
            catalog.LoadByPrimaryKey(record.Request.CatalogId);
            // A folder outside the catalog's capture base, or no version at all, gives an empty
            // path and so no logical folders. A relative path such as Invoices\North splits on
            // either slash into two names.
            string relative = folder == null ? string.Empty
                : FilingRuleEvaluator.RelativeContainedPath(catalog.CaptureBaseDestinationPath, folder) ?? string.Empty;
            return new IntegrationDocumentReceipt
            {
                OperationId = record.OperationId,
                ExportId = record.ExportId,
                DocumentId = document.Id.Value,
                CatalogId = record.Request.CatalogId,
                DocumentTypeId = record.Request.DocumentTypeId,
                LogicalFolders = relative.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                Filename = file == null ? null : file.DocName,
                DisplayFilename = record.Request.SourceFilename,
                VersionId = version != null && version.Id.HasValue ? version.Id.Value : Guid.Empty,
                VersionNumber = version != null && version.VersionMajor.HasValue
                    ? version.VersionMajor.Value.ToString(CultureInfo.InvariantCulture) + ".0"
                    : null,
                ByteLength = record.Request.ByteLength,
                Sha256 = record.Request.Sha256.ToLowerInvariant(),
                CommittedAtUtc = utcNow,
                DeliverySchemaRevision = record.Request.DeliverySchemaRevision,
                FilingRuleRevision = definition.Catalog.FilingRevision,
                // The capture indexes the document at once and raises its capture workflow event.
                IndexingState = "indexed",
                WorkflowState = "queued"
            };
        }

        private static esParameters Parameters(Guid operationId, DateTime now, Guid lease, DateTime until)
        {
            var parameters = new esParameters();
            parameters.Add("id", operationId);
            parameters.Add("now", now);
            parameters.Add("lease", lease);
            parameters.Add("until", until);
            return parameters;
        }

        /// <summary>
        /// Runs the statements in the ambient transaction, if any, and returns the rows the first
        /// one changed.
        /// </summary>
        private static int Execute(string sql, esParameters parameters)
        {
            // SELECT @@ROWCOUNT is inserted right after the first ';', so it reports that
            // statement only; any later statements run, but their counts are not returned. Every
            // SQL passed here ends its first statement with ';'.
            return Convert.ToInt32(new esUtility().ExecuteScalar(esQueryType.Text,
                sql.Insert(sql.IndexOf(';') + 1, " SELECT @@ROWCOUNT AS Changed;"), parameters), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Swallowing IO and access errors keeps cleanup in UploadAsync's finally block from
        /// replacing the original exception.
        /// </summary>
        private static void TryDelete(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static string Sha256Hex(byte[] bytes)
        {
            using (var sha = SHA256.Create())
                return ToHex(sha.ComputeHash(bytes));
        }

        /// <summary>
        /// Two lowercase digits per byte, so a 32-byte SHA-256 hash becomes the same 64-character
        /// form that ValidateRequest requires.
        /// </summary>
        private static string ToHex(byte[] bytes)
        {
            var text = new StringBuilder(bytes.Length * 2);
            foreach (byte value in bytes)
                text.Append(value.ToString("x2", CultureInfo.InvariantCulture));
            return text.ToString();
        }
    }
}
