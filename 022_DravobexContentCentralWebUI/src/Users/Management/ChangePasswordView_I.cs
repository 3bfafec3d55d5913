/*
 * Change-password control contract: its texts are write-only, the current, new and confirmed
 * passwords are read-only input, and the user and domain names go both ways.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
	public interface ChangePasswordView_I : IUserControlViewBase
	{
		#region UI
		string Purpose { set; }
		string Description { set; }
		string PasswordComplexityDescription { set; }
		string CloseButtonText { set; }
		string CurrentPassword { get; }
		string NewPassword { get; }
		string NewPasswordConfirm { get; }
		string UserDomainName { get; set; }
		string UserName { get; set; }
		#endregion
	}
}
