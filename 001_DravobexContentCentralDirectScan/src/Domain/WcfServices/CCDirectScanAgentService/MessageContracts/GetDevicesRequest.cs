/*
 * Asks for the list of devices; the only body element is the session Guid, inside a
 * GetDevicesRequest wrapper.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
	[MessageContract(WrapperName = "GetDevicesRequest")]
	[DataContract]
	public class GetDevicesRequest
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }
	}
}
