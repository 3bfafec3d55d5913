using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// What a verifier trusts: the issuer, audience and environment tokens must name, the signing keys by key id, and
/// the clock their times are checked against.
/// </summary>
public sealed record TrustConfiguration(
    string Issuer,
    string Audience,
    string Environment,
    IReadOnlyDictionary<string, SecurityKey> Keys,
    TimeProvider TimeProvider);
