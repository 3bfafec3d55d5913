/*
 * Reply to the QBO integration setup, returning only an IsComplete flag.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "SetupExistingQBOIntegrationResponse")]
   public class SetupExistingQBOIntegrationResponse
   {
      [MessageBodyMember(Name = "IsComplete")]
      public bool IsComplete { get; set; }
   }
}
