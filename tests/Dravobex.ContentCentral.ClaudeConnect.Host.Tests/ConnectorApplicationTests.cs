/*
 * Starts the connector host in memory and calls it through its test client. The tests cover the
 * metadata endpoint, the MCP endpoint without a token, and a full authorization-code flow with
 * PKCE whose consent is approved directly in the database. The last test then uses the access
 * token to call two tools through CallToolAsync and checks what the host passed on to its bridge.
 * Each test starts and disposes its own host.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.TestHost;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Dravobex.ContentCentral.ClaudeConnect.Host.Tests;

public class ConnectorApplicationTests
{
    private const string Callback = ConnectorApplication.HostedClaudeCallback;

    [Fact]
    public async Task MetadataAnswersOnlyWithTheProxyKey()
    {
        await using var host = await ConnectorHost.StartAsync();
        // A client made straight from the app lacks the proxy key that host.Client sends, so its
        // request gets 403.
        using var withoutKey = host.App.GetTestClient();

        Assert.Equal(HttpStatusCode.Forbidden, (await withoutKey.GetAsync("/metadata")).StatusCode);
        using var metadata = JsonDocument.Parse(await host.Client.GetStringAsync("/metadata"));
        Assert.Equal("https://dms.example.test/ContentCentral/api/claude/mcp", metadata.RootElement.GetProperty("resource").GetString());
        Assert.Equal("https://dms.example.test/ContentCentral/api/claude/", metadata.RootElement.GetProperty("authorization_servers")[0].GetString());
    }

    [Fact]
    public async Task McpWithoutATokenAnswers401PointingAtTheMetadata()
    {
        await using var host = await ConnectorHost.StartAsync();

        using var response = await host.Client.PostAsync("/mcp", new StringContent("{}", Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        // The header points the caller at the metadata document, which names where to authorize.
        Assert.StartsWith("Bearer resource_metadata=\"https://dms.example.test/ContentCentral/api/claude/metadata\"",
            response.Headers.WwwAuthenticate.ToString());
    }

    [Fact]
    public async Task ApprovedConsentGivesATokenWhoseToolsReadThroughTheBridge()
    {
        await using var host = await ConnectorHost.StartAsync();
        // The PKCE verifier is 32 random bytes in base64url. The challenge below is the base64url
        // SHA-256 of the verifier's ASCII bytes, as the S256 method requires.
        var verifier = Base64UrlTextEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        var authorize = QueryHelpers.AddQueryString("/oauth/authorize", new Dictionary<string, string?>
        {
            ["client_id"] = ConnectorApplication.HostedClaudeClientId,
            ["redirect_uri"] = Callback,
            ["response_type"] = "code",
            ["scope"] = "documents.search documents.read offline_access",
            ["state"] = "s1",
            ["code_challenge"] = Base64UrlTextEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))),
            ["code_challenge_method"] = "S256",
            ["resource"] = host.Options.Resource.AbsoluteUri
        });

        // The first visit is parked as a pending consent and sent to the web application's page.
        var consentPage = (await host.Client.GetAsync(authorize)).Headers.Location!;
        // The redirect goes to the web application's consent page, carrying a request key in its
        // query.
        Assert.StartsWith("https://dms.example.test/ContentCentral/AIConnections.aspx?request=", consentPage.AbsoluteUri);
        var key = QueryHelpers.ParseQuery(consentPage.Query)["request"].ToString();
        var resume = "";
        var userId = Guid.NewGuid();
        // The web application approves it as its ClaudeConnectionStore does.
        await host.UseDatabaseAsync(async database =>
        {
            // The pending row is looked up by the hash of the key, not by the key itself.
            var pending = await database.PendingConsents.SingleAsync(item => item.KeyHash == ConsentBinding.KeyHash(key));
            pending.State = "approved";
            pending.UserId = userId;
            pending.GrantId = Guid.NewGuid();
            database.UserGrants.Add(new UserGrant { Id = pending.GrantId.Value, UserId = userId, ClientId = pending.ClientId, ClientName = pending.ClientName, Scopes = pending.Scopes, CreatedAt = DateTime.UtcNow });
            // resume is added directly after the path and cc_consent is appended with &, so resume
            // must begin with the query's leading ?.
            resume = pending.ResumeQuery;
            await database.SaveChangesAsync();
        });

        // With the consent approved, the same request now redirects to the callback and carries
        // the code.
        var redirect = (await host.Client.GetAsync("/oauth/authorize" + resume + "&cc_consent=" + key)).Headers.Location!;
        Assert.StartsWith(Callback + "?", redirect.AbsoluteUri);
        // The consent is used up.
        Assert.Contains("error=access_denied", (await host.Client.GetAsync("/oauth/authorize" + resume + "&cc_consent=" + key)).Headers.Location!.Query);

        // The code is exchanged using the same redirect URI and client id plus the plain verifier,
        // which the server can hash to compare with the challenge.
        using var token = await host.Client.PostAsync("/oauth/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["code"] = QueryHelpers.ParseQuery(redirect.Query)["code"].ToString(),
            ["redirect_uri"] = Callback,
            ["client_id"] = ConnectorApplication.HostedClaudeClientId,
            ["code_verifier"] = verifier
        }));
        var accessToken = JsonDocument.Parse(await token.Content.ReadAsStringAsync()).RootElement.GetProperty("access_token").GetString();

        // The search result text comes from the bridge the host was started with; the test expects
        // it to mention Invoice 7.
        var search = await CallToolAsync(host, accessToken!, "search_documents", new { query = "invoice" });
        Assert.Contains("Invoice 7", search);
        await CallToolAsync(host, accessToken!, "read_document_text", new { documentId = "6f1c0f43-3d4e-4f0b-9f57-1d0b8c7c2a10", offset = 0 });
        // Calls[^1] is the latest bridge call, which is the text read just made.
        var (operation, request) = host.Bridge.Calls[^1];
        Assert.Equal("text", operation);
        // The bridge receives the user id from the approved consent, which shows that the token
        // acts for the user who approved it.
        Assert.Equal(userId, request.GetProperty("userId").GetGuid());
        Assert.Equal("6f1c0f43-3d4e-4f0b-9f57-1d0b8c7c2a10", request.GetProperty("arguments").GetProperty("documentId").GetString());
    }

    private static async Task<string> CallToolAsync(ConnectorHost host, string accessToken, string name, object arguments)
    {
        // This is a JSON-RPC 2.0 tools/call request. The @ in @params escapes the C# keyword, so
        // the JSON member is named params.
        using var call = new HttpRequestMessage(HttpMethod.Post, "/mcp")
        {
            Content = new StringContent(JsonSerializer.Serialize(new { jsonrpc = "2.0", id = 1, method = "tools/call", @params = new { name, arguments } }), Encoding.UTF8, "application/json")
        };
        call.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        call.Headers.Accept.ParseAdd("application/json");
        call.Headers.Accept.ParseAdd("text/event-stream");
        using var response = await host.Client.SendAsync(call);
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, body);
        // A tool failure can come back inside a success status with isError set, so the body is
        // checked as well.
        Assert.DoesNotContain("\"isError\":true", body);
        return body;
    }
}
