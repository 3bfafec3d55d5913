/*
 * Generates, parses and verifies connection keys made of a scheme prefix, 24 lowercase hex
 * characters of public id, an underscore and the base64url text of a 32-byte secret. Generate
 * returns the full key once, together with a SHA-256 hash of the secret to store. Later, TryParse
 * splits a presented key into its public id and secret bytes, and VerifyAndClear hashes those
 * bytes, compares the result with the stored hash and wipes them. TryGetPublicBucket reads only
 * the prefix and public id and does not touch the secret. Byte arrays holding secret material are
 * cleared once they are no longer needed.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>Credential-key format independent from CRT command names and API DTOs.</summary>
    public static class IntegrationKey
    {
        public const string CapturePointScheme = "ccp";
        public const string ApiConnectionScheme = "ccapi";
        public const string CapturePointPrefix = CapturePointScheme + "_";
        public const string ApiConnectionPrefix = ApiConnectionScheme + "_";
        /// <summary>
        /// Equal to the CapturePoint prefix, which is also the prefix the parameterless Generate
        /// uses.
        /// </summary>
        public const string Prefix = CapturePointPrefix;
        public const int SecretByteCount = 32;
        const int PublicIdByteCount = 12;
        /// <summary>
        /// Each public-id byte becomes two hex characters, so 12 bytes give 24 characters.
        /// </summary>
        const int PublicIdCharacterCount = 24;
        /// <summary>
        /// A generated key is "ccp_" plus 24 + 1 + 43 characters, 72 in all, or 74 with "ccapi_",
        /// well under this cap.
        /// </summary>
        const int MaximumKeyLength = 128;

        /// <summary>
        /// Value is the only place the full key text appears; SecretHash is what later verification
        /// compares against.
        /// </summary>
        public sealed class Generated
        {
            public string Value { get; private set; }
            public string PublicId { get; private set; }
            public string RedactedPrefix { get; private set; }
            public string KeyScheme { get; private set; }
            public byte[] SecretHash { get; private set; }

            internal Generated(string value, string publicId, string redactedPrefix,
                string keyScheme, byte[] secretHash)
            {
                Value = value;
                PublicId = publicId;
                RedactedPrefix = redactedPrefix;
                KeyScheme = keyScheme;
                SecretHash = secretHash;
            }
        }

        /// <summary>
        /// Parsed secret bytes are zeroed by <see cref="VerifyAndClear"/>.
        /// </summary>
        public sealed class Parsed
        {
            public string PublicId { get; private set; }
            public string RedactedPrefix { get; private set; }
            public string KeyScheme { get; private set; }
            internal byte[] SecretBytes { get; set; }

            internal Parsed(string publicId, string redactedPrefix, string keyScheme, byte[] secretBytes)
            {
                PublicId = publicId;
                RedactedPrefix = redactedPrefix;
                KeyScheme = keyScheme;
                SecretBytes = secretBytes;
            }
        }

        public static Generated Generate()
        {
            return Generate(CapturePointScheme);
        }

        public static Generated Generate(string keyScheme)
        {
            // Any scheme other than "ccp" or "ccapi" throws ArgumentException here, before any
            // random bytes are drawn.
            var prefix = PrefixForScheme(keyScheme);
            var publicIdBytes = new byte[PublicIdByteCount];
            var secretBytes = new byte[SecretByteCount];

            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(publicIdBytes);
                random.GetBytes(secretBytes);
            }

            try
            {
                var publicId = ToLowerHex(publicIdBytes);
                var encodedSecret = ToBase64Url(secretBytes);
                // The 32 secret bytes encode to 43 base64url characters, so the key reads prefix,
                // public id, "_" and then the secret.
                var value = prefix + publicId + "_" + encodedSecret;
                // The redacted form keeps the prefix and public id and replaces the secret with
                // "...", so it identifies a key without revealing it.
                var redactedPrefix = prefix + publicId + "_...";
                return new Generated(value, publicId, redactedPrefix, keyScheme, Hash(secretBytes));
            }
            finally
            {
                // These arrays are cleared after the hash has been taken, so the returned object
                // holds the text key, public id and hash but none of these arrays.
                Array.Clear(publicIdBytes, 0, publicIdBytes.Length);
                Array.Clear(secretBytes, 0, secretBytes.Length);
            }
        }

        public static bool TryParse(string value, out Parsed parsed)
        {
            parsed = null;
            if (string.IsNullOrEmpty(value) || value.Length > MaximumKeyLength)
            {
                return false;
            }

            string keyScheme;
            string prefix;
            // The two prefixes differ at their second character, so at most one branch can match.
            if (value.StartsWith(CapturePointPrefix, StringComparison.Ordinal))
            {
                keyScheme = CapturePointScheme;
                prefix = CapturePointPrefix;
            }
            else if (value.StartsWith(ApiConnectionPrefix, StringComparison.Ordinal))
            {
                keyScheme = ApiConnectionScheme;
                prefix = ApiConnectionPrefix;
            }
            else
            {
                return false;
            }

            var prefixLength = prefix.Length + PublicIdCharacterCount;
            // Requires an underscore directly after the 24 public-id characters and at least one
            // character after it; for "ccp_" the separator must sit at index 28.
            if (value.Length <= prefixLength + 1 || value[prefixLength] != '_')
            {
                return false;
            }

            var publicId = value.Substring(prefix.Length, prefixLength - prefix.Length);
            var encodedSecret = value.Substring(prefixLength + 1);
            // IsLowerHex also rejects uppercase hex, so a public id containing "AB" fails instead
            // of being read as a different id.
            if (!IsLowerHex(publicId) || !IsBase64Url(encodedSecret))
            {
                return false;
            }

            byte[] secretBytes;
            try
            {
                secretBytes = FromBase64Url(encodedSecret);
            }
            catch (FormatException)
            {
                return false;
            }

            // Well-formed base64url of the wrong length, such as 42 characters decoding to 31
            // bytes, is wiped and rejected.
            if (secretBytes.Length != SecretByteCount)
            {
                Array.Clear(secretBytes, 0, secretBytes.Length);
                return false;
            }

            // The secret array now belongs to parsed and stays filled until VerifyAndClear clears
            // it.
            parsed = new Parsed(publicId, prefix + publicId + "_...", keyScheme, secretBytes);
            return true;
        }

        /// <summary>
        /// Reads only the scheme-owned public bucket for throttling before secret material is hashed.
        /// </summary>
        public static bool TryGetPublicBucket(string value, out string publicBucket)
        {
            publicBucket = null;
            if (string.IsNullOrEmpty(value) || value.Length > MaximumKeyLength)
            {
                return false;
            }

            string prefix;
            if (value.StartsWith(CapturePointPrefix, StringComparison.Ordinal))
            {
                prefix = CapturePointPrefix;
            }
            else if (value.StartsWith(ApiConnectionPrefix, StringComparison.Ordinal))
            {
                prefix = ApiConnectionPrefix;
            }
            else
            {
                return false;
            }

            // Unlike TryParse, this accepts a key with nothing after the public id, because only
            // the prefix and public id are read.
            if (value.Length < prefix.Length + PublicIdCharacterCount)
            {
                return false;
            }

            var publicId = value.Substring(prefix.Length, PublicIdCharacterCount);
            if (!IsLowerHex(publicId))
            {
                return false;
            }

            // The bucket keeps the scheme prefix, so the same hex id under "ccp_" and under
            // "ccapi_" gives two different buckets.
            publicBucket = prefix + publicId;
            return true;
        }

        public static bool VerifyAndClear(Parsed parsed, byte[] expectedHash)
        {
            if (parsed == null) { throw new ArgumentNullException("parsed"); }
            if (expectedHash == null) { throw new ArgumentNullException("expectedHash"); }

            byte[] candidateHash = null;
            try
            {
                // Once a Parsed has been cleared its SecretBytes is null and ComputeHash throws
                // ArgumentNullException, so each Parsed can be verified only once.
                candidateHash = Hash(parsed.SecretBytes);
                return FixedTimeEquals(candidateHash, expectedHash);
            }
            finally
            {
                // This finally block wipes the temporary hash and the parsed secret whether the
                // comparison succeeds, fails or throws.
                if (candidateHash != null)
                {
                    Array.Clear(candidateHash, 0, candidateHash.Length);
                }
                if (parsed.SecretBytes != null)
                {
                    Array.Clear(parsed.SecretBytes, 0, parsed.SecretBytes.Length);
                    parsed.SecretBytes = null;
                }
            }
        }

        static byte[] Hash(byte[] value)
        {
            using (var sha = SHA256.Create())
            {
                // SHA-256 yields 32 bytes, the same length as the SecretHash that Generate stores.
                return sha.ComputeHash(value);
            }
        }

        static string PrefixForScheme(string keyScheme)
        {
            if (string.Equals(keyScheme, CapturePointScheme, StringComparison.Ordinal))
            {
                return CapturePointPrefix;
            }
            if (string.Equals(keyScheme, ApiConnectionScheme, StringComparison.Ordinal))
            {
                return ApiConnectionPrefix;
            }
            throw new ArgumentException("The API connection key scheme is not supported.", "keyScheme");
        }

        static bool FixedTimeEquals(byte[] left, byte[] right)
        {
            var leftLength = left == null ? 0 : left.Length;
            var rightLength = right == null ? 0 : right.Length;
            var maximumLength = Math.Max(leftLength, rightLength);
            // Unequal lengths leave a nonzero difference from the start (for example 32 ^ 31 =
            // 63), so they never match; null counts as length 0, and the loop still walks the
            // longer array against zero padding.
            var difference = leftLength ^ rightLength;
            for (var i = 0; i < maximumLength; i++)
            {
                byte leftByte = i < leftLength ? left[i] : (byte)0;
                byte rightByte = i < rightLength ? right[i] : (byte)0;
                difference |= leftByte ^ rightByte;
            }
            return difference == 0;
        }

        static bool IsBase64Url(string value)
        {
            // Empty text is never accepted as base64url here.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            for (var i = 0; i < value.Length; i++)
            {
                var c = value[i];
                // Only the URL-safe alphabet passes; '=' padding, '+' and '/' all fail.
                var valid = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') ||
                    (c >= '0' && c <= '9') || c == '-' || c == '_';
                if (!valid)
                {
                    return false;
                }
            }
            return true;
        }

        static bool IsLowerHex(string value)
        {
            // The length is fixed at 24, so this check applies to public ids only.
            if (value == null || value.Length != PublicIdCharacterCount)
            {
                return false;
            }
            for (var i = 0; i < value.Length; i++)
            {
                var c = value[i];
                if ((c < '0' || c > '9') && (c < 'a' || c > 'f'))
                {
                    return false;
                }
            }
            return true;
        }

        static string ToLowerHex(byte[] value)
        {
            var chars = new char[value.Length * 2];
            for (var i = 0; i < value.Length; i++)
            {
                // The high nibble comes first, then the low one, so 0x3C becomes "3c".
                chars[i * 2] = "0123456789abcdef"[value[i] >> 4];
                chars[i * 2 + 1] = "0123456789abcdef"[value[i] & 0x0F];
            }
            return new string(chars);
        }

        static string ToBase64Url(byte[] value)
        {
            // 32 bytes give 44 standard base64 characters ending in one '='; trimming it and
            // swapping two characters yields 43 URL-safe characters.
            return Convert.ToBase64String(value)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        static byte[] FromBase64Url(string value)
        {
            var padded = value.Replace('-', '+').Replace('_', '/');
            // Restores the padding that ToBase64Url removed: a length of 43 leaves remainder 3 and
            // gains one '='; remainder 1 cannot come from whole bytes and raises the
            // FormatException that TryParse catches.
            switch (padded.Length % 4)
            {
                case 2:
                    padded += "==";
                    break;
                case 3:
                    padded += "=";
                    break;
                case 0:
                    break;
                default:
                    throw new FormatException("Invalid base64url length.");
            }
            return Convert.FromBase64String(padded);
        }
    }
}
