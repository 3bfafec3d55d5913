using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// Shared wire rules: ids are hyphenated GUIDs, digests are unpadded base64url SHA-256 values, and JSON is read
/// strictly. Every rejection throws InvalidDataException with a short code.
/// </summary>
public static class ProtocolEncoding
{
    /// <summary>
    /// Unknown members and repeated property names are refused, and property names keep their declared case.
    /// </summary>
    public static readonly JsonSerializerOptions Options = new()
    {
        UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
        AllowDuplicateProperties = false,
    };

    public static string RequireId(string? value)
    {
        // Only the 36-character "D" form, so one id has one spelling per case.
        if (value is null || !Guid.TryParseExact(value, "D", out _)) throw new InvalidDataException("invalid_id");
        return value;
    }

    /// <summary>A SHA-256 sized value: 43 base64url characters that decode to 32 bytes.</summary>
    public static string RequireDigest(string? value)
    {
        if (value is null || value.Length != 43 || !IsCanonical(value, 32)) throw new InvalidDataException("invalid_digest");
        return value;
    }

    public static string RequirePrivilege(string? value) =>
        value is "standard" or "administrator" ? value : throw new InvalidDataException("invalid_privilege");

    /// <summary>Unpadded base64url SHA-256 of the bytes.</summary>
    public static string Hash(byte[] bytes) => Base64UrlEncoder.Encode(SHA256.HashData(bytes));

    /// <summary>Compares in time that does not depend on where the values differ; null equals nothing.</summary>
    public static bool Equal(string? left, string? right) =>
        left is not null && right is not null &&
        CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(left), Encoding.UTF8.GetBytes(right));

    /// <summary>
    /// Decodes canonical unpadded base64url of at most <paramref name="maximumBytes"/> bytes. The length is checked
    /// before decoding, so oversized input is never decoded.
    /// </summary>
    public static byte[] Decode(string value, int maximumBytes)
    {
        if (value.Length > (maximumBytes * 4L + 2) / 3) throw new InvalidDataException("encoded_value_too_large");
        if (!IsCanonical(value, null)) throw new InvalidDataException("invalid_base64url");
        return Base64UrlEncoder.DecodeBytes(value);
    }

    private static bool IsCanonical(string value, int? length)
    {
        if (value.Length % 4 == 1 || value.Any(c => !char.IsAsciiLetterOrDigit(c) && c is not '-' and not '_')) return false;
        var bytes = Base64UrlEncoder.DecodeBytes(value);
        // Re-encoding must give the same text, which refuses stray bits in the last character.
        return (length is null || bytes.Length == length) && Base64UrlEncoder.Encode(bytes) == value;
    }

    public static T ReadStrict<T>(byte[] bytes) =>
        JsonSerializer.Deserialize<T>(bytes, Options) ?? throw new InvalidDataException("null_json_value");

    /// <summary>
    /// The payload bytes must hash to the signed digest before they are parsed; a digest mismatch throws
    /// InvalidDataException and unreadable JSON throws JsonException.
    /// </summary>
    public static CommandPayload ReadPayload(string encodedPayload, string payloadSha256)
    {
        var bytes = Decode(encodedPayload, 1 << 20);
        if (!Equal(Hash(bytes), payloadSha256)) throw new InvalidDataException("payload_digest_mismatch");
        return ReadStrict<CommandPayload>(bytes);
    }
}
