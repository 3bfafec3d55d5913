/*
 * Parameterless request for the active domains, so its body is empty.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetActiveDomainsRequest")]
   public class GetActiveDomainsRequest
   {
   }
}
