/*
 * MFA verification control that reads posted TOTP or recovery codes with the event type, and
 * carries user, domain, remember-login flag and redirect URL both ways.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
	public interface MfaVerifyView_I : IUserControlViewBase
	{
		#region postback event registration
		string TotpCode { get; }
		string RecoveryCode { get; }
		string EventType { get; }
		#endregion

		#region UI
		string UserDomainName { get; set; }
		string UserName { get; set; }
		bool RememberLogin { get; set; }
		string RedirectUrl { get; set; }
		#endregion
	}
}
