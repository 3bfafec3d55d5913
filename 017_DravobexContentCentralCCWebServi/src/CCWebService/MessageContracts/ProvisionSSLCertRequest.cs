/*
 * Request to provision an SSL certificate, giving an email address for notifications and a flag
 * that asks for a staging environment if one is available; the flag is false unless set.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "ProvisionSSLCertRequest")]
   public class ProvisionSSLCertRequest
   {
      [MessageBodyMember(Name = "EmailAddressForNotifications")]
      public string EmailAddressForNotifications { get; set; }

      [MessageBodyMember(Name = "UseStagingEnvironmentIfAvailable")]
      public bool UseStagingEnvironmentIfAvailable { get; set; }
   }
}
