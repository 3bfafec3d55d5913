/*
 * Requires TransientRetry.RunAsync to retry a 503 until the call succeeds on its third try, and to
 * give up after a single attempt on a 404.
 */
using System.Net;
using Dravobex.Diagnostics.Core.Transport;
using Xunit;

namespace Dravobex.Diagnostics.Core.Tests;

public class TransientRetryTests
{
    [Fact]
    public async Task TransientFailuresAreRetriedAndOthersAreNot()
    {
        // Three zero delays keep the retries instant; with two failures before success, the first
        // case needs only two of them.
        TimeSpan[] delays = [TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero];
        var calls = 0;
        var value = await TransientRetry.RunAsync(_ => ++calls < 3
            ? throw new HttpRequestException("busy", null, HttpStatusCode.ServiceUnavailable)
            : Task.FromResult("done"), CancellationToken.None, delays);
        Assert.Equal(("done", 3), (value, calls));

        calls = 0;
        await Assert.ThrowsAsync<HttpRequestException>(() => TransientRetry.RunAsync<string>(_ =>
        {
            calls++;
            throw new HttpRequestException("gone", null, HttpStatusCode.NotFound);
        }, CancellationToken.None, delays));
        Assert.Equal(1, calls);
    }
}
