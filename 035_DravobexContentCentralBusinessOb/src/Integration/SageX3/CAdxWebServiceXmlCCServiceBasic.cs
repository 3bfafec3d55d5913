/*
 * Adds an Authorization header to each outgoing request of the generated web service client.
 * BasicAuth chooses between two forms: a Basic header built from the client's Credentials, or a
 * Bearer header built from AccessToken.
 */
using System;
using System.Net;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3
{
    /// <summary>
    /// CAdxWebServiceXmlCCService is the generated web services client, but it
    /// does not add the Basic or Bearer authorization header, so we create
    /// that derived class to do the job.
    /// </summary>
    class CAdxWebServiceXmlCCServiceBasic :
        CAdxWebServiceXmlCC.CAdxWebServiceXmlCCService
    {
        private bool _basicAuth = false;
        private string _accessToken = "";

        public bool BasicAuth
        {
            get { return _basicAuth; }
            set { _basicAuth = value; }
        }

        public string AccessToken
        {
            get { return _accessToken; }
            set { _accessToken = value; }
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            HttpWebRequest httpRequest = (HttpWebRequest)base.GetWebRequest(uri);

            if (_basicAuth)
            {
                System.Net.NetworkCredential credentials = Credentials as System.Net.NetworkCredential;
                // If Credentials is not a NetworkCredential, no Authorization header is added at
                // all in Basic mode.
                if (credentials != null)
                {
                    string authInfo = (credentials.Domain != null && credentials.Domain.Length > 0 ? credentials.Domain + "\\" : string.Empty) +
                                      credentials.UserName +
                                      ":" +
                                      credentials.Password;
                    authInfo = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(authInfo));
                    httpRequest.Headers["Authorization"] = "Basic " + authInfo;
                }
            }
            else
            {
                // Bearer mode sends AccessToken as it stands, which is an empty string when it was
                // never set.
                httpRequest.Headers["Authorization"] = "Bearer " + AccessToken;
            }

            return httpRequest;
        }
    }
}
