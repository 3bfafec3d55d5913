/*
 * Starts an HttpListener on a free loopback port and serves it from one background thread. That
 * thread reads each request whole, appends it to Requests under a lock, asks the handler for a
 * reply by path and writes it with the given content type. Disposing closes the listener, which
 * ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	/// <summary>
	/// An HTTP server on 127.0.0.1 for the outside services the code calls (the licence key set, Workday): it
	/// records each request and answers with what the handler returns for its path (404 for null).
	/// </summary>
	internal sealed class LocalServer : IDisposable
	{
		public sealed class Request
		{
			public string Url;
			public string Authorization;
			public string Body;
		}

		public readonly List<Request> Requests = new List<Request>();

		public readonly string BaseUrl;

		private readonly HttpListener listener = new HttpListener();

		public LocalServer(string contentType, Func<string, string> replyForPath)
		{
			// Binding a TcpListener to port 0 lets the OS choose a free port, which is read and
			// released so the HttpListener prefix can use the same number.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			this.BaseUrl = "http://127.0.0.1:" + port;
			this.listener.Prefixes.Add(this.BaseUrl + "/");
			this.listener.Start();
			new Thread(() =>
			{
				try
				{
					while (this.listener.IsListening)
					{
						HttpListenerContext context = this.listener.GetContext();
						Request request = new Request { Url = context.Request.Url.ToString(), Authorization = context.Request.Headers["Authorization"] };
						using (StreamReader reader = new StreamReader(context.Request.InputStream))
							request.Body = reader.ReadToEnd();
						string reply;
						// The handler runs inside the same lock as the append, so replies are
						// produced in the order requests are recorded. The lock also guards the
						// list, which tests read from their own thread.
						lock (this.Requests)
						{
							this.Requests.Add(request);
							reply = replyForPath(context.Request.Url.AbsolutePath);
						}
						byte[] body = Encoding.UTF8.GetBytes(reply ?? "");
						// Only a null reply gives a 404; any string, even an empty one, is sent as
						// a 200.
						context.Response.StatusCode = reply == null ? 404 : 200;
						context.Response.ContentType = contentType;
						context.Response.ContentLength64 = body.Length;
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				}
				catch (HttpListenerException) { }
				catch (ObjectDisposedException) { }
				catch (InvalidOperationException) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			// Closing the listener stops the serving loop, whose catch blocks swallow the listener
			// exceptions this can raise.
			this.listener.Close();
		}
	}
}
