/*
 * SOAP contract for the version service; CCServiceBehaviorAttribute matches the explicit operation
 * Name when mapping operations to implementing methods.
 */
using System.ServiceModel;
using Dravobex.ContentCentral.CCWebServices.CCVersionService.MessageContracts;

namespace Dravobex.ContentCentral.CCWebServices.CCVersionService
{
    [ServiceContract(Name = "ICCVersionService",
    Namespace = "http://www.dravobex.com/services/ContentCentral/CCVersionService/")]
    public interface ICCVersionService
    {
        [OperationContract(Name = "GetVersionInfo")]
        GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest req);
    }
}
