/*
 * Code-behind for the delete action box, with setters through which a presenter given this control
 * as its view can fill in the button text, messages and footer. OnLoad gets a presenter from
 * DeletePresenterFactory using the query string, then builds the confirm button's client click
 * handler. That handler uses whatever AdditionalFormDataOnConfirmButtonClick holds at that moment,
 * so the value must be set while the presenter is being created. Ajax requests get a presenter
 * built from posted form data instead.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class Delete
		: WebUI.Base.UserControlViewBase, DeleteView_I
	{
		protected HtmlInputHidden actionbox_title;
		protected HtmlGenericControl div_confirmation;
		protected HtmlGenericControl span_confirmationMessage;
		protected HtmlGenericControl span_secondaryMessage;
		protected HtmlGenericControl __actionbox_footertext;
		protected ButtonGroup __actionbox_buttons;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = DeletePresenterFactory.GetPresenter(this, Request.QueryString, isAjax: false);

			var button_submit
				= __actionbox_buttons.GetButtonById("button_submit");

			if (button_submit != null)
			{
				// If the field is still null here, string concatenation yields an empty quoted
				// argument to the client function.
				button_submit.ClientEvents_OnClick
					= "action_delete_submitContentForDelete('" + _additionalFormDataOnConfirmButtonClick + "');";
			}
		}

		/// <summary>
		/// Builds the presenter on a new Delete instance that is not part of the page, using posted
		/// form data and isAjax set to true.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
			=> DeletePresenterFactory.GetPresenter(new Delete(), formData, true);

		public string SubmitButtonText
		{
			set
			{
				// A missing button leaves the text unchanged instead of throwing.
				var button_submit = __actionbox_buttons.GetButtonById("button_submit");

				if (button_submit != null)
				{
					button_submit.Text = value;
				}
			}
		}

		public string ConfirmationMessage
		{
			set
			{
				// Assigned as InnerHtml, so the value is rendered as markup rather than plain
				// text.
				span_confirmationMessage.InnerHtml = value;
			}
		}

		public string SecondaryMessage
		{
			set
			{
				span_secondaryMessage.InnerHtml = value;
			}
		}

		public string ItemsTotalText
		{
			set
			{
				__actionbox_footertext.InnerHtml = value;
			}
			get
			{
				return __actionbox_footertext.InnerHtml;
			}
		}

		string _additionalFormDataOnConfirmButtonClick;
		public string AdditionalFormDataOnConfirmButtonClick
		{
			set
			{
				_additionalFormDataOnConfirmButtonClick = value;
			}
		}
	}
}
