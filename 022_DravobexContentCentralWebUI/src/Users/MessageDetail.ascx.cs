/*
 * Shows one message and marks it read. On a non-Ajax load, the presenter loads the UserMessage
 * named by the view's ContentItemId. It stops without output if there is no id, no such message,
 * or the message belongs to another user. Otherwise it sets IsRead, saves, and then fills the
 * sender, subject, date and body through the view's setters. Render writes the page markup and
 * then appends a client script that reports the item as read.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public class MessageDetail : UserControlViewBase, MessageDetailView_I, IUserControlViewBase
	{
		#region PAGE CONTROLS

		protected HtmlInputHidden actionbox_title;

		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_From;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_DateReceived;

		protected HtmlGenericControl div_MessageBody;

		// html markup
		protected HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

		#endregion

		#region EVENTS AND EVENT HANDLERS
		protected override void OnLoad(EventArgs e)
		{
			// Call base implementation
			base.OnLoad(e);
			
			// view invokes presenter to do processing
			_presenter = new MessageDetailPresenter(this, this.Request.QueryString);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			base.Render(writer);
			// The script is emitted after base rendering so that it follows the control's markup.
			HtmlHelper.RenderScriptElement(writer, "messages_sendMessageReadUnreadEvent('" + ContentItemId.ToString() + "', true);");
		}

		#region AJAX
		// Ajax presenter initializer
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// Ajax presenters skip InitCurrentItem, so an Ajax call neither loads nor marks a
			// message.
			return new MessageDetailPresenter(new MessageDetail(), formData, isAjax: true);
		}
		#endregion

		#endregion

		#region INTERFACE IMPLEMENTATION: MessageDetailView_I

		public string From
		{
			set { textbox_From.ValueAsString = value; }
		}

		public string Subject
		{
			// The subject is written into the hidden actionbox_title input rather than a text box.
			set { actionbox_title.Value = value; }
		}

		public string DateReceived
		{
			set { textbox_DateReceived.ValueAsString = value; }
		}

		public string MessageBodyHtml
		{
			// The body is inserted as raw HTML, not encoded text.
			set { div_MessageBody.InnerHtml = value; }
		}

		#endregion
	}

	#region PRESENTER
	public class MessageDetailPresenter : LocalUserControlMaterialDesignPresenter
	{
		public MessageDetailPresenter(MessageDetailView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
			if (!isAjax)
				InitCurrentItem();
		}

		private MessageDetailView_I _localView { get; set; }

		private void InitCurrentItem()
		{
			Guid? currentDocumentId = _localView.ContentItemId;
			if (currentDocumentId == null)
				return;

			var messages = new UserMessage();
			if (messages.LoadByPrimaryKey(currentDocumentId.Value))
			{
				// The owner check comes before IsRead is set, so another user's message is never
				// modified or shown.
				if (_localView.AuthenticatedUser_Id.Value != messages.UserId.Value)
					return; // fail silently for security reasons

				messages.IsRead = true;
				messages.Save();

				_localView.From = messages.FromName;
				_localView.Subject = messages.Subject;
			    // ReceivedUtc is converted to the server's local time before formatting.
			    _localView.DateReceived = DateTimeHelper.GetDateInLocalTimeAsString(messages.ReceivedUtc.Value.ToLocalTime());
                _localView.MessageBodyHtml = messages.BodyHtml;
			}
		}
	}
	#endregion
}
