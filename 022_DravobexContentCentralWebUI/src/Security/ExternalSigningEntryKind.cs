namespace Dravobex.ContentCentral.WebUI.Security {
	/// <summary>
	/// Classification of how an external signer entered the system.
	/// </summary>
	public enum ExternalSigningEntryKind {
		/// <summary>
		/// Unavailable is the first member, so it is the default value of this enum.
		/// </summary>
		Unavailable,
		Authenticated,
		EmailGrant
	}
}
