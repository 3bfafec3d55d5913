using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Cryptographic helpers for Content Director / Hummingbird impersonation
    /// authentication. Issuer and validator must agree on the key file path
    /// and HMAC primitive.
    /// </summary>
    public static class ContentDirectorAuthentication
    {
        private static readonly object _keyLock = new object();
        private static byte[] _cachedKey;

        private static string KeyFilePath
        {
            get
            {
                // Issuer and validator must resolve the same CommonAppPath; a different path makes
                // them disagree on the key, and tokens fail to validate.
                return Path.Combine(TheSystem.CommonAppPath, "Security", "ContentDirectorAuthKey.dat");
            }
        }

        /// <summary>
        /// Loads the per-installation signing key, generating one on first
        /// access if the file is missing. Cached in-process for the lifetime
        /// of the AppDomain.
        /// </summary>
        private static byte[] GetSigningKey()
        {
            // Fast path without the lock; the check is repeated inside the lock so only one caller
            // loads or creates the key.
            if (_cachedKey != null)
                return _cachedKey;

            lock (_keyLock)
            {
                if (_cachedKey != null)
                    return _cachedKey;

                string path = KeyFilePath;

                if (File.Exists(path))
                {
                    byte[] existing = File.ReadAllBytes(path);
                    // A file shorter than 32 bytes is treated as unusable, and a new key is
                    // created. The CreateNew below will then fail, and the existing file is read
                    // anyway.
                    if (existing.Length >= 32)
                    {
                        _cachedKey = existing;
                        return _cachedKey;
                    }
                }

                // A 64-byte key matches the HMAC-SHA512 block size.
                byte[] freshKey = new byte[64];
                using (var rng = new RNGCryptoServiceProvider())
                {
                    rng.GetBytes(freshKey);
                }

                // FileMode.CreateNew throws if the file appears between the
                // File.Exists probe above and this open, so two concurrent
                // first-time callers can't overwrite each other's keys.
                try
                {
                    using (var fs = new FileStream(path, FileMode.CreateNew,
                                                   FileAccess.Write, FileShare.None))
                    {
                        fs.Write(freshKey, 0, freshKey.Length);
                        fs.Flush();
                    }
                    _cachedKey = freshKey;
                }
                catch (IOException)
                {
                    // Whatever file is already there becomes the key, with no length check on this
                    // path.
                    byte[] winner = File.ReadAllBytes(path);
                    _cachedKey = winner;
                }

                return _cachedKey;
            }
        }

        /// <summary>
        /// The MAC covers the 32-character "N" form of the user id, with no hyphens. The 64-byte
        /// digest becomes 128 uppercase hex characters, and the token has no expiry.
        /// </summary>
        public static string IssueUserToken(Guid userId)
        {
            using (var h = new HMACSHA512(GetSigningKey()))
            {
                byte[] digest = h.ComputeHash(Encoding.UTF8.GetBytes(userId.ToString("N")));
                return BitConverter.ToString(digest).Replace("-", "");
            }
        }

        public static bool ValidateUserToken(Guid userId, string token)
        {
            // Null or empty tokens are rejected before any hashing is done.
            if (string.IsNullOrEmpty(token))
                return false;
            string expected = IssueUserToken(userId);
            return FixedTimeEquals(expected, token);
        }

        /// <summary>
        /// Case-insensitive constant-time string comparison. Strings are
        /// known ASCII (64-byte HMAC hex digest) so a fixed-length XOR
        /// accumulator is sufficient and avoids
        /// CryptographicOperations.FixedTimeEquals (which isn't available
        /// in .NET Framework).
        /// </summary>
        private static bool FixedTimeEquals(string a, string b)
        {
            if (a == null || b == null)
                return false;

            // Always iterate over the expected string to the end so unequal
            // lengths still do equal work, then compare accumulated difference.
            // The caller already short-circuits null/empty before reaching here.
            int diff = a.Length ^ b.Length;
            for (int i = 0; i < a.Length; i++)
            {
                char ca = char.ToUpperInvariant(a[i]);
                // Past the end of b, the loop compares against b[0] so it does the same amount of
                // work. The length term above already marks the result as unequal.
                char cb = char.ToUpperInvariant(b[i < b.Length ? i : 0]);
                diff |= (ca ^ cb);
            }
            return diff == 0;
        }
    }
}
