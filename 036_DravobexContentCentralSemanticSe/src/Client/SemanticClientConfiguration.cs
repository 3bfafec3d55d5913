/*
 * Reads the local Search service settings from a JSON file into an object whose values cannot be
 * changed after loading. Load returns a disabled instance when the file or the enabled flag is
 * absent. Otherwise it checks the port and tier and reads both API keys through ReadKey. The read,
 * parse, validation and decryption failures it lists are rewrapped as
 * SemanticClientConfigurationException, so callers deal with one exception type for a broken file.
 */
#nullable enable

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    /// <summary>Local Search service connection settings.</summary>
    public sealed class SemanticClientConfiguration
    {
        public bool Enabled { get; private set; }
        public int Port { get; private set; }
        public SemanticTier Tier { get; private set; }
        /// <summary>
        /// The keys are internal, so only this assembly can read them. Both are empty on a disabled
        /// configuration.
        /// </summary>
        internal string ApiKey { get; private set; } = string.Empty;
        internal string AdminApiKey { get; private set; } = string.Empty;

        /// <summary>
        /// A missing file or a section not marked Enabled yields a disabled configuration; a
        /// present but broken one throws instead of silently disabling.
        /// </summary>
        public static SemanticClientConfiguration Load(string? explicitPath = null)
        {
            // An explicit path replaces the default location entirely; there is no fallback to the
            // default when the explicit file is missing.
            var path = explicitPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dravobex", "Content Central", "Semantic", "client", "clientsettings.json");
            if (!File.Exists(path))
            {
                return Disabled();
            }
            try
            {
                // Malformed JSON makes JObject.Parse throw a JsonReaderException, which is a
                // JsonException and is wrapped by the catch below.
                var settings = JObject.Parse(File.ReadAllText(path, Encoding.UTF8));
                var section = settings["SemanticService"] as JObject;
                // Only an Enabled value of true turns the client on. An absent section, an absent
                // flag or false all disable it without raising an error.
                if (section == null || section.Value<bool?>("Enabled") != true)
                {
                    return Disabled();
                }
                // The port has no fallback; ports up to 1024 are refused, so the service must
                // listen on an unprivileged port.
                var port = section.Value<int?>("ListenPort") ?? 0;
                // Example: a missing ListenPort becomes 0 and fails, as do 80 and 70000, while
                // 8080 passes.
                if (port < 1025 || port > 65535)
                {
                    throw new InvalidDataException("Search has an invalid local service port.");
                }
                // An absent tier is Fast; a named tier must be one the contracts define.
                var tierName = section.Value<string>("Tier");
                // The tier stays Fast when the name is blank, because the short-circuit then skips
                // TryParse entirely.
                SemanticTier tier = SemanticTier.Fast;
                // TryParse ignores case here. IsDefined is still needed because TryParse also
                // accepts numeric text such as "99" that names no member.
                if (!string.IsNullOrWhiteSpace(tierName)
                    && (!Enum.TryParse(tierName, true, out tier) || !Enum.IsDefined(typeof(SemanticTier), tier)))
                {
                    throw new InvalidDataException("Search has an invalid tier.");
                }
                // Both keys are required, so a missing or short admin key fails the whole load
                // even when the ordinary key is valid.
                return new SemanticClientConfiguration
                {
                    Enabled = true,
                    Port = port,
                    Tier = tier,
                    ApiKey = ReadKey(section, "ApiKey"),
                    AdminApiKey = ReadKey(section, "AdminApiKey")
                };
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException || ex is JsonException || ex is FormatException || ex is CryptographicException)
            {
                // Exceptions outside the filter are not wrapped and reach the caller as they are.
                throw new SemanticClientConfigurationException("The Search local configuration could not be loaded.", ex);
            }
        }

        /// <summary>
        /// Reads name + "Protected" (DPAPI, LocalMachine scope) or, only when
        /// AllowPlaintextApiKeyForDevelopment is set, the plaintext name; either way the key must
        /// have at least 32 UTF-8 bytes.
        /// </summary>
        private static string ReadKey(JObject section, string name)
        {
            string key;
            // The protected entry takes precedence, so a plaintext value next to it is ignored.
            var protectedKey = section.Value<string>(name + "Protected");
            if (!string.IsNullOrWhiteSpace(protectedKey))
            {
                // Bad Base64 throws FormatException, and a failed unprotect throws
                // CryptographicException; Load wraps both.
                var unprotected = ProtectedData.Unprotect(Convert.FromBase64String(protectedKey), null, DataProtectionScope.LocalMachine);
                try
                {
                    key = Encoding.UTF8.GetString(unprotected);
                }
                finally
                {
                    // The decrypted bytes are cleared once they are converted, but the resulting
                    // string stays in memory.
                    Array.Clear(unprotected, 0, unprotected.Length);
                }
            }
            else if (section.Value<bool?>("AllowPlaintextApiKeyForDevelopment") == true)
            {
                // A missing plaintext value becomes empty, and the length check below then rejects
                // it.
                key = section.Value<string>(name) ?? string.Empty;
            }
            else
            {
                throw new InvalidDataException("Search local credentials are missing.");
            }
            // This counts bytes, not characters. For example, 16 characters that take two UTF-8
            // bytes each make 32 bytes and pass.
            if (Encoding.UTF8.GetByteCount(key) < 32)
            {
                throw new InvalidDataException("Search local credentials are invalid.");
            }
            return key;
        }

        private static SemanticClientConfiguration Disabled()
        {
            // Every disabled result carries the same values: port 0, tier Fast and empty keys.
            return new SemanticClientConfiguration { Enabled = false, Port = 0, Tier = SemanticTier.Fast, ApiKey = string.Empty, AdminApiKey = string.Empty };
        }
    }

    public sealed class SemanticClientConfigurationException : Exception
    {
        public SemanticClientConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
