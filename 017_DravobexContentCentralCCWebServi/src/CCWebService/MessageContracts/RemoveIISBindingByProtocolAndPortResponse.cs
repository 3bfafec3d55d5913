/*
 * Reply to the binding removal, with an IsComplete flag and an error message string in
 * OutputErrorMessage.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "RemoveIISBindingByProtocolAndPortResponse")]
   public class RemoveIISBindingByProtocolAndPortResponse
   {
      [MessageBodyMember(Name = "IsComplete")]
      public bool IsComplete { get; set; }

      [MessageBodyMember(Name = "OutputErrorMessage")]
      public string OutputErrorMessage { get; set; }
   }
}
