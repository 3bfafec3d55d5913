using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Execution;

/// <summary>
/// Saved progress of one fetch: where its bytes come from, when it must finish, and the manifest and part hashes
/// every attempt uploads against. Unknown members make the saved state unreadable.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record FetchState(
    [property: JsonPropertyName("commandId")] string CommandId,
    [property: JsonPropertyName("privilege")] string Privilege,
    [property: JsonPropertyName("sourcePath")] string SourcePath,
    [property: JsonPropertyName("temporary")] bool Temporary,
    [property: JsonPropertyName("startedAtMilliseconds")] long StartedAtMilliseconds,
    [property: JsonPropertyName("deadline")] long Deadline,
    [property: JsonPropertyName("manifest")] FileManifest Manifest,
    [property: JsonPropertyName("parts")] FilePart[] Parts);

/// <summary>A fetch that ended in failure; the message is the client-safe code.</summary>
public sealed class FetchFailedException(string code, Exception? inner = null) : Exception(code, inner);

/// <summary>A fetch interrupted by the caller whose saved state stays on disk for the resume pass.</summary>
public sealed class FetchSuspendedException(string code) : Exception(code);

/// <summary>The file transfer service a fetch uploads to.</summary>
public interface IFileTransferClient
{
    /// <summary>Registers the manifest; a "ready" state means the service already holds the whole file.</summary>
    Task<FileTransferView> FileBeginAsync(FileManifest manifest, CancellationToken token);
    Task<FileTransferView> FileStatusAsync(string transferId, CancellationToken token);
    Task<FilePartUrls> FilePartUrlsAsync(string transferId, IReadOnlyList<FilePart> parts, CancellationToken token);
    /// <summary>Seals the stored parts into the file; a transfer the service cannot seal throws
    /// <see cref="FetchFailedException"/>.</summary>
    Task<FileTransferView> FileSealAsync(string transferId, CancellationToken token);
    /// <summary>Sends one part to its signed URL and returns the HTTP status.</summary>
    Task<int> PutPartAsync(FilePartUrl url, ReadOnlyMemory<byte> bytes, CancellationToken token);
}

/// <summary>The file transfer service a receive downloads from.</summary>
public interface IFileReceiveClient
{
    Task<FileReceiveView> FileStatusAsync(string transferId, CancellationToken token);
    Task<FileReadUrls> FileReadUrlsAsync(string transferId, long[] offsets, CancellationToken token);
}
