/*
 * Reads a setup configuration from JSON, checks it, and turns it into an enrollment configuration
 * for one worker. Deserialization rejects any JSON property not mapped here. Validate checks the
 * version, the identity provider, whether the licensed-platform fields agree, the ids, the
 * context, the privilege and both trust-key arrays. ForWorker copies the shared fields into a
 * version 2 EnrollmentConfiguration bound to one worker SID, and it runs no checks of its own.
 * SetupPermit pairs a request hash with a permit string, and SetupImportReceipt records an
 * import's kind, target, request hash and state.
 */
using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Configuration;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Transport;

namespace Dravobex.Diagnostics.Core.Provisioning;

/// <summary>
/// An unknown JSON property makes deserialization fail instead of being silently dropped.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record SetupConfiguration
{
    [JsonPropertyName("v")]
    public required int Version { get; init; }
    [JsonPropertyName("setupId")]
    public required string SetupId { get; init; }
    [JsonPropertyName("target")]
    public required Target Target { get; init; }
    [JsonPropertyName("authorityOrigin")]
    public required string AuthorityOrigin { get; init; }
    [JsonPropertyName("brokerOrigin")]
    public required string BrokerOrigin { get; init; }
    [JsonPropertyName("issuer")]
    public required string Issuer { get; init; }
    [JsonPropertyName("environment")]
    public required string Environment { get; init; }
    [JsonPropertyName("privilege")]
    public required string Privilege { get; init; }
    [JsonPropertyName("requireHardwareKey")]
    public required bool RequireHardwareKey { get; init; }
    [JsonPropertyName("machineIdentity"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? MachineIdentity { get; init; }
    [JsonPropertyName("licensedEnrollment"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool LicensedEnrollment { get; init; }
    [JsonPropertyName("enrollmentPlatform"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public AzurePlatformSelection? EnrollmentPlatform { get; init; }
    [JsonPropertyName("enabled")]
    public required bool Enabled { get; init; }
    [JsonPropertyName("trustedKeys")]
    public required EnrolledTrustKey[] TrustedKeys { get; init; }
    [JsonPropertyName("enrollmentTrustedKeys")]
    public required EnrolledTrustKey[] EnrollmentTrustedKeys { get; init; }

    public void Validate()
    {
        if (Version != 1) throw new InvalidDataException("invalid_setup_configuration");
        // MachineIdentity may be absent or exactly "azure", and any other string is rejected.
        if (MachineIdentity is not null and not "azure") throw new InvalidDataException("invalid_machine_identity_provider");
        // A platform selection needs valid VM and subscription ids, and it is allowed only when
        // the identity is "azure" and enrollment is licensed.
        if (EnrollmentPlatform is not null)
        {
            ProtocolEncoding.RequireId(EnrollmentPlatform.VmId);
            ProtocolEncoding.RequireId(EnrollmentPlatform.SubscriptionId);
            if (MachineIdentity != "azure" || !LicensedEnrollment)
                throw new InvalidDataException("invalid_licensed_platform_selection");
        }
        // For licensed enrollment, "azure" and a platform selection must appear together. With
        // "azure" and no platform the check compares true with false and throws, while with no
        // identity and no platform it compares false with false and passes.
        if (LicensedEnrollment && (MachineIdentity == "azure") != (EnrollmentPlatform is not null))
            throw new InvalidDataException("licensed_platform_selection_required");
        ProtocolEncoding.RequireId(SetupId);
        EnrollmentConfiguration.ValidateContext(Target, AuthorityOrigin, BrokerOrigin, Issuer, Environment);
        ProtocolEncoding.RequirePrivilege(Privilege);
        EnrollmentConfiguration.ParseTrustKeys(TrustedKeys);
        EnrollmentConfiguration.ParseTrustKeys(EnrollmentTrustedKeys);
    }

    /// <summary>
    /// SetupId, LicensedEnrollment, EnrollmentPlatform and EnrollmentTrustedKeys are not carried
    /// over. TrustedKeys is assigned by reference, so both records share the same array.
    /// </summary>
    public EnrollmentConfiguration ForWorker(string sid) => new()
    {
        Version = 2,
        Target = Target,
        AuthorityOrigin = AuthorityOrigin,
        BrokerOrigin = BrokerOrigin,
        Issuer = Issuer,
        Audience = "dravobex-diagnostics",
        Environment = Environment,
        Privilege = Privilege,
        StandardWorkerSid = sid,
        RequireHardwareKey = RequireHardwareKey,
        Enabled = Enabled,
        TrustedKeys = TrustedKeys,
        MachineIdentity = MachineIdentity
    };
}

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record SetupPermit([property: JsonPropertyName("requestSha256")] string RequestSha256, [property: JsonPropertyName("permit")] string Permit);

public sealed record SetupImportReceipt(string Kind, Target Target, string RequestSha256, string State);
