/*
 * Starts the web application with its start script on a free loopback port for one test class, and
 * stops it with the stop script on disposal. The constructor walks up from the test binaries to
 * the application's host folder, picks the port, then runs the start script. Run passes each
 * script the port as its argument and a fresh temporary run folder through CC_WEB_RUN_DIR. A
 * failed start throws with the script output and whatever logs exist in the run folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Dravobex.ContentCentral.WebUI.Hosting.Tests
{
	/// <summary>
	/// The web application started as the README starts it (022's host/start.sh) on a free loopback port, with its run
	/// folder (nginx.conf, sockets, logs, event log) in a temporary folder; stopped again by host/stop.sh.
	/// </summary>
	public sealed class SiteHost : IDisposable
	{
		private readonly string hostFolder;
		private readonly string runFolder;

		public SiteHost()
		{
			string dir = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "022_DravobexContentCentralWebUI")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			hostFolder = Path.Combine(dir, "022_DravobexContentCentralWebUI", "host");
			runFolder = Path.Combine(Path.GetTempPath(), "ccweb-tests-" + Guid.NewGuid().ToString("N"));

			// Binding port 0 lets the system choose a free port, which is released at once so the
			// start script can bind it.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			BaseUrl = "http://127.0.0.1:" + Port + "/";

			string output;
			if (Run("start.sh", out output) != 0)
				throw new InvalidOperationException("host/start.sh failed: " + output + Log("mono.out") + Log("fastcgi.log") + Log("nginx-error.log"));
		}

		public int Port { get; private set; }

		public string BaseUrl { get; private set; }

		private int Run(string script, out string output)
		{
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(hostFolder, script) + " " + Port)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			start.EnvironmentVariables["CC_WEB_RUN_DIR"] = runFolder;
			using (Process process = Process.Start(start))
			{
				string stderr = null;
				// Standard error is gathered asynchronously while standard output is read to its
				// end, so neither pipe can fill and stall the script.
				process.ErrorDataReceived += (sender, e) => { if (e.Data != null) stderr += e.Data + "\n"; };
				process.BeginErrorReadLine();
				output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				output += stderr;
				return process.ExitCode;
			}
		}

		private string Log(string name)
		{
			string path = Path.Combine(runFolder, name);
			return File.Exists(path) ? "\n--- " + name + ":\n" + File.ReadAllText(path) : "";
		}

		public void Dispose()
		{
			string output;
			Run("stop.sh", out output);
			try
			{
				// A run folder that cannot be deleted is left behind rather than failing disposal.
				Directory.Delete(runFolder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
