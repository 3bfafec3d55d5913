/*
 * Verifies signed notification tokens of two kinds, admission and hint, against one trust
 * configuration supplied at construction. Both public methods go through VerifyAsync. It bounds
 * the token's size and shape, checks the decoded header against the configured keys, validates the
 * signature, issuer, audience and type with JsonWebTokenHandler, and then enforces claim context
 * and lifetime itself. Each public method then checks its own scope and binding. Every failure
 * throws InvalidDataException with a fixed code rather than any token content.
 */
using System.IO;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>Verifies notification-plane JWS artifacts without echoing token contents.</summary>
public sealed class NotificationVerifier
{
    /// <summary>
    /// Unknown header members are disallowed for System.Text.Json, so a header carrying extra
    /// parameters fails to deserialize.
    /// </summary>
    [JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)] private sealed record Header([property: JsonPropertyName("alg")] string Algorithm, [property: JsonPropertyName("typ")] string Type, [property: JsonPropertyName("kid")] string KeyId);
    private readonly TrustConfiguration? trust;

    /// <summary>Creates a verifier for one explicit notification trust configuration.</summary>
    public NotificationVerifier(TrustConfiguration trust) { this.trust = trust; }

    private async Task<T> VerifyAsync<T>(string token, string kind, int lifetime, Target target) where T : CommonClaims
    {
        // Rejects empty and oversized tokens before any splitting or decoding work.
        if (token.Length is < 1 or > 4096) { throw new InvalidDataException("notification_token_size"); }
        var parts = token.Split('.');
        if (parts.Length != 3) { throw new InvalidDataException("notification_token_invalid"); }
        Header header = ProtocolEncoding.ReadStrict<Header>(ProtocolEncoding.Decode(parts[0], 1024));
        var type = "dravobex-notification-" + kind + "+jwt";
        // The kid selects the verification key; an unknown kid, another algorithm, or a type
        // naming a different kind fails here, so a hint token cannot pass as an admission.
        if (header.Algorithm != "ES256" || header.Type != type || !trust!.Keys.TryGetValue(header.KeyId, out var key)) { throw new InvalidDataException("notification_token_header"); }
        T claims = ProtocolEncoding.ReadStrict<T>(ProtocolEncoding.Decode(parts[1], 4096));
        // Lifetime checking is off in the handler because expiry, issuance skew and the per-kind
        // maximum lifetime are checked below against the configured TimeProvider.
        var validation = await new JsonWebTokenHandler().ValidateTokenAsync(token, new TokenValidationParameters { RequireSignedTokens = true, ValidateIssuerSigningKey = true, IssuerSigningKey = key, ValidateIssuer = true, ValidIssuer = trust.Issuer!, ValidateAudience = true, ValidAudience = "dravobex-support-notifications", ValidAlgorithms = ["ES256"], ValidTypes = [type], ValidateLifetime = false, RequireExpirationTime = true, IncludeTokenOnFailedValidation = false, LogValidationExceptions = false });
        var now = trust.TimeProvider.GetUtcNow().ToUnixTimeSeconds();
        // Example with lifetime 3600 and iat 1000: nbf must be 1000, exp must fall in 1001..4600
        // and exceed now, and iat may be at most 5 seconds ahead of now.
        if (!validation.IsValid || claims.Version != 1 || claims.Environment != trust.Environment || claims.Issuer != trust.Issuer || claims.Audience != "dravobex-support-notifications" || claims.IssuedAt < 0 || claims.NotBefore != claims.IssuedAt || claims.IssuedAt > now + 5 || claims.ExpiresAt <= now || claims.ExpiresAt <= claims.IssuedAt || claims.ExpiresAt - claims.IssuedAt > lifetime || claims.Subject != target.InstallationId) { throw new InvalidDataException("notification_token_context"); }
        ExecutionVerifier.AssertTarget(claims, target);
        ProtocolEncoding.RequireId(claims.TokenId);
        return claims;
    }

    /// <summary>Verifies a notification-only service-admission token for the local transport key.</summary>
    public async Task<NotificationAdmission> AdmissionAsync(string token, Target target, string thumbprint)
    {
        NotificationAdmission claims = await VerifyAsync<NotificationAdmission>(token, "admission", 3600, target);
        // Binds admission to the local transport key by comparing the token's confirmation
        // thumbprint with the caller's.
        if (claims.Scope != "notification-only" || !ProtocolEncoding.Equal(claims.Confirmation.Thumbprint, thumbprint)) { throw new InvalidDataException("notification_admission_binding"); }
        return claims;
    }

    /// <summary>Verifies one bounded service-support hint.</summary>
    public async Task<NotificationHint> HintAsync(string token, Target target)
    {
        NotificationHint claims = await VerifyAsync<NotificationHint>(token, "hint", 14400, target);
        // The upper bound 9007199254740991 is 2^53−1, the largest integer a double holds exactly.
        if (claims.Scope != "check-for-support" || claims.Generation is < 1 or > 9007199254740991L) { throw new InvalidDataException("notification_hint_binding"); }
        return claims;
    }
}
