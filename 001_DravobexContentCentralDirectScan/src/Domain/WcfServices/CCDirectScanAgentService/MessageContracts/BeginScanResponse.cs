/*
 * Reply to a begin-scan call, echoing the session Guid and carrying an ErrorMessage string; unlike
 * the request, this class has only the message contract and no DataContract attribute.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "BeginScanResponse")]
    public class BeginScanResponse
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }

		[MessageBodyMember(Name = "ErrorMessage")]
		[DataMember]
		public string ErrorMessage { get; set; }
	}
}
