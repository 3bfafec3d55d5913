using System.Net;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// Bounded retry of transient HTTP and I/O failures.
/// </summary>
public static class TransientRetry
{
	/// <summary>
	/// Five retries, so one operation makes at most six attempts; waits total 15.5 s before jitter.
	/// </summary>
	public static readonly System.TimeSpan[] DefaultDelays =
	{
		System.TimeSpan.FromMilliseconds(500),
		System.TimeSpan.FromSeconds(1),
		System.TimeSpan.FromSeconds(2),
		System.TimeSpan.FromSeconds(4),
		System.TimeSpan.FromSeconds(8),
	};

	/// <summary>
	/// Runs an operation and retries it after a transient failure, waiting each
	/// of the given delays in turn plus up to a quarter of it as jitter.
	/// </summary>
	public static async System.Threading.Tasks.Task<T> RunAsync<T>(
		System.Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<T>> operation,
		System.Threading.CancellationToken token,
		System.Collections.Generic.IReadOnlyList<System.TimeSpan>? delays = null,
		System.TimeProvider? clock = null)
	{
		delays ??= DefaultDelays;
		for (var attempt = 0; ; attempt++)
		{
			try
			{
				return await operation(token);
			}
			catch (System.Exception error) when (attempt < delays.Count && IsTransient(error, token))
			{
				var wait = delays[attempt];
				// Jitter is 0 to a quarter of the wait, inclusive: 500 ms becomes 500 to 625 ms.
				// Spreads retries from parallel workers. The wait uses the given clock so tests
				// can advance it.
				await System.Threading.Tasks.Task.Delay(
					wait + System.TimeSpan.FromMilliseconds(
						System.Random.Shared.Next(0, (int)(wait.TotalMilliseconds / 4) + 1)),
					clock ?? System.TimeProvider.System,
					token);
			}
		}
	}

	public static bool IsTransient(System.Exception error, System.Threading.CancellationToken caller) =>
		error switch
		{
			System.Net.Http.HttpRequestException http
				when http.StatusCode is
					null
					or HttpStatusCode.RequestTimeout
					or HttpStatusCode.TooManyRequests
					or HttpStatusCode.InternalServerError
					or HttpStatusCode.BadGateway
					or HttpStatusCode.ServiceUnavailable
					or HttpStatusCode.GatewayTimeout => true,
			// An inner deadline is transient; the caller's own stop is not.
			System.OperationCanceledException => !caller.IsCancellationRequested,
			System.IO.IOException => true,
			_ => false,
		};
}
