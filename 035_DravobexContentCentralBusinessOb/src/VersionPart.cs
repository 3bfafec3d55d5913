namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Section counts for <see cref="TheSystem.GetVersion"/>.
	/// </summary>
	public static class VersionPart
	{
		/// <summary>All four sections, e.g. 2.5.9170.5073.</summary>
		public const int FullVersion = 4;
	}
}
