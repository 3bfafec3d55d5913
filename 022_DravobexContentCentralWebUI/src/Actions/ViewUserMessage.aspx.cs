/*
 * Shows one user message to its recipient and marks it as read. The message id comes from the
 * query string. The message is marked read and its HTML body is written into divBody only when its
 * UserId matches the current user.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public class ViewUserMessage : SecurityBasePage
	{
		protected HtmlForm form1;
		protected HtmlGenericControl divBody;

		Guid currentUserId = Guid.Empty;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			currentUserId = myUtil.GetUserId(this);

			if (Request.QueryString["id"] == null)
			{
				return;
			}

			// A malformed id makes the Guid constructor throw a FormatException.
			Guid userMessageId = new Guid(Request.QueryString["id"]);

			UserMessage userMessage = new UserMessage();

			if (userMessage.LoadByPrimaryKey(userMessageId))
			{
				// A message owned by another user is neither marked read nor shown, and divBody
				// stays empty.
				if (currentUserId != userMessage.UserId.Value)
				{
					return;
				}

				userMessage.IsRead = true;
				userMessage.Save();
				// ContentCentral 7.4+ - message body is HTML now
				divBody.InnerHtml = userMessage.BodyHtml;
			}
		}

		protected override void SetDefaultFramesetUrl()
		{
			// An empty frameset URL is set for this page.
			_defaultFrameSetUrl = "";
		}
	}
}
