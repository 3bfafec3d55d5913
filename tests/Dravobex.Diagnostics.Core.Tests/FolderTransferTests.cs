/*
 * Runs a full round trip. A small folder is zipped and hashed into parts, each part is uploaded
 * through a signed PUT URL, and the parts are then downloaded through signed GET URLs into a new
 * file that must reopen as the same archive. The URL providers are inline delegates that return
 * addresses in PartStorage, an HttpListener on a free loopback port, and one shared HttpClient
 * carries every request. work, storage and http live as long as the test instance, and Dispose
 * releases them in turn.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Transport;
using Xunit;

namespace Dravobex.Diagnostics.Core.Tests;

/// <summary>
/// A folder is packed and hashed as a fetch does, its parts are sent to signed part URLs and read back from them;
/// the storage behind the URLs is this test's own server on 127.0.0.1.
/// </summary>
public sealed class FolderTransferTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder, and Dispose deletes it recursively.
    /// </summary>
    private readonly string work = Directory.CreateTempSubdirectory("dravobex-transfer-").FullName;
    private readonly PartStorage storage = new();
    private readonly HttpClient http = new();

    [Fact]
    public async Task FolderIsFetchedToSignedPartUrlsAndReceivedBackIntact()
    {
        var folder = Directory.CreateDirectory(Path.Combine(work, "logs")).FullName;
        File.WriteAllText(Path.Combine(folder, "agent.log"), "started\nstopped\n");
        // The nested folder checks that files in subfolders keep their relative path inside the
        // archive, as old/setup.log does below.
        Directory.CreateDirectory(Path.Combine(folder, "old"));
        File.WriteAllText(Path.Combine(folder, "old", "setup.log"), "installed\n");
        var zip = Path.Combine(work, "fetch.zip");
        FileFetchExecutor.ZipFolder(null, folder, zip, CancellationToken.None);
        var clock = TimeProvider.System;
        // Every signed URL handed out expires ten minutes from now, well beyond the test's run.
        var expiresAt = clock.GetUtcNow().AddMinutes(10).ToUnixTimeSeconds();

        // Fetch: every part goes to its signed PUT URL.
        using var source = File.OpenHandle(zip, options: FileOptions.Asynchronous);
        // The whole-file hash is discarded; only the length and the per-part offsets and hashes
        // drive the transfer.
        var (length, _, parts) = await FileFetchExecutor.HashAsync(source, CancellationToken.None);
        // For each requested part the URL delegate returns a PUT to that part's own storage key,
        // with its length from FileTransfer.PartLength and an x-goog-if-generation-match header of
        // 0. That header asks for the write to succeed only if no object exists yet, and
        // PartStorage mirrors it by answering 412 to a second PUT.
        var upload = new SignedPartUpload(length, parts,
            (batch, _) => Task.FromResult(new FilePartUrls(expiresAt, batch.Select(p => new FilePartUrl(p.Offset,
                FileTransfer.PartLength(length, p.Offset), "PUT", storage.Url(p.Offset), new() { ["x-goog-if-generation-match"] = "0" })).ToArray())),
            (url, bytes, c) => SignedStorage.PutAsync(http, url, bytes, true, c),
            async (offset, buffer, c) => await RandomAccess.ReadAsync(source, buffer, offset, c), clock);
        await upload.RunAsync(parts, CancellationToken.None);
        // The store starts empty, so every part is a new write: Puts equals the number of parts
        // and none was found already stored.
        Assert.Equal((parts.Length, 0), (upload.Puts, upload.AlreadyStored));

        // Receive: the parts come back through signed GET URLs and are checked against their hashes.
        var received = Path.Combine(work, "received.zip");
        // The download receives the expected SHA-256 for each offset, and its URL delegate looks
        // each requested offset up among the uploaded parts, so the hashes and CRCs it offers come
        // from the hashing step.
        var download = new SignedPartDownload(length, parts.ToDictionary(p => p.Offset, p => p.Sha256),
            (offsets, _) => Task.FromResult(new FileReadUrls(expiresAt, offsets.Select(offset => parts.Single(p => p.Offset == offset))
                .Select(p => new FileReadUrl(p.Offset, FileTransfer.PartLength(length, p.Offset), p.Sha256, p.Crc32c, "GET", storage.Url(p.Offset))).ToArray())),
            (url, c) => SignedStorage.GetAsync(http, url, true, c), clock);
        var commits = new List<long>();
        await using (var file = new FileStream(received, FileMode.Create, FileAccess.Write))
            Assert.Equal(length, await download.RunAsync(file, 0, next => { commits.Add(next); return Task.CompletedTask; }, CancellationToken.None));
        Assert.Equal([length], commits);

        using var archive = ZipFile.OpenRead(received);
        // Entry names use forward slashes and are sorted, so the check does not depend on the
        // order in which entries were added to the zip.
        Assert.Equal(["agent.log", "old/setup.log"], archive.Entries.Select(e => e.FullName).Order());
        using var reader = new StreamReader(archive.GetEntry("old/setup.log")!.Open());
        Assert.Equal("installed\n", reader.ReadToEnd());
    }

    public void Dispose()
    {
        http.Dispose();
        storage.Dispose();
        Directory.Delete(work, true);
    }

    /// <summary>Object storage on 127.0.0.1: a PUT stores a part once (412 after), a GET returns it.</summary>
    private sealed class PartStorage : IDisposable
    {
        private readonly HttpListener listener = new();
        private readonly ConcurrentDictionary<string, byte[]> parts = new();
        private readonly int port;

        public PartStorage()
        {
            // Binding to port 0 lets the operating system pick a free port; the probe is closed
            // before HttpListener takes the same number.
            using (var probe = new TcpListener(IPAddress.Loopback, 0))
            {
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // The serve loop runs in the background and is never awaited; closing the listener
            // makes GetContextAsync throw, which ends the loop.
            _ = Task.Run(ServeAsync);
        }

        public string Url(long offset) => $"http://127.0.0.1:{port}/bucket/part-{offset}";

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                // The URL path, /bucket/part-{offset}, is the storage key, so each part offset has
                // its own object.
                var key = context.Request.Url!.AbsolutePath;
                if (context.Request.HttpMethod == "PUT")
                {
                    using var body = new MemoryStream();
                    await context.Request.InputStream.CopyToAsync(body);
                    // TryAdd succeeds only on the first write of a key, so a repeated PUT gets 412
                    // and the bytes first stored stay unchanged.
                    context.Response.StatusCode = parts.TryAdd(key, body.ToArray()) ? 200 : 412;
                }
                else if (parts.TryGetValue(key, out var stored))
                {
                    // Any request other than a PUT whose key is stored gets the stored bytes back;
                    // an unknown key gets 404.
                    context.Response.ContentLength64 = stored.Length;
                    await context.Response.OutputStream.WriteAsync(stored);
                }
                else context.Response.StatusCode = 404;
                // Closing the response sends it before the loop waits for the next request.
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
