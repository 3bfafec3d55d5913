/*
 * Exercises the Web API through the Api helper's in-memory server, with visitors either signed in
 * or anonymous, and checks status codes, error codes and headers. The test database holds no
 * licence and the SQL Server it names is unreachable. Many tests therefore prove that a request
 * passed its earlier checks by seeing it stop at the licence gate or at the database. The tests
 * show session and cookie checks before input checks, and input checks before the licence. Size,
 * media type and key checks come before routing or the database.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Dravobex.ContentCentral.ClaudeConnect;
using Dravobex.ContentCentral.WebUI.Base;
using Newtonsoft.Json;
using Xunit;

namespace Dravobex.ContentCentral.WebUI.Tests
{
	/// <summary>The API areas through the controllers as WebApiConfig joins them (see <see cref="Api"/>).</summary>
	public class ApiTests
	{
		/// <summary>
		/// This action needs a signed-in session, which makes it the probe for both the session
		/// filter and the MFA rule.
		/// </summary>
		private const string SecurityQuestions = "api/react/auth/security-questions/options";

		[Fact]
		public void The_session_filter_lets_through_only_a_signed_in_session_with_its_cookie_and_login_row()
		{
			// All three of these are refused with 401: an anonymous visitor, one signed in without
			// a login row, and one whose cookie differs from the session's token. Only the fully
			// signed-in visitor reads the options.
			Assert.Equal("UNAUTHORIZED", Api.Send(HttpMethod.Get, SecurityQuestions).Code);
			Assert.Equal("UNAUTHORIZED", Api.Send(HttpMethod.Get, SecurityQuestions, visitor: Visitor.SignedIn(loginRow: false)).Code);
			Visitor staleCookie = Visitor.SignedIn();
			staleCookie.AuthToken = Guid.NewGuid().ToString();
			Assert.Equal(HttpStatusCode.Unauthorized, Api.Send(HttpMethod.Get, SecurityQuestions, visitor: staleCookie).Status);

			Reply reply = Api.Send(HttpMethod.Get, SecurityQuestions, visitor: Visitor.SignedIn());
			Assert.Equal(HttpStatusCode.OK, reply.Status);
			Assert.NotEmpty(reply.Body["data"]["options"]);

			// While two-step set-up is owed, only the actions marked for it are reachable.
			Visitor mfaOwed = Visitor.SignedIn();
			// The options action is one of the marked ones, so it answers 200. Disabling MFA
			// answers 403 with MFA_SETUP_REQUIRED.
			mfaOwed.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
			Assert.Equal(HttpStatusCode.OK, Api.Send(HttpMethod.Get, SecurityQuestions, visitor: mfaOwed).Status);
			reply = Api.Send(HttpMethod.Post, "api/react/auth/mfa/disable", new { code = "123456" }, mfaOwed);
			Assert.Equal(HttpStatusCode.Forbidden, reply.Status);
			Assert.Equal("MFA_SETUP_REQUIRED", reply.Code);
		}

		[Fact]
		public void Login_checks_its_input_then_the_licence()
		{
			// A blank username and a missing password are refused with their messages before the
			// licence is looked at. Valid input then stops at LICENSE_BLOCKED with the status
			// Unactivated.
			Assert.Equal("Username is required", (string)Api.Send(HttpMethod.Post, "api/react/auth/login", new { username = " ", password = "pw" }).Body["error"]["message"]);
			Assert.Equal("Password is required", (string)Api.Send(HttpMethod.Post, "api/react/auth/login", new { username = "ann" }).Body["error"]["message"]);

			Reply reply = Api.Send(HttpMethod.Post, "api/react/auth/login", new { username = "ann", password = "pw" });
			Assert.Equal(HttpStatusCode.Forbidden, reply.Status);
			Assert.Equal("LICENSE_BLOCKED", reply.Code);
			Assert.Equal("Unactivated", (string)reply.Body["error"]["licenseState"]["status"]);

			// The session answer tells the signed-out browser the licence state.
			reply = Api.Send(HttpMethod.Get, "api/react/auth/session");
			Assert.False((bool)reply.Body["data"]["authenticated"]);
			Assert.False((bool)reply.Body["data"]["licenseState"]["mayRun"]);
		}

		[Fact]
		public void Liveness_answers_without_the_database_and_health_details_stay_behind_the_licence_gate()
		{
			// Liveness answers alive with no session and no database. Detailed health needs a
			// signed-in visitor and still stops at the licence gate.
			Reply live = Api.Send(HttpMethod.Get, "api/react/health/live");
			Assert.Equal(HttpStatusCode.OK, live.Status);
			Assert.Equal("alive", (string)live.Body["status"]);

			Reply health = Api.Send(HttpMethod.Get, "api/react/health", visitor: Visitor.SignedIn());
			Assert.Equal(HttpStatusCode.Forbidden, health.Status);
			Assert.Equal("LICENSE_BLOCKED", health.Code);
		}

		[Fact]
		public void The_handlers_answer_preflight_for_the_same_origin_only_and_honour_a_method_override_on_POST()
		{
			// A same-origin preflight gets that origin echoed back, with X-CC-Request left out of
			// the allowed headers. A foreign origin gets no allow-origin header at all.
			Reply same = Api.Send(HttpMethod.Options, "api/react/dashboard/items", adjust: request => request.Headers.Add("Origin", "http://localhost"));
			Assert.Equal(HttpStatusCode.OK, same.Status);
			Assert.Equal("http://localhost", same.Response.Headers.GetValues("Access-Control-Allow-Origin").Single());
			Assert.DoesNotContain("X-CC-Request", same.Response.Headers.GetValues("Access-Control-Allow-Headers").Single());

			Reply foreign = Api.Send(HttpMethod.Options, "api/react/dashboard/items", adjust: request => request.Headers.Add("Origin", "http://elsewhere.test"));
			Assert.False(foreign.Response.Headers.Contains("Access-Control-Allow-Origin"));

			// The override header turns this POST into the GET liveness call.
			Reply overridden = Api.Send(HttpMethod.Post, "api/react/health/live", new { }, adjust: request => request.Headers.Add("X-HTTP-Method-Override", "GET"));
			Assert.Equal("alive", (string)overridden.Body["status"]);
		}

		/// <summary>
		/// Every React area stands behind the licence gate: with no licence held, even a signed-in user gets the
		/// gate's refusal, which only comes once the route has found its controller action.
		/// </summary>
		[Theory]
		[InlineData("documents/3f2504e0-4f89-11d3-9a0c-0305e82c3301/doctype-options")]
		[InlineData("folders/catalogs")]
		[InlineData("search/doctypes")]
		[InlineData("queues/stats")]
		[InlineData("user/grid-display-settings")]
		[InlineData("dashboard/items")]
		[InlineData("admin/workflow/summary")]
		[InlineData("catalogs")]
		[InlineData("signature-definitions?docTypeId=3f2504e0-4f89-11d3-9a0c-0305e82c3301&documentId=3f2504e0-4f89-11d3-9a0c-0305e82c3302")]
		public void A_React_area_refuses_every_caller_while_no_licence_is_held(string route)
		{
			// Each route must give the same refusal body, including the gate's dialog kind, and
			// not just the status.
			Reply reply = Api.Send(HttpMethod.Get, "api/react/" + route, visitor: Visitor.SignedIn());
			Assert.Equal(HttpStatusCode.Forbidden, reply.Status);
			Assert.Equal("LICENSE_BLOCKED", reply.Code);
			Assert.Equal("unactivated", (string)reply.Body["error"]["licenseState"]["dialogKind"]);
		}

		[Fact]
		public void Export_queue_changes_over_64_KiB_are_refused_before_routing()
		{
			// About 70,000 characters is over the 64 KiB limit and answers 413. An empty id list
			// passes the size check and reaches the licence gate.
			Reply reply = Api.Send(HttpMethod.Post, "api/react/admin/workflow/export-queue/retry", new { ids = new[] { new string('x', 70000) } });
			Assert.Equal(HttpStatusCode.RequestEntityTooLarge, reply.Status);
			Assert.Equal("export_queue_request_too_large", reply.Code);

			Assert.Equal("LICENSE_BLOCKED", Api.Send(HttpMethod.Post, "api/react/admin/workflow/export-queue/retry", new { ids = new string[0] }).Code);
		}

		[Fact]
		public void External_signing_answers_no_preflight_and_keeps_every_answer_private()
		{
			// Preflight is refused with 405 and no allow-origin header. Even the licence refusal
			// carries no-store caching and a no-referrer policy.
			Reply preflight = Api.Send(HttpMethod.Options, "api/react/external-signing/exchange", adjust: request => request.Headers.Add("Origin", "http://localhost"));
			Assert.Equal(HttpStatusCode.MethodNotAllowed, preflight.Status);
			Assert.False(preflight.Response.Headers.Contains("Access-Control-Allow-Origin"));

			Reply exchange = Api.Send(HttpMethod.Post, "api/react/external-signing/exchange", new { token = "t" });
			Assert.Equal("LICENSE_BLOCKED", exchange.Code);
			Assert.True(exchange.Response.Headers.CacheControl.NoStore);
			Assert.Equal("no-referrer", exchange.Response.Headers.GetValues("Referrer-Policy").Single());
		}

		[Fact]
		public void Integrations_v1_refuse_a_missing_or_malformed_key_and_stop_a_well_formed_one_at_the_database()
		{
			// No key gives 401 with a Bearer challenge, and the body's request id is echoed in
			// X-Request-Id. A key of the wrong shape fails authentication.
			Reply missing = Api.Send(HttpMethod.Get, "api/integrations/v1/capabilities");
			Assert.Equal(HttpStatusCode.Unauthorized, missing.Status);
			Assert.Equal("integration_authentication_required", missing.Code);
			Assert.Equal("Bearer", missing.Response.Headers.WwwAuthenticate.Single().Scheme);
			Assert.Equal((string)missing.Body["requestId"], missing.Response.Headers.GetValues("X-Request-Id").Single());

			Reply malformed = Api.Send(HttpMethod.Get, "api/integrations/v1/capabilities", adjust: request => request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", "ccapi_not-a-key"));
			Assert.Equal("integration_authentication_failed", malformed.Code);

			// A key of the accepted shape passes the format check, so the lookup reaches the
			// unreachable SQL Server and ends in a 500.
			Reply unreachable = Api.Send(HttpMethod.Get, "api/integrations/v1/capabilities",
				adjust: request => request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", "ccapi_0123456789abcdef01234567_" + new string('A', 43)));
			Assert.Equal(HttpStatusCode.InternalServerError, unreachable.Status);
			Assert.Equal("integration_internal_error", unreachable.Code);

			// A body that is not JSON is refused before the key is looked at, and no preflight is answered.
			Reply notJson = Api.Send(HttpMethod.Post, "api/integrations/v1/document-exports", adjust: request => request.Content = new StringContent("x", Encoding.UTF8, "text/plain"));
			Assert.Equal(HttpStatusCode.UnsupportedMediaType, notJson.Status);
			Assert.Equal(HttpStatusCode.MethodNotAllowed, Api.Send(HttpMethod.Options, "api/integrations/v1/capabilities").Status);
		}

		[Fact]
		public void The_connector_bridge_answers_only_a_correctly_signed_request_once_and_that_one_stops_at_the_database()
		{
			using (ConnectorSettings settings = new ConnectorSettings())
			{
				// The body binds the request to the unreachable database through the bridge key.
				// The proof signs the method, path, time, nonce and body with that same key.
				byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
				{
					GrantId = Guid.NewGuid(), UserId = Guid.NewGuid(), ClientId = "claude",
					TargetBinding = ConnectorProtocol.DatabaseTargetBinding(settings.BridgeKey, "127.0.0.1,1", "CCTests"),
					Arguments = new { }
				}));
				long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				string nonce = Guid.NewGuid().ToString("N");
				string proof = ConnectorProtocol.CreateProof(settings.BridgeKey, "POST", "/api/claude/internal/grant-status", now, nonce, body);
				Action<HttpRequestMessage> signed = request =>
				{
					request.Headers.Add("X-ContentCentral-Connector-Nonce", nonce);
					request.Headers.Add("X-ContentCentral-Connector-Time", now.ToString());
					request.Headers.Add("X-ContentCentral-Connector-Proof", proof);
				};

				// A body other than the signed one gets 404 without spending the nonce. The
				// matching request is then accepted and stops at the database with 503, and a
				// replay with the same nonce gets 404.
				Assert.Equal(HttpStatusCode.NotFound, Api.Send(HttpMethod.Post, "api/claude/internal/grant-status", Encoding.UTF8.GetBytes("{}"), adjust: signed).Status);
				Reply accepted = Api.Send(HttpMethod.Post, "api/claude/internal/grant-status", body, adjust: signed);
				Assert.Equal(HttpStatusCode.ServiceUnavailable, accepted.Status);
				Assert.Equal("temporarily_unavailable", (string)accepted.Body["status"]);
				Assert.Equal(HttpStatusCode.NotFound, Api.Send(HttpMethod.Post, "api/claude/internal/grant-status", body, adjust: signed).Status);
			}
		}
	}
}
