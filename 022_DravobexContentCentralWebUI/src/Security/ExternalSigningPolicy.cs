using System;

namespace Dravobex.ContentCentral.WebUI.Security
{
	/// <summary>
	/// Rules for how a signer reaches a signing session from outside: account holders sign in,
	/// email signers get a short-lived signing pass while the session is younger than 30 days.
	/// </summary>
	public static class ExternalSigningPolicy
	{
		/// <summary>
		/// Signature sessions are deleted 30 days after they were created, so their email links
		/// end then too.
		/// </summary>
		public static readonly TimeSpan EmailLinkLifetime = TimeSpan.FromDays(30);

		public static ExternalSigningEntryKind ResolveEntry(bool hasUserAccount, string email, DateTime? sessionCreatedUtc, DateTime utcNow)
		{
			if (hasUserAccount)
			{
				return ExternalSigningEntryKind.Authenticated;
			}
			if (string.IsNullOrWhiteSpace(email) || !sessionCreatedUtc.HasValue
				|| sessionCreatedUtc.Value > utcNow
				|| utcNow - sessionCreatedUtc.Value >= EmailLinkLifetime)
			{
				return ExternalSigningEntryKind.Unavailable;
			}
			return ExternalSigningEntryKind.EmailGrant;
		}

		/// <summary>
		/// True for a plain GET (or HEAD) of the public signing page reached from an email link
		/// (__sssId) or from the signing pass (entry). The path may be app-relative ("~/...").
		/// </summary>
		public static bool IsPublicEntryNavigation(string httpMethod, string path, string pathInfo, bool hasSignatorySessionId, bool hasEntry)
		{
			if (!string.Equals(httpMethod, "GET", StringComparison.OrdinalIgnoreCase)
				&& !string.Equals(httpMethod, "HEAD", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(pathInfo) || (!hasSignatorySessionId && !hasEntry) || path == null)
			{
				return false;
			}
			string normalized = (path.StartsWith("~", StringComparison.Ordinal) ? path.Substring(1) : path).ToLowerInvariant();
			return normalized == "/signatures"
				|| normalized == "/signatures/"
				|| normalized == "/signatures/default.aspx"
				|| normalized == "/signatures/signatures.aspx";
		}
	}
}
