/*
 * Drives LeaseWatchdog with a fake clock. A 30-second lease that is renewed at 20 seconds must
 * still hold at 49 seconds, must be cancelled by 51 seconds, and must refuse any renewal once
 * cancelled.
 */
using Dravobex.Diagnostics.Core.Execution;
using Microsoft.Extensions.Time.Testing;
using Xunit;

namespace Dravobex.Diagnostics.Core.Tests;

public class LeaseWatchdogTests
{
    [Fact]
    public void LeaseCancelsAtItsDeadlineAndCannotBeRenewedAfter()
    {
        var clock = new FakeTimeProvider(DateTimeOffset.FromUnixTimeSeconds(1_700_000_000));
        var start = clock.GetUtcNow();
        using var watchdog = new LeaseWatchdog(clock, start.ToUnixTimeSeconds() + 30, start, clock.GetTimestamp());

        clock.Advance(TimeSpan.FromSeconds(20));
        // The renewal moves the deadline to 50 seconds after the start, so the 29 seconds added
        // below leave it one second short.
        watchdog.Renew(clock.GetUtcNow().ToUnixTimeSeconds() + 30, clock.GetUtcNow(), clock.GetTimestamp());
        clock.Advance(TimeSpan.FromSeconds(29));
        Assert.False(watchdog.Token.IsCancellationRequested);

        // Two more seconds bring the clock to 51 seconds, past the renewed deadline, and the token
        // must already be cancelled when Advance returns.
        clock.Advance(TimeSpan.FromSeconds(2));
        Assert.True(watchdog.Token.IsCancellationRequested);
        Assert.Throws<InvalidOperationException>(() =>
            watchdog.Renew(clock.GetUtcNow().ToUnixTimeSeconds() + 30, clock.GetUtcNow(), clock.GetTimestamp()));
    }
}
