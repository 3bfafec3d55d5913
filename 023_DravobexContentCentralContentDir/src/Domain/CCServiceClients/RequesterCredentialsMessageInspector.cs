/*
 * Adds the requester's credentials as a SOAP header to every request a WCF client sends. The
 * header's element name depends on the runtime type of the stored credentials, and its namespace
 * is the same for all types. Replies are not inspected.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using CCTransferService = Dravobex.ContentCentral.OfficeIntegration.CCTransferService;
using CCWebService = Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.DataContracts;

// ReSharper disable once CheckNamespace
namespace Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients
{
	public class RequesterCredentialsMessageInspector<T> : IClientMessageInspector where T : class
	{
		private const string RC_HEADER_NAME = "RequesterCredentials";
		private const string RC_CONTENT_DIRECTOR_HEADER_NAME = "ContentDirectorRequesterCredentials";
		private const string RC_HEADER_NAMESPACE = "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/";
		private readonly T _rc;

		public RequesterCredentialsMessageInspector(T requesterCredentials, CCServerInfo serverInfo)
		{
			_rc = requesterCredentials;
		}

		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			string headerName = RC_HEADER_NAME;

			// Either ContentDirector credentials type is sent as
			// ContentDirectorRequesterCredentials. Any other T, such as the user/password
			// RequesterCredentials, keeps the default name.
			if(_rc is CCWebService.ContentDirectorRequesterCredentials
				|| _rc is CCTransferService.ContentDirectorRequesterCredentials)
			{
				headerName = RC_CONTENT_DIRECTOR_HEADER_NAME;
			}

			// A header is built from the stored object for each request. Returning null means
			// AfterReceiveReply gets no correlation state.
			MessageHeader<T> rcHeader = new MessageHeader<T>(_rc);
			request.Headers.Add(rcHeader.GetUntypedHeader(headerName, RC_HEADER_NAMESPACE));

			return null;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
		}
	}
}
