using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http.Filters;

namespace Dravobex.ContentCentral.WebUI.Api.Filters
{
    /// <summary>
    /// External signing routes (api/react/external-signing) serve signers without an account:
    /// they run without session state and every response is private, never stored by a browser
    /// or proxy and never sent on as a referrer.
    /// </summary>
    public static class ExternalSigningRequestFilter
    {
        private const string RouteSegment = "/api/react/external-signing";

        /// <summary>
        /// True for the external signing API path, in any letter case.
        /// </summary>
        public static bool IsRoute(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            int index = path.IndexOf(RouteSegment, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return false;
            }
            int end = index + RouteSegment.Length;
            return end == path.Length || path[end] == '/';
        }

        /// <summary>
        /// Marks the response no-store and no-referrer; returns the same response.
        /// </summary>
        public static HttpResponseMessage PrivateResponse(HttpResponseMessage response)
        {
            if (response == null)
            {
                return null;
            }
            response.Headers.CacheControl = new CacheControlHeaderValue
            {
                NoStore = true,
                NoCache = true,
                Private = true
            };
            response.Headers.Pragma.Clear();
            response.Headers.Pragma.Add(new NameValueHeaderValue("no-cache"));
            response.Headers.Remove("Referrer-Policy");
            response.Headers.TryAddWithoutValidation("Referrer-Policy", "no-referrer");
            response.Headers.Remove("X-Content-Type-Options");
            response.Headers.TryAddWithoutValidation("X-Content-Type-Options", "nosniff");
            return response;
        }

    }

    /// <summary>
    /// Makes every response of the controller private (see ExternalSigningRequestFilter).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExternalSigningRequestFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            ExternalSigningRequestFilter.PrivateResponse(actionExecutedContext.Response);
        }
    }
}
