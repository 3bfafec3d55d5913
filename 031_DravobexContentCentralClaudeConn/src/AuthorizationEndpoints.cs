/*
 * Runs the OAuth authorize and token endpoints of an OpenIddict server that grants AI clients
 * Content Central read access. On a first authorize call it checks scopes, resource and client. It
 * then stores a pending consent under the hash of a random key, along with the query needed to
 * resume, and redirects to a consent page carrying that key. When the request returns with
 * cc_consent, a transaction moves a denied or approved consent to "consumed" through a conditional
 * update, and the linked user grant and the bridge are checked before a permanent authorization is
 * created and the user signed in. The token endpoint re-checks the grant claims carried in the
 * code or refresh token before issuing tokens.
 */
using System.Linq.Expressions;
using System.Security.Claims;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using OpenIddict.Abstractions;
using OpenIddict.Server.AspNetCore;

namespace Dravobex.ContentCentral.ClaudeConnect;

[ApiController]
public sealed class AuthorizationEndpoints : ControllerBase
{
    /// <summary>
    /// Scheme name used by SignIn, Forbid and AuthenticateAsync so that OpenIddict writes the OAuth
    /// response.
    /// </summary>
    private const string ServerScheme = "OpenIddict.Server.AspNetCore";
    private ConnectorDatabase database;
    private ConnectorOptions options;
    private TimeProvider time;
    private IOpenIddictApplicationManager applications;
    private IOpenIddictAuthorizationManager authorizations;
    private IContentCentralBridge bridge;

    public AuthorizationEndpoints(
        ConnectorDatabase database,
        ConnectorOptions options,
        TimeProvider time,
        IOpenIddictApplicationManager applications,
        IOpenIddictAuthorizationManager authorizations,
        IContentCentralBridge bridge)
    {
        this.database = database;
        this.options = options;
        this.time = time;
        this.applications = applications;
        this.authorizations = authorizations;
        this.bridge = bridge;
    }

