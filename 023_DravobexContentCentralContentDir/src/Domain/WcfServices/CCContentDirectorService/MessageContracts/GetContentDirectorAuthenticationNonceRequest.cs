/*
 * The nonce operation's request has no body members; the wrapper element in the service namespace
 * alone identifies the call.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts
{
	[MessageContract(WrapperName = "GetContentDirectorAuthenticationNonceRequest", WrapperNamespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
	[DataContract]
	public class GetContentDirectorAuthenticationNonceRequest
	{
	}
}
