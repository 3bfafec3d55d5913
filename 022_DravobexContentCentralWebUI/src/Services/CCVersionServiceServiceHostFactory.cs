/*
 * Sets up the host for the version service. Once the base factory has created the host, the code
 * copies the service class's extra behaviour attributes onto it. It then adds one buffered SOAP
 * endpoint with text encoding for each http or https base address. Last, it fills in the
 * throttling, authorization, debug and metadata behaviours. Each of those four steps first looks
 * for a behaviour that is already on the description, and apart from the debug flag it only
 * configures a behaviour it creates itself, so settings supplied elsewhere are kept. The metadata
 * step comes last because it reads the endpoints added before it.
 */
using Dravobex.ContentCentral.CCWebServices.CCVersionService;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Dravobex.ContentCentral.WebUI.Services
{
  public class CCVersionServiceServiceHostFactory : NamedServiceHostFactory
  {
    protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
    {
      ServiceHost s = base.CreateServiceHost(serviceType, baseAddresses);
      // Mono's ServiceHost takes only [ServiceBehavior] from the service class: add its other behaviours ([CCServiceBehavior]) as .NET does
      // (not [AspNetCompatibilityRequirements(Allowed)], which asks nothing of the host and whose validation Mono leaves unimplemented).
      foreach (IServiceBehavior behavior in serviceType.GetCustomAttributes(false).OfType<IServiceBehavior>().Where(b => !s.Description.Behaviors.Contains(b.GetType()) && !(b is AspNetCompatibilityRequirementsAttribute))) s.Description.Behaviors.Add(behavior);

      // StartsWith("http") lets both http and https base addresses through, and a base address
      // with any other scheme gets no endpoint.
      foreach (Uri baseAddress in baseAddresses.Where(x => x.Scheme.StartsWith("http")))
      {
        BasicHttpBinding endpoint = new BasicHttpBinding();
        endpoint.Namespace = "http://www.dravobex.com/services/ContentCentral/CCVersionService/";
        // An https base address gets transport (TLS) security and a plain http one runs unsecured;
        // in neither case is the client asked for HTTP credentials.
        endpoint.Security.Mode = baseAddress.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None;
        endpoint.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
        endpoint.MessageEncoding = WSMessageEncoding.Text;

        endpoint.TransferMode = TransferMode.Buffered;
        endpoint.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
        endpoint.ReaderQuotas.MaxDepth = Int32.MaxValue;
        endpoint.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
        // WCF requires MaxBufferSize to equal MaxReceivedMessageSize when transfer is buffered, so
        // both are set to Int32.MaxValue.
        endpoint.MaxBufferSize = Int32.MaxValue;
        endpoint.MaxReceivedMessageSize = Int32.MaxValue;
        endpoint.ReceiveTimeout = TimeSpan.FromHours(24);
        endpoint.SendTimeout = TimeSpan.FromHours(24);

        // The relative address is empty, so the SOAP endpoint listens at the base address itself.
        s.AddServiceEndpoint(typeof(ICCVersionService), endpoint, string.Empty);
      }

      // Set throttling
      ServiceThrottlingBehavior throttleBehavior = s.Description.Behaviors.Find<ServiceThrottlingBehavior>();
      if (throttleBehavior == null)
      {
        throttleBehavior = new ServiceThrottlingBehavior();
        s.Description.Behaviors.Add(throttleBehavior);

        // The limit of 50 concurrent calls, instances and sessions applies only when this code
        // created the throttling behaviour; a throttle that was already present keeps its own
        // limits.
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

        // With mode None, no principal built from the caller's identity is attached to the thread
        // that runs the operation.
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

        // This tests the endpoints added above. If any of them listens on http, HTTP GET metadata
        // is turned on and a MEX endpoint is added at the relative address MEX over a plain HTTP
        // transport. The https check below does the same with an HTTPS transport.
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
  }
}
