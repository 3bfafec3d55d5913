/*
 * Plugs a credentials object into a WCF client endpoint. When the client runtime is built,
 * ApplyClientBehavior registers a RequesterCredentialsMessageInspector holding the stored
 * credentials and server info, so each outgoing request carries the credentials header. The
 * validation, binding and dispatch hooks do nothing.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.DataContracts;

// ReSharper disable once CheckNamespace
namespace Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients
{
	public class RequesterCredentialsEndpointBehavior<T> : IEndpointBehavior where T : class
	{
		private readonly CCServerInfo _serverInfo;
		private T _rc;

		public RequesterCredentialsEndpointBehavior(T requesterCredentials, CCServerInfo serverInfo)
		{
			_rc = requesterCredentials;
			_serverInfo = serverInfo;
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}

		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			// T is a reference type, so the inspector holds the same credentials instance the
			// factory passed in, not a copy.
			clientRuntime.MessageInspectors.Add(
				new RequesterCredentialsMessageInspector<T>(_rc, _serverInfo)
				);
		}
	}
}
