namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// A response contradicts the in-ceremony timing contract.
/// </summary>
internal sealed class SupportChallengeTimingException
	: System.Net.Http.HttpRequestException
{
	/// <summary>
	/// Counts as an HttpRequestException with no status code, so TransientRetry.IsTransient treats
	/// it as transient and retries it.
	/// </summary>
	public SupportChallengeTimingException()
		: base(System.Net.Http.HttpRequestError.InvalidResponse, "support_challenge_timing_invalid") { }
}
