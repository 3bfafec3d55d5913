/*
 * Checks how the semantic client configuration loads. Valid development settings enable it with
 * their port and tier. A missing file, or a section that is disabled or absent, leaves it disabled
 * rather than failing. Settings that are present but broken raise
 * SemanticClientConfigurationException.
 */
using System.IO;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Xunit;

namespace Dravobex.ContentCentral.SemanticSearch.Client.Tests
{
    public class SemanticClientConfigurationTests
    {
        [Fact]
        public void Load_reads_development_settings()
        {
            var configuration = TestSettings.Semantic(17900);
            Assert.True(configuration.Enabled);
            Assert.Equal(17900, configuration.Port);
            // The tier string HigherAccuracy, the default in TestSettings.Semantic, parses to the
            // enum value of the same name.
            Assert.Equal(SemanticTier.HigherAccuracy, configuration.Tier);
        }

        [Fact]
        public void Load_is_disabled_without_file_or_enabled_section()
        {
            Assert.False(SemanticClientConfiguration.Load(Path.Combine(Path.GetTempPath(), "cc-missing-settings.json")).Enabled);
            Assert.False(TestSettings.Load("{\"SemanticService\":{\"Enabled\":false,\"ListenPort\":80}}", path => SemanticClientConfiguration.Load(path)).Enabled);
            // A file holding only a ComponentService section still yields a disabled semantic
            // configuration, not an error.
            Assert.False(TestSettings.Load("{\"ComponentService\":{\"Enabled\":true}}", path => SemanticClientConfiguration.Load(path)).Enabled);
        }

        /// <summary>
        /// Each case spoils otherwise valid settings in one way: port 80, no plaintext opt-in, a
        /// short admin key, a tier of 7, a protected key that is not base64, or truncated JSON.
        /// </summary>
        [Theory]
        [InlineData("{\"SemanticService\":{\"Enabled\":true,\"ListenPort\":80,\"AllowPlaintextApiKeyForDevelopment\":true,\"ApiKey\":\"" + TestSettings.ApiKey + "\",\"AdminApiKey\":\"" + TestSettings.AdminApiKey + "\"}}")]
        [InlineData("{\"SemanticService\":{\"Enabled\":true,\"ListenPort\":17900,\"ApiKey\":\"" + TestSettings.ApiKey + "\",\"AdminApiKey\":\"" + TestSettings.AdminApiKey + "\"}}")]
        [InlineData("{\"SemanticService\":{\"Enabled\":true,\"ListenPort\":17900,\"AllowPlaintextApiKeyForDevelopment\":true,\"ApiKey\":\"" + TestSettings.ApiKey + "\",\"AdminApiKey\":\"short\"}}")]
        [InlineData("{\"SemanticService\":{\"Enabled\":true,\"ListenPort\":17900,\"Tier\":\"7\",\"AllowPlaintextApiKeyForDevelopment\":true,\"ApiKey\":\"" + TestSettings.ApiKey + "\",\"AdminApiKey\":\"" + TestSettings.AdminApiKey + "\"}}")]
        [InlineData("{\"SemanticService\":{\"Enabled\":true,\"ListenPort\":17900,\"ApiKeyProtected\":\"not base64!\"}}")]
        [InlineData("{\"SemanticService\":")]
        public void Load_rejects_present_but_broken_settings(string json)
        {
            Assert.Throws<SemanticClientConfigurationException>(() => TestSettings.Load(json, path => SemanticClientConfiguration.Load(path)));
        }
    }
}
