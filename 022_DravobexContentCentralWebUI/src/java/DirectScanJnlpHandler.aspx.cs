/*
 * Builds a JNLP launch file on request for the scanning client and sends it as an attachment. The
 * requested path chooses the variant. directscan.jnlp fills a resource template with the codebase
 * URL, the title, the attributes and one formatted line for each param_ query key. The four
 * directscan_morena* paths fill a second template with the codebase and a variant name taken from
 * the file name. Any other path throws an HttpException. The codebase is built from the current
 * request's scheme and authority plus the application-relative "~/java/" path.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.java
{
    public class DirectScanJnlpHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            //Gather the request parameters
            HttpRequest request = context.Request;
            NameValueCollection queryString = request.QueryString;

            //Load JNLP content
            string jnlpContent;
            // Computed once, before the branch. Both templates receive this absolute URL as
            // argument {0}.
            string serverUrl = ResolveServerUrl("~/java/");
            
            string localResourceKey = "~/directscan.jnlp";
            string fileRequested = request.FilePath;

            string jnlpDownloadName;

            if (fileRequested.EndsWith("/directscan.jnlp", StringComparison.InvariantCultureIgnoreCase))
            {


                jnlpDownloadName = "directscan.jnlp";
                    
                // Both templates are local resources registered under the "~/directscan.jnlp" key,
                // whichever file was requested.
                string DirectScanJnlpFormat_Template = HttpContext.GetLocalResourceObject(localResourceKey, "DirectScanJnlpFormat").ToString();
                string DirectScanJnlpParamFormat_Template = HttpContext.GetLocalResourceObject(localResourceKey, "DirectScanJnlpParamFormat").ToString();

                string title = queryString["title"];
                string attributes = queryString["attributes"];

                StringBuilder paramsList = new StringBuilder();

                //Get the scan config parameters from the query string
                foreach (string key in queryString.AllKeys)
                {
                    // Each query key starting with "param_", matched without regard to case, adds
                    // one formatted line. The prefix is stripped as the template's {0}, and the
                    // value becomes {1}. For example, param_dpi=300 passes "dpi" and "300".
                    if (key.StartsWith("param_", StringComparison.InvariantCultureIgnoreCase))
                    {
                        paramsList.AppendFormat(DirectScanJnlpParamFormat_Template + Environment.NewLine, key.Substring(6), queryString[key]);
                    }
                }
                //Remove the last line feed, if any
                if (paramsList.Length >= 1)
                    paramsList.Length -= Environment.NewLine.Length;

                //Render the output
                jnlpContent = string.Format(DirectScanJnlpFormat_Template, serverUrl, title, attributes, paramsList.ToString());
            }
            else if (
                fileRequested.EndsWith("/directscan_morena.jnlp", StringComparison.InvariantCultureIgnoreCase)
                || fileRequested.EndsWith("/directscan_morena_license.jnlp", StringComparison.InvariantCultureIgnoreCase)
                || fileRequested.EndsWith("/directscan_morena_osx.jnlp", StringComparison.InvariantCultureIgnoreCase)
                || fileRequested.EndsWith("/directscan_morena_windows.jnlp", StringComparison.InvariantCultureIgnoreCase)
            )
            {
                // The offset 12 is the length of "/directscan_". For
                // ".../directscan_morena_osx.jnlp" the download name is "morena_osx.jnlp", and the
                // variant below is "morena_osx".
                jnlpDownloadName = request.FilePath.Substring(request.FilePath.LastIndexOf("/directscan_morena", StringComparison.InvariantCultureIgnoreCase) + 12);

                string variant = jnlpDownloadName.Substring(0, jnlpDownloadName.IndexOf(".jnlp", StringComparison.InvariantCultureIgnoreCase));

                string DirectScanMorenaJnlpFormat_Template = HttpContext.GetLocalResourceObject(localResourceKey, "DirectScanMorenaJnlpFormat").ToString();

                jnlpContent = string.Format(DirectScanMorenaJnlpFormat_Template, serverUrl, variant);
            }
            else
            {
                // Any path not listed above is rejected before any header is written.
                throw new HttpException("Invalid JNLP file.");
            }

            //Create the response with download headers
            HttpResponse response = context.Response;
            response.AddHeader("Pragma", "public");
            response.AddHeader("Cache-Control", "must-revalidate, post-check=0, pre-check=0");
            response.AddHeader("Cache-Control", "private");
            response.AddHeader("Content-type", "application/download");
            // The computed name is sent as the attachment file name, so the client saves
            // "directscan.jnlp" or, for example, "morena_license.jnlp".
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + jnlpDownloadName + "\"");
            response.AddHeader("Content-Transfer-Encoding", "binary");
            // Content-Length is the character count of the generated text.
            response.AddHeader("Content-Length", jnlpContent.Length.ToString());
            response.Write(jnlpContent);
        }


        /// <summary>
        /// ToAbsolute is not safe, it cant handle URL with parameters. So we write a safe method
        /// </summary>
        private static string VirtualPathUtility_ToAbsoluteSafe(string serverUrl)
        {
            // Each "?" is replaced by this marker text before ToAbsolute and restored afterwards,
            // so the query part is not handed to ToAbsolute.
            string stub = "{37DF7888-B9F7-417b-827D-1D23A6C97CE6}";
            string safeUrl = System.Web.VirtualPathUtility.ToAbsolute(serverUrl.Replace("?", stub));
            return safeUrl.Replace(stub, "?");
        }

        /// <summary>
        /// Creates the codebase for the JNLP file, based in the current URL where the request is originated (we cannot use ~/java/ as web server root can change, ~/java virtual directory is not removed)
        /// </summary>
        private static string ResolveServerUrl(string serverUrl)
        {
            // A value that already contains "://" is treated as absolute and returned unchanged.
            if (serverUrl.IndexOf("://") > -1)
                return serverUrl;

            string treatedUrl = VirtualPathUtility_ToAbsoluteSafe(serverUrl);
            Uri urlFromRequest = HttpContext.Current.Request.Url;

            treatedUrl = urlFromRequest.Scheme + "://" + urlFromRequest.Authority + treatedUrl;
            return treatedUrl;
        }
    }
}
