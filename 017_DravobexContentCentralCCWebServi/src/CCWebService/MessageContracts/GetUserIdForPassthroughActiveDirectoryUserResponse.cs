/*
 * Reply that returns the user Guid found for the passthrough directory user, under the element
 * name Id.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetUserIdForPassthroughActiveDirectoryUserResponse")]
   public class GetUserIdForPassthroughActiveDirectoryUserResponse
   {
      [MessageBodyMember(Name = "Id")]
      public Guid Id { get; set; }
   }
}
