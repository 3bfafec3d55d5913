using System;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    /// <summary>
    /// Produces a deterministic, SHA-256 hashed hardware identifier built from the CPU, BIOS,
    /// and baseboard values. The underlying values are never exposed outside of the hash.
    /// </summary>
    /// <remarks>
    /// If any of the three reads fails, that component contributes an empty string.
    /// </remarks>
    public static class DeviceIdGenerator
    {
        private static IHardwareFingerprintSource _source = new WmiHardwareFingerprintSource();

        /// <summary>
        /// Returns the lowercase hex-encoded SHA-256 hash of the combined CPU, BIOS, and
        /// baseboard fingerprint. Individual read failures are swallowed and replaced with an
        /// empty string rather than thrown.
        /// </summary>
        public static string GenerateDeviceId()
        {
            // If every read fails, the input is "CPU:|BIOS:|BB:", so all such machines get the
            // same ID.
            string cpu  = SafeGet(() => _source.GetCpuId());
            string bios = SafeGet(() => _source.GetBiosFingerprint());
            string mb   = SafeGet(() => _source.GetBaseBoardFingerprint());

            // The labels and their order are part of the hashed input; any change gives a
            // different ID for the same hardware.
            string combined = $"CPU:{cpu}|BIOS:{bios}|BB:{mb}";

            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(combined));
                StringBuilder sb = new StringBuilder(hashBytes.Length * 2);
                foreach (byte b in hashBytes)
                {
                    // Two lowercase hex digits per byte, so the 32-byte hash becomes 64
                    // characters.
                    sb.AppendFormat("{0:x2}", b);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Replaces the source for the whole process; call ResetSourceForTests afterwards.
        /// </summary>
        internal static void SetSourceForTests(IHardwareFingerprintSource source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
        }

        internal static void ResetSourceForTests()
        {
            _source = new WmiHardwareFingerprintSource();
        }

        private static string SafeGet(Func<string> read)
        {
            // A null result is treated the same as a failed read.
            try { return read() ?? string.Empty; }
            catch { return string.Empty; }
        }
    }
}
