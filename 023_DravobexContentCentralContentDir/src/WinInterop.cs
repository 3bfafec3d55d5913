/*
 * Wraps the Windows calls the program needs. HTTP.sys URL reservations are added, removed and
 * listed by running netsh through RunNetsh, which captures the tool's output and turns a timeout
 * or a nonzero exit code into an exception. A button gets the UAC shield through a window message.
 * A window is brought to the front, falling back to activating its form when user32 cannot be
 * loaded. The class keeps no state, so its calls need no particular order.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.ContentDirector
{
    /// <summary>
    /// Windows calls of the program: HTTP.sys URL reservations (through netsh, as X509 binds the
    /// certificates), the UAC shield on a button and bringing a window to the front.
    /// </summary>
    internal static class WinInterop
    {
        /// <summary>
        /// Button message that shows the shield icon when lParam is nonzero and hides it when
        /// lParam is zero.
        /// </summary>
        private const int BCM_SETSHIELD = 0x160C;
        /// <summary>
        /// 120000 ms is 120 seconds; the timeout message reports it by dividing by 1000.
        /// </summary>
        private const int NetshTimeoutMilliseconds = 120000;

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindowNative(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Reserves the URL namespace for the account, or removes its reservation.
        /// </summary>
        public static void ModifyReservation(string url, string account, bool remove)
        {
            // The account is quoted so a name containing spaces stays one netsh argument; a
            // removal needs only the URL.
            if (remove)
                RunNetsh("http delete urlacl url=" + url);
            else
                RunNetsh("http add urlacl url=" + url + " user=\"" + account + "\"");
        }

        /// <summary>
        /// The reserved URLs that match the regular expression.
        /// </summary>
        public static string[] GetAllExistingUrlReservations(string pattern)
        {
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            return RunNetsh("http show urlacl")
                .Split('\n')
                .Select(line => line.Trim())
                .Where(line => line.StartsWith("Reserved URL", StringComparison.OrdinalIgnoreCase))
                .Select(line => line.Substring(line.IndexOf(':') + 1).Trim())
                .Where(url => regex.IsMatch(url))
                .ToArray();
        }

        public static void SetButtonShield(Button button, bool showShield)
        {
            // The shield is drawn only by the native button, so WinForms must not paint the
            // control itself.
            button.FlatStyle = FlatStyle.System;
            // Reading button.Handle creates the window handle if it does not exist yet.
            SendMessage(new HandleRef(button, button.Handle), BCM_SETSHIELD, IntPtr.Zero, showShield ? new IntPtr(1) : IntPtr.Zero);
        }

        public static void SetForegroundWindow(IntPtr handle)
        {
            try
            {
                // The result is ignored; a refused activation is not reported.
                SetForegroundWindowNative(handle);
            }
            catch (Exception error) when (error is DllNotFoundException || error is EntryPointNotFoundException)
            {
                // No user32 (Mono outside Windows): the toolkit activates the form instead.
                Form form = Control.FromHandle(handle) as Form;
                if (form != null)
                    form.Activate();
            }
        }

        private static string RunNetsh(string arguments)
        {
            using (Process process = new Process())
            {
                process.StartInfo.FileName = "netsh.exe";
                process.StartInfo.Arguments = arguments;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                // The output is read to the end before waiting, so a full pipe buffer cannot leave
                // netsh blocked while it is waited on.
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(NetshTimeoutMilliseconds))
                {
                    // Kill can throw if netsh exits in the meantime; that is ignored so the
                    // timeout is still reported.
                    try { process.Kill(); } catch { }
                    throw new TimeoutException("netsh " + arguments + " did not finish within " + NetshTimeoutMilliseconds / 1000 + " seconds.");
                }
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("netsh " + arguments + " failed with exit code " + process.ExitCode + ": " + output.Trim());
                return output;
            }
        }
    }
}
