using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web.Compilation;

namespace Dravobex.ContentCentral.WebUI.Services
{
  /// <summary>
  /// Base of the site's service host factories: turns the .svc file's Service name into the service type and hands it to
  /// CreateServiceHost(Type, Uri[]), as .NET's ServiceHostFactory does (Mono's leaves this overload unimplemented).
  /// </summary>
  public abstract class NamedServiceHostFactory : ServiceHostFactory
  {
    public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
    {
      return CreateServiceHost(BuildManager.GetType(constructorString, true), baseAddresses);
    }
  }
}
