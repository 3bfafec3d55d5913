using Microsoft.EntityFrameworkCore;

namespace Dravobex.ContentCentral.ClaudeConnect;

/// <summary>
/// The connector's own tables, shared with the web application, which shows pending consents on its
/// consent page, approves them and lists or revokes grants. The OpenIddict tables are added by
/// UseOpenIddict on the options.
/// </summary>
public sealed class ConnectorDatabase(DbContextOptions<ConnectorDatabase> options) : DbContext(options)
{
    public DbSet<PendingConsent> PendingConsents => Set<PendingConsent>();
    public DbSet<UserGrant> UserGrants => Set<UserGrant>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<PendingConsent>(consent =>
        {
            consent.ToTable("AiConnectConsent", "dbo");
            consent.HasKey(item => item.KeyHash);
            consent.Property(item => item.KeyHash).HasMaxLength(64).IsUnicode(false);
            consent.Property(item => item.ClientId).HasMaxLength(450);
            consent.Property(item => item.ClientName).HasMaxLength(200);
            consent.Property(item => item.RedirectHost).HasMaxLength(255);
            consent.Property(item => item.Scopes).HasMaxLength(200);
            consent.Property(item => item.BindingHash).HasMaxLength(64).IsUnicode(false);
            consent.Property(item => item.State).HasMaxLength(16).IsUnicode(false);
        });
        modelBuilder.Entity<UserGrant>(grant =>
        {
            grant.ToTable("AiConnectUserGrant", "dbo");
            grant.HasKey(item => item.Id);
            grant.Property(item => item.Id).ValueGeneratedNever();
            grant.Property(item => item.ClientId).HasMaxLength(450);
            grant.Property(item => item.ClientName).HasMaxLength(200);
            grant.Property(item => item.Scopes).HasMaxLength(200);
        });
    }
}

/// <summary>
/// One authorization request waiting for the user: pending, then approved or denied by the web
/// application, then consumed here.
/// </summary>
public sealed class PendingConsent
{
    public string KeyHash { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string RedirectHost { get; set; } = "";
    public string Scopes { get; set; } = "";
    public string BindingHash { get; set; } = "";
    public string ResumeQuery { get; set; } = "";
    public DateTime CreatedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public string State { get; set; } = "";
    public Guid? GrantId { get; set; }
    public Guid? UserId { get; set; }
}

/// <summary>
/// A user's approval of one client, inserted by the web application when it approves a consent.
/// </summary>
public sealed class UserGrant
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public string ClientId { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string Scopes { get; set; } = "";
    public DateTime CreatedAt { get; set; }
    public DateTime? LastUsedAt { get; set; }
    public DateTime? RevokedAt { get; set; }
    public Guid? AuthorizationId { get; set; }
}
