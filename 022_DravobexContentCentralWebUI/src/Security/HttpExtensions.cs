using System.Linq;
using System.Net;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Security
{
    public static class HttpExtensions
    {
        /// <summary>
        /// The method, allowed headers, body and client address of an incoming request are copied
        /// onto an outgoing request.
        /// </summary>
        public static void CopyTo(this HttpRequestBase source, HttpWebRequest destination)
        {
            destination.Method = source.HttpMethod;

            // Copy the headers, as long as they are not restricted.
            // An attempt to set them will result in a framework exception.
            foreach (var name in
                from name in source.Headers.AllKeys
                where !WebHeaderCollection.IsRestricted(name)
                select name)
            {
                destination.Headers[name] = source.Headers[name];
            }

            // Some of the restricted headers do have an indirect property
            // equivalent that we can set instead.
            if (source.AcceptTypes != null && source.AcceptTypes.Any())
                destination.Accept = string.Join(",", source.AcceptTypes);

            destination.ContentType = source.ContentType;
            if (source.UrlReferrer != null) destination.Referer = source.UrlReferrer.AbsoluteUri;
            destination.UserAgent = source.UserAgent;

            // Copy the X-Forwarded-For header manually to
            // tag on the IP address of the client.
            if (!source.IsLocal)
                destination.Headers["X-Forwarded-For"] = source.Headers.AllKeys.Contains("X-Forwarded-For") ? string.Format("{0}, {1}", source.Headers["X-Forwarded-For"], source.UserHostAddress) : source.UserHostAddress;

            // Only copy a request body for methods other than 'GET' and 'HEAD'.
            if (source.HttpMethod != "GET" && source.HttpMethod != "HEAD" && source.ContentLength > 0)
            {
                // The request stream must be written after all headers are set, because headers
                // cannot be changed once writing starts.
                var destinationStream = destination.GetRequestStream();
                source.InputStream.CopyTo(destinationStream);
                destinationStream.Close();
            }
        }

        public static void CopyTo(this HttpWebResponse source, HttpResponseBase destination)
        {
            // The second argument checks restrictions for response headers rather than request
            // headers.
            foreach (var name in
                from name in source.Headers.AllKeys
                where !WebHeaderCollection.IsRestricted(name, true)
                select name)
            {
                destination.AddHeader(name, source.Headers[name]);
            }

            // The status is set before the body is written, since it cannot change once output is
            // flushed.
            destination.StatusCode = (int)source.StatusCode;
            using (var sourceStream = source.GetResponseStream())
            {
                sourceStream.CopyTo(destination.OutputStream);
            }
        }
    }
}
