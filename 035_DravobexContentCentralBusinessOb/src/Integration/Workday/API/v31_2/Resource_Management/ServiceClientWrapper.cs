using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management
{
	/// <summary>
	/// Resource_Management wrapper for tenants set to API version 31.2. The lookups and the
	/// supplier invoice submission it offers are run through the v29.1 service, which the tenant
	/// serves alongside 31.2 and whose operations have the same shape for these calls; values of
	/// fields that exist only in 31.2 are not sent.
	/// </summary>
	public class ServiceClientWrapper : v29_1.Resource_Management.ServiceClientWrapper
	{
		#region Constructors

		public ServiceClientWrapper(Guid integrationApplicationId)
			: base(integrationApplicationId)
		{
		}

		#endregion
	}
}
