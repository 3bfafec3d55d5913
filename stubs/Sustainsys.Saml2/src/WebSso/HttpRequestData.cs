// Stand-in for Sustainsys.Saml2's HttpRequestData: the parts of an HTTP request a SAML command reads.
using System;

namespace Sustainsys.Saml2.WebSso
{
    public class HttpRequestData
    {
        public HttpRequestData(string httpMethod, Uri url)
        {
            HttpMethod = httpMethod;
            Url = url;
        }

        public string HttpMethod { get; private set; }

        public Uri Url { get; private set; }
    }
}
