/*
 * Reply that returns the nonce as a single string in a body member named Nonce.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetContentDirectorAuthenticationNonceResponse")]
   public class GetContentDirectorAuthenticationNonceResponse
   {
      [MessageBodyMember(Name = "Nonce")]
      public string Nonce { get; set; }
   }
}
