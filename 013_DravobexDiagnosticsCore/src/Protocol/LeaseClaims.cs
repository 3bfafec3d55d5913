/*
 * Holds a lease's claims for one command. Reading rejects absent required members and any JSON
 * property that no member maps.
 */
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record LeaseClaims : CommonClaims
{
    [JsonPropertyName("sessionId")]
    public required string SessionId { get; init; }

    [JsonPropertyName("commandId")]
    public required string CommandId { get; init; }

    [JsonPropertyName("payloadSha256")]
    public required string PayloadSha256 { get; init; }

    [JsonPropertyName("challenge")]
    public required string Challenge { get; init; }

    /// <summary>
    /// Because it is required, a lease without an explicit allowed value fails to read instead of
    /// defaulting to false.
    /// </summary>
    [JsonPropertyName("allowed")]
    public required bool Allowed { get; init; }
}
