using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// Capability advertisement sent by the device at the start of the handshake.
/// Unknown JSON members are rejected.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record DeviceCapabilities(
    /// <summary>Execution envelope contract versions the device supports.</summary>
    [property: JsonPropertyName("executionVersions")]
    int[] ExecutionVersions,

    /// <summary>Supported engine capability declarations.</summary>
    [property: JsonPropertyName("engines")]
    EngineCapability[] Engines,

    /// <summary>Agent application version string.</summary>
    [property: JsonPropertyName("agentVersion")]
    string AgentVersion)
{
    /// <summary>Notification envelope contract versions the device supports.</summary>
    [JsonPropertyName("notificationVersions")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int[]? NotificationVersions { get; init; }

    /// <summary>Artifact contract versions the device supports.</summary>
    [JsonPropertyName("artifactVersions")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int[]? ArtifactVersions { get; init; }

    /// <summary>Poll hint contract versions the device supports.</summary>
    [JsonPropertyName("pollHints")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int[]? PollHints { get; init; }
}
