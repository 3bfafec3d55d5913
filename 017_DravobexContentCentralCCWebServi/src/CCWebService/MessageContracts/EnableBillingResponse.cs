/*
 * Reply to the billing request, returning the outcome in a single IsEnabled flag.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "EnableBillingResponse")]
   public class EnableBillingResponse
   {
      [MessageBodyMember(Name = "IsEnabled")]
      public bool IsEnabled { get; set; }
   }
}
