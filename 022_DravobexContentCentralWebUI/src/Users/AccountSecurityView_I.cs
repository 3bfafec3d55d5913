/*
 * Account security page view. Read-only members carry the posted event type and the codes for
 * setting up, verifying and disabling TOTP, and the setup secret can also be written. Write-only
 * members switch the MFA status, the setup, recovery-code and setup-required sections, and supply
 * the QR image URL and manual key.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public interface AccountSecurityView_I : IViewBase
	{
		#region postback event registration
		string EventType { get; }
		string SetupSecret { set; get; }
		string VerifyCode { get; }
		string CurrentTotp { get; }
		string DisableTotp { get; }
		string VerifyIdentityCode { get; }
		#endregion

		#region UI
		bool MfaStatusEnabled { set; }
		bool SetupSectionVisible { set; }
		string QrCodeImageUrl { set; }
		string ManualEntryKey { set; }
		bool RecoveryCodesVisible { set; }
		string RecoveryCodesHtml { set; }
		bool SetupRequiredVisible { set; }
		#endregion
	}
}
