/*
 * Records that System.Text.Json maps to and from notification JSON; each one rejects payloads
 * carrying properties it does not declare, and NotificationCheck nests a NotificationDelivery
 * under "notification".
 */
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Transport;

// Internal wire contracts for notifications.

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record NotificationAdmissionResponse(
    [property: JsonPropertyName("admissionToken")] string AdmissionToken,
    [property: JsonPropertyName("expiresAt")] long ExpiresAt);

/// <summary>
/// A null or absent "hint" yields a null Hint.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record NotificationDelivery(
    [property: JsonPropertyName("generation")] long Generation,
    [property: JsonPropertyName("hint")] string? Hint);

/// <summary>
/// An extra field beside "notification", or inside it, makes deserialization throw.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record NotificationCheck(
    [property: JsonPropertyName("notification")] NotificationDelivery Notification);
