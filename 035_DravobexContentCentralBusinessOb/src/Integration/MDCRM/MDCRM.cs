using System;
using System.ServiceModel.Description;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Client;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.MDCRM
{
	/// <summary>
	/// A Microsoft Dynamics CRM integration application.
	/// </summary>
	public static class MDCRM
	{
		/// <summary>
		/// The record is saved before its default company setting is written, since settings need
		/// the new Id.
		/// </summary>
		public static Guid AddNewAndReturnId()
		{
			var application = new IntegrationApplication();
			application.AddNew();
			application.ApplicationEnum = IntegrationApplication.ApplicationType.MDCRM;
			application.Save();

			application.UpdateSettingByKey(IntegrationApplication.MDCRM.Key.CompanyName,
				ResourceFiles.LocalizedResources.SR_DefaultCompany);
			return application.Id.Value;
		}
	}

	/// <summary>
	/// Talks to the organization service of a Dynamics CRM server.
	/// </summary>
	public sealed class MDCRMProxy
	{
		private readonly Guid _integrationApplicationId;

		public MDCRMProxy(Guid integrationApplicationId)
		{
			_integrationApplicationId = integrationApplicationId;
		}

		/// <summary>
		/// Signs in to the organization service at serverAddress (its Organization.svc URL) and
		/// asks who the caller is; false with the server's message when that fails.
		/// </summary>
		public bool TestConnection(string serverAddress, string userName, string password, out string errorMessage)
		{
			errorMessage = null;
			Uri serviceUri;
			if (!Uri.TryCreate(serverAddress, UriKind.Absolute, out serviceUri))
			{
				errorMessage = "The server address is not a valid URL.";
				return false;
			}
			try
			{
				var credentials = new ClientCredentials();
				credentials.UserName.UserName = userName;
				credentials.UserName.Password = password;
				using (var proxy = new OrganizationServiceProxy(serviceUri, null, credentials, null))
				{
					var response = (WhoAmIResponse)proxy.Execute(new WhoAmIRequest());
					return response.UserId != Guid.Empty;
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				return false;
			}
		}
	}
}
