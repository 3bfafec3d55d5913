/*
 * Tests the reconnect pacer's per-integration outage tracking: paced faults climb to longer waits,
 * a success ends the outage with its downtime and failure count, summaries fall due on a
 * ten-minute rhythm, and a quiet gap starts a new outage. Also tested are the throttle on
 * hung-open restarts and the slot helper that decides whether a connection whose close failed
 * stays in its slot. Each test makes its own pacer, so only the integration id is shared.
 */
using System;
using Dravobex.ContentCentral.IntegrationService;
using Xunit;

public class QuickBooksDesktopReconnectPacerTests
{
    /// <summary>
    /// Shared across tests, but each test uses a new pacer, so no state carries over.
    /// </summary>
    private static readonly Guid Integration = Guid.NewGuid();
    private static readonly DateTime T0 = new DateTime(2026, 1, 5, 8, 0, 0, DateTimeKind.Utc);

    [Fact]
    public void PacedFaultsClimbTheWaitLadderAndASuccessEndsTheOutage()
    {
        var pacer = new QuickBooksDesktopReconnectPacer();

        // The first paced fault at T0 sets a wait until T0+5 s, so 4 s remain at +1 s and the
        // integration is listed as deferred.
        Assert.True(pacer.RecordFault(Integration, true, T0).FirstLoss);
        Assert.True(pacer.MustWait(Integration, T0.AddSeconds(1), out TimeSpan remaining));
        Assert.Equal(TimeSpan.FromSeconds(4), remaining);
        Assert.Contains(Integration, pacer.GetDeferredIntegrations(T0.AddSeconds(1)));

        // Faults at +5 s and +15 s; the third paced failure already reaches LongestWait.
        pacer.RecordFault(Integration, true, T0.AddSeconds(5));
        QuickBooksDesktopFaultOutcome third = pacer.RecordFault(Integration, true, T0.AddSeconds(15));
        Assert.False(third.FirstLoss);
        Assert.Equal(3, third.PacedFailures);
        Assert.True(pacer.MustWait(Integration, T0.AddSeconds(15), out remaining));
        Assert.Equal(QuickBooksDesktopReconnectPacer.LongestWait, remaining);

        // Downtime runs from the first fault at T0 to the success at +30 s, which is 30 s over 3
        // failures, and the wait is cleared.
        QuickBooksDesktopRecovery recovery = pacer.RecordSuccess(Integration, T0.AddSeconds(30));
        Assert.True(recovery.Recovered);
        Assert.True(recovery.EndKnown);
        Assert.Equal(3, recovery.Failures);
        Assert.Equal(TimeSpan.FromSeconds(30), recovery.Downtime);
        Assert.False(pacer.MustWait(Integration, T0.AddSeconds(30), out remaining));
    }

    [Fact]
    public void SummariesComeEveryTenMinutesAndAQuietGapStartsANewOutage()
    {
        var pacer = new QuickBooksDesktopReconnectPacer();
        // Faults that are not paced, so only counting and summary timing apply.
        pacer.RecordFault(Integration, false, T0);

        // A summary falls due 10 minutes after the first fault, not at 9.
        Assert.False(pacer.RecordFault(Integration, false, T0.AddMinutes(9)).SummaryDue);
        Assert.True(pacer.RecordFault(Integration, false, T0.AddMinutes(10)).SummaryDue);
        // Still reconnecting exactly OutageQuietGap after the last fault; the fault one minute
        // past that gap starts a new outage with a count of 1.
        Assert.True(pacer.IsReconnecting(Integration, T0.AddMinutes(10).Add(QuickBooksDesktopReconnectPacer.OutageQuietGap)));

        QuickBooksDesktopFaultOutcome later = pacer.RecordFault(Integration, false, T0.AddMinutes(11).Add(QuickBooksDesktopReconnectPacer.OutageQuietGap));
        Assert.True(later.FirstLoss);
        Assert.Equal(1, later.Failures);
    }

    [Fact]
    public void HungOpenRestartsAreThrottled()
    {
        // No earlier restart allows one; exactly 10 s later does not, one tick more does. At +4 s,
        // 6 s plus one tick remain, and a last restart in the future returns the full
        // MinimumRestartInterval.
        Assert.True(QuickBooksDesktopHungOpen.RestartAllowed(null, T0));
        Assert.False(QuickBooksDesktopHungOpen.RestartAllowed(T0, T0.AddSeconds(10)));
        Assert.True(QuickBooksDesktopHungOpen.RestartAllowed(T0, T0.AddSeconds(10).AddTicks(1)));
        Assert.Equal(TimeSpan.FromSeconds(6) + TimeSpan.FromTicks(1), QuickBooksDesktopHungOpen.TimeUntilThrottleAllows(T0, T0.AddSeconds(4)));
        Assert.Equal(QuickBooksDesktopHungOpen.MinimumRestartInterval, QuickBooksDesktopHungOpen.TimeUntilRestartAllowed(T0.AddHours(1), T0));
    }

    /// <summary>
    /// Dispose always throws, standing for a close that failed.
    /// </summary>
    private sealed class FailingClose : IDisposable
    {
        public void Dispose() { throw new TimeoutException(); }
    }

    [Fact]
    public void ASlotKeepsAConnectionWhoseCloseFailedOnlyWhenAskedTo()
    {
        FailingClose kept = new FailingClose();
        FailingClose slot = kept;
        // A predicate returning true keeps the instance in the slot even though the exception is
        // rethrown; with a null predicate the slot is cleared before the exception escapes.
        Assert.Throws<TimeoutException>(() => QuickBooksDesktopConnectionSlot.ClearThenDispose(ref slot, ex => true));
        Assert.Same(kept, slot);

        Assert.Throws<TimeoutException>(() => QuickBooksDesktopConnectionSlot.ClearThenDispose(ref slot, null));
        Assert.Null(slot);
    }
}
