/*
 * Holds the shared rules of the connector protocol: which redirect callbacks and browser origins
 * are accepted, the size limits, and how keys and request proofs are derived. Callback checks try
 * an exact match against two hosted callbacks, then fall back to a loopback rule. CreateProof
 * signs a bridge request with a 32-byte shared key over its method, path, time, nonce and body
 * hash. VerifyProof recomputes that proof and compares it inside a time window.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.ClaudeConnect
{
    public static class ConnectorProtocol
    {
        public const string SearchScope = "documents.search";
        public const string ReadScope = "documents.read";
        public const string OfflineScope = "offline_access";
        public const string ClaudeClientId = "https://claude.ai/oauth/mcp-oauth-client-metadata";
        public const string ClaudeCallback = "https://claude.ai/api/mcp/auth_callback";
        public const string ChatGptClientId = "https://chatgpt.com/oauth/client.json";
        public const string ChatGptCallback = "https://chatgpt.com/connector_platform_oauth_redirect";
        public const string DesktopClientId = "https://chatgpt.com/oauth/codex/client.json";
        public const string DesktopCallback = "http://127.0.0.1/callback";
        public const string DesktopLocalhostCallback = "http://localhost/callback";
        public const string BridgeProofHeader = "X-ContentCentral-Connector-Proof";
        public const string BridgeTimeHeader = "X-ContentCentral-Connector-Time";
        public const string BridgeNonceHeader = "X-ContentCentral-Connector-Nonce";
        /// <summary>
        /// CreateProof rejects a body longer than this, so a 65,537-byte bridge body can never be
        /// signed or verified.
        /// </summary>
        public const int MaximumBridgeBodyBytes = 65536;
        public const int MaximumSearchResults = 25;
        public const int MaximumTextCharacters = 24000;
        public const int MaximumQueryCharacters = 1000;

        public static bool IsSupportedCallback(Uri location)
        {
            if (IsHostedCallback(location))
                return true;
            return location != null
                && location.IsAbsoluteUri
                && location.Scheme == Uri.UriSchemeHttp
                && location.UserInfo.Length == 0
                && location.Fragment.Length == 0
                && location.Port > 0
                && location.AbsolutePath == "/callback"
                && (location.Host == "127.0.0.1" || location.Host == "localhost");
        }

        /// <summary>
        /// GetLeftPart drops the query before scheme, host, port and path are compared with the two
        /// constants, so a query string is tolerated but any other path, user info or fragment is
        /// rejected.
        /// </summary>
        public static bool IsHostedCallback(Uri location)
        {
            return location != null
                && location.IsAbsoluteUri
                && location.UserInfo.Length == 0
                && location.Fragment.Length == 0
                && (location.GetLeftPart(UriPartial.Path) == ClaudeCallback
                    || location.GetLeftPart(UriPartial.Path) == ChatGptCallback);
        }

        public static bool IsAllowedBrowserOrigin(string origin, Uri publicApplication)
        {
            // A missing origin value is allowed; only a supplied origin is checked.
            if (origin == null)
                return true;
            Uri source;
            if (publicApplication == null
                || !Uri.TryCreate(origin, UriKind.Absolute, out source)
                || source.Scheme != Uri.UriSchemeHttps
                || source.UserInfo.Length != 0
                || source.Query.Length != 0 || source.Fragment.Length != 0
                || source.AbsolutePath != "/")
                return false;
            // IdnHost compares internationalized names in ASCII form, case-insensitively, and the
            // port must also equal the public application's.
            bool controlled = source.Port == publicApplication.Port
                && string.Equals(source.IdnHost, publicApplication.IdnHost, StringComparison.OrdinalIgnoreCase);
            // The two hosted chat origins count only on port 443.
            bool hosted = (source.Port == 443)
                && (string.Equals(source.IdnHost, "claude.ai", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(source.IdnHost, "chatgpt.com", StringComparison.OrdinalIgnoreCase));
            return controlled || hosted;
        }

        // Length-prefixes both fields so no SQL Server label can collide with another target.
        public static string DatabaseTargetBinding(byte[] secret, string server, string database)
        {
            // The key must be exactly 32 bytes, and blank server or database names are rejected
            // before hashing.
            if (secret == null || secret.Length != 32 || string.IsNullOrWhiteSpace(server) || string.IsNullOrWhiteSpace(database))
                throw new ArgumentException("The connector database target is incomplete.");
            // For server "db1" and database "cc", the text after the label line is "3:db12:cc".
            // The result is its Base64 HMAC-SHA256, which is always 44 characters.
            string message = "cc-claude-database-v1\n"
                + server.Length.ToString(CultureInfo.InvariantCulture) + ":" + server
                + database.Length.ToString(CultureInfo.InvariantCulture) + ":" + database;
            using (HMACSHA256 hmac = new HMACSHA256(secret))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
        }

        // Never split UTF-16 surrogates across the bridge or tool-response boundary.
        public static string TextPortion(string text, out bool hasMore)
        {
            // Null is treated as empty, which returns "" with hasMore false.
            text = text ?? string.Empty;
            int end = Math.Min(text.Length, MaximumTextCharacters);
            // For 24,001 characters whose indexes 23,999 and 24,000 form a surrogate pair, end
            // drops to 23,999 and hasMore is true.
            if (end > 0 && end < text.Length && char.IsHighSurrogate(text[end - 1]) && char.IsLowSurrogate(text[end]))
                --end;
            hasMore = text.Length > end;
            return text.Substring(0, end);
        }

        public static string ConsentKeyHash(string key)
        {
            // Only 43 URL-safe Base64 characters are accepted, the unpadded length of a 32-byte
            // value; every other input raises the same generic error.
            if (key == null || key.Length != 43)
                throw new ArgumentException("Invalid connection request.");
            foreach (char c in key)
                if (!(c >= 'a' && c <= 'z') && !(c >= 'A' && c <= 'Z')
                    && !(c >= '0' && c <= '9') && c != '-' && c != '_')
                    throw new ArgumentException("Invalid connection request.");
            // Returns the SHA-256 of the ASCII key as 64 lowercase hex digits.
            using (SHA256 hash = SHA256.Create())
                return BitConverter.ToString(hash.ComputeHash(Encoding.ASCII.GetBytes(key))).Replace("-", string.Empty).ToLowerInvariant();
        }

        // Signs the exact route, timestamp, random nonce, and body hash.
        public static string CreateProof(byte[] secret, string method, string target, long unixSeconds, string nonce, byte[] body)
        {
            if (secret == null || secret.Length != 32) throw new ArgumentException("A 256-bit bridge key is required.");
            if (method != "POST") throw new ArgumentException("Unsupported bridge method.");
            // Rejecting CR and LF keeps the target on one line, so it cannot shift the later
            // newline-separated fields of the signed message.
            if (string.IsNullOrEmpty(target) || target[0] != '/' || target.Contains("\r") || target.Contains("\n"))
                throw new ArgumentException("Invalid bridge target.");
            Guid guid;
            // The nonce must be a GUID in "N" form, 32 hex digits without hyphens. It is signed
            // exactly as supplied, so its letter case changes the proof.
            if (!Guid.TryParseExact(nonce, "N", out guid)) throw new ArgumentException("Invalid bridge nonce.");
            if (body == null || body.Length > MaximumBridgeBodyBytes) throw new ArgumentException("Invalid bridge body.");
            // Hashing the body first keeps the signed message short and textual whatever bytes the
            // body holds; an empty body is allowed.
            string bodyHash; using (SHA256 sha256 = SHA256.Create()) bodyHash = Convert.ToBase64String(sha256.ComputeHash(body));
            string message = "cc-claude-bridge-v1\n" + method + "\n" + target + "\n"
                + unixSeconds.ToString(CultureInfo.InvariantCulture) + "\n" + nonce + "\n" + bodyHash;
            using (HMACSHA256 hmac = new HMACSHA256(secret)) return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
        }

        public static bool VerifyProof(byte[] secret, string method, string target, long unixSeconds, string nonce, byte[] body, string supplied, long nowUnixSeconds)
        {
            // The window is asymmetric: with now = 1000, only times from 940 through 1010 go on to
            // be checked.
            if (unixSeconds < nowUnixSeconds - 60 || unixSeconds > nowUnixSeconds + 10) return false;
            try
            {
                // Any input CreateProof rejects throws ArgumentException and ends in false.
                byte[] expected = Convert.FromBase64String(CreateProof(secret, method, target, unixSeconds, nonce, body));
                // A missing proof decodes to zero bytes and fails the length check; non-Base64
                // text throws FormatException, which also returns false.
                byte[] actual = Convert.FromBase64String(supplied ?? string.Empty);
                if (actual.Length != expected.Length) return false;
                int difference = 0;
                // Every byte is XORed into one accumulator, so the loop runs the full length
                // wherever the first difference lies.
                for (int i = 0; i < expected.Length; ++i) difference |= expected[i] ^ actual[i];
                return difference == 0;
            }
            catch (ArgumentException) { return false; } catch (FormatException) { return false; }
        }
    }

    public static class ConnectorSetupLimits
    {
        /// <summary>
        /// Plain integer constants with no logic attached; only their names give the unit.
        /// </summary>
        public const int ApplicationWarmupSeconds = 120;
        public const int OperationSeconds = 240;
        public const int ManagerWaitSeconds = 330;
    }
}
