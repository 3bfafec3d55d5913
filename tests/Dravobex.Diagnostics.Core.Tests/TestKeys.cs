/*
 * Signs compact JWS tokens with a fresh P-256 key. The header names ES256, the caller's type and
 * the key id authority-1; header and claims are each base64url-encoded and joined by a dot, and
 * the signature over that text is added last. The same key is offered as a SecurityKey under the
 * matching id so a verifier can be configured to trust it.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Tests;

/// <summary>The test's own P-256 key, signing compact ES256 tokens the way the authority does.</summary>
internal sealed class TestKeys : IDisposable
{
    public ECDsa Key { get; } = ECDsa.Create(ECCurve.NamedCurves.nistP256);

    /// <summary>
    /// Each access wraps the same ECDsa in a new key object; disposing TestKeys disposes that
    /// ECDsa.
    /// </summary>
    public ECDsaSecurityKey SecurityKey => new(Key) { KeyId = "authority-1" };

    public string Sign(string type, object claims)
    {
        var input = Base64UrlEncoder.Encode(JsonSerializer.SerializeToUtf8Bytes(new { alg = "ES256", typ = type, kid = "authority-1" })) + "." +
            Base64UrlEncoder.Encode(JsonSerializer.SerializeToUtf8Bytes(claims));
        // JWS ES256 signatures take the fixed-length r-then-s form, not DER, which this format
        // produces.
        return input + "." + Base64UrlEncoder.Encode(Key.SignData(Encoding.ASCII.GetBytes(input), HashAlgorithmName.SHA256,
            DSASignatureFormat.IeeeP1363FixedFieldConcatenation));
    }

    public void Dispose() => Key.Dispose();
}
