/*
 * Runs an async action again after it fails, with exponential backoff plus random jitter, and logs
 * each retry as a warning to the Windows event log; the non-generic overload wraps its action to
 * return a placeholder bool.
 */
using System;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.HealthService.Utils
{
    public static class RetryHelper
    {
        private static readonly Random _random = new Random();

        public static async Task<T> ExecuteWithRetryAsync<T>(Func<Task<T>> action,
                                                            int maxRetries = 3,
                                                            int baseDelaySeconds = 60,
                                                            int maxDelaySeconds = 3600)
        {
            int attempt = 0;

            while (true)
            {
                try
                {
                    return await action();
                }
                catch (Exception ex)
                {
                    attempt++;
                    // maxRetries counts total attempts: with the default 3, the action runs at
                    // most three times and the third failure is rethrown unchanged.
                    if (attempt >= maxRetries)
                        throw;

                    int delaySeconds = CalculateDelayWithJitter(attempt, baseDelaySeconds, maxDelaySeconds);
                    LogWarning($"Attempt {attempt} failed: {ex.Message}. Retrying in {delaySeconds} seconds...");

                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds));
                }
            }
        }

        public static async Task ExecuteWithRetryAsync(Func<Task> action,
                                                        int maxRetries = 3,
                                                        int baseDelaySeconds = 60,
                                                        int maxDelaySeconds = 3600)
        {
            await ExecuteWithRetryAsync(async () =>
            {
                await action();
                return true;
            }, maxRetries, baseDelaySeconds, maxDelaySeconds);
        }

        private static int CalculateDelayWithJitter(int attempt, int baseDelay, int maxDelay)
        {
            // The delay doubles with each attempt from baseDelay and is capped at maxDelay before
            // a jitter of up to a quarter either way. With the defaults, attempt 1 gives 45–75 s,
            // which the floor raises to at least 60 s, and attempt 2 gives 90–150 s.
            int exponentialDelay = Math.Min(baseDelay * (int)Math.Pow(2, attempt - 1), maxDelay);
            int jitterRange = exponentialDelay / 4;
            int jitter = _random.Next(-jitterRange, jitterRange + 1);
            return Math.Max(baseDelay, exponentialDelay + jitter);
        }

        private static void LogWarning(string message)
        {
            try
            {
                // Event log failures are ignored, so logging never stops a retry.
                System.Diagnostics.EventLog.WriteEntry("AdmCCHealthSvc", message, System.Diagnostics.EventLogEntryType.Warning);
            }
            catch { }
        }
    }
}
