/*
 * Backs the admin page for editing one Workday custom report and implements the view interface
 * that CustomReportPresenter reads from and writes to. On a normal request, OnLoad sets the layout
 * and title and then builds the presenter from the query string. On an AJAX request,
 * Ajax_GetPresenter builds a presenter over a new page instance and the posted form data. The text
 * properties read their values through ComponentHelper and write them straight into the text
 * boxes. The report-field properties pass through to the nested field-mapping control.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ContentContainer = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports
{
	public partial class CustomReport : ViewBase, CustomReportView_I
	{
		#region Constructors

		/// <summary>
		/// Requires an administrator with the Integrations permission. Ajax_GetPresenter also runs
		/// this constructor when it creates a fresh instance, so AJAX presenters carry the same
		/// requirement.
		/// </summary>
		protected CustomReport()
		{
			this.RequireAdmin = true;
			this.AdminPermission = ContentCentral.BusinessObjects.AdminPermission.PermissionType.Integrations;
		}

		#endregion

		#region Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			// The base load runs first, and the presenter is created only after the content mode
			// and toolbar title have been set.
			base.OnLoad(e);
			this.ContentContainer_ForcedContentMode = ContentContainer.ContentModeType.evenpadding;
			this.Toolbar_Title = WebUI.Properties.Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_Workday_CustomReport;
			this._presenter = new CustomReportPresenter(this, Request.QueryString);
		}

		public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// The presenter gets a new, unrendered CustomReport rather than this page, together
			// with the posted fields. This is why each getter passes _formData to ComponentHelper
			// along with the control.
			var localPresenter = new CustomReportPresenter(new CustomReport(), formData, isAjax: true);
			return localPresenter;
		}

		#endregion

		#region Public Properties

		public string Name
		{
			get
			{
				// The string argument repeats the control's field name, as in the two properties
				// below. Keep it in step with the control if that control is renamed.
				return ComponentHelper.GetTextBoxValue(this._formData, this.textbox_name, "textbox_name", false);
			}
			set
			{
				this.textbox_name.ValueAsString = value;
			}
		}

		public string RelativeURL
		{
			get
			{
				return ComponentHelper.GetTextBoxValue(this._formData, this.textbox_relativeURL, "textbox_relativeURL", false);
			}
			set
			{
				this.textbox_relativeURL.ValueAsString = value;
			}
		}

		public string BaseURL
		{
			get
			{
				return ComponentHelper.GetTextBoxValue(this._formData, this.textbox_baseUrl, "textbox_baseUrl", false);
			}
			set
			{
				this.textbox_baseUrl.ValueAsString = value;
			}
		}

		public bool ShowRemoveButton
		{
			set
			{
				// The property is write-only. The delete button is located by its ID inside the
				// button group instead of through a designer field, so this depends on the group
				// containing a control named button_delete.
				var button = Base.Utility.Utility.FindControlRecursive(this.buttonsSaveCancelRemove, "button_delete");
				button.Visible = value;
			}
		}

		/// <summary>
		/// This property and the ones below hold no state of their own. They read and write the
		/// same-named members of the inputOutputFieldMappings ReportFieldContainer.
		/// </summary>
		public string[] ReportFieldsInputFieldDataSource
		{
			get
			{
				return this.inputOutputFieldMappings.InputFieldDataSource;
			}
			set
			{
				this.inputOutputFieldMappings.InputFieldDataSource = value;
			}
		}

		public OutputReportField[] ReportFieldsItemsDataSource
		{
			get
			{
				return this.inputOutputFieldMappings.ItemsDataSource;
			}
			set
			{
				this.inputOutputFieldMappings.ItemsDataSource = value;
			}
		}

		public string ReportFieldsInputFieldNamesJson
		{
			get
			{
				return this.inputOutputFieldMappings.InputFieldNamesJson;
			}
			set
			{
				this.inputOutputFieldMappings.InputFieldNamesJson = value;
			}
		}

		public string ReportFieldsOutputFieldNamesJson
		{
			get
			{
				return this.inputOutputFieldMappings.OutputFieldNamesJson;
			}
			set
			{
				this.inputOutputFieldMappings.OutputFieldNamesJson = value;
			}
		}

		public string ReportFieldsOutputFieldNamesCsvSpecificJson
		{
			get
			{
				return this.inputOutputFieldMappings.OutputFieldNamesCsvSpecificJson;
			}
			set
			{
				this.inputOutputFieldMappings.OutputFieldNamesCsvSpecificJson = value;
			}
		}

		public string ReportFieldsOutputFieldNamesCsvSpecific
		{
			get
			{
				return this.inputOutputFieldMappings.OutputFieldNamesCsvSpecific;
			}
			set
			{
				this.inputOutputFieldMappings.OutputFieldNamesCsvSpecific = value;
			}
		}

		#endregion
	}
}
