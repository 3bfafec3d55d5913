using Dravobex.ContentCentral.DirectScanAgent.Domain;
using Dravobex.ContentCentral.DirectScanAgent.ResourceFiles;
using Dravobex.ContentCentral.DirectScanAgent.TWAIN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace Dravobex.ContentCentral.DirectScanAgent
{
    /// <summary>
    /// The agent's self-check: is it listening, does the browser trust its certificate, which scanners
    /// answer. Run from the tray menu (inside the agent) or with -Diagnose (beside it).
    /// </summary>
    internal static class AgentDiagnostics
    {
        /// <summary>
        /// One report line: Ok chooses the "[ OK ]" or "[FAIL]" tag in Render, and Text is printed
        /// after it.
        /// </summary>
        public sealed class Finding
        {
            public bool Ok { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// insideAgent: the calling process is the agent, so it runs and its port is the one it opened.
        /// Otherwise every candidate port is looked at.
        /// </summary>
        public static List<Finding> Run(bool insideAgent)
        {
            List<Finding> findings = new List<Finding>();

            // Inside the agent with loaded settings, only the configured port is probed. From a
            // separate process, or when settings failed to load and stayed null, every candidate
            // port is tried in order.
            int[] ports = insideAgent && Program.Settings != null
                ? new[] { Program.Settings.Port }
                : ApplicationSettings.CandidatePorts;
            // FirstOrDefault yields 0 when no port accepts, which is why 0 means "nothing
            // listening" below. For example, if 54988 refuses and 54990 accepts, port is 54990 and
            // later candidates are not tried.
            int port = ports.FirstOrDefault(IsListening);

            // Inside the agent, "running" is reported OK even if no port answered, because the
            // calling process is the agent itself.
            findings.Add(new Finding { Ok = insideAgent || port != 0, Text = insideAgent || port != 0 ? LocalizedResources.SR_Diag_Running : LocalizedResources.SR_Diag_NotRunning });

            if (port != 0)
            {
                findings.Add(new Finding { Ok = true, Text = string.Format(LocalizedResources.SR_Diag_AcceptingOnPort, port) });
                // The handshake is attempted only on the port that already accepted a plain TCP
                // connection.
                bool trusted = IsCertificateTrusted(port);
                findings.Add(new Finding { Ok = trusted, Text = trusted ? LocalizedResources.SR_Diag_TrustedByWindows : LocalizedResources.SR_Diag_CertificateMissing });
            }
            else
            {
                // Lists every port that was probed, e.g. "54988, 54990, 54992, 54994" when run
                // from outside the agent.
                findings.Add(new Finding { Ok = false, Text = string.Format(LocalizedResources.SR_Diag_NothingListening, string.Join(", ", ports)) });
            }

            // GetSourceNameItems always adds the folder device, so it is filtered out here to
            // count real scanners only. Constructing the controller also creates the queue folder
            // if it is absent.
            string[] scanners = new TWAIN_Controller(Program.LocalQueuePath).GetSourceNameItems().Keys
                .Where(name => name != TWAIN_Controller.FolderDeviceSourceName).ToArray();
            findings.Add(new Finding
            {
                Ok = scanners.Length > 0,
                Text = scanners.Length == 0 ? LocalizedResources.SR_Diag_NoScannerAnswered
                    : scanners.Length == 1 ? string.Format(LocalizedResources.SR_Diag_OneScanner, scanners[0])
                    : string.Format(LocalizedResources.SR_Diag_ManyScanners, scanners.Length, string.Join(", ", scanners))
            });

            // Bitness is informational, so it is always marked OK.
            findings.Add(new Finding { Ok = true, Text = Environment.Is64BitProcess ? LocalizedResources.SR_Diag_Bitness64 : LocalizedResources.SR_Diag_Bitness32 });

            return findings;
        }

        /// <summary>
        /// One line a finding, "\n" between them.
        /// </summary>
        public static string Render(List<Finding> findings)
        {
            // The heading uses local time and is followed by a blank line before the first
            // finding.
            StringBuilder report = new StringBuilder("DirectScan Agent self-check, " + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "\n\n");

            foreach (Finding finding in findings)
                report.Append(finding.Ok ? "[ OK ] " : "[FAIL] ").Append(finding.Text).Append("\n");

            return report.ToString();
        }

        private static bool IsListening(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // A completed connect is enough. No data is exchanged, and the using block
                    // closes the socket.
                    client.Connect("127.0.0.1", port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// As the browser would: a TLS handshake with 127.0.0.1 whose certificate this machine trusts.
        /// </summary>
        private static bool IsCertificateTrusted(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                using (SslStream ssl = new SslStream(client.GetStream()))
                {
                    // Bounds reads and writes to five seconds, so a listener that accepts but
                    // never answers the handshake cannot stall the check.
                    ssl.ReadTimeout = ssl.WriteTimeout = 5000;
                    ssl.AuthenticateAsClient("127.0.0.1");
                    return true;
                }
            }
            catch (Exception)
            {
                // Any failure counts as untrusted: refused connection, timeout or rejected
                // certificate.
                return false;
            }
        }
    }
}
