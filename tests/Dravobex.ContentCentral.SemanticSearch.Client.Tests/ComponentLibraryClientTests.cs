/*
 * Checks the component library client against a loopback server. A status reply must be read into
 * the catalog, component and operation fields, and the component key header must be sent. Install
 * must escape its path segments. HTTP failures and a missing settings file must become client
 * exceptions carrying a code and a retry flag, and broken settings must fail to load.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Dravobex.ContentCentral.SemanticSearch.Client.Tests
{
    public class ComponentLibraryClientTests
    {
        [Fact]
        public async Task Status_call_sends_the_component_key_and_reads_the_catalog()
        {
            using (var server = new LoopbackServer(_ => Tuple.Create(200,
                "{\"statusCode\":\"ready\",\"catalogSequence\":7,\"components\":[{\"componentId\":\"embed-fast\",\"version\":\"1.2.0\",\"installed\":true}]}")))
            using (var client = new ComponentLibraryClient(TestSettings.Component(server.Port)))
            {
                var status = await client.GetStatusAsync(CancellationToken.None);
                Assert.Equal(7, status.CatalogSequence);
                Assert.Equal("embed-fast", status.Components.Single().ComponentId);
                Assert.True(status.Components.Single().Installed);
                // The reply has no operations field, yet Operations reads as an empty collection
                // rather than null.
                Assert.Empty(status.Operations);
                var request = server.Requests.Single();
                Assert.Equal("GET /v1/components", request.Method + " " + request.Path);
                Assert.Equal(TestSettings.ComponentKey, request.Headers["X-CC-Component-Key"]);
            }
        }

        [Fact]
        public async Task Install_escapes_the_identity_and_failures_map_to_client_exceptions()
        {
            // Replies are handed out in request order, so the install call gets the 404 and the
            // pause call gets the 503 with an empty body.
            var replies = new[] { Tuple.Create(404, "{\"code\":\"not_found\"}"), Tuple.Create(503, "") };
            var next = 0;
            using (var server = new LoopbackServer(_ => replies[next++]))
            using (var client = new ComponentLibraryClient(TestSettings.Component(server.Port)))
            {
                var missing = await Assert.ThrowsAsync<ComponentLibraryClientException>(() => client.InstallAsync("embed fast", "1.0", CancellationToken.None));
                Assert.Equal("not_found", missing.Code);
                Assert.False(missing.Retryable);
                // The space in the component id goes out percent-encoded as %20, while the version
                // segment is sent unchanged.
                Assert.Equal("POST /v1/components/embed%20fast/1.0/install", server.Requests[0].Method + " " + server.Requests[0].Path);
                var busy = await Assert.ThrowsAsync<ComponentLibraryClientException>(() => client.PauseAsync(Guid.Empty, CancellationToken.None));
                // The empty body carries no code, so the client falls back to service_error, and a
                // 503 is marked retryable.
                Assert.Equal("service_error", busy.Code);
                Assert.True(busy.Retryable);
            }
            // A settings path that does not exist gives a configuration that fails calls with
            // not_installed instead of reaching any server.
            using (var disabled = new ComponentLibraryClient(ComponentClientConfiguration.Load("/nonexistent/clientsettings.json")))
            {
                Assert.Equal("not_installed", (await Assert.ThrowsAsync<ComponentLibraryClientException>(() => disabled.GetStatusAsync(CancellationToken.None))).Code);
            }
        }
    
        /// <summary>
        /// Each case departs from the valid settings built by TestSettings.Component in a different
        /// way: a port of 443, no port and no plaintext opt-in, or a short key.
        /// </summary>
        [Theory]
        [InlineData("{\"ComponentService\":{\"Enabled\":true,\"ListenPort\":443,\"AllowPlaintextApiKeyForDevelopment\":true,\"ApiKey\":\"" + TestSettings.ComponentKey + "\"}}")]
        [InlineData("{\"ComponentService\":{\"Enabled\":true,\"ApiKey\":\"" + TestSettings.ComponentKey + "\"}}")]
        [InlineData("{\"ComponentService\":{\"Enabled\":true,\"AllowPlaintextApiKeyForDevelopment\":true,\"ApiKey\":\"short\"}}")]
        public void Configuration_wraps_broken_settings(string json)
        {
            Assert.Throws<ComponentClientConfigurationException>(() => TestSettings.Load(json, path => ComponentClientConfiguration.Load(path)));
        }
    }
}
