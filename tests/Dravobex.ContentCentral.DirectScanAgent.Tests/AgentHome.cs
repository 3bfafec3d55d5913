using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Dravobex.ContentCentral.DirectScanAgent.Domain;

namespace Dravobex.ContentCentral.DirectScanAgent.Tests
{
    /// <summary>
    /// What the agent reads from its environment, set once for the run: its profile folder (with one trusted
    /// origin in its settings), the stand-in scanner's pages, and the certificate its https is served with.
    /// </summary>
    internal static class AgentHome
    {
        public const string TrustedOrigin = "http://localhost:8080";

        public static readonly string Root = Path.Combine(Path.GetTempPath(), "DirectScanAgentTests-" + Guid.NewGuid().ToString("N"));

        static AgentHome()
        {
            // Read by Program's static constructor, so set before anything touches Program.
            Environment.SetEnvironmentVariable("USERPROFILE", Root);
            string settings = Path.Combine(Root, "Dravobex", "Content Central", "DirectScan Agent", "ApplicationSettings.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(settings));
            File.WriteAllText(settings, "<ApplicationSettings><TrustedOrigins>" + TrustedOrigin + "</TrustedOrigins></ApplicationSettings>");

            string pages = Path.Combine(Root, "pages");
            Directory.CreateDirectory(pages);
            SavePage(Path.Combine(pages, "page1.png"), Color.White);
            SavePage(Path.Combine(pages, "page2.png"), Color.LightBlue);
            Environment.SetEnvironmentVariable("TWAIN_STANDIN_PAGES", pages);

            // Mono's HttpListener serves https on a port with <port>.cer and <port>.pvk from $XDG_CONFIG_HOME/.mono/httplistener.
            string certificates = Path.Combine(Root, "config", ".mono", "httplistener");
            Directory.CreateDirectory(certificates);
            foreach (int port in ApplicationSettings.CandidatePorts)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loopback.cer"), Path.Combine(certificates, port + ".cer"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loopback.pvk"), Path.Combine(certificates, port + ".pvk"));
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        }

        public static void Ensure()
        {
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString("N"))).FullName;
        }

        public static void SavePage(string path, Color colour)
        {
            using (Bitmap page = new Bitmap(120, 160))
            {
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(colour);
                    g.FillRectangle(Brushes.Black, 10, 20, 100, 10);
                }
                page.Save(path, ImageFormat.Png);
            }
        }
    }
}
