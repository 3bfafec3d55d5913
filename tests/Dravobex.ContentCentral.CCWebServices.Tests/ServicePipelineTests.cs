/*
 * Self-hosts each web service on a free loopback port with BasicHttpBinding and inspects the
 * pipeline its own behavior builds. A host extension maps every operation name to its check flags,
 * and each dispatch operation gets CCOperationInvoker. A real channel call with a credentials
 * header is expected to fault inside the service base constructor, and the licence guard is
 * expected to throw.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Dravobex.ContentCentral.CCWebServices.Licensing;
using Dravobex.ContentCentral.CCWebServices.Services_20100101;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;
using Xunit;

namespace Dravobex.ContentCentral.CCWebServices.Tests
{
    /// <summary>
    /// The services self-hosted on 127.0.0.1 with the SOAP binding the web application's host factories give them,
    /// with no database behind them. (Mono's WebHttpBehavior refuses the factories' bare JSON endpoint for these
    /// message contracts, so the JSON side and its OPTIONS preflight cannot be hosted here.)
    /// </summary>
    public class ServicePipelineTests
    {
        /// <summary>
        /// Returns an opened host and, through address, the URL a client must call; the caller is
        /// responsible for closing the host.
        /// </summary>
        private static ServiceHost Open(Type service, Type contract, out Uri address)
        {
            // A port the OS reports free is taken for the .svc address the way LocalServer does
            // it: bind to port 0, read the port, release it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            address = new Uri("http://127.0.0.1:" + port + "/Services/2010/01/01/" + service.Name + ".svc/");
            ServiceHost host = new ServiceHost(service, address);
            // There is one SOAP endpoint at the base address itself, hence the empty relative
            // address.
            host.AddServiceEndpoint(contract, new BasicHttpBinding(), string.Empty);
            // .NET's ServiceHost takes every IServiceBehavior attribute of the service class by itself; Mono's takes only
            // [ServiceBehavior], so the host adds the service's own [CCServiceBehavior] as .NET would.
            host.Description.Behaviors.Add((IServiceBehavior)service.GetCustomAttributes(typeof(CCServiceBehaviorAttribute), false).Single());
            // Find relies on the host's default ServiceDebugBehavior. Turning on exception details
            // lets a test read the server-side stack trace from a fault.
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        [Fact]
        public void OpeningAHostMapsEveryOperationToItsChecksAndPutsTheChecksBeforeIt()
        {
            // Each service is paired with its contract, and the same operation names and flags are
            // asserted for both.
            foreach (Type[] service in new[] { new[] { typeof(CCWebService), typeof(ICCWebService) }, new[] { typeof(CCTransferService), typeof(ICCTransferService) } })
            {
                Uri address;
                ServiceHost host = Open(service[0], service[1], out address);
                try
                {
                    var map = host.Extensions.Find<CCServiceHostExtension>().OperationNameToAttributeMap;
                    // These three rows cover the combinations. A preflight must pass with neither
                    // database nor login, a credential test needs the database but no prior login,
                    // and an ordinary call needs both and accepts CORS.
                    Assert.False(map["HandleCorsPreflightOptions"].TestSql || map["HandleCorsPreflightOptions"].Authenticate);
                    Assert.True(map["TestCredentials"].TestSql);
                    Assert.False(map["TestCredentials"].Authenticate);
                    Assert.True(map["GetAuthenticatedUserId"].TestSql && map["GetAuthenticatedUserId"].Authenticate && map["GetAuthenticatedUserId"].AllowCorsRequests);

                    // Only endpoints of this contract are taken, so other endpoints the host may
                    // expose do not count.
                    var operations = host.ChannelDispatchers.OfType<ChannelDispatcher>()
                        .SelectMany(dispatcher => dispatcher.Endpoints)
                        .Where(endpoint => endpoint.ContractName == ContractDescription.GetContract(service[1]).Name)
                        .SelectMany(endpoint => endpoint.DispatchRuntime.Operations).ToList();
                    Assert.NotEmpty(operations);
                    // Every operation's invoker must have been replaced, so the checks run before
                    // the operation method is reached.
                    Assert.All(operations, operation => Assert.IsType<CCOperationInvoker>(operation.Invoker));
                }
                finally
                {
                    host.Close();
                }
            }
        }

        [Fact]
        public void WithoutTheDatabaseASoapCallIsRefusedWithItsCauseBeforeItsOperationOrCredentials()
        {
            Uri address;
            ServiceHost host = Open(typeof(CCWebService), typeof(ICCWebService), out address);
            // The client uses the same binding as the host endpoint.
            ChannelFactory<ICCWebService> factory = new ChannelFactory<ICCWebService>(new BasicHttpBinding(), new EndpointAddress(address));
            try
            {
                ICCWebService client = factory.CreateChannel();
                // The scope lets the credentials header be attached to the one outgoing call made
                // inside it.
                using (new OperationContextScope((IContextChannel)client))
                {
                    RequesterCredentials credentials = new RequesterCredentials { Domain = "", Username = "admin", Password = "secret" };
                    // The header name and namespace are those the data contracts use for
                    // RequesterCredentials.
                    OperationContext.Current.OutgoingMessageHeaders.Add(new MessageHeader<RequesterCredentials>(credentials)
                        .GetUntypedHeader("RequesterCredentials", Constants.DataContractsNamespace_20100101));
                    // The fault carries ExceptionDetail only because Open switched on exception
                    // details in faults.
                    FaultException<ExceptionDetail> fault = Assert.Throws<FaultException<ExceptionDetail>>(() => client.GetActiveDomains(new GetActiveDomainsRequest()));
                    // The per-call service instance tests the database and the edition first, so the call ends there.
                    Assert.Contains("CCServiceBase..ctor", fault.Detail.StackTrace);
                }
            }
            finally
            {
                // Aborting tears the factory down whatever state the failed call left it in; the
                // host is closed after it.
                factory.Abort();
                host.Close();
            }
        }

        [Fact]
        public void TheLicenceGuardDoesNotPassWithoutTheLicenceDatabase()
        {
            // ThrowsAny accepts any exception type, since only the failure is asserted, not its
            // kind.
            Assert.ThrowsAny<Exception>(() => LicenseGuard.EnsureValid());
        }
    }
}
