/*
 * Reply that carries the user's options as one UserOptions body member.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetUserOptionsResponse")]
   public class GetUserOptionsResponse
   {
      [MessageBodyMember(Name = "UserOptions")]
      public UserOptions UserOptions { get; set; }
   }
}
