/*
 * Request that turns billing on or off, with an email string and a SyncAdmin flag sent alongside.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "EnableBillingRequest")]
   public class EnableBillingRequest
   {
      /// <summary>
      /// Both bool members are false unless the caller sets them.
      /// </summary>
      [MessageBodyMember(Name = "Enable")]
      public bool Enable { get; set; }

      [MessageBodyMember(Name = "Email")]
      public string Email { get; set; }

      [MessageBodyMember(Name = "SyncAdmin")]
      public bool SyncAdmin { get; set; }
   }
}
