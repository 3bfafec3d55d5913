/*
 * A user control view for appending to or replacing an electronic document by upload. On load it
 * creates an AppendReplaceElectronicUploadPresenter from the query string, and the presenter
 * drives the control through the setters below: the item name, the two combo box data sources, the
 * visibility of the append position box and ShowActionBox. On Ajax posts, Ajax_GetPresenter pairs
 * a new instance of this control with the posted form data. The getters then read the chosen
 * action and append position from _formData by control id.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using OnDemandComboBox = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class AppendReplaceElectronicUpload : UserControlViewBase, AppendReplaceElectronicUploadView_I
	{
		#region internal properites
		/// <summary>
		/// Holds the value passed through AdditionalFormDataOnConfirmButtonClick; OnLoad puts it
		/// into the upload-complete script.
		/// </summary>
		private string _additionalFormDataOnConfirmButtonClick;
		#endregion internal properites

		#region Controls
		protected HtmlInputHidden upload_constants_ErrorMessageTitle;
		protected HtmlInputHidden upload_constants_CloseButtonText;
		protected HtmlInputHidden upload_constants_fileTooLargeErrorMessage;
		protected HtmlInputHidden actionbox_title;
		protected HtmlGenericControl div_itemName;
		protected Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.Upload upload_FileToUpload;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_action;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_pdfAppendPosition;
		protected HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
		protected HtmlGenericControl initialScriptsContainer;
		#endregion Controls

		#region Initialize
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_presenter = new AppendReplaceElectronicUploadPresenter(this, Request.QueryString, false);
			// The presenter is built first so any value it assigns through
			// AdditionalFormDataOnConfirmButtonClick is already in the field; if none was set, the
			// last script argument is ''.
			upload_FileToUpload.ClientEvents_OnUploadComplete = "action_electronicupload_uploadElectronicDocumentEnd(success, errorMessage, uploadId, '" + _additionalFormDataOnConfirmButtonClick + "');";
		}
		#endregion Initialize

		#region AppendReplaceElectronicUploadView_I implementation
		//AppendReplaceElectronicUploadView_I implementation
		//
		public string ItemName
		{
			set { div_itemName.InnerHtml = value; }
		}

		public void SetActionListDataSource(OnDemandComboBoxEnumDataSource<MakeSearchableAction> dataSource, MakeSearchableAction? defaultAction)
		{
			this.odcb_action.DataSource = dataSource;
			this.odcb_action.DataBind();

			// With no default, the bound list keeps whatever selection the combo box gives it;
			// otherwise the enum member name is selected.
			if (defaultAction.HasValue)
			{
				//Set value
				this.odcb_action.SetSelectedValue(new OnDemandComboBox.OnDemandComboBoxValue(defaultAction.ToString(), false));
			}
		}

		public void SetAppendPositionDataSource(OnDemandComboBoxEnumDataSource<PdfAppendPosition> dataSource, PdfAppendPosition? defaultAction)
		{
			this.odcb_pdfAppendPosition.DataSource = dataSource;
			this.odcb_pdfAppendPosition.DataBind();

			if (defaultAction.HasValue)
			{
				//Set value
				this.odcb_pdfAppendPosition.SetSelectedValue(new OnDemandComboBox.OnDemandComboBoxValue(defaultAction.ToString(), false));
			}
		}

		public OnDemandComboBox.OnDemandComboBoxValue SelectedAction
		{
			// The id string must stay equal to GetIdForActionList and to the control's id, because
			// the value is looked up in the posted form data.
			get { return OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(this._formData, "odcb_action"); }
		}

		public string AdditionalFormDataOnConfirmButtonClick
		{
			set { this._additionalFormDataOnConfirmButtonClick = value; }
		}

		public string GetIdForActionList()
		{
			return "odcb_action";
		}

		public void ShowActionBox(string title)
		{
			// The size script depends on the append position box's visibility, so
			// AppendPositionControlIsVisible must be set before this is called; the size script is
			// added before the show call.
			initialScriptsContainer.Controls.Add(HtmlHelper.GetScriptAsControl(odcb_pdfAppendPosition.Visible ? "action_electronicupload_setMaxSize();" : "action_electronicupload_setMinSize();"));
			initialScriptsContainer.Controls.Add(HtmlHelper.GetScriptAsControl($"actionbox_show('{title}');"));
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// A fresh control instance is the view here; with isAjax true the presenter reads from
			// formData rather than the request's query string.
			return new AppendReplaceElectronicUploadPresenter(new AppendReplaceElectronicUpload(),
				formData, true);
		}

		public bool AppendPositionControlIsVisible
		{
			set { odcb_pdfAppendPosition.Visible = value; }
		}

		public OnDemandComboBox.OnDemandComboBoxValue SelectedAppendPosition
		{
			get { return OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_pdfAppendPosition"); }
		}
		#endregion AppendReplaceElectronicUploadView_I implementation
	}
}
