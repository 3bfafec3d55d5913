using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts
{
	[MessageContract(WrapperName = "ReleaseDocumentMonitoringRequest", WrapperNamespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
	[DataContract]
	public class ReleaseDocumentMonitoringRequest
	{
		/// <summary>
		/// Full path of the opened file, as the Office application names it.
		/// </summary>
		[MessageBodyMember(Name = "DocumentName", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
		[DataMember]
		public string DocumentName { get; set; }
	}
}
