/*
 * Sends real HTTP requests to the site that the SiteHost fixture starts once for the class. It
 * checks the liveness answer and the login page's React shell, and that with no database reachable
 * the classic login page ends on the error page rather than a compilation error.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Dravobex.ContentCentral.WebUI.Hosting.Tests
{
	/// <summary>
	/// The site as README's start command serves it, with SQL Server away (ConnectionInfo.xml names this machine).
	/// </summary>
	public class HostingTests : IClassFixture<SiteHost>
	{
		private readonly SiteHost host;

		public HostingTests(SiteHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// Blocks on each result with a fresh client. The body is read before the client is
		/// disposed, so callers use the returned response only for its status.
		/// </summary>
		private HttpResponseMessage Get(string path, out string body)
		{
			using (HttpClient client = new HttpClient())
			{
				HttpResponseMessage response = client.GetAsync(host.BaseUrl + path).Result;
				body = response.Content.ReadAsStringAsync().Result;
				return response;
			}
		}

		[Fact]
		public void HealthLiveAnswersThroughWebApi()
		{
			string body;
			HttpResponseMessage response = Get("api/react/health/live", out body);

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal("{\"status\":\"alive\"}", body);
		}

		[Fact]
		public void LoginPageIsTheReactShellWithTheSiteBase()
		{
			string body;
			HttpResponseMessage response = Get("Login.aspx", out body);

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Contains("<base href=\"/\">", body);
		}

		[Fact]
		public void ClassicLoginPageWithoutDatabaseShowsTheProductsErrorPage()
		{
			string body;
			HttpResponseMessage response = Get("Login.aspx?newui=false", out body);

			Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
			Assert.Contains("An Error Has Occurred", body);
			Assert.DoesNotContain("Compilation Error", body);
		}
	}
}
