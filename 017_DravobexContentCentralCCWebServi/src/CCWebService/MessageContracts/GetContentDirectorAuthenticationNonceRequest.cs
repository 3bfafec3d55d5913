/*
 * Parameterless request for an authentication nonce; its body is just the empty wrapper.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetContentDirectorAuthenticationNonceRequest")]
   public class GetContentDirectorAuthenticationNonceRequest
   {
   }
}
