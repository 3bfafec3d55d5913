/*
 * Request message for GetContentDirectorAuthenticationNonce; it has no members, because issuing a
 * nonce needs no input.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
	[MessageContract(WrapperName = "GetContentDirectorAuthenticationNonceRequest")]
	public class GetContentDirectorAuthenticationNonceRequest
	{
	}
}
