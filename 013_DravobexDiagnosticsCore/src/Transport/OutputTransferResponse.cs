using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// The broker's view of one output upload: the manifest it holds, the bytes received, the offset it expects next
/// (absent until sealing) and the transfer state.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record OutputTransferResponse(
    [property: JsonPropertyName("encodedManifest")] string EncodedManifest,
    [property: JsonPropertyName("uploadedBytes")] long UploadedBytes,
    [property: JsonPropertyName("uploadOffset")] long? UploadOffset,
    [property: JsonPropertyName("state")] string State);
