/*
 * Adds CORS response headers that echo the request's Origin, so browser pages can call this WCF
 * web endpoint; nothing is added when no Origin header arrives. Both methods rely on the current
 * WCF operation context, so they only work inside a service call.
 */
using System.ServiceModel;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace Dravobex.ContentCentral.ContentDirector.Domain
{
    internal static class Http
    {
        /* --------------------------------------------------------------------------------------- */

        #region Methods

        public static void AddCorsResponseHeaderIfPermissible()
        {
            string origin = GetOperationContextOrigin();
            if (string.IsNullOrEmpty(origin)) { return; }

            WebHeaderCollection headers = WebOperationContext.Current.OutgoingResponse.Headers;
            headers.Add("Access-Control-Allow-Origin", origin);
            headers.Add("Access-Control-Allow-Methods", "POST,GET,OPTIONS");
            headers.Add("Access-Control-Allow-Headers", "*");
            // This answers the browser's Private Network Access preflight, which lets public pages
            // reach this local listener.
            headers.Add("Access-Control-Allow-Private-Network", "true");
        }

        private static string GetOperationContextOrigin()
        {
            var property =
                (HttpRequestMessageProperty)OperationContext.Current.IncomingMessageProperties[HttpRequestMessageProperty.Name];

            if (property == null) { return null; }

            return property.Headers["Origin"];
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */
    }
}
