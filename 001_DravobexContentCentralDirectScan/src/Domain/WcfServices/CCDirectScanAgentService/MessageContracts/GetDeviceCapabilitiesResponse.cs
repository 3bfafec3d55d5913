/*
 * Reply to a capabilities query: echoes the session Guid and device source name, then gives the
 * options for each scan setting as a string-to-string dictionary, with an ErrorMessage string
 * last.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "GetDeviceCapabilitiesResponse")]
    public class GetDeviceCapabilitiesResponse
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }

		[MessageBodyMember(Name = "DeviceSourceName")]
		[DataMember]
		public string DeviceSourceName { get; set; }

        /// <summary>
        /// There is one dictionary for each string setting in BeginScanRequest, paired by name,
        /// such as Resolution_Dict with Resolution and DuplexType_Dict with DuplexType.
        /// </summary>
        [MessageBodyMember(Name = "Resolution_Dict")]
        [DataMember]
        public Dictionary<string, string> Resolution_Dict { get; set; }

        [MessageBodyMember(Name = "Size_Dict")]
        [DataMember]
        public Dictionary<string, string> Size_Dict { get; set; }

        [MessageBodyMember(Name = "PixelType_Dict")]
        [DataMember]
        public Dictionary<string, string> PixelType_Dict { get; set; }

        [MessageBodyMember(Name = "InputSource_Dict")]
        [DataMember]
        public Dictionary<string, string> InputSource_Dict { get; set; }

        [MessageBodyMember(Name = "DuplexType_Dict")]
        [DataMember]
        public Dictionary<string, string> DuplexType_Dict { get; set; }

		[MessageBodyMember(Name = "ErrorMessage")]
		[DataMember]
		public string ErrorMessage { get; set; }
	}
}
