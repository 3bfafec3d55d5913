/*
 * Reply to a device listing: the session Guid, the string-to-string dictionary Device_Dict, and an
 * ErrorMessage string. This class has only the message contract and no DataContract attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "GetDevicesResponse")]
	public class GetDevicesResponse
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }

        [MessageBodyMember(Name = "Device_Dict")]
        [DataMember]
        public Dictionary<string, string> Device_Dict { get; set; }

		[MessageBodyMember(Name = "ErrorMessage")]
		[DataMember]
        public string ErrorMessage { get; set; }
    }
}
