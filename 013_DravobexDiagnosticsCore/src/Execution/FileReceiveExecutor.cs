/*
 * Downloads one transfer's file for the configured target into a staging ".download" path,
 * resuming from a persisted progress record, then checks its length and SHA-256 against the
 * manifest and moves it to its final name. RunAsync puts a deadline over the execution token, runs
 * ReceiveAsync and maps each outcome or exception to a ProcessResult status and code. ReceiveAsync
 * gets the transfer status through AuthorityAsync, validates the manifest, privilege and
 * destination, and hands the chunked download to RetryDownloadGroup, whose progress reports are
 * written through update. Delivered can grant a standard worker SID read and execute rights, and
 * can rewrite the reported path through publish.
 */
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.Json;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Storage;
using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Execution;

/// <summary>
/// Resume record stored in the transfer directory; because unmapped members are disallowed, a
/// stored file with any extra property fails to deserialize and throws.
/// </summary>
[System.Text.Json.Serialization.JsonUnmappedMemberHandling(System.Text.Json.Serialization.JsonUnmappedMemberHandling.Disallow)]
internal sealed record ReceiveProgress(
    [property: System.Text.Json.Serialization.JsonPropertyName("sha256")]
    string Sha256,
    [property: System.Text.Json.Serialization.JsonPropertyName("receivedBytes")]
    long ReceivedBytes);

