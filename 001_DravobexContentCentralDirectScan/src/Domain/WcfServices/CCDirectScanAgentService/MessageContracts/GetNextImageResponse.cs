/*
 * Reply carrying one page: the ImgBase64 string with its ImageFormat and a separate Base64Header
 * string, the page number, flags for the last image and for cancellation, the session Guid and an
 * ErrorMessage.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts
{
    [MessageContract(WrapperName = "GetNextImageResponse")]
    public class GetNextImageResponse {
		[MessageBodyMember(Name = "ImgBase64")]
		[DataMember]
		public string ImgBase64 { get; set; }

		[MessageBodyMember(Name = "ImageFormat")]
		[DataMember]
		public string ImageFormat { get; set; }

		[MessageBodyMember(Name = "PageNumber")]
		[DataMember]
		public int PageNumber { get; set; }

		/// <summary>
		/// IsLastImage and IsCancelled are independent flags, so a reply may set either, both or
		/// neither; PageNumber is an int with no range enforced here.
		/// </summary>
		[MessageBodyMember(Name = "IsLastImage")]
		[DataMember]
		public Boolean IsLastImage { get; set; }

		[MessageBodyMember(Name = "Base64Header")]
		[DataMember]
		public string Base64Header { get; set; }
		
		[MessageBodyMember(Name = "SessionId")]
		[DataMember]
		public Guid SessionId { get; set; }

		[MessageBodyMember(Name = "IsCancelled")]
		[DataMember]
		public Boolean IsCancelled { get; set; }

		[MessageBodyMember(Name = "ErrorMessage")]
		[DataMember]
		public string ErrorMessage { get; set; }
	}
}
