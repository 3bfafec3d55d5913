using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Tests;
using Dravobex.ContentCentral.WebUI.Base;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Tests
{
	/// <summary>
	/// The web application's Web API as WebApiConfig joins it, served in memory. Each request runs inside an ASP.NET
	/// request of an application rooted at "/" (the test's folder) with the visitor's session and cookies, as the
	/// filters read them from HttpContext.Current. The business objects read the tests' in-memory database, which
	/// holds no licence; code that opens its own SqlConnection reaches a port of this machine where nothing listens.
	/// </summary>
	internal static class Api
	{
		public const string UnreachableSqlServer = "Data Source=127.0.0.1,1;Initial Catalog=CCTests;User ID=cc;Password=cc;Connect Timeout=2";

		public static readonly FakeDatabase Database;

		private static readonly HttpMessageInvoker Server;

		static Api()
		{
			AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".appId", "WebUITests");
			esConfigSettings.ConnectionInfo.Connections.Add(new esConnectionElement
			{
				Name = "Tests", Provider = "FakeDatabase", ProviderClass = "FakeDatabase", ConnectionString = UnreachableSqlServer
			});
			Database = FakeDatabase.Install();

			HttpConfiguration config = new HttpConfiguration();
			WebApiConfig.Register(config);
			config.EnsureInitialized();
			Server = new HttpMessageInvoker(new HttpServer(config));
		}

		/// <summary>Sends the request as the visitor (a new anonymous one when null) and reads the answer.</summary>
		public static Reply Send(HttpMethod method, string pathAndQuery, object body = null, Visitor visitor = null, Action<HttpRequestMessage> adjust = null)
		{
			HttpRequestMessage request = new HttpRequestMessage(method, "http://localhost/" + pathAndQuery);
			if (body != null)
				request.Content = new ByteArrayContent(body as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)))
				{
					Headers = { { "Content-Type", "application/json" } }
				};
			adjust?.Invoke(request);

			string[] path = pathAndQuery.Split(new[] { '?' }, 2);
			HttpContext context = new HttpContext(new SimpleWorkerRequest(path[0], path.Length > 1 ? path[1] : "", new StringWriter()));
			visitor = visitor ?? new Visitor();
			SessionStateUtility.AddHttpSessionStateToContext(context, (HttpSessionStateContainer)visitor.Session);
			if (visitor.AuthToken != null)
				context.Request.Cookies.Add(new HttpCookie("AuthToken", visitor.AuthToken));
			HttpContext.Current = context;
			try
			{
				return new Reply(Server.SendAsync(request, CancellationToken.None).Result);
			}
			finally
			{
				HttpContext.Current = null;
			}
		}
	}

	/// <summary>A browser with its ASP.NET session: anonymous, or signed in as the login writes it.</summary>
	internal sealed class Visitor
	{
		public readonly IHttpSessionState Session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"),
			new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);

		public string AuthToken;

		/// <summary>
		/// A signed-in user (the session's user id and auth token, the token's cookie); with a login row, the
		/// durable session row of this ASP.NET session is in the database as the login saves it.
		/// </summary>
		public static Visitor SignedIn(bool loginRow = true)
		{
			Visitor visitor = new Visitor();
			Guid token = Guid.NewGuid();
			Guid userId = Guid.NewGuid();
			visitor.Session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable] = (Guid?)userId;
			visitor.Session[WebSessionKeys.WebSession_AuthToken_Guid] = token;
			visitor.AuthToken = token.ToString();
			if (loginRow)
			{
				LoginSession row = new LoginSession();
				row.AddNew();
				row.Id = Guid.NewGuid();
				row.AspNetSessionId = visitor.Session.SessionID;
				row.UserId = userId;
				row.IsLoggedOutForOverLimit = false;
				Api.Database.Add(row);
			}
			return visitor;
		}
	}

	internal sealed class Reply
	{
		public readonly HttpStatusCode Status;
		public readonly HttpResponseMessage Response;
		public readonly JToken Body;

		public Reply(HttpResponseMessage response)
		{
			Response = response;
			Status = response.StatusCode;
			string text = response.Content == null ? "" : response.Content.ReadAsStringAsync().Result;
			Body = text.Length == 0 ? null : JToken.Parse(text);
		}

		/// <summary>The error code of the body (error.code, or code of the integration and connector errors).</summary>
		public string Code => (string)(Body?["error"]?["code"] ?? Body?["code"]);

		public override string ToString() => (int)Status + " " + Body;
	}
}