public sealed class FileReceiveExecutor(
    IFileReceiveClient client,
    ProtectedStateDirectory root,
    Target target,
    string? standardWorkerSid,
    Func<string, string, string>? publish,
    TimeProvider clock)
{
    /// <summary>
    /// Passed unchanged to RetryDownloadGroup.
    /// </summary>
    public int Parallelism { get; init; } = 6;

    /// <summary>
    /// Doubling delays of 1, 2, 4, 8 and 16 seconds, passed unchanged to RetryDownloadGroup.
    /// </summary>
    public IReadOnlyList<TimeSpan> RetryDelays { get; init; } =
    [
        TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(4),
        TimeSpan.FromSeconds(8), TimeSpan.FromSeconds(16)
    ];

    /// <summary>
    /// Start and end times are the same instant, so the result shows zero duration.
    /// </summary>
    public static ProcessResult Unsupported(TimeProvider clock)
    {
        var now = clock.GetUtcNow();
        return new ProcessResult("failed", 1, "", "receive_unsupported", false, true, now, now);
    }

    public async Task<ProcessResult> RunAsync(CommandClaims claims, CommandPayload payload, CancellationToken callerToken, CancellationToken executionToken)
    {
        var request = payload.Receive ?? throw new InvalidDataException("receive_payload_required");
        var startedAt = clock.GetUtcNow();
        using var deadline = CancellationTokenSource.CreateLinkedTokenSource(executionToken);
        // The deadline is also linked to executionToken, so cancelling that token looks like a
        // timeout below.
        deadline.CancelAfter(TimeSpan.FromSeconds(payload.TimeoutSeconds));
        try
        {
            ExecutionVerifier.AssertTarget(claims, target);
            var summary = await ReceiveAsync(claims, request.TransferId, deadline.Token);
            return Finished("completed", 0, JsonSerializer.Serialize(summary) + "\n", "", startedAt);
        }
        catch (ReceiveFailedException exception)
        {
            return Finished("failed", 1, "", exception.Message, startedAt);
        }
        catch (OperationCanceledException) when (callerToken.IsCancellationRequested)
        {
            return Finished("cancelled", null, "", "receive_interrupted", startedAt);
        }
        catch (OperationCanceledException) when (deadline.IsCancellationRequested)
        {
            return Finished("timed-out", null, "", "receive_timed_out", startedAt);
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return Finished("failed", 1, "", "receive_storage_failed", startedAt);
        }
    }

    private async Task<ReceiveSummary> ReceiveAsync(CommandClaims claims, string transferId, CancellationToken token)
    {
        var view = await AuthorityAsync(c => client.FileStatusAsync(transferId, c), token);
        // A zero total size counts as a missing manifest before any manifest check runs.
        if (view.TotalBytes == 0)
            throw new ReceiveFailedException("receive_manifest_missing");
        var manifest = ClientArtifactVerifier.RequireManifest(view.Manifest, "file-b", target.DeviceId, target.ProcessId,
            claims.ExecutionId, view.TotalBytes);
        if (manifest.Privilege != "administrator" && manifest.Privilege != "standard")
            throw new ReceiveFailedException("receive_privilege_invalid");
        var transfer = root.Directory("transfers", transferId);
        // The file name must stay under root + processId + "-" once resolved; for example a name
        // of "\..\..\x" resolves above the prefix and is rejected.
        var destinationPrefix = target.Root + target.ProcessId + "-";
        var destination = destinationPrefix + manifest.FileName;
        if (!Path.GetFullPath(destination).StartsWith(Path.GetFullPath(destinationPrefix), StringComparison.Ordinal))
            throw new ReceiveFailedException("receive_destination_invalid");
        // The file name may carry subdirectories, so the parent is created first.
        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
        var finalPath = destination + ".download";
        var progressFile = transfer.File("progress");
        // Writes a temporary file and moves it over the progress file, so a reader sees a whole
        // record.
        void update(long received)
        {
            var progressTemp = transfer.File("receive.json.tmp");
            File.WriteAllBytes(progressTemp, JsonSerializer.SerializeToUtf8Bytes(new ReceiveProgress(manifest.Sha256, received)));
            File.Move(progressTemp, progressFile, true);
        }
        // OpenOrCreate keeps bytes from an earlier attempt for resuming, and SetLength sizes the
        // file to exactly ByteLength.
        await using (var create = new FileStream(finalPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read, 1_048_576, FileOptions.Asynchronous))
            create.SetLength(manifest.ByteLength);
        // Resumes only when the stored digest equals the manifest's, clamped to the length; a
        // stored 5000 with ByteLength 4096 resumes at 4096, and otherwise it starts at 0.
        var received = File.Exists(progressFile)
            ? JsonSerializer.Deserialize<ReceiveProgress>(File.ReadAllBytes(progressFile)) is { Sha256: var digest, ReceivedBytes: var bytes } &&
              digest == manifest.Sha256 ? Math.Min(bytes, manifest.ByteLength) : 0
            : 0;
        var group = new RetryDownloadGroup(
            async (offsets, c) => await client.FileReadUrlsAsync(transferId, offsets, c),
            bytes =>
            {
                update(bytes);
                return Task.CompletedTask;
            },
            clock, Parallelism, RetryDelays);
        await group.RunAsync(finalPath, manifest, received, token);

        // The whole staged file is checked again after the download, whatever offset it resumed
        // from.
        if (!await MatchesAsync(finalPath, manifest, token))
            throw new ReceiveFailedException("receive_managed_artifact_invalid", null);
        var finalDestination = destination;
        // An existing destination is replaced only if it is not a reparse point and already holds
        // identical content; otherwise the receive fails.
        if (File.Exists(finalDestination))
        {
            var info = File.GetAttributes(finalDestination);
            if ((info & FileAttributes.ReparsePoint) != 0 ||
                !await MatchesAsync(finalDestination, manifest, token))
                throw new ReceiveFailedException("receive_destination_mismatch");
            File.Delete(finalDestination);
        }
        // overwrite is false, so a destination recreated after the delete makes Move throw, which
        // RunAsync reports as a storage failure.
        File.Move(finalPath, finalDestination, false);
        var summary = new ReceiveSummary(transferId, claims.ExecutionId, target.DeviceId, target.ProcessId, Path.GetFullPath(finalDestination), manifest.Sha256, manifest.ByteLength, manifest.Privilege, manifest.FileName, "delivered");
        return Delivered(summary, manifest);
    }

    private ReceiveSummary Delivered(ReceiveSummary summary, FileManifest manifest)
    {
        // Administrator files, or a missing SID, keep the ACL they inherited.
        if (manifest.Privilege == "standard" && standardWorkerSid is not null)
        {
            var file = new FileInfo(summary.Path);
            var security = file.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(
                new SecurityIdentifier(standardWorkerSid), FileSystemRights.ReadAndExecute, AccessControlType.Allow));
            file.SetAccessControl(security);
        }
        // publish maps the transfer id and local path to the path that is reported.
        return publish is null ? summary : summary with { Path = publish(summary.TransferId, summary.Path) };
    }

    private static async Task<bool> MatchesAsync(string path, FileManifest manifest, CancellationToken token)
    {
        // Reparse points are refused before the file is opened.
        if ((File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0)
            throw new ReceiveFailedException("receive_destination_reparse_point");
        await using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 1_048_576, FileOptions.SequentialScan | FileOptions.Asynchronous);
        // The length is checked first, so the hash is computed only when the sizes agree; the
        // digest is compared in base64url form.
        return stream.Length == manifest.ByteLength && ProtocolEncoding.Equal(Base64UrlEncoder.Encode(await SHA256.HashDataAsync(stream, token)), manifest.Sha256);
    }

    private async Task<T> AuthorityAsync<T>(Func<CancellationToken, Task<T>> call, CancellationToken token)
    {
        try
        {
            return await call(token);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            throw new ReceiveFailedException("receive_authority_download_failed");
        }
    }

    /// <summary>
    /// The end time is taken when the result is built.
    /// </summary>
    private ProcessResult Finished(string status, int? exitCode, string stdout, string stderr, DateTimeOffset startedAt) =>
        new(status, exitCode, stdout, stderr, false, true, startedAt, clock.GetUtcNow());
    private sealed class ReceiveFailedException(string code, Exception? inner = null) : Exception(code, inner);
}
