namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices
{
	public class WcfServicesConstants
	{
		public const string CCContentDirectorServiceContractName = "ICCContentDirectorService";
		/// <summary>
		/// The XML identity the Office integration's client (034 CDService) and the browser pages call.
		/// </summary>
		public const string CCContentDirectorServiceNamespace = "http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/";
		public const string CCContentDirectorDataContractsNamespace = "http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/DataContracts/";
	}
}
