/*
 * Asks for the next image of a session, sending an AuthenticationNonce string alongside the
 * session Guid as two body elements of the wrapper.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "GetNextImageRequest")]
	[DataContract]
	public class GetNextImageRequest
	{
		[MessageBodyMember(Name = "AuthenticationNonce")]
		[DataMember]
		public string AuthenticationNonce { get; set; }

		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
        public Guid SessionId { get; set; }
	}
}
