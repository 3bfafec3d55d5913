/*
 * Request and response messages for the Active Directory passthrough lookup. The request carries
 * the directory id and domain user name that together select a user, and the response returns that
 * user's Id as a GUID; the service answers only administrators.
 */
using System;
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
	#region GetUserIdForPassthroughActiveDirectoryUserRequest
	[MessageContract(WrapperName = "GetUserIdForPassthroughActiveDirectoryUserRequest")]
	public class GetUserIdForPassthroughActiveDirectoryUserRequest
	{
		#region properties

		[MessageBodyMember(Name = "ActiveDirectoryId")]
		public Guid ActiveDirectoryId { set; get; }

		[MessageBodyMember(Name = "DomainUserName")]
		public string DomainUserName { set; get; }

		#endregion
	}
	#endregion
	#region GetUserIdForPassthroughActiveDirectoryUserResponse
	[MessageContract(WrapperName = "GetUserIdForPassthroughActiveDirectoryUserResponse")]
	public class GetUserIdForPassthroughActiveDirectoryUserResponse
	{
		#region properties

		[MessageBodyMember(Name = "Id")]
		public Guid Id { set; get; }

		#endregion
	}
	#endregion
}
