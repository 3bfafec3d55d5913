/*
 * Loads and checks the settings of a local connector service from a machine-wide file protected
 * with DPAPI, then exposes the public application URL, a 32-byte key and loopback targets derived
 * from them. Read finds the file under common application data and rejects it if it or any parent
 * directory is a reparse point, or if it is larger than 64 KB. It then unprotects the bytes with
 * LocalMachine scope and fixed entropy, deserializes the JSON, and checks the URL, the port and
 * the key length. It also requires the URL's path to equal the hosting application's virtual path.
 * TryGet wraps Read so that a missing file and every failure both come back as false.
 * TryCreateTarget works only on an instance that Read has returned, because it relies on
 * ListenPort.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Services
{
    internal sealed class ClaudeConnectorConfiguration
    {
        public string PublicApplicationUrl { get; set; }
        public string BridgeKey { get; set; }
        public int ListenPort { get; set; }

        /// <summary>
        /// PublicApplication and Key are set only by Read, after validation, and are never taken
        /// from the JSON.
        /// </summary>
        [JsonIgnore]
        public Uri PublicApplication { get; private set; }
        [JsonIgnore]
        public byte[] Key { get; private set; }
        [JsonIgnore]
        public string ProxyKey => BridgeKey;
        /// <summary>
        /// The request limit is 65,536 bytes and the response limit is 1,048,576 bytes.
        /// </summary>
        [JsonIgnore]
        public int MaximumRequestBytes => 64 * 1024;
        [JsonIgnore]
        public int MaximumResponseBytes => 1024 * 1024;

        /// <summary>
        /// False, with null, when the connector is not configured or its settings cannot be read.
        /// </summary>
        public static bool TryGet(out ClaudeConnectorConfiguration configuration)
        {
            // Read returns null when the file does not exist and throws when it is invalid, so
            // both cases give false here.
            try { configuration = Read(); }
            catch (Exception) { configuration = null; }
            return configuration != null;
        }

        /// <summary>
        /// The connector's loopback address for path and query: http://127.0.0.1:ListenPort/path?query.
        /// </summary>
        public bool TryCreateTarget(string path, string query, out Uri target)
        {
            return Uri.TryCreate("http://127.0.0.1:" + ListenPort + "/" + path + query, UriKind.Absolute, out target);
        }

        public static ClaudeConnectorConfiguration Read()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Dravobex", "ContentCentral", "ClaudeConnect", "service.config");
            var file = new FileInfo(path);
            // Every ancestor directory up to the root is checked. An existing one that is a
            // reparse point, such as a junction or symbolic link, stops the read before the file
            // is opened.
            for (DirectoryInfo parent = file.Directory; parent != null; parent = parent.Parent)
            {
                if (parent.Exists && (parent.Attributes & FileAttributes.ReparsePoint) != 0)
                    throw new InvalidOperationException("Claude Connect configuration is unavailable.");
            }
            // A missing file means the connector is not configured, so Read returns null instead
            // of throwing.
            if (!file.Exists)
                return null;
            // Files over 65,536 bytes, or files that are themselves reparse points, are refused.
            if (file.Length > 64 * 1024 || (file.Attributes & FileAttributes.ReparsePoint) != 0)
                throw new InvalidOperationException("Claude Connect configuration is unavailable.");
            byte[] protectedBytes = File.ReadAllBytes(path);
            // With LocalMachine scope, any process on the machine can unprotect the file, but only
            // with the same entropy bytes. Data that fails to unprotect throws.
            byte[] bytes = ProtectedData.Unprotect(protectedBytes, Encoding.UTF8.GetBytes("ContentCentral.ClaudeConnect.v1"),
                DataProtectionScope.LocalMachine);
            // The finally block zeroes the decrypted bytes whether validation succeeds or throws.
            try
            {
            var config = JsonConvert.DeserializeObject<ClaudeConnectorConfiguration>(Encoding.UTF8.GetString(bytes));
            // The URL must be absolute HTTPS, must not be loopback, and must have no user info,
            // query or fragment. The port must be between 1024 and 65535. A null URL also fails
            // because TryCreate returns false.
            if (config == null || !Uri.TryCreate(config.PublicApplicationUrl, UriKind.Absolute, out Uri url) ||
                url.Scheme != Uri.UriSchemeHttps || url.IsLoopback || url.UserInfo.Length > 0 ||
                url.Query.Length > 0 || url.Fragment.Length > 0 || config.ListenPort < 1024 || config.ListenPort > 65535)
                throw new InvalidOperationException("Claude Connect configuration is unavailable.");
            config.PublicApplication = new Uri(url.AbsoluteUri.TrimEnd('/') + "/");
            // Normalizes the virtual path the same way, so "/cc" becomes "/cc/" and "/" stays "/".
            // The comparison that follows ignores case.
            string applicationPath = new Uri("http://localhost" +
                System.Web.HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/").AbsolutePath;
            if (!string.Equals(config.PublicApplication.AbsolutePath, applicationPath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Claude Connect is configured for a different application.");
            // A null or malformed BridgeKey throws here, which TryGet turns into false. After
            // decoding, only exactly 32 bytes are accepted.
            config.Key = Convert.FromBase64String(config.BridgeKey);
            if (config.Key.Length != 32)
                throw new InvalidOperationException("Claude Connect configuration is unavailable.");
            return config;
            }
            finally { Array.Clear(bytes, 0, bytes.Length); }
        }
    }
}
