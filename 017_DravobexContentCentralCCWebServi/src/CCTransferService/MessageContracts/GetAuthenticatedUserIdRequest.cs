/*
 * Message contracts for GetAuthenticatedUserId: the request carries no members, and the response
 * returns the authenticated caller's user Id as a GUID.
 */
using System;
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
	[MessageContract(WrapperName = "GetAuthenticatedUserIdRequest")]
	public class GetAuthenticatedUserIdRequest
	{
	}

	[MessageContract(WrapperName = "GetAuthenticatedUserIdResponse")]
	public class GetAuthenticatedUserIdResponse
	{
		#region properties

		[MessageBodyMember(Name = "Id")]
		public Guid Id { set; get; }

		#endregion
	}
}
