/*
 * Holds the claims for one command in a session, read and written by System.Text.Json under each
 * JsonPropertyName. Reading throws when a required member is absent or when the JSON has any
 * property that no member here or in CommonClaims maps.
 */
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record CommandClaims : CommonClaims
{
    [JsonPropertyName("sessionId")]
    public required string SessionId { get; init; }

    [JsonPropertyName("commandId")]
    public required string CommandId { get; init; }

    /// <summary>The execution a command starts is named by the command id.</summary>
    [JsonIgnore]
    public string ExecutionId => CommandId;

    [JsonPropertyName("actorId")]
    public required string ActorId { get; init; }

    [JsonPropertyName("privilege")]
    public required string Privilege { get; init; }

    /// <summary>
    /// Reading fails if the JSON number falls outside the 64-bit integer range.
    /// </summary>
    [JsonPropertyName("sequence")]
    public required long Sequence { get; init; }

    [JsonPropertyName("payloadSha256")]
    public required string PayloadSha256 { get; init; }

    [JsonPropertyName("policyVersion")]
    public required int PolicyVersion { get; init; }
}
