/*
 * Turns an execution lease into a cancellation token. The lease window is converted into a
 * deadline on the TimeProvider's monotonic timestamp, starting at the request timestamp. A timer
 * checks it every 100 ms and cancels Token once it is reached. Renew moves the deadline only while
 * the lease has not expired, and all state changes happen under one lock.
 */
namespace Dravobex.Diagnostics.Core.Execution;

public sealed class LeaseWatchdog : IDisposable
{
    private readonly TimeProvider clock;
    private readonly CancellationTokenSource expired = new();
    private readonly ITimer timer;
    private readonly object gate = new();
    /// <summary>
    /// Deadline in TimeProvider timestamp ticks, not wall-clock time.
    /// </summary>
    private long deadline;
    private bool disposed;
    private readonly int maximumLifetimeSeconds;

    public LeaseWatchdog(TimeProvider clock, long expiresAt, DateTimeOffset requestStartedAt, long requestTimestamp, int maximumLifetimeSeconds = 60)
    {
        if (maximumLifetimeSeconds is < 1 or > 14_400)
            throw new ArgumentOutOfRangeException(nameof(maximumLifetimeSeconds));
        this.clock = clock;
        this.maximumLifetimeSeconds = maximumLifetimeSeconds;
        SetDeadline(expiresAt, requestStartedAt, requestTimestamp);
        // A zero due time runs the first check at once.
        timer = clock.CreateTimer(_ => Check(), null, TimeSpan.Zero, TimeSpan.FromMilliseconds(100));
    }

    public CancellationToken Token => expired.Token;

    public void Renew(long expiresAt, DateTimeOffset requestStartedAt, long requestTimestamp)
    {
        lock (gate)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            Check();
            // Cancellation cannot be undone, so once the lease has expired it cannot be renewed.
            if (expired.IsCancellationRequested) throw new InvalidOperationException("execution_lease_expired");
            SetDeadline(expiresAt, requestStartedAt, requestTimestamp);
        }
    }

    private void SetDeadline(long expiresAt, DateTimeOffset requestStartedAt, long requestTimestamp)
    {
        // For example, an expiry 30 s after requestStartedAt gives 30 s, which must also be within
        // maximumLifetimeSeconds.
        var remainingTime = DateTimeOffset.FromUnixTimeSeconds(expiresAt) - requestStartedAt;
        if (remainingTime <= TimeSpan.Zero ||
            remainingTime > TimeSpan.FromSeconds(maximumLifetimeSeconds) ||
            requestTimestamp > clock.GetTimestamp())
        {
            throw new InvalidDataException("invalid_execution_lease_window");
        }

        // Anchored at the request timestamp so that transit time is used up from the window; with
        // a frequency of 10_000_000 and 30 s this adds 300_000_000.
        deadline = checked(requestTimestamp +
                           (long)(remainingTime.TotalSeconds * clock.TimestampFrequency));
        if (deadline <= clock.GetTimestamp())
            throw new InvalidDataException("execution_lease_expired_in_transit");
    }

    private void Check()
    {
        lock (gate)
        {
            // The disposed check stops a late timer callback from cancelling a source that has
            // been disposed.
            if (!disposed && clock.GetTimestamp() >= deadline)
                expired.Cancel();
        }
    }

    public void Dispose()
    {
        lock (gate)
        {
            // Repeat calls do nothing.
            if (disposed) return;
            disposed = true;
            timer.Dispose();
            expired.Dispose();
        }
    }
}
