/*
 * Encrypts and decrypts strings with AES-256 in CBC mode, using a key stored as Base64 text in a
 * file under the common app path's Security folder and created on first use. Encrypt puts a random
 * IV in front of the ciphertext and Base64-encodes both together. Decrypt splits the IV off the
 * front again, so both methods depend on this layout and on the same key file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Mfa
{
	public static class MfaEncryption
	{
		private const string KeyFileName = "MfaKey.config";

		public static string Encrypt(string plaintext)
		{
			byte[] key = GetKey();

			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				// A new IV on each call makes two encryptions of the same text differ.
				aes.GenerateIV();
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;

				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				using (MemoryStream ms = new MemoryStream())
				{
					// The IV is written raw before the crypto stream, so it stays readable at the
					// front.
					ms.Write(aes.IV, 0, aes.IV.Length);
					using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
					{
						byte[] plainBytes = Encoding.UTF8.GetBytes(plaintext);
						cs.Write(plainBytes, 0, plainBytes.Length);
						// This writes the padded last block. For example, 5 UTF-8 bytes become 16
						// bytes of ciphertext, or 32 bytes with the IV, before Base64.
						cs.FlushFinalBlock();
					}
					return Convert.ToBase64String(ms.ToArray());
				}
			}
		}

		public static string Decrypt(string ciphertext)
		{
			byte[] key = GetKey();
			byte[] fullBytes = Convert.FromBase64String(ciphertext);

			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;

				// BlockSize is in bits, so 128 gives a 16-byte IV.
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(fullBytes, 0, iv, 0, iv.Length);
				aes.IV = iv;

				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				using (MemoryStream ms = new MemoryStream(fullBytes, iv.Length, fullBytes.Length - iv.Length))
				using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
				using (StreamReader reader = new StreamReader(cs, Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}
		}

		public static string GenerateNewKey()
		{
			byte[] keyBytes = new byte[32];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(keyBytes);
			}
			return Convert.ToBase64String(keyBytes);
		}

		private static byte[] GetKey()
		{
			string keyPath = Path.Combine(TheSystem.CommonAppPath, "Security", KeyFileName);

			string base64Key;
			if (File.Exists(keyPath))
			{
				base64Key = File.ReadAllText(keyPath).Trim();
			}
			else
			{
				// A missing file gets a new key, and text encrypted under any earlier key can no
				// longer be decrypted.
				base64Key = GenerateNewKey();
				File.WriteAllText(keyPath, base64Key);
			}

			if (string.IsNullOrEmpty(base64Key))
				throw new InvalidOperationException("MFA encryption key file is empty: " + keyPath);

			byte[] keyBytes = Convert.FromBase64String(base64Key);
			// A 32-byte key is 44 Base64 characters, and any other decoded length is rejected.
			if (keyBytes.Length != 32)
				throw new InvalidOperationException("MFA encryption key must be exactly 256 bits (32 bytes). File: " + keyPath);

			return keyBytes;
		}
	}
}
