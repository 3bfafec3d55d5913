/*
 * Runs /bin/sh children through BoundedProcessRunner to check output and exit-code capture,
 * killing on deadline or on a cancel event, failure to start a missing program, and the proxy
 * entry point. Each run passes two time spans, and the result reports whether the process started,
 * timed out, was cancelled and had its tree reaped.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Dravobex.ContentCentral.Installation;
using Xunit;

namespace Dravobex.ContentCentral.Installation.Tests
{
	/// <summary>
	/// Child processes run as the services and installers run them (a shell stands in for their tools).
	/// </summary>
	public class BoundedProcessRunnerTests
	{
		private static ProcessStartInfo Shell(string script)
		{
			// The script goes inside double quotes as one -c argument, so scripts here must not
			// contain double quotes themselves.
			return new ProcessStartInfo("/bin/sh", "-c \"" + script + "\"") { CreateNoWindow = true };
		}

		[Fact]
		public void RunCapturesOutputAndExitCode()
		{
			// Exit code 3 makes Succeeded false even though the run finished well inside its
			// deadline.
			var result = BoundedProcessRunner.Run(Shell("echo out; echo err 1>&2; exit 3"), TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(10));

			Assert.True(result.Started);
			Assert.True(result.TreeReaped);
			Assert.False(result.TimedOut);
			Assert.Equal(3, result.ExitCode);
			Assert.Equal("out", result.StandardOutput.Trim());
			Assert.Equal("err", result.StandardError.Trim());
			Assert.False(result.Succeeded);
		}

		[Fact]
		public void ChildPastItsDeadlineOrCancelledIsKilled()
		{
			var watch = Stopwatch.StartNew();
			// exec swaps the shell for sleep, so the process killed at the one-second deadline is
			// the sleep itself.
			var timedOut = BoundedProcessRunner.Run(Shell("exec sleep 30"), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(10));
			Assert.True(timedOut.TimedOut);
			Assert.True(timedOut.TreeReaped);
			Assert.False(timedOut.Succeeded);

			using (var stop = new ManualResetEvent(false))
			{
				// The event is set after 500 ms while the deadline is 60 s, so the result is
				// Cancelled and not TimedOut.
				ThreadPool.QueueUserWorkItem(delegate { Thread.Sleep(500); stop.Set(); });
				var cancelled = BoundedProcessRunner.RunWithDeadline(Shell("exec sleep 30"), TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(10), stop);
				Assert.True(cancelled.Cancelled);
				Assert.False(cancelled.TimedOut);
				Assert.True(cancelled.TreeReaped);
			}
			// Under 20 s in total shows that neither run waited for its 30-second sleep.
			Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20));
		}

		[Fact]
		public void MissingProgramIsNotStartedAndProxyRunsOnlyItsOwnArguments()
		{
			Assert.False(BoundedProcessRunner.Run(new ProcessStartInfo("/nonexistent/tool"), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(1)).Started);

			int exitCode;
			// Arguments without the ProxyArgument prefix return false; with the prefix plus "30"
			// followed by a command, the command runs and its exit code 4 comes back.
			Assert.False(BoundedProcessRunner.TryRunProxy(new[] { "-i" }, out exitCode));
			Assert.True(BoundedProcessRunner.TryRunProxy(new[] { BoundedProcessRunner.ProxyArgument + "30", "/bin/sh", "-c", "exit 4" }, out exitCode));
			Assert.Equal(4, exitCode);
		}
	}
}
