/*
 * Defines the JSON shape of an enrollment request; deserialization with System.Text.Json fails
 * when the payload has unknown properties or lacks any of these required ones.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>Enrollment envelope carrying the device's public key and machine binding.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record EnrollmentRequest
{
    [JsonPropertyName("v")]                   public required int              Version               { get; init; }
    [JsonPropertyName("target")]              public required Target           Target                { get; init; }
    [JsonPropertyName("requestId")]           public required string           RequestId             { get; init; }
    /// <summary>
    /// Held as a raw JsonElement, so the key's JSON stays unparsed rather than being bound to a
    /// typed model.
    /// </summary>
    [JsonPropertyName("devicePublicJwk")]     public required JsonElement      DevicePublicJwk       { get; init; }
    [JsonPropertyName("machineBindingSha256")] public required string           MachineBindingSha256  { get; init; }
    [JsonPropertyName("nonce")]               public required string           Nonce                 { get; init; }
}
