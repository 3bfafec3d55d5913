using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>The service's view of a file sent to the device: its encoded manifest and the bytes it holds.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FileReceiveView(
    [property: JsonPropertyName("manifest")] string Manifest,
    [property: JsonPropertyName("totalBytes")] long TotalBytes);

/// <summary>Checks what the service says about an artifact before the device acts on it.</summary>
public static class ClientArtifactVerifier
{
    /// <summary>
    /// Reads the manifest of a file sent to this device ("file-b": a version 2 file manifest): it must name this
    /// device, carry no command id, and describe exactly the bytes the service holds.
    /// </summary>
    public static FileManifest RequireManifest(string encodedManifest, string kind, string deviceId, string? processId,
        string executionId, long totalBytes)
    {
        if (kind != "file-b") throw new InvalidDataException("unsupported_artifact_kind");
        ProtocolEncoding.RequireId(executionId);
        // Received files are placed under the receiving process, so there must be one.
        if (string.IsNullOrEmpty(processId)) throw new InvalidDataException("receive_process_required");
        var manifest = ProtocolEncoding.ReadStrict<FileManifest>(ProtocolEncoding.Decode(encodedManifest, 8192));
        foreach (var id in new[] { manifest.CustomerId, manifest.InstallationId, manifest.EnrollmentId, manifest.TransferId, manifest.SessionId })
            ProtocolEncoding.RequireId(id);
        ProtocolEncoding.RequirePrivilege(manifest.Privilege);
        ProtocolEncoding.RequireDigest(manifest.Sha256);
        if (manifest.InstallationId != deviceId) throw new InvalidDataException("transfer_target_mismatch");
        if (manifest.Version != 2 || manifest.Direction != "to-device" || manifest.Purpose != "file" || manifest.CommandId is not null ||
            manifest.ByteLength != totalBytes || manifest.ByteLength is < 0 or > FileTransfer.MaximumBytes ||
            manifest.ChunkBytes != FileTransfer.PartBytes || manifest.ExpiresAt < 0 || !FileTransfer.IsValidName(manifest.FileName))
            throw new InvalidDataException("invalid_file_manifest");
        return manifest;
    }
}
