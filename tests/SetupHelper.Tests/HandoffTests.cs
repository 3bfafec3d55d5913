/*
 * Checks that the setup helper's InstallerDiagnosticHandoff reads the licence handoff file, sends
 * its auth token as a Bearer header with the attempt id in the body, and saves the reply as
 * report-authorization.json. Requests for the diagnostics host are routed by a registered
 * WebRequest prefix to an HttpListener on a free loopback port, and one background thread answers
 * a single request. The test keeps any existing handoff file and restores or deletes it
 * afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Dravobex.DiagnosticsIntegration;
using Xunit;

namespace SetupHelper.Tests
{
	/// <summary>The installer-diagnostics authorization reads the licence handoff the Health Service writes.</summary>
	public class HandoffTests
	{
		/// <summary>Sends the helper's requests for the diagnostics host to a server on this machine.</summary>
		private sealed class LoopbackCreator : IWebRequestCreate
		{
			/// <summary>
			/// Base URL of the loopback server, set by the test before the helper sends anything.
			/// </summary>
			internal string Address;

			public WebRequest Create(Uri uri)
			{
				// Keeps the request path and swaps scheme, host and port for the loopback base.
				return WebRequest.CreateHttp(Address + uri.AbsolutePath.TrimStart('/'));
			}
		}

		private static readonly LoopbackCreator Loopback = new LoopbackCreator();

		static HandoffTests()
		{
			// The static constructor runs once, before the first test in this class, so every
			// WebRequest.Create for a URI under this prefix goes through Loopback.
			WebRequest.RegisterPrefix("https://diagnostics.example/", Loopback);
		}

		[Fact]
		public void The_access_token_the_Health_Service_hands_off_authorizes_the_report()
		{
			string handoff = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				"Dravobex", "Diagnostics", "license-handoff.bin");
			byte[] saved = File.Exists(handoff) ? File.ReadAllBytes(handoff) : null;
			string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			// Binding port 0 lets the system choose a free port, which is released at once for
			// HttpListener to take.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Loopback.Address = "http://127.0.0.1:" + port + "/";
			HttpListener server = new HttpListener();
			server.Prefixes.Add(Loopback.Address);
			server.Start();
			try
			{
				string authorization = null, body = null;
				Thread answer = new Thread(() =>
				{
					try
					{
						// Blocks until the one request arrives; closing the server in the finally
						// block ends the wait with one of the exceptions caught below.
						HttpListenerContext context = server.GetContext();
						authorization = context.Request.Headers["Authorization"];
						using (StreamReader reader = new StreamReader(context.Request.InputStream))
							body = reader.ReadToEnd();
						byte[] reply = Encoding.UTF8.GetBytes("{\"report\":\"allowed\"}");
						context.Response.OutputStream.Write(reply, 0, reply.Length);
						context.Response.Close();
					}
					catch (HttpListenerException)
					{
						// No request came before the server was closed.
					}
					catch (ObjectDisposedException)
					{
					}
				});
				answer.Start();

				// The payload exactly as the Health Service's licence manager writes it.
				DiagnosticsLicenseHandoff.Write(Encoding.UTF8.GetBytes(
					"{\"version\":1,\"licenseKey\":\"placeholder\",\"authToken\":\"token-123\",\"deviceId\":\"d\",\"userName\":\"m\"}"));
				// A fresh attempt id lets the body check show this call's id was sent.
				Guid attempt = Guid.NewGuid();
				Host.Call<object>(typeof(Program).Assembly.GetType("SetupHelper.InstallerDiagnosticHandoff"),
					"CaptureAuthorization", directory, attempt);
				// Joining first makes the captured header and body safe to read; false means no
				// request came within ten seconds.
				Assert.True(answer.Join(TimeSpan.FromSeconds(10)));

				Assert.Equal("Bearer token-123", authorization);
				Assert.Contains(attempt.ToString("D"), body);
				Assert.Equal("{\"report\":\"allowed\"}", File.ReadAllText(Path.Combine(directory, "report-authorization.json")));
			}
			finally
			{
				server.Close();
				Directory.Delete(directory, true);
				if (saved == null)
					File.Delete(handoff);
				else
					File.WriteAllBytes(handoff, saved);
			}
		}
	}
}
