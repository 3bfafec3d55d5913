#region CRASH PATTERN ANALYSIS IMPLEMENTATION

using System;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects;
using System.Diagnostics;
using System.Threading;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WorkflowService
{
    /// <summary>
    /// Abstract base class for standardized crash diagnostics and crash pattern analysis across services.
    /// </summary>
    /// <remarks>
    /// Provides consistent crash diagnostics capture, memory dump capture, and crash pattern
    /// analysis. Derived classes supply the service name and the service-specific sections.
    /// </remarks>
    public abstract class ServiceCrashDiagnosticsBase
    {
        /// <summary>
        /// Service-specific implementation of diagnostics content.
        /// </summary>
        /// <param name="diagnostics">StringBuilder containing partial diagnostics report.</param>
        /// <remarks>Implement this method to add service-specific diagnostics sections.</remarks>
        protected abstract void AppendServiceSpecificDiagnostics(StringBuilder diagnostics);

        /// <summary>
        /// Service-specific analysis of crash patterns from database logs.
        /// </summary>
        /// <param name="logCollection">Collection of crash logs from database.</param>
        /// <param name="analysis">StringBuilder containing partial analysis report.</param>
        /// <remarks>Implement this method to add service-specific crash pattern analysis.</remarks>
        protected abstract void AnalyzeServiceSpecificPatterns(LogCollection logCollection, StringBuilder analysis);

        /// <summary>
        /// Minidump file type flags (mirrors the Win32 MINIDUMP_TYPE values).
        /// </summary>
        [Flags]
        private enum MINIDUMP_TYPE : int
        {
            /// <summary>
            /// These values are passed straight to dbghelp and combined with bitwise OR, so each
            /// must keep its Win32 value.
            /// </summary>
            MiniDumpWithFullMemory = 0x00000002,
            MiniDumpWithHandleData = 0x00000004,
            MiniDumpWithUnloadedModules = 0x00000020,
            MiniDumpWithFullMemoryInfo = 0x00000800,
            MiniDumpWithThreadInfo = 0x00001000
        }

        /// <summary>
        /// Writes a memory dump of the given process to the given file handle.
        /// </summary>
        /// <returns>True if the dump was written.</returns>
        [System.Runtime.InteropServices.DllImport("Dbghelp.dll")]
        private static extern bool MiniDumpWriteDump(
            IntPtr hProcess,
            int ProcessId,
            IntPtr hFile,
            MINIDUMP_TYPE DumpType,
            IntPtr ExceptionParam,
            IntPtr UserStreamParam,
            IntPtr CallbackParam);

        /// <summary>
        /// Event log method reference (delegate-based for cross-service compatibility).
        /// </summary>
        protected readonly Action<string, EventLogEntryType> _logMethod;

        /// <summary>
        /// Service name for crash diagnostics (must be overridden in derived classes).
        /// </summary>
        protected abstract string ServiceName { get; }

        /// <summary>
        /// The event lets the 5-second start delay end early. The flag is polled at checkpoints
        /// inside the analysis, where nothing waits on the event.
        /// </summary>
        private readonly ManualResetEventSlim _analysisStop = new ManualResetEventSlim(false);

        private int _analysisStopRequested;

        /// <summary>
        /// Initializes a new instance of the ServiceCrashDiagnosticsBase class.
        /// </summary>
        /// <param name="logMethod">Event log method reference for error reporting.</param>
        protected ServiceCrashDiagnosticsBase(Action<string, EventLogEntryType> logMethod)
        {
            _logMethod = logMethod;
        }

        /// <summary>
        /// Captures a full memory dump for post-mortem analysis.
        /// </summary>
        /// <returns>Path to the generated minidump file, or null if capture failed.</returns>
        /// <remarks>
        /// Synchronous I/O — the process may be about to die. Uses the system temp folder.
        /// Never throws; diagnostics must fail silently.
        /// </remarks>
        protected string CaptureMemoryDump()
        {
            try
            {
                // Capture a process memory dump using MiniDumpWriteDump API
                Process currentProcess = Process.GetCurrentProcess();
                string dumpPath = System.IO.Path.GetTempPath();
                // Local time at one-second resolution means two dumps in the same second share a
                // name, and FileMode.Create overwrites the first.
                string timestamp = System.DateTime.Now.ToString("yyyyMMdd_HHmmss");
                // The Adm_ prefix is repeated in the cleanup hint at the end of the report, so
                // change both together.
                string dumpFileName = "Adm_" + ServiceName + "_" + timestamp + ".dmp";
                string fullDumpPath = System.IO.Path.Combine(dumpPath, dumpFileName);
                
                // Use MiniDumpWriteDump API to capture dump
                // Note: MINIDUMP_TYPE.MiniDumpWithFullMemory captures complete memory for heap analysis
                // This may produce large dump files (typically 50-500MB)
                using (System.IO.FileStream fs = new System.IO.FileStream(fullDumpPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    // The file handle is borrowed from the stream, so this call must stay inside
                    // the using block while the stream is open.
                    bool success = MiniDumpWriteDump(
                        currentProcess.Handle,
                        currentProcess.Id,
                        fs.SafeFileHandle.DangerousGetHandle(),
                        MINIDUMP_TYPE.MiniDumpWithFullMemory | 
                        MINIDUMP_TYPE.MiniDumpWithHandleData | 
                        MINIDUMP_TYPE.MiniDumpWithUnloadedModules | 
                        MINIDUMP_TYPE.MiniDumpWithFullMemoryInfo | 
                        MINIDUMP_TYPE.MiniDumpWithThreadInfo,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        IntPtr.Zero);
                    
                    // A false return writes no log line, and only an exception reports the
                    // failure.
                    if (success)
                    {
                        _logMethod?.Invoke("[CRASH DIAGNOSTICS] Memory dump captured: " + fullDumpPath, EventLogEntryType.Error);
                        return fullDumpPath;
                    }
                }
                
                return null;
            }
            catch (Exception ex)
            {
                // Best-effort: report the failure through the log method
                try
                {
                    _logMethod?.Invoke("[CRASH DIAGNOSTICS] Failed to capture memory dump: " + ex.Message, EventLogEntryType.Error);
                }
                catch
                {
                    // Even EventLog failed, exit silently
                }
                return null;
            }
        }

        /// <summary>
        /// Writes immediate crash diagnostics to the Log entity with the given crash reason.
        /// </summary>
        /// <param name="crashReason">Human-readable reason recorded as the crash message.</param>
        /// <remarks>
        /// Never throws; diagnostics must fail silently. Writes can take time, so the
        /// process may exit before the database save completes.
        /// </remarks>
        public void WriteCrashDiagnostics(string crashReason)
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                // This is working set, whereas the Private Memory row below is private bytes, the
                // figure ServiceMemoryGate compares against its thresholds.
                long memoryUsageMB = currentProcess.WorkingSet64 / 1024 / 1024;
                // These counters are read before the dump so they reflect the crash point rather
                // than any activity while a full-memory dump is written.
                int gc0Count = GC.CollectionCount(0);
                int gc1Count = GC.CollectionCount(1);
                int gc2Count = GC.CollectionCount(2);

                // Capture memory dump FIRST before recording crash diagnostics
                string dumpPath = CaptureMemoryDump();

                StringBuilder diagnostics = new StringBuilder();
                diagnostics.AppendLine("=== " + ServiceName.ToUpper() + " CRASH DIAGNOSTICS ===");
                diagnostics.AppendLine();
                diagnostics.AppendLine("Crash Reason: " + crashReason);
                diagnostics.AppendLine(string.Format("Timestamp: {0:yyyy-MM-dd HH:mm:ss} UTC", 
                    System.DateTime.UtcNow));
                diagnostics.AppendLine();
                diagnostics.AppendLine("--- Memory Statistics ---");
                diagnostics.AppendLine(string.Format("Memory Usage: {0} MB", memoryUsageMB));
                diagnostics.AppendLine(string.Format("Peak Memory: {0} MB", currentProcess.PeakWorkingSet64 / 1024 / 1024));
                diagnostics.AppendLine(string.Format("Private Memory: {0} MB", currentProcess.PrivateMemorySize64 / 1024 / 1024));
                diagnostics.AppendLine(string.Format("GC Gen0 Collections: {0}", gc0Count));
                diagnostics.AppendLine(string.Format("GC Gen1 Collections: {0}", gc1Count));
                diagnostics.AppendLine(string.Format("GC Gen2 Collections: {0}", gc2Count));
                diagnostics.AppendLine();
                
                // Add dump file information if dump was captured
                if (!string.IsNullOrEmpty(dumpPath))
                {
                    diagnostics.AppendLine("--- Memory Dump ---");
                    diagnostics.AppendLine("Dump File: " + dumpPath);
                    // Integer division truncates, so a 99.9 MB dump reports 99.
                    diagnostics.AppendLine(string.Format("Dump Size: {0} MB", new System.IO.FileInfo(dumpPath).Length / 1024 / 1024));
                    diagnostics.AppendLine();
                }

                // Append service-specific diagnostics
                AppendServiceSpecificDiagnostics(diagnostics);

                diagnostics.AppendLine();
                diagnostics.AppendLine("--- Dump File Information ---");
                diagnostics.AppendLine("Memory dumps are stored in system temp folder.");
                diagnostics.AppendLine("Windows will automatically clean these up via Disk Cleanup/Storage Sense.");
                diagnostics.AppendLine("If manual cleanup is needed, dumps are named: Adm_" + ServiceName + "_*.dmp");

                Log crashLog = new Log();
                crashLog.AddNew();
                // AnalyzeCrashPatterns finds crash rows by exactly ServiceName + "Crash", so this
                // title and that query must change together.
                crashLog.Title = ServiceName + "Crash";
                crashLog.Severity = "Critical";
                crashLog.Priority = 0;
                // This is UTC to match the UtcNow-based seven-day filter in AnalyzeCrashPatterns,
                // and a local-time value would shift the window.
                crashLog.Timestamp = System.DateTime.UtcNow;
                crashLog.MachineName = Environment.MachineName;
                crashLog.AppDomainName = AppDomain.CurrentDomain.FriendlyName;
                crashLog.ProcessID = currentProcess.Id.ToString();
                crashLog.ProcessName = currentProcess.ProcessName;
                crashLog.Message = crashReason;
                crashLog.FormattedMessage = diagnostics.ToString();
                crashLog.Save();
            }
            catch (Exception ex)
            {
                // Crash diagnostics themselves can fail during critical process termination.
                // Best-effort: report the failure through the log method.
                try
                {
                    _logMethod?.Invoke("[CRASH DIAGNOSTICS] Failed to write diagnostics: " + ex.Message, EventLogEntryType.Error);
                }
                catch
                {
                    // Even EventLog failed, exit silently
                }
            }
        }

        /// <summary>
        /// Signals a pending or running crash pattern analysis thread to stop.
        /// </summary>
        public void RequestAnalysisStop()
        {
            // The flag is set before the event, so a thread woken by the event or checking later
            // sees the stop either way.
            Interlocked.Exchange(ref _analysisStopRequested, 1);
            _analysisStop.Set();
        }
        /// <summary>
        /// Creates a Thread that analyzes crash patterns from database logs.
        /// </summary>
        /// <returns>Configured Thread ready to Start().</returns>
        /// <remarks>
        /// Background thread logs a pattern analysis summary after a delay, at Lowest priority.
        /// Caller is responsible for starting the thread. A previous stop request is cleared.
        /// </remarks>
		public Thread CreateCrashPatternAnalysisThread()
		{
			// This clears an earlier stop so a newly created thread is not cancelled at once, and
			// both the flag and the event are reset.
			if (Interlocked.CompareExchange(ref _analysisStopRequested, 0, 0) != 0)
			{
				_analysisStop.Reset();
				Interlocked.Exchange(ref _analysisStopRequested, 0);
			}

            // The whole body is wrapped in try/catch because an unhandled exception on any thread
            // terminates the process.
            return new Thread(() =>
            {
                try
                {
                    // Low priority keeps the host responsive while analysis queries run.
                    Thread.CurrentThread.Priority = ThreadPriority.Lowest;

                    // Wait 5 seconds before starting analysis; an early stop request exits
                    // before any crash-log database access begins.
					if (_analysisStop.Wait(5000)) return;
					// This covers a stop that arrives just as the 5-second wait times out.
					if (Interlocked.CompareExchange(ref _analysisStopRequested, 0, 0) != 0) return;

                    // Perform analysis regardless of database state—database may not be
                    // accessible or may not exist yet.
                    AnalyzeCrashPatterns();
                }
                catch
                {
                    // Exit silently rather than crash the process.
                }
            })
            {
                // The thread is marked background so it never keeps the process alive at shutdown.
                IsBackground = true
            };
        }

        /// <summary>
        /// Analyzes crash patterns from database logs to identify recurring issues and trends.
        /// </summary>
        /// <remarks>
        /// Queries the last 7 days of service crash logs and adds service-specific patterns.
        /// Never throws; the process may be terminating when this runs.
        /// </remarks>
        private void AnalyzeCrashPatterns()
        {
            // Check total elapsed time to keep the analysis short
            DateTime startTime = DateTime.UtcNow;
            // The budget is checked only between steps. Load and the derived-class hook are not
            // interrupted, so a run can exceed 10 seconds.
            TimeSpan maxDuration = TimeSpan.FromSeconds(10);

            try
            {
				if (Interlocked.CompareExchange(ref _analysisStopRequested, 0, 0) != 0) return;

                // Query recent crashes (last 7 days)
                LogCollection crashLogs = new LogCollection();
                // This matches the title written by WriteCrashDiagnostics, and analysis rows use a
                // different title so they are never counted as crashes.
                crashLogs.Query.Where(crashLogs.Query.Title == ServiceName + "Crash");
                crashLogs.Query.Where(crashLogs.Query.Timestamp > System.DateTime.UtcNow.AddDays(-7));
                crashLogs.Query.OrderBy(crashLogs.Query.Timestamp.Descending);

                // Check time after query preparation
					if (Interlocked.CompareExchange(ref _analysisStopRequested, 0, 0) != 0) return;
					if (DateTime.UtcNow - startTime > maxDuration) return;

                crashLogs.Query.Load();
                
                // No crashes in the window means no analysis row is written.
                if (crashLogs.Count == 0)
                {
                    // No crashes to analyze
                    return;
                }
                
                // Check time again before building analysis
					if (Interlocked.CompareExchange(ref _analysisStopRequested, 0, 0) != 0) return;
					if (DateTime.UtcNow - startTime > maxDuration) return;

                StringBuilder analysis = new StringBuilder();
                analysis.AppendLine("=== " + ServiceName.ToUpper() + " CRASH PATTERN ANALYSIS ===");
                analysis.AppendLine();
                analysis.AppendLine("Analysis Period: Last 7 days");
                analysis.AppendLine(string.Format("Total Crashes Analyzed: {0}", crashLogs.Count));
                analysis.AppendLine();

                // Service-specific analysis
				if (Interlocked.CompareExchange(ref _analysisStopRequested, 0, 0) != 0) return;
				if (DateTime.UtcNow - startTime > maxDuration) return;
                AnalyzeServiceSpecificPatterns(crashLogs, analysis);

                // This is the last checkpoint, and once the save starts it completes regardless of
                // a stop request.
                if (Interlocked.CompareExchange(ref _analysisStopRequested, 0, 0) != 0) return;
                if (DateTime.UtcNow - startTime > maxDuration) return;

                Log analysisLog = new Log();
                analysisLog.AddNew();
                // This must differ from the crash title so these summaries are excluded from the
                // next analysis's crash count.
                analysisLog.Title = ServiceName + "CrashAnalysis";
                analysisLog.Severity = "Warning";
                analysisLog.Priority = 0;
                analysisLog.Timestamp = System.DateTime.UtcNow;
                analysisLog.MachineName = Environment.MachineName;
                analysisLog.AppDomainName = AppDomain.CurrentDomain.FriendlyName;
                analysisLog.ProcessID = Process.GetCurrentProcess().Id.ToString();
                analysisLog.ProcessName = Process.GetCurrentProcess().ProcessName;
                analysisLog.Message = string.Format(
                    "Pattern analysis of {0} crashes over 7 days",
                    crashLogs.Count);
                analysisLog.FormattedMessage = analysis.ToString();
                analysisLog.Save();
            }
            catch
            {
                // Database access may fail (e.g. database unavailable).
                // Exit gracefully without blocking the service
            }
        }
    }
}
#endregion
