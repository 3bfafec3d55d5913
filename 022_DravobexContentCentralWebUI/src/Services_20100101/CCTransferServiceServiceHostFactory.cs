/*
 * Sets up the host for the 2010/01/01 transfer service. Each http or https base address gets two
 * endpoints. The first is a streamed SOAP endpoint with MTOM encoding at the base address, for
 * large file bodies. The second is a buffered JSON endpoint at the relative address json; it
 * serves a separate REST contract, and that contract is kept out of the WSDL. The throttling,
 * authorization, debug and metadata behaviours follow, each created only when the description has
 * none, while the debug flag is set every time. The upload page's client binding copies the SOAP
 * settings made here, so the two have to change together.
 */
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace Dravobex.ContentCentral.WebUI.Services_20100101
{
  public class CCTransferServiceServiceHostFactory : Services.NamedServiceHostFactory
  {
    protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
    {
      ServiceHost s = base.CreateServiceHost(serviceType, baseAddresses);
      // Mono's ServiceHost takes only [ServiceBehavior] from the service class: add its other behaviours ([CCServiceBehavior]) as .NET does
      // (not [AspNetCompatibilityRequirements(Allowed)], which asks nothing of the host and whose validation Mono leaves unimplemented).
      foreach (IServiceBehavior behavior in serviceType.GetCustomAttributes(false).OfType<IServiceBehavior>().Where(b => !s.Description.Behaviors.Contains(b.GetType()) && !(b is AspNetCompatibilityRequirementsAttribute))) s.Description.Behaviors.Add(behavior);

      foreach (Uri baseAddress in baseAddresses.Where(x => x.Scheme.StartsWith("http")))
      {
        BasicHttpBinding endpoint = new BasicHttpBinding();
        endpoint.Namespace = "http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/";
        endpoint.Security.Mode = baseAddress.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None;
        endpoint.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
        // MTOM carries binary data as raw MIME parts instead of base64 text, and streamed transfer
        // lets the body be read as a stream instead of being loaded into memory in full.
        endpoint.MessageEncoding = WSMessageEncoding.Mtom;

        endpoint.TransferMode = TransferMode.Streamed;
        endpoint.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
        endpoint.ReaderQuotas.MaxDepth = Int32.MaxValue;
        endpoint.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
        endpoint.MaxBufferSize = Int32.MaxValue;
        // In streamed mode MaxReceivedMessageSize limits the whole message, which is why it is
        // Int64.MaxValue, while MaxBufferSize limits only the buffered headers.
        endpoint.MaxReceivedMessageSize = Int64.MaxValue;
        endpoint.ReceiveTimeout = TimeSpan.FromHours(24);
        endpoint.SendTimeout = TimeSpan.FromHours(24);

        s.AddServiceEndpoint(typeof(ICCTransferService), endpoint, string.Empty);

        // The JSON endpoint makes the same security choice from the base address's scheme, but its
        // transfer is buffered, so its MaxBufferSize and MaxReceivedMessageSize are kept equal at
        // Int32.MaxValue.
        WebHttpBinding jsonEndpoint = new WebHttpBinding();
        jsonEndpoint.Namespace = "http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/";
        jsonEndpoint.Security.Mode = baseAddress.Scheme == Uri.UriSchemeHttps ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None;
        jsonEndpoint.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

        jsonEndpoint.TransferMode = TransferMode.Buffered;
        jsonEndpoint.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
        jsonEndpoint.ReaderQuotas.MaxDepth = Int32.MaxValue;
        jsonEndpoint.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
        jsonEndpoint.MaxBufferSize = Int32.MaxValue;
        jsonEndpoint.MaxReceivedMessageSize = Int32.MaxValue;
        jsonEndpoint.ReceiveTimeout = TimeSpan.FromHours(24);
        jsonEndpoint.SendTimeout = TimeSpan.FromHours(24);

        // The returned endpoint is kept so that the web behaviour and the WSDL exclusion apply to
        // this endpoint alone.
        var sep = s.AddServiceEndpoint(typeof(ICCTransferServiceRest), jsonEndpoint, "json");

        WebHttpBehavior webHttpBehavior = new WebHttpBehavior();
        // With automatic format selection off, the Accept header is ignored, and by default
        // requests and responses use bare JSON bodies.
        webHttpBehavior.AutomaticFormatSelectionEnabled = false;
        webHttpBehavior.DefaultBodyStyle = WebMessageBodyStyle.Bare;
        webHttpBehavior.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
        webHttpBehavior.DefaultOutgoingResponseFormat = WebMessageFormat.Json;

        sep.Behaviors.Add(webHttpBehavior);

        // This keeps the REST contract out of the generated metadata, so clients built from the
        // WSDL see only the SOAP contract.
        ExcludeServiceEndpointContractFromWsdl(sep);
      }

      // Set throttling
      ServiceThrottlingBehavior throttleBehavior = s.Description.Behaviors.Find<ServiceThrottlingBehavior>();
      if (throttleBehavior == null)
      {
        throttleBehavior = new ServiceThrottlingBehavior();
        s.Description.Behaviors.Add(throttleBehavior);

        // These limits apply only to a throttling behaviour created here, not to one that was
        // already on the description.
        throttleBehavior.MaxConcurrentCalls =
          throttleBehavior.MaxConcurrentInstances =
          throttleBehavior.MaxConcurrentSessions = 50;
      }

      // Set Authentication
      ServiceAuthorizationBehavior authorizationBehavior = s.Description.Behaviors.Find<ServiceAuthorizationBehavior>();
      if (authorizationBehavior == null)
      {
        authorizationBehavior = new ServiceAuthorizationBehavior();
        s.Description.Behaviors.Add(authorizationBehavior);

        authorizationBehavior.PrincipalPermissionMode = PrincipalPermissionMode.None;
      }

      // Set debugging
      ServiceDebugBehavior debugBehavior = s.Description.Behaviors.Find<ServiceDebugBehavior>();
      if (debugBehavior == null)
      {
        debugBehavior = new ServiceDebugBehavior();
        s.Description.Behaviors.Add(debugBehavior);
      }
      // Always include exception details in faults (even local clients)
      debugBehavior.IncludeExceptionDetailInFaults = true;

      // set metadata publishing
      ServiceMetadataBehavior metadataBehavior = s.Description.Behaviors.Find<ServiceMetadataBehavior>();
      if (metadataBehavior == null)
      {
        metadataBehavior = new ServiceMetadataBehavior();
        s.Description.Behaviors.Add(metadataBehavior);

        BindingElement bindingElement = null;

        // If any endpoint listens on http, HTTP GET metadata is turned on and a MEX endpoint is
        // added at the relative address MEX. The https branch below does the same over an HTTPS
        // transport, so a host with both schemes gets both.
        if (s.Description.Endpoints.Any(ep => ep.ListenUri.Scheme == "http"))
        {
          metadataBehavior.HttpGetEnabled = true;

          bindingElement = new HttpTransportBindingElement();
          Binding metadataMessageBinding = new CustomBinding(bindingElement);
          s.AddServiceEndpoint(typeof(IMetadataExchange), metadataMessageBinding, "MEX");
        }
        if (s.Description.Endpoints.Any(ep => ep.ListenUri.Scheme == "https"))
        {
          metadataBehavior.HttpsGetEnabled = true;

          bindingElement = new HttpsTransportBindingElement();
          Binding metadataMessageBinding = new CustomBinding(bindingElement);
          s.AddServiceEndpoint(typeof(IMetadataExchange), metadataMessageBinding, "MEX");
        }
      }

      return s;
    }

    /// <summary>
    /// Sets MetadataGenerationDisabled on the endpoint's contract description. It adds a
    /// ServiceMetadataContractBehavior when the contract has none and otherwise sets the flag on
    /// the one it finds. With several base addresses the method runs once per JSON endpoint, and
    /// the else branch handles a contract that already carries the behaviour.
    /// </summary>
    private static void ExcludeServiceEndpointContractFromWsdl(ServiceEndpoint jsonEndpoint)
    {
      var cbs = jsonEndpoint.Contract.Behaviors;
      var smcb = cbs.Find<ServiceMetadataContractBehavior>() as ServiceMetadataContractBehavior;
      if (smcb == null)
      {
        cbs.Add(new ServiceMetadataContractBehavior()
        {
          MetadataGenerationDisabled = true
        });
      }
      else
      {
        smcb.MetadataGenerationDisabled = true;
      }
    }
  }
}
