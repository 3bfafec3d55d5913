using System;
using System.IO;
using System.Runtime.CompilerServices;
using Dravobex.ContentCentral.ContentDirector.UI;

namespace Dravobex.ContentCentral.ContentDirector.Tests
{
    /// <summary>
    /// What Content Director reads from its environment, set once for the run: its profile folder and the
    /// certificate its https is served with.
    /// </summary>
    internal static class DirectorHome
    {
        public static readonly int[] Ports = { 54986, 54987 };

        public static readonly string Root = Path.Combine(Path.GetTempPath(), "ContentDirectorTests-" + Guid.NewGuid().ToString("N"));

        static DirectorHome()
        {
            // Read by Program's static constructor, so set before anything touches Program.
            Environment.SetEnvironmentVariable("USERPROFILE", Root);

            // Mono's HttpListener serves https on a port with <port>.cer and <port>.pvk from $XDG_CONFIG_HOME/.mono/httplistener.
            string certificates = Path.Combine(Root, "config", ".mono", "httplistener");
            Directory.CreateDirectory(certificates);
            foreach (int port in Ports)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loopback.cer"), Path.Combine(certificates, port + ".cer"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loopback.pvk"), Path.Combine(certificates, port + ".pvk"));
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));

            // The program starts in Program (its Main): run its static constructor first, as then, so that it
            // builds its settings and repository before the repository's own defaults are read.
            RuntimeHelpers.RunClassConstructor(typeof(NotifyIconApp).Assembly.GetType("Dravobex.ContentCentral.ContentDirector.Program").TypeHandle);
        }

        /// <summary>
        /// The folder Program.UserAppDataPath names (its parts joined with backslashes, as the code writes them).
        /// </summary>
        public static string UserAppDataPath
        {
            get { return Path.Combine(Root, "Dravobex\\Content Central\\Content Director"); }
        }

        public static void Ensure()
        {
        }
    }
}
