// Example: creates the library's own classes and runs the jobs that do not need Windows.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Provisioning;
using Dravobex.Diagnostics.Core.Updates;
using Microsoft.IdentityModel.Tokens;

// Taken once, so the hint's times, the manifest's window and the support switch dates all share
// the same instant.
var now = DateTimeOffset.UtcNow;
// Fresh GUIDs; the hint claims below repeat these ids, and the same Target is handed to HintAsync.
var device = new Target { CustomerId = Guid.NewGuid().ToString(), InstallationId = Guid.NewGuid().ToString(), EnrollmentId = Guid.NewGuid().ToString() };

// 1. A notification hint signed by a locally made authority key (ES256), checked by NotificationVerifier.
using var authority = ECDsa.Create(ECCurve.NamedCurves.nistP256);
// The trusted key is a public key registered under kid "example", the same kid the token header
// names.
var trust = new TrustConfiguration("https://authority.example/", "dravobex-diagnostics", "test",
    new Dictionary<string, SecurityKey> { ["example"] = new ECDsaSecurityKey(authority) { KeyId = "example" } }, TimeProvider.System);
var header = Base64UrlEncoder.Encode(JsonSerializer.SerializeToUtf8Bytes(new { alg = "ES256", typ = "dravobex-notification-hint+jwt", kid = "example" }));
// nbf and iat are now and exp is 600 seconds later, so the hint is valid for ten minutes.
var claims = Base64UrlEncoder.Encode(JsonSerializer.SerializeToUtf8Bytes(new
{
    version = 1, iss = trust.Issuer, aud = "dravobex-support-notifications", sub = device.InstallationId, jti = Guid.NewGuid().ToString(),
    iat = now.ToUnixTimeSeconds(), nbf = now.ToUnixTimeSeconds(), exp = now.ToUnixTimeSeconds() + 600, env = "test",
    customerId = device.CustomerId, installationId = device.InstallationId, enrollmentId = device.EnrollmentId,
    scope = "check-for-support", generation = 7
}));
// The signature covers the ASCII text header.claims; JWS ES256 expects the fixed 64-byte r‖s form
// rather than DER.
var signature = authority.SignData(Encoding.ASCII.GetBytes(header + "." + claims), HashAlgorithmName.SHA256, DSASignatureFormat.IeeeP1363FixedFieldConcatenation);
// The token is three base64url segments: header, claims and signature.
var hint = await new NotificationVerifier(trust).HintAsync(header + "." + claims + "." + Base64UrlEncoder.Encode(signature), device);
Console.WriteLine($"notification hint verified: scope {hint.Scope}, generation {hint.Generation}");

// 2. A release manifest signed by a release key, checked by ReleaseManifestVerifier.
using var releaseKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
// The manifest's validity window runs from 60 seconds before now to an hour after.
var manifest = JsonSerializer.SerializeToUtf8Bytes(new ReleaseManifest(1, "dravobex-diagnostics-release", "production", "windows-x64", 3,
    now.ToUnixTimeSeconds() - 60, now.ToUnixTimeSeconds() + 3600, 1, new ReleasePackage(3, "2.4.1", ProtocolEncoding.Hash([1, 2, 3]), 4096)));
// The signature record holds a hash of the exact serialized manifest bytes and a DER-encoded ECDSA
// signature over them, unlike the fixed-field form used for the hint.
var releaseSignature = JsonSerializer.SerializeToUtf8Bytes(new ReleaseSignature(1, "release", "ecdsa-p256-sha256", ProtocolEncoding.Hash(manifest),
    Base64UrlEncoder.Encode(releaseKey.SignData(manifest, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence))));
// The PEM public key sits under "release", the key id the signature record carries.
var release = new ReleaseManifestVerifier("production", new Dictionary<string, string> { ["release"] = releaseKey.ExportSubjectPublicKeyInfoPem() }, 1, 1,
    TimeProvider.System).Verify(manifest, releaseSignature, null);
Console.WriteLine($"release manifest verified: package {release.Manifest.Package.Version}, sequence {release.NextState.Sequence}");

// 3. A file hashed as a fetch does: SHA-256 of the whole and SHA-256 + CRC-32C of each 8 MiB part.
var path = Path.GetTempFileName();
// The file is 12345 bytes longer than one part, so hashing yields a full part plus a short tail.
await File.WriteAllBytesAsync(path, RandomNumberGenerator.GetBytes(FileTransfer.PartBytes + 12345));
using (var handle = File.OpenHandle(path))
{
    var (length, sha256, parts) = await FileFetchExecutor.HashAsync(handle, CancellationToken.None);
    Console.WriteLine($"fetch hashing: {length} bytes, sha256 {sha256}");
    foreach (var part in parts) Console.WriteLine($"  part at {part.Offset}: sha256 {part.Sha256}, crc32c {part.Crc32c}");
}
// The delete runs after the using block has closed the handle.
File.Delete(path);

// 4. The seven-day support switch, and the device key, which needs Windows CNG.
var enabled = now.AddDays(-1).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
// Enabled a day ago and expiring six days ahead, the switch spans seven days with now inside it.
var expires = now.AddDays(6).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
// Doubled braces in the interpolated string become the literal JSON braces.
Console.WriteLine($"support switch on: {SupportAccessSwitch.IsOnText($"{{\"schema_version\":1,\"enabled_at\":\"{enabled}\",\"expires_at\":\"{expires}\"}}", now)}");
// The catch lets the example finish on systems without CNG.
try { using var key = InstallationKey.Create(device.EnrollmentId, requireHardware: false); Console.WriteLine($"device key {key.KeyId}"); }
catch (PlatformNotSupportedException) { Console.WriteLine("device key: needs Windows CNG (not available on this system)"); }
