/*
 * Caches a short-lived machine connection, signs request proof headers against it, turns bad
 * remote responses into one error, and moves file parts to and from signed storage URLs.
 * MachineConnectionClient hands out its cached snapshot under a lock and starts at most one
 * refresh when the snapshot nears or passes its deadline; callers wait on that refresh only when
 * no live snapshot exists. SignedStorage checks each URL's scheme, host and declared length before
 * any PUT or GET.
 */
using Dravobex.Diagnostics.Core.Protocol;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// Deadline is compared with clock.GetTimestamp(), so it is in TimeProvider timestamp ticks, not
/// seconds.
/// </summary>
internal sealed record MachineConnectionSnapshot(string ConnectionId, long Deadline);
/// <summary>
/// Disallowing unmapped members makes any unknown JSON property throw JsonException, which
/// RemoteResponse.ReadAsync reports as an invalid response.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record MachineChallenge(
    [property: JsonPropertyName("requestId")] string RequestId,
    [property: JsonPropertyName("challengeId")] string ChallengeId,
    [property: JsonPropertyName("nonce")] string Nonce,
    [property: JsonPropertyName("expiresAt")] long ExpiresAt);
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record MachineConnectionReceipt(
    [property: JsonPropertyName("connectionId")] string ConnectionId,
    [property: JsonPropertyName("expiresAt")] long ExpiresAt);

internal sealed partial class MachineConnectionClient : IDisposable
{
    /// <summary>
    /// Guards current, refreshing, retryAfter and disposed; every read or write of them happens
    /// inside a lock on this object.
    /// </summary>
    private readonly object gate = new();
    private readonly InstallationKey processKey;
    private readonly Target target;
    private readonly Uri authority;
    private readonly TimeProvider clock;
    private readonly Func<string, byte[], string, CancellationToken, Task<byte[]>> send;
    private readonly Func<string, CancellationToken, Task<byte[]>> readEvidence;
    private readonly AzureMachineEvidence evidence = new();
    private readonly CancellationTokenSource lifetime = new();
    /// <summary>
    /// Null or completed means no refresh is in flight, and a new one may be started.
    /// </summary>
    private Task? refreshing;
    private MachineConnectionSnapshot? current;
    private long retryAfter;
    private bool disposed;
    internal MachineConnectionClient(Target target, Uri authority, TimeProvider clock,
        Func<string, byte[], string, CancellationToken, Task<byte[]>> send,
        Func<string, CancellationToken, Task<byte[]>>? readEvidence = null)
    {
        this.target = target;
        this.authority = authority;
        this.clock = clock;
        this.send = send;
        this.readEvidence = readEvidence ?? evidence.ReadAsync;
        // The caller never receives an instance if key creation throws, so the fields already
        // created are disposed here before rethrowing.
        try { processKey = InstallationKey.CreateProcess(target.EnrollmentId); }
        catch { evidence.Dispose(); lifetime.Dispose(); throw; }
    }
    public async Task<MachineConnectionSnapshot> GetAsync(CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        Task refresh;
        lock (gate)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            var now = clock.GetTimestamp();
            var value = current;
            if (value is not null && value.Deadline > now)
            {
                // Inside the last 120 seconds a background refresh starts but the current snapshot
                // is still returned at once. With a frequency of 10,000,000 ticks per second, a
                // deadline 90 seconds away is 900,000,000 ticks, under the 1,200,000,000 limit.
                // The IsCompleted != false test is true for both a null and a finished task.
                if (value.Deadline - now <= 120L * clock.TimestampFrequency &&
                    now >= retryAfter && refreshing?.IsCompleted != false)
                    refreshing = RefreshAsync();
                return value;
            }
            if (refreshing?.IsCompleted != false)
            {
                // The snapshot is missing or expired and no refresh is running. Before retryAfter
                // the call fails at once instead of starting another request.
                if (now < retryAfter) throw new HttpRequestException("machine_connection_unavailable");
                refreshing = RefreshAsync();
            }
            // Concurrent callers all await this same task, so only one refresh runs.
            refresh = refreshing;
        }
        // The token cancels only this caller's wait, not the shared refresh. The state is read
        // again under the lock because the refresh may have failed, or Dispose may have run
        // meanwhile.
        await refresh.WaitAsync(token);
        lock (gate)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            var value = current;
            if (value is null || value.Deadline <= clock.GetTimestamp())
                throw new HttpRequestException("machine_connection_unavailable");
            return value;
        }
    }
    /// <summary>
    /// True only while a live snapshot exists whose id differs from the one given; a null id with a
    /// live snapshot counts as changed.
    /// </summary>
    public bool HasChanged(string? connectionId) { lock (gate) return !disposed && current is { } value && value.ConnectionId != connectionId && value.Deadline > clock.GetTimestamp(); }
    public IReadOnlyDictionary<string, string> ProofHeaders(MachineConnectionSnapshot connection, Uri endpoint, byte[] body, string nonce)
    {
        // The context ties the proof to the customer, installation, enrollment and connection. The
        // method, endpoint, body, nonce and current UTC time go to SignProof with it.
        var context = "dravobex-machine-v1:" + target.CustomerId + ":" +
            target.InstallationId + ":" + target.EnrollmentId + ":" + connection.ConnectionId;
        return new Dictionary<string, string>
        {
            ["X-Dravobex-Machine-Connection"] = connection.ConnectionId,
            ["X-Dravobex-Machine-Proof"] = processKey.SignProof("POST", endpoint, context, body, nonce, clock.GetUtcNow())
        };
    }
    public void Dispose()
    {
        Task? task;
        lock (gate)
        {
            // A repeated Dispose returns here, so cancellation and disposal run once.
            if (disposed) return;
            disposed = true;
            current = null;
            task = refreshing;
        }
        // Cancellation is signalled on lifetime before the other resources are released.
        lifetime.Cancel();
        evidence.Dispose();
        processKey.Dispose();
        // lifetime is disposed only after a pending refresh finishes, so that task never sees a
        // disposed source. Reading Exception marks a faulted task's error as observed.
        if (task is null) lifetime.Dispose();
        else _ = task.ContinueWith(completed =>
        {
            _ = completed.Exception;
            lifetime.Dispose();
        }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
    }
}

