/*
 * Console tool that sets up the EntitySpaces data provider and SQL connection and runs the schema
 * check, then finds the integration Windows service's executable through WMI. It runs that
 * executable with "-AuthSage50" and relays its output. Standard output is echoed as it arrives,
 * while error output is buffered and printed only when the child exits with a nonzero code. Every
 * path that reaches the try block ends with a prompt that waits for a key.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace Sage50Initializer {
    public class Program {
        private const int TOKEN_QUERY = 0x0008;

        [DllImport("Advapi32.dll")]
        private static extern bool OpenProcessToken(IntPtr ProcessHandle, Int32 DesiredAccess, out IntPtr TokenHandle);

        [DllImport("Kernel32.dll")]
        private static extern Boolean CloseHandle(IntPtr hObject);

        [STAThread]
        public static void Main(string[] args) {
            // Registered before the connection setup and schema check so that the data layer calls
            // below have a provider factory to use.
            EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();

            TheSystem.SetupSqlConnection();

            // The schema check runs outside the try blocks, so any exception it throws leaves Main
            // unhandled.
            if (!TestSqlSchema())
                return;

            try {
                ShowMessageWithWait("\r\nIMPORTANT:\r\n1) If Sage 50 is open, close it before proceeding.\r\n2) The user this process is running under MUST be the same as the Dravobex Content Central Integration Service.\r\n3) When authorizing, please select the option for permanent authorization.  If temporary authorization is selected this process will need to be repeated.");

                // get the Integration service's executable path
                var exepath = GetIntegrationServiceExecutablePath();
                if(string.IsNullOrEmpty(exepath)) {
                    ShowMessageForExit("Unable to get executable path of the Integration service.");
                    return;
                }

                // call the Integration service directly with the appropriate parameter
                try {
                    // Redirecting the child's streams requires UseShellExecute to be false.
                    var psi = new ProcessStartInfo {
                        FileName = exepath,
                        Arguments = "-AuthSage50",
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true
                    };
                    var sbError = new StringBuilder();
                    var p = new Process { StartInfo = psi };
                    // Error lines are collected rather than printed. At end of stream e.Data is
                    // null, and AppendLine adds an empty line for it.
                    p.ErrorDataReceived += new DataReceivedEventHandler((sender, e) => { sbError.AppendLine(e.Data); });
                    p.OutputDataReceived += new DataReceivedEventHandler((sender, e) => { Console.WriteLine(e.Data); });
                    p.EnableRaisingEvents = true;
                    p.Start();
                    // Both streams are read asynchronously, so neither pipe can fill up and stall
                    // the child while the parent waits.
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    // The parameterless WaitForExit also waits for the redirected asynchronous
                    // reads to finish, so sbError is complete before it is checked.
                    p.WaitForExit();
                    if(p.ExitCode == 0)
                        ShowMessageForExit(String.Empty);
                    else {
                        if (sbError.Length > 0) 
                            Console.WriteLine(sbError.ToString());
                        ShowMessageForExit("An error occurred.");
                    }
                }
                catch (Exception ex) {
                    ShowMessageForExit(ex.Message);
                    return;
                }
            }
            catch (Exception ex) {
                ShowMessageForExit(ex.Message);
            }
        }

        private static string GetIntegrationServiceExecutablePath() {
            try {
                using(var mo = new ManagementObject(@"Win32_Service.Name='AdmCCIntegrationSvc'")) {
                    mo.Get();
                    // If the service is missing, the query fails or PathName is null, the
                    // exception is caught and null is returned.
                    return mo["PathName"].ToString();
                }
            }
            catch { return null; }
        }

        private static void ShowMessageWithWait(string message) {
            Console.WriteLine(message);
            Console.WriteLine(Environment.NewLine + "Press any key to continue...");
            Console.ReadKey();
        }

        private static void ShowMessageForExit(string message) {
            Console.WriteLine(message);
            Console.WriteLine(Environment.NewLine + "Press any key to exit...");
            Console.ReadKey();
        }

        /// <summary>
        /// Returns true whenever TestSQLSchemaVersion completes without throwing.
        /// </summary>
        private static bool TestSqlSchema() {
            new DB().TestSQLSchemaVersion(
                DB.EsDefaultConnectionString
            );

            return true;
        }
    }
}
