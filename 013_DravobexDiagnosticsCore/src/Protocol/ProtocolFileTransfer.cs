namespace Dravobex.Diagnostics.Core.Protocol;

using System.Text.Json.Serialization;

/// <summary>
/// Request body asking the server to receive the file of the transfer
/// identified by <see cref="TransferId"/>.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ReceiveRequest
{
    /// <summary>
    /// Identifier of the completed transfer awaiting receipt.
    /// </summary>
    [JsonPropertyName("transferId")]
    public required string TransferId { get; init; }
}

/// <summary>
/// Result of a successful receive: the final path of the file and its
/// byte length and SHA-256.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ReceiveSummary(
    [property: JsonPropertyName("transferId")] string TransferId,
    [property: JsonPropertyName("executionId")] string ExecutionId,
    [property: JsonPropertyName("deviceId")] string DeviceId,
    [property: JsonPropertyName("processId")] string? ProcessId,
    [property: JsonPropertyName("path")] string Path,
    [property: JsonPropertyName("sha256")] string Sha256,
    [property: JsonPropertyName("length")] long Length,
    [property: JsonPropertyName("privilege")] string Privilege,
    [property: JsonPropertyName("name")] string Name,
    [property: JsonPropertyName("state")] string State);
