using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain
{
    internal static class Http
    {
        /// <summary>
        /// Echoes the caller's Origin back in the CORS response headers, but only for a
        /// configured Content Central server origin. For an unrecognized origin no CORS
        /// headers are emitted at all, so the browser blocks read access to the response.
        /// </summary>
        public static void AddCorsResponseHeaderIfPermissible()
        {
            string origin = GetOperationContextOrigin();
            // No Origin header means no cross-origin browser request to answer, so no CORS headers
            // are added.
            if (String.IsNullOrEmpty(origin)) return;
            // Both Trusted and LearnedNow pass. Only Blocked suppresses the headers.
            if (TrustedOriginRegistry.CheckOrigin(origin) ==
                TrustedOriginRegistry.OriginCheckResult.Blocked) return;

            WebHeaderCollection headers = WebOperationContext.Current.OutgoingResponse.Headers;
            // The exact caller origin is echoed rather than "*", so only that one origin can read
            // the response.
            headers.Add("Access-Control-Allow-Origin", origin);
            headers.Add("Access-Control-Allow-Methods", "POST,GET,OPTIONS");
            headers.Add("Access-Control-Allow-Headers", "*");
            // Lets a public page authorized to reach localhost perform the actual request
            // instead of failing at the preflight step.
            headers.Add("Access-Control-Allow-Private-Network", "true");
        }

        /// <summary>
        /// Gate for non-browser callers (which ignore CORS response headers): the caller's
        /// Origin (or, failing that, Referer) must belong to a configured Content Central
        /// server. A request from an origin that is not yet provisioned is rejected while
        /// the local user is asked to approve it.
        /// </summary>
        public static bool IsCallerOriginPermissible()
        {
            // Unlike the CORS path, a missing Origin falls back to Referer, and having neither is
            // rejected outright.
            string callerUrl = GetCallerOriginUrl();
            if (String.IsNullOrEmpty(callerUrl)) return false;
            return TrustedOriginRegistry.CheckOrigin(callerUrl) !=
                TrustedOriginRegistry.OriginCheckResult.Blocked;
        }

        private static string GetCallerOriginUrl()
        {
            WebHeaderCollection headers = GetOperationContextRequestHeaders();
            if (headers == null) return null;
            // Browsers send Origin on cross-origin requests; Referer covers clients that send only
            // a page URL.
            string origin = headers["Origin"];
            if (!String.IsNullOrEmpty(origin)) return origin;
            return headers["Referer"];
        }

        private static string GetOperationContextOrigin()
        {
            WebHeaderCollection headers = GetOperationContextRequestHeaders();
            return (headers == null) ? null : headers["Origin"];
        }

        /// <summary>
        /// Returns null outside a WCF operation or for a non-HTTP binding, so callers treat that as
        /// "no header".
        /// </summary>
        private static WebHeaderCollection GetOperationContextRequestHeaders()
        {
            OperationContext context = OperationContext.Current;
            if (context == null) return null;

            MessageProperties messageProperties = context.IncomingMessageProperties;
            if (messageProperties == null) return null;

            Object rawProperty;
            if (!messageProperties.TryGetValue(HttpRequestMessageProperty.Name, out rawProperty)) return null;

            // The property bag is untyped, so a value of another type is handled as absent rather
            // than cast.
            HttpRequestMessageProperty requestProperty = rawProperty as HttpRequestMessageProperty;
            return (requestProperty == null) ? null : requestProperty.Headers;
        }
    }
}
