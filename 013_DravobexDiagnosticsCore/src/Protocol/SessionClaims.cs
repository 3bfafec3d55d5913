/*
 * Holds a session's claims for an actor and client. Reading rejects absent required members and
 * any JSON property that no member maps.
 */
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record SessionClaims : CommonClaims
{
    [JsonPropertyName("sessionId")]
    public required string SessionId { get; init; }

    [JsonPropertyName("actorId")]
    public required string ActorId { get; init; }

    [JsonPropertyName("actorType")]
    public required string ActorType { get; init; }

    [JsonPropertyName("clientId")]
    public required string ClientId { get; init; }

    [JsonPropertyName("privilege")]
    public required string Privilege { get; init; }

    [JsonPropertyName("policyVersion")]
    public required int PolicyVersion { get; init; }

    /// <summary>
    /// The JSON name is cnf while the C# name is Confirmation, and the nested KeyConfirmation
    /// object must be present.
    /// </summary>
    [JsonPropertyName("cnf")]
    public required KeyConfirmation Confirmation { get; init; }
}
