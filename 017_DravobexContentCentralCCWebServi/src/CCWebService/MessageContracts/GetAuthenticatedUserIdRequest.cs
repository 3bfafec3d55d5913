/*
 * Parameterless request for the authenticated user's Guid; the body holds only the empty wrapper.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetAuthenticatedUserIdRequest")]
   public class GetAuthenticatedUserIdRequest
   {
   }
}
