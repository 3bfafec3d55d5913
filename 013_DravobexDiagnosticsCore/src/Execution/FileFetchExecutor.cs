/*
 * Turns a fetch command into an upload of one file, or of a folder packed as a zip, to the
 * transfer service. PrepareAsync opens the source as the command's privilege identity, hashes it
 * into 8 MiB parts, builds a manifest and saves it as state on disk. TransferAsync then begins the
 * transfer, uploads the parts the service lacks through parallel workers, and seals it. RunAsync
 * and ResumeAsync are the entry points: RunAsync leaves the saved state behind only on a caller
 * cancellation, and ResumeAsync finishes such states later. Service calls go through
 * AuthorityAsync, which retries transient errors with growing delays.
 */
using System.IO.Compression;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text.Json;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Storage;
using Dravobex.Diagnostics.Core.Transport;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Win32.SafeHandles;

namespace Dravobex.Diagnostics.Core.Execution;

/// <summary>Fetches a file, or a folder packed as a zip, from the device and uploads it to the transfer service in parts.</summary>
public sealed partial class FileFetchExecutor(IFileTransferClient client, ProtectedStateDirectory directory,
    Target target, Func<string, PowerShellRunner>? runnerFactory, TimeProvider clock)
{
    /// <summary>
    /// Upper bound for the worker count; Parallelism is clamped into 1..8 before workers start.
    /// </summary>
    public const int MaximumParallelParts = 8;

    /// <summary>
    /// Default worker count; a value of 0 runs one worker, a value of 12 runs eight.
    /// </summary>
    internal int Parallelism { get; init; } = 6;
    /// <summary>
    /// Attempt n waits RetryDelays[min(n, 5)], so attempts 0 to 5 wait 1, 2, 4, 8, 16 and 30 s, and
    /// every later retry waits 30 s; there is no attempt cap.
    /// </summary>
    internal IReadOnlyList<TimeSpan> RetryDelays { get; init; } =
    [
        TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(4),
        TimeSpan.FromSeconds(8), TimeSpan.FromSeconds(16), TimeSpan.FromSeconds(30)
    ];
    /// <summary>
    /// A cached part URL is reused only while its expiry minus this margin is still after now: with
    /// expiry at 1000 and now at 940, 940 &gt; 940 is false and the URL is requested again.
    /// </summary>
    internal TimeSpan UrlRenewMargin { get; init; } = TimeSpan.FromSeconds(60);
    /// <summary>How long an interrupted transfer's saved progress outlives its deadline.</summary>
    internal static readonly long ResumeGraceSeconds = 3600;

    /// <summary>
    /// The id is checked by RequireId before it becomes part of a file name; the state lives in
    /// "&lt;id&gt;.json" inside the protected directory.
    /// </summary>
    private string StateFile(string commandId)
    {
        ProtocolEncoding.RequireId(commandId);
        return directory.File(commandId + ".json");
    }

    /// <summary>
    /// The packed folder for a command lives next to its state as "&lt;id&gt;.zip", under the same
    /// id check.
    /// </summary>
    private string ZipFile(string commandId)
    {
        ProtocolEncoding.RequireId(commandId);
        return directory.File(commandId + ".zip");
    }

    /// <summary>True while an interrupted transfer's saved state is still on disk, whatever the command's own state
    /// says.</summary>
    public bool HasSuspended(string commandId) => Guid.TryParseExact(commandId, "D", out _) && File.Exists(StateFile(commandId));

    /// <summary>The failed result for a fetch that cannot be run here.</summary>
    public static ProcessResult Unsupported(TimeProvider clock)
    {
        // Start and end are the same instant, and the two flags match the ones Finished passes.
        var now = clock.GetUtcNow();
        return new ProcessResult("failed", 1, "", "fetch_unsupported", false, true, now, now);
    }

    /// <summary>
    /// Two tokens let the catches tell a caller cancellation, which may suspend, from an execution
    /// timeout; when both are cancelled the caller filter is tested first and wins.
    /// </summary>
    public async Task<ProcessResult> RunAsync(CommandClaims claims, CommandPayload payload,
        CancellationToken callerToken, CancellationToken executionToken)
    {
        // Thrown before the try, so a missing fetch request propagates to the caller and no
        // cleanup is attempted.
        var fetch = payload.Fetch ?? throw new InvalidDataException("fetch_payload_required");
        var startedAt = clock.GetUtcNow();
        try
        {
            var (state, handle) = await PrepareAsync(claims, payload, fetch, startedAt, executionToken);
            ProcessResult result;
            // The source handle is released before Cleanup deletes the state and any packed zip.
            using (handle)
            {
                result = await TransferAsync(state, handle, executionToken);
            }
            // On success the saved state, zip and staging file are removed so HasSuspended turns
            // false.
            Cleanup(claims.CommandId);
            return result;
        }
        catch (FetchFailedException ex)
        {
            Cleanup(claims.CommandId);
            return Failed(ex.Message, startedAt);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // IO or access errors that escape the mapping in PrepareAsync, such as failed reads
            // while hashing, end as fetch_source_unreadable.
            Cleanup(claims.CommandId);
            return Failed("fetch_source_unreadable", startedAt);
        }
        // A caller cancellation: a transfer whose state was saved is suspended for the resume pass.
        catch (OperationCanceledException) when (callerToken.IsCancellationRequested)
        {
            // The state file is written only after hashing, so a cancellation during packing or
            // hashing finds no state and reports cancelled instead of suspending.
            if (HasSuspended(claims.CommandId)) throw new FetchSuspendedException("fetch_suspended");
            return Finished("cancelled", null, "", "", startedAt);
        }
        catch (OperationCanceledException) when (executionToken.IsCancellationRequested)
        {
            // A timeout removes the state, so the resume pass never picks the command up again.
            Cleanup(claims.CommandId);
            return Finished("timed-out", null, "", "fetch_timed_out", startedAt);
        }
    }

    /// <summary>Finishes the transfers whose saved state is still on disk: each accepted command is resumed or failed,
    /// and its state is removed. The source is re-opened on every attempt.</summary>
    public async Task ResumeAsync(ExecutionJournal journal, CancellationToken token)
    {
        // With no protected directory there is no saved state to resume.
        if (!Directory.Exists(directory.Path)) return;
        // Snapshotted with ToArray because Cleanup deletes files from this directory while the
        // loop runs.
        foreach (var stateFile in Directory.EnumerateFiles(directory.Path, "*.json", SearchOption.TopDirectoryOnly).ToArray())
        {
            // The file name without ".json" is the command id that RunAsync saved it under.
            var commandId = Path.GetFileNameWithoutExtension(stateFile);
            // Files whose names are not GUIDs in "D" form are neither read nor deleted.
            if (!Guid.TryParseExact(commandId, "D", out _)) continue;
            FetchState state;
            try { state = ReadState(commandId); }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or InvalidDataException or JsonException)
            {
                // An accepted receipt must still be answered, or it never reaches a terminal state.
                if (journal.Read(commandId) is { State: "accepted" } stranded)
                    journal.Complete(commandId, Failed("fetch_state_unreadable", clock.GetUtcNow()));
                // An unreadable or inconsistent state file is removed whatever the journal holds.
                Cleanup(commandId);
                continue;
            }
            var recorded = journal.Read(commandId);
            // Commands the journal no longer holds as accepted, such as those already completed or
            // unknown, only lose their saved state.
            if (recorded is null || recorded.State != "accepted") { Cleanup(commandId); continue; }
            // The original start time is kept so the reported run spans the interruption.
            var startedAt = DateTimeOffset.FromUnixTimeMilliseconds(state.StartedAtMilliseconds);
            // Deadline is IssuedAt + TimeoutSeconds + 3600: issued at 1000 with a 600 s timeout
            // gives 5200, so a resume at 5201 fails as fetch_interrupted, as does any resume at or
            // after the manifest expiry of IssuedAt + 604800.
            var now = clock.GetUtcNow().ToUnixTimeSeconds();
            ProcessResult result;
            // The command's deadline, extended by the resume grace, and the manifest's expiry bound an interrupted
            // attempt.
            if (now > state.Deadline || now >= state.Manifest.ExpiresAt)
                result = Failed("fetch_interrupted", startedAt);
            else
                try
                {
                    // The source is not rehashed here; TransferAsync compares the parts the
                    // service already holds with the saved part hashes.
                    using var handle = OpenSource(state);
                    result = await TransferAsync(state, handle, token);
                }
                catch (FetchFailedException ex) { result = Failed(ex.Message, startedAt); }
                catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
                { result = Failed("fetch_source_unreadable", startedAt); }
                catch (OperationCanceledException) when (token.IsCancellationRequested) { throw new FetchSuspendedException("fetch_suspended"); }
            // Reached for every state that got a result; a FetchSuspendedException, or any other
            // escaping error, ends the loop and leaves this and the remaining state files for a
            // later pass.
            journal.Complete(commandId, result);
            Cleanup(commandId);
        }
    }

    /// <summary>
    /// Checks the target, opens the reading identity, classifies the path, packs folders, opens and
    /// hashes the source, then saves the state; on success the caller owns the returned handle.
    /// </summary>
    private async Task<(FetchState State, SafeFileHandle Handle)> PrepareAsync(CommandClaims claims, CommandPayload payload,
        FetchRequest fetch, DateTimeOffset startedAt, CancellationToken token)
    {
        // The target is checked before the identity is opened or any file is touched.
        ExecutionVerifier.AssertTarget(claims, target);
        WindowsExecutionIdentity identity;
        // Without a factory a plain PowerShellRunner supplies the identity; any failure except
        // cancellation becomes fetch_reader_unavailable.
        try { identity = (runnerFactory ?? (_ => new PowerShellRunner())).Invoke(claims.Privilege).OpenIdentity(claims.Privilege); }
        catch (Exception ex) when (ex is not OperationCanceledException) { throw new FetchFailedException("fetch_reader_unavailable", ex); }
        // The identity is disposed when PrepareAsync returns; handles opened while impersonating
        // it stay open.
        using var _ = identity;
        string source;
        FileAttributes attributes;
        // Attributes are read as the reading identity, so a path that identity cannot see reports
        // not found or access denied.
        try { attributes = AsReader(identity, () => File.GetAttributes(fetch.Path)); }
        catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException) { throw new FetchFailedException("fetch_source_not_found"); }
        catch (Exception ex) when (ex is UnauthorizedAccessException) { throw new FetchFailedException("fetch_access_denied"); }
        catch (Exception ex) when (ex is IOException or ArgumentException or NotSupportedException) { throw new FetchFailedException("fetch_source_unreadable"); }
        var temporary = false;
        string name;
        if ((attributes & FileAttributes.Directory) != 0)
        {
            // A folder is fetched only when the request asks for "zip" packing; any other value
            // fails.
            if (fetch.Folder != "zip") throw new FetchFailedException("fetch_source_is_folder");
            source = ZipFile(claims.CommandId);
            temporary = true;
            // Trimming the trailing separator makes "C:\logs\" yield "logs"; a path with no last
            // segment yields an empty name and the upload is named "folder.zip".
            var folder = Path.GetFileName(Path.TrimEndingDirectorySeparator(fetch.Path));
            name = FileTransfer.SafeName((folder.Length == 0 ? "folder" : folder) + ".zip");
            // The folder is packed as the reading identity; the zip is always re-packed and rehashed.
            await Task.Run(() => ZipFolder(identity, fetch.Path, source, token), token);
        }
        else
        {
            source = fetch.Path;
            name = FileTransfer.SafeName(Path.GetFileName(fetch.Path));
        }
        SafeFileHandle handle;
        // The packed zip sits in the protected directory and is opened as the service process; a
        // plain file is opened as the reading identity.
        try { handle = temporary ? OpenRead(source) : AsReader(identity, () => OpenRead(source)); }
        catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException) { throw new FetchFailedException("fetch_source_not_found"); }
        catch (UnauthorizedAccessException) { throw new FetchFailedException("fetch_access_denied"); }
        catch (IOException) { throw new FetchFailedException("fetch_source_unreadable"); }
        try
        {
            // Hashing reads through the same handle later used for uploading, so the manifest
            // describes exactly what that handle returns.
            var (length, sha256, parts) = await HashAsync(handle, token);
            // ChunkBytes of 8 MiB matches the part size HashAsync uses; expiry is seven days,
            // 604800 s, after issue, and each prepare gets a fresh TransferId while a resume
            // reuses the saved one.
            var manifest = new FileManifest
            {
                Version = 2, CustomerId = target.CustomerId, InstallationId = target.InstallationId,
                EnrollmentId = target.EnrollmentId, TransferId = Guid.NewGuid().ToString(), SessionId = claims.SessionId,
                Privilege = claims.Privilege, Direction = "from-device", Purpose = "file", CommandId = claims.CommandId,
                FileName = name, ByteLength = length, Sha256 = sha256, ChunkBytes = 8 * 1024 * 1024,
                ExpiresAt = claims.IssuedAt + 7 * 24 * 60 * 60
            };
            // Validated before anything is saved, so an invalid manifest leaves no state behind.
            manifest.Validate(target, "from-device");
            var state = new FetchState(claims.CommandId, claims.Privilege, source, temporary,
                startedAt.ToUnixTimeMilliseconds(), claims.IssuedAt + payload.TimeoutSeconds + ResumeGraceSeconds,
                manifest, parts);
            // From here on HasSuspended is true, and a caller cancellation suspends instead of
            // cancelling.
            WriteState(state);
            return (state, handle);
        }
        catch
        {
            // The handle is closed only on failure; on success ownership passes to RunAsync.
            handle.Dispose();
            throw;
        }
    }

    /// <summary>Opens the source for reading while others may still write, rename or delete it; all later reads go
    /// through this handle.</summary>
    private static SafeFileHandle OpenRead(string path) => File.OpenHandle(path, FileMode.Open, FileAccess.Read,
        FileShare.Read | FileShare.Write | FileShare.Delete, FileOptions.Asynchronous | FileOptions.SequentialScan);

    /// <summary>The remembered source for a resume pass: the packed zip, or the file re-opened as the saved
    /// privilege's identity. The part hashes still have to match.</summary>
    private SafeFileHandle OpenSource(FetchState state)
    {
        // Any failure to re-open, except cancellation, becomes fetch_source_changed.
        try
        {
            // The zip was written by this process, so it is opened without impersonation.
            if (state.Temporary) return OpenRead(ZipFile(state.CommandId));
            // The identity for the saved privilege is disposed after opening; the handle outlives
            // it.
            using var identity = (runnerFactory ?? (_ => new PowerShellRunner())).Invoke(state.Privilege).OpenIdentity(state.Privilege);
            return AsReader(identity, () => OpenRead(state.SourcePath));
        }
        catch (Exception ex) when (ex is not OperationCanceledException) { throw new FetchFailedException("fetch_source_changed", ex); }
    }

    /// <summary>Runs <paramref name="action"/> impersonating the identity, or directly when it is the current
    /// process.</summary>
    private static T AsReader<T>(WindowsExecutionIdentity identity, Func<T> action)
        => identity.UseCurrentProcess ? action() : WindowsIdentity.RunImpersonated(identity.Token, action);

    /// <summary>Whole-file SHA-256 and per-8 MiB part SHA-256 and CRC-32C from one pass, at a bounded buffer.</summary>
    public static async Task<(long Length, string Sha256, FilePart[] Parts)> HashAsync(SafeFileHandle handle, CancellationToken token)
    {
        // Size is read once from the handle; the loop expects exactly this many bytes.
        var length = RandomAccess.GetLength(handle);
        // The limit is 16 GiB, 17179869184 bytes; a file of exactly that size passes.
        if (length > 16L * 1024 * 1024 * 1024) throw new FetchFailedException("fetch_too_large");
        // Reads use a 1 MiB buffer and are clipped to the current part end, so one read never
        // spans two parts.
        var buffer = new byte[1 << 20];
        using var whole = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        using var part = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        var parts = new List<FilePart>(FileTransfer.PartCount(length));
        long position = 0, partStart = 0;
        // The CRC restarts for each part, while the whole-file hash runs across all parts.
        uint crc = 0;
        while (position < length)
        {
            // For a 20 MiB file the parts start at 0, 8 MiB and 16 MiB, and the last part covers 4
            // MiB.
            var partEnd = Math.Min(partStart + 8L * 1024 * 1024, length);
            var read = await RandomAccess.ReadAsync(handle,
                buffer.AsMemory(0, (int)Math.Min(buffer.Length, partEnd - position)), position, token);
            // A zero-byte read before the recorded length means the file shrank after its length
            // was taken.
            if (read == 0) throw new FetchFailedException("fetch_source_changed");
            var span = buffer.AsSpan(0, read);
            whole.AppendData(span);
            part.AppendData(span);
            crc = Crc32C.Append(crc, span);
            position += read;
            if (position == partEnd)
            {
                // GetHashAndReset also clears the part hash for the next part; the part hash is
                // base64url text.
                parts.Add(new FilePart(partStart, Base64UrlEncoder.Encode(part.GetHashAndReset()), Crc32C.ToBase64(crc)));
                crc = 0;
                partStart = position;
            }
        }
        // An empty file skips the loop and returns no parts together with the SHA-256 of no data.
        return (length, Base64UrlEncoder.Encode(whole.GetHashAndReset()), [.. parts]);
    }

    /// <summary>
    /// If FileBegin reports "ready", nothing is uploaded; otherwise up to three rounds check
    /// status, upload missing parts and seal, and a seal failure in the third round propagates.
    /// </summary>
    private async Task<ProcessResult> TransferAsync(FetchState state, SafeFileHandle handle, CancellationToken token)
    {
        var manifest = state.Manifest;
        var startedAt = DateTimeOffset.FromUnixTimeMilliseconds(state.StartedAtMilliseconds);
        if ((await AuthorityAsync(c => client.FileBeginAsync(manifest, c), token)).State != "ready")
        {
            // Only the first round can report that the service stored nothing before the upload.
            var fromZero = true;
            for (var round = 0; ; round++)
            {
                var status = await AuthorityAsync(c => client.FileStatusAsync(manifest.TransferId, c), token);
                // A transfer the service already reports as ready ends the loop without sealing.
                if (status.State == "ready") break;
                var missing = Missing(state, status);
                // Passes true only in the first round when the service lists no stored parts.
                if (missing.Count > 0) await UploadPartsAsync(state, missing, handle, fromZero && status.Parts.Length == 0, token);
                try { await AuthorityAsync(c => client.FileSealAsync(manifest.TransferId, c), token); break; }
                catch (FetchFailedException) when (round < 2) { fromZero = false; }
            }
        }
        // The summary is a single JSON line on standard output.
        var summary = JsonSerializer.Serialize(new FetchSummary(manifest.TransferId, manifest.FileName, manifest.ByteLength, manifest.Sha256));
        return Finished("completed", 0, summary + "\n", "", startedAt);
    }

    /// <summary>
    /// Service parts are matched to expected ones by offset; service parts at other offsets are
    /// ignored.
    /// </summary>
    private static List<FilePart> Missing(FetchState state, FileTransferView status)
    {
        var any = new Dictionary<long, FilePart>();
        foreach (var part in status.Parts) any[part.Offset] = part;
        var missing = new List<FilePart>();
        foreach (var expected in state.Parts)
            if (!any.TryGetValue(expected.Offset, out var actual)) missing.Add(expected);
            else if (actual.Sha256 != expected.Sha256 || actual.Crc32c != expected.Crc32c)
                throw new FetchFailedException("fetch_source_changed");
        return missing;
    }

    /// <summary>Upload workers share one queue of missing parts. Part URLs are requested in batches of up to 16 parts
    /// and requested again once they come within the renew margin of their expiry. The first failure cancels the
    /// rest.</summary>
    private async Task UploadPartsAsync(FetchState state, List<FilePart> missing, SafeFileHandle handle,
        bool nothingStoredYet, CancellationToken token)
    {
        var manifest = state.Manifest;
        var queue = new Queue<FilePart>(missing);
        // Offsets in queue order, used to fill URL batches with parts that still lack a usable
        // URL.
        var order = missing.Select(part => part.Offset).ToList();
        // Every URL from one response is cached with that response's expiry, keyed by part offset.
        var urls = new Dictionary<long, (FilePartUrl Url, long ExpiresAt)>();
        // Only one URL request runs at a time, so concurrent workers do not ask for overlapping
        // batches.
        var urlGate = new SemaphoreSlim(1, 1);
        // Guards the queue and the URL cache, which all workers share.
        var gate = new object();
        var anyStored = false;
        // Cancelled by the first failing worker, or by the caller's token, so the other workers
        // stop too.
        var stop = CancellationTokenSource.CreateLinkedTokenSource(token);
        async Task<FilePartUrl> UrlAsync(FilePart part, CancellationToken cancellation)
        {
            if (TryUrl(part.Offset, out var cached)) return cached;
            await urlGate.WaitAsync(cancellation);
            try
            {
                // Checked again after waiting, since another worker may have fetched this URL
                // meanwhile.
                if (TryUrl(part.Offset, out cached)) return cached;
                Dictionary<long, FilePart> all;
                List<FilePart> batch;
                lock (gate)
                {
                    // The batch starts with the requested part, then adds up to 15 other offsets,
                    // in queue order, whose URL is missing or within the renew margin.
                    all = state.Parts.ToDictionary(p => p.Offset);
                    batch = [part];
                    foreach (var offset in order)
                    {
                        if (batch.Count >= 16) break;
                        if (offset == part.Offset || urls.TryGetValue(offset, out var still)
                            && still.ExpiresAt - UrlRenewMargin.TotalSeconds > clock.GetUtcNow().ToUnixTimeSeconds()) continue;
                        batch.Add(all[offset]);
                    }
                }
                // The request runs outside the lock but inside urlGate, so workers with cached
                // URLs keep going.
                var response = await AuthorityAsync(c => client.FilePartUrlsAsync(manifest.TransferId, batch, c), cancellation);
                lock (gate)
                {
                    foreach (var url in response.Urls)
                    {
                        // Each returned URL must belong to the batch, use PUT and cover exactly
                        // the part's length; any mismatch fails the fetch.
                        if (!batch.Any(p => p.Offset == url.Offset) || url.Method != "PUT"
                            || url.ByteLength != FileTransfer.PartLength(manifest.ByteLength, url.Offset))
                            throw new FetchFailedException("fetch_authority_answer_invalid");
                        urls[url.Offset] = (url, response.ExpiresAt);
                    }
                    // The service must return a URL for the part that triggered the request.
                    if (!urls.TryGetValue(part.Offset, out var requested))
                        throw new FetchFailedException("fetch_authority_answer_invalid");
                    return requested.Url;
                }
            }
            finally { urlGate.Release(); }
        }
        bool TryUrl(long offset, out FilePartUrl url)
        {
            lock (gate)
                if (urls.TryGetValue(offset, out var cached)
                    && cached.ExpiresAt - UrlRenewMargin.TotalSeconds > clock.GetUtcNow().ToUnixTimeSeconds())
                {
                    url = cached.Url;
                    return true;
                }
            // On false the URL is left null; callers read it only on true.
            url = null!;
            return false;
        }
        async Task WorkerAsync()
        {
            // A worker returns when the queue is empty; any failure, cancellation included,
            // cancels stop so the siblings halt, then rethrows.
            try
            {
                while (true)
                {
                    FilePart part;
                    lock (gate) { if (!queue.TryDequeue(out var next)) return; part = next; }
                    // Checked after dequeuing so no new part starts once another worker has
                    // failed.
                    stop.Token.ThrowIfCancellationRequested();
                    var url = await UrlAsync(part, stop.Token);
                    if (!nothingStoredYet) anyStored = true;
                    await PutPartAsync(handle, part, url, stop.Token);
                }
            }
            catch { await stop.CancelAsync(); throw; }
        }
        try
        {
            // One shared queue, so a worker that finishes early takes the next part.
            var workers = Enumerable.Range(0, Math.Clamp(Parallelism, 1, MaximumParallelParts))
                .Select(_ => Task.Run(WorkerAsync)).ToArray();
            try { await Task.WhenAll(workers); }
            catch
            {
                // A transfer failure names the outcome before a suspension, and either before any other fault; a
                // cancellation of the caller's token surfaces first.
                var faults = workers.Where(w => w.IsFaulted).Select(w => w.Exception!.InnerException!).ToArray();
                // InnerException is each faulted worker's first exception; if no worker faulted,
                // the WhenAll exception is rethrown.
                var cause = faults.FirstOrDefault(e => e is FetchFailedException) ?? faults.FirstOrDefault(e => e is FetchSuspendedException) ?? faults.FirstOrDefault();
                // A caller cancellation takes precedence over any worker fault.
                token.ThrowIfCancellationRequested();
                // Rethrows the chosen fault with its original stack trace.
                if (cause is not null) ExceptionDispatchInfo.Throw(cause);
                throw;
            }
        }
        finally { stop.Dispose(); }
    }

    /// <summary>Calls the transfer service, retrying transient network and service errors with the delays in
    /// <see cref="RetryDelays"/> until the token is cancelled.</summary>
    private async Task<T> AuthorityAsync<T>(Func<CancellationToken, Task<T>> call, CancellationToken token)
    {
        // There is no attempt limit; only success, a non-transient error or cancellation ends the
        // loop.
        for (var attempt = 0; ; attempt++)
        {
            try { return await call(token); }
            catch (Exception ex) when (IsTransient(ex, token))
            {
                // A cancellation seen during a transient failure is rethrown instead of delayed.
                if (token.IsCancellationRequested) throw;
                // Attempt 0 waits 1 s, attempt 3 waits 8 s, and attempt 7 or later waits 30 s.
                await Task.Delay(RetryDelays[Math.Min(attempt, RetryDelays.Count - 1)], token);
            }
        }
    }

    /// <summary>
    /// A null status code means no HTTP response arrived; 5xx, 408 and 429 are retried and other
    /// statuses such as 404 propagate, as does a cancellation of the caller's own token.
    /// </summary>
    private static bool IsTransient(Exception error, CancellationToken token) => error switch
    {
        HttpRequestException { StatusCode: null } => true,
        HttpRequestException { StatusCode: >= HttpStatusCode.InternalServerError or HttpStatusCode.RequestTimeout or HttpStatusCode.TooManyRequests } => true,
        SupportChallengeTimingException => true,
        // A genuine caller cancellation must surface rather than retry.
        OperationCanceledException => !token.IsCancellationRequested,
        IOException => true,
        _ => false
    };

    /// <summary>Packs <paramref name="folder"/> into a zip at <paramref name="zipPath"/>. Folder links are not
    /// followed; entries the identity cannot read are listed in a text entry of the archive instead.</summary>
    internal static void ZipFolder(WindowsExecutionIdentity? identity, string folder, string zipPath, CancellationToken token)
    {
        // Create truncates any zip left from an earlier attempt; the output is created by the
        // process itself, and only Pack runs impersonated.
        using var output = new FileStream(zipPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 64 * 1024);
        void Pack()
        {
            // leaveOpen keeps the output usable after the archive writes its directory on dispose,
            // for the flush and size check.
            using var archive = new ZipArchive(output, ZipArchiveMode.Create, leaveOpen: true);
            var skipped = new List<string>();
            var root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
            // Folders are walked with an explicit stack, so depth does not grow the call stack.
            var pending = new Stack<string>();
            pending.Push(root);
            var buffer = new byte[1 << 20];
            while (pending.TryPop(out var current))
            {
                token.ThrowIfCancellationRequested();
                // The root gets an empty prefix; "sub\dir" becomes "sub/dir/" inside the archive.
                var prefix = Path.GetRelativePath(root, current) == "." ? "" : Path.GetRelativePath(root, current).Replace('\\', '/') + "/";
                string[] entries;
                // A folder that cannot be listed is recorded by its prefix, which for the root is
                // an empty line.
                try { entries = Directory.GetFileSystemEntries(current); }
                catch (Exception ex) when (ex is UnauthorizedAccessException or IOException) { skipped.Add(prefix); continue; }
                // An empty subfolder is kept as an entry whose name ends in "/".
                if (entries.Length == 0 && prefix.Length > 0) archive.CreateEntry(prefix);
                // Entries are sorted case-insensitively; subfolders are pushed in that order and
                // popped in reverse, after the current folder's files.
                foreach (var entry in entries.Order(StringComparer.OrdinalIgnoreCase))
                {
                    var name = prefix + Path.GetFileName(entry);
                    FileAttributes attributes;
                    try { attributes = File.GetAttributes(entry); }
                    catch (Exception ex) when (ex is UnauthorizedAccessException or IOException) { skipped.Add(name); continue; }
                    if ((attributes & FileAttributes.Directory) != 0)
                    {
                        // Folder links and other reparse-point folders are not entered, and are
                        // listed with a trailing "/".
                        if ((attributes & FileAttributes.ReparsePoint) == 0) pending.Push(entry);
                        else skipped.Add(name + "/");
                        continue;
                    }
                    FileStream input;
                    try
                    {
                        // A buffer size of 1 turns off FileStream's own buffering, so reads go
                        // through the shared 1 MiB buffer.
                        input = new FileStream(entry, FileMode.Open, FileAccess.Read,
                            FileShare.Read | FileShare.Write | FileShare.Delete, 1, FileOptions.SequentialScan);
                    }
                    catch (Exception ex) when (ex is UnauthorizedAccessException or IOException) { skipped.Add(name); continue; }
                    using (input)
                    {
                        // The entry is created only after the file opened, so an unreadable file
                        // leaves no empty entry.
                        var zipEntry = archive.CreateEntry(name, CompressionLevel.Fastest);
                        // Zip timestamps cover only a limited date range; a time outside it leaves
                        // the entry's default.
                        try { zipEntry.LastWriteTime = File.GetLastWriteTime(entry); }
                        catch (ArgumentOutOfRangeException) { }
                        using var stream = zipEntry.Open();
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            token.ThrowIfCancellationRequested();
                            stream.Write(buffer, 0, read);
                            // The 16 GiB limit is checked on the output file while it grows, not
                            // only at the end.
                            if (output.Length > 16L * 1024 * 1024 * 1024) throw new FetchFailedException("fetch_too_large");
                        }
                    }
                }
            }
            if (skipped.Count > 0)
            {
                // Written last so it lists every skipped path found during the walk.
                using var writer = new StreamWriter(archive.CreateEntry("dravobex-fetch-skipped.txt").Open());
                writer.WriteLine("Not readable by the support identity, or a folder link (not followed):");
                foreach (var path in skipped) writer.WriteLine(path);
            }
        }
        // A current-process identity is never impersonated, matching the runner's rule.
        if (identity is null || identity.UseCurrentProcess) Pack(); else WindowsIdentity.RunImpersonated(identity.Token, Pack);
        // Flushed to disk before the zip is re-opened and hashed.
        output.Flush(flushToDisk: true);
        // Checked again after the archive's closing records were written.
        if (output.Length > 16L * 1024 * 1024 * 1024) throw new FetchFailedException("fetch_too_large");
    }

    private FetchState ReadState(string commandId)
    {
        // Strict decoding followed by manifest validation; any failure throws, which ResumeAsync
        // treats as unreadable state.
        var state = ProtocolEncoding.ReadStrict<FetchState>(File.ReadAllBytes(directory.PrivateFile(commandId + ".json", 1 << 20)));
        state.Manifest.Validate(target, "from-device");
        // Both ids must match the file name and the part count must fit the byte length, or the
        // state is rejected.
        if (state.CommandId != commandId || state.Manifest.CommandId != commandId
            || state.Parts.Length != FileTransfer.PartCount(state.Manifest.ByteLength))
            throw new InvalidDataException("fetch_state_mismatch");
        return state;
    }

    private void WriteState(FetchState state)
    {
        // Written to a staging file first, then moved over the state file.
        var durable = StateFile(state.CommandId);
        // The staging file is moved over the state file so the state is replaced whole rather than
        // written in place.
        var path = directory.File(state.CommandId + ".json.tmp");
        File.WriteAllBytes(path, JsonSerializer.SerializeToUtf8Bytes(state));
        File.Move(path, durable, overwrite: true);
    }

    /// <summary>
    /// Deletes the state, the zip and the staging file, ignoring IO and access errors.
    /// </summary>
    private void Cleanup(string commandId)
    {
        foreach (var path in new[] { StateFile(commandId), ZipFile(commandId), directory.File(commandId + ".json.tmp") })
            try { File.Delete(path); } catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
    }

    /// <summary>
    /// Every failure reports exit code 1, empty output and the code as standard error.
    /// </summary>
    private ProcessResult Failed(string code, DateTimeOffset startedAt) => Finished("failed", 1, "", code, startedAt);

    /// <summary>
    /// The end time is taken now; the start time is passed in by the caller.
    /// </summary>
    private ProcessResult Finished(string status, int? exitCode, string stdout, string stderr, DateTimeOffset startedAt)
        => new(status, exitCode, stdout, stderr, false, true, startedAt, clock.GetUtcNow());
}
