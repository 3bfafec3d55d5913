/*
 * Decides whether support access is switched on by reading a small JSON file. The file must have
 * schema_version 1 and two millisecond-precision UTC instants, enabled_at and expires_at, exactly
 * seven days apart. The switch is on only while the current time lies inside that window. Every
 * read or parse failure yields false rather than an exception.
 */
using System.Globalization;
using System.Security;
using System.Text.Json;
using System.Text.RegularExpressions;
namespace Dravobex.Diagnostics.Core.Provisioning;
public static class SupportAccessSwitch {
    private static readonly TimeSpan Duration = TimeSpan.FromDays(7);
    private static readonly Regex Instant = new(@"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}\.\d{3}Z$", RegexOptions.CultureInvariant);
    public static bool IsOn(string path, DateTimeOffset now) {
        try {
            var file = new FileInfo(path);
            // The file size is capped at 16,384 bytes before reading. IsOnText then applies a
            // tighter limit of 4096 characters.
            return file.Exists && file.Length <= 16_384 && IsOnText(File.ReadAllText(path), now);
        } catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or SecurityException) {
            return false; // fail closed on file errors
        }
    }
    public static bool IsOnText(string text, DateTimeOffset now) {
        if (text.Length > 4096) return false;
        try {
            using var document = JsonDocument.Parse(text);
            var root = document.RootElement;
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("schema_version", out var version)
                || version.ValueKind != JsonValueKind.Number || version.GetDouble() != 1) return false;
            if (ReadInstant(root, "enabled_at") is not { } starts || ReadInstant(root, "expires_at") is not { } ends) return false;
            // The window is half-open. If enabled_at is T, then expires_at must be exactly T plus
            // 7 days. The switch is on from T itself up to, but not including, T plus 7 days.
            return ends - starts == Duration && now >= starts && now < ends && ends - now <= Duration;
        } catch (JsonException) { return false; }
    }
    private static DateTimeOffset? ReadInstant(JsonElement root, string name) {
        if (!root.TryGetProperty(name, out var value) || value.ValueKind != JsonValueKind.String) return null;
        string text = value.GetString()!;
        // Only the exact pattern with three fraction digits and a trailing Z passes the regex. The
        // parse styles then yield a zero-offset DateTimeOffset.
        return Instant.IsMatch(text) && DateTimeOffset.TryParseExact(text, "yyyy-MM-dd'T'HH:mm:ss.fff'Z'",
            CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var parsed)
            ? parsed : null;
    }
}
