/*
 * Holds the service name, contract name and XML namespaces as compile-time constants, so
 * attributes such as the DataContract on CCServerInfo can refer to them.
 */
namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices
{
	public class WcfServicesConstants
	{
		public const string CCDirectScanAgentServiceName = "CCDirectScanAgentService";
		public const string CCDirectScanAgentServiceContractName = "ICCDirectScanAgentService";
		/// <summary>
		/// These namespace strings become the XML namespaces of serialized elements, so changing
		/// one changes what the other side must expect on the wire.
		/// </summary>
		public const string CCDirectScanAgentServiceNamespace = "http://www.scanvendor.example/services/DirectScan/CCDirectScanAgentService/";
		public const string CCDirectScanAgentDataContractsNamespace = "http://www.scanvendor.example/services/DirectScan/DirectScanAgent/DataContracts/";
	}
}
