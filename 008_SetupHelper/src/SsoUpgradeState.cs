using System;
using System.IO;
using Microsoft.Web.Administration;

namespace SetupHelper
{
    /// <summary>
    /// The web application's SSO configuration (web.sustainsys.saml2.config) from before an
    /// upgrade, kept in the installer state folder so a rollback can put it back.
    /// </summary>
    internal static class SsoUpgradeState
    {
        private const string SsoConfigurationFileName = "web.sustainsys.saml2.config";
        private const string WebRootFileName = "web-root.txt";

        private static string StateFolder
        {
            get { return Path.Combine(Program.InstallerStateFolder, "SsoUpgradeState"); }
        }

        /// <summary>
        /// The folder of the /ContentCentral application on the site that hosts the product, or
        /// null when IIS does not show one.
        /// </summary>
        internal static string GetInstalledWebRoot()
        {
            string siteName, reason;
            if (!ContentCentralIisSite.TryResolveInstalled(out siteName, out reason))
                return null;
            using (ServerManager manager = new ServerManager())
            {
                Site site = manager.Sites[siteName];
                Application application = site == null ? null : site.Applications["/" + ContentCentralIisSite.ApplicationName];
                VirtualDirectory root = application == null ? null : application.VirtualDirectories["/"];
                return root == null ? null : Environment.ExpandEnvironmentVariables(root.PhysicalPath);
            }
        }

        /// <summary>
        /// The web root the saved configuration was taken from, or null when nothing was saved.
        /// </summary>
        internal static string GetRollbackConfigurationRoot()
        {
            string recorded = Path.Combine(StateFolder, WebRootFileName);
            return File.Exists(recorded) ? File.ReadAllText(recorded).Trim() : null;
        }

        /// <summary>
        /// Saves the configuration of the given web root once; a saved state is never replaced
        /// until Cleanup, since it is the one from before the upgrade.
        /// </summary>
        internal static void Capture(string webRoot)
        {
            if (string.IsNullOrWhiteSpace(webRoot) || !Directory.Exists(webRoot) || Directory.Exists(StateFolder))
                return;
            if (!Program.TryEnsureProtectedInstallerStateFolder())
                throw new UnauthorizedAccessException("The installer state folder is unsafe.");
            string pending = StateFolder + ".new";
            if (Directory.Exists(pending))
                Directory.Delete(pending, true);
            Directory.CreateDirectory(pending);
            string configuration = Path.Combine(webRoot, SsoConfigurationFileName);
            if (File.Exists(configuration))
                File.Copy(configuration, Path.Combine(pending, SsoConfigurationFileName));
            File.WriteAllText(Path.Combine(pending, WebRootFileName), Path.GetFullPath(webRoot));
            Directory.Move(pending, StateFolder);
        }

        /// <summary>
        /// Puts the saved configuration back into webRoot. With the legacy harden target, a web
        /// root that had no separate SSO file before the upgrade loses the one the upgrade added.
        /// Nothing saved means nothing to restore.
        /// </summary>
        internal static void RestoreConfiguration(string webRoot, bool legacyHardenTarget)
        {
            if (!Directory.Exists(StateFolder))
                return;
            if (string.IsNullOrWhiteSpace(webRoot) || !Path.IsPathRooted(webRoot) || !Directory.Exists(webRoot))
                throw new DirectoryNotFoundException("The Content Central web root for the SSO configuration is unavailable.");
            string saved = Path.Combine(StateFolder, SsoConfigurationFileName);
            string target = Path.Combine(webRoot, SsoConfigurationFileName);
            if (File.Exists(saved))
                File.Copy(saved, target, true);
            else if (legacyHardenTarget && File.Exists(target))
                File.Delete(target);
        }

        /// <summary>
        /// Drops the saved state once the upgrade is kept.
        /// </summary>
        internal static bool Cleanup()
        {
            try
            {
                if (Directory.Exists(StateFolder))
                    Directory.Delete(StateFolder, true);
                return !Directory.Exists(StateFolder);
            }
            catch
            {
                return false;
            }
        }
    }
}
