/*
 * Entry point for a tray application. With arguments, it performs one machine setup or teardown
 * action and exits; with none, it starts the tray UI. The static constructor resolves the data
 * paths, enables newer TLS versions, loads the settings and builds the local document repository
 * before Main runs, and those then stay shared statics. On normal startup Main asks any other
 * running copy to quit by writing a timestamped request file, waits, and kills the copy if needed.
 * It then starts a thread that watches the same file for this process, runs the update check,
 * builds the tray application context and runs the message loop until the context closes.
 */
#region Using Directives

using Dravobex.ContentCentral.ContentDirector.Domain;
using Dravobex.ContentCentral.ContentDirector.Domain.ApplicationUpdateManager;
using Dravobex.ContentCentral.ContentDirector.Domain.Repositories;
using Dravobex.ContentCentral.ContentDirector.ResourceFiles;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace Dravobex.ContentCentral.ContentDirector
{
    static class Program
    {
        #region Public Fields

        public const int VersionSequenceNumber = 0;
        #region Misc

        // -- Event log
        public const string EventSourceName = "AdmCCContentDirector";
        public const string EventLogName = "ContentCentral";

        /// <summary>
        /// Holds "" only until the static constructor replaces it with the machine-wide data
        /// folder; the shutdown request file lives here, so every user's copy sees it.
        /// </summary>
        public static readonly string CommonAppDataPath = "";
        public const string DisplayNameShort = "Content Director";
        public const string DisplayNameLong = "Dravobex Content Central Content Director";
        public const string WindowsStartupKeyName = "Dravobex Content Central Content Director";
        public const string StandardWindowTitle = "Content Director";
        public const string ClientCertificateFriendlyName = "Dravobex Content Director Client";

        /// <summary>
        /// Per-user folder under USERPROFILE; the static constructor creates it if it is missing.
        /// </summary>
        public static readonly string UserAppDataPath = "";

        public static readonly string ServiceUrlFilePath = "";

        #endregion // Misc

        #region Settings

        public static readonly string ApplicationSettingsFilePath = "";
        #endregion // Settings

        #region Local Files

        /// <summary>
        /// Both the starting copy and the running copy use this path: one writes a timestamp here
        /// and the other polls for it.
        /// </summary>
        public static readonly string ShutdownRequestFilePath = "";
        #endregion

        #region LocalDocumentRepository

        /// <summary>
        /// Stays null if loading the settings fails in the static constructor, because that failure
        /// is caught and only logged.
        /// </summary>
        public static LocalDocumentRepository LocalDocumentRepository;
        #endregion // LocalDocumentRepository

        #endregion // Public Fields

        #region Private Fields

        /// <summary>
        /// Set in Main once the tray context is built; the shutdown thread and the exception
        /// handler check it for null because they can run before that.
        /// </summary>
        private static NotifyIconAppApplicationContext _appContext;

        /// <summary>
        /// Path under HKEY_LOCAL_MACHINE; values in this key name programs started at user logon.
        /// </summary>
        private const string RegistryKeyRun = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before first use of Program, so the paths, Settings and
        /// LocalDocumentRepository are in place before Main reads them.
        /// </summary>
        static Program()
        {
            // -- Get path to CommonApplicationData
            // -- Important: Settings Files, etc.
            CommonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The shared data folder is not created here; the -ConfigureFolders command creates it
            // and opens its permissions.
            CommonAppDataPath = Path.Combine(CommonAppDataPath, "Dravobex\\Content Central\\Content Director");

            // -- Get path to the current user's profile directory
            UserAppDataPath = Environment.GetEnvironmentVariable("USERPROFILE");
            UserAppDataPath = Path.Combine(UserAppDataPath, "Dravobex\\Content Central\\Content Director");
            if (!Directory.Exists(UserAppDataPath))
                Directory.CreateDirectory(UserAppDataPath);

            // -- Service URL is used to find and connect to a preferred service immediately upon startup
            ServiceUrlFilePath = Path.Combine(UserAppDataPath, "service_url.txt");

            // Any failure from here on is logged, not thrown; later code may then find Settings or
            // LocalDocumentRepository null.
            try
            {
                // http://stackoverflow.com/a/19493642/859233
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                #region Set paths and create folders if they do not exist

                // -- Settings - Application Only
                ApplicationSettingsFilePath = Path.Combine(UserAppDataPath, "ApplicationSettings.xml");

                // -- Shutdown svc
                ShutdownRequestFilePath = Path.Combine(CommonAppDataPath, "Shutdown.svc");
                #endregion

                #region Load settings into memory

                ApplicationSettingsXmlFilePersistor appSettingsPersistor = new ApplicationSettingsXmlFilePersistor(ApplicationSettingsFilePath);
                // Settings must load before the repository below, because the repository path
                // comes from them.
                Settings = appSettingsPersistor.Load();

                #endregion

                #region LocalDocumentRepository Setup

                LocalDocumentRepository = new LocalDocumentRepository(Settings.LocalDocumentRepositoryPath);

                #endregion

            }
            catch (Exception error) { WriteLogEntry(error, EventLogEntryType.Error); }
        }
        #endregion

        #region Properties

        public static ApplicationSettings Settings { get; set; }

        #region RunAtWindowsStartup

        public static bool RunAtWindowsStartup
        {
            // Reads the 64-bit registry view of the Run key; a missing value defaults to "", so
            // the result is true only for a non-empty entry.
            get { return ((string)RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(RegistryKeyRun, false).GetValue(WindowsStartupKeyName, "")).Length > 0; }
            set
            {
                // Opened writable, which needs rights to HKEY_LOCAL_MACHINE; that is why
                // -SetRunAtWindowsStartup is documented as needing elevation.
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(RegistryKeyRun, true);
                // On true, stores the running executable's path under WindowsStartupKeyName; on
                // false, removes the value, and the false argument means a missing value does not
                // throw.
                if (value)
                    key.SetValue(WindowsStartupKeyName, Application.ExecutablePath, RegistryValueKind.String);
                else
                    key.DeleteValue(WindowsStartupKeyName, false);
                key.Close();
            }
        }
        #endregion // RunAtWindowsStartup

        #endregion // Properties

        #region Main

        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Sets the thread's culture and UI culture to the current culture before any form or
            // resource is used.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

            string currentDomainUserName = WindowsIdentity.GetCurrent().Name;
            // Help text shown for an unknown switch or printed when no switch is parsed.
            string sCommandList = "\r\n" +
                "Command Line Parameters\r\n" +
                "\r\n" +
                "All actions must be run elevated.\r\n" +
                "\r\n" +
                "-CreateEventLog\r\n" +
                "Creates a \"ContentCentral\" log and a \"AdmCCContentDirector\" source.\r\n" +
                "\r\n" +
                "-SetPort [account]\r\n" +
                "Reserves the HTTP namespace for the given account name.  Uses the current user if no account name given.\r\n" +
                "\r\n" +
                "-ConfigureFolders\r\n" +
                "Configures the folders needed for operation.\r\n" +
                "\r\n" +
                "-SetRunAtWindowsStartup\r\n" +
                "Enables startup when a user logs on to Windows.\r\n" +
                "\r\n" +
                "-ProvisionLocalX509Certs\n" +
                "Creates and installs machine-unique X.509 certificates for Content Director HTTPS.\n" +
                "\n" +
                "-RemoveLocalConfiguration\n" +
                "Removes Content Director-owned startup, HTTPS, event-source, and certificate state.\n" +
                "\r\n" +
                "Note: Issue only one command at a time.\r\n" +
                "\r\n" +
                "** Examples **\r\n" +
                "Dravobex.ContentCentral.ContentDirector -CreateEventLog\r\n" +
                "Dravobex.ContentCentral.ContentDirector -SetRunAtWindowsStartup\r\n" +
                "Dravobex.ContentCentral.ContentDirector -SetPort\r\n";

            #region Command Line
            // Any argument puts Main in command mode: it performs at most one action and returns 0
            // or 1 without ever starting the tray UI.
            if (args.Length != 0)
            {
                try
                {
                    Dravobex.NetExt.Text.CommandLineParser cl;
                    Dravobex.NetExt.Text.CLPair pair;
                    string sCommand;

                    cl = new Dravobex.NetExt.Text.CommandLineParser(args);

                    // -- Act according to the first cl switch found
                    if (cl.CLPairs.Length > 0)
                    {
                        pair = cl.CLPairs[0];
                        // Only the first parsed switch is used, and it is lowercased so that
                        // matching ignores case.
                        switch (pair.sSwitch.ToLowerInvariant())
                        {
                            case "createeventlog":
                                // -- Create the event lo if it doesn't already exist
                                if (!EventLog.SourceExists(EventSourceName))
                                    EventLog.CreateEventSource(EventSourceName, EventLogName);
                                break;
                            case "setport":
                                // -- Allow port binding for the account specified in the parameters
                                StringBuilder builder = new StringBuilder();
                                // The buffers keep their default capacity, and those capacities
                                // are passed as the name buffer lengths to LookupAccountSid.
                                uint length = (uint)builder.Capacity;
                                StringBuilder builder1 = new StringBuilder();
                                uint length1 = (uint)builder1.Capacity;
                                SID_NAME_USE snu;
                                // The binary form of this fixed SID is resolved to an account
                                // name; that name is the default account when no parameter follows
                                // -SetPort.
                                SecurityIdentifier securityIdentifier = new SecurityIdentifier("S-1-1-0");
                                byte[] SID = new byte[securityIdentifier.BinaryLength];
                                securityIdentifier.GetBinaryForm(SID, 0);
                                try
                                {
                                    // Only an exception reaching managed code goes to the catch;
                                    // the bool result of the lookup is not checked.
                                    LookupAccountSid(null, SID, builder, ref length, builder1, ref length1, out snu);
                                }
                                catch (Exception error)
                                {
                                    WriteLogEntry(error, EventLogEntryType.Error);
                                    return 1;
                                }

                                // -- Port must be specific, not * (wildcard)
                                sCommand = pair.parameters.Length >= 1 ? pair.parameters[0] : builder.ToString();
                                // Looks up the machine certificate with the client friendly name
                                // in the LocalMachine "My" store; its thumbprint is bound to each
                                // port below.
                                var thumbprint = X509.GetCertificateThumbprint("127.0.0.1", ClientCertificateFriendlyName, StoreLocation.LocalMachine, "My");
                                // Covers two ports, Settings.Port and the next one; for example,
                                // Port 8443 handles 8443 and 8444.
                                for (int port = Settings.Port; port <= Settings.Port + 1; port++)
                                {
                                    // Reserves the HTTPS namespace on this port for the chosen
                                    // account, so that account can listen on it.
                                    WinInterop.ModifyReservation(string.Format("https://+:{0}/ContentCentral/ContentDirector/", port.ToString("D")), sCommand, false);
                                    // Any existing certificate binding is removed before the new
                                    // one is added, so the command can be re-run.
                                    X509.DeleteSslCertificateFromPort(port);
                                    X509.AddSslCertificateToPort(port, thumbprint);
                                }
                                break;
                            case "configurefolders":
                                // -- Give Everyone Modify rights to the common data directory and all subfolders and files
                                try
                                {
                                    if (!Directory.Exists(CommonAppDataPath))
                                        Directory.CreateDirectory(CommonAppDataPath);
                                    // The access rule is inherited by subfolders and files, so
                                    // content created later also gets Modify rights.
                                    SetModifyPermissionOnFolder(CommonAppDataPath);
                                }
                                catch (Exception error)
                                {
                                    WriteLogEntry(error, EventLogEntryType.Error);
                                    Console.WriteLine(error.Message);
                                    return 1;
                                }
                                break;
                            case "setrunatwindowsstartup":
                                RunAtWindowsStartup = true;
                                break;
                            case "provisionlocalx509certs":
                                X509.ProvisionLocalServerCertificate(ClientCertificateFriendlyName);
                                break;
                            // Undoes the other commands: the startup entry, both port reservations
                            // and certificate bindings, the certificate and the event source.
                            case "removelocalconfiguration":
                                RunAtWindowsStartup = false;
                                for (int port = Settings.Port; port <= Settings.Port + 1; port++)
                                {
                                    string namespaceUrl = string.Format(
                                        "https://+:{0}/ContentCentral/ContentDirector/",
                                        port.ToString("D"));
                                    // Regex.Escape plus the ^ and $ anchors make this an exact
                                    // match on the URL, so the reservation is deleted only when it
                                    // exists.
                                    if (WinInterop.GetAllExistingUrlReservations("^" + Regex.Escape(namespaceUrl) + "$").Length > 0)
                                        WinInterop.ModifyReservation(namespaceUrl, null, true);
                                    X509.DeleteSslCertificateFromPort(port);
                                }
                                X509.RemoveLocalServerCertificate(ClientCertificateFriendlyName);
                                if (EventLog.SourceExists(EventSourceName))
                                    EventLog.DeleteEventSource(EventSourceName);
                                break;
                            // An unrecognised switch shows the help text in a dialog rather than
                            // on the console.
                            default:
                                // -- Display a help messagebox
                                using (var frm = new UI.Forms.CmdLineHelp(sCommandList))
                                    frm.ShowDialog();
                                break;
                        }
                    }
                    else
                    {
                        // Arguments were given, but the parser found no switch.
                        Console.WriteLine(sCommandList);
                    }
                    return 0;
                }
                catch (Exception error)
                {
                    // Errors from any command are logged and written to standard error, and Main
                    // exits with code 1.
                    WriteLogEntry(error, EventLogEntryType.Error);
                    Console.Error.WriteLine("Content Director command failed: " + error.Message);
                    return 1;
                }
            }
            #endregion

            #region No Command Line


            #region Determine if an instance is already running and close it

            // -- Check for running copy
            var executableName = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location);
            // The list includes this process, so a count above 1 means another copy with the same
            // executable name is running.
            if (System.Diagnostics.Process.GetProcessesByName(executableName).Length > 1)
            {
                WriteLogEntry("ContentDirector: " + currentDomainUserName +
                    ": Application already running. Attempting close of running copy.",
                    EventLogEntryType.Information);

                bool isClosed = false;
                try
                {
                    WriteLogEntry("ContentDirector: Initating shutdown by file request from " + currentDomainUserName, EventLogEntryType.Information);
                    // Writes the current time as a ToBinary long; the other copy honours the
                    // request only if it reads the file within 10 seconds of this time.
                    File.WriteAllText(ShutdownRequestFilePath, DateTime.Now.ToBinary().ToString());

                    // -- Wait for the other process to finish
                    var endTime = DateTime.Now;
                    // endTime holds the start time, so this polls every 250 ms for up to 15
                    // seconds until only this process remains.
                    while (DateTime.Now < endTime.AddSeconds(15))
                    {
                        var processes = Process.GetProcessesByName(executableName);
                        if (processes.Length == 1)
                        {
                            isClosed = true;
                            break;
                        }
                        Thread.Sleep(250);
                    }
                }
                catch { }

                // Reached when the file request timed out or writing it threw; every other process
                // with the name is then killed.
                if (!isClosed)
                {
                    foreach (var process in Process.GetProcessesByName(executableName))
                    {
                        if (process.Id != Process.GetCurrentProcess().Id)
                        {
                            process.Kill();
                            WriteLogEntry("ContentDirector: Shutdown by process kill from " + currentDomainUserName, EventLogEntryType.Information);
                            isClosed = true;
                        }
                    }
                }

                // -- Couldn't close them
                if (!isClosed)
                {
                    // Reached only if no other process was found to kill after a failed request;
                    // Main then gives up without starting the UI.
                    WriteLogEntry("Could not shutdown running copy.", EventLogEntryType.Information);
                    return 1;
                }
            }
            #endregion

            #region Start the shutdown svc thread

            // This thread is a foreground thread by default, so it would keep the process alive;
            // it is aborted once the message loop returns.
            Thread shutdownListenerThread = new Thread(() =>
            {
                while (true)
                {
                    if (File.Exists(ShutdownRequestFilePath))
                    {
                        try
                        {
                            long timeLong;
                            // Content that does not parse as a long is ignored, and the file is
                            // checked again on the next pass.
                            if (long.TryParse(File.ReadAllText(ShutdownRequestFilePath), out timeLong))
                            {
                                DateTime shutdownTime = DateTime.FromBinary(timeLong);
                                // A request older than 10 seconds is left in place and not acted
                                // on, so a stale file does not close a copy started later.
                                if (DateTime.Now < shutdownTime.AddSeconds(10))
                                {
                                    File.Delete(ShutdownRequestFilePath); // Do this first else the process killer will find and kill it if we do after
                                    WriteLogEntry("ContentDirector: " + currentDomainUserName + ": Shutdown by file request succeeded.", EventLogEntryType.Information);
                                    // The context is null if the request arrives before the tray
                                    // UI is built; the process exits anyway.
                                    if (_appContext != null)
                                        _appContext.Close();
                                    Environment.Exit(0);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // -- Failed - Not serious enough to crash the application
                            WriteLogEntry("ContentDirector: Failed to process shutdown request. Exception: " + ex.Message, EventLogEntryType.Information);
                        }
                    }
                    // Checks for the request file about once per second.
                    Thread.Sleep(1000);
                }
            });

            shutdownListenerThread.Start();
            #endregion

            // Failures here are logged as warnings and startup continues.
            try
            {
                X509.RemoveLegacyCACertificateFromFirefox(
                    "Dravobex ServerAuth CA",
                    WriteLogEntry);
            }
            catch (Exception error)
            {
                WriteLogEntry(error, EventLogEntryType.Warning);
            }

            // -- Startup
            WriteLogEntry("ContentDirector: Startup for " + currentDomainUserName, EventLogEntryType.Information);

            // -- Process Enter Command Line
            var appUpdateManager = new ApplicationUpdateManager();

            // -- Installs or checks for updates after optionally giving the other copies of the application time to close
            switch (appUpdateManager.TestVersionSequenceNumber())
            {
                case VersionSequenceNumberStatus.AppNumberIsLarger:
                    // Runs the upgrade, then startup continues.
                    appUpdateManager.PerformUpgrade();
                    break;
                // Stored number larger than this build's: the user is told the version was rolled
                // back, and Main exits without starting the UI.
                case VersionSequenceNumberStatus.StoredNumberIsLarger:
                    // -- Prompt and exit
                    string sMessage = "Content Director " + LocalizedResources.SR_Program_Main_RolledBackVersion + Environment.NewLine + LocalizedResources.SR_Program_Main_ContactAdminAssistance;
                    using (var yourMainForm = UI.Forms.BaseForm.CreateHiddenForegroundForm(LocalizedResources.SR_Error, true))
                    {
                        // The hidden form is shown and used as the message box's owner and title
                        // source, then closed once the box is dismissed.
                        yourMainForm.Show();
                        MessageBox.Show(yourMainForm, sMessage, yourMainForm.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        yourMainForm.Close();
                    }
                    return 1;
            }

            try
            {
                _appContext = new NotifyIconAppApplicationContext(new UI.NotifyIconApp());
            }
            catch (Exception error)
            {
                WriteLogEntry(error, EventLogEntryType.Error);
                // _appContext is still null here, so the handler only writes the log entry and
                // shows no balloon tip.
                ApplicationThreadException(null, new ThreadExceptionEventArgs(error));
                return 1;
            }

            // Handlers are attached only after the context exists, so the balloon tip in
            // ApplicationThreadException has an icon to show it from.
            Application.ThreadException += ApplicationThreadException;
            AppDomain.CurrentDomain.UnhandledException += CatchAllUnhandledExceptions;
            // Blocks until the tray app's Closed event calls ExitThread.
            Application.Run(_appContext.Run());
            if (shutdownListenerThread.IsAlive)
            {
                shutdownListenerThread.Abort();
            }

            return 0;

            #endregion
        }

        #region SetPort

        /// <summary>
        /// Fills lpName and ReferencedDomainName with the account and domain for the binary SID;
        /// the lengths are in/out character counts.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool LookupAccountSid(string lpSystemName, [MarshalAs(UnmanagedType.LPArray)] byte[] Sid, StringBuilder lpName, ref uint cchName, StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out SID_NAME_USE peUse);

        /// <summary>
        /// Values start at 1 to match the account type codes the lookup writes to peUse.
        /// </summary>
        enum SID_NAME_USE : int
        {
            SidTypeUser = 1,
            SidTypeGroup,
            SidTypeDomain,
            SidTypeAlias,
            SidTypeWellKnownGroup,
            SidTypeDeletedAccount,
            SidTypeInvalid,
            SidTypeUnknown,
            SidTypeComputer
        }
        #endregion // SetPort

        #region ConfigureFolders

        /// <summary>
        /// Adds an Allow Modify rule to the folder's existing ACL; the ContainerInherit and
        /// ObjectInherit flags with no propagation limit apply it to the folder, its subfolders and
        /// its files.
        /// </summary>
        static void SetModifyPermissionOnFolder(string folder)
        {
            string sAccount = @"\Everyone";
            DirectoryInfo dInfo = new DirectoryInfo(folder);
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            dSecurity.AddAccessRule(
                new FileSystemAccessRule(
                sAccount,
                FileSystemRights.Modify,
                InheritanceFlags.ContainerInherit |
                InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow));
            // The rule takes effect only when the modified security descriptor is written back
            // here.
            dInfo.SetAccessControl(dSecurity);
        }
        #endregion // ConfigureFolders
        #endregion

        #region Exception Handling

        /// <summary>
        /// Handles exceptions on the UI thread: each one is logged, and once the context exists the
        /// user also sees an error balloon.
        /// </summary>
        static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            WriteLogEntry(e.Exception, EventLogEntryType.Error);
            if (_appContext != null)
            {
                // -- Notify the user
                string sBody = string.Format(LocalizedResources.SR_PleaseRestart, DisplayNameShort);
                // Uses the 5000 ms default timeout overload.
                _appContext.ShowBalloonTip(LocalizedResources.SR_UnknownError, sBody, ToolTipIcon.Error, BalloonTipType.Error);
            }
        }

        static void CatchAllUnhandledExceptions(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, in which case null is passed and the log
            // gets only two newlines.
            WriteLogEntry(e.ExceptionObject as Exception, EventLogEntryType.Error);
        }
        #endregion

        #region Event Logging

        public static void WriteLogEntry(string message, System.Diagnostics.EventLogEntryType logType)
        {
            // Any failure, such as a missing event source, is swallowed so logging never throws
            // into its caller.
            try { EventLog.WriteEntry(EventSourceName, message, logType); }
            catch { }
        }

        public static void WriteLogEntry(Exception error, System.Diagnostics.EventLogEntryType logType)
        {
            // -- Gather information
            string sExceptionInfo = "";

            // -- Wrap the exception in another exception used to skip the content needed to write the virtually blank
            // -- exception for the top level exception
            Exception erOuter = new Exception("", error);

            // -- Gather inner exception info
            while (erOuter.InnerException != null)
            {
                // The header goes before every level except the first; for error A with inner B,
                // the text is A, the "== Inner Exception ==" header, then B.
                if (sExceptionInfo.Length > 0)
                    sExceptionInfo += Environment.NewLine + Environment.NewLine + "== Inner Exception ==" + Environment.NewLine;
                erOuter = erOuter.InnerException;
                sExceptionInfo += erOuter.ToString();
            }
            // A null error gives a wrapper with no inner exception, so the loop is skipped and
            // only these newlines are logged.
            sExceptionInfo += Environment.NewLine + Environment.NewLine;

            // -- Write to the log
            WriteLogEntry(sExceptionInfo, logType);
        }
        #endregion
    }
}
