/*
 * Holds string constants taken with nameof from members of several integration Key enums. nameof
 * is evaluated at compile time, so renaming an enum member changes the constant with it, and with
 * it the stored keys that match.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Integration setting keys as IntegrationApplicationKeyValuePair.[Key] stores them: the name
	/// of the application's Key enum member.
	/// </summary>
	internal static class KeyName
	{
		public const string RealmId = nameof(IntegrationApplication.QuickBooksOnline_Key.RealmId);
		public const string UseSandbox = nameof(IntegrationApplication.QuickBooksOnline_Key.UseSandbox);
		public const string CompanyFileLocation = nameof(IntegrationApplication.QuickBooksDesktop_Key.CompanyFileLocation);
		public const string CompanyName = nameof(IntegrationApplication.Sage50.Key.CompanyName);
		public const string CompanyUserName = nameof(IntegrationApplication.Sage50.Key.CompanyUserName);
		/// <summary>
		/// The constant name spells SAI in capitals, but its value is the enum member's own
		/// spelling, "CompanySaiFilePath", because nameof returns the member name exactly as
		/// declared.
		/// </summary>
		public const string CompanySAIFilePath = nameof(IntegrationApplication.Sage50Canada.Key.CompanySaiFilePath);
		public const string AppPoolHost = nameof(IntegrationApplication.Epicor.Key.AppPoolHost);
		public const string AppPoolInstance = nameof(IntegrationApplication.Epicor.Key.AppPoolInstance);
		/// <summary>
		/// ApiVersion and UserName come from the Epicor Key enum only, so code that uses them for
		/// other applications matches those keys by the same text.
		/// </summary>
		public const string ApiVersion = nameof(IntegrationApplication.Epicor.Key.ApiVersion);
		public const string UserName = nameof(IntegrationApplication.Epicor.Key.UserName);
		public const string BaseURL = nameof(IntegrationApplication.Workday.Key.BaseURL);
		public const string TenantId = nameof(IntegrationApplication.Workday.Key.TenantId);
	}
}
