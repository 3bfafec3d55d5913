using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Mfa
{
	/// <summary>
	/// One-time recovery codes for when the authenticator is lost: ten codes of the form
	/// XXXXX-XXXXX, stored only as SHA-256 hashes.
	/// </summary>
	public static class RecoveryCodeService
	{
		public const int CodeCount = 10;
		private const string Alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

		public static string[] GenerateRecoveryCodes()
		{
			var codes = new string[CodeCount];
			using (var random = RandomNumberGenerator.Create())
			{
				byte[] bytes = new byte[10];
				for (int i = 0; i < CodeCount; i++)
				{
					random.GetBytes(bytes);
					var code = new StringBuilder(11);
					for (int j = 0; j < bytes.Length; j++)
					{
						if (j == 5)
						{
							code.Append('-');
						}
						code.Append(Alphabet[bytes[j] % Alphabet.Length]);
					}
					codes[i] = code.ToString();
				}
			}
			return codes;
		}

		public static string[] HashRecoveryCodes(string[] codes)
		{
			return (codes ?? new string[0]).Select(Hash).ToArray();
		}

		/// <summary>
		/// The index of the stored hash the code matches (case, spaces and dashes ignored), or -1.
		/// </summary>
		public static int VerifyRecoveryCode(string code, string[] hashedCodes)
		{
			if (string.IsNullOrWhiteSpace(code) || hashedCodes == null)
			{
				return -1;
			}
			string hash = Hash(code);
			for (int i = 0; i < hashedCodes.Length; i++)
			{
				if (string.Equals(hashedCodes[i], hash, StringComparison.Ordinal))
				{
					return i;
				}
			}
			return -1;
		}

		private static string Hash(string code)
		{
			string normalized = new string((code ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
			using (var sha = SHA256.Create())
			{
				return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(normalized))).Replace("-", string.Empty).ToLowerInvariant();
			}
		}
	}
}
