namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	/// <summary>
	/// Document row with its retention policy override details.
	/// </summary>
	public class RetentionOverrideDto : DocumentDto
	{
		public string RetentionPolicy { get; set; }
		public string TimeRemaining { get; set; }
		public string OverridingUser { get; set; }
		/// <summary>
		/// When true, TimeRemaining has no end to show.
		/// </summary>
		public bool NeverExpires { get; set; }
	}
}
