/*
 * Fetches the latest release description from the origin, then downloads its installer package
 * into a private state directory, resuming interrupted transfers and checking size and SHA-256
 * before keeping the file. DownloadAsync holds an exclusive lock file for the whole run and gets
 * the accepted manifest from ReadReleaseAsync. It reuses an existing package.msi if that file
 * already matches. Otherwise it keeps a partial file alongside a small JSON identity file
 * recording which package the partial belongs to. TransferAsync appends to the partial with HTTP
 * range requests and disk-space checks, MatchesAsync decides whether a file can be reused or is
 * complete, and the checked partial is renamed over the package file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

using Dravobex.Diagnostics.Core.Storage;

using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Updates;

/// <summary>
/// Owns the HttpClient and, through it, the handler passed in; Dispose releases both.
/// </summary>
public sealed class ReleaseDownloadClient : IDisposable
{
    private readonly HttpClient http;
    private readonly Uri origin;
    private readonly ProtectedStateDirectory directory;
    private readonly ReleaseAcceptanceStore acceptance;

    /// <summary>
    /// Redirects are not followed, so a redirect surfaces as a non-200 status and fails.
    /// Decompression is off, which pairs with the identity-encoding checks below.
    /// </summary>
    public ReleaseDownloadClient(
        Uri origin,
        ProtectedStateDirectory directory,
        ReleaseAcceptanceStore acceptance)
        : this(
              origin,
              directory,
              acceptance,
              new HttpClientHandler
              {
                  AllowAutoRedirect = false,
                  UseCookies = false,
                  UseDefaultCredentials = false,
                  AutomaticDecompression = DecompressionMethods.None,
                  CheckCertificateRevocationList = true,
                  MaxConnectionsPerServer = 2
              })
    {
    }

    internal ReleaseDownloadClient(
        Uri origin,
        ProtectedStateDirectory directory,
        ReleaseAcceptanceStore acceptance,
        HttpMessageHandler handler)
    {
        Transport.DeviceTransport.ValidateOrigin(origin, false);
        this.origin = origin;
        this.directory = directory;
        this.acceptance = acceptance;
        // The 32 KiB buffer limit applies to buffered content reads; both bodies here are streamed
        // and carry their own limits.
        http = new HttpClient(handler)
        {
            Timeout = TimeSpan.FromSeconds(30),
            MaxResponseContentBufferSize = 32 * 1024
        };
    }

    public async Task<DownloadedRelease?> DownloadAsync(CancellationToken token)
    {
        using CancellationTokenSource deadline = CancellationTokenSource.CreateLinkedTokenSource(token);
        // The ten-minute limit covers the whole call, including every read, hash and retry; the
        // caller's token can still cancel earlier.
        deadline.CancelAfter(TimeSpan.FromMinutes(10));
        token = deadline.Token;
        // Opened with FileShare.None and held until return, so a concurrent download in another
        // process fails to open it instead of sharing the partial file.
        using var updateLock = new FileStream(
            directory.PrivateFile("download.lock", 0),
            FileMode.OpenOrCreate,
            FileAccess.ReadWrite,
            FileShare.None);
        VerifiedReleaseManifest release = await ReadReleaseAsync(token);
        ReleasePackage? package = release.Manifest.Package;
        // A manifest without a package means there is nothing to download, and null is returned.
        if (package is null) return null;
        var candidate = directory.PrivateFile("package.msi", 512L * 1024 * 1024);
        if (File.Exists(candidate))
        {
            using var existing = new FileStream(
                candidate,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read,
                64 * 1024,
                FileOptions.Asynchronous | FileOptions.SequentialScan);
            // A leftover package.msi that matches the manifest's size and hash is reused without
            // any network transfer; otherwise it stays until the move below overwrites it.
            if (await MatchesAsync(existing, package, token))
                return new DownloadedRelease(directory, acceptance, release);
        }
        var partialPath = directory.PrivateFile("download.partial", 512L * 1024 * 1024);
        var identityPath = directory.PrivateFile("download.json", 2048);
        var expected = new PartialIdentity(package.Sha256, package.SizeBytes);
        using (var partial = new FileStream(
            partialPath,
            FileMode.OpenOrCreate,
            FileAccess.ReadWrite,
            FileShare.None,
            64 * 1024,
            FileOptions.Asynchronous | FileOptions.SequentialScan))
        {
            PartialIdentity? previous = null;
            if (File.Exists(identityPath))
                try
                {
                    previous = Protocol.ProtocolEncoding.ReadStrict<PartialIdentity>(
                        await File.ReadAllBytesAsync(identityPath, token));
                }
                // An unreadable or structurally different identity cannot describe a
                // candidate, so its partial is discarded rather than resumed.
                catch (Exception ex) when (
                    ex is JsonException or InvalidDataException or System.Text.DecoderFallbackException) { }
            // Records compare by value, so a missing or unreadable identity (null), a different
            // hash or size, or an over-long partial restarts from zero. The truncation is flushed
            // before the new identity is written, so a crash in between leaves an empty partial
            // rather than old bytes under the new identity.
            if (previous != expected || partial.Length > package.SizeBytes)
            {
                partial.SetLength(0);
                partial.Flush(true);
                using var output = new FileStream(
                    identityPath,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None,
                    4096,
                    FileOptions.WriteThrough);
                output.Write(JsonSerializer.SerializeToUtf8Bytes(expected));
                output.Flush(true);
            }
            // An exact-size file can be stale, or two attempts can race. Hash
            // before reuse; retry once from zero so corruption self-heals while a
            // persistently wrong or faulty bundle cannot loop indefinitely.
            for (var attempt = 0;; attempt++)
            {
                // Exceptions from TransferAsync are not retried here. Written bytes and the
                // identity file stay in place, so the next call resumes at partial.Length.
                if (partial.Length < package.SizeBytes) await TransferAsync(partial, package, token);
                if (await MatchesAsync(partial, package, token)) break;
                partial.SetLength(0);
                partial.Flush(true);
                if (attempt == 1)
                    throw new InvalidDataException("release_download_hash_mismatch");
            }
            partial.Flush(true);
        }
        directory.PrivateFile("package.msi", 512L * 1024 * 1024);
        // The partial stream is already closed here; overwrite replaces a stale package.msi that
        // failed the earlier check.
        File.Move(partialPath, candidate, true);
        return new DownloadedRelease(directory, acceptance, release);
    }

    internal async Task<VerifiedReleaseManifest> ReadReleaseAsync(CancellationToken token)
    {
        using HttpRequestMessage request = Request("v1/releases/windows-x64/latest");
        using HttpResponseMessage response = await http.SendAsync(
            request,
            HttpCompletionOption.ResponseHeadersRead,
            token);
        // Only exactly 200 is accepted; any other status, including an unfollowed redirect, throws
        // with the status attached.
        if (response.StatusCode != HttpStatusCode.OK)
            throw new HttpRequestException(
                "release_metadata_unavailable",
                null,
                response.StatusCode);
        RequireIdentityEncoding(response);
        // A declared length over 32 KiB is rejected before reading; an absent length is still
        // bounded by the loop below.
        if (response.Content.Headers.ContentLength is > 32 * 1024)
            throw new InvalidDataException("release_bundle_too_large");
        await using Stream input = await response.Content.ReadAsStreamAsync(token);
        using var idle = CancellationTokenSource.CreateLinkedTokenSource(token);
        using var bundle = new MemoryStream();
        var buffer = new byte[4096];
        for (;;)
        {
            // CancelAfter restarts the timer on each pass, so 30 seconds bounds each read, not the
            // whole body. A stalled server is cancelled, while a slow but steady one runs until
            // the outer deadline.
            idle.CancelAfter(TimeSpan.FromSeconds(30));
            var count = await input.ReadAsync(buffer, idle.Token);
            if (count == 0) break;
            // Checked before writing, so at most 32,768 bytes are held; for example, 30,000
            // buffered plus a 4,096-byte read gives 34,096 and throws.
            if (bundle.Length + count > 32 * 1024)
                throw new InvalidDataException("release_bundle_too_large");
            bundle.Write(buffer, 0, count);
        }
        Bundle parsed = Protocol.ProtocolEncoding.ReadStrict<Bundle>(bundle.ToArray());
        // Only bundle version 1 is accepted; the decoded manifest and signature go to the
        // acceptance store, whose result is returned.
        if (parsed.Version != 1) throw new InvalidDataException("release_bundle_invalid");
        return acceptance.Accept(
            Protocol.ProtocolEncoding.Decode(parsed.Manifest, 16 * 1024),
            Protocol.ProtocolEncoding.Decode(parsed.Signature, 2048));
    }

    private async Task TransferAsync(FileStream partial, ReleasePackage package, CancellationToken token)
    {
        // The resume offset is whatever the partial already holds; space for the remaining bytes
        // is checked before any request.
        var offset = partial.Length;
        RequireTransferSpace(package.SizeBytes - offset);
        using HttpRequestMessage request = Request(
            "v1/releases/windows-x64/packages/" + package.Sha256);
        if (offset != 0)
        {
            // Asks for bytes from offset to the end. If-Range names the package hash as the entity
            // tag, so a server whose current tag differs sends the full body with 200 instead.
            request.Headers.Range = new RangeHeaderValue(offset, null);
            request.Headers.IfRange = new RangeConditionHeaderValue(
                new EntityTagHeaderValue("\"" + package.Sha256 + "\""));
        }
        using HttpResponseMessage response = await http.SendAsync(
            request,
            HttpCompletionOption.ResponseHeadersRead,
            token);
        RequireIdentityEncoding(response);
        // A 200 means the full body is coming, so the partial is truncated and writing restarts at
        // zero.
        if (response.StatusCode == HttpStatusCode.OK)
        {
            partial.SetLength(0);
            offset = 0;
        }
        else if (response.StatusCode == HttpStatusCode.PartialContent &&
            response.Content.Headers.ContentRange is { Unit: "bytes" } range &&
            range.From == offset &&
            range.To == package.SizeBytes - 1 &&
            range.Length == package.SizeBytes) { }
        else
            throw response.StatusCode == HttpStatusCode.PartialContent
                ? new InvalidDataException("release_download_range_mismatch")
                : new HttpRequestException(
                    "release_download_unavailable",
                    null,
                    response.StatusCode);
        // For example, size 1,000 and offset 400 require Content-Range bytes 400-999/1000 and, if
        // present, Content-Length 600. Any other 206 throws a range mismatch, and any other status
        // throws with its code.
        if (response.Content.Headers.ContentLength is { } length &&
            length != package.SizeBytes - offset)
            throw new InvalidDataException("release_download_length_mismatch");
        // Position is set explicitly because hashing may have left the stream at its end. The
        // second space check covers a restart at zero, where the remaining bytes grew.
        partial.Position = offset;
        RequireTransferSpace(package.SizeBytes - offset);
        await using Stream body = await response.Content.ReadAsStreamAsync(token);
        using var idle = CancellationTokenSource.CreateLinkedTokenSource(token);
        var buffer = new byte[64 * 1024];
        // Space is rechecked each time writing crosses another 8 MiB step past the start offset,
        // using the bytes still remaining then.
        var nextSpaceCheck = offset + 8 * 1024 * 1024;
        for (;;)
        {
            idle.CancelAfter(TimeSpan.FromSeconds(30));
            var count = await body.ReadAsync(buffer, idle.Token);
            if (count == 0) break;
            // Bytes beyond the declared size are refused before they are written.
            if (partial.Position + count > package.SizeBytes)
                throw new InvalidDataException("release_download_too_large");
            if (partial.Position + count >= nextSpaceCheck)
            {
                RequireTransferSpace(package.SizeBytes - partial.Position);
                nextSpaceCheck = partial.Position + 8 * 1024 * 1024;
            }
            await partial.WriteAsync(buffer.AsMemory(0, count), token);
        }
        await partial.FlushAsync(token);
        // A body that ends early keeps what was written; the caller can resume from the new length
        // on a later call.
        if (partial.Length != package.SizeBytes)
            throw new HttpRequestException("release_download_incomplete");
    }

    // Keep a reserve of one full package beyond the bytes still to come so a
    // low local disk fails early and retryably instead of mid-transfer.
    private void RequireTransferSpace(long remainingBytes)
    {
        // For example, with 100 MiB still to download, at least 612 MiB must be free on the drive
        // holding the state directory.
        var root = Path.GetPathRoot(directory.Path)!;
        var drive = new DriveInfo(root);
        if (drive.AvailableFreeSpace <
            512L * 1024 * 1024 + remainingBytes)
            throw new IOException("release_download_disk_space_low");
    }

    private HttpRequestMessage Request(string path)
    {
        // The path is relative, so standard URI resolution replaces the last segment of the
        // origin's path unless that path ends with a slash.
        HttpRequestMessage request = new(HttpMethod.Get, new Uri(origin, path));
        // Requests uncompressed bodies so that lengths, ranges and hashes all refer to the raw
        // package bytes.
        request.Headers.AcceptEncoding.ParseAdd("identity");
        return request;
    }

    private static void RequireIdentityEncoding(HttpResponseMessage response)
    {
        // A response without Content-Encoding passes, since Any over an empty list is false; any
        // value other than identity throws.
        if (response.Content.Headers.ContentEncoding.Any(value =>
            !value.Equals("identity", StringComparison.OrdinalIgnoreCase)))
            throw new InvalidDataException("release_download_encoding_unsupported");
    }

    private static async Task<bool> MatchesAsync(
        FileStream stream,
        ReleasePackage package,
        CancellationToken token)
    {
        // The length check skips hashing files of the wrong size. Hashing starts at position zero
        // and reads to the end, leaving the stream positioned there.
        if (stream.Length != package.SizeBytes) return false;
        stream.Position = 0;
        // The digest is base64url-encoded without padding before it is compared with the
        // manifest's Sha256 string.
        return Protocol.ProtocolEncoding.Equal(
            Base64UrlEncoder.Encode(await SHA256.HashDataAsync(stream, token)),
            package.Sha256);
    }

    /// <summary>
    /// Disposing the HttpClient also disposes the handler it was built with.
    /// </summary>
    public void Dispose() => http.Dispose();

    /// <summary>
    /// The top-level JSON of the release endpoint; System.Text.Json rejects any property not
    /// declared here.
    /// </summary>
    [JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
    private sealed record Bundle(
        [property: JsonPropertyName("v")] int Version,
        [property: JsonPropertyName("manifest")] string Manifest,
        [property: JsonPropertyName("signature")] string Signature);

    /// <summary>The exact identity a partial file is allowed to belong to.</summary>
    private sealed record PartialIdentity(string Sha256, long SizeBytes);
}
