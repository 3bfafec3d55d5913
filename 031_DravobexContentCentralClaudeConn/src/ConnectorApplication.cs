/*
 * Builds the connector's web host: an OAuth 2.0 authorization server for PKCE-only public clients,
 * stored in SQL Server through EF Core, that protects a stateless MCP endpoint at /mcp. Every
 * request first passes a gate that requires a loopback peer and a matching proxy key. The gate
 * then restores the public scheme, host and path base, so OpenIddict builds and checks URLs
 * against the public issuer. Requests to /mcp are authenticated with the OpenIddict validation
 * scheme and checked again through the bridge before they reach the MCP tools.
 * EnsureKnownClientAsync runs separately against the built service provider to create or reconcile
 * the fixed client registrations.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ModelContextProtocol.AspNetCore;
using OpenIddict.Abstractions;
using OpenIddict.Validation.AspNetCore;
using OpenIddict.Validation.ServerIntegration;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using System.Net;
using System.Security.Cryptography;

namespace Dravobex.ContentCentral.ClaudeConnect;

public static class ConnectorApplication
{
    public const string HostedClaudeClientId = "https://claude.ai/oauth/mcp-oauth-client-metadata";
    public const string HostedClaudeCallback = "https://claude.ai/api/mcp/auth_callback";
    public const string HostedChatGptClientId = "https://chatgpt.com/oauth/client.json";
    public const string HostedChatGptCallback = "https://chatgpt.com/connector_platform_oauth_redirect";
    public const string ProxyKeyHeader = "X-ContentCentral-Connector-Proxy-Key";

    /// <summary>
    /// Returns an unstarted application; the caller runs it. The two optional callbacks are invoked
    /// after the defaults, so they can override Kestrel settings and replace service registrations.
    /// </summary>
    public static WebApplication Build(
        ConnectorOptions options,
        X509Certificate2 signingCertificate,
        X509Certificate2 encryptionCertificate,
        Action<IServiceCollection>? configureTestServices = null,
        Action<IWebHostBuilder>? configureHost = null)
    {
        // Runs before anything reads the options, so a bad configuration fails before any host is
        // built.
        options.Validate();
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = [],
            EnvironmentName = Environments.Production
        });
        builder.WebHost.UseUrls("http://127.0.0.1:" + options.ListenPort);
        // Kestrel enforces this limit while the body is read, which also covers bodies sent
        // without a Content-Length header. The middleware's own 413 check only sees declared
        // lengths.
        builder.WebHost.ConfigureKestrel(server => server.Limits.MaxRequestBodySize = 64 * 1024);
        configureHost?.Invoke(builder.WebHost);
        // Outside the Windows service host this call has no effect, so the same build also runs as
        // a console process.
        builder.Services.AddWindowsService(configuration => configuration.ServiceName = "DravobexContentCentralClaudeConnectService");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Logging.AddFilter("OpenIddict", LogLevel.Warning);
        builder.Services.AddSingleton(options);
        builder.Services.AddSingleton(TimeProvider.System);
        builder.Services.AddHttpContextAccessor();
        builder.Services.AddControllers().AddApplicationPart(typeof(AuthorizationEndpoints).Assembly);
        builder.Services.AddDbContext<ConnectorDatabase>(database =>
            database.UseSqlServer(options.SqlConnectionString, sql =>
            {
                // The SQL Server provider generates SQL for compatibility level 110, and each
                // command is limited to 5 seconds.
                sql.UseCompatibilityLevel(110);
                sql.CommandTimeout(5);
            }).UseOpenIddict<Guid>(),
            ServiceLifetime.Scoped,
            ServiceLifetime.Scoped);
        // The bridge client follows no redirects, sends no cookies and bypasses any system proxy.
        // Each call is limited to 68 seconds.
        builder.Services.AddHttpClient<IContentCentralBridge, BridgeClient>(client =>
            client.Timeout = TimeSpan.FromSeconds(68)).ConfigurePrimaryHttpMessageHandler(() =>
                new HttpClientHandler
                {
                    AllowAutoRedirect = false,
                    UseCookies = false,
                    UseProxy = false
                });
        builder.Services.AddOpenIddict().AddCore(core =>
        {
            core.UseEntityFrameworkCore().UseDbContext<ConnectorDatabase>().ReplaceDefaultEntities<Guid>();
        }).AddServer(server =>
        {
            server.SetIssuer(options.Issuer);
            server.SetAuthorizationEndpointUris("oauth/authorize").SetTokenEndpointUris("oauth/token")
                .SetConfigurationEndpointUris(".well-known/openid-configuration").SetJsonWebKeySetEndpointUris(".well-known/jwks");
            // RequireProofKeyForCodeExchange only demands a challenge. The inline handler below
            // narrows this further to S256.
            server.AllowAuthorizationCodeFlow().AllowRefreshTokenFlow().RequireProofKeyForCodeExchange();
            server.RegisterScopes("documents.search", "documents.read", "offline_access");
            server.RegisterResources(options.Resource.AbsoluteUri);
            // Codes live 2 minutes, access tokens 5 minutes and refresh tokens 90 days. A zero
            // reuse leeway gives a redeemed refresh token no grace window for a second use.
            server.SetAuthorizationCodeLifetime(TimeSpan.FromMinutes(2)).SetAccessTokenLifetime(TimeSpan.FromMinutes(5))
                .SetRefreshTokenLifetime(TimeSpan.FromDays(90)).SetRefreshTokenReuseLeeway(TimeSpan.Zero);
            // Reference tokens are stored in the database, and clients receive only opaque
            // identifiers. This lets the validation side below look each one up.
            server.UseReferenceAccessTokens().UseReferenceRefreshTokens();
            server.AddSigningCertificate(signingCertificate).AddEncryptionCertificate(encryptionCertificate);
            // Passthrough hands /oauth/authorize and /oauth/token to the controllers added as an
            // application part above, after OpenIddict has validated the request.
            server.UseAspNetCore().EnableAuthorizationEndpointPassthrough().EnableTokenEndpointPassthrough();
            server.AddEventHandler<OpenIddict.Server.OpenIddictServerEvents.ValidateAuthorizationRequestContext>(
                handler => handler.UseInlineHandler(context =>
                {
                    // A missing method is null and also fails this test. For example, a request
                    // with code_challenge_method=plain, or with none, is rejected with
                    // invalid_request.
                    if (context.Request.CodeChallengeMethod != OpenIddictConstants.CodeChallengeMethods.Sha256)
                    {
                        context.Reject(OpenIddictConstants.Errors.InvalidRequest,
                            "S256 proof key verification is required.");
                    }
                    return default;
                }));
            server.AddEventHandler<OpenIddict.Server.OpenIddictServerEvents.ApplyConfigurationResponseContext>(
                handler => handler.UseInlineHandler(context =>
                {
                    // These parameters advertise discovery details OpenIddict does not emit
                    // itself: client ID metadata documents, the iss response parameter, "none" as
                    // the only client authentication (public clients), the scope list and S256 as
                    // the only challenge method.
                    context.Response.SetParameter("client_id_metadata_document_supported", true);
                    context.Response.SetParameter("authorization_response_iss_parameter_supported", true);
                    context.Response.SetParameter("token_endpoint_auth_methods_supported",
                        System.Text.Json.JsonSerializer.SerializeToElement(new[] { "none" }));
                    context.Response.SetParameter("scopes_supported",
                        System.Text.Json.JsonSerializer.SerializeToElement(
                            new[] { "documents.search", "documents.read", "offline_access" }));
                    context.Response.SetParameter("code_challenge_methods_supported",
                        System.Text.Json.JsonSerializer.SerializeToElement(
                            new[] { OpenIddict.Abstractions.OpenIddictConstants.CodeChallengeMethods.Sha256 }));
                    return default;
                }));
        }).AddValidation(validation =>
        {
            // Validation runs in-process against this server. Access tokens must name the resource
            // URI as audience. Each token's stored entry and authorization are checked, so
            // revoking either takes effect on the next request.
            validation.UseLocalServer();
            validation.AddAudiences(options.Resource.AbsoluteUri);
            validation.EnableAuthorizationEntryValidation().EnableTokenEntryValidation().UseAspNetCore();
        });
        builder.Services.AddAuthentication(OpenIddictValidationAspNetCoreDefaults.AuthenticationScheme);
        builder.Services.AddAuthorization();
        builder.Services.AddHostedService<ConnectorMaintenance>();
        builder.Services.AddRateLimiter(rate =>
        {
            rate.RejectionStatusCode = StatusCodes.Status429TooManyRequests;
            // Requests fall into two global fixed windows by path. With QueueLimit 0, the 121st
            // /oauth request within one minute gets an immediate 429. All other paths share a
            // budget of 1200 per minute.
            rate.GlobalLimiter = System.Threading.RateLimiting.PartitionedRateLimiter.Create<HttpContext, string>(
                context => System.Threading.RateLimiting.RateLimitPartition.GetFixedWindowLimiter(
                    context.Request.Path.StartsWithSegments("/oauth") ? "oauth" : "reads",
                    partition => new System.Threading.RateLimiting.FixedWindowRateLimiterOptions
                    {
                        PermitLimit = partition == "oauth" ? 120 : 1200,
                        Window = TimeSpan.FromMinutes(1),
                        QueueLimit = 0,
                        AutoReplenishment = true
                    }));
        });
        // Stateless transport keeps no MCP session between requests, so each POST to /mcp stands
        // alone after its own token check.
        builder.Services.AddMcpServer(server => server.ServerInfo = new()
        {
            Name = "content-central",
            Title = "Content Central",
            Version = typeof(ConnectorApplication).Assembly.GetName().Version?.ToString() ?? "1.0"
        }).WithHttpTransport(transport => transport.Stateless = true)
            .WithTools<ConnectorTools>();
        configureTestServices?.Invoke(builder.Services);

        var app = builder.Build();
        // This gate runs before authentication, rate limiting and routing, so it also answers 403
        // for the discovery and metadata endpoints.
        app.Use(async (context, next) =>
        {
            var remote = context.Connection.RemoteIpAddress;
            // A null remote address skips only the loopback test; the proxy key must still match.
            if ((remote is not null && !IPAddress.IsLoopback(remote)) ||
                !ProxyKeyMatches(context.Request.Headers[ProxyKeyHeader], options.BridgeKeyBytes))
            {
                context.Response.StatusCode = StatusCodes.Status403Forbidden;
                return;
            }
            // A declared length of 65536 bytes passes, and 65537 gets 413 before any body is read.
            if (context.Request.Headers.ContentLength is > 64 * 1024)
            {
                context.Response.StatusCode = StatusCodes.Status413PayloadTooLarge;
                return;
            }

            // Kestrel binds only loopback, so the product's public scheme, host and
            // path base are restored for every connector URL and the issuer match.
            context.Request.Scheme = Uri.UriSchemeHttps;
            context.Request.Host = HostString.FromUriComponent(options.PublicApplication);
            context.Request.PathBase = PathString.FromUriComponent(options.Issuer.AbsolutePath.TrimEnd('/'));
            // Every response, including tokens and discovery documents, is marked as not cacheable
            // and not content-sniffable.
            context.Response.Headers.CacheControl = "no-store";
            context.Response.Headers.Pragma = "no-cache";
            context.Response.Headers.XContentTypeOptions = "nosniff";
            try
            {
                await next();
            }
            catch (BridgeUnavailableException)
            {
                // Once headers have been sent, the status can no longer change, so the exception
                // propagates instead.
                if (context.Response.HasStarted)
                {
                    throw;
                }
                context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
                // Bridge outages and database failures both end as the same OAuth-style
                // temporarily_unavailable error, so clients see one retryable failure.
                await context.Response.WriteAsJsonAsync(new
                {
                    error = "temporarily_unavailable",
                    error_description = "Content Central is temporarily unavailable. Please try again."
                });
            }
            catch (System.Data.Common.DbException)
            {
                if (context.Response.HasStarted)
                {
                    throw;
                }
                context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
                await context.Response.WriteAsJsonAsync(new
                {
                    error = "temporarily_unavailable",
                    error_description = "Content Central is temporarily unavailable. Please try again."
                });
            }
        });
        app.UseAuthentication();
        app.UseAuthorization();
        app.UseRateLimiter();
        app.MapControllers();
        // Serves the protected-resource metadata that the 401 challenges on /mcp point to, listing
        // this issuer as the authorization server.
        app.MapGet("/metadata", () => Results.Json(new
        {
            resource = options.Resource.AbsoluteUri,
            authorization_servers = new[] { options.Issuer.AbsoluteUri },
            scopes_supported = new[] { "documents.search", "documents.read", "offline_access" },
            resource_name = "Content Central"
        }));
        app.UseWhen(
            context => context.Request.Path.StartsWithSegments("/mcp", StringComparison.OrdinalIgnoreCase),
            mcp => mcp.Use(async (context, next) =>
            {
                var result = await context.AuthenticateAsync(OpenIddictValidationAspNetCoreDefaults.AuthenticationScheme);
                if (!result.Succeeded || result.Principal is null)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    context.Response.Headers.WWWAuthenticate = "Bearer resource_metadata=\"" +
                        new Uri(options.Issuer, "metadata").AbsoluteUri +
                        "\", scope=\"documents.search documents.read offline_access\"";
                    return;
                }
                context.User = result.Principal;
                var principal = result.Principal;
                // A valid token is not enough. The grant and subject claims must parse as GUIDs,
                // the client claim must be present, and the bridge must return true for this
                // grant, user and client, or the request gets 401 invalid_token.
                if (!Guid.TryParse(principal.GetClaim("cc_grant"), out var grantId) ||
                    !Guid.TryParse(principal.GetClaim(OpenIddictConstants.Claims.Subject), out var userId) ||
                    string.IsNullOrEmpty(principal.GetClaim("cc_client")) ||
                    !await context.RequestServices.GetRequiredService<IContentCentralBridge>()
                        .IsGrantActiveAsync(grantId, userId, principal.GetClaim("cc_client")!,
                            context.RequestAborted))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    context.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\", resource_metadata=\"" +
                        new Uri(options.Issuer, "metadata").AbsoluteUri + "\"";
                    return;
                }
                // The request continues to the MCP endpoint mapped below only through this
                // diagnostics wrapper.
                await McpTransportDiagnostics.ObserveAsync(context, next);
            }));
        app.MapMcp("/mcp");
        return app;
    }

    /// <summary>
    /// Creates its own scope because the application manager and the database context are scoped
    /// services. Each fixed client is created when absent, or rewritten when its stored definition
    /// has drifted.
    /// </summary>
    public static async Task EnsureKnownClientAsync(IServiceProvider services, CancellationToken cancellationToken)
    {
        using var scope = services.CreateScope();
        var manager = scope.ServiceProvider.GetRequiredService<IOpenIddictApplicationManager>();
        var options = scope.ServiceProvider.GetRequiredService<ConnectorOptions>();
        foreach (var client in new[]
        {
            (id: HostedClaudeClientId, callbacks: new[] { HostedClaudeCallback }, name: "Claude", native: false),
            (id: HostedChatGptClientId, callbacks: new[] { HostedChatGptCallback }, name: "ChatGPT", native: false),
            // A public native client with loopback callbacks, distinct from the
            // hosted web client above.
            (id: "https://chatgpt.com/oauth/codex/client.json", callbacks: new[] { "http://127.0.0.1/callback", "http://localhost/callback" }, name: "ChatGPT desktop (Codex)", native: true)
        })
        {
            // Reconcile rather than only "create if missing": an existing registration
            // is rewritten whenever its definition has drifted.
            var existing = await manager.FindByClientIdAsync(client.id, cancellationToken);
            // All three clients are public and need explicit consent. Only the loopback-callback
            // client is registered as a native application.
            var descriptor = new OpenIddictApplicationDescriptor
            {
                ClientId = client.id,
                ClientType = OpenIddictConstants.ClientTypes.Public,
                ApplicationType = client.native
                    ? OpenIddictConstants.ApplicationTypes.Native
                    : OpenIddictConstants.ApplicationTypes.Web,
                ConsentType = OpenIddictConstants.ConsentTypes.Explicit,
                DisplayName = client.name
            };
            foreach (var redirect in client.callbacks)
            {
                descriptor.RedirectUris.Add(new Uri(redirect));
            }
            // The permissions allow the authorization and token endpoints, the code and refresh
            // grants, this resource and the two document scopes.
            descriptor.Permissions.UnionWith([
                OpenIddictConstants.Permissions.Endpoints.Authorization,
                OpenIddictConstants.Permissions.Endpoints.Token,
                OpenIddictConstants.Permissions.GrantTypes.AuthorizationCode,
                OpenIddictConstants.Permissions.GrantTypes.RefreshToken,
                OpenIddictConstants.Permissions.ResponseTypes.Code,
                OpenIddictConstants.Permissions.Prefixes.Resource + options.Resource.AbsoluteUri,
                OpenIddictConstants.Permissions.Prefixes.Scope + "documents.search",
                OpenIddictConstants.Permissions.Prefixes.Scope + "documents.read"
            ]);
            descriptor.Requirements.Add(OpenIddictConstants.Requirements.Features.ProofKeyForCodeExchange);
            if (existing is null)
            {
                await manager.CreateAsync(descriptor, cancellationToken);
            }
            else
            {
                // The checks run in order and stop at the first difference: permissions, redirect
                // URIs, application type, client type, consent type, then requirements. Sets are
                // compared with ordinal case, so a difference only in letter case counts as drift.
                var stored = await manager.GetPermissionsAsync(existing, cancellationToken);
                var desired = descriptor.Permissions.ToHashSet(StringComparer.Ordinal);
                var drifted = !stored.ToHashSet(StringComparer.Ordinal).SetEquals(desired);
                if (!drifted)
                {
                    var storedRedirects = await manager.GetRedirectUrisAsync(existing, cancellationToken);
                    // Stored redirect URIs are compared with each Uri's AbsoluteUri form, not with
                    // the literal strings in the client table.
                    drifted =
                        !storedRedirects.ToHashSet(StringComparer.Ordinal).SetEquals(
                            descriptor.RedirectUris.Select(uri => uri.AbsoluteUri));
                }
                if (!drifted)
                {
                    var storedApplicationType = await manager.GetApplicationTypeAsync(existing, cancellationToken);
                    drifted = storedApplicationType != descriptor.ApplicationType;
                }
                if (!drifted)
                {
                    var storedClientType = await manager.GetClientTypeAsync(existing, cancellationToken);
                    drifted = storedClientType != descriptor.ClientType;
                }
                if (!drifted)
                {
                    var storedConsentType = await manager.GetConsentTypeAsync(existing, cancellationToken);
                    drifted = storedConsentType != descriptor.ConsentType;
                }
                if (!drifted)
                {
                    var storedRequirements = await manager.GetRequirementsAsync(existing, cancellationToken);
                    drifted =
                        !storedRequirements.ToHashSet(StringComparer.Ordinal).SetEquals(descriptor.Requirements);
                }
                if (drifted)
                {
                    // The update replaces the whole registration with the descriptor, not just the
                    // field that differed.
                    await manager.UpdateAsync(existing, descriptor, cancellationToken);
                }
            }
        }
    }

    /// <summary>
    /// The header value is Base64-decoded and compared in constant time. FixedTimeEquals returns
    /// false when the lengths differ, so a truncated or padded key never matches.
    /// </summary>
    private static bool ProxyKeyMatches(string? supplied, byte[] expected)
    {
        try
        {
            // Invalid Base64 never matches the key.
            return CryptographicOperations.FixedTimeEquals(
                Convert.FromBase64String(supplied ?? string.Empty), expected);
        }
        catch (FormatException)
        {
            return false;
        }
    }
}
