/*
 * Authenticates integration API requests, checks their scopes and turns their failures into a
 * single error body. IntegrationAuthFilterAttribute reads the Bearer key and, on success, stores
 * the client's principal in the request properties. IntegrationScopeAttribute later reads that
 * principal to check the action's scopes. IntegrationExceptionFilterAttribute maps unhandled
 * exceptions to 400 or 500. Every error goes through IntegrationRequest.Error, which reuses the
 * request id stored on the request, so the body's RequestId and the X-Request-Id header match for
 * the whole request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.WebUI.Api.Models;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// Shared pieces of the integration API filters: the request properties the controllers read
    /// and the error body they answer with.
    /// </summary>
    internal static class IntegrationRequest
    {
        public const string RequestIdProperty = "ContentCentral.RequestId";
        public const string PrincipalProperty = "ContentCentral.IntegrationPrincipal";

        /// <summary>
        /// Returns the id already stored on the request. Otherwise it creates one in "N" format (32
        /// hex digits, no hyphens) and stores it, so later calls in the same request get the same
        /// id.
        /// </summary>
        public static string EnsureRequestId(HttpRequestMessage request)
        {
            object value;
            // A value under the key that is not a string is replaced by a new id.
            if (request.Properties.TryGetValue(RequestIdProperty, out value) && value is string)
            {
                return (string)value;
            }
            string id = Guid.NewGuid().ToString("N");
            request.Properties[RequestIdProperty] = id;
            return id;
        }

        /// <summary>
        /// Details is always an empty dictionary. The X-Request-Id header carries the same id as
        /// the body's RequestId.
        /// </summary>
        public static HttpResponseMessage Error(HttpRequestMessage request, HttpStatusCode status, string code, string message, bool retryable)
        {
            string id = EnsureRequestId(request);
            var response = request.CreateResponse(status, new IntegrationErrorResponse
            {
                RequestId = id,
                Code = code,
                Message = message,
                Retryable = retryable,
                Details = new Dictionary<string, object>()
            });
            response.Headers.TryAddWithoutValidation("X-Request-Id", id);
            return response;
        }
    }

    /// <summary>
    /// Authenticates an integration client by the API key in "Authorization: Bearer &lt;key&gt;"
    /// and stores its principal on the request for the controllers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class IntegrationAuthFilterAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var request = actionContext.Request;
            // The id is fixed before any check, so each rejection below and any later code read
            // one id.
            IntegrationRequest.EnsureRequestId(request);

            AuthenticationHeaderValue authorization = request.Headers.Authorization;
            // The scheme is compared ignoring case. A missing, other-scheme or blank key is
            // rejected before the authenticator is called.
            if (authorization == null
                || !string.Equals(authorization.Scheme, "Bearer", StringComparison.OrdinalIgnoreCase)
                || string.IsNullOrWhiteSpace(authorization.Parameter))
            {
                actionContext.Response = Unauthorized(request, "integration_authentication_required", "Send the API key as a Bearer token.");
                return;
            }

            // The key is trimmed and the current UTC time is passed to Authenticate.
            IntegrationAuthenticationResult result = new IntegrationClientAuthenticator().Authenticate(authorization.Parameter.Trim(), DateTime.UtcNow);
            switch (result.Status)
            {
                case IntegrationAuthenticationStatus.Success:
                    // The principal is stored only on success. Without it,
                    // IntegrationScopeAttribute answers 403.
                    request.Properties[IntegrationRequest.PrincipalProperty] = result.Principal;
                    return;
                case IntegrationAuthenticationStatus.Revoked:
                    actionContext.Response = Unauthorized(request, "integration_key_revoked", "This API key has been revoked.");
                    return;
                case IntegrationAuthenticationStatus.Expired:
                    actionContext.Response = Unauthorized(request, "integration_key_expired", "This API key has expired.");
                    return;
                case IntegrationAuthenticationStatus.DatabaseUpgradeRequired:
                    // The only rejection here that is retryable. It answers 503 and, because it
                    // does not go through Unauthorized, carries no WWW-Authenticate header.
                    actionContext.Response = IntegrationRequest.Error(request, HttpStatusCode.ServiceUnavailable,
                        "database_upgrade_required", "The Content Central database must be upgraded before integrations can connect.", true);
                    return;
                // Any other status, including ones added to the enum later, is a generic 401.
                default:
                    actionContext.Response = Unauthorized(request, "integration_authentication_failed", "The API key is not valid.");
                    return;
            }
        }

        /// <summary>
        /// Builds a non-retryable 401 with a "WWW-Authenticate: Bearer" challenge.
        /// </summary>
        private static HttpResponseMessage Unauthorized(HttpRequestMessage request, string code, string message)
        {
            var response = IntegrationRequest.Error(request, HttpStatusCode.Unauthorized, code, message, false);
            response.Headers.WwwAuthenticate.Add(new AuthenticationHeaderValue("Bearer"));
            return response;
        }
    }

    /// <summary>
    /// Requires the authenticated integration client to hold the named scope.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class IntegrationScopeAttribute : AuthorizationFilterAttribute
    {
        public IntegrationScopeAttribute(string scope)
        {
            Scope = scope;
        }

        public string Scope { get; private set; }

        /// <summary>
        /// Lets several scopes be stacked on one action. Each attribute checks its own scope, so
        /// the client must hold all of them.
        /// </summary>
        public override bool AllowMultiple
        {
            get { return true; }
        }

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            object value;
            // Reads the principal the auth filter stored. A missing entry or a value of another
            // type gives null.
            var principal = actionContext.Request.Properties.TryGetValue(IntegrationRequest.PrincipalProperty, out value)
                ? value as IntegrationPrincipal
                : null;
            // No principal is answered the same way as a missing scope: 403, not 401.
            if (principal == null || !principal.HasScope(Scope))
            {
                actionContext.Response = IntegrationRequest.Error(actionContext.Request, HttpStatusCode.Forbidden,
                    "integration_scope_required", "This connection does not have the " + Scope + " scope.", false);
            }
        }
    }

    /// <summary>
    /// Turns an exception an integration action did not handle into the integration error body:
    /// request errors (ArgumentException) as 400, everything else logged and answered 500.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class IntegrationExceptionFilterAttribute : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            Exception exception = actionExecutedContext.Exception;
            var request = actionExecutedContext.Request;
            // The is-check also matches subclasses such as ArgumentNullException. The exception's
            // message is sent to the client.
            if (exception is ArgumentException)
            {
                actionExecutedContext.Response = IntegrationRequest.Error(request, HttpStatusCode.BadRequest,
                    "invalid_request", exception.Message, false);
                return;
            }

            // A failure while logging is swallowed, so the 500 response below is still set.
            try
            {
                LogHelper.Log(exception);
            }
            catch
            {
            }
            // The client gets a fixed message, never the exception text, and is told it may retry.
            actionExecutedContext.Response = IntegrationRequest.Error(request, HttpStatusCode.InternalServerError,
                "integration_internal_error", "Content Central could not complete the request.", true);
        }
    }
}
