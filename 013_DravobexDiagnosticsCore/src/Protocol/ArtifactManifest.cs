using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// Version 1 manifest of an artifact moved in 256 KiB chunks: command output from the device, or a delivery to it.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ArtifactManifest
{
    public const long MaximumBytes = 1L << 30;

    [JsonPropertyName("v")] public required int Version { get; init; }
    [JsonPropertyName("customerId")] public required string CustomerId { get; init; }
    [JsonPropertyName("installationId")] public required string InstallationId { get; init; }
    [JsonPropertyName("enrollmentId")] public required string EnrollmentId { get; init; }
    [JsonPropertyName("transferId")] public required string TransferId { get; init; }
    [JsonPropertyName("sessionId")] public required string SessionId { get; init; }
    [JsonPropertyName("privilege")] public required string Privilege { get; init; }
    [JsonPropertyName("direction")] public required string Direction { get; init; }
    [JsonPropertyName("fileName")] public required string FileName { get; init; }
    [JsonPropertyName("byteLength")] public required long ByteLength { get; init; }
    [JsonPropertyName("sha256")] public required string Sha256 { get; init; }
    [JsonPropertyName("expiresAt")] public required long ExpiresAt { get; init; }

    /// <summary>The manifest must name this device and stay within the granted privilege.</summary>
    public void Validate(Target target, string maximumPrivilege)
    {
        foreach (var id in new[] { CustomerId, InstallationId, EnrollmentId, TransferId, SessionId })
            ProtocolEncoding.RequireId(id);
        ProtocolEncoding.RequirePrivilege(Privilege);
        ProtocolEncoding.RequirePrivilege(maximumPrivilege);
        ProtocolEncoding.RequireDigest(Sha256);
        if (CustomerId != target.CustomerId || InstallationId != target.InstallationId || EnrollmentId != target.EnrollmentId)
            throw new InvalidDataException("transfer_target_mismatch");
        if (Privilege == "administrator" && maximumPrivilege != "administrator")
            throw new InvalidDataException("transfer_privilege_denied");
        if (Version != 1 || Direction is not ("to-device" or "from-device") || ByteLength is < 0 or > MaximumBytes ||
            ExpiresAt < 0 || !FileTransfer.IsValidName(FileName))
            throw new InvalidDataException("invalid_artifact_manifest");
    }

    /// <summary>The manifest under which one output stream of a command leaves the device; like a fetch, it lives
    /// seven days from the command's issue.</summary>
    public static ArtifactManifest ForOutput(CommandClaims claims, OutputArtifact artifact) => new()
    {
        Version = 1, CustomerId = claims.CustomerId, InstallationId = claims.InstallationId, EnrollmentId = claims.EnrollmentId,
        TransferId = artifact.TransferId, SessionId = claims.SessionId, Privilege = claims.Privilege, Direction = "from-device",
        FileName = artifact.Stream + ".txt", ByteLength = artifact.ByteLength, Sha256 = artifact.Sha256,
        ExpiresAt = claims.IssuedAt + 7 * 24 * 60 * 60
    };
}

/// <summary>One chunk of an artifact: its offset, base64url bytes and their SHA-256.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ArtifactChunk(
    [property: JsonPropertyName("offset")] long Offset,
    [property: JsonPropertyName("data")] string Data,
    [property: JsonPropertyName("sha256")] string Sha256);

public sealed partial record SignedArtifactReceipt
{
    /// <summary>Signs the device's receipt for one output artifact of a finished command once its upload is
    /// sealed.</summary>
    public static SignedArtifactReceipt Sign(InstallationKey key, OutputArtifact artifact, CommandClaims claims,
        ProcessResult done, DateTimeOffset now)
    {
        if (done.OutputArtifacts?.Contains(artifact) != true) throw new InvalidDataException("output_artifact_unknown");
        var manifest = ArtifactManifest.ForOutput(claims, artifact);
        var validated = new ValidatedArtifact(manifest, ProtocolEncoding.Hash(JsonSerializer.SerializeToUtf8Bytes(manifest)));
        return key.SignArtifactReceipt(validated, new ArtifactProgress(artifact.ByteLength, "complete", artifact.Name),
            claims.Environment, now);
    }
}

/// <summary>Limits of a chunked download plan.</summary>
public interface IDownloadInstallPlanExecutor
{
    /// <summary>Chunks one plan may hold: 2 GiB at the 256 KiB artifact chunk size.</summary>
    public const int MaximumChunks = 8192;
}
