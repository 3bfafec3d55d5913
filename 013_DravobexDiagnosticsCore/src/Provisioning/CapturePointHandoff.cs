/*
 * Validates the JSON handoff that carries a CapturePoint installation credential, a display name
 * and the path of a switch file. Parse checks the size, reads the JSON strictly, bounds every
 * field, and parses the credential up front, so an accepted handoff always holds a credential that
 * CapturePointCredential.Parse accepts.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Protocol;
namespace Dravobex.Diagnostics.Core.Provisioning;
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record CapturePointHandoff(
    [property: JsonPropertyName("v")] int Version,
    [property: JsonPropertyName("installationCredential")] string InstallationCredential,
    [property: JsonPropertyName("displayName")] string DisplayName,
    [property: JsonPropertyName("switchFile")] string SwitchFile
) {
    public const int MaximumBytes = 32 * 1024;
    /// <summary>
    /// Replaces the record's synthesized ToString, which would print every property, including
    /// InstallationCredential.
    /// </summary>
    public override string ToString() => "CapturePoint support handoff (redacted)";
    public static CapturePointHandoff Parse(byte[] bytes) {
        // Inputs shorter than 2 bytes or longer than 32 KiB are rejected before parsing.
        if (bytes.Length < 2 || bytes.Length > MaximumBytes) throw new InvalidDataException("invalid_capturepoint_handoff");
        CapturePointHandoff handoff;
        try { handoff = ProtocolEncoding.ReadStrict<CapturePointHandoff>(bytes); }
        catch (JsonException) { throw new InvalidDataException("invalid_capturepoint_handoff"); }
        // The switch file must be a fully qualified path, at most 1024 characters long. It may not
        // start with "\\", which excludes UNC paths and "\\?\" device paths.
        bool valid = handoff is { Version: 1 }
            && handoff.InstallationCredential is { Length: >= 1 and <= 16_384 }
            && handoff.DisplayName is { Length: >= 1 and <= 200 } && !handoff.DisplayName.Any(char.IsControl)
            && handoff.SwitchFile is not null
            && Path.IsPathFullyQualified(handoff.SwitchFile) && !handoff.SwitchFile.StartsWith(@"\\", StringComparison.Ordinal)
            && handoff.SwitchFile.Length <= 1024;
        if (!valid) throw new InvalidDataException("invalid_capturepoint_handoff");
        // Called only so that a malformed credential throws here. The parsed result is discarded.
        handoff.Credential();
        return handoff;
    }
    public CapturePointCredential Credential() => CapturePointCredential.Parse(InstallationCredential);
}
