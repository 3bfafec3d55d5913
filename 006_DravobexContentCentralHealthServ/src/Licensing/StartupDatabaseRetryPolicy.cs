/*
 * Polls a readiness probe up to six times, waiting between failed attempts through an injected
 * delay function. It returns true on the first successful probe and false once every attempt has
 * failed. Cancellation is checked before each probe.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    internal static class StartupDatabaseRetryPolicy
    {
        internal const int MaximumAttempts = 6;
        internal const int MaximumDelaySeconds = 30;

        /// <summary>
        /// There are five delays for six attempts, so the last failed probe returns false without
        /// waiting. The waits total 1+2+4+8+15 = 30 seconds, equal to MaximumDelaySeconds.
        /// </summary>
        private static readonly TimeSpan[] RetryDelays =
        {
            TimeSpan.FromSeconds(1),
            TimeSpan.FromSeconds(2),
            TimeSpan.FromSeconds(4),
            TimeSpan.FromSeconds(8),
            TimeSpan.FromSeconds(15)
        };

        internal static async Task<bool> ExecuteAsync(
            Func<bool> readinessProbe,
            Func<TimeSpan, CancellationToken, Task> delayAsync,
            CancellationToken token)
        {
            if (readinessProbe == null)
            {
                throw new ArgumentNullException(nameof(readinessProbe));
            }

            if (delayAsync == null)
            {
                throw new ArgumentNullException(nameof(delayAsync));
            }

            for (int attempt = 0; attempt < MaximumAttempts; attempt++)
            {
                token.ThrowIfCancellationRequested();

                if (readinessProbe())
                {
                    return true;
                }

                if (attempt < RetryDelays.Length)
                {
                    await delayAsync(RetryDelays[attempt], token).ConfigureAwait(false);
                }
            }

            return false;
        }
    }
}
