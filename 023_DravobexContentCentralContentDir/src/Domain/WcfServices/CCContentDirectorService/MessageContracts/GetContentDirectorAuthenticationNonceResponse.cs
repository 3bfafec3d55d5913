/*
 * Answers the nonce operation with a single Nonce element. Its message and data contract
 * attributes let SOAP callers and browser pages read the same value.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts
{
	[MessageContract(WrapperName = "GetContentDirectorAuthenticationNonceResponse", WrapperNamespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
	[DataContract]
	public class GetContentDirectorAuthenticationNonceResponse
	{
		/// <summary>
		/// Single use: the next EditDocument request must carry it.
		/// </summary>
		[MessageBodyMember(Name = "Nonce", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
		[DataMember]
		public string Nonce { get; set; }
	}
}
