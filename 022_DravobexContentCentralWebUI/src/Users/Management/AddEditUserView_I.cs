/*
 * Add/edit user page view. Name and email can be written, read back and disabled one by one, while
 * the username is write-only. Password and PIN entries are read-only input shown by section
 * switches, the PIN field receives a maximum length, and a nested substitution view is exposed
 * with its own state.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
	public interface AddEditUserView_I : IViewBase
	{
		#region UI
		string InformationMessage { set; }
		string UserName { set; }
		string FirstName { set; get; }
		string LastName { set; get; }
		string Email { set; get; }
		bool FirstNameIsDisabled { set; }
		bool LastNameIsDisabled { set; }
		bool EmailIsDisabled { set; }
		bool PasswordSectionIsVisible { set; }
		string Password { get; }
		string PasswordConfirm { get; }
		string PasswordComplexityDescription { set; }
		bool VerifyPasswordSectionIsAlwaysVisible { set; }
		string PasswordVerify { get; }
		UserSubstitutionView_I UserSubstitution { get; }
		bool PinSectionIsVisible { set; }
		bool OldPINIsDisabled { set; }
		int NewPINMaxLength { set; }
		string OldPIN { get; }
		string NewPIN { get; }
		#endregion
	}
}
