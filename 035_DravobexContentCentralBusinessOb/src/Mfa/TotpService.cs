using System;
using OtpNet;

namespace Dravobex.ContentCentral.BusinessObjects.Mfa
{
	/// <summary>
	/// Time-based one-time passwords (RFC 6238: SHA-1, 6 digits, 30-second steps) for
	/// authenticator apps.
	/// </summary>
	public static class TotpService
	{
		/// <summary>
		/// A new 160-bit secret in Base32, with the otpauth:// URI an authenticator app scans.
		/// </summary>
		public static (string Secret, string Uri) GenerateSecret(string accountName, string issuer = "ContentCentral")
		{
			string secret = Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
			string uri = new OtpUri(OtpType.Totp, secret, accountName ?? string.Empty, issuer).ToString();
			return (secret, uri);
		}

		/// <summary>
		/// True when code is the current code of the secret, or the one a step before or after, to
		/// allow for clock drift.
		/// </summary>
		public static bool VerifyCode(string secret, string code)
		{
			if (string.IsNullOrWhiteSpace(secret) || string.IsNullOrWhiteSpace(code))
			{
				return false;
			}
			string digits = code.Replace(" ", string.Empty).Trim();
			if (digits.Length != 6)
			{
				return false;
			}
			byte[] key;
			try
			{
				key = Base32Encoding.ToBytes(secret.Trim());
			}
			catch (ArgumentException)
			{
				return false;
			}
			long matchedStep;
			return new Totp(key).VerifyTotp(DateTime.UtcNow, digits, out matchedStep, new VerificationWindow(1, 1));
		}
	}
}
