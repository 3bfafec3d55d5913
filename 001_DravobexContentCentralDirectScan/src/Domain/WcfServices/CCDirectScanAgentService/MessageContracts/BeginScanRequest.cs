/*
 * Carries a begin-scan call: the session Guid, the device source name, a flag for using the
 * device's own software, and the scan settings, each as its own element inside a BeginScanRequest
 * wrapper.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "BeginScanRequest")]
	[DataContract]
	public class BeginScanRequest
	{
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }

		[MessageBodyMember(Name = "DeviceSourceName")]
		[DataMember]
		public string DeviceSourceName { get; set; }

		[MessageBodyMember(Name = "UseDeviceSoftware")]
		[DataMember]
		public bool UseDeviceSoftware { get; set; }

		/// <summary>
		/// Resolution, Size, PixelType, InputSource and DuplexType are plain strings, so this
		/// contract sets no limit on which values a caller sends.
		/// </summary>
		[MessageBodyMember(Name = "Resolution")]
		[DataMember]
		public string Resolution { get; set; }

		[MessageBodyMember(Name = "Size")]
		[DataMember]
		public string Size { get; set; }

		[MessageBodyMember(Name = "PixelType")]
		[DataMember]
		public string PixelType { get; set; }

		[MessageBodyMember(Name = "InputSource")]
		[DataMember]
		public string InputSource { get; set; }

		[MessageBodyMember(Name = "DuplexType")]
		[DataMember]
		public string DuplexType { get; set; }
	}
}
