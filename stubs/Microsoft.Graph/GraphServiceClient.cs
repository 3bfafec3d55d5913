// Stand-in for Microsoft.Graph v4: the client, its HTTP provider, the client factory and the token authentication handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;

namespace Microsoft.Graph
{
    public interface IBaseClient
    {
        string BaseUrl { get; }

        IHttpProvider HttpProvider { get; }
    }

    public interface IHttpProvider
    {
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);
    }

    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public class BaseClient : IBaseClient
    {
        public BaseClient(string baseUrl, HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            HttpProvider = new HttpProvider(httpClient);
        }

        public string BaseUrl { get; set; }

        public IHttpProvider HttpProvider { get; private set; }
    }

    public class GraphServiceClient : BaseClient
    {
        public const string DefaultBaseUrl = "https://graph.microsoft.com/v1.0";

        public GraphServiceClient(HttpClient httpClient)
            : base(DefaultBaseUrl, httpClient)
        {
        }

        public GraphServiceUsersCollectionRequestBuilder Users => new GraphServiceUsersCollectionRequestBuilder(BaseUrl + "/users", this);

        public BatchRequestBuilder Batch => new BatchRequestBuilder(BaseUrl + "/$batch", this);
    }

    /// <summary>
    /// Sends through the client's HttpClient; an unsuccessful status becomes a ServiceException.
    /// </summary>
    public class HttpProvider : IHttpProvider
    {
        private readonly HttpClient _httpClient;

        public HttpProvider(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var body = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                throw new ServiceException(response.StatusCode, body);
            }
            return response;
        }
    }

    public class ServiceException : Exception
    {
        public ServiceException(HttpStatusCode statusCode, string responseBody)
            : base("Code: " + (int)statusCode + " " + statusCode + Environment.NewLine + responseBody)
        {
            StatusCode = statusCode;
            RawResponseBody = responseBody;
        }

        public HttpStatusCode StatusCode { get; private set; }

        public string RawResponseBody { get; private set; }
    }

    public static class GraphClientFactory
    {
        /// <summary>
        /// This stub returns only the authentication handler, unlike Microsoft.Graph v4, whose
        /// default list also holds retry, redirect and compression handlers, so failed requests are
        /// not retried here.
        /// </summary>
        public static IList<DelegatingHandler> CreateDefaultHandlers(IAuthenticationProvider authenticationProvider)
        {
            return new List<DelegatingHandler> { new AuthenticationHandler(authenticationProvider) };
        }

        /// <summary>
        /// Chains the handlers in order in front of a plain HttpClientHandler.
        /// </summary>
        public static HttpClient Create(IEnumerable<DelegatingHandler> handlers)
        {
            HttpMessageHandler pipeline = new HttpClientHandler();
            foreach (var handler in handlers.Reverse())
            {
                handler.InnerHandler = pipeline;
                pipeline = handler;
            }
            return new HttpClient(pipeline);
        }
    }

    public class AuthenticationHandler : DelegatingHandler
    {
        private readonly IAuthenticationProvider _authenticationProvider;

        public AuthenticationHandler(IAuthenticationProvider authenticationProvider)
        {
            _authenticationProvider = authenticationProvider;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await _authenticationProvider.AuthenticateRequestAsync(request).ConfigureAwait(false);
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Puts a bearer token from the Azure credential for the given scopes on each request.
    /// </summary>
    public class TokenCredentialAuthProvider : IAuthenticationProvider
    {
        private readonly TokenCredential _tokenCredential;
        private readonly string[] _scopes;

        public TokenCredentialAuthProvider(TokenCredential tokenCredential, IEnumerable<string> scopes)
        {
            _tokenCredential = tokenCredential;
            _scopes = scopes.ToArray();
        }

        public async Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            var token = await _tokenCredential.GetTokenAsync(new TokenRequestContext(_scopes), CancellationToken.None).ConfigureAwait(false);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.Token);
        }
    }
}
