/*
 * Runs an HttpListener on a free loopback port and records each request in Requests. It then
 * answers with the status code and JSON body that the supplied function picks for that request.
 * Requests are served one at a time on a background task until Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.SemanticSearch.Client.Tests
{
    /// <summary>Serves canned replies on 127.0.0.1 and records what the client sent.</summary>
    internal sealed class LoopbackServer : IDisposable
    {
        internal sealed class Received
        {
            public string Method;
            public string Path;
            public NameValueCollection Headers;
            public string Body;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Received, Tuple<int, string>> _reply;
        public readonly List<Received> Requests = new List<Received>();
        public readonly int Port;

        public LoopbackServer(Func<Received, Tuple<int, string>> reply)
        {
            _reply = reply;
            // Binding a TcpListener to port 0 lets the operating system pick a free port, which is
            // read back and released before the HttpListener claims it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener in Dispose makes the pending wait throw, and that ends the
                // loop.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var received = new Received
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.PathAndQuery,
                    Headers = context.Request.Headers,
                    Body = body
                };
                // The request is recorded before the reply function runs, so it appears in
                // Requests even if building the reply throws.
                lock (Requests) Requests.Add(received);
                var reply = _reply(received);
                // A null body is sent as empty, and the content length is set so the client reads
                // exactly these bytes.
                var bytes = Encoding.UTF8.GetBytes(reply.Item2 ?? string.Empty);
                context.Response.StatusCode = reply.Item1;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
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
