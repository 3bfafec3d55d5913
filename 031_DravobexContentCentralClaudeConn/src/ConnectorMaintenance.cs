using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using OpenIddict.Abstractions;

namespace Dravobex.ContentCentral.ClaudeConnect;

/// <summary>
/// Hourly upkeep, first run at start: expired consents are deleted, and tokens and authorizations
/// that are no longer valid are pruned once they are 14 days old. A failed round is logged and the
/// next one tries again.
/// </summary>
public sealed class ConnectorMaintenance(IServiceScopeFactory scopes, TimeProvider time, ILogger<ConnectorMaintenance> logger)
: BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var timer = new PeriodicTimer(TimeSpan.FromHours(1), time);
        do
        {
            try
            {
                using var scope = scopes.CreateScope();
                var now = time.GetUtcNow();
                await scope.ServiceProvider.GetRequiredService<ConnectorDatabase>().PendingConsents
                    .Where(item => item.ExpiresAt < now.UtcDateTime).ExecuteDeleteAsync(stoppingToken);
                await scope.ServiceProvider.GetRequiredService<IOpenIddictTokenManager>().PruneAsync(now.AddDays(-14), stoppingToken);
                await scope.ServiceProvider.GetRequiredService<IOpenIddictAuthorizationManager>().PruneAsync(now.AddDays(-14), stoppingToken);
            }
            catch (Exception failure) when (!stoppingToken.IsCancellationRequested)
            {
                logger.LogWarning(new EventId(4203), failure, "Claude Connect upkeep could not complete; it runs again within the hour.");
            }
        }
        while (await timer.WaitForNextTickAsync(stoppingToken));
    }
}
