/*
 * Request to set an IIS binding for one hostname, passed as a plain string.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "SetIISBindingForHostnameRequest")]
   public class SetIISBindingForHostnameRequest
   {
      [MessageBodyMember(Name = "Hostname")]
      public string Hostname { get; set; }
   }
}
