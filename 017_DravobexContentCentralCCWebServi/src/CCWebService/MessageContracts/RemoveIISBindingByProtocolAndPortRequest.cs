/*
 * Request to remove an IIS binding matched by a protocol string and an integer port; Port is 0 if
 * never set.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "RemoveIISBindingByProtocolAndPortRequest")]
   public class RemoveIISBindingByProtocolAndPortRequest
   {
      [MessageBodyMember(Name = "Protocol")]
      public string Protocol { get; set; }

      [MessageBodyMember(Name = "Port")]
      public int Port { get; set; }
   }
}
