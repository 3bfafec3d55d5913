/*
 * Holds string constants that name the services and contracts and give their XML namespace URIs;
 * the data contracts here serialize under DataContractsNamespace_20100101.
 */
namespace Dravobex.ContentCentral.CCWebServices
{
	/// <summary>
	/// Because these are const fields, their values are copied into referencing assemblies at
	/// compile time, so a change reaches those assemblies only after they are rebuilt.
	/// </summary>
	public class Constants
	{
		public const string CCWebServiceName = "CCWebService";
		public const string CCWebServiceContractName = "ICCWebService";
		public const string CCWebServiceNamespace_20100101 = "http://www.dravobex.example/services/ContentCentral/2010/01/01/CCWebService/";
		public const string CCTransferServiceName = "CCTransferService";
		public const string CCTransferServiceContractName = "ICCTransferService";
		public const string CCTransferServiceRestContractName = "ICCTransferServiceRest";
		public const string CCTransferServiceNamespace_20100101 = "http://www.dravobex.example/services/ContentCentral/2010/01/01/CCTransferService/";
		public const string CCTransferServiceRestNamespace_20100101 = "http://www.dravobex.example/services/ContentCentral/2010/01/01/CCTransferService/Rest/";
		public const string CCVersionServiceName = "CCVersionService";
		public const string CCVersionServiceContractName = "ICCVersionService";
		public const string CCVersionServiceNamespace = "http://www.dravobex.example/services/ContentCentral/CCVersionService/";
		public const string CCVersionServiceDataContractsNamespace = "http://www.dravobex.example/services/ContentCentral/CCVersionService/DataContracts/";
		/// <summary>
		/// This matches the namespace literal that CCOperationInvoker passes to FindHeader for
		/// credential headers, so change both together.
		/// </summary>
		public const string DataContractsNamespace_20100101 = "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/";
	}
}
