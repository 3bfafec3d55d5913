/*
 * Reply to a cancel call, returning the session Guid together with an ErrorMessage string inside a
 * CancelScanResponse wrapper.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "CancelScanResponse")]
    public class CancelScanResponse
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }

		[MessageBodyMember(Name = "ErrorMessage")]
		[DataMember]
		public string ErrorMessage { get; set; }
	}
}
