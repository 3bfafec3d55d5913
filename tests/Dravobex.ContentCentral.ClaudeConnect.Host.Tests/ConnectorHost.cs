/*
 * Starts the connector's real application in an in-process test server and hands tests a ready
 * HttpClient. The SQL Server database is swapped for SQLite in a temporary file that belongs to
 * this one host. The bridge's HTTP client is swapped for FakeBridge. StartAsync runs the steps in
 * a fixed order: build with service overrides, create the schema, register the known client,
 * start, then create the client. DisposeAsync undoes them. FakeBridge checks each request's proof
 * and target binding with the same Key the host was given, records the call under a lock and
 * answers with canned JSON.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Dravobex.ContentCentral.ClaudeConnect.Host.Tests;

/// <summary>
/// The real host from ConnectorApplication.Build, in memory: SQLite in a temporary file takes the
/// SQL Server's place and FakeBridge takes the web application's.
/// </summary>
internal sealed class ConnectorHost : IAsyncDisposable
{
    /// <summary>
    /// A 32-byte key holding the values 1 through 32. The host's options, the proxy header on every
    /// test request and FakeBridge's checks all use this same key, so all three agree.
    /// </summary>
    public static readonly byte[] Key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
    /// <summary>
    /// Static, so the certificates are created once per test process and shared by every host,
    /// instead of once per test.
    /// </summary>
    private static readonly X509Certificate2 Signing = ConnectorProvisioning.CreateSelfSignedCertificate("Signing", X509KeyUsageFlags.DigitalSignature);
    private static readonly X509Certificate2 Encryption = ConnectorProvisioning.CreateSelfSignedCertificate("Encryption", X509KeyUsageFlags.KeyEncipherment);
    /// <summary>
    /// A fresh file name per host keeps hosts that run side by side from sharing one database.
    /// DisposeAsync deletes the file.
    /// </summary>
    private readonly string file = Path.Combine(Path.GetTempPath(), "connector-" + Guid.NewGuid().ToString("N") + ".db");

    /// <summary>
    /// FakeBridge expects the target binding computed from "SQL01" and "Documents", the server and
    /// database named in this connection string.
    /// </summary>
    public ConnectorOptions Options { get; } = new()
    {
        ListenPort = 8480,
        SqlConnectionString = "Server=SQL01;Database=Documents",
        PublicApplication = new Uri("https://dms.example.test/ContentCentral/"),
        BridgeApplication = new Uri("http://127.0.0.1:8080/ContentCentral/"),
        BridgeKeyBytes = Key
    };
    public FakeBridge Bridge { get; } = new();
    public WebApplication App { get; private set; } = null!;
    public HttpClient Client { get; private set; } = null!;

    /// <summary>
    /// Schema creation has to come before EnsureKnownClientAsync, and the test client can only be
    /// taken from the app after StartAsync.
    /// </summary>
    public static async Task<ConnectorHost> StartAsync()
    {
        var host = new ConnectorHost();
        host.App = ConnectorApplication.Build(host.Options, Signing, Encryption, services =>
        {
            // Removes the registered database configuration first, so the SQLite setup below
            // replaces the SQL Server one rather than being added beside it.
            services.RemoveAll<IDbContextOptionsConfiguration<ConnectorDatabase>>();
            services.AddDbContext<ConnectorDatabase>(database => database.UseSqlite("Data Source=" + host.file).UseOpenIddict<Guid>());
            // BridgeClient's primary handler is the FakeBridge instance, so bridge calls never
            // reach the network and tests can read Bridge.Calls.
            services.AddHttpClient<IContentCentralBridge, BridgeClient>().ConfigurePrimaryHttpMessageHandler(() => host.Bridge);
        }, web => web.UseTestServer());
        // The database context is resolved from a scope of its own, and that scope is disposed
        // once the schema exists.
        using (var scope = host.App.Services.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<ConnectorDatabase>().Database.EnsureCreatedAsync();
        }
        await ConnectorApplication.EnsureKnownClientAsync(host.App.Services, CancellationToken.None);
        await host.App.StartAsync();
        host.Client = host.App.GetTestClient();
        // Every request from this client carries the base64 form of Key in the proxy key header.
        host.Client.DefaultRequestHeaders.Add(ConnectorApplication.ProxyKeyHeader, Convert.ToBase64String(Key));
        return host;
    }

    /// <summary>
    /// Each call gets a new scope, so the context passed to work is disposed when work finishes.
    /// </summary>
    public async Task UseDatabaseAsync(Func<ConnectorDatabase, Task> work)
    {
        using var scope = App.Services.CreateScope();
        await work(scope.ServiceProvider.GetRequiredService<ConnectorDatabase>());
    }

    public async ValueTask DisposeAsync()
    {
        Client.Dispose();
        await App.DisposeAsync();
        // Pooled SQLite connections can keep the file open. Clearing the pools first lets
        // File.Delete remove it.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(file);
    }
}

/// <summary>
/// Stand-in for the web application's bridge (api/claude/internal/...): it answers only requests
/// whose proof and database target check out, and records what it was asked.
/// </summary>
internal sealed class FakeBridge : HttpMessageHandler
{
    /// <summary>
    /// Recorded as (last path segment, parsed body). The list is locked because requests can arrive
    /// concurrently.
    /// </summary>
    public List<(string Operation, JsonElement Request)> Calls { get; } = [];

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The proof covers the exact body bytes, so they are read raw before parsing. A request
        // with no content throws here.
        var body = await request.Content!.ReadAsByteArrayAsync(cancellationToken);
        // Clone detaches the root element from the JsonDocument, so the recorded element stays
        // usable afterwards.
        var json = JsonDocument.Parse(body).RootElement.Clone();
        // A bad proof and a wrong targetBinding both get 404 and are not recorded. The proof's
        // time comes from the header, and "now" comes from the real clock.
        if (!ConnectorProtocol.VerifyProof(ConnectorHost.Key, "POST", request.RequestUri!.PathAndQuery,
                long.Parse(request.Headers.GetValues(ConnectorProtocol.BridgeTimeHeader).Single()),
                request.Headers.GetValues(ConnectorProtocol.BridgeNonceHeader).Single(), body,
                request.Headers.GetValues(ConnectorProtocol.BridgeProofHeader).Single(), DateTimeOffset.UtcNow.ToUnixTimeSeconds()) ||
            json.GetProperty("targetBinding").GetString() != ConnectorProtocol.DatabaseTargetBinding(ConnectorHost.Key, "SQL01", "Documents"))
        {
            return new HttpResponseMessage(HttpStatusCode.NotFound);
        }
        // The operation is the last URI segment: a request to ".../grant-status" records
        // "grant-status".
        var operation = request.RequestUri.Segments[^1];
        lock (Calls)
        {
            Calls.Add((operation, json));
        }
        // grant-status gets an active, verified status. Any other operation gets one result and a
        // null nextCursor.
        object reply = operation == "grant-status"
            ? new { active = true, enabled = true, targetVerified = true }
            : new { results = new[] { new { id = "6f1c0f43-3d4e-4f0b-9f57-1d0b8c7c2a10", name = "Invoice 7" } }, nextCursor = (string?)null };
        return new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(reply) };
    }
}
