/*
 * Message detail control whose sender, subject, received date and HTML body are all write-only
 * display values.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public interface MessageDetailView_I : IUserControlViewBase
	{
		#region UI
		#region method
		string From { set; }
		string Subject { set; }
		string DateReceived { set; }
		#endregion
		#region html navigator
		string MessageBodyHtml { set; }
		#endregion

		#endregion
	}
}
