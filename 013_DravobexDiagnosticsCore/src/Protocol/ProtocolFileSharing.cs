namespace Dravobex.Diagnostics.Core.Protocol;

using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// One pre-signed URL describing a single contiguous byte
/// range of a stored object.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FilePartUrl(
    [property: JsonPropertyName("offset")] long Offset,
    [property: JsonPropertyName("byteLength")] int ByteLength,
    [property: JsonPropertyName("method")] string Method,
    [property: JsonPropertyName("url")] string Url,
    [property: JsonPropertyName("headers")] Dictionary<string, string> Headers);

/// <summary>
/// A batch of pre-signed URLs covering the parts of a stored object,
/// together with the time at which they expire.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FilePartUrls(
    [property: JsonPropertyName("expiresAt")] long ExpiresAt,
    [property: JsonPropertyName("urls")] FilePartUrl[] Urls);

/// <summary>
/// Summary of one stored file: its transfer identifier, name, length and
/// SHA-256.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FetchSummary(
    [property: JsonPropertyName("transferId")] string TransferId,
    [property: JsonPropertyName("name")] string Name,
    [property: JsonPropertyName("length")] long Length,
    [property: JsonPropertyName("sha256")] string Sha256);

/// <summary>
/// One byte range of a stored file together with its checksums.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FileReadUrl(
    [property: JsonPropertyName("offset")] long Offset,
    [property: JsonPropertyName("byteLength")] int ByteLength,
    [property: JsonPropertyName("sha256")] string Sha256,
    [property: JsonPropertyName("crc32c")] string Crc32c,
    [property: JsonPropertyName("method")] string Method,
    [property: JsonPropertyName("url")] string Url);

/// <summary>
/// A batch of <see cref="FileReadUrl"/> entries with their expiry time.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FileReadUrls(
    [property: JsonPropertyName("expiresAt")] long ExpiresAt,
    [property: JsonPropertyName("urls")] FileReadUrl[] Urls);
