/*
 * Holds the shared rules for the connector's authorization and bridge traffic: scope names,
 * accepted redirect targets, accepted browser origins, and size caps for bridge bodies, search,
 * text and queries. The URI predicates gate redirect and origin values. DatabaseTargetBinding and
 * ConsentKeyHash turn inputs into fixed-form digests. TextPortion pages long text. CreateProof and
 * VerifyProof share one newline-separated canonical string. A sender and a receiver holding the
 * same 32-byte key therefore agree on a proof only when the method, target, time, nonce and body
 * hash all match.
 */
namespace Dravobex.ContentCentral.ClaudeConnect {
    using System;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;

    public static class ConnectorProtocol {
        public const string SearchScope = "documents.search";
        public const string ReadScope = "documents.read";
        public const string OfflineScope = "offline_access";
        public const string ClaudeClientId = "https://claude.ai/oauth/mcp-oauth-client-metadata";
        public const string ClaudeCallback = "https://claude.ai/api/mcp/auth_callback";
        public const string ChatGptClientId = "https://chatgpt.com/oauth/client.json";
        public const string ChatGptCallback = "https://chatgpt.com/connector_platform_oauth_redirect";
        public const string DesktopClientId = "https://chatgpt.com/oauth/codex/client.json";
        /// <summary>
        /// IsSupportedCallback matches loopback redirects by host and path with any explicit port,
        /// so it does not compare against these portless strings.
        /// </summary>
        public const string DesktopCallback = "http://127.0.0.1/callback";
        public const string DesktopLocalhostCallback = "http://localhost/callback";
        public const string BridgeProofHeader = "X-ContentCentral-Connector-Proof";
        public const string BridgeTimeHeader = "X-ContentCentral-Connector-Time";
        public const string BridgeNonceHeader = "X-ContentCentral-Connector-Nonce";
        /// <summary>
        /// CreateProof rejects larger bodies, so VerifyProof also returns false for them.
        /// </summary>
        public const int MaximumBridgeBodyBytes = 64 * 1024;
        public const int MaximumSearchResults = 25;
        public const int MaximumTextCharacters = 24000;
        public const int MaximumQueryCharacters = 1000;

