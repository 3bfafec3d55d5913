using System.Text.Json;
using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Storage;

namespace Dravobex.Diagnostics.Core.Updates;

/// <summary>
/// Keeps the last accepted release state, so each new manifest is verified against it and can never roll back.
/// A state saved under another trust (keys, environment or floors) does not count.
/// </summary>
public sealed class ReleaseAcceptanceStore(ProtectedStateDirectory directory, ReleaseManifestVerifier verifier)
{
    private const string StateFile = "release-state.json";
    private readonly object gate = new();

    public VerifiedReleaseManifest Accept(byte[] manifest, byte[] signature)
    {
        lock (gate)
        {
            var path = directory.PrivateFile(StateFile, 4096);
            var stored = File.Exists(path) ? ProtocolEncoding.ReadStrict<StoredAcceptance>(File.ReadAllBytes(path)) : null;
            var release = verifier.Verify(manifest, signature, stored?.TrustBinding == verifier.TrustBinding ? stored.State : null);
            // Written beside the state file and moved over it, so a crash leaves the old state or the new one.
            var staging = directory.File(StateFile + ".tmp");
            File.WriteAllBytes(staging, JsonSerializer.SerializeToUtf8Bytes(new StoredAcceptance(verifier.TrustBinding, release.NextState)));
            File.Move(staging, path, true);
            return release;
        }
    }

    [JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
    private sealed record StoredAcceptance(string TrustBinding, AcceptedReleaseState State);
}

/// <summary>A downloaded package that matched its accepted manifest, left as package.msi in the directory.</summary>
public sealed record DownloadedRelease(ProtectedStateDirectory Directory, ReleaseAcceptanceStore Acceptance, VerifiedReleaseManifest Release);