    [HttpGet("oauth/authorize")]
    [HttpPost("oauth/authorize")]
    public async Task<IActionResult> AuthorizeAsync(CancellationToken cancellationToken)
    {
        OpenIddictRequest request = HttpContext.GetOpenIddictServerRequest()
            ?? throw new InvalidOperationException("An OAuth request is required.");
        // Any scope outside the three allowed ones rejects the request; for example
        // "documents.read profile" fails here.
        if (request.GetScopes().Any(scope =>
            scope is not "documents.search" and not "documents.read" and not "offline_access"))
        {
            return Reject("invalid_scope", "Choose a supported Content Central read permission.");
        }

        // offline_access alone is not enough, and an empty scope list also fails, because at least
        // one document scope is required.
        if (!request.GetScopes().Any(
            scope => scope is "documents.search" or "documents.read"))
        {
            return Reject("invalid_scope", "Choose a supported Content Central read permission.");
        }

        string? resource = request.GetParameter("resource")?.ToString();
        // The resource must equal the configured absolute URI exactly as a string, so a missing
        // resource (null) is rejected too.
        if (resource != options.Resource.AbsoluteUri)
        {
            return Reject("invalid_target", "The requested Content Central resource is unavailable.");
        }

        object? application = await applications.FindByClientIdAsync(request.ClientId!, cancellationToken);
        if (application == null)
        {
            return Reject("invalid_client", "The client is unavailable.");
        }

        DateTime now = time.GetUtcNow().UtcDateTime;
        // No cc_consent means the first pass, which asks for consent; a value means the browser is
        // returning from the consent page.
        string? requestKey = request.GetParameter("cc_consent")?.ToString();
        if (string.IsNullOrEmpty(requestKey))
        {
            string generatedKey = ConsentBinding.CreateKey();
            // Rebuilds the original query without cc_consent, so the consent page can resume the
            // same request; each value is flattened with ToString.
            string resumeQuery = Microsoft.AspNetCore.Http.QueryString.Create(
                request.GetParameters()
                    .Where(parameter => parameter.Key is not "cc_consent")
                    .Select(parameter => new KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues>(
                        parameter.Key,
                        parameter.Value.ToString())))
                .Value;
            // Queries longer than 16 KiB (16384 characters) are refused before anything is stored.
            if (resumeQuery.Length > 16 * 1024) return BadRequest();
            // Only the key hash is stored, and the raw key travels only in the redirect URL.
            // BindingHash is compared later with the returning request's hash, and the consent
            // expires ten minutes after creation.
            PendingConsent created = new()
            {
                KeyHash = ConsentBinding.KeyHash(generatedKey),
                ClientId = request.ClientId!,
                ClientName = await applications.GetDisplayNameAsync(application, cancellationToken) ?? "AI connection",
                RedirectHost = new Uri(request.RedirectUri!).Host,
                Scopes = string.Join(" ", request.GetScopes()),
                BindingHash = ConsentBinding.RequestHash(request),
                ResumeQuery = resumeQuery,
                CreatedAt = now,
                ExpiresAt = now.AddMinutes(10d),
                State = "pending"
            };
            database.PendingConsents.Add(created);
            await database.SaveChangesAsync(cancellationToken);
            return Redirect(
                new Uri(options.PublicApplication, "AIConnections.aspx?request=" +
                    Uri.EscapeDataString(generatedKey)).AbsoluteUri);
        }

        string hash;
        // A key that ConsentBinding.KeyHash rejects with ArgumentException becomes an
        // invalid_request error instead of an exception.
        try { hash = ConsentBinding.KeyHash(requestKey); }
        catch (ArgumentException) { return Reject("invalid_request", "The connection request is unavailable."); }
        // The transaction covers the lookup and the conditional updates; early returns dispose it
        // without commit, which rolls it back.
        await using IDbContextTransaction transaction = await database.Database.BeginTransactionAsync(cancellationToken);
        PendingConsent? pending = await database.PendingConsents.SingleOrDefaultAsync(
            item => item.KeyHash == hash, cancellationToken);
        // A denial is honoured only while unexpired and only for the same request hash; other
        // denied cases fall through to the rejection below.
        if (pending != null && pending.State == "denied" && pending.ExpiresAt > now &&
            pending.BindingHash == ConsentBinding.RequestHash(request))
        {
            // The update matches only while the state is still "denied", so two concurrent returns
            // see 1 and 0: the first reports the decline and the second reports reuse.
            int denied = await database.PendingConsents.Where(item => item.KeyHash == hash &&
                    item.State == "denied")
                .ExecuteUpdateAsync(set => set.SetProperty(item => item.State, "consumed"), cancellationToken);
            await transaction.CommitAsync(cancellationToken);
            return Reject("access_denied", denied == 1
                ? "The user declined this connection."
                : "The connection request was already used.");
        }
        // ConsentBinding.CanConsume decides whether the record fits this request at this time; a
        // missing record is rejected the same way.
        if (pending == null || !ConsentBinding.CanConsume(pending, request, now))
        {
            return Reject("access_denied", "The connection request is unavailable or needs approval.");
        }

        // Same once-only pattern: only an approved, unexpired row flips to "consumed", so a
        // duplicate request gets 0 and is rejected.
        int consumed = await database.PendingConsents.Where(item => item.KeyHash == hash &&
                item.State == "approved" && item.ExpiresAt > now)
            .ExecuteUpdateAsync(set => set.SetProperty(item => item.State, "consumed"), cancellationToken);
        if (consumed != 1)
        {
            return Reject("access_denied", "The connection request has already been used.");
        }
        // The grant must be unrevoked and belong to the same user and client as the consent.
        UserGrant? grant = await database.UserGrants.SingleOrDefaultAsync(
            item => item.Id == pending.GrantId && item.RevokedAt == null, cancellationToken);
        if (grant == null || grant.UserId != pending.UserId || grant.ClientId != request.ClientId)
        {
            return Reject("access_denied", "The connection request is unavailable.");
        }
        // The commit comes before the bridge check, so the consent stays consumed even if the
        // bridge then refuses access.
        await transaction.CommitAsync(cancellationToken);
        if (!await bridge.IsGrantActiveAsync(grant.Id, grant.UserId, grant.ClientId, cancellationToken))
        {
            return Reject("access_denied", "Content Central access is unavailable.");
        }

        // TokenAsync later reads the subject, cc_grant and cc_client claims from the issued code
        // and refresh token.
        ClaimsIdentity identity = new("ContentCentralOAuth", OpenIddictConstants.Claims.Name,
            OpenIddictConstants.Claims.Role);
        identity.SetClaim(OpenIddictConstants.Claims.Subject, grant.UserId.ToString("D"));
        identity.SetClaim("cc_grant", grant.Id.ToString("D"));
        identity.SetClaim("cc_client", grant.ClientId);
        identity.SetScopes(request.GetScopes());
        identity.SetResources(options.Resource.AbsoluteUri);
        // Creates a permanent authorization for the user, the application's id and the granted
        // scopes; its id is then stamped on the identity and the grant.
        object authorization = await authorizations.CreateAsync(identity, grant.UserId.ToString("D"),
            (await applications.GetIdAsync(application, cancellationToken))!, "permanent", identity.GetScopes(),
            cancellationToken);
        string authorizationId = (await authorizations.GetIdAsync(authorization, cancellationToken))!;
        identity.SetAuthorizationId(authorizationId);
        // The grant was loaded with tracking, so SaveChangesAsync persists AuthorizationId.
        grant.AuthorizationId = Guid.Parse(authorizationId);
        await database.SaveChangesAsync(cancellationToken);
        // Every claim goes only to the access token.
        identity.SetDestinations(_ => [OpenIddictConstants.Destinations.AccessToken]);
        return SignIn(new ClaimsPrincipal(identity), ServerScheme);
    }

