/*
 * Reply that returns the user Guid under the element name Id; a value that is never set serializes
 * as Guid.Empty.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetAuthenticatedUserIdResponse")]
   public class GetAuthenticatedUserIdResponse
   {
      [MessageBodyMember(Name = "Id")]
      public Guid Id { get; set; }
   }
}
