using System;
using System.Collections.Generic;
using System.Web;

namespace Dravobex.NetExt
{
    /// <summary>
    /// An extentable UrlParams... This class doesn't 100% mirror System.UriBuilder... It's a combination of UriBuilder and NameValueCollection
    /// </summary>
    public class UrlParams
    {
        /// <summary>
        /// A url builder used to get the base url (scheme, hostname, path, etc.) minus the query string
        /// </summary>
        private UriBuilder urlBuilder;
        /// <summary>
        /// A collection of name/value pairs that make up the values in the query string
        /// </summary>
        private Dictionary<string, string> QueryStringDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the UrlParams (if it's a web app, it grabs the URL from the current request)
        /// </summary>
        public UrlParams()
        {
            if (HttpContext.Current != null)
            {
                Url = HttpContext.Current.Request.Url.OriginalString;
            }
        }

        /// <summary>
        /// Initializes a new instance of the UrlParams with the given URL
        /// </summary>
        /// <param name="Url">A string that contains the URL to convert into UrlParams</param>
        public UrlParams(string Url)
        {
            this.Url = Url;
        }

        /// <summary>
        /// Gets or sets the URL used to build the Query String
        /// </summary>
        public string Url
        {
            get
            {
                // urlBuilder virtually has a query string ALL the time (you can't nullify it, but you can make it an empty string, which is not null and not really how WE want it to behave in an extendable class like this
                urlBuilder.Query = BuildQueryString(); // build the query string now

                return urlBuilder.Uri.AbsoluteUri;
            }
            set
            {
                string use = value;
                // if it starts with a tilde... it's an relative url (EX: "~/default.aspx"
                if (use.StartsWith("~") && HttpContext.Current != null) // only work with the tilde if HttpContext exists (because if it doesn't it's probably not a web app, so there wouldn't be any vars to work with)
                {
                    // Now replace the tilde with the HttpRequest.ApplicationPath property to obtain the full URL
                    use = GetRequestSchemeAndServer(HttpContext.Current.Request) + (HttpContext.Current.Request.ApplicationPath + use.Substring(1)).Replace("//", "/");
                }
                else if (use.StartsWith("/") && !use.StartsWith("//") && HttpContext.Current != null) // url based off of the root
                {
                    // same as above, but not quite so messy
                    use = GetRequestSchemeAndServer(HttpContext.Current.Request) + use;
                }

                urlBuilder = new UriBuilder(use);
                QueryStringDictionary = new Dictionary<string, string>();

                if (urlBuilder.Query != null && urlBuilder.Query.Length > 1)
                {
                    System.Collections.Specialized.NameValueCollection qsvars = HttpUtility.ParseQueryString(urlBuilder.Query);
                    foreach (string name in qsvars.Keys)
                    {
                        QueryStringDictionary[name] = qsvars[name];
                    }
                }
            }
        }

        private static string GetRequestSchemeAndServer(System.Web.HttpRequest request)
        {
            if (request == null)
            {
                return "";
            }

            string scheme = GetFirstHeaderValue(request, "X-Forwarded-Proto");
            if (string.IsNullOrWhiteSpace(scheme))
            {
                scheme = request.Url.Scheme;
            }

            string host = GetFirstHeaderValue(request, "X-Forwarded-Host");
            if (string.IsNullOrWhiteSpace(host))
            {
                host = GetFirstHeaderValue(request, "Host");
            }
            if (string.IsNullOrWhiteSpace(host))
            {
                host = request.Url.Authority;
            }

            if (string.IsNullOrWhiteSpace(host))
            {
                return request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped);
            }

            return scheme + Uri.SchemeDelimiter + host;
        }

        private static string GetFirstHeaderValue(System.Web.HttpRequest request, string headerName)
        {
            string value = request.Headers[headerName];
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            int comma = value.IndexOf(',');
            if (comma >= 0)
            {
                value = value.Substring(0, comma);
            }

            return value.Trim();
        }

        /// <summary>
        /// Gets an unescaped variation of Url for use with displaying
        /// </summary>
        public string UrlDisplay
        {
            get
            {
                // urlBuilder virtually has a query string ALL the time (you can't nullify it, but you can make it an empty string, which is not null and not really how WE want it to behave in an extendable class like this
                urlBuilder.Query = BuildQueryString();

                return urlBuilder.Uri.ToString();
            }
        }

        private string BuildQueryString()
        {
            bool firstValue = true;
            string querystring = "";

            foreach (KeyValuePair<string, string> kvp in QueryStringDictionary)
            {
                if (!firstValue)
                {
                    querystring += "&";
                }
                else
                {
                    firstValue = false;
                }

                querystring = string.Concat(querystring, HttpUtility.UrlEncode(kvp.Key), "=", HttpUtility.UrlEncode(kvp.Value));
            }

            return querystring;
        }

        /// <summary>
        /// Gets or sets a value in the QueryString for the given key
        /// </summary>
        /// <param name="name">The name of the name/value pair to get or set</param>
        public string this[string name]
        {
            get
            {
                string retVal;
                QueryStringDictionary.TryGetValue(name, out retVal);
                return retVal;
            }
            set
            {
                QueryStringDictionary[name] = value;
            }
        }
    }
}
