/*
 * Shows a delete confirmation for address-book items and hands its work to a DeletePresenter.
 * OnLoad builds the presenter before wiring the submit button. Because of that order, extra form
 * data set through AdditionalFormDataOnConfirmButtonClick before the wiring runs, including during
 * presenter construction, ends up in the button's click script. Anything set later does not.
 * Write-only properties fill in the confirmation message, button text and footer. DoNotRender
 * suppresses all output.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{

	public class Delete : UserControlViewBase, DeleteView_I
	{
		// Fields

		String _additionalFormDataOnConfirmButtonClick;
		Boolean _doNotRender;

		// Controls

		protected System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
		protected System.Web.UI.HtmlControls.HtmlGenericControl div_confirmation;
		protected System.Web.UI.HtmlControls.HtmlGenericControl span_confirmationMessage;
		protected System.Web.UI.WebControls.Literal Literal1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl div_finalReport;
		protected System.Web.UI.HtmlControls.HtmlGenericControl span_reportSummary;
		protected System.Web.UI.HtmlControls.HtmlGenericControl div_reportDetail;
		protected System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

		// Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Create a presenter & pass in querystring params

			_presenter = new DeletePresenter(this, Request.QueryString);

			// Add JS that was passed in from the "verify delete" JS -- no
			// other way to add additional POST params...

			var deleteConfirmButton = __actionbox_buttons.GetButtonById("button_submit");
			
			// If the button group has no button with id button_submit, no click script is set.
			if (deleteConfirmButton != null)
			{
				// Example: with the value a=1 the click runs
				// addressbook_action_submitContentForDelete('a=1'); the value is inserted
				// unchanged between single quotes.
				deleteConfirmButton.ClientEvents_OnClick =
					"addressbook_action_submitContentForDelete('" + _additionalFormDataOnConfirmButtonClick + "');";
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// The flag defaults to false, so the control renders normally unless DoNotRender was
			// set to true.
			if (_doNotRender)
			{
				return;
			}

			// Otherwise, perform default render...

			base.Render(writer);
		}

		// Ajax methods

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return new DeletePresenter(new Delete(), formData, true);
		}

		// Public Properties

		public Boolean DoNotRender
		{
			set
			{
				_doNotRender = value;
			}
		}

		public String SubmitButtonText
		{
			set
			{
				// This uses the same lookup as OnLoad, so if the button is missing, this setter
				// does nothing.
				var submitBtn = __actionbox_buttons.GetButtonById("button_submit");

				if (submitBtn != null)
				{
					submitBtn.Text = value;
				}
			}
		}

		public String ConfirmationMessage
		{
			set
			{
				// The value is assigned as InnerHtml, so any markup in it is rendered rather than
				// shown as text.
				span_confirmationMessage.InnerHtml = value;
			}
		}

		public String ItemsTotalText
		{
			get
			{
				return __actionbox_footertext.InnerHtml;
			}
			set
			{
				__actionbox_footertext.InnerHtml = value;
			}
		}

		public String AdditionalFormDataOnConfirmButtonClick
		{
			set
			{
				_additionalFormDataOnConfirmButtonClick = value;
			}
		}
	}
}
