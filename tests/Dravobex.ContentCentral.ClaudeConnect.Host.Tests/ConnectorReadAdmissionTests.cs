/*
 * Checks ConnectorReadAdmission's limits: one user's concurrent reads are capped while other users
 * still enter, and callers are refused at once when the queue is full or when their wait runs past
 * its limit.
 */
using Xunit;

namespace Dravobex.ContentCentral.ClaudeConnect.Host.Tests;

public class ConnectorReadAdmissionTests
{
    [Fact]
    public async Task AUserGetsTwoReadsAtOnceWhileOtherUsersStillGetIn()
    {
        // With these limits the same user's third EnterAsync waits, while a different user enters
        // straight away.
        var admission = new ConnectorReadAdmission(6, 2, 32);
        var user = Guid.NewGuid();
        using var first = await admission.EnterAsync(user, CancellationToken.None);
        var second = await admission.EnterAsync(user, CancellationToken.None);

        // Not awaited: the task stays pending until second is disposed, and then it completes
        // within the 5-second guard.
        var third = admission.EnterAsync(user, CancellationToken.None);
        using var other = await admission.EnterAsync(Guid.NewGuid(), CancellationToken.None);
        Assert.False(third.IsCompleted);
        second.Dispose();
        (await third.WaitAsync(TimeSpan.FromSeconds(5))).Dispose();
    }

    [Fact]
    public async Task AFullQueueIsRefusedAtOnceAndAWaitPastItsLimitIsRefused()
    {
        // One slot is held, one caller waits in the queue and the next is refused.
        var admission = new ConnectorReadAdmission(1, 2, 1, TimeSpan.FromMilliseconds(200));
        using var held = await admission.EnterAsync(Guid.NewGuid(), CancellationToken.None);

        var waiting = admission.EnterAsync(Guid.NewGuid(), CancellationToken.None);
        var refused = admission.EnterAsync(Guid.NewGuid(), CancellationToken.None);
        // IsFaulted is checked before awaiting to show the refusal happens at once, not after a
        // wait.
        Assert.True(refused.IsFaulted);
        await Assert.ThrowsAsync<BridgeUnavailableException>(() => refused);
        Assert.False(waiting.IsCompleted);
        // The queued caller is refused after its 200 ms limit, well inside the 5-second guard.
        await Assert.ThrowsAsync<BridgeUnavailableException>(() => waiting.WaitAsync(TimeSpan.FromSeconds(5)));
    }
}
