using System.Security.Cryptography;
using System.Text.Json;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Storage;

public sealed partial class ExecutionJournal
{
    /// <summary>The store the command output spool writes to.</summary>
    public StateDirectories Store => new(OutputDirectory().Path);

    /// <summary>
    /// Stores a command's result, protected for the current Windows user. A first result needs an accepted command;
    /// a rewrite must replace exactly <paramref name="previous"/>. The command stops counting as possibly running once
    /// its termination is confirmed.
    /// </summary>
    private void SaveResult(string commandId, ProcessResult result, ProcessResult? previous)
    {
        ProtocolEncoding.RequireId(commandId);
        lock (gate)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            using var transaction = connection.BeginTransaction();
            ExecutionReceipt stored;
            using (var existing = Query("SELECT claims,state,result FROM commands WHERE id=$id", transaction, ("$id", commandId)))
            using (var reader = existing.ExecuteReader())
                stored = reader.Read() ? DecodeReceipt(reader) : throw new InvalidDataException("receipt_missing");
            // Compared as serialized JSON, since a result read back holds new array instances.
            if (previous is null ? stored.State != "accepted"
                : !JsonSerializer.SerializeToUtf8Bytes(stored.Result).AsSpan().SequenceEqual(JsonSerializer.SerializeToUtf8Bytes(previous)))
                throw new InvalidOperationException("receipt_state_conflict");
            var bytes = JsonSerializer.SerializeToUtf8Bytes(result);
            byte[] sealedResult;
            try { sealedResult = ProtectedData.Protect(bytes, Entropy, DataProtectionScope.CurrentUser); }
            finally { CryptographicOperations.ZeroMemory(bytes); }
            using var update = Query("UPDATE commands SET state='completed',result=$result,may_still_run=$running WHERE id=$id", transaction,
                ("$result", sealedResult), ("$running", result.TerminationConfirmed ? 0 : 1), ("$id", commandId));
            update.ExecuteNonQuery();
            transaction.Commit();
        }
    }
}
