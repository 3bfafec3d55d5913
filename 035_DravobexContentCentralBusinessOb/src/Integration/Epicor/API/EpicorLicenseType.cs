namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
	/// <summary>
	/// Local licence kinds offered for an Epicor connection; GetId maps each to the library's
	/// licence Guid that is stored in the settings.
	/// </summary>
	public enum EpicorLicenseType
	{
		Default,
		ECCWebForm,
		ECCWebService,
		EnterpriseSearch,
		EnterpriseSocial,
		MobileFramework,
		WebService,
		WebServiceShared,
		CRM,
		CustomerConnect,
		DataCollection,
		SalesConnect,
		SupplierConnect,
		TimeExpense
	}
}
