/*
 * Asks for the capabilities of one device, identified by its source name string, within the
 * session given by the Guid; both travel as body elements of the wrapper.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "GetDeviceCapabilitiesRequest")]
	[DataContract]
	public class GetDeviceCapabilitiesRequest
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }

		[MessageBodyMember(Name = "DeviceSourceName")]
		[DataMember]
		public string DeviceSourceName { get; set; }
	}
}
