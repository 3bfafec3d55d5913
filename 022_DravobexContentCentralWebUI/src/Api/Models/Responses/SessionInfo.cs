/*
 * Describes the session state sent to the client: authentication and MFA flags, user identity, a
 * permission list, timeout figures, UI preference switches and a nested license state. Both
 * classes are plain settable property bags, and LicenseStateDto is sealed.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	public class SessionInfo
	{
		public bool Authenticated { get; set; }
		public bool MfaRequired { get; set; }
		public string UserId { get; set; }
		public string UserName { get; set; }
		public string DisplayName { get; set; }
		public bool IsAdmin { get; set; }
		public bool IsGuest { get; set; }
		public bool CanShowAdminNavButton { get; set; }
		public bool CanAccessRetentionPolicies { get; set; }
		/// <summary>
		/// Permissions has no initializer, so it stays null unless it is assigned.
		/// </summary>
		public List<string> Permissions { get; set; }
		public int SessionTimeoutMinutes { get; set; }
		public int SessionRemainingMinutes { get; set; }
		public bool UseClassicMode { get; set; }
		public bool ReactUIDefault { get; set; }
		public bool UseGridTableViewInsteadOfCardView { get; set; }
		public int InactivityLogoutMinutes { get; set; }
		public bool EmailServerConfigured { get; set; }
		public bool RequiresSecurityAnswers { get; set; }
		public bool MfaSetupRequired { get; set; }
		public string CatalogBrowserNameOverride { get; set; }
		public bool LimitCatalogAdminCatalogAccessByCatalogMembership { get; set; }
		/// <summary>
		/// LicenseState is a reference type and is null until it is assigned.
		/// </summary>
		public LicenseStateDto LicenseState { get; set; }
		public bool DisableFirstRunGuidedTour { get; set; }
		public bool OpenDocumentsInNewTab { get; set; }
	}

	public sealed class LicenseStateDto
	{
		public string Status { get; set; }
		public bool MayRun { get; set; }
		public string Severity { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public string DialogKind { get; set; }
		/// <summary>
		/// MaintenanceEnd, TrialEndUtc and DaysRemaining are nullable, so a license state can leave
		/// any of them unset.
		/// </summary>
		public System.DateTime? MaintenanceEnd { get; set; }
		public System.DateTime? TrialEndUtc { get; set; }
		public int? DaysRemaining { get; set; }
	}
}
