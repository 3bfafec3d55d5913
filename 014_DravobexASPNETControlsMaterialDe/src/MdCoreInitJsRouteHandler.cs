/*
 * Serves a generated JavaScript snippet that defines a global md object with the current culture's
 * decimal and group separators. The class is its own route handler and HTTP handler, so routing
 * hands the same instance to each request. The culture is set through
 * MaterialDesignPage.InitializeCultureInternal before CultureInfo.CurrentCulture is read.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System.Globalization;
using System.Web;
using System.Web.Routing;
using System.Web.SessionState;

namespace Dravobex.ASPNET.Controls.MaterialDesign
{
    class MdCoreInitJsRouteHandler : IRouteHandler, IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Reuse works because the handler keeps no per-request fields.
        /// </summary>
        public bool IsReusable { get { return true; } }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return this;
        }

        public void ProcessRequest(HttpContext context)
        {
            this.ServeDynamicContent(context);
        }

        private bool ServeDynamicContent(HttpContext context)
        {
            // Has to come first; otherwise the separators come from the thread's default culture.
            MaterialDesignPage.InitializeCultureInternal();

            HttpResponse response = context.Response;
            NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            // We can't JSON serialize NumberDecimalSeparator and NumberGroupSeparator
            // so we make it available as an object with those properties
            string content = $@"
// Initialize settings needed for core.js library
const md = {{
    culture: {{
        numberFormat: {{
            numberDecimalSeparator: '{MakeJsSafe(numberFormatInfo.NumberDecimalSeparator)}',
            numberGroupSeparator: '{MakeJsSafe(numberFormatInfo.NumberGroupSeparator)}'
        }}
    }}
}};
";
            response.Write(content);
            // Cookies are cleared, the script content type is set and the length header is added
            // before the flush sends the response.
            response.Cookies.Clear();
            response.ContentType = "application/javascript";
            response.AppendHeader("Content-Length", content.Length.ToString("D"));
            response.Flush();
            response.End();

            return true;
        }

        private static string MakeJsSafe(string value)
        {
            // Encoding keeps a quote or backslash in a separator from ending the single-quoted
            // literal early.
            return HttpUtility.JavaScriptStringEncode(value);
        }
    }
}
