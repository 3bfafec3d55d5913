/*
 * Builds WCF proxies for the three server services, all rooted at the server's base URL. The
 * factory is built once, with either domain, user and password or a user id plus an optional
 * authentication token. That choice is kept in _credentialsType and decides which credentials
 * object each web or transfer client gets. Credentials are attached as an endpoint behavior, so
 * they travel as a SOAP header on every call the proxy makes. The version client is built without
 * credentials.
 */
using System;
using System.ServiceModel;
using Dravobex.ContentCentral.OfficeIntegration.CCTransferService;
using CCTransferService = Dravobex.ContentCentral.OfficeIntegration.CCTransferService;
using Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients.CCVersionService;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using CCWebService = Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.DataContracts;

// ReSharper disable once CheckNamespace
namespace Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients
{
	public class WebServiceProxyFactory
	{
		/// <summary>
		/// UserPass is set by the domain/user/password constructor and ContentDirector by the
		/// user-id constructors. Only the fields of the chosen kind are filled.
		/// </summary>
		enum CredentialsType { UserPass, ContentDirector }
		private readonly CCServerInfo _serverInfo;
		private readonly string _domain;
		private readonly string _username;
		private readonly string _password;
		private readonly Guid _userId;
		private readonly string _authenticationToken;
		private readonly CredentialsType _credentialsType;

		public WebServiceProxyFactory(CCServerInfo serverInfo, string domain, string username, string password)
		{
			_serverInfo = serverInfo;
			_domain = domain;
			_username = username;
			_password = password;
			_credentialsType = CredentialsType.UserPass;
		}

		/// <summary>
		/// Same as the three-argument constructor with a null token.
		/// </summary>
		public WebServiceProxyFactory(CCServerInfo serverInfo, Guid userId) : this(serverInfo, userId, null)
		{
		}

		public WebServiceProxyFactory(CCServerInfo serverInfo, Guid userId, string authenticationToken)
		{
			_serverInfo = serverInfo;
			_userId = userId;
			_authenticationToken = authenticationToken;
			_credentialsType = CredentialsType.ContentDirector;
		}

		public CCWebServiceClient CreateCCWebServiceClient()
		{
			return CreateCCWebServiceClient(true);
		}

		/// <summary>
		/// The web service client uses text encoding with buffered transfer, so each message is
		/// held in memory whole.
		/// </summary>
		public CCWebServiceClient CreateCCWebServiceClient(bool useCredentials)
		{
			string url = GetCCWebServiceUrl();
			EndpointAddress ea = new EndpointAddress(url);
			// 2147483647 equals Int32.MaxValue, so a reply of up to about 2 GB is accepted.
			const long maxMessageSizeBytes = 2147483647;

			// Transport security is chosen only when the URL scheme is exactly "https"; any other
			// scheme runs unsecured. No HTTP client credentials are set, and identity is sent only
			// in the SOAP header added below.
			BasicHttpBinding binding = new BasicHttpBinding
			{
				Security = {
					Mode = new Uri(url).Scheme == "https"
						? BasicHttpSecurityMode.Transport
						: BasicHttpSecurityMode.None,
					Transport = { ClientCredentialType = HttpClientCredentialType.None }
				},
				MessageEncoding = WSMessageEncoding.Text,
				TransferMode = TransferMode.Buffered,
				ReaderQuotas =
				{
					MaxArrayLength = Int32.MaxValue,
					MaxDepth = Int32.MaxValue,
					MaxStringContentLength = Int32.MaxValue
				},
				MaxBufferSize = Int32.MaxValue,
				MaxReceivedMessageSize = maxMessageSizeBytes,
				ReceiveTimeout = TimeSpan.FromHours(24),
				SendTimeout = TimeSpan.FromHours(24)
			};

			CCWebServiceClient wsc = new CCWebServiceClient(binding, ea);
			// With useCredentials false the proxy sends no credentials header at all. The
			// parameterless overload passes true.
			if(useCredentials) {
				if(_credentialsType == CredentialsType.ContentDirector) {
					// The token is null when the factory was built with the two-argument
					// constructor, and it is assigned unchanged.
					CCWebService.ContentDirectorRequesterCredentials rc = new CCWebService.ContentDirectorRequesterCredentials { UserId = _userId };
					rc.AuthenticationToken = _authenticationToken;
					wsc.Endpoint.Behaviors.Add(new RequesterCredentialsEndpointBehavior<CCWebService.ContentDirectorRequesterCredentials>(rc, _serverInfo));
				}
				else {
					CCWebService.RequesterCredentials rc = new CCWebService.RequesterCredentials { Domain = _domain, Username = _username, Password = _password };
					wsc.Endpoint.Behaviors.Add(new RequesterCredentialsEndpointBehavior<CCWebService.RequesterCredentials>(rc, _serverInfo));
				}
			}

			return wsc;
		}

