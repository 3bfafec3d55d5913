/*
 * Presenter behind the Epicor settings page. A normal load runs Initialize, which takes the
 * integration id from the query string, loads its Settings and pushes them into the view, binding
 * the API version and license lists with the stored values selected. Ajax posts go through
 * Ajax_GetContent, which dispatches on the posted event type. SaveAndTest validates and writes the
 * fields, then tests the connection and returns script for a success or error message box.
 * ConfirmRemove refuses while workflow actions use the integration and otherwise asks for
 * confirmation, which posts Remove. Remove deletes the record and redirects to the list.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using EntitySpaces.Core;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class IntegrationPresenter : LocalMaterialDesignPresenter
	{
		private IntegrationView_I _localView { get; set; }
		private Object _epicor { get; set; }

		#region Provide injected view and presenter
		public IntegrationPresenter(IntegrationView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
		{
			_localView = view;
			// Form data is set on the view before Initialize so the view getters and the id lookup
			// read the same collection.
			_localView._formData = formData;

			try
			{
				if (!isAjax)
				{
					Initialize();
				}
			}
			catch (Exception ex)
			{
				// Exceptions from Initialize, such as a missing id, are logged and shown in the
				// view.
				_localView.LogAndShowException(ex);
			}
		}

		private void Initialize()
		{
			//Get current integration application id
			Guid? epicorIntegrationApplicationId = IntegrationHelper.GetIntegrationApplicationFromFormData(_formData);

			// With no id in the query string nothing can be loaded, so the page shows this error
			// instead of empty fields.
			if (!epicorIntegrationApplicationId.HasValue)
			{
				//can't find IntegrationApplication
				throw new Exception(Resources.exception_Sage50_CannotDetermineIntegrationApplication);
			}

			//Show "Remove" pane
			_localView.ShowRemovePane = true;

			//epicor Settings
			Settings epicorSettings = new Settings(epicorIntegrationApplicationId.Value);			

			//Initialize config
			_localView.AppPoolHost = epicorSettings.AppPoolHost;
			// The password is deliberately not copied into the view; an empty posted password
			// later keeps the stored one.
			_localView.AppPoolInstance = epicorSettings.AppPoolInstance;
			_localView.ConnectionName = epicorSettings.ConnectionName;
			_localView.UserName = epicorSettings.UserName;			
			_localView.ApiKey = epicorSettings.ApiKey;
			_localView.LogRequests = epicorSettings.LogRequests;
			
			//Initialize ApiVersion and License drop downs and set current value
			EpicorRestAPI.EpicorRestVersion? apiVersions = string.IsNullOrEmpty(epicorSettings.ApiVersion)
				? (EpicorRestAPI.EpicorRestVersion?)null
				: epicorSettings.ApiVersionEnum;

			// An empty stored ApiVersion gives null, so the list is bound with no selection;
			// otherwise ApiVersionEnum is selected.
			_localView.SetApiVersionsDataSource(
				new OnDemandComboBoxEnumDataSource<EpicorRestAPI.EpicorRestVersion>(),
				apiVersions
				);
			
			// The stored license is a Guid; this maps it back to the enum, the reverse of GetId in
			// SaveAndTest.
			var license = epicorSettings.License.GetEnumValueFromGuid();

			_localView.SetLicenseDataSource(
				new OnDemandComboBoxEnumDataSource<EpicorLicenseType>(),
				license
				);

			//Set title
			_localView.Toolbar_Title = Resources.md_ToolBar_Title_Epicor + " - " + epicorSettings.ConnectionName;
		}
		#endregion Provide injected view and presenter

		#region Save and test
		/// <summary>
		/// Validates first, so bad input throws before any value is written to the settings.
		/// </summary>
		private string SaveAndTestAndReturnScriptContent(Guid iaId)
		{
			//Save
			Settings settings = new Settings(iaId);

			// The settings are passed in so the stored password can count when both password
			// fields are empty.
			ValidateSettings(settings);

			string outputJavaScript = string.Empty;

			//Set values
			settings.ConnectionName = _localView.ConnectionName;
			settings.AppPoolHost = this._localView.AppPoolHost;
			settings.AppPoolInstance = this._localView.AppPoolInstance;
			settings.UserName = this._localView.UserName;

			// An empty password field leaves the stored password unchanged.
			if (!string.IsNullOrEmpty(_localView.Password))
			{
				settings.Password = this._localView.Password;
			}

			settings.ApiVersion = _localView.ApiVersion.Value;
			settings.ApiKey = _localView.ApiKey;
			settings.LogRequests = _localView.LogRequests;

			// Parses the posted license name to the enum, then stores that enum's Guid.
			var license = EnumExtensions.ToEnum<EpicorLicenseType>(_localView.License.Value);

			settings.License = license.GetId();

			//Check if connection is valid
			SettingsReadOnly iaSettings = new SettingsReadOnly(iaId);
			// The test client is built from a SettingsReadOnly loaded by the same id, not from the
			// settings object filled above.
			var restApi = RestClient.Create(iaSettings);
			string errorMessage;

			if (restApi.TestConnection(out errorMessage))
			{
				// After a successful test the toolbar title shows the connection name, escaped for
				// a JavaScript string.
				outputJavaScript += HtmlHelper.GetScriptElementAsString($"toolbar_setTitle(\"{HttpUtility.JavaScriptStringEncode(settings.ConnectionName)}\");");

				outputJavaScript += Core.Ajax_GetShowInfoMessageBoxScript(
					Resources.md_MessageBox_Title_Success,
					Resources.messagebox_body_ConnectionTestSuccessful);

				return outputJavaScript;
			}
			else
			{
				// A failed test shows the error text from TestConnection.
				outputJavaScript += Core.Ajax_GetShowExceptionMessageBoxScript(
					Resources.exception_Sage50_ConnectionIssue,
					errorMessage);

				return outputJavaScript;
			}
		}

		/// <summary>
		/// Throws when any required field is empty. It also throws when the password and
		/// confirmation fields and the stored password are all empty, and when the two fields
		/// differ. Example: empty fields with a stored password pass, "" and "x" fail as a
		/// mismatch, and "a" and "a" pass.
		/// </summary>
		private void ValidateSettings(Settings integrationSettings)
		{
			if (string.IsNullOrEmpty(this._localView.ConnectionName)
				|| string.IsNullOrEmpty(this._localView.AppPoolHost)
				|| string.IsNullOrEmpty(this._localView.AppPoolInstance)
				|| string.IsNullOrEmpty(_localView.ApiKey)
				|| string.IsNullOrEmpty(_localView.ApiVersion.Value)
				|| string.IsNullOrEmpty(_localView.License.Value))
			{
				throw new Exception(Resources.exception_Epicore_AllFieldsRequired);
			}
			else if (string.IsNullOrEmpty(this._localView.Password)
				&& string.IsNullOrEmpty(this._localView.ConfirmPassword)
				&& string.IsNullOrEmpty(integrationSettings.Password))
			{
				throw new Exception(Resources.exception_Epicore_AllFieldsRequired);
			}
			else if (_localView.Password != _localView.ConfirmPassword)
			{
				throw new Exception(Resources.exception_Epicor_PasswordsDoNotMatch);
			}
		}
		#endregion Save

		public override string Ajax_GetNextPage()
		{
			// The settings page has no paging.
			throw new NotSupportedException();
		}

		#region Event type
		public enum EventType
		{
			SaveAndTest,
			ConfirmRemove,
			Remove
		}
		#endregion Event type

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// Names are matched to EventType case-sensitively; anything else falls through to
			// null.
			string eventType = KeyValueUtility.GetEventTypeFromCollection(this._formData);

			EventType parsedEventType;
			if (Enum.TryParse(eventType, out parsedEventType))
			{
				//Get current Integration Application id
				Guid? epicorIntegrationApplicationId = IntegrationHelper.GetIntegrationApplicationFromFormData(_formData);

				IntegrationApplication epicorIntegrationApplication = new IntegrationApplication();
				// LoadByPrimaryKey reports whether the record was found; SaveAndTest does not
				// check this flag.
				bool epicorIntegrationApplicationExists = epicorIntegrationApplication.LoadByPrimaryKey(epicorIntegrationApplicationId.Value);

				if (parsedEventType == EventType.SaveAndTest)
				{
					return SaveAndTestAndReturnScriptContent(epicorIntegrationApplicationId.Value);
				}
				else if (parsedEventType == EventType.ConfirmRemove)
				{
					// If the record is missing, nothing is returned here and the method ends with
					// null.
					if (epicorIntegrationApplicationExists)
					{
						// Removal is blocked while any workflow action refers to this integration.
						if (epicorIntegrationApplication.WorkflowActionCollectionByIntegrationApplicationId.Count > 0)
						{
							return Core.Ajax_GetShowExceptionMessageBoxScript(
								Resources.exception_integration_WorkflowActionExists,
								string.Empty);
						}

						// Confirming posts __eventType=Remove back, which reaches the Remove
						// branch below.
						return Core.Ajax_GetShowConfirmationMessageBoxScript(
							Resources.messagebox_title_DisconnectIntegration,
							Resources.messagebox_body_ConfirmDisconnectAndRemoveIntegration,
							$"__eventType={EventType.Remove.ToString()}");
					}
				}
				else if (parsedEventType == EventType.Remove)
				{
					if (epicorIntegrationApplicationExists)
					{
						// MarkAsDeleted only flags the entity; Save performs the delete.
						epicorIntegrationApplication.MarkAsDeleted();
						epicorIntegrationApplication.Save();
					}

					//Return to integrations page
					return Core.Ajax_GetRedirectScript("~/Admin/Integration/Epicor/IntegrationCollection.aspx", false);
				}
			}

			// Unparsed event types, and ConfirmRemove for a missing record, return null.
			return null;
		}
	}
}
