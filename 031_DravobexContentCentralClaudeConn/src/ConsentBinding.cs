using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using OpenIddict.Abstractions;

namespace Dravobex.ContentCentral.ClaudeConnect;

/// <summary>
/// Ties a consent to the exact authorization request that created it. Only the key's hash is
/// stored; the key itself travels to the consent page and back in cc_consent.
/// </summary>
public static class ConsentBinding
{
    /// <summary>
    /// 32 random bytes as unpadded Base64url: the 43-character form ConsentKeyHash accepts.
    /// </summary>
    public static string CreateKey() =>
        Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public static string KeyHash(string key) => ConnectorProtocol.ConsentKeyHash(key);

    /// <summary>
    /// SHA-256 over every parameter except cc_consent, sorted by name and length-prefixed, so the
    /// resumed request matches only when client, callback, scopes, state, challenge and resource
    /// are all unchanged, in whatever order they arrive.
    /// </summary>
    public static string RequestHash(OpenIddictRequest request)
    {
        var message = new StringBuilder("cc-claude-consent-v1\n");
        foreach (var parameter in request.GetParameters()
            .Where(parameter => parameter.Key is not "cc_consent")
            .OrderBy(parameter => parameter.Key, StringComparer.Ordinal))
        {
            var value = parameter.Value.ToString() ?? "";
            message.Append(parameter.Key.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(parameter.Key)
                .Append(value.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(value);
        }
        return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(message.ToString())));
    }

    /// <summary>
    /// Only an approved, unexpired consent with its grant and user recorded, presented with the
    /// same request it was made for, may be used.
    /// </summary>
    public static bool CanConsume(PendingConsent pending, OpenIddictRequest request, DateTime now) =>
        pending.State == "approved" && pending.ExpiresAt > now && pending.GrantId is not null &&
        pending.UserId is not null && pending.ClientId == request.ClientId &&
        pending.BindingHash == RequestHash(request);
}
