/*
 * Signs a release manifest with a fresh P-256 key and requires the verifier to accept it and to
 * report its sequence as the new state. Once that state is passed back, the verifier must refuse a
 * correctly signed manifest that has a lower sequence.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Updates;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace Dravobex.Diagnostics.Core.Tests;

public class ReleaseManifestVerifierTests
{
    [Fact]
    public void SignedManifestIsAcceptedAndALowerSequenceRefused()
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        // The verifier trusts the key only under the id release-1, which each signature document
        // names.
        var verifier = new ReleaseManifestVerifier("production", new Dictionary<string, string> { ["release-1"] = key.ExportSubjectPublicKeyInfoPem() },
            1, 1, TimeProvider.System);
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        (byte[] Manifest, byte[] Signature) Signed(long sequence)
        {
            // The manifest is valid from ten seconds ago for one hour, and its sequence also
            // numbers the package version, so sequence 5 gives 2.0.5.
            var manifest = JsonSerializer.SerializeToUtf8Bytes(new ReleaseManifest(1, "dravobex-diagnostics-release", "production", "windows-x64",
                sequence, now - 10, now + 3600, 1, new ReleasePackage(sequence, "2.0." + sequence, ProtocolEncoding.Hash([9]), 1024)));
            // The signature document carries the manifest's hash and a DER-encoded ECDSA
            // signature, both over the exact serialized bytes that are later handed to Verify.
            var signature = JsonSerializer.SerializeToUtf8Bytes(new ReleaseSignature(1, "release-1", "ecdsa-p256-sha256", ProtocolEncoding.Hash(manifest),
                Base64UrlEncoder.Encode(key.SignData(manifest, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence))));
            return (manifest, signature);
        }

        var (manifest, signature) = Signed(5);
        // Null is passed as the state for this first release.
        var release = verifier.Verify(manifest, signature, null);
        Assert.Equal("2.0.5", release.Manifest.Package.Version);
        Assert.Equal(5, release.NextState.HighestReleaseSequence);

        var (older, olderSignature) = Signed(4);
        Assert.Equal("release_metadata_rollback",
            Assert.Throws<InvalidDataException>(() => verifier.Verify(older, olderSignature, release.NextState)).Message);
    }
}
