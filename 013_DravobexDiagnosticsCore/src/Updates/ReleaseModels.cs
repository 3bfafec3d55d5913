/*
 * Records that System.Text.Json maps to and from JSON: a release manifest with its package, a
 * signature record carrying a key id, algorithm, manifest SHA-256 and signature, and an
 * accepted-release state that tracks sequence numbers and hashes. VerifiedReleaseManifest pairs
 * one manifest with the state that comes next.
 */
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Updates;

/// <summary>
/// Disallow makes deserialization throw a JsonException when the JSON holds any property not mapped
/// here, so an extra field fails the read instead of being dropped.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ReleaseManifest(
        [property: JsonPropertyName("schemaVersion")] int SchemaVersion,
        [property: JsonPropertyName("purpose")] string Purpose,
        [property: JsonPropertyName("environment")] string Environment,
        [property: JsonPropertyName("platform")] string Platform,
        [property: JsonPropertyName("sequence")] long Sequence,
        [property: JsonPropertyName("issuedAt")] long IssuedAt,
        [property: JsonPropertyName("expiresAt")] long ExpiresAt,
        [property: JsonPropertyName("minimumReleaseSequence")]
        long MinimumReleaseSequence,
        [property: JsonPropertyName("package")] ReleasePackage Package);

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ReleaseSignature(
        [property: JsonPropertyName("schemaVersion")] int SchemaVersion,
        [property: JsonPropertyName("keyId")] string KeyId,
        [property: JsonPropertyName("algorithm")] string Algorithm,
        [property: JsonPropertyName("manifestSha256")] string ManifestSha256,
        [property: JsonPropertyName("signature")] string Signature);

/// <summary>
/// With no JsonPropertyName attributes, the JSON names follow the options' naming policy; with the
/// defaults they stay as written, such as "Environment".
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record AcceptedReleaseState(
        string Environment,
        long Sequence,
        string ManifestSha256,
        long MinimumReleaseSequence,
        long HighestReleaseSequence,
        string HighestReleaseSha256);

public sealed class VerifiedReleaseManifest
{
    /// <summary>
    /// The internal constructor lets only code in this assembly create an instance.
    /// </summary>
    internal VerifiedReleaseManifest(
            ReleaseManifest manifest, AcceptedReleaseState state)
    {
        Manifest = manifest;
        NextState = state;
    }

    public ReleaseManifest Manifest { get; }
    public AcceptedReleaseState NextState { get; }
}
