/*
 * Request for the options of one user, identified only by the user Guid.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetUserOptionsRequest")]
   public class GetUserOptionsRequest
   {
      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get;set; }
   }
}
