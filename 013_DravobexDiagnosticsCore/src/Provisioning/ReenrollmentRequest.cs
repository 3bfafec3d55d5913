/*
 * Immutable JSON payload for a re-enrollment request, linking a recovery id and previous target to
 * a new enrollment id.
 */
using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Provisioning;

/// <summary>
/// Unknown JSON properties cause deserialization to fail. On writing, a null MachineIdentity and a
/// false ProductionTransition are omitted.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ReenrollmentRequest(
    [property: JsonPropertyName("recoveryId")] string RecoveryId,
    [property: JsonPropertyName("previousTarget")] Target PreviousTarget,
    [property: JsonPropertyName("newEnrollmentId")] string NewEnrollmentId,
    [property: JsonPropertyName("machineIdentity"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? MachineIdentity = null,
    [property: JsonPropertyName("productionTransition"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)] bool ProductionTransition = false);
