/*
 * Enables the Windows Identity Foundation feature by running a PowerShell script through the
 * bounded process runner and checking what it prints. EnableWif35 builds the script, encodes it
 * for the command line and hands it to ExecuteThenReturnOutput. That method turns an unsuccessful
 * run into an exception, and EnableWif35 catches every exception and returns false.
 */
using System;
using System.Diagnostics;

namespace SetupHelper
{
    class ConfigureWindowsIdentityFoundation
    {
        /// <summary>
        /// Runs the tool with no window and a 10-minute limit, and returns its standard output.
        /// Standard error goes into errorOutput before the success check.
        /// </summary>
        private static string ExecuteThenReturnOutput(string fileName, string arguments, out string errorOutput)
        {
            var result = Dravobex.ContentCentral.Installation.BoundedProcessRunner.Run(
                new ProcessStartInfo(fileName, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false
                },
                TimeSpan.FromMinutes(10),
                TimeSpan.FromSeconds(10));
            errorOutput = result.StandardError;
            if (!result.Succeeded)
            {
                throw new InvalidOperationException(
                    "Windows feature configuration did not complete safely.");
            }
            return result.StandardOutput;
        }

        public static bool EnableWif35()
        {
            try
            {
                string powerShell = Program.GetTrustedSystemExecutable(
                    "WindowsPowerShell", "v1.0", "powershell.exe");
                string output;

                // Windows clients use their Optional Features surface; Server SKUs use the
                // Server Manager feature catalog.
                string script =
                    "$ErrorActionPreference='Stop';" +
                    "$name='Windows-Identity-Foundation';" +
                    "$optional=Get-WindowsOptionalFeature -Online -FeatureName $name -ErrorAction SilentlyContinue;" +
                    "if($null -ne $optional){" +
                    "if($optional.State -ne 'Enabled'){Enable-WindowsOptionalFeature -Online -FeatureName $name -NoRestart -All -ErrorAction Stop|Out-Null};" +
                    "Write-Output 'enabled';exit 0};" +
                    "Import-Module ServerManager -ErrorAction Stop;" +
                    "$server=Get-WindowsFeature -Name $name -ErrorAction Stop;" +
                    "if($null -eq $server){throw 'Windows Identity Foundation feature was not found.'};" +
                    "if(-not $server.Installed){" +
                    "$installed=Install-WindowsFeature -Name $name -ErrorAction Stop;" +
                    "if(-not $installed.Success){throw 'Windows Identity Foundation could not be enabled.'}};" +
                    "Write-Output 'enabled'";

                // The script stops on its first error. The Optional Features path exits early once
                // the feature is enabled. The Server Manager path throws when the feature is
                // missing or installation reports failure, so the final 'enabled' line is written
                // only after one of the paths succeeds.
                output = ExecuteThenReturnOutput(
                    powerShell,
                    GetPowerShellArguments(script),
                    out _);
                // Trimming removes the newline Write-Output adds, so 'enabled' followed by a line
                // break passes; any other final text counts as failure.
                return output.Trim().EndsWith("enabled", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the whole argument string. For example, a 10-character script becomes 20 UTF-16
        /// bytes and 28 base64 characters.
        /// </summary>
        private static string GetPowerShellArguments(string command)
        {
            // PowerShell's encoded arguments use UTF-16LE. The encoded form avoids brittle command
            // quoting while preserving the exact script.
            string encoded = Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(command));
            // -NoProfile keeps user profile scripts out of the run, -NonInteractive makes prompts
            // fail instead of waiting, and Bypass lets the script run whatever the machine's
            // execution policy is.
            return "-NoLogo -NoProfile -NonInteractive -ExecutionPolicy Bypass -EncodedCommand " + encoded;
        }
    }
}
