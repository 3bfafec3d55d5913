/*
 * Loads the enrollment record from a protected state directory. The file is accepted only if its
 * owner and every allow rule name the current user, LocalSystem (S-1-5-18) or the Administrators
 * group (S-1-5-32-544). It is then read in full, within a 16384-byte limit, through strict
 * protocol decoding. Validate checks the version, audience, machine identity, target ids, origins,
 * issuer, privilege and worker SID, and it parses the SID differently depending on whether a
 * product is set. BuildTrust turns the enrolled keys into a key-id-indexed set of P-256 JSON Web
 * Keys inside a TrustConfiguration.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Storage;
using Dravobex.Diagnostics.Core.Transport;
using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Configuration;

/// <summary>Enrollment context loaded from protected local state.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record EnrollmentConfiguration
{
    [JsonPropertyName("v")] public required int Version { get; init; }
    [JsonPropertyName("target")] public required Target Target { get; init; }
    [JsonPropertyName("authorityOrigin")] public required string AuthorityOrigin { get; init; }
    [JsonPropertyName("brokerOrigin")] public required string BrokerOrigin { get; init; }
    [JsonPropertyName("issuer")] public required string Issuer { get; init; }
    [JsonPropertyName("audience")] public required string Audience { get; init; }
    [JsonPropertyName("environment")] public required string Environment { get; init; }
    [JsonPropertyName("privilege")] public required string Privilege { get; init; }
    [JsonPropertyName("standardWorkerSid")] public required string StandardWorkerSid { get; init; }
    [JsonPropertyName("requireHardwareKey")] public required bool RequireHardwareKey { get; init; }
    [JsonPropertyName("machineIdentity"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? MachineIdentity { get; init; }
    [JsonPropertyName("enabled")] public required bool Enabled { get; init; }
    [JsonPropertyName("trustedKeys")] public required EnrolledTrustKey[] TrustedKeys { get; init; }
    [JsonPropertyName("product"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Product { get; init; }

    public static EnrollmentConfiguration Load(ProtectedStateDirectory directory)
    {
        string path = directory.File("enrollment.json");
        // The ACL checks run before the file is opened for reading, so a file that is too widely
        // readable or writable is rejected before any of its content is parsed.
        FileSecurity acl = new FileInfo(path).GetAccessControl();
        using WindowsIdentity current = WindowsIdentity.GetCurrent();
        var trusted = new HashSet<string>(StringComparer.Ordinal)
            { current.User!.Value, "S-1-5-18", "S-1-5-32-544" };
        // An owner that cannot be translated to a SecurityIdentifier fails the pattern match and
        // is rejected, the same as an untrusted owner.
        if (acl.GetOwner(typeof(SecurityIdentifier)) is not SecurityIdentifier owner ||
            !trusted.Contains(owner.Value))
            throw new InvalidDataException("enrollment_owner_untrusted");
        // Both explicit and inherited rules are checked. Deny rules are skipped because they can
        // only narrow access.
        foreach (FileSystemAccessRule rule in acl.GetAccessRules(true, true, typeof(SecurityIdentifier)))
            if (rule.AccessControlType == AccessControlType.Allow &&
                !trusted.Contains(rule.IdentityReference.Value))
                throw new InvalidDataException("enrollment_acl_too_broad");

        using FileStream stream = new(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        // An empty file is rejected, and the upper bound keeps the checked cast to int below from
        // overflowing.
        if (stream.Length < 1 || stream.Length > 16384)
            throw new InvalidDataException("enrollment_size_invalid");
        byte[] bytes = new byte[checked((int)stream.Length)];
        stream.ReadExactly(bytes);
        var value = ProtocolEncoding.ReadStrict<EnrollmentConfiguration>(bytes);
        // Validation runs before the record is returned, so callers of Load only ever get a record
        // that has passed every check.
        value.Validate();
        return value;
    }

    public void Validate()
    {
        if (Version != 2 || Audience != "dravobex-diagnostics")
            throw new InvalidDataException("invalid_enrollment_configuration");
        // The machine identity is either absent or exactly "azure".
        if (MachineIdentity is not (null or "azure"))
            throw new InvalidDataException("invalid_machine_identity_provider");
        ValidateContext(Target, AuthorityOrigin, BrokerOrigin, Issuer, Environment);
        ProtocolEncoding.RequirePrivilege(Privilege);
        // Without a product, the SID must parse as a local worker account. With a product, the
        // product must be "capturepoint", there must be no machine identity, and the SID is parsed
        // as a user SID instead.
        if (Product is null) LocalWorkerAccount.ParseSid(StandardWorkerSid);
        else
        {
            if (Product is not "capturepoint" || MachineIdentity is not null)
                throw new InvalidDataException("invalid_enrollment_configuration");
            CurrentUserExecutionPolicy.ParseUserSid(StandardWorkerSid);
        }
        // The built trust is discarded here. The call only makes malformed or duplicate keys fail
        // during validation.
        BuildTrust(TimeProvider.System);
    }

    internal static void ValidateContext(Target target, string authorityOrigin, string brokerOrigin,
        string issuerValue, string environment)
    {
        if (environment is not ("production" or "staging" or "test"))
            throw new InvalidDataException("invalid_enrollment_configuration");
        ProtocolEncoding.RequireId(target.CustomerId);
        ProtocolEncoding.RequireId(target.InstallationId);
        ProtocolEncoding.RequireId(target.EnrollmentId);
        DeviceTransport.ValidateOrigin(new Uri(authorityOrigin), false);
        DeviceTransport.ValidateOrigin(new Uri(brokerOrigin), false);
        if (!Uri.TryCreate(issuerValue, UriKind.Absolute, out Uri? issuer) ||
            issuer.Scheme != Uri.UriSchemeHttps || issuer.UserInfo.Length > 0 ||
            issuer.Query.Length > 0 || issuer.Fragment.Length > 0 || issuerValue.Length > 256)
            throw new InvalidDataException("invalid_authority_issuer");
    }

    public TrustConfiguration BuildTrust(TimeProvider clock) => new(
        Issuer, Audience, Environment, ParseTrustKeys(TrustedKeys), clock);

    public static IReadOnlyDictionary<string, SecurityKey> ParseTrustKeys(EnrolledTrustKey[] trustedKeys)
    {
        // Between one and five keys are allowed; an empty array is rejected.
        if (trustedKeys.Length is < 1 or > 5)
            throw new InvalidDataException("invalid_trust_keys");
        var keys = new Dictionary<string, SecurityKey>(StringComparer.Ordinal);
        foreach (var entry in trustedKeys)
        {
            // Key ids are 1 to 100 characters of ASCII letters, digits, '-' or '_'. For example,
            // "key_01-a" passes, while "key.1" fails.
            if (entry.KeyId.Length is < 1 or > 100 ||
                entry.KeyId.Any(c => !char.IsAsciiLetterOrDigit(c) && c != '-' && c != '_'))
                throw new InvalidDataException("invalid_trust_key_id");
            // The JWK is round-tripped through strict decoding into EnrolledPublicKey, which
            // disallows unmapped members. Any member beyond kty, crv, x and y, such as a private
            // "d", therefore fails.
            EnrolledPublicKey key = ProtocolEncoding.ReadStrict<EnrolledPublicKey>(
                JsonSerializer.SerializeToUtf8Bytes(entry.PublicJwk));
            if (key.KeyType != "EC" || key.Curve != "P-256")
                throw new InvalidDataException("invalid_trust_key_type");
            ProtocolEncoding.RequireDigest(key.X); ProtocolEncoding.RequireDigest(key.Y);
            // The key id comes from the enrollment entry, not from the JWK.
            var jwk = new JsonWebKey(JsonSerializer.Serialize(entry.PublicJwk))
                { KeyId = entry.KeyId };
            // Ids are compared ordinally, so ids that differ only in case count as distinct keys.
            if (!keys.TryAdd(entry.KeyId, jwk)) throw new InvalidDataException("duplicate_trust_key");
        }
        return keys;
    }
}

/// <summary>
/// The JWK is kept as a raw JsonElement so that ParseTrustKeys can check its exact shape later.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record EnrolledTrustKey(
    [property: JsonPropertyName("keyId")] string KeyId,
    [property: JsonPropertyName("publicJwk")] System.Text.Json.JsonElement PublicJwk);

/// <summary>
/// This is the exact public-key shape required of each trusted JWK.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record EnrolledPublicKey(
    [property: JsonPropertyName("kty")] string KeyType,
    [property: JsonPropertyName("crv")] string Curve,
    [property: JsonPropertyName("x")] string X,
    [property: JsonPropertyName("y")] string Y);
