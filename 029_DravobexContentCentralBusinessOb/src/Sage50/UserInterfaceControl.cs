using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50
{
    /// <summary>
    /// Control of the Sage 50 program windows. An instance holds the control for its lifetime, so only one caller
    /// in the process opens or closes Sage 50 at a time.
    /// </summary>
    public sealed class UserInterfaceControl : IDisposable
    {
        /// <summary>The process name of the Sage 50 program.</summary>
        private const string Sage50ProcessName = "Peachw";

        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(30);
        private static readonly SemaphoreSlim Control = new SemaphoreSlim(1, 1);

        private bool _held;

        public UserInterfaceControl()
        {
            Control.Wait();
            _held = true;
        }

        public void Dispose()
        {
            if (_held)
            {
                _held = false;
                Control.Release();
            }
        }

        /// <summary>
        /// Ids of the Sage 50 processes running now; empty when none runs.
        /// </summary>
        public static int[] GetOpenSage50ProcessIds()
        {
            Process[] processes = Process.GetProcessesByName(Sage50ProcessName);
            try
            {
                return processes.Select(p => p.Id).ToArray();
            }
            finally
            {
                foreach (Process process in processes)
                    process.Dispose();
            }
        }

        /// <summary>
        /// Asks every running Sage 50 process that is not in processIdsToKeep to close its main window, and waits
        /// up to 30 seconds for each to end. A process is never killed, so Sage 50 can close its company files.
        /// </summary>
        public static void CloseSage50Cleanly(int[] processIdsToKeep)
        {
            foreach (Process process in Process.GetProcessesByName(Sage50ProcessName))
            {
                using (process)
                {
                    if (processIdsToKeep != null && processIdsToKeep.Contains(process.Id))
                        continue;

                    try
                    {
                        if (process.CloseMainWindow())
                            process.WaitForExit((int)CloseTimeout.TotalMilliseconds);
                    }
                    catch (InvalidOperationException)
                    {
                        // The process ended meanwhile.
                    }
                }
            }
        }
    }
}
