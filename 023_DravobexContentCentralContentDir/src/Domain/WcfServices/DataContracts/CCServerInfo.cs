using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.DataContracts
{
	/// <summary>
	/// The Content Central server a request comes from; BaseUrl is the web application's root.
	/// </summary>
	[DataContract(Name = "CCServerInfo", Namespace = WcfServicesConstants.CCContentDirectorDataContractsNamespace)]
	public class CCServerInfo
	{
		[DataMember(Name = "BaseUrl")]
		public string BaseUrl { get; set; }
	}
}
