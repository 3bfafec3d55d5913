/*
 * Serves the React client's AI Connections page under api/react/ai-connections. It reports
 * connector status and the user's connections, lets an administrator switch the connector on or
 * off, loads and decides pending connection consent requests, and revokes a connection. Persistent
 * state lives in a new ClaudeConnectionStore per request, and settings come from
 * ClaudeConnectorConfiguration. Changing policy and deciding consent also pass
 * RequireRecentSignIn, which checks HTTPS and a recent sign-in stored in the session. Exceptions
 * are caught and turned into coded error responses, mostly 503 CONNECTOR_UNAVAILABLE.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Services;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/ai-connections")]
    public sealed class AIConnectionsController : ReactApiController
    {
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Status()
        {
            var user = GetCurrentUser();
            if (user == null)
            {
                return UnauthorizedError();
            }
            // Guests and integration backing-service accounts are refused before any store access;
            // user.Id.Value assumes a signed-in user has an id.
            if (user.IsGuest || new IntegrationClientManager().IsBackingServiceUser(user.Id.Value))
            {
                return ForbiddenError("Connect your AI app using a personal Content Central account.");
            }
            try
            {
                var config = ClaudeConnectorConfiguration.Read();
                if (config == null)
                {
                    return Success(new
                    {
                        available = false,
                        enabled = false,
                        running = false,
                        administrator = user.IsAdministrator(),
                        connections = new object[0],
                        mcpEndpoint = (string)null
                    });
                }
                var store = new ClaudeConnectionStore();
                // running comes from a live probe of the local listener and is reported separately
                // from the stored enabled flag, so both can disagree.
                var running = await IsReadyAsync(config);
                return Success(new
                {
                    available = true,
                    enabled = store.IsEnabled(),
                    administrator = user.IsAdministrator(),
                    running = running,
                    connections = store.List(user.Id.Value),
                    mcpEndpoint = new Uri(config.PublicApplication, "api/claude/mcp").AbsoluteUri
                });
            }
            catch (Exception)
            {
                return Error(
                    "CONNECTOR_UNAVAILABLE",
                    "AI Connections setup is unavailable. Contact your Content Central administrator.",
                    HttpStatusCode.ServiceUnavailable);
            }
        }

        [HttpPost]
        [Route("policy")]
        public async Task<IHttpActionResult> Policy([FromBody] ConnectorPolicyRequest request)
        {
            var user = GetCurrentUser();
            // The administrator check runs before the sign-in recency check, so non-administrators
            // get a plain forbidden error without any session check.
            if (user == null || !user.IsAdministrator())
            {
                return ForbiddenError("Only an administrator can change AI Connections settings.");
            }
            var recentPolicyError = RequireRecentSignIn();
            if (recentPolicyError != null)
            {
                return recentPolicyError;
            }
            try
            {
                var config = ClaudeConnectorConfiguration.Read();
                // A missing body and a missing configuration both produce the same
                // CONNECTOR_NOT_CONFIGURED error.
                if (request == null || config == null)
                {
                    return Error("CONNECTOR_NOT_CONFIGURED", "Complete AI Connections installation setup first.", HttpStatusCode.BadRequest);
                }
                // Only enabling needs a ready connector; disabling skips the probe so the
                // connector can still be turned off while its service is down.
                if (request.Enabled && !await IsReadyAsync(config))
                {
                    return Error("CONNECTOR_NOT_READY", "AI Connections is not ready. Review its service in Configuration Manager.", HttpStatusCode.ServiceUnavailable);
                }
                new ClaudeConnectionStore().SetEnabled(request.Enabled, user.Id.Value);
                return Success(new { enabled = request.Enabled });
            }
            catch (Exception)
            {
                return Error("CONNECTOR_UNAVAILABLE", "Content Central could not change AI Connections settings.", HttpStatusCode.ServiceUnavailable);
            }
        }

        [HttpGet]
        [Route("consent")]
        public IHttpActionResult Consent(string request)
        {
            try
            {
                var store = new ClaudeConnectionStore();
                if (!store.IsEnabled())
                {
                    return ForbiddenError("AI Connections is disabled.");
                }
                // The store returns null for an unknown or already-consumed request, and throws
                // ArgumentException for a request value it rejects; both become 404.
                var summary = store.ReadConsent(request);
                return summary == null
                    ? NotFoundError("The connection request expired or was already used.")
                    : Success(summary);
            }
            catch (ArgumentException)
            {
                return NotFoundError("The connection request is unavailable.");
            }
            catch (Exception)
            {
                return Error("CONNECTOR_UNAVAILABLE", "Content Central could not load this connection request.", HttpStatusCode.ServiceUnavailable);
            }
        }

        [HttpPost]
        [Route("consent")]
        public IHttpActionResult Decide([FromBody] ConnectorConsentRequest request)
        {
            var user = GetCurrentUser();
            if (user == null)
            {
                return UnauthorizedError();
            }
            if (user.IsGuest || new IntegrationClientManager().IsBackingServiceUser(user.Id.Value))
            {
                return ForbiddenError("Connect your AI app using a personal Content Central account.");
            }
            var recentConsentError = RequireRecentSignIn();
            if (recentConsentError != null)
            {
                return recentConsentError;
            }
            try
            {
                if (request == null) return BadRequest();
                var config = ClaudeConnectorConfiguration.Read();
                if (config == null)
                {
                    return Error("CONNECTOR_UNAVAILABLE", "AI Connections is unavailable.", HttpStatusCode.BadRequest);
                }
                var store = new ClaudeConnectionStore();
                // The store returns a query string for the authorize redirect; approval and denial
                // both produce one, so the client always continues the OAuth flow.
                var returned = request.Approve
                    ? store.ApproveConsent(request.Request, user.Id.Value)
                    : store.DenyConsent(request.Request, user.Id.Value);
                // HttpUtility.ParseQueryString puts segments without '=' under a null key, which
                // the filter below drops. Example: returned "code=abc&state=xyz" with request "r1"
                // yields pairs code=abc, state=xyz, cc_consent=r1.
                var parameters = System.Web.HttpUtility.ParseQueryString(returned);
                parameters["cc_consent"] = request.Request;
                var query = parameters.AllKeys.Where(key => key != null).Select(key => new { name = key, value = parameters[key] }).ToArray();
                return Success(new { returnUrl = new Uri(config.PublicApplication, "api/claude/oauth/authorize").AbsoluteUri, query = query });
            }
            catch (ArgumentException)
            {
                return NotFoundError("The connection request is unavailable.");
            }
            catch (ClaudeConnectionLimitException)
            {
                return Error("CONNECTION_LIMIT", "Disconnect an existing AI connection before adding another.", HttpStatusCode.BadRequest);
            }
            catch (InvalidOperationException)
            {
                return NotFoundError("The connection request expired or was already used.");
            }
            catch (Exception)
            {
                return Error("CONNECTOR_UNAVAILABLE", "Content Central could not complete the connection request.", HttpStatusCode.ServiceUnavailable);
            }
        }

        [HttpPost]
        [Route("{id:guid}/revoke")]
        public IHttpActionResult Revoke(Guid id)
        {
            var user = GetCurrentUser();
            if (user == null)
            {
                return UnauthorizedError();
            }
            try
            {
                new ClaudeConnectionStore().Revoke(user.Id.Value, id);
                return Success(new { revoked = true });
            }
            catch (Exception)
            {
                return Error("CONNECTOR_UNAVAILABLE", "Content Central could not disconnect this connection.", HttpStatusCode.ServiceUnavailable);
            }
        }
        /// <summary>
        /// Returns null when both checks pass, otherwise an error result that callers return
        /// unchanged.
        /// </summary>
        private IHttpActionResult RequireRecentSignIn()
        {
            if (!IntegrationTransportSecurity.IsSecure(Request))
            {
                return ForbiddenError("Open Content Central using HTTPS before connecting your AI app.");
            }

            // The as cast yields null when the session has no entry or holds another type, and
            // IsRecent decides how null is treated. The allowed window passed to it is 15 minutes.
            var signedInAt = Context.Session[WebSessionKeys.WebSession_RecentSensitiveAuthenticationUtc_DateTime] as DateTime?;
            if (!IntegrationRecentAuthenticationPolicy.IsRecent(
                signedInAt,
                DateTime.UtcNow,
                TimeSpan.FromMinutes(15)))
            {
                return Error("RECENT_AUTHENTICATION_REQUIRED", "Sign in again before connecting your AI app or changing its settings.", HttpStatusCode.Forbidden);
            }
            return null;
        }

        private static async Task<bool> IsReadyAsync(ClaudeConnectorConfiguration config)
        {
            try
            {
                using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false, UseProxy = false }))
                {
                    // A two-second limit keeps the status and policy calls from hanging on a
                    // stalled listener; the resulting timeout exception is caught below and
                    // reported as not ready.
                    client.Timeout = TimeSpan.FromSeconds(2);
                    using (var request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1:" + config.ListenPort + "/metadata"))
                    {
                        request.Headers.Add("X-ContentCentral-Connector-Proxy-Key", config.BridgeKey);
                        // ResponseHeadersRead completes once headers arrive, so the body is never
                        // read; only the status code matters.
                        using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                        {
                            return response.IsSuccessStatusCode;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Request body for Policy; a body that omits Enabled binds to false and so disables the
    /// connector.
    /// </summary>
    public sealed class ConnectorPolicyRequest
    {
        public bool Enabled { get; set; }
    }

    public sealed class ConnectorConsentRequest
    {
        /// <summary>
        /// Consent request identifier, the same value Consent takes as a query parameter and that
        /// Decide echoes back as cc_consent.
        /// </summary>
        public string Request { get; set; }
        public bool Approve { get; set; }
    }
}
