/*
 * Serves canned JSON to a Gmail client on a loopback port chosen at run time. The constructor
 * finds a free port, starts an HttpListener on it and hands the accept loop to the thread pool.
 * Serve records each requested path and answers from the path table until Dispose closes the
 * listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.BusinessObjects.Google.Tests
{
    /// <summary>
    /// Answers GET requests on 127.0.0.1 with fixed JSON bodies by path, and records the paths asked for.
    /// </summary>
    internal sealed class FakeGmailServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _responses;

        public FakeGmailServer(Dictionary<string, string> responses)
        {
            _responses = responses;

            // Binding to port 0 lets the system choose a free port, and the probe is stopped so
            // the HttpListener can take that port over.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUri = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUri);
            _listener.Start();
            Task.Run(Serve);
        }

        public string BaseUri { get; }

        public List<string> RequestedPaths { get; } = new List<string>();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener in Dispose makes this await throw, which ends the loop.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var path = context.Request.Url.AbsolutePath;
                // Requests are recorded on a pool thread while the test reads the list, so each
                // addition is made under a lock.
                lock (RequestedPaths)
                {
                    RequestedPaths.Add(path);
                }

                var found = _responses.TryGetValue(path, out var body);
                // Paths missing from the table get a 404 status with a JSON error body.
                var bytes = Encoding.UTF8.GetBytes(found ? body : "{\"error\":{\"code\":404,\"message\":\"not found\"}}");
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