		public CCTransferServiceClient CreateCCTransferServiceClient()
		{
			return CreateCCTransferServiceClient(true);
		}

		public CCTransferServiceClient CreateCCTransferServiceClient(bool useCredentials)
		{
			string url = GetCCTransferServiceUrl();
			EndpointAddress ea = new EndpointAddress(url);
			// Streamed MTOM transfer lets the body be read as a stream. The Int64.MaxValue receive
			// limit removes the 2 GB cap the buffered clients have.
			const long maxMessageSizeBytes = Int64.MaxValue;

			BasicHttpBinding binding = new BasicHttpBinding
			{
				Security = {
					Mode = new Uri(url).Scheme == "https"
						? BasicHttpSecurityMode.Transport
						: BasicHttpSecurityMode.None,
					Transport = { ClientCredentialType = HttpClientCredentialType.None }
				},
				MessageEncoding = WSMessageEncoding.Mtom,
				TransferMode = TransferMode.Streamed,
				ReaderQuotas =
				{
					MaxArrayLength = Int32.MaxValue,
					MaxDepth = Int32.MaxValue,
					MaxStringContentLength = Int32.MaxValue
				},
				MaxBufferSize = Int32.MaxValue,
				MaxReceivedMessageSize = maxMessageSizeBytes,
				ReceiveTimeout = TimeSpan.FromHours(24),
				SendTimeout = TimeSpan.FromHours(24),
			};

			CCTransferServiceClient tsc = new CCTransferServiceClient(binding, ea);
			// Credentials are chosen the same way as for the web service client, using the
			// transfer service's own contract types.
			if(useCredentials) {
				if(_credentialsType == CredentialsType.ContentDirector) {
					CCTransferService.ContentDirectorRequesterCredentials rc = new CCTransferService.ContentDirectorRequesterCredentials { UserId = _userId };
					rc.AuthenticationToken = _authenticationToken;
					tsc.Endpoint.Behaviors.Add(new RequesterCredentialsEndpointBehavior<CCTransferService.ContentDirectorRequesterCredentials>(rc, _serverInfo));
				}
				else {
					CCTransferService.RequesterCredentials rc = new CCTransferService.RequesterCredentials { Domain = _domain, Username = _username, Password = _password };
					tsc.Endpoint.Behaviors.Add(new RequesterCredentialsEndpointBehavior<CCTransferService.RequesterCredentials>(rc, _serverInfo));
				}
			}

			return tsc;
		}

		public CCVersionServiceClient CreateCCVersionServiceClient()
		{
			// No credentials behavior is added here, whichever constructor built the factory.
			string url = GetCCVersionServiceUrl();
			EndpointAddress ea = new EndpointAddress(url);
			const long maxMessageSizeBytes = 2147483647;

			BasicHttpBinding binding = new BasicHttpBinding
			{
				Security = {
					Mode = new Uri(url).Scheme == "https"
						? BasicHttpSecurityMode.Transport
						: BasicHttpSecurityMode.None,
					Transport = { ClientCredentialType = HttpClientCredentialType.None }
				},
				MessageEncoding = WSMessageEncoding.Text,
				TransferMode = TransferMode.Buffered,
				ReaderQuotas =
				{
					MaxArrayLength = Int32.MaxValue,
					MaxDepth = Int32.MaxValue,
					MaxStringContentLength = Int32.MaxValue
				},
				MaxBufferSize = Int32.MaxValue,
				MaxReceivedMessageSize = maxMessageSizeBytes,
				ReceiveTimeout = TimeSpan.FromHours(24),
				SendTimeout = TimeSpan.FromHours(24)
			};

			CCVersionServiceClient vsc = new CCVersionServiceClient(binding, ea);
			return vsc;
		}

		// ReSharper disable once InconsistentNaming
		private string GetCCWebServiceUrl()
		{
			return _serverInfo.BaseUrl.Trim('/') + "/Services/2010/01/01/CCWebService.svc/";
		}

		// ReSharper disable once InconsistentNaming
		private string GetCCTransferServiceUrl()
		{
			return _serverInfo.BaseUrl.Trim('/') + "/Services/2010/01/01/CCTransferService.svc/";
		}

		// ReSharper disable once InconsistentNaming
		private string GetCCVersionServiceUrl()
		{
			// Unlike the other two services, this path has no dated segment.
			return _serverInfo.BaseUrl.Trim('/') + "/Services/CCVersionService.svc/";
		}
	}
}