        /// <summary>
        /// Accepts either a hosted callback or a plain-http loopback redirect whose path is exactly
        /// /callback, with no user info and no fragment. The query string is not inspected, and an
        /// https loopback address fails on the scheme check.
        /// </summary>
        public static bool IsSupportedCallback(Uri location) {
            if (IsHostedCallback(location)) return true;
            return location != null && location.IsAbsoluteUri && location.Scheme == Uri.UriSchemeHttp &&
                location.UserInfo.Length == 0 && location.Fragment.Length == 0 && location.Port > 0 &&
                location.AbsolutePath == "/callback" &&
                (location.Host == "127.0.0.1" || location.Host == "localhost");
        }
        public static bool IsHostedCallback(Uri location) {
            if (location == null || !location.IsAbsoluteUri || location.UserInfo.Length != 0 || location.Fragment.Length != 0) return false;
            // GetLeftPart(Path) drops the query and omits a default port. So a hosted callback
            // carrying a query string, or an explicit :443, still equals one of the two constants.
            string callback = location.GetLeftPart(UriPartial.Path);
            return callback == ClaudeCallback || callback == ChatGptCallback;
        }
        public static bool IsAllowedBrowserOrigin(string origin, Uri publicApplication) {
            // A request with no Origin value is accepted. Only a supplied origin is vetted.
            if (origin == null) return true;
            Uri parsed;
            // The origin must be a bare https origin: path "/" only, with no query, fragment or
            // user info.
            if (publicApplication == null || !Uri.TryCreate(origin, UriKind.Absolute, out parsed) ||
                parsed.Scheme != Uri.UriSchemeHttps || parsed.UserInfo.Length != 0 ||
                parsed.Query.Length != 0 || parsed.Fragment.Length != 0 || parsed.AbsolutePath != "/")
                return false;
            // && binds tighter than ||. Either host and port match the public application, or the
            // port is 443 and the host is one of the two hosted names. The public application's
            // scheme is not compared.
            return parsed.Port == publicApplication.Port &&
                    string.Equals(parsed.IdnHost, publicApplication.IdnHost, StringComparison.OrdinalIgnoreCase) ||
                parsed.Port == 443 &&
                    (string.Equals(parsed.IdnHost, "claude.ai", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(parsed.IdnHost, "chatgpt.com", StringComparison.OrdinalIgnoreCase));
        }
        // Length-prefix, never join, the free-form configured server and database values.
        public static string DatabaseTargetBinding(byte[] secret, string server, string database) {
            if (secret == null || secret.Length != 32 || string.IsNullOrWhiteSpace(server) || string.IsNullOrWhiteSpace(database))
                throw new ArgumentException("The connector database target is incomplete.");
            // Example: server "db1" and database "cc" give the prefix followed by "3:db12:cc".
            // Each value's length precedes it, so the boundary between the two values stays
            // unambiguous.
            string value = "cc-claude-database-v1\n" +
                server.Length.ToString(CultureInfo.InvariantCulture) + ":" + server +
                database.Length.ToString(CultureInfo.InvariantCulture) + ":" + database;
            using (var hmac = new HMACSHA256(secret)) return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }
        public static string TextPortion(string text, out bool hasMore) {
            text = text ?? string.Empty;
            int take = Math.Min(text.Length, MaximumTextCharacters);
            // If the cut would split a surrogate pair, it backs off one char. The portion can then
            // be 23999 chars, and the remaining text starts with the full pair.
            if (take > 0 && take < text.Length && char.IsHighSurrogate(text[take - 1]) && char.IsLowSurrogate(text[take]))
                take--;
            // A null or empty text yields "" with hasMore false.
            hasMore = text.Length > take;
            return text.Substring(0, take);
        }
        public static string ConsentKeyHash(string key) {
            // The key must be exactly 43 chars from the URL-safe base64 alphabet. Any other input
            // throws before hashing.
            if (key == null || key.Length != 43) throw new ArgumentException("Invalid connection request.");
            foreach (char c in key)
                if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_'))
                    throw new ArgumentException("Invalid connection request.");
            // BitConverter yields dash-separated uppercase hex. Stripping the dashes and lowering
            // the case gives a 64-char lowercase digest.
            using (SHA256 sha = SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(Encoding.ASCII.GetBytes(key))).Replace("-", string.Empty).ToLowerInvariant();
        }
        /// <summary>
        /// Every invalid input throws ArgumentException, and VerifyProof relies on this to map bad
        /// inputs to false.
        /// </summary>
        public static string CreateProof(byte[] secret, string method, string target, long unixSeconds, string nonce, byte[] body) {
            if (secret == null || secret.Length != 32) throw new ArgumentException("A 256-bit bridge key is required.");
            if (method != "POST") throw new ArgumentException("Unsupported bridge method.");
            if (string.IsNullOrEmpty(target) || target[0] != '/' || target.Contains("\r") || target.Contains("\n"))
                throw new ArgumentException("Invalid bridge target.");
            Guid parsed;
            // Format "N" requires 32 hex digits with no dashes or braces.
            if (!Guid.TryParseExact(nonce, "N", out parsed)) throw new ArgumentException("Invalid bridge nonce.");
            if (body == null || body.Length > MaximumBridgeBodyBytes) throw new ArgumentException("Invalid bridge body.");
            string bodyHash;
            using (SHA256 sha = SHA256.Create()) bodyHash = Convert.ToBase64String(sha.ComputeHash(body));
            // The target is already checked for CR and LF, so it cannot introduce an extra
            // newline-separated field into the canonical string.
            string value = "cc-claude-bridge-v1\n" + method + "\n" + target + "\n" +
                           unixSeconds.ToString(CultureInfo.InvariantCulture) + "\n" + nonce + "\n" + bodyHash;
            using (var hmac = new HMACSHA256(secret))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }
        public static bool VerifyProof(byte[] secret, string method, string target, long unixSeconds, string nonce, byte[] body, string supplied, long nowUnixSeconds) {
            // The timestamp may be up to 60 seconds old or 10 seconds ahead. For example, now =
            // 1000 accepts 940 through 1010. Nonce reuse is not tracked here.
            if (unixSeconds < nowUnixSeconds - 60 || unixSeconds > nowUnixSeconds + 10) return false;
            try {
                // Recomputes the proof from the request fields. A malformed supplied value raises
                // FormatException and invalid fields raise ArgumentException, and both end in
                // false.
                byte[] expected = Convert.FromBase64String(CreateProof(secret, method, target, unixSeconds, nonce, body));
                byte[] provided = Convert.FromBase64String(supplied ?? string.Empty);
                if (provided.Length != expected.Length) return false;
                int delta = 0;
                // OR-accumulating the XOR of every byte pair walks the full length no matter where
                // the first mismatch occurs.
                for (int i = 0; i < expected.Length; i++) delta |= expected[i] ^ provided[i];
                return delta == 0;
            } catch (ArgumentException) { return false; } catch (FormatException) { return false; }
        }
    }
}
