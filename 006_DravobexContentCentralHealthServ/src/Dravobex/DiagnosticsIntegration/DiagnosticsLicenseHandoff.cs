using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.DiagnosticsIntegration
{
    /// <summary>
    /// Machine-protected hand-off of the licence payload from the Health Service (Write, on every
    /// token refresh) to the diagnostics setup tooling (Read). The payload is sealed with the
    /// machine's data-protection key and kept in the diagnostics state directory.
    /// </summary>
    public static class DiagnosticsLicenseHandoff
    {
        private const string FileName = "license-handoff.bin";

        private static readonly byte[] Entropy =
            Encoding.UTF8.GetBytes("Dravobex.DiagnosticsIntegration.DiagnosticsLicenseHandoff");

        private static string FilePath
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Dravobex", "Diagnostics", FileName);
            }
        }

        /// <summary>
        /// Replaces the stored payload. The sealed bytes are written beside the file first and
        /// then swapped in, so a reader never sees a partly written payload.
        /// </summary>
        public static void Write(byte[] payload)
        {
            if (payload == null) throw new ArgumentNullException(nameof(payload));

            byte[] sealedPayload = ProtectedData.Protect(payload, Entropy, DataProtectionScope.LocalMachine);
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string pending = path + ".tmp";
            File.WriteAllBytes(pending, sealedPayload);
            if (File.Exists(path))
                File.Replace(pending, path, null);
            else
                File.Move(pending, path);
        }

        /// <summary>
        /// Returns the stored payload, or null when nothing has been handed off yet. The caller
        /// clears the returned buffer after use.
        /// </summary>
        public static byte[] Read()
        {
            string path = FilePath;
            if (!File.Exists(path)) return null;
            return ProtectedData.Unprotect(File.ReadAllBytes(path), Entropy, DataProtectionScope.LocalMachine);
        }
    }
}
