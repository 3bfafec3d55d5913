using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;

namespace Dravobex.ContentCentral.DirectScanAgent.TWAIN
{
    /// <summary>
    /// A scanner driver serves only programs of its own bitness. Scanners this process cannot reach are
    /// reached through the companion agent: this program built for the other architecture, installed
    /// beside it and started in TwainHelperMode. Without a companion there are no such scanners.
    /// </summary>
    public static class TwainBitnessBridge
    {
        /// <summary>
        /// The companion's file, e.g. Dravobex.ContentCentral.DirectScanAgent32.exe beside a 64-bit agent.
        /// </summary>
        public static string CompanionPath
        {
            get
            {
                string agent = typeof(TwainBitnessBridge).Assembly.Location;
                return Path.Combine(Path.GetDirectoryName(agent),
                    Path.GetFileNameWithoutExtension(agent) + (Environment.Is64BitProcess ? "32" : "64") + ".exe");
            }
        }

        /// <summary>
        /// The same folder as the other architecture names it: a 32-bit process sees System32 redirected to
        /// SysWOW64, and reaches the real System32 (where a service account's profile lives) as Sysnative.
        /// </summary>
        public static string PathForOtherArchitecture(string path)
        {
            string system = Environment.GetFolderPath(Environment.SpecialFolder.System);

            if (string.IsNullOrEmpty(system) || !path.StartsWith(system + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                return path;

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                Environment.Is64BitProcess ? "Sysnative" : "SysWOW64") + path.Substring(system.Length);
        }

        /// <summary>
        /// Starts the companion on the serialized TwainHelperMode.AcquireRequest, with its output redirected
        /// for the caller to read. Null when no companion is installed.
        /// </summary>
        public static Process BeginAcquire(string argument, string queuePath)
        {
            if (!File.Exists(CompanionPath))
                return null;

            return Process.Start(StartInfo(TwainHelperMode.AcquireVerb + " " + Encode(argument), queuePath));
        }

        /// <summary>
        /// Null when no companion is installed or it could not answer.
        /// </summary>
        public static TWAIN_Controller.TwainDeviceCapabilities GetDeviceCapabilities(string sourceName)
        {
            string json = RunCompanion(TwainHelperMode.CapabilitiesVerb + " " + Encode(sourceName));
            return json == null ? null : new JavaScriptSerializer().Deserialize<TWAIN_Controller.TwainDeviceCapabilities>(json);
        }

        public static string[] GetSourceNames()
        {
            string json = RunCompanion(TwainHelperMode.SourcesVerb);
            return json == null ? new string[0] : new JavaScriptSerializer().Deserialize<string[]>(json);
        }

        private static string RunCompanion(string arguments)
        {
            if (!File.Exists(CompanionPath))
                return null;

            try
            {
                using (Process companion = Process.Start(StartInfo(arguments, Path.GetDirectoryName(CompanionPath))))
                {
                    string output = companion.StandardOutput.ReadToEnd();
                    companion.WaitForExit();
                    return companion.ExitCode == 0 ? output : null;
                }
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry("DirectScanAgent: The companion agent could not be asked: " + AgentLog.Describe(ex), EventLogEntryType.Warning);
                return null;
            }
        }

        private static ProcessStartInfo StartInfo(string arguments, string workingDirectory)
        {
            return new ProcessStartInfo(CompanionPath, TwainHelperMode.Switch + " " + arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = workingDirectory
            };
        }

        /// <summary>
        /// Base64, so that no quoting of the command line can change the text.
        /// </summary>
        private static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
