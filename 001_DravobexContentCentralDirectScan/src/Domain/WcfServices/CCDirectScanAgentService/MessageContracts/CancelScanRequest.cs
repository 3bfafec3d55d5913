/*
 * Asks to cancel a scan, naming only the session Guid, which is the single body element of a
 * CancelScanRequest wrapper.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "CancelScanRequest")]
	[DataContract]
	public class CancelScanRequest
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }
	}
}
