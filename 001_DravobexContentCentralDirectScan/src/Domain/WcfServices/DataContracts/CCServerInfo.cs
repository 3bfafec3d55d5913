/*
 * Data contract holding one BaseUrl string, with its contract name and XML namespace taken from
 * the constants in WcfServicesConstants.
 */
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.DataContracts
{
	[DataContract(Name = "CCServerInfo", Namespace = WcfServicesConstants.CCDirectScanAgentDataContractsNamespace)]
	public class CCServerInfo
	{
		[DataMember(Name = "BaseUrl")]
		public string BaseUrl { get; set; }

	}
}
