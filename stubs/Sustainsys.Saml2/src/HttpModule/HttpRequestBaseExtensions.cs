// Stand-in for Sustainsys.Saml2's ASP.NET glue: request data from an HttpRequestBase, and a command result applied to the response.
using System.Web;
using Sustainsys.Saml2.WebSso;

namespace Sustainsys.Saml2.HttpModule
{
    public static class HttpRequestBaseExtensions
    {
        public static HttpRequestData ToHttpRequestData(this HttpRequestBase requestBase, string modulePath)
        {
            return new HttpRequestData(requestBase.HttpMethod, requestBase.Url);
        }
    }

    public static class CommandResultExtensions
    {
        public static void Apply(this CommandResult commandResult, HttpResponseBase response, bool emitSameSiteCookies, string modulePath)
        {
            response.StatusCode = (int)commandResult.HttpStatusCode;
            if (commandResult.Location != null)
                response.RedirectLocation = commandResult.Location.OriginalString;
        }
    }
}
