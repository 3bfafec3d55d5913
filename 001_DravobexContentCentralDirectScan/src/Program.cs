/*
 * Entry point of the agent. The static constructor derives per-user paths under the profile
 * folder, creates the queue folder and loads settings. If that fails it logs the error instead of
 * throwing, and Settings stays null. Main picks a mode from the first argument: the companion
 * helper mode, a console self-check that probes from outside, or the tray application. The tray
 * application builds the notify icon, hooks exception handlers and runs a message loop until the
 * icon's Closed event ends it. The WriteLogEntry overloads map event-log severities onto the
 * agent's own log file.
 */
#region Using Directives

using Dravobex.ContentCentral.DirectScanAgent.Domain;
using Dravobex.ContentCentral.DirectScanAgent.ResourceFiles;
using Dravobex.ContentCentral.DirectScanAgent.TWAIN;
using Dravobex.ContentCentral.DirectScanAgent.UI;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace Dravobex.ContentCentral.DirectScanAgent
{
    static class Program
    {
        #region Public Fields

        public const string DisplayNameShort = "DirectScan Agent";

        /// <summary>
        /// The empty initializer is replaced in the static constructor, the only place these
        /// readonly fields may be reassigned.
        /// </summary>
        public static readonly string UserAppDataPath = "";

        public static readonly string ApplicationSettingsFilePath = "";

        /// <summary>
        /// Scanned pages pass through this folder on their way to the page, one file each.
        /// </summary>
        public static readonly string LocalQueuePath = "";

        #endregion // Public Fields

        #region Private Fields

        private static NotifyIconApp _notifyIconApp;

        #endregion

        #region Constructors

        /// <summary>
        /// The paths are set before anything is loaded or logged, because the log folder and
        /// settings file both live under UserAppDataPath.
        /// </summary>
        static Program()
        {
            // -- Get path to the current user's profile directory (USERPROFILE is unset outside Windows)
            UserAppDataPath = Environment.GetEnvironmentVariable("USERPROFILE");
            // Falls back to the framework's profile folder when the variable is missing or empty.
            if (string.IsNullOrEmpty(UserAppDataPath))
                UserAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // Gives, for example, <profile>\Dravobex\Content Central\DirectScan Agent, with
            // ApplicationSettings.xml and Queue beneath it.
            UserAppDataPath = Path.Combine(UserAppDataPath, "Dravobex", "Content Central", "DirectScan Agent");

            ApplicationSettingsFilePath = Path.Combine(UserAppDataPath, "ApplicationSettings.xml");
            LocalQueuePath = Path.Combine(UserAppDataPath, "Queue");

            try
            {
                if (!Directory.Exists(LocalQueuePath))
                    Directory.CreateDirectory(LocalQueuePath);

                // If the folder cannot be created or the XML cannot be read, Settings stays null.
                // AgentDiagnostics.Run then probes every candidate port.
                Settings = new ApplicationSettingsXmlFilePersistor(ApplicationSettingsFilePath).Load();
            }
            catch (Exception error) { WriteLogEntry(error, EventLogEntryType.Error); }
        }
        #endregion

        #region Properties

        public static ApplicationSettings Settings { get; set; }

        #endregion // Properties

        #region Main

        /// <summary>
        /// Windows Forms and its tray icon require a single-threaded apartment on the main thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // -- The companion agent of the other bitness runs here without any window
            if (args.Length != 0 && args[0] == TwainHelperMode.Switch)
                return TwainHelperMode.Run(args);

            // Accepts "-Diagnose", "/diagnose", "--DIAGNOSE" and similar forms. It prints the
            // report and returns before any UI is set up, probing with insideAgent false.
            if (args.Length != 0 && args[0].TrimStart('-', '/').Equals("Diagnose", StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine(AgentDiagnostics.Render(AgentDiagnostics.Run(false)));
                return 0;
            }

            // Both calls must come before any window or control is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The user name is included so the entry shows whose session started the agent.
            WriteLogEntry("DirectScanAgent: Startup for " + Environment.UserName, EventLogEntryType.Information);

            // The context has no main form, so the message loop runs with only the tray icon until
            // ExitThread is called.
            ApplicationContext appContext = new ApplicationContext();
            try
            {
                _notifyIconApp = new NotifyIconApp();
                // Closing the tray app ends Application.Run below, and Main then returns 0.
                _notifyIconApp.Closed += delegate { appContext.ExitThread(); };
            }
            catch (Exception error)
            {
                WriteLogEntry(error, EventLogEntryType.Error);
                // Exit code 1 marks that the tray icon could not be built, and the message loop is
                // never started.
                return 1;
            }

            // The handlers are attached only after construction, so errors while building
            // NotifyIconApp are handled by the catch above instead.
            Application.ThreadException += ApplicationThreadException;
            AppDomain.CurrentDomain.UnhandledException += CatchAllUnhandledExceptions;
            // The icon is started before entering the message loop, which then dispatches its
            // events.
            _notifyIconApp.Run();
            Application.Run(appContext);

            return 0;
        }

        #endregion

        #region Exception Handling

        /// <summary>
        /// Exceptions on the UI thread are logged, and the process keeps running. The user is asked
        /// to restart only when the tray icon exists.
        /// </summary>
        static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            WriteLogEntry(e.Exception, EventLogEntryType.Error);
            if (_notifyIconApp != null)
            {
                // -- Notify the user
                string sBody = string.Format(LocalizedResources.SR_PleaseRestart, DisplayNameShort);
                _notifyIconApp.ShowBalloonTip(LocalizedResources.SR_UnknownError, sBody, ToolTipIcon.Error, BalloonTipType.Error);
            }
        }

        /// <summary>
        /// Exceptions from other threads are only logged here, and this handler does not stop them.
        /// </summary>
        static void CatchAllUnhandledExceptions(object sender, UnhandledExceptionEventArgs e)
        {
            WriteLogEntry(e.ExceptionObject as Exception, EventLogEntryType.Error);
        }
        #endregion

        #region Event Logging

        /// <summary>
        /// Entries go to the agent's log file (AgentLog.LogDirectory), the folder the self-check window opens.
        /// </summary>
        public static void WriteLogEntry(string message, EventLogEntryType logType)
        {
            // Error passes a null exception, so the message is written as is, and any severity
            // other than Error or Warning is logged as INFO.
            if (logType == EventLogEntryType.Error)
                AgentLog.Error(message, null);
            else if (logType == EventLogEntryType.Warning)
                AgentLog.Warn(message);
            else
                AgentLog.Info(message);
        }

        public static void WriteLogEntry(Exception error, EventLogEntryType logType)
        {
            // Exception.ToString includes the stack trace and inner exceptions. A null exception
            // is logged as a fixed placeholder.
            WriteLogEntry(error == null ? "(no exception)" : error.ToString(), logType);
        }
        #endregion
    }
}
