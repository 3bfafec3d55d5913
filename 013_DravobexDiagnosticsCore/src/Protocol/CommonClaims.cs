using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// The registered JWT claims every signed token carries, on top of the target ids. Every member is required.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record CommonClaims : Target
{
    [JsonPropertyName("version")] public required int Version { get; init; }
    [JsonPropertyName("iss")] public required string Issuer { get; init; }
    [JsonPropertyName("aud")] public required string Audience { get; init; }
    [JsonPropertyName("sub")] public required string Subject { get; init; }
    [JsonPropertyName("jti")] public required string TokenId { get; init; }
    [JsonPropertyName("iat")] public required long IssuedAt { get; init; }
    [JsonPropertyName("nbf")] public required long NotBefore { get; init; }
    [JsonPropertyName("exp")] public required long ExpiresAt { get; init; }
    [JsonPropertyName("env")] public required string Environment { get; init; }
}

/// <summary>Proof-of-possession confirmation: the JWK thumbprint of the bound key.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record KeyConfirmation([property: JsonPropertyName("jkt")] string Thumbprint);

/// <summary>Enrollment receipt: binds the consent to the request, the device key and the machine.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record EnrollmentReceiptClaims : CommonClaims
{
    [JsonPropertyName("consentId")] public required string ConsentId { get; init; }
    [JsonPropertyName("consentVersion")] public required int ConsentVersion { get; init; }
    [JsonPropertyName("policyVersion")] public required int PolicyVersion { get; init; }
    [JsonPropertyName("requestSha256")] public required string RequestSha256 { get; init; }
    [JsonPropertyName("deviceThumbprint")] public required string DeviceThumbprint { get; init; }
    [JsonPropertyName("machineBindingSha256")] public required string MachineBindingSha256 { get; init; }
}

/// <summary>Receipt claims plus the nonce the device chose for the confirmation.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record EnrollmentConfirmationClaims : EnrollmentReceiptClaims
{
    [JsonPropertyName("confirmationNonce")] public required string ConfirmationNonce { get; init; }
}

/// <summary>Admits a notification-only connection for one transport key.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record NotificationAdmission : CommonClaims
{
    [JsonPropertyName("scope")] public required string Scope { get; init; }
    [JsonPropertyName("cnf")] public required KeyConfirmation Confirmation { get; init; }
}

/// <summary>A hint that support is waiting, numbered by generation.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record NotificationHint : CommonClaims
{
    [JsonPropertyName("scope")] public required string Scope { get; init; }
    [JsonPropertyName("generation")] public required long Generation { get; init; }
}

/// <summary>A verified session and command whose payload may be unreadable (null).</summary>
public sealed record PendingAcceptance(SessionClaims Session, CommandClaims Claims, CommandPayload? Payload);
