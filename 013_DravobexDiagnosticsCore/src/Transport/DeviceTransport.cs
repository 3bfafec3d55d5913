/*
 * Sends JSON to the broker for output uploads: begin a transfer with a manifest, append chunks,
 * seal it, then post the device's signed receipt. Every call goes through PostAsync, which
 * resolves a relative path against the validated origin, requires status 200 and strictly reads
 * the body into the expected response type.
 */
using System.Net;
using System.Net.Http.Json;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>The device's HTTP client for the broker: output uploads and the device's receipts for them.</summary>
public sealed class DeviceTransport : IDisposable
{
    private readonly HttpClient http;
    private readonly Uri origin;

    /// <summary>
    /// Redirects are not followed, so a redirect answer reaches PostAsync as-is and fails there for
    /// not being 200.
    /// </summary>
    public DeviceTransport(Uri origin, bool allowTestLoopback = false)
        : this(origin, new SocketsHttpHandler
        {
            AllowAutoRedirect = false, UseCookies = false, AutomaticDecompression = DecompressionMethods.None
        }, allowTestLoopback)
    {
    }

    internal DeviceTransport(Uri origin, HttpMessageHandler handler, bool allowTestLoopback)
    {
        ValidateOrigin(origin, allowTestLoopback);
        this.origin = origin;
        // A response body over 64 KiB makes the byte read throw instead of being buffered.
        http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30), MaxResponseContentBufferSize = 64 * 1024 };
    }

    /// <summary>
    /// An origin is an absolute HTTPS URL of scheme, host, port and the root path only; plain HTTP is accepted for a
    /// loopback host when allowed.
    /// </summary>
    public static void ValidateOrigin(Uri origin, bool allowTestLoopback)
    {
        // Since && binds tighter than ||, plain HTTP passes only with allowTestLoopback set and a
        // loopback host; an origin with the path /api/ fails because its AbsolutePath is not "/".
        if (!origin.IsAbsoluteUri || origin.UserInfo.Length > 0 || origin.AbsolutePath != "/" || origin.Query.Length > 0 ||
            origin.Fragment.Length > 0 ||
            !(origin.Scheme == Uri.UriSchemeHttps || allowTestLoopback && origin.Scheme == Uri.UriSchemeHttp && origin.IsLoopback))
            throw new InvalidDataException("invalid_origin");
    }

    public Task<OutputTransferResponse> BeginOutputAsync(ArtifactManifest manifest, CancellationToken token) =>
        PostAsync<OutputTransferResponse>("v1/outputs", manifest, token);

    /// <summary>
    /// The transfer id passes RequireId before it becomes a path segment.
    /// </summary>
    public Task<OutputTransferResponse> AppendOutputAsync(string transferId, ArtifactChunk chunk, CancellationToken token) =>
        PostAsync<OutputTransferResponse>("v1/outputs/" + ProtocolEncoding.RequireId(transferId) + "/chunks", chunk, token);

    public Task<OutputTransferResponse> SealOutputAsync(string transferId, CancellationToken token) =>
        PostAsync<OutputTransferResponse>("v1/outputs/" + ProtocolEncoding.RequireId(transferId) + "/seal", new { }, token);

    public async Task SendArtifactReceiptAsync(string transferId, SignedArtifactReceipt receipt, CancellationToken token)
    {
        var answer = await PostAsync<UploadResponse>("v1/outputs/" + ProtocolEncoding.RequireId(transferId) + "/receipt",
            new { receiptToken = receipt.Token, encodedReceipt = receipt.EncodedPayload }, token);
        // A 200 answer that is readable but has Accepted false still counts as a refusal.
        if (!answer.Accepted) throw new HttpRequestException("artifact_receipt_refused");
    }

    /// <summary>Any answer other than 200 with a strictly readable body throws.</summary>
    private Task<T> PostAsync<T>(string path, object body, CancellationToken token) => RemoteResponse.ReadAsync(async () =>
    {
        // Paths carry no leading slash, so they resolve under the origin's root path.
        using var response = await http.PostAsJsonAsync(new Uri(origin, path), body, token);
        if (response.StatusCode != HttpStatusCode.OK)
            throw new HttpRequestException("broker_request_failed", null, response.StatusCode);
        return ProtocolEncoding.ReadStrict<T>(await response.Content.ReadAsByteArrayAsync(token));
    }, _ => { });

    public void Dispose() => http.Dispose();
}
