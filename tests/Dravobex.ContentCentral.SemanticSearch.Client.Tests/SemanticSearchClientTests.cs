/*
 * Drives the semantic search client against a loopback server to pin down its wire protocol. The
 * tests cover which headers each call sends, how enums and bodies are written and read as JSON,
 * and how failures become SemanticClientException codes. Connect supplies a service starter that
 * does nothing, so calls go straight to the server. The last test replaces that starter to show
 * that a disabled configuration, or a starter that throws, stops a call before any request is
 * sent.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dravobex.ContentCentral.SemanticSearch.Client.Tests
{
    public class SemanticSearchClientTests
    {
        private static SemanticSearchClient Connect(LoopbackServer server)
        {
            return new SemanticSearchClient(TestSettings.Semantic(server.Port), ensureServiceRunning: () => { });
        }

        [Fact]
        public async Task Health_call_sends_the_service_key_and_reads_numeric_enums()
        {
            // State and tier arrive as numbers: 2 must read as Ready and 1 as HigherAccuracy.
            using (var server = new LoopbackServer(_ => Tuple.Create(200, "{\"protocolVersion\":1,\"state\":2,\"tier\":1,\"indexedDocuments\":42}")))
            {
                var health = await Connect(server).GetHealthAsync(CancellationToken.None);
                Assert.Equal(SemanticServiceState.Ready, health.State);
                Assert.Equal(SemanticTier.HigherAccuracy, health.Tier);
                Assert.Equal(42, health.IndexedDocuments);
                var request = server.Requests.Single();
                Assert.Equal("GET /v1/health", request.Method + " " + request.Path);
                Assert.Equal(TestSettings.ApiKey, request.Headers[SemanticProtocol.ApiKeyHeader]);
                // An ordinary call carries only the service key; the admin key header stays
                // absent.
                Assert.Null(request.Headers[SemanticProtocol.AdminApiKeyHeader]);
                Assert.True(Guid.TryParse(request.Headers[SemanticProtocol.RequestIdHeader], out _));
                // Each request also carries a GUID request id and a timestamp in Unix seconds,
                // which must be no later than now and at most a minute old.
                var sentAt = long.Parse(request.Headers[SemanticProtocol.RequestTimestampHeader]);
                Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - sentAt, 0, 60);
            }
        }

        [Fact]
        public async Task Candidate_search_posts_camel_case_json_without_nulls()
        {
            var documentId = Guid.NewGuid();
            using (var server = new LoopbackServer(_ => Tuple.Create(200,
                "{\"generationId\":\"g1\",\"candidates\":[{\"documentId\":\"" + documentId + "\",\"semanticRank\":1,\"distance\":0.25,\"lexicalRank\":3}]}")))
            {
                var response = await Connect(server).SearchCandidatesAsync(
                    new SemanticCandidateRequest { RequestId = "r1", Query = "unpaid invoices", CatalogIds = new[] { documentId } },
                    CancellationToken.None);
                var candidate = response.Candidates.Single();
                Assert.Equal(documentId, candidate.DocumentId);
                Assert.Equal(3, candidate.LexicalRank);
                Assert.Equal("g1", response.GenerationId);

                var request = server.Requests.Single();
                Assert.Equal("POST /v1/search/candidates", request.Method + " " + request.Path);
                var body = JObject.Parse(request.Body);
                Assert.Equal(1, (int)body["protocolVersion"]);
                Assert.Equal("unpaid invoices", (string)body["query"]);
                // The request never set a candidate count, so 300 is the default it is sent with.
                Assert.Equal(300, (int)body["candidateCount"]);
                Assert.Equal(documentId, (Guid)body["catalogIds"][0]);
                // Unset DocumentIds is still written as an empty array, while the unset folder
                // prefix and generation id are left out of the JSON entirely.
                Assert.Empty((JArray)body["documentIds"]);
                Assert.Null(body["folderPathPrefix"]);
                Assert.Null(body["generationId"]);
            }
        }

        [Fact]
        public async Task Admin_calls_add_the_admin_key()
        {
            using (var server = new LoopbackServer(_ => Tuple.Create(200, "{\"state\":4,\"isPaused\":true}")))
            {
                var status = await Connect(server).GetAdminStatusAsync(CancellationToken.None);
                Assert.True(status.IsPaused);
                var request = server.Requests.Single();
                Assert.Equal("/v1/admin/status", request.Path);
                // Admin calls send both the ordinary key and the admin key.
                Assert.Equal(TestSettings.ApiKey, request.Headers[SemanticProtocol.ApiKeyHeader]);
                Assert.Equal(TestSettings.AdminApiKey, request.Headers[SemanticProtocol.AdminApiKeyHeader]);
            }
        }

        [Fact]
        public async Task Failures_map_to_semantic_client_exceptions()
        {
            // Three health calls take these in order: a 429 with a code, a 400 whose body is not
            // JSON, and a 200 whose body is the JSON literal null.
            var replies = new[]
            {
                Tuple.Create(429, "{\"code\":\"busy\"}"),
                Tuple.Create(400, "not json"),
                Tuple.Create(200, "null"),
            };
            var next = 0;
            using (var server = new LoopbackServer(_ => replies[next++]))
            {
                var client = Connect(server);
                var busy = await Assert.ThrowsAsync<SemanticClientException>(() => client.GetHealthAsync(CancellationToken.None));
                Assert.Equal("busy", busy.Code);
                // The code is read from the reply body, and a 429 counts as retryable.
                Assert.Equal((HttpStatusCode)429, busy.StatusCode);
                Assert.True(busy.Retryable);
                var rejected = await Assert.ThrowsAsync<SemanticClientException>(() => client.GetHealthAsync(CancellationToken.None));
                // An unparsable body gives the generic service_error, and a 400 is not retryable.
                Assert.Equal("service_error", rejected.Code);
                Assert.False(rejected.Retryable);
                var empty = await Assert.ThrowsAsync<SemanticClientException>(() => client.GetHealthAsync(CancellationToken.None));
                // A successful status whose payload is null is reported as invalid_response
                // instead of being returned.
                Assert.Equal("invalid_response", empty.Code);
            }
        }

        [Fact]
        public async Task Disabled_or_unstartable_service_fails_before_any_request()
        {
            var started = 0;
            var disabled = new SemanticSearchClient(SemanticClientConfiguration.Load("/nonexistent/clientsettings.json"), ensureServiceRunning: () => started++);
            Assert.Equal("disabled", (await Assert.ThrowsAsync<SemanticClientException>(() => disabled.GetHealthAsync(CancellationToken.None))).Code);
            // started stays 0, showing that a disabled configuration fails before the service
            // starter is invoked.
            Assert.Equal(0, started);

            using (var server = new LoopbackServer(_ => Tuple.Create(200, "{}")))
            {
                // A starter that throws SemanticSearchServiceException turns into a retryable
                // unreachable error, and the server records no request.
                var client = new SemanticSearchClient(TestSettings.Semantic(server.Port), ensureServiceRunning: () =>
                    throw new SemanticSearchServiceException("not started", new InvalidOperationException()));
                var unreachable = await Assert.ThrowsAsync<SemanticClientException>(() => client.GetHealthAsync(CancellationToken.None));
                Assert.Equal("unreachable", unreachable.Code);
                Assert.True(unreachable.Retryable);
                Assert.Empty(server.Requests);
            }
        }
    }
}
