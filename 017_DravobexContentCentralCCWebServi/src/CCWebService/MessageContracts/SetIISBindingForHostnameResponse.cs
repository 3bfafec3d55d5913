/*
 * Reply to setting the hostname binding, shaped like the removal reply: a completion flag plus an
 * error message string.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "SetIISBindingForHostnameResponse")]
   public class SetIISBindingForHostnameResponse
   {
      [MessageBodyMember(Name = "IsComplete")]
      public bool IsComplete { get; set; }
      [MessageBodyMember(Name = "OutputErrorMessage")]
      public string OutputErrorMessage { get; set; }
   }
}
