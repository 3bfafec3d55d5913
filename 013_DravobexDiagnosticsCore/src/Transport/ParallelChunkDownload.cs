namespace Dravobex.Diagnostics.Core.Transport;

using System.Collections.Concurrent;

/// <summary>Downloads authenticated chunks concurrently while committing them sequentially.</summary>
public static class ParallelChunkDownload {
  /// <summary>Conservative concurrency shared by Phase 4c clients.</summary>
  public const int DefaultParallelism = 4;

  /// <summary>Downloads authenticated chunks in any order and commits them sequentially.</summary>
  /// <param name="byteLength">Total verified object size in bytes.</param>
  /// <param name="chunkSize">Authenticated chunk size in bytes.</param>
  /// <param name="committed">First byte already committed locally; callers pass a chunk boundary.</param>
  /// <param name="parallelism">Maximum number of concurrent verified chunk requests.</param>
  /// <param name="file">Local staging file being completed.</param>
  /// <param name="readChunk">Authenticated chunk reader, called concurrently for distinct offsets.</param>
  /// <param name="commit">Sequential durable/progress commit called with the next committed byte.</param>
  /// <param name="token">Cancels pending transport and prevents further commits.</param>
  /// <returns>Next byte that should be committed or signed for progress.</returns>
  // NOLINTNEXTLINE(readability-function-cognitive-complexity): fan-out plus monotonic commit frontier are intentionally co-located.
  public static async Task<long> RunAsync(
      long byteLength,
      int chunkSize,
      long committed,
      int parallelism,
      Stream file,
      Func<long, CancellationToken, Task<byte[]>> readChunk,
      Func<long, Task> commit,
      CancellationToken token) {
    // The resume point must sit on a chunk boundary inside the object, and the number of chunks
    // must stay below the plan's MaximumChunks.
    if (chunkSize is <= 0 or > Dravobex.Diagnostics.Core.Protocol.FileTransfer.PartBytes || byteLength < 0 || checked((int)(byteLength / chunkSize))
        >= Dravobex.Diagnostics.Core.Protocol.IDownloadInstallPlanExecutor.MaximumChunks
        || committed < 0 || committed > byteLength || committed % chunkSize != 0
        || parallelism < 1 || file is null || readChunk is null || commit is null) {
      throw new ArgumentOutOfRangeException(nameof(parallelism));
    }
    var pending = new Dictionary<long, Task<byte[]>>();
    // A linked source lets one failed chunk cancel its sibling reads without cancelling the
    // caller's token.
    using var stop = CancellationTokenSource.CreateLinkedTokenSource(token);
    long next = committed, issue = committed;
    var active = 0;
    object guard = new();
    using var slots = new SemaphoreSlim(parallelism);
    try {
      while (true) {
        while (true) {
          lock (guard) {
            if (active >= parallelism || issue >= byteLength) {
              break;
            }
          }
          await slots.WaitAsync(stop.Token).ConfigureAwait(false);
          long offset;
          lock (guard) {
            offset = issue;
            // The last chunk may be short. For example, 600,000 bytes in 262,144-byte chunks
            // issues offsets 0, 262,144 and 524,288, and the last one covers 75,712 bytes.
            issue += Math.Min(chunkSize, byteLength - issue);
            active++;
          }
          // Only this loop touches pending. readChunk runs on the pool, so a slow synchronous
          // reader cannot stall issuing.
          pending[offset] = Task.Run(() => readChunk(offset, stop.Token), stop.Token);
        }
        // No entry for next means every byte was issued and consumed. An empty or fully committed
        // object returns here without calling commit.
        if (!pending.TryGetValue(next, out var download)) {
          break;
        }
        byte[] content;
        try {
          content = await download.ConfigureAwait(false);
        } finally {
          // The slot is freed even when the read faulted, so the catch below can still drain the
          // remaining tasks.
          pending.Remove(next);
          lock (guard) {
            active--;
          }
          slots.Release();
        }
        var expected = Math.Min(chunkSize, byteLength - next);
        if (content.Length != expected) {
          throw new InvalidDataException("artifact_chunk_diverged");
        }
        file.Position = next;
        await file.WriteAsync(content, stop.Token).ConfigureAwait(false);
        next += expected;
        // commit sees strictly increasing chunk ends, and each one arrives only after its bytes
        // were written at their own offset.
        await commit(next).ConfigureAwait(false);
        if (next == byteLength && byteLength % chunkSize != 0) {
          break;
        }
      }
    } catch {
      // Cancel first, then wait for every outstanding read so none is still running once the
      // exception leaves. Their own errors are dropped in favour of the first one.
      await stop.CancelAsync().ConfigureAwait(false);
      try {
        await Task.WhenAll(pending.Values).ConfigureAwait(false);
      } catch {
      }
      throw;
    }
    return next;
  }
}