internal static class RemoteResponse
{
    /// <summary>
    /// Only InvalidDataException, JsonException and FormatException, whether from the request or
    /// from validate, become an InvalidResponse HttpRequestException. Cancellation and transport
    /// errors pass through unchanged.
    /// </summary>
    internal static async Task<T> ReadAsync<T>(Func<Task<T>> request, Action<T> validate)
    {
        try
        {
            var value = await request();
            validate(value);
            return value;
        }
        catch (Exception exception) when (
            exception is InvalidDataException ||
            exception is JsonException or FormatException)
        {
            throw new HttpRequestException(HttpRequestError.InvalidResponse,
                "support_response_invalid", exception);
        }
    }

    /// <summary>
    /// Wraps a call with no result as a bool-returning request with a no-op validation, so it gets
    /// the same error mapping.
    /// </summary>
    internal static Task ReadAsync(Func<Task> request) =>
        ReadAsync(async () => { await request(); return true; }, _ => { });
}

public static class SignedStorage
{
    public static Uri RequireUrl(string value, bool allowTestLoopback = false)
    {
        // && binds tighter than ||, so the accepted URLs are https to storage.googleapis.com on
        // port 443, or, with allowTestLoopback, http to IPv4 or IPv6 loopback on any port. User
        // info, fragments and URLs over 8192 characters are rejected.
        if (value.Length > 8192 ||
            !Uri.TryCreate(value, UriKind.Absolute, out var url) || url.UserInfo.Length > 0 || url.Fragment.Length > 0 ||
            !(url.Scheme == Uri.UriSchemeHttps && url.Host == "storage.googleapis.com" &&
                url.IsDefaultPort || allowTestLoopback && url.Scheme == Uri.UriSchemeHttp &&
                url.Host is "127.0.0.1" or "[::1]"))
            throw new InvalidDataException("invalid_file_part_url");
        return url;
    }

    public static async Task<int> PutAsync(
        HttpClient client, FilePartUrl part, ReadOnlyMemory<byte> bytes,
        bool allowTestLoopback, CancellationToken token)
    {
        var url = RequireUrl(part.Url, allowTestLoopback);
        // The signed length must equal the bytes actually sent.
        if (part.Method is not "PUT" || part.ByteLength != bytes.Length)
            throw new InvalidDataException("invalid_file_part_url");
        using var request = new HttpRequestMessage(HttpMethod.Put, url)
        {
            Content = new ReadOnlyMemoryContent(bytes)
        };
        // Only the listed header names are allowed, and any other name rejects the whole part.
        // Content-length must be the exact decimal byte count; for 5 bytes, only "5" passes.
        foreach (var header in part.Headers)
            switch (header.Key.ToLowerInvariant())
            {
                case "content-length":
                    if (header.Value != bytes.Length.ToString(CultureInfo.InvariantCulture))
                        throw new InvalidDataException("invalid_file_part_url");
                    request.Content.Headers.ContentLength = bytes.Length;
                    break;
                case "content-type":
                    request.Content.Headers.ContentType =
                        new System.Net.Http.Headers.MediaTypeHeaderValue(header.Value);
                    break;
                case "x-goog-if-generation-match" or "x-goog-hash" or "x-goog-meta-sha256":
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        throw new InvalidDataException("invalid_file_part_url");
                    break;
                default:
                    throw new InvalidDataException("invalid_file_part_url");
            }
        using var response = await client.SendAsync(
            request, HttpCompletionOption.ResponseHeadersRead, token);
        // The status is returned without being checked, so the caller decides what counts as
        // success. ResponseHeadersRead avoids buffering the response body.
        return (int)response.StatusCode;
    }

    public static async Task<byte[]> GetAsync(
        HttpClient client, FileReadUrl part, bool allowTestLoopback,
        CancellationToken token)
    {
        var url = RequireUrl(part.Url, allowTestLoopback);
        // The declared length may be from 0 up to 8388608 bytes (8 MiB).
        if (part.Method != "GET" || part.ByteLength is < 0 or > 8388608)
            throw new InvalidDataException("invalid_file_read_url");
        using var response = await client.GetAsync(
            url, HttpCompletionOption.ResponseHeadersRead, token);
        if (response.StatusCode != HttpStatusCode.OK)
            throw new HttpRequestException("signed_part_unavailable", null, response.StatusCode);
        // Any content encoding is rejected, so the bytes counted are the stored bytes themselves.
        if (response.Content.Headers.ContentEncoding.Count > 0)
            throw new InvalidDataException("file_part_encoding_unexpected");
        await using var body = await response.Content.ReadAsStreamAsync(token);
        var bytes = new byte[part.ByteLength];
        var filled = 0;
        // The loop reads until exactly ByteLength bytes arrive. If ByteLength is 10 and the stream
        // ends after 6, the call throws file_part_truncated.
        while (filled < bytes.Length)
        {
            var read = await body.ReadAsync(bytes.AsMemory(filled), token);
            if (read is 0) throw new IOException("file_part_truncated");
            filled += read;
        }
        // A one-byte probe after the buffer is full; any further data means the body is longer
        // than declared.
        if (await body.ReadAsync(new byte[1], token) is not 0)
            throw new InvalidDataException("file_part_mismatch");
        return bytes;
    }
}
