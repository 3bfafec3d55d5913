/*
 * Builds client configurations for tests by writing JSON settings to a uniquely named temporary
 * file, passing its path to a loader and deleting the file afterwards. Semantic and Component
 * produce enabled settings on a given port with the plaintext development opt-in and the fixed
 * keys below, which other tests compare with the headers the clients send.
 */
using System;
using System.IO;

namespace Dravobex.ContentCentral.SemanticSearch.Client.Tests
{
    internal static class TestSettings
    {
        /// <summary>
        /// These keys are long enough for the loaders to accept, unlike the short ones that other
        /// tests expect to be rejected.
        /// </summary>
        public const string ApiKey = "semantic-key-0123456789abcdef0123456789";
        public const string AdminApiKey = "semantic-admin-0123456789abcdef01234567";
        public const string ComponentKey = "component-key-0123456789abcdef012345678";

        /// <summary>Writes a clientsettings.json to a temporary file and returns its path.</summary>
        private static string Write(string json)
        {
            var path = Path.Combine(Path.GetTempPath(), "cc-semantic-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, json);
            return path;
        }

        public static T Load<T>(string json, Func<string, T> load)
        {
            var path = Write(json);
            // The file is deleted in finally, so it goes even when the loader throws, and the
            // loader must have finished reading it by the time it returns.
            try { return load(path); }
            finally { File.Delete(path); }
        }

        public static SemanticClientConfiguration Semantic(int port, string tier = "HigherAccuracy")
        {
            return Load(
                "{\"SemanticService\":{\"Enabled\":true,\"ListenPort\":" + port + ",\"Tier\":\"" + tier + "\"," +
                "\"AllowPlaintextApiKeyForDevelopment\":true,\"ApiKey\":\"" + ApiKey + "\",\"AdminApiKey\":\"" + AdminApiKey + "\"}}",
                path => SemanticClientConfiguration.Load(path));
        }

        public static ComponentClientConfiguration Component(int port)
        {
            return Load(
                "{\"ComponentService\":{\"Enabled\":true,\"ListenPort\":" + port + "," +
                "\"AllowPlaintextApiKeyForDevelopment\":true,\"ApiKey\":\"" + ComponentKey + "\"}}",
                path => ComponentClientConfiguration.Load(path));
        }
    }
}
