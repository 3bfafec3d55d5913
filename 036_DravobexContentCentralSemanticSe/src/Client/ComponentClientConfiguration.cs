/*
 * Reads connection settings for a local component service from a JSON file, either at the path
 * given or under the machine-wide common application data folder, and returns an immutable
 * settings object. A missing file, or a "ComponentService" section whose "Enabled" is not true,
 * gives a disabled result rather than an error. When enabled, the port is range-checked and the
 * API key is taken from a machine-scope DPAPI-protected base64 value, or from a plaintext value
 * only when a development flag is set. I/O, JSON, format, access, crypto and validation failures
 * are wrapped in ComponentClientConfigurationException; other exceptions pass through unchanged.
 */
#nullable enable

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    /// <summary>Local Component Library connection settings.</summary>
    public sealed class ComponentClientConfiguration
    {
        public bool Enabled { get; private set; }
        public int Port { get; private set; }
        /// <summary>
        /// Empty in a disabled result; internal so only this assembly can read the secret.
        /// </summary>
        internal string ApiKey { get; private set; } = string.Empty;

        public static ComponentClientConfiguration Load(string? explicitPath = null)
        {
            var path = explicitPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dravobex", "Content Central", "Components", "client", "clientsettings.json");
            if (!File.Exists(path))
            {
                // An absent file means the feature is off, not misconfigured, so no exception is
                // raised here.
                return Disabled();
            }
            try
            {
                var settings = JObject.Parse(File.ReadAllText(path, Encoding.UTF8));
                var section = settings["ComponentService"] as JObject;
                // Only an explicit boolean true enables the service: a missing section, a
                // non-object section, or Enabled missing, null or false all fall back to disabled.
                if (section == null || section.Value<bool?>("Enabled") != true)
                {
                    return Disabled();
                }
                // Falls back to 17834 when ListenPort is absent or null; the check then rejects
                // 1024 and below, so 80 throws while 1025 passes.
                var port = section.Value<int?>("ListenPort") ?? 17834;
                if (port < 1025 || port > 65535)
                {
                    throw new InvalidDataException("The Component Library has an invalid local service port.");
                }
                string apiKey;
                var protectedKey = section.Value<string>("ApiKeyProtected");
                if (!string.IsNullOrWhiteSpace(protectedKey))
                {
                    // LocalMachine scope with no extra entropy lets any account on the same
                    // machine decrypt the value; bad base64 raises FormatException and a blob from
                    // another machine raises CryptographicException, both wrapped below.
                    var unprotected = ProtectedData.Unprotect(Convert.FromBase64String(protectedKey), null, DataProtectionScope.LocalMachine);
                    try
                    {
                        apiKey = Encoding.UTF8.GetString(unprotected);
                    }
                    finally
                    {
                        // The decrypted bytes are zeroed once the string is built, even if
                        // decoding throws.
                        Array.Clear(unprotected, 0, unprotected.Length);
                    }
                }
                else if (section.Value<bool?>("AllowPlaintextApiKeyForDevelopment") == true)
                {
                    // A missing ApiKey becomes empty, so it then fails the length check below
                    // instead of enabling with no key.
                    apiKey = section.Value<string>("ApiKey") ?? string.Empty;
                }
                else
                {
                    throw new InvalidDataException("The Component Library local credentials are missing.");
                }
                // Counts UTF-8 bytes, not characters: 32 ASCII characters pass, and so do 16
                // characters that each take two bytes.
                if (Encoding.UTF8.GetByteCount(apiKey) < 32)
                {
                    throw new InvalidDataException("The Component Library local credentials are invalid.");
                }
                return new ComponentClientConfiguration { Enabled = true, Port = port, ApiKey = apiKey };
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException || ex is JsonException || ex is FormatException || ex is CryptographicException)
            {
                // Callers only need to catch this one type; the original failure stays available
                // as the inner exception.
                throw new ComponentClientConfigurationException("The Component Library local configuration could not be loaded.", ex);
            }
        }

        private static ComponentClientConfiguration Disabled()
        {
            // A disabled result still reports the default port so Port is never zero.
            return new ComponentClientConfiguration { Enabled = false, Port = 17834, ApiKey = string.Empty };
        }
    }

    public sealed class ComponentClientConfigurationException : Exception
    {
        public ComponentClientConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
