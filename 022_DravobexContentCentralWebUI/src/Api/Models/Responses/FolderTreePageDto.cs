namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	/// <summary>
	/// Paginated folder tree response for lazy loading support.
	/// </summary>
	public class FolderTreePageDto
	{
		/// <summary>
		/// Array of folder items in this page.
		/// </summary>
		public FolderDto[] Items { get; set; }

		/// <summary>
		/// Number of items per page.
		/// </summary>
		public int PageSize { get; set; }

		/// <summary>
		/// Whether there are more pages to load.
		/// </summary>
		public bool HasMore { get; set; }

		/// <summary>
		/// Next cursor for paging (optional).
		/// </summary>
		public string NextCursor { get; set; }
	}
}
