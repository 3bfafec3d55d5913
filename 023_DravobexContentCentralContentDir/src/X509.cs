using Dravobex.ContentCentral.Security;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.ContentDirector
{
    internal static class X509
    {
        /// <summary>
        /// 120000 ms is 120 seconds; the timeout message divides by 1000 and so reads "120
        /// seconds".
        /// </summary>
        private const int HelperTimeoutMilliseconds = 120000;

        // public methods ======================================================
        public static void ProvisionLocalServerCertificate(string leafFriendlyName)
        { // Content Director supplies only its product trust-domain name.
            // Provision and Remove both pass the same authority name, so removal looks for the
            // anchor under the name provisioning used.
            LoopbackCertificateProvisioner.Provision(leafFriendlyName, "Dravobex Content Director Local Authority");
        }

        public static void RemoveLocalServerCertificate(string leafFriendlyName)
        { // Uninstall passes the published leaf label: remove both trust anchor and this endpoint leaf.
            LoopbackCertificateProvisioner.Remove(leafFriendlyName, "Dravobex Content Director Local Authority");
        }

        public static string GetCertificateThumbprint(string subjectName, string friendlyName,
            StoreLocation certRootStore, string certStore)
        {
            // The certificate is disposed once its hash is read; when no match is found, cert is
            // null and the method returns null.
            using (X509Certificate2 cert = GetCertificate(subjectName, friendlyName, certRootStore, certStore))
            {
                // Each hash byte becomes two lowercase hex digits, for example 0x0A gives "0a".
                return cert == null ? null : ByteArrayToHexString(cert.GetCertHash());
            }
        }

        public static X509Certificate2 GetCertificate(string subjectName, string friendlyName,
            StoreLocation certRootStore, string certStore)
        {
            X509Store store = new X509Store(certStore, certRootStore);
            store.Open(OpenFlags.MaxAllowed);
            try
            {
                // FindBySubjectName matches on the subject name, and validOnly false keeps expired
                // or untrusted certificates. The friendly-name check below is an exact,
                // case-sensitive comparison, and the first match wins. The returned certificate
                // outlives the closed store, and the caller must dispose it.
                X509Certificate2Collection certCollection = store.Certificates.Find(
                    X509FindType.FindBySubjectName, subjectName, false);
                if (certCollection.Count == 0) return null;
                for (int i = 0; i < certCollection.Count; i++)
                    if (certCollection[i].FriendlyName == friendlyName)
                        return certCollection[i];
                return null;
            }
            finally
            { store.Close(); }
        }

        private static string ByteArrayToHexString(byte[] array)
        {
            // Capacity is exactly two characters per byte.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(array.Length * 2);

            foreach (byte b in array)
                sb.Append(b.ToString("x2"));

            return sb.ToString();
        }

        private static int WaitForHelper(Process process, string operation)
        { // Native helpers operate on machine-wide Windows state and must not
            // be allowed to pin the NT service in StartPending indefinitely.
            if (process.WaitForExit(HelperTimeoutMilliseconds))
                return process.ExitCode;

            // A failed Kill, for instance because the process exited just after the wait, is
            // ignored so that the TimeoutException is what the caller sees.
            try { process.Kill(); } catch { }
            throw new TimeoutException(operation + " did not finish within " + HelperTimeoutMilliseconds / 1000 + " seconds.");
        }

        public static void AddSslCertificateToPort(int port, string certificateThumbprint)
        { // certificateThumbprint - no spaces
            // Everything that is not a hex digit is stripped, so "AB CD:12" becomes "ABCD12", and
            // null becomes an empty hash.
            string thumbprint = Regex.Replace(certificateThumbprint ?? String.Empty, "[^0-9A-Fa-f]", String.Empty);
            using (Process process = new Process())
            {
                ProcessStartInfo psi = process.StartInfo;
                psi.FileName = "netsh.exe";
                // The binding covers every IPv4 address on the port and carries a fixed
                // application GUID.
                psi.Arguments = "http add sslcert ipport=0.0.0.0:" + port + " certhash=" + thumbprint + " appid={CF904B43-937C-43C9-8C59-1F028EF5CF28}";
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                process.Start();
                // A timeout throws TimeoutException, while a nonzero exit code throws
                // InvalidOperationException.
                int exitCode = WaitForHelper(process, "netsh http add sslcert");
                if (exitCode != 0)
                    throw new InvalidOperationException("netsh http add sslcert failed with exit code " + exitCode + ".");
            }
        }

        public static void DeleteSslCertificateFromPort(int port)
        { // The uninstaller also stops services during cleanup paths where the
            // configured port may not currently be bound. Do not turn that
            // no-op into an installation-blocking Windows Installer failure.
            if (!SslCertificateBindingExists(port)) return;

            using (Process process = new Process())
            {
                ProcessStartInfo psi = process.StartInfo;
                psi.FileName = "netsh.exe";
                psi.Arguments = "http delete sslcert ipport=0.0.0.0:" + port;
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                process.Start();
                int exitCode = WaitForHelper(process, "netsh http delete sslcert");
                if (exitCode != 0)
                    throw new InvalidOperationException("netsh http delete sslcert failed with exit code " + exitCode + ".");
            }
        }

        /// <summary>
        /// Exit code 0 counts as "binding present" and any other code as absent. A timeout still
        /// throws.
        /// </summary>
        private static bool SslCertificateBindingExists(int port)
        {
            using (Process process = new Process())
            {
                process.StartInfo.FileName = "netsh.exe";
                process.StartInfo.Arguments = "http show sslcert ipport=0.0.0.0:" + port;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                return WaitForHelper(process, "netsh http show sslcert") == 0;
            }
        }

        public static void RemoveLegacyCACertificateFromFirefox(string friendlyName,
            Action<string, EventLogEntryType> writeLogEntry)
        {
            string certutil = Path.Combine(
                new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Directory.FullName,
                @"NSS certutil\certutil.exe");
            // If certutil is not in the NSS certutil folder beside the executing assembly, cleanup
            // silently does nothing.
            if (!File.Exists(certutil)) return;

            // Embedded double quotes are escaped so the nickname stays a single quoted argument.
            string quotedName = (friendlyName ?? String.Empty).Replace("\"", "\\\"");

            foreach (Environment.SpecialFolder folder in new[] {
                Environment.SpecialFolder.ApplicationData,
                Environment.SpecialFolder.LocalApplicationData })
            {
                string root = Path.Combine(Environment.GetFolderPath(folder), @"Mozilla\Firefox\Profiles");
                if (!Directory.Exists(root)) continue;

                // Profiles that match both name patterns are deduplicated case-insensitively, so
                // each one is processed once.
                foreach (string profile in Directory.GetDirectories(root, "*.default*")
                    .Concat(Directory.GetDirectories(root, "*.dev-edition-default*"))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToArray())
                {
                    // Profiles may use either the legacy cert8.db or the SQLite cert9.db database.
                    foreach (String databaseArgument in new[] { String.Empty, "sql:" })
                    {
                        // The certutil exit code is not read, so a nickname that is absent from
                        // one database does not stop the run on the next database or profile.
                        using (Process process = new Process())
                        {
                            process.StartInfo.FileName = certutil;
                            process.StartInfo.Arguments =
                                String.Format("-d {0}\"{1}\" -D -n \"{2}\"", databaseArgument, profile, quotedName);
                            process.StartInfo.UseShellExecute = false;
                            process.StartInfo.CreateNoWindow = true;
                            process.Start();
                            // Firefox may hold the database lock. Never allow this
                            // optional browser cleanup to hang uninstall/repair.
                            if (!process.WaitForExit(30000))
                            {
                                try { process.Kill(); } catch { }
                                // After the warning is logged, the loop goes on to the remaining
                                // databases and profiles.
                                writeLogEntry("Firefox legacy certificate cleanup exceeded 30 seconds and was stopped.", EventLogEntryType.Warning);
                            }
                        }
                    }
                }
            }
        }

    }
}
