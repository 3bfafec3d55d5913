using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
	/// <summary>
	/// Action box view asking the user to confirm removal of a folder; the presenter does the
	/// checks and the delete.
	/// </summary>
	public class RemoveFolder : UserControlViewBase, RemoveFolderView_I
	{
		#region Private Members

		protected HtmlInputHidden actionbox_title;		//  base.htm.template - do not remove
		protected HtmlGenericControl div_itemName;
		protected HtmlGenericControl div_confirmation;
		protected HtmlGenericControl span_confirmationMessage;
		protected HtmlGenericControl __actionbox_footertext;	//  base.htm.template - do not remove
		// ReSharper disable InconsistentNaming
		protected ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
		// ReSharper restore InconsistentNaming
		protected ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_close;
		protected ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;

		private string _additionalFormDataOnConfirmButtonClick;

		#endregion

		#region Load View

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The presenter sets the confirm form data during construction, so it must be created
			// before the button's click script is built below.
			_presenter = new RemoveFolderPresenter(this, Request.QueryString);

			//  Update the confirm button postback identifier
			ASPNET.Controls.MaterialDesign.Components.Button submitButton = __actionbox_buttons.GetButtonById("button_submit");
			if (submitButton != null)
			{
				// The form data is placed inside a single-quoted script string as it stands,
				// without escaping.
				submitButton.ClientEvents_OnClick = "folderbrowser_action_removeFolder_submitContent('" + _additionalFormDataOnConfirmButtonClick + "');";
			}
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			//  fill in any data needed on the Ajax instance i.e. postback from content AJAX call
			//  you can perform operations directly on the view

			RemoveFolderPresenter presenter = new RemoveFolderPresenter(new RemoveFolder(), formData, true);
			return presenter;
		}

		#endregion

		#region View Operations

		public string AdditionalFormDataOnConfirmButtonClick
		{
			set { _additionalFormDataOnConfirmButtonClick = value; }
		}

		public string ItemName
		{
			set { div_itemName.InnerText = value; }
		}

		#endregion
	}
}
