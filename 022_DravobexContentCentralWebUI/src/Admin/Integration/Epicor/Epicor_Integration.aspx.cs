/*
 * An admin page for editing one Epicor integration's connection settings. The constructor requires
 * an admin with the Integrations permission. OnLoad creates an IntegrationPresenter from the query
 * string, and the presenter fills the fields through the setters. On Ajax posts, Ajax_GetPresenter
 * builds a new page object around the posted form data. The getters then read each value from
 * _formData by the control's id string. The API version and license combo boxes are filled only
 * through the two data source methods and read back through their getters. ConfirmPassword is
 * read-only.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using EpicorRestAPI;
using EpicorLicenseType = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.EpicorLicenseType;
using ContentContainer = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor
{
	public class Integration : ViewBase, IntegrationView_I
	{
		#region Controls
		protected HtmlGenericControl div_settings;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_connectionName;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_appPoolHost;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_appPoolInstance;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_userName;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_password;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_confirmPassword;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_apiKey;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_apiVersion;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_license;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_LogRequests;
		protected HtmlGenericControl div_remove;
		#endregion Controls

		#region Initialize
		/// <summary>
		/// Sets admin-only access limited to the Integrations permission before the page loads.
		/// </summary>
		protected Integration()
			: base()
		{
			RequireAdmin = true;
			AdminPermission = BusinessObjects.AdminPermission.PermissionType.Integrations;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ContentContainer_ForcedContentMode = ContentContainer.ContentModeType.evenpadding;
			// Created after base.OnLoad with isAjax false, so the presenter runs its Initialize
			// and fills the controls from the stored settings.
			_presenter = new IntegrationPresenter(this, Request.QueryString, false);
		}
		#endregion

		#region Ajax handle
		//  Ajax handle
		//
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// With isAjax true the presenter skips Initialize; the new page object only serves as
			// the view that reads the posted form data.
			IntegrationPresenter presenter =
				new IntegrationPresenter(new Integration(), formData, true);

			return presenter;
		}
		#endregion Ajax handle

		//Set data sources
		public void SetApiVersionsDataSource
			(OnDemandComboBoxEnumDataSource<EpicorRestAPI.EpicorRestVersion> dataSource,
			EpicorRestAPI.EpicorRestVersion? defaultVersion)
		{
			// Binds first and then selects, because the selected value must exist in the bound
			// list; a null default leaves the selection as bound.
			this.odcb_apiVersion.DataSource = dataSource;
			this.odcb_apiVersion.DataBind();

			if (defaultVersion.HasValue)
			{
				//Set value
				this.odcb_apiVersion.SetSelectedValue(new OnDemandComboBoxValue(defaultVersion.ToString(), false));
			}
		}

		public void SetLicenseDataSource
			(OnDemandComboBoxEnumDataSource<EpicorLicenseType> dataSource, EpicorLicenseType? defaultLicense)
		{
			// Same bind-then-select order as the API version list; the default comes from the
			// stored license Guid mapped back to the enum.
			this.odcb_license.DataSource = dataSource;
			this.odcb_license.DataBind();

			if (defaultLicense.HasValue)
			{
				//Set value
				this.odcb_license.SetSelectedValue(new OnDemandComboBoxValue(defaultLicense.ToString(), false));
			}
		}

		#region IntegrationView_I implementation.
		//IntegrationView_I implementation
		//
		public string ConnectionName
		{
			// The id string must match the textbox id in the markup, because the getter looks the
			// value up in the posted form data.
			get { return ComponentHelper.GetTextBoxValue(_formData, this.textbox_connectionName, "textbox_connectionName", false); }
			set { this.textbox_connectionName.ValueAsString = value; }
		}

		public string AppPoolHost
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, this.textbox_appPoolHost, "textbox_appPoolHost", false); }
			set { this.textbox_appPoolHost.ValueAsString = value; }
		}

		public string AppPoolInstance
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, this.textbox_appPoolInstance, "textbox_appPoolInstance", false); }
			set { this.textbox_appPoolInstance.ValueAsString = value; }
		}

		public string UserName
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, this.textbox_userName, "textbox_userName", false); }
			set { this.textbox_userName.ValueAsString = value; }
		}

		public string Password
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, this.textbox_password, "textbox_password", false); }
			// IntegrationPresenter.Initialize never assigns this, so the field starts empty, and
			// SaveAndTest keeps the stored password when it is posted empty.
			set { this.textbox_password.ValueAsString = value; }
		}

		public string ConfirmPassword
		{
			// Read only for the match check in ValidateSettings.
			get { return ComponentHelper.GetTextBoxValue(_formData, this.textbox_confirmPassword, "textbox_confirmPassword", false); }
		}

		public string ApiKey
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, this.textbox_apiKey, "textbox_apiKey", false); }
			set { this.textbox_apiKey.ValueAsString = value; }
		}

		public OnDemandComboBoxValue ApiVersion
		{
			// Returns the posted selection; the presenter stores its Value string and requires it
			// to be non-empty.
			get { return OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_apiVersion"); }			
		}

		public OnDemandComboBoxValue License
		{
			// The presenter turns Value into EpicorLicenseType and stores that enum's Guid.
			get { return OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_license"); }
		}

		public bool ShowRemovePane
		{
			// IntegrationPresenter.Initialize sets this to true for an existing integration.
			set { this.div_remove.Visible = value; }
		}

		public bool LogRequests
		{
			// Read from the posted form data by the checkbox id string.
			get { return ComponentHelper.GetCheckBoxValue(_formData, this.checkbox_LogRequests, "checkbox_LogRequests"); }
			set { this.checkbox_LogRequests.Checked = value; }
		}	
		#endregion IntegrationView_I implementation.
	}
}
