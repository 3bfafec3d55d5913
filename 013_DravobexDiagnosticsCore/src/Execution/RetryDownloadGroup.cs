using System.Net;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Transport;

namespace Dravobex.Diagnostics.Core.Execution;

/// <summary>
/// Downloads a received file's parts in parallel into its preallocated partial file, retrying transient failures
/// with the given delays and reporting each committed byte count in order.
/// </summary>
public sealed class RetryDownloadGroup(
    Func<long[], CancellationToken, Task<FileReadUrls>> readUrls,
    Func<long, Task> commit,
    TimeProvider clock,
    int parallelism,
    IReadOnlyList<TimeSpan> retryDelays)
{
    private static readonly HttpClient Http = new(new SocketsHttpHandler
    {
        AllowAutoRedirect = false, UseCookies = false, AutomaticDecompression = DecompressionMethods.None
    });

    public async Task<long> RunAsync(string path, FileManifest manifest, long received, CancellationToken token)
    {
        // Only whole parts count as received; the rest of a part begun earlier is fetched again.
        var committed = Math.Min(received, manifest.ByteLength) / FileTransfer.PartBytes * FileTransfer.PartBytes;
        var offsets = Enumerable.Range(0, FileTransfer.PartCount(manifest.ByteLength))
            .Select(index => (long)index * FileTransfer.PartBytes).Where(offset => offset >= committed).ToArray();
        // Each part's SHA-256 is taken from the service's first answer for it, so every renewed URL must name the
        // same bytes.
        var hashes = new Dictionary<long, string>();
        foreach (var batch in offsets.Chunk(16))
        {
            var issued = await TransientRetry.RunAsync(c => readUrls(batch, c), token, retryDelays, clock);
            foreach (var url in issued.Urls)
                if (batch.Contains(url.Offset)) hashes.TryAdd(url.Offset, url.Sha256);
        }
        var download = new SignedPartDownload(manifest.ByteLength, hashes, readUrls,
            (url, c) => SignedStorage.GetAsync(Http, url, false, c), clock)
        {
            Parallelism = parallelism,
            RetryDelays = retryDelays
        };
        await using var file = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.Read, 1 << 20, FileOptions.Asynchronous);
        return await download.RunAsync(file, committed, commit, token);
    }
}
