/*
 * Code-behind for the action box that creates or renames a folder, driven by an
 * AddEditFolderPresenter built in OnLoad from the query string. The presenter has to set
 * AdditionalFormDataOnConfirmButtonClick while it is being constructed, because OnLoad reads that
 * field right afterwards to build the submit button's client click handler. An AJAX save goes
 * through Ajax_GetPresenter, and FolderName is then read back from the posted form data.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public class AddEditFolder : UserControlViewBase, AddEditFolderView_I
	{
		private string _emitScriptInsteadOfRendering;
		private string _additionalFormDataOnConfirmButtonClick;

		protected HtmlInputHidden actionbox_title;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_FolderName;
		protected HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_presenter = new AddEditFolderPresenter(this, Request.QueryString);

			Button buttonSubmit = __actionbox_buttons.GetButtonById("button_submit");
			if (buttonSubmit != null)
			{
				// In create mode the field stays null and concatenates as empty, giving
				// folderbrowser_action_addedit_submitContentForSave('');
				buttonSubmit.ClientEvents_OnClick = "folderbrowser_action_addedit_submitContentForSave('" + _additionalFormDataOnConfirmButtonClick + "');"; // ID = button_submit
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// Script set by the presenter, for instance an error message, replaces the markup
			// entirely.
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
			// A new, unloaded control is paired with the posted form data for the AJAX save.
			return new AddEditFolderPresenter(new AddEditFolder(), formData, true);
		}

		public string EmitScriptInsteadOfRendering
		{
			set
			{
				_emitScriptInsteadOfRendering = value;
			}
		}

		public bool IsEditing
		{
			set
			{
				// true selects the edit title resource, false the add title.
				actionbox_title.Value = value
					? Properties.Resources.actionbox_title_AddEditFolder_Edit
					: Properties.Resources.actionbox_title_AddEditFolder_Add;
			}
		}

		public string FolderName
		{
			get
			{
				// Reads the posted textbox_FolderName field from _formData rather than the
				// control's own state.
				return ComponentHelper.GetTextBoxValue(_formData, textbox_FolderName, "textbox_FolderName", false);
			}
			set
			{
				textbox_FolderName.ValueAsString = value;
			}
		}

		public string AdditionalFormDataOnConfirmButtonClick
		{
			set
			{
				_additionalFormDataOnConfirmButtonClick = value;
			}
		}
	}
}
