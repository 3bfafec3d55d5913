/*
 * Stores a bulk move or copy request as job, item and active-document rows, then advances it one
 * item at a time through the Pending, Working, Committed, Complete and Failed states. Enqueue
 * validates and fingerprints the request, serialises submissions per owner with a
 * transaction-owned app lock, and writes everything in one transaction. ProcessNext picks a due
 * job, claims it with a session-owned app lock, and hands it to ProcessClaimed, which moves one
 * item forward, runs the executor, and settles the item from the file journal's answer. Settle is
 * where items reach Complete or Failed, and it also frees the document and stamps job completion.
 * Recent and Get read those rows back as receipts with per-state counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>Persists a move/copy batch as a durable database queue that a worker
    /// processes one item at a time.</summary>
    public static class DocumentTransferJobs
    {
        /// <summary>
        /// Upper bound on items in one job, enforced by Enqueue.
        /// </summary>
        public const int MaxItems = 1000;
        /// <summary>
        /// Stored in the item State column; SQL text elsewhere uses the same literals, e.g. State
        /// IN (0,1,2) means still open and IN (2,4) means committed. Committed means the executor
        /// stored a result but the file journal has not yet been finished.
        /// </summary>
        private const byte Pending = 0, Working = 1, Committed = 2, Failed = 3, Complete = 4;

        /// <summary>
        /// Accepted is also returned when the same id is resubmitted with an identical request;
        /// Conflict when the id exists with another owner or fingerprint; Busy when the owner lock
        /// times out, the owner has five open jobs, or a bulk insert hits a duplicate key.
        /// </summary>
        public enum Submission { Accepted, Conflict, Busy }
        public sealed class Item { public Guid DocumentId { get; set; } public string Name { get; set; } public string ReviewToken { get; set; } }
        /// <summary>
        /// Completed counts Committed and Complete items, and NeedsAttention counts Failed ones;
        /// Finished is true once the job row has a completion time.
        /// </summary>
        public sealed class Receipt
        {
            public Guid Id { get; internal set; } public bool IsCopy { get; internal set; } public DateTime CreatedUtc { get; internal set; }
            public bool Finished { get; internal set; } public int Total { get; internal set; } public int Completed { get; internal set; }
            public int NeedsAttention { get; internal set; } public IList<ItemReceipt> Items { get; } = new List<ItemReceipt>();
        }
        public sealed class ItemReceipt
        {
            public Guid DocumentId { get; internal set; } public string Name { get; internal set; }
            public bool Finished { get; internal set; } public BulkOperationResult Outcome { get; internal set; }
        }

        /// <summary>
        /// Every early return leaves the transaction uncommitted, so disposing it rolls back any
        /// rows written and releases the owner lock.
        /// </summary>
        public static Submission Enqueue(Guid id, Guid owner, Guid catalog, string folder, bool copy, IList<Item> items)
        {
            // Names may be null or blank but not longer than 512 characters, review tokens must be
            // 64 hex digits, and duplicate document ids are rejected before any database work.
            if (id == Guid.Empty || owner == Guid.Empty || catalog == Guid.Empty || string.IsNullOrWhiteSpace(folder) || folder.Length > 4000
                || items == null || items.Count < 1 || items.Count > MaxItems || items.Any(i => i == null || i.DocumentId == Guid.Empty
                || i.Name?.Length > 512 || !IsReviewToken(i.ReviewToken)) || items.Select(i => i.DocumentId).Distinct().Count() != items.Count)
                throw new ArgumentException("Invalid document transfer request.");
            // Hashes the JSON of catalog, folder, copy flag and items, so item order and names
            // affect it; id and owner are left out and compared separately. The result is 64
            // uppercase hex characters, fitting the char(64) parameter.
            string fingerprint; using (SHA256 sha = SHA256.Create()) fingerprint = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(
                JsonConvert.SerializeObject(new { catalog, folder, copy, items })))).Replace("-", "");

            using (SqlConnection s = Open()) using (SqlTransaction tx = s.BeginTransaction())
            {
                // Waits up to 3000 ms; because the lock is owned by the transaction, commit or
                // rollback releases it.
                using (var lockCommand = Command(s,
                    "DECLARE @r int; EXEC @r=sys.sp_getapplock " +
                    "@Resource=@resource,@LockMode='Exclusive',@LockOwner='Transaction',@LockTimeout=3000; SELECT @r;", tx))
                {
                    lockCommand.Parameters.Add("@resource", SqlDbType.NVarChar, 255)
                        .Value = "CC:TransferOwner:" + owner.ToString("N");
                    // sp_getapplock returns a negative code when the lock is not granted, such as
                    // on timeout.
                    if (Convert.ToInt32(lockCommand.ExecuteScalar()) < 0) return Submission.Busy;
                }
                // UPDLOCK with HOLDLOCK keeps this id locked until the transaction ends, so a
                // concurrent submission of the same id waits here and then sees this row.
                using (var check = Command(s, "SELECT OwnerId, RequestHash FROM dbo.DocumentTransferJob WITH (UPDLOCK,HOLDLOCK) WHERE Id=@id", tx))
                {
                    AddId(check, "@id", id);
                    // An existing job is a replay: same owner and fingerprint gives Accepted
                    // without writing anything, anything else gives Conflict.
                    using (var r = check.ExecuteReader()) if (r.Read()) return r.GetGuid(0) == owner && r.GetString(1) == fingerprint
                        ? Submission.Accepted : Submission.Conflict;
                }
                // Counts unfinished jobs and inserts in one batch while the owner lock is held, so
                // two submissions cannot both pass the limit of five.
                using (var cmd = Command(s,
                    "IF (SELECT COUNT(*) FROM dbo.DocumentTransferJob " +
                    "WHERE OwnerId=@owner AND CompletedUtc IS NULL) >= 5\r\n    SELECT 0;\r\nELSE\r\nBEGIN\r\n" +
                    "    INSERT dbo.DocumentTransferJob (Id,OwnerId,TargetCatalogId,TargetFolder,IsCopy,RequestHash,CreatedUtc,NextWorkUtc)\r\n" +
                    "    VALUES(@id,@owner,@catalog,@folder,@copy,@hash,SYSUTCDATETIME(),SYSUTCDATETIME());\r\n    SELECT 1;\r\nEND;", tx))
                {
                    AddId(cmd, "@id", id); AddId(cmd, "@owner", owner); AddId(cmd, "@catalog", catalog);
                    cmd.Parameters.Add("@folder", SqlDbType.NVarChar, 4000).Value = folder;
                    cmd.Parameters.Add("@copy", SqlDbType.Bit).Value = copy;
                    cmd.Parameters.Add("@hash", SqlDbType.Char, 64).Value = fingerprint;
                    if (Convert.ToInt32(cmd.ExecuteScalar()) != 1) return Submission.Busy;
                }
                // One table feeds both bulk inserts; each insert picks its own columns through the
                // mappings.
                using (var rows = new DataTable())
                {
                    rows.Columns.Add("JobId", typeof(Guid)); rows.Columns.Add("OwnerId", typeof(Guid));
                    rows.Columns.Add("Ordinal", typeof(int)); rows.Columns.Add("DocumentId", typeof(Guid));
                    rows.Columns.Add("DisplayName", typeof(string)); rows.Columns.Add("ReviewToken", typeof(string));
                    rows.Columns.Add("State", typeof(byte));
                    for (int ordinal = 0; ordinal < items.Count; ordinal++)
                    {
                        var item = items[ordinal];
                        // The ordinal is the list position and fixes processing order; a blank
                        // name is replaced by the document id text.
                        rows.Rows.Add(id, owner, ordinal, item.DocumentId,
                            string.IsNullOrWhiteSpace(item.Name) ? item.DocumentId.ToString() : item.Name, item.ReviewToken, Pending);
                    }
                    try
                    {
                        // A duplicate-key error from either table (SQL Server errors 2601 and
                        // 2627) is reported as Busy and the whole request rolls back. Rows in the
                        // active table are removed by Settle as each item finishes.
                        BulkInsert(s, tx, "dbo.ActiveDocumentTransfer", rows, "JobId", "OwnerId", "DocumentId");
                        BulkInsert(s, tx, "dbo.DocumentTransferItem", rows,
                            "JobId", "Ordinal", "DocumentId", "DisplayName", "ReviewToken", "State");
                    }
                    catch (SqlException ex) when (ex.Number == 2601 || ex.Number == 2627)
                    { return Submission.Busy; }
                }
                tx.Commit(); return Submission.Accepted;
            }
        }

        private static void BulkInsert(SqlConnection session, SqlTransaction tx, string table, DataTable rows, params string[] columns)
        {
            // CheckConstraints makes the bulk copy enforce check constraints, which it skips by
            // default; passing the transaction keeps these rows in the same unit of work.
            using (var copy = new SqlBulkCopy(session, SqlBulkCopyOptions.CheckConstraints, tx))
            {
                copy.DestinationTableName = table;
                foreach (var column in columns) copy.ColumnMappings.Add(column, column);
                copy.WriteToServer(rows);
            }
        }

        /// <summary>
        /// Returns up to 30 jobs, unfinished ones first and then newest first; the inner join drops
        /// any job without items.
        /// </summary>
        public static IList<Receipt> Recent(Guid owner)
        {
            var list = new List<Receipt>();
            using (SqlConnection s = Open())
            using (var cmd = Command(s,
                ";WITH Recent AS (\r\nSELECT TOP (30) Id,IsCopy,CreatedUtc,CompletedUtc\r\n" +
                "FROM dbo.DocumentTransferJob WHERE OwnerId=@owner\r\n" +
                "ORDER BY CASE WHEN CompletedUtc IS NULL THEN 0 ELSE 1 END,CreatedUtc DESC,Id)\r\n" +
                "SELECT j.Id,j.IsCopy,j.CreatedUtc,j.CompletedUtc,\r\n" +
                "COUNT(i.JobId),SUM(CASE WHEN i.State IN (2,4) THEN 1 ELSE 0 END),SUM(CASE WHEN i.State=3 THEN 1 ELSE 0 END)\r\n" +
                "FROM Recent j JOIN dbo.DocumentTransferItem i ON i.JobId=j.Id\r\n" +
                "GROUP BY j.Id,j.IsCopy,j.CreatedUtc,j.CompletedUtc\r\n" +
                "ORDER BY CASE WHEN j.CompletedUtc IS NULL THEN 0 ELSE 1 END,j.CreatedUtc DESC,j.Id"))
            { AddId(cmd, "@owner", owner); using (var r = cmd.ExecuteReader()) while (r.Read()) list.Add(ReadReceipt(r)); }
            return list;
        }

        /// <summary>
        /// Returns null when the owner has no job with that id. With items, counts are built here
        /// from each item's state; without, the database groups them.
        /// </summary>
        public static Receipt Get(Guid owner, Guid id, bool includeItems = true)
        {
            using (SqlConnection s = Open())
            using (var cmd = Command(s, includeItems ?
                "SELECT j.Id,j.IsCopy,j.CreatedUtc,j.CompletedUtc,\r\n" +
                "i.DocumentId,i.DisplayName,i.State,i.Outcome\r\nFROM dbo.DocumentTransferJob j JOIN dbo.DocumentTransferItem i ON i.JobId=j.Id\r\n" +
                "WHERE j.OwnerId=@owner AND j.Id=@id ORDER BY i.Ordinal" :
                "SELECT j.Id,j.IsCopy,j.CreatedUtc,j.CompletedUtc,\r\n" +
                "COUNT(i.JobId),SUM(CASE WHEN i.State IN (2,4) THEN 1 ELSE 0 END),SUM(CASE WHEN i.State=3 THEN 1 ELSE 0 END)\r\n" +
                "FROM dbo.DocumentTransferJob j JOIN dbo.DocumentTransferItem i ON i.JobId=j.Id\r\n" +
                "WHERE j.OwnerId=@owner AND j.Id=@id GROUP BY j.Id,j.IsCopy,j.CreatedUtc,j.CompletedUtc"))
            {
                AddId(cmd, "@owner", owner); AddId(cmd, "@id", id);
                Receipt receipt = null;
                using (var r = cmd.ExecuteReader())
                {
                    // The grouped query yields at most one row.
                    if (!includeItems) return r.Read() ? ReadReceipt(r) : null;
                    while (r.Read())
                    {
                        // Job columns repeat on every item row, so the receipt is built from the
                        // first row with counts left at zero and incremented below.
                        if (receipt == null) receipt = ReadReceipt(r, false);
                        byte state = r.GetByte(6);
                        var outcome = r.IsDBNull(7) ? null :
                            JsonConvert.DeserializeObject<BulkOperationResult>(r.GetString(7));
                        receipt.Items.Add(new ItemReceipt { DocumentId = r.GetGuid(4), Name = r.GetString(5),
                            Finished = state == Complete || state == Failed, Outcome = outcome });
                        receipt.Total++;
                        if (state == Committed || state == Complete) receipt.Completed++;
                        if (state == Failed) receipt.NeedsAttention++;
                    }
                }
                return receipt;
            }
        }

        /// <summary>
        /// Finished is true when CompletedUtc is not null; the time is marked UTC because the
        /// reader returns an unspecified kind.
        /// </summary>
        private static Receipt ReadReceipt(SqlDataReader reader, bool includeCounts = true) => new Receipt {
            Id = reader.GetGuid(0), IsCopy = reader.GetBoolean(1),
            CreatedUtc = DateTime.SpecifyKind(reader.GetDateTime(2), DateTimeKind.Utc), Finished = !reader.IsDBNull(3),
            Total = includeCounts ? reader.GetInt32(4) : 0,
            Completed = includeCounts ? reader.GetInt32(5) : 0,
            NeedsAttention = includeCounts ? reader.GetInt32(6) : 0
        };

        /// <summary>
        /// Returns true once a job was claimed and handed to ProcessClaimed, even when that did
        /// nothing or failed, and false when no job is due or every candidate is claimed elsewhere.
        /// At most one job is handled per call.
        /// </summary>
        public static bool ProcessNext(Action<Exception> log)
        {
            var candidates = new List<Guid>();
            using (SqlConnection s = Open())
            using (var cmd = Command(s, "SELECT TOP(8) Id FROM dbo.DocumentTransferJob\r\n" +
                "WHERE CompletedUtc IS NULL AND NextWorkUtc<=SYSUTCDATETIME() ORDER BY NextWorkUtc,Id"))
            using (var r = cmd.ExecuteReader()) while (r.Read()) candidates.Add(r.GetGuid(0));
            if (candidates.Count == 0) return false;

            // Pooling is off for this connection, so disposing it closes the session and releases
            // its session-owned locks; the job stays claimed for the whole attempt.
            using (SqlConnection leader = Open(true)) foreach (var job in candidates)
            {
                using (var lockCommand = Command(leader,
                    "DECLARE @r int; EXEC @r=sys.sp_getapplock " +
                    "@Resource=@resource,@LockMode='Exclusive',@LockOwner='Session',@LockTimeout=0; SELECT @r;"))
                {
                    lockCommand.Parameters.Add("@resource", SqlDbType.NVarChar, 255)
                        .Value = "CC:DocumentTransfer:" + job.ToString("N");
                    // A zero timeout makes a claimed job fail fast, and the loop tries the next
                    // candidate.
                    if (Convert.ToInt32(lockCommand.ExecuteScalar()) < 0) continue;
                }
                try { ProcessClaimed(leader, job, log); }
                catch (OutOfMemoryException) { throw; }
                catch (Exception ex) { if (log != null) log(ex); Defer(leader, job); }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks one open item, preferring one already Working or Committed over the lowest-ordinal
        /// Pending one, so an interrupted item is resumed before new work starts. Nothing is
        /// changed when no open item exists.
        /// </summary>
        private static void ProcessClaimed(SqlConnection session, Guid job, Action<Exception> log)
        {
            Guid owner, catalog, document; string folder, review; bool copy; byte state; int ordinal;
            using (var cmd = Command(session,
                "SELECT TOP(1) j.OwnerId,j.TargetCatalogId,j.TargetFolder,j.IsCopy,\r\ni.Ordinal,i.DocumentId,i.ReviewToken,i.State\r\n" +
                "FROM dbo.DocumentTransferJob j JOIN dbo.DocumentTransferItem i WITH (READCOMMITTEDLOCK) ON i.JobId=j.Id\r\n" +
                "WHERE j.Id=@job AND j.CompletedUtc IS NULL AND i.State IN (0,1,2)\r\n" +
                "ORDER BY CASE WHEN i.State IN (1,2) THEN 0 ELSE 1 END, i.Ordinal"))
            {
                AddId(cmd, "@job", job);
                using (var r = cmd.ExecuteReader())
                {
                    if (!r.Read()) return;
                    owner = r.GetGuid(0); catalog = r.GetGuid(1); folder = r.GetString(2);
                    copy = r.GetBoolean(3); ordinal = r.GetInt32(4); document = r.GetGuid(5);
                    review = r.IsDBNull(6) ? null : r.GetString(6); state = r.GetByte(7);
                }
            }
            // Finish(true) is used after a commit and Finish(false) otherwise; a false return from
            // either leads to a TRANSFER_OUTCOME_UNKNOWN failure instead of a guess.
            var journal = new DocumentTransferFileJournal(session, job, ordinal);
            if (state == Committed) { FinishCommitted(session, job, ordinal, document, journal); return; }
            // A Working item here was interrupted earlier; if the journal finishes, the code skips
            // the Pending step and runs the transfer again.
            if (state == Working && !journal.Finish(false))
            {
                RecordUnconfirmedFile(session, job, ordinal, document, Working);
                return;
            }
            if (state == Pending)
            {
                // Moves only a Pending item, so if the row changed since it was read, zero rows
                // match and nothing runs.
                using (var cmd = Command(session, "UPDATE dbo.DocumentTransferItem SET State=1 WHERE JobId=@job AND Ordinal=@ordinal AND State=0"))
                {
                    AddId(cmd, "@job", job); cmd.Parameters.Add("@ordinal", SqlDbType.Int).Value = ordinal;
                    if (cmd.ExecuteNonQuery() != 1) return;
                }
            }
            var user = new User(); BulkOperationResult outcome;
            // Owner and destination are checked again because the job can run well after it was
            // submitted.
            if (!user.LoadByPrimaryKey(owner) || user.Disabled.GetValueOrDefault())
                outcome = DocumentTransferExecutor.Failure(document.ToString(), "NO_PERMISSION", "The account no longer has permission to transfer this document.");
            else if (!DocumentTransferDestination.CatalogOwnsPath(catalog, folder))
                outcome = DocumentTransferExecutor.Failure(document.ToString(), "INVALID_TARGET_FOLDER", "The destination is no longer available.");
            else outcome = DocumentTransferExecutor.Execute(user, document, catalog, folder, copy, true, review, null, log,
                successful => CommitReceipt(job, ordinal, successful), journal, () => LockItem(job, ordinal), null);

            // Reads the state again because CommitReceipt writes it through a separate connection;
            // READCOMMITTEDLOCK reads committed data with locks even when snapshot reads are
            // enabled.
            using (var cmd = Command(session, "SELECT State FROM dbo.DocumentTransferItem WITH (READCOMMITTEDLOCK) WHERE JobId=@job AND Ordinal=@ordinal"))
            { AddId(cmd, "@job", job); cmd.Parameters.Add("@ordinal", SqlDbType.Int).Value = ordinal; state = Convert.ToByte(cmd.ExecuteScalar()); }
            if (state == Committed) { FinishCommitted(session, job, ordinal, document, journal); return; }
            // Still Working means no result was committed, so an apparent success or unknown
            // outcome becomes TRANSFER_NOT_COMPLETED before the item fails.
            if (state == Working)
            {
                if (!journal.Finish(false))
                {
                    RecordUnconfirmedFile(session, job, ordinal, document, Working);
                    return;
                }
                if (outcome.Success || outcome.Code == "TRANSFER_OUTCOME_UNKNOWN")
                    outcome = DocumentTransferExecutor.Failure(document.ToString(), "TRANSFER_NOT_COMPLETED", "The transfer did not commit. The original document was retained.");
                Settle(session, job, ordinal, Working, Failed, outcome);
            }
        }

        /// <summary>
        /// Settles a Committed item as Complete while keeping its stored outcome, or as Failed when
        /// the journal cannot confirm the files.
        /// </summary>
        private static void FinishCommitted(SqlConnection session, Guid job, int ordinal, Guid document,
            DocumentTransferFileJournal journal)
        {
            if (journal.Finish(true))
                Settle(session, job, ordinal, Committed, Complete, null);
            else
                RecordUnconfirmedFile(session, job, ordinal, document, Committed);
        }

        /// <summary>
        /// Fails the item from the given state with TRANSFER_OUTCOME_UNKNOWN, so it is not run
        /// again.
        /// </summary>
        private static void RecordUnconfirmedFile(SqlConnection session, Guid job, int ordinal, Guid document,
            byte state)
        {
            var outcome = DocumentTransferExecutor.Failure(document.ToString(),
                "TRANSFER_OUTCOME_UNKNOWN",
                "A transfer file could not be verified. Ask an administrator to check the original and destination before retrying.");
            Settle(session, job, ordinal, state, Failed, outcome);
        }

        /// <summary>
        /// The update changes nothing; its row count only confirms the item is still Working, and
        /// throws otherwise.
        /// </summary>
        private static void LockItem(Guid job, int ordinal)
        {
            var parameters = ReceiptParameters(job, ordinal);
            var rows = new EntitySpaces.Core.esUtility().ExecuteNonQuery(esQueryType.Text,
                "UPDATE dbo.DocumentTransferItem SET State=1 WHERE JobId=@job AND Ordinal=@ordinal AND State=1",
                parameters);
            if (rows != 1) throw new InvalidOperationException("The transfer item is no longer claimed.");
        }

        /// <summary>
        /// Working to Committed with the serialised outcome; throws if the item is no longer
        /// Working, so a lost claim never records a result.
        /// </summary>
        private static void CommitReceipt(Guid job, int ordinal, BulkOperationResult outcome)
        {
            var parameters = ReceiptParameters(job, ordinal);
            parameters.Add("outcome", JsonConvert.SerializeObject(outcome));
            var rows = new EntitySpaces.Core.esUtility().ExecuteNonQuery(esQueryType.Text,
                "UPDATE dbo.DocumentTransferItem SET State=2,Outcome=@outcome WHERE JobId=@job AND Ordinal=@ordinal AND State=1",
                parameters);
            if (rows != 1) throw new InvalidOperationException("The transfer result could not be stored with its document.");
        }

        private static EntitySpaces.Interfaces.esParameters ReceiptParameters(Guid job, int ordinal)
        {
            var parameters = new EntitySpaces.Interfaces.esParameters();
            parameters.Add("job", job);
            parameters.Add("ordinal", ordinal);
            return parameters;
        }

        /// <summary>
        /// Compare-and-set from expected to state; if the item moved, THROW fails the batch, the
        /// exception leaves the transaction uncommitted and it rolls back. A null result keeps the
        /// stored outcome through COALESCE. The same batch frees the item's active-document row and
        /// stamps CompletedUtc once no item is in states 0 to 2.
        /// </summary>
        private static void Settle(SqlConnection session, Guid job, int ordinal, byte expected, byte state, BulkOperationResult result)
        {
            using (var tx = session.BeginTransaction()) using (var cmd = Command(session,
                "UPDATE dbo.DocumentTransferItem\r\n" +
                "SET State=@state,Outcome=COALESCE(@outcome,Outcome)\r\n" +
                "WHERE JobId=@job AND Ordinal=@ordinal AND State=@expected;\r\n" +
                "IF @@ROWCOUNT<>1 THROW 51512,'The transfer item changed before completion.',1;\r\n" +
                "DELETE active FROM dbo.ActiveDocumentTransfer active\r\n" +
                "JOIN dbo.DocumentTransferItem i ON i.JobId=active.JobId AND i.DocumentId=active.DocumentId\r\n" +
                "WHERE i.JobId=@job AND i.Ordinal=@ordinal;\r\n" +
                "UPDATE dbo.DocumentTransferJob SET NextWorkUtc=SYSUTCDATETIME(),\r\n" +
                "CompletedUtc=CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.DocumentTransferItem WHERE JobId=@job AND State IN(0,1,2))\r\n" +
                "THEN SYSUTCDATETIME() ELSE NULL END WHERE Id=@job;", tx))
            {
                AddId(cmd, "@job", job); cmd.Parameters.Add("@ordinal", SqlDbType.Int).Value = ordinal;
                cmd.Parameters.Add("@state", SqlDbType.TinyInt).Value = state; cmd.Parameters.Add("@expected", SqlDbType.TinyInt).Value = expected;
                // A size of -1 declares nvarchar(max).
                cmd.Parameters.Add("@outcome", SqlDbType.NVarChar, -1).Value = result == null ? (object)DBNull.Value : JsonConvert.SerializeObject(result);
                cmd.ExecuteNonQuery(); tx.Commit();
            }
        }

        /// <summary>
        /// Sets the next try 30 seconds ahead; finished jobs are left alone.
        /// </summary>
        private static void Defer(SqlConnection session, Guid job)
        {
            using (var cmd = Command(session, "UPDATE dbo.DocumentTransferJob SET NextWorkUtc=DATEADD(second,30,SYSUTCDATETIME()) WHERE Id=@job AND CompletedUtc IS NULL"))
            { AddId(cmd, "@job", job); cmd.ExecuteNonQuery(); }
        }

        /// <summary>Deletes up to 100 jobs finished more than 30 days ago that no
        /// longer have transfer files.</summary>
        public static void DeleteExpiredReceipts()
        {
            using (SqlConnection session = Open())
            using (var command = Command(session,
                "DELETE TOP (100) j FROM dbo.DocumentTransferJob j\r\n" +
                "WHERE j.CompletedUtc<DATEADD(day,-30,SYSUTCDATETIME())\r\n" +
                "AND NOT EXISTS (SELECT 1 FROM dbo.DocumentTransferFile f WHERE f.JobId=j.Id)"))
                command.ExecuteNonQuery();
        }


        /// <summary>
        /// Accepts exactly 64 hex digits in either case.
        /// </summary>
        private static bool IsReviewToken(string token) => token != null && token.Length == 64 && token.All(Uri.IsHexDigit);

        /// <summary>
        /// Five-second connect timeout; Enlist false keeps the connection out of any ambient
        /// transaction, and pooling is off only for claim sessions.
        /// </summary>
        private static SqlConnection Open(bool claimSession = false)
        {
            var builder = new SqlConnectionStringBuilder(esConfigSettings.DefaultConnection.ConnectionString)
            { ConnectTimeout = 5, Pooling = !claimSession, Enlist = false };
            var connection = new SqlConnection(builder.ConnectionString);
            try { connection.Open(); return connection; }
            catch { connection.Dispose(); throw; }
        }

        /// <summary>
        /// Each command times out after 15 seconds and joins the given transaction, if any.
        /// </summary>
        private static SqlCommand Command(SqlConnection session, string sql, SqlTransaction tx = null)
        {
            var command = session.CreateCommand();
            command.CommandText = sql; command.CommandTimeout = 15; command.Transaction = tx;
            return command;
        }

        private static void AddId(SqlCommand command, string name, Guid value) =>
            command.Parameters.Add(name, SqlDbType.UniqueIdentifier).Value = value;
    }
}
