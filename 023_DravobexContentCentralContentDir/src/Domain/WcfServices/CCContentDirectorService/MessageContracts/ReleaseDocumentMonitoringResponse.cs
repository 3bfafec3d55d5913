using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts
{
	[MessageContract(WrapperName = "ReleaseDocumentMonitoringResponse", WrapperNamespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
	[DataContract]
	public class ReleaseDocumentMonitoringResponse
	{
		/// <summary>
		/// The server document id of the released file; empty when the file was not monitored.
		/// </summary>
		[MessageBodyMember(Name = "DocumentId", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
		[DataMember]
		public string DocumentId { get; set; }
	}
}
