/*
 * Request that maps a passthrough Active Directory user to a user Guid, using a directory Guid and
 * the domain user name as a string.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetUserIdForPassthroughActiveDirectoryUserRequest")]
   public class GetUserIdForPassthroughActiveDirectoryUserRequest
   {
      [MessageBodyMember(Name = "ActiveDirectoryId")]
      public Guid ActiveDirectoryId { get; set; }
      [MessageBodyMember(Name = "DomainUserName")]
      public string DomainUserName { get; set; }
   }
}
