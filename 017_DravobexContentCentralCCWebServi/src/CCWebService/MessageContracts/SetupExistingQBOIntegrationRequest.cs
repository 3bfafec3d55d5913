/*
 * Request that sets up an existing QBO integration from a single string member,
 * AppConnectPackage_Secured.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "SetupExistingQBOIntegrationRequest")]
   public class SetupExistingQBOIntegrationRequest
   {
      [MessageBodyMember(Name = "AppConnectPackage_Secured")]
      public string AppConnectPackage_Secured { get; set; }
   }
}