    [HttpPost("oauth/token")]
    public async Task<IActionResult> TokenAsync(CancellationToken cancellationToken)
    {
        OpenIddictRequest request = HttpContext.GetOpenIddictServerRequest()
            ?? throw new InvalidOperationException("An OAuth request is required.");
        // Only authorization code and refresh token grants are served here.
        if (!request.IsAuthorizationCodeGrantType() && !request.IsRefreshTokenGrantType())
        {
            return Reject("unsupported_grant_type", "The requested grant is not supported.");
        }

        // Authenticating the server scheme yields the principal carried by the presented code or
        // refresh token.
        AuthenticateResult result = await HttpContext.AuthenticateAsync(ServerScheme);
        // Missing or unparsable grant and subject claims, or a client mismatch, all give the same
        // invalid_grant answer.
        if (result.Principal is not { } principal || !Guid.TryParse(principal.GetClaim("cc_grant"), out Guid grantId) ||
            !Guid.TryParse(principal.GetClaim(OpenIddictConstants.Claims.Subject), out Guid userId) ||
            principal.GetClaim("cc_client") != request.ClientId)
        {
            return Reject("invalid_grant", "Reconnect Content Central to continue.");
        }

        // A grant that has been revoked, moved to another user or client, or reported inactive by
        // the bridge stops further token issuance.
        UserGrant? grant = await database.UserGrants.AsNoTracking().SingleOrDefaultAsync(
            item => item.Id == grantId && item.RevokedAt == null, cancellationToken);
        if (grant == null || grant.UserId != userId || grant.ClientId != request.ClientId ||
            !await bridge.IsGrantActiveAsync(grantId, userId, grant.ClientId, cancellationToken))
        {
            return Reject("invalid_grant", "Reconnect Content Central to continue.");
        }
        // Unlike the authorize call, resource is optional here; when present it must still match
        // exactly.
        if (request.HasParameter("resource") && request.GetParameter("resource")?.ToString() !=
            options.Resource.AbsoluteUri)
        {
            return Reject("invalid_target", "The requested Content Central resource is unavailable.");
        }

        // A refresh request with a scope replaces the principal's scopes with the requested ones;
        // without one, the original scopes are kept.
        if (request.IsRefreshTokenGrantType() && !string.IsNullOrEmpty(request.Scope))
        {
            principal.SetScopes(request.GetScopes());
        }
        // Writes LastUsedAt straight to the database without loading the row, and only while the
        // grant is still unrevoked.
        await database.UserGrants.Where(item => item.Id == grantId && item.RevokedAt == null)
            .ExecuteUpdateAsync(set => set.SetProperty(
                item => item.LastUsedAt,
                (DateTime?)time.GetUtcNow().UtcDateTime), cancellationToken);

        return SignIn(principal, ServerScheme);
    }

    /// <summary>
    /// Forbid on the server scheme with these properties lets OpenIddict return the error code and
    /// description to the client.
    /// </summary>
    private ForbidResult Reject(string error, string description) =>
        Forbid(new AuthenticationProperties(new Dictionary<string, string?>
        {
            [OpenIddictServerAspNetCoreConstants.Properties.Error] = error,
            [OpenIddictServerAspNetCoreConstants.Properties.ErrorDescription] = description
        }), ServerScheme);
}
