using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Dravobex.ContentCentral.Installation
{
    /// <summary>
    /// Runs a child process under a deadline, capturing its output. A child that outlives the
    /// deadline, or whose run is cancelled, is killed; the run counts as reaped only once the child
    /// has exited and its output pipes have closed (no descendant still holds them) within the
    /// reap limit.
    /// </summary>
    public static class BoundedProcessRunner
    {
        /// <summary>
        /// First argument of a proxy run: "--cc-bounded-process-proxy=seconds file [arguments...]".
        /// </summary>
        public const string ProxyArgument = "--cc-bounded-process-proxy=";

        public sealed class Result
        {
            public bool Started { get; internal set; }
            public bool TimedOut { get; internal set; }
            public bool Cancelled { get; internal set; }
            public bool TreeReaped { get; internal set; }
            public int ExitCode { get; internal set; }
            public string StandardOutput { get; internal set; }
            public string StandardError { get; internal set; }

            /// <summary>
            /// Started, finished on its own within the deadline, fully reaped and exited with 0.
            /// </summary>
            public bool Succeeded
            {
                get { return Started && !TimedOut && !Cancelled && TreeReaped && ExitCode == 0; }
            }
        }

        /// <summary>
        /// Handles a proxy run when args start with ProxyArgument: runs the named program under
        /// the given number of seconds, passes its output on to this process's own, and gives its
        /// exit code (1 when it did not start, ran out of time or was not reaped). Returns false,
        /// touching nothing, for any other arguments.
        /// </summary>
        public static bool TryRunProxy(string[] args, out int exitCode)
        {
            exitCode = 0;
            if (args == null || args.Length == 0 || args[0] == null
                || !args[0].StartsWith(ProxyArgument, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            int seconds;
            if (args.Length < 2
                || !int.TryParse(args[0].Substring(ProxyArgument.Length), out seconds) || seconds <= 0)
            {
                Console.Error.WriteLine("Usage: " + ProxyArgument + "seconds file [arguments...]");
                exitCode = 1;
                return true;
            }

            var arguments = new StringBuilder();
            for (int i = 2; i < args.Length; i++)
            {
                if (arguments.Length > 0) arguments.Append(' ');
                arguments.Append('"').Append(args[i].Replace("\"", "\\\"")).Append('"');
            }

            Result result = Run(new ProcessStartInfo(args[1], arguments.ToString()) { CreateNoWindow = true },
                TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(10));
            Console.Out.Write(result.StandardOutput);
            Console.Error.Write(result.StandardError);
            exitCode = result.Started && !result.TimedOut && result.TreeReaped ? result.ExitCode : 1;
            return true;
        }

        public static Result Run(ProcessStartInfo startInfo, TimeSpan timeout, TimeSpan reapTimeout)
        {
            return RunWithDeadline(startInfo, timeout, reapTimeout, null);
        }

        /// <summary>
        /// Runs the process until it exits, the timeout passes or cancel is signalled (cancel may
        /// be null). Output is always redirected and returned, even when the caller did not ask
        /// for it. A process that cannot be started gives a result with Started false.
        /// </summary>
        public static Result RunWithDeadline(ProcessStartInfo startInfo, TimeSpan timeout, TimeSpan reapTimeout, WaitHandle cancel)
        {
            if (startInfo == null)
                throw new ArgumentNullException("startInfo");

            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;

            var result = new Result { ExitCode = -1 };
            var output = new StringBuilder();
            var error = new StringBuilder();
            using (var exited = new ManualResetEvent(false))
            using (var outputClosed = new ManualResetEvent(false))
            using (var errorClosed = new ManualResetEvent(false))
            using (var process = new Process { StartInfo = startInfo, EnableRaisingEvents = true })
            {
                process.Exited += delegate { SetQuietly(exited); };
                process.OutputDataReceived += (sender, e) => Collect(output, outputClosed, e.Data);
                process.ErrorDataReceived += (sender, e) => Collect(error, errorClosed, e.Data);

                try
                {
                    if (!process.Start())
                        return result;
                }
                catch (Exception)
                {
                    // A missing or refused program is reported as not started.
                    return result;
                }
                result.Started = true;
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                WaitHandle[] waits = cancel == null
                    ? new WaitHandle[] { exited }
                    : new WaitHandle[] { exited, cancel };
                int signalled = WaitHandle.WaitAny(waits, timeout);
                if (signalled == WaitHandle.WaitTimeout)
                    result.TimedOut = true;
                else if (signalled == 1)
                    result.Cancelled = true;

                if (result.TimedOut || result.Cancelled)
                {
                    try { process.Kill(); } catch (Exception) { /* it may have exited meanwhile */ }
                }

                // One reap limit covers the exit and both pipes closing (waited one by one: a
                // WaitAll is refused on an STA thread).
                Stopwatch reap = Stopwatch.StartNew();
                result.TreeReaped = WaitWithin(exited, reapTimeout, reap)
                    && WaitWithin(outputClosed, reapTimeout, reap)
                    && WaitWithin(errorClosed, reapTimeout, reap);
                if (process.HasExited)
                    result.ExitCode = process.ExitCode;
                if (!result.TreeReaped)
                {
                    // Stop the readers so their late callbacks find nothing to write to.
                    try { process.CancelOutputRead(); process.CancelErrorRead(); } catch (Exception) { }
                }

                lock (output) result.StandardOutput = output.ToString();
                lock (error) result.StandardError = error.ToString();
            }
            return result;
        }

        private static bool WaitWithin(WaitHandle handle, TimeSpan limit, Stopwatch elapsed)
        {
            TimeSpan remaining = limit - elapsed.Elapsed;
            return handle.WaitOne(remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero);
        }

        private static void Collect(StringBuilder text, ManualResetEvent closed, string line)
        {
            if (line == null)
            {
                SetQuietly(closed);
                return;
            }
            lock (text) text.AppendLine(line);
        }

        private static void SetQuietly(ManualResetEvent handle)
        {
            // A callback may come after the run has returned and disposed its events.
            try { handle.Set(); } catch (ObjectDisposedException) { }
        }
    }
}
