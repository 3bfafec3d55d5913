/*
 * Keeps a durable SQLite journal of signed commands for one enrolled target, so that each command
 * is accepted once, its result survives a crash, and finished receipts can be uploaded and later
 * aged out. The constructor takes an exclusive lock file, opens the database in the protected
 * state directory, creates the schema and pins the target on first use. TryAccept records a
 * command and advances the per-session sequence, and RecoverInterrupted settles rows left behind
 * by a process that is gone. Pending and MarkUploaded drive upload. After construction, every
 * public operation except OutputDirectory serialises on one gate object and shares the single
 * connection.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;
using Microsoft.Data.Sqlite;

namespace Dravobex.Diagnostics.Core.Storage;

public sealed partial class ExecutionJournal : IDisposable
{
    /// <summary>
    /// Guards the connection and the disposed flag; Monitor locks are reentrant, which
    /// RecoverInterrupted relies on when it calls Read while already holding this lock.
    /// </summary>
    private readonly object gate = new();
    /// <summary>
    /// Set only when this instance opened agent.lock itself; it stays null when the caller passes
    /// an already held lock, and this class never disposes that stream.
    /// </summary>
    private readonly FileStream? instanceLock;
    private readonly SqliteConnection connection;
    private readonly Target target;
    private readonly ProtectedStateDirectory directory;
    private bool disposed;
    /// <summary>
    /// Live database pages are capped at 201,326,592 bytes (192 MiB), and receipts become eligible
    /// for purge once they are seven days (604,800 seconds) older than a newly accepted command.
    /// </summary>
    private const long MaximumOccupiedBytes = 201_326_592, ReceiptRetentionSeconds = 7 * 24 * 60 * 60;
    /// <summary>
    /// Extra entropy for DPAPI protection of stored results; Unprotect must be given the same
    /// bytes, so changing them makes existing results unreadable.
    /// </summary>
    private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("Dravobex.Diagnostics.ExecutionJournal.v1");

    public ExecutionJournal(ProtectedStateDirectory directory, Target target) : this(directory,target,null) {}
    internal ExecutionJournal(ProtectedStateDirectory directory, Target target, FileStream? heldAgentLock)
    {
        foreach (var value in new[]{target.CustomerId,target.InstallationId,target.EnrollmentId}) ProtocolEncoding.RequireId(value);
        this.target = target;
        this.directory = directory;
        // A lock passed in by the caller must be readable and must be this directory's agent.lock,
        // compared case-insensitively, so the journal never runs under another directory's lock.
        if (heldAgentLock is not null && (!heldAgentLock.CanRead ||
            !StringComparer.OrdinalIgnoreCase.Equals(heldAgentLock.Name, directory.File("agent.lock"))))
            throw new InvalidDataException("journal_lock_mismatch");
        // FileShare.None makes any second open of agent.lock fail while this stream is held, so
        // only one journal per directory can be active at a time.
        instanceLock = heldAgentLock is null
            ? new FileStream(directory.File("agent.lock"),FileMode.OpenOrCreate,FileAccess.ReadWrite,FileShare.None)
            : null;
        // Pooling is off so that disposing the connection releases the database file instead of
        // keeping it in a pool.
        connection = new SqliteConnection(new SqliteConnectionStringBuilder{
            DataSource=directory.File("execution.db"),Mode=SqliteOpenMode.ReadWriteCreate,
            Pooling=false,DefaultTimeout=5}.ToString());
        try
        {
            // Calls File on SQLite's side-file names only for its checks: if one of these files
            // already exists as a reparse point, the constructor aborts before SQLite opens it.
            directory.File("execution.db-wal");directory.File("execution.db-shm");directory.File("execution.db-journal");
            connection.Open();
            using var command = connection.CreateCommand();
            // WAL mode with synchronous=FULL makes each commit durable. The enrollment and
            // retention tables hold at most one row each through CHECK(id=1), the retention cutoff
            // is seeded at 0, and UNIQUE(session,sequence) backs the replay check.
            command.CommandText = "PRAGMA journal_mode=WAL; PRAGMA synchronous=FULL; PRAGMA foreign_keys=ON; PRAGMA max_page_count=65536; PRAGMA journal_size_limit=8388608; PRAGMA wal_autocheckpoint=256; CREATE TABLE IF NOT EXISTS enrollment (id INTEGER PRIMARY KEY CHECK(id=1), binding TEXT NOT NULL); CREATE TABLE IF NOT EXISTS commands (id TEXT PRIMARY KEY, session TEXT NOT NULL, sequence INTEGER NOT NULL, digest TEXT NOT NULL, claims TEXT NOT NULL, state TEXT NOT NULL, result BLOB, uploaded INTEGER NOT NULL DEFAULT 0, may_still_run INTEGER NOT NULL DEFAULT 1, owner_pid INTEGER NOT NULL, owner_started INTEGER NOT NULL, UNIQUE(session,sequence)); CREATE TABLE IF NOT EXISTS sequences (session TEXT PRIMARY KEY, maximum INTEGER NOT NULL); CREATE TABLE IF NOT EXISTS retention (id INTEGER PRIMARY KEY CHECK(id=1), reject_before INTEGER NOT NULL); INSERT OR IGNORE INTO retention(id,reject_before) VALUES(1,0);";
            command.ExecuteNonQuery();
            // The serialized target is the enrollment binding. The first open stores it, and a
            // later open with a different target throws journal_enrollment_mismatch, so one
            // database never mixes targets.
            var binding = JsonSerializer.Serialize(target);
            using var transaction = connection.BeginTransaction();
            using var existing = Query("SELECT binding FROM enrollment WHERE id=1",transaction);
            if (existing.ExecuteScalar() is not string current)
            {
                using var insert = Query("INSERT INTO enrollment(id,binding) VALUES(1,$binding)",transaction,("$binding",binding));
                insert.ExecuteNonQuery();
            }
            else if (current != binding) throw new InvalidDataException("journal_enrollment_mismatch");
            transaction.Commit();
        }
        catch { connection.Dispose();instanceLock?.Dispose();throw; }
    }
    public bool TryAccept(CommandClaims claims)
    {
        ExecutionVerifier.AssertTarget(claims,target);
        ProtocolEncoding.RequireId(claims.CommandId);ProtocolEncoding.RequireId(claims.SessionId);ProtocolEncoding.RequireDigest(claims.PayloadSha256);
        // The sequence must lie between 1 and 2^53−1, the largest integer a double represents
        // exactly.
        if (claims.Sequence is < 1 or > 9007199254740991) throw new InvalidDataException("invalid_sequence");
        if (claims.IssuedAt < 0) throw new InvalidDataException("invalid_command_time");
        lock (gate)
        {
            ObjectDisposedException.ThrowIf(disposed,this);
            using var transaction = connection.BeginTransaction();
            // An id already present is treated as a retry. Identical claims return false without
            // changing anything, while different claims under the same id throw. This check runs
            // before the may_still_run check, so a retry is answered even while other work is
            // outstanding.
            using (var existing = Query("SELECT claims FROM commands WHERE id=$id",transaction,("$id",claims.CommandId)))
                if (existing.ExecuteScalar() is string json)
                {
                    if (ProtocolEncoding.ReadStrict<CommandClaims>(Encoding.UTF8.GetBytes(json))!=claims) throw new InvalidDataException("receipt_id_conflict");
                    return false;
                }
            // New rows start with may_still_run=1 from the column default, so each accepted
            // command blocks the next acceptance until its flag is cleared.
            using var active = Query("SELECT COUNT(*) FROM commands WHERE may_still_run=1",transaction);
            if ((long)active.ExecuteScalar()! > 0) throw new InvalidOperationException("execution_reconciliation_required");
            // Retention and size limits run inside the same transaction, so a command rejected
            // later in this method rolls back any purge it triggered.
            PrepareCapacity(claims.IssuedAt,transaction);
            using var current = Query("SELECT maximum FROM sequences WHERE session=$session",transaction,("$session",claims.SessionId));
            // With a stored maximum of 5, sequence 5 throws sequence_replayed, while sequence 6 is
            // accepted and the upsert below stores it as the new maximum. A session with no row
            // accepts any valid sequence.
            if (current.ExecuteScalar() is long maximum && claims.Sequence <= maximum) throw new InvalidDataException("sequence_replayed");
            // The owner's pid together with its start time lets recovery tell a live owner apart
            // from a process that merely reused the pid.
            using var process = Process.GetCurrentProcess();
            using var insert = Query("INSERT INTO commands(id,session,sequence,digest,claims,state,owner_pid,owner_started) VALUES($id,$session,$sequence,$digest,$claims,'accepted',$pid,$started)",transaction,("$id",claims.CommandId),("$session",claims.SessionId),("$sequence",claims.Sequence),("$digest",claims.PayloadSha256),("$claims",JsonSerializer.Serialize(claims)),("$pid",process.Id),("$started",process.StartTime.ToUniversalTime().Ticks));
            insert.ExecuteNonQuery();
            using var sequence = Query("INSERT INTO sequences(session,maximum) VALUES($session,$sequence) ON CONFLICT(session) DO UPDATE SET maximum=excluded.maximum",transaction,("$session",claims.SessionId),("$sequence",claims.Sequence));
            sequence.ExecuteNonQuery();
            transaction.Commit();
            return true;
        }
    }
    /// <summary>
    /// Rejects commands issued before the stored cutoff, then moves the cutoff forward only, to
    /// seven days before issuedAt rounded down to the hour: issuedAt 1,000,000 gives 395,200, which
    /// rounds to 392,400. Advancing the cutoff deletes uploaded, finished rows issued before it and
    /// any sequence rows left with no commands; a deleted command replayed later still fails
    /// because its issue time is below the cutoff. While live pages exceed the cap, it then clears
    /// the oldest uploaded, finished result, and throws once none remain.
    /// </summary>
    private void PrepareCapacity(long issuedAt,SqliteTransaction transaction)
    { using var get=Query("SELECT reject_before FROM retention WHERE id=1",transaction);var old=(long)get.ExecuteScalar()!;if(issuedAt<old)throw new InvalidDataException("command_history_retired");var next=Math.Max(0,issuedAt-ReceiptRetentionSeconds)/3600*3600;if(next>old){using var set=Query("UPDATE retention SET reject_before=$cutoff WHERE id=1",transaction,("$cutoff",next));set.ExecuteNonQuery();using var purge=Query("DELETE FROM commands WHERE uploaded=1 AND may_still_run=0 AND json_extract(claims,'$.iat') < $cutoff",transaction,("$cutoff",next));purge.ExecuteNonQuery();using var cleanup=Query("DELETE FROM sequences WHERE NOT EXISTS (SELECT 1 FROM commands WHERE commands.session=sequences.session)",transaction);cleanup.ExecuteNonQuery();}for(;OccupiedBytes(transaction)>MaximumOccupiedBytes;){using var clear=Query("UPDATE commands SET result=NULL WHERE id=(SELECT id FROM commands WHERE uploaded=1 AND may_still_run=0 AND result IS NOT NULL ORDER BY rowid LIMIT 1)",transaction);if(clear.ExecuteNonQuery()==0)throw new InvalidOperationException("local_result_storage_full");}}
    /// <summary>
    /// Counts only pages in use, leaving out free-list pages.
    /// </summary>
    private long OccupiedBytes(SqliteTransaction transaction)
    {
        using var command=Query("SELECT (page_count-freelist_count)*page_size FROM pragma_page_count(), pragma_freelist_count(), pragma_page_size()",transaction);return(long)command.ExecuteScalar()!; // no file APIs
    }
    /// <summary>
    /// Each call builds the Output subdirectory again, which creates it or re-validates its ACL.
    /// </summary>
    public ProtectedStateDirectory OutputDirectory()=>new(Path.Combine(directory.Path,"Output"));
    /// <summary>
    /// Passes no previous result, unlike recovery, which re-saves a stored result.
    /// </summary>
    public void Complete(string commandId,ProcessResult result)=>SaveResult(commandId,result,null);
    public ExecutionReceipt? Read(string commandId)
    {
        ProtocolEncoding.RequireId(commandId);
        // Returns null for an unknown id and runs in autocommit, outside any transaction.
        lock(gate){ObjectDisposedException.ThrowIf(disposed,this);using var command=Query("SELECT claims,state,result FROM commands WHERE id=$id",null,("$id",commandId));using var reader=command.ExecuteReader();return reader.Read()?DecodeReceipt(reader):null;}
    }
    /// <summary>
    /// Gathers every row still accepted or flagged as possibly running, then settles them one at a
    /// time and returns how many it gathered, including rows left alone as resumable.
    /// </summary>
    public int RecoverInterrupted(Func<string,bool>? resumable=null)
    {
        lock (gate)
        {
            ObjectDisposedException.ThrowIf(disposed,this);
            var active = new List<(string Id,int Pid,long Started)>();
            using (var command=Query("SELECT id,owner_pid,owner_started FROM commands WHERE state='accepted' OR may_still_run=1",null))
            using (var reader=command.ExecuteReader()) while (reader.Read()) active.Add((reader.GetString(0),reader.GetInt32(1),reader.GetInt64(2)));
            foreach (var item in active)
            {
                try
                {
                    // GetProcessById throws ArgumentException when no process has that id, and
                    // that is taken to mean the owner is gone; a process with the same pid but a
                    // different start time also counts as gone. A live owner aborts recovery and
                    // leaves the remaining rows untouched.
                    using var process=Process.GetProcessById(item.Pid);
                    if (!process.HasExited && process.StartTime.ToUniversalTime().Ticks==item.Started) throw new InvalidOperationException("previous_execution_owner_still_alive");
                }
                catch (ArgumentException){}
                var receipt=Read(item.Id)??throw new InvalidDataException("receipt_missing");
                // Rows the caller reports as resumable stay accepted and unchanged. Any other
                // accepted row is completed with an outcome-unknown result, because no result was
                // ever persisted for it.
                if (receipt.State=="accepted" && resumable?.Invoke(item.Id)==true) continue;
                if (receipt.State=="accepted") Complete(item.Id,new ProcessResult("outcome-unknown",null,"","execution_interrupted_before_result_was_persisted",false,true,null,DateTimeOffset.UtcNow));
                else
                {
                    // A row that is past accepted but may still be running must already hold a
                    // result. That result is saved again with TerminationConfirmed set, and the
                    // stored result is passed as the previous value.
                    var result=receipt.Result??throw new InvalidDataException("completed_receipt_required");
                    SaveResult(item.Id,result with{TerminationConfirmed=true},result);
                }
            }
            return active.Count;
        }
    }
    /// <summary>
    /// Returns at most 100 unuploaded receipts in insertion order, including ones that have no
    /// result yet; the same rows come back until MarkUploaded changes them.
    /// </summary>
    public IReadOnlyList<ExecutionReceipt> Pending(){lock(gate){ObjectDisposedException.ThrowIf(disposed,this);using var command=Query("SELECT claims,state,result FROM commands WHERE uploaded=0 ORDER BY rowid LIMIT 100",null);using var reader=command.ExecuteReader();List<ExecutionReceipt>values=new();while(reader.Read())values.Add(DecodeReceipt(reader));return values;}}
    /// <summary>
    /// Only a row that already has a result can be marked. An unknown id or a row without a result
    /// throws, while marking the same row again succeeds.
    /// </summary>
    public void MarkUploaded(string commandId){ProtocolEncoding.RequireId(commandId);lock(gate){ObjectDisposedException.ThrowIf(disposed,this);using var command=Query("UPDATE commands SET uploaded=1 WHERE id=$id AND result IS NOT NULL",null,("$id",commandId));if(command.ExecuteNonQuery()!=1)throw new InvalidOperationException("completed_receipt_required");}}
    private static ExecutionReceipt DecodeReceipt(SqliteDataReader reader)
    {
        var claims = ProtocolEncoding.ReadStrict<CommandClaims>(Encoding.UTF8.GetBytes(reader.GetString(0)));
        ProcessResult? result = null;
        if (!reader.IsDBNull(2))
        {
            // Results are stored encrypted with DPAPI under the current Windows user, so another
            // account cannot read them. The decrypted bytes are zeroed after parsing, even when
            // parsing throws.
            var bytes = ProtectedData.Unprotect((byte[])reader.GetValue(2),Entropy,DataProtectionScope.CurrentUser);
            try { result = ProtocolEncoding.ReadStrict<ProcessResult>(bytes); }
            finally { CryptographicOperations.ZeroMemory(bytes); }
        }
        return new ExecutionReceipt(claims,reader.GetString(1),result);
    }
    /// <summary>
    /// Builds a parameterised command that the caller owns and disposes; a null transaction makes
    /// it run in autocommit.
    /// </summary>
    private SqliteCommand Query(string sql,SqliteTransaction? transaction,params (string Name,object Value)[] parameters)
    { SqliteCommand c=connection.CreateCommand();c.CommandText=sql;c.Transaction=transaction;foreach((string n,object v)in parameters)c.Parameters.AddWithValue(n,v);return c; }
    /// <summary>
    /// Calling Dispose more than once is harmless. Taking the gate means no call that holds it can
    /// see the connection close partway through, and later calls throw ObjectDisposedException.
    /// </summary>
    public void Dispose(){lock(gate){if(disposed)return;disposed=true;connection.Dispose();instanceLock?.Dispose();}}
}
