// Stand-in for the vendor's licensing server, test-local on 127.0.0.1: it refuses every call
// (install registration: 404 not_registered; everything else: 401 unauthorized) and records what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.HealthService.Tests
{
    /// <summary>
    /// Each request is recorded in arrival order before its refusal is sent; Dispose closes the
    /// listener, which ends the serve loop.
    /// </summary>
    internal sealed class RefusingLicensingServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<KeyValuePair<string, string>> _requests = new List<KeyValuePair<string, string>>();

        public RefusingLicensingServer()
        {
            // Binding to port 0 lets the OS choose a free loopback port; the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            // The serve loop is not awaited, so the constructor returns as soon as the listener
            // has started.
            Task.Run(ServeAsync);
        }

        public string BaseUrl { get; }

        /// <summary>Path and body of each request received, in order.</summary>
        public List<KeyValuePair<string, string>> Requests
        {
            // A copy is returned under the lock, so callers can enumerate it while the serve loop
            // keeps appending.
            get { lock (_requests) return new List<KeyValuePair<string, string>>(_requests); }
        }

        private async Task ServeAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                // Once Dispose closes the listener, GetContextAsync throws, and the catch ends the
                // loop instead of faulting the task.
                try { context = await _listener.GetContextAsync(); }
                catch { return; }

                string path = context.Request.Url.AbsolutePath;
                // The body is read and recorded before the response is sent, so once a client has
                // its refusal, the request already appears in Requests.
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    string body = reader.ReadToEnd();
                    lock (_requests) _requests.Add(new KeyValuePair<string, string>(path, body));
                }

                // AbsolutePath leaves out the query string, so only the exact register path gets
                // 404 not_registered and every other path gets 401 unauthorized.
                bool register = path == "/api/install/register";
                byte[] answer = Encoding.UTF8.GetBytes(register
                    ? "{\"error\":\"not_registered\"}"
                    : "{\"error\":\"unauthorized\"}");
                context.Response.StatusCode = register ? 404 : 401;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
