/*
 * Code-behind for the action box that adds documents. On load it hands itself and the query string
 * to an AddDocumentsPresenter, which drives the view through the setters below: document-type
 * list, selected type and drag-and-drop settings script. On AJAX calls a fresh control is paired
 * with posted form data, so SelectedDocType reads the choice from that data rather than from the
 * control. If EmitScriptInsteadOfRendering has been set, Render writes that script in place of the
 * markup.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public class AddDocuments : UserControlViewBase, AddDocumentsView_I
	{
		/// <summary>
		/// When non-empty, this replaces the control's whole rendered output; null or empty means
		/// normal rendering.
		/// </summary>
		private string _emitScriptInsteadOfRendering;

		/// <summary>
		/// Protected fields are bound by ASP.NET to the controls with the same IDs in the .ascx
		/// markup.
		/// </summary>
		protected HtmlInputHidden actionbox_title;
		protected HtmlInputHidden upload_constants_ErrorMessageTitle;
		protected HtmlInputHidden upload_constants_UploadFailedMessage;
		protected HtmlInputHidden upload_constants_CloseButtonText;
		protected HtmlGenericControl div_dragAndDropSettingsJavaScript;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_addDocumentDocumentType;
		protected HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_close;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_cancelUpload;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// On a normal page load the query string serves as the presenter's form data.
			_presenter = new AddDocumentsPresenter(this, Request.QueryString);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (string.IsNullOrEmpty(_emitScriptInsteadOfRendering))
			{
				base.Render(writer);
			}
			else
			{
				writer.Write(_emitScriptInsteadOfRendering);
			}
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// AJAX requests pair a new, unloaded control with the posted form data and isAjax =
			// true, so no control tree from this page is used.
			return new AddDocumentsPresenter(new AddDocuments(), formData, true);
		}

		public string EmitScriptInsteadOfRendering
		{
			set
			{
				_emitScriptInsteadOfRendering = value;
			}
		}

		public OnDemandComboBox2dDataTableDataSource DocTypeDataSource
		{
			set
			{
				var DocPropsSettings = new DocPropsSettings();
				// Contains matches typed text anywhere in a document-type name, StartsWith only at
				// its start; the mode is set before binding the data.
				odcb_addDocumentDocumentType.FilterStyle = DocPropsSettings.UseContainsFilterStyleInOnDemandComboBox
					? OnDemandComboBox._ODCB_FilterStyle.Contains : OnDemandComboBox._ODCB_FilterStyle.StartsWith;
				odcb_addDocumentDocumentType.DataSource = value;
				odcb_addDocumentDocumentType.DataBind();
			}
		}

		public Guid? SelectedDocType
		{
			get
			{
				OnDemandComboBoxValue value = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_addDocumentDocumentType");
				// No selection or an empty value yields null; a non-empty value that is not a GUID
				// makes the Guid constructor throw FormatException.
				return value == null || string.IsNullOrEmpty(value.Value) ? new Guid?() : new Guid(value.Value);
			}
			set
			{
				// A null Guid? gives an empty string from ToString, so the combo box then gets an
				// empty selected value.
				odcb_addDocumentDocumentType.SetSelectedValue(new OnDemandComboBoxValue(value.ToString(), false));
			}
		}

		public string DragAndDropSettingsJavaScript
		{
			set
			{
				// The script text goes into the div as raw inner HTML.
				div_dragAndDropSettingsJavaScript.InnerHtml = value;
			}
		}
	}
}
