/*
 * Backs the admin page for one Workday integration: it loads the saved connection settings into
 * the view, validates and applies edited values, and answers the page's AJAX events. Every path
 * resolves the integration application id from the form data first. The constructor fills the view
 * only on full page loads. Ajax_GetContent dispatches on the posted event type to cancel, update,
 * a two-step remove, a connection test, or navigation to the custom reports. The remove is split
 * so that ConfirmRemove checks for references and returns a confirmation box, and only the Remove
 * event posted back from that box deletes the record.
 */
using System;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday
{
	public class IntegrationPresenter : LocalMaterialDesignPresenter
	{
		#region Private Properties

		private IntegrationView_I _localView { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Errors while loading the settings are logged and shown through the view rather than
		/// thrown.
		/// </summary>
		public IntegrationPresenter(IntegrationView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
		{
			_localView = view;
			_localView._formData = formData;

			try
			{
				if (!isAjax)
				{
					this.Initialize();
				}
			}
			catch(Exception exception)
			{
				_localView.LogAndShowException(exception);
			}
		}

		#endregion

		#region Private Methods

		private void Initialize()
		{
			var workday = this.GetWorkdayIntegrationSettingsFromDatabase();

			// Both buttons are shown unconditionally here because this page always edits an
			// existing integration.
			_localView.ShowRemoveButton = true;
			_localView.ShowCustomReportsButton = true;
			_localView.ConnectionName = workday.ConnectionName;
			_localView.TenantId = workday.TenantId;
			_localView.UserName = workday.UserName;
			// An empty stored ApiVersion leaves the combo box with no selection. Otherwise the
			// stored value is passed as its enum form.
			_localView.SetApiVersionsDataSource(new OnDemandComboBoxEnumDataSource<ContentCentral.BusinessObjects.Integration.Workday.API.Versions>(), (string.IsNullOrEmpty(workday.ApiVersion) ? default(ContentCentral.BusinessObjects.Integration.Workday.API.Versions?) : workday.ApiVersionEnum));
			_localView.BaseURL = workday.BaseURL;
		}

		private BusinessObjects.Integration.Workday.Workday GetWorkdayIntegrationSettingsFromDatabase()
		{
			var integrationApplicationId = this.GetIntegrationApplicationFromFormData();
			var workday = new BusinessObjects.Integration.Workday.Workday(integrationApplicationId);

			return workday;
		}

		private Guid GetIntegrationApplicationFromFormData()
		{
			var integrationApplicationIdOptional = IntegrationHelper.GetIntegrationApplicationFromFormData(this._formData);

			// Unlike the direct .Value calls elsewhere, this turns a missing id into an exception
			// carrying a resource message.
			if (!integrationApplicationIdOptional.HasValue)
			{
				throw new Exception(WebUI.Properties.Resources.exception_Integration_CannotDetermineIntegrationApplication);
			}

			return integrationApplicationIdOptional.Value;
		}

		private void ValidateSettings()
		{
			// The connection name, tenant, user name and base URL must all be non-empty. The
			// password fields are checked separately below.
			if (string.IsNullOrEmpty(_localView.ConnectionName) || string.IsNullOrEmpty(_localView.TenantId) || string.IsNullOrEmpty(_localView.UserName) || string.IsNullOrEmpty(_localView.BaseURL))
			{
				throw new Exception(WebUI.Properties.Resources.exception_Workday_AllFieldsRequired);
			}

			var integrationApplicationId = this.GetIntegrationApplicationFromFormData();
			var workdayIntegrationSettingsFromDatabase = new BusinessObjects.Integration.Workday.Workday(integrationApplicationId);

			// This fails only when both password boxes are blank and no password is stored.
			// Leaving both blank keeps the saved password, and the mismatch check passes because
			// the two empty values are equal.
			if (string.IsNullOrEmpty(_localView.PasswordClearText) && string.IsNullOrEmpty(_localView.ConfirmPasswordClearText) && string.IsNullOrEmpty(workdayIntegrationSettingsFromDatabase.PasswordClearText))
			{
				throw new Exception(WebUI.Properties.Resources.exception_Workday_AllFieldsRequired);
			}

			if (_localView.PasswordClearText != _localView.ConfirmPasswordClearText)
			{
				throw new Exception(WebUI.Properties.Resources.exception_Workday_PasswordsDoNotMatch);
			}

			Uri uri;
			// RelativeOrAbsolute also accepts relative text, so a bare word passes. Only text that
			// forms neither kind of URI is rejected.
			if (!Uri.TryCreate(_localView.BaseURL, UriKind.RelativeOrAbsolute, out uri))
			{
				throw new Exception(WebUI.Properties.Resources.exception_Workday_InvalidURL);
			}
		}

		public void UpdateSettings()
		{
			// Validation runs before any value is copied, so a failed check leaves the instance
			// untouched.
			this.ValidateSettings();

			var integrationApplicationId = this.GetIntegrationApplicationFromFormData();
			var workday = new BusinessObjects.Integration.Workday.Workday(integrationApplicationId);
			this.UpdateSettingsToInstance(workday);
		}

		private void UpdateSettingsToInstance(BusinessObjects.Integration.Workday.Workday workdayIntegrationSettings)
		{
			workdayIntegrationSettings.ConnectionName = _localView.ConnectionName;
			workdayIntegrationSettings.TenantId = _localView.TenantId;
			workdayIntegrationSettings.UserName = _localView.UserName;

			// A blank password box leaves the existing password in place instead of clearing it.
			if (!string.IsNullOrEmpty(_localView.PasswordClearText))
			{
				workdayIntegrationSettings.PasswordClearText = _localView.PasswordClearText;
			}

			workdayIntegrationSettings.ApiVersion = _localView.ApiVersion.Value;
			workdayIntegrationSettings.BaseURL = _localView.BaseURL;
		}

		#endregion

		#region Public Inherited Methods

		public override string Ajax_GetNextPage()
		{
			// This page has no paged content.
			throw new NotSupportedException();
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			var eventTypeAsString = base._formData.GetEventTypeFromCollection();

			EventType eventType;
			if (Enum.TryParse<EventType>(eventTypeAsString, out eventType))
			{
				// The id's Value is read before the switch, so every event, Cancel included,
				// requires an integration application id in the form data.
				var integrationApplicationIdOptional = IntegrationHelper.GetIntegrationApplicationFromFormData(this._formData);
				var integrationApplication = new IntegrationApplication();
				var isLoaded = integrationApplication.LoadByPrimaryKey(integrationApplicationIdOptional.Value);

				switch (eventType)
				{
					case EventType.Cancel:
						return Core.Ajax_GetRedirectScript("~/Admin/Integration/Workday/IntegrationCollection.aspx", false);

					case EventType.UpdateProperties:
						this.UpdateSettings();
						return Core.Ajax_GetRedirectScript("~/Admin/Integration/Workday/IntegrationCollection.aspx", false);

					// Checks run in a fixed order, and the first one that finds references returns
					// its error box: workflow actions, then Workday field lists, then external
					// field lookups. When none remain, the confirmation box carries
					// __eventType=Remove, which comes back here as the Remove case.
					case EventType.ConfirmRemove:
						if (isLoaded)
						{
							if (integrationApplication.WorkflowActionCollectionByIntegrationApplicationId.Count > 0)
							{
								return Core.Ajax_GetShowExceptionMessageBoxScript(WebUI.Properties.Resources.exception_integration_WorkflowActionExists, string.Empty);
							}

							if (integrationApplication.DocTypeFieldListWorkdayCollectionByIntegrationApplicationId.Count > 0)
							{
								return Core.Ajax_GetShowExceptionMessageBoxScript(WebUI.Properties.Resources.exception_integration_FieldListsExists, string.Empty);
							}

							if (DocTypeFieldExternalLookup.DoAnyReferenceWorkdayIntegrationApplicationId(integrationApplicationIdOptional.Value))
							{
								return Core.Ajax_GetShowExceptionMessageBoxScript(WebUI.Properties.Resources.exception_integration_FieldLookupsExists, string.Empty);
							}

							return Core.Ajax_GetShowConfirmationMessageBoxScript(WebUI.Properties.Resources.messagebox_title_DisconnectIntegration, WebUI.Properties.Resources.messagebox_body_ConfirmDisconnectAndRemoveIntegration, string.Format("{0}={1}", "__eventType", EventType.Remove.ToString()));
						}
						// An application that did not load falls through to the final null.
						break;

					case EventType.Remove:
						// The redirect happens whether or not anything was loaded and deleted.
						if (isLoaded)
						{
							integrationApplication.MarkAsDeleted();
							integrationApplication.Save();
						}

						return Core.Ajax_GetRedirectScript("~/Admin/Integration/Workday/IntegrationCollection.aspx", false);

					case EventType.TestConnection:
						// Validation or connection failures are thrown from here, so the success
						// box is returned only when the test completes.
						this.TestWorkdayConnection();

						return Core.Ajax_GetShowInfoMessageBoxScript(WebUI.Properties.Resources.md_MessageBox_Title_Success, WebUI.Properties.Resources.messagebox_body_ConnectionTestSuccessful);

					case EventType.CustomReports:
						return Core.Ajax_GetRedirectScript($"~/Admin/Integration/Workday/CustomReports/CustomReportCollection.aspx{IntegrationHelper.GetQueryStringForIntegrationApplication(integrationApplication.Id.Value)}", false);
				}
			}

			return null;
		}

		/// <summary>
		/// Tests the values currently in the form, not the saved ones. Inside a database
		/// transaction scope, it creates a temporary integration application, copies the form
		/// settings onto it, and runs a Workday field-choice lookup against a supplier-connections
		/// operation.
		/// </summary>
		private void TestWorkdayConnection()
		{
			this.ValidateSettings();

			using (var transaction = new DatabaseTransactionScope())
			{
				var tempIntegrationApplication = BusinessObjects.Integration.Workday.Workday.AddNewIntegrationApplicationAndReturn();
				var tempIntegration = new BusinessObjects.Integration.Workday.Workday(tempIntegrationApplication.Id.Value);
				UpdateSettingsToInstance(tempIntegration);

				// A blank password box means the stored password is used for the test, matching
				// the rule in ValidateSettings.
				if (string.IsNullOrEmpty(tempIntegration.PasswordClearText))
				{
					var persistedIntegration = GetWorkdayIntegrationSettingsFromDatabase();
					tempIntegration.PasswordClearText = persistedIntegration.PasswordClearText;
				}

				var fieldList = new DocTypeFieldListWorkday()
				{
					IntegrationApplicationId = tempIntegrationApplication.Id.Value,
					Service = BusinessObjects.IntegrationApplication.Workday.ServiceService.Resource_Management.ToString(),
					ServiceField = "CustomProperty__Supplier_Connection_ID",
					ServiceOperation = BusinessObjects.IntegrationApplication.Workday.Services.Resource_ManagementOperation.Get_Supplier_Connections.ToString(),
					ServiceType = (int)BusinessObjects.IntegrationApplication.Workday.ServiceType.Service,
					LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc()
				};

				// The search text is not expected to match anything. The call is made only to
				// reach the service, and its output is discarded.
				DocTypeField.LoadFieldChoicesFromIntegration_Workday("{1754BB5D-1898-45B4-97A5-7F848F052B77} Some value that won't return anything.", fieldList, true, out _);
			}
		}

		#endregion

		#region Internal Enumerations

		/// <summary>
		/// These names are matched as text against the posted __eventType, and ConfirmRemove emits
		/// "Remove" by name. Renaming a member changes what the client must post.
		/// </summary>
		public enum EventType
		{
			Cancel,
			UpdateProperties,
			ConfirmRemove,
			Remove,
			TestConnection,
			CustomReports
		}

		#endregion
	}
}
