namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	/// <summary>
	/// Mixed-content response for ag-Grid infinite scroll at root level.
	/// Interleaves folder rows and document rows in a single response.
	/// </summary>
	public class FolderInfiniteResponse
	{
		public FolderInfiniteRow[] Rows { get; set; }
		/// <summary>
		/// Total of folders and documents, which lets the grid size its scroll area.
		/// </summary>
		public int TotalCount { get; set; }
		/// <summary>
		/// Folders come before documents, so rows below this count are folders.
		/// </summary>
		public int FolderCount { get; set; }
		public int StartRow { get; set; }
		public int EndRow { get; set; }
	}

	/// <summary>
	/// Union row type: either a folder or a document, discriminated by RowType.
	/// </summary>
	public class FolderInfiniteRow
	{
		/// <summary>
		/// Only the member that matches RowType is filled; the other stays null.
		/// </summary>
		public string RowType { get; set; }  // "folder" or "document"
		public FolderDto Folder { get; set; }
		public DocumentDto Document { get; set; }
	}
}
