/*
 * Turns a compact three-part credential string into a CapturePointCredential by decoding only its
 * middle segment as JSON claims and checking each required claim. Every rejection raises the same
 * InvalidDataException message, so callers cannot tell which check failed. Target then maps the
 * ledger and installation values to support identifiers for an enrollment.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Dravobex.Diagnostics.Core.Protocol;
namespace Dravobex.Diagnostics.Core.Provisioning;
public sealed record CapturePointCredential(string InstallationId, string LedgerId, long ExpiresAt) {
    private static readonly Regex Opaque = new(@"^[A-Za-z0-9_-]{12,256}$", RegexOptions.CultureInvariant);
    public static CapturePointCredential Parse(string jws) {
        var parts = jws.Split('.');
        // The string must split on '.' into exactly three non-empty parts. The first and last
        // parts are only checked for being non-empty, and are never decoded.
        if (parts.Length != 3 || parts.Any(part => part.Length == 0)) throw new InvalidDataException("invalid_capturepoint_credential");
        JsonElement claims;
        // Decoding errors and JSON errors are both mapped to the common error below, so malformed
        // input never surfaces as a FormatException.
        try { claims = ProtocolEncoding.ReadStrict<JsonElement>(ProtocolEncoding.Decode(parts[1], 12288)); }
        catch (Exception exception) when (exception is JsonException or FormatException) {
            throw new InvalidDataException("invalid_capturepoint_credential");
        }
        if (Text("product_id") != "capturepoint" || Text("product_generation") != "v6") throw new InvalidDataException("invalid_capturepoint_credential");
        string installation = Text("installation_id");
        // Format "D" accepts only the hyphenated 8-4-4-4-12 GUID form, without braces or
        // parentheses.
        if (!Guid.TryParseExact(installation, "D", out _)) throw new InvalidDataException("invalid_capturepoint_credential");
        string ledger = Text("ledger_id");
        // The ledger must be 12 to 256 characters drawn from letters, digits, '_' and '-'.
        if (!Opaque.IsMatch(ledger)) throw new InvalidDataException("invalid_capturepoint_credential");
        // "exp" must be a JSON number that fits in Int64, so 1.5 or a quoted "123" is rejected.
        if (!claims.TryGetProperty("exp", out var expiration) || expiration.ValueKind != JsonValueKind.Number
            || !expiration.TryGetInt64(out var exp))
            throw new InvalidDataException("invalid_capturepoint_credential");
        return new(installation, ledger, exp);
        // Declared after the return but usable throughout Parse. It also enforces that the claims
        // root is an object and that each named claim is a string.
        string Text(string name) {
            if (claims.ValueKind != JsonValueKind.Object || !claims.TryGetProperty(name, out var value) || value.ValueKind != JsonValueKind.String)
                throw new InvalidDataException("invalid_capturepoint_credential");
            return value.GetString()!;
        }
    }
    /// <summary>
    /// These use the same SupportId derivations as the first-time setup in
    /// CapturePointEnrollmentSetup.EnsureAsync, so the target matches the identifiers stored in the
    /// setup state.
    /// </summary>
    public Target Target(string enrollmentId) => new() {
        CustomerId = LicensedEnrollmentSetup.SupportId("customer", "capturepoint", LedgerId),
        InstallationId = LicensedEnrollmentSetup.SupportId("installation", "capturepoint", InstallationId),
        EnrollmentId = enrollmentId
    };
}
