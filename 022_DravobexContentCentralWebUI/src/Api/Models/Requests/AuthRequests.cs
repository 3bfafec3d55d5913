/*
 * Holds the request bodies for registration, forgot-password, security answers, MFA code and
 * recovery-code checks, login and expired-password change. Each class is a plain settable property
 * bag with no validation of its own, so any checks must be made where these are consumed.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Models.Requests
{
	public class RegistrationSubmitRequest
	{
		public string CompanyName { get; set; }
		public string ContactEmail { get; set; }
		public string ContactPhone { get; set; }
	}

	public class ForgotPasswordRequest
	{
		public string Username { get; set; }
		public string Domain { get; set; }
	}

	public class SecurityAnswersRequest
	{
		/// <summary>
		/// Answers is not initialized, so it may be null. Nothing here enforces a count or unique
		/// QuestionId values.
		/// </summary>
		public System.Collections.Generic.List<SecurityAnswer> Answers { get; set; }
	}

	public class SecurityAnswer
	{
		public int QuestionId { get; set; }
		public string Answer { get; set; }
	}

	public class MfaVerifyRequest
	{
		public string Code { get; set; }
		public bool RememberLogin { get; set; }
	}

	public class MfaRecoveryRequest
	{
		public string RecoveryCode { get; set; }
		public bool RememberLogin { get; set; }
	}

	public class LoginRequest
	{
		public string Username { get; set; }
		public string Password { get; set; }
		public string Domain { get; set; }
		public bool KeepLoggedIn { get; set; }
	}

	public class ExpiredPasswordChangeRequest
	{
		public string Token { get; set; }
		public string CurrentPassword { get; set; }
		/// <summary>
		/// NewPassword and ConfirmPassword are separate fields, and nothing here compares them.
		/// </summary>
		public string NewPassword { get; set; }
		public string ConfirmPassword { get; set; }
	}
}
