/*
 * Reply to certificate provisioning, reporting whether the work completed and returning its text
 * output in Output.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "ProvisionSSLCertResponse")]
   public class ProvisionSSLCertResponse
   {
      [MessageBodyMember(Name = "IsComplete")]
      public bool IsComplete { get; set; }
      [MessageBodyMember(Name = "Output")]
      public string Output { get; set; }
   }
}
