using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.AppCode.Diagnostics
{
    /// <summary>
    /// Redacts secrets from diagnostic text before it leaves the process.
    ///
    /// Redaction categories (surfaced to admins in the preview):
    ///   - Connection-string / password / passphrase in key=value form
    ///   - machineKey validation and decryption keys
    ///   - API keys, client secrets, shared access and account keys,
    ///     generic signatures (SIG=)
    ///   - Access / refresh / ID / auth tokens
    ///   - Authorization headers with Bearer / Basic credentials
    ///   - Chilkat unlock code (UnlockPrefix:)
    ///   - Raw JWTs (eyJ...)
    /// </summary>
    public static class SecretScrubber
    {
        private const string Redacted = "***REDACTED***";

        public static string Scrub(string text)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(text)) return text;
            // The key=value pass runs before the simple patterns. Example: "Password=abc;User=x"
            // becomes "Password=***REDACTED***;User=x", with the key and separator kept.
            string kept = KeyValueSecret.Replace(text,
                match => match.Groups["key"].Value +
                        match.Groups["sep"].Value + KeepSecretTermination(match));
            // The Bearer/Basic, JWT and UnlockPrefix patterns then run over text that the first
            // pass has already redacted.
            foreach (KeyValuePair<Regex, string> simple in SimpleReplacements)
                kept = simple.Key.Replace(kept, simple.Value);
            return kept;
        }

        /// <summary>
        /// Deep-scrub a JSON string: values under keys whose name implies a
        /// secret are replaced with <see cref="Redacted"/> while the rest of
        /// the structure is preserved.
        /// </summary>
        public static string ScrubJson(string json)
        {
            if (string.IsNullOrEmpty(json)) return json;
            // Malformed JSON throws from Parse; nothing is caught here.
            JToken root = JToken.Parse(json);
            ScrubJsonToken(root);
            return root.ToString(Newtonsoft.Json.Formatting.Indented);
        }

        private static void ScrubJsonToken(JToken token)
        {
            if (token is JObject obj)
            {
                foreach (JProperty prop in obj.Properties())
                {
                    // The whole key name must match, case-insensitively. The value is replaced
                    // even when it is an object or array.
                    if (SecretKeyName.IsMatch(prop.Name))
                    {
                        prop.Value = new JValue(Redacted);
                        continue;
                    }
                    ScrubJsonToken(prop.Value);
                }
            }
            else if (token is JArray arr)
            {
                foreach (JToken child in arr.Children())
                    ScrubJsonToken(child);
            }
            else if (token is JValue val && val.Type == JTokenType.String)
            {
                // String values under other keys still go through text scrubbing, which catches
                // embedded forms such as "pwd=..." or a JWT.
                val.Value = Scrub((string)val.Value);
            }
        }

        /// <summary>
        /// If the key=value handler has consumed an opening quote, keep the
        /// quotes around the redacted value.
        /// </summary>
        private static string KeepSecretTermination(Match match)
        {
            Group quoted = match.Groups["dq"].Success
                ? match.Groups["dq"] : match.Groups["sq"];
            // Example: password="x\"y" keeps its quotes and becomes password="***REDACTED***". An
            // unquoted value is replaced with no quotes.
            return quoted.Success
                ? quoted.Value + Redacted + quoted.Value : Redacted;
        }

        #region Patterns

        /// <summary>
        /// These strings are shown to admins, so keep them aligned with the patterns below.
        /// </summary>
        public static IReadOnlyList<string> RedactedCategories
        {
            get
            {
                return new[]
                {
                    "Connection-string and generic passwords / passphrases",
                    "machineKey validation & decryption keys",
                    "API keys, client secrets, and shared access / account keys",
                    "Access, refresh, ID, and auth tokens (including raw JWTs)",
                    "Authorization headers (Bearer / Basic)",
                    "Chilkat unlock code",
                };
            }
        }

        /// <summary>Key names that indicate a secret (case-insensitive).</summary>
        private static readonly Regex SecretKeyName = new Regex(
            @"^(?:" + SecretKeys + @")$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>key=value / key:value forms (covers connection strings and headers).</summary>
        private static readonly Regex KeyValueSecret = new Regex(
            @"(?<key>\b(?:" + SecretKeys + @")\b)(?<sep>\s*[""']?\s*[:=]\s*)(?<val>(?<dq>"")(?:\\.|[^""\\\r\n])*(?:""|$)|(?<sq>')(?:\\.|[^'\\\r\n])*(?:'|$)|[^\r\n;,}&<\)\]]+)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Alternation of secret key names shared by SecretKeyName and KeyValueSecret.
        private const string SecretKeys =
            @"password|passwd|pwd|passphrase|pass\ phrase|secret|"
                + @"client[_-]?secret|clientsecret|api[_-]?key|apikey|x-api-key|"
                + @"access[_-]?token|refresh[_-]?token|id[_-]?token|auth[_-]?token|"
                + @"authorization|private[_-]?key|"
                + @"shared[_-]?access[_-]?key|account[_-]?key|accountkey|"
                + @"validation[_-]?key|validationkey|decryption[_-]?key|decryptionkey|"
                + @"sig|signature|token";

        /// <summary>
        /// The order matters: each replacement works on the output of the one before it.
        /// </summary>
        private static readonly KeyValuePair<Regex, string>[] SimpleReplacements =
            new KeyValuePair<Regex, string>[]
            {
                new KeyValuePair<Regex, string>(
                    new Regex(@"(?i)\b(bearer|basic)\s+[A-Za-z0-9\-\._~\+\/]+=*",
                              RegexOptions.Compiled),
                    "$1 " + Redacted),
                new KeyValuePair<Regex, string>(
                    new Regex(@"\beyJ[A-Za-z0-9_\-]+\.[A-Za-z0-9_\-]+\.[A-Za-z0-9_\-]+",
                              RegexOptions.Compiled),
                    "***REDACTED-JWT***"),
                new KeyValuePair<Regex, string>(
                    new Regex(@"(?i)UnlockPrefix\s*:\s*\S+",
                              RegexOptions.Compiled),
                    "UnlockPrefix: " + Redacted),
            };

        #endregion
    }
}
